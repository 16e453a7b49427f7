/*
 * Builds a daily planning grid of department hours: planned hours from the department's day
 * entries, comparison layers from earlier years, and ways to derive new working values from
 * planned revenue or pieces. The constructor adds the comparison layers, and each layer is filled
 * at once from department, branch and employee entries in a shifted date range. RefreshOriginal
 * fills the original layer for the current range. The derive methods write into the working layer
 * and then round it. SaveImp writes changed cells back as the Planstunden of department day
 * entries, updating existing entries and creating missing ones.
 */
using Personaleinsatzplaner.BusinessModell;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung
{
    /// <summary>
    /// Grid cells are addressed by department ID and day; the base class provides the original,
    /// working and comparison layers, plus Start, Stop, abteilungen, datasource and tageprofile.
    /// </summary>
    public class PlanungAbteilungstunden : PlanungFein
    {
        /// <summary>
        /// The 2020, 2021 and 2022 flags drop those comparison years without adding earlier years
        /// to replace them.
        /// </summary>
        public PlanungAbteilungstunden(DatenZentrum pDatasource,DateTime pStart, DateTime pStop, List<BOAbteilung> pAbteilungen, int pVergleichsjahre, bool skip2020, bool skip2021, bool skip2022)
            : base(pStart, pStop, pAbteilungen, pDatasource)
        {
            // Offset i becomes year correction -i. For example, with three comparison years and
            // skip2022 set, if pStart.Year - 2 is 2022, only offsets -1 and -3 are added.
            for (int i = 1; i <= pVergleichsjahre; i++)
            {
                if (skip2020 && pStart.Year - i == 2020) continue;
                if (skip2021 && pStart.Year - i == 2021) continue;
                if (skip2022 && pStart.Year - i == 2022) continue;
                // Each offset produces two layers with the same caption, because addCompareYear
                // adds both comparison modes.
                addCompareYear(i*-1, string.Format("Vgl. {0} Jahr",i));
            }
        } 

        /// <summary>
        /// Fills one comparison layer for the Start..Stop days. Each day is mapped by pMode to its
        /// comparable day pJahrKorrektur years away, and the values are read from that day.
        /// </summary>
        private void addCompareYearByMode(int pJahrKorrektur, string pCaption, PlanVergleichMode pMode)
        {
            // The layer is created before it is filled and is added to compareLayeri only at the
            // very end.
            DatumMulticolumnCompareLayer layer = CreateCompareLayer(pCaption, pMode);
            // The shifted range only limits which entries are loaded. Each day's comparable date
            // is mapped again inside the loop.
            DateTime Start2 = pMode.getVergleichbar(Start, pJahrKorrektur);
            DateTime Stop2 = pMode.getVergleichbar(Stop, pJahrKorrektur);

            // Branch entries are loaded for all branches and grouped by branch, because each
            // department falls back to its own branch's comment.
            ILookup<BOFiliale, BOEinteilungFiliale> dicFilEinteilung = datasource.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(Start2,Stop2)).Select(x => x.Value).ToList().ToLookup(x=>x.Filiale);
            ILookup<BOAbteilung, BOEinteilungAbteilung> dicAbtEinteilung = datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(Start2, Stop2, abteilungen)).Select(x=>x.Value).ToList().ToLookup(x => x.Abteilung);
            // Employee day entries are not limited by the department filter, so they are limited
            // to the selected departments here. Only statuses counted as Leistungszeit add hours.
            ILookup<BOAbteilung, BOEinteilungMitarbeiterTag> dicAbtMitEinteilung = datasource.EinteilungMitarbeiterTag.get(new FilterBetweenDate<BOEinteilungMitarbeiterTag>(Start2, Stop2))
                                                                                                                    .Select(x => x.Value)
                                                                                                                    .Where(x => abteilungen.Contains(x.Mitarbeiter.Abteilung))
                                                                                                                    .Where(x => x.Status.Leistungszeit)
                                                                                                                    .ToLookup(x => x.Mitarbeiter.Abteilung);
            // Employee hour entries are already limited to the departments by the filter. Only
            // Leistungszeit statuses are kept.
            ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> dicAbtMitStunde = datasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDateDepartments<BOEinteilungMitarbeiterStunde>(Start2, Stop2, abteilungen))
                                                                                                                         .Select(x => x.Value)
                                                                                                                         .Where(x => x.Status.Leistungszeit)
                                                                                                                         .ToLookup(x => x.Abteilung);
            foreach (BOAbteilung a in abteilungen)
            {
                // An ILookup returns an empty sequence for a missing key. So a department or day
                // without entries gives a sum of 0 and a null FirstOrDefault, with no exception.
                ILookup<DateTime, BOEinteilungFiliale> dcFil = dicFilEinteilung[a.Filiale].ToLookup(x => x.Datum);
                ILookup<DateTime, BOEinteilungAbteilung> dcAbt = dicAbtEinteilung[a].ToLookup(x => x.Datum);
                ILookup<DateTime, BOEinteilungMitarbeiterTag> dcAbtMit = dicAbtMitEinteilung[a].ToLookup(x => x.Datum);
                ILookup<DateTime, BOEinteilungMitarbeiterStunde> dcAbtMitStunde = dicAbtMitStunde[a].ToLookup(x => x.Datum);
                for (DateTime d = Start; d <= Stop; d = d.AddDays(1))
                {
                    PlanEinheit t = layer[a.ID, d];
                    // The comparable date is stored on the cell, so the cell can show which day
                    // its value came from.
                    t.VergleichDatum = pMode.getVergleichbar(d, pJahrKorrektur);
                    BOEinteilungAbteilung eA = dcAbt[t.VergleichDatum].FirstOrDefault();
                    // The department's comment takes precedence. The branch comment is used only
                    // when the department comment is missing or empty, and it is wrapped in
                    // parentheses to mark where it came from.
                    String kommentar = eA != null ? eA.Kommentar : string.Empty;
                    if (string.IsNullOrEmpty(kommentar))
                    {
                        BOEinteilungFiliale eF = dcFil[t.VergleichDatum].FirstOrDefault();
                        kommentar = eF != null && !string.IsNullOrEmpty(eF.Kommentar) ? string.Format("({0})",eF.Kommentar) :  string.Empty;
                    }

                    // A comparable day that is not yet in the past has no actual hours. The
                    // planned hours are shown instead and marked in the comment.
                    if (t.VergleichDatum >= DateTime.Now)
                    {
                        t.Wert = eA != null ? eA.Planstunden : 0;
                        t.Kommentar = string.Format("! Planwert ! {0}", kommentar);
                    }
                    else
                    {
                        // Actual hours are day entries (by GetStundenWert) plus hour entries (by
                        // StundenWert), both limited to Leistungszeit.
                        t.Wert = dcAbtMit[t.VergleichDatum].Sum(x => x.GetStundenWert())
                             + dcAbtMitStunde[t.VergleichDatum].Sum(x => x.StundenWert);
                        t.Kommentar = kommentar;
                    }

                    // Only hour entries whose status is Hauptstatus count as sales hours for the
                    // revenue-per-hour figure.
                    decimal haupt = dcAbtMitStunde[t.VergleichDatum].Where(x => x.Status.Hauptstatus).Sum(x => x.StundenWert);
                    // Both guards prevent division by zero and skip days without revenue. For
                    // example, UmsatzErreicht 1200 over 8 main hours gives 150.
                    if (eA != null && eA.UmsatzErreicht > 0 && haupt > 0)
                        t.InfoUmsatzProVKStundeErreicht = (eA.UmsatzErreicht / haupt).RoundToInt();
                }
            }
            compareLayeri.Add(layer);
        }


        /// <summary>
        /// Adds the DayOfWeek layer first and then the DayOfYear layer, so the layers appear in
        /// that order in compareLayeri.
        /// </summary>
        public void addCompareYear(int pJahrKorrektur, string pCaption)
        {
            addCompareYearByMode(pJahrKorrektur,pCaption, PlanVergleichMode.DayOfWeek);
            addCompareYearByMode(pJahrKorrektur, pCaption, PlanVergleichMode.DayOfYear);
        }


        /// <summary>
        /// Calls the base class first, then overwrites Wert, InfoWertErreicht, Kommentar and the
        /// revenue per hour of each original cell for the real Start..Stop days, without any year
        /// shift.
        /// </summary>
        protected override void RefreshOriginal()
        {
            base.RefreshOriginal();
            ILookup<BOAbteilung, BOEinteilungAbteilung> dicAbtEinteilung = datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(Start, Stop, abteilungen)).Select(x => x.Value).ToList().ToLookup(x => x.Abteilung);
            ILookup<BOFiliale, BOEinteilungFiliale> dicFilEinteilung = datasource.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(Start, Stop)).Select(x => x.Value).ToList().ToLookup(x => x.Filiale);
            ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> dicAbtMitStunde = datasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDateDepartments<BOEinteilungMitarbeiterStunde>(Start, Stop, abteilungen))
                                                                                            .Select(x => x.Value)
                                                                                            .Where(x => x.Status.Leistungszeit)
                                                                                            .ToLookup(x => x.Abteilung);
            foreach (BOAbteilung a in abteilungen)
            {
                // Unlike the comparison layers, no employee day entries are loaded here. Actual
                // hours come from hour entries only.
                ILookup<DateTime, BOEinteilungAbteilung> dcAbt = dicAbtEinteilung[a].ToLookup(x => x.Datum);
                ILookup<DateTime, BOEinteilungFiliale> dcFil = dicFilEinteilung[a.Filiale].ToLookup(x => x.Datum);
                ILookup<DateTime, BOEinteilungMitarbeiterStunde> dcAbtMitStunde = dicAbtMitStunde[a].ToLookup(x => x.Datum);
                for (DateTime d = Start; d <= Stop; d = d.AddDays(1))
                {
                    PlanEinheit t = original[a.ID, d];
                    BOEinteilungAbteilung eA = dcAbt[d].FirstOrDefault();
                    // Days without a department entry get 0 planned hours.
                    t.Wert = eA != null ? eA.Planstunden : 0;
                    // InfoWertErreicht holds the actual Leistungszeit hours next to the plan value
                    // in Wert.
                    t.InfoWertErreicht = dcAbtMitStunde[d].Sum(x => x.StundenWert);
                    t.Kommentar = eA != null ? eA.Kommentar : string.Empty;
                    if (string.IsNullOrEmpty(t.Kommentar))
                    {
                        BOEinteilungFiliale eF = dcFil[d].FirstOrDefault();
                        t.Kommentar = eF != null && !string.IsNullOrEmpty(eF.Kommentar) ? string.Format("({0})", eF.Kommentar) : string.Empty;
                    }

                    // Uses the same revenue-per-main-hour rule as the comparison layers, but on
                    // the same day rather than a shifted one.
                    decimal haupt = dcAbtMitStunde[d].Where(x => x.Status.Hauptstatus).Sum(x => x.StundenWert);
                    if (eA != null && eA.UmsatzErreicht > 0 && haupt > 0)
                        t.InfoUmsatzProVKStundeErreicht = (eA.UmsatzErreicht / haupt).RoundToInt();
                }
            }
        }


        /// <summary>
        /// Bundles the four inputs that the derive methods take: a rate for minimum staffing, a
        /// rate for extra staff, and a sample status and employee for surcharge-aware hour
        /// crediting.
        /// </summary>
        public class DeriveStundenFromUmsatzParam
        {
            [Description("Leistung die von Mindestbesetzung ordentlich erbracht werden kann (muss auch Nebentätigkeiten erfüllen und Kassieren)")]
            [DisplayName("€/Stunde Mindest")]
            public int StundenleistungDerMinimalbesetzung { get; set; }
            /// <summary>
            /// Following this description, a value of 0 makes the derive methods compute the
            /// extra-staff rate from the current working total instead of using a fixed rate.
            /// </summary>
            [Description("Leistung die von zusätzlichen Mitarbeitern bei höherer Kundenanzahl ordentlich erreicht wird (Ma kann sich auf VK konzentrieren)\n0 führt dazu, dass Vorgegebene Gesamt-Summe ausgeschöpft wird, andernfalls wird Gesamt-Summe auf berechneten Bedarf gesetzt!")]
            [DisplayName("€/Stunde Zusatz")]
            public int StundenleistungDerZusatzverkaeufer { get; set; }
            [Description("Benötigt um Zuschläge (zB Samstag Nachmittag in Österreich) mitzuberücksichtigen.")]
            [DisplayName("Beispiel Status")]
            [Category("Zuschlagsbasis")]
            public BOEinteilungStatus BeispielStatus { get; set; }
            [Description("Benötigt um Zuschläge (zB Samstag Nachmittag in Österreich) mitzuberücksichtigen.")]
            [DisplayName("Beispiel Mitarbeiter")]
            [Category("Zuschlagsbasis")]
            public BOMitarbeiter BeispielVerkaeufer { get; set; }
        }

        /// <summary>
        /// Beispiel: Wien, Mo-Do Umsatz, Di-Do 2 Verkäufer, Sa,Mo,Fr 3 Verkäufer, So 4 Verkäufer
        /// </summary>
        /// <param name="avgStundenleistungMindestperson"></param>
        /// <param name="avgStundenleistungZusatzperson"></param>
        /// <param name="status"></param>
        /// <param name="mitarbeiter"></param>
        public void deriveFromPlanumsatz(int avgStundenleistungMindestperson, int avgStundenleistungZusatzperson, BOEinteilungStatus status, BOMitarbeiter mitarbeiter)
        {
            // Only days that have a department entry are recalculated. Working cells on days
            // without an entry keep their value.
            ILookup<BOAbteilung, BOEinteilungAbteilung> dicAbtEinteilung = datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(Start, Stop, abteilungen)).Select(x => x.Value).ToList().ToLookup(x => x.Abteilung);
            foreach (BOAbteilung a in abteilungen)
            {
                // sumbisher is the department's current working total. Together with summini, it
                // gives the hours available beyond minimum staffing.
                decimal sumbisher = working.getSumme(a.ID);
                // Minimum hours are subtracted only for days with planned revenue, because only
                // those days get minimum staffing below.
                decimal summini = dicAbtEinteilung[a].Sum(x=> x.UmsatzPlan > 0 ? tageprofile[a][x.Datum].MindestStunden : 0);
                decimal sumneu = sumbisher - summini; //abzüglich Mindestbesetzung
                decimal sumumsatz = dicAbtEinteilung[a].Sum(x => getUmsatzUeberMiniAbdeckung(x, avgStundenleistungMindestperson));
                // With a fixed extra rate, that rate is used directly. Otherwise the rate is
                // implied as revenue per hour. For example, sumbisher 100, summini 40 and
                // sumumsatz 12000 give 12000 / 60 = 200, so the extra hours add up to the previous
                // 60.
                decimal avgStunden = avgStundenleistungZusatzperson > 0 ? avgStundenleistungZusatzperson : (sumneu != 0 ? sumumsatz/sumneu : 0);
                foreach (BOEinteilungAbteilung x in dicAbtEinteilung[a])
                {
                    PlanEinheit t = working[x.Abteilung.ID, x.Datum];
                    if (x.UmsatzPlan > 0)
                    {
                        // Minimum staffing is valued per interval of the day profile: headcount
                        // times the hours credited to the sample employee and status for that
                        // interval. Surcharges therefore raise the hours.
                        decimal stundenMindestbesetzung = tageprofile[a][x.Datum].Verlauf.Sum(y => y.Mindestbesetzung * BOEinteilungMitarbeiterStunde.erzeugeEinteilungenNachUeberstundentyp(mitarbeiter, x.Abteilung, x.Datum, y.Startzeit, y.Stopzeit, status,false, Program.Stamm).Sum(z => z.StundenAngerechnet));
                        // With a rate of 200, a day with 1000 revenue above minimum coverage gets
                        // 5 hours on top of its minimum staffing. A rate of 0 adds nothing.
                        t.Wert = stundenMindestbesetzung + (avgStunden != 0 ? getUmsatzUeberMiniAbdeckung(x, avgStundenleistungMindestperson) / avgStunden : 0);

                    }
                    else
                    {
                        // Days with an entry but no planned revenue are set to 0 hours.
                        t.Wert = 0;
                    }
                }
            }
            // Rounds the working values to steps of 0.01 after all departments are written.
            round(0.01M);
        }

        /// <summary>
        /// Funktioniert so wie deriveFromPlanumsatz jedoch auf Abteilungsebene.
        /// Es gibt aber: Wenn zB ein Dienstag Filialumsatz ist, aber nur im Schuhe Personal notwendig ist, dann wird dieser Umsatz keiner Abteilung zugeschrieben.
        /// Beispiel: Wien, Mo-Do Umsatz, Di-Do 2 Verkäufer, Sa,Mo,Fr 3 Verkäufer, So 4 Verkäufer
        /// Abteilung muss Filialebene sein, ansonsten kommen logikmäßig falsche Ergebnisse raus.
        /// </summary>
        /// <param name="avgStundenleistungMindestperson"></param>
        /// <param name="avgStundenleistungZusatzperson"></param>
        /// <param name="status"></param>
        /// <param name="mitarbeiter"></param>
        public void deriveFromPlanumsatzFiliale(int avgStundenleistungMindestperson, int avgStundenleistungZusatzperson, BOEinteilungStatus status, BOMitarbeiter mitarbeiter)
        {
            // Throws InvalidOperationException unless exactly one department is selected, because
            // all branch revenue is booked onto that one department.
            if (abteilungen.Count != 1) throw new InvalidOperationException("Ableitung vom Filialumsatz nur mögich, wenn einzelne Abteilung ausgewählt wurde.");
            BOAbteilung a = abteilungen.Single();
            // Loads the day entries of all sub-departments of the department's branch and groups
            // them by date. Each group's revenue is the branch total for that day.
            var lEAAA = datasource.EinteilungAbteilung.SelectE(Start, Stop, a.Filiale.GetSubAbteilungen(), true).GroupBy(x => x.Datum);
            decimal sumbisher = working.getSumme(a.ID);
            // A day counts as a revenue day if any sub-department has planned revenue on it.
            decimal summini = lEAAA.Sum(x => x.Any(z => z.UmsatzPlan > 0) ? tageprofile[a][x.Key].MindestStunden : 0);
            decimal sumneu = sumbisher - summini; //abzüglich Mindestbesetzung
            // The minimum coverage is computed for the selected department and subtracted once
            // from the summed branch revenue of the day.
            decimal sumumsatz = lEAAA.Sum(x => getUmsatzUeberMiniAbdeckungFilialumsatzbasiert(x, avgStundenleistungMindestperson,a,x.Key));
            
            decimal avgStunden = avgStundenleistungZusatzperson > 0 ? avgStundenleistungZusatzperson : (sumneu != 0 ? sumumsatz / sumneu : 0);
            foreach (var tag in lEAAA)
            {
                PlanEinheit t = working[a.ID, tag.Key];
                // Only dates that have at least one sub-department entry are visited. Other dates
                // keep their working value.
                if (tag.Any(x => x.UmsatzPlan > 0)) //setze nur teile auf null wenn für Filiale Umsätze gesetzt wurden
                {
                    // Same minimum-staffing valuation as deriveFromPlanumsatz, using the selected
                    // department's day profile.
                    decimal stundenMindestbesetzung = tageprofile[a][tag.Key].Verlauf.Sum(y => y.Mindestbesetzung * BOEinteilungMitarbeiterStunde.erzeugeEinteilungenNachUeberstundentyp(mitarbeiter, a, tag.Key, y.Startzeit, y.Stopzeit, status, false, Program.Stamm).Sum(z => z.StundenAngerechnet));
                    decimal umsatz = getUmsatzUeberMiniAbdeckungFilialumsatzbasiert(tag, avgStundenleistungMindestperson, a, tag.Key);
                    t.Wert = stundenMindestbesetzung + (avgStunden != 0 ? umsatz / avgStunden : 0);

                }
                else
                {
                    t.Wert = 0;
                }
            }
            round(0.01M);
        }

        /// <summary>
        /// Beispiel: Immer X Teile pro ZUSATZ-Wert Stunde
        /// </summary>
        /// <param name="avgStundenleistungMindestperson"></param>
        /// <param name="avgStundenleistungZusatzperson"></param>
        /// <param name="status"></param>
        /// <param name="mitarbeiter"></param>
        public void deriveFromPlanteile(int avgStundenleistungMindestperson, int avgStundenleistungZusatzperson, BOEinteilungStatus status, BOMitarbeiter mitarbeiter)
        {
            // Same procedure as deriveFromPlanumsatz, but with TeilePlan (pieces) in place of
            // revenue. The rates are therefore read as pieces per hour.
            ILookup<BOAbteilung, BOEinteilungAbteilung> dicAbtEinteilung = datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(Start, Stop, abteilungen)).Select(x => x.Value).ToList().ToLookup(x => x.Abteilung);
            foreach (BOAbteilung a in abteilungen)
            {
                decimal sumbisher = working.getSumme(a.ID);
                decimal summini = dicAbtEinteilung[a].Sum(x => x.TeilePlan > 0 ? tageprofile[a][x.Datum].MindestStunden : 0);
                decimal sumneu = sumbisher - summini; //abzüglich Mindestbesetzung
                // Pieces above minimum coverage are planned pieces minus minimum hours times the
                // minimum rate, never below 0.
                decimal sumTeile = dicAbtEinteilung[a].Sum(x => getTeileUeberMiniAbdeckung(x, avgStundenleistungMindestperson));
                decimal avgStunden = avgStundenleistungZusatzperson > 0 ? avgStundenleistungZusatzperson : (sumneu != 0 ? sumTeile / sumneu : 0);
                foreach (BOEinteilungAbteilung x in dicAbtEinteilung[a])
                {
                    PlanEinheit t = working[x.Abteilung.ID, x.Datum];
                    if (x.TeilePlan > 0)
                    {
                        decimal stundenMindestbesetzung = tageprofile[a][x.Datum].Verlauf.Sum(y => y.Mindestbesetzung * BOEinteilungMitarbeiterStunde.erzeugeEinteilungenNachUeberstundentyp(mitarbeiter, x.Abteilung, x.Datum, y.Startzeit, y.Stopzeit, status, false, Program.Stamm).Sum(z => z.StundenAngerechnet));
                        t.Wert = stundenMindestbesetzung + (avgStunden != 0 ? getTeileUeberMiniAbdeckung(x, avgStundenleistungMindestperson) / avgStunden : 0);

                    }
                    else
                    {
                        t.Wert = 0;
                    }
                }
            }
            // Rounds to quarter-hour steps, unlike the revenue-based methods, which round to 0.01.
            round(0.25M);
        }

        /// <summary>
        /// Liefert den Planumsatz des Tages abzüglich des Umsatzes, der bereits durch die Mindestbesetzung abgedeckt wird (nie negativ).
        /// </summary>
        /// <param name="x"></param>
        /// <param name="pAvgStundenleistung"></param>
        /// <returns></returns>
        private decimal getUmsatzUeberMiniAbdeckung(BOEinteilungAbteilung x,int pAvgStundenleistung)
        {
            // Uses the minimum hours from a freshly built MindestbesetzungUmsatzTagesverlauf for
            // the entry's department and day. For example, UmsatzPlan 2000 minus 10 hours times
            // 150 leaves 500; UmsatzPlan 1200 would leave 0.
            decimal umsatzSumme = x.UmsatzPlan - getUmsatzFuerMiniAbdeckung(x.Abteilung, x.Datum, pAvgStundenleistung);
            return umsatzSumme > 0 ? umsatzSumme : 0;
        }

        private static decimal getUmsatzFuerMiniAbdeckung(BOAbteilung a, DateTime d, int pAvgStundenleistung)
        {
            // Revenue that minimum staffing is expected to cover: the day's minimum hours times
            // the per-hour rate.
            return new MindestbesetzungUmsatzTagesverlauf(a, d).MindestStunden * pAvgStundenleistung;
        }

        private static decimal getUmsatzUeberMiniAbdeckungFilialumsatzbasiert(IEnumerable<BOEinteilungAbteilung> eAL, int pAvgStundenleistungMindestperson, BOAbteilung a, DateTime d)
        {
            // Sums all given entries' UmsatzPlan first, so several sub-departments share one
            // minimum-coverage deduction.
            decimal umsatzSumme = eAL.Sum(z => z.UmsatzPlan) - getUmsatzFuerMiniAbdeckung(a, d, pAvgStundenleistungMindestperson);
            return umsatzSumme > 0 ? umsatzSumme : 0;
        }

        private decimal getTeileUeberMiniAbdeckung(BOEinteilungAbteilung x, int pAvgStundenleistung)
        {
            // Pieces use the same deduction as revenue, so the minimum rate must be given in
            // pieces per hour here.
            decimal teileSumme = x.TeilePlan - getUmsatzFuerMiniAbdeckung(x.Abteilung, x.Datum, pAvgStundenleistung);
            return teileSumme > 0 ? teileSumme : 0;
        }

        /// <summary>
        /// Persists only changed cells. Each cell maps to the department entry with the same
        /// department ID and date.
        /// </summary>
        protected override string SaveImp()
        {
            IEnumerable<PlanEinheit> pe = getChanged();
            if (pe.Count() == 0) return "Es wurden keine Veränderungen gemacht";
            // All stored entries in the range are loaded and searched linearly for each changed
            // cell.
            var totalGeladen = datasource.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(Start, Stop, abteilungen)).Values;
            List<BOEinteilungAbteilung> l = new List<BOEinteilungAbteilung>();
            List<BOEinteilungAbteilung> k = new List<BOEinteilungAbteilung>();
            foreach (PlanEinheit z in pe)
            {
                var fuerUpdate = totalGeladen.FirstOrDefault(x => x.Abteilung.ID == z.ObjektId && x.Datum == z.Datum);
                if (fuerUpdate == null)
                {
                    // A missing entry is created with only date, department and planned hours set,
                    // and is inserted as new.
                    fuerUpdate = new BOEinteilungAbteilung() { Datum = z.Datum, Abteilung = datasource.Abteilungen[z.ObjektId] };
                    l.Add(fuerUpdate);
                }
                else
                {
                    // Existing entries are marked as changed so that they are written as updates.
                    fuerUpdate.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                    k.Add(fuerUpdate);
                }
                // Stores two decimals rounded away from zero, so 2.345 becomes 2.35.
                fuerUpdate.Planstunden = Math.Round(z.Wert, 2, MidpointRounding.AwayFromZero);
            }
            // Updates and inserts run inside one scope that receives both lists. Complete is
            // reached only if both writes return without an exception.
            using (BusinessModell.Mapper.TransactionScopeWithFinalEvent tS = new BusinessModell.Mapper.TransactionScopeWithFinalEvent(datasource, k, l))
            {
                datasource.EinteilungAbteilung.InDBUpdaten(k);
                datasource.EinteilungAbteilung.AddRangeInklInDBNeuAnlegen(l);
                tS.Complete();
            }
            // The message reports the number of updated entries first and the number of newly
            // created entries second.
            return string.Format("Es wurden {0} Abteilungsumsätze aktualisiert und {1} erstmalig hinterlegt.", k.Count,l.Count);
        }

        /// <summary>
        /// After the base derivation from the comparison layers, each day's minimum hours from the
        /// department's minimum staffing are applied to the working values, and the result is
        /// rounded.
        /// </summary>
        public override void deriveFromCompareables(decimal roundToNearest, UmsatzFeinplanung.PlanVergleichMode pMode, int pGlaettWochenMargen)
        {
            base.deriveFromCompareables(roundToNearest, pMode,pGlaettWochenMargen);
            foreach (BOAbteilung b in abteilungen)
            {
                MindestbesetzungZeitraum mbz = new MindestbesetzungZeitraum(b, this.Start, this.Stop);
                // Day profiles are passed in ascending order of MindestStunden. Each call uses the
                // whole period as its distribution range.
                foreach (MindestbesetzungUmsatzTagesverlauf x in mbz.Values.OrderBy(x => x.MindestStunden).ToList())
                    setMinimumValueExceptZero(b.ID, x.Tag, x.MindestStunden, Verteilbereich.GesamterZeitraum);
            }
            // Quarter-hour rounding runs last, after the minimum values are applied.
            round(0.25M);
        }
    }

    
}
