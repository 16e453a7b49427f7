/*
 * Keeps one database record per running program session, with host name, IP address, start time,
 * user and a heartbeat time, and uses it for periodic server contact.
 * aktuelleSitzungGenerierenUndKontaktHalten creates and stores the record, then starts a Windows
 * Forms timer whose ticks call CheckConnection on the UI thread. Each check refreshes the
 * heartbeat at most hourly and compares the database version and master-data counter with local
 * values. A version mismatch leads to a forced restart; master-data changes lead to a reload. An
 * update installation runs every six hours.
 */
using System;
using System.Linq;
using Tools.Database;
using Tools.Security;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Transactions;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    public class BOSitzung :  datenbankKlasse, IDisposable , Interface.IDatenfeldMitarbeiter
    {
        public System.Windows.Forms.Timer TimerServerKontakt = new System.Windows.Forms.Timer();
        public BOSitzung(): base()
        {
            
        }

        public string ComputerIp { get; set; }
        public string Computername { get; set; }

        public override string GruppenName
        {
            get
            {
                return "Sitzungen";
            }
        }

        private bool VerbindungsUnterbrechungMelden = false;

        private DateTime letztesLebenszeichen;
        public DateTime LetztesLebenszeichen
        {
            get
            {
                // A time of exactly midnight is taken to mean the time part was not stored, so it
                // is rebuilt from the separate hour value; for example, a date at 00:00 with
                // LetztesLebenszeichenStunde 14.5 becomes 14:30.
                if (letztesLebenszeichen.TimeOfDay.TotalMilliseconds == 0)
                {
                    letztesLebenszeichen = letztesLebenszeichen.Add(TimeSpan.FromHours((double)Math.Round(LetztesLebenszeichenStunde, 2, MidpointRounding.AwayFromZero)));
                }
                return letztesLebenszeichen;
            }
            set
            {
                // A value at exactly midnight leaves the stored hour untouched, so the getter will
                // later add the previous hour value to it.
                if (value.TimeOfDay.TotalMilliseconds != 0)
                {
                    LetztesLebenszeichenStunde = value.TimeOfDay.TotalHours.RoundTo2Digits();
                }
                letztesLebenszeichen = value;
            }
        }
        public decimal LetztesLebenszeichenStunde { get; set; }

        private DateTime seit;
        public DateTime Seit
        {
            get
            {
                // Same rebuild as LetztesLebenszeichen: a midnight time gets SeitStunde hours
                // added, such as 8.25 giving 08:15.
                if (seit.TimeOfDay.TotalMilliseconds == 0)
                {
                    seit = seit.Add(TimeSpan.FromHours((double)SeitStunde.RoundTo2Digits()));
                }
                return seit;
            }
            set
            {
                if (value.TimeOfDay.TotalMilliseconds != 0)
                {
                    SeitStunde = value.TimeOfDay.TotalHours.RoundTo2Digits();
                }
                seit = value;
            }
        }
        public decimal SeitStunde { get; set; }

        public BOMitarbeiter Mitarbeiter { get; set; }

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.SitzungsLog;
        }

        [Browsable(false)]
        public BOSitzung Self
        {
            get
            {
                return this;
            }
        }

        public override string TabellenName
        {
            get
            {
                return "tbl_sitzung";
            }
        }

        /// <summary>
        /// Call once per program start: the record must exist in SitzungsLog before the timer
        /// fires, because CheckConnection updates it through InDBUpdaten.
        /// </summary>
        public static BOSitzung aktuelleSitzungGenerierenUndKontaktHalten()
        {
            //#### Sitzungsvermerk
            var sitzung = new BOSitzung();
            sitzung.Computername = System.Net.Dns.GetHostName();
            sitzung.LetztesLebenszeichen = DateTime.Now;
            sitzung.Seit = Program.SitzungStartZeit;
            sitzung.Mitarbeiter = Program.BenutzerAktuell?.Mitarbeiter;
            sitzung.ComputerIp = Tools.Network.TCP.GetIP();

            Program.Stamm.SitzungsLog.AddInklInDBNeuAnlegen(sitzung);

            // The interval is given in milliseconds as an int, so the configured TimeSpan must
            // stay below about 24.8 days.
            sitzung.TimerServerKontakt.Interval = Convert.ToInt32(statischeVariablen.CONNECTION_CHECK_INTERVALL.TotalMilliseconds);
            sitzung.TimerServerKontakt.Tick += sitzung.TimerServerKontakt_Tick;
            sitzung.TimerServerKontakt.Enabled = true;

            return sitzung;
        }

        private void TimerServerKontakt_Tick(object sender, EventArgs e)
        {
            CheckConnection();
        }

        private bool connectionIsCurrentlyBeingChecked = false;

        public void CheckConnection()
        {
            // Modal dialogs shown below keep the message loop running, so timer ticks can re-enter
            // this method; this flag makes those ticks return at once.
            if (connectionIsCurrentlyBeingChecked)
                return;

            try
            {
                // No check runs while an ambient transaction is open, so the heartbeat update and
                // reload cannot join or disturb that transaction.
                if (Transaction.Current != null) { return; }
            }
            catch (InvalidOperationException)
            {
                return; // aus irgendeinem Grund kann es passieren, dass auf der Versammlung SQL Server die Transaction nicht serialisierbar ist
            }
            connectionIsCurrentlyBeingChecked = true;

            Logger.writeToLogfile("Check Connection to Database", "Session Management");

            //Wenn der letzt Kontakt mit der Datenbank älter ist als 1 Stunde muss die Kontrolle durchgeführt werden
            try
            {
                // The heartbeat is written only when no employee is set yet or the last one is
                // more than an hour old, e.g. last contact 09:10 means the next write is after
                // 10:10.
                if (Mitarbeiter == null
            || LetztesLebenszeichen.Add(TimeSpan.FromHours(1)) < DateTime.Now)
                {
                    if (Mitarbeiter == null)
                    {
                        Mitarbeiter = Program.BenutzerAktuell?.Mitarbeiter;
                    }
                    LetztesLebenszeichen = DateTime.Now;
                    DatenbankStatus = BOStatus.geaendert;
                    Program.Stamm.SitzungsLog.InDBUpdaten(this);


                }
                BODBVersion dbV = Program.Stamm.DBVersion.get(new FilterByFirst<BODBVersion>(), true, true).Values.First();
                // A different schema version or a running upgrade makes this client show a
                // 60-second countdown and then restart through bwCountdown_RunWorkerCompleted.
                if (dbV.DatenbankVersion != statischeVariablen.BenötigteDatenbankVersion || dbV.WirdGeradeUpgedatet)
                {
                    BackgroundWorker bwCountdown = new BackgroundWorker() { WorkerReportsProgress = true };
                    bwCountdown.DoWork += bwCountdown_DoWork;
                    bwCountdown.RunWorkerCompleted += bwCountdown_RunWorkerCompleted;
                    var dia = new Tools.Controls.ProgressDialog(bwCountdown);
                    dia.ShowDialog();
                    return;
                }
                if (Program.Stamm.LokalStammdatenChangeCounter != dbV.StammdatenVersion)
                {
                    // The difference counts master-data changes made elsewhere; for example, local
                    // 40 and database 52 gives 12, which reaches the restart prompt below.
                    var counterDif = dbV.StammdatenVersion - Program.Stamm.LokalStammdatenChangeCounter;
                    // In the time-recording start module with a hidden main window, nobody can
                    // answer a prompt, so master data is reloaded without one.
                    if (Program.StartParameter.StartModul == Toolsammlung.StartParams.StartModulZeiterfassungString
                        && !Program.Hauptfenster.Visible)
                    {
                        Program.Stamm.getStammdaten(false, false); // wir starten kein neues Programm für Info
                    }
                    else
                    {
                        // With fewer than 10 changes, or if the user declines, master data is
                        // reloaded in place instead of restarting.
                        if (counterDif >= 10)
                            if (MessageBox.Show("Es wurden von einem anderen PC aus Stammdaten verändert (zB Löschung oder ID-Änderung eines Mitarbeiters). Es wird stark empfohlen das Programm neu zu starten um die aktualisierten Stammdaten zu verwenden.\n\nWollen Sie das Programm jetzt neu starten?", "Stammdaten wurden geändert", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                            {
                                System.Windows.Forms.Application.Restart();
                                return;
                            }
                        Program.Stamm.getStammdaten(false, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Inside a transaction the error must reach the caller so the transaction can
                // fail; otherwise it is only logged.
                if (Transaction.Current != null) { throw ex; } //wenn eine Transaction offen ist, soll das Error nach oben gegeben werden
                Logger.writeToLogfile(ex.Message, "Verbindungsproblem um " + DateTime.Now.ToString());
                if (VerbindungsUnterbrechungMelden)
                {
                    bool cancel=false;
                    Cliver.Message.Ask(out cancel, "Probleme bei Kommunikation mit Server\n\n" + ex.Message, 0, new string[] { "OK" });
                    VerbindungsUnterbrechungMelden = !cancel;

                }
            }
            // The first comparison uses the session start, so the first update install happens six
            // hours after the program started and then every six hours.
            if (DateTime.Now - getLastUpdateCheck(Seit) > TimeSpan.FromHours(6))
            {
                Toolsammlung.UpdateClickOnce.InstallUpdateSync();
                lastUpdateCheck = DateTime.Now;
            }

            connectionIsCurrentlyBeingChecked = false;

        }

        /// <summary>
        /// Static, so the update schedule is shared by all session objects in the process.
        /// </summary>
        static DateTime? lastUpdateCheck = null;

        private static DateTime getLastUpdateCheck(DateTime sitzungStart)
        {
            if (!lastUpdateCheck.HasValue)
            {
                lastUpdateCheck = sitzungStart;
            }
            return lastUpdateCheck.Value;
        }

        private void bwCountdown_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Application.Restart();
            
        }

        private void bwCountdown_DoWork(object sender, DoWorkEventArgs e)
        {
            int duration = 60; // one minute
            // Sixty one-second steps; progress is counter*100/60 in integer arithmetic, so 60
            // gives 100, 30 gives 50 and 1 gives 1.
            for (var counter = duration; counter > 0; counter--)
            {
                (sender as BackgroundWorker).ReportProgress(counter * 100 / duration, "Neustart in " + counter + " Sekunden");
                System.Threading.Thread.Sleep(1000);
            }
        }

        public override string ToStringUserReadable()
        {
            // Fields are separated by semicolons; with no employee the ID field is empty.
            return string.Format("{0};{1};{2};{3};{4}", ComputerIp, Computername, LetztesLebenszeichen, Mitarbeiter?.ID, Seit);
        }

        public void Dispose()
        {
            // Stops the heartbeat timer so it no longer calls CheckConnection after disposal.
            TimerServerKontakt.Dispose();
            GC.SuppressFinalize(this);
        }
    }

    
}
