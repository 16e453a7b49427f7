using System;
using System.Globalization;
using System.Linq;

namespace Tools.Time
{
    public static class Hour
    {
        /// <summary>
        /// Liest eine Uhrzeit: "8", "8:30", "8.30", "0830", "8:30:15", auch mit "Uhr" oder als
        /// Datum mit Uhrzeit. Mit <paramref name="dezimalErlaubt"/> gelten "8,5" und "8.5" als
        /// Dezimalstunden (8:30), sonst trennt Punkt oder Komma Stunden und Minuten.
        /// </summary>
        /// <exception cref="FormatException">keine gültige Uhrzeit</exception>
        public static TimeSpan convertStringToTime(this string text, bool dezimalErlaubt = false)
        {
            string s = (text ?? string.Empty).Trim().ToLowerInvariant().Replace("uhr", string.Empty).Trim();
            if (s.Contains(' ') && DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out var zeitpunkt))
                return zeitpunkt.TimeOfDay;
            string[] teile = s.Split(':', '.', ',');
            if (teile.Length == 0 || teile.Length > 3 || teile.Any(t => t.Length == 0 || !t.All(char.IsDigit)))
                throw new FormatException($"'{text}' ist keine gültige Uhrzeit");
            if (dezimalErlaubt && teile.Length == 2 && !s.Contains(':'))
                return TimeSpan.FromHours((double)decimal.Parse(teile[0] + "." + teile[1], CultureInfo.InvariantCulture));
            if (teile.Length == 1 && s.Length > 2)
                teile = new[] { s.Substring(0, s.Length - 2), s.Substring(s.Length - 2) };
            int h = int.Parse(teile[0]), m = teile.Length > 1 ? int.Parse(teile[1]) : 0, sek = teile.Length > 2 ? int.Parse(teile[2]) : 0;
            if (h > 24 || m > 59 || sek > 59 || (h == 24 && m + sek > 0))
                throw new FormatException($"'{text}' ist keine gültige Uhrzeit");
            return new TimeSpan(h, m, sek);
        }

        /// <summary>Uhrzeit als Dezimalstunden, z.B. 8:30 → 8,5.</summary>
        public static decimal convertDateTimeToDecimal(DateTime zeitpunkt) => (decimal)zeitpunkt.TimeOfDay.TotalHours;
    }
}
