/*
 * Formats DateTime and TimeSpan values as rounded clock strings and derives week, month and
 * comparable dates in other years. Each formatter rounds the time of day or span to whole seconds
 * or minutes, midpoints away from zero, before splitting it into hours, minutes and seconds, so
 * carries move into the next unit instead of showing 60.
 */
using System;
using Tools.Time;

namespace Personaleinsatzplaner
{
    public static class DateTimeExtensions
    {
        public static String ToTimeStringRoundedddMMyyHmmSS(this DateTime value)
        {
            // A time of 23:59:59.5 rounds to 86400 seconds, whose Hours is 0, so it prints 0:00:00
            // while the date part still comes from the unrounded value.
            var ts = TimeSpan.FromSeconds(Math.Round(value.TimeOfDay.TotalSeconds, 0, MidpointRounding.AwayFromZero));
            return String.Format("{0:dd.MM.yy} {1:0}:{2:00}:{3:00}", value, ts.Hours, ts.Minutes, ts.Seconds);
        }

        public static String ToTimeStringRoundedHmmSS(this DateTime value)
        {
            var ts = TimeSpan.FromSeconds(Math.Round(value.TimeOfDay.TotalSeconds, 0, MidpointRounding.AwayFromZero));
            return String.Format("{0:0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
        }

        public static String ToTimeStringRoundedHmm(this DateTime value)
        {
            var ts = TimeSpan.FromMinutes(Math.Round(value.TimeOfDay.TotalMinutes, 0, MidpointRounding.AwayFromZero));
            return String.Format("{0:0}:{1:00}", ts.Hours, ts.Minutes);
        }

        public static String ToTimeStringRoundedHmm(this TimeSpan value)
        {
            // The sign comes from Ticks, rounding uses the magnitude and Days*24 keeps hours above
            // 23: minus 25 h 29.5 min becomes 1530 minutes and prints -25:30:00.
            var ts = TimeSpan.FromMinutes(Math.Round(Math.Abs(value.TotalMinutes), 0, MidpointRounding.AwayFromZero));
            return String.Format("{0}{1:0}:{2:00}:{3:00}", value.Ticks < 0 ? "-" : string.Empty, ts.Days * 24 + ts.Hours, ts.Minutes, ts.Seconds);
        }

        public static Week GetWeek(this DateTime dt)
        {
            return new Week(dt, DayOfWeek.Monday);
        }

        public static Month GetMonth(this DateTime dt)
        {
            return new Month(dt);
        }


        /// <summary>
        /// Gibt das korrespondierende Datum im aktuellen oder zurückliegenden Jahr
        /// an
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="Month"></param>
        /// <param name="Day"></param>
        /// <returns></returns>
        public static DateTime GetSameOrPreviousCompareable(this DateTime dt, int Month, int Day)
        {
            bool isFebruary29 = Day == 29 && Month == 2;
            // 29 February falls back to 28 February in a non-leap year, where the DateTime
            // constructor would otherwise throw.
            DateTime gleicherTagImJahr = isFebruary29 && !DateTime.IsLeapYear(dt.Year)
                ? new DateTime(dt.Year, Month, Day - 1)
                : new DateTime(dt.Year, Month, Day);

            if (gleicherTagImJahr <= dt.Date)
            {
                return gleicherTagImJahr;
            }
            else
            {
                // The previous year needs its own leap check: when dt lies in a leap year before
                // its 29 February, the result is 28 February of the non-leap year before.
                if (isFebruary29 && !DateTime.IsLeapYear(dt.Year - 1))
                {
                    return new DateTime(dt.Year - 1, Month, Day - 1);
                }

                return new DateTime(dt.Year - 1, Month, Day);
            }
        }

        /// <summary>
        /// Gibt das korrespondierende Datum im mit years nach vorne oder hinten verschobenen Jahr an
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="years"></param>
        /// <param name="modus"></param>
        /// <returns></returns>
        public static DateTime GetOtherYearCompareable(this DateTime dt, int years, VorjahrVergleich modus)
        {
            if (modus == VorjahrVergleich.Wochentag)
            {
                return Day.getComparableDate(dt, years);
            }

            return dt.AddYears(years);
        }


    }
}
