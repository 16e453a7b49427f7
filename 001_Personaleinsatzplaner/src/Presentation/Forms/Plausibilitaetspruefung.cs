/*
 * Runs the plausibility check. The property grid edits a ParameterDatenbankFehlerSuchen, and
 * Prüfen validates it and passes it to Aktion_Aufraeumen.Calculate. The returned findings are
 * bound to the read-only grid. A finding may carry an Autokorrektur delegate: a double-click runs
 * it directly, and the button runs it for every selected row that has one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Message = Cliver.Message;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Forms;
using static Personaleinsatzplaner.Aktionen.Aktion_Aufraeumen;

namespace Personaleinsatzplaner.Presentation.Forms
{
    /// <summary>
    /// Plausibilitätsprüfung: links die Prüfungen, Mitarbeiter und der Zeitraum, rechts die
    /// gefundenen Unstimmigkeiten. Doppelklick oder "Autokorrektur" führt die hinterlegte
    /// Korrektur der markierten Zeilen aus.
    /// </summary>
    public partial class Plausibilitaetspruefung : StandardVorlage
    {
        private ParameterDatenbankFehlerSuchen param;

        public ParameterDatenbankFehlerSuchen Param
        {
            get { return param; }
            set
            {
                // Setting Param also rebinds the property grid, so the grid edits the object now
                // in use.
                param = value;
                propertyGrid1.SelectedObject = value;
            }
        }

        public Plausibilitaetspruefung()
        {
            InitializeComponent();
            dataGridView1.AutoGenerateColumns = false;
            Kurzbeschreibung = "Prüfungen auswählen und 'Prüfen' drücken. Korrekturen per Doppelklick oder 'Autokorrektur'.";
            // All read-only checks are preselected; the fixes that write to the database stay off.
            var standard = GetEmptyparam();
            // Only bool properties are set here; the numeric Get settings such as
            // GetVergesseneStempelungen are not bool and keep their -1 from GetEmptyparam.
            foreach (var p in typeof(ParameterDatenbankFehlerSuchen).GetProperties().Where(x => x.PropertyType == typeof(bool) && x.Name.StartsWith("Get")))
            {
                p.SetValue(standard, true);
            }
            Param = standard;
        }

        /// <summary>
        /// Parameter with every check and fix switched off (the number settings at their off
        /// value), for the current and the previous month.
        /// </summary>
        public static ParameterDatenbankFehlerSuchen GetEmptyparam()
        {
            // The range runs from the 1st of the previous month to today, e.g. on the 20th of
            // March from 1 February to 20 March; in January, AddMonths(-1) steps back into
            // December of the year before.
            return new ParameterDatenbankFehlerSuchen
            {
                DatumStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1),
                DatumStop = DateTime.Now.Date,
                DatenschutzAusgeschiedeneMitarbeiterJahre = 9999,
                GetVergesseneStempelungen = -1,
                GetGeaenderteArbeitsvereinbarungenHinweise = -1,
                GetErweiterteOeffnungszeitenFreizeit = -1,
            };
        }

        /// <summary>
        /// Agreements created by the interval repetition carry the interval phrase in their note.
        /// </summary>
        public static bool isArbeitsvereinbarungenMitIntervallInVerwendung(BOMitarbeiter m)
        {
            // Agreements without a note are skipped rather than matched.
            return m.GetNormalStunden(Program.Stamm).Any(x => x.Anmerkung != null && x.Anmerkung.Contains(BONormalstunden.IntervallErkennungsPhrase));
        }

        public void DatenLaden(List<Inplausibilitaet> inplausibilitaeten)
        {
            // Sorting descending on the bool puts critical rows first; ToList gives the grid a
            // list it can bind.
            dataGridView1.DataSource = inplausibilitaeten.OrderByDescending(x => x.Kritisch).ThenBy(x => x.Gruppe).ThenBy(x => x.Datum).ToList();
            Text = $"Plausibilitätsprüfung ({inplausibilitaeten.Count} Unstimmigkeiten)";
        }

        private void buttonPruefen_Click(object sender, EventArgs e)
        {
            propertyGrid1.Refresh();
            // isValid returns an error text; null or empty means the parameters pass.
            string fehler = Param.isValid();
            if (!string.IsNullOrEmpty(fehler))
            {
                Message.Error(fehler);
                return;
            }
            Cursor = Cursors.WaitCursor;
            // The try/finally restores the normal cursor even if Calculate throws; the exception
            // itself is not caught here.
            try
            {
                DatenLaden(new Aktion_Aufraeumen().Calculate(Param));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void buttonAutokorrektur_Click(object sender, EventArgs e)
        {
            // Rows without an Autokorrektur delegate are dropped without a word; the user is told
            // only when none remains.
            var auswahl = dataGridView1.SelectedRows.Cast<DataGridViewRow>().Select(x => (Inplausibilitaet)x.DataBoundItem).Where(x => x.Autokorrektur != null).ToList();
            if (auswahl.Count == 0)
            {
                Message.Inform("Für die markierten Zeilen gibt es keine Autokorrektur.");
                return;
            }
            // A single correction runs without asking; two or more need a yes first.
            if (auswahl.Count > 1 && !Message.YesNo($"Autokorrektur für {auswahl.Count} Zeilen ausführen?"))
            {
                return;
            }
            auswahl.ForEach(x => x.Autokorrektur());
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row; a row without a correction does nothing, and a
            // double-click never asks for confirmation.
            if (e.RowIndex >= 0)
            {
                ((Inplausibilitaet)dataGridView1.Rows[e.RowIndex].DataBoundItem).Autokorrektur?.Invoke();
            }
        }
    }
}
