/*
 * Returns the connection string for a database name, or null. It lists the settings files in the
 * program folder that start with the settings key prefix and keeps those whose lowercased path
 * contains the expected file name for dbname. It also checks that the file's Initial Catalog
 * equals dbname, ignoring case.
 */
using System;
using System.Linq;
using System.IO;
using System.Data.SqlClient;

namespace Personaleinsatzplaner.SupportHelper
{
    class MandantAuswahl
    {
        internal static string GetConnString(Environment.SpecialFolder pSepcial, SearchOption searchOption, string dbname)
        {
            DirectoryInfo di = new DirectoryInfo(AllUserSettings.GetProgramFolder(pSepcial, true));

            var ol = di.GetFiles(statischeVariablen.einstellungenKeyString + "*", searchOption).Select(x => x.FullName.ToLower()).OrderBy(x => x);
            string gesucht = AllUserSettings.GetSettingsFileName(dbname).ToLower();
            var fi = ol.Where(x => x.Contains(gesucht));

            // Zero matches or several matches both return null, so an ambiguous name never selects
            // a file.
            if (fi.Count() == 1)
            {
                AllUserSettings.Konfigdatei kd = Personaleinsatzplaner.AllUserSettings.Konfigdatei.Oeffnen(fi.Single());
                SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder(kd.VerbindungszeichenFolgeEllemexEntschluesselt);

                if (sql.InitialCatalog.ToLower() == dbname.ToLower())
                {
                    return kd.VerbindungszeichenFolgeEllemexEntschluesselt;
                }
            }
            return null;
        }
    }
}
