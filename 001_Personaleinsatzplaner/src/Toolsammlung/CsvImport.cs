/*
 * Imports a CSV file into the table container that its file name points to. GetContainerByFilename
 * reads the name in the form importg_ + 8-digit yyyyMMdd date + one separator + database name +
 * one separator + table name + .csv, compared in lower case. It returns null when the name does
 * not fit, so ImportGenerischCsv can stop with a message. Otherwise the parsed rows go to the
 * container's InsertUpdateFromCsv.
 */
using Cliver;
using System.IO;
using Tools.Database;
using System.Linq;
using System;
using System.Globalization;

namespace Personaleinsatzplaner.Toolsammlung
{
    class CsvImport
    {
        /// <summary>
        /// The onlyUpdateNoInserts flag and the query format string, with its {0} placeholder, are
        /// passed through to the parser and the container unchanged.
        /// </summary>
        public static void ImportGenerischCsv(string filePath, DatenZentrum dz, bool onlyUpdateNoInserts, string query = "Select * FROM {0}")
        {
            var container = GetContainerByFilename(filePath, dz);
            if (container == null)
            {
                System.Windows.Forms.MessageBox.Show("Keine passende Tabelle gefunden");
                return;
            }

            var source = CsvParser.ParseCSV(filePath, true, ';', ',', "yyyyMMdd", true, true, query);
            container.InsertUpdateFromCsv(source, onlyUpdateNoInserts);
        }

        public static IBOContainer GetContainerByFilename(string filePath, DatenZentrum dz)
        {
            FileInfo f = new FileInfo(filePath);
            // A missing file throws before any name parsing, instead of returning null.
            if (!f.Exists)
            {
                throw new FileNotFoundException("Datei nicht gefunden", filePath);
            }
            string fileNameLowerRest = f.Name.ToLower().Trim();
            if (fileNameLowerRest.StartsWith("importg_"))
            {
                fileNameLowerRest = fileNameLowerRest.Substring("importg_".Length);
                // Substring throws if fewer than 8 characters follow the prefix. ParseExact throws
                // FormatException if they are not a yyyyMMdd date, so a malformed name ends with
                // an exception rather than null.
                string _date = fileNameLowerRest.Substring(0, 8);
                _date = DateTime.ParseExact(_date, "yyyyMMdd", CultureInfo.InvariantCulture).ToShortDateString();

                // 9 skips the 8 date characters plus the one separator after them.
                fileNameLowerRest = fileNameLowerRest.Substring(9);
                if (fileNameLowerRest.StartsWith(dz.DBName.ToLower()))
                {
                    // The +1 skips the separator between the database name and the table name.
                    fileNameLowerRest = fileNameLowerRest.Substring(dz.DBName.ToLower().Length + 1);
                    fileNameLowerRest = fileNameLowerRest.Replace(".csv","");

                    // When no TableName matches, FirstOrDefault yields the default pair, whose
                    // Value is null, and the caller reports that no table was found.
                    var container = dz.DatenPoolListe.FirstOrDefault(x => x.Value.TableName.ToLower().Trim() == fileNameLowerRest).Value;
                    return container;
                }
                else
                {
                    // After this message, control falls through to return null. At this point
                    // fileNameLowerRest still holds the whole rest of the name, table part
                    // included.
                    System.Windows.Forms.MessageBox.Show("Aktuelle Datenbank in Ellemex geöffnet: '" + dz.DBName + "'. Zieldatenbank laut csv-Dateiname: " + fileNameLowerRest);
                }

            }

            return null;
        }
    }
}
