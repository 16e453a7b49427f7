/*
 * Shows a calendar of day allocations driven by the selection box at the top: each selection
 * change is kept in auswahl and Laden loads the calendar from it. A status double-clicked in the
 * status box or Delete on the grid goes through Einteilen, which turns the marked days into
 * ModifyAllocation parameters, runs them and reloads. When opened as a time-off plan,
 * freizeitantragStati limits which statuses are shown (unless the selection has its own status
 * filter) and which may be entered, and keeps the title fixed. Allocation changes made elsewhere
 * reload the calendar through a short timer.
 */
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Week and month planning and the vacation plan: the calendar of day allocations for the
    /// chosen units, employees and period. Selected days are allocated with a day status from the
    /// status box (double click) or cleared with Entf.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.EinsatzplanungOeffnen)]
    public partial class Tageseinteilungen : StandardVorlage
    {
        /// <summary>
        /// Null until the selection box reports its first change; Laden and both print handlers do
        /// nothing while it is null.
        /// </summary>
        private EventArtsMonatsplanungAuswahlFilter auswahl;
        /// <summary>Only statuses of a time-off request (Freizeitantrag) are shown and offered.</summary>
        private HashSet<BOEinteilungStatus> freizeitantragStati;

        public Tageseinteilungen()
        {
            InitializeComponent();
            // In the designer the data source is not attached, so Program.Stamm is not touched
            // there.
            if (Program.DesignMode) return;
            auswahlBoxMonatsplanung1.Datasource = Program.Stamm;
            controllAbwesenheitenKalender1.MyDatasource = Program.Stamm;
        }

        public static Tageseinteilungen OpenFormAndNavigateTo(DateTime von, DateTime bis, HashSet<BOMitarbeiter> mitarbeiter, KalenderEinstellungen ansicht)
        {
            // The permission check covers no branches or departments, only the given employees and
            // each date of the period; without permission no form is opened and null is returned.
            if (!EventArtsAuswahlFilter.isBerechtigtGui(Enumerable.Empty<BOFiliale>(), Enumerable.Empty<BOAbteilung>(), mitarbeiter, Tools.Time.Day.getDatesBetweenDates(von, bis)))
                return null;
            Tageseinteilungen f = new Tageseinteilungen { MdiParent = Program.Hauptfenster };
            f.Show();
            f.auswahlBoxMonatsplanung1.SetAuswahl(ansicht, new List<BOFiliale>(), new List<BOAbteilung>(), mitarbeiter, von, bis, true, Program.Stamm);
            return f;
        }

        public static void OpenFormAndNavigateTo(DateTime von, DateTime bis, BOMitarbeiter mitarbeiter)
        {
            OpenFormAndNavigateTo(von, bis, new HashSet<BOMitarbeiter> { mitarbeiter }, KalenderEinstellungen.AnsichtVorlage_MitarbeiterEinzel);
        }

        /// <summary>
        /// The vacation plan of an employee (time-off request) for this and the next eleven
        /// months: the own department, or with ganzeAbteilung the whole department. Only absences
        /// and the time-off request status are shown and can be entered.
        /// </summary>
        public static void OpenFormAndNavigateToMitarbeiterUrlaubsplan(BOMitarbeiter mitarbeiter, bool ganzeAbteilung)
        {
            // Starts on the first of the current month and ends the day before the same date
            // twelve months later, e.g. opened in March: 1 March to the end of February of the
            // next year.
            DateTime von = DateTime.Now.Date.GetMonth().StartOfMonth;
            DateTime bis = von.AddMonths(12).AddDays(-1);
            Tageseinteilungen f = new Tageseinteilungen { MdiParent = Program.Hauptfenster };
            int? freizeitAntragId = Program.ConfigServer.StatusBraucheFreiID;
            // Only active, day-wise statuses that are visible for a time-off request qualify; the
            // id may be null and is passed on as is.
            f.freizeitantragStati = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.Tageweise && x.GetIstSichtbarBeiFreizeitantrag(freizeitAntragId)).ToHashSet();
            // This title survives loading, because Laden rewrites Text only when
            // freizeitantragStati is null.
            f.Text = "Freizeitantrag " + mitarbeiter.Bezeichnung;
            f.Show();
            // With ganzeAbteilung the employee's department is added to the selection; otherwise
            // only the employee is selected.
            f.auswahlBoxMonatsplanung1.SetAuswahl(KalenderEinstellungen.AnsichtVorlage_Urlaubsplanung, new List<BOFiliale>(),
                ganzeAbteilung ? new List<BOAbteilung> { mitarbeiter.Abteilung } : new List<BOAbteilung>(),
                new List<BOMitarbeiter> { mitarbeiter }, von, bis, true, Program.Stamm);
        }

        /// <summary>
        /// One page per employee with his calendar of the statuses in the period, as HTML page.
        /// </summary>
        public static string PrintJeMitarbeiter(DateTime von, DateTime bis, HashSet<BOEinteilungStatus> stati, controllAbwesenheitenKalender kalender, List<BOMitarbeiter> mitarbeiter)
        {
            StringBuilder sb = new StringBuilder();
            // The same calendar control is reloaded for each employee in name order, and its grid
            // is turned into HTML before the next load replaces it.
            foreach (BOMitarbeiter m in mitarbeiter.OrderBy(x => x.Bezeichnung))
            {
                kalender.Daten_LadenMitFilter(new HashSet<BOAbteilung>(), new HashSet<BOMitarbeiter> { m }, KalenderEinstellungen.AnsichtVorlage_MitarbeiterEinzel, von, bis, stati, vorlageID: 18, prefilterSavingRessources: false);
                // The page-break paragraph after each block starts every employee on a new printed
                // page.
                sb.AppendLine(kalender.GridToHtmlInklStatusLegende(m.Bezeichnung) + @"<p style=""page-break-after:always""></p>");
            }
            return Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), true, $"Tageseinteilungen {von:d} - {bis:d}");
        }

        private void auswahlBoxMonatsplanung1_AuswahlGeaendert(object sender, EventArtsMonatsplanungAuswahlFilter e)
        {
            // The selection is kept so that later reloads after Einteilen or the timer use the
            // same filter.
            auswahl = e;
            Laden();
        }

        private void Laden()
        {
            if (auswahl == null) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                // The selection's own status filter wins; only when it is null does the time-off
                // set apply, and if both are null, null is passed.
                controllAbwesenheitenKalender1.Daten_LadenMitFilter(auswahl.Abteilungen.ToHashSet(), auswahl.Mitarbeiter.ToHashSet(), auswahl.AnsichtModus,
                    auswahl.DatumStart, auswahl.DatumStop, auswahl.StatusFilter ?? freizeitantragStati, 0, false);
            }
            finally
            {
                // Runs in finally so the wait cursor is reset even when loading throws.
                Cursor = Cursors.Default;
            }
            if (freizeitantragStati == null)
                Text = $"{auswahl.AnsichtModus.Bezeichnung} {auswahl.DatumStart:d} - {auswahl.DatumStop:d}";
        }

        private void controllStatus1_statusAuswahl(object sender, EventArtsStatusauswahl e)
        {
            // Outside a time-off plan every status is accepted.
            if (freizeitantragStati != null && !freizeitantragStati.Contains(e.Status))
            {
                Cliver.Message.Inform($"'{e.Status.Bezeichnung}' kann hier nicht eingetragen werden.");
                return;
            }
            Einteilen(e.Status);
        }

        private void controllAbwesenheitenKalender1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // A null status means the marked days are cleared rather than allocated.
                Einteilen(null);
                // Marking the key handled keeps the grid from processing Delete itself.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each run of consecutive selected days of an employee becomes one day allocation (or,
        /// without status, is cleared).
        /// </summary>
        private void Einteilen(BOEinteilungStatus status)
        {
            var parameter = new List<ModifyAllocation.Param>();
            // Days are grouped per employee, sorted, and split wherever the next date is not the
            // following day: marked days 3, 4, 5 and 8 give two parameters, 3–5 and 8–8.
            foreach (var jeMitarbeiter in controllAbwesenheitenKalender1.GetAusgewaehlteTage().GroupBy(x => x.Mitarbeiter))
            {
                foreach (var folge in jeMitarbeiter.Select(x => x.Datum).OrderBy(x => x).GroupAdjacentBy((x, y) => y == x.AddDays(1)))
                    parameter.Add(new ModifyAllocation.ParamDay(folge.First(), folge.Last(), jeMitarbeiter.Key) { Status = status });
            }
            // Nothing marked produces no parameters, so the user gets a hint and no action runs.
            if (parameter.Count == 0)
            {
                Cliver.Message.Inform("Markieren Sie zuerst die Tage im Kalender.");
                return;
            }
            // Confirmations before deleting day and hour allocations and warnings are switched on
            // for this action.
            var aktion = new ModifyAllocation(parameter, Program.Stamm) { MsgToConfirmDeleteDay = true, MsgToConfirmDeleteHour = true, MsgToGiveWarnings = true };
            aktion.ausfuehren();
            if (aktion.Fehler != null)
                MessageBox.Show(aktion.Fehler.Message);
            // Reloads whether or not the action reported an error, so the calendar shows what was
            // actually stored.
            Laden();
        }

        private void druckenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (auswahl == null) return;
            // Prints the visible calendar with the window title as header, in landscape.
            new HtmlPrinter(controllAbwesenheitenKalender1.GridToHtmlInklStatusLegendeAndHeaderFooter(Text), Program.Hauptfenster.webBrowser1, true, 0, true, Microsoft.Web.WebView2.Core.CoreWebView2PrintOrientation.Landscape).run();
        }

        private void druckenJeMitarbeiterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (auswahl == null) return;
            // A separate calendar control is used so that the visible one keeps its data while the
            // per-employee pages are built.
            var kalender = new controllAbwesenheitenKalender { MyDatasource = Program.Stamm };
            string html = PrintJeMitarbeiter(auswahl.DatumStart, auswahl.DatumStop, auswahl.StatusFilter ?? freizeitantragStati, kalender, auswahl.Mitarbeiter.ToList());
            new HtmlPrinter(html, Program.Hauptfenster.webBrowser1, true, 0, true).run();
        }

        private void Tageseinteilungen_Load(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Maximized;
            // Paired with the removal in FormClosed; while subscribed, Stamm keeps a reference to
            // this form and its handler keeps firing.
            if (!Program.DesignMode)
                Program.Stamm.DataChanged += Stamm_DataChanged;
        }

        private void Tageseinteilungen_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!Program.DesignMode)
                Program.Stamm.DataChanged -= Stamm_DataChanged;
        }

        private void Stamm_DataChanged(object sender, DatenZentrum.DatenChangedEventArgs e)
        {
            // Only changes to day or hour allocations trigger a reload. Restarting the 300 ms
            // timer on each change means a burst of changes leads to a single reload 300 ms after
            // the last one.
            if (e.AllChanged.Any(x => x is BOEinteilungMitarbeiterTag || x is BOEinteilungMitarbeiterStunde))
            {
                timerNeuLaden.Stop();
                timerNeuLaden.Start();
            }
        }

        private void timerNeuLaden_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each Start produce exactly one reload.
            timerNeuLaden.Stop();
            Laden();
        }
    }
}
