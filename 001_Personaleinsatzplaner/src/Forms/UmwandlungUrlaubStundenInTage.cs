/*
 * Builds a table that converts vacation entitlements from hours to days, then applies it.
 * Berechnen gets the rows from GetUmrechnungstabelle, using the rounding, decimal places and basis
 * chosen in the controls. It binds them to the grid and enables the switch button. Umstellen
 * clears the hours flag, moves each row's day value into its employee or agreement object, and
 * saves both lists and the server configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Berechnungen;
using Tools.Database;
using static Personaleinsatzplaner.Berechnungen.UmstellungUrlaubsanspruchInTagenStattStunden;
using Message = Cliver.Message;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Umstellung des Urlaubsanspruchs von Stunden auf Tage: berechnet je Mitarbeiter den
    /// Resturlaub und je Arbeitsvereinbarung den Jahresanspruch in Tagen (Spalte "Url. Tage Neu"
    /// kann überschrieben werden) und stellt danach die Einstellungen und alle Werte auf Tage um.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.EinstellungenAendern)]
    public partial class UmwandlungUrlaubStundenInTage : StandardVorlage
    {
        /// <summary>
        /// Shared between both buttons; Umstellen reads exactly the rows that the last Berechnen
        /// produced.
        /// </summary>
        private List<Row> tabelle = new List<Row>();

        public UmwandlungUrlaubStundenInTage()
        {
            InitializeComponent();
            comboBoxBasis.DataSource = Enum.GetValues(typeof(BONormalstunden.BevorzugteBasisFuerUmrechnungStundenInTage));
            Kurzbeschreibung = "Rundung und Basis wählen, berechnen, Warnungen prüfen, 'Url. Tage Neu' bei Bedarf ändern, dann umstellen.";
        }

        private void buttonBerechnen_Click(object sender, EventArgs e)
        {
            // Once the flag has been cleared by Umstellen, recalculating is refused.
            if (!Program.ConfigServer.UrlaubInStunden)
            {
                Message.Inform("Der Urlaub wird bereits in Tagen geführt.");
                return;
            }
            tabelle = GetUmrechnungstabelle(checkBoxAufrunden.Checked, (int)numericUpDownDezimalstellen.Value, (BONormalstunden.BevorzugteBasisFuerUmrechnungStundenInTage)comboBoxBasis.SelectedItem);
            // The old hours are read once now, so they stay visible after the switch.
            tabelle.ForEach(x => x.UrlaubStunden.ToString());
            dataGridView1.DataSource = tabelle;
            foreach (DataGridViewColumn c in dataGridView1.Columns)
            {
                // Only the new-days column can be edited; every other column stays read-only.
                c.ReadOnly = c.DataPropertyName != nameof(Row.UrlaubTageNeu);
            }
            foreach (DataGridViewRow r in dataGridView1.Rows)
            {
                var row = (Row)r.DataBoundItem;
                // A warning overrides the row type: a MitarbeiterRow with a warning is salmon, not
                // gray.
                r.DefaultCellStyle.BackColor = !string.IsNullOrEmpty(row.Achtung) ? System.Drawing.Color.LightSalmon : row is MitarbeiterRow ? System.Drawing.Color.LightGray : System.Drawing.Color.White;
            }
            // An empty table leaves the switch disabled, so Umstellen never runs on nothing.
            buttonUmstellen.Enabled = tabelle.Count > 0;
        }

        private void buttonUmstellen_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited, so a value typed into the grid reaches its Row
            // before it is read below.
            dataGridView1.EndEdit();
            int warnungen = tabelle.Count(x => !string.IsNullOrEmpty(x.Achtung));
            if (!Message.YesNo($"Urlaub für {tabelle.OfType<MitarbeiterRow>().Count()} Mitarbeiter und {tabelle.OfType<ArbeitsvereinbarungRow>().Count()} Arbeitsvereinbarungen auf Tage umstellen?" +
                (warnungen > 0 ? $"\n\nAchtung: {warnungen} Zeilen haben Warnungen." : string.Empty) + "\n\nDie Umstellung kann nicht rückgängig gemacht werden.", false))
            {
                return;
            }

            // Takes every row's day value before the setting or any object is changed; the loop
            // below writes only these captured values.
            var neueTage = tabelle.ToDictionary(x => x, x => x.UrlaubTageNeu);
            Program.ConfigServer.UrlaubInStunden = false;
            var mitarbeiter = new List<BOMitarbeiter>();
            var arbeitsvereinbarungen = new List<BONormalstunden>();
            foreach (var row in tabelle)
            {
                // Rows that are not MitarbeiterRow are treated as agreement rows and must carry a
                // Normalstundeneintrag.
                if (row is MitarbeiterRow)
                {
                    // The hours correction is zeroed so that no hours value remains next to the
                    // new day value.
                    row.Mitarbeiter.PlusMinusUrlaubKorrektur = 0;
                    row.Mitarbeiter.PlusMinusUrlaubKorrekturTage = neueTage[row];
                    row.Mitarbeiter.DatenbankStatus = BOStatus.geaendert;
                    mitarbeiter.Add(row.Mitarbeiter);
                }
                else
                {
                    row.Normalstundeneintrag.UrlaubJaehrlichStunden = 0;
                    row.Normalstundeneintrag.UrlaubJaehrlichTage = neueTage[row];
                    row.Normalstundeneintrag.DatenbankStatus = BOStatus.geaendert;
                    arbeitsvereinbarungen.Add(row.Normalstundeneintrag);
                }
            }
            // Objects are written before the configuration is saved with the flag cleared.
            Program.Stamm.Mitarbeiter.InDBUpdaten(mitarbeiter);
            Program.Stamm.Normalstunden.InDBUpdaten(arbeitsvereinbarungen);
            Program.ConfigServer.Speichern(true);
            buttonUmstellen.Enabled = false;
            dataGridView1.Refresh();
            Message.Inform("Der Urlaub wird jetzt in Tagen geführt. Bitte starten Sie das Programm neu.");
        }
    }
}
