using System;
using System.Collections.Generic;

namespace Tools.Time
{
    public class Week : System.IComparable
    {
        private DateTime initDay;
        private DayOfWeek startOfWeekDay;
        private DateTime? startOfWeek;
        private DateTime? stopOfWeek;
        /// <summary>
        /// -1 marks the number as not yet computed, since week numbers start at 1.
        /// </summary>
        private int weekOfYear = -1;

        /// <summary>
        /// Creates a new week containing the given date, starting on the given weekday.
        /// </summary>
        public Week(DateTime pDay, System.DayOfWeek pStartOfWeek)
        {
            // The time part is dropped, so every derived day is at midnight and the loop below
            // yields exactly seven days.
            initDay = pDay.Date;
            startOfWeekDay = pStartOfWeek;
        }

        public DateTime this[DayOfWeek dayOfWeek]
        {
            get
            {
                // The offset is counted from StartOfWeek, so with a Monday start Thursday (4)
                // lands three days after StartOfWeek.
                var diff = ((int)dayOfWeek - (int)startOfWeekDay + 7) % 7; //Wochenstart ist 0
                return StartOfWeek.AddDays(diff);
            }
        }
        public DateTime StartOfWeek
        {
            get
            {
                if (!startOfWeek.HasValue)
                {
                    // DayOfWeek counts Sunday as 0. For a Wednesday (3) with a Monday (1) start, a
                    // = 2 and the week starts two days earlier. For a Sunday (0), a = -1, which
                    // wraps to 6.
                    var a = initDay.DayOfWeek - startOfWeekDay;
                    if (a < 0) { a += 7; };
                    startOfWeek = initDay.AddDays(a * -1).Date;
                }
                return startOfWeek.Value;
            }
        }
        public DateTime StopOfWeek
        {
            get
            {
                if (!stopOfWeek.HasValue)
                {
                    stopOfWeek = StartOfWeek.AddDays(7d - 1d);
                }
                return stopOfWeek.Value;
            }
        }
        public List<DateTime> GetDaysOfWeek()
        {
            var days = new List<DateTime>();
            for (var d = StartOfWeek; d <= StopOfWeek; d = d.AddDays(1))
            {
                days.Add(d);
            }
            return days;
        }

        public override string ToString()
        {
            return ToString(false);
        }

        public string ToString(bool makeItShort)
        {
            if (makeItShort)
            {
                return string.Format("{0}/{1} ({2:dd.MM})", CalendarWeekYear, WeekOfYear, StartOfWeek, StopOfWeek);
            }
            else
            {
                return string.Format("{0}/{1} ({2:d}-{3:d})", CalendarWeekYear, WeekOfYear, StartOfWeek, StopOfWeek);
            }
        }

        public Week AddWeeks(int NumberOfWeeks)
        {
            // The new week always starts on Monday, whatever this week's start day is.
            return new Week(this.StartOfWeek.AddDays(NumberOfWeeks * 7), DayOfWeek.Monday);
        }

        public static List<Week> GetWeeksBetween(DateTime StartDatum, DateTime StopDatum)
        {
            List<Week> Result = new List<Week>();
            Week Start = new Week(StartDatum, DayOfWeek.Monday);
            Week Ende = new Week(StopDatum, DayOfWeek.Monday);
            // Comparison is by week year and number, so both end weeks are included. If
            // StartDatum's week is later than StopDatum's, the list is empty.
            for (Week d = Start; d <= Ende; d = d.AddWeeks(1)) { Result.Add(d); }
            return Result;
        }

        /// <summary>
        /// Gets the week number of the year in accordance to ISO/DIN 1355
        /// resp. EN 28 601, in which weeks commence on Mondays and the first
        /// week of a year is the one that includes the first Thursday of this
        /// year. As a consequence the first week of a year may include some
        /// days of the previous year and, vice versa, the last week of a year
        /// may include some days of the following year.
        /// </summary>
        public int WeekOfYear
        {
            get
            {
                if (weekOfYear == -1)
                {
                    var cul = System.Globalization.CultureInfo.CurrentCulture;
                    // The Thursday decides which year a week belongs to. FirstFourDayWeek with a
                    // Monday start reproduces ISO numbering on the current culture's calendar.
                    weekOfYear = cul.Calendar.GetWeekOfYear(this[DayOfWeek.Thursday], System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                }
                return weekOfYear;
            }
        }

        /// <summary>
        /// Gets the calendar week year in accordance to ISO/DIN 1355 resp. EN
        /// 28 601, in which weeks commence on Mondays and the first week of a
        /// year is the one that includes the first Thursday of this year. As
        /// a consequence the first week of a year may include some days of the
        /// previous year and, vice versa, the last week of a year may include
        /// some days of the following year.
        /// </summary>
        public int CalendarWeekYear
        {
            get
            {
                // A week numbered 51 or higher that crosses New Year belongs to the year of its
                // first day. A low-numbered week that crosses it belongs to the year of its last
                // day.
                if (WeekOfYear > 50)
                {
                    return StartOfWeek.Year;
                }
                else
                {
                    return StopOfWeek.Year;
                }
            }
        }

        public override bool Equals(object obj)
        {
            return CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            // This uses the same two values as ==, so equal weeks hash alike. Week 7 of year Y
            // gives 70000 + Y.
            return WeekOfYear * 10000 + CalendarWeekYear;
        }

        #region operators

        public static bool operator ==(Week a, Week b)
        {
            if (ReferenceEquals(a, b)) { return true; }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) { return false; }
            return a.WeekOfYear == b.WeekOfYear && a.CalendarWeekYear == b.CalendarWeekYear;
        }

        public static bool operator !=(Week a, Week b)
        {
            return !(a == b);
        }

        public static Week operator ++(Week a)
        {
            return a + 1;
        }

        public static Week operator --(Week a)
        {
            return a - 1;
        }

        public static Week operator +(Week a, int b)
        {
            // This steps from the original date rather than from StartOfWeek and keeps the start
            // day. ++ and -- rely on it.
            return new Week(a.initDay.AddDays(7 * b), a.startOfWeekDay);
        }

        public static Week operator -(Week a, int b)
        {
            return new Week(a.initDay.AddDays(-7 * b), a.startOfWeekDay);
        }

        public static bool operator <(Week a, Week b)
        {
            return a.CompareTo(b) == -1;
        }

        public static bool operator >(Week a, Week b)
        {
            return a.CompareTo(b) == 1;
        }

        public static bool operator <=(Week a, Week b)
        {
            return a.CompareTo(b) <= 0;
        }

        public static bool operator >=(Week a, Week b)
        {
            return a.CompareTo(b) >= 0;
        }

        #endregion operators

        #region IComparable members

        /// <summary>
        /// Compares this week to another instance of Week by calendar week
        /// year and week number.
        /// </summary>
        /// <param name="obj">
        /// Instance of type Week with which to compare this instance.
        /// </param>
        public int CompareTo(object obj)
        {
            return CompareTo((Week)obj);
        }

        public int CompareTo(Week w)
        {
            if (CalendarWeekYear > w.CalendarWeekYear)
            {
                return 1;
            }
            else if (CalendarWeekYear < w.CalendarWeekYear)
            {
                return -1;
            }
            else
            {
                return WeekOfYear.CompareTo(w.WeekOfYear);
            }
        }

        #endregion IComparable members
    }
}
