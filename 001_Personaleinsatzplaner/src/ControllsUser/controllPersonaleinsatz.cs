/*
 * Shows a staffing plan in a grid and lets the user change it. SetFilter or a redraw passes a
 * filter to Anzeigen, which stores it and adopts its view. Laden then reads the records of the
 * shown dates into a schedule tree and places the employees. Zeichnen turns that tree into time
 * columns and into heading, employee and sum rows, then paints the time cells. Keys, menus and
 * double clicks turn the selected cells into ModifyAllocation parameters, template entries or
 * swaps. Data-centre changes restart a timer that redraws from the stored filter, and printing and
 * mailing turn the grid or per-employee time sheets into HTML.
 */
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Controls;
using Personaleinsatzplaner.Presentation.Forms;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools.Html;

namespace Personaleinsatzplaner.ControllsUser
{
    /// <summary>
    /// The day plan: one row per employee and day (grouped under date, branch and department rows,
    /// or under one heading per employee for time sheets), one column per time step, the
    /// allocations drawn in their status colours. Selected cells are allocated with a status, a
    /// template or a key; everything is written through ModifyAllocation.
    /// </summary>
    [DefaultEvent("AuswahlChangedEvent")]
    public partial class controllPersonaleinsatz : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Handler type for AuswahlChangedEvent; it receives the branch, department, employee and
        /// date that AuswahlAktualisieren derived from the current row.
        /// </summary>
        public delegate void OnAuswahlChangedEventHandler(object sender, AuswahlChangedEventArgs e);
        /// <summary>
        /// Handler type for AuswahlGeaendert; it receives the complete filter that was just drawn,
        /// view included, so a listener can show or store the same selection.
        /// </summary>
        public delegate void AuswahlGeaendertEvent(object sender, EventArtsAuswahlFilter e);

        /// <summary>
        /// What the current cell stands for after the change. Date rows leave branch, department
        /// and employee null; department rows leave the employee null.
        /// </summary>
        public class AuswahlChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Stores the four values as given; AuswahlAktualisieren passes nulls for the levels
            /// the current row does not have.
            /// </summary>
            public AuswahlChangedEventArgs(DateTime datum, BOFiliale filiale, BOAbteilung abteilung, BOMitarbeiter mitarbeiter)
            {
                DatumNachher = datum;
                FilialeNachher = filiale;
                AbteilungNachher = abteilung;
                MitarbeiterNachher = mitarbeiter;
            }
            /// <summary>
            /// Get-only properties set once in the constructor, so one handler cannot change what
            /// the next handler of the same event sees.
            /// </summary>
            public DateTime DatumNachher { get; }
            public BOFiliale FilialeNachher { get; }
            public BOAbteilung AbteilungNachher { get; }
            public BOMitarbeiter MitarbeiterNachher { get; }
        }

        /// <summary>Raised when the current cell moves to another row.</summary>
        public event OnAuswahlChangedEventHandler AuswahlChangedEvent;
        /// <summary>Raised when the plan shows another selection (dates, units, employees).</summary>
        public event AuswahlGeaendertEvent AuswahlGeaendert;

        /// <summary>Short column titles and their meaning, for the headers and the printed legend.</summary>
        private static readonly (string Spalte, string Kuerzel, string Bedeutung)[] spaltenAbkuerzungen =
        {
            ("ColumnBerechnung", "Einteilung", "Eingeteilte Zeiten und Status des Tages"),
            ("ColumnNormalstunden", "Soll", "Normalstunden laut Arbeitsvereinbarung"),
            ("ColumnStundenwert", "Std.", "Angerechnete Stunden"),
            ("ColumnPlusMinus", "+/-", "Angerechnete Stunden minus Normalstunden"),
            ("ColumnUeberstundenzuschlag", "Zuschl.", "Überstundenzuschläge (Tag-/Wochengrenze)"),
            ("ColumnUrlaub", "Url.", "Verbrauchter Urlaub"),
            ("ColumnSchulungen", "Schul.", "Schulungen"),
            ("ColumnKommentar", "Kommentar", "Bemerkung zum Tag"),
            ("ColumnAufgaben", "Aufg.", "Zugeteilte Aufgaben (Kürzel)"),
            ("ColumnUmsatz", "Ums.", "Erreichter Umsatz"),
        };

        /// <summary>
        /// The last filter that passed isValidGui and was drawn. It stays null until the first
        /// successful Anzeigen, and most public actions return early while it is null. NeuZeichnen
        /// redraws from it.
        /// </summary>
        private EventArtsAuswahlFilter filter;
        /// <summary>
        /// Schedule tree built by Laden for the current filter and replaced on every Anzeigen.
        /// Zeichnen, printing and mailing read the employee and branch nodes from it.
        /// </summary>
        private ScheduleTreeRoot baum;
        /// <summary>
        /// Null means no explicit user; CurrentUser then falls back to the logged-in user.
        /// </summary>
        private BOBenutzer currentUser;
        /// <summary>
        /// Backing field of EventsSindRegistriert. The setter compares against it, so the
        /// DataChanged handler is attached at most once.
        /// </summary>
        private bool eventsSindRegistriert;
        /// <summary>
        /// When true, Anzeigen keeps the tool bar visible whatever the view's setting.
        /// </summary>
        private bool toolbarFuerTerminal;
        /// <summary>
        /// Time columns currently in the grid, in ascending start order. ZeitspaltenAnlegen removes
        /// exactly these from the grid before rebuilding, which leaves the designer's fixed columns
        /// untouched.
        /// </summary>
        private readonly List<DataGridViewColumnZeitspalte> zeitspalten = new List<DataGridViewColumnZeitspalte>();
        /// <summary>
        /// Statuses painted by ZeitzellenFuellen during the last Zeichnen. It is cleared at the
        /// start of each draw, so the printed legend lists only what is on screen.
        /// </summary>
        private readonly HashSet<BOEinteilungStatus> gezeichneteStati = new HashSet<BOEinteilungStatus>();
        /// <summary>
        /// Non-null only while the user pages through time sheets. Verschieben then moves
        /// blaetterIndex instead of the dates. SetFilter resets it, but BlaetternAnzeigen calls
        /// Anzeigen directly, so paging survives its own redraws.
        /// </summary>
        private List<BOMitarbeiter> blaetterListe;
        /// <summary>
        /// Position in blaetterListe; Verschieben clamps it to the list bounds, so paging stops at
        /// the first and last employee.
        /// </summary>
        private int blaetterIndex;
        /// <summary>
        /// Cells that were selected when a right mouse button went down. It is only set on Mono, by
        /// the MouseDown handler in the constructor, and it is consumed in grid_CellMouseClick.
        /// </summary>
        private List<DataGridViewCell> auswahlVorRechtsklick;

        /// <summary>
        /// InitializeComponent must run first because the grid and its columns are used right after
        /// it.
        /// </summary>
        public controllPersonaleinsatz()
        {
            InitializeComponent();
            grid.DoubleBuffered(true);
            // Mono's grid selects the cell under a right click and so drops a selection of several cells. And under
            // Mono no control has the keyboard focus after a dialog, and a click on the grid, still the active
            // control, does not give it back (status letters and Entf did nothing): the click takes it.
            if (AllUserSettings.IstMono)
                grid.MouseDown += (s, e) =>
                {
                    // A left click stores null, so the later cell click has nothing to restore.
                    auswahlVorRechtsklick = e.Button == MouseButtons.Right ? grid.SelectedCells.Cast<DataGridViewCell>().ToList() : null;
                    grid.Focus();
                };
            // Replaces the designer's header titles with the short titles and adds the long
            // meanings as tooltips. The names must match the designer's column names; the name
            // indexer returns null for an unknown name, and setting HeaderText on null then throws
            // here.
            foreach (var s in spaltenAbkuerzungen)
            {
                grid.Columns[s.Spalte].HeaderText = s.Kuerzel;
                grid.Columns[s.Spalte].ToolTipText = s.Bedeutung;
            }
        }

        #region Eigenschaften

        /// <summary>
        /// These four properties are written by AuswahlAktualisieren and compared there to decide
        /// whether AuswahlChangedEvent fires. A value set from outside also counts in that
        /// comparison.
        /// </summary>
        public BOAbteilung AusgewaehlteAbteilung { get; set; }
        public BOFiliale AusgewaehlteFiliale { get; set; }
        public BOMitarbeiter AusgewaehlterMitarbeiter { get; set; }
        public DateTime AusgewaehltesDatum { get; set; }

        /// <summary>
        /// The user on whose behalf the plan is changed (the terminal user at a time clock);
        /// defaults to the logged-in user.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BOBenutzer CurrentUser
        {
            // An explicit user wins. Assigning null returns to the logged-in user.
            get { return currentUser ?? Program.BenutzerAktuell; }
            set { currentUser = value; }
        }

        /// <summary>
        /// While true, the plan listens to data changes and redraws itself. Must be reset to false
        /// before the control goes, or the data centre keeps it alive.
        /// </summary>
        public bool EventsSindRegistriert
        {
            get { return eventsSindRegistriert; }
            set
            {
                // Setting the current value again does nothing, so the handler is never added or
                // removed twice.
                if (value == eventsSindRegistriert) return;
                eventsSindRegistriert = value;
                // In design mode or without a data centre only the flag changes; no handler is
                // attached or detached.
                if (Program.DesignMode || Program.StammIsNull) return;
                if (value)
                    Program.Stamm.DataChanged += Stamm_DataChanged;
                else
                    Program.Stamm.DataChanged -= Stamm_DataChanged;
            }
        }

        /// <summary>
        /// Larger tool bar for touch screens at a time clock; the bar is then always shown.
        /// </summary>
        public bool ToolbarFuerTagesansichtZeiterfassungTerminal
        {
            get { return toolbarFuerTerminal; }
            set
            {
                toolbarFuerTerminal = value;
                // Touch mode doubles the icon size, from 16 to 32 pixels.
                toolStrip1.ImageScalingSize = value ? new Size(32, 32) : new Size(16, 16);
                // Font size is 14 points for touch and 9 otherwise, in the tool bar's current
                // family.
                toolStrip1.Font = new Font(toolStrip1.Font.FontFamily, value ? 14f : 9f);
                // Before any filter has been drawn AnsichtModus is null, and the tool bar is then
                // shown.
                toolStrip1.Visible = value || (AnsichtModus?.Einstellungen.ShowSymbolleisteBearbeiten ?? true);
            }
        }

        /// <summary>
        /// The view whose settings drive drawing, printing and write protection. It comes from the
        /// filter in Anzeigen, or from a temporary copy made by toolStripButtonAnsicht_Click.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BOPlanansichtmodus AnsichtModus { get; private set; }

        /// <summary>The dates on show, ascending and without duplicates.</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DateTime> AngezeigteFixDatums { get; private set; } = new List<DateTime>();

        /// <summary>
        /// Dereferences AnsichtModus, so every method that reads Einstellungen needs a filter to
        /// have been drawn first.
        /// </summary>
        private Einsatzplaneineinstellungen Einstellungen => AnsichtModus.Einstellungen;

        /// <summary>
        /// Title for print and mail. One date gives the weekday abbreviation and the full date;
        /// several dates give the first and last date joined by a dash. The text for the filter's
        /// branches, departments and employees follows.
        /// </summary>
        private string DruckUeberschrift
        {
            get
            {
                if (filter == null || AngezeigteFixDatums.Count == 0) return "Einsatzplan";
                string zeitraum = AngezeigteFixDatums.Count == 1 ? $"{AngezeigteFixDatums[0]:ddd dd.MM.yyyy}" : $"{AngezeigteFixDatums.First():dd.MM.yyyy} - {AngezeigteFixDatums.Last():dd.MM.yyyy}";
                return $"Einsatzplan {zeitraum} {StammdatenAuswahlTextBox.ConvertToString(filter.Filialen, filter.Abteilungen, filter.Mitarbeiter, filter.Datasource)}";
            }
        }

        /// <summary>
        /// Empty ISupportInitialize members. A designer that wraps this control in
        /// BeginInit/EndInit compiles, but nothing is deferred.
        /// </summary>
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        #endregion

        #region Laden und Zeichnen

        /// <summary>
        /// Shows the dates, units and employees of the filter. A filter without view keeps the
        /// current one. With pAuswahlGeaendertAusloesen the new selection is reported through
        /// AuswahlGeaendert; warnungen collects hints for the caller (e.g. a large selection).
        /// </summary>
        public void SetFilter(EventArtsAuswahlFilter e, bool pAuswahlGeaendertAusloesen, StringBuilder warnungen = null)
        {
            // A new selection ends paging through time sheets and hides its label.
            blaetterListe = null;
            toolStripLabelBlaettern.Visible = false;
            Anzeigen(e, pAuswahlGeaendertAusloesen, warnungen);
        }

        private void Anzeigen(EventArtsAuswahlFilter e, bool pAuswahlGeaendertAusloesen, StringBuilder warnungen)
        {
            // A filter without a view is rebuilt with the current view. Date-employee pairs use
            // the pairs constructor, and everything else uses the dates and units constructor. If
            // neither filter has a view, e stays as it is and isValidGui decides.
            if (e.AnsichtModus == null && AnsichtModus != null)
            {
                e = e.DatumMitarbeiter.Any()
                    ? new EventArtsAuswahlFilter(e.DatumMitarbeiter, AnsichtModus, e.Datasource)
                    : new EventArtsAuswahlFilter(e.Datums, e.Filialen, e.Abteilungen, e.Mitarbeiter, AnsichtModus, e.Datasource);
            }
            // An invalid filter leaves the old plan, filter and view in place and raises no event.
            if (!e.isValidGui()) return;

            filter = e;
            AnsichtModus = e.AnsichtModus;
            // Dates lose their time part, duplicates and order. Laden uses First and Last as the
            // query range, and Verschieben uses the span between them.
            AngezeigteFixDatums = e.Datums.Select(x => x.Date).Distinct().OrderBy(x => x).ToList();
            toolStrip1.Visible = toolbarFuerTerminal || Einstellungen.ShowSymbolleisteBearbeiten;

            // Size check: days times chosen employees, with at least one employee per day. For
            // example, 7 days and 20 employees give 140 and warn above a limit of 100. Seven days
            // with only departments chosen count as 7. Employees from date-employee pairs are not
            // counted.
            int umfang = AngezeigteFixDatums.Count * Math.Max(1, e.Mitarbeiter.Count());
            if (warnungen != null && Einstellungen.WarnungBeiLangerAbfrage > 0 && umfang > Einstellungen.WarnungBeiLangerAbfrage)
            {
                warnungen.AppendLine($"Die Auswahl umfasst {AngezeigteFixDatums.Count} Tage und {e.Mitarbeiter.Count()} Mitarbeiter. Für eine schnellere Anzeige wählen Sie einen kürzeren Zeitraum oder weniger Mitarbeiter.");
            }

            // The cursor is reset in finally even when loading or drawing throws. The exception
            // still propagates, and AuswahlGeaendert is then not raised.
            Cursor = Cursors.WaitCursor;
            try
            {
                Laden();
                Zeichnen();
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // Raised only after a complete load and draw.
            if (pAuswahlGeaendertAusloesen)
                AuswahlGeaendert?.Invoke(this, e);
        }

        /// <summary>
        /// Reads everything the plan shows for the dates into a schedule tree and places the
        /// employees: with date-employee pairs only those, otherwise the employees of the chosen
        /// departments, the chosen employees (in the department they work in that day) and
        /// everybody allocated in a chosen department that day.
        /// </summary>
        private void Laden()
        {
            // Loading runs in three steps: collect the people and departments, fetch every record
            // type for the date range, then place employee nodes per date.
            DatenZentrum ds = filter.Datasource;
            DateTime start = AngezeigteFixDatums.First();
            DateTime stop = AngezeigteFixDatums.Last();
            var paare = filter.DatumMitarbeiter.ToList();
            // Chosen employees and the employees of the date-employee pairs, each once.
            var mas = filter.Mitarbeiter.Concat(paare.Select(x => x.Mitarbeiter)).Distinct().ToList();
            var abts = filter.Abteilungen.Distinct().ToList();
            var abtsSet = abts.ToHashSet();

            // Hour allocations of the range for the chosen employees and for the chosen
            // departments. Union drops records that both queries return.
            var stunden = ds.EinteilungMitarbeiterStunde.SelectE(start, stop, mas, true, false)
                .Union(ds.EinteilungMitarbeiterStunde.SelectE(start, stop, abts, true, false)).ToList();
            // Adds everyone allocated in a chosen department, so that their turnover, comments,
            // tasks and other records are read as well.
            var allePersonen = mas.Union(stunden.Select(x => x.Mitarbeiter)).ToList();
            // Adds the home department of every person, so that department allocations are read
            // for them too.
            var alleAbteilungen = abts.Union(allePersonen.Select(x => x.Abteilung)).ToList();

            // Branch allocations are read for the whole range without a branch or person filter.
            baum = new ScheduleTreeRoot(ds,
                ds.EinteilungFiliale.SelectE(start, stop, true, false).ToList(),
                ds.Mitarbeiterumsaetze.SelectE(start, stop, allePersonen, true, false).ToList(),
                ds.EinteilungMitarbeiterBeschreibung.SelectE(start, stop, allePersonen, true, false).ToList(),
                ds.EinteilungMitarbeiterAufgabe.SelectE(start, stop, allePersonen, true, false).ToList(),
                ds.EinteilungMitarbeiterTag.SelectE(start, stop, allePersonen, true, false).ToList(),
                stunden,
                ds.EinteilungMitarbeiterTraining.Values.Where(x => x.Datum >= start && x.Datum <= stop && allePersonen.Contains(x.Mitarbeiter)).ToList(),
                ds.Zeitaufzeichnung.SelectE(start, stop, allePersonen, true, false),
                ds.Zeitstempel.SelectE(start, stop, allePersonen, true, false),
                ds.EinteilungAbteilung.SelectE(start, stop, alleAbteilungen, true, false),
                ds.ZeitvergleicheAbgeschlossen.SelectE(start, stop, allePersonen, true, false),
                ds.KundenTerminBuchungen.SelectE(start, stop, allePersonen, true, false));

            // Each shown date gets a date node, even when no employee is placed under it.
            foreach (DateTime d in AngezeigteFixDatums)
            {
                ScheduleTreeNodeDate dn = baum.getOrCreate(d);
                // Pairs mode places only the pair employees, each on the pair's own date, through
                // their branch node. The department and allocation passes below are skipped by the
                // continue.
                if (paare.Count > 0)
                {
                    foreach (var p in paare.Where(x => x.Datum.Date == d))
                        dn.getOrCreate(p.Mitarbeiter.ParentFiliale).getOrCreateIfPossible(p.Mitarbeiter);
                    continue;
                }
                // Each chosen department gets a node even without employees. A chosen employee
                // whose home department is chosen is placed there.
                foreach (BOAbteilung a in abts)
                {
                    ScheduleTreeNodeDepartment dep = dn.getOrCreate(a.Filiale).getOrCreate(a);
                    foreach (BOMitarbeiter m in mas.Where(x => x.Abteilung == a))
                        dep.getOrCreate(m);
                }
                // A chosen employee outside the chosen departments is handed to the branch node of
                // their home branch.
                foreach (BOMitarbeiter m in mas.Where(x => !abtsSet.Contains(x.Abteilung)))
                    dn.getOrCreate(m.ParentFiliale).getOrCreateIfPossible(m);
                // Anyone with an hour allocation in a chosen department that day is listed under
                // that department. One employee can therefore appear under several departments on
                // one day, which Summenzeile counts once.
                foreach (var s in stunden.Where(x => x.Datum == d && abtsSet.Contains(x.Abteilung)))
                    dn.getOrCreate(s.Abteilung.Filiale).getOrCreate(s.Abteilung).getOrCreate(s.Mitarbeiter);
            }
        }

        /// <summary>
        /// Builds columns and rows from the tree. Employees hidden by the view's filter
        /// (present / absent / unplanned) get no row.
        /// </summary>
        private void Zeichnen()
        {
            // The scroll position is remembered so a redraw after a data change does not jump back
            // to the top.
            Einsatzplaneineinstellungen einst = Einstellungen;
            int ersteZeile = grid.FirstDisplayedScrollingRowIndex;
            gezeichneteStati.Clear();

            // Rows are cleared before the time columns change, so no old row has to be widened or
            // shrunk.
            grid.SuspendLayout();
            grid.Rows.Clear();
            ZeitspaltenAnlegen(einst);

            // Sizes below 4 points fall back to 8.25.
            float schrift = einst.SchriftGroesse >= 4 ? (float)einst.SchriftGroesse : 8.25f;
            grid.DefaultCellStyle.Font = new Font(einst.Schriftart ?? Font.FontFamily, schrift);
            // Mono draws no text at all in a cell lower than one line of text.
            grid.RowTemplate.Height = Math.Max(einst.Zeilenhoehe, TextRenderer.MeasureText("Ag", grid.DefaultCellStyle.Font).Height + 4);
            // Column headers are forced on when employee headings are off. Only in
            // employee-heading mode can the view hide them.
            grid.ColumnHeadersVisible = einst.ShowRowColumnHeader || !einst.ShowRowMitarbeiterUeberschrift;
            ColumnBerechnung.Visible = einst.ShowSpalteStundenVerrechnetBerechnung;
            ColumnNormalstunden.Visible = einst.ShowSpalteStundenVerrechnet;
            ColumnStundenwert.Visible = einst.ShowSpalteStundenAngerechnet;
            ColumnPlusMinus.Visible = einst.ShowSpalteStundenPlusMinus;
            ColumnUeberstundenzuschlag.Visible = einst.ShowSpalteUeberstundenzuschlag;
            ColumnUrlaub.Visible = einst.ShowSpalteStundenUrlaub || einst.ShowSpalteUrlaubsTage;
            ColumnSchulungen.Visible = einst.ShowSpalteSchulungen;
            ColumnKommentar.Visible = einst.ShowSpalteKommentar;
            ColumnAufgaben.Visible = einst.ShowSpalteAufgabenzuteilung;
            ColumnUmsatz.Visible = einst.ShowSpalteUmsatzErreicht || einst.ShowSpalteUmsatzErreichtAbteilung;

            var zeilen = new List<DataGridViewRow>();
            // Employee nodes that pass the view's present, absent and unplanned filter. They are
            // marked Displayed, and AngezeigteMitarbeiter and PlanMailen later query the tree with
            // true.
            var knoten = baum.getSubEmployeeNodesDisplayed(false).Where(Sichtbar).ToList();
            foreach (var n in knoten) n.Displayed = true;

            // Time-sheet layout has one bold heading per employee, in name order, tagged with the
            // BOMitarbeiter itself. Below it come the employee's days in date order and an
            // optional sum per employee.
            if (einst.ShowRowMitarbeiterUeberschrift)
            {
                foreach (var gruppe in knoten.GroupBy(x => x.Employee).OrderBy(x => x.Key.Bezeichnung))
                {
                    zeilen.Add(Kopfzeile(gruppe.Key, MitarbeiterName(gruppe.Key), gruppe.Key.ParentFiliale.Farbe));
                    foreach (var n in gruppe.OrderBy(x => x.Date))
                        zeilen.Add(MitarbeiterZeile(n, $"{n.Date:ddd dd.MM.}"));
                    if (einst.ShowRowSumme)
                        zeilen.Add(Summenzeile(gruppe.ToList()));
                }
            }
            else
            {
                // Plan layout goes date, then branch, then department, then employee. Dates,
                // branches and departments without a visible employee get no heading.
                foreach (ScheduleTreeNodeDate dn in baum.getSubnodes())
                {
                    var knotenTag = knoten.Where(x => x.Date == dn.Date).ToList();
                    if (knotenTag.Count == 0) continue;
                    // The date heading is forced when more than one date is shown, so the days can
                    // be told apart.
                    if (einst.ShowRowDatum || AngezeigteFixDatums.Count > 1)
                        zeilen.Add(Kopfzeile(dn, $"{dn.Date:dddd, dd.MM.yyyy}", Color.Gainsboro));
                    foreach (ScheduleTreeNodeAgency an in dn.getSubnodes())
                    {
                        // Parent.Parent of an employee node is its branch node; a branch heading
                        // needs at least one visible employee there.
                        if (einst.ShowRowFiliale && knotenTag.Any(x => x.Parent.Parent == an))
                            zeilen.Add(Kopfzeile(an, an.Agency.Bezeichnung, an.Agency.Farbe));
                        foreach (ScheduleTreeNodeDepartment dep in an.getSubnodes())
                        {
                            var knotenAbt = knotenTag.Where(x => x.Parent == dep).ToList();
                            if (knotenAbt.Count == 0) continue;
                            if (einst.ShowRowAbteilung)
                                zeilen.Add(Kopfzeile(dep, dep.Department.Bezeichnung, Color.WhiteSmoke));
                            foreach (var n in knotenAbt)
                                zeilen.Add(MitarbeiterZeile(n, MitarbeiterName(n.Employee)));
                        }
                    }
                    if (einst.ShowRowSumme)
                        zeilen.Add(Summenzeile(knotenTag));
                }
            }

            // All rows are added at once. Only the employee rows are filled afterwards, because
            // the colour bars need the cell's column.
            grid.Rows.AddRange(zeilen.ToArray());
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Tag is ScheduleTreeNodeEmployee n)
                    ZeitzellenFuellen(row, n);
            }
            grid.ResumeLayout();
            // Widths are fitted after layout resumes, so AutoResizeColumn measures the new rows.
            Zeichne_SpaltenbreiteAnpassen();
            // The old scroll position is restored only if it was past the top and that row still
            // exists.
            if (ersteZeile > 0 && ersteZeile < grid.Rows.Count)
                grid.FirstDisplayedScrollingRowIndex = ersteZeile;
            // The rows have been replaced, so the current row may now mean something else. The
            // method raises AuswahlChangedEvent only if it does.
            AuswahlAktualisieren();
        }

        /// <summary>
        /// Present means at least one hour allocation whose status counts as working time. Absent
        /// means a day allocation, or only hour allocations that do not count. Unplanned means
        /// neither. Each class is shown or hidden by its own view setting.
        /// </summary>
        private bool Sichtbar(ScheduleTreeNodeEmployee n)
        {
            var einst = Einstellungen;
            bool anwesend = n.EinteilungMitarbeiterStundeLvlDate_SortedByTime.Any(x => x.Status.Leistungszeit);
            bool abwesend = !anwesend && (n.EinteilungMitarbeiterTagLvlDate != null || n.EinteilungMitarbeiterStundeLvlDate_SortedByTime.Any());
            if (anwesend) return einst.ShowAnwesendeMitarbeiter;
            if (abwesend) return einst.ShowAbwesendeMitarbeiter;
            return einst.ShowUngeplanteMitarbeiter;
        }

        /// <summary>
        /// With the ID setting, rows show the employee's ID instead of the name.
        /// </summary>
        private string MitarbeiterName(BOMitarbeiter m) => Einstellungen.ShowIdsStattBezeichnung ? m.ID.ToString() : m.Bezeichnung;

        /// <summary>
        /// Time columns from the earliest to the latest time of the view's minimum range and of
        /// every allocation shown, in the view's step (one hour if none is set).
        /// </summary>
        private void ZeitspaltenAnlegen(Einsatzplaneineinstellungen einst)
        {
            foreach (var c in zeitspalten) grid.Columns.Remove(c);
            zeitspalten.Clear();

            decimal schritt = einst.SpalteEinteilungZeitspanneDec > 0 ? einst.SpalteEinteilungZeitspanneDec : 1m;
            // All employee nodes of the tree are used, including rows that Sichtbar later hides,
            // so hidden allocations can still widen the range.
            var stunden = baum.getSubEmployeeNodesDisplayed(false).SelectMany(x => x.EinteilungMitarbeiterStundeLvlDate_SortedByTime).ToList();
            // If either minimum time is set, the start is MinStartzeit, even when that is 0;
            // otherwise it is 8. The end is MinStopzeit only if that lies after the start;
            // otherwise it is 18.
            decimal von = einst.MinStartzeit > 0 || einst.MinStopzeit > 0 ? einst.MinStartzeit : 8m;
            decimal bis = einst.MinStopzeit > von ? einst.MinStopzeit : 18m;
            if (stunden.Count > 0)
            {
                von = Math.Min(von, stunden.Min(x => x.Startzeit));
                bis = Math.Max(bis, stunden.Max(x => x.Stopzeit));
            }
            von = Math.Max(0m, Math.Floor(von / schritt) * schritt);
            bis = Math.Min(24m, Math.Ceiling(bis / schritt) * schritt);

            // Time columns go directly after the label column, so the fixed value columns follow
            // them.
            int index = ColumnBeschriftung.Index + 1;
            // Only the last column can be shorter than one step, when the end was clamped to 24.
            // For example, a step of 5 and an allocation until 22 give an end of 25, clamped to
            // 24, so the last column is 20–24.
            for (decimal t = von; t < bis; t += schritt)
            {
                var spalte = new DataGridViewColumnZeitspalte(t, Math.Min(t + schritt, bis))
                {
                    Name = "Zeit" + t.ToString("0.####", System.Globalization.CultureInfo.InvariantCulture),
                    HeaderText = t % 1 == 0 ? t.ToString("0") : t.ToTimeStringRoundedHHmm(),
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Resizable = DataGridViewTriState.False,
                };
                spalte.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                grid.Columns.Insert(index++, spalte);
                zeitspalten.Add(spalte);
            }
            // Mono's grid does not shift the display order of the following columns on Insert;
            // moving each column to the end in index order restores it.
            if (grid.Columns.Cast<DataGridViewColumn>().Any(x => x.DisplayIndex != x.Index))
                foreach (DataGridViewColumn c in grid.Columns.Cast<DataGridViewColumn>().OrderBy(x => x.Index).ToList())
                    c.DisplayIndex = grid.Columns.Count;
        }

        /// <summary>
        /// CreateCells builds one cell per current column, time columns included, so rows must be
        /// created after ZeitspaltenAnlegen. ZeitzellenFuellen relies on the time columns giving
        /// DataGridViewCellZeitspanne cells.
        /// </summary>
        private DataGridViewRow NeueZeile(object tag, string beschriftung)
        {
            var row = new DataGridViewRow { Tag = tag };
            row.CreateCells(grid);
            row.Height = grid.RowTemplate.Height;
            row.Cells[ColumnBeschriftung.Index].Value = beschriftung;
            return row;
        }

        /// <summary>
        /// The tag decides what AuswahlAktualisieren reports for the row. Heading rows use the tree
        /// node, or the BOMitarbeiter in time-sheet layout.
        /// </summary>
        private DataGridViewRow Kopfzeile(object tag, string text, Color farbe)
        {
            var row = NeueZeile(tag, text);
            row.DefaultCellStyle.BackColor = farbe;
            row.DefaultCellStyle.Font = new Font(grid.DefaultCellStyle.Font, FontStyle.Bold);
            return row;
        }

        /// <summary>
        /// Sum rows have a null tag, so selecting one reports only the first shown date.
        /// </summary>
        private DataGridViewRow Summenzeile(List<ScheduleTreeNodeEmployee> knoten)
        {
            var row = Kopfzeile(null, "Summe", Color.WhiteSmoke);
            // An employee listed under several departments of one day counts once.
            var jeTag = knoten.GroupBy(x => new { x.Date, x.Employee }).Select(x => x.First()).ToList();
            row.Cells[ColumnNormalstunden.Index].Value = jeTag.Sum(x => x.WorkingAgreemntHoursLvlDate);
            row.Cells[ColumnStundenwert.Index].Value = jeTag.Sum(x => x.StundenAngerechnetLvlDate);
            row.Cells[ColumnPlusMinus.Index].Value = jeTag.Sum(x => x.StundenPlusMinusLvlDate);
            row.Cells[ColumnUeberstundenzuschlag.Index].Value = jeTag.Sum(x => x.UeberstundenzuschlaegeLvlDate);
            row.Cells[ColumnUrlaub.Index].Value = jeTag.Sum(UrlaubVerbraucht);
            // Turnover is summed over every node, without merging per day, because each department
            // node carries its own department's turnover.
            row.Cells[ColumnUmsatz.Index].Value = knoten.Sum(x => x.UmsatzErreichtLvlDepartment);
            return row;
        }

        /// <summary>
        /// The server setting decides whether leave is shown in hours or in days.
        /// </summary>
        private decimal UrlaubVerbraucht(ScheduleTreeNodeEmployee n) => Program.ConfigServer.UrlaubInStunden ? n.UrlaubStundenVerbrauchtLvlDate : n.UrlaubTageVerbrauchtLvlDate;

        private DataGridViewRow MitarbeiterZeile(ScheduleTreeNodeEmployee n, string beschriftung)
        {
            var einst = Einstellungen;
            var row = NeueZeile(n, beschriftung);
            var label = row.Cells[ColumnBeschriftung.Index];
            // The label cell alone takes the branch colour; the rest of the row keeps the default.
            if (einst.SpalteBeschriftungInFilialfarbe)
                label.Style.BackColor = n.Employee.ParentFiliale.Farbe;
            if (einst.ShowMitarbeiterToolTip)
                label.ToolTipText = n.Employee.ToStringUserReadable();

            row.Cells[ColumnBerechnung.Index].Value = Berechnung(n);
            row.Cells[ColumnNormalstunden.Index].Value = n.WorkingAgreemntHoursLvlDate;
            row.Cells[ColumnStundenwert.Index].Value = n.StundenAngerechnetLvlDate;
            row.Cells[ColumnPlusMinus.Index].Value = n.StundenPlusMinusLvlDate;
            row.Cells[ColumnUeberstundenzuschlag.Index].Value = n.UeberstundenzuschlaegeLvlDate;
            row.Cells[ColumnUrlaub.Index].Value = UrlaubVerbraucht(n);
            row.Cells[ColumnUmsatz.Index].Value = n.UmsatzErreichtLvlDepartment;
            // Trainings are joined by commas and cut to the view's limit; a missing training name
            // gives an empty entry.
            row.Cells[ColumnSchulungen.Index].Value = Begrenzen(string.Join(", ", n.EinteilungMitarbeiterTrainingLvlDate.Select(x => x.Training?.Bezeichnung)), einst.MaxZeichenSchulungenZelle);
            row.Cells[ColumnKommentar.Index].Value = Begrenzen(n.EinteilungMitarbeiterBeschreibungLvlDate?.Beschreibung, einst.MaxZeichenProZelle);
            row.Cells[ColumnAufgaben.Index].Value = string.Join(" ", n.EinteilungMitarbeiterAufgabeLvlDate.Select(x => x.Aufgabe.Kuerzel));
            return row;
        }

        /// <summary>
        /// Colours, texts and marks of the time cells. Runs once the row is in the grid, because
        /// the colour bars are placed by the cell's column.
        /// </summary>
        private void ZeitzellenFuellen(DataGridViewRow row, ScheduleTreeNodeEmployee n)
        {
            // Paint order: the day allocation covers every time column first, then hour
            // allocations paint over it, then attendance is drawn on top.
            var einst = Einstellungen;
            BOEinteilungMitarbeiterTag tag = n.EinteilungMitarbeiterTagLvlDate;
            if (tag != null)
            {
                gezeichneteStati.Add(tag.Status);
                foreach (var spalte in zeitspalten)
                {
                    var zelle = row.Cells[spalte.Index];
                    // MultiTag collects every record touching a cell. Tooltips, double click and
                    // the context menu read it.
                    MultiTag.Set(zelle, tag);
                    zelle.Style.BackColor = Farbe(tag.Status.Farbe);
                }
                // Only the first time column gets the day status's short name as text.
                if (zeitspalten.Count > 0) row.Cells[zeitspalten[0].Index].Value = tag.Status.Kuerzel;
            }

            foreach (BOEinteilungMitarbeiterStunde a in n.EinteilungMitarbeiterStundeLvlDate_SortedByTime)
            {
                gezeichneteStati.Add(a.Status);
                // An allocation in another department than the row's department is drawn white,
                // unless the view says otherwise. Its text names that department.
                bool fremd = a.Abteilung != n.Parent.Department;
                Color farbe = fremd && !einst.AuswaertigeEinteilungenInFarbe ? Color.White : Farbe(a.Status.Farbe);
                string text = EinteilungText(a, fremd ? n.Parent.Department : null);
                bool erste = true;
                // A column is touched when the two time ranges overlap. For example, an allocation
                // 8.25–12 in hourly columns fills 9–10, 10–11 and 11–12 completely. Column 8–9
                // only gets a bar starting at 8.25, because the end 12 is not inside any column.
                foreach (var spalte in zeitspalten.Where(x => x.Startzeit < a.Stopzeit && x.Stopzeit > a.Startzeit))
                {
                    var zelle = (DataGridViewCellZeitspanne)row.Cells[spalte.Index];
                    MultiTag.Set(zelle, a);
                    bool startInnen = a.Startzeit > spalte.Startzeit;
                    bool stopInnen = a.Stopzeit < spalte.Stopzeit;
                    if (!startInnen && !stopInnen)
                    {
                        zelle.Style.BackColor = farbe;
                    }
                    else
                    {
                        // A bar that cannot be added raises ArgumentException; the cell then shows
                        // the error mark with the text.
                        try
                        {
                            if (startInnen) zelle.AddEinteilungFarbbalken(a.Startzeit, true, farbe);
                            if (stopInnen) zelle.AddEinteilungFarbbalken(a.Stopzeit, false, farbe);
                        }
                        catch (ArgumentException)
                        {
                            zelle.ErrorText = "Einteilungen überschneiden sich";
                        }
                    }
                    // The allocation's text goes only into its first column, so a long allocation
                    // is labelled once.
                    if (erste)
                    {
                        zelle.Value = text;
                        erste = false;
                    }
                }
            }

            if (einst.ShowZeiterfassung)
                ZeiterfassungZeichnen(row, n);

            // Tooltip lines list the editable records first, then the clock stamps.
            foreach (var spalte in zeitspalten)
            {
                if (row.Cells[spalte.Index].Tag is MultiTag mt)
                    row.Cells[spalte.Index].ToolTipText = string.Join("\n", mt.GetAllEditable().Select(x => x.ToStringUserReadable()).Concat(mt.Zeitstempel.Select(x => x.ToStringUserReadable())));
            }
        }

        /// <summary>Attendance as dashed frame lines, clock stamps as vertical marks.</summary>
        private void ZeiterfassungZeichnen(DataGridViewRow row, ScheduleTreeNodeEmployee n)
        {
            // Each attendance record is clipped to each column it touches. The two flags mark
            // whether its real start or end lies inside that column. For example, 8.5–10.25 gives
            // 8.5–9 with a start mark, 9–10 without marks, and 10–10.25 with an end mark.
            foreach (BOZeitaufzeichnung z in n.ZeitaufzeichnungLvlDate_SortedByTime)
            {
                foreach (var spalte in zeitspalten.Where(x => x.Startzeit < z.Stopzeit && x.Stopzeit > z.Startzeit))
                {
                    var zelle = (DataGridViewCellZeitspanne)row.Cells[spalte.Index];
                    MultiTag.Set(zelle, z);
                    zelle.Linien.Add(new Line(Math.Max(z.Startzeit, spalte.Startzeit), Math.Min(z.Stopzeit, spalte.Stopzeit), z.Startzeit >= spalte.Startzeit, z.Stopzeit <= spalte.Stopzeit));
                }
            }
            foreach (BOZeitstempel s in n.ZeitstempelLvlDate)
            {
                // A stamp exactly on a column boundary goes to the earlier column. Stamps outside
                // the shown time range are not drawn.
                var spalte = zeitspalten.FirstOrDefault(x => s.Uhrzeit >= x.Startzeit && s.Uhrzeit <= x.Stopzeit);
                if (spalte == null) continue;
                var zelle = (DataGridViewCellZeitspanne)row.Cells[spalte.Index];
                MultiTag.Set(zelle, s);
                zelle.Punkte.Add(new Punkt { Uhrzeit = s.Uhrzeit, ImportiertOderNachgetragen = s.Imported });
            }
        }

        /// <summary>
        /// For example, with times on the text is "08:00-12:00", followed by " V" when short names
        /// are on. With times off, the short name is always used so the cell is not blank.
        /// Allocations from another department are prefixed with an apostrophe and that
        /// department's short name.
        /// </summary>
        private string EinteilungText(BOEinteilungMitarbeiterStunde a, BOAbteilung fremdVon)
        {
            var einst = Einstellungen;
            string text = einst.UhrzeitenInZellenAnzeigen ? $"{a.Startzeit.ToTimeStringRoundedHHmm()}-{a.Stopzeit.ToTimeStringRoundedHHmm()}" : string.Empty;
            if (einst.ShowStatusKuerzelBeiEinteilung || text.Length == 0)
                text = (text + " " + a.Status.Kuerzel).Trim();
            if (fremdVon != null)
                text = "'" + a.Abteilung.GetBezeichnungMitFilialeVorangestelltMax4Stellen(fremdVon.Filiale) + " " + text;
            return text;
        }

        /// <summary>
        /// The day in words, e.g. "08:00-12:00 V, 13:00-17:00 V = 8,00".
        /// </summary>
        private static string Berechnung(ScheduleTreeNodeEmployee n)
        {
            var teile = n.EinteilungMitarbeiterStundeLvlDate_SortedByTime
                .GroupAdjacentBy((x, y) => x.Stopzeit == y.Startzeit && x.Status == y.Status && x.Abteilung == y.Abteilung)
                .Select(g => $"{g.First().Startzeit.ToTimeStringRoundedHHmm()}-{g.Last().Stopzeit.ToTimeStringRoundedHHmm()} {g.First().Status.Kuerzel}")
                .ToList();
            if (n.EinteilungMitarbeiterTagLvlDate != null)
                teile.Add(n.EinteilungMitarbeiterTagLvlDate.Status.Bezeichnung);
            return teile.Count == 0 ? string.Empty : $"{string.Join(", ", teile)} = {n.StundenAngerechnetLvlDate:0.00}";
        }

        /// <summary>
        /// For example, max 5 turns "Kommentar" into "Komme…". A max of 0 means no limit, and null
        /// passes through.
        /// </summary>
        private static string Begrenzen(string text, int max) => max > 0 && text != null && text.Length > max ? text.Substring(0, max) + "…" : text;

        /// <summary>
        /// Black-and-white views use the luminance weights 0.3/0.59/0.11. Pure red (255,0,0), for
        /// example, becomes grey 76.
        /// </summary>
        private Color Farbe(Color statusfarbe)
        {
            if (!Einstellungen.ShowSchwarzWeiss) return statusfarbe;
            int grau = (int)(statusfarbe.R * 0.3 + statusfarbe.G * 0.59 + statusfarbe.B * 0.11);
            return Color.FromArgb(grau, grau, grau);
        }

        /// <summary>
        /// Fits the text columns to their content and shares the remaining width among the time
        /// columns (at least 12 pixels each).
        /// </summary>
        public void Zeichne_SpaltenbreiteAnpassen()
        {
            // For example, a grid 578 pixels wide, with 300 pixels of text columns and no row
            // headers, leaves 276. Shared over 24 time columns that is 11, raised to 12, so the
            // grid then scrolls sideways.
            int rest = grid.ClientSize.Width - 2 - (grid.RowHeadersVisible ? grid.RowHeadersWidth : 0);
            foreach (DataGridViewColumn c in grid.Columns)
            {
                if (!c.Visible || c is DataGridViewColumnZeitspalte) continue;
                // Text columns fit their content but stay at least 30 pixels wide.
                grid.AutoResizeColumn(c.Index, DataGridViewAutoSizeColumnMode.AllCells);
                c.Width = Math.Max(30, c.Width);
                rest -= c.Width;
            }
            // A vertical scroll bar appears when not all rows fit, and its width is taken from the
            // time columns.
            if (grid.Rows.Count > 0 && grid.DisplayedRowCount(false) < grid.Rows.Count)
                rest -= SystemInformation.VerticalScrollBarWidth;
            int breite = zeitspalten.Count == 0 ? 0 : Math.Max(12, rest / zeitspalten.Count);
            foreach (var c in zeitspalten) c.Width = breite;
        }

        /// <summary>The statuses drawn in the current plan, e.g. for the printed legend.</summary>
        public List<BOEinteilungStatus> GetGezeichneteEinteilungStati()
        {
            // Sorted by short name, so the legend order does not depend on the order of painting.
            return gezeichneteStati.OrderBy(x => x.Kuerzel).ToList();
        }

        /// <summary>A selected cell: the normal colour mixed half with the selection colour.</summary>
        public static Color GetSelectedColor(Color c)
        {
            // For example, white with a highlight of (0,120,215) gives (127,187,235).
            Color h = SystemColors.Highlight;
            return Color.FromArgb((c.R + h.R) / 2, (c.G + h.G) / 2, (c.B + h.B) / 2);
        }

        /// <summary>The column abbreviations of the plan as an HTML table.</summary>
        public static string abkuerzungenLegendeToHTML()
        {
            // Short names and meanings are HTML-encoded, so characters like "/" in "+/-" and
            // umlauts come through unchanged.
            var sb = new StringBuilder();
            sb.Append("<span style=\"font-family: Helvetica,Arial,sans-serif; font-weight: bold;\">Spalten: </span><BR/>");
            sb.Append("<table style=\"text-align: left; border-collapse: collapse;\" border=\"1\"><tbody>");
            foreach (var s in spaltenAbkuerzungen)
                sb.Append($"<tr><td>{System.Net.WebUtility.HtmlEncode(s.Kuerzel)}</td><td>{System.Net.WebUtility.HtmlEncode(s.Bedeutung)}</td></tr>");
            sb.Append("</tbody></table>");
            return sb.ToString();
        }

        /// <summary>
        /// A full reload and redraw from the stored filter that does not raise AuswahlGeaendert.
        /// </summary>
        private void NeuZeichnen()
        {
            if (filter != null) Anzeigen(filter, false, null);
        }

        /// <summary>
        /// Only changes to the listed record types redraw the plan. A control already disposed
        /// ignores the event.
        /// </summary>
        private void Stamm_DataChanged(object sender, DatenZentrum.DatenChangedEventArgs e)
        {
            if (filter == null || IsDisposed) return;
            if (e.AllChanged.Any(x => x is BOEinteilungMitarbeiterStunde || x is BOEinteilungMitarbeiterTag || x is BOEinteilungMitarbeiterAufgabe
                || x is BOEinteilungMitarbeiterBeschreibung || x is BOEinteilung_mitarbeiter_training || x is BOZeitaufzeichnung || x is BOZeitstempel
                || x is BOMitarbeiter || x is BOEinteilungStatus || x is BOEinteilungAbteilung || x is BONormalstunden))
            {
                // Several changes in a row (one allocation action writes many records) give one
                // redraw.
                timerNeuZeichnen.Stop();
                // The restart delays the redraw until 300 ms after the last change; the interval
                // is set in the designer.
                timerNeuZeichnen.Start();
            }
        }

        private void timerNeuZeichnen_Tick(object sender, EventArgs e)
        {
            // Stopped first, so one burst of changes gives exactly one redraw.
            timerNeuZeichnen.Stop();
            NeuZeichnen();
        }

        #endregion

        #region Auswahl

        private void grid_CurrentCellChanged(object sender, EventArgs e)
        {
            AuswahlAktualisieren();
        }

        private void AuswahlAktualisieren()
        {
            // The row tag decides the levels. Employee rows fill all four. Department, branch and
            // date headings fill fewer. A time-sheet heading gives the employee and their home
            // unit but keeps the first shown date. Sum rows give only that date, or
            // DateTime.MinValue when no date is shown.
            object tag = grid.CurrentRow?.Tag;
            BOMitarbeiter m = null;
            BOAbteilung a = null;
            BOFiliale f = null;
            DateTime d = AngezeigteFixDatums.FirstOrDefault();
            switch (tag)
            {
                case ScheduleTreeNodeEmployee n: m = n.Employee; a = n.Parent.Department; f = a.Filiale; d = n.Date; break;
                case ScheduleTreeNodeDepartment dep: a = dep.Department; f = a.Filiale; d = dep.Date; break;
                case ScheduleTreeNodeAgency an: f = an.Agency; d = an.Date; break;
                case ScheduleTreeNodeDate dn: d = dn.Date; break;
                case BOMitarbeiter ma: m = ma; a = ma.Abteilung; f = ma.ParentFiliale; break;
            }
            // No event when nothing changed, e.g. when moving between time cells of one row.
            if (m == AusgewaehlterMitarbeiter && a == AusgewaehlteAbteilung && f == AusgewaehlteFiliale && d == AusgewaehltesDatum) return;
            AusgewaehlterMitarbeiter = m;
            AusgewaehlteAbteilung = a;
            AusgewaehlteFiliale = f;
            AusgewaehltesDatum = d;
            AuswahlChangedEvent?.Invoke(this, new AuswahlChangedEventArgs(d, f, a, m));
        }

        /// <summary>
        /// Selected employee rows with the selected time ranges of each (adjacent selected time
        /// cells make one range). A row selected only by its label cell has no range.
        /// </summary>
        private List<(ScheduleTreeNodeEmployee Knoten, List<(decimal Start, decimal Stop)> Bereiche)> AusgewaehlteBereiche()
        {
            // For example, selected hourly cells 8, 9 and 11 in one row give the ranges (8,10) and
            // (11,12). A row selected only by a label or value cell still appears, with an empty
            // list. Rows come in grid order, and heading and sum rows are left out.
            return grid.SelectedCells.Cast<DataGridViewCell>()
                .Where(x => x.OwningRow.Tag is ScheduleTreeNodeEmployee)
                .GroupBy(x => x.OwningRow)
                .OrderBy(x => x.Key.Index)
                .Select(g => ((ScheduleTreeNodeEmployee)g.Key.Tag, g.Select(x => x.OwningColumn).OfType<DataGridViewColumnZeitspalte>()
                    .OrderBy(x => x.Startzeit)
                    .GroupAdjacentBy((x, y) => x.Stopzeit == y.Startzeit)
                    .Select(z => (z.First().Startzeit, z.Last().Stopzeit)).ToList()))
                .ToList();
        }

        /// <summary>
        /// With no view or filter the plan counts as protected without a message; a protected view
        /// also shows a message.
        /// </summary>
        private bool IstSchreibgeschuetzt()
        {
            if (AnsichtModus == null || filter == null) return true;
            if (Einstellungen.Schreibschutz)
            {
                Cliver.Message.Inform("Diese Ansicht ist schreibgeschützt.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Allocates the selected cells with the status: hour statuses for the selected time
        /// ranges, day statuses for the whole day of each selected row. Without status (null) the
        /// selection is cleared.
        /// </summary>
        public void AktuelleAuswahlEinteilen(BOEinteilungStatus status)
        {
            if (IstSchreibgeschuetzt()) return;
            var parameter = new List<ModifyAllocation.Param>();
            foreach (var (knoten, bereiche) in AusgewaehlteBereiche())
            {
                // A status that is both daily and hourly allocates hours when ranges are selected,
                // and the whole day when only non-time cells are selected. A daily-only status
                // always allocates days. Null with no ranges clears the day, and null with ranges
                // clears those hours.
                bool tageweise = status != null && status.Tageweise && (!status.Stundenweise || bereiche.Count == 0);
                if (tageweise || (status == null && bereiche.Count == 0))
                {
                    parameter.Add(new ModifyAllocation.ParamDay(knoten.Date, knoten.Employee) { Status = status });
                    continue;
                }
                // A status neither daily nor hourly adds nothing for the row.
                if (status != null && !status.Stundenweise) continue;
                foreach (var (start, stop) in bereiche)
                    parameter.Add(new ModifyAllocation.ParamHour(knoten.Date, knoten.Employee, start, stop) { Status = status, Department = knoten.Parent.Department, Agency = knoten.Parent.Department.Filiale });
            }
            if (parameter.Count == 0)
            {
                Cliver.Message.Inform(status == null ? "Markieren Sie zuerst die Zeiten, die gelöscht werden sollen." : $"Markieren Sie zuerst die Zeiten oder Tage, die mit '{status.Bezeichnung}' eingeteilt werden sollen.");
                return;
            }
            // Whether overwrites are confirmed comes from the view, and the record is written for
            // CurrentUser.
            var aktion = new ModifyAllocation(parameter, Program.Stamm)
            {
                MsgToConfirmDeleteHour = Einstellungen.StundenUeberschreibenBestaetigen,
                MsgToConfirmDeleteDay = Einstellungen.TageUeberschreibenBestaetigen,
                MsgToGiveWarnings = true,
                PlanenderBenutzer = CurrentUser,
            };
            aktion.ausfuehren();
            // An error is shown, but the plan is still redrawn, since some records may have been
            // written.
            if (aktion.Fehler != null)
                MessageBox.Show(aktion.Fehler.Message);
            // While listening to data changes the timer redraws; otherwise the plan redraws
            // directly.
            if (!EventsSindRegistriert) NeuZeichnen();
            // Focus goes back to the grid so the next status letter or Delete reaches it.
            grid.Focus();
        }

        /// <summary>Applies the template to every selected employee row (its day and department).</summary>
        public void VorlageAnwenden(BOEinteilngsVorlage vorlage)
        {
            // Each selected employee row gets the template for its own date and department; the
            // selected time ranges are not used.
            if (vorlage == null || IstSchreibgeschuetzt()) return;
            var liste = AusgewaehlteBereiche()
                .Select(x => BOEinteilngsVorlage.VorlageToModifyAllocationParam(x.Knoten.Employee, x.Knoten.Date, x.Knoten.Parent.Department, vorlage))
                .ToList();
            if (liste.Count == 0)
            {
                Cliver.Message.Inform("Markieren Sie zuerst die Mitarbeiter und Tage, auf die die Vorlage angewendet werden soll.");
                return;
            }
            BOEinteilngsVorlage.GuiApplyVorbereiteteVorlagenEintraege(liste);
            if (!EventsSindRegistriert) NeuZeichnen();
        }

        /// <summary>F1-F12 apply the templates with that function key, Entf clears.</summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete goes through the same path as clearing from the menu.
            if (e.KeyCode == Keys.Delete)
            {
                AktuelleAuswahlEinteilen(null);
                e.Handled = true;
            }
            else if (e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F12 && e.Modifiers == Keys.None && !IstSchreibgeschuetzt())
            {
                // F1 to F12 have consecutive key codes, so F1 gives 1 and F12 gives 12.
                int taste = e.KeyCode - Keys.F1 + 1;
                var liste = AusgewaehlteBereiche()
                    .SelectMany(x => BOEinteilngsVorlage.VorlagenToModifyAllocationParams(taste, x.Knoten.Employee, x.Knoten.Date, x.Knoten.Parent.Department, true))
                    .ToList();
                if (liste.Count > 0)
                {
                    BOEinteilngsVorlage.GuiApplyVorbereiteteVorlagenEintraege(liste);
                    if (!EventsSindRegistriert) NeuZeichnen();
                }
                // The key counts as handled even when no template has that key, so it is not
                // passed on.
                e.Handled = true;
            }
        }

        /// <summary>A letter allocates the active status with that shortcut.</summary>
        private void grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Letters and digits only. Protected views ignore them silently here, without the
            // message that IstSchreibgeschuetzt shows.
            if (!char.IsLetterOrDigit(e.KeyChar) || filter == null || Einstellungen.Schreibschutz) return;
            // A character that is no active status's shortcut leaves the event unhandled.
            BOEinteilungStatus status = BOEinteilungStatus.GetAktivenStatus(e.KeyChar.ToString(), false, false);
            if (status != null)
            {
                e.Handled = true;
                AktuelleAuswahlEinteilen(status);
            }
        }

        private void grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indices come from header clicks. The MultiTag decides which record is
            // edited when a cell holds several.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || IstSchreibgeschuetzt()) return;
            if (grid[e.ColumnIndex, e.RowIndex].Tag is MultiTag mt)
                mt.GuiSelectElementToEdit()?.GUIEditieren(this, EventArgs.Empty);
        }

        /// <summary>
        /// Right click: the menu of the allocation under the mouse, otherwise the employee's menu,
        /// plus status and template entries for the selection.
        /// </summary>
        private void grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            DataGridViewCell zelle = grid[e.ColumnIndex, e.RowIndex];
            // Mono's grid has already reduced the selection to the clicked cell; the earlier
            // selection is restored when the click lies inside it.
            if (auswahlVorRechtsklick?.Contains(zelle) == true)
                auswahlVorRechtsklick.ForEach(x => x.Selected = true);
            // A right click outside the selection makes the clicked cell the only selection, so
            // the menu acts on it.
            if (!zelle.Selected)
            {
                grid.ClearSelection();
                grid.CurrentCell = zelle;
            }
            var knoten = zelle.OwningRow.Tag as ScheduleTreeNodeEmployee;
            ContextMenuStrip menu;
            // The record's own menu is used only when the cell holds exactly one editable record.
            // Otherwise employee rows get the employee menu for that day. Time-sheet headings get
            // the menu for the whole shown range, and other rows get no menu.
            datenbankKlasse element = (zelle.Tag as MultiTag)?.GetAllEditable().Count == 1 ? ((MultiTag)zelle.Tag).GetAllEditable()[0] : null;
            if (element != null)
                menu = element.GUIKontextmenueBeiAuswahl;
            else if (knoten != null)
                menu = knoten.Employee.GetGUIKontextmenueBeiAuswahl(knoten.Date, knoten.Date, ParentForm);
            else if (zelle.OwningRow.Tag is BOMitarbeiter m)
                menu = m.GetGUIKontextmenueBeiAuswahl(AngezeigteFixDatums.First(), AngezeigteFixDatums.Last(), ParentForm);
            else
                return;

            // Status entries, clearing and templates are added only on employee rows of writable
            // views with the menu setting.
            if (knoten != null && !Einstellungen.Schreibschutz && Einstellungen.StatusZuweisungViaKontextmenue)
            {
                menu.Items.Add(new ToolStripSeparator());
                var einteilen = new ToolStripMenuItem("Markierung einteilen mit");
                // Active statuses are sorted by name. Statuses without a group go straight into
                // the submenu, and each group gets its own nested menu, sorted by group name.
                foreach (var gruppe in Program.Stamm.Statusse.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).GroupBy(x => x.Gruppe?.Bezeichnung ?? string.Empty).OrderBy(x => x.Key))
                {
                    ToolStripItemCollection ziel = gruppe.Key.Length == 0 ? einteilen.DropDownItems : ((ToolStripMenuItem)einteilen.DropDownItems.Add(gruppe.Key)).DropDownItems;
                    foreach (BOEinteilungStatus s in gruppe)
                    {
                        var item = new ToolStripMenuItem($"{s.Bezeichnung} ({s.TastenKuerzel})") { BackColor = s.Farbe };
                        item.Click += (o, a) => AktuelleAuswahlEinteilen(s);
                        ziel.Add(item);
                    }
                }
                menu.Items.Add(einteilen);
                menu.Items.Add("Markierung löschen (Entf)", Properties.Resources.loeschen, (o, a) => AktuelleAuswahlEinteilen(null));
                menu.Items.Add(BOEinteilngsVorlage.GetToolStripMenueItemFuerMitarbeiterDatum(knoten.Employee, knoten.Date, knoten.Parent.Department));
            }
            // two days of one employee, or two employees on one day
            var paar = AusgewaehlteBereiche().Select(x => x.Knoten).ToList();
            // Exactly one of the two must match: one employee on two days, or two employees on one
            // day. The same employee on the same day, which happens when listed under two
            // departments, offers no swap.
            if (paar.Count == 2 && !Einstellungen.Schreibschutz && (paar[0].Employee == paar[1].Employee) != (paar[0].Date == paar[1].Date))
                menu.Items.Add("Einteilungen tauschen", null, (o, a) =>
                {
                    (paar[0].Employee == paar[1].Employee ? new SwapAllocations(paar[0].Employee, paar[0].Date, paar[1].Date) : new SwapAllocations(paar[0].Employee, paar[1].Employee, paar[0].Date)).ausfuehren();
                    if (!EventsSindRegistriert) NeuZeichnen();
                });
            // The menu opens at the mouse position, converted to grid coordinates.
            menu.Show(grid, grid.PointToClient(Cursor.Position));
        }

        #endregion

        #region Navigation, Druck, Mail

        /// <summary>Moves the plan on by the length of the shown period (one day for a day plan).</summary>
        public void GoToNextDatum()
        {
            Verschieben(1);
        }

        /// <summary>
        /// For example, three shown days Monday to Wednesday shift by 3 days per step. Non-adjacent
        /// dates keep their gaps, because every date moves by the same number of days.
        /// </summary>
        private void Verschieben(int richtung)
        {
            if (filter == null || AngezeigteFixDatums.Count == 0) return;
            if (blaetterListe != null)
            {
                blaetterIndex = Math.Max(0, Math.Min(blaetterListe.Count - 1, blaetterIndex + richtung));
                BlaetternAnzeigen();
                return;
            }
            // The shift is the span from first to last date plus one, times the direction.
            int tage = ((AngezeigteFixDatums.Last() - AngezeigteFixDatums.First()).Days + 1) * richtung;
            EventArtsAuswahlFilter neu = filter.DatumMitarbeiter.Any()
                ? new EventArtsAuswahlFilter(filter.DatumMitarbeiter.Select(x => new Parameter.DatumMitarbeiter { Datum = x.Datum.AddDays(tage), Mitarbeiter = x.Mitarbeiter }).ToList(), AnsichtModus, filter.Datasource)
                : new EventArtsAuswahlFilter(AngezeigteFixDatums.Select(x => x.AddDays(tage)).ToList(), filter.Filialen, filter.Abteilungen, filter.Mitarbeiter, AnsichtModus, filter.Datasource);
            // A shifted selection the user may not see is ignored without a message.
            if (neu.isBerechtigtGui())
                SetFilter(neu, true);
        }

        private void toolStripButtonZuerueck_Click(object sender, EventArgs e) => Verschieben(-1);
        private void toolStripButtonWeiter_Click(object sender, EventArgs e) => Verschieben(1);
        private void toolStripButtonAktualisieren_Click(object sender, EventArgs e) => NeuZeichnen();
        private void printToolStripButton_Click(object sender, EventArgs e) => Drucken();
        private void toolStripButtonMail_Click(object sender, EventArgs e) => PlanMailen();

        /// <summary>
        /// Changes the view for this window only: the settings of a temporary copy are edited.
        /// </summary>
        private void toolStripButtonAnsicht_Click(object sender, EventArgs e)
        {
            // The copy is edited, so the stored view stays unchanged. A cancelled dialog,
            // returning null, leaves everything as it was. The filter is rebuilt with the copy so
            // that NeuZeichnen and later page moves keep it.
            if (AnsichtModus == null) return;
            BOPlanansichtmodus kopie = AnsichtModus.CreateTempClone();
            if (AktionParameters.ShowDialog(kopie.Einstellungen, $"Ansicht '{AnsichtModus.Bezeichnung}' anpassen", "Die Änderungen gelten nur für dieses Fenster") == null) return;
            AnsichtModus = kopie;
            filter = filter.DatumMitarbeiter.Any()
                ? new EventArtsAuswahlFilter(filter.DatumMitarbeiter, kopie, filter.Datasource)
                : new EventArtsAuswahlFilter(AngezeigteFixDatums, filter.Filialen, filter.Abteilungen, filter.Mitarbeiter, kopie, filter.Datasource);
            NeuZeichnen();
        }

        /// <summary>Adds the plan's print and mail commands to the host form's file menu.</summary>
        public void MergeMenueItemsDatei(ToolStripMenuItem datei)
        {
            // Merge indices continue after the menu's existing items, so when menus merge the four
            // commands are inserted after the host's own entries and in this order.
            int index = datei.DropDownItems.Count;
            void Hinzufuegen(string text, Image bild, EventHandler klick)
            {
                var item = new ToolStripMenuItem(text, bild, klick) { MergeAction = MergeAction.Insert, MergeIndex = index++ };
                datei.DropDownItems.Add(item);
            }
            Hinzufuegen("Plan drucken", printToolStripButton.Image, (s, e) => Drucken());
            Hinzufuegen("Plan mailen", Properties.Resources.Mail, (s, e) => PlanMailen());
            Hinzufuegen("Stundenblätter je Mitarbeiter mailen", Properties.Resources.Mail, (s, e) => StundenblattJeMitarbeiterSenden());
            Hinzufuegen("Stundenblätter je Mitarbeiter durchblättern", Properties.Resources.Einsatzplanung_Mitarbeiter, (s, e) => StundenblattJeMitarbeiterDurchblaettern());
        }

        /// <summary>
        /// The visible columns of the plan as HTML; the styles are collected in css.
        /// </summary>
        public string GetGridHtml(Dictionary<string, string> css)
        {
            // Only visible columns, in the order the user sees them.
            var spalten = grid.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).Select(x => x.Name).ToList();
            return new TagesplanungGridToHTMLConverter(true).GridToHtml(
                pGrid: grid,
                Ueberschrift: DruckUeberschrift,
                CreateFullHtmlDokument: false,
                pPfadByteOrderMarksDateien: statischeVariablen.Pfade.DruckBilderCache,
                pStylesByCSSClass: true,
                pColList: spalten, css, false);
        }

        /// <summary>
        /// Print preview of the plan. Views grouped by employee that break pages per employee
        /// print one time sheet per employee.
        /// </summary>
        public void Drucken()
        {
            // Per-employee time sheets are used only with employee headings, page breaks per
            // employee and more than one employee. Otherwise the grid is printed, with the status
            // and column legends the view asks for. The css dictionary gathers styles from every
            // part for one shared style block.
            if (filter == null) return;
            var einst = Einstellungen;
            var css = new Dictionary<string, string>();
            var sb = new StringBuilder();
            var mitarbeiter = AngezeigteMitarbeiter();
            if (einst.ShowRowMitarbeiterUeberschrift && einst.DruckSeitenwechselBeiMitarbeiter && mitarbeiter.Count > 1)
            {
                using (var printer = new StundenblattPrinter())
                {
                    foreach (BOMitarbeiter m in mitarbeiter)
                    {
                        sb.Append($"<h3>{System.Net.WebUtility.HtmlEncode(m.Bezeichnung)}</h3>");
                        sb.Append(printer.GetHtml(AngezeigteFixDatums.First(), AngezeigteFixDatums.Last(), m, AnsichtModus, css, false));
                        sb.Append("<p style=\"page-break-after:always\"></p>");
                    }
                }
            }
            else
            {
                sb.Append(GetGridHtml(css));
                if (einst.DruckLegendeEinteilungstatus)
                    sb.Append(LegendeGenerator<BOEinteilungStatus>.GetLegendeAsHtml(GetGezeichneteEinteilungStati(), einst.DruckLegendenKomprimiert, true, !einst.ShowSchwarzWeiss));
                if (einst.DruckLegendeSpaltenueberschriften)
                    sb.Append(abkuerzungenLegendeToHTML());
            }
            string html = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), GridHtmlConverter.GetCssFromStyleList(css), false, DruckUeberschrift, Tools.Html.Templates.sizes.Standard1500MinWidthResponsiv);
            // The main window's web browser is passed when it exists.
            new HtmlPrinter(html, Program.Hauptfenster?.webBrowser1, true, 0, true, einst.GetDruckAusrichtung()).run();
        }

        private List<BOMitarbeiter> AngezeigteMitarbeiter()
        {
            // Without a tree there are no employees; each one appears once, sorted by name.
            return baum == null ? new List<BOMitarbeiter>() : baum.getSubEmployeeNodesDisplayed(true).Select(x => x.Employee).Distinct().OrderBy(x => x.Bezeichnung).ToList();
        }

        /// <summary>Mails the plan as shown to the shown branches (with the plan as attachment).</summary>
        private void PlanMailen()
        {
            if (filter == null) return;
            // Mail addresses of the branches that have visible rows, without empty ones or
            // duplicates.
            var empfaenger = baum.getSubAgencyNodesDisplayed(true).Select(x => x.Agency.Mail).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
            if (empfaenger.Count == 0)
            {
                Cliver.Message.Inform("Bei den angezeigten Filialen ist keine Mailadresse hinterlegt.");
                return;
            }
            if (!Cliver.Message.YesNo($"Plan an {string.Join(", ", empfaenger)} mailen?")) return;
            var mail = new Toolsammlung.Ausdruck.TagesPlanMail(this, true);
            // The success message appears only when sending reports success.
            if (new Mailer(mail.MailBody, DruckUeberschrift, empfaenger, true, mail.AnhangPfad).Senden())
                Cliver.Message.Inform("Plan wurde verschickt.");
        }

        /// <summary>
        /// Mails each shown employee his own time sheet for the shown period, to all his
        /// addresses. Employees without address are listed at the end.
        /// </summary>
        public void StundenblattJeMitarbeiterSenden()
        {
            if (filter == null) return;
            // Employees come from the filter, not from the rows drawn, so employees hidden by the
            // view still get their time sheet.
            var mitarbeiter = filter.Mitarbeiter.Concat(filter.DatumMitarbeiter.Select(x => x.Mitarbeiter)).Distinct().OrderBy(x => x.Bezeichnung).ToList();
            var mitMail = mitarbeiter.Where(x => x.HatIrgendeineMailHinterlegt).ToList();
            // Without any employee having an address, or when the question is declined, nothing is
            // sent and no message appears.
            if (mitMail.Count == 0 || !Cliver.Message.YesNo($"Stundenblatt {AngezeigteFixDatums.First():d} - {AngezeigteFixDatums.Last():d} an {mitMail.Count} Mitarbeiter mailen?"))
                return;
            int gesendet = 0;
            using (var printer = new StundenblattPrinter())
            {
                foreach (BOMitarbeiter m in mitMail)
                {
                    // Each mail gets its own style dictionary, so it carries only its own styles.
                    var css = new Dictionary<string, string>();
                    string betreff = $"Stundenblatt {m.Bezeichnung} {AngezeigteFixDatums.First():d} - {AngezeigteFixDatums.Last():d}";
                    string inhalt = printer.GetHtml(AngezeigteFixDatums.First(), AngezeigteFixDatums.Last(), m, AnsichtModus, css, false);
                    string html = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(inhalt, GridHtmlConverter.GetCssFromStyleList(css), false, betreff, Tools.Html.Templates.sizes.Standard1500MinWidthResponsiv);
                    if (new Mailer(html, betreff, m.GetMailAdressenListe(), true).Senden()) gesendet++;
                }
            }
            // Employees without any address are named in the closing message.
            var ohne = mitarbeiter.Except(mitMail).Select(x => x.Bezeichnung).ToList();
            Cliver.Message.Inform($"{gesendet} von {mitMail.Count} Stundenblättern verschickt." + (ohne.Count > 0 ? $"\n\nOhne Mailadresse: {string.Join(", ", ohne)}" : string.Empty));
        }

        /// <summary>
        /// Shows the time sheets of the selected employees one after the other; the arrows of the
        /// tool bar turn the pages until a new selection is shown.
        /// </summary>
        public void StundenblattJeMitarbeiterDurchblaettern()
        {
            if (filter == null) return;
            // The list comes from the current filter. After the first page that filter holds only
            // the paged employee, so starting again from a time sheet pages through that one
            // employee.
            blaetterListe = filter.Mitarbeiter.Concat(filter.DatumMitarbeiter.Select(x => x.Mitarbeiter)).Distinct().OrderBy(x => x.Bezeichnung).ToList();
            if (blaetterListe.Count == 0) { blaetterListe = null; return; }
            blaetterIndex = 0;
            // The tool bar is forced visible so the arrows can turn the pages.
            toolStrip1.Visible = true;
            BlaetternAnzeigen();
        }

        private void BlaetternAnzeigen()
        {
            // Each page is a new filter with the shown dates and only this employee, keeping the
            // current view. It is drawn through Anzeigen so blaetterListe stays set.
            BOMitarbeiter m = blaetterListe[blaetterIndex];
            toolStripLabelBlaettern.Text = $"Stundenblatt {blaetterIndex + 1} / {blaetterListe.Count}: {m.Bezeichnung}";
            toolStripLabelBlaettern.Visible = true;
            Anzeigen(new EventArtsAuswahlFilter(AngezeigteFixDatums, Enumerable.Empty<BOFiliale>(), Enumerable.Empty<BOAbteilung>(), new List<BOMitarbeiter> { m }, AnsichtModus, filter.Datasource), false, null);
        }

        private void grid_Resize(object sender, EventArgs e)
        {
            // Before the first filter there are no settings to size by, so resizing is ignored.
            if (filter != null) Zeichne_SpaltenbreiteAnpassen();
        }

        #endregion
    }
}
