/*
 * Builds UrlaubsStundenRechnung objects for a set of employees and cutoff dates, loading the hour
 * and day assignments with one query per kind rather than one per employee and date. The main
 * constructor validates the earliest dates and works out a single date window that covers every
 * calculation. It fetches the assignments for that window and passes them to Init, which groups
 * them by employee and slices them for each cutoff. Results live in a nested dictionary keyed by
 * employee and exact cutoff date, read through the indexer, GetAll and ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsStundenRechner
    {
        /// <summary>
        /// Outer key is the employee and inner key the cutoff date. Only Init fills it, so it stays
        /// empty when the constructor returns early.
        /// </summary>
        private Dictionary<BOMitarbeiter, Dictionary<DateTime, UrlaubsStundenRechnung>> data = new Dictionary<BOMitarbeiter, Dictionary<DateTime, UrlaubsStundenRechnung>>();

        public UrlaubsStundenRechner(DatenZentrum pDatasource, IEnumerable<DateTime> pStichtage, IEnumerable<BOMitarbeiter> pMitarbeiter, bool pForceDB)
        {
            // With no employees or no cutoff dates the object stays empty, and the indexer throws
            // KeyNotFoundException for any key.
            if (pMitarbeiter.Count() == 0) { return; }
            if (pStichtage.Count() == 0) { return; }
            DateTime minDate = pMitarbeiter.Min(x => x.PlusMinusKorrDatum);
            DateTime minDateStichtag = pStichtage.Min();
            // Despite its name, this holds the earliest UrlaubsanspruchBis across all employees.
            DateTime maxUrlaubsanspruch = pMitarbeiter.Min(x => x.UrlaubsanspruchBis);
            // ist ein Stichtag vor dem letzten Übertrag
            if (minDateStichtag < minDate)
            {
                BOMitarbeiter ma = pMitarbeiter.First(x => x.PlusMinusKorrDatum > minDateStichtag);
                throw new InvalidOperationException(string.Format("Stichtag {0:d} liegt vor Stundenübertrag von {1} ({2:d})", minDateStichtag, ma.ToStringUserReadable(), ma.PlusMinusKorrDatum));
            }
            // ist die grenze des Urlaubsanspruchs in der Vergangenheit
            if (maxUrlaubsanspruch < minDate)
            {
                BOMitarbeiter ma = pMitarbeiter.First(x => x.PlusMinusKorrDatum > x.UrlaubsanspruchBis);
                throw new InvalidOperationException(string.Format("Stammdaten von {0} sind fehlerhaft. UrlaubsanspruchBis ({1:d}) liegt vor letztem Stundenübertrag ({2:d})", ma.ToStringUserReadable(), ma.UrlaubsanspruchBis, ma.PlusMinusKorrDatum));
            }
            // ab Stichtag oder letztem Übertrag im Jahr holen, was vorher ist
            DateTime startDate = new DateTime(minDateStichtag.Year, 1, 1);
            // Example: if the earliest cutoff is in year Y and the earliest transfer is on 31
            // December of Y−2, the day after it is 1 January Y−1, so loading starts there to cover
            // the usage since the transfer. Otherwise 1 January of the cutoff year is enough for
            // the start-of-year sums.
            if (minDate.AddDays(1) < startDate) { startDate = new DateTime(minDate.AddDays(1).Year, 1, 1); }
            DateTime endDate = pStichtage.Max();
            var tageStatiL = UrlaubsanspruchStunden.getUrlaubReduzierStati();
            IEnumerable<BOEinteilungMitarbeiterStunde> eL;
            IEnumerable<BOEinteilungMitarbeiterTag> aL;
            // With no reducing statuses no query is made, and every calculation sees empty usage.
            if (tageStatiL.Count() == 0 || startDate > endDate)
            {
                eL = new List<BOEinteilungMitarbeiterStunde>();
                aL = new List<BOEinteilungMitarbeiterTag>();
            }
            else
            {
                eL = pDatasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterStunde>(startDate, endDate, pMitarbeiter, tageStatiL), true, pForceDB).Values;
                aL = pDatasource.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterTag>(startDate, endDate, pMitarbeiter, tageStatiL), true, pForceDB).Values;
            }
            Init(pStichtage, pMitarbeiter, eL, aL);
        }

        public UrlaubsStundenRechner(DatenZentrum pDatasource, IEnumerable<DateTime> pStichtage, BOMitarbeiter pMitarbeiter, bool pForceDB)
            : this(pDatasource, pStichtage, new List<BOMitarbeiter>() { pMitarbeiter }, pForceDB)
        { }

        public UrlaubsStundenRechner(DatenZentrum pDatasource, DateTime pStichtag, BOMitarbeiter pMitarbeiter, bool pForceDB)
            : this(pDatasource, new List<DateTime>() { pStichtag }, new List<BOMitarbeiter>() { pMitarbeiter }, pForceDB)
        { }

        public UrlaubsStundenRechner(DatenZentrum pDatasource, DateTime pStichtag, IEnumerable<BOMitarbeiter> pMitarbeiter, bool pForceDB = false)
            : this(pDatasource, new List<DateTime>() { pStichtag }, pMitarbeiter, pForceDB)
        { }

        /// <summary>
        /// Keys must match exactly, including the time of day; an unknown employee or date throws
        /// KeyNotFoundException.
        /// </summary>
        public UrlaubsStundenRechnung this[BOMitarbeiter pMitarbeiter, DateTime pStichtag]
        {
            get { return this.data[pMitarbeiter][pStichtag]; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an employee that was not passed to the constructor. Day
        /// approximations appear only when normal hours are set. The overhang line is added only
        /// for a 31 December cutoff when the vacation year does not end on 31 December.
        /// </summary>
        public string ToString(BOMitarbeiter pMitarbeiter)
        {
            StringBuilder sb = new StringBuilder();
            bool gleichKalenderJahr = (pMitarbeiter.UrlaubsanspruchBis.Month == 12 && pMitarbeiter.UrlaubsanspruchBis.Day == 31);
            sb.Append("Offener Urlaub");
            if (!gleichKalenderJahr) { sb.AppendFormat(" (bis: {0:dd.MM.yy})", pMitarbeiter.UrlaubsanspruchBis); }
            sb.AppendLine();
            foreach (var item in data[pMitarbeiter])
            {
                sb.AppendFormat(" per {0:dd.MM.yy}: {1:n}", item.Key, item.Value.NeuerStand);
                if (item.Value.NormalstundenEintrag.HatNormalstundenBzwArbeitszeitHinterlegt)
                { sb.AppendFormat(" (~{0:0} Tage)", item.Value.NeuerStandTage); }
                sb.AppendLine();
                //Sonderbehandlung für Jahresende
                if (!gleichKalenderJahr)
                {
                    if (item.Key.Month == 12 && item.Key.Day == 31)
                    {
                        sb.AppendFormat("  Überhang: {0:n}", item.Value.NeuerStandUeberhang);
                        if (item.Value.NormalstundenEintrag.HatNormalstundenBzwArbeitszeitHinterlegt)
                        { sb.AppendFormat(" (~{0:0} Tage)", item.Value.NeuerStandUeberhangTage); }
                        sb.AppendLine();
                    }
                }


            }
            return sb.ToString();
        }

        /// <summary>
        /// Deferred query: the nested dictionaries are enumerated only when the result is iterated.
        /// </summary>
        internal IEnumerable<UrlaubsStundenRechnung> GetAll()
        {
            return data.Values.SelectMany(x => x.Values);
        }

        private void Init(IEnumerable<DateTime> pStichtage, IEnumerable<BOMitarbeiter> pMitarbeiter, IEnumerable<BOEinteilungMitarbeiterStunde> eL, IEnumerable<BOEinteilungMitarbeiterTag> aL)
        {
            // A lookup returns an empty sequence for an employee without assignments, so Init
            // needs no key check.
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> allStunden = eL.ToLookup(x => x.Mitarbeiter);
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> allTage = aL.ToLookup(x => x.Mitarbeiter);
            foreach (BOMitarbeiter m in pMitarbeiter)
            {
                // Passing the same employee twice makes Dictionary.Add throw ArgumentException.
                this.data.Add(m, new Dictionary<DateTime, UrlaubsStundenRechnung>());
                // Duplicate dates are removed and the rest are added in ascending order; each date
                // gets its own filtered lists, so calculations never share a list.
                foreach (DateTime item in pStichtage.Distinct().OrderBy(x => x).ToList())
                {
                    // s and t are bounded by the transfer date and the cutoff through IsBetweenEI,
                    // and sa and ta by 1 January of the cutoff's year and the cutoff through
                    // IsBetweenII. They become the since-transfer and since-year-start inputs, in
                    // the constructor's parameter order.
                    List<BOEinteilungMitarbeiterStunde> s = allStunden[m].Where(x => x.Datum.IsBetweenEI(m.PlusMinusKorrDatum, item)).ToList();
                    List<BOEinteilungMitarbeiterTag> t = allTage[m].Where(x => x.Datum.IsBetweenEI(m.PlusMinusKorrDatum, item)).ToList();
                    DateTime jahrstart = new DateTime(item.Year, 1, 1);
                    List<BOEinteilungMitarbeiterStunde> sa = allStunden[m].Where(x => x.Datum.IsBetweenII(jahrstart, item)).ToList();
                    List<BOEinteilungMitarbeiterTag> ta = allTage[m].Where(x => x.Datum.IsBetweenII(jahrstart, item)).ToList();
                    this.data[m].Add(item, new UrlaubsStundenRechnung(m, item, s, t, sa, ta));
                }
            }
        }
    }
}
