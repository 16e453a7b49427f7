/*
 * Runs imports automatically while this window is open. There are three triggers: a
 * FileSystemWatcher on the configured import folder, an optional BackgroundWorker that counts down
 * a fixed number of minutes, and a one-second timer that fires at fixed times of day taken from
 * the start parameters. The constructor checks the folder and hides the main window only if the
 * check passes. Load then either closes the form or calls Start, which arms the watcher, starts
 * the minute loop and runs a first import at once. Every trigger ends on the UI thread and either
 * calls RunImports or, for a detected file, starts the file importer after the file becomes
 * readable. Closing the form exits the application when the main window is still hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.IO;
using System.ComponentModel;

namespace Personaleinsatzplaner.Forms
{
    public class ImportSchleife : StandardVorlage
    {
        /// <summary>
        /// Minute loop: sleeps in the background and reports progress. The end of each cycle is
        /// signalled by a report that carries a message string.
        /// </summary>
        private BackgroundWorker backgroundWorker1;
        private IContainer components;
        private FileSystemWatcher fileSystemWatcher1;
        private TableLayoutPanel tableLayoutPanel1;
        private ProgressBar progressBarBewegung;
        /// <summary>
        /// Waits in the background until a detected file is ready, then hands its name to
        /// RunWorkerCompleted.
        /// </summary>
        private BackgroundWorker backgroundWorkerFileImport;
        private RichTextBox richTextBox1;

        /// <summary>
        /// Chooses between the console and GUI variants of the importers in RunImports and in the
        /// file-import completion handler.
        /// </summary>
        bool noPopups = true;
        /// <summary>
        /// Stays -1 unless the constructor gets a positive interval. Start launches the minute loop
        /// only when this is above 0.
        /// </summary>
        int MinutenAbstand = -1;


        /// <summary>
        /// Times of day for scheduled imports. When the start parameters list any, the constructor
        /// replaces this set with that set.
        /// </summary>
        HashSet<TimeSpan> importzeiten = new HashSet<TimeSpan>();

        /// <summary>
        /// True with two or more scheduled times. RunImports then runs the sales import even if the
        /// data is already current for today.
        /// </summary>
        private bool mehrereImporteProTag
        {
            get
            {
                return importzeiten.Count > 1;
            }
        }

        /// <summary>
        /// Starts at MaxValue, so the tick check never fires until updateUhrzeitNaechsterImport has
        /// computed a real time.
        /// </summary>
        DateTime naechsteImportZeit = DateTime.MaxValue;

        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI thread, once per second. It is only
        /// subscribed and started when scheduled times exist.
        /// </summary>
        Timer fixeUhrzeitenTimer = new Timer() { Interval = 1000 };

        /// <summary>
        /// Result of the folder check in the constructor. When false, Load closes the form instead of starting.
        /// </summary>
        bool importordnerOk;

        public ImportSchleife(int minutenAbstand)
        {
            // The check runs before InitializeComponent and may show a message box. The main
            // window is hidden only on success, so a failed check later closes this form without
            // ending the application.
            importordnerOk = GuiCheckImportordnerOk();
            if (importordnerOk)
            {
                Program.Hauptfenster.Visible = false;
            }
            InitializeComponent();

            richTextBox1.AppendText("Import wird angestoßen, wenn in folgendem Ordner neue Datei abgelegt wird: " + Program.ConfigServer.Importordner + Environment.NewLine);

            this.progressBarBewegung.Style = ProgressBarStyle.Continuous;
            progressBarBewegung.Maximum = 100;
            progressBarBewegung.Minimum = 0;
            // Zero or negative keeps MinutenAbstand at -1, which leaves the minute loop off.
            if (minutenAbstand > 0)
            {
                this.MinutenAbstand = minutenAbstand;
                richTextBox1.AppendText(string.Format("Import wird alle {0} Minuten angestoßen", MinutenAbstand) + Environment.NewLine);
            }

            if (Program.StartParameter.ImportSchleifeUhrzeiten.Count > 0)
            {
                importzeiten = Program.StartParameter.ImportSchleifeUhrzeiten;
                updateUhrzeitNaechsterImport();
                fixeUhrzeitenTimer.Tick += FixeUhrzeitenTimer_Tick;
                fixeUhrzeitenTimer.Start();
            }
        }

        /// <summary>
        /// Builds each scheduled time for today and tomorrow and takes the earliest one after now.
        /// Example: times {06:00, 18:00} at 19:30 give today 06:00 and 18:00 (both past) and
        /// tomorrow 06:00 and 18:00, so the result is tomorrow 06:00. Because tomorrow is always
        /// included, First finds a value whenever the set is non-empty.
        /// </summary>
        private void updateUhrzeitNaechsterImport()
        {
            // immer den nächsten asndtehenden Zeitpunkt ermitteln der sowhol für heute, als auch für morgen gilt.
            // dazu jeweils für heute und morgen eine Liste mit den nächsten Zeiten anlegen, zueinander hinzufügen und nach der kleinsten Zeit filtern, die noch ind er Zukunft liegt.
            naechsteImportZeit = (from x in (from x in importzeiten select DateTime.Now.Date.Add(x)).Concat(from x in importzeiten select DateTime.Now.Date.AddDays(1).Add(x))
                                  where x > DateTime.Now
                                  orderby x
                                  select x).First();
            richTextBox1.AppendText(string.Format("Nächster geplanter Import wird um {0} angestoßen", naechsteImportZeit) + Environment.NewLine);
        }

        /// <summary>
        /// Once the scheduled moment has passed, this runs the imports and moves on to the next
        /// time. Recomputing after the run keeps the same slot from firing again on the next tick.
        /// </summary>
        private void FixeUhrzeitenTimer_Tick(object sender, EventArgs e)
        {
            if (DateTime.Now > naechsteImportZeit)
            {
                RunImports("Täglicher Import um '" + naechsteImportZeit.TimeOfDay.ToString() + "' wird jetzt durchgeführt.");
                updateUhrzeitNaechsterImport();
            }
        }

        /// <summary>
        /// Shows the error text, if any, and returns true only when the folder setting is non-empty
        /// and the directory exists.
        /// </summary>
        public static bool GuiCheckImportordnerOk()
        {
            var mitFehler = checkImportordnerOk();
            if (!string.IsNullOrEmpty(mitFehler))
            {
                MessageBox.Show(mitFehler);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns an empty string when the folder is fine, otherwise a message naming the problem.
        /// </summary>
        private static string checkImportordnerOk()
        {
            if (string.IsNullOrEmpty(Program.ConfigServer.Importordner))
            {
                return "Import-Ordner in Einstellungen noch nicht festgelegt";
            }
            else if (!Directory.Exists(Program.ConfigServer.Importordner))
            {
                return "Import-Ordner '" + Program.ConfigServer.Importordner + "' nicht gefunden";
            }
            else
            {
                return string.Empty;
            }
        }

        public void Reset()
        {
            this.progressBarBewegung.Value = 0;
        }

        public void Start()
        {
            // The Path must be set before EnableRaisingEvents is turned on. The filter widens the
            // designer's creation-time-only setting so that writes, renames, size changes and
            // other changes also raise events.
            fileSystemWatcher1.Path = Program.ConfigServer.Importordner;
            fileSystemWatcher1.NotifyFilter =
                NotifyFilters.FileName | NotifyFilters.DirectoryName |
                NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite |
                NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security;

            richTextBox1.AppendText(string.Format("{0}: Beobachte {1}", DateTime.Now, Program.ConfigServer.Importordner) + Environment.NewLine);
            fileSystemWatcher1.EnableRaisingEvents = true;
            if (MinutenAbstand > 0)
            {
                backgroundWorker1.RunWorkerAsync();
            }

            // Runs one file import at startup, so files placed before the loop started are also
            // processed.
            Importer.FileImporter.StartGUIDefaultParam(); // einmalig beim Start schon mal durchlaufen lassen, für den Fall dass schon Dateien abgelegt wurden und man es hinterher startet.

            if (Program.ConfigServer.HiltesImportUmsatzOnProgrammstart)
            {
                // At startup the sales import runs only when the imported sales end before today's
                // date and the config flag is set.
                if (Program.ConfigServer.UmsaetzeAktuellBis.Date < DateTime.Now.Date) // dann liegt der nöchste Umsatzimport ja auf jeden Fall an
                {
                    Importer.DBImporter.StartGUIDefaultParam(); // einmalig beim Start schon mal durchlaufen lassen, für den Fall dass schon Dateien abgelegt wurden und man es hinterher startet.
                }
            }
        }

        /// <summary>
        /// Logs each event. When the file worker is still busy, the event is only logged and starts
        /// no further wait.
        /// </summary>
        public void WaitForFile(string filename)
        {
            richTextBox1.AppendText(string.Format("Gefunden: {0}: {1}", DateTime.Now, filename) + Environment.NewLine);
            if (!backgroundWorkerFileImport.IsBusy) backgroundWorkerFileImport.RunWorkerAsync(filename);
        }
        /// <summary>
        /// Never returns. With MinutenAbstand 5 it sleeps one minute five times, reporting 0, 20,
        /// 40, 60 and 80. The cycle then ends with a report of 0 that carries the message, and the
        /// next cycle starts.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                for (int i = 0; i < MinutenAbstand; i++)
                {
                    System.Threading.Thread.Sleep(1000 * 60);     // schlafen bis wir was tun MinutenAbstand minuten noch Fertig sind

                    var percent = i * 100 / MinutenAbstand;
                    backgroundWorker1.ReportProgress(percent);
                }
                // laufe nun erneut ein
                backgroundWorker1.ReportProgress(0, string.Format("{0}: Es sind {1} Minuten verstrichen: Starte Import.", DateTime.Now, MinutenAbstand));
            }

        }

        /// <summary>
        /// Runs on the UI thread. Only the end-of-cycle report has a non-empty UserState, so only
        /// that report triggers RunImports.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBarBewegung.Value = e.ProgressPercentage;
            var tmp = e.UserState as string;
            if (!string.IsNullOrEmpty(tmp))
            {
                RunImports(tmp);
                richTextBox1.AppendText(string.Format("{0}: {1} Minuten verstrichen - Import gestartet. Beobachte {2}", DateTime.Now, MinutenAbstand, Program.ConfigServer.Importordner) + Environment.NewLine);
            }
        }

        /// <summary>
        /// Always starts the file importer. The sales import additionally needs the config flag
        /// plus either data that is behind today or several scheduled times per day.
        /// </summary>
        private void RunImports(string message)
        {
            richTextBox1.AppendText(message + Environment.NewLine);
            if (noPopups)
            {
                Importer.FileImporter.StartConsole();
            }
            else
            {
                Importer.FileImporter.StartGUIDefaultParam();
            }

            if (Program.ConfigServer.HiltesImportUmsatzOnProgrammstart)
            {
                if (Program.ConfigServer.UmsaetzeAktuellBis.Date < DateTime.Now.Date || mehrereImporteProTag) // dann liegt der nöchste Umsatzimport ja auf jeden Fall an
                {
                    if (noPopups)
                    {
                        Importer.DBImporter.StartConsole();
                    }
                    else
                    {
                        Importer.DBImporter.StartGUIDefaultParam();
                    }
                }
            }
        }

        /// <summary>
        /// The designer sets SynchronizingObject to this form, so all three watcher handlers run on
        /// the UI thread and may write to the text box.
        /// </summary>
        private void fileSystemWatcher1_Changed(object sender, FileSystemEventArgs e)
        {
            WaitForFile(e.FullPath);
        }

        private void fileSystemWatcher1_Created(object sender, FileSystemEventArgs e)
        {
            WaitForFile(e.FullPath);
        }

        private void fileSystemWatcher1_Renamed(object sender, RenamedEventArgs e)
        {
            WaitForFile(e.FullPath);
        }

        private void form_ProgrammStart_Load(object sender, EventArgs e)
        {
            // Stopping the timer and closing here keeps a form with an invalid folder from
            // importing. The main window was not hidden in that case, so FormClosed does not exit
            // the application.
            if (!importordnerOk)
            {
                fixeUhrzeitenTimer.Stop();
                Close();
                return;
            }
            Start();
        }

        private void ImportSchleife_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!Program.Hauptfenster.Visible)
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Waits 5 s first, then polls readiness once per second. After about one minute it gives
        /// up waiting and passes the name on anyway.
        /// </summary>
        private void backgroundWorkerFileImport_DoWork(object sender, DoWorkEventArgs e)
        {
            var filename = (e.Argument as string);

            System.Threading.Thread.Sleep(5000);

            var timeout = DateTime.Now.Add(TimeSpan.FromMinutes(1)); // Timeout
            while (!Tools.IO.IsFileReady(filename))
            {
                if (DateTime.Now > timeout) break;
                System.Threading.Thread.Sleep(1000);
            }
            e.Result = filename;
        }

        /// <summary>
        /// Starts the file importer as a whole. The file name only goes into the log line.
        /// </summary>
        private void backgroundWorkerFileImport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var filename = (e.Result as string);
            if (noPopups)
            {
                Importer.FileImporter.StartConsole();
            }
            else
            {
                Importer.FileImporter.StartGUIDefaultParam();
            }

            richTextBox1.AppendText(string.Format("Import angestoßen: {0}: für Datei '{1}'", DateTime.Now, filename) + Environment.NewLine);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportSchleife));
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.progressBarBewegung = new System.Windows.Forms.ProgressBar();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.backgroundWorkerFileImport = new System.ComponentModel.BackgroundWorker();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.NotifyFilter = System.IO.NotifyFilters.CreationTime;
            this.fileSystemWatcher1.SynchronizingObject = this;
            this.fileSystemWatcher1.Changed += new System.IO.FileSystemEventHandler(this.fileSystemWatcher1_Changed);
            this.fileSystemWatcher1.Created += new System.IO.FileSystemEventHandler(this.fileSystemWatcher1_Created);
            this.fileSystemWatcher1.Renamed += new System.IO.RenamedEventHandler(this.fileSystemWatcher1_Renamed);
            // 
            // progressBarBewegung
            // 
            this.progressBarBewegung.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBarBewegung.Location = new System.Drawing.Point(3, 194);
            this.progressBarBewegung.Name = "progressBarBewegung";
            this.progressBarBewegung.Size = new System.Drawing.Size(372, 27);
            this.progressBarBewegung.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBarBewegung.TabIndex = 14;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.progressBarBewegung, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.richTextBox1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 25);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(378, 224);
            this.tableLayoutPanel1.TabIndex = 20;
            // 
            // backgroundWorkerFileImport
            // 
            this.backgroundWorkerFileImport.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerFileImport_DoWork);
            this.backgroundWorkerFileImport.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerFileImport_RunWorkerCompleted);
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(3, 3);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(372, 185);
            this.richTextBox1.TabIndex = 15;
            this.richTextBox1.Text = "";
            // 
            // ImportSchleife
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(378, 249);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ImportSchleife";
            this.Text = "Ellemex Import Schleife";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ImportSchleife_FormClosed);
            this.Load += new System.EventHandler(this.form_ProgrammStart_Load);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
