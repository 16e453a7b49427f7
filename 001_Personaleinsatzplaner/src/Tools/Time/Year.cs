using System;
using System.Linq;

namespace Tools.Time
{
    public static class Year
    {
        /// <summary>
        /// Gleicher Tag und Monat im Jahr <paramref name="jahr"/> (29.02. wird zum 28.02.). Mit
        /// <paramref name="monatsendeBeibehalten"/> bleibt ein Monatsletzter ein Monatsletzter (28.02. → 29.02.).
        /// </summary>
        public static DateTime getCompareableDateOtherYear(DateTime datum, int jahr, bool monatsendeBeibehalten)
        {
            int tageImMonat = DateTime.DaysInMonth(jahr, datum.Month);
            bool monatsende = datum.Day == DateTime.DaysInMonth(datum.Year, datum.Month);
            int tag = monatsendeBeibehalten && monatsende ? tageImMonat : Math.Min(datum.Day, tageImMonat);
            return new DateTime(jahr, datum.Month, tag).Add(datum.TimeOfDay);
        }

        /// <summary>Alle Jahreszahlen von start bis stop einschließlich.</summary>
        public static int[] getYearNumbersBetweenDates(DateTime start, DateTime stop) =>
            Enumerable.Range(start.Year, Math.Max(0, stop.Year - start.Year + 1)).ToArray();
    }
}
