/*
 * Plans daily revenue (UmsatzPlan) for each department across the Start–Stop range, building on
 * PlanungFein, which holds the original layer, the compare layers and the change tracking. For
 * each selected past year, the constructor adds a compare layer mapped by weekday and one mapped
 * by day of year. Each cell shows the comparable date's planned revenue if that date has not
 * passed yet and its achieved revenue otherwise, plus a comment from the department or its branch.
 * Both the compare layers and the original layer also derive achieved revenue per worked hour from
 * clocked hours. SaveImp writes changed plan values back as updates or inserts.
 */
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using Tools.Database;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    public class PlanungAbteilungsUmsatz : PlanungFein
    {
        public PlanungAbteilungsUmsatz(DatenZentrum pDatasource,
                                       DateTime pStart,
                                       DateTime pStop,
                                       List<BOAbteilung> pAbteilungen,
                                       int pVergleichsjahre,
                                       bool skip2020,
                                       bool skip2021,
                                       bool skip2022)
            : base(pStart, pStop, pAbteilungen, pDatasource)
        {
            // Offsets run from -1 to -pVergleichsjahre, and a year is dropped only when its skip
            // flag is set and it equals Start.Year plus the offset. Example: Start in 2023, two
            // comparison years, skip2021 set: offset -1 (2022) is added and -2 (2021) is skipped,
            // leaving one caption, "Vgl. 1 Jahr".
            for (int i = 1; i <= pVergleichsjahre; i++)
            {
                if (!skip2020 || pStart.Year - i != 2020)
                {
                    if (!skip2021 || pStart.Year - i != 2021)
                    {
                        if (!skip2022 || pStart.Year - i != 2022)
                        {
                            this.addCompareYear(i * -1, $"Vgl. {i} Jahr");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the department allocations for the current range; RefreshOriginal and SaveImp
        /// search this list by date and department ID.
        /// </summary>
        private List<BOEinteilungAbteilung> cacheAbteilungsEinteilungenImZeitraum()
        {
            return datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(this.Start,
                                                                                                              this.Stop,
                                                                                                              abteilungen)).Values.ToList();
        }

        private void addCompareYearByMode(int pJahrKorrektur,
                                          string pCaption,
                                          PlanVergleichMode pMode)
        {
            // Allocations, branch comments and hours are all loaded for the window from the
            // comparable date of Start to that of Stop, then searched in memory for each cell.
            var referenzTag = pMode.getVergleichbar(this.Start, pJahrKorrektur);
            var stop = pMode.getVergleichbar(this.Stop, pJahrKorrektur);
            var compareLayer = this.CreateCompareLayer(pCaption, pMode);

            var einteilungenAbteilung = this.datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(referenzTag, stop, this.abteilungen)).Values.ToList();
            var kommentareAbteilung= this.datasource.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(referenzTag, stop)).Values.ToList();

            // Only entries whose status has Hauptstatus set count as worked hours. They are
            // grouped by the department object, so later lookups need a key that matches
            // x.Abteilung.
            var stempelungenLookup = this.datasource.EinteilungMitarbeiterStunde.SelectE(referenzTag,
                                                                                         stop,
                                                                                         this.abteilungen).Where(x => x.Status.Hauptstatus)
                                                                                         .ToLookup(x => x.Abteilung);

            foreach (var abteilung in this.abteilungen)
            {
                var abteilungsId = abteilung.ID;

                // The key comes from Program.Stamm rather than the loop variable; a department
                // with no hours yields an empty group, which is then grouped by date.
                var grouped =  stempelungenLookup[Program.Stamm.Abteilungen[abteilungsId]].ToLookup(x => x.Datum);

                for (DateTime datum = this.Start; datum <= this.Stop; datum = datum.AddDays(1))
                {
                    var planEinheit = compareLayer[abteilungsId, datum];
                    planEinheit.VergleichDatum = pMode.getVergleichbar(datum, pJahrKorrektur);
                    var einteilung = einteilungenAbteilung.FirstOrDefault(x => x.Datum == planEinheit.VergleichDatum && x.Abteilung.ID == abteilungsId);
                    // A department comment takes precedence; only when it is empty is the branch
                    // comment for the same date used, wrapped in parentheses.
                    var kommentar = einteilung?.Kommentar ?? String.Empty;
                    if (String.IsNullOrEmpty(kommentar))
                    {
                        var k = kommentareAbteilung.FirstOrDefault(x => x.Datum == planEinheit.VergleichDatum && x.Filiale.ID == abteilung.Filiale.ID);
                        kommentar = k != null && !String.IsNullOrEmpty(k.Kommentar) ? $"({k.Kommentar})" : String.Empty;
                    }

                    // Comparable dates at or after the current moment show planned revenue with
                    // the "! Planwert !" marker; a missing allocation gives 0 in both branches.
                    if (planEinheit.VergleichDatum >= DateTime.Now)
                    {
                        planEinheit.Wert = einteilung?.UmsatzPlan ?? 0;
                        planEinheit.Kommentar = $"! Planwert !{(String.IsNullOrEmpty(kommentar) ? String.Empty : $" {kommentar}")}";
                    }
                    else
                    {
                        planEinheit.Wert = einteilung?.UmsatzErreicht ?? 0;
                        planEinheit.Kommentar = kommentar;
                    }


                    // Hours are summed for the comparable date, and a date without hours gives 0.
                    // The per-hour figure always uses achieved revenue, even when the cell shows a
                    // plan value; it is set only when an allocation exists and both revenue and
                    // hours are positive. Example: revenue 4500 over 36 hours gives 125.
                    var p = grouped[planEinheit.VergleichDatum].Sum(x => x.StundenDauer);
                    if (einteilung != null && einteilung.UmsatzErreicht > 0 && p > 0)
                    {
                        planEinheit.InfoUmsatzProVKStundeErreicht = (einteilung.UmsatzErreicht / p).RoundToInt();
                    }
                }
            }
            // The layer is registered only once all of its cells are filled.
            this.compareLayeri.Add(compareLayer);
        }

        /// <summary>
        /// One comparison year produces two layers under the same caption, one mapped by weekday
        /// and one by day of year.
        /// </summary>
        public void addCompareYear(int pJahrKorrektur, string pCaption)
        {
            this.addCompareYearByMode(pJahrKorrektur, pCaption, PlanVergleichMode.DayOfWeek);
            this.addCompareYearByMode(pJahrKorrektur, pCaption, PlanVergleichMode.DayOfYear);
        }

        protected override void RefreshOriginal()
        {
            // The base refresh runs first; the loop below then sets plan value, achieved revenue
            // and comment for every department and day, using 0 where no allocation exists.
            base.RefreshOriginal();
            var originalEinteilungen = this.cacheAbteilungsEinteilungenImZeitraum();
            var kommentareAbteilung = this.datasource.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(this.Start, this.Stop)).Values.ToList();

            // Hours are loaded for the current range with the same Hauptstatus filter and
            // department grouping as in the compare layers.
            var stempelungenLookup = datasource.EinteilungMitarbeiterStunde.SelectE(Start,
                                                                                    Stop,
                                                                                    abteilungen).Where(x => x.Status.Hauptstatus)
                                                                                    .ToLookup(x => x.Abteilung);
            foreach (var abteilungsId in this.abteilungen.Select(x => x.ID))
            {
                var grouped = stempelungenLookup[Program.Stamm.Abteilungen[abteilungsId]].ToLookup(x => x.Datum);
                DateTime datum = this.Start;
                while (datum <= this.Stop)
                {
                    var planEinheit = this.original[abteilungsId, datum];

                    var einteilung = originalEinteilungen.FirstOrDefault(x => x.Datum == datum && x.Abteilung.ID == abteilungsId);
                    planEinheit.Wert = einteilung?.UmsatzPlan ?? 0;
                    planEinheit.InfoWertErreicht = einteilung?.UmsatzErreicht ?? 0;
                    planEinheit.Kommentar = einteilung?.Kommentar ?? String.Empty;
                    if (String.IsNullOrEmpty(planEinheit.Kommentar))
                    {
                        // Only IDs are iterated here, so the department is looked up in the data
                        // center to reach its branch.
                        var abteilung = this.datasource.Abteilungen[abteilungsId];
                        var k = kommentareAbteilung.FirstOrDefault(x => x.Datum == datum && x.Filiale.ID == abteilung.Filiale.ID);
                        planEinheit.Kommentar = k != null && !String.IsNullOrEmpty(k.Kommentar) ? $"({k.Kommentar})" : String.Empty;
                    }

                    // When there is no allocation, no revenue or no hours,
                    // InfoUmsatzProVKStundeErreicht is not assigned in this loop.
                    var p = grouped[datum].Sum(x => x.StundenDauer);
                    if (einteilung != null && einteilung.UmsatzErreicht > 0 && p > 0)
                    {
                        planEinheit.InfoUmsatzProVKStundeErreicht = (einteilung.UmsatzErreicht / p).RoundToInt();
                    }
                    datum = datum.AddDays(1);
                }
            }
        }

        /// <summary>
        /// Returns a message in every case; when nothing changed, no data is loaded or written.
        /// </summary>
        protected override String SaveImp()
        {
            var planToSave = getChanged();
            if (planToSave.Count() == 0)
            {
                return "Es wurden keine Veränderungen gemacht";
            }

            var cacheEinteilungen = this.cacheAbteilungsEinteilungenImZeitraum();
            var insertElemente = new List<BOEinteilungAbteilung>();
            var updateElemente = new List<BOEinteilungAbteilung>();
            foreach (var item in planToSave)
            {
                // Changed cells are matched by date and department ID; a match is marked changed
                // for update, otherwise a new allocation is created for insert.
                var einteilung = cacheEinteilungen.FirstOrDefault(x => x.Datum == item.Datum && x.Abteilung.ID == item.ObjektId);
                if (einteilung == null)
                {
                    einteilung = new BOEinteilungAbteilung
                    {
                        Datum = item.Datum,
                        Abteilung = this.datasource.Abteilungen[item.ObjektId]
                    };
                    insertElemente.Add(einteilung);
                }
                else
                {
                    einteilung.DatenbankStatus = BOStatus.geaendert;
                    updateElemente.Add(einteilung);
                }
                // Revenue is rounded to two decimals with halves away from zero, e.g. 10.125
                // becomes 10.13.
                einteilung.UmsatzPlan = Math.Round(item.Wert, 2, MidpointRounding.AwayFromZero);
            }

            // Updates are written before inserts within one scope, and Complete is reached only
            // after both calls have returned.
            using (var tr = new TransactionScopeWithFinalEvent(datasource, updateElemente, insertElemente))
            {
                this.datasource.EinteilungAbteilung.InDBUpdaten(updateElemente);
                this.datasource.EinteilungAbteilung.AddRangeInklInDBNeuAnlegen(insertElemente);
                tr.Complete();
            }
            // The counts tell matched from newly created allocations, not whether a stored value
            // actually changed.
            return $"Es wurden {updateElemente.Count} Abteilungsumsätze aktualisiert und {insertElemente.Count} erstmalig hinterlegt.";
        }
    }
}
