/*
 * Builds a read-only DataGridView calendar with one row per employee and period, plus heading,
 * comment and vacation-capacity rows. Daten_LadenMitFilter gathers the employees and their hour,
 * day and task entries, indexes them by (employee, date), rebuilds the day and sum columns, and
 * then creates the rows. ZelleFuellen and SummenFuellen read those lookups, and every status a
 * cell draws is recorded in gezeichneteStati, which the HTML export turns into the legend.
 * Lookups, Ansicht and the shown range are only set by a load, so painting, the click handlers,
 * GetAusgewaehlteTage and the export rely on a prior load. A List<FarbTextZeile> in a cell's Tag
 * drives the row height, the custom painting and hiding the Sunday column.
 */
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools.Html;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Calendar of day allocations (week and month planning, vacation plan). Each row is one
    /// employee in one week or month, each day column a weekday (week) or a day of the month
    /// (1..31). What a cell shows follows the KalenderEinstellungen: hours, rough time of day,
    /// or coloured lines with the times (a List&lt;FarbTextZeile&gt; in the cell's Tag, which
    /// MonatsplanGridToHTMLConverter prints).
    /// </summary>
    public class controllAbwesenheitenKalender : UserControl
    {
        /// <summary>What a row stands for; day cell i is PeriodeStart + i days.</summary>
        public class KalenderZeile
        {
            public BOMitarbeiter Mitarbeiter { get; set; }
            /// <summary>
            /// The department the row is grouped under, which can differ from the employee's own;
            /// double click opens this department's plan.
            /// </summary>
            public BOAbteilung Abteilung { get; set; }
            /// <summary>
            /// PeriodeStart can lie before AngezeigteStartzeit; days outside the shown range stay
            /// grey and are not selectable.
            /// </summary>
            public DateTime PeriodeStart { get; set; }
            public DateTime PeriodeStop { get; set; }
        }

        /// <summary>
        /// For example, a cell with 3 lines makes the row 42 px high, but never lower than
        /// RowTemplate.Height (18).
        /// </summary>
        private const int ZeilenhoeheJeTextzeile = 14;

        public DataGridView grid;
        private DataGridViewTextBoxColumn ColumnBeschriftung;
        private readonly List<DataGridViewTextBoxColumn> tagSpalten = new List<DataGridViewTextBoxColumn>();
        private readonly List<DataGridViewTextBoxColumn> summenSpalten = new List<DataGridViewTextBoxColumn>();
        /// <summary>
        /// Only statuses actually drawn since the last load; this is the source for the legend.
        /// </summary>
        private readonly HashSet<BOEinteilungStatus> gezeichneteStati = new HashSet<BOEinteilungStatus>();
        /// <summary>
        /// Keys use the date without time; a missing key yields an empty sequence, not an error.
        /// </summary>
        private ILookup<(BOMitarbeiter, DateTime), BOEinteilungMitarbeiterStunde> stundenJeTag;
        private ILookup<(BOMitarbeiter, DateTime), BOEinteilungMitarbeiterTag> tageJeTag;

        public controllAbwesenheitenKalender()
        {
            InitializeComponent();
            grid.DoubleBuffered(true);
        }

        /// <summary>
        /// When null, loading uses Program.Stamm.
        /// </summary>
        public DatenZentrum MyDatasource { get; set; }
        /// <summary>
        /// Time of day is dropped; the range is inclusive at both ends.
        /// </summary>
        public DateTime AngezeigteStartzeit { get; private set; }
        public DateTime AngezeigteStopzeit { get; private set; }
        public KalenderEinstellungen Ansicht { get; private set; }

        public void Daten_Laden(HashSet<BOAbteilung> abteilungen, HashSet<BOMitarbeiter> mitarbeiter, KalenderEinstellungen ansicht, DateTime von, DateTime bis)
        {
            // No status filter, template 0, and employees without entries are kept.
            Daten_LadenMitFilter(abteilungen, mitarbeiter, ansicht, von, bis, null, 0, false);
        }

        /// <summary>
        /// Shows the employees (plus, as the view asks, the whole departments and the employees
        /// of other departments working there) from von to bis. statusFilter (null = all) limits
        /// the entries shown; prefilterSavingRessources leaves out employees without any shown
        /// entry. vorlageID names the caller's print template; the calendar has a single layout
        /// for all of them.
        /// </summary>
        public void Daten_LadenMitFilter(HashSet<BOAbteilung> abteilungen, HashSet<BOMitarbeiter> mitarbeiter, KalenderEinstellungen ansicht, DateTime von, DateTime bis, HashSet<BOEinteilungStatus> statusFilter, int vorlageID, bool prefilterSavingRessources)
        {
            DatenZentrum ds = MyDatasource ?? Program.Stamm;
            Ansicht = ansicht;
            // Stored as dates only, so comparisons with day cells and with the Datum.Date lookup
            // keys match.
            AngezeigteStartzeit = von.Date;
            AngezeigteStopzeit = bis.Date;
            // Cleared here so the legend shows only statuses of this load.
            gezeichneteStati.Clear();

            var personen = mitarbeiter.ToHashSet();
            // Adds every active employee whose home department is selected.
            if (ansicht.ShowGanzeAbteilungen)
                personen.AddRange(ds.Mitarbeiter.Values.Where(x => x.Aktiv && abteilungen.Contains(x.Abteilung)));
            var stunden = ds.EinteilungMitarbeiterStunde.SelectE(AngezeigteStartzeit, AngezeigteStopzeit, personen, true, false).ToList();
            // Springer are employees of other departments with hour entries in a selected
            // department; their entries and the employees themselves are added.
            if (ansicht.ShowSpringer)
            {
                var springer = ds.EinteilungMitarbeiterStunde.SelectE(AngezeigteStartzeit, AngezeigteStopzeit, abteilungen, true, false).Where(x => !personen.Contains(x.Mitarbeiter)).ToList();
                stunden.AddRange(springer);
                personen.AddRange(springer.Select(x => x.Mitarbeiter));
            }
            // Day entries are loaded after the Springer are added, so theirs are included.
            var tage = ds.EinteilungMitarbeiterTag.SelectE(AngezeigteStartzeit, AngezeigteStopzeit, personen, true, false).ToList();
            // Filtering happens after loading; a null filter keeps all statuses.
            if (statusFilter != null)
            {
                stunden = stunden.Where(x => statusFilter.Contains(x.Status)).ToList();
                tage = tage.Where(x => statusFilter.Contains(x.Status)).ToList();
            }
            // Keeps only employees with at least one remaining hour or day entry; tasks and
            // department days do not count.
            if (prefilterSavingRessources)
                personen = personen.Where(x => stunden.Any(y => y.Mitarbeiter == x) || tage.Any(y => y.Mitarbeiter == x)).ToHashSet();
            stundenJeTag = stunden.ToLookup(x => (x.Mitarbeiter, x.Datum.Date));
            tageJeTag = tage.ToLookup(x => (x.Mitarbeiter, x.Datum.Date));
            // Null when tasks are hidden; the employee rows then pass null to ZelleFuellen.
            var aufgaben = ansicht.ShowAufgaben ? ds.EinteilungMitarbeiterAufgabe.SelectE(AngezeigteStartzeit, AngezeigteStopzeit, personen, true, false).ToLookup(x => (x.Mitarbeiter, x.Datum.Date)) : null;
            // Department days for every home department of shown employees and every selected
            // department, used by the comment and vacation rows.
            var abteilungsTage = ds.EinteilungAbteilung.SelectE(AngezeigteStartzeit, AngezeigteStopzeit, personen.Select(x => x.Abteilung).Concat(abteilungen).Distinct(), true, false).ToLookup(x => (x.Abteilung, x.Datum.Date));

            // Employees of other departments appear under the department they work in.
            var gruppen = personen
                .SelectMany(m => (abteilungen.Contains(m.Abteilung) || abteilungen.Count == 0 ? new[] { m.Abteilung } : new BOAbteilung[0])
                    .Concat(stunden.Where(x => x.Mitarbeiter == m && abteilungen.Contains(x.Abteilung)).Select(x => x.Abteilung))
                    .DefaultIfEmpty(m.Abteilung).Distinct().Select(a => (Abteilung: a, Mitarbeiter: m)))
                .GroupBy(x => x.Abteilung, x => x.Mitarbeiter)
                .OrderBy(x => x.Key.Filiale.AnzeigeRang).ThenBy(x => x.Key.AnzeigeRang).ThenBy(x => x.Key.Bezeichnung)
                .ToList();
            // Each employee sits in gruppen under his own department when it is selected (or none
            // are), plus each selected department where he has hours, or else under his own.
            // Groups are ordered by branch rank, department rank and name, and this list is passed
            // on for labelling.
            var sichtbareAbteilungen = gruppen.Select(x => x.Key).ToList();

            grid.SuspendLayout();
            // Rows are cleared before the columns are rebuilt, because existing rows hold cells
            // for the old columns.
            grid.Rows.Clear();
            SpaltenAnlegen(ansicht);
            var zeilen = new List<DataGridViewRow>();
            var perioden = new List<(DateTime Start, DateTime Stop)>();
            // One period per week or month, from the rounded-down start until a period begins
            // after AngezeigteStopzeit; each period ends at its rounded-up stop.
            for (DateTime p = ansicht.GetStartAbgerundet(AngezeigteStartzeit); p <= AngezeigteStopzeit; p = ansicht.IncrementOneMeassurement(p, 1))
                perioden.Add((p, ansicht.GetStopAufgerundet(p)));

            // Builds one employee row: a day column beyond the period's end or outside the shown
            // range is grey, and every other column is filled.
            DataGridViewRow MitarbeiterZeile(BOMitarbeiter m, BOAbteilung a, (DateTime Start, DateTime Stop) periode, string beschriftung)
            {
                var row = NeueZeile(new KalenderZeile { Mitarbeiter = m, Abteilung = a, PeriodeStart = periode.Start, PeriodeStop = periode.Stop }, beschriftung);
                row.Cells[0].Style.BackColor = m.ParentFiliale.Farbe;
                for (int i = 0; i < tagSpalten.Count; i++)
                {
                    DateTime d = periode.Start.AddDays(i);
                    DataGridViewCell zelle = row.Cells[tagSpalten[i].Index];
                    // For example, in month view with 31 columns, February's columns for days 30
                    // and 31 fall past PeriodeStop and turn grey.
                    if (d > periode.Stop || d < AngezeigteStartzeit || d > AngezeigteStopzeit)
                    {
                        zelle.Style.BackColor = Color.DarkGray;
                        continue;
                    }
                    ZelleFuellen(zelle, m, a, d, sichtbareAbteilungen, aufgaben?[(m, d)]);
                }
                SummenFuellen(row, m, periode);
                return row;
            }

            // Two layouts. With employee headings, each employee gets all periods under his home
            // department and no comment or vacation rows. Otherwise each period lists its
            // departments' groups.
            if (ansicht.ShowRowMitarbeiterUeberschrift)
            {
                foreach (var m in personen.OrderBy(x => x.Bezeichnung))
                {
                    zeilen.Add(Kopfzeile(m.Bezeichnung, m.ParentFiliale.Farbe));
                    foreach (var periode in perioden)
                        zeilen.Add(MitarbeiterZeile(m, m.Abteilung, periode, ansicht.GetBeschriftungMonatOderWoche(periode.Start)));
                }
            }
            else
            {
                foreach (var periode in perioden)
                {
                    // A year heading before the first period and before each period that opens a
                    // year.
                    if (ansicht.ShowRowJahr && (periode == perioden[0] || ansicht.IsFirstWeekOrMonthOfYear(periode.Start)))
                        zeilen.Add(Kopfzeile(periode.Start.Year.ToString(), Color.Gainsboro));
                    if (ansicht.ShowRowMonatOderWoche)
                    {
                        var kopf = Kopfzeile(ansicht.GetBeschriftungMonatOderWoche(periode.Start), Color.Gainsboro);
                        // Day labels only for columns that fall inside the period.
                        for (int i = 0; i < tagSpalten.Count && periode.Start.AddDays(i) <= periode.Stop; i++)
                            kopf.Cells[tagSpalten[i].Index].Value = ansicht.GetBeschriftungTagSpalte(periode.Start.AddDays(i));
                        zeilen.Add(kopf);
                    }
                    foreach (var gruppe in gruppen)
                    {
                        if (ansicht.ShowRowAbteilung)
                            zeilen.Add(Kopfzeile(gruppe.Key.BezeichnungMitFilialeVorangestellt, gruppe.Key.Filiale.Farbe));
                        foreach (var m in gruppe.OrderBy(x => x.Bezeichnung))
                            zeilen.Add(MitarbeiterZeile(m, gruppe.Key, periode, m.Bezeichnung));
                        if (ansicht.ShowRowKommentar)
                            zeilen.Add(AbteilungsZeile(gruppe.Key, periode, "Kommentar", (d, e) => { e.Value = abteilungsTage[(gruppe.Key, d)].FirstOrDefault()?.Kommentar; }));
                        if (ansicht.ShowRowUrlaubsplanung)
                            zeilen.Add(UrlaubsplanungZeile(gruppe.Key, periode, ds, stunden, tage, abteilungsTage));
                    }
                }
            }

            // Added in one call instead of row by row.
            grid.Rows.AddRange(zeilen.ToArray());
            // In week view the Sunday column stays visible only if some cell in it has at least
            // one coloured line.
            if (ansicht.HideColSonntagWennNichtsEingeplant && ansicht.WocheOderMonat == WocheOderMonat.Woche)
                tagSpalten[6].Visible = zeilen.Any(r => r.Cells[tagSpalten[6].Index].Tag is List<FarbTextZeile> l && l.Count > 0);
            foreach (DataGridViewRow r in grid.Rows)
            {
                // Cells without a line list count as one line; for example, the tallest cell with
                // 3 lines gives 3.
                int textzeilen = r.Cells.Cast<DataGridViewCell>().Select(x => (x.Tag as List<FarbTextZeile>)?.Count ?? 1).DefaultIfEmpty(1).Max();
                r.Height = Math.Max(grid.RowTemplate.Height, textzeilen * ZeilenhoeheJeTextzeile);
            }
            // Sizes the label column to the longest label after all rows exist.
            grid.AutoResizeColumn(ColumnBeschriftung.Index, DataGridViewAutoSizeColumnMode.AllCells);
            grid.ResumeLayout();
        }

        private void SpaltenAnlegen(KalenderEinstellungen ansicht)
        {
            // Only the generated day and sum columns are removed; the designer's label column
            // stays first.
            foreach (var c in tagSpalten.Concat(summenSpalten)) grid.Columns.Remove(c);
            tagSpalten.Clear();
            summenSpalten.Clear();
            grid.DefaultCellStyle.Font = new Font(Font.FontFamily, ansicht.FontSize);
            grid.ColumnHeadersVisible = ansicht.ShowColHeader;
            string[] wochentage = { "Mo", "Di", "Mi", "Do", "Fr", "Sa", "So" };
            // Week view uses Mo..So headers at width 110; month view numbers the columns 1..N at
            // width 40 with times or 28 without.
            for (int i = 0; i < ansicht.TagSpaltenAnzahlSoll; i++)
            {
                var c = new DataGridViewTextBoxColumn
                {
                    Name = "Tag" + i,
                    HeaderText = ansicht.WocheOderMonat == WocheOderMonat.Woche ? wochentage[i] : (i + 1).ToString(),
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Width = ansicht.WocheOderMonat == WocheOderMonat.Woche ? 110 : (ansicht.UhrzeitenSichtbar ? 40 : 28),
                };
                grid.Columns.Add(c);
                tagSpalten.Add(c);
            }
            // Adds a sum column only when the view asks for it; "0.##" drops trailing zeros, so
            // 8.00 shows as 8 and 7.25 as 7.25.
            void Summe(bool zeigen, string name, string titel)
            {
                if (!zeigen) return;
                var c = new DataGridViewTextBoxColumn { Name = name, HeaderText = titel, SortMode = DataGridViewColumnSortMode.NotSortable, Width = 55 };
                c.DefaultCellStyle.Format = "0.##";
                c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                grid.Columns.Add(c);
                summenSpalten.Add(c);
            }
            // These column names are matched by SummenFuellen's switch and must stay in step with
            // it.
            Summe(ansicht.ShowColSummeNormalstunden, "SummeNormalstunden", "Soll");
            Summe(ansicht.ShowColSummeSuntdenAngerechnet, "SummeAngerechnet", "Std.");
            Summe(ansicht.ShowColSummeStundenUrlaub, "SummeUrlaub", "Url.");
            Summe(ansicht.ShowAvgLeistungszeit, "AvgLeistungszeit", "Ø Std.");
            Summe(ansicht.ShowColSaldoMonatsanfang, "SaldoAnfang", "Saldo Anf.");
            Summe(ansicht.ShowColSaldoMonatsende, "SaldoEnde", "Saldo Ende");
        }

        private DataGridViewRow NeueZeile(object tag, string beschriftung)
        {
            // Only employee rows carry a KalenderZeile; heading and department rows have a null
            // Tag, which the handlers use to ignore them.
            var row = new DataGridViewRow { Tag = tag };
            row.CreateCells(grid);
            row.Cells[ColumnBeschriftung.Index].Value = beschriftung;
            return row;
        }

        private DataGridViewRow Kopfzeile(string text, Color farbe)
        {
            var row = NeueZeile(null, text);
            row.DefaultCellStyle.BackColor = farbe;
            row.DefaultCellStyle.Font = new Font(grid.DefaultCellStyle.Font, FontStyle.Bold);
            return row;
        }

        /// <summary>
        /// Calls fuellen only for days inside both the period and the shown range; other cells stay
        /// empty.
        /// </summary>
        private DataGridViewRow AbteilungsZeile(BOAbteilung a, (DateTime Start, DateTime Stop) periode, string beschriftung, Action<DateTime, DataGridViewCell> fuellen)
        {
            var row = NeueZeile(null, beschriftung);
            row.DefaultCellStyle.ForeColor = Color.DimGray;
            for (int i = 0; i < tagSpalten.Count; i++)
            {
                DateTime d = periode.Start.AddDays(i);
                if (d <= periode.Stop && d >= AngezeigteStartzeit && d <= AngezeigteStopzeit)
                    fuellen(d, row.Cells[tagSpalten[i].Index]);
            }
            return row;
        }

        /// <summary>
        /// Hours of the department still free for absences per day (budget minus what is
        /// planned), green to red.
        /// </summary>
        private DataGridViewRow UrlaubsplanungZeile(BOAbteilung a, (DateTime Start, DateTime Stop) periode, DatenZentrum ds, List<BOEinteilungMitarbeiterStunde> stunden, List<BOEinteilungMitarbeiterTag> tage, ILookup<(BOAbteilung, DateTime), BOEinteilungAbteilung> abteilungsTage)
        {
            // A reserve of one full working day counts as comfortable.
            const decimal reserveEinTag = 8m;
            // The active extra-department assignments for this department are read once per row,
            // not once per day.
            var anteile = BOMitarbeiterZusatzabteilung.getOverviewAktive().Where(x => x.Abteilung == a).ToList();
            return AbteilungsZeile(a, periode, "frei für Urlaub", (d, zelle) =>
            {
                // Passes the day's hour and day entries of all loaded employees (filtered by date
                // only), plus the department's day record.
                var kalk = new Berechnungen.FreieUrlKalk(a, d, anteile, stunden.Where(x => x.Datum.Date == d), tage.Where(x => x.Datum.Date == d), abteilungsTage[(a, d)].FirstOrDefault());
                // Without a budget the cell stays empty.
                if (kalk.StundenBudget <= 0) return;
                // Rounded to whole hours, so 12.6 shows as 13; the tooltip carries the
                // calculation.
                zelle.Value = kalk.Ergebnis.ToString("0");
                zelle.ToolTipText = kalk.Erleuterung.ToString();
                zelle.Style.BackColor = Berechnungen.FreieUrlKalk.GetColorUrlaubKapazitaet(reserveEinTag, kalk.Ergebnis);
            });
        }

        /// <summary>
        /// Fills one day cell: as coloured lines in week view or when times are shown, otherwise as
        /// a status colour with hours, an abbreviation or the rough time of day.
        /// </summary>
        private void ZelleFuellen(DataGridViewCell zelle, BOMitarbeiter m, BOAbteilung a, DateTime d, List<BOAbteilung> sichtbareAbteilungen, IEnumerable<BOEinteilungMitarbeiterAufgabe> aufgaben)
        {
            var ansicht = Ansicht;
            // Sorted by start time so lines and the tooltip read in time order; only the first day
            // entry is used.
            var stunden = stundenJeTag[(m, d)].OrderBy(x => x.Startzeit).ToList();
            var tag = tageJeTag[(m, d)].FirstOrDefault();
            // Hidden statuses are removed before being recorded, so they do not reach the legend.
            if (ansicht.NichtleistungAusblenden)
            {
                stunden = stunden.Where(x => x.Status.Leistungszeit).ToList();
                if (tag != null && tag.Status.NichtLeistungszeit) tag = null;
            }
            if (tag != null) gezeichneteStati.Add(tag.Status);
            gezeichneteStati.AddRange(stunden.Select(x => x.Status));
            // Weekend grey can be overwritten below by the status colour.
            if (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday)
                zelle.Style.BackColor = Color.FromArgb(235, 235, 235);
            zelle.ToolTipText = string.Join("\n", stunden.Select(x => x.ToStringUserReadable()).Concat(tag == null ? new string[0] : new[] { tag.ToStringUserReadable() }));

            // This path always sets Tag, even to an empty list, and writes the lines' texts as the
            // plain value for sorting and copying.
            if (ansicht.UhrzeitenSichtbar || ansicht.WocheOderMonat == WocheOderMonat.Woche)
            {
                var zeilen = ansicht.GetEinteilungsBeschriftung(stunden, tag, a, sichtbareAbteilungen);
                if (aufgaben != null && aufgaben.Any())
                    zeilen.Add(new FarbTextZeile { Text = string.Join(" ", aufgaben.Select(x => x.Aufgabe.Kuerzel)) });
                zelle.Tag = zeilen;
                zelle.Value = string.Join(" ", zeilen.Select(x => x.Text));
                return;
            }

            // A day entry's status wins over the earliest hour entry's.
            BOEinteilungStatus hauptstatus = tag?.Status ?? stunden.FirstOrDefault()?.Status;
            if (hauptstatus == null) return;
            zelle.Style.BackColor = hauptstatus.Farbe;
            // For example, 4 h plus 3.5 h shows "7.5"; a sum of 0 shows the status abbreviation
            // instead.
            if (ansicht.DarstellungsZellText == ZellText.StundenAngerechnet)
            {
                decimal summe = stunden.Sum(x => x.StundenAngerechnet) + (tag?.StundenAngerechnet ?? 0m);
                zelle.Value = summe != 0 ? summe.ToString("0.#") : hauptstatus.Kuerzel;
            }
            else if (tag != null || stunden.Count == 0)
            {
                // Reached when a day entry exists, which shows its status abbreviation.
                zelle.Value = hauptstatus.Kuerzel;
            }
            else
            {
                // Ungefähre Tageszeit: V(ormittag), N(achmittag) or G(anztags), split at noon.
                bool vormittag = stunden.Any(x => x.Startzeit < 12);
                // Times are compared with the hour 12: 8–11 gives V, 13–17 gives N, and 10–14
                // gives G.
                bool nachmittag = stunden.Any(x => x.Stopzeit > 12);
                zelle.Value = vormittag && nachmittag ? "G" : vormittag ? "V" : "N";
            }
        }

        /// <summary>
        /// Sums cover only the part of the period inside the shown range; for example, a March row
        /// shown from 15 March sums 15 to 31 March.
        /// </summary>
        private void SummenFuellen(DataGridViewRow row, BOMitarbeiter m, (DateTime Start, DateTime Stop) periode)
        {
            if (summenSpalten.Count == 0) return;
            DateTime von = periode.Start < AngezeigteStartzeit ? AngezeigteStartzeit : periode.Start;
            DateTime bis = periode.Stop > AngezeigteStopzeit ? AngezeigteStopzeit : periode.Stop;
            // One date per day from von to bis inclusive, such as 17 dates for 15 to 31 March.
            var tageImZeitraum = Enumerable.Range(0, (bis - von).Days + 1).Select(i => von.AddDays(i)).ToList();
            var stunden = tageImZeitraum.SelectMany(d => stundenJeTag[(m, d)]).ToList();
            var tage = tageImZeitraum.SelectMany(d => tageJeTag[(m, d)]).ToList();
            foreach (var c in summenSpalten)
            {
                object wert = null;
                switch (c.Name)
                {
                    case "SummeNormalstunden": wert = tageImZeitraum.Sum(d => m.GetNormalStundenFuerTag(d)); break;
                    case "SummeAngerechnet": wert = stunden.Sum(x => x.StundenAngerechnet) + tage.Sum(x => x.StundenAngerechnet); break;
                    case "SummeUrlaub": wert = stunden.Where(x => x.Status.ReduziertUrlaubsanspruch).Sum(x => x.StundenAngerechnet) + tage.Where(x => x.Status.ReduziertUrlaubsanspruch).Sum(x => x.StundenAngerechnet); break;
                    case "AvgLeistungszeit":
                        var leistung = stunden.Where(x => x.Status.Leistungszeit).ToList();
                        int arbeitstage = leistung.Select(x => x.Datum.Date).Distinct().Count();
                        // Average of StundenDauer over days with at least one performance entry:
                        // 40 h over 5 days gives 8, and no such day gives 0.
                        wert = arbeitstage == 0 ? 0m : leistung.Sum(x => x.StundenDauer) / arbeitstage;
                        break;
                    // The balance at the end of the day before the range; SaldoEnde is taken at
                    // its last day.
                    case "SaldoAnfang": wert = m.GetPlusMinusStunden(von.AddDays(-1), false); break;
                    case "SaldoEnde": wert = m.GetPlusMinusStunden(bis, false); break;
                }
                row.Cells[c.Index].Value = wert;
            }
        }

        /// <summary>Every selected employee day (employee rows only).</summary>
        public List<DatumMitarbeiter> GetAusgewaehlteTage()
        {
            // A selected cell's date is PeriodeStart plus the position of its day column; grey
            // cells outside the period or range, label and sum columns, and non-employee rows are
            // dropped. Distinct relies on DatumMitarbeiter's equality.
            return grid.SelectedCells.Cast<DataGridViewCell>()
                .Where(x => x.OwningRow.Tag is KalenderZeile && tagSpalten.Contains(x.OwningColumn))
                .Select(x => (Zeile: (KalenderZeile)x.OwningRow.Tag, Datum: ((KalenderZeile)x.OwningRow.Tag).PeriodeStart.AddDays(tagSpalten.IndexOf((DataGridViewTextBoxColumn)x.OwningColumn))))
                .Where(x => x.Datum <= x.Zeile.PeriodeStop && x.Datum >= AngezeigteStartzeit && x.Datum <= AngezeigteStopzeit)
                .Select(x => new DatumMitarbeiter { Datum = x.Datum, Mitarbeiter = x.Zeile.Mitarbeiter })
                .Distinct()
                .ToList();
        }

        /// <summary>The calendar and the legend of the statuses shown, as an HTML fragment.</summary>
        public string GridToHtmlInklStatusLegende(string ueberschrift)
        {
            var css = new Dictionary<string, string>();
            // Visible columns in display order, so a hidden Sunday column is left out of the
            // export.
            var spalten = grid.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).Select(x => x.Name).ToList();
            var sb = new StringBuilder();
            sb.Append(new MonatsplanGridToHTMLConverter(true, Ansicht?.WocheOderMonat == WocheOderMonat.Woche).GridToHtml(
                pGrid: grid,
                Ueberschrift: ueberschrift,
                CreateFullHtmlDokument: false,
                pPfadByteOrderMarksDateien: statischeVariablen.Pfade.DruckBilderCache,
                pStylesByCSSClass: true,
                pColList: spalten, css, true));
            sb.Append("<BR/>");
            // The legend lists the statuses drawn in the last load, sorted by abbreviation.
            sb.Append(LegendeGenerator<BOEinteilungStatus>.GetLegendeAsHtml(gezeichneteStati.OrderBy(x => x.Kuerzel).ToList(), true, true, true));
            return sb.ToString();
        }

        /// <summary>As GridToHtmlInklStatusLegende, as a whole page with heading and print date.</summary>
        public string GridToHtmlInklStatusLegendeAndHeaderFooter(string ueberschrift)
        {
            // The heading is HTML-encoded; the print time is the local current time.
            string inhalt = $"<h2>{System.Net.WebUtility.HtmlEncode(ueberschrift)}</h2>" + GridToHtmlInklStatusLegende(ueberschrift)
                + $"<p style=\"text-align:right; font-size:8pt\">Gedruckt am {DateTime.Now:dd.MM.yyyy HH:mm}</p>";
            return Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(inhalt, true, ueberschrift);
        }

        /// <summary>Cells with coloured lines are painted line by line.</summary>
        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only cells with a non-empty line list are painted here; the grid paints all others
            // itself.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || !(grid[e.ColumnIndex, e.RowIndex].Tag is List<FarbTextZeile> zeilen) || zeilen.Count == 0)
                return;
            e.PaintBackground(e.CellBounds, false);
            int hoehe = (e.CellBounds.Height - 1) / zeilen.Count;
            bool ausgewaehlt = (e.State & DataGridViewElementStates.Selected) != 0;
            for (int i = 0; i < zeilen.Count; i++)
            {
                var r = new Rectangle(e.CellBounds.Left, e.CellBounds.Top + i * hoehe, e.CellBounds.Width - 1, i == zeilen.Count - 1 ? e.CellBounds.Height - 1 - i * hoehe : hoehe);
                // In selected cells each line's colour is passed through GetSelectedColor instead
                // of the usual selection colour.
                Color farbe = ausgewaehlt ? ControllsUser.controllPersonaleinsatz.GetSelectedColor(zeilen[i].Farbe) : zeilen[i].Farbe;
                using (var pinsel = new SolidBrush(farbe)) e.Graphics.FillRectangle(pinsel, r);
                if (zeilen[i].RahmenUnten) e.Graphics.DrawLine(Pens.Black, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
                TextRenderer.DrawText(e.Graphics, zeilen[i].Text, e.CellStyle.Font, r, Color.Black, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            // The border is drawn after the lines; Handled stops the default painting over them.
            e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
            e.Handled = true;
        }

        /// <summary>Double click on a day opens the day plan of that department.</summary>
        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || !(grid.Rows[e.RowIndex].Tag is KalenderZeile zeile)) return;
            int i = tagSpalten.FindIndex(x => x.Index == e.ColumnIndex);
            // Ignores label and sum columns and days past the period's end.
            if (i < 0 || zeile.PeriodeStart.AddDays(i) > zeile.PeriodeStop) return;
            Forms.Einsatzplanung.OpenFormAndNavigateToPlan(zeile.PeriodeStart.AddDays(i), zeile.Abteilung);
        }

        /// <summary>Right click: the allocation's menu if the day has exactly one, otherwise the employee's.</summary>
        private void grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex < 0 || !(grid.Rows[e.RowIndex].Tag is KalenderZeile zeile)) return;
            // Moves the selection to the clicked cell unless it is already selected, so a
            // multi-selection survives the right click.
            if (!grid[e.ColumnIndex, e.RowIndex].Selected)
            {
                grid.ClearSelection();
                grid.CurrentCell = grid[e.ColumnIndex, e.RowIndex];
            }
            int i = tagSpalten.FindIndex(x => x.Index == e.ColumnIndex);
            // Math.Max keeps the offset non-negative for non-day columns, whose entry list is then
            // empty.
            DateTime d = zeile.PeriodeStart.AddDays(Math.Max(0, i));
            var eintraege = i < 0 ? new List<datenbankKlasse>() : stundenJeTag[(zeile.Mitarbeiter, d)].Cast<datenbankKlasse>().Concat(tageJeTag[(zeile.Mitarbeiter, d)]).ToList();
            // A day with exactly one entry shows that entry's menu; none or several show the
            // employee's menu for the row's period.
            ContextMenuStrip menu = eintraege.Count == 1
                ? eintraege[0].GUIKontextmenueBeiAuswahl
                : zeile.Mitarbeiter.GetGUIKontextmenueBeiAuswahl(zeile.PeriodeStart, zeile.PeriodeStop, ParentForm);
            menu.Show(grid, grid.PointToClient(Cursor.Position));
        }

        /// <summary>
        /// The grid is read-only with cell selection and no row headers; the frozen label column
        /// stays in view while scrolling.
        /// </summary>
        private void InitializeComponent()
        {
            this.grid = new System.Windows.Forms.DataGridView();
            this.ColumnBeschriftung = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnBeschriftung});
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersVisible = false;
            this.grid.RowTemplate.Height = 18;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.grid.Size = new System.Drawing.Size(600, 400);
            this.grid.TabIndex = 0;
            this.grid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellDoubleClick);
            this.grid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grid_CellMouseClick);
            this.grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grid_CellPainting);
            // 
            // ColumnBeschriftung
            // 
            this.ColumnBeschriftung.Frozen = true;
            this.ColumnBeschriftung.HeaderText = "";
            this.ColumnBeschriftung.Name = "ColumnBeschriftung";
            this.ColumnBeschriftung.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // controllAbwesenheitenKalender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grid);
            this.Name = "controllAbwesenheitenKalender";
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
