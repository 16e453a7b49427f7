/*
 * Builds HTML vacation reports for employees and sends them to the main window's browser through
 * HtmlPrinter. One path recalculates one employee's claim against consumption for a chosen period,
 * in hours or in days depending on Program.ConfigServer.UrlaubInStunden. The other path lists, per
 * employee, every booking whose status reduces the vacation claim, followed by a table of
 * normal-hours periods and the carry-over snapshots stored as backups. Both paths read bookings
 * filtered by the statuses flagged ReduziertUrlaubsanspruch and use AppendUebertraegeLautBackups
 * to add the saved carry-over states for a given reference date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Personaleinsatzplaner.Properties;
using Tools;
using Tools.Database;
using Tools.Html;

namespace Personaleinsatzplaner.Berechnungen
{
    class UrlaubsberichtJeMitarbeiter
    {
        /// <summary>
        /// Parameter set for the multi-employee report: the inherited range and employee selection
        /// plus a flag that limits bookings to the employee's last carry-over date.
        /// </summary>
        public class UrlaubsberichtParam : Parameter.VonBisMitarbeiters
        {
            /// <summary>
            /// These System.ComponentModel attributes only control how a property editor shows the
            /// flag: its group, its German caption and a German yes/no converter.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            [System.ComponentModel.Category("Wann")]
            [System.ComponentModel.DisplayName("Nur abgeschlossener Bereich")]
            public bool MaxBisLetztenStundenuebertrag { get; set; }

        }


        /// <summary>
        /// Static and shared by every call of GuiStartMitarbeiterUrlaubsbericht, so whatever values
        /// it holds after one dialog carry into the next. The employee list is filled once, from
        /// the employees marked Aktiv, when the class is first initialised. The range defaults to 1
        /// January of the current year up to statischeVariablen.SUPPORTED_DATETIME_MAX.
        /// </summary>
        static UrlaubsberichtParam pd = new UrlaubsberichtParam()
        {
            Startdatum = new DateTime(DateTime.Now.Year, 1, 1),
            Stopdatum = statischeVariablen.SUPPORTED_DATETIME_MAX,
            Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).Select(x => x).ToList(),
            MaxBisLetztenStundenuebertrag = true
        };


        /// <summary>
        /// Shows a date-range dialog for one employee and renders the matching recalculation. Only
        /// the report that fits the configured unit can run, because each HTML builder throws when
        /// the other unit is configured.
        /// </summary>
        public static void GuiStartUrlaubStundenNachrechnen(BOMitarbeiter m)
        {
            // The default range is the year ending at UrlaubsanspruchBis: one year back plus one
            // day. For example, an end on 31 December of year Y gives a start on 1 January of Y.
            var pd = new Parameter.VonBis()
            {
                Startdatum = m.UrlaubsanspruchBis.AddYears(-1).AddDays(1),
                Stopdatum = m.UrlaubsanspruchBis,
            };
            // A null result from the dialog ends the method without producing a report; otherwise
            // the dates are read back from pd.
            if (Forms.AktionParameters.ShowDialog(pd, "Zeitraum", "Geben Sie den Auswertungszeitraum an.") == null) return;
            if (Program.ConfigServer.UrlaubInStunden)
                new HtmlPrinter(getHtmlUrlaubStundenNachrechnen(pd.Startdatum, pd.Stopdatum, m), Program.Hauptfenster.webBrowser1, true).run();
            else
                new HtmlPrinter(getHtmlUrlaubTageNachrechnen(pd.Startdatum, pd.Stopdatum, m), Program.Hauptfenster.webBrowser1, true).run();
        }

        /// <summary>
        /// Compares the pro-rata hour claim for [start, stop] with the hours charged by bookings in
        /// that range, then appends the carry-over snapshots. Only valid when vacation is kept in
        /// hours.
        /// </summary>
        public static string getHtmlUrlaubStundenNachrechnen(DateTime start, DateTime stop, BOMitarbeiter m)
        {
            if (!Program.ConfigServer.UrlaubInStunden)
            {
                throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
            }

            // Only bookings whose status is flagged as reducing the vacation claim count as
            // consumption.
            var reduzierendeStatusse = Program.Stamm.Statusse.Values.Where(x => x.ReduziertUrlaubsanspruch).ToList();
            // Day and hour bookings are both cut at PlusMinusKorrDatum, so consumption never
            // includes bookings after the last carry-over, even when stop lies later.
            var aLMCurrent = Program.Stamm.EinteilungMitarbeiterTag.SelectE(start, stop, m, reduzierendeStatusse).Where(x => x.Datum <= m.PlusMinusKorrDatum);
            var eLMCurrent = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(start, stop, m, reduzierendeStatusse).Where(x => x.Datum <= m.PlusMinusKorrDatum);
            // The claim itself covers the full start–stop range regardless of the carry-over date;
            // only consumption is truncated.
            var anspruchMax = UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(start, stop, m);
            // All stored carry-over backups of this employee; AppendUebertraegeLautBackups picks
            // from them by reference date.
            var übertraege = Program.Stamm.Uebertrag.SelectE(m);

            var sb = new StringBuilder(string.Format("{0}<br/>", m));
            sb.AppendLine(string.Format("Neuanspruch Aliquot {0:d}-{1:d}: {2:n2}<br/>", start, stop, anspruchMax));

            // Hours consumed are the StundenAngerechnet values summed over day and hour bookings
            // together.
            var verbraucht = aLMCurrent.Sum(x => x.StundenAngerechnet) + eLMCurrent.Sum(x => x.StundenAngerechnet);
            // When the carry-over date is earlier than stop, the label names that date as the real
            // end of counted consumption, matching the filter above.
            if (m.PlusMinusKorrDatum < stop)
            {
                sb.AppendLine(string.Format("Verbraucht {0:d}-{1:d} (max. letzter Übertrag): {2:n2}<br/>", start, m.PlusMinusKorrDatum, verbraucht));
            }
            else
            {
                sb.AppendLine(string.Format("Verbraucht {0:d}-{1:d}: {2:n2}<br/>", start, stop, verbraucht));
            }

            // A positive difference means claim was built up, a negative one means it was drawn
            // down. For example, a claim of 40.00 against 32.00 used prints "aufgebaut: 8.00",
            // while 48.00 used prints "abgebaut: -8.00", because n2 keeps the sign.
            var diff = anspruchMax - verbraucht;
            if (diff == decimal.Zero)
            {
                sb.AppendLine("Anspruch 1:1 verbraucht<br/>");
            }
            else if (diff > decimal.Zero)
            {
                sb.AppendLine(string.Format("Anspruch aufgebaut: {0:n2}<br/>", diff));
            }
            else
            {
                sb.AppendLine(string.Format("Anspruch abgebaut: {0:n2}<br/>", diff));
            }

            // Snapshots saved for the day before start show the balance that was carried into the
            // period.
            sb.Append(AppendUebertraegeLautBackups(übertraege, m, start.AddDays(-1)));
            // The closing snapshot is taken at the carry-over date if it falls before stop,
            // otherwise at stop itself.
            if (m.PlusMinusKorrDatum < stop)
            {
                sb.AppendLine(string.Format("Letzter Übertrag {0:d}: {1} bis {2:d}<br/>", m.PlusMinusKorrDatum, Program.ConfigServer.UrlaubInStunden ? $"{m.PlusMinusUrlaubKorrektur} Stunden" : $"{m.PlusMinusUrlaubKorrekturTage} Tage", m.UrlaubsanspruchBis));
                sb.Append(AppendUebertraegeLautBackups(übertraege, m, m.PlusMinusKorrDatum));
            }
            else
            {
                sb.Append(AppendUebertraegeLautBackups(übertraege, m, stop));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Day-based counterpart of getHtmlUrlaubStundenNachrechnen with the same layout. Only
        /// valid when vacation is kept in days; it throws otherwise.
        /// </summary>
        public static string getHtmlUrlaubTageNachrechnen(DateTime start, DateTime stop, BOMitarbeiter m)
        {
            if (Program.ConfigServer.UrlaubInStunden)
            {
                throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
            }

            // Same status filter and carry-over cutoff as the hours variant, so both reports count
            // the same bookings.
            var reduzierendeStatusse = Program.Stamm.Statusse.Values.Where(x => x.ReduziertUrlaubsanspruch).ToList();
            var aLMCurrent = Program.Stamm.EinteilungMitarbeiterTag.SelectE(start, stop, m, reduzierendeStatusse).Where(x => x.Datum <= m.PlusMinusKorrDatum);
            var eLMCurrent = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(start, stop, m, reduzierendeStatusse).Where(x => x.Datum <= m.PlusMinusKorrDatum);
            var anspruchMax = UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(start, stop, m);
            var übertraege = Program.Stamm.Uebertrag.SelectE(m);

            var sb = new StringBuilder(string.Format("{0}<br/>", m));
            sb.AppendLine(string.Format("Neuanspruch Aliquot {0:d}-{1:d}: {2:n2}<br/>", start, stop, anspruchMax));

            // Day consumption is delegated to UrlaubsanspruchTage, which receives day and hour
            // bookings separately rather than a summed hour figure.
            var verbraucht = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(aLMCurrent, eLMCurrent);
            if (m.PlusMinusKorrDatum < stop)
            {
                sb.AppendLine(string.Format("Verbraucht {0:d}-{1:d} (max. letzter Übertrag): {2:n2}<br/>", start, m.PlusMinusKorrDatum, verbraucht));
            }
            else
            {
                sb.AppendLine(string.Format("Verbraucht {0:d}-{1:d}: {2:n2}<br/>", start, stop, verbraucht));
            }

            var diff = anspruchMax - verbraucht;
            if (diff == decimal.Zero)
            {
                sb.AppendLine("Anspruch 1:1 verbraucht<br/>");
            }
            else if (diff > decimal.Zero)
            {
                sb.AppendLine(string.Format("Anspruch aufgebaut: {0:n2}<br/>", diff));
            }
            else
            {
                sb.AppendLine(string.Format("Anspruch abgebaut: {0:n2}<br/>", diff));
            }

            // As in the hours variant: opening snapshots at the day before start, closing
            // snapshots at the carry-over date or at stop.
            sb.Append(AppendUebertraegeLautBackups(übertraege, m, start.AddDays(-1)));
            if (m.PlusMinusKorrDatum < stop)
            {
                sb.AppendLine(string.Format("Letzter Übertrag {0:d}: {1} bis {2:d}<br/>", m.PlusMinusKorrDatum, Program.ConfigServer.UrlaubInStunden ? $"{m.PlusMinusUrlaubKorrektur} Stunden" : $"{m.PlusMinusUrlaubKorrekturTage} Tage", m.UrlaubsanspruchBis));
                sb.Append(AppendUebertraegeLautBackups(übertraege, m, m.PlusMinusKorrDatum));
            }
            else 
            {
                sb.Append(AppendUebertraegeLautBackups(übertraege, m, stop));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds one report section per employee in mL. All bookings and backups are loaded once
        /// for the whole list and split into lookups keyed by employee, so each employee's data is
        /// a cheap lookup. With JahresUmbruch, each calendar year gets its own heading and table;
        /// otherwise one section covers start to the effective stop.
        /// </summary>
        public static string getHtmlUrlaubsbericht(DateTime start, DateTime stop, List<BOMitarbeiter> mL, bool JahresUmbruch, bool nurBisLetztenÜbertrag)
        {
            String title = "Urlaubsbericht";
            var reduzierendeStatusse = Program.Stamm.Statusse.Values.Where(x => x.ReduziertUrlaubsanspruch).ToList();
            // ToLookup keyed by Mitarbeiter: indexing a lookup with an employee that has no
            // bookings yields an empty sequence, not an error.
            var aLMAll = Program.Stamm.EinteilungMitarbeiterTag.SelectE(start, stop, mL, reduzierendeStatusse).ToLookup(x => x.Mitarbeiter);
            var eLMAll = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(start, stop, mL, reduzierendeStatusse).ToLookup(x => x.Mitarbeiter);
            var übertraegeBackup = Program.Stamm.Uebertrag.SelectE(mL).ToLookup(x => x.Mitarbeiter);

            var sb = new StringBuilder();
            foreach (var m in mL)
            {
                // The carry-over cutoff applies here only when nurBisLetztenÜbertrag is set;
                // otherwise every booking in the range is kept.
                var aLMCurrent = aLMAll[m].Where(x => nurBisLetztenÜbertrag ? x.Datum <= m.PlusMinusKorrDatum : true);
                var eLMCurrent = eLMAll[m].Where(x => nurBisLetztenÜbertrag ? x.Datum <= m.PlusMinusKorrDatum : true);

                // Year mode derives its years from the booking dates themselves, not from start
                // and stop.
                if (JahresUmbruch)
                {
                    var tageF = aLMCurrent.Select(x => x.Datum).Concat(eLMCurrent.Select(x => x.Datum));
                    // An employee without any bookings is skipped entirely in year mode, page
                    // break included; the range mode below still prints an empty section for them.
                    if (tageF.Count() == 0)
                    {
                        continue;
                    }

                    // The first and last years with bookings bound the loop; years in between with
                    // no bookings still get a section with an empty table.
                    var von = tageF.Min().Year;
                    var bis = tageF.Max().Year;
                    var aLMF = aLMCurrent.ToLookup(x => x.Datum.Year);
                    var eLMF = eLMCurrent.ToLookup(x => x.Datum.Year);
                    // Years after the carry-over year are cut off by the break. For example,
                    // bookings in years Y and Y+2 with a carry-over in year Y+1 yield sections for
                    // Y and Y+1 only.
                    for (int i = von; i <= bis; i++)
                    {
                        //sicher bis letzter übertrag sonst gehts bis 2020 plus
                        if (i > m.PlusMinusKorrDatum.Year)
                        {
                            break;
                        }

                        using (new Tag(sb, "h3"))
                        {
                            // The "(bis Übertrag …)" suffix is added only when the flag is set and
                            // IsBetweenII places the carry-over date between 1 January and 30
                            // December of that year.
                            sb.AppendLine(string.Format("{0} {1}{2} {3} ({4})", title, i, nurBisLetztenÜbertrag && m.PlusMinusKorrDatum.IsBetweenII(new DateTime(i, 1, 1), new DateTime(i, 12, 30)) ? string.Format(" (bis Übertrag {0:d})", m.PlusMinusKorrDatum) : string.Empty, m.Bezeichnung, m.ID));
                        }
                        // Each year's table uses the per-year lookups; a year with no bookings
                        // gets an empty sequence from the lookup.
                        sb.Append(GetTeilbericht(übertraegeBackup, m, new DateTime(i,1,1), new DateTime(i, 12, 31), aLMF[i], eLMF[i]) + @"<p style = ""page-break-after:always"">&nbsp;</p>");
                    }
                }
                else
                {
                    // With the flag set and the carry-over date inside [start, stop) per
                    // IsBetweenIE, the section ends at the carry-over date; in every other case it
                    // ends at stop.
                    var currentStop = nurBisLetztenÜbertrag && m.PlusMinusKorrDatum.IsBetweenIE(start, stop) ? m.PlusMinusKorrDatum : stop;
                    using (new Tag(sb, "h3"))
                    {
                        sb.AppendLine(string.Format("{0} {1} ({2}) {3:d}-{4:d}{5}", title, m.Bezeichnung, m.ID, start, currentStop, nurBisLetztenÜbertrag && m.PlusMinusKorrDatum.IsBetweenIE(start, stop) ? "(Übertrag)" : ""));
                    }
                    sb.Append(GetTeilbericht(übertraegeBackup, m, start, currentStop, aLMCurrent, eLMCurrent));
                }

                // Every employee section ends with a forced page break, so each employee starts on
                // a new printed page.
                sb.AppendLine(@"<p style = ""page-break-after:always"">&nbsp;</p>");

            }
            const string css = @"
            table {
                border-collapse: collapse;
            }

            table, td, th {
                border: 1px solid black;
            }
";
            // The body is wrapped in a UTF-8 HTML5 page together with the table border CSS and the
            // report title.
            return Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), css, true, title);
        }

        /// <summary>
        /// Renders one period for one employee: a row per booking with days, hours and normal
        /// hours; a totals row; the normal-hours periods with pro-rata claims; the carry-over line;
        /// and the opening and closing backup snapshots.
        /// </summary>
        private static string GetTeilbericht(ILookup<BOMitarbeiter, BOUebertrag> uebertragsBackups, BOMitarbeiter m, DateTime currentStart, DateTime currentStop, IEnumerable<BOEinteilungMitarbeiterTag> aLMCurrent, IEnumerable<BOEinteilungMitarbeiterStunde> eLMCurrent)
        {
            var sb = new StringBuilder();

            // Hour bookings are pre-sorted by date and start time before the final OrderBy on
            // date. Because OrderBy is stable, same-day hour bookings keep their start-time order,
            // and day bookings, which are concatenated first, come before them.
            var dfEinteilungArbeitstage = aLMCurrent.Cast<Interface.IDatenfelderUrlaubsEinteilung>().Concat(eLMCurrent.OrderBy(x => x.Datum).ThenBy(x => x.Startzeit).Cast<Interface.IDatenfelderUrlaubsEinteilung>()).OrderBy(x => x.Datum);
            // Grouping hour bookings by date lets each row's day calculation see all hour bookings
            // of the same day.
            var eLMeachDay = eLMCurrent.ToLookup(x => x.Datum);

            using (new Tag(sb, @"table style=""text-align: left; text-valign: top; width: 100%; page-break-after:unset;"""))
            {
                using (new Tag(sb, @"thead style=""display: table-header-group;"""))
                {
                    using (new Tag(sb, "tr"))
                    {
                        using (new Tag(sb, "th colspan=\"2\""))
                        {
                            sb.AppendLine("Datum");
                        }
                        using (new Tag(sb, "th"))
                        {
                            sb.AppendLine("Tage");
                        }
                        using (new Tag(sb, "th"))
                        {
                            sb.AppendLine("Stunden");
                        }
                        using (new Tag(sb, "th"))
                        {
                            sb.AppendLine("Normalstunden");
                        }
                        using (new Tag(sb, "th"))
                        {
                            sb.AppendLine("Anmerkung");
                        }
                    }
                }

                using (new Tag(sb, "tbody"))
                {
                    foreach (var dfi in dfEinteilungArbeitstage)
                    {
                        // Days consumed for this row, computed by the booking with the other hour
                        // bookings of its date as context.
                        var tage = dfi.GetUrlaubsTageVerbraucht(eLMeachDay[dfi.Datum]);
                        // The normal-hours entry is indexed by weekday to give the expected hours
                        // of this booking's date.
                        var bo = dfi.GetNormalstundeneintrag();
                        using (new Tag(sb, "tr"))
                        {
                            using (new Tag(sb, "td"))
                            {
                                sb.AppendLine(string.Format("{0:ddd}", dfi.Datum));
                            }
                            using (new Tag(sb, "td"))
                            {
                                // The year is printed only when the period spans more than one
                                // calendar year, so dates stay unambiguous.
                                if (currentStart.Year != currentStop.Year)
                                {
                                    sb.AppendLine(string.Format("{0:dd.MM.yy}", dfi.Datum));
                                }
                                else
                                {
                                    sb.AppendLine(string.Format("{0:dd.MM}", dfi.Datum));
                                }
                            }
                            using (new Tag(sb, @"td style=""text-align: right;"""))
                            {
                                sb.AppendLine(string.Format("{0:0.00}", tage));
                            }
                            using (new Tag(sb, @"td style=""text-align: right;"""))
                            {
                                sb.AppendLine(string.Format("{0:0.00}", dfi.StundenAngerechnet));
                            }
                            using (new Tag(sb, @"td style=""text-align: right;"""))
                            {
                                sb.AppendLine(string.Format("{0:0.00}", bo[dfi.Datum.DayOfWeek]));
                            }
                            using (new Tag(sb, "td"))
                            {
                                // Remark rules: exactly one day needs no note. Zero days is
                                // explained by the weekday having no normal hours, otherwise it is
                                // flagged. A fraction is explained for hour bookings by their time
                                // span, factor and normal hours. Anything above one is flagged.
                                if (tage == decimal.One)
                                {
                                    sb.AppendLine("&nbsp;");
                                }
                                else if (tage == decimal.Zero)
                                {
                                    if (bo[dfi.Datum.DayOfWeek] == decimal.Zero)
                                    {
                                        sb.AppendLine("Keine Normalstunden");
                                    }
                                    else
                                    {
                                        sb.AppendLine("? seltsam");
                                    }
                                }
                                else if (tage < decimal.One)
                                {
                                    // Negative values also fall into this branch, because they are
                                    // below one.
                                    if (dfi is BOEinteilungMitarbeiterStunde x)
                                    {
                                        sb.AppendLine(string.Format("{0}-{1} * {2} (Zuschlagfaktor) / {3} Normalstunden", x.Startzeit.ToTimeStringRoundedHHmm(), x.Stopzeit.ToTimeStringRoundedHHmm(), x.UeberstundenTyp.Faktor, bo[dfi.Datum.DayOfWeek]));
                                    }
                                    else
                                    {
                                        sb.AppendLine("? seltsam");
                                    }
                                }
                                else if (tage > decimal.One)
                                {
                                    sb.AppendLine("? seltsam");
                                }
                            }
                        }
                    }
                }

                // Totals row, placed after the body but still inside the table.
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "td colspan=\"2\""))
                    {
                        sb.AppendLine("&nbsp;");
                    }
                    using (new Tag(sb, @"td style=""text-align: right;"""))
                    {
                        // Total days are recomputed from the full booking sets, not summed from
                        // the rounded row values.
                        sb.AppendLine(string.Format("{0:0.00}", UrlaubsanspruchTage.getUrlaubsTageVerbraucht(aLMCurrent, eLMCurrent)));
                    }
                    using (new Tag(sb, @"td style=""text-align: right;"""))
                    {
                        var std = aLMCurrent.Sum(x => x.StundenAngerechnet) + eLMCurrent.Sum(x => x.StundenAngerechnet);
                        sb.AppendLine(string.Format("{0:0.00}", std));
                    }
                    using (new Tag(sb, @"td style=""text-align: right;"""))
                    {
                        // Normal hours are counted once per distinct date. For example, two hour
                        // bookings on a day with 8 normal hours add 8, not 16.
                        decimal soll = dfEinteilungArbeitstage.GroupBy(x => x.Datum).Sum(x => m.GetNormalStundenFuerTag(x.Key));
                        sb.AppendLine(string.Format("{0:0.00}", soll));
                    }
                    using (new Tag(sb, "td"))
                    {
                        sb.AppendLine("&nbsp;");
                    }
                }
            }

            using (new Tag(sb, "p"))
            {
                sb.AppendLine(string.Format("Druck: {0}", DateTime.Now));
            }

            using (new Tag(sb, "h4"))
            {
                sb.AppendLine("Urlaubs-Anspruch");
            }
            // Normal-hours periods overlapping the report period, meaning each starts on or before
            // currentStop and ends on or after currentStart, ordered by start.
            var vs = m.GetNormalStunden(Program.Stamm).Where(x => x.DatumStart <= currentStop && x.DatumStop >= currentStart).OrderBy(x => x.DatumStart).ToList();
            // With no overlapping period, only a question mark is printed in place of the claim
            // table.
            if (vs.Count == 0)
            {
                sb.AppendLine("?");
            }
            else
            {
                // Merges adjacent equal periods and clips them to the report period before the
                // rows are printed.
                var tab = NormalstundenTabelle.Get(vs, currentStart, currentStop, m);
                using (new Tag(sb, @"table style=""text-align: left; text-valign: top; width: 100%; page-break-after:unset;"""))
                {
                    using (new Tag(sb, @"thead style=""display: table-header-group;"""))
                    {
                        using (new Tag(sb, "tr"))
                        {
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("Von");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("Bis");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("U-Tage aliquot");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("U-Std aliquot");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("U-Tage / Jahr");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("U-Std / Jahr");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("Tage / Woche");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("Std / Woche");
                            }
                            using (new Tag(sb, "th"))
                            {
                                sb.AppendLine("&#216; Std / Tag");
                            }
                        }

                        foreach (var bo in tab)
                        {
                            using (new Tag(sb, "tr"))
                            {
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine(string.Format("{0:d}", bo.Start));
                                }
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine(string.Format("{0:d}", bo.Stop));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", bo.UrlTageAliquot));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", bo.UrlStundenAliquot));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", bo.UrlaubJaehrlichInTagen));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", bo.UrlaubJaehrlichInStunden));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", bo.Arbeitstage));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", bo.Wochenstunden));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", bo.StundenProArbeitsTag));
                                }
                            }
                        }
                        // The sum row appears only when there are several periods and the period
                        // ends below statischeVariablen.SUPPORTED_DATETIME_MAX, so an open-ended
                        // range gets no total. Its five empty cells keep the nine-column layout.
                        if (tab.Count > 1 && currentStop < statischeVariablen.SUPPORTED_DATETIME_MAX)
                        {
                            using (new Tag(sb, "tr"))
                            {
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine(string.Format("{0:d}", currentStart));
                                }
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine(string.Format("{0:d}", currentStop));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", tab.Sum(x => x.UrlTageAliquot)));
                                }
                                using (new Tag(sb, @"td style=""text-align: right;"""))
                                {
                                    sb.AppendLine(string.Format("{0}", tab.Sum(x => x.UrlStundenAliquot)));
                                }
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine("");
                                }
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine("");
                                }
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine("");
                                }
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine("");
                                }
                                using (new Tag(sb, "td"))
                                {
                                    sb.AppendLine("");
                                }
                            }
                        }
                    }
                }
            }

            // The employee's current carry-over is shown only if its date lies within this period.
            if (m.PlusMinusKorrDatum.IsBetweenII(currentStart, currentStop))
            {
                using (new Tag(sb, "p"))
                {
                    sb.AppendLine(string.Format("Letzter Übertrag {0:d}: {1} bis {2:d}<br/>", m.PlusMinusKorrDatum, Program.ConfigServer.UrlaubInStunden ? $"{m.PlusMinusUrlaubKorrektur} Stunden" : $"{m.PlusMinusUrlaubKorrekturTage} Tage", m.UrlaubsanspruchBis));
                }
            }
            // Opening snapshots are those whose carry-over date is the day before the period;
            // closing snapshots match the period end exactly.
            sb.Append(AppendUebertraegeLautBackups(uebertragsBackups[m], m, currentStart.AddDays(-1)));
            sb.Append(AppendUebertraegeLautBackups(uebertragsBackups[m], m, currentStop));

            return sb.ToString();
        }

        /// <summary>
        /// Returns a heading and table of backup snapshots whose PlusMinusKorrDatum equals
        /// uebertragStichtag exactly, ordered by backup date. With no match it returns an empty
        /// string, so callers can append the result without checking.
        /// </summary>
        private static string AppendUebertraegeLautBackups(IEnumerable<BOUebertrag> uebertragsBackups, BOMitarbeiter m, DateTime uebertragStichtag)
        {
            var sb = new StringBuilder();

            // The match uses DateTime equality, so the time component must agree as well as the
            // date.
            var uebertraegeMitarbeiter = uebertragsBackups.Where(x => x.Mitarbeiter == m && x.PlusMinusKorrDatum == uebertragStichtag).OrderBy(x => x.Datum).ToList();

            if (uebertraegeMitarbeiter.Any())
            {
                using (new Tag(sb, "h4"))
                {
                    sb.AppendLine(string.Format("Urlaubstand bei Übertrag {0:d}", uebertragStichtag));
                }

                using (new Tag(sb, @"table style=""text-align: left; text-valign: top; width: 100%;"""))
                {
                    foreach (var u in uebertraegeMitarbeiter)
                    {
                        using (new Tag(sb, "tr"))
                        {
                            // The first cell is shaded with the color name of the employee's
                            // branch.
                            using (new Tag(sb, @"td style=""background-color: " + m.ParentFiliale.Farbe.Name + @";"""))
                            {
                                sb.AppendLine(string.Format("Backupzeitpunkt: {0:d}<br/>", u.Datum));
                            }

                            using (new Tag(sb, "td"))
                            {
                                if (Program.ConfigServer.UrlaubInStunden)
                                {
                                    sb.AppendLine(string.Format("{0} Stunden", u.PlusMinusUrlaubKorrektur));
                                }
                                else
                                {
                                    sb.AppendLine(string.Format("{0} Tage", u.PlusMinusUrlaubKorrekturTage));
                                }
                                sb.AppendLine(string.Format("bis {0:d} (Urlaubsjahrende)", u.UrlaubsanspruchBis));
                            }
                        }
                    }
                }
                sb.AppendLine(@"<br/>");
            }

            return sb.ToString();
        }

        /// <summary>
        /// One printed row of the claim table: a clipped date range with its pro-rata claim in days
        /// and hours, plus the yearly and weekly figures taken from the normal-hours entry.
        /// </summary>
        private class NormalstundenTabelle
        {
            public DateTime Start { get; set; }
            public DateTime Stop { get; set; }
            public decimal UrlTageAliquot { get; set; }
            public decimal UrlStundenAliquot { get; set; }
            public decimal UrlaubJaehrlichInTagen { get; set; }
            public decimal UrlaubJaehrlichInStunden { get; set; }
            public decimal Wochenstunden { get; set; }
            public decimal Arbeitstage { get; set; }
            public decimal StundenProArbeitsTag { get; set; }

            /// <summary>
            /// Turns normal-hours entries into table rows. Neighbouring entries are kept together
            /// only when one ends the day before the next starts and the compared key figures are
            /// equal. Each group is clipped to [currentStart, currentStop], takes its figures from
            /// its first entry, and then gets a pro-rata claim in the configured unit, which is
            /// converted to the other unit.
            /// </summary>
            public static List<NormalstundenTabelle> Get(IEnumerable<BONormalstunden> avs, DateTime currentStart, DateTime currentStop, BOMitarbeiter m)
            {
                var es = new List<NormalstundenTabelle>();
                // In hours mode, only entries whose DatenbankStatus equals default(BOStatus) are
                // used, and the grouping compares the yearly hour figures.
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    //Tabelle beginnt mit dem ersten Eintrag im Zeitraum. okay.
                    //Tabelle endet mit dem letzten Eintrag im Zeitraum. Lücken beachten.
                    //U-Tage aliquot und der Rest neu ausrechnen mit dem aktiven Zeitraum
                    es = avs.Where(x => x.DatenbankStatus == default(BOStatus)).GroupAdjacentBy((x, y) => x.DatumStop.AddDays(1) == y.DatumStart && x.WochenStundenKontrollzahl == y.WochenStundenKontrollzahl && x.TageMitNormalStunden == y.TageMitNormalStunden && x.ArbeitsTageProWocheFix == y.ArbeitsTageProWocheFix && x.UrlaubJaehrlichStundenInTagen == y.UrlaubJaehrlichStundenInTagen && x.UrlaubJaehrlichStunden == y.UrlaubJaehrlichStunden).Select(x =>
                    {
                        var bo = new NormalstundenTabelle();
                        // Clipping: the row starts no earlier than currentStart and ends no later
                        // than currentStop, so its pro-rata claim covers only the report period.
                        bo.Start = new[] { x.First().DatumStart, currentStart }.Max();
                        bo.Stop = new[] { x.Last().DatumStop, currentStop }.Min();
                        bo.UrlaubJaehrlichInStunden = x.First().UrlaubJaehrlichStunden;
                        bo.UrlaubJaehrlichInTagen = x.First().UrlaubJaehrlichStundenInTagen;
                        bo.Arbeitstage = x.First().ArbeitsTageProWoche;
                        bo.StundenProArbeitsTag = x.First().DurchschnittStundenJeArbeitstag ?? default;
                        bo.Wochenstunden = x.First().WochenStundenKontrollzahl;

                        return bo;
                    }).ToList();
                    foreach (var bo in es)
                    {
                        // Hours are the primary unit here; the claim is computed over the clipped
                        // range.
                        bo.UrlStundenAliquot = UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(bo.Start, bo.Stop, m);
                        // Days are hours divided by the average hours per working day, rounded to
                        // two places away from zero. For example, 80 hours at 8 per day gives
                        // 10.00. A zero average gives 0 instead of dividing by zero.
                        bo.UrlTageAliquot = bo.StundenProArbeitsTag != decimal.Zero? Math.Round(bo.UrlStundenAliquot / bo.StundenProArbeitsTag, 2, MidpointRounding.AwayFromZero): decimal.Zero;
                    }
                    return es;
                }
                else
                {
                    //Tabelle beginnt mit dem ersten Eintrag im Zeitraum. okay.
                    //Tabelle endet mit dem letzten Eintrag im Zeitraum. Lücken beachten.
                    //U-Tage aliquot und der Rest neu ausrechnen mit dem aktiven Zeitraum
                    es = avs.GroupAdjacentBy((x, y) => x.DatumStop.AddDays(1) == y.DatumStart && x.WochenStundenKontrollzahl == y.WochenStundenKontrollzahl && x.TageMitNormalStunden == y.TageMitNormalStunden && x.ArbeitsTageProWocheFix == y.ArbeitsTageProWocheFix && x.UrlaubJaehrlichTage == y.UrlaubJaehrlichTage && x.UrlaubJaehrlichTageInStunden == y.UrlaubJaehrlichTageInStunden).Select(x =>
                    {
                        // Days-mode row, built like the hours variant but from the yearly day
                        // figures.
                        var bo = new NormalstundenTabelle();
                        bo.Start = new[] { x.First().DatumStart, currentStart }.Max();
                        bo.Stop = new[] { x.Last().DatumStop, currentStop }.Min();
                        bo.UrlaubJaehrlichInStunden = x.First().UrlaubJaehrlichTageInStunden;
                        bo.UrlaubJaehrlichInTagen = x.First().UrlaubJaehrlichTage;
                        bo.Arbeitstage = x.First().ArbeitsTageProWoche;
                        bo.StundenProArbeitsTag = x.First().DurchschnittStundenJeArbeitstag ?? default;
                        bo.Wochenstunden = x.First().WochenStundenKontrollzahl;

                        return bo;
                    }).ToList();
                    foreach (var bo in es)
                    {
                        // Days are the primary unit here, computed as a pro-rata claim over the
                        // clipped range.
                        bo.UrlTageAliquot = UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(bo.Start, bo.Stop, m);
                        // Hours are days times the average hours per working day, rounded to two
                        // places away from zero. For example, 12.5 days at 7.7 hours gives 96.25.
                        bo.UrlStundenAliquot = Math.Round(bo.UrlTageAliquot * bo.StundenProArbeitsTag, 2, MidpointRounding.AwayFromZero);
                    }
                    return es;
                }
            }


        }

        /// <summary>
        /// Opens the parameter dialog on the shared static pd and renders the multi-employee
        /// report.
        /// </summary>
        public static void GuiStartMitarbeiterUrlaubsbericht()
        {
            if (Forms.AktionParameters.ShowDialog(pd, "Startdatum", "Geben Sie den Start des Auswertungszeitraums an.") == null) return;
            // Always uses the single-range layout (JahresUmbruch false); the dialog flag decides
            // whether bookings stop at each employee's last carry-over.
            var h = getHtmlUrlaubsbericht(pd.Startdatum, pd.Stopdatum, pd.Mitarbeiter, false, pd.MaxBisLetztenStundenuebertrag);
            new HtmlPrinter(h, Program.Hauptfenster.webBrowser1, true).run();
        }


    }
}
