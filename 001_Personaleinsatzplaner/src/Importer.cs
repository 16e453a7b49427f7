/*
 * Runs data imports into the shared master data store and mails each outcome to subscribers. A
 * master-data import reads branches, departments and employees through editable SQL queries.
 * FileImporter works through a drop folder one file per step: it picks an action by file name
 * prefix and moves each file into processing, success or failure subfolders. DBImporter steps
 * through database, web and uploaded-data sources, each once per run. Both nested importers share
 * a driver pattern: the console entry loops on ExecuteNextImportAction until the finished flag is
 * set, while the GUI entry runs one action per modal progress dialog and shows that action's log
 * in between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Aktionen;
using System.IO;
using Personaleinsatzplaner.Parameter;
using System.ComponentModel;
using System.Data.OleDb;
using System.Globalization;
using System.Diagnostics;
using Tools.Database;
using Personaleinsatzplaner.BusinessModell;

namespace Personaleinsatzplaner
{
    public class Importer
    {
        /// <summary>
        /// These four headers rank outcomes. GetMailTitle picks one per report, and the exception
        /// header is also used for file access failures that are mailed directly.
        /// </summary>
        private static readonly string messageHeaderException = "! Ellemex: Autoimport - Abgestürzt :-[";
        private static readonly string messageHeaderError = "! Ellemex: Autoimport - Fehlgeschlagen :-(";
        private static readonly string messageHeaderWarning = "Ellemex: Autoimport - Warnungen :-|";
        private static readonly string messageHeaderSuccess = "Ellemex: Autoimport - Erfolgreich :-)";
        private static readonly string successFolderName = "Erfolgreich";
        private static readonly string processingFolderName = "InBearbeitung";
        private static readonly string failedFolderName = "Fehlgeschlagen";

        /// <summary>
        /// This same instance is shown in the parameter dialog and then read for the three queries.
        /// It starts with each import class's default query and, being static, is what the next
        /// call of StammdatenFromDbs shows again.
        /// </summary>
        private static Parameter.SQLStammdatenImport parameter = new Parameter.SQLStammdatenImport()
        {
            Filialen = ImportAgenciesFromSqlHiltes.DefaultQuery,
            Abteilungen = ImportDepartmentTypesFromSqlHiltes.DefaultQuery,
            Mitarbeiter = ImportEmployeesFromSqlHiltes.DefaultQuery
        };

        /// <summary>
        /// Picks the subject by severity, and the first match wins: an exception beats errors, and
        /// errors beat warnings. Only a report with none of them counts as success, so a report
        /// with one error and many warnings gets the failure header.
        /// </summary>
        public static string GetMailTitle(ImportAction ia)
        {
            if (ia.ImportReport.Exception != null) return messageHeaderException;
            if (ia.ImportReport.Errors.Count() > 0) return messageHeaderError;
            if (ia.ImportReport.Warnings.Count() > 0) return messageHeaderWarning;
            return messageHeaderSuccess;
        }

        private static void sendReport(ImportAction ia)
        {
            SendReport(ia.ImportReport.ToString(), GetMailTitle(ia));
        }

        /// <summary>
        /// Recipients are the notification subscriptions that have the auto-import log flag set.
        /// The HashSet drops an address that appears in several subscriptions, and with no
        /// recipient no mail is sent at all.
        /// </summary>
        private static void SendReport(string pMessage, string header)
        {
            HashSet<string> empfaenger = new HashSet<string>(Program.Stamm.BenachrichtigungsAbonnements.Values.Where(x => x.Log_Autoimport).Select(x => x.Mailadresse));
            if (empfaenger.Count() > 0)
                new Mailer(pMessage, header, empfaenger, false).Senden();
        }

        /// <summary>
        /// Each gate returns silently. A missing permission, a cancelled parameter dialog (null
        /// result) or a No in the confirmation leaves the data untouched.
        /// </summary>
        public static void StammdatenFromDbs()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Stammdaten aus Datenbank importieren"))
                return;
            Program.Hauptfenster.CloseAllChildrenAndOtherOpenFormsExceptHost(true);
            if (AktionParameters.ShowDialog(parameter, "Stammdaten importieren", "Sie können die Abfragen anpassen") == null)
                return;
            if (DialogResult.Yes == MessageBox.Show("Sind Sie sicher, dass Sie die Stammdaten aus Ihrer Warenwirtschaft importieren wollen? Bestehende Stammdaten können dabei überschrieben werden!", "Sicher?", MessageBoxButtons.YesNo))
            {
                new Importer();
                // Without the configured connection string nothing is imported and no message is
                // shown.
                if (!String.IsNullOrEmpty(Program.ConfigServer.ConnectionStringHiltes))
                {
                    var filialen = new ImportAgenciesFromSqlHiltes(Program.Stamm, Program.ConfigServer.ConnectionStringHiltes, parameter.Filialen);
                    var mitarbeiter = new ImportEmployeesFromSqlHiltes(Program.Stamm, Program.ConfigServer.ConnectionStringHiltes, parameter.Mitarbeiter);
                    var abteilungen = new ImportDepartmentTypesFromSqlHiltes(Program.Stamm, Program.ConfigServer.ConnectionStringHiltes, parameter.Abteilungen);
                    // ImportStammdaten blocks on its modal dialog, so branches, departments and
                    // employees run strictly one after another, each showing its own log before
                    // the next starts. The error check runs only after all three.
                    ImportStammdaten(filialen);
                    ImportStammdaten(abteilungen);
                    ImportStammdaten(mitarbeiter);
                    Program.Stamm.checkForStammdatenErrors(false);
                }
            }
        }

        /// <summary>
        /// Runs one action in a BackgroundWorker behind a modal progress dialog. The report's
        /// progress events are relayed through the worker so they reach the dialog, and the log
        /// window opens only after the dialog has closed.
        /// </summary>
        public static void ImportStammdaten(ImportAction action)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += (s, e) =>
            {
                action.Execute();
            };
            action.ImportReport.ProgressChanged += (s, e) =>
            {
                worker.ReportProgress(e.Progress, e.Message);
            };
            var pd = new Tools.Controls.ProgressDialog(worker);
            pd.ShowDialog();
            TextMultiline.Show(action.ImportReport.ToString(), "Log", "Verlauf der letzten Aktion", true, Program.Hauptfenster);
        }

        /// <summary>
        /// Processes the import folder one file per call: ExecuteNextImportAction rescans the
        /// folder, runs the first file that has a matching action, and sets finished once a scan
        /// finds none. Only messages raised with the log flag, which here are the error messages
        /// from the catch blocks, are collected in Log; being a HashSet, it keeps one copy of
        /// identical messages.
        /// </summary>
        public class FileImporter
        {
            private HashSet<string> Log = new HashSet<string>();
            public event ActionReportChangedEventHandler ProgressChanged;
            void OnChanged(bool log, ActionReportChangedEventArgs e)
            {
                if (ProgressChanged != null) ProgressChanged(this, e);
                if (log) this.Log.Add(e.Message);
            }

            /// <summary>
            /// Records transaction-aborted imports by time and renamed file name.
            /// ExecuteImportAction counts today's entries to limit how often such a file is put
            /// back for a retry.
            /// </summary>
            Dictionary<DateTime, String> fehlgeschlageneImportVersuche = new Dictionary<DateTime, string>();

            static FileImporter DefaultConstructor()
            {
                return new FileImporter(Program.Stamm, Program.ConfigServer.Importordner);
            }

            /// <summary>
            /// Runs without UI. The constructor throws DirectoryNotFoundException when the
            /// configured folder is missing, and that case is reported by its own handler.
            /// </summary>
            public static void StartConsole()
            {
                Console.WriteLine($"{DateTime.Now}: Starte Abarbeitung von Importordner");
                try
                {
                    var fi = DefaultConstructor();
                    fi.ProgressChanged += (s, e) => { Console.WriteLine(e.Message); };
                    while (!(fi.finished))
                        fi.ExecuteNextImportAction();
                    Console.WriteLine($"{DateTime.Now}: Abarbeitung von Importordner abgeschlossen");
                }
                catch(DirectoryNotFoundException ex)
                {
                    Console.WriteLine($"{DateTime.Now}: Abarbeitung von Importordner fehlgeschlagen: {ex.Message}");
                }
                
                catch(Exception ex) // alle anderen exceptions werden abgefangen, da ansonsten die programmausführung ins gui wechselt und die abarbeitung von cronjobs abgebrochen wird.
                {
                    Console.WriteLine($"{DateTime.Now}: Abarbeitung von Importordner fehlgeschlagen: {ex.Message}");
                }
             }

            /// <summary>
            /// Initialized once from the configured import folder. StartGUI hands this instance to
            /// the dialog and then uses its Verzeichnis, and the next call shows the same instance
            /// again.
            /// </summary>
            static Parameter.pOrdnerPfad parameter = new Parameter.pOrdnerPfad() { Verzeichnis = Program.ConfigServer.Importordner };

            /// <summary>
            /// Requires the month transfer permission, not the master data permission.
            /// </summary>
            public static void StartGUI()
            {
                if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Datei importieren"))
                    return;
                Program.Hauptfenster.CloseAllChildrenAndOtherOpenFormsExceptHost(true);
                if (AktionParameters.ShowDialog(parameter, "Import", "Geben Sie einen Quellpfad an") == null)
                    return;

                StartGUI(new FileImporter(Program.Stamm, parameter.Verzeichnis));
            }

            public static void StartGUIDefaultParam()
            {
                StartGUI(DefaultConstructor());
            }

            public static void StartGUI(FileImporter fi)
            {
                // If any file in the folder starts with one of these prefixes, the driver question
                // below is asked, but only when the process is 64-bit and the 64-bit driver is
                // absent.
                string[] praefixes = new string[]
                {
                    praefixKrankmeldung,
                    praefixProhandelFiliale,
                    praefixProhandelMitarbeiter,
                    praefixProhandelZeit,
                    praefixFashion2000Monatsimport,
                    praefixFashion2000Tagesimport,
                    praefixFee10,
                    praefixProhandel,
                    praefixFutura,
                    praefixHoeltl,
                    praefixFeiertage,
                    ImportEmployeesFromCsvBmd.Praefix
                };

                var files = new DirectoryInfo(fi.directory).GetFiles();
                if (OleDBDriver.Is64Bit() && !OleDBDriver.Is64BitDriverPresent() && files.Any(x => praefixes.Any(y => x.Name.StartsWith(y))))
                {
                    // Results of the question are the button positions 0 to 3 in label order, and
                    // -1 when the dialog is closed. Try matches no branch, so it falls through to
                    // the import.
                    const int Install = 0;
                    const int Restart = 1;
                    const int Try = 2;
                    const int Cancel = 3;
                    const int Closed = -1;
                    var m = Cliver.Message.Ask("Manche Dateien können nicht importiert werden, da ein 64 bit Datentreiber fehlt. Wie möchten Sie fortfahren?",
                        0, 
                        "Deutsche 64 bit Datentreiber installieren", "Ellemex im 32 Bit Modus starten", "Probieren ob es dennoch klappt", "Import abbrechen");
                    // Install opens the driver download page and Restart relaunches in 32-bit
                    // mode. Both end this call without importing anything.
                    if (m == Install)
                    {
                        Process.Start("https://www.microsoft.com/de-de/download/details.aspx?id=54920");
                        return;
                    }
                    else if (m == Restart)
                    {
                        Program.StartEllemexIn32bitMode();
                        return;
                    }
                    else if (m == Cancel || m == Closed)
                        return;
                }

                // DoWork performs exactly one import action per run, so the loop below opens a
                // fresh progress dialog for each file until a scan finds nothing left. The
                // ProgressChanged handler on the importer is added once here and serves every run.
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.DoWork += (s, e) =>
                {
                    fi.ExecuteNextImportAction();
                };
                fi.ProgressChanged += (s, e) =>
                {
                    worker.ReportProgress(e.Progress, e.Message);
                };

                while (!(fi.finished))
                {
                    var pd = new Tools.Controls.ProgressDialog(worker);
                    pd.ShowDialog();
                    // Shows each finished action's log between files. After the final empty scan
                    // finished is true, so at the end only the collected error Log is shown.
                    if (fi.lastImportAction != null && !fi.finished)
                        TextMultiline.Show($"{fi.lastImportAction.ImportReport.ToString()}", "Log", "Verlauf der letzten Aktion", true, Program.Hauptfenster);
                }
                if (fi.Log.Count > 0)
                    TextMultiline.Show(String.Join("\n", fi.Log.ToArray()), "Log", "Verlauf der letzten Aktion", true, Program.Hauptfenster);
            }

            /// <summary>
            /// State of one run: the target data store, the scanned folder, the action of the
            /// current file, and the flag that ends the driver loops.
            /// </summary>
            private DatenZentrum datasource;
            private string directory;
            private ImportAction lastImportAction;
            private bool finished;

            //Prefixes
            static string praefixKrankmeldung = "kb";
            static string praefixProhandelFiliale = "pro_fil";
            static string praefixProhandelMitarbeiter = "pro_mit";
            static string praefixProhandelZeit = "pro_zeit";
            static string praefixFashion2000Monatsimport = "f20";
            static string praefixFashion2000Tagesimport = "f2d_";
            static string praefixFee10 = "fee10";
            /// <summary>
            /// The checks in GetPreparedImportAction must test longer prefixes first: pro_fil,
            /// pro_mit and pro_zeit before pro, fut_zeit before fut, and fee10 before the plain fee
            /// check. Otherwise those files would fall into the shorter prefix's branch.
            /// </summary>
            static string praefixProhandel = "pro";
            static string praefixFutura = "fut";
            static string praefixFuturaZeit = "fut_zeit";
            static string praefixHoeltl = "hoe";
            static string praefixFeiertage = "feiertage";
            static string praefixOutlook = "outlook";
            static string praefixThunderbird = "tb_";
            

            /// <summary>
            /// Fails fast with DirectoryNotFoundException, so later folder operations can assume
            /// the import folder exists. The subfolders are created on demand.
            /// </summary>
            public FileImporter(DatenZentrum pDatasource, string pDirectory)
            {
                if (!Directory.Exists(pDirectory))
                    throw new DirectoryNotFoundException($"Das Verzeichnis {pDirectory} wurde nicht gefunden");
                this.datasource = pDatasource;
                this.directory = pDirectory;
            }

            /// <summary>
            /// Each call rescans the folder, because the previous call moved its file away. A file
            /// with no matching prefix makes GetPreparedImportAction return null and stays where it
            /// is, so it is skipped on every scan without stopping the loop.
            /// </summary>
            private void ExecuteNextImportAction()
            {
                var files = new DirectoryInfo(directory).GetFiles();
                foreach (FileInfo fi in files)
                {
                    // The new name is the lowercased base name cut to at most 30 characters, then
                    // an underscore, a twelve-digit timestamp (two digits each for year, month,
                    // day, hour, minute, second) and the lowercased extension. A 40-character name
                    // keeps its first 30 characters, giving 30 + 1 + 12 = 43 characters before the
                    // extension. Prefixes are matched against this lowercased name, so matching
                    // ignores case.
                    string filenameWithoutExtension = Path.GetFileNameWithoutExtension(fi.FullName).ToLower();
                    string filenameWithoutExtensionCutted = filenameWithoutExtension.Substring(0, filenameWithoutExtension.Length > 30 ? 30 : filenameWithoutExtension.Length);
                    string extension = fi.Extension.ToLower();
                    string fName = $"{filenameWithoutExtensionCutted}_{DateTime.Now:yyMMddHHmmss}{extension}";
                    lastImportAction = GetPreparedImportAction(fi, fName);


                    // The first file that yields an action is executed and the call returns, so
                    // one call handles one file. finished is set only after a full scan found no
                    // actionable file.
                    if (lastImportAction != null)
                    {
                        ExecuteImportAction(fi, fName);
                        return;
                    }
                }
                finished = true;
                return;
            }

            /// <summary>
            /// Most branches of GetPreparedImportAction have already moved the file into the
            /// processing folder, so fi points there; the DBF-type files are still in the import
            /// folder. After the action runs, the file is moved according to the outcome and the
            /// report is mailed.
            /// </summary>
            private void ExecuteImportAction(FileInfo fi, string fName)
            {
                try
                {
                    // Forwarded with log false, so the action's progress messages reach listeners
                    // but not the Log collection.
                    lastImportAction.ImportReport.ProgressChanged += (s, e) =>
                    {
                        OnChanged(false, new ActionReportChangedEventArgs(e.Progress, e.Message, e.LogType));
                    };
                    lastImportAction.Execute();

                    lastImportAction.ImportReport.Add("Datei verschieben...", 0, LogType.Status);
                    // On a transaction abort, the file is renamed back into the import folder so
                    // the next scan retries it. This happens only for names with the pro prefix
                    // and only when multiple sales sources are not configured; otherwise the file
                    // stays where the action left it.
                    if (lastImportAction.ImportReport.Exception is TransactionAbortedException) //deadlock
                    {
                        if (fName.StartsWith(praefixProhandel) && !Program.ConfigServer.MehrereUmsatzquellen)
                        {
                            fehlgeschlageneImportVersuche.Add(DateTime.Now, fName);
                            // The count includes this abort and covers today's entries whose names
                            // share the first four characters. After the first and second abort
                            // (counts 1 and 2) the file is put back; after the third (count 3) it
                            // stays. A retried file is renamed again on the next scan and gains
                            // another timestamp.
                            if (fehlgeschlageneImportVersuche.Count(x => x.Key.Date == DateTime.Now.Date && x.Value.Take(4).SequenceEqual(fName.Take(4))) < 3)
                                fi.MoveTo(Path.Combine(directory, fName));
                        }
                    }
                    else if (lastImportAction.ImportReport.Exception != null || lastImportAction.ImportReport.Errors.Count() > 0)
                    {
                        fi.MoveTo(Path.Combine(FailFolder.FullName, fName));
                    }
                    else
                    {
                        fi.MoveTo(Path.Combine(SuccessFolder.FullName, fName));
                    }

                    // The report is mailed in every outcome reached here, including the abort
                    // branch.
                    lastImportAction.ImportReport.Add("Bericht versenden...", 0, LogType.Status);

                    sendReport(lastImportAction);
                }
                catch (FileNotFoundException ex)
                {
                    // Both catches add the message to Log, so it appears in the final summary
                    // window. They mail it with the exception header instead of the action report.
                    OnChanged(true, new ActionReportChangedEventArgs(100, $"Fehler bei '{fi.FullName}': {ex.Message} (Wahrscheinlich wurde an einem anderen Arbeitsplatz zeitgleich der Import gestartet)", LogType.Error));
                    Importer.SendReport($"Fehler bei '{fi.FullName}': {ex.ToString()} (Wahrscheinlich wurde an einem anderen Arbeitsplatz zeitgleich der Import gestartet)", messageHeaderException);
                }
                catch (IOException ex)
                {
                    // FileNotFoundException derives from IOException, so this handler takes the
                    // remaining I/O errors. It has to stay after the more specific handler.
                    OnChanged(true, new ActionReportChangedEventArgs(100, $"Fehler bei '{fi.FullName}': {ex.Message} (Wahrscheinlich wurde an einem anderen Arbeitsplatz zeitgleich der Import gestartet)", LogType.Error));
                    Importer.SendReport($"Fehler bei '{fi.FullName}': {ex.ToString()} (Wahrscheinlich wurde an einem anderen Arbeitsplatz zeitgleich der Import gestartet)", messageHeaderException);
                }
            }

            /// <summary>
            /// Maps the timestamped name to an action; most branches first move the file into the
            /// processing folder, after which fi points there and the action reads from that
            /// location. Returns null in three cases: no branch applies, the daily-import name has
            /// an unparsable date, or something fails. The caller treats null as "skip this file".
            /// </summary>
            private ImportAction GetPreparedImportAction(FileInfo fi, string fName)
            {
                // True when multiple sales sources are not configured. It is passed to the sales
                // imports, in the month and day branches as pDeleteOld.
                bool reportMultipleDataSources = !Program.ConfigServer.MehrereUmsatzquellen;
                try
                {
                    if (fName.StartsWith(praefixKrankmeldung))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new SicknessApproval(datasource, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixProhandelFiliale))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ImportAgenciesFromCsvProhandel(datasource, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixProhandelMitarbeiter))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ImportEmployeesFromCsvProhandel(datasource, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixProhandelZeit))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ImportTimeLogFromCsvProhandel(datasource, fi.FullName);
                    }
                    else if (fName.StartsWith(ImportEmployeesFromCsvBmd.Praefix))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ImportEmployeesFromCsvBmd(datasource, fi.FullName);
                    }
                    else if (fName.StartsWith(ImportEmployeesFromCsvWebdesk.Praefix))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ImportEmployeesFromCsvWebdesk(datasource, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixFashion2000Monatsimport) || fName.StartsWith("importumsatzmitarbeiter"))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        // A name starting with the other literal is handled the same way, and no
                        // single day is passed.
                        return new Fashion2000(fi.FullName, datasource, pOneDayOnly: null, pDeleteOld: reportMultipleDataSources);
                    }
                    else if (fName.StartsWith(praefixFashion2000Tagesimport))
                    {
                        try
                        {
                            // The part after the first underscore must be an eight-digit date in
                            // year, month, day order. Because fName always carries the added
                            // timestamp, that part exists. A mismatch raises FormatException,
                            // which is swallowed, so the method returns null and the file stays
                            // unmoved in the import folder.
                            DateTime expectedMonth = DateTime.ParseExact(fName.Split('_')[1], "yyyyMMdd", CultureInfo.CurrentCulture.DateTimeFormat);
                            fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                            return new Fashion2000(fi.FullName, datasource, pOneDayOnly: expectedMonth, pDeleteOld: reportMultipleDataSources);
                        }
                        catch (FormatException) { }
                    }
                    else if (fName.StartsWith(praefixFee10))
                    {
                        // The two DBF branches do not move the file. The action reads it in the
                        // import folder, and ExecuteImportAction moves it afterwards.
                        return new DBFGeneric(fi.FullName, Program.ConfigServer.WawiFee10Abfrage, Program.Stamm, reportMultipleDataSources);
                    }
                    else if (fName.StartsWith("tup0508p") || fName.StartsWith("fee") || fName.StartsWith("vrk0507p"))
                    {
                        return new DBFGeneric(fi.FullName, Program.ConfigServer.WawiFeeAbfrage, Program.Stamm, reportMultipleDataSources);
                    }
                    else if (fName.StartsWith(praefixProhandel) || (fName.StartsWith("ellemex") && fName.EndsWith("txt")) || fName.StartsWith("importprohandel"))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new Prohandel(Program.Stamm, fi.FullName, Program.ConfigServer.WawiProhandelAbfrage, reportMultipleDataSources);
                    }
                    else if (fName.StartsWith(praefixFuturaZeit))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ImportTimeLogFromCsvFutura(datasource, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixFutura))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new Futura(Program.Stamm, fi.FullName, Program.ConfigServer.WawiFuturaAbfrage, reportMultipleDataSources);
                    }
                    else if (fName.StartsWith(praefixHoeltl))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new Hoeltl(Program.Stamm, fi.FullName, Program.ConfigServer.WawiHoeltlAbfrage, reportMultipleDataSources);
                    }

                    else if (fName.EndsWith(".jpg") || fName.EndsWith(".png"))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ImportPhotoAction(Program.Stamm, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixFeiertage))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new FeiertagCSV(Program.Stamm, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixOutlook))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new OutlookCSV(Program.Stamm, fi.FullName);
                    }
                    else if (fName.StartsWith(praefixThunderbird))
                    {
                        fi.MoveTo(Path.Combine(ProcessingFolder.FullName, fName));
                        return new ThunderbirdICal(Program.Stamm, fi.FullName);
                    }


                }
                catch (Exception e)
                {
                    // If the failure came after the move, fi already points into the processing
                    // folder, so the file goes on to the failure folder. A failure before the move
                    // leaves it in the import folder, where every later scan tries and reports it
                    // again.
                    if (fi.FullName == Path.Combine(ProcessingFolder.FullName, fName))
                        fi.MoveTo(Path.Combine(FailFolder.FullName, fName));
                    try
                    {
                        // An empty file yields an empty first line, because ReadLine returns null
                        // at the end of the stream. If the file cannot be read, the IOException
                        // handler sends a message without the line instead.
                        string firstLine;
                        using (StreamReader sr = new StreamReader(fi.FullName))
                            firstLine = sr.ReadLine() ?? String.Empty;;
                        string message = $"Fehler bei '{fi.FullName}': {e.Message}.\nErste Zeile: {firstLine}";
                        OnChanged(true, new ActionReportChangedEventArgs(100, message, LogType.Error));
                        SendReport(message, Importer.messageHeaderException);
                    }
                    catch (IOException ex)
                    {
                        string message = $"Fehler bei '{fi.FullName}': {ex.Message}.\nProblem bei Dateizugriff";
                        OnChanged(true, new ActionReportChangedEventArgs(100, message, LogType.Error));
                        SendReport(message, Importer.messageHeaderException);
                    }
                }
                return null;
            }

            /// <summary>
            /// Each access builds the path and calls Create, which does nothing when the folder
            /// exists. So the subfolders appear on first use and are recreated if deleted during a
            /// run.
            /// </summary>
            private DirectoryInfo FailFolder => getSubDirectoryCreateIfNeeded(failedFolderName);

            private DirectoryInfo ProcessingFolder => getSubDirectoryCreateIfNeeded(processingFolderName);

            private DirectoryInfo SuccessFolder => getSubDirectoryCreateIfNeeded(successFolderName);

            private DirectoryInfo getSubDirectoryCreateIfNeeded(string pName)
            {
                DirectoryInfo result = new DirectoryInfo(Path.Combine(directory, pName));
                result.Create();
                return result;
            }
        }
        /// <summary>
        /// Walks a fixed sequence of sources, each at most once per instance. First come the
        /// configured SQL sources, then the web source when its base URL is set, then uploaded
        /// sales, then uploaded time stamps, each only when its collection has entries. When none
        /// is left, the run is marked finished and today is recorded as the date sales are current
        /// to.
        /// </summary>
        public class DBImporter
        {
            /// <summary>
            /// Dialog defaults: the last 30 days up to today, cleaning enabled only with a single
            /// sales source, and a 300-second timeout. The dates are computed when the type is
            /// first used, so a long-running process keeps those dates, and the next call shows the
            /// same instance.
            /// </summary>
            private static Parameter.VonBisClean parameter = new Parameter.VonBisClean() { Startdatum = DateTime.Now.Date.AddDays(-30), Stopdatum = DateTime.Now.Date, Bereinigen = !Program.ConfigServer.MehrereUmsatzquellen, Timeout = 300 };
            private DateTime start;
            private DateTime stop;
            private bool delOld;
            private int timeout;

            private ImportAction lastImportAction;
            private bool finished;

            /// <summary>
            /// A struct enumerator kept in a mutable field, so MoveNext advances it in place
            /// between calls. Copying it into a local or making the field readonly would make every
            /// call see the first entry again.
            /// </summary>
            private Dictionary<String, String>.Enumerator sourceEnum;
            /// <summary>
            /// These flags ensure each non-SQL source is offered at most once per instance.
            /// </summary>
            private bool UploadedSalesDone;
            private bool UploadedZeitstempelDone;
            private bool AdvaricsDone;
            

            /// <summary>
            /// Uses an 1800-second timeout when started with the option to exit after a successful
            /// login, and 300 otherwise.
            /// </summary>
            private static DBImporter DefaultConstructor()
            {
                int timeout = Program.StartParameter.NachErfolgreicherAnmeldungbeenden ? 1800 : 300;
                return new DBImporter(DateTime.Now.Date.AddDays(-30), DateTime.Now.Date, !Program.ConfigServer.MehrereUmsatzquellen, timeout);
            }

            /// <summary>
            /// There is no separate case for a missing folder here. ExecuteNextImportAction has no
            /// catch of its own, so any failing action ends the whole run.
            /// </summary>
            public static void StartConsole()
            {
                Console.WriteLine($"{DateTime.Now}: Starte Abarbeitung von Import aus Datenbanken");
                try
                {
                    var fi = DefaultConstructor();
                    fi.ProgressChanged += (s, e) => { Console.WriteLine(e.Message); };
                    while (!(fi.finished))
                        fi.ExecuteNextImportAction();
                    Console.WriteLine($"{DateTime.Now}: Abarbeitung von Import aus Datenbanken abgeschlossen");
                }
                catch (Exception ex) // alle anderen exceptions werden abgefangen, da ansonsten die programmausführung ins gui wechselt und die abarbeitung von cronjobs abgebrochen wird.
                {
                    Console.WriteLine($"{DateTime.Now}: Import aus Datenbanken fehlgeschlagen: {ex.Message}");
                }
            }

            public static void StartGUIDefaultParam()
            {
                StartGUI(DefaultConstructor());
            }

            public static void StartGUI()
            {
                if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Daten aus Datenbank importieren"))
                    return;
                Program.Hauptfenster.CloseAllChildrenAndOtherOpenFormsExceptHost(true);
                if (AktionParameters.ShowDialog(parameter, "Umsatzzahlen importieren aus Warenwirtschaft", "Umsätze werden aus der Warenwirtschaft importiert.") == null)
                    return;
                StartGUI(new DBImporter(parameter.Startdatum, parameter.Stopdatum, parameter.Bereinigen, parameter.Timeout));
            }

            /// <summary>
            /// Uses the same one-action-per-dialog loop as the file importer. Once the sources are
            /// exhausted lastImportAction is null, so no log window follows the last, empty run.
            /// </summary>
            public static void StartGUI(DBImporter fi)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.DoWork += (s, e) =>
                {
                    fi.ExecuteNextImportAction();
                };
                fi.ProgressChanged += (s, e) =>
                {
                    worker.ReportProgress(e.Progress, e.Message);
                };

                while (!(fi.finished))
                {
                    var pd = new Tools.Controls.ProgressDialog(worker);
                    pd.ShowDialog();
                    if (fi.lastImportAction != null)
                        TextMultiline.Show($"{fi.lastImportAction.ImportReport.ToString()}", "Log", "Verlauf der letzten Aktion", true, Program.Hauptfenster);
                }
            }

            public event ActionReportChangedEventHandler ProgressChanged;
            void OnChanged(ActionReportChangedEventArgs e)
            {
                if (ProgressChanged != null) ProgressChanged(this, e);
            }
            /// <summary>
            /// The dictionary holds at most one entry, the configured connection string with its
            /// query, and only when both are set. With no entry, the first step goes straight to
            /// the other sources.
            /// </summary>
            public DBImporter(DateTime pStart, DateTime pStop, bool pDelOld, int pTimeout)
            {
                this.start = pStart;
                this.stop = pStop;
                this.delOld = pDelOld;
                this.timeout = pTimeout;

                var sources = new Dictionary<String, String>();
                if (!String.IsNullOrEmpty(Program.ConfigServer.ConnectionStringHiltes) && !String.IsNullOrEmpty(Program.ConfigServer.WawiFashion3000AbfrageQuotesEnabled))
                {
                    sources.Add(Program.ConfigServer.ConnectionStringHiltes, Program.ConfigServer.WawiFashion3000AbfrageQuotesEnabled);
                }

                this.sourceEnum = sources.GetEnumerator();
            }

            /// <summary>
            /// Fetches the next source; null means all are done, and the run is then finished.
            /// </summary>
            private void ExecuteNextImportAction()
            {                
                this.lastImportAction = GetPreparedImportAction();
                if (this.lastImportAction == null)
                {
                    finished = true;
                    Program.Stamm.Einstellungen.SelectEFirst(true, true);
                    //UmsaetzeAktuellBis ändern
                    if (Program.ConfigServer.UmsaetzeAktuellBis != DateTime.Now.Date)
                    {
                        // The date field is set, marked as changed and saved inside the scope, and
                        // the scope is then completed. This happens only when the stored date
                        // differs from today, so a second run on the same day saves nothing.
                        using (TransactionScopeWithFinalEvent ts = new TransactionScopeWithFinalEvent(Program.Stamm, false, new List<BOEinstellungen>() { Program.ConfigServer }))
                        {

                            Program.ConfigServer.UmsaetzeAktuellBis = DateTime.Now.Date;
                            Program.ConfigServer.DatenbankStatus = BOStatus.geaendert;
                            Program.ConfigServer.Speichern(true);

                            ts.Complete();
                        }
                    }
                    return;
                }
                // The action's progress is forwarded to this importer's listeners, and its report
                // is mailed after every executed source.
                this.lastImportAction.ImportReport.ProgressChanged += (s, e) =>
                    {
                        OnChanged(new ActionReportChangedEventArgs(e.Progress, e.Message, e.LogType));
                    };
                this.lastImportAction.Execute();
                this.lastImportAction.ImportReport.Add("Bericht versenden...", 0, LogType.Status);
                Importer.sendReport(this.lastImportAction);
            }

            /// <summary>
            /// Drains the enumerator first, one SQL source per call. Each later branch sets its
            /// flag before returning, so the next call moves on to the following source.
            /// </summary>
            private ImportAction GetPreparedImportAction()
            {
                if (sourceEnum.MoveNext())
                {
                    KeyValuePair<String, String> source = sourceEnum.Current;
                    return new SQLGeneric(source.Key, source.Value, Program.Stamm, delOld, start, stop, timeout);
                }
                if (!AdvaricsDone && !String.IsNullOrEmpty(Program.ConfigServer.WawiAdvaricsUrlBase))
                {
                    AdvaricsDone = true;
                    // Passes a literal true where the SQL sources get delOld, and the same start
                    // and stop dates as the SQL sources.
                    return new Advarics(Program.ConfigServer.WawiAdvaricsUrlBase, Program.ConfigServer.WawiAdvaricsAuth, Program.Stamm, true, start, stop, Program.ConfigServer.Map_CashPoint_Abteilungstyp);
                }
                if (!UploadedSalesDone && Program.Stamm.UmsatzImports.SelectEFirst(true, true).Any())
                {
                    UploadedSalesDone = true;
                    return new UploadedSales(Program.Stamm);
                }
                if (!UploadedZeitstempelDone && Program.Stamm.ZeitstempelImports.SelectEFirst(true, true).Any())
                {
                    UploadedZeitstempelDone = true;
                    return new UploadedZeitstempel(Program.Stamm);
                }
                return null;
            }            
        }
    }
    
}
