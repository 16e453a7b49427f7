/*
 * Builds a yearly vacation-planning notice as HTML and prints it through the main window's browser
 * control. The public Generate checks a permission, shows a parameter dialog, then reads the
 * settings back from the shared static parameter object (not from the dialog's return value) and
 * hands them to the private Generate. That method loads FreieUrlKalk records for the whole weeks
 * covering the year, keeps those of the selected departments, and groups them by branch, by
 * department or into one block. For each group it derives a green and a red threshold and calls
 * CreateHtml, which ranks the weeks by their summed Ergebnis and renders one coloured cell per
 * week. All group blocks are joined and wrapped in an HTML5 template before printing.
 */
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools.Time;
using Tools.Html;
using Personaleinsatzplaner.Berechnungen;

namespace Personaleinsatzplaner.Berechnungen
{
    public static class UrlaubsPlanAushang
    {
        /// <summary>
        /// Shared across all calls, so whatever the dialog leaves in it is what the next call
        /// starts from; Jahr is fixed to the current year when the type is first initialized.
        /// </summary>
        private static ParameterUrlaubsplanWochenueberblick urlaubsplanDruckParameter = new ParameterUrlaubsplanWochenueberblick()
        {
            Jahr = DateTime.Now.Year,
            Gruppierung = FilialeAbteilungKeine.Filiale,
            Abwesenheitswahrscheinlichkeit = 10,
            RotErstAbInkl0 = false,
            ZeigeFortAbAbwesendeTage = 3,
            BeschreibungZeigen = true
        };

        internal static void Generate()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungEigeneMitarbeiterAendern, "Urlaubsplan generieren"))
            {
                return;
            }
            object param = AktionParameters.ShowDialog(
                urlaubsplanDruckParameter,
                "Urlaubsplan",
                "Wählen Sie ein Jahr aus");
            // A null result from the dialog ends the call without producing or printing anything.
            if (param == null)
            {
                return;
            }
            Generate(
                urlaubsplanDruckParameter.Jahr,
                urlaubsplanDruckParameter.Gruppierung,
                urlaubsplanDruckParameter.RotErstAbInkl0,
                urlaubsplanDruckParameter.Abwesenheitswahrscheinlichkeit,
                urlaubsplanDruckParameter.Abteilungen,
                urlaubsplanDruckParameter.ZeigeFortAbAbwesendeTage,
                urlaubsplanDruckParameter.BeschreibungZeigen
                );
        }

        private static void Generate(
            int pJahr,
            FilialeAbteilungKeine gruppierungsArt,
            bool pRotErstAbInkl0,
            int pGruenBeruecksichtigteAusfallwahrscheinlichkeitProzent,
            List<BOAbteilung> aL,
            int pZeigeFortAbAbwesendeTage,
            bool zeigeErlaeuterung)
        {
            // Both ends are widened to the boundaries of the weeks containing 1 January and 31
            // December, so the first and last weeks are complete even when they reach into the
            // neighbouring year.
            DateTime pStart = new DateTime(pJahr, 1, 1).GetWeek().StartOfWeek;
            DateTime pStop = new DateTime(pJahr, 12, 31).GetWeek().StopOfWeek;

            StringBuilder b = new StringBuilder();
            if (gruppierungsArt == FilialeAbteilungKeine.Filiale)
            {
                IEnumerable<IGrouping<BOFiliale, FreieUrlKalk>> gruppenNachFiliale =
                    FreieUrlKalk.GetBetween(pStart, pStop)
                    .Where(x => aL.Contains(x.Abteilung))
                    .GroupBy(x => x.Abteilung.Filiale);
                foreach (IGrouping<BOFiliale, FreieUrlKalk> gruppeFilliale in gruppenNachFiliale)
                {
                    // The cast happens before the division, so nothing is truncated:
                    // Minimalbesetzung 2, 10 percent and 40 Wochenstunden give 2 / 100 * 10 * 40 =
                    // 8 hours as the green threshold.
                    decimal minExklFuerGruen = (decimal)gruppeFilliale.Key.Minimalbesetzung / 100 * pGruenBeruecksichtigteAusfallwahrscheinlichkeitProzent * gruppeFilliale.Key.Wochenstunden;
                    // With RotErstAbInkl0 set, only weeks with zero or negative free hours can
                    // turn red; otherwise the branch's weekly hours are the red ceiling.
                    decimal maxInklFuerRot = pRotErstAbInkl0 ? 0 : gruppeFilliale.Key.Wochenstunden;
                    ILookup<Week, FreieUrlKalk> gruppenNachWoche = gruppeFilliale.ToLookup(x => x.Datum.GetWeek());
                    StringBuilder html = CreateHtml(pJahr, gruppeFilliale.Key.Bezeichnung, gruppenNachWoche, minExklFuerGruen, maxInklFuerRot, pZeigeFortAbAbwesendeTage, zeigeErlaeuterung);
                    b.AppendLine(html.ToString());
                }
            }
            else if (gruppierungsArt == FilialeAbteilungKeine.Abteilung)
            {
                // Groups are ordered by branch, then by sales share factor, then by name, so
                // departments of one branch are printed next to each other.
                IEnumerable<IGrouping<BOAbteilung, FreieUrlKalk>> gruppenNachAbteilung =
                    FreieUrlKalk.GetBetween(pStart, pStop)
                    .Where(x => aL.Contains(x.Abteilung))
                    .GroupBy(x => x.Abteilung)
                    .OrderBy(x => x.Key.Filiale)
                    .ThenBy(x => x.Key.UmsatzFilialeAnteilFaktor)
                    .ThenBy(x => x.Key.Bezeichnung);
                foreach (IGrouping<BOAbteilung, FreieUrlKalk> gruppeAbteilung in gruppenNachAbteilung)
                {
                    MindestbesetzungZeitraum mb = new MindestbesetzungZeitraum(gruppeAbteilung.Key, pStart, pStop);
                    // Example: an average of 200 minimum hours per week at 10 percent gives a
                    // green threshold of 20.
                    decimal minExklFuerGruen = mb.MindestStundenProWocheAvg / 100 * pGruenBeruecksichtigteAusfallwahrscheinlichkeitProzent;
                    decimal maxInklFuerRot = pRotErstAbInkl0 ? 0 : mb.DauerProWocheAvg;
                    ILookup<Week, FreieUrlKalk> gruppenNachWoche =
                        gruppeAbteilung
                            .ToLookup(x => x.Datum.GetWeek());
                    StringBuilder html = CreateHtml(pJahr, gruppeAbteilung.Key.ToStringUserReadable(), gruppenNachWoche, minExklFuerGruen, maxInklFuerRot, pZeigeFortAbAbwesendeTage, zeigeErlaeuterung);
                    b.AppendLine(html.ToString());
                }
            }
            else if (gruppierungsArt == FilialeAbteilungKeine.Keine)
            {
                // All matching records go into a single block; the thresholds are the sums over
                // every department involved, and the header lists their IDs.
                IEnumerable<FreieUrlKalk> se = FreieUrlKalk.GetBetween(pStart, pStop)
                    ;
                se = se
                    .Where(x => aL.Contains(x.Abteilung));
                IOrderedEnumerable<BOAbteilung> gruppeAbteilung =
                    se
                    .Select(x => x.Abteilung)
                    .Distinct()
                    .OrderBy(x => x.Filiale)
                    .ThenBy(x => x.UmsatzFilialeAnteilFaktor)
                    .ThenBy(x => x.Bezeichnung);
                // When no record matches the selected departments, this grouping adds nothing to
                // the output.
                if (gruppeAbteilung.Any())
                {
                    IEnumerable<MindestbesetzungZeitraum> mb = gruppeAbteilung.Select(x => new MindestbesetzungZeitraum(x, pStart, pStop));
                    decimal minExklFuerGruen = mb.Sum(x => x.MindestStundenProWocheAvg) / 100 * pGruenBeruecksichtigteAusfallwahrscheinlichkeitProzent;
                    decimal maxInklFuerRot = pRotErstAbInkl0 ? 0 : mb.Sum(x => x.DauerProWocheAvg);

                    string headerStr = "Abteilungen " + string.Join(", ", gruppeAbteilung.Select(x => x.ID).ToArray());
                    StringBuilder html = CreateHtml(pJahr, headerStr, se.ToLookup(x => x.Datum.GetWeek()), minExklFuerGruen, maxInklFuerRot, pZeigeFortAbAbwesendeTage, zeigeErlaeuterung);
                    b.AppendLine(html.ToString());
                }
            }

            // Every group's HTML is concatenated first, so a single print run covers all groups.
            HtmlPrinter printer = new HtmlPrinter(Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(b.ToString(),
                       true,
                       "Urlaubsplan",
                       Tools.Html.Templates.sizes.normal), Program.Hauptfenster.webBrowser1, true, 0);
            printer.run();
            return;
        }

        private static StringBuilder CreateHtml(
            int pJahr,
            string pScopeHeader,
            ILookup<Week, FreieUrlKalk> ergebnis,
            decimal minExklFuerGruen,
            decimal maxInklFuerRot,
            int pZeigeFortAbAbwesendeTage,
            bool zeigeErlaeuterung)
        {

            // One entry per week that has records, with the summed Ergebnis, sorted from most to
            // least free capacity.
            List<(Week Woche, decimal FreiKum)> priorList = ergebnis.Select(x => (Woche: x.Key, FreiKum: x.Sum(y => y.Ergebnis))).OrderByDescending(x => x.FreiKum).ToList();
            // Weeks at or below the green threshold are excluded from both green classes and are
            // split into orange and red below.
            List<(Week Woche, decimal FreiKum)> restList = priorList.Where(x => x.FreiKum <= minExklFuerGruen).ToList();
            // Except keeps the order of priorList, so the remaining weeks are still sorted by
            // descending free capacity.
            IEnumerable<(Week Woche, decimal FreiKum)> mittlereWochen = priorList.Except(restList);
            // The eleven weeks with the most free capacity above the threshold are coloured green,
            // all further ones light green.
            List<Week> topx = mittlereWochen.Take(11).Select(x => x.Woche).ToList<Week>();
            List<Week> belowx = mittlereWochen.Skip(11).Select(x => x.Woche).ToList<Week>();

            List<Week> lightGreen;
            List<Week> rot;
            // When both thresholds are equal, the split falls back to zero: weeks with positive
            // free hours go orange, the rest red.
            if (minExklFuerGruen == maxInklFuerRot)
            {
                lightGreen = restList.Where(x => x.FreiKum > 0).Select(x => x.Woche).ToList<Week>();
                rot = restList.Where(x => x.FreiKum <= 0).Select(x => x.Woche).ToList<Week>();
            }
            else
            {
                // Example: green threshold 8 and red ceiling 0 make weeks with 0 < free <= 8
                // orange and free <= 0 red; with a red ceiling of 40 and threshold 8, every week
                // in restList becomes red.
                lightGreen = restList.Where(x => x.FreiKum > maxInklFuerRot).Select(x => x.Woche).ToList<Week>();
                rot = restList.Where(x => x.FreiKum <= maxInklFuerRot).Select(x => x.Woche).ToList<Week>();
            }

            StringBuilder b = new StringBuilder();

            using (Tag h1 = new Tag(b, "h1"))
            {
                b.AppendFormat("Urlaubsplan {0}, {1}", pJahr, pScopeHeader)
                    .AppendLine();
            }
            using (Tag hint = new Tag(b, "p"))
            {
                b.AppendFormat("Gedruckt am {0:d}", DateTime.Now)
                    .AppendLine();
            }

            // Wrapping each group's output in this div makes every group start on its own page
            // when printed.
            using (Tag all = new Tag(b, "div style=\"page-break-after:always\""))
            {

                using (Tag container = new Tag(b, "p"))
                {
                    // The twelve months are rendered as left-floated, fixed-width columns placed
                    // side by side.
                    for (int curMonat = 1; curMonat <= 12; curMonat++)
                    {
                        DateTime monatStart = new DateTime(pJahr, curMonat, 1);
                        DateTime monatEnd = monatStart.AddMonths(1).AddDays(-1);

                        using (new Tag(b, "div style=\"float:left; width:83px;\""))
                        {
                            using (Tag h = new Tag(b, "p"))
                            {
                                b.AppendFormat("{0:MMM}", monatStart)
                                    .AppendLine();
                            }
                            // A week is shown only in the month it starts in, so weeks spanning
                            // two months appear once; the week holding 1 January starts in the
                            // previous year and is kept under January.
                            foreach (Week woche in Week.GetWeeksBetween(monatStart, monatEnd).Where(x => x.StartOfWeek.Month == curMonat || x.StartOfWeek.Year < pJahr).ToList<Week>())
                            {
                                // The lookup returns an empty sequence for a week without records,
                                // so such weeks show 0 as open capacity.
                                decimal freieUrlaubskapazitaetInWoche = getSumOfFreieKapazitaet(ergebnis[woche]);
                                string color;
                                // The checks run in this order and the first match decides; a week
                                // found in none of the lists, for example one without records,
                                // stays white.
                                if (topx.Contains(woche))
                                {
                                    color = "green";
                                }
                                else if (belowx.Contains(woche))
                                {
                                    color = "lightgreen";
                                }
                                else if (lightGreen.Contains(woche))
                                {
                                    color = "orange";
                                }
                                else if (rot.Contains(woche))
                                {
                                    color = "red";
                                }
                                else
                                {
                                    color = "white";
                                }

                                using (Tag h = new Tag(b, string.Format("div style=\"background-color:{0}; height:100px;\"", color)))
                                {
                                    b.AppendFormat("{0} KW<br/>{1:d.M}-{2:d.M}<br/>", woche.WeekOfYear, woche.StartOfWeek, woche.StopOfWeek)
                                        .AppendLine();

                                    b.AppendFormat("Offen: {0:0}<br/>", freieUrlaubskapazitaetInWoche)
                                        .AppendLine();

                                    // Lists only the employees who are away for whole days at
                                    // least pZeigeFortAbAbwesendeTage times in this week.
                                    var maInWocheAusfall = GetMaFortInWoche(ergebnis[woche], pZeigeFortAbAbwesendeTage);

                                    using (var span = new Tag(b, "span style=\"font-size:8pt; line-height: 1; display: inline-block;\""))
                                    {
                                        b.AppendFormat("Fort: {0}<br/>", string.Join(", ", maInWocheAusfall.ToArray()))
                                            .AppendLine();
                                    }
                                }
                            }
                        }
                    }
                }
                if (zeigeErlaeuterung)
                {
                    // The legend is added once per group, inside that group's page-break
                    // container.
                    b.AppendLine(GetErlaeuterung());
                }
            }
            return b;
        }

        private static string GetErlaeuterung()
        {
            StringBuilder sb = new StringBuilder();
            // clear: both pushes the legend below the floated month columns instead of beside
            // them.
            using (var container = new Tag(sb, "p style='clear: both;'"))
            {
                using (var it = new Tag(sb, "Div"))
                {
                    sb.AppendLine("'Offen'... steht für die unverplante Stundenkapazität (Verfügbare Normalstunden - Verplante Zeit - (Stundenbudget - Verplante Leistungszeit))");
                }
                using (var it = new Tag(sb, "Div"))
                {
                    sb.AppendLine("Dunkelgrün = Sehr gut geeignet für Freizeit | Hellgrün = Geeignet für Freizeit | Rot = Nicht geeignet für Freizeit");
                }
                using (var it = new Tag(sb, "Div"))
                {
                    sb.AppendLine("Ein Reserve offen zu halten ist sinnvoll um Ausfälle vertreten zu können");
                }
            }
            return sb.ToString();
        }

        private static IEnumerable<string> GetMaFortInWoche(IEnumerable<FreieUrlKalk> ergebnis, int minTageFort)
        {
            // Every day's absent employees are flattened and counted per employee; someone away
            // Monday to Wednesday with minTageFort 3 appears as their ID followed by "(3x)". With
            // minTageFort of 1 or less, every absent employee is listed.
            return ergebnis.SelectMany(x => x.MaGanzerTagWeg)
                .GroupBy(x => x)
                .Where(x => x.Count() >= minTageFort)
                .Select(x =>
            {
                return string.Format("{0}({1}x)", x.Key.ID, x.Count());
            });
        }

        private static decimal getSumOfFreieKapazitaet(IEnumerable<FreieUrlKalk> ergebnis)
        {
            // An empty sequence gives 0, which is the value shown for weeks without any records.
            return ergebnis.Sum(x => x.Ergebnis);
        }
    }
}
