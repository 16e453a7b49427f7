/*
 * Builds a printable HTML revenue-plan report that compares planned and achieved revenue, hours,
 * receipts and items per department group, with one table per month block. Start restores or
 * defaults the parameter object held in a static field and lets the user edit it. It then checks
 * per-branch permission through IsBerechtigt, stores the parameters in user settings and passes
 * the finished HTML to a printer bound to the main window's browser. The constructor strips the
 * time from the dates. CreateHTML loads each data set once, then narrows it per group, per month
 * block and per day while it writes rows. Each table has day rows plus week, month-to-date, month,
 * prior-year and year-to-date sum rows, and their cells must line up with the header's optional
 * columns.
 */
using Personaleinsatzplaner.Forms;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Reports
{
    public class UmsatzPlanMonatAbteilung
    {
        /// <summary>
        /// Holds the parameters across calls for the life of the process. Only the first call of
        /// Start reads them from settings; later calls reuse this same object and show it in the
        /// dialog again. The constructor of this class receives the same reference, so its date
        /// normalization also changes the cached value.
        /// </summary>
        private static Personaleinsatzplaner.Parameter.VonBisUmsatzgruppierung VonBisUmsatzgruppierungParam = null;
        /// <summary>
        /// Cut-off for the Anmerkung cell: the joined comment text keeps at most its first 30
        /// characters.
        /// </summary>
        private const int maxSignsInDescriptionColumn = 30;
        /// <summary>
        /// Standard .NET numeric format: whole numbers with group separators, depending on the
        /// current culture. For example, 12345.6 prints as 12,346 under an English culture.
        /// </summary>
        private const string numberFormat = "N0";

        /// <summary>
        /// Entry point for the report. Parameters are restored or defaulted, edited in a dialog,
        /// checked for permission and stored, and only then is the HTML produced. An early return
        /// on cancel or on a refused permission leaves the saved settings as they were.
        /// </summary>
        internal static void Start()
        {
            // Restoring is tried only while nothing is cached. A failed restore and an empty
            // setting both fall through to the defaults below.
            if (VonBisUmsatzgruppierungParam == null)
            {
                // letzter Param ist vorhanden
                if (!string.IsNullOrEmpty(Personaleinsatzplaner.Properties.Settings.Default.ParamAuswertungAbteilungsumsatzplanZuletzt))
                {
                    // Any exception from deserializing the stored string is swallowed. A stored
                    // value that can no longer be read just means the defaults below are used
                    // instead.
                    try
                    {
                        // On success the restored object becomes the cache, so the dialog opens
                        // with the last-used values.
                        VonBisUmsatzgruppierungParam = Tools.Serializing.deserialize<Personaleinsatzplaner.Parameter.VonBisUmsatzgruppierung>(Personaleinsatzplaner.Properties.Settings.Default.ParamAuswertungAbteilungsumsatzplanZuletzt);
                    }
                    catch
                    {
                    }
                }

                // letzter Param nicht vorhanden
                if (VonBisUmsatzgruppierungParam == null)
                {
                    // Defaults when nothing could be restored. IsBerechtigt is called with a
                    // one-element list per department, so only active departments with a positive
                    // branch share factor whose branch the user may evaluate are preselected. The
                    // stop date is 1 January of next year minus one day, i.e. 31 December of the
                    // current year.
                    VonBisUmsatzgruppierungParam = new Personaleinsatzplaner.Parameter.VonBisUmsatzgruppierung()
                    {
                        // Auswertung über alle Abteilungen, bei denen der Benutzer die Berechtigung hat, diese auszuwerten und die den Umsatz-Anteil-an-Filiale-Faktor > 0 haben
                        Abteilungen = Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv && x.UmsatzFilialeAnteilFaktor > 0 && string.IsNullOrEmpty(IsBerechtigt(new List<BOAbteilung> { x }))).ToList(),
                        Umsatzgruppierung = Personaleinsatzplaner.Enumeration.KeineFilialeAbteilungstypAbteilung.Abteilung,
                        // Zeitraum über das gesamte aktuelle Jahr
                        Startdatum = new DateTime(DateTime.Now.Year, 1, 1),
                        Stopdatum = new DateTime(DateTime.Now.Year, 1, 1).AddYears(1).AddDays(-1),

                        ShowTeileProBon = true,
                        ShowEuroProHauptstatusStundeErreicht = true,
                        ShowProzente = true,
                        VorjahrVergleichsModus = VorjahrVergleich.Wochentag
                    };
                }
            }

            // — Parameter eingeben —
            if (AktionParameters.ShowDialog(VonBisUmsatzgruppierungParam, "Abteilungsumsatzplan", "Geben Sie den auszuwertenden Zeitraum ein") == null)
            {
                // A null result from the dialog counts as cancel: nothing is saved, checked or
                // printed.
                return;
            }

            // The dialog may have changed the department list, so permission is checked again on
            // the final selection. A non-empty string means at least one branch produced a refusal
            // message.
            var StrBerechtigung = IsBerechtigt(VonBisUmsatzgruppierungParam.Abteilungen);
            if (!string.IsNullOrEmpty(StrBerechtigung))
            {
                // All refusal messages are shown together in one box, one per line, as joined by
                // IsBerechtigt.
                MessageBox.Show(StrBerechtigung);
                // Leaving here skips the settings save below, so a refused selection does not
                // become the next default.
                return;
            }

            // The parameters are saved before the report is built. Even if rendering later throws,
            // the latest choice is already the next default.
            Personaleinsatzplaner.Properties.Settings.Default.ParamAuswertungAbteilungsumsatzplanZuletzt = Tools.Serializing.serialize(VonBisUmsatzgruppierungParam);
            Personaleinsatzplaner.Properties.Settings.Default.Save();

            // The constructor normalizes the dates on the cached parameter object, CreateHTML
            // returns a complete HTML document, and HtmlPrinter receives it together with the main
            // window's webBrowser1; run then starts it.
            new HtmlPrinter(new UmsatzPlanMonatAbteilung(VonBisUmsatzgruppierungParam).CreateHTML(), Program.Hauptfenster.webBrowser1, true, 0).run();
        }

        /// <summary>
        /// Returns an empty string when the current user may evaluate every branch touched by the
        /// given departments, and otherwise the distinct refusal messages joined by newlines. The
        /// check runs once per distinct branch, not per department, so three departments of one
        /// branch cost one call. An empty list yields an empty string, which both callers treat as
        /// permitted.
        /// </summary>
        public static string IsBerechtigt(List<BOAbteilung> abteilungen)
        {
            // Null or empty results are dropped, so only branches that produced a message count.
            // The second Distinct keeps identical messages from different branches only once.
            var MsgList = abteilungen.Select(x => x.Filiale).Distinct()
                .Select(x => Personaleinsatzplaner.Berechnungen.BerechtigungsCheck.IsBerechtigtFuerFiliale(Program.BenutzerAktuell, x, Program.BenutzerAktuell.BenutzerGruppe.AuswertungAbteilungsumsatzplanWo, "Abteilungsumsatzplan auswerten", Program.Stamm)).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToArray();
            // Joining with "\n" makes each message its own line in the message box; with no
            // messages the result is the empty string.
            return string.Join("\n", MsgList);
        }
        /// <summary>
        /// Parameters the report is built from. Set once by the constructor and read throughout
        /// CreateHTML.
        /// </summary>
        public Personaleinsatzplaner.Parameter.VonBisUmsatzgruppierung Params { get; private set; }
        /// <summary>
        /// Keeps the caller's parameter object by reference and strips the time of day from both
        /// dates on that same object. CreateHTML steps a day variable from Startdatum and matches
        /// records with ==, so a time part left here would carry into every stepped day.
        /// </summary>
        public UmsatzPlanMonatAbteilung(Personaleinsatzplaner.Parameter.VonBisUmsatzgruppierung param)
        {
            this.Params = param;
            Params.Startdatum = Params.Startdatum.Date;
            Params.Stopdatum = Params.Stopdatum.Date;
        }

        /// <summary>
        /// Produces the whole HTML document in one pass. Data is fetched once for the full range,
        /// then narrowed by deferred LINQ filters per group, per month block and per day or week;
        /// every Sum or Count runs its filter chain again over the fetched lists. Prior-year data
        /// is fetched and used only under ShowVorjahrSumme, so those variables stay null otherwise,
        /// and each use sits behind the same flag.
        /// </summary>
        public string CreateHTML()
        {
            // startOfYear comes from the year of Startdatum. It serves both as the early fetch
            // bound and as the start of the year-to-date rows.
            var startOfYear = new DateTime(Params.Startdatum.Year, 1, 1);
            // Example: with ShowJahrKummuliert set and Startdatum 15.05., loading starts on 01.01.
            // of that year. The year-to-date row can then sum January to April, even though those
            // days get no rows of their own.
            var filterStart = Params.ShowJahrKummuliert ? startOfYear : Params.Startdatum;  // ggf. schon ab Jahresbeginn filtern

            // --- Umsatz-Werte ----
            var Aes = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(filterStart, Params.Stopdatum, Params.Abteilungen)).Values;
            // Branch-level allocations are loaded for all branches, not only for the selected
            // departments. They are read only to pick the branch comment for the Anmerkung cell,
            // matched by date and by the group's branch.
            var Efs = Program.Stamm.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(filterStart, Params.Stopdatum)).Values;

            // Dates with non-zero achieved revenue in any selected department across the loaded
            // range. The set is shared by all groups: it filters the hours below and decides where
            // the month-to-date row appears.
            var tageMitUmsaetzen = Aes.Where(x => x.UmsatzErreicht != 0).Select(x => x.Datum).Distinct().ToArray();

            // --- alle Leistungsstunden der Mitarbeiter (bei gewählter Abteilung) im angezeigten Zeitraum ---
            var Emsas_L = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(filterStart, Params.Stopdatum, Params.Abteilungen, true, true).Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Leistungszeit).ToList();

            // — Stunden an Tagen, an denen keine Umsätze erreicht wurden, werden weder beim aktuellen Jahr, noch beim Vergleichsjahr mit einbezogen —
            var Emsas_L_mitUmsatz = Emsas_L.Where(x => tageMitUmsaetzen.Contains(x.Datum) && x.Status.Hauptstatus).ToList();

            // Per-employee receipt and item figures. The Bons and Teile of every row are summed
            // from this list, narrowed to the group and period.
            var Mms = Program.Stamm.Mitarbeiterumsaetze.SelectE(filterStart, Params.Stopdatum, Params.Abteilungen, true, true).ToList();

            // alle Mitarbeiter der Leistungsstunden (wäre eigentlich sinnvoller, wenn man die Mitarbeiter der Bon/Teil-Zahlen hätte, kann aber auch in der Auswertung passieren, dass Mitarbeiter am Tag gar nicht arbeiten, verwendet ohnehin nur BOEinteilungMitarbeiterStunden und BOMitarbeiterumsatz
            var Ms = Emsas_L_mitUmsatz.Select(x => x.Mitarbeiter).Distinct().ToList();

            // Dates with non-zero planned revenue. The month-to-date row needs a planned day after
            // the current day, which is checked against the latest of these dates.
            var tageMitPlanumsaetzen = Aes.Where(x => x.UmsatzPlan != 0).Select(x => x.Datum).Distinct().ToArray();

            // Initials per employee. Ms comes from the revenue-day, main-status hours, and the
            // Mitarbeiter cell takes its employees from a subset of those same hours, so every
            // employee looked up later was passed in here.
            var eindeutigeKuerzel = Personaleinsatzplaner.Presentation.Helper.StammdatenKuerzel.createMitarbeiterInitialien(Ms);


            // Prior-year counterparts of the lists above. They stay null unless ShowVorjahrSumme
            // is set, and every later access is behind that flag.
            IEnumerable<BOEinteilungAbteilung> Aes_vorjahr = null;
            DateTime[] tageMitUmsaetzenVorjahr = null;
            List<BOEinteilungMitarbeiterStunde> Emsas_L_vorjahr = null;
            List<BOEinteilungMitarbeiterStunde> Emsas_L_mitUmsatz_vorjahr = null;
            List<BOMitarbeiterumsatz> Mms_vorjahr = null;
            if (Params.ShowVorjahrSumme)
            {
                // The prior-year range shifts Startdatum and Stopdatum back one year with
                // GetOtherYearCompareable in the chosen VorjahrVergleichsModus. It starts at
                // Startdatum, not at filterStart, because only the month rows use prior-year data.
                Aes_vorjahr = Personaleinsatzplaner.Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(Params.Startdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus), Params.Stopdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus), Params.Abteilungen)).Values;
                var Efs_vorjahr = Personaleinsatzplaner.Program.Stamm.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(Params.Startdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus), Params.Stopdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus))).Values;
                // Built from the prior-year records, not the current ones, so each year leaves out
                // the hours of its own days without revenue.
                tageMitUmsaetzenVorjahr = Aes_vorjahr.Where(x => x.UmsatzErreicht != 0).Select(x => x.Datum).Distinct().ToArray();

                // Same hour filter as the current year: only performance time whose hours are
                // counted.
                Emsas_L_vorjahr = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(Params.Startdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus), Params.Stopdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus), Params.Abteilungen, true, true).Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Leistungszeit).ToList();

                // — Vorjahr — Stunden an Tagen, an denen keine Umsätze erreicht wurden, werden weder beim aktuellen Jahr, noch beim Vergleichsjahr mit einbezogen —
                Emsas_L_mitUmsatz_vorjahr = Emsas_L_vorjahr.Where(x => tageMitUmsaetzenVorjahr.Contains(x.Datum) && x.Status.Hauptstatus).ToList();

                // Prior-year receipts and items over the same shifted range; only the prior-year
                // month row sums them.
                Mms_vorjahr = Program.Stamm.Mitarbeiterumsaetze.SelectE(Params.Startdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus), Params.Stopdatum.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus), Params.Abteilungen, true, true).ToList();
            }


            // Holidays only for the displayed range. They feed the Anmerkung cell of day rows and
            // nothing else.
            var feiertage = Personaleinsatzplaner.Program.Stamm.Feiertage.get(new FilterBetweenDate<BOFeiertag>(Params.Startdatum, Params.Stopdatum)).Values;

            // beginne mit HTML-Text
            var html = new StringBuilder();

            // Right alignment by default suits the number columns; text cells override it with
            // their own left alignment.
            using (new Tools.Html.Tag(html, "style"))
            {
                html.AppendLine(@"td { text-align: right; }");
                html.AppendLine(@"tr { vertical-align: top; line-height:0.5cm; }");
            }

            // — Gruppierung —

            IEnumerable<IGrouping<string, BOAbteilung>> Gruppierungseigenschaft = null;
            // Each mode builds a string key, and departments with equal keys share one table per
            // month block. In Abteilung mode, departments A and B of branch X get the keys "X / A"
            // and "X / B" and so appear as two tables. Any other enum value throws
            // NotSupportedException before any table is written.
            if (Params.Umsatzgruppierung == Personaleinsatzplaner.Enumeration.KeineFilialeAbteilungstypAbteilung.Abteilung)
            {
                Gruppierungseigenschaft = Params.Abteilungen.GroupBy(x => string.Format("{0} / {1}", x.Filiale.Bezeichnung, x.Bezeichnung));
            }
            else if (Params.Umsatzgruppierung == Personaleinsatzplaner.Enumeration.KeineFilialeAbteilungstypAbteilung.Filiale)
            {
                // Branch mode merges all selected departments of a branch into one group, keyed by
                // the branch name.
                Gruppierungseigenschaft = Params.Abteilungen.GroupBy(x => x.Filiale.Bezeichnung);

            }
            else if (Params.Umsatzgruppierung == Personaleinsatzplaner.Enumeration.KeineFilialeAbteilungstypAbteilung.Abteilungstyp)
            {
                // Type mode merges departments of the same type within a branch. The branch name
                // in the key keeps equal types of different branches apart.
                Gruppierungseigenschaft = Params.Abteilungen.GroupBy(x => string.Format("{0} / {1}", x.Filiale.Bezeichnung, x.AbteilungsTyp.Bezeichnung));
            }
            else if (Params.Umsatzgruppierung == Personaleinsatzplaner.Enumeration.KeineFilialeAbteilungstypAbteilung.Keine)
            {
                // Every department yields the same key, so all of them form a single group. The
                // key lists all selected department IDs, for example "Gesamt (Abteilungen: 3, 7)"
                // for IDs 3 and 7.
                Gruppierungseigenschaft = Params.Abteilungen.GroupBy(x => "Gesamt (Abteilungen: " + (string.Join(", ", Params.Abteilungen.Select(y => y.ID.ToString()).ToArray())) + ")");
            }
            else
            {
                // Reached only for an enum value that none of the branches above handle.
                throw new NotSupportedException();
            }



            // — Gruppierung pro Filiale oder Abteilungstyp —(oder Gesamt)
            foreach (var g in Gruppierungseigenschaft)
            {
                // GroupBy never yields empty groups, so FirstOrDefault returns a department here.
                // fil is that department's branch and is used only to pick the branch comment for
                // the Anmerkung cell.
                var fil = g.FirstOrDefault().Filiale;  // -- je Gruppierung ist nur eine Filiale vorhanden --

                // - einzelne Gruppe -
                var Aes_g = Aes.Where(x => g.Contains(x.Abteilung));
                // The group's two hour lists. The full performance hours drive the Std Ist figures
                // and the hour percentages; the revenue-day, main-status hours divide every
                // per-hour ratio.
                var Emsas_L_g = Emsas_L.Where(x => g.Contains(x.Abteilung));
                var Emsas_L_mitUmsatz_g = Emsas_L_mitUmsatz.Where(x => g.Contains(x.Abteilung));
                // Receipts and items narrowed to the group's departments.
                var Mms_g = Mms.Where(x => g.Contains(x.Abteilung));

                IEnumerable<BOEinteilungAbteilung> Aes_vorjahr_g = null;
                IEnumerable<BOEinteilungMitarbeiterStunde> Emsas_L_vorjahr_g = null;
                IEnumerable<BOEinteilungMitarbeiterStunde> Emsas_L_mitUmsatz_vorjahr_g = null;
                IEnumerable<BOMitarbeiterumsatz> Mms_vorjahr_g = null;
                if (Params.ShowVorjahrSumme)
                {
                    // The prior-year lists are narrowed the same way; all four stay null without
                    // ShowVorjahrSumme.
                    Aes_vorjahr_g = Aes_vorjahr.Where(x => g.Contains(x.Abteilung));
                    Emsas_L_vorjahr_g = Emsas_L_vorjahr.Where(x => g.Contains(x.Abteilung));
                    Emsas_L_mitUmsatz_vorjahr_g = Emsas_L_mitUmsatz_vorjahr.Where(x => g.Contains(x.Abteilung));
                    Mms_vorjahr_g = Mms_vorjahr.Where(x => g.Contains(x.Abteilung));
                }

                // Month blocks start at Startdatum itself, not at the first of a calendar month,
                // and each following block starts one month later. Because the group loop is
                // outside, all blocks of one group come before the next group.
                var dMonthStart = Params.Startdatum;

                // Anzeigemonate
                while (dMonthStart <= Params.Stopdatum)
                {
                    // A block ends one month minus one day after its start, clipped to Stopdatum.
                    // Example: Startdatum 15.03. and Stopdatum 20.05. give the blocks
                    // 15.03.–14.04., 15.04.–14.05. and 15.05.–20.05.
                    var dMonthStop = new[] { dMonthStart.AddMonths(1).AddDays(-1), Params.Stopdatum }.Min();

                    // — Unter-Gruppe pro Monat (inkl. Vorjahr mit Verschiebung) —
                    var Aes_g_month = Aes_g.Where(x => x.Datum.IsBetweenII(dMonthStart, dMonthStop));
                    // Month-block slices of the group's lists. Day, week, month-to-date and month
                    // rows all filter further from these.
                    var Emsas_L_g_month = Emsas_L_g.Where(x => x.Datum.IsBetweenII(dMonthStart, dMonthStop));
                    var Emsas_L_mitUmsatz_g_month = Emsas_L_mitUmsatz_g.Where(x => x.Datum.IsBetweenII(dMonthStart, dMonthStop));
                    var Mms_g_month = Mms_g.Where(x => x.Datum.IsBetweenII(dMonthStart, dMonthStop));

                    // The block bounds are shifted into the prior year one by one. The prior-year
                    // month row sums exactly these inclusive dates and shows them in its label.
                    var dVorjahrStartInkl = dMonthStart.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus);
                    var dVorjahrStopInkl = dMonthStop.GetOtherYearCompareable(-1, Params.VorjahrVergleichsModus);

                    IEnumerable<BOEinteilungAbteilung> Aes_vorjahr_g_month = null;
                    IEnumerable<BOEinteilungMitarbeiterStunde> Emsas_L_vorjahr_g_month = null;
                    IEnumerable<BOEinteilungMitarbeiterStunde> Emsas_L_mitUmsatz_vorjahr_g_month = null;
                    IEnumerable<BOMitarbeiterumsatz> Mms_vorjahr_g_month = null;
                    if (Params.ShowVorjahrSumme)
                    {
                        // Prior-year slices for this block's shifted range, built only with
                        // ShowVorjahrSumme.
                        Aes_vorjahr_g_month = Aes_vorjahr_g.Where(x => x.Datum.IsBetweenII(dVorjahrStartInkl, dVorjahrStopInkl));
                        Emsas_L_vorjahr_g_month = Emsas_L_vorjahr_g.Where(x => x.Datum.IsBetweenII(dVorjahrStartInkl, dVorjahrStopInkl));
                        Emsas_L_mitUmsatz_vorjahr_g_month = Emsas_L_mitUmsatz_vorjahr_g.Where(x => x.Datum.IsBetweenII(dVorjahrStartInkl, dVorjahrStopInkl));
                        Mms_vorjahr_g_month = Mms_vorjahr_g.Where(x => x.Datum.IsBetweenII(dVorjahrStartInkl, dVorjahrStopInkl));
                    }

                    // Block heading: the year and month name of the block start, then the group
                    // key.
                    html.AppendFormat(@"<P><b>{0:yyyy MMMM}/{1}</b></P>", dMonthStart, g.Key).AppendLine();

                    // One table per group and block, and its header fixes the columns. Each of the
                    // six row kinds below (day, week, month-to-date, month, prior year, year)
                    // writes one cell per header cell, behind the same flags and in the same
                    // order, empty cells included. Adding or moving a column therefore means
                    // changing the header and all six row kinds together.
                    using (new Tools.Html.Tag(html, @"table border=""1"" style=""text-align: left; text-valign: top; width: 100%; line-height: 25px; border-collapse: collapse;"""))
                    {
                        using (new Tools.Html.Tag(html, @"tr"))
                        {
                            // Tag, € Soll, € Ist and Anmerkung are always present; every other
                            // column depends on its Show flag.
                            using (new Tools.Html.Tag(html, @"th style=""width: 2.8cm; max-width: 2.8cm"""))
                            {
                                html.Append(@"Tag");
                            }

                            using (new Tools.Html.Tag(html, @"th style=""width: 1.5cm; max-width: 1.5cm"""))
                            {
                                html.Append(@"€<br/>Soll");
                            }

                            // The cumulative Soll column sits between Soll and Ist, so every row
                            // kind must write its cell in that same place when the flag is on.
                            if (Params.ShowUmsatzPlanKummuliert)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1.5cm; max-width: 1.5cm"""))
                                {
                                    html.Append(@"€ kum<br/>Soll");
                                }
                            }

                            using (new Tools.Html.Tag(html, @"th style=""width: 1.5cm; max-width: 1.5cm"""))
                            {
                                html.Append(@"€<br/>Ist");
                            }

                            if (Params.ShowUmsatzIstKummuliert)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1.5cm; max-width: 1.5cm"""))
                                {
                                    html.Append(@"€ kum<br/>Ist");
                                }
                            }

                            using (new Tools.Html.Tag(html, @"th"))
                            {
                                html.Append(@"Anmerkung");
                            }


                            // The employee column sets a minimum width rather than a maximum, so a
                            // long list of initials can widen it.
                            if (Params.ShowMitarbeiter)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; min-width: 1cm"""))
                                {
                                    html.Append(@"Kundenbetreuer (Name(n))");
                                }
                            }
                            if (Params.ShowBons)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"Bons");
                                }
                            }
                            if (Params.ShowTeile)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"Teile");
                                }
                            }
                            if (Params.ShowTeileProBon)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"Teile<br/>/Bon");
                                }
                            }
                            // Bons/Std and the two €/€Std columns divide by revenue-day,
                            // main-status hours, while Std Ist shows all counted performance
                            // hours. The legends after the table describe the two hour figures.
                            if (Params.ShowBonsProStunde)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"Bons<br/>/Std");
                                }
                            }
                            if (Params.ShowEuroProBon)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"€/Bon");
                                }
                            }
                            if (Params.ShowPlanStunden)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1.5cm; max-width: 1.5cm"""))
                                {
                                    html.Append(@"Std<br/>Soll");
                                }
                            }
                            if (Params.ShowLeistungsStundenAngerechnet)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"Std<br/>Ist");
                                }
                            }
                            if (Params.ShowEuroProHauptstatusStundeErreicht)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"€<br/>/€Std");
                                }
                            }
                            if (Params.ShowEuroProHauptstatusStundeGeplant)
                            {
                                using (new Tools.Html.Tag(html, @"th style=""width: 1cm; max-width: 1cm"""))
                                {
                                    html.Append(@"€<br/>/€Std<br/>Plan");
                                }
                            }
                        }


                        // — einzelne Tage (aktuelles Jahr) —
                        for (var d = dMonthStart; d <= dMonthStop; d = d.AddDays(1))
                        {
                            // — durch bereits gefilterte Unter-Gruppe (Monat) auf Daten Filter anwenden —

                            var Aes_g_month_andDatum = Aes_g_month.Where(x => x.Datum.IsBetweenII(dMonthStart, d));  // ab Monatsanfang bis zum Tag -> für kumulierte Spalten
                            // Cumulative cells sum from the block start up to d, so the running
                            // total starts again at zero with each month block.
                            var Aes_g_month_day = Aes_g_month.Where(x => x.Datum == d);

                            // Both hour lists for day d: all counted performance hours, and the
                            // subset on revenue days with main status.
                            var Emsas_L_g_month_day = Emsas_L_g_month.Where(x => x.Datum == d);
                            var Emsas_L_mitUmsatz_g_month_day = Emsas_L_mitUmsatz_g_month.Where(x => x.Datum == d);

                            var Mms_g_month_day = Mms_g_month.Where(x => x.Datum == d);

                            // These sums also decide whether a Sunday gets a row. Other weekdays
                            // always get one. A Sunday is shown when it has allocation records
                            // with non-zero planned revenue, or when its achieved revenue is
                            // non-zero; because && binds before ||, a non-zero Ist alone is
                            // enough.
                            var amount_Zielumsatz = Aes_g_month_day.Sum(x => x.UmsatzPlan);
                            var amount_Umsatz = Aes_g_month_day.Sum(x => x.UmsatzErreicht);
                            var amount_Zielumsatz_kum = Aes_g_month_andDatum.Sum(x => x.UmsatzPlan);
                            var amount_Umsatz_kum = Aes_g_month_andDatum.Sum(x => x.UmsatzErreicht);
                            var anz_Std = Emsas_L_g_month_day.Sum(x => x.StundenDauer);
                            // anz_Std_kum holds only day d's hours from the revenue-day,
                            // main-status list, and it is the divisor of the per-hour ratios in
                            // this row.
                            var anz_Std_kum = Emsas_L_mitUmsatz_g_month_day.Sum(x => x.StundenDauer);
                            // The cast makes the ratios below decimal divisions: 7 items over 2
                            // receipts give 3.50.
                            var anz_Bons = (decimal)Mms_g_month_day.Sum(x => x.Bons);
                            var anz_Teile = (decimal)Mms_g_month_day.Sum(x => x.Teile);

                            // — Wochenenden ausblenden, außer es sind Umsatzdaten vorhanden —
                            if (d.DayOfWeek != DayOfWeek.Sunday || (Aes_g_month_day.Count() > 0 && amount_Zielumsatz != 0 || amount_Umsatz != 0))
                            {
                                // — Umsatze anzeigen, wenn für diesen Tag überhaupt Werte vorliegen —
                                using (new Tools.Html.Tag(html, @"tr"))
                                {
                                    // Day label with day number and short weekday name, for
                                    // example "05. Mon" under an English culture.
                                    using (new Tools.Html.Tag(html, @"td style=""text-align: left;"""))
                                    {
                                        html.Append(d.ToString("dd. ddd"));
                                    }
                                    using (new Tools.Html.Tag(html, @"td"))
                                    {
                                        // Soll is printed whenever allocation records exist for
                                        // the day, even when the sum is 0. A day without records
                                        // leaves the cell empty.
                                        if (Aes_g_month_day.Count() > 0)
                                        {
                                            html.Append(amount_Zielumsatz.ToString(numberFormat));
                                        }
                                    }


                                    // Zielumsatz kumuliert
                                    if (Params.ShowUmsatzPlanKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // Cumulative cells stay empty while the running total
                                            // is zero.
                                            if (amount_Zielumsatz_kum != 0)
                                            {
                                                html.Append(amount_Zielumsatz_kum.ToString(numberFormat));
                                            }
                                        }
                                    }


                                    // Umsatz
                                    using (new Tools.Html.Tag(html, @"td"))
                                    {
                                        // Ist is printed only when records exist and the day's sum
                                        // is positive, so zero or negative revenue shows an empty
                                        // cell.
                                        if (Aes_g_month_day.Count() > 0 && amount_Umsatz > 0)
                                        {
                                            html.Append(amount_Umsatz.ToString(numberFormat));
                                        }
                                    }

                                    if (Params.ShowUmsatzIstKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (amount_Umsatz_kum != 0)
                                            {
                                                html.Append(amount_Umsatz_kum.ToString(numberFormat));
                                            }
                                        }
                                    }


                                    // Anmerkung
                                    using (new Tools.Html.Tag(html, @"td style=""text-align: left;"""))
                                    {
                                        // Up to three comment sources: the holiday name, the
                                        // branch allocation comment for the group's branch, and,
                                        // in Abteilung grouping only, the comment of the group's
                                        // first department.
                                        var feiertag = feiertage.FirstOrDefault(x => x.Datum == d)?.Bezeichnung;
                                        var einteilungRow = Efs.FirstOrDefault(x => x.Datum == d && x.Filiale == fil)?.Kommentar;
                                        string einteilungColumn = null;
                                        if (Params.Umsatzgruppierung == Personaleinsatzplaner.Enumeration.KeineFilialeAbteilungstypAbteilung.Abteilung)
                                        {
                                            einteilungColumn = Aes_g_month_day.FirstOrDefault(x => x.Datum == d && x.Abteilung == g.FirstOrDefault())?.Kommentar;
                                        }
                                        // Empty parts are dropped, and identical texts are kept
                                        // once, before joining with "; ".
                                        string allComments = string.Join("; ", new string[] { feiertag, einteilungRow, einteilungColumn }.Where(x => !string.IsNullOrEmpty(x)).Distinct().ToArray());
                                        // Longer text is cut at 30 characters, so a 45-character
                                        // text shows only its first 30.
                                        html.Append(allComments.Length > maxSignsInDescriptionColumn ? allComments.Substring(0, maxSignsInDescriptionColumn) : allComments);
                                    }
                                    if (Params.ShowMitarbeiter)
                                    {
                                        using (new Tools.Html.Tag(html, @"td style=""text-align: left;"""))
                                        {
                                            // Initials of each employee with revenue-day,
                                            // main-status hours on d, each listed once and
                                            // separated by commas.
                                            html.Append(string.Join(", ", Emsas_L_mitUmsatz_g_month_day.Select(x => x.Mitarbeiter).Distinct().Select(x => eindeutigeKuerzel[x]).ToArray()));
                                        }
                                    }
                                    if (Params.ShowBons)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // Bons and Teile are printed even when they are zero.
                                            html.Append(anz_Bons.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeile)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append(anz_Teile.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeileProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Bons > 0)
                                            {
                                                // Example: 7 items over 2 receipts print 3.50.
                                                // Without receipts the cell stays empty and no
                                                // division by zero occurs.
                                                html.Append(((anz_Teile) / (anz_Bons)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowBonsProStunde)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum > 0)
                                            {
                                                // Receipts per revenue-relevant hour: 30 receipts
                                                // over 7.5 hours print 4.00.
                                                html.Append(((anz_Bons) / (anz_Std_kum)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Bons > 0)
                                            {
                                                // Average revenue per receipt: 1,250 over 50
                                                // receipts prints 25.
                                                html.Append(((amount_Umsatz) / (anz_Bons)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowPlanStunden)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // Planned hours come from the department allocations,
                                            // not from employee hours, and are printed even when
                                            // zero.
                                            html.Append(Aes_g_month_day.Sum(x => x.Planstunden).ToString("0.00"));
                                        }
                                    }
                                    if (Params.ShowLeistungsStundenAngerechnet)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // Std Ist is left empty on days without any counted
                                            // performance hours.
                                            if (Emsas_L_g_month_day.Count() > 0)
                                            {
                                                html.Append(anz_Std.RoundToInt().ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeErreicht)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum > 0)
                                            {
                                                // Revenue per revenue-relevant hour: 1,200 over 8
                                                // hours prints 150.
                                                html.Append((amount_Umsatz / anz_Std_kum).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeGeplant)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum > 0)
                                            {
                                                // Planned revenue over the hours actually worked on
                                                // revenue days, so this column sets the plan against
                                                // the real staffing.
                                                html.Append((amount_Zielumsatz / anz_Std_kum).ToString(numberFormat));
                                            }
                                        }
                                    }
                                }
                            }

                            // Summenzeile am Ende einer Woche
                            var Woche_mitumsatz_letzterTag = tageMitUmsaetzen.Length != 0 && tageMitUmsaetzen.Max() == d && tageMitUmsaetzen.Max() < DateTimeExtensions.GetMonth(d).StopOfMonth;
                            // A week row follows every Sunday and the last day of a calendar
                            // month. The week starts at the StartOfWeek that GetWeek reports for
                            // d, but the sums see only this block's data, so a block starting on a
                            // Wednesday gives a first week row for Wednesday to Sunday. Before
                            // this, Woche_mitumsatz_letzterTag is set when d is the latest revenue
                            // day of the whole loaded range and lies before the StopOfMonth of d's
                            // month.
                            if (d.DayOfWeek == DayOfWeek.Sunday || d.Month != d.AddDays(1).Month)
                            {
                                var ddWeekStart = d.GetWeek().StartOfWeek;
                                var Aes_g_month_week = Aes_g_month.Where(x => x.Datum.IsBetweenII(ddWeekStart, d));
                                var Emsas_L_g_month_week = Emsas_L_g_month.Where(x => x.Datum.IsBetweenII(ddWeekStart, d));
                                var Mms_g_month_week = Mms_g_month.Where(x => x.Datum.IsBetweenII(ddWeekStart, d));

                                // Weekly sums over the block slice, from the week start up to d.
                                var amount_Umsatz_week = Aes_g_month_week.Sum(x => x.UmsatzErreicht);
                                var amount_Zielumsatz_week = Aes_g_month_week.Sum(x => x.UmsatzPlan);
                                var plan_Std_week = Aes_g_month_week.Sum(x => x.Planstunden);
                                var anz_Std_week = Emsas_L_g_month_week.Where(x => x.Datum.IsBetweenII(ddWeekStart, d)).Sum(x => x.StundenDauer);
                                // The revenue-relevant hours of the week, the divisor for the
                                // weekly per-hour ratios.
                                var anz_Std_kum_week = Emsas_L_mitUmsatz_g_month.Where(x => x.Datum.IsBetweenII(ddWeekStart, d)).Sum(x => x.StundenDauer);
                                var anz_Bons_week = (decimal)Mms_g_month_week.Sum(x => x.Bons);
                                var anz_Teile_week = (decimal)Mms_g_month_week.Sum(x => x.Teile);


                                // Week rows are shaded and labelled Σ Woche. Cells without a
                                // weekly figure stay empty but are still written.
                                using (new Tools.Html.Tag(html, @"tr style=""background-color: LightSlateGray;"""))
                                {
                                    using (new Tools.Html.Tag(html, @"td style=""text-align: left;"""))
                                    {
                                        html.Append(@"&Sigma; Woche");
                                    }

                                    using (new Tools.Html.Tag(html, @"td"))   // — Zielumsatz —
                                    {
                                        html.Append(amount_Zielumsatz_week.ToString(numberFormat));
                                    }

                                    if (Params.ShowUmsatzPlanKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td")) // — Zielumsatz kumuliert —
                                        {
                                        }
                                    }

                                    using (new Tools.Html.Tag(html, @"td"))       // — Umsatz —
                                    {
                                        // The weekly Ist is shown only once d is before today; the
                                        // running week shows an empty cell.
                                        if (DateTime.Now.Date > d)
                                        {
                                            html.Append(amount_Umsatz_week.ToString(numberFormat));
                                        }
                                    }

                                    if (Params.ShowUmsatzIstKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))  // — Umsatz kumuliert —
                                        {
                                        }
                                    }

                                    using (new Tools.Html.Tag(html, @"td"))   // — Anmerkung —
                                    {
                                    }

                                    if (Params.ShowMitarbeiter)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))    // — Mitarbeiter —
                                        {
                                        }
                                    }
                                    if (Params.ShowBons)
                                    {
                                        using (new Tools.Html.Tag(html, @"td "))
                                        {
                                            html.Append(anz_Bons_week.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeile)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append(anz_Teile_week.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeileProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Bons_week > 0)
                                            {
                                                html.Append(((anz_Teile_week) / (anz_Bons_week)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowBonsProStunde)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum_week > 0)
                                            {
                                                html.Append(((anz_Bons_week) / (anz_Std_kum_week)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // Unlike in the day row, the weekly €/Bon also needs
                                            // positive revenue.
                                            if (anz_Bons_week > 0 && amount_Umsatz_week > 0)
                                            {
                                                html.Append(((amount_Umsatz_week) / (anz_Bons_week)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowPlanStunden)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // Weekly planned hours use the whole-number format,
                                            // while day rows show two decimals.
                                            html.Append(plan_Std_week.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowLeistungsStundenAngerechnet)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // The weekly Std Ist counts all performance hours of
                                            // the week, on revenue days or not.
                                            html.Append(anz_Std_week.RoundToInt().ToString(numberFormat));

                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeErreicht)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum_week > 0)
                                            {
                                                html.Append(((amount_Umsatz_week) / (anz_Std_kum_week)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeGeplant)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum_week > 0)
                                            {
                                                html.Append(((amount_Zielumsatz_week) / (anz_Std_kum_week)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                }
                            }

                            // Summenzeile am letzten Tag mit Umsatz, wenn danach noch Planumsätze folgen
                            if (Woche_mitumsatz_letzterTag == true && tageMitPlanumsaetzen.Length != 0 && tageMitPlanumsaetzen.Max() > d)
                            {
                                // The planned-hours cell and its percentage use this sum.
                                var amount_Planstunden_montly_kThDayOftheWeek = Aes_g_month.Where(x => x.Datum <= d).Sum(x => x.Planstunden);
                                // The month-to-date row appears under d only when d is the latest
                                // revenue day of the loaded range, lies before the end of its
                                // month, and some planned-revenue day comes later. Example:
                                // revenue booked up to 12.06. and plans through 30.06. give a row
                                // "Σ 12.06" after the 12th. The revenue-day set covers all
                                // selected departments, so this row appears on the same day in
                                // every group.
                                var anz_Std_montly_kThDayOftheWeek = Emsas_L_g_month.Where(x => x.Datum <= d).Sum(x => x.StundenDauer);
                                var anz_Std_montly_kThDayOftheWeek_hatUmsatz = Emsas_L_mitUmsatz_g_month.Where(x => x.Datum <= d).Sum(x => x.StundenDauer);

                                // Revenue and plan from the block start up to d; the Soll cell
                                // below compares them as a percentage.
                                var amount_Umsatz_kThDayOftheWeek = Aes_g_month.Where(x => x.Datum <= d).Sum(x => x.UmsatzErreicht);
                                var amount_Zielumsatz_kThDayOftheWeek = Aes_g_month.Where(x => x.Datum <= d).Sum(x => x.UmsatzPlan);

                                var anz_Teile_kThDayOftheWeek = (decimal)Mms_g_month.Where(x => x.Datum <= d).Sum(x => x.Teile);
                                var anz_Bons_kThDayOftheWeek = (decimal)Mms_g_month.Where(x => x.Datum <= d).Sum(x => x.Bons);

                                using (new Tools.Html.Tag(html, @"tr style=""background-color: LightSlateGray; font-weight: bold;"""))
                                {
                                    using (new Tools.Html.Tag(html, @"td style=""text-align: left;"""))
                                    {
                                        // Label with day and month of d, for example "Σ 12.06".
                                        html.Append(string.Format("&Sigma; {0:dd.MM}", d));  // — Tag —
                                    }
                                    using (new Tools.Html.Tag(html, @"td"))   // — Zielumsatz —
                                    {
                                        html.Append(amount_Zielumsatz_kThDayOftheWeek.ToString(numberFormat));
                                        if (Params.ShowProzente && amount_Zielumsatz_kThDayOftheWeek > 0 && amount_Umsatz_kThDayOftheWeek > 0)
                                        {
                                            // Deviation of Ist from Soll in percent, rounded by
                                            // RoundTo1Digit. Example: 10,500 against 10,000 gives
                                            // (1.05 − 1) × 100 = 5, printed as "+5%" by the
                                            // format's three sections for positive, negative and
                                            // zero values.
                                            decimal fTemp2 = ((((amount_Umsatz_kThDayOftheWeek) / (amount_Zielumsatz_kThDayOftheWeek)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle
                                            html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                        }
                                    }

                                    if (Params.ShowUmsatzPlanKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td")) // — Zielumsatz kumuliert —
                                        {

                                        }
                                    }

                                    using (new Tools.Html.Tag(html, @"td"))    // — Umsatz —
                                    {
                                        // Month-to-date Ist appears only when d is before today.
                                        if (DateTime.Now.Date > d)
                                        {
                                            html.Append(amount_Umsatz_kThDayOftheWeek.ToString(numberFormat));
                                        }
                                    }

                                    if (Params.ShowUmsatzIstKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))  // — Umsatz kumuliert  —
                                        {

                                        }
                                    }

                                    using (new Tools.Html.Tag(html, @"td"))   // — Anmerkung —
                                    {
                                    }

                                    if (Params.ShowMitarbeiter)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))   // — Mitarbeiter —
                                        {
                                        }
                                    }

                                    if (Params.ShowBons)
                                    {
                                        using (new Tools.Html.Tag(html, @"td "))
                                        {
                                            html.Append(anz_Bons_kThDayOftheWeek.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeile)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append(anz_Teile_kThDayOftheWeek.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeileProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Bons_kThDayOftheWeek > 0)
                                            {
                                                html.Append(((anz_Teile_kThDayOftheWeek) / (anz_Bons_kThDayOftheWeek)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowBonsProStunde)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // Month-to-date per-hour ratios divide by the
                                            // revenue-relevant hours up to d.
                                            if (anz_Std_montly_kThDayOftheWeek_hatUmsatz > 0)
                                            {
                                                html.Append(((anz_Bons_kThDayOftheWeek) / (anz_Std_montly_kThDayOftheWeek_hatUmsatz)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Bons_kThDayOftheWeek > 0)
                                            {
                                                html.Append(((amount_Umsatz_kThDayOftheWeek) / (anz_Bons_kThDayOftheWeek)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowPlanStunden)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append(amount_Planstunden_montly_kThDayOftheWeek.ToString(numberFormat));
                                            // Actual hours against planned hours up to d: 168
                                            // actual over 160 planned give +5%.
                                            if (Params.ShowProzente && amount_Planstunden_montly_kThDayOftheWeek > 0 && anz_Std_montly_kThDayOftheWeek > 0)
                                            {
                                                decimal fTemp2 = ((((anz_Std_montly_kThDayOftheWeek) / (amount_Planstunden_montly_kThDayOftheWeek)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle
                                                html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                            }
                                        }
                                    }
                                    if (Params.ShowLeistungsStundenAngerechnet)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append(anz_Std_montly_kThDayOftheWeek.RoundToInt().ToString(numberFormat));

                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeErreicht)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_montly_kThDayOftheWeek_hatUmsatz > 0)
                                            {
                                                html.Append(((amount_Umsatz_kThDayOftheWeek) / (anz_Std_montly_kThDayOftheWeek_hatUmsatz)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeGeplant)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_montly_kThDayOftheWeek_hatUmsatz > 0)
                                            {
                                                html.Append(((amount_Zielumsatz_kThDayOftheWeek) / (anz_Std_montly_kThDayOftheWeek_hatUmsatz)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                }
                            }

                            // - gesamt Monat -
                            if (d == dMonthStop)
                            {
                                // Reached on the block's last day. The month sums cover the whole
                                // block slice, which is not a calendar month when Startdatum is
                                // not the 1st.
                                var amount_Zielumsatz_monat = Aes_g_month.Sum(x => x.UmsatzPlan);
                                var plan_Std_monat = Aes_g_month.Sum(x => x.Planstunden);
                                var anz_Std_monat = Emsas_L_g_month.Sum(x => x.StundenDauer);
                                var anz_Std_kum_monat = Emsas_L_mitUmsatz_g_month.Sum(x => x.StundenDauer);
                                var amount_Umsatz_monat = Aes_g_month.Sum(x => x.UmsatzErreicht);
                                var anz_Teile_monat = (decimal)Mms_g_month.Sum(x => x.Teile);
                                var anz_Bons_monat = (decimal)Mms_g_month.Sum(x => x.Bons);

                                using (new Tools.Html.Tag(html, @"tr style=""background-color: LightSlateGray; font-weight: bold;"""))
                                {
                                    using (new Tools.Html.Tag(html, @"td style=""text-align: left;"""))
                                    {
                                        html.Append(string.Format("&Sigma; {0:MMM}.", dMonthStop));
                                    }
                                    using (new Tools.Html.Tag(html, @"td"))  // — Zielumsatz —
                                    {
                                        html.Append(amount_Zielumsatz_monat.ToString(numberFormat));
                                        if (Params.ShowProzente && amount_Zielumsatz_monat > 0 && amount_Umsatz_monat > 0)
                                        {
                                            // Example: 52,000 achieved against 50,000 planned
                                            // gives +4%.
                                            var fTemp2 = ((((amount_Umsatz_monat) / (amount_Zielumsatz_monat)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle

                                            // While the block's last day has not yet passed, the
                                            // percentage is still printed, but in small type; the
                                            // week row hides its Ist instead.
                                            if (DateTime.Now.Date > d)
                                            {
                                                html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                            }
                                            else
                                            {
                                                using (new Tools.Html.Tag(html, @"small"))
                                                {
                                                    html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                                }
                                            }
                                        }
                                    }

                                    if (Params.ShowUmsatzPlanKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td")) // — Zielumsatz kumuliert  —
                                        {
                                        }
                                    }

                                    using (new Tools.Html.Tag(html, @"td"))  // — Umsatz —
                                    {
                                        // The month Ist is always printed, in small type until the
                                        // block's last day lies before today.
                                        if (DateTime.Now.Date > d)
                                        {
                                            html.Append(amount_Umsatz_monat.ToString(numberFormat));
                                        }
                                        else
                                        {
                                            using (new Tools.Html.Tag(html, @"small"))
                                            {
                                                html.Append(amount_Umsatz_monat.ToString(numberFormat));
                                            }
                                        }
                                    }

                                    if (Params.ShowUmsatzIstKummuliert)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))  // — Umsatz kumuliert —
                                        {
                                        }
                                    }

                                    using (new Tools.Html.Tag(html, @"td"))   // — Anmerkung —
                                    {
                                    }

                                    if (Params.ShowMitarbeiter)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))   // — Mitarbeiter —
                                        {
                                        }
                                    }
                                    if (Params.ShowBons)
                                    {
                                        using (new Tools.Html.Tag(html, @"td "))
                                        {
                                            html.Append(anz_Bons_monat.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeile)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append(anz_Teile_monat.ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowTeileProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Bons_monat > 0)
                                            {
                                                html.Append(((anz_Teile_monat) / (anz_Bons_monat)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowBonsProStunde)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // The month's per-hour ratios divide by
                                            // revenue-relevant hours, so hours worked on days
                                            // without revenue do not lower them.
                                            if (anz_Std_kum_monat > 0)
                                            {
                                                html.Append(((anz_Bons_monat) / (anz_Std_kum_monat)).ToString("0.00"));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProBon)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Bons_monat > 0)
                                            {
                                                html.Append(((amount_Umsatz_monat) / (anz_Bons_monat)).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowPlanStunden) // — Zielstunden Gesamt —
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append((plan_Std_monat).ToString(numberFormat));
                                            // The hours percentage compares all counted
                                            // performance hours, days without revenue included,
                                            // with the planned hours.
                                            if (Params.ShowProzente && plan_Std_monat > 0 && anz_Std_monat > 0)
                                            {
                                                decimal fTemp2 = ((((anz_Std_monat) / (plan_Std_monat)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle
                                                html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                            }
                                        }
                                    }
                                    if (Params.ShowLeistungsStundenAngerechnet)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            html.Append(anz_Std_monat.RoundToInt().ToString(numberFormat));
                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeErreicht)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum_monat > 0)
                                            {
                                                html.Append((amount_Umsatz_monat / anz_Std_kum_monat).ToString(numberFormat));
                                            }
                                        }
                                    }
                                    if (Params.ShowEuroProHauptstatusStundeGeplant)
                                    {
                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            if (anz_Std_kum_monat > 0)
                                            {
                                                html.Append((amount_Zielumsatz_monat / anz_Std_kum_monat).ToString(numberFormat));
                                            }
                                        }
                                    }
                                }

                                // The prior-year row follows the month row and covers only the
                                // shifted block range; it has no week or day rows of its own.
                                if (Params.ShowVorjahrSumme)
                                {
                                    // All counted prior-year performance hours. The percentage
                                    // further down compares the current month's hours with this
                                    // figure.
                                    var amount_Std_monat_vorjahr = Emsas_L_vorjahr_g_month.Sum(x => x.StundenDauer);
                                    // The prior year's hours on days with sales: the divisor for the
                                    // prior-year per-hour ratios, to match the current year's
                                    // rule.
                                    var amount_Std_monat_vorjahr_hatUmsatz = Emsas_L_mitUmsatz_vorjahr_g_month.Sum(x => x.StundenDauer);
                                    var amount_Umsatz_monat_vorjahr = Aes_vorjahr_g_month.Sum(x => x.UmsatzErreicht);
                                    var amount_Teile_monat_vorjahr = (decimal)Mms_vorjahr_g_month.Sum(x => x.Teile);
                                    var amount_Bons_monat_vorjahr = (decimal)Mms_vorjahr_g_month.Sum(x => x.Bons);

                                    // Lighter shading sets the prior-year row apart from the
                                    // current-year sum rows.
                                    using (new Tools.Html.Tag(html, @"tr style=""background-color: LightGray;"""))
                                    {
                                        using (new Tools.Html.Tag(html, @"td style=""text-align: right;"""))
                                        {
                                            // Right-aligned label with weekday and date of both
                                            // shifted bounds, on two lines.
                                            html.Append(string.Format("VJ {0:ddd dd.MM.yy}<br/>-{1:ddd dd.MM.yy}", dVorjahrStartInkl, dVorjahrStopInkl));
                                        }

                                        // No planned revenue is shown for the prior year; the
                                        // empty cell keeps the columns aligned.
                                        using (new Tools.Html.Tag(html, @"td"))   // — Zielumsatz —
                                        {

                                        }

                                        if (Params.ShowUmsatzPlanKummuliert)
                                        {
                                            using (new Tools.Html.Tag(html, @"td")) // — Zielumsatz kumuliert —
                                            {

                                            }
                                        }

                                        using (new Tools.Html.Tag(html, @"td"))
                                        {
                                            // A zero prior-year revenue leaves the cell empty and
                                            // also skips the percentage.
                                            if (amount_Umsatz_monat_vorjahr != 0)
                                            {
                                                html.Append(amount_Umsatz_monat_vorjahr.ToString(numberFormat));

                                                if (Params.ShowProzente && amount_Umsatz_monat_vorjahr > 0 && amount_Umsatz_monat > 0)
                                                {
                                                    // Growth against the prior year: 55,000 now over
                                                    // 50,000 then gives +10%.
                                                    decimal fTemp2 = ((((amount_Umsatz_monat) / (amount_Umsatz_monat_vorjahr)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle
                                                    html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                                }
                                            }
                                        }

                                        if (Params.ShowUmsatzIstKummuliert)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))  // — Umsatz kumuliert  —
                                            {

                                            }
                                        }

                                        using (new Tools.Html.Tag(html, @"td"))    // — Anmerkung —
                                        {
                                        }

                                        if (Params.ShowMitarbeiter)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))    // — Mitarbeiter —
                                            {
                                            }
                                        }
                                        if (Params.ShowBons)
                                        {
                                            using (new Tools.Html.Tag(html, @"td "))
                                            {
                                                html.Append(amount_Bons_monat_vorjahr.ToString(numberFormat));
                                            }
                                        }
                                        if (Params.ShowTeile)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                html.Append(amount_Teile_monat_vorjahr.ToString(numberFormat));
                                            }
                                        }
                                        if (Params.ShowTeileProBon)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (amount_Bons_monat_vorjahr > 0)
                                                {
                                                    html.Append(((amount_Teile_monat_vorjahr) / (amount_Bons_monat_vorjahr)).ToString("0.00"));
                                                }
                                            }
                                        }
                                        if (Params.ShowBonsProStunde)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                // Empty when the prior year had no revenue-relevant
                                                // hours in the shifted range.
                                                if (amount_Std_monat_vorjahr_hatUmsatz > 0)
                                                {
                                                    html.Append(((amount_Bons_monat_vorjahr) / (amount_Std_monat_vorjahr_hatUmsatz)).ToString("0.00"));
                                                }
                                            }
                                        }
                                        if (Params.ShowEuroProBon)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (amount_Bons_monat_vorjahr > 0)
                                                {
                                                    html.Append((amount_Umsatz_monat_vorjahr / amount_Bons_monat_vorjahr).ToString(numberFormat));
                                                }
                                            }
                                        }
                                        // Planned hours and the planned-revenue ratio have no
                                        // prior-year value, so their cells stay empty.
                                        if (Params.ShowPlanStunden) // — Zielstunden Gesamt —
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {

                                            }
                                        }
                                        if (Params.ShowLeistungsStundenAngerechnet)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                html.Append(amount_Std_monat_vorjahr.RoundToInt().ToString(numberFormat));

                                                // Current month hours against prior-year hours: 176
                                                // now over 160 then gives +10%.
                                                if (Params.ShowProzente && amount_Std_monat_vorjahr > 0 && anz_Std_monat > 0)
                                                {
                                                    decimal fTemp2 = ((((anz_Std_monat) / (amount_Std_monat_vorjahr)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle
                                                    html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                                }
                                            }
                                        }
                                        if (Params.ShowEuroProHauptstatusStundeErreicht)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (amount_Std_monat_vorjahr_hatUmsatz > 0)
                                                {
                                                    html.Append((amount_Umsatz_monat_vorjahr / amount_Std_monat_vorjahr_hatUmsatz).ToString(numberFormat));
                                                }
                                            }
                                        }
                                        if (Params.ShowEuroProHauptstatusStundeGeplant)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {

                                            }
                                        }
                                    }
                                }

                                // Year-to-date row from 1 January of Startdatum's year to the
                                // block end. Data before Startdatum exists only because
                                // filterStart moved to the year start under the same flag.
                                if (Params.ShowJahrKummuliert)
                                {
                                    // — Jahr kumuliert —
                                    var Aes_g_jahr = Aes_g.Where(x => x.Datum.IsBetweenII(startOfYear, dMonthStop));
                                    // The year-to-date slices come from the group lists, which
                                    // already hold data from 1 January.
                                    var Emsas_L_g_jahr = Emsas_L_g.Where(x => x.Datum.IsBetweenII(startOfYear, dMonthStop));
                                    var Emsas_L_mitUmsatz_g_jahr = Emsas_L_mitUmsatz_g.Where(x => x.Datum.IsBetweenII(startOfYear, dMonthStop));

                                    var Mms_g_jahr = Mms_g.Where(x => x.Datum.IsBetweenII(startOfYear, dMonthStop));

                                    // jahr_std_kum divides the year's per-hour ratios, while
                                    // jahr_std is the Std Ist figure and the base of its plan
                                    // percentage.
                                    var jahr_Zielumsatz = Aes_g_jahr.Sum(x => x.UmsatzPlan);
                                    var jahr_plan_Std = Aes_g_jahr.Sum(x => x.Planstunden);
                                    var jahr_std = Emsas_L_g_jahr.Sum(x => x.StundenDauer);
                                    var jahr_std_kum = Emsas_L_mitUmsatz_g_jahr.Sum(x => x.StundenDauer);
                                    var jahr_Umsatz = Aes_g_jahr.Sum(x => x.UmsatzErreicht);
                                    var jahr_Teile = (decimal)Mms_g_jahr.Sum(x => x.Teile);
                                    var jahr_Bons = (decimal)Mms_g_jahr.Sum(x => x.Bons);

                                    using (new Tools.Html.Tag(html, @"tr style=""background-color: LightSlateGray; font-weight: bold;"""))
                                    {
                                        using (new Tools.Html.Tag(html, @"td style=""text-align: left;"""))
                                        {
                                            // Example label: a month block ending on 31.05.2024
                                            // gives "Σ 1.1.-31.5.".
                                            html.Append(string.Format("Σ {0:d.M.}-{1:d.M.}", startOfYear, dMonthStop));   // — Tag —
                                        }

                                        using (new Tools.Html.Tag(html, @"td"))  // — Zielumsatz —
                                        {
                                            // Example: 600,000 achieved against 580,000 planned
                                            // gives 3.448, printed with one decimal as +3.4%.
                                            html.Append(jahr_Zielumsatz.ToString(numberFormat));
                                            if (Params.ShowProzente && jahr_Zielumsatz > 0 && jahr_Umsatz > 0)
                                            {
                                                decimal fTemp2 = ((((jahr_Umsatz) / (jahr_Zielumsatz)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle
                                                html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));
                                            }
                                        }

                                        if (Params.ShowUmsatzPlanKummuliert)
                                        {
                                            using (new Tools.Html.Tag(html, @"td")) // — Zielumsatz kumuliert  —
                                            {

                                            }
                                        }


                                        using (new Tools.Html.Tag(html, @"td")) // — Umsatz —
                                        {
                                            // The year-to-date Ist is shown only after the block's
                                            // last day has passed.
                                            if (DateTime.Now.Date > d)
                                            {
                                                html.Append(jahr_Umsatz.ToString(numberFormat));
                                            }
                                        }

                                        if (Params.ShowUmsatzIstKummuliert)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))  // — Umsatz kumuliert —
                                            {

                                            }
                                        }

                                        using (new Tools.Html.Tag(html, @"td"))    // — Anmerkung —
                                        {
                                        }

                                        if (Params.ShowMitarbeiter)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))   // — Mitarbeiter —
                                            {
                                            }
                                        }
                                        if (Params.ShowBons)
                                        {
                                            using (new Tools.Html.Tag(html, @"td "))
                                            {
                                                html.Append(jahr_Bons.ToString(numberFormat));
                                            }
                                        }
                                        if (Params.ShowTeile)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                html.Append(jahr_Teile.ToString(numberFormat));
                                            }
                                        }
                                        if (Params.ShowTeileProBon)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (jahr_Bons > 0)
                                                {
                                                    html.Append(((jahr_Teile) / (jahr_Bons)).ToString("0.00"));
                                                }
                                            }
                                        }
                                        if (Params.ShowBonsProStunde)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (jahr_std_kum > 0)
                                                {
                                                    html.Append(((jahr_Bons) / (jahr_std_kum)).ToString("0.00"));
                                                }
                                            }
                                        }
                                        if (Params.ShowEuroProBon)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (jahr_Bons > 0)
                                                {
                                                    html.Append(((jahr_Umsatz) / (jahr_Bons)).ToString(numberFormat));
                                                }
                                            }
                                        }
                                        if (Params.ShowPlanStunden)
                                        {
                                            using (new Tools.Html.Tag(html, @"td")) // — Zielstunden Gesamt —
                                            {
                                                html.Append((jahr_plan_Std).ToString(numberFormat));
                                                if (Params.ShowProzente && jahr_plan_Std > 0 && jahr_std > 0)
                                                {
                                                    // Counted hours against planned hours since 1
                                                    // January, both from the same date span.
                                                    decimal fTemp2 = ((((jahr_std) / (jahr_plan_Std)) - (1m)) * (100m)).RoundTo1Digit();  // 1 Nachkommastelle
                                                    html.Append(string.Format("<br/>{0:+#.#;-#.#;0}%", fTemp2));

                                                }
                                            }
                                        }
                                        if (Params.ShowLeistungsStundenAngerechnet)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                html.Append(jahr_std.RoundToInt().ToString(numberFormat));
                                            }
                                        }
                                        if (Params.ShowEuroProHauptstatusStundeErreicht)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (jahr_std_kum > 0)
                                                {
                                                    html.Append((jahr_Umsatz / jahr_std_kum).ToString(numberFormat));
                                                }
                                            }
                                        }
                                        if (Params.ShowEuroProHauptstatusStundeGeplant)
                                        {
                                            using (new Tools.Html.Tag(html, @"td"))
                                            {
                                                if (jahr_std_kum > 0)
                                                {
                                                    html.Append(((jahr_Zielumsatz) / (jahr_std_kum)).ToString(numberFormat));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }  // Monatstabelle fertig

                    // Each legend follows the table only when its column is on. After the legends
                    // a page break ends the block, so each month table of each group starts a new
                    // printed page, and the block start then moves one month on.
                    if (Params.ShowLeistungsStundenAngerechnet)
                    {
                        using (new Tools.Html.Tag(html, "p"))
                        {
                            html.AppendLine("Std = Dauer der angerechneten Leistungszeit.");
                        }
                    }

                    // €Std names the revenue-relevant hours that divide both €/€Std columns.
                    if (Params.ShowEuroProHauptstatusStundeErreicht || Params.ShowEuroProHauptstatusStundeGeplant)
                    {
                        using (new Tools.Html.Tag(html, "p"))
                        {
                            html.AppendLine("€Std = Dauer der angerechneten Leistungszeit, die für Umsatz relevant ist.");
                        }
                    }

                    // - nach jedem Monat trennen -
                    html.Append(@"<p style=""page-break-after:always""></p>");

                    // === nächster Monat, bis alle drin ist ===
                    dMonthStart = dMonthStart.AddMonths(1);
                }
            }

            // The collected fragment is wrapped into a full HTML5 page with UTF-8 encoding, titled
            // Umsatzplan and sized for Letter paper.
            return Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(html.ToString(), false, "Umsatzplan", Tools.Html.Templates.sizes.Letter);


        }
    }
}
