/*
 * Opens and checks the database connection before the program works with the data. ausfuehren runs
 * the steps in a fixed order: a test connection, an update workaround whose errors are ignored,
 * the schema version check, a first-start check and a lock check. The first step that returns a
 * non-empty message becomes Fehler and stops the chain. When the program is newer than the
 * database, the version check can back up and upgrade the database on a BackgroundWorker. The
 * worker's handlers and the modal wait form share the wartenForm field. The static helpers ask
 * for, build and save a connection string and can be used on their own.
 */
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Aktionen
{
    class Aktion_DB_VerbindungErstellen : Aktion, IDisposable
    {
        /// <summary>
        /// Read only by CheckDBGesperrt, where it decides whether an administrator may unlock a
        /// locked database. The version and first-start checks show their dialogs whatever this is
        /// set to.
        /// </summary>
        bool allowMessageBoxen;

        public Aktion_DB_VerbindungErstellen(bool _allowMessageBoxen)
        {
            allowMessageBoxen = _allowMessageBoxen;
        }

        public override string Aktionbezeichnung { get { return "Datenbankverbindung herstellen"; } }


        /// <summary>
        /// Opens a throwaway connection and sets the session language to German as a smoke test;
        /// the using block closes it again. Returns an empty string on success, otherwise a message
        /// with the exception text.
        /// </summary>
        private string createConnection()
        {
            string connString = Program.SqlConnString;
            if (String.IsNullOrEmpty(connString))
                return "Verbindungsdaten nicht festgelegt";
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();

                    SqlCommand command = new SqlCommand("SET LANGUAGE German", conn);
                    command.ExecuteNonQuery();
                }
                return String.Empty;
            }
            catch (Exception exc)
            {
                return "Verbindungsfehler" + "\n" + exc.Message;
            }
        }

        /// <summary>
        /// Lets the user retry or edit a failed connection. Button index 0 retests the same string
        /// and recurses for as long as the test keeps failing. Index 1 opens the editor and saves
        /// the result, returning empty without testing the new string. Any other answer returns the
        /// error text. Empty means go on.
        /// </summary>
        public static string VerbindungUeberarbeiten(string connString, string err, AllUserSettings.Konfigdatei targetKonfig)
        {
            int ans = Cliver.Message.Ask("Verbindung zur Datenbank kann nicht aufgebaut werden." + Environment.NewLine + Environment.NewLine + err, Cliver.Message.MessageFormat.DEFAULT, new string[] { "Wiederholen", "Bearbeiten", "Abbrechen" });
            if (ans == 1)
            {
                if (!string.IsNullOrEmpty(VerbindungszeichenfolgeErfragenUndSpeichernGUI(connString, targetKonfig)))
                    return string.Empty;
                else
                    return "Erfassen der Verbindungsdaten abgebrochen";
            }
            else if (ans == 0)
            {
                err = AllUserSettings.TestConnection(connString);
                if (string.IsNullOrEmpty(err))
                {
                    return string.Empty;
                }
                else
                {
                    return VerbindungUeberarbeiten(connString, err, targetKonfig);
                }
            }
            else
                return "Verbindungsfehler" + "\n" + err;
        }

        /// <summary>
        /// Compares the schema version stored in the database with the version this client needs.
        /// Equal versions pass with an empty string. A newer database is rejected. An older one can
        /// be upgraded after several confirmations.
        /// </summary>
        private string CheckDBVersion()
        {
            BODBVersion dbVersion = null;
            try
            {
                // Only a failure while reading the version row is caught here; later reads are not
                // wrapped.
                dbVersion = Program.Stamm.DBVersion.get(new FilterByFirst<BODBVersion>()).Values.FirstOrDefault();
            }
            catch (Exception exp)
            {
                return $"Fehler bei Kommunikation mit Datenbank:\n{exp.Message}";
            }

            // Versions above 239 call the update-channel switch with false before any comparison,
            // so it also runs for databases that pass.
            if (dbVersion.DatenbankVersion > 239)
            {
                Toolsammlung.UpdateClickOnce.UpdateNetworkDeployedToEllemexUpdateKanal(false);
            }

            // An upgrade flag set by another client takes precedence over the version comparison.
            if (dbVersion.WirdGeradeUpgedatet)
                return $"Datenbank {Program.Stamm.DBName} wird gerade upgedatet. Probieren Sie es in wenigen Minuten erneut.";
            else if (dbVersion.DatenbankVersion > statischeVariablen.BenötigteDatenbankVersion)
            {
                if (MessageBox.Show($"Die Datenbankversion ({dbVersion.DatenbankVersion}) ist neuer als vom Clientprogramm erforderlich ({statischeVariablen.BenötigteDatenbankVersion}). Sie müssen Ihre Software updaten, versuchen Sie Neustart und Updaten oder wenden Sie sich an Ihren Administrator\n\nWollen Sie nun auf die Webseite gehen um neue Version herunterzuladen?", "Software Update notwendig", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    try
                    {
                        Process.Start("iexplore", "https://www.planer-software.example");
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(String.Format("Bitte nehmen Sie Kontakt mit einem Supporter auf.\nBzw. besuchen Sie die Webseite: {0} und laden die neueste Version herunter", "https://www.planer-software.example"));
                    }
                }
                // The rejection message is returned whether or not the download page was opened.
                return "Datenbankversion zu neu für Programm";
            }
            else if (dbVersion.DatenbankVersion < statischeVariablen.BenötigteDatenbankVersion)
            {
                // For databases at or below 239, the row is read again with both extra flags set
                // to true, and the upgrade is refused unless its permission flag is set. The
                // program then exits. The fading box shows a closing time one hour after now and
                // is given 3600 as its duration argument.
                if (dbVersion.DatenbankVersion <= 239 && !Program.Stamm.DBVersion.get(new FilterByFirst<BODBVersion>(), true, true).Values.FirstOrDefault().UpdateAufEllemex2020Erlauben)
                {
                    string str = "Für die Datenbank '" + Program.Stamm.DBName + "' wurde noch keine Freigabe für das 'Ellemex 2020 Update' erteilt.";
                    Tools.FadingMessageBox.Show(str, "Programm schließt um " + DateTime.Now.Add(TimeSpan.FromHours(1)), 3600);
                    Application.Exit();
                    return str;
                }
                // The InstallDBUpdate start parameter answers Yes without a dialog, so unattended
                // runs skip this question and the name confirmation below.
                if ((Program.StartParameter.InstallDBUpdate ? DialogResult.Yes : MessageBox.Show(String.Format("Das Programm ist neuer (#{0}) als die Datenbank '{1}' (#{2}). Die Datenbank wird nun gesichert und upgedatet. Fragen Sie umbedingt Ihren Administrator, bevor Sie fortfahren!\nMöchten Sie das Datenbankupdate jetzt installieren?", statischeVariablen.BenötigteDatenbankVersion, Program.Stamm.DBName, dbVersion.DatenbankVersion), "Datenbank updaten?", MessageBoxButtons.YesNo, MessageBoxIcon.Error)) == DialogResult.Yes)
                {
                    // Only the DataSource part of the connection string is needed to decide
                    // whether the database is hosted.
                    var dS = new SqlConnectionStringBuilder(Program.Stamm.SqlConnString).DataSource;
                    if (AllUserSettings.Konfigdatei.DatenbankIstGehostetVonEllemexGmbH(dS))
                    {
                        var parameter = new pPWText();
                        // A hosted database needs the support password. Cancelling the password
                        // dialog or giving a wrong password aborts before the name confirmation.
                        if (Forms.AktionParameters.ShowDialog(parameter, "Ellemex Support Passwort", "Update der gehosteten Datenbank darf nur durch Ellemex Supporter durchgeführt werden") != null)
                        {
                            var noveauPassword = dialogAnmelden.GetSupportPassword().ToString();
                            if (parameter.Text != noveauPassword)
                                return "Updatevorgang abgebrochen. Update für gehostete Datenbank muss von Supporter durchgeführt werden. Bitte an Hotline wenden.";
                        } else
                            return "Updatevorgang abgebrochen. Update für gehostete Datenbank muss von Supporter durchgeführt werden. Bitte an Hotline wenden.";
                    }
                    if (Program.StartParameter.InstallDBUpdate ||
                       UpdateSicherheitsAbfrageRichtig(Program.Stamm.DBName))
                    {
                        var abfrageErgebnis = DialogResult.Abort;
                        if (Program.StartParameter.InstallDBUpdate)
                            abfrageErgebnis = DialogResult.Yes;
                        else
                            abfrageErgebnis = MessageBox.Show(
                                String.Format("Speichern sie ihre Arbeit bevor Sie fortfahren! Sollen offene Sitzungen automatisch geschlossen werden? -Dauert {0} (Empfohlen)?", statischeVariablen.CONNECTION_CHECK_INTERVALL.TotalSeconds + 5), "Offene Sitzungen schließen", MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question);
                        // Answering No sets the interval to minus five seconds. DoWork adds five
                        // back, so the wait becomes 0 and its countdown loop is skipped.
                        if (abfrageErgebnis == DialogResult.No)
                            statischeVariablen.CONNECTION_CHECK_INTERVALL = new TimeSpan(0, 0, -5);
                        // The handlers must be attached before RunWorkerAsync; ProgressChanged and
                        // RunWorkerCompleted drive the wait form created just below.
                        BackgroundWorker bw = new BackgroundWorker();
                        bw.WorkerReportsProgress = true;
                        // attach the event handlers (see down below)
                        bw.DoWork += bwUpdateDb_DoWork;
                        bw.ProgressChanged += bw_ProgressChanged;
                        bw.RunWorkerCompleted += bw_RunWorkerCompleted;

                        // init your warten form
                        wartenForm = new Tools.Controls.Warten();
                        wartenForm.progressBar1.Style = ProgressBarStyle.Continuous;
                        // start the asynchronous execution
                        bw.RunWorkerAsync();
                        // display your wartenform
                        wartenForm.ShowDialog();

                        // This message is returned after success and after failure alike.
                        // ausfuehren turns it into Fehler, so the caller always sees this path as
                        // not ready.
                        return "Updatevorgang abgeschlossen. Programm muss neu gestartet werden";
                    }
                    else return $"Diese Programmversion arbeitet nicht mit der angegebenen Datenbank zusammen.\nProgrammversion: {Application.ProductVersion}\nDatenbankversion: {dbVersion.DatenbankVersion}\nDatenbankversion erforderlich: {statischeVariablen.BenötigteDatenbankVersion}";

                }
                else
                {
                    return $"Diese Programmversion arbeitet nicht mit der angegebenen Datenbank zusammen.\nProgrammversion: {Application.ProductVersion}\nDatenbankversion: {dbVersion.DatenbankVersion}\nDatenbankversion erforderlich: {statischeVariablen.BenötigteDatenbankVersion}";
                }

            }
            return String.Empty;
        }
        /// <summary>
        /// Asks the user to type the database name. Cancel, empty input or a mismatch returns
        /// false, and only a mismatch shows a message. The comparison ignores case, so "Planung"
        /// matches "PLANUNG".
        /// </summary>
        private static bool UpdateSicherheitsAbfrageRichtig(string nameDerDatenbank_willBeLowered)
        {
            var pText = new pText();
            if (Program.DesignMode || Program.entwicklungsmodus)
                pText.Text = new String(nameDerDatenbank_willBeLowered.Take(nameDerDatenbank_willBeLowered.Length - 1).ToArray());
            var result = Forms.AktionParameters.ShowDialog(pText, "Name der Datenbank für Update", "Name der Datenbank eingeben zum bestätigen");
            if (result == null)
                return false;
            if (String.IsNullOrEmpty(pText.Text))
                return false;
            var res = (pText.Text.ToLower() == nameDerDatenbank_willBeLowered.ToLower());
            if (!res)
                MessageBox.Show("Eingabe stimmt nicht überein.");
            return res;
        }

        /// <summary>
        /// On any failed step the method returns early, leaving Status unchanged. Status becomes
        /// ausgefuehrt only when all four checks return empty.
        /// </summary>
        public override void ausfuehren()
        {
            var res = createConnection();
            if (!String.IsNullOrEmpty(res))
            {
                Fehler = new Exception(res);
                return;
            }

            try
            {
                // Errors here are swallowed on purpose, so a failed workaround never stops the
                // connection.
                if (Toolsammlung.UpdateClickOnceWorkaround.ClientIsSuitableForWorkaround())
                    Toolsammlung.UpdateClickOnceWorkaround.RunUpdate();
            }
            catch (Exception)
            {
                // Keine Fehlerbehandlung. Wenn der Workaround nicht funkttioniert müssen die anderen Sichereitsmechanismen greifen.
            }


            // The version check runs before the settings checks, so an upgrade or rejection
            // happens before the settings row is read.
            res = CheckDBVersion();
            if (!String.IsNullOrEmpty(res))
            {
                Fehler = new Exception(res);
                return;
            }

            res = CheckErstSTart();
            if (!String.IsNullOrEmpty(res))
            {
                Fehler = new Exception(res);
                return;
            }

            res = CheckDBGesperrt();
            if (!String.IsNullOrEmpty(res))
            {
                Fehler = new Exception(res);
                return;
            }

            Status = aktionStatus.ausgefuehrt;
        }

        /// <summary>
        /// A locked database can only be unlocked here, and only when message boxes are allowed.
        /// Master data is reloaded so the login dialog has users. Only a super administrator can
        /// clear the lock by saving the setting, and that user becomes the current user. In every
        /// other case the check fails.
        /// </summary>
        private string CheckDBGesperrt()
        {
            BOEinstellungen einst = Program.Stamm.Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.FirstOrDefault();

            if (!einst.DatenbankzugriffErlauben)
            {
                if (allowMessageBoxen)
                {
                    MessageBox.Show("Datenbank muss entsperrt werden. Melden Sie Sich als Administrator an.");
                    Program.Stamm.getStammdaten(false, true);
                    var user = dialogAnmelden.getUserAuthentif(false);
                    if (user != null && user.IsSuperAdministrator)
                    {
                        Program.BenutzerAktuell = user;
                        einst.DatenbankzugriffErlauben = true;
                        einst.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                        einst.Speichern();
                    }
                }
                // Checked again because the login above may have cleared the lock.
                if (!einst.DatenbankzugriffErlauben)
                    return "Die Datenbank wurde gesperrt. Wahrscheinlich werden gerade Wartungsarbeiten durchgeführt";
            }
            return String.Empty;
        }

        /// <summary>
        /// A missing settings row counts as either a new database or data loss. The DBErststart
        /// flag or a Yes answer loads master data and creates default values. The first employee
        /// found is then stored as the remembered user, with an empty remembered password, so the
        /// next login is prefilled.
        /// </summary>
        private static string CheckErstSTart()
        {
            var einst = Program.Stamm.Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.FirstOrDefault();
            if (einst == null)
            {
                if (statischeVariablen.DBErststart || DialogResult.Yes == MessageBox.Show("Ist dies das erste Mal, dass Sie die Datenbank verwenden?\nNein -> Nicht so gut, schaut nach Datenverlust aus.\nJa -> Schön, es werden Standardeinstellungen und Beispielelemente angelegt.", "Keine Einstellungen gefunden! Beispieldaten laden?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    Program.Stamm.getStammdaten(true, true);
                    Program.Stamm.GUIErstelleFehlendeStandardwerte();
                    var mit = Program.Stamm.Mitarbeiter.get(new FilterByFirst<BOMitarbeiter>()).Values.FirstOrDefault();
                    // Fails if creating the defaults produced no employee, since there would be no
                    // user to remember.
                    if (mit == null)
                        return "Kein Mitarbeiter gefunden - Wurde Assistent für Initialisierung mit Standardwerten nicht richtig ausgeführt?";
                    else
                    {
                        var einstlung = new Properties.Settings();
                        einstlung.BenutzerGespeichert = mit.ID.ToString();
                        einstlung.BenutzerPasswortGespeichert = "";
                        einstlung.Save();
                    }
                    return String.Empty;
                }
                else
                    return "Keine Einstellungen gefunden - Datenverlust oder neuinstallierte Datenbank?";
            }
            return String.Empty;
        }



        // more progress information, but fixed whole process intervall
        private void bwUpdateDb_DoWork(object sender, DoWorkEventArgs e)
        {

            // The countdown length is the connection check interval plus five seconds. An interval
            // of 30 seconds gives 35 steps that report progress 0 to 34 before the fixed steps 50,
            // 70 and 99.
            BackgroundWorker worker = sender as BackgroundWorker; int loopArg;
            int wartezeit = Convert.ToInt32(statischeVariablen.CONNECTION_CHECK_INTERVALL.TotalSeconds) + 5;

            // lock database for other sessions
            var dbVersionSperre = Program.Stamm.DBVersion.get(new FilterByFirst<BODBVersion>()).Values.FirstOrDefault();
            // Setting the upgrade flag makes other clients stop at the flag check in
            // CheckDBVersion while the backup and upgrade run.
            dbVersionSperre.WirdGeradeUpgedatet = true;
            dbVersionSperre.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            Program.Stamm.DBVersion.InDBUpdaten(dbVersionSperre);

            // The countdown only waits, one second per step; the message tells users their
            // sessions will end within that time.
            for (loopArg = wartezeit; loopArg > 0; loopArg--)
            {
                worker.ReportProgress(wartezeit - loopArg, $"Datenbank wird geschlossen, Sitzungen werden innerhalb von {loopArg} Sekunden beendet");
                System.Threading.Thread.Sleep(1000);

            }


            worker.ReportProgress(50, $"Datenbank wird in Datei gespeichert, die von künftige Sicherungen nicht überschrieben wird");
            try
            {
                Program.Stamm.CreateDBBackup($"VorUpdateAufV_{statischeVariablen.BenötigteDatenbankVersion}", true);
            }
            catch (Exception exc)
            {
                // A failed backup releases the lock and returns with Result false, so the upgrade
                // never runs and the completed handler reports failure.
                e.Result = false;
                dbVersionSperre.WirdGeradeUpgedatet = false;
                Program.Stamm.DBVersion.InDBUpdaten(dbVersionSperre);
                MessageBox.Show("Datenbankbackup war nicht möglich.\nUpdate wird nicht durchgeführt.\nBitte nehmen Sie mit Ihrem Datenbankadministrator Kontakt auf.\n\nDetails:\n" + exc.Message, "Fehler beim Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            worker.ReportProgress(70, $"Datenbank wird nun upgedatet...");


            // The version row is read again after the backup, and this fresh object is the one
            // released in finally.
            var dbVersion = Program.Stamm.DBVersion.get(new FilterByFirst<BODBVersion>()).Values.FirstOrDefault();
            bool res = false;
            try
            {
                res = UpdateDatenbank.update(dbVersion.DatenbankVersion, statischeVariablen.BenötigteDatenbankVersion, Program.Stamm);
            }
            finally
            {
                worker.ReportProgress(99, $"Datenbank wird nun wieder freigegeben");

                // free database for new connection
                dbVersion.WirdGeradeUpgedatet = false;
                dbVersion.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                Program.Stamm.DBVersion.InDBUpdaten(dbVersion);
            }

            // message to gui
            e.Result = res;
        }

        // Update progressbar
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. The values come from DoWork: the countdown steps, then 50, 70
            // and 99.
            wartenForm.progressBar1.Value = e.ProgressPercentage;
            wartenForm.label1.Text = e.UserState.ToString();
        }

        // Update finished
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result is given from bwUpdateDb_DoWork
            if (e.Error == null && (bool)e.Result)
            {
                // An unattended run with InstallDBUpdate exits the application instead of showing
                // the success box.
                if (Program.StartParameter.InstallDBUpdate)
                {
                    System.Windows.Forms.Application.Exit();
                }
                else
                {
                    MessageBox.Show("Update erfolgreich durchgeführt!");
                }
            }
            else
                MessageBox.Show("Update schlug fehl, kontaktieren Sie Ihren Administrator");

            // Closing the form ends its ShowDialog call, which lets CheckDBVersion return.
            wartenForm.Close();
        }

        /// <summary>
        /// Created for each upgrade in CheckDBVersion, updated by the worker handlers and disposed
        /// in Dispose.
        /// </summary>
        private Tools.Controls.Warten wartenForm;

        /// <summary>
        /// Opens the connection editor with the given template, or with a default one if the
        /// template is empty. Returns null on cancel or empty input, otherwise the new string.
        /// </summary>
        public static string VerbindungszeichenfolgeErfragen(string vorlage)
        {
            if (string.IsNullOrEmpty(vorlage))
            {
                vorlage = GetDefaultConnStringTemplate();
            }

            var dlg = new Personaleinsatzplaner.Dialoge.DBConnectionEditieren(vorlage);
            var neueConnString = dlg.ShowDialogGetConnString();
            if (string.IsNullOrEmpty(neueConnString) || dlg.DialogResult != DialogResult.OK)
            {
                return null;
            }
            else
            {
                return neueConnString;
            }
        }

        private static string GetDefaultConnStringTemplate()
        {
            // On one of the hosting machines the default points at the local server with
            // integrated security and no encryption. Anywhere else it points at the remote server
            // with encryption and certificate validation.
            if (IsCurrentComputerAEllemexHost())
            {
                return "Server=.; Integrated Security=True; Encrypt=False";
            }

            // Under Mono the string also gets Enlist=False.
            return "Server=db.planer-host.example; Integrated Security=False; Encrypt=True; TrustServerCertificate=False" + (AllUserSettings.IstMono ? "; Enlist=False" : string.Empty);
        }

        private static bool IsCurrentComputerAEllemexHost()
        {
            // The host name is lowercased before the domain is appended, but the domain itself
            // keeps its case, while both names it is compared against are lowercased.
            var hn = System.Net.Dns.GetHostName().ToLower() + "." + System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
            var res1 = (hn == ("db.planer-host.example").ToLower());
            var res2 = (hn == @"online-planer-host.example".ToLower());
            return (res1 || res2);
        }

        /// <summary>
        /// Asks for a connection string and, if one is entered, saves it into the given config
        /// file. Returns that file's storage path, or null if nothing was entered.
        /// VerbindungUeberarbeiten only tests the result for emptiness.
        /// </summary>
        public static string VerbindungszeichenfolgeErfragenUndSpeichernGUI(string vorlage, AllUserSettings.Konfigdatei neueConfigDatei)
        {
            var neueConnString = VerbindungszeichenfolgeErfragen(vorlage);
            if (!string.IsNullOrEmpty(neueConnString))
            {
                neueConfigDatei.VerbindungszeichenFolgeEllemexEntschluesselt = neueConnString;
                neueConfigDatei.Speichern(true);
                return neueConfigDatei.Speicherpfad;
            }

            return null;
        }

        /// <summary>
        /// Disposes the base action and the wait form if an upgrade created one.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            wartenForm?.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
