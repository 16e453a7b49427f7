/*
 * Writes small UTF-8 text files that hold ampersand-joined start parameters for the application.
 * These files are either links saved where the user chooses, or fixed-name shortcut files on the
 * desktop and in the configured import folder. Each public method ending in GUI fills a parameter
 * object with defaults and lets the user edit it through Forms.AktionParameters.ShowDialog. It
 * stops when that returns null; otherwise it calls a private writer and reports success or the
 * exception message in a message box. The writers build a string of key=value pairs and write it
 * with DefaultEncoding over any file already at the target path.
 * CreateImportBatchfilesIfNotExisting writes four pairs of files, each a parameter file plus a
 * batch file that starts it, and stops at the first failed write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Aktionen.Installationshilfen
{
    public static class ProgrammVerknuepfungen
    {
        /// <summary>
        /// Shared by every write in this class; the false argument leaves out the UTF-8 byte order
        /// mark, so each written file begins directly with the parameter text. As a public mutable
        /// field, reassigning it elsewhere changes the encoding of all later writes.
        /// </summary>
        public static UTF8Encoding DefaultEncoding = new UTF8Encoding(false);

        /// <summary>
        /// Saves the given control's current selection (view type, agencies, departments, employees
        /// and date range) as a link file at a path the user picks. The parameters are joined with
        /// "&amp;", the same separator the desktop writers below use.
        /// </summary>
        public static void LinkToTageseinsatzplan(ControllsUser.controllTagUndFilialeAuswahlMitExplorer c)
        {
            // The write below reads parameter.Text after the dialog returns, so any change made to
            // this object in the dialog is what lands in the file.
            var parameter = new Parameter.pText()
            {
                Text = Toolsammlung.StartParams.erzeugen(c.ViewType,
                                                            c.Agencies,
                                                            c.Departments,
                                                            c.Employees,
                                                            c.DateStart,
                                                            c.DateStop,
                                                            "&")
            };

            // A null result counts as cancellation: no save dialog appears and nothing is written.
            if (Forms.AktionParameters.ShowDialog(parameter, "Verknüpfung speichen", "Anpassen und speichern") == null)
            {
                return;
            }

            // AddExtension together with DefaultExt makes a name typed without an extension end in
            // .pep.
            var dialog = new SaveFileDialog()
            {
                Filter = "Ellemex Link (*.pep)|*.pep",
                DefaultExt = "pep",
                AddExtension = true
            };

            // Only the OK result writes; cancelling the save dialog leaves the disk untouched.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    File.WriteAllText(dialog.FileName, parameter.Text, DefaultEncoding);
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Only UnauthorizedAccessException is caught here; other I/O errors, such as
                    // IOException, propagate to the caller.
                    MessageBox.Show($"Datei konnte an diesem Ort nicht gespeichert werden.\n\n{ex.Message}");
                }
            }
        }

        /// <summary>
        /// Ein Desktop Verknüpfung erstellen. Mit dieser kann die
        /// Anwendung Zeiterfassung gestartet werden.
        ///
        /// In der Desktop Verknüpfung werden bereits Parameter hinterlegt
        ///
        /// Diese kann per Doppelklick direkt, bzw. automatisch, ausgeführt werden.
        /// </summary>
        public static void ZeiterfassungAufDesktopGUI()
        {

            // Defaults are both evaluations on, the parent branch of the current user's employee,
            // and the first user returned by GetZeiterfassungBenutzer_AktiveZuerst. FirstOrDefault
            // yields null for an empty list. If Benutzer is still null at write time, the
            // resulting exception from ZeiterfassungAufDesktop is reported by the catch below.
            var para = new Parameter.ZeiterfassungShortcut
            {
                // Standardwert setzen
                AuswertungUmsatz = true,
                Auswertung = true,
                Filiale = Program.BenutzerAktuell.Mitarbeiter.ParentFiliale,
                Benutzer = BOBenutzer.GetZeiterfassungBenutzer_AktiveZuerst(Program.Stamm).FirstOrDefault()
            };


            // Anzeigen:
            if (Forms.AktionParameters.ShowDialog(para, $"Zeiterfassung Desktopverknüpfung") == null)
            {
                return;
            }

            // Any exception from building or writing the file is shown to the user instead of
            // propagating, including one caused by a null parameter field; the success box appears
            // only when the write returned normally.
            try
            {
                ZeiterfassungAufDesktop(para);
                MessageBox.Show("Datei wurde erfolgreich erstellt", "Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // The message names the file by its constant file name, not by the full desktop
                // path.
                MessageBox.Show($"Fehler beim Erstellen der Datei {statischeVariablen.zeiterfassungDesktopFileName} auf dem Desktop.\n\n{ex.Message}", "Fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }


        }

        /// <summary>
        /// Same flow as ZeiterfassungAufDesktopGUI, but with a branch list that the writer joins
        /// into one comma-separated gotofiliale value.
        /// </summary>
        public static void TeamplanAufDesktopGUI()
        {

            var para = new Parameter.TeamPlanUrlaubsPlanShortcut
            {
                // Standardwert setzen
                Filialen = new List<BOFiliale>() { Program.BenutzerAktuell.Mitarbeiter.ParentFiliale },
                Benutzer = BOBenutzer.GetZeiterfassungBenutzer_AktiveZuerst(Program.Stamm).FirstOrDefault()
            };

            // Anzeigen:
            if (Forms.AktionParameters.ShowDialog(para, $"Teamplan Desktopverknüpfung") == null)
            {
                return;
            }

            try
            {
                TeamplanAufDesktop(para);
                MessageBox.Show("Datei wurde erfolgreich erstellt", "Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Fehler beim Erstellen der Datei {statischeVariablen.teamplanDesktopFileName} auf dem Desktop.\n\n{ex.Message}", "Fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        public static void WochenplanAufDesktopGUI()
        {

            // Reuses the team plan parameter type; only the view template written by
            // WochenplanAufDesktop differs from the team plan shortcut.
            var para = new Parameter.TeamPlanUrlaubsPlanShortcut
            {
                // Standardwert setzen
                Filialen = new List<BOFiliale>() { Program.BenutzerAktuell.Mitarbeiter.ParentFiliale },
                Benutzer = BOBenutzer.GetZeiterfassungBenutzer_AktiveZuerst(Program.Stamm).FirstOrDefault()
            };

            // Anzeigen:
            if (Forms.AktionParameters.ShowDialog(para, $"Wochenplan Desktopverknüpfung") == null)
            {
                return;
            }

            try
            {
                WochenplanAufDesktop(para);
                MessageBox.Show("Datei wurde erfolgreich erstellt", "Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Fehler beim Erstellen der Datei {statischeVariablen.wochenplanDesktopFileName} auf dem Desktop.\n\n{ex.Message}", "Fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        /// <summary>
        /// Writes the vacation plan shortcut to FilialUrlaubsplanDesktopDefaultPath, with the same
        /// defaults and error handling as the team plan.
        /// </summary>
        public static void UrlaubsplanAufDesktopGUI()
        {

            Parameter.TeamPlanUrlaubsPlanShortcut para = new Parameter.TeamPlanUrlaubsPlanShortcut
            {
                // Standardwert setzen
                Filialen = new List<BOFiliale>() { Program.BenutzerAktuell.Mitarbeiter.ParentFiliale },
                Benutzer = BOBenutzer.GetZeiterfassungBenutzer_AktiveZuerst(Program.Stamm).FirstOrDefault()
            };

            // Anzeigen:
            if (Forms.AktionParameters.ShowDialog(para, $"Urlaubsplan Desktopverknüpfung") == null)
            {
                return;
            }

            try
            {
                UrlaubsplanFilialeAufDesktop(para);
                MessageBox.Show("Datei wurde erfolgreich erstellt", "Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Fehler beim Erstellen der Datei {statischeVariablen.filialUrlaubsplanDesktopFileName} auf dem Desktop.\n\n{ex.Message}", "Fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }

        #region "Erstellen von Verknüpfungsdateien"
        /// <summary>
        /// Resolved on every access, so the path follows the current desktop folder rather than a
        /// cached value.
        /// </summary>
        public static string DesktopDir
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
        }
        /// <summary>
        /// Because the file names are fixed, creating a second shortcut of the same kind replaces
        /// the first instead of adding another file.
        /// </summary>
        public static string ZeiterfassungDesktopDefaultPath
        {
            get
            {
                return Path.Combine(DesktopDir, statischeVariablen.zeiterfassungDesktopFileName);
            }
        }

        public static string TeamplanDesktopDefaultPath
        {
            get
            {
                return Path.Combine(DesktopDir, statischeVariablen.teamplanDesktopFileName);
            }
        }

        public static string FilialUrlaubsplanDesktopDefaultPath
        {
            get
            {
                return Path.Combine(DesktopDir, statischeVariablen.filialUrlaubsplanDesktopFileName);
            }
        }

        /// <summary>
        /// Builds the modul, user, password and gotofiliale pairs, then appends one flag per
        /// disabled evaluation. Example: with Auswertung false and AuswertungUmsatz true, only the
        /// Auswertung deactivation flag follows gotofiliale.
        /// </summary>
        private static void ZeiterfassungAufDesktop(Parameter.ZeiterfassungShortcut parameter)
        {
            // The password goes through ProtectHelper.Protect with
            // DataProtectionScope.LocalMachine rather than CurrentUser. All values are inserted as
            // they are, with no escaping.
            string fileContent = $"modul={Toolsammlung.StartParams.StartModulZeiterfassungString}&user={parameter.Benutzer.Mitarbeiter.ID}&password={Tools.Security.ProtectHelper.Protect(parameter.Passwort, null, System.Security.Cryptography.DataProtectionScope.LocalMachine)}&gotofiliale={parameter.Filiale.ID}";
            // The flags are added only when false, so a shortcut with both evaluations enabled
            // contains no evaluation keys at all.
            if (parameter.Auswertung == false)
            {
                fileContent = $"{fileContent}&{Toolsammlung.StartParams.StartModulZeiterfassungAuswertungDeaktivierenString}";
            }

            if (parameter.AuswertungUmsatz == false)
            {
                fileContent = $"{fileContent}&{Toolsammlung.StartParams.StartModulZeiterfassungAuswertungUmsatzDeaktivierenString}";
            }

            File.WriteAllText(ZeiterfassungDesktopDefaultPath, fileContent, DefaultEncoding);
        }

        /// <summary>
        /// Unlike ZeiterfassungAufDesktop, this adds gotoansichtmodus and writes no evaluation
        /// flags. Example: branches with IDs 3 and 7 give gotofiliale=3,7, and an empty Filialen
        /// list gives an empty gotofiliale value.
        /// </summary>
        private static void TeamplanAufDesktop(Parameter.TeamPlanUrlaubsPlanShortcut parameter)
        {
            // The view mode is read from Program.ConfigServer at write time, so the shortcut
            // carries whatever default view is configured when it is created.
            string fileContent = $"modul={Toolsammlung.StartParams.StartModulZeiterfassungString}&gotoansichtmodus={Program.ConfigServer.StandardAnsichtWerIstGeradeDaPAM.Bezeichnung}&user={parameter.Benutzer.Mitarbeiter.ID}&password={Tools.Security.ProtectHelper.Protect(parameter.Passwort, null, System.Security.Cryptography.DataProtectionScope.LocalMachine)}&gotofiliale={string.Join(",", parameter.Filialen.Select(x => x.ID))}";
            File.WriteAllText(TeamplanDesktopDefaultPath, fileContent, DefaultEncoding);
        }

        /// <summary>
        /// Same layout as the team plan shortcut, with the weekly department plan template as the
        /// view mode; its path is combined here from DesktopDir and wochenplanDesktopFileName.
        /// </summary>
        private static void WochenplanAufDesktop(Parameter.TeamPlanUrlaubsPlanShortcut parameter)
        {
            string fileContent = $"modul={Toolsammlung.StartParams.StartModulZeiterfassungString}&gotoansichtmodus={Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_AbteilungArbeitsWochenplan.Bezeichnung}&user={parameter.Benutzer.Mitarbeiter.ID}&password={Tools.Security.ProtectHelper.Protect(parameter.Passwort, null, System.Security.Cryptography.DataProtectionScope.LocalMachine)}&gotofiliale={string.Join(",", parameter.Filialen.Select(x => x.ID))}";
            File.WriteAllText(Path.Combine(DesktopDir, statischeVariablen.wochenplanDesktopFileName), fileContent, DefaultEncoding);
        }

        /// <summary>
        /// Same layout again, with the vacation planning template as the view mode.
        /// </summary>
        private static void UrlaubsplanFilialeAufDesktop(Parameter.TeamPlanUrlaubsPlanShortcut parameter)
        {
            string fileContent = $"modul={Toolsammlung.StartParams.StartModulZeiterfassungString}&gotoansichtmodus={Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_Urlaubsplanung.Bezeichnung}&user={parameter.Benutzer.Mitarbeiter.ID}&password={Tools.Security.ProtectHelper.Protect(parameter.Passwort, null, System.Security.Cryptography.DataProtectionScope.LocalMachine)}&gotofiliale={string.Join(",", parameter.Filialen.Select(x => x.ID))}";
            File.WriteAllText(FilialUrlaubsplanDesktopDefaultPath, fileContent, DefaultEncoding);
        }

        #endregion

        /// <summary>
        /// Erstellt im Importordner die Dateien zum einfachen systemgesteuerten Import.
        /// </summary>
        public static void CreateImportBatchfilesIfNotExistingGUI()
        {
            // Without the EinstellungenAendern permission, nothing is created and this method
            // shows neither a success nor an error box.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern, $"Importhilfen erstellen") == false)
            {
                return;
            }

            try
            {
                CreateImportBatchfilesIfNotExisting();
                MessageBox.Show("Dateien wurden erfolgreich erstellt", "Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            }
            catch (Exception ex)
            {
                MessageBox.Show($"Fehler beim Erstellen der Dateien für automatisierten Import.\n\n{ex.Message}", "Fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }
        /// <summary>
        /// Writes eight files into the import folder in a fixed order: for each variant, a
        /// parameter file and then a batch file whose only command is start followed by that
        /// parameter file's name. Each write replaces an existing file. The first failure aborts
        /// the rest and leaves the files already written in place.
        /// </summary>
        public static void CreateImportBatchfilesIfNotExisting()
        {
            // Checked before any write, so a missing folder fails with a message naming the
            // configured folder rather than one of the target files.
            string importUserFolder = Program.ConfigServer.Importordner;

            if (Directory.Exists(importUserFolder) == false)
            {
                throw new DirectoryNotFoundException($"Das Verzeichnis {importUserFolder} wurde nicht gefunden");
            }

            // The batch files refer to the parameter files by bare name, not by these full paths,
            // so start resolves them against the working directory the batch runs in.
            string importPep = Path.Combine(importUserFolder, statischeVariablen.importPepFileName);
            string importBatch = Path.Combine(importUserFolder, statischeVariablen.importBatchFileName);
            string importPepLoop = Path.Combine(importUserFolder, statischeVariablen.importPepLoopFileName);
            string importBatchLoop = Path.Combine(importUserFolder, statischeVariablen.importBatchLoopFileName);
            string importPepLoopDebian = Path.Combine(importUserFolder, statischeVariablen.importPepLoopInvisibleFileName);
            string importBatchLoopDebian = Path.Combine(importUserFolder, statischeVariablen.importBatchLoopInvisibleFileName);
            string importPepLoopGUI = Path.Combine(importUserFolder, statischeVariablen.importPepLoopGuiFileName);
            string importBatchLoopGUI = Path.Combine(importUserFolder, statischeVariablen.importBatchLoopGuiFileName);

            try
            {
                File.WriteAllText(importPep, Toolsammlung.StartParams.NachErfolgreicherAnmeldungbeendenString, DefaultEncoding);
            }
            catch (Exception ex)
            {
                // Wrapping keeps the original exception as InnerException and adds the full path
                // to the message that the GUI caller shows.
                throw new Exception($"Die Datei {importPep} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }
            try
            {
                File.WriteAllText(importBatch, $"start {statischeVariablen.importPepFileName}", DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception($"Die Datei {importBatch} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }

            try
            {
                // Loop variant: the quit-after-login string, then the interval prefix directly
                // followed by the literal 720, then the time-of-day prefix with nothing after it.
                File.WriteAllText(importPepLoop, Toolsammlung.StartParams.NachErfolgreicherAnmeldungbeendenString + "&" + Toolsammlung.StartParams.ImportSchleifeMinutenAbstandString + "720&" + Toolsammlung.StartParams.ImportSchleifeUhrzeitenString, DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception($"Die Datei {importPepLoop} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }

            try
            {
                File.WriteAllText(importBatchLoop, $"start {statischeVariablen.importPepLoopFileName}", DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception($"Die Datei {importBatchLoop} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }

            try
            {
                // Same as the loop file above, but without the time-of-day part.
                File.WriteAllText(importPepLoopDebian, Toolsammlung.StartParams.NachErfolgreicherAnmeldungbeendenString + "&" + Toolsammlung.StartParams.ImportSchleifeMinutenAbstandString + "720", DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception($"Die Datei {importPepLoopDebian} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }

            try
            {
                File.WriteAllText(importBatchLoopDebian, $"start {statischeVariablen.importPepLoopInvisibleFileName}", DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception($"Die Datei {importBatchLoopDebian} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }

            try
            {
                // The GUI loop variant carries only the time-of-day prefix with the literal 01:00
                // appended, with no quit string and no interval.
                File.WriteAllText(importPepLoopGUI, $"{Toolsammlung.StartParams.ImportSchleifeUhrzeitenString}01:00", DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception($"Die Datei {importPepLoopGUI} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }

            try
            {
                // This is the last write; reaching the end means all eight files exist with the
                // contents above.
                File.WriteAllText(importBatchLoopGUI, $"start {statischeVariablen.importPepLoopGuiFileName}", DefaultEncoding);
            }
            catch (Exception ex)
            {
                throw new Exception($"Die Datei {importBatchLoopGUI} konnte nicht erstellt werden.\n\n{ex.Message}", ex);
            }

        }

    }
}
