/*
 * Computes open vacation days for a set of employees at a set of cut-off dates (Stichtage). The
 * main constructor validates the inputs against the employees' last transfer date
 * (PlusMinusKorrDatum). It then loads all day and hour assignments with vacation-reducing statuses
 * over one window wide enough for every date, and hands them to Init. Init splits them per
 * employee and date, builds a UrlaubsTageRechnung for each pair and stores it in a nested
 * dictionary, which the indexer, ToString and GetAll read. The other constructors wrap a single
 * employee or date into a list and delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsTageRechner
    {
        public UrlaubsTageRechner(DatenZentrum pDatasource,
            IEnumerable<DateTime> pStichtage,
            IEnumerable<BOMitarbeiter> pMitarbeiter,
            Boolean pForceDB)
        {
            #region Vorbedingungen prüfen

            // Empty employee or date input returns before Init and leaves data empty, so the
            // indexer and ToString then throw KeyNotFoundException for any key, and GetAll yields
            // nothing.
            if (pMitarbeiter.Count() == 0)
            {
                return;
            }
            if(pStichtage.Count() == 0)
            {
                return;
            }

            // These minima only compare the earliest date with the earliest transfer; each
            // employee is checked again on its own when UrlaubsTageRechnung is constructed.
            DateTime firstPlusMinusKorrDatum = pMitarbeiter.Min(x => x.PlusMinusKorrDatum);
            DateTime minDateStichtag = pStichtage.Min();
            DateTime firstUrlaubsanspruchBis = pMitarbeiter.Min(x => x.UrlaubsanspruchBis);
            if (minDateStichtag < firstPlusMinusKorrDatum) {
                // The employee picked here is used only to name someone in the error message.
                BOMitarbeiter wrongPlusMinusKorrEmpl = pMitarbeiter.First(x => x.PlusMinusKorrDatum > minDateStichtag);
                throw new InvalidOperationException(String.Format("Stichtag {0:d} liegt vor Stundenübertrag von {1} ({2:d})", minDateStichtag, wrongPlusMinusKorrEmpl.ToStringUserReadable(), wrongPlusMinusKorrEmpl.PlusMinusKorrDatum));
            }
            if (firstUrlaubsanspruchBis < firstPlusMinusKorrDatum)
            {
                BOMitarbeiter wrongEmpl = pMitarbeiter.First(x => x.PlusMinusKorrDatum > x.UrlaubsanspruchBis);
                throw new InvalidOperationException(String.Format("Stammdaten von {0} sind fehlerhaft. UrlaubsanspruchBis ({1:d}) liegt vor letztem Stundenübertrag ({2:d})", wrongEmpl.ToStringUserReadable(), wrongEmpl.UrlaubsanspruchBis, wrongEmpl.PlusMinusKorrDatum));
            }
            #endregion

            IEnumerable<BOEinteilungMitarbeiterTag> aL;
            IEnumerable<BOEinteilungMitarbeiterStunde> eL;

            // The window must cover both filters in Init: from each transfer date, and from
            // January 1 of each Stichtag's year. For example, with the earliest Stichtag in year Y
            // and the earliest transfer on 31 December of Y-2, the day after the transfer is 1
            // January of Y-1, so loading starts there instead of at 1 January of Y.
            DateTime jahresErsterStatistikAnalyse = new DateTime(minDateStichtag.Year, 1, 1);
            if (firstPlusMinusKorrDatum.AddDays(1) < jahresErsterStatistikAnalyse)
            {
                jahresErsterStatistikAnalyse = new DateTime(firstPlusMinusKorrDatum.AddDays(1).Year, 1, 1);
            }
            DateTime maxDateStichtag = pStichtage.Max();
            IEnumerable<BOEinteilungStatus> urlaubsBetreffendeStati = UrlaubsanspruchTage.getUrlaubReduzierStati();

            // Without any vacation-reducing status nothing can count as consumed, so no query is
            // made and empty lists are passed on.
            if (urlaubsBetreffendeStati.Count() > 0 && jahresErsterStatistikAnalyse <= maxDateStichtag)
            {
                // Both queries use the same window, employees and statuses, and pForceDB is passed
                // through unchanged; Init narrows the results per employee and date.
                aL = pDatasource.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterTag>(jahresErsterStatistikAnalyse, maxDateStichtag, pMitarbeiter, urlaubsBetreffendeStati), true, pForceDB).Values;
                eL = pDatasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterStunde>(jahresErsterStatistikAnalyse, maxDateStichtag, pMitarbeiter, urlaubsBetreffendeStati), true, pForceDB).Values;
            } else
            {
                aL = new List<BOEinteilungMitarbeiterTag>();
                eL = new List<BOEinteilungMitarbeiterStunde>();
            }

            Init(pStichtage, pMitarbeiter, aL, eL);
        }

        public UrlaubsTageRechner(DatenZentrum pDatasource,
            IEnumerable<DateTime> pStichtage,
            BOMitarbeiter pMitarbeiter, 
            Boolean pForceDB)
            : this(pDatasource, pStichtage, new List<BOMitarbeiter>() { pMitarbeiter }, pForceDB)
        {
        }

        public UrlaubsTageRechner(DatenZentrum pDatasource, 
            DateTime pStichtag, 
            BOMitarbeiter pMitarbeiter, Boolean pForceDB) :
            this(pDatasource, new List<DateTime>() { pStichtag }, new List<BOMitarbeiter>() { pMitarbeiter }, pForceDB)
        {
        }

        /// <summary>
        /// This is the only overload where pForceDB has a default, false.
        /// </summary>
        public UrlaubsTageRechner(DatenZentrum pDatasource,
            DateTime pStichtag,
            IEnumerable<BOMitarbeiter> pMitarbeiter, Boolean pForceDB = false) :
            this(pDatasource, new List<DateTime>() { pStichtag }, pMitarbeiter, pForceDB)
        {
        }
 

        /// <summary>
        /// Throws KeyNotFoundException for an employee or Stichtag that was not passed to the
        /// constructor.
        /// </summary>
        public UrlaubsTageRechnung this[BOMitarbeiter pMitarbeiter, DateTime pStichtag]
        {
            get {
                return data[pMitarbeiter][pStichtag];
            }
        }

        public string ToString(BOMitarbeiter pMitarbeiter)
        {
            StringBuilder ret = new StringBuilder();
            // True when the entitlement period ends on 31 December; then the end date and the
            // overhang lines are left out.
            var bezeichnung = (pMitarbeiter.UrlaubsanspruchBis.Month == 12 &&
                            pMitarbeiter.UrlaubsanspruchBis.Day == 31);
            ret.Append("Offener Urlaub");
            if (!bezeichnung)
            {
                ret.AppendFormat(" (bis: {0:dd.MM.yy})", pMitarbeiter.UrlaubsanspruchBis);
            }
            ret.AppendLine();
            // Init added the dates in ascending order, so the lines list the Stichtage from
            // earliest to latest.
            foreach (var kvp in data[pMitarbeiter])
            {
                ret.AppendLine(String.Format(" per {0:dd.MM.yy}: {1} Tage", kvp.Key, kvp.Value.NeuerStand.RoundTo2Digits()));
                if (!bezeichnung)
                {
                    // An overhang line appears only for a Stichtag on 31 December, and only when
                    // the entitlement period does not end on that day.
                    if (kvp.Key.Month == 12 && kvp.Key.Day == 31)
                    {
                        ret.AppendLine(String.Format("  Überhang: {0} Tage", kvp.Value.NeuerStandUeberhang.RoundTo2Digits()));
                    }
                }
            }
            return ret.ToString();
        }

        internal IEnumerable<UrlaubsTageRechnung> GetAll()
        {
            // Flattens all employees and all their dates into one sequence of calculations.
            return this.data.Values.SelectMany(x => x.Values);
        }

        /// <summary>
        /// Keyed by employee, then by Stichtag; filled only by Init.
        /// </summary>
        private Dictionary<BOMitarbeiter, Dictionary<DateTime, UrlaubsTageRechnung>> data = new Dictionary<BOMitarbeiter, Dictionary<DateTime, UrlaubsTageRechnung>>();

        private void Init(IEnumerable<DateTime> stichtage, IEnumerable<BOMitarbeiter> mitarbeiter, IEnumerable<BOEinteilungMitarbeiterTag> dTags, IEnumerable<BOEinteilungMitarbeiterStunde> dStunden)
        {
            // A lookup returns an empty sequence for an employee without assignments, so aL[m] and
            // eL[m] below need no key check.
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aL = dTags.ToLookup<BOEinteilungMitarbeiterTag, BOMitarbeiter>(x => x.Mitarbeiter);
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eL = dStunden.ToLookup<BOEinteilungMitarbeiterStunde, BOMitarbeiter>(x => x.Mitarbeiter);
            foreach (BOMitarbeiter m in mitarbeiter)
            {
                // Dictionary.Add throws ArgumentException if the same employee appears twice in
                // the input.
                data.Add(m, new Dictionary<DateTime, UrlaubsTageRechnung>());
                // Duplicate dates are dropped, so each employee gets one calculation per distinct
                // date, added in ascending order.
                foreach (DateTime stichtag in stichtage.Distinct().OrderBy(x => x).ToList())
                {
                    // Assignments since the transfer feed the current balance. The same lookup is
                    // filtered a second time below from January 1 of the Stichtag's year for the
                    // yearly overhang.
                    List<BOEinteilungMitarbeiterTag> dTagsAb = aL[m].Where(x => x.Datum.IsBetweenEI(m.PlusMinusKorrDatum, stichtag)).ToList();
                    List<BOEinteilungMitarbeiterStunde> dStundenAb = eL[m].Where(x => x.Datum.IsBetweenEI(m.PlusMinusKorrDatum, stichtag)).ToList();
                    DateTime jahrstart = new DateTime(stichtag.Year, 1, 1);
                    List<BOEinteilungMitarbeiterTag> dTagesAbJ = aL[m].Where(x => x.Datum.IsBetweenII(jahrstart, stichtag)).ToList();
                    List<BOEinteilungMitarbeiterStunde> dStundenAbJ = eL[m].Where(x => x.Datum.IsBetweenII(jahrstart, stichtag)).ToList();
                    data[m].Add(stichtag, new UrlaubsTageRechnung(m, stichtag, dTagsAb, dTagesAbJ, dStundenAb, dStundenAbJ));
                }
            }
        }
    }
}
