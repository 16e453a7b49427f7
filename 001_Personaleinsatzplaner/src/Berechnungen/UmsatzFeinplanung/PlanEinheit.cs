/*
 * Holds one planned value for a date and object, plus writable comment, info values and comparison
 * date.
 */
using System;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    public class PlanEinheit
    {
        private Week woche; 

        public DateTime Datum { get; private set; }
        public int ObjektId { get; private set; }
        public decimal Wert { get; set; }
        public string Kommentar { get; set; }
        public decimal InfoWertErreicht { get; set; }
        public decimal? InfoUmsatzProVKStundeErreicht { get; set; }
        public DateTime VergleichDatum { get; set; }
        /// <summary>
        /// Computed from Datum on first access and cached; Datum is only set in the constructor, so
        /// the cache cannot go stale.
        /// </summary>
        public Week Woche { get { if (this.woche == null) this.woche = this.Datum.GetWeek(); return this.woche; } }

        public PlanEinheit(DateTime pDate, int pObj)
        {
            this.Datum = pDate;
            this.ObjektId = pObj;
        }
    }
}
