/*
 * Six import actions feed the application's import base classes from outside systems. Three of
 * them (branches, department types, employees) query SQL Server through SqlClient and return the
 * raw DataTable. Two read semicolon CSV files through Tools.Database.CsvParser and rewrite hour
 * and vacation balances on employees already held in DataSource. One reads a time-stamp CSV line
 * by line into StempelzeitImportLine objects. Every class logs its progress to the shared
 * ImportReport, and the employee importers mark each changed BOMitarbeiter with BOStatus.geaendert
 * so it counts as modified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner;
using Personaleinsatzplaner.Berechnungen;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Imports branch master data: GetTable runs the configured SQL query against SQL Server and
    /// hands the unmodified DataTable to the base class.
    /// </summary>
    class ImportAgenciesFromSqlHiltes : ImportFilialenAction
    {
        /// <summary>
        /// Limit in seconds, used both as the SqlCommand.CommandTimeout in GetTable and in the
        /// status text that announces the wait.
        /// </summary>
        private static readonly int TimeoutSekunden = 20;
        /// <summary>
        /// Suggested query. Only ID, name and e-mail come from the Filialen table. The inactive
        /// flag (0), minimum staffing (1), colour and every opening time are constants: Monday to
        /// Saturday run 10–12 and 12–18, and Sunday is all zeros. The aliases become the column
        /// names of the returned DataTable.
        /// </summary>
        public static readonly string DefaultQuery = @"SELECT
  Nr as ID ,
  Bez as Bezeichnung,
  0 as Inaktiv,
  1 as Minimalbesetzung,
  'White' as Farbe,
  AnsprechEmail1 as EMail,

  10 as MontagVoStart,
  12 as MontagVoStop,
  12 as MontagNaStart,
  18 as MontagNaStop,

  10 as DienstagVoStart,
  12 as DienstagVoStop,
  12 as DienstagNaStart,
  18 as DienstagNaStop,

  10 as MittwochVoStart,
  12 as MittwochVoStop,
  12 as MittwochNaStart,
  18 as MittwochNaStop,

  10 as DonnerstagVoStart,
  12 as DonnerstagVoStop,
  12 as DonnerstagNaStart,
  18 as DonnerstagNaStop,

  10 as FreitagVoStart,
  12 as FreitagVoStop,
  12 as FreitagNaStart,
  18 as FreitagNaStop,

  10 as SamstagVoStart,
  12 as SamstagVoStop,
  12 as SamstagNaStart,
  18 as SamstagNaStop,

  0 as SonntagVoStart,
  0 as SonntagVoStop,
  0 as SonntagNaStart,
  0 as SonntagNaStop

  FROM Filialen
";

        public string ConnectionString { get; set; }
        public string Query { get; set; }

        /// <summary>
        /// Text that shows the import source. Server and database are read back out of
        /// ConnectionString. Any exception from SqlConnectionStringBuilder, such as an unknown
        /// keyword, is swallowed and replaced by a German hint, so this getter does not throw on a
        /// malformed string.
        /// </summary>
        public override string ImportPath
        {
            get
            {
                try
                {
                    System.Data.SqlClient.SqlConnectionStringBuilder connectionStringBuilder =
                    new System.Data.SqlClient.SqlConnectionStringBuilder(this.ConnectionString);
                    return "Server=" + connectionStringBuilder.DataSource + "; Datenbank=" + connectionStringBuilder.InitialCatalog;
                }
                catch
                {
                    return "Verbindungszeichenfolge zur Datenbank ist fehlerhaft. Bitte überarbeiten.";
                }
            }
        }

        /// <summary>
        /// Only the query is checked here; a null or empty one throws ArgumentException. A bad
        /// connection string goes unnoticed until ImportPath or GetTable uses it.
        /// </summary>
        public ImportAgenciesFromSqlHiltes(DatenZentrum pDatasource, string pHiltesConnectionString, string pQuery)
            : base(pDatasource)
        {
            if (string.IsNullOrEmpty(pQuery)) throw new ArgumentException("Keine Datenbankabfrage für Ihre Wawi hinterlegt");
            ConnectionString = pHiltesConnectionString;
            Query = pQuery;
        }
        public override string Bezeichnung
        {
            get
            {
                return "Filial-Stammdaten-Import (Hiltes-Fashion)";
            }
        }
        /// <summary>
        /// Opens the connection, fills one DataTable from Query and logs four status steps.
        /// Exceptions from Open or Fill are not caught, so they reach the caller after only the
        /// earlier report entries have been written.
        /// </summary>
        public override DataTable GetTable()
        {
            DataTable dt = new DataTable();

            ImportReport.Add(new ActionReportChangedEventArgs(0, "Verbindung mit Datenbank wird hergestellt", LogType.Status));
            // The using block closes the connection before the final row-count message. Fill
            // leaves an already-open connection open, so this block is what releases it.
            using(System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(this.ConnectionString))
            {
                connection.Open();
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Verbindung mit Datenbank {0} wurde hergestellt", connection.Database), LogType.Status));
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Daten von Datenbank anfragen. (Warte max. {0} Sekunden auf Antwort)", TimeoutSekunden), LogType.Status));
                // Wall-clock timing around Fill. TotalSeconds is fractional, so a query of one and
                // a quarter seconds is reported as 1.25.
                var startTime = DateTime.Now;
                new System.Data.SqlClient.SqlDataAdapter(new System.Data.SqlClient.SqlCommand(this.Query, connection) { CommandTimeout = TimeoutSekunden }).Fill(dt);
                var duration = DateTime.Now - startTime;
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Abfrage abgeschlossen. Dauer: {0} Sekunden", duration.TotalSeconds), LogType.Status));
            }
            ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Es wurden {0} Datensätze von Datenbank zurückgegeben", dt.Rows.Count), LogType.Status));
            return dt;
        }
    }
    /// <summary>
    /// Department-type counterpart of the branch import above. Timeout, ImportPath fallback,
    /// constructor check and GetTable follow the same steps; only the default query and the display
    /// name differ.
    /// </summary>
    class ImportDepartmentTypesFromSqlHiltes : ImportAbteilungstypAction
    {
        private static readonly int TimeoutSekunden = 20;
        /// <summary>
        /// Suggested query. It returns each department's number as ID and its name as Bezeichnung,
        /// sorted by name.
        /// </summary>
        public static readonly string DefaultQuery = @"
 SELECT a.Bez AS Bezeichnung,
       a.Nr  AS ID
FROM   Abteilungen a
ORDER  BY a.Bez
";
        public string ConnectionString { get; set; }
        public string Query { get; set; }

        public override string ImportPath
        {
            get
            {
                try
                {
                    System.Data.SqlClient.SqlConnectionStringBuilder connectionStringBuilder =
                    new System.Data.SqlClient.SqlConnectionStringBuilder(this.ConnectionString);
                    return "Server=" + connectionStringBuilder.DataSource + "; Datenbank=" + connectionStringBuilder.InitialCatalog;
                }
                catch
                {
                    return "Verbindungszeichenfolge zur Datenbank ist fehlerhaft. Bitte überarbeiten.";
                }
            }
        }

        public ImportDepartmentTypesFromSqlHiltes(DatenZentrum pDatasource, string pHiltesConnectionString, string pQuery)
            : base(pDatasource)
        {
            if (string.IsNullOrEmpty(pQuery)) throw new ArgumentException("Keine Datenbankabfrage für Ihre Wawi hinterlegt");
            ConnectionString = pHiltesConnectionString;
            Query = pQuery;
        }
        public override string Bezeichnung
        {
            get
            {
                return "Abteilungstyp-Stammdaten-Import (Hiltes-Fashion)";
            }
        }
        public override DataTable GetTable()
        {
            DataTable dt = new DataTable();

            ImportReport.Add(new ActionReportChangedEventArgs(0, "Verbindung mit Datenbank wird hergestellt", LogType.Status));
            using(System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(this.ConnectionString))
            {
                connection.Open();
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Verbindung mit Datenbank {0} wurde hergestellt", connection.Database), LogType.Status));
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Daten von Datenbank anfragen. (Warte max. {0} Sekunden auf Antwort)", TimeoutSekunden), LogType.Status));
                var startTime = DateTime.Now;
                new System.Data.SqlClient.SqlDataAdapter(new System.Data.SqlClient.SqlCommand(this.Query, connection) { CommandTimeout = TimeoutSekunden }).Fill(dt);
                var duration = DateTime.Now - startTime;
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Abfrage abgeschlossen. Dauer: {0} Sekunden", duration.TotalSeconds), LogType.Status));
            }
            ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Es wurden {0} Datensätze von Datenbank zurückgegeben", dt.Rows.Count), LogType.Status));
            return dt;
        }
    }
    /// <summary>
    /// Updates hour balances and vacation-day balances of existing employees from a semicolon CSV
    /// export. It never creates employees.
    /// </summary>
    class ImportEmployeesFromCsvWebdesk : ImportMitarbeiterAction
    {
        public static readonly string Praefix = "webdesk_mit_";
        private string filePath;
        /// <summary>
        /// Used twice: as the date format handed to the CSV parser, and to format
        /// UrlaubsanspruchBis for the prefix comparisons with the file's vacation-year start text
        /// in ParseRow.
        /// </summary>
        private const string DateFormat = "dd.MM.yyyy";

        public override string ImportPath
        {
            get { return filePath; }
        }
        /// <summary>
        /// Query run over the CSV by ParseCSV; the {0} placeholder is passed on unformatted. CCur
        /// yields the Decimal values that ParseRow casts, and CDate the DateTime values. The
        /// vacation-year start date stays text (CStr) because ParseRow compares it only as a string
        /// prefix.
        /// </summary>
        private string Query = @"SELECT
  CStr(Personalnummer) as Personalnummer,

  CDate(Datum) as PlusMinusKorrDatum,
  CCur(Saldo) as PlusMinusStundenKorrektur,
  CCur([Urlaub lfd#]) as PlusMinusUrlaubKorrekturTage,
  CStr([Urlaubsstichtag]) as UrlaubsjahrStartString,
  Name as Bezeichnung
FROM {0}";
        /// <summary>
        /// Refuses to build when the server configuration keeps vacation in hours
        /// (UrlaubInStunden), because this file supplies vacation in days. The file path is only
        /// stored, not checked.
        /// </summary>
        public ImportEmployeesFromCsvWebdesk(DatenZentrum pDatasource, string pPath)
            : base(pDatasource)
        {
            filePath = pPath;
            if (Program.ConfigServer.UrlaubInStunden)
            {
                throw new InvalidOperationException("Urlaub wird in Ellemex noch in Stunden geführt, in Webdesk jedoch in Tagen --> Urlaube in Ellemex umstellen mit Hilfe von Ellemex Supporter.");
            }
        }
        public override string Bezeichnung
        {
            get
            {
                return "Mitarbeiter-Salden-Import (Webdesk)";
            }
        }
        public override bool LoadSchedulesBeforeSavingForCheck
        {
            get
            {
                return false;
            }
        }
        public override bool BackupBeforeIfPermissionGranted
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The two trailing boolean flags passed to ParseCSV are true, true here, whereas the other
        /// CSV employee import passes true, false.
        /// </summary>
        public override DataTable GetTable()
        {
            this.ImportReport.Add(string.Format("Datei '{0}' wird eingelesen...", filePath), 0, LogType.Status);
            return Tools.Database.CsvParser.ParseCSV(filePath, true, ';', ',', DateFormat, true, true, Query);
        }
        /// <summary>
        /// Returns one of three results. A row whose Mitarbeiter is null means the person is
        /// unknown. A null return means the employee exists but the row was rejected. A row
        /// carrying the employee means it is unchanged or updated in place.
        /// </summary>
        public override MitarbeiterImportZeile ParseRow(DataRow r)
        {
            // Keeps only the digits of Personalnummer before parsing, so "P-0042" becomes 42. A
            // value with no digits, or more digits than int can hold, makes int.Parse throw.
            int MitarbeiterId =
                int.Parse(new string(((string)r["Personalnummer"]).Where((x) => char.IsDigit(x)).ToArray()));

            string Bezeichnung = (string)r["Bezeichnung"];

            // The checks below treat null from the Mitarbeiter indexer as "no such employee".
            BOMitarbeiter bestehenderMitarbeiter = DataSource.Mitarbeiter[MitarbeiterId];
            // The time of day is dropped so the comparisons with the stored correction date work
            // on whole days.
            DateTime PlusMinusKorrDatum = ((DateTime)r["PlusMinusKorrDatum"]).Date;
            Decimal PlusMinusStundenKorrektur = (Decimal)r["PlusMinusStundenKorrektur"];
            string UrlaubsjahrStartString = (string)r["UrlaubsjahrStartString"];
            Decimal PlusMinusUrlaubKorrekturTage = (Decimal)r["PlusMinusUrlaubKorrekturTage"];
            // An unknown ID is only warned about. Execution falls through to the final return,
            // which wraps a null Mitarbeiter.
            if (bestehenderMitarbeiter == null)
            {
                this.ImportReport.Add(string.Format("Es gibt in Ellemex keine(n) {0} mit der ID {1}. Person wird übersprungen.", Bezeichnung, MitarbeiterId), 0, LogType.Warning);
            }
            else if (bestehenderMitarbeiter.PlusMinusKorrDatum == PlusMinusKorrDatum &&
                bestehenderMitarbeiter.PlusMinusStundenKorrektur == PlusMinusStundenKorrektur &&
                bestehenderMitarbeiter.UrlaubsanspruchBis.ToString(DateFormat).StartsWith(UrlaubsjahrStartString) &&
                bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage == PlusMinusUrlaubKorrekturTage)
            {
                // All four values match, so the employee object is left untouched and not marked
                // as changed. The vacation check compares the stored end date as text:
                // "31.12.2024".StartsWith("31.12") counts as a match.
                this.ImportReport.Add(string.Format("Keine Veränderung bei {0} {1}", Bezeichnung, MitarbeiterId), 0, LogType.Status);
            }
            else
            {
                // The update line is written before the validity checks, so a row rejected below
                // shows this line followed by its warning.
                this.ImportReport.Add(
                    string.Format("Update {0}: Letzer Stundenübertrag: {1:d} --> {2:d}. Stundenkonto: {3} --> {4}. Urlaubstage: {5} bis {6:d} --> {7} bis {8}", Bezeichnung,
                        bestehenderMitarbeiter.PlusMinusKorrDatum, PlusMinusKorrDatum, bestehenderMitarbeiter.PlusMinusStundenKorrektur, PlusMinusStundenKorrektur,
                        bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage, bestehenderMitarbeiter.UrlaubsanspruchBis, PlusMinusUrlaubKorrekturTage, UrlaubsjahrStartString),
                    0, LogType.Status);
                // Inactive employees are rejected as a whole; the null return keeps them out of
                // the import.
                if (!bestehenderMitarbeiter.Aktiv)
                {
                    this.ImportReport.Add(string.Format("  Achtung! {0}: In Ellemex nicht aktiv - Mitarbeiter wird übersprungen",
                        bestehenderMitarbeiter),
                    0, LogType.Warning);
                    return null;
                }
                // The file date is newer than the last stored balance. The app's own projection of
                // the vacation balance at that date (NeuerStand) must equal the file's day count
                // exactly, or the employee is skipped. Example: a projection of 12.5 against a
                // file value of 12.5 passes; against 13 the row is rejected.
                if (PlusMinusKorrDatum > bestehenderMitarbeiter.PlusMinusKorrDatum)
                {
                    UrlaubsTageRechnung berechnung = new UrlaubsTageRechner(Program.Stamm, PlusMinusKorrDatum, bestehenderMitarbeiter, true)[bestehenderMitarbeiter, PlusMinusKorrDatum];
                    if (berechnung.NeuerStand != PlusMinusUrlaubKorrekturTage)
                    {
                        this.ImportReport.Add(string.Format("  Achtung! {0}: Urlaub verbraucht seit letzem Übertrag laut Ellemex: {1}. Urlaubstand laut Ellemex Vorschau war {2} aber beträgt laut Import-Datei: {3}. Mitarbeiter wird übersprungen",
                        bestehenderMitarbeiter, berechnung.VerbrauchtSeitUebertrag, berechnung.NeuerStand, PlusMinusUrlaubKorrekturTage),
                        0, LogType.Warning);
                        return null;
                    }
                }
                else if (PlusMinusKorrDatum < bestehenderMitarbeiter.PlusMinusKorrDatum)
                {
                    this.ImportReport.Add(string.Format("  Achtung! {0}: Import-Datum {1:d} liegt vor letztem Ellemex Saldo {2:d} - Mitarbeiter wird übersprungen",
                        bestehenderMitarbeiter, PlusMinusKorrDatum, bestehenderMitarbeiter.PlusMinusKorrDatum),
                    0, LogType.Warning);
                    return null;
                }
                else if (PlusMinusKorrDatum == bestehenderMitarbeiter.PlusMinusKorrDatum &&
                    bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage != PlusMinusUrlaubKorrekturTage)
                {
                    this.ImportReport.Add(string.Format("  Achtung! {0}: Urlaub laut Ellemex: {1}. Urlaub laut Import-Datei: {2}. Mitarbeiter wird übersprungen",
                        bestehenderMitarbeiter, bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage, PlusMinusUrlaubKorrekturTage),
                    0, LogType.Warning);
                    return null;
                }
                // The vacation year here is expected to start the day after the stored end date.
                // An end of 31.03 gives "01.04…", which must start with the file's text. A
                // mismatch only warns; the stored cut-off date is kept.
                if (!bestehenderMitarbeiter.UrlaubsanspruchBis.AddDays(1).ToString(DateFormat).StartsWith(UrlaubsjahrStartString))
                {
                    this.ImportReport.Add(string.Format("  Warnung! {0}: Urlaubsjahr endet laut Ellemex am {1:d}. Urlaubsjahr startet laut Webdesk am {2}. Ellemex behält sich ursprünglichen Urlaubs-Stichtag.",
                        bestehenderMitarbeiter, bestehenderMitarbeiter.UrlaubsanspruchBis, UrlaubsjahrStartString),
                    0, LogType.Warning);
                }
                bestehenderMitarbeiter.PlusMinusKorrDatum = PlusMinusKorrDatum;
                bestehenderMitarbeiter.PlusMinusStundenKorrektur = PlusMinusStundenKorrektur;
                // If the stored vacation-year end already lies before the new balance date, it is
                // advanced by one GetNextUrlStop call, not in a loop.
                if (bestehenderMitarbeiter.UrlaubsanspruchBis < PlusMinusKorrDatum) bestehenderMitarbeiter.UrlaubsanspruchBis = UrlaubsanspurchAendern.GetNextUrlStop(bestehenderMitarbeiter.UrlaubsanspruchBis);
                bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage = PlusMinusUrlaubKorrekturTage;
                // Marks the employee as modified only after every field has been written.
                bestehenderMitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            return new MitarbeiterImportZeile { Mitarbeiter = bestehenderMitarbeiter };
        }
    }
    /// <summary>
    /// Rewrites hour balances, vacation balances and the vacation-year end of existing employees
    /// from a CSV. The balance date is taken from the file name, not from the data.
    /// </summary>
    class ImportEmployeesFromCsvBmd : ImportMitarbeiterAction
    {
        public static readonly string Praefix = "bmd_mit_";
        private string filePath;
        public override string ImportPath
        {
            get { return filePath; }
        }
        /// <summary>
        /// The placeholder text is replaced in the constructor by the date from the file name, so
        /// every row gets the same PlusMinusKorrDatum and UrlaubsanspruchBis. ParseRow reads ID
        /// with an int cast.
        /// </summary>
        private string Query = @"SELECT
  CLng(Pnr) as ID,
  CCur([Gutstd#1]) as PlusMinusStundenKorrektur,
  CDate('[PlatzhalterDatumLautDateiname]') as PlusMinusKorrDatum,
  CCur([Aliqu# Url#]) as PlusMinusUrlaubKorrekturTage,
  CDate('[PlatzhalterDatumLautDateiname]') as UrlaubsanspruchBis,
  Name as Bezeichnung
FROM {0}";
        /// <summary>
        /// Takes the file name without extension, removes the prefix, and parses the first
        /// '_'-separated piece as yyyyMMdd with the invariant culture. "bmd_mit_YYYYMMDD_x.csv"
        /// yields YYYYMMDD, which is written into Query as yyyy-MM-dd. Any failure is rethrown as
        /// ArgumentException with the original as inner exception.
        /// </summary>
        public ImportEmployeesFromCsvBmd(DatenZentrum pDatasource, string pPath)
            : base(pDatasource)
        {
            if (string.IsNullOrEmpty(Query)) throw new ArgumentException("Bitte hinterlegen Sie eine Datenbankabfrage für Ihren Mitarbeiterimport in den Einstellungen");
            filePath = pPath;
            try
            {
                DateTime d = DateTime.ParseExact(System.IO.Path.GetFileNameWithoutExtension(filePath).
                    Replace(Praefix, string.Empty).Split('_')[0], "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                // Query is an instance field, so this substitution affects only this importer
                // object.
                Query = Query.Replace("[PlatzhalterDatumLautDateiname]", d.ToString("yyyy-MM-dd"));
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Datum des Stundenübertrags konnte nicht aus dem Dateinamen ausgelesen werden. Benennen Sie die Datei nach folgendem Muster: bmd_mit_20160531.csv", ex);
            }
        }
        public override string Bezeichnung
        {
            get
            {
                return "Mitarbeiter-Stammdaten-Import (Bmd)";
            }
        }
        public override bool LoadSchedulesBeforeSavingForCheck
        {
            get
            {
                return false;
            }
        }
        public override bool BackupBeforeIfPermissionGranted
        {
            get
            {
                return true;
            }
        }
        public override DataTable GetTable()
        {
            this.ImportReport.Add(string.Format("Datei '{0}' wird eingelesen...", filePath), 0, LogType.Status);
            return Tools.Database.CsvParser.ParseCSV(filePath, true, ';', ',', "dd.MM.yyyy", true, false, Query);
        }
        /// <summary>
        /// Like the other CSV import, an unknown ID returns a row with a null Mitarbeiter. Known
        /// employees are never rejected here; they are either updated or reported unchanged.
        /// </summary>
        public override MitarbeiterImportZeile ParseRow(DataRow r)
        {
            int MitarbeiterId = (int)r["ID"];
            string Bezeichnung = (string)r["Bezeichnung"];
            BOMitarbeiter bestehenderMitarbeiter = DataSource.Mitarbeiter[MitarbeiterId];
            if (bestehenderMitarbeiter == null)
            {
                this.ImportReport.Add(string.Format("Es gibt in Ellemex keine(n) {0} mit der ID {1}. Person wird übersprungen.", Bezeichnung, MitarbeiterId), 0, LogType.Warning);
            }
            else
            {
                // The normal-hours record is the one valid at the employee's current vacation-year
                // end. It is looked up before that date is overwritten below.
                BONormalstunden Lohnzeit = BONormalstunden.getAusMitarbeiterFuerDatum(bestehenderMitarbeiter, bestehenderMitarbeiter.UrlaubsanspruchBis);

                var newPlusMinusKorrDatum = ((DateTime)r["PlusMinusKorrDatum"]).Date;
                // Hours are rounded to two decimals with midpoints away from zero, so 1.005
                // becomes 1.01 and -1.005 becomes -1.01. This keeps the inequality test from
                // firing on sub-cent differences.
                var newPlusMinusStundenKorrektur = Math.Round((Decimal)r["PlusMinusStundenKorrektur"], 2, MidpointRounding.AwayFromZero);
                var newUrlaubsanspruchBis = ((DateTime)r["UrlaubsanspruchBis"]).Date;
                var newPlusMinusUrlaubKorrekturTage = (Decimal)r["PlusMinusUrlaubKorrekturTage"];

                // The vacation days are converted to hours using the normal-hours record. A null
                // result counts as 0, and the hours are rounded the same way as the hour balance.
                var newPlusMinusUrlaubKorrektur = Math.Round((Lohnzeit.ConvertArbeitsTageToStunden(newPlusMinusUrlaubKorrekturTage) ?? 0), 2, MidpointRounding.AwayFromZero);

                // Average hours per working day, used only in the report text below; null is shown
                // as 0.
                var normalstundenTag = (Lohnzeit.DurchschnittStundenJeArbeitstag ?? 0);

                if (bestehenderMitarbeiter.PlusMinusKorrDatum != newPlusMinusKorrDatum ||
                    bestehenderMitarbeiter.PlusMinusStundenKorrektur != newPlusMinusStundenKorrektur ||
                    bestehenderMitarbeiter.UrlaubsanspruchBis != newUrlaubsanspruchBis ||
                    (Program.ConfigServer.UrlaubInStunden ? (bestehenderMitarbeiter.PlusMinusUrlaubKorrektur != newPlusMinusUrlaubKorrektur) : (bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage != newPlusMinusUrlaubKorrekturTage)))
                {

                    // In hours mode the report shows the converted hours together with the days
                    // and hours per day they came from. In days mode it shows only days.
                    var urlaubsoId = Program.ConfigServer.UrlaubInStunden
                        ? $"Urlaubsanspruch: {bestehenderMitarbeiter.PlusMinusUrlaubKorrektur} bis {bestehenderMitarbeiter.UrlaubsanspruchBis:d} --> {newPlusMinusUrlaubKorrektur} ({newPlusMinusUrlaubKorrekturTage} Tage x {normalstundenTag:0.##}) bis {newUrlaubsanspruchBis:d}"
                        : $"Urlaubsanspruch: {bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage} bis {bestehenderMitarbeiter.UrlaubsanspruchBis:d} --> {newPlusMinusUrlaubKorrekturTage} Tage bis {newUrlaubsanspruchBis:d}";

                    this.ImportReport.Add(
                        $"Update {Bezeichnung}: Letzer Stundenübertrag: {bestehenderMitarbeiter.PlusMinusStundenKorrektur} am {bestehenderMitarbeiter.PlusMinusKorrDatum:d} --> {newPlusMinusStundenKorrektur} am {newPlusMinusKorrDatum:d}; {urlaubsoId}",
                        0, LogType.Status);
                    bestehenderMitarbeiter.PlusMinusKorrDatum = newPlusMinusKorrDatum;
                    bestehenderMitarbeiter.PlusMinusStundenKorrektur = newPlusMinusStundenKorrektur;

                    bestehenderMitarbeiter.UrlaubsanspruchBis = newUrlaubsanspruchBis;
                    // Only the vacation field matching the configured unit is written; the other
                    // one keeps its old value.
                    if (Program.ConfigServer.UrlaubInStunden)
                    {
                        bestehenderMitarbeiter.PlusMinusUrlaubKorrektur = newPlusMinusUrlaubKorrektur;
                    }
                    else
                    {
                        bestehenderMitarbeiter.PlusMinusUrlaubKorrekturTage = newPlusMinusUrlaubKorrekturTage;
                    }
                    bestehenderMitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                    // Target vacation-year end is 31 December of the new balance year.
                    // UrlaubsanspruchBis was just set to the file date, so a change is attempted
                    // for every file not dated 31 December. A file dated 31.05 triggers it; one
                    // dated 31.12 does not.
                    DateTime newLohnjahrEinDe = new DateTime(bestehenderMitarbeiter.PlusMinusKorrDatum.Year, 12, 31);
                    if (bestehenderMitarbeiter.UrlaubsanspruchBis != newLohnjahrEinDe)
                    {
                        UrlaubsanspurchAendern urlaubsai = new UrlaubsanspurchAendern(bestehenderMitarbeiter, newLohnjahrEinDe);
                        // An empty NichtMoeglichGrund means the change is allowed. Otherwise the
                        // reason is logged as a warning, and the end date stays at the file date.
                        if (string.IsNullOrEmpty(urlaubsai.NichtMoeglichGrund))
                        {
                            urlaubsai.Ausfuehren(false, false);
                            this.ImportReport.Add(urlaubsai.Bericht, 0, LogType.Status);
                        }
                        else
                        {
                            this.ImportReport.Add(urlaubsai.NichtMoeglichGrund, 0, LogType.Warning);
                        }
                    }
                }
                else
                {
                    this.ImportReport.Add("Keine Veränderung bei " + Bezeichnung, 0, LogType.Status);
                }
            }
            return new MitarbeiterImportZeile { Mitarbeiter = bestehenderMitarbeiter };
        }
    }
    /// <summary>
    /// Creates employees or fills in existing ones from a SQL Server query. Existing values are
    /// never overwritten, and an active employee is never switched off.
    /// </summary>
    class ImportEmployeesFromSqlHiltes : ImportMitarbeiterAction
    {
        private static readonly int TimeoutSekunden = 20;
        /// <summary>
        /// Suggested query. Abteilung is always -1, so the department is found from Filiale and the
        /// department name. Aktiv is 0 when the department is missing, a name is empty, numeric or
        /// "INAKTIV". ORDER BY Aktiv returns the inactive rows first.
        /// </summary>
        public static readonly string DefaultQuery = @"
 SELECT v.Nr                                  AS ID,
       v.Bez                                 AS Bezeichnung,
       v.Bez                                 AS Nachname,
       v.Vorname,
       v.FilialNr                            AS Filiale,
       -1                                    AS Abteilung,
       CASE
         WHEN a.Bez IS NULL THEN ''
         ELSE a.Bez
       END                                   AS AbteilungString,
       CASE
         WHEN a.Bez IS NULL
               OR Len(v.Bez) = 0
               OR Len(v.Vorname) = 0
               OR v.Bez = 'INAKTIV'
               OR v.Vorname = 'INAKTIV'
               OR Isnumeric(v.Bez) = 1
               OR Isnumeric(v.Vorname) = 1 THEN 0
         ELSE 1
       END                                   AS Aktiv
FROM   VerkaufsPersonal v
       LEFT JOIN Abteilungen a
              ON v.Abteilung = a.Nr
ORDER  BY Aktiv,
          Bezeichnung
";
        public string ConnectionString { get; set; }
        public string Query { get; set; }

        public override string ImportPath
        {
            get
            {
                try
                {
                    System.Data.SqlClient.SqlConnectionStringBuilder connectionStringBuilder =
                    new System.Data.SqlClient.SqlConnectionStringBuilder(this.ConnectionString);
                    return "Server=" + connectionStringBuilder.DataSource + "; Datenbank=" + connectionStringBuilder.InitialCatalog;
                }
                catch
                {
                    return "Verbindungszeichenfolge zur Datenbank ist fehlerhaft. Bitte überarbeiten.";
                }
            }
        }

        public ImportEmployeesFromSqlHiltes(DatenZentrum pDatasource, string pHiltesConnectionString, string pQuery)
            : base(pDatasource)
        {
            if (string.IsNullOrEmpty(pQuery)) throw new ArgumentException("Bitte hinterlegen Sie eine Datenbankabfrage für Ihre Wawi in den Einstellungen");
            ConnectionString = pHiltesConnectionString;
            Query = pQuery;
        }
        public override string Bezeichnung
        {
            get
            {
                return "Mitarbeiter-Stammdaten-Import (Hiltes Fashion 4000)";
            }
        }
        public override bool LoadSchedulesBeforeSavingForCheck
        {
            get
            {
                return true;
            }
        }
        public override bool BackupBeforeIfPermissionGranted
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Same connection, timeout, timing and report steps as the branch import's GetTable.
        /// </summary>
        public override DataTable GetTable()
        {
            DataTable dt = new DataTable();
            ImportReport.Add(new ActionReportChangedEventArgs(0, "Verbindung mit Datenbank wird hergestellt", LogType.Status));
            using (System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(this.ConnectionString))
            {
                connection.Open();
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Verbindung mit Datenbank {0} wurde hergestellt", connection.Database), LogType.Status));
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Daten von Datenbank anfragen. (Warte max. {0} Sekunden auf Antwort)", TimeoutSekunden), LogType.Status));
                var startTime = DateTime.Now;
                new System.Data.SqlClient.SqlDataAdapter(new System.Data.SqlClient.SqlCommand(this.Query, connection) { CommandTimeout = TimeoutSekunden }).Fill(dt);
                var duration = DateTime.Now - startTime;
                ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Abfrage abgeschlossen. Dauer: {0} Sekunden", duration.TotalSeconds), LogType.Status));
            }
            ImportReport.Add(new ActionReportChangedEventArgs(0, string.Format("Es wurden {0} Datensätze von Datenbank zurückgegeben", dt.Rows.Count), LogType.Status));
            return dt;
        }
        public override MitarbeiterImportZeile ParseRow(DataRow r)
        {
            // ID, Filiale and Abteilung are unboxed with (int), so the query must deliver those
            // columns as int; other numeric types make the cast throw.
            int id = (int)r["ID"];
            BOMitarbeiter mdb = DataSource.Mitarbeiter[id];
            if (mdb == null)
            {
                // A new employee starts inactive. The Aktiv column may switch it on below. Entry
                // date is today, and the birthday is set to the minimum supported date.
                mdb = new BOMitarbeiter() { ID = id, Aktiv = false };
                int AgencyId = (int)r["Filiale"];
                int DepartmentId = (int)r["Abteilung"];
                string Abteilungsstring = (string)r["AbteilungString"];
                // The department is resolved from the branch number, the department number (-1 in
                // the default query) and the department name, together with the new employee.
                mdb.Abteilung = this.GetBestmoeglicheAbteilung(AgencyId, DepartmentId, Abteilungsstring, mdb);
                mdb.Eintrittinfirma = DateTime.Now.Date;
                mdb.Geburtstag = statischeVariablen.SUPPORTED_DATETIME_MIN;
                this.ImportReport.Add(string.Format("Versuche folgenden Mitarbeiter hinzuzufügen: {0}.", mdb.ID), 50, LogType.Status);
            }
            else
            {
                mdb.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                this.ImportReport.Add("Versuche folgenden Mitarbeiter zu aktualisieren: " + mdb.ToStringUserReadable() + ".", 50, LogType.Status);
            }
            // Names are copied only when the stored value is empty, with apostrophes stripped. For
            // a new employee that means always; for an existing one it means only to fill gaps.
            if (string.IsNullOrEmpty(mdb.Bezeichnung)) mdb.Bezeichnung = r["Bezeichnung"].ToString().Replace("'", "");
            if (string.IsNullOrEmpty(mdb.Nachname)) mdb.Nachname = r["Nachname"].ToString().Replace("'", "");
            if (string.IsNullOrEmpty(mdb.Vorname)) mdb.Vorname = r["Vorname"].ToString().Replace("'", "");
            // Activation can only be switched on. An inactive employee with Aktiv = 1 becomes
            // active; an active employee with Aktiv = 0 stays active. Convert.ToBoolean maps the
            // query's 0/1 to false/true.
            if (!mdb.Aktiv) mdb.Aktiv = Convert.ToBoolean(r["Aktiv"]);
            return new MitarbeiterImportZeile { Mitarbeiter = mdb };
        }
    }

    /// <summary>
    /// Reads time-stamp records from a semicolon file and resolves the absence statuses the
    /// time-stamp import works with.
    /// </summary>
    class ImportTimeLogFromCsvFutura : ImportStempelzeitAction
    {
        private string filePath;
        public override string ImportPath
        {
            get { return filePath; }
        }
        public BOEinteilungStatus ArztStunden { get; set; }
        public BOEinteilungStatus UrlaubTag { get; set; }
        public BOEinteilungStatus KrankTag { get; set; }
        public BOEinteilungStatus SonderurlaubTag { get; set; }
        public BOEinteilungStatus Feiertag { get; set; }
        public ImportTimeLogFromCsvFutura(DatenZentrum pDatasource, string pPath) :
            base(pDatasource)
        {
            filePath = pPath;
            // Each status lookup filters by flags, then sorts active statuses first (descending on
            // a bool puts true first). It takes the first whose lowercased name contains the
            // keyword, so an inactive status is chosen only if no active one matches. No match
            // leaves the property null.
            this.ArztStunden = (from x in DataSource.Statusse.Values where x.NichtLeistungszeit && x.Stundenweise && x.StundenWerdenAngerechnet select x).OrderByDescending((x) => x.Aktiv).FirstOrDefault((x) => x.Bezeichnung.ToLower().Contains("arzt"));
            // The ReduziertUrlaubsanspruch filter here and its negation in the special-leave
            // lookup keep the two apart, even though "sonderurlaub" also contains "urlaub".
            this.UrlaubTag = (from x in DataSource.Statusse.Values where x.NichtLeistungszeit && x.Tageweise && x.StundenWerdenAngerechnet && x.ReduziertUrlaubsanspruch select x).OrderByDescending((x) => x.Aktiv).FirstOrDefault((x) => x.Bezeichnung.ToLower().Contains("urlaub"));
            this.KrankTag = (from x in DataSource.Statusse.Values where x.NichtLeistungszeit && x.Tageweise && x.StundenWerdenAngerechnet select x).OrderByDescending((x) => x.Aktiv).FirstOrDefault((x) => x.Bezeichnung.ToLower().Contains("krank"));
            this.SonderurlaubTag = (from x in DataSource.Statusse.Values where x.NichtLeistungszeit && x.Tageweise && x.StundenWerdenAngerechnet && !x.ReduziertUrlaubsanspruch select x).OrderByDescending((x) => x.Aktiv).FirstOrDefault((x) => x.Bezeichnung.ToLower().Contains("sonderurlaub"));
            // Public holidays come from the server configuration instead of a name search.
            this.Feiertag = Program.ConfigServer.StatusFeiertag;
        }
        public override string Bezeichnung
        {
            get
            {
                return "Zeitstempel-Import (Futura)";
            }
        }
        /// <summary>
        /// Skips the first line as a header. Each field is parsed before the flag test, so any
        /// malformed line throws FormatException and aborts the whole read, even if it would have
        /// been filtered out. An empty line fails at int.Parse.
        /// </summary>
        public override List<StempelzeitImportLine> GetLines()
        {
            List<StempelzeitImportLine> list = new List<StempelzeitImportLine>();
            this.ImportReport.Add(string.Format("Datei '{0}' wird eingelesen...", filePath), 0, LogType.Status);
            string[] array = File.ReadAllLines(filePath, System.Text.Encoding.Default);
            for (int i = 1; i < array.Length; i++)
            {
                // Both ';' and 'x' split fields. A field containing an 'x' is therefore cut in two
                // and shifts every later index.
                string[] array2 = (from x in array[i].Split(new char[]
				{
					';',
					'x'
				})
                                   select x.Trim()).ToArray<string>();
                int num = int.Parse(array2[0]);
                int num2 = int.Parse(array2[1]);
                // Field order: employee ID, flag, date (dd.MM.yyyy), branch ID, time, direction. A
                // line "12;1;<date>;3;08:15;K" becomes employee 12, branch 3, the date plus 08:15,
                // coming = true.
                DateTime dateTime = DateTime.ParseExact(array2[2], "dd.MM.yyyy", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat);
                int num4 = int.Parse(array2[3]);
                TimeSpan span = TimeSpan.Parse(array2[4]);
                // Only an exact "K" counts as coming; any other value is treated as leaving.
                bool comming = array2[5] == "K";
                StempelzeitImportLine item = new StempelzeitImportLine
                {
                    EmployeeId = num,
                    DateTime = dateTime.Add(span),
                    AgencyId = num4,
                    Comming = comming
                };
                // Only lines whose second field is 1 are returned; all others are parsed and then
                // dropped.
                if (num2 == 1)
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
