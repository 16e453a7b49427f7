/*
 * Shows the reports the current user is allowed to see and renders the selected one. Every report
 * class is found by reflection and instantiated once per window. Selecting a report configures the
 * master-data tree and the parameter grid from it. Anzeigen copies the tree selection into the
 * parameters, validates them and fills the report viewer, while the mail button sends the shown
 * report to the filialen checked in the tree.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Presentation.Helper.Auswertungen;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Auswertungen: links die Liste der Auswertungen (IAuswertung), für die der Benutzer berechtigt
    /// ist, darunter die Auswahl im Stammdatenbaum und die Parameter; rechts der Bericht.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.AuswertungUnsensibelEinsehen)]
    public partial class Auswertung : StandardVorlage
    {
        /// <summary>
        /// The selected report, shared by the selection, show and mail handlers; it stays null
        /// while nothing is selected.
        /// </summary>
        private IAuswertung aktuelle;

        public Auswertung()
        {
            InitializeComponent();
            controllStammdatenTree1.Datasource = Program.Stamm;
            controllStammdatenTree1.ShowCheckBoxes = true;
            // Each non-abstract class implementing IAuswertung in that assembly is created with
            // its parameterless constructor, kept only if the user holds its permission type, and
            // sorted by name.
            listBoxAuswertungen.Items.AddRange(typeof(IAuswertung).Assembly.GetTypes()
                .Where(t => typeof(IAuswertung).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                .Select(t => (IAuswertung)Activator.CreateInstance(t))
                .Where(a => Program.BenutzerAktuell.IsBerechtigt(a.GetBerechtigungstyp()))
                .OrderBy(a => a.GetBezeichnung()).ToArray<object>());
        }

        private void Auswertung_Shown(object sender, EventArgs e)
        {
            if (listBoxAuswertungen.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, so the first report is already
                // configured when the window appears.
                listBoxAuswertungen.SelectedIndex = 0;
            }
        }

        private void listBoxAuswertungen_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ((IAuswertung)e.ListItem).GetBezeichnung();
        }

        private void listBoxAuswertungen_SelectedIndexChanged(object sender, EventArgs e)
        {
            aktuelle = listBoxAuswertungen.SelectedItem as IAuswertung;
            if (aktuelle == null)
            {
                return;
            }
            // The order matters: the tree is configured for this report, its view is rebuilt, and
            // only then are the checks from the parameters applied to the rebuilt view.
            aktuelle.StammbaumFuerParameterKonfigurieren(controllStammdatenTree1);
            controllStammdatenTree1.AnsichtUpdaten();
            aktuelle.StammbaumLautParameterSelektieren(controllStammdatenTree1);
            propertyGrid1.SelectedObject = aktuelle.GetParameter();
            labelBeschreibung.Text = aktuelle.GetBeschreibung();
        }

        private void buttonAnzeigen_Click(object sender, EventArgs e)
        {
            if (aktuelle == null)
            {
                return;
            }
            // The tree checks go into the parameters before validation, so isValid sees the
            // current selection; a non-empty result is the error text. The grid is refreshed so
            // the copied values show even when validation fails.
            aktuelle.StammbaumSelektierungUebernehmen(controllStammdatenTree1);
            string fehler = aktuelle.GetParameter().isValid();
            propertyGrid1.Refresh();
            if (!string.IsNullOrEmpty(fehler))
            {
                MessageBox.Show(fehler, "Parameter prüfen");
                return;
            }
            // The finally block restores the cursor even when filling the report throws; the error
            // is shown as a message instead of being passed on.
            Cursor = Cursors.WaitCursor;
            try
            {
                aktuelle.ReportViewerBefuellen(reportViewer1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Auswertung nicht möglich");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void toolStripButtonMail_Click(object sender, EventArgs e)
        {
            ReportViewerHelper.PerMailVerschicken(controllStammdatenTree1.getCheckedFilialen(), reportViewer1);
        }
    }
}
