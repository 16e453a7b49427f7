/*
 * Moves SQL Server connections from an old database host to a new one, and records per machine
 * whether the new host can be reached. DatenbankUmstellen and CheckVerbindungZuNeuemServer act
 * only when the current connection string names the old host with SQL authentication. The first
 * rewrites the configuration once the old host fails and the new one opens. The second stores a
 * daily test row through ServerUmstellungTests. Every check relies on TestConnection, which
 * reports failure only by throwing.
 */
using static Personaleinsatzplaner.AllUserSettings;
using Cliver;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Tools;
using Tools.Database;
using Tools.Network;

namespace Personaleinsatzplaner
{
    public class ServerUmstellung : datenbankKlasse
    {
        public ServerUmstellung()
        {
        }

        public string IP { get; set; }

        public string Name { get; set; }

        public DateTime Datum { get; set; }

        public bool ConnectionOK { get; set; }

        public string Fehler { get; set; }

        #region Schnittstelle BOPlanung

        public override string GruppenName => "ServerUmstellung";
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.ServerUmstellungTests;
        }

        public ServerUmstellung Self => this;

        public override string TabellenName => "tbl_ServerUmstellung";

        #endregion

        #region statisches

        public static void DatenbankUmstellen(Konfigdatei conf, string neuerServerName)
        {
            string connString = conf.VerbindungszeichenFolgeEllemexEntschluesselt;
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(connString);
            // Integrated-security connections and other hosts return here with no change.
            if (IsAlterDbHostUndSqlAuthentifizierung(cs))
            {
                // nochmal prüfen ob gar nicht erreichbar
                try
                {
                    // If the current connection still opens, the configuration is kept; only a
                    // failed open goes on to the new server.
                    TestConnection(connString);
                }
                catch
                {
                    try
                    {
                        // TestConnNeuerServer throws when the new server cannot be opened, so
                        // KonfigUpdaten only receives a string that has just connected.
                        KonfigUpdaten(TestConnNeuerServer(connString, neuerServerName), conf);
                    }
                    catch (Exception ex)
                    {
                        Message.Error($"Verbindungsproblem sowohl bei {"db.example"} als auch {neuerServerName}:\n{ex}");
                    }
                }
            }
        }

        public static void CheckVerbindungZuNeuemServer(DatenZentrum dz, string neuerServerName)
        {
            if (IsAlterDbHostUndSqlAuthentifizierung(new SqlConnectionStringBuilder(dz.SqlConnString)))
            {
                // Only rows dated today, by local date, are passed on, and the daily limit in
                // CheckConnectionToNewHost depends on that.
                ServerUmstellung serverUmstellungLog = CheckConnectionToNewHost(dz.ServerUmstellungTests.SelectE(true, true).Where(x => x.Datum.Date == DateTime.Now.Date), neuerServerName);
                if (serverUmstellungLog != null)
                {
                    dz.ServerUmstellungTests.AddInklInDBNeuAnlegen(serverUmstellungLog);
                }
            }
        }

        public static void KonfigUpdaten(string neuerConnString, Konfigdatei conf)
        {
            // A null, empty or unchanged string leaves the configuration unsaved.
            if (!string.IsNullOrEmpty(neuerConnString) && conf.VerbindungszeichenFolgeEllemexEntschluesselt != neuerConnString)
            {
                conf.VerbindungszeichenFolgeEllemexEntschluesselt = neuerConnString;
                conf.Speichern(false);
            }
        }

        public static bool IsAlterDbHostUndSqlAuthentifizierung(SqlConnectionStringBuilder cb)
        {
            return (cb.DataSource.ToLower() == "old-db.example" || cb.DataSource.ToLower() == "203.0.113.62") && cb.IntegratedSecurity == false;
        }

        public static string TestConnNeuerServer(string connStringUpToNow, string neuerServerName)
        {
            // Credentials, database and all other settings carry over from the current string;
            // only the host and the encryption settings change.
            SqlConnectionStringBuilder cbNew = new SqlConnectionStringBuilder(connStringUpToNow);
            cbNew.DataSource = neuerServerName;
            cbNew.Encrypt = true;
            cbNew.TrustServerCertificate = false;
            TestConnection(cbNew.ConnectionString);
            return cbNew.ConnectionString;
        }

        /// <summary>
        /// Prüft ob eine Verbindung zum neuen Server zustande kommt
        /// Ausgelegt das maximal ein Log am Tag in die Datenbank geschrieben wird
        /// </summary>
        /// <param name="heutigeLogs"></param>
        /// <returns>Einen Logeintrag wenn ein Verbindungsversuch gemacht wurde</returns>
        public static ServerUmstellung CheckConnectionToNewHost(IEnumerable<ServerUmstellung> heutigeLogs, string neuerServerName)
        {
            string ip = TCP.GetIP();
            string name = System.Net.Dns.GetHostName();

            // Prüft ob bereits ein Log am Tag für diesen PC vorhanden ist, bzw. den Status der Verbindung speichert
            if (!heutigeLogs.Where(x => x.IP == ip).Any(x => x.Name == name || (x.Name != name && x.ConnectionOK == false))) // gibt es heute noch keinen Eintrag oder einen Eintrag für eine andere Maschine, 
                                                                                                                             // speichere einen neuen Eintrag
            {
                // A test runs only if no row today with this IP has this host name or a failed
                // result under another name. For example, a successful row from another machine on
                // the same IP still allows a test, but a failed one blocks it.
                ServerUmstellung logServerTest = new ServerUmstellung()
                {
                    Datum = DateTime.Now,
                    IP = ip,
                    Name = name,
                    DatenbankStatus = Tools.Database.BOStatus.notSaved
                };
                try
                {

                    // A fresh builder with a fixed test user and database is used, so the result
                    // does not depend on this machine's configured credentials.
                    SqlConnectionStringBuilder cb = new SqlConnectionStringBuilder();
                    cb.DataSource = neuerServerName;
                    cb.Encrypt = true;
                    cb.TrustServerCertificate = false;
                    cb.UserID = "TestConnectionUser";
                    cb.Password = "<TEST_CONNECTION_PASSWORD>";
                    cb.InitialCatalog = "TestConnectionDb";
                    TestConnection(cb.ConnectionString);
                    logServerTest.ConnectionOK = true;

                }
                catch (Exception ex)
                {

                    // The outer message and any inner message are joined with a newline, and
                    // single quotes are then removed from the stored text.
                    logServerTest.Fehler = ex.Message + (ex.InnerException != null ? "\n" + ex.InnerException.Message : string.Empty);
                    logServerTest.Fehler = logServerTest.Fehler.Replace("'", "");
                    logServerTest.ConnectionOK = false;
                }
                return logServerTest;
            }

            // A null return tells the caller to write no row.
            return null;
        }

        /// <summary>
        /// Opens the connection and disposes it at once; callers take any exception from Open to
        /// mean the server was not reachable.
        /// </summary>
        public static void TestConnection(string connString)
        {
            using (SqlConnection conn = new SqlConnection(connString))
            {
                conn.Open();
            }
        }

        #endregion
    }
}
