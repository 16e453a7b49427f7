/*
 * Maintenance routines run from a console. The first walks the settings files under the common
 * application data folder whose path contains "Kunden", opens each database and upgrades its
 * schema to the required version after a backup. A database already at that version only has a
 * leftover in-progress flag cleared. Another routine writes the SQL migration script between two
 * version constants to a file. A third sets null LohnId values to empty strings in the database of
 * every settings file and prints each connection string without its password.
 */
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Personaleinsatzplaner.SupportHelper
{
    class Hosting
    {
        /// <summary>
        /// No exception is caught here, so a failure while opening, backing up or updating any one
        /// database ends the whole run.
        /// </summary>
        internal static void EllemexUpdateAll()
        {
            StringBuilder sb = new StringBuilder();
            FileInfo[] dateien = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories);
            string nurDieDatenbankEnthalten = "".ToLower();
            string nurDieDatenbankNichtEnthalten = string.Empty;

            // String.Contains is ordinal, so only paths with exactly this casing are processed.
            foreach (FileInfo file in dateien.Where(x => x.FullName.Contains("Kunden")))
            {
                AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(file.FullName);
                DatenZentrum dz = new DatenZentrum(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                // The database name is lowercased and matched as a substring. It is skipped if
                // found in the exclusion string, or, when the inclusion string is non-empty, if
                // not found there.
                if (nurDieDatenbankNichtEnthalten.Contains(dz.DBName.ToLower())) continue;

                if (!string.IsNullOrEmpty(nurDieDatenbankEnthalten) && !nurDieDatenbankEnthalten.Contains(dz.DBName.ToLower())) continue;

                // FilterByFirst with FirstOrDefault yields the first version row, or null when the
                // table has none.
                BODBVersion bo = dz.DBVersion.get(new FilterByFirst<BODBVersion>()).Values.FirstOrDefault();

                const int ZIELVERSION = statischeVariablen.DATENBANKVERSION_ERFORDERLICH;

                // With bo null the comparison is false, so a missing row falls through to the null
                // check below. At the target version, a set in-progress flag is cleared and
                // written back, and no update runs.
                if (bo?.DatenbankVersion == ZIELVERSION)
                {
                    if (bo.WirdGeradeUpgedatet)
                    {
                        //nicht fertig upgedatet
                        bo.WirdGeradeUpgedatet = false;
                        bo.DatenbankStatus = Tools.Database.BOStatus.saved;
                        dz.DBVersion.InDBUpdaten(bo);
                    }

                    continue;
                }

                if (bo == null)
                {
                    Console.WriteLine(string.Format("{0}: Keine Datenbankversion gefunden", dz.DBName));
                    continue;
                }

                // The backup comes before the update; for a target of 42 it is named
                // VorUpdateAufV_42.
                dz.CreateDBBackup(string.Format("VorUpdateAufV_{0}", ZIELVERSION), true);

                // bo is dereferenced here; a database without a version row was skipped above.
                bool erfolg = UpdateDatenbank.update(bo.DatenbankVersion, ZIELVERSION, dz);

                Console.WriteLine(string.Format("{0}: Erfolgreich: {1}", dz.DBName, erfolg));
            }
            Console.WriteLine(sb);
            Console.ReadLine();
        }

        /// <summary>
        /// WriteAllText replaces any existing file at the path, and Encoding.UTF8 writes a byte
        /// order mark.
        /// </summary>
        public static void GetSqlMigrationScript(string speicherpfad = @"c:\temp\EllemexSqlUpdate.sql")
        {
            string code = UpdateDatenbank.GetSqlMigrationScript(statischeVariablen.DATENBANKVERSION_AUSLIEFERUNG, statischeVariablen.BenötigteDatenbankVersion);
            File.WriteAllText(speicherpfad, code, Encoding.UTF8);
        }

        /// <summary>
        /// Every settings file is used here, with no "Kunden" filter. Each database has its own
        /// try, so a failure is printed and the loop moves on.
        /// </summary>
        internal static void TempFixLohnIdNotNull()
        {
            StringBuilder sb = new StringBuilder();
            FileInfo[] dateien = AllUserSettings.GetSettingFiles(Environment.SpecialFolder.CommonApplicationData, SearchOption.AllDirectories);
            string nurDieDatenbankEnthalten = "".ToLower();
            string nurDieDatenbankNichtEnthalten = string.Empty;

            foreach (FileInfo file in dateien)
            {
                AllUserSettings.Konfigdatei kd = AllUserSettings.Konfigdatei.Oeffnen(file.FullName);

                try
                {
                    using (var conn = new System.Data.SqlClient.SqlConnection(kd.VerbindungszeichenFolgeEllemexEntschluesselt))
                    {
                        conn.Open();
                        // Only NULL values change, so a second run updates zero rows.
                        var cmd = new System.Data.SqlClient.SqlCommand(@"UPDATE tbl_stamm_mitarbeiter SET LohnId = '' WHERE LohnId IS NULL;", conn);
                        cmd.ExecuteNonQuery();
                    }

                    Console.WriteLine("Erfolgreich: " + OhnePasswort(kd.VerbindungszeichenFolgeEllemexEntschluesselt));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Fehlgeschlagen: " + OhnePasswort(kd.VerbindungszeichenFolgeEllemexEntschluesselt));
                    Console.WriteLine(ex.ToString());
                }
            }

            Console.WriteLine(sb);
            Console.ReadLine();
        }

        /// <summary>
        /// Parses the string, removes the Password key and rebuilds it. If parsing fails it returns
        /// an empty string, so the logging lines do not throw from here.
        /// </summary>
        private static string OhnePasswort(string verbindung)
        {
            try
            {
                var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(verbindung);
                builder.Remove("Password");
                return builder.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        internal static void TempFixAnwesenheitNichtUebernommen()
        {
        }
    }
}
