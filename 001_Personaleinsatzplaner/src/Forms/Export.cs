/*
 * Lets the user pick a table name from the data pool and a file format, asks for a target file and
 * runs Aktion_TabelleExportieren with these three values. Afterwards it reports either the target
 * path or the error the action recorded.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Enumeration;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Exportiert eine Datenbanktabelle als XML- oder CSV-Datei (Aktion "Tabelle exportieren").
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.StammdatenEinsehen)]
    public partial class Export : StandardVorlage
    {
        public Export()
        {
            InitializeComponent();
            // Several pool entries can share a table name, so names are made distinct and sorted.
            comboBoxTabelle.Items.AddRange(Program.Stamm.DatenPoolListe.Values.Select(x => x.TableName).Distinct().OrderBy(x => x).ToArray<object>());
            comboBoxFormat.Items.AddRange(Enum.GetValues(typeof(DataFileFormat)).Cast<object>().ToArray());
            // Selecting the first format means the cast of SelectedItem in the click handler
            // always has a value.
            comboBoxFormat.SelectedIndex = 0;
        }

        private void buttonExportieren_Click(object sender, EventArgs e)
        {
            if (comboBoxTabelle.SelectedItem == null)
            {
                MessageBox.Show("Bitte eine Tabelle auswählen.");
                return;
            }
            var format = (DataFileFormat)comboBoxFormat.SelectedItem;
            // The lowercased enum name is used as the extension: for example, Xml gives "xml" in
            // the default name, DefaultExt and filter.
            string endung = format.ToString().ToLower();
            using (var dialog = new SaveFileDialog { FileName = $"{comboBoxTabelle.SelectedItem}_{DateTime.Now:yyyyMMdd_HHmm}.{endung}", DefaultExt = endung, Filter = $"{format}|*.{endung}" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                var aktion = new Aktion_TabelleExportieren((string)comboBoxTabelle.SelectedItem, dialog.FileName, format);
                aktion.ausfuehren();
                // Success or failure is read from the action's Fehler property after the run.
                MessageBox.Show(aktion.Fehler != null ? "Export fehlgeschlagen: " + aktion.Fehler.Message : "Tabelle exportiert nach " + dialog.FileName);
            }
        }
    }
}
