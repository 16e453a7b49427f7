/*
 * Adapts Prohandel CSV exports to existing importers. Each class stores the file path, reports it
 * as ImportPath and reads the file with LeseCsv. The agency and employee importers reuse the
 * Hiltes importers: they hand those constructors null and a Jet/Access SQL query, and override
 * GetTable so the base processes the CSV table instead of its own source. The timestamp importer
 * converts the CSV rows into StempelzeitImportLine objects itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Filial-Stammdaten aus Prohandel (Dateiname beginnt mit 'pro_fil'), Spalten: Filiale;Bezeichnung;EMail.
    /// Öffnungszeiten, Farbe und Minimalbesetzung wie beim Hiltes-Import (Mo-Sa 10-12 und 12-18, So geschlossen).
    /// </summary>
    class ImportAgenciesFromCsvProhandel : ImportAgenciesFromSqlHiltes
    {
        /// <summary>
        /// Only Filiale, Bezeichnung and EMail come from the file; every other column is a
        /// constant. For each weekday the Select produces four columns, e.g. "10 AS MontagVoStart,
        /// 12 AS MontagVoStop, 12 AS MontagNaStart, 18 AS MontagNaStop", and Sonntag gets 0 in all
        /// four. The "{0}" is left in the string for LeseCsv to fill with the table name.
        /// </summary>
        private static readonly string query = "SELECT CLng(Filiale) AS ID, Bezeichnung, EMail, '' AS Farbe, 0 AS Inaktiv, 1 AS Minimalbesetzung, "
            + string.Join(", ", new[] { "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag", "Sonntag" }
                .Select(t => t == "Sonntag" ? $"0 AS {t}VoStart, 0 AS {t}VoStop, 0 AS {t}NaStart, 0 AS {t}NaStop" : $"10 AS {t}VoStart, 12 AS {t}VoStop, 12 AS {t}NaStart, 18 AS {t}NaStop"))
            + " FROM {0}";
        private readonly string filePath;

        public ImportAgenciesFromCsvProhandel(DatenZentrum pDatasource, string pPath) : base(pDatasource, null, query)
        {
            filePath = pPath;
        }

        public override string ImportPath => filePath;
        public override string Bezeichnung => "Filial-Stammdaten-Import (Prohandel)";
        /// <summary>
        /// The query is not applied here directly; the base's Query is passed to LeseCsv, so the
        /// CSV is read through the constant-filled SELECT above.
        /// </summary>
        public override DataTable GetTable() => LeseCsv(filePath, Query);
    }

    /// <summary>
    /// Mitarbeiter-Stammdaten aus Prohandel (Dateiname beginnt mit 'pro_mit'), Spalten: Personalnummer;Nachname;Vorname;Filiale;Abteilung;Aktiv
    /// (Abteilung als Bezeichnung, Aktiv 0/1). Neue Mitarbeiter und Abteilungen werden wie beim Hiltes-Import angelegt.
    /// </summary>
    class ImportEmployeesFromCsvProhandel : ImportEmployeesFromSqlHiltes
    {
        /// <summary>
        /// Abteilung is fixed at -1 and the department text goes to AbteilungString instead, with a
        /// missing value turned into an empty string. Bezeichnung joins first and last name with a
        /// space, and CLng turns the text columns Personalnummer, Filiale and Aktiv into integers.
        /// </summary>
        private const string query = "SELECT CLng(Personalnummer) AS ID, Vorname & ' ' & Nachname AS Bezeichnung, Nachname, Vorname, CLng(Filiale) AS Filiale, -1 AS Abteilung, IIf(IsNull(Abteilung), '', Abteilung) AS AbteilungString, CLng(Aktiv) AS Aktiv FROM {0}";
        private readonly string filePath;

        public ImportEmployeesFromCsvProhandel(DatenZentrum pDatasource, string pPath) : base(pDatasource, null, query)
        {
            filePath = pPath;
        }

        public override string ImportPath => filePath;
        public override string Bezeichnung => "Mitarbeiter-Stammdaten-Import (Prohandel)";
        public override DataTable GetTable() => LeseCsv(filePath, Query);
    }

    /// <summary>
    /// Zeitstempel aus Prohandel (Dateiname beginnt mit 'pro_zeit'), Spalten: Personalnummer;Filiale;Datum;Uhrzeit;Art (K = Kommen, G = Gehen).
    /// </summary>
    class ImportTimeLogFromCsvProhandel : ImportStempelzeitAction
    {
        private readonly string filePath;

        public ImportTimeLogFromCsvProhandel(DatenZentrum pDatasource, string pPath) : base(pDatasource)
        {
            filePath = pPath;
        }

        public override string ImportPath => filePath;
        public override string Bezeichnung => "Zeitstempel-Import (Prohandel)";

        /// <summary>
        /// Reads with the default "SELECT *" query. The timestamp is the date part of Datum plus
        /// the time of day of Uhrzeit, both parsed in German format, so "08:30" lands on the row's
        /// date. Only "K", after trimming and upper-casing, counts as coming; "G", an empty Art or
        /// any other letter counts as leaving. An empty or non-numeric Personalnummer or Filiale
        /// makes Convert.ToInt32 throw, which stops the whole list.
        /// </summary>
        public override List<StempelzeitImportLine> GetLines() => LeseCsv(filePath).Rows.Cast<DataRow>().Select(r => new StempelzeitImportLine
        {
            EmployeeId = Convert.ToInt32(r["Personalnummer"]),
            AgencyId = Convert.ToInt32(r["Filiale"]),
            DateTime = Convert.ToDateTime(r["Datum"], Deutsch).Date + Convert.ToDateTime(r["Uhrzeit"], Deutsch).TimeOfDay,
            Comming = r["Art"].ToString().Trim().ToUpper() == "K"
        }).ToList();
    }
}
