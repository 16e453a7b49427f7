/*
 * Plans daily part counts (TeilePlan) for each department across the Start–Stop range, building on
 * PlanungFein, which holds the original layer, the compare layers and the change tracking. The
 * constructor adds one pair of compare layers for each selected past year. Each pair maps every
 * current day to a comparable date, once by weekday and once by day of year, and fills the day
 * from that date's department allocation: the planned count if the date has not passed yet, the
 * achieved count otherwise. RefreshOriginal loads the current range's planned and achieved counts.
 * SaveImp writes changed values back as updates or inserts.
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
    public class PlanungAbteilungsTeile : PlanungFein
    {
        public PlanungAbteilungsTeile(DatenZentrum pDatasource,
                                      DateTime pStart,
                                      DateTime pStop,
                                      List<BOAbteilung> pAbteilungen,
                                      int pVergleichsjahre,
                                      bool skip2020,
                                      bool skip2021,
                                      bool skip2022)
            : base(pStart, pStop, pAbteilungen, pDatasource)
        {
            // Year offsets run from -1 to -pVergleichsjahre, and a year is left out only when its
            // skip flag is set and it equals Start.Year plus the offset. Example: Start in 2024,
            // three comparison years, skip2021 set: offsets -1 (2023) and -2 (2022) are added and
            // -3 (2021) is dropped, giving the captions "Vgl. 1 Jahr" and "Vgl. 2 Jahr".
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
        /// Fetches the department allocations for the current range and selected departments;
        /// RefreshOriginal and SaveImp search this list by date and department ID.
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
            // The fetch window runs from the comparable date of Start to that of Stop, so
            // allocations and branch comments are loaded once per layer and then searched in
            // memory for each day.
            var referenzTag = pMode.getVergleichbar(this.Start, pJahrKorrektur);
            var stop = pMode.getVergleichbar(this.Stop, pJahrKorrektur);
            var compareLayer = this.CreateCompareLayer(pCaption, pMode);

            var einteilungenAbteilung = this.datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(referenzTag, stop, this.abteilungen)).Values.ToList();
            var kommentareAbteilung = this.datasource.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(referenzTag, stop)).Values.ToList();

            foreach (var abteilung in this.abteilungen)
            {
                var abteilungsId = abteilung.ID;

                // The loop walks the current dates, so each cell is keyed by today's department
                // and date, while VergleichDatum records which past day fills it.
                for (DateTime datum = this.Start; datum <= this.Stop; datum = datum.AddDays(1))
                {
                    var planEinheit = compareLayer[abteilungsId, datum];
                    planEinheit.VergleichDatum = pMode.getVergleichbar(datum, pJahrKorrektur);
                    var einteilung = einteilungenAbteilung.FirstOrDefault(x => x.Datum == planEinheit.VergleichDatum && x.Abteilung.ID == abteilungsId);
                    // A department comment takes precedence; only when it is missing or empty is
                    // the branch comment for the same date and branch used, wrapped in
                    // parentheses.
                    var kommentar = (einteilung?.Kommentar) ?? String.Empty;
                    if (String.IsNullOrEmpty(kommentar))
                    {
                        var k = kommentareAbteilung.FirstOrDefault(x => x.Datum == planEinheit.VergleichDatum && x.Filiale.ID == abteilung.Filiale.ID);
                        kommentar = k != null && !String.IsNullOrEmpty(k.Kommentar) ? $"({k.Kommentar})" : String.Empty;
                    }

                    // Comparable dates at or after the current moment take the planned count, and
                    // the comment gets the "! Planwert !" marker; a missing allocation yields 0 in
                    // both branches.
                    if (planEinheit.VergleichDatum >= DateTime.Now)
                    {
                        planEinheit.Wert = einteilung?.TeilePlan ?? 0;
                        planEinheit.Kommentar = $"! Planwert !{(String.IsNullOrEmpty(kommentar) ? String.Empty : $" {kommentar}")}";
                    }
                    else
                    {
                        planEinheit.Wert = einteilung?.TeileErreicht ?? 0;
                        planEinheit.Kommentar = kommentar;
                    }
                }
            }
            // The layer is registered only after all its cells are filled.
            this.compareLayeri.Add(compareLayer);
        }

        /// <summary>
        /// Both modes share the caption, so one comparison year yields two layers that differ only
        /// in how dates are mapped.
        /// </summary>
        public void addCompareYear(int pJahrKorrektur, string pCaption)
        {
            this.addCompareYearByMode(pJahrKorrektur, pCaption, PlanVergleichMode.DayOfWeek);
            this.addCompareYearByMode(pJahrKorrektur, pCaption, PlanVergleichMode.DayOfYear);
        }

        protected override void RefreshOriginal()
        {
            // The base refresh runs first; the loop below then sets every cell's plan value,
            // achieved count and comment, using 0 where no allocation exists.
            base.RefreshOriginal();
            var originalEinteilungen = this.cacheAbteilungsEinteilungenImZeitraum();
            var kommentareAbteilung = this.datasource.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(this.Start, this.Stop)).Values.ToList();

            foreach (var abteilungsId in this.abteilungen.Select(x => x.ID))
            {
                DateTime datum = this.Start;
                while (datum <= this.Stop)
                {
                    var planEinheit = this.original[abteilungsId, datum];

                    var einteilung = originalEinteilungen.FirstOrDefault(x => x.Datum == datum && x.Abteilung.ID == abteilungsId);
                    planEinheit.Wert = einteilung?.TeilePlan ?? 0;
                    planEinheit.InfoWertErreicht = einteilung?.TeileErreicht ?? 0;
                    planEinheit.Kommentar = einteilung?.Kommentar ?? String.Empty;
                    if (String.IsNullOrEmpty(planEinheit.Kommentar))
                    {
                        // Only IDs are iterated here, so the department is looked up in the data
                        // center to reach its branch.
                        var abteilung = this.datasource.Abteilungen[abteilungsId];
                        var k = kommentareAbteilung.FirstOrDefault(x => x.Datum == datum && x.Filiale.ID == abteilung.Filiale.ID);
                        planEinheit.Kommentar = k != null && !String.IsNullOrEmpty(k.Kommentar) ? $"({k.Kommentar})" : String.Empty;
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
                // Changed cells are matched to stored allocations by date and department ID; a
                // match is marked changed and queued for update, otherwise a new allocation is
                // queued for insert.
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
                // Counts are stored as whole numbers, rounding halves away from zero, e.g. 12.5
                // becomes 13 and 12.4 becomes 12.
                einteilung.TeilePlan = (int)Math.Round(item.Wert, 0, MidpointRounding.AwayFromZero);
            }

            // Updates run before inserts within one scope, and Complete is called only after both
            // writes have returned.
            using (var tr = new TransactionScopeWithFinalEvent(datasource, updateElemente, insertElemente))
            {
                this.datasource.EinteilungAbteilung.InDBUpdaten(updateElemente);
                this.datasource.EinteilungAbteilung.AddRangeInklInDBNeuAnlegen(insertElemente);
                tr.Complete();
            }
            // The counts tell matched from newly created allocations, not whether a stored value
            // actually differed.
            return $"Es wurden {updateElemente.Count} Abteilungsumsätze aktualisiert und {insertElemente.Count} erstmalig hinterlegt.";
        }
    }
}
