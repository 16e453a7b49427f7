using System;
using System.Linq;

// Erweiterungsmethoden der Tools-Bibliothek, die das ganze Programm ohne eigenes using nutzt; daher im
// Namensraum Personaleinsatzplaner (wie DecimalExtensions und DateTimeExtensions).
namespace Personaleinsatzplaner
{
    /// <summary>
    /// Bereichsprüfungen; die Buchstaben sagen, ob die untere/obere Grenze eingeschlossen (I) oder
    /// ausgeschlossen (E) ist: IsBetweenIE(a, b) heißt a &lt;= wert &lt; b.
    /// </summary>
    public static class BetweenExtensions
    {
        public static bool IsBetweenII<T>(this T wert, T von, T bis) where T : IComparable => wert.CompareTo(von) >= 0 && wert.CompareTo(bis) <= 0;
        public static bool IsBetweenIE<T>(this T wert, T von, T bis) where T : IComparable => wert.CompareTo(von) >= 0 && wert.CompareTo(bis) < 0;
        public static bool IsBetweenEI<T>(this T wert, T von, T bis) where T : IComparable => wert.CompareTo(von) > 0 && wert.CompareTo(bis) <= 0;
        public static bool IsBetweenEE<T>(this T wert, T von, T bis) where T : IComparable => wert.CompareTo(von) > 0 && wert.CompareTo(bis) < 0;
    }

    public static class DecimalRundungExtensions
    {
        public static decimal RoundTo0Digits(this decimal wert) => Math.Round(wert, 0, MidpointRounding.AwayFromZero);

        /// <summary>Auf das nächste Vielfache von <paramref name="schritt"/> runden (z.B. 0,25 oder 100).</summary>
        public static decimal RoundToNearest(this decimal wert, decimal schritt) => Math.Round(wert / schritt, MidpointRounding.AwayFromZero) * schritt;
        public static decimal RoundUpToNearest(this decimal wert, decimal schritt) => Math.Ceiling(wert / schritt) * schritt;
        public static decimal RoundDownToNearest(this decimal wert, decimal schritt) => Math.Floor(wert / schritt) * schritt;
    }

    public static class DayOfWeekExtensions
    {
        /// <summary>Nummer des Wochentags, wie in Deutschland gezählt: Montag 1 bis Sonntag 7.</summary>
        public static int DayOfWeekToGermanHumanNumber(this DayOfWeek tag) => tag == DayOfWeek.Sunday ? 7 : (int)tag;
    }
}

namespace Tools
{
    public static class StringExtensions
    {
        private const string Vokale = "aeiouäöüAEIOUÄÖÜ";

        /// <summary>
        /// Kürzt einen Text auf höchstens <paramref name="maxLaenge"/> Zeichen, gekürzt endet er mit ".".
        /// Mit <paramref name="_aggressiveShortening"/> fallen zuerst Leerzeichen und Vokale im Wortinneren weg.
        /// </summary>
        public static string SimpleTrim(this string text, int maxLaenge, bool _aggressiveShortening = false)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= maxLaenge) return text;
            if (_aggressiveShortening)
            {
                var woerter = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(w => char.ToUpper(w[0]) + new string(w.Skip(1).Where(c => Vokale.IndexOf(c) < 0).ToArray()));
                string kurz = string.Join(string.Empty, woerter);
                if (kurz.Length <= maxLaenge) return kurz;
                text = kurz;
            }
            return text.Substring(0, Math.Max(0, maxLaenge - 1)) + ".";
        }
    }
}
