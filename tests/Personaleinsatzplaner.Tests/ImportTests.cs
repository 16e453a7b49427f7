/*
 * Tests the file import, CSV and TSV reading, the department type import and table export against
 * the shared test database. The import-folder tests write CSV files into a fresh temporary folder
 * and run the importer once through Importordner, which swaps in that folder, a sick-leave status
 * and a captured console, and restores them afterwards. Results are checked three ways: rows in
 * tbl_stamm_feiertag (counted by a name prefix made unique per test), the importer's console log,
 * and where the file was moved (the Erfolgreich or Fehlgeschlagen subfolder). Holiday dates lie in
 * 2091 so the test rows stay apart from real holidays.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using Personaleinsatzplaner.Aktionen.Schnittstellen;
using Tools.Database;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// The import folder (Importer.FileImporter as the console/auto-import start runs it), the CSV reader with
    /// the importers' Jet queries, the Microsoft Bookings TSV and the payroll CSV export.
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// Each call gives a new, uniquely named folder under the temp path, so tests never see
        /// each other's files; the folder is not deleted afterwards.
        /// </summary>
        private static string NeuerOrdner()
        {
            string ordner = Path.Combine(Path.GetTempPath(), "import-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            return ordner;
        }

        /// <summary>Runs the import folder once, as the auto-import does, and returns its console log.</summary>
        private static string Importordner(string ordner)
        {
            // Evaluated only for the effect of reading Datenbank.Stamm, before
            // Program.ConfigServer and Program.Stamm are used below.
            _ = Datenbank.Stamm;
            // The previous folder and sick-day status ID are kept so the finally block can put
            // them back; the status is restored through its ID.
            string altOrdner = Program.ConfigServer.Importordner;
            int? altStatus = Program.ConfigServer.StatusKrankenstandTagID;
            TextWriter altAus = Console.Out;
            var aus = new StringWriter();
            Program.ConfigServer.Importordner = ordner;
            // First throws if no status name starts with "Krank", so the test database needs such
            // a status.
            Program.ConfigServer.StatusKrankenstandTag = Program.Stamm.Statusse.Values.First(x => x.Bezeichnung.StartsWith("Krank"));
            // The importer reports on the console, so its output is captured here and returned as
            // the log; the finally block restores the console even when StartConsole throws.
            Console.SetOut(aus);
            try { Importer.FileImporter.StartConsole(); }
            finally
            {
                Console.SetOut(altAus);
                Program.ConfigServer.Importordner = altOrdner;
                Program.ConfigServer.StatusKrankenstandTagID = altStatus;
            }
            return aus.ToString();
        }

        /// <summary>
        /// Counts holidays whose name starts with the given text, using LIKE with a trailing
        /// wildcard; the value is passed as a parameter, not spliced into the SQL.
        /// </summary>
        private static int Feiertage(string bezeichnung)
        {
            using (var conn = new SqlConnection(Datenbank.ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand("SELECT COUNT(*) FROM tbl_stamm_feiertag WHERE Bezeichnung LIKE @b", conn);
                cmd.Parameters.AddWithValue("@b", bezeichnung + "%");
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Returns the bare file names in a subfolder, or an empty array when the importer has not
        /// created that subfolder.
        /// </summary>
        private static string[] Dateien(string ordner, string unterordner) =>
            Directory.Exists(Path.Combine(ordner, unterordner)) ? Directory.GetFiles(Path.Combine(ordner, unterordner)).Select(Path.GetFileName).ToArray() : new string[0];

        [Fact]
        public void HolidayCsvInTheImportFolderWritesItsRowsAndMovesTheFileToSuccess()
        {
            // The random name prefix lets Feiertage count only the rows this test wrote, even
            // though the holiday table is shared.
            string ordner = NeuerOrdner(), name = "Imp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Header plus two holiday rows with an empty region column.
            File.WriteAllText(Path.Combine(ordner, "feiertage_test.csv"), $"Datum;Bezeichnung;Region\n02.02.2091;{name} A;\n03.02.2091;{name} B;\n", Encoding.UTF8);

            string log = Importordner(ordner);

            Assert.Equal(2, Feiertage(name));
            Assert.Contains("Es wurden 2 Feiertage", log);
            // The imported file is moved into Erfolgreich under its old name plus an added suffix,
            // and the import folder itself is left empty.
            Assert.Single(Dateien(ordner, "Erfolgreich"), f => f.StartsWith("feiertage_test_"));
            Assert.Empty(Directory.GetFiles(ordner));
        }

        [Fact]
        public void FaultyLinesAreReportedAndTheirFilesFail()
        {
            string ordner = NeuerOrdner(), name = "Imp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // An unknown employee is reported as an error; the other lines would still be imported.
            File.WriteAllText(Path.Combine(ordner, "kb_test.csv"), "Personalnummer;Von;Bis\n987654;03.03.2091;04.03.2091\n");
            string log = Importordner(ordner);
            // A date that is none stops the whole file before anything is written (its rollback reloads the
            // settings that Importordner set, so it runs after the sick-leave file).
            File.WriteAllText(Path.Combine(ordner, "feiertage_kaputt.csv"), $"Datum;Bezeichnung\n04.02.2091;{name} A\n31.02.2091;{name} B\n", Encoding.UTF8);
            log += Importordner(ordner);

            Assert.True(log.Contains("Mitarbeiter mit der Nr. '987654' wurde in Ellemex nicht gefunden."), log);
            Assert.Contains("Import abgebrochen", log);
            // Zero, although the first holiday row was valid: the bad date rolls back the whole
            // file.
            Assert.Equal(0, Feiertage(name));
            // Cutting each name after its last underscore drops the suffix the importer adds, so
            // "kb_test_X.csv" becomes "kb_test_"; sorting removes any dependence on processing
            // order.
            Assert.Equal(new[] { "feiertage_kaputt_", "kb_test_" }, Dateien(ordner, "Fehlgeschlagen").Select(f => f.Substring(0, f.LastIndexOf('_') + 1)).OrderBy(f => f));
            Assert.Empty(Dateien(ordner, "Erfolgreich"));
        }

        [Fact]
        public void CsvParserRunsTheJetQueryWithTypedResults()
        {
            string datei = Path.Combine(NeuerOrdner(), "umsatz.csv");
            // The first data row holds a quoted name containing a semicolon and doubled quotes, a
            // decimal comma and an empty last field; the header "Gutstd.1" contains a dot.
            File.WriteAllText(datei, "Nr;Name;Betrag;Tag;Gutstd.1;Abteilung\n7;\"Muster; Anna \"\"A\"\"\";12,50;03.03.2025;1,5;\n8;Beispiel;-3,25;04.03.2025;2;Kasse\n", Encoding.UTF8);

            // The placeholder {0} in the query stands for the CSV file as a table; ';' separates
            // fields and ',' is the decimal separator.
            DataTable t = CsvParser.ParseCSV(datei, true, ';', ',', "dd.MM.yyyy", true, true,
                "SELECT CLng(Nr) AS ID, Name & ' (' & CStr(Nr) & ')' AS Bezeichnung, CCur(Betrag) AS Turnover, CDate(Tag) AS LocalDate, [Gutstd#1] AS Gut, IIf(IsNull(Abteilung), '-', Abteilung) AS Abt FROM {0}");

            // The conversion functions set the column types (CLng to int, CCur to decimal, CDate
            // to DateTime), and the unconverted Gutstd column comes back as double.
            Assert.Equal(new[] { typeof(int), typeof(string), typeof(decimal), typeof(DateTime), typeof(double), typeof(string) }, t.Columns.Cast<DataColumn>().Select(c => c.DataType));
            // The empty department field counts as NULL, so the IIf yields "-"; the quoted field
            // keeps its semicolon and a single quote character per doubled pair.
            Assert.Equal(new object[] { 7, "Muster; Anna \"A\" (7)", 12.50m, new DateTime(2025, 3, 3), 1.5, "-" }, t.Rows[0].ItemArray);
            Assert.Equal(new object[] { 8, "Beispiel (8)", -3.25m, new DateTime(2025, 3, 4), 2.0, "Kasse" }, t.Rows[1].ItemArray);
            // A query naming a column the file lacks fails with an ArgumentException whose message
            // names that column in quotes.
            var fehler = Assert.Throws<ArgumentException>(() => CsvParser.ParseCSV(datei, true, ';', ',', "dd.MM.yyyy", true, true, "SELECT Filiale FROM {0}"));
            Assert.Contains("'Filiale'", fehler.Message);
        }

        [Fact]
        public void MicrosoftBookingsTsvIsReadIntoRecords()
        {
            // Walks up from the test binaries' folder until the project folder that holds the
            // samples is found.
            string wurzel = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(wurzel, "001_Personaleinsatzplaner")))
                wurzel = Path.GetDirectoryName(wurzel);

            List<MicrosoftBookingsRecord> r = TSVParser.ReadTsvFile<MicrosoftBookingsRecord>(Path.Combine(wurzel, "001_Personaleinsatzplaner", "samples", "import", "microsoft_bookings.tsv"));

            Assert.Equal(2, r.Count);
            Assert.Equal(new DateTime(2025, 3, 4, 9, 0, 0), r[0].DateTime);
            Assert.Equal(("Schulung Kasse", "Ben Beispiel", "ben.beispiel@example.com", "Trainer Eins", 120, 1),
                (r[1].Service, r[1].CustomerName, r[1].CustomerEmail, r[1].StaffName, r[1].DurationMins, r[1].SignedUpAttendeesCount));
        }

        /// <summary>
        /// GetTable returns null because the test calls Import with its own table instead of
        /// reading one.
        /// </summary>
        private class Abteilungstypimport : ImportAbteilungstypAction
        {
            public Abteilungstypimport(DatenZentrum dz) : base(dz) { }
            public override DataTable GetTable() => null;
        }

        [Fact]
        public void AbteilungstypImportAktualisiertVorhandenenTypNebenAnderen()
        {
            DatenZentrum dz = Datenbank.Stamm;
            int id = dz.Abteilungstypen.GetNextFreieIDInCache(300);
            // Two types are stored, but only the first is named in the imported table, so the
            // import updates that one while the other stays in place.
            dz.Abteilungstypen.AddInklInDBNeuAnlegen(new BOAbteilungstyp { ID = id, Bezeichnung = "Alt", Aktiv = true });
            dz.Abteilungstypen.AddInklInDBNeuAnlegen(new BOAbteilungstyp { ID = id + 1, Bezeichnung = "Anderer", Aktiv = true });
            var tabelle = new DataTable();
            tabelle.Columns.Add("ID", typeof(int));
            tabelle.Columns.Add("Bezeichnung", typeof(string));
            tabelle.Rows.Add(id, "Neu");

            new Abteilungstypimport(dz).Import(tabelle);

            using (var conn = new SqlConnection(Datenbank.ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand("SELECT Bezeichnung FROM tbl_stamm_abteilungstyp WHERE ID = @id", conn);
                cmd.Parameters.AddWithValue("@id", id);
                // Trailing blanks are removed before the stored name is compared.
                Assert.Equal("Neu", Convert.ToString(cmd.ExecuteScalar()).TrimEnd());
            }
        }

        [Fact]
        public void TableExportWritesTheTableAsCsvAndXml()
        {
            string ordner = NeuerOrdner(), name = "Imp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            File.WriteAllText(Path.Combine(ordner, "feiertage.csv"), $"Datum;Bezeichnung\n05.02.2091;{name}\n", Encoding.UTF8);
            // One holiday row is imported directly through FeiertagCSV, without the import folder,
            // so the export below has a known row to find.
            var import = new FeiertagCSV(Datenbank.Stamm, Path.Combine(ordner, "feiertage.csv"));
            import.Execute();
            Assert.Null(import.ImportReport.Exception);
            BOBenutzer altBenutzer = Program.BenutzerAktuell;
            // The export runs as the user whose employee has ID 1; the previous user is restored
            // in finally even if an export fails.
            Program.BenutzerAktuell = Program.Stamm.Benutzer.Values.First(x => x.Mitarbeiter.ID == 1);
            try
            {
                new Aktionen.Aktion_TabelleExportieren("tbl_stamm_feiertag", Path.Combine(ordner, "f.csv"), Enumeration.DataFileFormat.Csv).ausfuehren();
                new Aktionen.Aktion_TabelleExportieren("tbl_stamm_feiertag", Path.Combine(ordner, "f.xml"), Enumeration.DataFileFormat.Xml).ausfuehren();
            }
            finally { Program.BenutzerAktuell = altBenutzer; }

            string[] zeilen = File.ReadAllLines(Path.Combine(ordner, "f.csv"), Encoding.UTF8);
            Assert.Contains("Bezeichnung", zeilen[0].Split(';'));
            // Every holiday in the table appears as one data line after the header, so the line
            // count minus one must equal the count from an empty prefix.
            Assert.Equal(Feiertage(""), zeilen.Length - 1);
            Assert.Single(zeilen, z => z.Split(';').Contains(name));
            Assert.Contains($"<Bezeichnung>{name}</Bezeichnung>", File.ReadAllText(Path.Combine(ordner, "f.xml")));
        }
    }
}
