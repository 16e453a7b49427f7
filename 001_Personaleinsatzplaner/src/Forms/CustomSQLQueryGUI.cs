/*
 * Runs the SQL text typed into the box against the connection string from Program.Stamm, shows the
 * result in the read-only grid and can save it as CSV or XML. One DatenbankAustausch result is
 * held in a field. Each run disposes the previous result before building a new one, export works
 * on whatever result is current, and closing the form disposes the last one.
 */
using System;
using System.Windows.Forms;
using Personaleinsatzplaner.Enumeration;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Führt eine vom Benutzer eingegebene SQL-Abfrage auf der Datenbank aus, zeigt das Ergebnis
    /// als Tabelle und exportiert es als CSV- oder XML-Datei. Vorbelegt ist das SQL-Protokoll.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.EinstellungenAendern)]
    public partial class CustomSQLQueryGUI : StandardVorlage
    {
        /// <summary>
        /// Result of the last successful run; null before the first run and after a run that threw.
        /// </summary>
        private DatenbankAustausch ergebnis;

        public static void Start()
        {
            // Without the permission the form is not opened at all.
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(CustomSQLQueryGUI), "SQL Abfrage"))
            {
                return;
            }
            // Opens as a non-modal child window of the main window.
            new CustomSQLQueryGUI { MdiParent = Program.Hauptfenster }.Show();
        }

        public CustomSQLQueryGUI()
        {
            InitializeComponent();
            textBoxSql.Text = "SELECT * FROM tbl_log_sqlqueries";
        }

        private void buttonAusfuehren_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                ergebnis?.Dispose();
                // Cleared before the new query runs, so a failing constructor leaves null here
                // rather than a disposed object, and export then returns early.
                ergebnis = null;
                ergebnis = new DatenbankAustausch(textBoxSql.Text, Program.Stamm.SqlConnString);
                dataGridView1.DataSource = ergebnis.DataTable;
                // Falls back to 0 rows when the result has no DataTable.
                Text = $"SQL Abfrage ({ergebnis.DataTable?.Rows.Count ?? 0} Zeilen)";
            }
            catch (Exception ex)
            {
                // Unbinds the grid so no rows from the disposed earlier result stay visible.
                dataGridView1.DataSource = null;
                MessageBox.Show(ex.Message, "SQL Fehler");
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void buttonExportieren_Click(object sender, EventArgs e)
        {
            if (ergebnis == null)
            {
                return;
            }
            using (var dialog = new SaveFileDialog { FileName = $"Abfrage_{DateTime.Now:yyyyMMdd_HHmm}", Filter = "CSV|*.csv|XML|*.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // FilterIndex counts from 1, so 2 is the XML entry; any other choice saves
                    // CSV.
                    ergebnis.SpeichernAlsDateiLokal(dialog.FilterIndex == 2 ? DataFileFormat.Xml : DataFileFormat.Csv, dialog.FileName);
                }
            }
        }

        private void CustomSQLQueryGUI_FormClosed(object sender, FormClosedEventArgs e)
        {
            ergebnis?.Dispose();
        }
    }
}
