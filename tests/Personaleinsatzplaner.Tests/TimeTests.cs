/*
 * Checks the Month and Week types of Tools.Time at a year boundary: the month start, the next
 * month, counting the months a range touches and the whole-month test. It then checks the week
 * start and ISO week numbering.
 */
using System;
using Tools.Time;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>The month and week arithmetic of 002_ToolsTime that the balances and plans rest on.</summary>
    public class TimeTests
    {
        [Fact]
        public void MonthArithmeticCrossesTheYear()
        {
            var dezember = new Month(new DateTime(2024, 12, 15));
            Assert.Equal(new DateTime(2024, 12, 1), dezember.StartOfMonth);
            Assert.Equal(new Month(new DateTime(2025, 1, 3)), dezember.NextMonth);
            // Two days in different months count as two months.
            Assert.Equal(2, Month.GetBeween(new DateTime(2024, 12, 31), new DateTime(2025, 1, 1)).Count);
            // Only the exact span from a month's first to its last day counts, leap day included.
            Assert.True(Month.IsExactlyOneWholeMonth(new DateTime(2024, 2, 1), new DateTime(2024, 2, 29)));
            Assert.False(Month.IsExactlyOneWholeMonth(new DateTime(2024, 2, 1), new DateTime(2024, 2, 28)));
        }

        [Fact]
        public void WeekStartsOnTheGivenDayAndCountsIsoWeeks()
        {
            var woche = new Week(new DateTime(2025, 1, 1), DayOfWeek.Monday);
            // The week of the year's first day starts on the Monday before it, in the old year,
            // yet counts as week 1 of the new year.
            Assert.Equal(new DateTime(2024, 12, 30), woche.StartOfWeek);
            Assert.Equal(1, woche.WeekOfYear);
            Assert.Equal(2025, woche.CalendarWeekYear);
        }
    }
}
