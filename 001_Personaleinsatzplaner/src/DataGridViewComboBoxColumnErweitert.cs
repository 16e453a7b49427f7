/*
 * Combo-box column that uses the typed cell as template, shows Bezeichnung and stores SelfAsDK as
 * value; Befuellen replaces all items with the list, which must not be null.
 */
using Personaleinsatzplaner;
using Personaleinsatzplaner.Interface;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    internal class DataGridViewComboBoxColumnErweitert<T> : DataGridViewComboBoxColumn
        where T: datenbankKlasse, IDatenfeldBezeichnung, ISelfAsDK, new()
    {
        public DataGridViewComboBoxColumnErweitert() : base()
        {
            CellTemplate = new DataGridViewComboBoxCellErweitert<T>();
            DisplayMember = "Bezeichnung";
            ValueMember = "SelfAsDK";
        }

        public void Befuellen(IEnumerable<T> _liste)
        {
            Items.Clear();
            foreach (T t in _liste)
            {
                Items.Add(t);
            }
        }
    }
}
