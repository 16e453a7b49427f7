/*
 * Rounds double and decimal values to fixed digit counts with midpoints away from zero and formats
 * decimal hours as clock strings. The hour and minute formatters go through ToTimeSpanRoundedHHmm,
 * which rounds the absolute value to whole minutes; the sign is reattached from the original
 * value, and Days*24 + Hours keeps totals above 24 hours.
 */
using System;

namespace Personaleinsatzplaner
{
    public static class DecimalExtensions
    {
        public static decimal RoundTo4Digits(this double value)
        {
            return (decimal)Math.Round(value, 4, MidpointRounding.AwayFromZero);
        }

        public static decimal RoundTo4Digits(this decimal value)
        {
            return Math.Round(value, 4, MidpointRounding.AwayFromZero);
        }

        public static decimal RoundTo2Digits(this double value)
        {
            return (decimal)Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        public static decimal RoundTo2Digits(this decimal value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        public static decimal RoundTo3Digits(this decimal value)
        {
            return Math.Round(value, 3, MidpointRounding.AwayFromZero);
        }

        public static decimal RoundUpTo2Digits(this decimal value)
        {
            // Rounds toward positive infinity: 1.231 becomes 1.24, while -1.239 becomes -1.23.
            return Math.Ceiling(value * 100) / 100;
        }

        public static decimal RoundTo1Digit(this decimal value)
        {
            return Math.Round(value, 1, MidpointRounding.AwayFromZero);
        }

        public static int RoundToInt(this decimal value)
        {
            return (int)Math.Round(value, 0, MidpointRounding.AwayFromZero);
        }

        public static String ToTimeStringRoundedMinutesOnly(this decimal value)
        {
            var ts = ToTimeSpanRoundedHHmm(value);
            return String.Format("{0}{1:00}", value < 0 ? "-" : string.Empty, ts.Minutes);
        }

        public static String ToTimeStringRoundedHmm(this decimal value)
        {
            var ts = ToTimeSpanRoundedHHmm(value);
            // 26.5 hours rounds to 1590 minutes, one day two hours thirty minutes, and is printed
            // as 26:30.
            return String.Format("{0}{1:0}:{2:00}", value < 0 ? "-" : string.Empty, ts.Days * 24 + ts.Hours, ts.Minutes);
        }

        public static String ToTimeStringRoundedHHmm(this decimal value)
        {
            var ts = ToTimeSpanRoundedHHmm(value);
            return String.Format("{0}{1:00}:{2:00}", value < 0 ? "-" : string.Empty, ts.Days * 24 + ts.Hours, ts.Minutes);
        }

        /// <summary>
        /// vom Überstundenkonto ist eine Rundung beim Anzeigen nicht wohl gewünscht
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static String ToTimeStringRoundedHmmSS(this decimal value)
        {
            // Rounds to seconds instead of minutes: 1.2345 hours is 4444.2 s, rounded to 4444 and
            // printed as 1:14:04.
            TimeSpan ts = TimeSpan.FromSeconds((double)Math.Round(Math.Abs(value) * 60 * 60, 0, MidpointRounding.AwayFromZero));
            return String.Format("{0}{1:0}:{2:00}:{3:00}", value < 0 ? "-" : string.Empty, ts.Days * 24 + ts.Hours, ts.Minutes, ts.Seconds);
        }

        public static TimeSpan ToTimeSpanRoundedHHmm(this decimal value)
        {
            // Negative input yields a positive span, so callers take the sign from the original
            // value.
            var ts = TimeSpan.FromMinutes((double)Math.Round(Math.Abs(value) * 60, 0, MidpointRounding.AwayFromZero));
            return ts;
        }

        public static decimal Normalize(this decimal value)
        {
            // Dividing by a one with many trailing zeros keeps the value but drops trailing zeros
            // from its scale, e.g. 1.500m becomes 1.5m.
            return value / 1.000000000000000000000000000000000m;
        }


    }
}
