/*
 * Sums, for each employee who has hour assignments in the period, the hours booked under the LASA
 * statuses and the qualifying overtime hours multiplied by LasaFaktor. It does this in one pass
 * over freshly fetched data, with no day-by-day ledger, so the open amount is an unclamped
 * difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class ReportLasaAlt
    {
        public class Entry
        {
            public decimal LasaStundenGenutzt { get; set; }

            public decimal LasaStundenGesammelt { get; set; }

            /// <summary>
            /// This can be negative when more hours were used than collected.
            /// </summary>
            public decimal LasaStundenOffen => this.LasaStundenGesammelt - this.LasaStundenGenutzt;

            public BOMitarbeiter Mitarbeiter { get; set; }

            public string MitarbeiterBezeichnung => this.Mitarbeiter.ToString();
        }
        public ReportLasaAlt(List<BOMitarbeiter> pMitarbeiter, IEnumerable<BOEinteilungStatus> pLasaStatusse, IEnumerable<BOUeberstundentyp> pUeberstundenMitLasaAnspruch, DateTime pStart, DateTime pStop, decimal pLasaFaktor)
        {
            this.Mitarbeiter = pMitarbeiter;
            this.LasaStatusse = pLasaStatusse;
            this.UeberstundenMitLasaAnspruch = pUeberstundenMitLasaAnspruch;
            this.Start = pStart.Date;
            this.Stop = pStop.Date;
            this.LasaFaktor = pLasaFaktor;
        }
        public decimal LasaFaktor { get; set; }
        public IEnumerable<BOEinteilungStatus> LasaStatusse { get; private set; }
        public List<BOMitarbeiter> Mitarbeiter { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime Stop { get; private set; }
        public IEnumerable<BOUeberstundentyp> UeberstundenMitLasaAnspruch { get; private set; }

        public IEnumerable<Entry> Calculate(bool pNurMitOffenemAnspruch, bool pLasaSaldoDazuzaehlen)
        {
            var retVal = new List<Entry>();

            // Grouping by employee means that employees without any hour assignments in the range
            // produce no entry at all.
            foreach (var item in Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterStunde>(this.Start, this.Stop, this.Mitarbeiter), true, true).Values.ToList().GroupBy(x => x.Mitarbeiter))
            {
                var e = new Entry() { Mitarbeiter = item.Key, LasaStundenGenutzt = item.Where(x => this.LasaStatusse.Contains(x.Status)).Sum(x => x.StundenDauer), LasaStundenGesammelt = item.Where(x => this.UeberstundenMitLasaAnspruch.Contains(x.UeberstundenTyp)).Sum(x => x.StundenDauer) * this.LasaFaktor };
                if (pLasaSaldoDazuzaehlen == true)
                {
                    // The carried-over balance is added on the collected side, so it also raises
                    // LasaStundenOffen.
                    e.LasaStundenGesammelt += item.Key.LasaMonatsuebertrag;
                }
                retVal.Add(e);
            }
            if (pNurMitOffenemAnspruch)
            {
                // Keeps only the employees with a positive remainder.
                return retVal.Where(x => x.LasaStundenOffen > 0);
            }
            return retVal;
        }
    }
}
