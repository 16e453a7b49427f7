/*
 * Builds an HTML report that compares, week by week, the hour budget and revenue targets of
 * departments or branches with the hours scheduled for staff, and shows it in the main window's
 * browser control. GenerateReport checks the user's permission, passes the shared parameter object
 * to a dialog and then calls createStundenbudgetReport. That method loads budget entries and
 * scheduled hours once for the whole period and splits them by department or by branch. For each
 * unit, stundenbudgetPaintFilOrAbt writes a heading and a table and cuts the weeks into up to
 * three sections, and zeichneGruppe writes one row per week plus a totals row for each section.
 */
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tools;
using Tools.Html;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    public class ReportStundenbudgetCheck
    {
        /// <summary>
        /// Held in a static field, so the same instance is passed to the dialog and then read by
        /// the report, and it lives for the whole process. The dates are computed once, when the
        /// class is first initialised: in May the default period runs from 1 March to 31 July, two
        /// months back through the end of the month two months ahead.
        /// </summary>
        private static Parameter.BudgetCheck budgetCheckParam = new Parameter.BudgetCheck()
        {
            Anleitung = true,
            Startdatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-2),
            Stopdatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(3).AddDays(-1),
            Gruppierung = Enumeration.FilialeAbteilung.Abteilung,
        };

        internal static void GenerateReport()
        {
            // Stops without output when the current user lacks the permission for sensitive
            // evaluations.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen, "Stundenbudget Check generieren"))
            {
                return;
            }
            // A null result from the dialog ends the call without building a report.
            if (AktionParameters.ShowDialog(budgetCheckParam, "Stundenbudget prüfen", "Wählen Sie Abteilungen und einen Zeitraum aus") == null)
            {
                return;
            }

            // The whole HTML document is built as a string first and then handed to HtmlPrinter
            // together with the main window's browser control.
            new HtmlPrinter(createStundenbudgetReport(budgetCheckParam), Program.Hauptfenster.webBrowser1, true).run();
        }

        /// <summary>
        /// Returns a complete HTML page: a style block, then one heading and table per department
        /// or branch, and optionally a closing note. Each using block around a Tag brackets the
        /// content appended inside it, so the nesting of the using statements mirrors the nesting
        /// of the HTML elements.
        /// </summary>
        private static string createStundenbudgetReport(Parameter.BudgetCheck budgetCheckParam)
        {
            StringBuilder sb = new StringBuilder();
            using (new Tag(sb, "html"))
            {
                using (new Tag(sb, "head"))
                {
                    using (new Tag(sb, "style type = \"text/css\""))
                    {
                        // Even table rows are shaded, data cells are right-aligned and headers
                        // left-aligned, the negative class marks deficits in red and pagebreak
                        // forces a new printed page after a table.
                        sb.AppendLine(@"
table {
    border:1px solid black;
    border-collapse: collapse;
}

/* gerade Zeilen schattieren funktioniert in IE, aber nicht wenn die Druckvorschau direkt aufgerufen wird - scheint bug zu sein */
tr:nth-child(even) {
    background-color: #F0F0F5;
}

th, td {
    border: 1px solid black;
    padding: 3px 10px 3px 10px;
}

th {
    text-align: left;
}

td {
    text-align: right;
}

.negative {
    background-color:#FF0000;
}

.leftAlign {
    text-align: left;
}

.rightAlign {
    text-align: right;
}

.pagebreak {
    page-break-after: always;
}
");
                    }
                }
                using (new Tag(sb, "body"))
                {
                    // Gruppierung holds a single value, so at most one of the two blocks below
                    // runs.
                    if (budgetCheckParam.Gruppierung == Enumeration.FilialeAbteilung.Abteilung)
                    {
                        // Budget entries are fetched once for all selected departments and the
                        // whole period and indexed by department, so each table only reads its own
                        // slice.
                        var EArelevant = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(budgetCheckParam.Startdatum, budgetCheckParam.Stopdatum, budgetCheckParam.Abteilungen), true, true).Values.ToLookup(x => x.Abteilung);

                        // Only hours whose status has Leistungszeit set are kept; Hauptstatus is
                        // filtered later, only for the revenue-per-hour figures.
                        var LrelevantO = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateDepartments<BOEinteilungMitarbeiterStunde>(budgetCheckParam.Startdatum, budgetCheckParam.Stopdatum, budgetCheckParam.Abteilungen), false, true).Values.Where(x => x.Status.Leistungszeit);
                        var LrelevantU = LrelevantO.ToLookup(x => x.Abteilung);

                        // Tables follow the order of the selected departments; every table but the
                        // last gets the pagebreak class.
                        for (int i=0; i<budgetCheckParam.Abteilungen.Count; i++)
                        {
                            BOAbteilung abteilung = budgetCheckParam.Abteilungen[i];
                            string bezeichnung = abteilung.ToStringUserReadable();
                            // A department without entries gets an empty sequence from the lookup
                            // rather than an error; grouping by week gives the per-week input
                            // stundenbudgetPaintFilOrAbt expects.
                            var eArelevant = EArelevant[abteilung].GroupBy(x => x.Datum.GetWeek());
                            var eLrelevant = LrelevantU[abteilung].GroupBy(x => x.Datum.GetWeek());
                            stundenbudgetPaintFilOrAbt(sb, bezeichnung, eArelevant, eLrelevant, i != budgetCheckParam.Abteilungen.Count - 1);
                        }
                    }
                    if (budgetCheckParam.Gruppierung == Enumeration.FilialeAbteilung.Filiale)
                    {
                        // Branches appear in the order of their first selected department;
                        // Distinct removes repeats when several selected departments share a
                        // branch.
                        var Filialen = budgetCheckParam.Abteilungen.Select(x => x.Filiale).Distinct().ToList();
                        var abteilungenAusFilialen = budgetCheckParam.Abteilungen;

                        // Indexed by branch, but the filter still uses the selected departments,
                        // so a branch's figures cover only the departments the user picked.
                        var EArelevant = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(budgetCheckParam.Startdatum, budgetCheckParam.Stopdatum, abteilungenAusFilialen), true, true).Values.ToLookup(x => x.Abteilung.Filiale);

                        // es darf nur Abteilungen geben, die drin sind
                        var LrelevantO = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateDepartments<BOEinteilungMitarbeiterStunde>(budgetCheckParam.Startdatum, budgetCheckParam.Stopdatum, abteilungenAusFilialen), false, true).Values.Where(x => x.Status.Leistungszeit);
                        var LrelevantU = LrelevantO.ToLookup(x => x.Abteilung.Filiale);

                        for (int i = 0; i < Filialen.Count; i++)
                        {
                            BOFiliale filiale = Filialen[i];
                            string bezeichnung = filiale.ToStringUserReadable();
                            // When the branch has departments that were not selected, the heading
                            // lists the selected ones: for a branch with departments A, B and C
                            // and only A and B selected, "(A, B)" is appended.
                            if (filiale.GetSubAbteilungen(true).Except(abteilungenAusFilialen).Any())
                            {
                                bezeichnung += " (" + string.Join(", ", abteilungenAusFilialen.Where(x => x.Filiale == filiale).Select(x => x.Bezeichnung)) + ")";
                            }
                            var eArelevant = EArelevant[filiale].GroupBy(x => x.Datum.GetWeek());
                            var eLrelevant = LrelevantU[filiale].GroupBy(x => x.Datum.GetWeek());
                            stundenbudgetPaintFilOrAbt(sb, bezeichnung, eArelevant, eLrelevant, i != Filialen.Count - 1);
                        }
                    }
                    // The note states the attendance factor formatted as a percentage with at most
                    // two decimals.
                    if (budgetCheckParam.Anleitung)
                    {
                        using (new Tag(sb, "p"))
                        {
                            sb.AppendLine($"Hinweise zur Auswertung: Eingeplante Leistungsstunden zählen, egal ob von Stammbelegschaft oder Springern erbracht (Nicht nur Hauptstatus, da bei Stundenbudget auch alle Leistungsstunden geplant werden). Die Personalkosten errechnen sich durch: Umsatz (Geplant bzw. Erreicht) / Kosten (laut Einsatzplan). Die Kosten für Leistungszeiten werden durch den Anwesenheitsfaktor erhöht ({Program.ConfigServer.BenchmarkAnwensenheitsFaktor:0.##%}; um Nichtleistungskosten unabhängig von deren Entstehungszeit zu berücksichtigen).");
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Share of a week's hour budget that must be scheduled for the week to count as planned;
        /// 0.75 stands for 75 %.
        /// </summary>
        private static decimal tagGiltAlsGeplantAb = 0.75m;

        /// <summary>
        /// Writes one unit's heading and table, then splits the weeks into sections: weeks before
        /// the current one, weeks up to the last well-planned week, and the rest, each drawn by
        /// zeichneGruppe with its own totals row. The period comes from the static budgetCheckParam
        /// field, not from a parameter.
        /// </summary>
        private static void stundenbudgetPaintFilOrAbt(StringBuilder sb, string Bez, IEnumerable<IGrouping<Tools.Time.Week, BOEinteilungAbteilung>> eArelevant,  IEnumerable<IGrouping<Tools.Time.Week, BOEinteilungMitarbeiterStunde>> eLrelevant, bool breakPage)
        {
            using (new Tag(sb, "h1"))
            {
                sb.AppendLine(Bez);
            }
            // breakPage puts the pagebreak class on the table so printing starts the next unit on
            // a new page.
            using (new Tag(sb, $"table{(breakPage ? " class=\"pagebreak\"" : string.Empty)}"))
            {
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "th")) sb.AppendLine("Woche");
                    using (new Tag(sb, "th colspan=\"3\"")) sb.AppendLine("Stunden");
                    using (new Tag(sb, "th colspan=\"2\"")) sb.AppendLine("Umsatz");
                    using (new Tag(sb, "th colspan=\"2\"")) sb.AppendLine("€/VK-Std");
                    using (new Tag(sb, "th colspan=\"2\"")) sb.AppendLine("Personalkosten %");
                }
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "th")) sb.AppendLine("");
                    using (new Tag(sb, "th")) sb.AppendLine("Budget");
                    using (new Tag(sb, "th")) sb.AppendLine("Verplant");
                    using (new Tag(sb, "th")) sb.AppendLine("Saldo");
                    using (new Tag(sb, "th")) sb.AppendLine("Plan");
                    using (new Tag(sb, "th")) sb.AppendLine("Ist");
                    using (new Tag(sb, "th")) sb.AppendLine("Plan");
                    using (new Tag(sb, "th")) sb.AppendLine("Ist");
                    using (new Tag(sb, "th")) sb.AppendLine("Plan");
                    using (new Tag(sb, "th")) sb.AppendLine("Ist");
                }
                // The first week with budget entries starts the table; with no entries the week of
                // the period start is used. stopweek below works the same way with the latest week
                // and the period end.
                Week startweek = eArelevant.Select(x => x.Key).DefaultIfEmpty(budgetCheckParam.Startdatum.GetWeek()).Min();
                Week currentweek = DateTime.Now.Date.GetWeek();
                // A week counts as planned when its scheduled hours divided by 0.75 exceed its
                // budget: with a budget of 100 h, 80 h scheduled gives 106.7 and qualifies, 70 h
                // gives 93.3 and does not. A week with hours but no budget entries has a budget of
                // 0 and qualifies with any positive hours. The latest such week is taken; without
                // one the week before startweek is used.
                Week lastplanedweek = eLrelevant.Where(x => x.Sum(y => y.StundenDauer) / tagGiltAlsGeplantAb > eArelevant.Where(y => y.Key == x.Key).Sum(y => y.Sum(z => z.Planstunden))).Select(x => x.Key).DefaultIfEmpty(startweek.AddWeeks(-1)).Max();
                Week stopweek = eArelevant.Select(x => x.Key).DefaultIfEmpty(budgetCheckParam.Stopdatum.GetWeek()).Max();
                // Past weeks are shown only if the table starts before the current week.
                if (currentweek > startweek)
                {
                    // The hour entries are filtered to the same week range, flattened and
                    // re-indexed by week so zeichneGruppe can look them up per budget week.
                    zeichneGruppe(sb, eArelevant.Where(x => x.Key.IsBetweenIE(startweek, currentweek)), eLrelevant.Where(x => x.Key.IsBetweenIE(startweek, currentweek)).SelectMany(x => x).ToLookup(x => x.Datum.GetWeek()), "Abgeschlossen");
                }
                // Weeks from the current one through the last planned week form the second
                // section; its label shows the threshold as a percentage.
                if (lastplanedweek >= currentweek)
                {
                    zeichneGruppe(sb, eArelevant.Where(x => x.Key.IsBetweenII(currentweek, lastplanedweek)), eLrelevant.Where(x => x.Key.IsBetweenII(currentweek, lastplanedweek)).SelectMany(x => x).ToLookup(x => x.Datum.GetWeek()), $"Geplant (>{tagGiltAlsGeplantAb:%})");
                }
                // Remaining weeks up to stopweek follow the planned section when there is one;
                // otherwise they start at the current week and are labelled as rough planning. If
                // the range holds no budget weeks, zeichneGruppe still writes a totals row of
                // zeros.
                if (stopweek > lastplanedweek)
                {
                    if (lastplanedweek >= currentweek)
                    {
                        zeichneGruppe(sb, eArelevant.Where(x => x.Key.IsBetweenEI(lastplanedweek, stopweek)), eLrelevant.Where(x => x.Key.IsBetweenEI(lastplanedweek, stopweek)).SelectMany(x => x).ToLookup(x => x.Datum.GetWeek()), $"Geplant (<{tagGiltAlsGeplantAb:%})");
                    }
                    else
                    {
                        zeichneGruppe(sb, eArelevant.Where(x => x.Key.IsBetweenII(currentweek, stopweek)), eLrelevant.Where(x => x.Key.IsBetweenII(currentweek, stopweek)).SelectMany(x => x).ToLookup(x => x.Datum.GetWeek()), "Geplant (grob)");
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row per week in ascending order and a totals row labelled gruppenBezeichnung.
        /// Hours appear only for weeks that have budget entries, since rows come from eArelevant
        /// and eLrelevant is only looked up by their keys.
        /// </summary>
        private static void zeichneGruppe(StringBuilder sb, IEnumerable<IGrouping<Week, BOEinteilungAbteilung>> eArelevant, ILookup<Week, BOEinteilungMitarbeiterStunde> eLrelevant, string gruppenBezeichnung)
        {
            decimal sumStundenPlan = 0m;
            decimal sumStundenBelegt = 0m;
            decimal sumStundenNormal = 0m;
            decimal sumStundenMehr = 0m;
            decimal sumUmsatzPlan = 0m;
            decimal sumUmsatzHat = 0m;
            decimal sumKostenLeistungStunden = 0m;
            bool zeigeAbSpalten = false;
            bool summeUnvollstaendig = false;

            foreach (var group in eArelevant.OrderBy(x => x.Key))
            {
                // Entries with a revenue target but no achieved revenue mark the week as
                // incomplete; its Ist cells then stay empty or show the day instead.
                var emitUmsatzUnvollstaendig = group.Where(x => x.UmsatzPlan > 0 && x.UmsatzErreicht <= 0);
                // This is reassigned for every week; the totals row hides its Ist cells if any
                // week drawn was incomplete.
                zeigeAbSpalten = emitUmsatzUnvollstaendig.Any();
                summeUnvollstaendig |= zeigeAbSpalten;

                // Hours are rounded to two decimals away from zero before summing, so the totals
                // row adds the same rounded values shown in each row.
                decimal wochenStundenPlan = Math.Round(group.Sum(x => x.Planstunden), 2, MidpointRounding.AwayFromZero);
                decimal wochenStundenBelegt = Math.Round(eLrelevant[group.Key].Sum(x => x.StundenDauer), 2, MidpointRounding.AwayFromZero);
                decimal wochenStundenNormal = Math.Round(eLrelevant[group.Key].Where(x => x.Status.Hauptstatus).Sum(x => x.StundenDauer), 2, MidpointRounding.AwayFromZero);
                decimal wochenUmsatzPlan = group.Sum(x => x.UmsatzPlan).RoundToNearest(100);
                // An incomplete week contributes 0 achieved revenue, so it also drops out of
                // sumUmsatzHat.
                decimal wochenUmsatzHat = zeigeAbSpalten ? 0 : group.Sum(x => x.UmsatzErreicht).RoundToNearest(100);

                // Budget minus scheduled hours: a budget of 120 h with 130.5 h scheduled gives
                // -10.50, drawn with the negative class.
                decimal wochenStundenMehr = wochenStundenPlan - wochenStundenBelegt;
                decimal wochenKostenLeistungStunden = eLrelevant[group.Key].Sum(x => x.StundenWertZuVollKosten);

                // Rounded to two decimals before the #0.0 % format multiplies by 100, so it shows
                // whole percents: 2,450 cost on 10,000 planned revenue gives 0.245, rounded to
                // 0.25 and shown as 25.0 %. Revenue of zero or less yields 0 instead of dividing.
                decimal WochenStdKostenAnteilPlan = wochenUmsatzPlan <= 0 ? 0 : Math.Round(wochenKostenLeistungStunden / wochenUmsatzPlan, 2, MidpointRounding.AwayFromZero);
                decimal WochenStdKostenAnteilHat = wochenUmsatzHat <= 0 ? 0 : Math.Round(wochenKostenLeistungStunden / wochenUmsatzHat, 2, MidpointRounding.AwayFromZero);
                // WochenStdPersonalkostenAnteilPlan divides achieved revenue and fills the Ist
                // column; WochenStdPersonalkostenAnteilHat divides planned revenue and fills the
                // Plan column. Both use Hauptstatus hours only: 12,000 planned revenue over 300
                // such hours gives 40.
                decimal WochenStdPersonalkostenAnteilPlan = wochenStundenNormal <= 0 ? 0 : Math.Round(wochenUmsatzHat / wochenStundenNormal, 0, MidpointRounding.AwayFromZero);
                decimal WochenStdPersonalkostenAnteilHat = wochenStundenNormal <= 0 ? 0 : Math.Round(wochenUmsatzPlan / wochenStundenNormal, 0, MidpointRounding.AwayFromZero);

                sumStundenPlan += wochenStundenPlan;
                sumStundenBelegt += wochenStundenBelegt;
                sumStundenNormal += wochenStundenNormal;
                sumStundenMehr += wochenStundenMehr;
                sumUmsatzPlan += wochenUmsatzPlan;
                sumUmsatzHat += wochenUmsatzHat;
                sumKostenLeistungStunden += wochenKostenLeistungStunden;

                using (new Tag(sb, "tr"))
                {
                    // Non-breaking spaces keep the week label on one line.
                    using (new Tag(sb, "td")) sb.AppendLine(group.Key.ToString(true).Replace(" ", "&nbsp;"));
                    using (new Tag(sb, "td")) sb.AppendLine(wochenStundenPlan.ToString("n"));
                    using (new Tag(sb, "td")) sb.AppendLine(wochenStundenBelegt.ToString("n"));
                    using (new Tag(sb, $"td{(wochenStundenMehr >= 0 ? string.Empty : " class = \"negative\"")}")) sb.AppendLine(wochenStundenMehr.ToString("n"));

                    using (new Tag(sb, "td")) sb.AppendLine(wochenUmsatzPlan.ToString("###,##0"));
                    // For an incomplete week already past, the cell shows the weekday of the first
                    // entry lacking revenue followed by 0 €; for the current or a later week it
                    // stays empty.
                    using (new Tag(sb, "td")) { if (zeigeAbSpalten) { if (group.Key < DateTime.Now.GetWeek()) { sb.Append($"{emitUmsatzUnvollstaendig.First().Datum:ddd}: 0 €"); } } else sb.AppendLine(wochenUmsatzHat.ToString("###,##0")); }

                    using (new Tag(sb, "td")) sb.AppendLine(WochenStdPersonalkostenAnteilHat.ToString("###,##0"));
                    using (new Tag(sb, "td")) { if (!zeigeAbSpalten) sb.AppendLine(WochenStdPersonalkostenAnteilPlan.ToString("###,##0")); }

                    // If any hour entry's normal-hours entry has no positive hourly wage, one cell
                    // spanning both percentage columns shows that employee's ID instead of the two
                    // cost shares.
                    var stundenWertZuVollKostenOhneStundensatz = eLrelevant[group.Key].FirstOrDefault(x => x.GetNormalstundeneintrag().Stundenlohn <= 0);
                    if (stundenWertZuVollKostenOhneStundensatz != null)
                    {
                        using (new Tag(sb, "td colspan=\"2\"")) sb.AppendLine($"{stundenWertZuVollKostenOhneStundensatz.Mitarbeiter.ID}: 0 Lohn/Std");

                        // continue still disposes the row's Tag, and the week's values were
                        // already added to the sums, so the totals row includes this week.
                        continue;
                    }

                    using (new Tag(sb, "td")) sb.AppendLine(WochenStdKostenAnteilPlan.ToString("#0.0 %"));
                    using (new Tag(sb, "td")) { if (!zeigeAbSpalten) sb.AppendLine(WochenStdKostenAnteilHat.ToString("#0.0 %")); }
                }
            }
            // Totals ratios are computed from the summed values, not averaged from the weekly
            // ratios, with the same rounding and zero guards as the rows.
            decimal gesRationPlan = sumUmsatzPlan <= 0 ? 0 : Math.Round(sumKostenLeistungStunden / sumUmsatzPlan, 2, MidpointRounding.AwayFromZero);
            decimal gesRatioHat = sumUmsatzHat <= 0 ? 0 : Math.Round(sumKostenLeistungStunden / sumUmsatzHat, 2, MidpointRounding.AwayFromZero);
            decimal gesUmsatzpStdHat = sumStundenNormal <= 0 ? 0 : Math.Round(sumUmsatzHat / sumStundenNormal, 0, MidpointRounding.AwayFromZero);
            decimal gesUmsatzpStdPlan = sumStundenNormal <= 0 ? 0 : Math.Round(sumUmsatzPlan / sumStundenNormal, 0, MidpointRounding.AwayFromZero);
            using (new Tag(sb, "tr"))
            {
                using (new Tag(sb, "th class=\"leftAlign\"")) sb.AppendLine(gruppenBezeichnung);
                using (new Tag(sb, "th class=\"rightAlign\"")) sb.AppendLine(sumStundenPlan.ToString("n"));
                using (new Tag(sb, "th class=\"rightAlign\"")) sb.AppendLine(sumStundenBelegt.ToString("n"));
                // The stylesheet left-aligns th cells, so numeric totals add rightAlign; the saldo
                // also gets negative when below zero.
                using (new Tag(sb, "th class=\"rightAlign" + (sumStundenMehr >= 0 ? "" : " negative") + "\"")) sb.AppendLine(sumStundenMehr.ToString("n"));

                using (new Tag(sb, "th class=\"rightAlign\"")) sb.AppendLine(sumUmsatzPlan.ToString("###,##0"));
                // Ist totals stay empty when any week in this section was incomplete, since that
                // week's achieved revenue was counted as 0.
                using (new Tag(sb, "th class=\"rightAlign\"")) { if (!summeUnvollstaendig) sb.AppendLine(sumUmsatzHat.ToString("###,##0")); }

                using (new Tag(sb, "th class=\"rightAlign\"")) sb.AppendLine(gesUmsatzpStdPlan.ToString("###,##0"));
                using (new Tag(sb, "th class=\"rightAlign\"")) { if (!summeUnvollstaendig) sb.AppendLine(gesUmsatzpStdHat.ToString("###,##0")); }

                using (new Tag(sb, "th class=\"rightAlign\"")) sb.AppendLine(gesRationPlan.ToString("#0.0 %"));
                using (new Tag(sb, "th class=\"rightAlign\"")) { if (!summeUnvollstaendig) sb.AppendLine(gesRatioHat.ToString("#0.0 %")); }
            }
        }
    }
}
