/*
 * Loads, for each employee chosen in the parameter dialog, the work agreement in force on the
 * chosen date and binds clones of them to the grid. originale pairs each clone with the loaded
 * agreement, and geaendert collects the clones the user edited. Saving inserts each edited clone
 * as a new agreement with adjusted start and stop dates, reports how many were saved and which
 * failed, and reloads. Changing the date also reloads, which drops any unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Parameter;
using Tools;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Arbeitsvereinbarungen im Stapel überarbeiten: zeigt je ausgewähltem Mitarbeiter die am
    /// Stichtag gültige Arbeitsvereinbarung. Geänderte Zeilen werden als neue Arbeitsvereinbarung ab
    /// dem Stichtag bis zum Ende der bisherigen gespeichert.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.StammdatenAendern)]
    public partial class MitarbeiterNSLStapelupdate : StandardVorlage
    {
        /// <summary>
        /// Kept for the life of the form, so the selection and the vacation filter survive later
        /// dialogs and reloads.
        /// </summary>
        private readonly ParamMitarbeiterStapelupdate parameter = new ParamMitarbeiterStapelupdate();
        /// <summary>
        /// Keys are the clones shown and edited in the grid; values are the loaded agreements,
        /// whose dates are read on save.
        /// </summary>
        private Dictionary<BONormalstunden, BONormalstunden> originale = new Dictionary<BONormalstunden, BONormalstunden>();
        /// <summary>
        /// A row counts as changed once any cell is edited, even if the value is set back.
        /// </summary>
        private readonly HashSet<BONormalstunden> geaendert = new HashSet<BONormalstunden>();

        public MitarbeiterNSLStapelupdate()
        {
            InitializeComponent();
            dateTimePickerGueltigAb.Value = DateTime.Now.Date;
            ColumnUrlaub.DataPropertyName = Program.ConfigServer.UrlaubInStunden ? nameof(BONormalstunden.UrlaubJaehrlichStunden) : nameof(BONormalstunden.UrlaubJaehrlichTage);
            ColumnUrlaub.HeaderText = Program.ConfigServer.UrlaubInStunden ? "Urlaub Std/Jahr" : "Urlaub Tage/Jahr";
            Kurzbeschreibung = "Werte in der Tabelle ändern und speichern. Geänderte Zeilen gelten ab dem gewählten Datum als neue Arbeitsvereinbarung.";
        }

        private void Laden()
        {
            DateTime gueltigAb = dateTimePickerGueltigAb.Value.Date;
            // With no employees chosen yet, the list is empty and so is the grid.
            var mL = parameter.Mitarbeiter ?? new List<BOMitarbeiter>();
            // ToList forces the query to run; the list itself is not kept.
            Program.Stamm.Normalstunden.SelectE(mL, true, false).ToList();
            // Among the agreements whose range contains the date, the one with the latest start
            // wins; employees without one are dropped. The optional filter compares vacation in
            // days, and rows are sorted by employee name.
            var aktuelle = mL.Select(m => Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == m && gueltigAb.IsBetweenII(x.DatumStart, x.DatumStop)).OrderBy(x => x.DatumStart).LastOrDefault())
                .Where(x => x != null && (!parameter.FilterByUrlaubsanspruch.HasValue || UrlaubTage(x) == parameter.FilterByUrlaubsanspruch.Value))
                .OrderBy(x => x.Mitarbeiter.Bezeichnung).ToList();
            // Grid edits change only the clones, so the loaded agreements keep their old values
            // until saving.
            originale = aktuelle.ToDictionary(x => (BONormalstunden)x.Clone(), x => x);
            geaendert.Clear();
            dataGridView1.DataSource = originale.Keys.ToList();
            Text = $"Arbeitsvereinbarungen überarbeiten ({originale.Count})";
        }

        private static decimal UrlaubTage(BONormalstunden n)
        {
            // Converts to days when vacation is kept in hours, so the filter always compares days.
            return Program.ConfigServer.UrlaubInStunden ? n.UrlaubJaehrlichStundenInTagen : n.UrlaubJaehrlichTage;
        }

        private void buttonAuswahl_Click(object sender, EventArgs e)
        {
            if (AktionParameters.ShowDialog(parameter, "Arbeitsvereinbarungen überarbeiten", "Mitarbeiter wählen") != null)
            {
                Laden();
            }
        }

        private void dateTimePickerGueltigAb_ValueChanged(object sender, EventArgs e)
        {
            Laden();
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                geaendert.Add((BONormalstunden)dataGridView1.Rows[e.RowIndex].DataBoundItem);
                dataGridView1.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.Yellow;
            }
        }

        private void buttonSpeichern_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being edited, so its change is counted before saving.
            dataGridView1.EndEdit();
            DateTime gueltigAb = dateTimePickerGueltigAb.Value.Date;
            var fehler = new List<string>();
            foreach (var neu in geaendert)
            {
                BONormalstunden alt = originale[neu];
                // The new start is the later of the chosen date and the old start. For an old
                // start of 1 March: a chosen date of 1 January keeps 1 March, while 1 June gives 1
                // June. The stop date is copied from the old agreement.
                neu.DatumStart = gueltigAb > alt.DatumStart ? gueltigAb : alt.DatumStart;
                neu.DatumStop = alt.DatumStop;
                var aktion = new Aktion_NormalstundenEinfuegen(neu, false);
                aktion.ausfuehren();
                // A failure is only collected, so the remaining rows are still saved.
                if (aktion.Fehler != null)
                {
                    fehler.Add($"{neu.Mitarbeiter}: {aktion.Fehler.Message}");
                }
            }
            // The saved count is changed rows minus failures; for example, 5 changed with 1 error
            // gives 4.
            MessageBox.Show($"{geaendert.Count - fehler.Count} Arbeitsvereinbarungen gespeichert." + (fehler.Count > 0 ? "\n\nNicht gespeichert:\n" + string.Join("\n", fehler) : string.Empty));
            // Reloading clears the yellow marks and the change set, and shows the agreements as
            // they are after saving.
            Laden();
        }
    }
}
