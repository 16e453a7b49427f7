/*
 * Imports public holidays from a file, adding holidays and holiday-region assignments that are
 * missing while leaving existing ones untouched. GetFeiertage turns the file into tuples of date,
 * name and optional region code. The base class reads a CSV table, and two subclasses override
 * only that method to read a comma-separated calendar export and an iCalendar file, each giving a
 * null region. ExecuteImpl matches each tuple to a holiday by date alone, collects new region
 * assignments without duplicates, then stores holidays before assignments inside one transaction
 * scope and reports the counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic.FileIO;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell.Mapper;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Feiertag-Import (Dateiname beginnt mit 'feiertage'), Spalten: Datum;Bezeichnung;Region (Kürzel der Region, z.B. AT-W;
    /// leer oder fehlend = alle aktiven Regionen). Fehlende Feiertage und Regionszuweisungen werden angelegt, vorhandene bleiben.
    /// </summary>
    public class FeiertagCSV : ImportAction
    {
        protected readonly string filePath;

        public FeiertagCSV(DatenZentrum pDatasource, string pFilePath) : base(pDatasource)
        {
            filePath = pFilePath;
        }

        public override string ImportPath => filePath;
        public override string Bezeichnung => "Feiertag-Import (CSV)";

        protected virtual IEnumerable<(DateTime Datum, string Bezeichnung, string Region)> GetFeiertage()
        {
            DataTable dt = LeseCsv(filePath);
            // The Region column is optional; without it every row gets a null region, which
            // ExecuteImpl treats as all active regions. The date is cut to its day so that a time
            // part cannot defeat the date-equality match in ExecuteImpl.
            return dt.Rows.Cast<DataRow>().Select(r => (Convert.ToDateTime(r["Datum"], Deutsch).Date, r["Bezeichnung"].ToString().Trim(), dt.Columns.Contains("Region") ? r["Region"].ToString().Trim() : null));
        }

        public override void ExecuteImpl()
        {
            List<BOFeiertag> neueFeiertage = new List<BOFeiertag>();
            List<BOFeiertagRegion> neueZuweisungen = new List<BOFeiertagRegion>();
            foreach (var f in GetFeiertage())
            {
                // Wie in FeiertageAnlegen gilt ein vorhandener Feiertag am selben Datum als derselbe Feiertag.
                BOFeiertag feiertag = DataSource.Feiertage.Values.Concat(neueFeiertage).FirstOrDefault(x => x.Datum == f.Datum);
                // The lookup also searches the pending list, so two rows with the same date in one
                // file share one holiday and only the first row's name is kept. For example, two
                // rows for the same day with regions AT-W and AT-K give one holiday and two
                // assignments.
                if (feiertag == null)
                {
                    neueFeiertage.Add(feiertag = new BOFeiertag { Datum = f.Datum, Bezeichnung = f.Bezeichnung });
                    ImportReport.Add($"Folgender Feiertag wird angelegt: {feiertag}", 50, LogType.Report);
                }
                // An empty or null region selects every active region; otherwise the Kuerzel must
                // match exactly, case included. Inactive regions are never assigned.
                List<BORegion> regionen = DataSource.Regionen.Values.Where(x => x.Aktiv && (string.IsNullOrEmpty(f.Region) || x.Kuerzel == f.Region)).ToList();
                // This is only a warning: a holiday created above is still stored, just without
                // any region assignment.
                if (regionen.Count == 0)
                    ImportReport.Add($"Keine aktive Region '{f.Region}' für {f.Bezeichnung} am {f.Datum:d} gefunden", 50, LogType.Warning);
                // Existing and pending assignments are both checked, so repeated rows for the same
                // holiday and region add the pair only once.
                foreach (BORegion region in regionen)
                    if (!DataSource.FeiertagRegionZuweisungen.Values.Concat(neueZuweisungen).Any(x => x.Feiertag == feiertag && x.Region == region))
                        neueZuweisungen.Add(new BOFeiertagRegion { Feiertag = feiertag, Region = region });
            }
            // Feiertage zuerst, da die neuen Zuweisungen auf sie verweisen.
            using (TransactionScopeWithFinalEvent ts = new TransactionScopeWithFinalEvent(DataSource, neueFeiertage, neueZuweisungen))
            {
                DataSource.Feiertage.AddRangeInklInDBNeuAnlegen(neueFeiertage);
                DataSource.FeiertagRegionZuweisungen.AddRangeInklInDBNeuAnlegen(neueZuweisungen);
                // Complete is reached only when both adds return without an exception; otherwise
                // control leaves the using block without it.
                ts.Complete();
            }
            // The counts cover only newly created entries; holidays and assignments that already
            // existed are not counted.
            ImportReport.Add($"Es wurden {neueFeiertage.Count} Feiertage und {neueZuweisungen.Count} Regionszuweisungen angelegt", 100, LogType.Report);
        }
    }

    /// <summary>
    /// Feiertag-Import aus einem Outlook-Kalenderexport (Dateiname beginnt mit 'outlook'; CSV mit den deutschen Spalten
    /// "Betreff", "Beginnt am", "Ganztägiges Ereignis"). Nur ganztägige Ereignisse zählen, jeweils ihr erster Tag, für alle aktiven Regionen.
    /// </summary>
    public class OutlookCSV : FeiertagCSV
    {
        public OutlookCSV(DatenZentrum pDatasource, string pFilePath) : base(pDatasource, pFilePath)
        {
        }

        public override string Bezeichnung => "Feiertag-Import (Outlook)";

        protected override IEnumerable<(DateTime Datum, string Bezeichnung, string Region)> GetFeiertage()
        {
            ImportReport.Add($"Datei '{filePath}' wird eingelesen...", 0, LogType.Status);
            var ret = new List<(DateTime Datum, string Bezeichnung, string Region)>();
            // Fields are comma-separated and may be quoted, so commas inside a quoted subject do
            // not split the field. Encoding.Default reads the file in the system's ANSI code page.
            using (TextFieldParser parser = new TextFieldParser(filePath, Encoding.Default) { Delimiters = new[] { "," }, HasFieldsEnclosedInQuotes = true })
            {
                // The first record is the header. Columns are located by their exact header text,
                // so their order in the file does not matter.
                string[] kopf = parser.ReadFields();
                int betreff = Array.IndexOf(kopf, "Betreff"), beginn = Array.IndexOf(kopf, "Beginnt am"), ganztaegig = Array.IndexOf(kopf, "Ganztägiges Ereignis");
                if (betreff < 0 || beginn < 0 || ganztaegig < 0)
                    throw new FormatException("Die Datei ist kein Outlook-Kalenderexport (Spalten 'Betreff', 'Beginnt am', 'Ganztägiges Ereignis')");
                while (!parser.EndOfData)
                {
                    string[] f = parser.ReadFields();
                    // Only the exact flag values "Ein" or "True" mark an all-day event; any other
                    // value skips the row. The time of the start is dropped, and the null region
                    // means all active regions.
                    if (f[ganztaegig] == "Ein" || f[ganztaegig] == "True")
                        ret.Add((DateTime.Parse(f[beginn], Deutsch).Date, f[betreff].Trim(), null));
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Feiertag-Import aus einem iCalendar-Export, z.B. von Thunderbird (Dateiname beginnt mit 'tb_'). Jedes ganztägige
    /// VEVENT (DTSTART;VALUE=DATE) wird mit seinem ersten Tag und SUMMARY als Bezeichnung für alle aktiven Regionen übernommen.
    /// </summary>
    public class ThunderbirdICal : FeiertagCSV
    {
        public ThunderbirdICal(DatenZentrum pDatasource, string pFilePath) : base(pDatasource, pFilePath)
        {
        }

        public override string Bezeichnung => "Feiertag-Import (iCal)";

        protected override IEnumerable<(DateTime Datum, string Bezeichnung, string Region)> GetFeiertage()
        {
            ImportReport.Add($"Datei '{filePath}' wird eingelesen...", 0, LogType.Status);
            var ret = new List<(DateTime Datum, string Bezeichnung, string Region)>();
            // These hold the event currently being read and are reset at each BEGIN:VEVENT, so a
            // date or name cannot carry over into the next event.
            DateTime? datum = null;
            string bezeichnung = null;
            // Eine Zeile, die mit Leerzeichen oder Tab beginnt, setzt die vorige fort (RFC 5545).
            foreach (string zeile in Regex.Replace(File.ReadAllText(filePath), @"\r?\n[ \t]", "").Split('\n').Select(x => x.TrimEnd('\r')))
            {
                // The value is the text after the first colon; a line without a colon yields the
                // whole line.
                string wert = zeile.Substring(zeile.IndexOf(':') + 1);
                // Only DTSTART lines with VALUE=DATE are matched, so events with a start time are
                // skipped. The first eight characters of the value are parsed as yyyyMMdd.
                if (zeile == "BEGIN:VEVENT")
                    (datum, bezeichnung) = (null, null);
                else if (zeile.StartsWith("DTSTART;VALUE=DATE:"))
                    datum = DateTime.ParseExact(wert.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
                else if (zeile.StartsWith("SUMMARY"))
                    bezeichnung = wert.Replace("\\,", ",").Replace("\\;", ";").Trim();
                else if (zeile == "END:VEVENT" && datum.HasValue)
                    ret.Add((datum.Value, bezeichnung ?? "Feiertag", null));
            }
            // An event without a date-only DTSTART is never added; one without a SUMMARY is named
            // "Feiertag".
            return ret;
        }
    }
}
