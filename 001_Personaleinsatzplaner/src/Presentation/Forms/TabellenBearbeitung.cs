/*
 * Lets a user with the master-data edit right change many employees at once in a grid and save
 * only the ones touched. StartGui checks the right, asks for a selection in a parameter dialog and
 * opens the form inside the main window. Laden then builds one column per simple, writable
 * employee property and binds a sorted list. Each cell edit adds the employee to the set of
 * changed employees and paints its row yellow. Saving validates every changed employee, writes all
 * of them or none, and then clears the set and the row colours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Tools.Database;

namespace Personaleinsatzplaner.Presentation.Forms
{
    /// <summary>
    /// Stapelbearbeitung der Mitarbeiter-Stammdaten als Tabelle: je Mitarbeiter eine Zeile, je
    /// einfachem, änderbarem Feld eine Spalte. Geänderte Mitarbeiter werden gespeichert.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.StammdatenAendern)]
    public partial class TabellenBearbeitung : StandardVorlage
    {
        /// <summary>
        /// Static, so every call of StartGui reuses this one parameter object and whatever the
        /// previous dialog left in it.
        /// </summary>
        private static readonly ParamMitarbeiterMultiple parameter = new ParamMitarbeiterMultiple();
        /// <summary>
        /// A set, so editing several cells of the same employee leaves one entry; the saved count
        /// is the number of distinct employees.
        /// </summary>
        private readonly HashSet<BOMitarbeiter> geaendert = new HashSet<BOMitarbeiter>();

        public static void StartGui()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(typeof(TabellenBearbeitung), "Mitarbeiter im Stapel bearbeiten"))
            {
                return;
            }
            // A null result (dialog cancelled) or an empty selection opens no form.
            if (AktionParameters.ShowDialog(parameter, "Mitarbeiter im Stapel bearbeiten", "Mitarbeiter wählen") == null || parameter.Mitarbeiter.Count == 0)
            {
                return;
            }
            var form = new TabellenBearbeitung { MdiParent = Program.Hauptfenster };
            form.Laden(parameter.Mitarbeiter);
            form.Show();
        }

        public TabellenBearbeitung()
        {
            InitializeComponent();
            Kurzbeschreibung = "Werte direkt in der Tabelle ändern, dann speichern. Geänderte Zeilen sind gelb.";
        }

        private void Laden(List<BOMitarbeiter> mitarbeiter)
        {
            // Without this the grid would add its own columns for every property when DataSource
            // is set, next to the ones built here.
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.Columns.Clear();
            // Only browsable, writable fields of simple types become columns; references to other
            // master data are edited in the master-data window.
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(typeof(BOMitarbeiter)).Cast<PropertyDescriptor>()
                .Where(x => x.IsBrowsable && !x.IsReadOnly && EinfacherTyp(x.PropertyType)).OrderBy(x => x.Category).ThenBy(x => x.DisplayName))
            {
                // Nullable types are unwrapped first, so both bool and bool? get a check box;
                // every other type gets a text box.
                DataGridViewColumn c = (Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType) == typeof(bool) ? new DataGridViewCheckBoxColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                // Binds the column to the property of that name on each employee.
                c.DataPropertyName = p.Name;
                c.HeaderText = p.DisplayName;
                c.ToolTipText = p.Description;
                dataGridView1.Columns.Add(c);
            }
            // Added after the loop at index 0, unbound, so its text comes from CellFormatting,
            // which relies on this index; Frozen keeps the names visible when scrolling sideways.
            dataGridView1.Columns.Insert(0, new DataGridViewTextBoxColumn { HeaderText = "Mitarbeiter", ReadOnly = true, Frozen = true });
            geaendert.Clear();
            // A sorted copy, so the caller's list keeps its order.
            dataGridView1.DataSource = new BindingList<BOMitarbeiter>(mitarbeiter.OrderBy(x => x.Bezeichnung).ToList());
        }

        private static bool EinfacherTyp(Type t)
        {
            // Unwrapping makes int? or DateTime? count as simple like their base types.
            t = Nullable.GetUnderlyingType(t) ?? t;
            // Primitive covers int, bool, double and the like; other types fall through to false
            // and get no column.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header row, which has no employee.
            if (e.RowIndex >= 0)
            {
                geaendert.Add((BOMitarbeiter)dataGridView1.Rows[e.RowIndex].DataBoundItem);
                dataGridView1.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.Yellow;
            }
        }

        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Column 0 has no bound value, so the employee name is supplied at display time; the
            // header row is skipped.
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                e.Value = ((BOMitarbeiter)dataGridView1.Rows[e.RowIndex].DataBoundItem).Bezeichnung;
            }
        }

        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // With no exception attached, the text after the prefix is empty.
            MessageBox.Show("Ungültiger Wert: " + e.Exception?.Message);
            e.Cancel = true;
        }

        private void buttonSpeichern_Click(object sender, EventArgs e)
        {
            // Commits a cell still in edit mode, so its value reaches the employee and
            // CellValueChanged records it before validation.
            dataGridView1.EndEdit();
            // An empty or null message means the employee passed; only changed employees are
            // checked.
            var fehler = geaendert.Select(x => new { x, meldung = x.isEigenschaftenKomplett(true, Program.Stamm) }).Where(x => !string.IsNullOrEmpty(x.meldung)).ToList();
            // If even one fails nothing is saved, and the set and the yellow rows stay so the user
            // can correct and save again; with two of five failing, both are listed on separate
            // lines.
            if (fehler.Count > 0)
            {
                MessageBox.Show("Nicht gespeichert, bitte korrigieren:\n\n" + string.Join("\n", fehler.Select(x => $"{x.x.Bezeichnung}: {x.meldung}")));
                return;
            }
            foreach (var m in geaendert)
            {
                // Marks every employee in the set as changed before it goes to InDBUpdaten.
                m.DatenbankStatus = BOStatus.geaendert;
            }
            Program.Stamm.Mitarbeiter.InDBUpdaten(geaendert.ToList());
            MessageBox.Show($"{geaendert.Count} Mitarbeiter gespeichert.");
            geaendert.Clear();
            // After a save no row is pending, so every row's colour goes back to the default.
            foreach (DataGridViewRow r in dataGridView1.Rows)
            {
                r.DefaultCellStyle.BackColor = System.Drawing.Color.Empty;
            }
        }
    }
}
