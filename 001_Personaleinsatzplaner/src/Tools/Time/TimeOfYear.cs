using System;

namespace Tools.Time
{
    /// <summary>Tage im Jahr ohne Jahreszahl (z.B. "24.12"); gespeichert im Schaltjahr 2024, damit auch der 29.02 geht.</summary>
    public static class TimeOfYear
    {
        private const int Schaltjahr = 2024;

        public static string DatumToDayMonth(DateTime datum) => datum.ToString("dd.MM");

        public static string DatumToDayMonth(DateTime? datum) => datum.HasValue ? DatumToDayMonth(datum.Value) : string.Empty;

        /// <summary>Liest "dd.MM" (auch "d.M." oder "dd.MM.yyyy", das Jahr wird ignoriert).</summary>
        /// <exception cref="FormatException">kein gültiger Tag</exception>
        public static DateTime StringDatumOhneJahrToSchaltjahrDatum(string text)
        {
            var teile = (text ?? string.Empty).Trim().Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (teile.Length < 2 || !int.TryParse(teile[0], out int tag) || !int.TryParse(teile[1], out int monat)
                || monat < 1 || monat > 12 || tag < 1 || tag > DateTime.DaysInMonth(Schaltjahr, monat))
                throw new FormatException($"'{text}' ist kein gültiger Tag im Format dd.MM");
            return new DateTime(Schaltjahr, monat, tag);
        }

        /// <summary>Wie StringDatumOhneJahrToSchaltjahrDatum, ein leerer Text ergibt null.</summary>
        public static DateTime? StringDatumOhneJahrToSchaltjahrDatum_Nullable(string text) =>
            string.IsNullOrWhiteSpace(text) ? (DateTime?)null : StringDatumOhneJahrToSchaltjahrDatum(text);

        /// <summary>
        /// Ob der Tag (ohne Jahr) von start bis stop einschließlich liegt; ist start nach stop,
        /// reicht der Zeitraum über den Jahreswechsel.
        /// </summary>
        public static bool IsDatumWithinIgnoreYear(DateTime datum, DateTime start, DateTime stop)
        {
            int Wert(DateTime d) => d.Month * 100 + d.Day;
            int w = Wert(datum), a = Wert(start), b = Wert(stop);
            return a <= b ? w >= a && w <= b : w >= a || w <= b;
        }
    }
}
