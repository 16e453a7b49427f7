/*
 * Builds, for the whole of one chosen year, a planning object for the selected branch's active
 * departments in the chosen kind, and shows it in two grids: one row per day, and one row per
 * month plus a bold year row. Each department gets an editable plan column and a read-only
 * comparison column. An edit in a plan column is passed to the planning object, and Zeichnen then
 * rebuilds both grids from planung.working. The derive, round, reset and save buttons work the
 * same way. SpaltenAnlegen must run after each load and before Zeichnen, because Zeichnen adds row
 * values in the column order it creates. Loading again and closing both ask before unsaved changes
 * are dropped.
 */
using Personaleinsatzplaner.Berechnungen.UmsatzFeinplanung;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools.Time;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Year planning of revenue, pieces or hours for the departments of one branch: the plan per
    /// day and per month beside the (scaled) average of the comparison years. A changed value is
    /// offset within the chosen distribution range so the totals stay, until saved.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.DarfUmsatzPlanen)]
    public partial class Feinplanung : StandardVorlage
    {
        /// <summary>
        /// Step sizes from which GetRundungsvorschlagSimpel picks a rounding suggestion, used by
        /// both the derive button and the round button.
        /// </summary>
        private static readonly List<decimal> rundungsOptionen = new List<decimal> { 0.5m, 1m, 5m, 10m, 50m, 100m, 500m, 1000m };
        /// <summary>
        /// These strings are the combo items, the labels the load switch compares against, and part
        /// of the window title; any other value falls through to revenue planning.
        /// </summary>
        private const string Umsatz = "Umsatz", Teile = "Teile", Stunden = "Stunden";

        private PlanungFein planung;
        /// <summary>
        /// Dates returned by getDefaultIgnoreDates for the loaded year and departments; they are
        /// shaded grey in the day grid and replaced on every load.
        /// </summary>
        private HashSet<DateTime> geschlossen = new HashSet<DateTime>();
        /// <summary>
        /// True while Zeichnen fills the grids, so the CellValueChanged events raised by adding
        /// rows are not treated as user edits.
        /// </summary>
        private bool zeichnetGerade;

        public Feinplanung()
        {
            InitializeComponent();
            comboBoxArt.Items.AddRange(new object[] { Umsatz, Teile, Stunden });
            comboBoxArt.SelectedIndex = 0;
            comboBoxModus.Items.AddRange(new object[] { PlanVergleichMode.DayOfWeek, PlanVergleichMode.DayOfYear });
            comboBoxModus.DisplayMember = nameof(PlanVergleichMode.Name);
            comboBoxModus.SelectedIndex = 0;
            // NichtFestgelegt and Keiner are left out, so Verteilung always returns one of the
            // remaining ranges.
            comboBoxVerteilung.Items.AddRange(Enum.GetValues(typeof(Verteilbereich)).Cast<Verteilbereich>().Where(x => x != Verteilbereich.NichtFestgelegt && x != Verteilbereich.Keiner).Cast<object>().ToArray());
            comboBoxVerteilung.SelectedItem = Verteilbereich.Monat;
            numericUpDownJahr.Value = DateTime.Now.Year + 1;
            // In design mode the form stops here, before it reads Program.Stamm.
            if (Program.DesignMode) return;
            comboBoxFiliale.DataSource = Program.Stamm.Filialen.Values.Where(x => x.Aktiv).OrderBy(x => x.AnzeigeRang).ThenBy(x => x.Bezeichnung).ToList();
            comboBoxFiliale.DisplayMember = nameof(BOFiliale.Bezeichnung);
        }

        /// <summary>
        /// The cast holds because only PlanVergleichMode values are put into this combo box.
        /// </summary>
        private PlanVergleichMode Modus => (PlanVergleichMode)comboBoxModus.SelectedItem;
        private Verteilbereich Verteilung => (Verteilbereich)comboBoxVerteilung.SelectedItem;

        private bool AenderungenVerwerfenOk()
        {
            // True when nothing is loaded or nothing has changed; otherwise the user's answer
            // decides.
            return planung == null || !planung.getChanged().Any()
                || Cliver.Message.YesNo("Die Planung enthält ungespeicherte Änderungen. Verwerfen?");
        }

        private void buttonLaden_Click(object sender, EventArgs e)
        {
            var filiale = comboBoxFiliale.SelectedItem as BOFiliale;
            // With no branch selected, or when the user keeps the changes, the current planning
            // stays as it is.
            if (filiale == null || !AenderungenVerwerfenOk()) return;
            var abteilungen = Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv && x.Filiale == filiale).OrderBy(x => x.AnzeigeRang).ToList();
            // This stops the form from building a planning object with an empty department list.
            if (abteilungen.Count == 0)
            {
                Cliver.Message.Inform($"Die Filiale {filiale.Bezeichnung} hat keine aktiven Abteilungen.");
                return;
            }
            int jahr = (int)numericUpDownJahr.Value;
            // The period always runs from 1 January to 31 December of the selected year.
            DateTime start = new DateTime(jahr, 1, 1), stop = new DateTime(jahr, 12, 31);
            int vergleichsjahre = (int)numericUpDownVergleichsjahre.Value;
            bool ohneCorona = checkBoxOhneCorona.Checked;
            Cursor = Cursors.WaitCursor;
            try
            {
                switch ((string)comboBoxArt.SelectedItem)
                {
                    // The single checkbox value is passed for all three trailing flags.
                    case Teile: planung = new PlanungAbteilungsTeile(Program.Stamm, start, stop, abteilungen, vergleichsjahre, ohneCorona, ohneCorona, ohneCorona); break;
                    case Stunden: planung = new PlanungAbteilungstunden(Program.Stamm, start, stop, abteilungen, vergleichsjahre, ohneCorona, ohneCorona, ohneCorona); break;
                    default: planung = new PlanungAbteilungsUmsatz(Program.Stamm, start, stop, abteilungen, vergleichsjahre, ohneCorona, ohneCorona, ohneCorona); break;
                }
                geschlossen = PlanungFein.getDefaultIgnoreDates(Program.Stamm, start, stop, abteilungen).ToHashSet();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            Text = $"Jahresplanung {comboBoxArt.SelectedItem} {jahr} {filiale.Bezeichnung}";
            // The button is shown only for hours planning, which matches the type check in its own
            // handler.
            buttonStundenAusUmsatz.Visible = planung is PlanungAbteilungstunden;
            // Columns are rebuilt because the department set can differ from the previous load.
            SpaltenAnlegen();
            Zeichnen();
        }

        private void SpaltenAnlegen()
        {
            foreach (DataGridView g in new[] { dataGridViewTage, dataGridViewMonate })
            {
                g.Columns.Clear();
                g.Columns.Add("Datum", g == dataGridViewTage ? "Datum" : "Monat");
                g.Columns[0].ReadOnly = true;
                g.Columns[0].Frozen = true;
                foreach (var org in planung.ObjektIDToCaptionMapping)
                {
                    // Column layout: 0 is the label; for department index o, the plan column is
                    // 1+2o and the comparison column is 2+2o; Summe is last. With two departments:
                    // 0 date, 1 plan A, 2 Vgl A, 3 plan B, 4 Vgl B, 5 Summe. Only plan columns
                    // carry the department id in Tag, and the change handler uses that to find
                    // editable cells.
                    int plan = g.Columns.Add("Plan" + org.Key, org.Value);
                    g.Columns[plan].Tag = org.Key;
                    int vgl = g.Columns.Add("Vgl" + org.Key, "Vgl.");
                    g.Columns[vgl].ReadOnly = true;
                    g.Columns[vgl].DefaultCellStyle.ForeColor = Color.DimGray;
                    g.Columns[vgl].ToolTipText = "Durchschnitt der Vergleichsjahre, auf die Summe der Planung skaliert";
                }
                int summe = g.Columns.Add("Summe", "Summe");
                g.Columns[summe].ReadOnly = true;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    // Sorting is disabled so rows stay in date order, because each row's Tag
                    // decides what an edit means.
                    c.SortMode = DataGridViewColumnSortMode.NotSortable;
                    if (c.Index > 0)
                    {
                        c.DefaultCellStyle.Format = "N0";
                        c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    }
                }
            }
        }

        private void Zeichnen()
        {
            if (planung == null) return;
            zeichnetGerade = true;
            var orgs = planung.ObjektIDToCaptionMapping.Keys.ToList();
            dataGridViewTage.Rows.Clear();
            // One row per day from Start to Stop inclusive, which gives 365 or 366 rows for a full
            // year.
            for (DateTime d = planung.Start; d <= planung.Stop; d = d.AddDays(1))
            {
                // Values must be added in the same order as the columns: label, then plan and Vgl
                // for each department, then the total.
                var werte = new List<object> { d.ToString("ddd dd.MM.") };
                foreach (int org in orgs)
                {
                    werte.Add(planung.working[org, d].Wert);
                    werte.Add(planung.getCompareAdjustedAverage(Modus, org, d));
                }
                werte.Add(planung.working.getSumme(d));
                int i = dataGridViewTage.Rows.Add(werte.ToArray());
                var row = dataGridViewTage.Rows[i];
                // The DateTime in Tag tells the change handler that this is a day row.
                row.Tag = d;
                // A closed day's grey takes priority over Saturday's lavender.
                if (geschlossen.Contains(d)) row.DefaultCellStyle.BackColor = Color.Gainsboro;
                else if (d.DayOfWeek == DayOfWeek.Saturday) row.DefaultCellStyle.BackColor = Color.Lavender;
                for (int o = 0; o < orgs.Count; o++)
                {
                    var einheit = planung.working[orgs[o], d];
                    // Builds the tooltip from the comment, the achieved value when it is nonzero,
                    // and the achieved value per hour when one is present; empty parts are
                    // dropped, so a day with none of them gets an empty tooltip.
                    row.Cells[1 + 2 * o].ToolTipText = string.Join("\n", new[] { einheit.Kommentar, einheit.InfoWertErreicht != 0 ? $"Erreicht: {einheit.InfoWertErreicht:N0}" : null, einheit.InfoUmsatzProVKStundeErreicht.HasValue ? $"Erreicht je Stunde: {einheit.InfoUmsatzProVKStundeErreicht:N0}" : null }.Where(x => !string.IsNullOrEmpty(x)));
                }
            }

            dataGridViewMonate.Rows.Clear();
            // Month numbers from Start.Month to Stop.Month; because the period is a full year,
            // this runs from 1 to 12.
            for (int monat = planung.Start.Month; monat <= planung.Stop.Month; monat++)
            {
                var m = (Months)monat;
                var werte = new List<object> { new DateTime(planung.Start.Year, monat, 1).ToString("MMMM") };
                foreach (int org in orgs)
                {
                    werte.Add(planung.working.getSumme(org, m));
                    werte.Add(planung.getCompareAdjustedAverage(Modus, org, m));
                }
                werte.Add(planung.working.getSumme(m));
                dataGridViewMonate.Rows[dataGridViewMonate.Rows.Add(werte.ToArray())].Tag = m;
            }
            // The year row gets no Tag, so an edit in it takes the year-total path in the change
            // handler.
            var jahr = new List<object> { "Jahr" };
            foreach (int org in orgs)
            {
                jahr.Add(planung.working.getSumme(org));
                // The year comparison is the plain average of each comparison layer's yearly total
                // for the department, or 0 when there are no layers; it is not computed through
                // getCompareAdjustedAverage like the day and month cells.
                jahr.Add(planung.getCompareLayers(Modus).Select(x => x.getSumme(org)).DefaultIfEmpty(0m).Average());
            }
            jahr.Add(planung.working.getSumme());
            var jahresZeile = dataGridViewMonate.Rows[dataGridViewMonate.Rows.Add(jahr.ToArray())];
            jahresZeile.DefaultCellStyle.Font = new Font(dataGridViewMonate.Font, FontStyle.Bold);

            int geaendert = planung.getChanged().Count();
            labelStatus.Text = geaendert == 0 ? "Gespeichert" : $"{geaendert} ungespeicherte Änderungen";
            zeichnetGerade = false;
        }

        /// <summary>
        /// A day value is set and offset within the distribution range; a month or year total is
        /// spread over its days (proportionally, or evenly on open days if it was empty).
        /// </summary>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignored while redrawing, before anything is loaded, and for header cells.
            if (zeichnetGerade || planung == null || e.RowIndex < 0) return;
            var g = (DataGridView)sender;
            // Only plan columns have an int Tag; edits anywhere else are ignored.
            if (!(g.Columns[e.ColumnIndex].Tag is int org)) return;
            // Text that cannot be parsed, or a negative number, is rejected, and redrawing puts
            // back the value the planning object holds.
            if (!decimal.TryParse(g[e.ColumnIndex, e.RowIndex].Value?.ToString(), out decimal wert) || wert < 0)
            {
                Cliver.Message.Error("Bitte eine positive Zahl eingeben.");
                Zeichnen();
                return;
            }
            ChangeReporter r;
            object zeile = g.Rows[e.RowIndex].Tag;
            // The row Tag selects the operation: a DateTime means a day, a Months value means a
            // month, and no Tag means the year row. For a month or year whose current total is 0
            // there are no shares to scale by, so setInitSumme is used; for example, entering 3100
            // into an empty month takes that path.
            if (zeile is DateTime d)
                r = planung.set(d, org, Verteilung, wert);
            else if (zeile is Months m)
                r = planung.working.getSumme(org, m) > 0 ? planung.setSumme(org, m, Verteilung, wert) : planung.setInitSumme(org, m, wert);
            else
                r = planung.working.getSumme(org) > 0 ? planung.setSumme(org, wert, Verteilung) : planung.setInitSumme(org, wert);
            if (!string.IsNullOrEmpty(r.ErrorText))
                Cliver.Message.Error(r.ErrorText);
            // The redraw is deferred so the rows are cleared only after the grid has finished the
            // edit that raised this event.
            BeginInvoke(new Action(Zeichnen));
        }

        private void buttonAbleiten_Click(object sender, EventArgs e)
        {
            if (planung == null) return;
            planung.deriveFromCompareables(planung.GetRundungsvorschlagSimpel(rundungsOptionen), Modus, 0);
            Zeichnen();
        }

        private void buttonStundenAusUmsatz_Click(object sender, EventArgs e)
        {
            if (!(planung is PlanungAbteilungstunden stundenplanung)) return;
            var p = new PlanungAbteilungstunden.DeriveStundenFromUmsatzParam();
            // A null result means the dialog was cancelled, and the planning stays unchanged.
            if (AktionParameters.ShowDialog(p, "Stunden aus Planumsatz ableiten", "Stundenleistung der Mindestbesetzung und zusätzlicher Verkäufer") == null) return;
            stundenplanung.deriveFromPlanumsatz(p.StundenleistungDerMinimalbesetzung, p.StundenleistungDerZusatzverkaeufer, p.BeispielStatus, p.BeispielVerkaeufer);
            Zeichnen();
        }

        private void buttonRunden_Click(object sender, EventArgs e)
        {
            if (planung == null) return;
            planung.round(planung.GetRundungsvorschlagSimpel(rundungsOptionen));
            Zeichnen();
        }

        private void buttonZuruecksetzen_Click(object sender, EventArgs e)
        {
            if (planung == null) return;
            planung.resetWorkingToOriginal();
            Zeichnen();
        }

        private void buttonSpeichern_Click(object sender, EventArgs e)
        {
            if (planung == null) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                // If Save throws, the cursor is still restored, but the exception skips the redraw
                // below.
                planung.Save();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            Zeichnen();
        }

        private void comboBoxModus_SelectedIndexChanged(object sender, EventArgs e)
        {
            Zeichnen();
        }

        private void Feinplanung_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled when the user chooses to keep unsaved changes.
            if (!AenderungenVerwerfenOk()) e.Cancel = true;
        }
    }
}
