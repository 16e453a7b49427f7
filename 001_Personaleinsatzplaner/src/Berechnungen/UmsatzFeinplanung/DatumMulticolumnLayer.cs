/*
 * Holds a fixed grid of PlanEinheit values (per the class summary, in PAX), one for each object id
 * and each day from Start to Stop, and answers queries over it. The constructor calls init once;
 * init fills the flat list and then builds every dictionary and lookup index from it, so the set
 * of units never changes afterwards. Indexers select units by object, date, weekday, month or
 * combinations of these. The getAndere overloads return the complementary or following units for a
 * chosen Verteilbereich. The sum and percentage methods aggregate Wert or InfoWertErreicht over
 * those selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    /// <summary>
    /// Alle Angaben sind gemessen in PAX
    /// </summary>
    public class DatumMulticolumnLayer
    {
        /// <summary>
        /// Object id, then date, to a single unit. Dictionary indexers throw KeyNotFoundException
        /// for an unknown object or a date outside the range.
        /// </summary>
        private Dictionary<int, Dictionary<DateTime, PlanEinheit>> dataOD;
        /// <summary>
        /// Date, then object id, to a single unit. It is the transpose of dataOD and is used for
        /// per-day queries.
        /// </summary>
        private Dictionary<DateTime, Dictionary<int, PlanEinheit>> dataDO;
        /// <summary>
        /// Weekday, then a lookup by object id. The outer dictionary only holds weekdays that occur
        /// in the range, so a range shorter than a week makes some weekday keys throw.
        /// </summary>
        private Dictionary<DayOfWeek, System.Linq.ILookup<int, PlanEinheit>> dataDowO;
        /// <summary>
        /// Month number (1–12, no year), then a lookup by object id. When the range covers more
        /// than a year, units from the same calendar month of different years share one group.
        /// </summary>
        private Dictionary<int, ILookup<int, PlanEinheit>> dataMonthO;
        /// <summary>
        /// Object id, then a lookup by the unit's Woche value. It feeds the per-object week queries
        /// and getWochenSummen.
        /// </summary>
        private Dictionary<int, ILookup<Week, PlanEinheit>> dataOWeek;
        /// <summary>
        /// Flat weekday lookup over all objects. ILookup returns an empty sequence for a missing
        /// key instead of throwing.
        /// </summary>
        private ILookup<DayOfWeek, PlanEinheit> dataDow;
        /// <summary>
        /// Flat lookup keyed by month number only, so the same month of different years falls
        /// together.
        /// </summary>
        private ILookup<int, PlanEinheit> dataMonth;
        private ILookup<Week, PlanEinheit> dataWeek;

        public DateTime Start { get; private set; }

        public DateTime Stop { get; private set; }

        /// <summary>
        /// Master list of every unit. All indexes in init are derived from it, so it must be filled
        /// before they are built.
        /// </summary>
        private List<PlanEinheit> all = new List<PlanEinheit>();

        /// <summary>
        /// Cached total of Wert used by getSumme, with -1 meaning "not computed". It is not reset
        /// automatically when values change, so clearCache must be called after any Wert is
        /// modified.
        /// </summary>
        public decimal cacheSumme = -1;

        public string LayerName { get; set; }

        /// <summary>
        /// Erstellt einen neuen leeren Layer auf dem die Differenz oder 
        /// die Absolutwerten Der PAX pro Tag aufgetragen ist.
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pStop"></param>
        /// <param name="pColumnObjects"></param>
        /// <param name="pCaption"></param>
        /// <exception cref="ArgumentException"></exception>
        public DatumMulticolumnLayer(DateTime pStart, DateTime pStop, IEnumerable<int> pColumnObjects, String pCaption)

        {
            // Equal start and stop are allowed and give a single-day layer.
            if (pStop < pStart)
            {
                throw new ArgumentException("Stop darf nicht kleiner als Start sein");
            }

            // Both bounds are truncated to midnight, so the time of day passed in never affects
            // which days are generated.
            Start = pStart.Date;
            Stop = pStop.Date;
            LayerName = pCaption;

            init(pColumnObjects);
        }



        /// <summary>
        /// Throws KeyNotFoundException if the object id is unknown or pDate is not exactly one of
        /// the stored Datum keys, including any time part.
        /// </summary>
        public PlanEinheit this[int pObjektId, DateTime pDate]
        {
            get { return dataOD[pObjektId][pDate]; }
        }

        public IEnumerable<PlanEinheit> this[int pObjektId]
        {
            get { return dataOD[pObjektId].Values; }
        }

        public IEnumerable<PlanEinheit> this[DateTime pDate]
        {
            get { return dataDO[pDate].Values; }
        }

        public IEnumerable<PlanEinheit> this[DayOfWeek pDayOfWeek]
        {
            // Uses the lookup, so a weekday absent from the range yields an empty sequence rather
            // than an exception.
            get { return this.dataDow[pDayOfWeek]; }
        }

        public IEnumerable<PlanEinheit> this[int pObjektId, DayOfWeek pDayOfWeek]
        {
            // Throws when the weekday does not occur in the range, but returns empty for an
            // unknown object on an existing weekday.
            get { return this.dataDowO[pDayOfWeek][pObjektId]; }
        }

        public IEnumerable<PlanEinheit> this[Months pMonth]
        {
            // The enum is cast to its integer value and matched against DateTime.Month.
            get { return this.dataMonth[(int)pMonth]; }
        }

        public IEnumerable<PlanEinheit> this[int pObjektId, Months pMonth]
        {
            // Same asymmetry as the weekday variant: a missing month throws, while a missing
            // object within an existing month yields empty.
            get { return this.dataMonthO[(int)pMonth][pObjektId]; }
        }

        /// <summary>
        /// Gibt alle Plaeneinheiten zurück
        /// </summary>
        /// <returns>Liste</returns>
        public IEnumerable<PlanEinheit> getAll()
        {
            return all;
        }

        /// <summary>
        /// Gibt den Wert der kleinsten nicht Null Element aus dieses Layers zurück
        /// </summary>
        /// <returns></returns>
        public decimal getMinimumBiggerThanZero()
        {
            // Zero and negative values are filtered out before the minimum is taken; the filtered
            // set, possibly empty, is passed to AggregateOrZero.
            return getAll().Where(x => x.Wert > 0).AggregateOrZero(x => x.Min(y => y.Wert));
        }

        public decimal getMedianBiggerThanZero()
        {
            // Only positive values are sorted ascending; zeros and negatives never enter the
            // median.
            List<PlanEinheit> l = getAll().Where(x => x.Wert > 0).OrderBy(x => x.Wert).ToList();

            if (l.Count() == 0)
            {
                return 0;
            }

            if (l.Count() == 1)
            {
                return l.First().Wert;
            }
            else
            {
                // For an even count the upper middle element is taken, not the average of the two
                // middle elements. Example: values 1, 2, 3, 4 give index 4/2 = 2, so the result is
                // 3.
                int index = l.Count() / 2;
                return l.ElementAt(index).Wert;
            }
        }

        public decimal getMinimumBiggerThanZeroInfoErreicht()
        {
            return getAll().Where(x => x.InfoWertErreicht > 0).AggregateOrZero(x => x.Min(y => y.InfoWertErreicht));
        }

        public decimal getMinimumBiggerThanZero(int pObject)
        {
            return this[pObject].Where(x => x.Wert > 0).AggregateOrZero(x => x.Min(y => y.Wert));
        }

        public decimal getMinimumBiggerThanZeroInfoErreicht(int pObject)
        {
            return this[pObject].Where(x => x.InfoWertErreicht > 0).AggregateOrZero(x => x.Min(y => y.InfoWertErreicht));
        }

        /// <summary>
        /// Gibt alle Elemente zurück die kleiner x sind, aber nicht Null.
        /// Wird benutzt, wenn divisionen durch x oder fehler auftreten können.
        /// </summary>
        /// <param name="pMaxExkl"></param>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getSmallerThanXButBiggerThanZero(decimal pMaxExkl)
        {
            return getAll().Where(x => x.Wert > 0 && x.Wert < pMaxExkl);
        }

        /// <summary>
        /// Gibt alle Elemente zurück die kleiner x sind, aber nicht Null.
        /// Wird benutzt, wenn divisionen durch x oder fehler auftreten können.
        /// </summary>
        /// <param name="pMaxExkl"></param>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getSmallerThanXButBiggerThanZero(int pObject, decimal pMaxExkl)
        {
            return this[pObject].Where(x => x.Wert > 0 && x.Wert < pMaxExkl);
        }

        /// <summary>
        /// Gibt alle Elemente zurück die kleiner x sind, aber nicht Null.
        /// Wird benutzt, wenn divisionen durch x oder fehler auftreten können.
        /// </summary>
        /// <param name="pMaxExkl"></param>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getSmallerThanXButBiggerThanZero(int pObject, DateTime pDay, decimal pMaxExkl)
        {
            var wert = this[pObject, pDay];
            // Wraps the single unit in a list so the same filter yields either one element or
            // none. An unknown object or date throws before filtering.
            return new List<PlanEinheit>() { wert }.Where(x => x.Wert > 0 && x.Wert < pMaxExkl);
        }

        #region anderen


        /// <summary>
        /// Gibt alle PlanEinheiten zurück, die nicht Teil der Monatpseriode sind
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(Months pMonth, Verteilbereich pVerteilung)
        {
            switch (pVerteilung)
            {
                case Verteilbereich.Keiner:
                    return Enumerable.Empty<PlanEinheit>();

                case Verteilbereich.GesamterZeitraum:
                    // Compares only the month number, so in a multi-year range every unit in the
                    // same calendar month of any year is excluded.
                    return getAll().Where(x => x.Datum.Month != (int)(pMonth));

                case Verteilbereich.RestZeitraum:
                    // Keeps units whose month number is greater than pMonth. Year is ignored, so
                    // for a range starting in December, January units never qualify.
                    return getAll().Where(x => x.Datum.Month > (int)(pMonth));

                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht erlaubt für Wochentagverteilung", pVerteilung));
            }
        }

        /// <summary>
        /// Gibt alle PlanEinheiten zurück, die nicht zu diesem Objekt gehören
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(int pOrga, Verteilbereich pVerteilung)
        {
            switch (pVerteilung)
            {
                case Verteilbereich.Keiner:
                    return Enumerable.Empty<PlanEinheit>();

                case Verteilbereich.Objekte:
                    return getAll().Where(x => x.ObjektId != pOrga);

                case Verteilbereich.ObjekteRechts:
                    // Returns all units of the objects enumerated after pOrga in dataOD, excluding
                    // pOrga itself. If pOrga is not present, SkipWhile consumes everything and the
                    // result is empty.
                    return dataOD.SkipWhile(x => x.Key != pOrga).Where(x => x.Key != pOrga).SelectMany(x => x.Value.Values);

                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht erlaubt für Wochentagverteilung", pVerteilung));
            }
        }

        /// <summary>
        /// Gibt alle PlanEinheiten zurück, die nicht an Datum sind und innerhalb der Verteilung liegen.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(DateTime pDatum, Verteilbereich pVerteilung)
        {
            var w = pDatum.GetWeek();

            switch (pVerteilung)
            {
                case Verteilbereich.Keiner:
                    return Enumerable.Empty<PlanEinheit>();

                case Verteilbereich.GesamterZeitraum:
                    // Compares the full DateTime, so pDatum must carry the same time part as the
                    // stored dates to be excluded.
                    return getAll().Where(x => x.Datum != pDatum);



                case Verteilbereich.RestZeitraum:
                    return getAll().Where(x => x.Datum > pDatum);



                case Verteilbereich.Monat:
                    // The month lookup ignores the year, so in a multi-year range this spans the
                    // same month of every year.
                    return dataMonth[pDatum.Month].Where(x => x.Datum != pDatum);



                case Verteilbereich.MonatRest:
                    return dataMonth[pDatum.Month].Where(x => x.Datum > pDatum);



                case Verteilbereich.Woche:
                    // Relies on the equality of Week between pDatum.GetWeek() and each unit's
                    // Woche. An unmatched week yields an empty sequence.
                    return dataWeek[pDatum.GetWeek()].Where(x => x.Datum != pDatum);



                case Verteilbereich.WocheRest:
                    return dataWeek[pDatum.GetWeek()].Where(x => x.Datum > pDatum).Select(x => x);




                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht erlaubt für Wochentagverteilung", pVerteilung));
            }
        }

        /// <summary>
        /// Gibt alle PlanEinheiten zurück, die nicht Teil der Monatpseriode sind
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(int pOrga, Months pMonth, Verteilbereich pVerteilung)
        {
            switch (pVerteilung)
            {
                case Verteilbereich.Keiner:
                    return Enumerable.Empty<PlanEinheit>();

                case Verteilbereich.GesamterZeitraum:
                    return this[pOrga].Where(x => x.Datum.Month != (int)(pMonth));

                case Verteilbereich.RestZeitraum:
                    return this[pOrga].Where(x => x.Datum.Month > (int)(pMonth));

                case Verteilbereich.Objekte:
                    // Here Objekte means the units of every other object, restricted to the given
                    // month number.
                    return getAll().Where(x => x.ObjektId != pOrga && x.Datum.Month == (int)(pMonth));

                case Verteilbereich.ObjekteRechts:
                    // Like the object-only ObjekteRechts case, with an extra month filter applied
                    // after flattening.
                    return dataOD.SkipWhile(x => x.Key != pOrga).Where(x => x.Key != pOrga).SelectMany(x => x.Value.Values).Where(x => x.Datum.Month == (int)(pMonth));

                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht erlaubt für Wochentagverteilung", pVerteilung));
            }
        }

        /// <summary>
        /// Gibt alle PlanEinheiten zurück, die nicht an diesem Wochentag sind
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(DayOfWeek pDayOfWeek, Verteilbereich pVerteilung)
        {
            // Only GesamterZeitraum and RestZeitraum are handled; Keiner falls into the default
            // branch and throws.
            switch (pVerteilung)
            {
                case Verteilbereich.GesamterZeitraum:
                    //Alle ausser, uf DayofWeek
                    return getAll().Where(x => x.Datum.DayOfWeek != pDayOfWeek);

                case Verteilbereich.RestZeitraum:
                    // Remaps Sunday from 0 to 7, so the week runs Monday = 1 to Sunday = 7.
                    // Example: Friday (5) keeps only Saturday (6) and Sunday (7) units, while
                    // Sunday keeps nothing.
                    int soKorrigiert = pDayOfWeek == DayOfWeek.Sunday ? 7 : (int)pDayOfWeek;

                    return getAll().Where(x => (x.Datum.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)x.Datum.DayOfWeek) > soKorrigiert);

                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht erlaubt für Wochentagverteilung", pVerteilung));
            }
        }

        /// <summary>
        /// Gibt alle PlanEinheiten des Objekts zurück, die nicht an diesem Wochentag sind
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(int pOrga, DayOfWeek pDayOfWeek, Verteilbereich pVerteilung)
        {
            switch (pVerteilung)
            {
                case Verteilbereich.GesamterZeitraum:
                    //Alle ausser, uf DayofWeek
                    return this[pOrga].Where(x => x.Datum.DayOfWeek != pDayOfWeek);

                case Verteilbereich.RestZeitraum:
                    int soKorrigiert = pDayOfWeek == DayOfWeek.Sunday ? 7 : (int)pDayOfWeek;

                    // Same Monday-to-Sunday ranking as the overload without an object, limited to
                    // pOrga's units. An unknown object throws at this[pOrga].
                    return this[pOrga].Where(x => (x.Datum.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)x.Datum.DayOfWeek) > soKorrigiert);

                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht erlaubt für Wochentagverteilung", pVerteilung));
            }
        }

        /// <summary>
        /// Gibt alle PlanEinheiten zurück, die nicht an Datum sind und innerhalb der Verteilung liegen.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(DateTime pDatum, int pObjektId, Verteilbereich pVerteilung)
        {
            var w = pDatum.GetWeek();

            switch (pVerteilung)
            {
                case Verteilbereich.Keiner:
                    return Enumerable.Empty<PlanEinheit>();


                case Verteilbereich.Objekte:
                    // Returns exactly one unit per other object, each on pDatum. Throws
                    // KeyNotFoundException if pDatum lies outside the layer's dates.
                    return dataOD.Where(x => x.Key != pObjektId).Select(y => y.Value[pDatum]);


                case Verteilbereich.ObjekteRechts:


                    // Returns the units on pDatum of objects enumerated after pObjektId in dataOD.
                    // Empty if the id is not found.
                    return dataOD.SkipWhile(x => x.Key != pObjektId).Where(x => x.Key != pObjektId).Select(y => y.Value[pDatum]);

                case Verteilbereich.GesamterZeitraum:
                    // Filters on the dictionary key, which is the unit's Datum, so this equals the
                    // unit-based filter used elsewhere.
                    return dataOD[pObjektId].Where(x => x.Key != pDatum).Select(x => x.Value);


                case Verteilbereich.RestZeitraum:
                    return dataOD[pObjektId].Where(x => x.Key > pDatum).Select(x => x.Value);

                case Verteilbereich.Monat:
                    // Throws if the month does not occur in the range; returns empty if the object
                    // has no units in that month.
                    return dataMonthO[pDatum.Month][pObjektId].Where(x => x.Datum != pDatum);



                case Verteilbereich.MonatRest:
                    return dataMonthO[pDatum.Month][pObjektId].Where(x => x.Datum > pDatum);



                case Verteilbereich.Woche:
                    // The outer index throws for an unknown object; an unmatched week yields
                    // empty.
                    return dataOWeek[pObjektId][pDatum.GetWeek()].Where(x => x.Datum != pDatum);



                case Verteilbereich.WocheRest:
                    return dataOWeek[pObjektId][pDatum.GetWeek()].Where(x => x.Datum > pDatum);



                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht bekannt", pVerteilung));
            }
        }




        /// <summary>
        /// Gibt alle PlanEinheiten zurück, die größer als pMinExkl sind
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(decimal pMinExkl, Verteilbereich pVerteilung)
        {
            switch (pVerteilung)
            {
                case Verteilbereich.Keiner:
                    return Enumerable.Empty<PlanEinheit>();


                case Verteilbereich.GesamterZeitraum:
                    // pMinExkl is exclusive, so units equal to the threshold are not returned.
                    return getAll().Where(x => x.Wert > pMinExkl);


                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht bekannt", pVerteilung));
            }
        }

        /// <summary>
        /// Gibt alle PlanEinheiten des Objekts zurück, die größer als pMinExkl sind
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PlanEinheit> getAndere(int pObjekt, decimal pMinExkl, Verteilbereich pVerteilung)
        {
            switch (pVerteilung)
            {
                case Verteilbereich.Keiner:
                    return Enumerable.Empty<PlanEinheit>();

                case Verteilbereich.GesamterZeitraum:
                    // Throws for an unknown object id.
                    return dataOD[pObjekt].Values.Where(x => x.Wert > pMinExkl);

                default:
                    throw new ArgumentException(string.Format("Verteilmethode {0} nicht bekannt", pVerteilung));
            }
        }


        #endregion

        public decimal getSumme()
        {
            // A genuine total of exactly -1 cannot be cached and is recomputed on every call. It
            // is still returned correctly.
            if (cacheSumme == -1)
            {
                cacheSumme = getAll().Sum(x => x.Wert);
            }

            return cacheSumme;
        }

        public decimal getSummeInfoErreicht()
        {
            // Not cached, unlike getSumme, so it always reflects current InfoWertErreicht values.
            return getAll().Sum(x => x.InfoWertErreicht);
        }

        public void clearCache()
        {
            this.cacheSumme = -1;
        }

        public Dictionary<Week, decimal> getWochenSummen(int pObjectId, decimal pKorrekturFaktor = 1)
        {
            // Each week's sum is scaled by pKorrekturFaktor. Example: week sums 100 and 80 with
            // factor 1.1 give 110 and 88. Throws for an unknown object.
            return dataOWeek[pObjectId].ToDictionary(x => x.Key, x => x.Sum(y => y.Wert) * pKorrekturFaktor);
        }

        public decimal getWert(DateTime d, int org)
        {
            return this[org, d].Wert;
        }

        public decimal getWertInfoErreicht(DateTime d, int org)
        {
            return this[org, d].InfoWertErreicht;
        }

        public decimal getSumme(int pObjectId)
        {
            return this[pObjectId].Sum(x => x.Wert);
        }

        public decimal getSummeInfoErreicht(int pObjectId)
        {
            return this[pObjectId].Sum(x => x.InfoWertErreicht);
        }

        public decimal getSumme(DateTime pDate)
        {
            return this[pDate].Sum(x => x.Wert);
        }

        public decimal getSummeInfoErreicht(DateTime pDate)
        {
            return this[pDate].Sum(x => x.InfoWertErreicht);
        }

        public decimal getSumme(DayOfWeek pDayOfWeek)
        {
            return this[pDayOfWeek].Sum(x => x.Wert);
        }

        public decimal getSumme(int pOrg, DayOfWeek pDayOfWeek)
        {
            return this[pOrg, pDayOfWeek].Sum(x => x.Wert);
        }

        public decimal getSumme(Months pMonth)
        {
            return this[pMonth].Sum(x => x.Wert);
        }

        public decimal getSummeInfoErreicht(Months pMonth)
        {
            return this[pMonth].Sum(x => x.InfoWertErreicht);
        }

        public decimal getSumme(int pOrg, Months pMonth)
        {
            return this[pOrg, pMonth].Sum(x => x.Wert);
        }

        public decimal getSummeInfoErreicht(int pOrg, Months pMonth)
        {
            return this[pOrg, pMonth].Sum(x => x.InfoWertErreicht);
        }

        public decimal getProzent(int pOrg, DayOfWeek pDayOfWeek)
        {
            // Computes the relative weekday distribution for all of pOrga's units and picks one
            // weekday. The whole distribution is rebuilt on every call.
            return DatumMulticolumnLayer.GetWochentagVerteilungRelativ(this[pOrg])[pDayOfWeek];
        }

        private static Dictionary<DayOfWeek, decimal> GetWochentagVerteilungRelativ(IEnumerable<PlanEinheit> auszuwerten)
        {
            // Dictionary füllen und die Wert per Wochentag aufaddieren
            Dictionary<DayOfWeek, decimal> dayOfWeeks = new Dictionary<DayOfWeek, decimal>();

            // Groups by weekday across all dates, so every Monday in the range contributes to one
            // Monday bucket.
            var g = auszuwerten.GroupBy(x => x.Datum.DayOfWeek);
            var mi = new Dictionary<DayOfWeek, decimal>();
            foreach (var elemente in g)
            {
                // The divisor counts only positive values, while the sum includes all values. Zero
                // days therefore do not dilute the average. Example: Monday values 10, 0, 20 give
                // 30 / 2 = 15.
                int anzWerk = elemente.Count(x => x.Wert > 0);
                decimal summe = elemente.Sum(x => x.Wert);
                // Weekdays with no positive value are left out of mi and later get a share of
                // zero.
                if (anzWerk > 0)
                {
                    mi.Add(elemente.Key, summe / anzWerk);
                }
            }

            foreach (DayOfWeek d in Enum.GetValues(typeof(DayOfWeek)))
            {
                // Each weekday's average is divided by the sum of all weekday averages, so the
                // shares add up to 1 when any positive value exists. Example: Monday 15 and
                // Tuesday 5 give 0.75 and 0.25, with every other day at 0.
                dayOfWeeks.Add(d, mi.ContainsKey(d) ? mi[d] / mi.Sum(x => x.Value) : Decimal.Zero);
            }

            return dayOfWeeks;


        }

        public decimal getProzent(DayOfWeek pDayOfWeek)
        {
            return DatumMulticolumnLayer.GetWochentagVerteilungRelativ(getAll())[pDayOfWeek];
        }

        public decimal getProzent(int pObjekt)
        {
            // Uses the cached total. If values changed without clearCache, the numerator is
            // current but the denominator is stale.
            var s = getSumme();
            // A non-positive total returns 0 instead of dividing by zero or producing a
            // sign-flipped share.
            if (s <= 0)
            {
                return 0;
            }

            // Share of one object in the layer total. Example: object sum 30 of total 120 gives
            // 0.25.
            return getSumme(pObjekt) / s;
        }

        public decimal getProzentInfoErreicht(int pObjekt)
        {
            // Uses the uncached InfoWertErreicht total, so it always uses current values.
            var s = getSummeInfoErreicht();
            if (s <= 0)
            {
                return 0;
            }

            return getSummeInfoErreicht(pObjekt) / s;
        }

        private void init(IEnumerable<int> pObjectIds)
        {
            // The date sequence is generated from the already truncated Start and Stop and reused
            // for every object.
            var dates = Day.getDatesBetweenDates(this.Start, this.Stop);

            // Creates one unit for each object and each date. A duplicate object id produces
            // duplicate (object, date) pairs, which makes the ToDictionary calls below throw
            // ArgumentException.
            foreach (var o in pObjectIds)
                dates.ForEach(x => all.Add(new PlanEinheit(x, o)));

            // GroupBy keeps groups in order of first appearance, which follows the order of
            // pObjectIds. The ObjekteRechts queries depend on this order when enumerating dataOD.
            this.dataOD = all.GroupBy(x => x.ObjektId).ToDictionary(x => x.Key, y => y.ToDictionary(z => z.Datum));
            this.dataDO = all.GroupBy(x => x.Datum).ToDictionary(x => x.Key, y => y.ToDictionary(z => z.ObjektId));

            this.dataDowO = all.GroupBy(x => x.Datum.DayOfWeek).ToDictionary(x => x.Key, y => y.ToLookup(z => z.ObjektId));
            this.dataMonthO = all.GroupBy(x => x.Datum.Month).ToDictionary(x => x.Key, y => y.ToLookup(z => z.ObjektId));
            // Groups each object's units by their Woche value for the per-object week queries.
            this.dataOWeek = all.GroupBy(x => x.ObjektId).ToDictionary(x => x.Key, y => y.ToLookup(z => z.Woche));

            this.dataDow = all.ToLookup(x => x.Datum.DayOfWeek);
            this.dataMonth = all.ToLookup(x => x.Datum.Month);
            // Flat week lookup used by the Woche and WocheRest cases.
            this.dataWeek = all.ToLookup(x => x.Woche);
        }
    }
}
