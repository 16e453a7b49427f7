/*
 * Builds, for each calendar month in the requested range, one row per employee and selected
 * department with a positive share, holding average weekly hours, costs and output weighted by
 * that share. Planned department assignments for the whole range are loaded once. If asked, the
 * code first warns when departments of one branch have budgets on differing counts of entries.
 * Each month's rows are then labelled and coloured per department and per branch before being
 * appended to Ergebnis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static Personaleinsatzplaner.Presentation.Helper.Auswertungen.PersonalBedarfsPlan2;

namespace Personaleinsatzplaner.Berechnungen
{
    public class AbteilungsBesetzungFuerPBP
    {
        /// <summary>
        /// Filled only by the constructor, one month after another in date order.
        /// </summary>
        public List<AbteilungsBesetzungFuerPBPElement> Ergebnis = new List<AbteilungsBesetzungFuerPBPElement>();
        public AbteilungsBesetzungFuerPBP(DateTime pStart, DateTime pStop, HashSet<BOAbteilung> pAbteilungen, DatenZentrum pDatasource, decimal pAnwesenheitsfaktor, ParameterPBP2.Modus modus, bool msg)
        {
            // Four weeks form the sample window: normal hours are read over the first 28 days of a
            // month, and that sum is divided by 4 to get a weekly value.
            const int plausi_TageProWoche = 4;
            // Together with endOfMonth this widens the range to whole months, e.g. 15 Mar to 10
            // May becomes 1 Mar to 31 May.
            var startOfMonth = new DateTime(pStart.Year, pStart.Month, 1);
            var endOfMonth = new DateTime(pStop.Year, pStop.Month, 1).AddMonths(1).AddDays(-1);
            // Integer division: 1 Mar to 31 May is 92 days, giving 13 weeks. Above 52 weeks the
            // labels include the year.
            var WochenImAuswertungsZeitraum = ((endOfMonth.AddDays(1)-startOfMonth).Days)/7;

            // Loaded once and reused by the warning check and by the department and branch
            // averages.
            var listGeplanteEinteilungen = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDate<BOEinteilungAbteilung>(startOfMonth, endOfMonth),true,true).Values;

            if (msg)
            {
                // Überprüfung, ob für alle Abteilungen pro Filiale immer gleich viele Tage ein Stundenbudget hinterlegt wurde
                foreach (var grouped3EachFiliale in listGeplanteEinteilungen.Where(x => pAbteilungen.Contains(x.Abteilung) && x.Planstunden > 0).GroupBy(x => x.Abteilung.Filiale))
                {
                    // Counts, per department, the entries with Planstunden above zero.
                    var abt = grouped3EachFiliale.GroupBy(x => x.Abteilung)
                        .Select(x => new {Abteilung = x.Key, TageMitStundenbudget = x.Count()});

                    // The warning appears only when at least two departments of the branch have
                    // different counts.
                    if (abt.Select(x => x.TageMitStundenbudget).Distinct().Count() > 1)
                    {
                        System.Windows.Forms.MessageBox.Show($"Achtung, für die ausgewählten Abteilungen der Filiale {grouped3EachFiliale.Key.Bezeichnung} wurde an unterschiedlich vielen Tagen ein Stundenbudget hinterlegt. " +
                                                             $"Dies kann dazu führen, dass der Durchschnittswert für die Filiale nicht der Summe der Durchschnittswerte der Abteilungen entspricht.\n\n" +
                                                             $"Tage mit Stundenbudget > 0\n{string.Join("\n", abt.Select(x => $"{x.Abteilung}: {x.TageMitStundenbudget}"))}");
                    }
                }
            }
            

            // Runs once per month. Each month start lies before endOfMonth, the last day of the
            // final month.
            for (var groupAndMonthStart = startOfMonth;
                groupAndMonthStart < endOfMonth;
                groupAndMonthStart = groupAndMonthStart.AddMonths(1))
            {
                // Start plus 28 days, minus one day, gives the 28th day of the month. For a 28-day
                // February, monthStop equals monthStop2.
                var groupFirstWeek = groupAndMonthStart.AddDays( 7 * plausi_TageProWoche);
                var monthStop = groupFirstWeek.AddDays(-1);
                // The last calendar day of the month, used for costs, output and plan figures.
                var monthStop2 = groupAndMonthStart.AddMonths(1).AddDays(-1);

                // Liste der MA und Ihrer NormalStunden/DurchschnittsNormalstunden
                var l = new List<AbteilungsBesetzungFuerPBPElement>();
                foreach (var ma in pDatasource.Mitarbeiter.Values)
                {
                    // The entry at month start is kept only when its status is geaendert;
                    // otherwise the entry at the 28th day is used.
                    var ns = ma.GetNormalStundenEintragFuerTag(groupAndMonthStart);
                    if (ns.DatenbankStatus != Tools.Database.BOStatus.geaendert)
                    {
                        ns = ma.GetNormalStundenEintragFuerTag(monthStop);
                    }

                    // Employees without hours at the chosen date produce no rows.
                    if (ns.HatNormalstundenBzwArbeitszeitHinterlegt)
                    {
                        var mAbt = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungenMitAnteil(ma);
                        foreach (var abt in mAbt)
                        {
                            if (pAbteilungen.Contains(abt.Key))
                            {
                                // Example for WochenstundenAvg: 160 normal hours in the 28-day
                                // window with a share of 0.5 gives 160 × 0.5 / 4 = 20 hours per
                                // week. Costs and output use the full month.
                                if (abt.Value > 0)
                                {
                                    // Zeitraum bzw. Spalte kurzer darstellen für Datum über 52 Wochen
                                    var bo = new AbteilungsBesetzungFuerPBPElement
                                    {
                                        Zeitraum = WochenImAuswertungsZeitraum>52? groupAndMonthStart.ToString("MMM yy"):groupAndMonthStart.ToString("MMM"),
                                        StartDate = groupAndMonthStart,
                                        Fil = abt.Key.Filiale,
                                        Abt = abt.Key,
                                        Mitarbeiter = ma.Bezeichnung,
                                        Rolle = new Tools.Enums.EnumTypeConverter(typeof(RolleInnerhalbAbteilung)).ConvertToString(ma.AbteilungsRolle),
                                        WochenstundenAvg = BONormalstunden.GetNormalstundenFuerZeitraum(ma, groupAndMonthStart, monthStop, false) * abt.Value / plausi_TageProWoche,
                                        Stundenkosten = BONormalstunden.GetKostenFuerZeitraum(ma, groupAndMonthStart, monthStop2) * abt.Value,
                                        StundenleistungIst = BONormalstunden.GetIstLeistungFuerZeitraum(ma, groupAndMonthStart, monthStop2) * abt.Value * pAnwesenheitsfaktor,
                                        StundenleistungSoll = BONormalstunden.GetSollLeistungFuerZeitraum(ma, groupAndMonthStart, monthStop2) * abt.Value * pAnwesenheitsfaktor
                                    };
                                    l.Add(bo);
                                }
                            }
                        }
                    }
                }

                // Assignments of the current month only, grouped by department for the plan totals
                // below.
                var einteilungAbtDerWoche = listGeplanteEinteilungen.Where(x =>
                        x.Datum.IsBetweenII(groupAndMonthStart, monthStop2))
                    .ToLookup(x => x.Abteilung);
                foreach (var aG in l.GroupBy(x => x.Abt))
                {
                    // A lookup yields an empty sequence for a department without assignments, so
                    // its sums become 0.
                    var einteilungAbt = einteilungAbtDerWoche[aG.Key];
                    var WochenstundenAvg = aG.Sum(x => x.WochenstundenAvg);

                    // Minimalbesetzung anpassen
                    var mw = new MindestbesetzungZeitraum(aG.Key, startOfMonth.GetWeek().StartOfWeek, endOfMonth.GetWeek().StopOfWeek);

                    // Durchschnitt Wocheneinsätze je Woche im Auswertungszeitraum
                    var einteilungenAbt = listGeplanteEinteilungen.Where(x => x.Abteilung == aG.Key);
                    // Uses assignments from the whole range, not just this month, so the average
                    // is the same for every month. Example: 400 planned hours, factor 0.8 and 10
                    // weeks with a plan give 400 / 0.8 / 10 = 50 hours per week.
                    var einsatzJeWoche = einteilungenAbt
                        .GroupBy(x => x.Datum.GetWeek()).Where(x => x.Sum(y => y.Planstunden) > 0);
                    var anzahlWochenEinsaetze = einsatzJeWoche.Count();
                    // With no planned week the average is 0, which avoids dividing by zero.
                    var WochenstundenLautPlanAvg = anzahlWochenEinsaetze > 0
                        ? einteilungenAbt.Sum(x => x.Planstunden) / pAnwesenheitsfaktor / anzahlWochenEinsaetze
                        : 0;

                    // All rows of the department get one colour. The threshold is the minimum
                    // weekly hours of MindestbesetzungZeitraum, taken over the weeks spanning the
                    // whole range.
                    aG.ToList().ForEach(x =>
                    {
                        x.AbteilungsFarbmarkierung =
                            AbteilungsBesetzungFuerPBP.getFarbcodeHex(WochenstundenLautPlanAvg, WochenstundenAvg, mw.MindestStundenProWocheAvg);
                    });

                    // The Umsatz and Kosten modes get a fixed suffix. Otherwise the label shows
                    // the minimum when it exceeds the planned average, and the planned hours and
                    // ratio when it does not.
                    if (modus == ParameterPBP2.Modus.Umsatz)
                    {
                        aG.ToList().ForEach(x => x.Abteilung = x.Abt.Bezeichnung + " Kapazität");
                    }
                    else if (modus == ParameterPBP2.Modus.Kosten)
                    {
                        aG.ToList().ForEach(x => x.Abteilung = x.Abt.Bezeichnung + " Gehälter");
                    }
                    else if (mw.MindestStundenProWocheAvg > WochenstundenLautPlanAvg)
                    {
                        aG.ToList().ForEach(x => x.Abteilung = $"{x.Abt.Bezeichnung} (Min: {mw.MindestStundenProWocheAvg:0}/W = {mw.MindestStundenAvg:0.0}Ø)");
                    }
                    else
                    {
                        // Example: 50 planned hours, DauerProWocheAvg 62.5 and factor 0.8 give 50
                        // / 62.5 × 0.8 = 0.64, shown as 0.6. A duration of 0 shows 0.0.
                        aG.ToList().ForEach(x => x.Abteilung = $"{x.Abt.Bezeichnung} ({WochenstundenLautPlanAvg:0} Std/W = {(mw.DauerProWocheAvg>0? Math.Round(WochenstundenLautPlanAvg / mw.DauerProWocheAvg * pAnwesenheitsfaktor, 1, MidpointRounding.AwayFromZero):0):0.0}Ø)");
                    }
                    // The plan figures are set only on the last row of the department group.
                    aG.Last().UmsatzPlan = einteilungAbt.Sum(x => x.UmsatzPlan);
                    // Converts the month's planned hours to hours per week using 4.348125 weeks
                    // per month, e.g. 348 hours at factor 0.8 give 435 / 4.348125 ≈ 100.0.
                    aG.Last().StundenPlan = einteilungAbt.Sum(x => x.Planstunden) / pAnwesenheitsfaktor / 4.348125m;
                }

                foreach (var aG in l.GroupBy(x => x.Fil))
                {
                    var abtL = aG.Select(x => x.Abt).Distinct().ToList();
                    var WochenstundenAvg = aG.Sum(x => x.WochenstundenAvg);
                    // Branch weekly hours times the summed Minimalbesetzung of the departments
                    // that have rows this month.
                    var Kapazitaet = aG.Key.Wochenstunden * abtL.Sum(x => x.Minimalbesetzung);

                    // Covers all assignments of these departments across the whole range.
                    var einteilungenAbtDerWoche = listGeplanteEinteilungen.Where(x =>
                        abtL.Contains(x.Abteilung));
                    var einsatzJeWoche = einteilungenAbtDerWoche.ToLookup(x => x.Datum.GetWeek()).Where(x =>
                        x.Sum(y => y.Planstunden) >
                        0);
                    var anzahlWochenEinsaetze = einsatzJeWoche.Count();
                    var WochenstundenLautPlanAvg = anzahlWochenEinsaetze > 0
                        ? einteilungenAbtDerWoche.Sum(x => x.Planstunden) / pAnwesenheitsfaktor / anzahlWochenEinsaetze
                        : 0;

                    // At branch level the colour is compared against Kapazitaet instead of a
                    // minimum staffing value.
                    aG.ToList().ForEach(x =>
                    {
                        x.FilialFarbmarkierung =
                            AbteilungsBesetzungFuerPBP.getFarbcodeHex(WochenstundenLautPlanAvg, WochenstundenAvg, Kapazitaet);
                    });

                    if (modus == ParameterPBP2.Modus.Umsatz)
                    {
                        aG.ToList().ForEach(x => x.Filiale = x.Fil.Bezeichnung + " Kapazität");
                    }
                    else if (modus == ParameterPBP2.Modus.Kosten)
                    {
                        aG.ToList().ForEach(x => x.Filiale = x.Fil.Bezeichnung + " Gehälter");
                    }
                    else
                    {
                        // Same ratio as for departments, but relative to the branch's
                        // Wochenstunden, and 0.0 when those are 0.
                        aG.ToList().ForEach(x => x.Filiale = $"{x.Fil.Bezeichnung} ({WochenstundenLautPlanAvg:0} Std/W = {(aG.Key.Wochenstunden>0?Math.Round(WochenstundenLautPlanAvg / aG.Key.Wochenstunden * pAnwesenheitsfaktor,1, MidpointRounding.AwayFromZero):0):0.0}Ø)");
                    }
                }

                // Appended only after all department and branch labels for the month are set.
                Ergebnis.AddRange(l);
            }
        }

        /// <summary>
        /// Returns the low colour unless contracted hours reach the threshold. When they do, Fader
        /// receives the contracted hours and a band from the planned average to 120 % of it, e.g.
        /// 50 to 60.
        /// </summary>
        private static string getFarbcodeHex(decimal WochenstundenLautPlanAvg, decimal WochenstundenAvg, decimal AbteilungsOffnungsdauerWoche)
        {
            Color c = statischeVariablen.DefaultLowColor;

            if (WochenstundenAvg >= AbteilungsOffnungsdauerWoche)
            {
                c = Tools.Colors.Fader.Fade2Colors(WochenstundenAvg, WochenstundenLautPlanAvg,
                    WochenstundenLautPlanAvg * 1.2m, statischeVariablen.DefaultHighColor,
                    statischeVariablen.DefaultLowColor);
            }

            // Converts the colour to an HTML colour string for display.
            return ColorTranslator.ToHtml(c);
        }
    }
}
