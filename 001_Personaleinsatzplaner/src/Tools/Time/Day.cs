using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Tools.Time
{
    public static class Day
    {
        private static readonly CultureInfo deutsch = CultureInfo.GetCultureInfo("de-DE");

        public static IEnumerable<DayOfWeek> DaysStartingWithMonday()
        {
            for (int i = 1; i <= 7; i++)
                yield return (DayOfWeek)(i % 7);
        }

        /// <summary>Jetzt, auf ganze Millisekunden gerundet (so genau speichert die Datenbank).</summary>
        public static DateTime GetTimeStampRoundedToMillisecond()
        {
            long ticks = DateTime.Now.Ticks;
            return new DateTime((ticks + TimeSpan.TicksPerMillisecond / 2) / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond);
        }

        /// <summary>Ob die Tage lückenlos aufeinander folgen (mindestens ein Tag).</summary>
        public static bool HasNoBreaks(IEnumerable<DateTime> tage)
        {
            var set = new HashSet<DateTime>(tage.Select(x => x.Date));
            return set.Count > 0 && (set.Max() - set.Min()).Days + 1 == set.Count;
        }

        /// <summary>"heute", "gestern", "morgen" oder das Datum mit Wochentag.</summary>
        public static string bequemeDatumsangabe(DateTime datum)
        {
            switch ((datum.Date - DateTime.Today).Days)
            {
                case 0: return "heute";
                case -1: return "gestern";
                case 1: return "morgen";
                default: return datum.ToString("ddd dd.MM.yyyy", deutsch);
            }
        }

        public static DayOfWeek convertGermanToDayOfWeek(string name, StringComparison vergleich)
        {
            foreach (var kultur in new[] { deutsch.DateTimeFormat, CultureInfo.CurrentCulture.DateTimeFormat })
                for (int i = 0; i < 7; i++)
                    if (string.Equals(kultur.DayNames[i], name?.Trim(), vergleich))
                        return (DayOfWeek)i;
            throw new ArgumentException($"'{name}' ist kein Wochentag", nameof(name));
        }

        public static string convertDayOfWeekToGerman(this DayOfWeek tag) => deutsch.DateTimeFormat.GetDayName(tag);

        /// <summary>
        /// Vergleichsdatum um <paramref name="jahre"/> Jahre verschoben, auf demselben Wochentag: der
        /// gleiche Wochentag, der dem Kalenderdatum im Zieljahr am nächsten liegt (höchstens 3 Tage).
        /// </summary>
        public static DateTime getComparableDate(this DateTime datum, int jahre)
        {
            DateTime ziel = datum.AddYears(jahre);
            int diff = ((int)datum.DayOfWeek - (int)ziel.DayOfWeek + 7) % 7;
            return ziel.AddDays(diff > 3 ? diff - 7 : diff);
        }

        /// <summary>Alle Tage von start bis stop einschließlich.</summary>
        public static List<DateTime> getDatesBetweenDates(DateTime start, DateTime stop)
        {
            var tage = new List<DateTime>();
            for (var d = start.Date; d <= stop.Date; d = d.AddDays(1))
                tage.Add(d);
            return tage;
        }

        /// <summary>Die Tage echt zwischen start und stop (ohne diese beiden).</summary>
        public static List<DateTime> getDatesBetweenDatesExklusiveParamDates(DateTime start, DateTime stop) =>
            getDatesBetweenDates(start.Date.AddDays(1), stop.Date.AddDays(-1));

        public static HashSet<DateTime> getDatesBetweenDatesHashed(DateTime start, DateTime stop) =>
            new HashSet<DateTime>(getDatesBetweenDates(start, stop));
    }
}
