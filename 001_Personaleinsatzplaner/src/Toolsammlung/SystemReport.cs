/*
 * Collects diagnostic facts for an error report. The constructor takes a snapshot of the database
 * version, an internet reachability check and the open forms. ToString reads the remaining values
 * live from Program, the environment and the network, and formats everything as labelled lines.
 * Missing program state is reported with a fallback text instead of failing.
 */
using System;
using System.Deployment.Application;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Tools;
using Tools.Network;

namespace Personaleinsatzplaner.Toolsammlung
{
    public class SystemReport
    {
        /// <summary>
        /// Empty when the check found no problem; ToString then prints OK.
        /// </summary>
        private string internetConnectionReport;
        private BODBVersion boDBVersion;
        private FormCollection offeneFenster;

        public SystemReport()
        {
            // Stamm is null before a database connection; the version then stays null and ToString
            // prints its fallback.
            if (Program.Stamm != null)
            {
                boDBVersion = Program.Stamm.DBVersion.ErstesElement;
            }
            // The check runs in the constructor, so creating a report includes the time the
            // connection test takes.
            internetConnectionReport = TCP.CheckInternetConnection(new string[]
                {"service-portal.example", "vendor-home.example", "google.com"});
            if (Program.Hauptfenster != null)
            {
                // Open forms are recorded only once the main window exists; otherwise ToString
                // lists none.
                offeneFenster = Application.OpenForms;
            }
        }
        /// <summary>
        /// Gets the tick count at the time of method invocation.
        /// </summary>
        /// <remarks>
        /// Because this function internally calls <see cref="kernel32.GetTickCount64"/>, it will only work on Windows Vista and above.
        /// </remarks>
        [System.Runtime.InteropServices.DllImport("kernel32")]
        static extern ulong GetTickCount64();

        /// <summary>
        /// Returns the time since system start, e.g. 90,000,000 ms is 25 hours. In the fallback,
        /// Environment.TickCount turns negative after about 24.9 days. The uint cast reads it as
        /// the unsigned count, extending the range to about 49.7 days before it wraps to zero.
        /// </summary>
        public static TimeSpan GetUpTime()
        {
            try { return TimeSpan.FromMilliseconds(GetTickCount64()); }
            // Mono outside Windows has no kernel32: its tick count also counts from system start.
            catch (DllNotFoundException) { return TimeSpan.FromMilliseconds((uint)Environment.TickCount); }
        }

        public override string ToString()
        {
            var strBuilder = new StringBuilder();
            strBuilder.AppendFormat("Datenbank: {0}",
                Program.Stamm != null ? Program.Stamm.DBName : "Noch nicht verbunden").AppendLine();
            strBuilder.AppendFormat("Absender: {0}",
                Program.BenutzerAktuell != null
                    ? Program.BenutzerAktuell.Mitarbeiter.Bezeichnung
                    : "Kein User angemeldet").AppendLine();
            strBuilder.AppendFormat("Ansprechpartner Mail: {0}",
                Program.ConfigServer != null ? Program.ConfigServer.AbsenderMail : "Noch nicht ausgelesen").AppendLine();
            // IP, host name and version values are read at the moment ToString runs, not when the
            // report was created.
            strBuilder.AppendFormat("IP: {0}", TCP.GetIP()).AppendLine();
            strBuilder.AppendFormat("Computername: {0}", System.Net.Dns.GetHostName()).AppendLine();
            strBuilder.AppendFormat("DeploymentVersion: {0}",
                Forms.AboutPersonaleinsatzplaner.DeploymentVersion() ?? string.Empty).AppendLine();
            strBuilder.AppendFormat("DBVersion: {0}",
                boDBVersion != null ? boDBVersion.DatenbankVersion.ToString() : "Noch nicht ausgelesen").AppendLine();
            strBuilder.AppendFormat("StammdatenVersion: {0}",
                boDBVersion != null ? boDBVersion.StammdatenVersion.ToString() : "Nocht nicht ausgelesen").AppendLine();
            strBuilder.AppendFormat("ProgVersion: {0}", Application.ProductVersion).AppendLine();
            strBuilder.AppendFormat("ProgVerlangteDBVersion: {0}", statischeVariablen.BenötigteDatenbankVersion).AppendLine();
            strBuilder.AppendFormat("DotNetVersion: {0}", Environment.Version.ToString()).AppendLine();
            strBuilder.AppendFormat("OSVersion: {0}", Environment.OSVersion.ToString()).AppendLine();
            strBuilder.AppendFormat("Zeitpunkt Fehlerbericht: {0}", DateTime.Now).AppendLine();
            strBuilder.AppendFormat("SitzungsStart: {0}",
                Program.SitzungAktuell != null ? Program.SitzungAktuell.Seit.ToString() : "Unbekannt").AppendLine();
            strBuilder.AppendFormat("SitzungsLebenszeichen: {0}",
                Program.SitzungAktuell != null
                    ? Program.SitzungAktuell.LetztesLebenszeichen.ToString()
                    : "Unbekannt").AppendLine();
            strBuilder.AppendLine("Internetverbindung: " +
                                  (string.IsNullOrEmpty(internetConnectionReport) ? "OK" : internetConnectionReport));
            // The system start is derived as now minus uptime, e.g. 25 hours of uptime gives a
            // start one day and one hour ago.
            TimeSpan upTime = GetUpTime();
            strBuilder.AppendLine(string.Format("System Laufzeit: {0} Stunden (seit {1})",
                upTime.TotalHours.RoundTo2Digits(), DateTime.Now.Subtract(upTime)));
            strBuilder.AppendLine();
            // Lists each form captured by the constructor with its title and runtime type name.
            if (offeneFenster != null)
            {
                foreach (Form f in offeneFenster)
                {
                    strBuilder.AppendFormat("Offenes Fenster: {0} ({1})", f.Text, f.GetType().ToString()).AppendLine();
                }
                strBuilder.AppendLine();
            }
            strBuilder.AppendLine();
            return strBuilder.ToString();
        }
    }
}
