/*
 * Batch checks that open the database behind each settings file under the common application data
 * folder, read some tables and collect the databases that meet a condition. Each check then prints
 * what it collected and waits for Enter. The conditions are: incomplete master data, departments
 * bookable online, vacation kept in hours, employee names caught by the special-character cleanup,
 * and time-stamp rules that allow early clock-in. Four of the five checks only look at connections
 * to one of two fixed data sources, and catch exceptions per file so one failing database does not
 * stop the batch.
 */
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace Personaleinsatzplaner.SupportHelper
{
    internal class StapelCheck
    {
        /// <summary>
        /// Uses the same "Kunden" path filter and name filters as the update routine. There is no
        /// try here, so one failing database ends the run.
        /// </summary>
        internal static void Check_StammdatenValide()
        {
            StringBuilder sb = new StringBuilder();
            var dateien = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories);
            string nurDieDatenbankEnthalten = "".ToLower();
            string nurDieDatenbankNichtEnthalten = string.Empty;

            foreach (var file in dateien.Where(x => x.FullName.Contains("Kunden")))
            {
                AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(file.FullName);
                DatenZentrum dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                if (nurDieDatenbankNichtEnthalten.Contains(dz.DBName.ToLower())) continue;

                if (!string.IsNullOrEmpty(nurDieDatenbankEnthalten) && !nurDieDatenbankEnthalten.Contains(dz.DBName.ToLower())) continue;

                dz.getStammdaten(false, false);

                sb.AppendLine("******");
                sb.AppendLine(dz.DBName);
                // The completeness report is framed by star lines under the database name.
                sb.AppendLine(dz.CheckDBOsForIsEigenschaftenKomplett(false));
                sb.AppendLine("******");
            }
            Console.WriteLine(sb);
            Console.ReadLine();
        }

        internal static void CheckTerminbuchung()
        {
            StringBuilder sb = new StringBuilder();
            var pingAbfragen = true;
            var dateien = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories);

            foreach (var file in dateien)
            {
                AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(file.FullName);

                var sqlConn = new System.Data.SqlClient.SqlConnectionStringBuilder(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                // Skips the file unless DataSource equals the first value exactly or the second
                // value ignoring case. A data source with an added port or instance name does not
                // match.
                if (sqlConn.DataSource != "203.0.113.10" && sqlConn.DataSource.ToLower() != "db.server.example".ToLower()) continue;

                try
                {
                    // Any exception from the connection test or the reads below goes to the catch,
                    // which logs the file and continues.
                    ServerUmstellung.TestConnection(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                    var dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);
                    _ = dz.Firmen.SelectE();
                    _ = dz.Regionen.SelectE();
                    _ = dz.OeffnungszeitRegelSammlungen.SelectE();
                    _ = dz.Besetzungsprofile.SelectE();
                    _ = dz.Filialen.SelectE();
                    _ = dz.Abteilungstypen.SelectE();
                    // The earlier reads discard their results; only the departments flagged for
                    // online booking are counted.
                    var onlinbuchbareAbteilungen = dz.Abteilungen.SelectE().Where(x => x.TermineOnlineBuchbar).ToList();

                    // There is no de-duplication, so two settings files pointing at the same
                    // catalog list it twice.
                    if (onlinbuchbareAbteilungen.Count > 0)
                        sb.AppendLine(sqlConn.InitialCatalog);
                }
                catch (Exception ex)
                {
                    // pingAbfragen is always true here, so every failure adds a line to the report
                    // and also prints data source, catalog and file at once.
                    if (pingAbfragen)
                        sb.AppendLine("Verbindungsproblem bei " + file.FullName);

                    Console.WriteLine($"{sqlConn.DataSource},{sqlConn.InitialCatalog},{file}");
                }
            }
            Console.WriteLine(sb);
            Console.ReadLine();
        }

        internal static void CheckUrlaubInStunden()
        {
            List<string> list = new List<string>();
            List<string> antworten = new List<string>();
            StringBuilder sb = new StringBuilder();
            var pingAbfragen = true;
            var dateien = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories);

            // The lowercased "kunde" match also catches paths in any casing.
            foreach (var file in dateien.Where(x => x.FullName.ToLower().Contains("kunde")))
            {
                AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(file.FullName);

                var sqlConn = new System.Data.SqlClient.SqlConnectionStringBuilder(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                if (sqlConn.DataSource != "203.0.113.10" && sqlConn.DataSource.ToLower() != "db.server.example".ToLower()) continue;

                // Only catalogs with vacation in hours are added, so a catalog that was false or
                // failed is checked again for each further file that points to it.
                if (list.Contains(sqlConn.InitialCatalog.ToLower())) continue;

                try
                {
                    var dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);
                    _ = dz.Einstellungen.SelectE();

                    // The first settings row decides.
                    if (dz.Einstellungen.ErstesElement.UrlaubInStunden)
                    {
                        list.Add(sqlConn.InitialCatalog.ToLower());
                        // The mail list runs in step with the catalog list: the i-th address
                        // belongs to the i-th catalog, though they are printed as two separate
                        // blocks.
                        antworten.Add(dz.Einstellungen.ErstesElement.AntwortMail);
                    }
                }
                catch (Exception ex)
                {
                    if (pingAbfragen)
                        sb.AppendLine("Verbindungsproblem bei " + file.FullName);

                    Console.WriteLine($"{sqlConn.DataSource},{sqlConn.InitialCatalog},{file}");
                }
            }
            foreach (var item in list)
            {
                Console.WriteLine(item ?? "");
            }

            foreach (var item in antworten)
            {
                var antw = item ?? "";
                Console.WriteLine(antw);
            }


            Console.WriteLine(sb);
            Console.ReadLine();
        }

        /// <summary>
        /// The HashSet keeps each lowercased catalog once. The catch is empty, so failing databases
        /// are left out with no message.
        /// </summary>
        private static void CheckSonderzeichen()
        {
            HashSet<string> list = new HashSet<string>();

            var dateien = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories);

            foreach (var file in dateien)
            {
                AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(file.FullName);

                var sqlConn = new System.Data.SqlClient.SqlConnectionStringBuilder(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                if (sqlConn.DataSource != "203.0.113.10" && sqlConn.DataSource.ToLower() != "db.server.example".ToLower()) continue;

                if (list.Contains(sqlConn.InitialCatalog.ToLower())) continue;

                try
                {
                    var dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);
                    _ = dz.Firmen.SelectE();
                    _ = dz.Regionen.SelectE();
                    _ = dz.OeffnungszeitRegelSammlungen.SelectE();
                    _ = dz.Filialen.SelectE();
                    _ = dz.Abteilungstypen.SelectE();
                    _ = dz.Besetzungsprofile.SelectE();
                    _ = dz.Abteilungen.SelectE();
                    _ = dz.Beschaeftigungstypen.SelectE();
                    _ = dz.Benutzergruppen.SelectE();
                    _ = dz.Statustypen.SelectE();
                    _ = dz.Statusse.SelectE();
                    _ = dz.ZeitstempelRegelungen.SelectE();
                    _ = dz.Mitarbeiter.SelectE();

                    // A catalog is listed when the cleanup returns at least one employee.
                    var inplausib = Aktion_Aufraeumen.FixBezeichnungSonderzeichen(dz.Mitarbeiter.Values.ToList());

                    if (inplausib.Count() > 0)
                        list.Add(sqlConn.InitialCatalog.ToLower());
                }
                catch (Exception ex)
                {
                }
            }
            // HashSet order is not guaranteed, so the printed order may differ from the scan
            // order.
            foreach (var item in list)
            {
                Console.WriteLine(item ?? "");
            }

            Console.ReadLine();
        }

        /// <summary>
        /// Lists catalogs that have a time-stamp rule allowing clock-in before opening time or
        /// before the planned day start.
        /// </summary>
        internal static void CheckFruehzeitigStempelnInVerwendung()
        {
            StringBuilder sb = new StringBuilder();
            var pingAbfragen = true;
            var dateien = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories);

            foreach (var file in dateien)
            {
                AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(file.FullName);

                var sqlConn = new System.Data.SqlClient.SqlConnectionStringBuilder(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                if (sqlConn.DataSource != "203.0.113.10" && sqlConn.DataSource.ToLower() != "db.server.example".ToLower()) continue;

                try
                {
                    ServerUmstellung.TestConnection(kd.VerbindungszeichenFolgeEllemexEntschluesselt);
                    var dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);
                    var zeitstempelRegelungen = dz.ZeitstempelRegelungen.SelectE();

                    // One rule with either minute value above 0 is enough; for example, 0 and 15
                    // counts.
                    if (zeitstempelRegelungen.Where(x => x.EinstempelnVorOffnungszeitMinuten > 0 || x.EinstempelnVorGeplantemTagstartMinuten > 0).Count() > 0)
                        sb.AppendLine(sqlConn.InitialCatalog);
                }
                catch (Exception ex)
                {
                    if (pingAbfragen)
                        sb.AppendLine("Verbindungsproblem bei " + file.FullName);

                    Console.WriteLine($"{sqlConn.DataSource},{sqlConn.InitialCatalog},{file}");
                }
            }
            Console.WriteLine(sb);
            Console.ReadLine();
        }
    }
}
