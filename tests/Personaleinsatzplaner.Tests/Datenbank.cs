using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;

// The tests share the program's static state (Program.Stamm, Program.ConfigServer): one test class at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// One program database for the whole test run: the stand-in SQL Server (stubs/SqlServer) on a free
    /// port of this machine, a database made the way the program makes it (version 51 script of the
    /// connection dialog, then UpdateDatenbank to the required version), a settings file that the program
    /// reads through its start parameter, and the first-start defaults of every master-data container.
    /// </summary>
    public static class Datenbank
    {
        private static readonly Lazy<string> verbindung = new Lazy<string>(Anlegen);
        private static Process server;

        public static string ConnectionString => verbindung.Value;

        /// <summary>Program.Stamm on the test database, with the defaults created.</summary>
        public static DatenZentrum Stamm
        {
            get
            {
                _ = ConnectionString;
                return Program.Stamm;
            }
        }

        private static string Anlegen()
        {
            string wurzel = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(wurzel, "stubs")))
                wurzel = Path.GetDirectoryName(wurzel);
            string dll = Directory.GetFiles(Path.Combine(wurzel, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            string daten = Path.Combine(Path.GetTempPath(), "planer-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(daten);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" {port} \"{daten}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (InvalidOperationException) { } };
            string zeile;
            while ((zeile = server.StandardOutput.ReadLine()) != null && !zeile.Contains("listening")) { }
            if (zeile == null)
                throw new InvalidOperationException("Stand-in SQL Server did not start: " + server.StandardError.ReadToEnd());

            var cs = new SqlConnectionStringBuilder
            {
                DataSource = "localhost," + port,
                InitialCatalog = "master",
                UserID = "sa",
                Password = "test",
                Encrypt = true,
                TrustServerCertificate = true,
                Enlist = false,
            };
            using (var conn = new SqlConnection(cs.ConnectionString))
            {
                conn.Open();
                new SqlCommand("CREATE DATABASE [Planertest]", conn).ExecuteNonQuery();
            }
            cs.InitialCatalog = "Planertest";
            using (var conn = new SqlConnection(cs.ConnectionString))
            using (var dialog = new Dialoge.DBConnectionEditieren())
            {
                conn.Open();
                foreach (string batch in dialog.DbErstellSQLTeil2Batch)
                    new SqlCommand(batch, conn).ExecuteNonQuery();
            }
            if (!UpdateDatenbank.update(statischeVariablen.DATENBANKVERSION_AUSLIEFERUNG, statischeVariablen.BenötigteDatenbankVersion, new DatenZentrum(cs.ConnectionString)))
                throw new InvalidOperationException("Schema update failed");

            string einstellungen = Path.Combine(daten, "Einstellungen.xml");
            new AllUserSettings.Konfigdatei { VerbindungszeichenFolgeEllemexEntschluesselt = cs.ConnectionString, Speicherpfad = einstellungen }.Speichern(false);
            Program.StartParameter.EinstellungenPfad = einstellungen;

            // The first-start defaults as DatenZentrum.GUIErstelleFehlendeStandardwerte makes them,
            // without its questions: retail (fashion), one department per branch, the offered mail account, the region
            // "Nicht Festgelegt" of the schema's region list.
            DatenZentrum dz = Program.Stamm;
            Program.ConfigServer = new BOEinstellungen();
            BORegion region = dz.Regionen.get(new FilterByAll<BORegion>()).Values.First(x => x.IsNotSet);
            // The mail account as the first-start question offers it.
            var mail = new SMTPMailZugangsdaten { MailHost = "localhost", AbsenderMail = dz.DBName + "@planer-mail.example", AntwortMail = string.Empty, MailPort = 25, MailUser = dz.DBName, MailPasswort = string.Empty };
            foreach (var container in dz.DatenPoolListe.Values)
                if (container.BeispielElementAsDK is IStammdatenEintragPflicht pflicht && container.CountCache() == 0)
                    pflicht.GUIErstelleStandardwerte(Kundenbranche.Einzelhandel_Mode, region, false, dz, mail);
            dz.getStammdaten(true, true);
            Program.ConfigServer = dz.Einstellungen.get(new FilterByFirst<BOEinstellungen>()).Values.First();
            return cs.ConnectionString;
        }
    }
}
