/*
 * Pairs a display name with a function mapping a date and a year count to a comparison date; the
 * two static instances are the predefined modes, and getVergleichbar just invokes the stored
 * function.
 */
using System;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    public class PlanVergleichMode
    {
        public static readonly PlanVergleichMode DayOfWeek = new PlanVergleichMode(new Func<DateTime, int, DateTime>((x, y) => Tools.Time.Day.getComparableDate(x, y))) { Name = "Wochentag" };
        /// <summary>
        /// AddYears keeps the calendar date, so 29 February moved into a non-leap year becomes 28
        /// February.
        /// </summary>
        public static readonly PlanVergleichMode DayOfYear = new PlanVergleichMode(new Func<DateTime, int, DateTime>((x, y) => x.AddYears(y))) { Name = "Monatstag (Jahrestag)" };
        private Func<DateTime, int, DateTime> vergleichsFunktion;

        public string Name { get; private set; }

        /// <summary>
        /// Name has a private setter, so instances built outside this class keep Name null.
        /// </summary>
        public PlanVergleichMode(Func<DateTime, int, DateTime> pVergleichsFunktion)
        {
            this.vergleichsFunktion = pVergleichsFunktion;
        }

        public DateTime getVergleichbar(DateTime datum, int jahre)
        {
            return this.vergleichsFunktion(datum, jahre);
        }
    }
}
