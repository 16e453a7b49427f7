/*
 * Produces an HTML report that compares each selected employee's credited hours with their normal
 * working hours for a date range, with separate columns for each non-performance status and
 * percentages for the statuses flagged as short-time work. GuiRun first checks the status master
 * data and asks the user for a range, employees and a sort order. It then loads hourly and daily
 * assignment entries and hands them to CreateItems, which builds one row object per employee.
 * Format turns those rows into HTML, and GuiRun writes the result to a temporary file and opens
 * it. CreateItems reads its date range from the shared static vbm, so it relies on GuiRun having
 * filled vbm first.
 */
using Cliver;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Forms;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Tools;
using Tools.Html;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    public class KurzarbeitHelfer
    {
        /// <summary>
        /// Styles the report: cells in the first table are right-aligned for numbers except the
        /// first column, the ueberschreitung class gives over-target cells a red background, and
        /// the footer row is bold.
        /// </summary>
        private const string css = @"
body {
    font-family: Helvetica,Arial,sans-serif;
}
table {
  border-collapse: collapse;
  border: 1px solid black;
    -moz-border-radius:6px;
  empty-cells: show;
  border-spacing: 0;
}

td, th {
  padding: 5px;
  border: 1px solid black;
}

table:first-of-type td {
 text-align: right;
}

table td:first-child {
    text-align: left;
}

.ueberschreitung {
    background-color:#FF0000;
}

tfoot{
    font-weight: bold;
}

/* gerade Zeilen schattieren funktioniert in IE, aber nicht wenn die Druckvorschau direkt aufgerufen wird - scheint bug zu sein. Ebenso abgerundete Ecken */
tr:nth-child(even) {
    background-color: #F0F0F5;
}
";


        /// <summary>
        /// Holds one report row: the aggregated hours for one employee in the chosen range, filled
        /// by CreateItems and read by Format.
        /// </summary>
        public class KurzarbeitHelferJeMa
        {
            /// <summary>
            /// Sum of credited hours from hourly and daily entries whose status counts as
            /// performance time.
            /// </summary>
            public decimal LeistungszeitAngerechnet { get; set; }

            public BOMitarbeiter Mitarbeiter { get; set; }

            /// <summary>
            /// Credited hours for each non-performance status. A status with no hours for this
            /// employee has no key, so every reader checks ContainsKey first.
            /// </summary>
            public Dictionary<BOEinteilungStatus, decimal> NichtleistungszeitAngerechnet { get; set; }
            public decimal Normalarbeitszeit { get; set; }

            /// <summary>
            /// Text shown above the normal hours in the same cell, such as the note about several
            /// entries or an exception message. It is empty when there is nothing to report.
            /// </summary>
            public string NormalarbeitszeitAnmerkung { get; set; }

            /// <summary>
            /// Only the day and week surcharges from hourly entries count here, from both
            /// performance and non-performance statuses.
            /// </summary>
            public decimal UeberstundenZuschlaege { get; set; }

            /// <summary>
            /// Non-performance plus performance plus surcharges minus normal hours. A positive
            /// value means the normal hours were exceeded.
            /// </summary>
            public decimal PlusMinus { get; set; }

            /// <summary>
            /// Null unless exactly one normal-hours entry covers the range. A null value leaves the
            /// cell empty and counts as 0 in the footer sum.
            /// </summary>
            public decimal? Wochenstunden { get; set; }
        }

        /// <summary>
        /// Total number of characters shared by all status column headers. Format divides it by the
        /// number of statuses to get the length of each abbreviation.
        /// </summary>
        private const int maxStatiUeberschriftLaengeSumme = 60;

        private const string AuswertungTitel = "Kurzarbeit-Helfer";

        /// <summary>
        /// Set once when the class is loaded, to the month before the current one. Because vbm is
        /// static, the values the dialog stores in it stay as defaults for later calls in the same
        /// process.
        /// </summary>
        private static Tools.Time.Month monat = DateTimeExtensions.GetMonth(DateTime.Now).AddMonths(-1);
        private static VonBisMitarbeitersSortiert vbm = new VonBisMitarbeitersSortiert
        {
            Startdatum = monat.StartOfMonth,
            Stopdatum = monat.StopOfMonth,
            MitarbeiterSortierung = MitarbeiterSortierung.Id
        };

        /// <summary>
        /// Runs the whole report. It checks the master data, shows the parameter dialog, aggregates
        /// the data, sorts it, renders it and opens it. Any early exit produces no report.
        /// </summary>
        public static void GuiRun()
        {
            // If any statuses are ambiguous about being short-time work, the report cannot
            // classify hours. In that case a plausibility-check window opens as a child of the
            // main window, with the invalid-master-data option set and the dubious statuses
            // loaded, and the method returns.
            var inplausibilitaeten = Aktion_Aufraeumen.GetKurzarbeitStatiDubios().ToList();
            if (inplausibilitaeten.Count() > 0)
            {
                Message.Error("Unklar welche Stati Kurzarbeit sind. Bitte prüfen. Bei Fragen dazu gerne Support anrufen.");
                var f = new Plausibilitaetspruefung();
                f.MdiParent = Program.Hauptfenster;
                f.Param = Plausibilitaetspruefung.GetEmptyparam();
                f.Param.GetStammdatenInvalide = true;
                f.DatenLaden(inplausibilitaeten);
                f.Show();
                return;
            }

            // A null result from the dialog means the user cancelled, so no data is loaded.
            if (AktionParameters.ShowDialog(
                vbm,   
                AuswertungTitel,
               $"Wählen Sie einen Zeitraum und Mitarbeiter aus") == null)
              return;
             
            new UeberstundenErmittlung(vbm.Stopdatum, vbm.Mitarbeiter); // das Erhöht Performance in der folgenden select-Schleife auf BONormalstunden stark, da bereits per Select die Daten von  BONormalstunden.getEintraege vorliegen
            // Only entries with more than 0 credited hours are kept. The hourly list (EL) and the
            // daily list (AL) are each split into performance and non-performance lookups keyed by
            // employee. The lookups return an empty sequence for employees with no entries, so
            // CreateItems can index them without checks.
            var EL = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(vbm.Startdatum, vbm.Stopdatum, vbm.Mitarbeiter).Where(x => x.StundenAngerechnet > 0);
            var eLLeistung = EL.Where(x => x.Status.Leistungszeit).ToLookup(x => x.Mitarbeiter);
            var eLNichtLeistung = EL.Where(x => x.Status.NichtLeistungszeit).ToLookup(x => x.Mitarbeiter);
            var AL = Program.Stamm.EinteilungMitarbeiterTag.SelectE(vbm.Startdatum, vbm.Stopdatum, vbm.Mitarbeiter).Where(x => x.StundenAngerechnet > 0);
            var aLLeistung = AL.Where(x => x.Status.Leistungszeit).ToLookup(x => x.Mitarbeiter);
            var aLNichtLeistung = AL.Where(x => x.Status.NichtLeistungszeit).ToLookup(x => x.Mitarbeiter);

            // Liste der Kurzarbeit-Stati ermitteln
            var kugStatL = EL.Select(x => x.Status).Concat(AL.Select(x => x.Status)).Where(x => x.NichtLeistungszeit).ToHashSet();
            // This set holds every status marked as non-performance time that occurs in the data,
            // not only the short-time ones. When it is empty the user is informed, but execution
            // continues and a report without status columns is still built.
            if ( kugStatL.Count == 0)
            {
                Message.Inform("Die ausgewählten Mitarbeiter haben im ausgewählten Zeitraum keine Nichtleistungszeiten eingetragen.\n* Ausgewählten Zeitraum und ausgewählte Mitarbeiter prüfen\n* Nichtleistungszeiten eintragen\n* Sicherstellen, dass Kurzarbeit als Nichtleistungszeit in Stammdaten angelegt ist");
            }

            // Builds one row for every selected employee, including employees with no entries at
            // all.
            var items = CreateItems(vbm.Mitarbeiter, eLLeistung, eLNichtLeistung, aLLeistung, aLNichtLeistung);

            // Sortierung der Mitarbeiter
            if (vbm.MitarbeiterSortierung == MitarbeiterSortierung.Id)
            {
                // When the sort option matches none of the four cases, the rows keep the order in
                // which CreateItems produced them, which is the order of vbm.Mitarbeiter.
                items = items.OrderBy(x => x.Mitarbeiter.ID).ToList();
            }
            else if (vbm.MitarbeiterSortierung == MitarbeiterSortierung.Bezeichnung)
            {
                items = items.OrderBy(x => x.Mitarbeiter.Bezeichnung).ToList();
            }
            else if (vbm.MitarbeiterSortierung == MitarbeiterSortierung.Vorname)
            {
                items = items.OrderBy(x => x.Mitarbeiter.Vorname).ToList();
            }
            else if (vbm.MitarbeiterSortierung == MitarbeiterSortierung.Nachname)
            {
                items = items.OrderBy(x => x.Mitarbeiter.Nachname).ToList();
            }

            // The HTML body is wrapped in a full UTF-8 HTML5 page with the css and title, then
            // saved to a temporary .htm file. Process.Start opens that file with the program
            // associated with the extension.
            Process.Start(IO.saveStringInTempfileUTF8(
                Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(
                Format(items, vbm.Startdatum, vbm.Stopdatum, kugStatL ),
                css,
                true,
                AuswertungTitel),
                "htm"));
        }



        /// <summary>
        /// Aggregates each employee's entries into a KurzarbeitHelferJeMa row. The date range comes
        /// from the static vbm, not from the parameters.
        /// </summary>
        private static List<KurzarbeitHelferJeMa> CreateItems(IEnumerable<BOMitarbeiter> mL,
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLLeistung, 
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLNichtLeistung, 
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLLeistung, 
            ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLNichtLeistung)
        {
            var allItems = new List<KurzarbeitHelferJeMa>();
            foreach (BOMitarbeiter m in mL)
            {
                // The normal-hours entries for this employee and range decide three things: the
                // note, the weekly hours and how the normal hours are computed.
                var nsL = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(m, vbm.Startdatum, vbm.Stopdatum);
                var item = new KurzarbeitHelferJeMa()
                {
                    Mitarbeiter = m,
                    LeistungszeitAngerechnet = eLLeistung[m].Sum(x => x.StundenAngerechnet) + aLLeistung[m].Sum(x => x.StundenAngerechnet),
                    NichtleistungszeitAngerechnet = eLNichtLeistung[m].Select(x=> new { x.Status, x.StundenAngerechnet}).Concat(aLNichtLeistung[m].Select(x => new { x.Status, x.StundenAngerechnet})).GroupBy(x=>x.Status).ToDictionary(x=>x.Key, x=> x.Sum(y=>y.StundenAngerechnet)),
                    NormalarbeitszeitAnmerkung = nsL.Count() > 1 ? "! Mehrere AVs. \n" : string.Empty,
                    Wochenstunden = nsL.Count() == 1 ? (decimal?)nsL.First().WochenStundenKontrollzahl : null,
                    UeberstundenZuschlaege = eLLeistung[m].Sum(x => x.ZuschlagTagWoche) + eLNichtLeistung[m].Sum(x => x.ZuschlagTagWoche),
                };

                // If any entry defines fixed monthly hours, the fixed-hours calculation is used.
                // If that throws, the normal hours become 0 and the message is added to the note,
                // so the row is still reported. Without fixed hours, the normal hours come from
                // the employee's own calculation for the range.
                if (nsL.Any(x => x.MonatsStundenFix != 0))
                {
                    try
                    {
                        item.Normalarbeitszeit = BONormalstunden.GetNormalstundenFixFuerZeitraum(m, vbm.Startdatum, vbm.Stopdatum);
                    }
                    catch (Exception e)
                    {
                        item.Normalarbeitszeit = 0;
                        item.NormalarbeitszeitAnmerkung += e.Message + "\n";
                    }
                }
                else
                   item.Normalarbeitszeit = m.GetNormalStundenFuerZeitraum(vbm.Startdatum, vbm.Stopdatum);

                // Example: 40 non-performance hours, 118 performance hours, 4 surcharge hours and
                // 160 normal hours give +2. Format then marks this cell red.
                item.PlusMinus =
                    item.NichtleistungszeitAngerechnet.Sum(x => x.Value) +
                    item.LeistungszeitAngerechnet +
                    item.UeberstundenZuschlaege -
                    item.Normalarbeitszeit;

                allItems.Add(item);
            }
            return allItems;
        }

        /// <summary>
        /// Renders the rows as an HTML fragment made of a heading, the main table (header, one row
        /// per employee, totals footer), a rule, a legend table and a timestamp. The header, body
        /// and footer add optional columns under the same conditions and in the same order, so any
        /// change to one must be made in all three to keep the columns aligned.
        /// </summary>
        private static string Format(List<KurzarbeitHelferJeMa> l, DateTime start, DateTime stop, HashSet<BOEinteilungStatus> statiNl)
        {
            // Stati sortieren 
            var statiSortiert = statiNl.OrderBy(x => x.IstKurzarbeit).ThenBy(x => x.Bezeichnung).ToList();

            var kugStatiNl = statiSortiert.Where(x => x.IstKurzarbeit).ToHashSet();
            // With more than one short-time status, the table gets the KUG Σ and KUG % columns and
            // drops the "- %" column. With zero or one short-time status it is the other way
            // round.
            var mehrKugVorhanden = kugStatiNl.Count() > 1;

            // abgekürhte Bezeichnungen für Stati die in Spaltenüberschrift benutzt werden.
            int stelleJeSpalte = statiSortiert.Count() == 0 ? 0 : maxStatiUeberschriftLaengeSumme / statiSortiert.Count();
            if (stelleJeSpalte < 2)
                stelleJeSpalte = 2;
            var kuerzel = statiSortiert.Select(x => x.Bezeichnung).ToArray();

            // The surcharge column appears only when at least one employee has surcharges above 0.
            var anyueZuschlaege = l.Any(x => x.UeberstundenZuschlaege > 0);



            StringBuilder sb = new StringBuilder();

            using (new Tag(sb, "h1"))
                sb.Append($"{AuswertungTitel} {start:d}-{stop:d} für {l.Count} Mitarbeiter");

            using (new Tag(sb, "table"))
            {
                using (new Tag(sb, "thead"))
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "th"))
                        sb.Append("Mitarbeiter");
                    using (new Tag(sb, "th"))
                        sb.Append("Std/W");
                    using (new Tag(sb, "th"))
                        sb.Append("Norm");
                    using (new Tag(sb, "th"))
                        sb.Append("Leist");
                    if (anyueZuschlaege)
                        using (new Tag(sb, "th"))
                            sb.Append("ÜZ");
                    // One header per status. The full list of names and the per-column length go
                    // to StammdatenKuerzel.uniquify, and the legend later uses the same arguments
                    // so the abbreviations match.
                    foreach (var s in statiSortiert)
                        using (new Tag(sb, "th"))
                            sb.Append(
                            StammdatenKuerzel.uniquify(kuerzel, stelleJeSpalte, s.Bezeichnung)
                        );
                    if (mehrKugVorhanden)
                    {
                        using (new Tag(sb, "th"))
                            sb.Append("KUG Σ");
                        using (new Tag(sb, "th"))
                            sb.Append("KUG %");
                    }
                    using (new Tag(sb, "th"))
                        sb.Append("+/-");
                    if (!mehrKugVorhanden)
                    {
                        using (new Tag(sb, "th"))
                            sb.Append("- %");
                    }
                }

                using (new Tag(sb, "tbody"))
                {
                    //Mitarbeiter durchgehen.
                    foreach (var item in l)
                    {
                        using (new Tag(sb, "tr"))
                        {
                            using (new Tag(sb, "td"))
                                sb.Append(item.Mitarbeiter.ToString());
                            using (new Tag(sb, "td"))
                                if (item.Wochenstunden.HasValue)
                                    sb.AppendLine($"{item.Wochenstunden:n2}");
                            // The note and the hours are rendered in separate div elements, so the
                            // note appears above the number.
                            using (new Tag(sb, "td"))
                            {
                                if (!string.IsNullOrEmpty(item.NormalarbeitszeitAnmerkung))
                                    sb.AppendLine("<div>" + item.NormalarbeitszeitAnmerkung + "</div>");
                                sb.Append($"<div>{item.Normalarbeitszeit:n2}</div>");
                            }
                            using (new Tag(sb, "td"))
                                sb.Append($"{item.LeistungszeitAngerechnet:n2}");
                            if (anyueZuschlaege)
                                using (new Tag(sb, "td"))
                                    sb.Append($"{item.UeberstundenZuschlaege:n2}");

                            // jeweils Stunden aus diesem Status und für diesen Status, falls vorhanden
                            foreach (var s in statiSortiert)
                                using (new Tag(sb, "td"))
                                    if (item.NichtleistungszeitAngerechnet.ContainsKey(s)) {
                                        sb.Append($"{item.NichtleistungszeitAngerechnet[s]:n2}");
                                        // The percentage applies only to short-time statuses and
                                        // is skipped when the normal hours are 0. The format
                                        // "00.00" pads to two integer digits. For example, 30
                                        // hours of 160 gives 18.75 and is shown as "18.75%", while
                                        // 8 of 160 is shown as "05.00%".
                                        if (s.IstKurzarbeit && item.Normalarbeitszeit != 0)
                                            sb.Append($" ({item.NichtleistungszeitAngerechnet[s] * 100 / item.Normalarbeitszeit:00.00}%)");
                                    }

                            if (mehrKugVorhanden)
                            {
                                // Adds up this employee's hours across all short-time statuses for
                                // the KUG Σ cell, and the KUG % cell divides that total by the
                                // normal hours.
                                var sumKg = kugStatiNl.Where(s => item.NichtleistungszeitAngerechnet.ContainsKey(s)).Sum(s => item.NichtleistungszeitAngerechnet[s]);
                                using (new Tag(sb, "td"))
                                    sb.Append($"{sumKg:n2}");
                                using (new Tag(sb, "td"))
                                    if (item.Normalarbeitszeit != 0)
                                        sb.Append($" {sumKg * 100 / item.Normalarbeitszeit:00.00} %");
                            }

                            // When PlusMinus is above 0, the cell's tag text carries the
                            // ueberschreitung class, which the css colours red.
                            using (new Tag(sb, $"td {(item.PlusMinus > 0 ? "class=\"ueberschreitung\"" : string.Empty)}"))
                                sb.Append($"{item.PlusMinus:n2}");

                            if (!mehrKugVorhanden)
                            {
                                // Only a negative balance is shown as a percentage. For example,
                                // −16 against 160 normal hours is shown as "-10.00 %".
                                using (new Tag(sb, "td"))
                                    if (item.PlusMinus < 0 && item.Normalarbeitszeit != 0)
                                        sb.Append($" {item.PlusMinus * 100 / item.Normalarbeitszeit:00.00} %");
                            }
                        }
                    }
                }

                // Totalsumme

                using (new Tag(sb, "tfoot"))
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "td"))
                        sb.Append("Summe");
                    using (new Tag(sb, "td"))
                        sb.Append($"{l.Sum(v => v.Wochenstunden ?? 0):n2}");
                    // The total normal hours are reused as the denominator for every footer
                    // percentage.
                    var normarbeitzeitGesamt = l.Sum(v => v.Normalarbeitszeit);
                    using (new Tag(sb, "td"))
                        sb.Append($"{normarbeitzeitGesamt:n2}");
                    using (new Tag(sb, "td"))
                        sb.Append($"{l.Sum(v => v.LeistungszeitAngerechnet):n2}");
                    if (anyueZuschlaege)
                        using (new Tag(sb, "td"))
                            sb.Append($"{l.Sum(v => v.UeberstundenZuschlaege):n2}");

                    // Summe über alle Nichtleistungszeiten
                    foreach (var s in statiSortiert)
                    {
                        // Summe für dieses Status
                        using (new Tag(sb, "td"))
                        {
                            // Sums this status over all employees. For short-time statuses, the
                            // footer percentage uses the total normal hours of all employees,
                            // including those without this status.
                            var sumKgThisStatus  = l.Sum(v => v.NichtleistungszeitAngerechnet.ContainsKey(s) ? v.NichtleistungszeitAngerechnet[s] : 0);
                            sb.Append($"{sumKgThisStatus:n2}");
                            if (s.IstKurzarbeit && normarbeitzeitGesamt != 0)
                                sb.Append($" ({sumKgThisStatus * 100 / normarbeitzeitGesamt:00.00}%)");
                        }
                    }

                    if (mehrKugVorhanden)
                    {   // Summe aller Nichtleistungszeiten, die Kurzarbeit darstellen
                        // Adds up every short-time status over every employee, which gives the
                        // total for the KUG Σ footer cell.
                        var sumKg = kugStatiNl.Sum(s => l.Sum(v => v.NichtleistungszeitAngerechnet.ContainsKey(s) ? v.NichtleistungszeitAngerechnet[s] : 0));

                        using (new Tag(sb, "td"))
                            sb.Append($"{sumKg:n2}");
                        using (new Tag(sb, "td"))
                            if (normarbeitzeitGesamt != 0)
                                sb.Append($" {sumKg * 100 / normarbeitzeitGesamt:00.00} %");
                    }

                    using (new Tag(sb, "td"))
                        sb.Append($"{l.Sum(v => v.PlusMinus):n2}");

                    if (!mehrKugVorhanden)
                    {
                        using (new Tag(sb, "td"))
                        {
                            // Only employees with a negative balance and nonzero normal hours
                            // count. Example: −16 of 160 and −8 of 80 give −24 / 240, shown as
                            // "-10.00 %". If no employee qualifies, the cell stays empty.
                            var plus = l.Where(x => x.PlusMinus < 0 && x.Normalarbeitszeit != 0);
                            var pluSum = plus.Sum(v => v.PlusMinus);
                            var normarbeitzeit = plus.Sum(v => v.Normalarbeitszeit);
                            if (normarbeitzeit > 0)
                                sb.Append($" {pluSum * 100 / normarbeitzeit:00.00} %");
                        }
                    }
                }
            }
            // Separates the data table from the legend that follows.
            using (new Tag(sb, "hr"))
            { }

            // Erklärung der Markierungen / Spaltenüberschriften / Summen
            using (new Tag(sb, "table"))
            {
            
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "td"))
                        sb.AppendLine($"Std/W");
                    using (new Tag(sb, "td"))
                        sb.AppendLine($" Stunden / Woche");
                }
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "td"))
                        sb.AppendLine($"Norm");
                    using (new Tag(sb, "td"))
                        sb.AppendLine($"Normalarbeitszeit im Zeitraum laut Arbeitsvereinbarung. Fixstunden sofern festgelegt, sonst basierend auf Verteilung der Wochenstunden");
                }
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "td"))
                    { sb.AppendLine($"Leist"); }
                    using (new Tag(sb, "td"))
                    { sb.AppendLine($"Angerechnete Leistungsstunden im Zeitraum inkl. Stundenzuschläge aufgrund der Lage (zB Sonntag) ohne Überstunden-Zuschläge"); }
                }
                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "td"))
                    { sb.AppendLine($"ÜZ"); }
                    using (new Tag(sb, "td"))
                    { sb.AppendLine($"Überstunden-Zuschläge für Überschreitung der Tages/Wochen/Durchrechnungszeitraum-Grenzen"); }
                }
                // Lists each status abbreviation next to its full name, using the same uniquify
                // arguments as the column headers.
                foreach (var s in statiSortiert)
                {
                    using (new Tag(sb, "tr"))
                    {
                        using (new Tag(sb, "td"))
                            sb.AppendLine(
                                StammdatenKuerzel.uniquify(kuerzel, stelleJeSpalte, s.Bezeichnung)
                            );
                        using (new Tag(sb, "td"))
                            sb.AppendLine(s.Bezeichnung);
                    }
                }


                // The legend rows for optional columns follow the same mehrKugVorhanden condition
                // as the table columns.
                if (mehrKugVorhanden)
                {
                    using (new Tag(sb, "tr"))
                    {
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"KUG Σ"); }
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"Summe von allen Kurzarbeitszeiten"); }
                    }
                    using (new Tag(sb, "tr"))
                    {
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"KUG %"); }
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"Summe von allen Kurzarbeitszeiten dividiert durch Normalstunden"); }
                    }
                }

                using (new Tag(sb, "tr"))
                {
                    using (new Tag(sb, "td"))
                    { sb.AppendLine($"+/-"); }
                    using (new Tag(sb, "td"))
                    { sb.AppendLine($"Wenn positiv (rot hinterlegt): Normalarbeitszeit wurde im Zeitraum überschritten"); }
                }

                if (!mehrKugVorhanden)
                {
                    using (new Tag(sb, "tr"))
                    {
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"- %"); }
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"Minusstunden dividiert durch Normalstunden"); }
                    }
                }

                // The percentage note appears only when at least one status in the report is
                // flagged as short-time work.
                if (kugStatiNl.Count() > 0)
                {
                    using (new Tag(sb, "tr"))
                    {
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"Prozentangabe"); }
                        using (new Tag(sb, "td"))
                        { sb.AppendLine($"Erfolgt für alle Kurzarbeitszeitenszeiten"); }
                    }
                }
            }


            // Ausgewertet
            using (new Tag(sb, "p"))
                sb.AppendLine($"Ausgewertet am: {DateTime.Now}");

            // Returns only the body content. GuiRun adds the surrounding page and styles.
            return sb.ToString();
        }
    }
}
