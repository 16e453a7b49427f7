/*
 * Keeps a day-by-department plan of values for the period Start to Stop, which must lie within one
 * year. The plan has two layers: "original" holds the saved values and "working" holds the edits.
 * Every edit method changes only working. Most of them move a difference between cells in
 * proportion to their current values, so that some total stays fixed, and report the outcome
 * through a ChangeReporter. Comparison layers that derived classes add to compareLayeri are scaled
 * to the working total and used for averages, min/max queries and for building a plan
 * automatically. Save hands the edits to SaveImp, reloads original and copies it back into
 * working.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    public abstract class PlanungFein
    {
        /// <summary>
        /// Maps department ID to its caption. Its keys are the object IDs of every layer and drive
        /// every loop over departments.
        /// </summary>
        public Dictionary<int, string> ObjektIDToCaptionMapping { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime Stop { get; private set; }
        /// <summary>
        /// The saved state. It is rebuilt only through RefreshOriginal and is the reference for
        /// getChanged and resetWorkingToOriginal.
        /// </summary>
        public DatumMulticolumnLayer original { get; private set; }
        /// <summary>
        /// The edited state. Every set/round/derive method writes here and then calls
        /// working.clearCache so cached sums are recomputed.
        /// </summary>
        public DatumMulticolumnLayer working { get; private set; }
        protected DatenZentrum datasource;
        public List<BOAbteilung> abteilungen;
        /// <summary>
        /// Comparison layers of all modes. Nothing in this class adds to the list; getCompareLayers
        /// filters it by PlanVergleichMode.
        /// </summary>
        protected List<DatumMulticolumnCompareLayer> compareLayeri = new List<DatumMulticolumnCompareLayer>();
        /// <summary>
        /// Dates on which the single branch of the departments has no opening time or is closed all
        /// day. Start values and derived values on these dates are set to 0.
        /// </summary>
        private List<DateTime> defaultIgnoreList;
        /// <summary>
        /// One MindestbesetzungZeitraum per department, covering Start to Stop. It is built once in
        /// the constructor.
        /// </summary>
        public Dictionary<BOAbteilung, MindestbesetzungZeitraum> tageprofile;

        /// <summary>
        /// Suggests a rounding step of about 10% of a typical daily value, capped at 15%. Min on an
        /// empty option list throws InvalidOperationException.
        /// </summary>
        public decimal GetRundungsvorschlagSimpel(List<decimal> rundungsOptionen)
        {
            // With several departments no typical value is computed, and the smallest option is
            // returned.
            if (this.abteilungen.Count > 1)
            {
                return rundungsOptionen.Min();
            }
            // If the saved plan has no positive median, each comparison layer is tried in list
            // order until one gives a positive median.
            decimal bestWert = this.original.getMedianBiggerThanZero();
            foreach (DatumMulticolumnCompareLayer lCompareLayer in this.compareLayeri)
            {
                if (bestWert > 0m)
                {
                    break;
                }
                bestWert = lCompareLayer.getMedianBiggerThanZero();
            }
            // Example: bestWert 1000 gives a target of 100 and a cap of 150. Options {50, 100,
            // 200} leave {50, 100} allowed, and 100 is returned.
            var optimalCa10Prozent = bestWert * 0.1m;
            var max15Prozent = bestWert * 0.15m;
            var zulässig = rundungsOptionen.OrderBy(x => x).Where(x => x <= max15Prozent);
            if (zulässig.Any())
            {
                // FirstOrDefault yields 0 when no allowed option reaches the target. With options
                // {50, 80} and target 100, the check below fails and the largest allowed option,
                // 80, is returned.
                var ersterOberhalbDiesWert = zulässig.Where(x => x >= optimalCa10Prozent).FirstOrDefault();
                if (ersterOberhalbDiesWert > 0m)
                {
                    return ersterOberhalbDiesWert;
                }
                return zulässig.Last();
            }
            else
            {
                // Every option is above the 15% cap, so the smallest one is used.
                return rundungsOptionen.Min();
            }
        }

        /// <summary>
        /// Order matters here: the mapping keys are needed to create the layers, and the layers
        /// must exist before RefreshOriginal and resetWorkingToOriginal run. Because
        /// RefreshOriginal is virtual, an override runs before the derived constructor body.
        /// </summary>
        public PlanungFein(DateTime pStart, DateTime pStop, List<BOAbteilung> pAbteilungen, DatenZentrum pDatasource)
        {
            // Both checks use the arguments before they are truncated to dates, so the same day
            // with a later start time also throws.
            if (pStop < pStart)
            {
                throw new ArgumentException("Stop darf nicht kleiner als Start sein");
            }
            if (pStart.Year != pStop.Year)
            {
                throw new ArgumentException("Start und Stop müssen im selben Jahr liegen");
            }
            this.datasource = pDatasource;
            this.abteilungen = pAbteilungen;
            this.ObjektIDToCaptionMapping = abteilungenToSpaltenDictionary(pAbteilungen);
            this.Start = pStart.Date;
            this.Stop = pStop.Date;
            // Needs pAbteilungen to share one branch (see getDefaultIgnoreDates).
            this.defaultIgnoreList = getDefaultIgnoreDates(pDatasource, this.Start, this.Stop, pAbteilungen);
            this.tageprofile = pAbteilungen.ToDictionary(x => x, y => new MindestbesetzungZeitraum(y, this.Start, this.Stop));
            this.original = new DatumMulticolumnLayer(Start, Stop, this.ObjektIDToCaptionMapping.Keys, "Gespeichert");
            this.working = new DatumMulticolumnLayer(Start, Stop, this.ObjektIDToCaptionMapping.Keys, "InBearbeitung");
            // Loads the saved values first. The copy into working follows, so both layers start
            // equal and getChanged is empty.
            this.RefreshOriginal();
            this.resetWorkingToOriginal();
        }

        /// <summary>
        /// The new layer covers the same dates and object IDs as this plan. It is not added to
        /// compareLayeri here.
        /// </summary>
        public DatumMulticolumnCompareLayer CreateCompareLayer(string pCaption, PlanVergleichMode pMode)
        {
            return new DatumMulticolumnCompareLayer(Start, Stop, this.ObjektIDToCaptionMapping.Keys, pCaption, pMode);
        }

        /// <summary>
        /// Cast lets callers treat compare layers as plain DatumMulticolumnLayer, e.g. as
        /// dictionary keys in the adjusted-value helpers.
        /// </summary>
        public IEnumerable<DatumMulticolumnLayer> getCompareLayers(PlanVergleichMode pMode)
        {
            return this.compareLayeri.Where(x => x.Mode == pMode).Cast<DatumMulticolumnLayer>();
        }

        /// <summary>
        /// Compares each working cell with the original cell of the same object and date. Only Wert
        /// counts, not comments or info flags. ToList evaluates the comparison at call time.
        /// </summary>
        public IEnumerable<PlanEinheit> getChanged()
        {
            return this.working.getAll().Where(x => x.Wert != this.original[x.ObjektId, x.Datum].Wert).ToList();
        }

        /// <summary>
        /// Copies value, comment and both info flags cell by cell for every department and every
        /// day from Start to Stop inclusive.
        /// </summary>
        public void resetWorkingToOriginal()
        {
            foreach (int lOrg in this.ObjektIDToCaptionMapping.Keys)
            {
                for (DateTime lDatum = this.Start; lDatum <= this.Stop; lDatum = lDatum.AddDays(1))
                {
                    this.working[lOrg, lDatum].Wert = this.original[lOrg, lDatum].Wert;
                    this.working[lOrg, lDatum].Kommentar = this.original[lOrg, lDatum].Kommentar;
                    this.working[lOrg, lDatum].InfoWertErreicht = this.original[lOrg, lDatum].InfoWertErreicht;
                    this.working[lOrg, lDatum].InfoUmsatzProVKStundeErreicht = this.original[lOrg, lDatum].InfoUmsatzProVKStundeErreicht;
                }
            }
            // The cells were written directly, so cached sums of working would otherwise be stale.
            this.working.clearCache();
        }

        /// <summary>
        /// Scales a comparison layer to the working level. Example: working total 120000 and layer
        /// total 100000 give 1.2. A layer with no positive total gives 0.
        /// </summary>
        private decimal getCompareLayersKorrekturFaktor(DatumMulticolumnLayer pLayer)
        {
            decimal zielWert = this.working.getSumme();
            decimal quellwert = pLayer.getSumme();
            if (quellwert > 0)
            {
                return zielWert / quellwert;
            }
            return 0m;
        }
        /// <summary>
        /// Collects one value per comparison layer of the mode, times that layer's correction
        /// factor. Layers whose raw value is 0 or negative are left out, so they do not pull
        /// averages or minimums down.
        /// </summary>
        private Dictionary<DatumMulticolumnLayer, decimal> getCompareLayersWithAdjustedValues(PlanVergleichMode pMode, Func<DatumMulticolumnLayer, decimal> pValueQuery)
        {
            Dictionary<DatumMulticolumnLayer, decimal> lRes = new Dictionary<DatumMulticolumnLayer, decimal>();
            foreach (var lLayer in this.getCompareLayers(pMode))
            {
                decimal lValue = pValueQuery(lLayer);
                // Example: layers with raw values 50 and 0 and factors 1.2 and 1.0 yield a single
                // entry of 60.
                if (lValue > 0)
                {
                    lRes.Add(lLayer, lValue * this.getCompareLayersKorrekturFaktor(lLayer));
                }
            }
            return lRes;
        }
        private Dictionary<DatumMulticolumnLayer, decimal> getCompareLayersAdjustedValues(PlanVergleichMode pMode, int pObjectId, DateTime pDate)
        {
            return this.getCompareLayersWithAdjustedValues(pMode, x => x[pObjectId, pDate].Wert);
        }
        private Dictionary<DatumMulticolumnLayer, decimal> getCompareLayersAdjustedSums(PlanVergleichMode pMode, DateTime pDate)
        {
            return this.getCompareLayersWithAdjustedValues(pMode, x => x.getSumme(pDate));
        }
        private Dictionary<DatumMulticolumnLayer, decimal> getCompareLayersAdjustedSums(PlanVergleichMode pMode, int pObjectId, Months pMonth)
        {
            return this.getCompareLayersWithAdjustedValues(pMode, x => x.getSumme(pObjectId, pMonth));
        }
        private Dictionary<DatumMulticolumnLayer, decimal> getCompareLayersAdjustedSums(PlanVergleichMode pMode, Months pMonth)
        {
            return this.getCompareLayersWithAdjustedValues(pMode, x => x.getSumme(pMonth));
        }

        /// <summary>
        /// The Average, Min and Max overloads below differ only in the aggregate and the cell or
        /// sum they query: one object on one day, all objects on one day, one object in a month, or
        /// all objects in a month.
        /// </summary>
        public decimal getCompareAdjustedAverage(PlanVergleichMode pMode, int pObjectId, DateTime pDate)
        {

            return this.getCompareLayersAdjustedValues(pMode, pObjectId, pDate).AggregateOrZero(x => x.Average(y => y.Value));
        }
        public decimal getCompareAdjustedAverage(PlanVergleichMode pMode, DateTime pDate)
        {
            return this.getCompareLayersAdjustedSums(pMode, pDate).AggregateOrZero(x => x.Average(y => y.Value));
        }
        public decimal getCompareAdjustedAverage(PlanVergleichMode pMode, int pObjectId, Months pMonth)
        {
            return this.getCompareLayersAdjustedSums(pMode, pObjectId, pMonth).AggregateOrZero(x => x.Average(y => y.Value));
        }
        public decimal getCompareAdjustedAverage(PlanVergleichMode pMode, Months pMonth)
        {
            return this.getCompareLayersAdjustedSums(pMode, pMonth).AggregateOrZero(x => x.Average(y => y.Value));
        }

        public decimal getCompareAdjustedMin(PlanVergleichMode pMode, int pObjectId, DateTime pDate)
        {
            return this.getCompareLayersAdjustedValues(pMode, pObjectId, pDate).AggregateOrZero(x => x.Min(y => y.Value));
        }
        public decimal getCompareAdjustedMin(PlanVergleichMode pMode, DateTime pDate)
        {
            return this.getCompareLayersAdjustedSums(pMode, pDate).AggregateOrZero(x => x.Min(y => y.Value));
        }
        public decimal getCompareAdjustedMin(PlanVergleichMode pMode, int pObjectId, Months pMonth)
        {
            return this.getCompareLayersAdjustedSums(pMode, pObjectId, pMonth).AggregateOrZero(x => x.Min(y => y.Value));
        }
        public decimal getCompareAdjustedMin(PlanVergleichMode pMode, Months pMonth)
        {
            return this.getCompareLayersAdjustedSums(pMode, pMonth).AggregateOrZero(x => x.Min(y => y.Value));
        }

        public decimal getCompareAdjustedMax(PlanVergleichMode pMode, int pObjectId, DateTime pDate)
        {
            return this.getCompareLayersAdjustedValues(pMode, pObjectId, pDate).AggregateOrZero(x => x.Max(y => y.Value));
        }
        public decimal getCompareAdjustedMax(PlanVergleichMode pMode, DateTime pDate)
        {
            return this.getCompareLayersAdjustedSums(pMode, pDate).AggregateOrZero(x => x.Max(y => y.Value));
        }
        public decimal getCompareAdjustedMax(PlanVergleichMode pMode, int pObjectId, Months pMonth)
        {
            return this.getCompareLayersAdjustedSums(pMode, pObjectId, pMonth).AggregateOrZero(x => x.Max(y => y.Value));
        }
        public decimal getCompareAdjustedMax(PlanVergleichMode pMode, Months pMonth)
        {
            return this.getCompareLayersAdjustedSums(pMode, pMonth).AggregateOrZero(x => x.Max(y => y.Value));
        }

        /// <summary>
        /// Gives a month of one object a first value. Allowed only while that month's working sum
        /// is not positive, otherwise InvalidOperationException. The sum is split evenly over the
        /// open days.
        /// </summary>
        public ChangeReporter setInitSumme(int pObjektId, Months pMonth, decimal pSum)
        {
            var lAlt = this.working.getSumme(pObjektId, pMonth);
            if (lAlt > 0)
            {
                throw new InvalidOperationException();
            }
            // ChangeReporter starts with the old sum, which is 0 or less here, and lists the
            // month's cells as the changed ones.
            ChangeReporter lRes = new ChangeReporter(lAlt) { FollowingChanges = this.working[pObjektId, pMonth] };
            // Example: a 31-day month with 4 closed days and pSum 27000 puts 1000 on each of the
            // 27 open days and 0 on the closed ones.
            lRes.ErrorText = startwertVerteilen(lRes.FollowingChanges, this.defaultIgnoreList, pSum);
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Same as the month variant, but for all cells of the object over the whole period. The
        /// cells come from getAndere with DateTime.MinValue as the date and GesamterZeitraum as the
        /// range.
        /// </summary>
        public ChangeReporter setInitSumme(int pObjektId, decimal pSum)
        {
            var lAlt = this.working.getSumme(pObjektId);
            if (lAlt > 0)
            {
                throw new InvalidOperationException();
            }
            ChangeReporter lRes = new ChangeReporter(lAlt) { FollowingChanges = this.working.getAndere(DateTime.MinValue, pObjektId, Verteilbereich.GesamterZeitraum) };
            lRes.ErrorText = startwertVerteilen(lRes.FollowingChanges, this.defaultIgnoreList, pSum);
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Same start-value split across every cell of every department. It throws if the plan
        /// already has a positive total.
        /// </summary>
        public ChangeReporter setInitSumme(decimal pSum)
        {
            var lAlt = this.working.getSumme();
            if (lAlt > 0)
            {
                throw new InvalidOperationException();
            }
            ChangeReporter lRes = new ChangeReporter(lAlt) { FollowingChanges = this.working.getAll() };
            lRes.ErrorText = startwertVerteilen(lRes.FollowingChanges, this.defaultIgnoreList, pSum);
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Raises every positive cell below pMinWert to pMinWert and takes the missing amount
        /// proportionally from the cells getAndere returns for the distribution range, so the total
        /// stays the same. The reporter's old value is the current smallest positive cell.
        /// </summary>
        public ChangeReporter setMinimumValueExceptZero(decimal pMinWert, Verteilbereich pVerteilung)
        {
            var lRes = new ChangeReporter(this.working.getMinimumBiggerThanZero());

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else
            {
                // Cells that are 0 are not raised. Only cells with a value between 0 and pMinWert
                // take part.
                var lVondeneinzelnVersetzen = this.working.getSmallerThanXButBiggerThanZero(pMinWert).ToList();
                var lUebernehmende = this.working.getAndere(pMinWert, pVerteilung).ToList();
                lRes.FollowingChanges = lUebernehmende.Concat(lVondeneinzelnVersetzen);

                if (lVondeneinzelnVersetzen.Count() > 0)
                {

                    if (lUebernehmende.Count() > 0 || pVerteilung == Verteilbereich.Keiner)
                    {
                        if (pVerteilung != Verteilbereich.Keiner)
                        {

                            // Example: cells 30 and 40 with minimum 50 give diff 30. If the donors
                            // sum to 600, differenzVerteilen scales each donor by 0.95, and then
                            // both low cells become 50.
                            decimal diff = lVondeneinzelnVersetzen.Sum(x => pMinWert - x.Wert);
                            lRes.ErrorText = differenzVerteilen(lUebernehmende, diff * -1);
                        }
                        // The low cells are raised only if the donors were reduced without error,
                        // so a failed distribution leaves working unchanged.
                        if (String.IsNullOrEmpty(lRes.ErrorText))
                        {
                            foreach (var lV in lVondeneinzelnVersetzen)
                            {
                                lV.Wert = pMinWert;
                            }
                        }
                        goto ende;
                    }
                }
                // Reached when no cell is below the minimum or there are no donor cells. The
                // message is appended to any earlier text.
                lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }
        ende:
            this.working.clearCache();
            return lRes;
        }
        /// <summary>
        /// Same procedure limited to one object: low cells and donors are both taken for pObjekt.
        /// </summary>
        public ChangeReporter setMinimumValueExceptZero(int pObjekt, decimal pMinWert, Verteilbereich pVerteilung)
        {
            var lRes = new ChangeReporter(this.working.getMinimumBiggerThanZero(pObjekt));

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else
            {
                var lVondeneinzelnVersetzen = this.working.getSmallerThanXButBiggerThanZero(pObjekt, pMinWert).ToList();
                var lUebernehmende = this.working.getAndere(pObjekt, pMinWert, pVerteilung).ToList();
                lRes.FollowingChanges = lUebernehmende.Concat(lVondeneinzelnVersetzen);

                if (lVondeneinzelnVersetzen.Count() > 0)
                {

                    if (lUebernehmende.Count() > 0 || pVerteilung == Verteilbereich.Keiner)
                    {
                        if (pVerteilung != Verteilbereich.Keiner)
                        {

                            decimal diff = lVondeneinzelnVersetzen.Sum(x => pMinWert - x.Wert);
                            lRes.ErrorText = differenzVerteilen(lUebernehmende, diff * -1);
                        }
                        if (String.IsNullOrEmpty(lRes.ErrorText))
                        {
                            foreach (var lV in lVondeneinzelnVersetzen)
                            {
                                lV.Wert = pMinWert;
                            }
                        }
                        goto ende;
                    }
                }
                lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }
        ende:
            this.working.clearCache();
            return lRes;
        }
        /// <summary>
        /// Only the low cells of pObjekt on pDay are raised. Donors and the reported old minimum
        /// still come from the whole object.
        /// </summary>
        public ChangeReporter setMinimumValueExceptZero(int pObjekt, DateTime pDay, decimal pMinWert, Verteilbereich pVerteilung)
        {
            var lRes = new ChangeReporter(this.working.getMinimumBiggerThanZero(pObjekt));

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else
            {
                var lVondeneinzelnVersetzen = this.working.getSmallerThanXButBiggerThanZero(pObjekt, pDay, pMinWert).ToList();
                var lUebernehmende = this.working.getAndere(pObjekt, pMinWert, pVerteilung).ToList();
                lRes.FollowingChanges = lUebernehmende.Concat(lVondeneinzelnVersetzen);

                if (lVondeneinzelnVersetzen.Count() > 0)
                {

                    if (lUebernehmende.Count() > 0 || pVerteilung == Verteilbereich.Keiner)
                    {
                        if (pVerteilung != Verteilbereich.Keiner)
                        {

                            decimal diff = lVondeneinzelnVersetzen.Sum(x => pMinWert - x.Wert);
                            lRes.ErrorText = differenzVerteilen(lUebernehmende, diff * -1);
                        }
                        if (String.IsNullOrEmpty(lRes.ErrorText))
                        {
                            foreach (var lV in lVondeneinzelnVersetzen)
                            {
                                lV.Wert = pMinWert;
                            }
                        }
                        goto ende;
                    }
                }
                lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }
        ende:
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Sets one cell and takes the opposite of the change proportionally from the cells that
        /// getAndere returns for the range, so the total does not change.
        /// </summary>
        public ChangeReporter set(DateTime pDatum, int pObjektId, Verteilbereich pVerteilung, decimal pWertNeu)
        {
            var lOriginalObjekt = this.working[pObjektId, pDatum];
            var lAlt = lOriginalObjekt.Wert;
            var lRes = new ChangeReporter(lAlt);
            lRes.MainChange = lOriginalObjekt;

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else if (pVerteilung != Verteilbereich.Keiner)
            {
                // Example: the cell goes from 100 to 150, diff 50. Other cells summing to 1000 are
                // each scaled by 0.95.
                decimal diff = pWertNeu - lAlt;
                lRes.FollowingChanges = this.working.getAndere(pDatum, pObjektId, pVerteilung);
                lRes.ErrorText = differenzVerteilen(lRes.FollowingChanges, diff * -1);
            }

            // The target cell is written only when distribution succeeded. differenzVerteilen also
            // reports an unchanged value as an error, so setting the same value writes nothing.
            if (String.IsNullOrEmpty(lRes.ErrorText))
            {
                lOriginalObjekt.Wert = pWertNeu;
            }
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Changes the grand total by scaling every cell by the same factor. Example: total 1000
        /// set to 1100 multiplies every cell by 1.1. With a total of 0 no cell can be scaled and an
        /// error text is returned.
        /// </summary>
        public ChangeReporter setSumme(decimal pSum)
        {
            var lAlt = this.working.getSumme();
            var diff = pSum - lAlt;
            ChangeReporter lRes = new ChangeReporter(lAlt) { FollowingChanges = this.working.getAll() };
            lRes.ErrorText = differenzVerteilen(lRes.FollowingChanges, diff);
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Sets one object's sum over the period. The object's cells are scaled by +diff and the
        /// cells from getAndere by -diff, so the grand total stays the same. If diff is 0, nothing
        /// changes and no error is reported.
        /// </summary>
        public ChangeReporter setSumme(int pObjektId, decimal pSum, Verteilbereich pVerteilung)
        {
            var lAlt = this.working.getSumme(pObjektId);
            var diff = pSum - lAlt;
            ChangeReporter lRes = new ChangeReporter(lAlt);


            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else if (diff != 0)
            {
                // Example: object sum 400 set to 500 with others summing 2000. The others are
                // scaled by 0.95 and the object's cells by 1.25.
                var lFollowers = this.working.getAndere(pObjektId, pVerteilung);
                var lValues = this.working[pObjektId];
                lRes.FollowingChanges = lFollowers.Concat(lValues);

                if (lValues.Count() > 0)
                {

                    if (lFollowers.Count() > 0 || pVerteilung == Verteilbereich.Keiner)
                    {
                        if (pVerteilung != Verteilbereich.Keiner)
                        {
                            // Both distributions run one after the other. Their error texts are
                            // concatenated, and the second call runs whatever the first returned.
                            lRes.ErrorText = differenzVerteilen(lFollowers, diff * -1);
                        }
                        lRes.ErrorText += differenzVerteilen(lValues, diff);
                        goto ende;
                    }
                }
                lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }

        ende:
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Same shift-and-compensate scheme for the total of one day across all objects.
        /// </summary>
        public ChangeReporter setSumme(DateTime pDate, decimal pSum, Verteilbereich pVerteilung)
        {
            var lAlt = this.working.getSumme(pDate);
            var diff = pSum - lAlt;
            ChangeReporter lRes = new ChangeReporter(lAlt);

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else if (diff != 0)
            {
                var lFollowers = this.working.getAndere(pDate, pVerteilung);
                var lValues = this.working[pDate];
                lRes.FollowingChanges = lFollowers.Concat(lValues);

                if (lValues.Count() > 0)
                {

                    if (lFollowers.Count() > 0 || pVerteilung == Verteilbereich.Keiner)
                    {
                        if (pVerteilung != Verteilbereich.Keiner)
                        {
                            lRes.ErrorText = differenzVerteilen(lFollowers, diff * -1);
                        }
                        lRes.ErrorText += differenzVerteilen(lValues, diff);
                        goto ende;
                    }
                }
                lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }

        ende:
            this.working.clearCache();
            return lRes;

        }



        /// <summary>
        /// Same scheme for the total of one month across all objects.
        /// </summary>
        public ChangeReporter setSumme(Months pMonth, Verteilbereich pVerteilung, decimal pSum)
        {
            var lAlt = this.working.getSumme(pMonth);
            var diff = pSum - lAlt;
            ChangeReporter lRes = new ChangeReporter(lAlt);

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else if (diff != 0)
            {
                var lFollowers = this.working.getAndere(pMonth, pVerteilung);
                var lValues = this.working[pMonth];
                lRes.FollowingChanges = lFollowers.Concat(lValues);

                if (lValues.Count() > 0)
                {

                    if (lFollowers.Count() > 0 || pVerteilung == Verteilbereich.Keiner)
                    {
                        if (pVerteilung != Verteilbereich.Keiner)
                        {
                            lRes.ErrorText = differenzVerteilen(lFollowers, diff * -1);
                        }
                        lRes.ErrorText += differenzVerteilen(lValues, diff);
                        goto ende;
                    }
                }
                lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }

        ende:
            this.working.clearCache();
            return lRes;
        }



        /// <summary>
        /// Same scheme for one object within one month.
        /// </summary>
        public ChangeReporter setSumme(int pOrg, Months pMonth, Verteilbereich pVerteilung, decimal pSum)
        {
            var lAlt = this.working.getSumme(pOrg, pMonth);
            var diff = pSum - lAlt;
            ChangeReporter lRes = new ChangeReporter(lAlt);

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else if (diff != 0)
            {
                var lFollowers = this.working.getAndere(pOrg, pMonth, pVerteilung);
                var lValues = this.working[pOrg, pMonth];
                lRes.FollowingChanges = lFollowers.Concat(lValues);

                if (lValues.Count() > 0)
                {

                    if (lFollowers.Count() > 0 || pVerteilung == Verteilbereich.Keiner)
                    {
                        if (pVerteilung != Verteilbereich.Keiner)
                        {
                            lRes.ErrorText = differenzVerteilen(lFollowers, diff * -1);

                        }
                        lRes.ErrorText += differenzVerteilen(lValues, diff);
                        goto ende;
                    }
                }
                lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }

        ende:
            this.working.clearCache();
            return lRes;
        }

        /// <summary>
        /// Same scheme for all days of one weekday. Here both the cells to change and the
        /// compensating cells must be non-empty.
        /// </summary>
        public ChangeReporter setSumme(DayOfWeek pDayOfWeek, Verteilbereich pVerteilung, decimal pSum)
        {
            decimal lAlt = this.working.getSumme(pDayOfWeek);
            decimal diff = pSum - lAlt;
            ChangeReporter lRes = new ChangeReporter(lAlt);

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else if (diff != 0)
            {
                var lFollowers = this.working.getAndere(pDayOfWeek, pVerteilung);
                var lValues = this.working[pDayOfWeek];
                lRes.FollowingChanges = lFollowers.Concat(lValues);

                if (lFollowers.Count() > 0 && lValues.Count() > 0)
                {

                    lRes.ErrorText = differenzVerteilen(lFollowers, diff * -1);
                    lRes.ErrorText += differenzVerteilen(lValues, diff);
                }
                else
                {
                    lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
                }
            }
            this.working.clearCache();
            return lRes;
        }
        /// <summary>
        /// Same weekday scheme limited to one object.
        /// </summary>
        public ChangeReporter setSumme(int pOrg, DayOfWeek pDayOfWeek, Verteilbereich pVerteilung, decimal pSum)
        {
            var lAlt = this.working.getSumme(pOrg, pDayOfWeek);
            var diff = pSum - lAlt;
            ChangeReporter lRes = new ChangeReporter(lAlt);

            if (pVerteilung == Verteilbereich.Keiner)
            {
                lRes.ErrorText = "Kein Verteilbereich ausgewählt";
            }
            else if (diff != 0)
            {
                var lFollowers = this.working.getAndere(pOrg, pDayOfWeek, pVerteilung);
                var lValues = this.working[pOrg, pDayOfWeek];
                lRes.FollowingChanges = lFollowers.Concat(lValues);

                if (lFollowers.Count() > 0 && lValues.Count() > 0)
                {

                    lRes.ErrorText = differenzVerteilen(lFollowers, diff * -1);
                    lRes.ErrorText += differenzVerteilen(lValues, diff);
                }
                else
                {
                    lRes.ErrorText += "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
                }
            }
            this.working.clearCache();
            return lRes;
        }
        /// <summary>
        /// Sets the percentage of one object's weekday by scaling that weekday's sum by new/old
        /// percentage and passing it to setSumme. From 0% there is nothing to scale, so an error is
        /// returned.
        /// </summary>
        public ChangeReporter setProzent(int pOrg, DayOfWeek pDayOfWeek, Verteilbereich pVerteilung, decimal pSum)
        {
            var lAlt = this.working.getProzent(pOrg, pDayOfWeek);
            var lTotal = this.working.getSumme(pOrg, pDayOfWeek);
            ChangeReporter lRes;
            if (lAlt == 0)
            {
                lRes = new ChangeReporter(lAlt);
                lRes.ErrorText = "Hochsetzen des Gesamt-Durschnitts ausgehend von 0 % nicht möglich. Erhöhen Sie Umsätze auf Tagesebene";
            }
            else
            {
                // Example: old share 14 with sum 7000 and requested 16 gives 16 / 14 × 7000 =
                // 8000.
                decimal lNeu = (pSum / lAlt) * lTotal;
                lRes = this.setSumme(pOrg, pDayOfWeek, pVerteilung, lNeu);
                if (lRes != null)
                {
                    // The reporter from setSumme carries the old sum. It is replaced with the old
                    // percentage so the caller sees the value in the unit it edited.
                    lRes.WertVorChange = lAlt;
                }
            }
            return lRes;
        }

        /// <summary>
        /// Same percentage scaling for one weekday across all objects.
        /// </summary>
        public ChangeReporter setProzent(DayOfWeek pDayOfWeek, Verteilbereich pVerteilung, decimal pSum)
        {
            var lAlt = this.working.getProzent(pDayOfWeek);
            var lTotal = this.working.getSumme(pDayOfWeek);
            ChangeReporter lRes;
            if (lAlt == 0)
            {
                lRes = new ChangeReporter(lAlt);
                lRes.ErrorText = "Hochsetzen des Gesamt-Durschnitts ausgehend von 0 % nicht möglich. Erhöhen Sie Umsätze auf Tagesebene";
            }
            else
            {
                decimal lNeu = (pSum / lAlt) * lTotal;
                lRes = this.setSumme(pDayOfWeek, pVerteilung, lNeu);
                if (lRes != null)
                {
                    lRes.WertVorChange = lAlt;
                }
            }
            return lRes;
        }

        /// <summary>
        /// Unlike the weekday variants, pSum multiplies the grand total directly. It is therefore a
        /// fraction, e.g. 0.25 of 40000 gives a target sum of 10000. There is no check for a 0
        /// share.
        /// </summary>
        public ChangeReporter setProzent(int pObjekt, Verteilbereich pVerteilung, decimal pSum)
        {
            var lAlt = this.working.getProzent(pObjekt);
            var lTotal = this.working.getSumme();
            decimal lNeu = pSum * lTotal;
            var lRes = this.setSumme(pObjekt, lNeu, pVerteilung);
            if (lRes != null)
            {
                lRes.WertVorChange = lAlt;
            }
            return lRes;
        }

        /// <summary>
        /// Splits pStartwert evenly across the targets whose date is not in pIgnore and sets the
        /// ignored ones to 0. It returns an error text, or an empty string on success. Nothing is
        /// written when an error is returned.
        /// </summary>
        private static string startwertVerteilen(IEnumerable<PlanEinheit> ziele, IEnumerable<DateTime> pIgnore, decimal pStartwert)
        {
            if (pStartwert == 0)
            {
                return "Kein Startwert zu verteilen";
            }
            if (ziele.Count() == 0)
            {
                return "Keine Zielobjekte auf die Startwert verteilt werden könnte";
            }
            // Both parts are lazy queries over ziele. They are evaluated again by each Count and
            // foreach below.
            var ziele2 = ziele.Where(x => pIgnore.Contains(x.Datum));
            var ziele3 = ziele.Except(ziele2);
            if (ziele3.Count() == 0)
            {
                return "Nach Abzug der Feiertage keine Zielobjekte auf die Startwert verteilt werden könnte.\n" +
                       "Dieses Problem kann zB auftreten, wenn keine Öffnungszeiten hinterlegt wurden.";
            }
            // Decimal division. Each target gets the same share, and the shares add up to
            // pStartwert up to decimal precision.
            decimal perEntrag = (pStartwert / ziele3.Count());
            foreach (var lZiel in ziele3)
            {
                lZiel.Wert = perEntrag;
            }
            foreach (var lZiel in ziele2)
            {
                lZiel.Wert = 0m;
            }
            return string.Empty;
        }
        /// <summary>
        /// Adds diff to the targets in proportion to their current values: each is multiplied by 1
        /// + diff / sum. A zero diff, an empty target set, or a target sum that is not positive
        /// returns an error text and changes nothing.
        /// </summary>
        private static string differenzVerteilen(IEnumerable<PlanEinheit> andere, decimal diff)
        {

            if (diff == 0m)
            {
                return "Keine Differenz zu verteilen";
            }
            if (andere.Count() == 0)
            {
                return "Keine Zielobjekte auf die Umsatzdifferenz verteilt werden könnte";
            }
            // Proportional weighting needs a positive base. Targets that are all 0 cannot receive
            // a share.
            decimal andereSum = andere.Sum(x => x.Wert);
            if (andereSum <= 0)
            {
                return "Zielobjekte müssen bereits Umsatz zugewissen haben. Sonst kann Differenz nicht Anteilsmäßig gewichtet und verteilt werden";
            }

            // Example: diff -30 over a sum of 600 gives factor -0.05, so each target is multiplied
            // by 0.95.
            decimal factor = (diff / andereSum);
            // A factor below -1 would turn values negative and is rejected. Exactly -1 sets every
            // target to 0.
            if (factor < -1.0m)
            {
                return "Die Differenz zwischen altem und neuen Wert übersteigt Summe der anderen Werte -> Umsatz kann nicht umverteilt werden.";
            }
            foreach (var lFollower in andere)
            {
                lFollower.Wert *= (decimal)1.0 + factor;
            }
            return String.Empty;
        }

        /// <summary>
        /// Writes working to the data source. Its returned string is not used by Save.
        /// </summary>
        protected abstract string SaveImp();

        public void Save()
        {


            this.SaveImp();

            // After saving, the reloaded original is copied into working, so getChanged is empty
            // again.
            this.RefreshOriginal();
            this.resetWorkingToOriginal();
        }

        /// <summary>
        /// The base version only clears the cache. Overrides are expected to reload values into
        /// original before or after calling this.
        /// </summary>
        protected virtual void RefreshOriginal()
        {
            this.original.clearCache();
        }
        /// <summary>
        /// Rounds each working cell to a multiple of roundToNearest, with halves rounded away from
        /// zero. Totals are not preserved. A value of 0 throws DivideByZeroException.
        /// </summary>
        public void round(decimal roundToNearest)
        {
            foreach (var lOrg in this.ObjektIDToCaptionMapping.Keys)
            {
                foreach (var lEntry in this.working[lOrg])
                {
                    // Example: 1234 with step 50 gives 24.68, which rounds to 25, so 1250. 1225
                    // gives 24.5, which also becomes 25.
                    lEntry.Wert = Math.Round(lEntry.Wert / roundToNearest, 0, MidpointRounding.AwayFromZero) * roundToNearest;
                }
            }
            this.working.clearCache();
        }

        /// <summary>
        /// Rebuilds the working plan from comparison layers, object by object. Objects that already
        /// have a total keep it, reshaped to the comparison pattern and then smoothed per week.
        /// Objects without a total copy comparison values only when pGlaettWochenMargen is 0.
        /// Everything is rounded at the end.
        /// </summary>
        public virtual void deriveFromCompareables(decimal roundToNearest, PlanVergleichMode pMode, int pGlaettWochenMargen)
        {
            foreach (var lOrgId in this.ObjektIDToCaptionMapping.Keys)
            {
                // Lazy query of the object's cells on open days. It is evaluated again in each
                // loop below and in glaetten.
                var values = this.working[lOrgId].Where(x => !this.defaultIgnoreList.Contains(x.Datum));
                if (this.working.getSumme(lOrgId) > 0)
                {
                    // If any comparison layer has values for this object, each day is weighted by
                    // the object's own adjusted average. Otherwise the adjusted day total over all
                    // objects is used as the pattern.
                    bool multistandortVergleich = this.getCompareLayers(pMode).Any(x => x.getSumme(lOrgId) > 0);
                    Dictionary<DateTime, decimal> weightings = new Dictionary<DateTime, decimal>();
                    foreach (var lEntry in values)
                    {
                        if (multistandortVergleich)
                        {
                            weightings.Add(lEntry.Datum, this.getCompareAdjustedAverage(pMode, lEntry.ObjektId, lEntry.Datum));
                        }
                        else
                        {
                            weightings.Add(lEntry.Datum, this.getCompareAdjustedAverage(pMode, lEntry.Datum));
                        }
                    }
                    // The working total includes closed days. The scaling below moves that whole
                    // total onto the open days, and the closed days are set to 0.
                    var lComparableTotal = weightings.Values.Sum();
                    var workingTotal = this.working.getSumme(lOrgId);
                    if (lComparableTotal != 0)
                    {
                        // Example: working total 10000 and weights summing 8000 give factor 1.25,
                        // so a day weighted 400 becomes 500.
                        decimal workingFactor = workingTotal / lComparableTotal;
                        foreach (var lEntry in values)
                        {
                            decimal lRefencedValue = weightings[lEntry.Datum];
                            lEntry.Wert = lRefencedValue * workingFactor;
                        }
                        foreach (var lDefaultIgnore in this.working[lOrgId].Where(x => this.defaultIgnoreList.Contains(x.Datum)))
                        {
                            lDefaultIgnore.Wert = 0;
                        }
                        // glaetten keeps each week's sum and redistributes it by weekday using the
                        // comparison weeks within the margin.
                        this.glaetten(pMode, lOrgId, values, pGlaettWochenMargen);
                    }
                }
                else if (pGlaettWochenMargen == 0)
                {
                    // For an empty object each open day takes the value of the first comparison
                    // layer, in list order, that has a nonzero value for that date. It stays 0 if
                    // none has.
                    foreach (var lEntry in values)
                    {
                        var compareLayers = this.getCompareLayers(pMode);
                        foreach (var cmpLayer in compareLayers)
                        {

                            lEntry.Wert = cmpLayer.getWert(lEntry.Datum, lOrgId);
                            if (lEntry.Wert != 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Rounding runs after all objects are done, so sums are no longer preserved exactly.
            this.round(roundToNearest);

            this.working.clearCache();
        }

        /// <summary>
        /// For each week of object i, keeps the week's working sum and splits it over the cells in
        /// pL by the smoothed weekday shares.
        /// </summary>
        private void glaetten(PlanVergleichMode pMode, int i, IEnumerable<PlanEinheit> pL, int wochenMargin)
        {
            var workingWeeksums = this.working.getWochenSummen(i);
            // getWochenSummen returning no weeks means there is nothing to smooth, and this is
            // treated as an error.
            if (workingWeeksums.Count == 0)
            {
                throw new ApplicationException("Keine Vergleichswochen?");
            }
            var minWochennr = workingWeeksums.Keys.Min();
            var maxWochennr = workingWeeksums.Keys.Max();
            // Weeks are visited from the smallest to the largest number. Each week number in
            // between must be present in workingWeeksums.
            for (Week wochenNr = minWochennr; wochenNr <= maxWochennr; wochenNr++)
            {
                decimal workingWeeksum = workingWeeksums[wochenNr];
                var peOfWeek = pL.Where(x => x.Woche == wochenNr);
                // The cells in pL must account for the whole week sum. Closed days are 0 at this
                // point, so leaving them out of pL does not change the sum.
                if (workingWeeksum != peOfWeek.Sum(x => x.Wert))
                {
                    throw new InvalidOperationException("Fehler beim glätten der automatischen Feinplanung. Summen passen nicht zusammen");
                }
                var dayOfWeekVerteilung = this.calculateWochentagverteilungGeglaettet(pMode, i, workingWeeksums, wochenNr, peOfWeek, wochenMargin);
                var totalDOW = dayOfWeekVerteilung.Values.Sum();
                foreach (var pe in peOfWeek)
                {

                    // Example: weekday shares Mon 1, Tue 1, Sat 2 and a week sum of 7000 give Mon
                    // 1750, Tue 1750, Sat 3500. If all shares are 0, every cell of the week
                    // becomes 0.
                    if (totalDOW > 0)
                    {
                        pe.Wert = dayOfWeekVerteilung[pe.Datum.DayOfWeek] / totalDOW * workingWeeksum;
                    }
                    else
                    {
                        pe.Wert = 0;
                    }
                }
            }
        }

        /// <summary>
        /// For each weekday present in the week, returns the average positive value of that weekday
        /// in the comparison layers over the weeks from wochenNr - margin to wochenNr + margin.
        /// Each value is scaled by its layer's correction factor.
        /// </summary>
        private Dictionary<DayOfWeek, decimal> calculateWochentagverteilungGeglaettet(PlanVergleichMode pMode, int pObjectId, Dictionary<Week, decimal> workingWeeksums, Week wochenNr, IEnumerable<PlanEinheit> peOfWeek, int margin)
        {
            Dictionary<DayOfWeek, decimal> res = new Dictionary<DayOfWeek, decimal>();
            // The window is clamped to the first and last week of the working plan. Example:
            // margin 1 around week 10 covers weeks 9 to 11.
            var vergleichwocheStart = wochenNr - margin;
            var vergleichwocheStop = wochenNr + margin;
            if (vergleichwocheStart < workingWeeksums.Keys.Min())
            {
                vergleichwocheStart = workingWeeksums.Keys.Min();
            }
            if (vergleichwocheStop > workingWeeksums.Keys.Max())
            {
                vergleichwocheStop = workingWeeksums.Keys.Max();
            }
            foreach (DayOfWeek dow in peOfWeek.Select(x => x.Datum.DayOfWeek))
            {
                int normalisierungExponent = 0;
                decimal wert = default(decimal);
                var allLayers = this.getCompareLayers(pMode);
                foreach (var cmpLayer in allLayers)
                {
                    decimal layerKorrekturFaktor = this.getCompareLayersKorrekturFaktor(cmpLayer);
                    // The object's own cells are used if any layer has values for it, otherwise
                    // all cells of the layer. Zero values are left out of the average.
                    var relevant = (allLayers.Any(y => y.getSumme(pObjectId) > 0) ? cmpLayer[pObjectId] : cmpLayer.getAll())
                        .Where(x => x.Woche >= vergleichwocheStart && x.Woche <= vergleichwocheStop)
                        .Where(x => x.Datum.DayOfWeek == dow)
                        .Where(x => x.Wert > 0);

                    // Layers with no positive total add neither value nor count, because their
                    // correction factor would be 0.
                    if (cmpLayer.getSumme() > 0)
                    {
                        wert += relevant.Sum(x => x.Wert * layerKorrekturFaktor);
                        normalisierungExponent += relevant.Count();
                    }
                }
                // Example: Mondays of 300, 330 and 270 with factor 1 give 900 / 3 = 300. With no
                // qualifying cells the share is 0.
                res.Add(dow, normalisierungExponent > 0 ? wert / normalisierungExponent : 0);
            }
            return res;
        }
        /// <summary>
        /// Lists every date from pStart to pStop on which the departments' branch has no opening
        /// entry or is closed for the whole day.
        /// </summary>
        public static List<DateTime> getDefaultIgnoreDates(DatenZentrum pDatasource, DateTime pStart, DateTime pStop, IEnumerable<BOAbteilung> pAbteilungen)
        {
            List<DateTime> lRes = new List<DateTime>();
            // SingleOrDefault throws InvalidOperationException if the departments belong to more
            // than one branch.
            var workingFiliale = pAbteilungen.Select(x => x.Filiale).Distinct().SingleOrDefault();
            var res = workingFiliale.OeffnungszeitenProxyNeu();
            for (DateTime lToday = pStart; lToday <= pStop; lToday = lToday.AddDays(1))
            {
                var oeffnungsZeit = res[lToday].SingleOrEmpty();
                // A missing opening entry counts as closed, so the date is ignored too.
                if (oeffnungsZeit?.GanzerTagGeschlossen ?? true)
                {
                    lRes.Add(lToday);
                }
            }
            return lRes;
        }
        /// <summary>
        /// ToDictionary throws ArgumentException if two departments share an ID.
        /// </summary>
        private static Dictionary<int, string> abteilungenToSpaltenDictionary(IEnumerable<BOAbteilung> pAbteilungen)
        {
            return pAbteilungen.ToDictionary(x => x.ID, y => y.Bezeichnung);
        }
    }

}
