/*
 * Defines two date types: a day-granular period with an optional open end, and a calendar month
 * value that ignores the day it was built from. TimePeriod checks its bounds, then keeps only
 * their date parts, and can be parsed from strings. Month supports arithmetic, comparison and
 * equality on year and month, and lists the months spanned by two dates.
 */
using System;
using System.Collections.Generic;

namespace Tools.Time {
    /// <summary>
    /// Equality and hashing use only the truncated start and stop dates. A null StopDate means the
    /// period has no end.
    /// </summary>
    public class TimePeriod : ITimePeriod, IEquatable<TimePeriod>{

        public DateTime StartDate { get; set; }
        public DateTime? StopDate { get; set; }

        public TimePeriod(DateTime start, DateTime? stop) {
            // The checks run on the full values, time included, before truncation. So a stop at
            // 08:00 on the start's own day, with start at 10:00, is rejected.
            if (stop != null) {
                if (stop < start) {
                    throw new ArgumentOutOfRangeException("end", "Time period cannot end before it begins");
                }

                // Only the exact DateTime.MaxValue, down to its last tick, is rejected here. A
                // stop at any other time on that day passes and is truncated.
                if (stop.Value.Equals(DateTime.MaxValue)) {
                    throw new ArgumentException("Time ranges with no end should use null not DateTime.Max", "end");
                }
            }

            StartDate = start.Date;
            StopDate = stop?.Date;
        }
        public override int GetHashCode() {
            // An open-ended period hashes to its start's hash alone. Otherwise that hash is XORed
            // with the stop's hash.
            int hash = StartDate.GetHashCode();
            if (StopDate != null) {
                hash ^= StopDate.Value.GetHashCode();
            }
            return hash;
        }
        public override bool Equals(object obj) {
            return this.Equals(obj as TimePeriod);
        }
        public bool Equals(TimePeriod other) {
            if (other == null) {
                return false;
            }

            if (Object.ReferenceEquals(this, other)) {
                return true;
            }
            if (this.StartDate.Equals(other.StartDate) == false) {
                return false;
            }
            // Nullable equality treats two nulls as equal, and a null and a value as unequal.
            return this.StopDate.Equals(other.StopDate);
        }

        public override string ToString() {
            if (StopDate != null) {
                // Uses the current culture's default DateTime format, so the midnight time is
                // shown too.
                return string.Format("[{0} to {1}]", StartDate, StopDate.Value);
            }
            return string.Format("[{0} to infinity]", StartDate);
        }

        public static TimePeriod Parse(string startValue, string endValue) {
            if (string.IsNullOrEmpty(startValue)) {
                throw new ArgumentException("Time period start cannot be null or empty.", "startValue");
            }

            // DateTime.Parse follows the current culture and throws on text it cannot read.
            var start = DateTime.Parse(startValue);
            DateTime? stop = null;
            // An empty or null end gives an open-ended period. The constructor then applies its
            // range checks.
            if (string.IsNullOrEmpty(endValue) == false) {
                stop = DateTime.Parse(endValue);
            }

            return new TimePeriod(start, stop);
        }

    }
    public class Month : IComparable {

        private int monthOfYear;
        private int year;

        private DateTime initDate;
        /// <summary>
        /// Filled lazily by NextMonth, so repeated calls return the same instance.
        /// </summary>
        private Month nextMonth;
        public Month(DateTime pDay) {
            this.monthOfYear = pDay.Month;
            this.year = pDay.Year;
            this.initDate = pDay.Date;
        }

        public DateTime StartOfMonth {
            get {
                return new DateTime(year, monthOfYear, 1);
            }
        }

        public DateTime StopOfMonth {
            get {
                DateTime dt = new DateTime(year, monthOfYear, 1);
                dt = dt.AddMonths(1);
                // For example, Feb 2024 becomes 1 Mar, then 29 Feb at midnight.
                return dt.AddDays(-1);
            }
        }

        public Month NextMonth {
            get {
                if (this.nextMonth == null) {
                    this.nextMonth = this.AddMonths(1);
                }
                return this.nextMonth;
            }
        }

        public Month Date => this; // like DateTime.Date: the month itself, without the day it was made from
        public int MonthOfYear {
            get {
                return this.monthOfYear;
            }
        }

        public int Year {
            get {
                return this.year;
            }
        }
        public override string ToString() {
            return string.Format("{0:0000}/{1:00}", this.year, this.monthOfYear);
        }

        public Month AddMonths(int NumberOfMonths) {
            // Works from the first of the month, so the day of the source date never clamps. For
            // example, a month built from 31 Jan plus 1 gives Feb.
            return new Month(this.StartOfMonth.AddMonths(NumberOfMonths));
        }

        public override bool Equals(object obj) {
            // Two months are equal when year and month match, whatever day each was built from.
            return this.CompareTo(obj) == 0;
        }

        public override int GetHashCode() {
            // Gives a distinct value for each month with a four-digit year, for example 2024/03
            // gives 202403.
            return this.year * 100 + this.monthOfYear;
        }

        public static bool operator ==(Month a, Month b) {
            // Also returns true when both sides are null. A single null then returns false.
            if (ReferenceEquals(a, b)) {
                return true;
            }
            if (((object)a == null) || ((object)b == null)) {
                return false;
            }
            return (a.year == b.year) && (a.monthOfYear == b.monthOfYear);
        }

        public static bool operator !=(Month a, Month b) {
            return !(a == b);
        }

        public static Month operator ++(Month a) {
            return a + 1;
        }

        public static Month operator --(Month a) {
            return a - 1;
        }
        public static Month operator +(Month a, int b) {
            return a.AddMonths(b);
        }
        public static Month operator -(Month a, int b) {
            return a.AddMonths(b * -1);
        }
        public static bool operator <(Month a, Month b) {
            return a.CompareTo(b) == -1;
        }
        public static bool operator >(Month a, Month b) {
            return a.CompareTo(b) == 1;
        }
        public static bool operator <=(Month a, Month b) {
            return a.CompareTo(b) <= 0;
        }
        public static bool operator >=(Month a, Month b) {
            return a.CompareTo(b) >= 0;
        }

        public int CompareTo(object obj) {
            Month other = (Month)obj;
            return this.CompareTo(other);
        }

        public int CompareTo(Month w) {

            // Year decides first, and month of year only breaks ties.
            if (this.year > w.year)
                return 1;

            if (this.year < w.year)
                return -1;


            return this.monthOfYear.CompareTo(w.monthOfYear);
        }
        public static bool IsExactlyOneWholeMonth(DateTime startDate, DateTime stopDate) {
            // The month comes from stopDate, and the comparisons include the time, so both values must
            // be midnight.
            Month iTestMonth = new Month(stopDate);
            // For example, 1 Feb 2024 to 29 Feb 2024 is true, but 1 Feb to 1 Mar is false.
            return startDate == iTestMonth.StartOfMonth && stopDate == iTestMonth.StopOfMonth;
        }
        public static List<Month> GetBeween(DateTime Start, DateTime Stop) {
            // This compares the full DateTime values, so times matter here. The months themselves
            // are compared by year and month alone.
            if (Start > Stop) {
                throw new ArgumentException("Start is after Stop");
            }

            List<Month> returnMe = new List<Month>();

            Month firstt = new Month(Start);
            Month lastt = new Month(Stop);


            // Both end months are included. For example, 15 Jan to 2 Mar gives Jan, Feb, Mar, and
            // equal dates give one month.
            for (Month i = firstt; i <= lastt; i = i.AddMonths(1)) {
                returnMe.Add(i);
            }

            return returnMe;
        }
    }
}
