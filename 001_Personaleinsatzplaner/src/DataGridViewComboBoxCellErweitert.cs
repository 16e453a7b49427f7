/*
 * DataGridView combo-box cell whose value is a typed database object; setting SelectedWert first
 * adds an object missing from the cell's items, and reading it yields null for values of another
 * type.
 */
using Personaleinsatzplaner.Interface;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    internal class DataGridViewComboBoxCellErweitert<T> : DataGridViewComboBoxCell
        where T : datenbankKlasse, IDatenfeldBezeichnung, ISelfAsDK, new()
    {
        public DataGridViewComboBoxCellErweitert() : base()
        {
        }

        public T SelectedWert
        {
            get => Value as T;
            set
            {
                if (value != null && !Items.Contains(value))
                {
                    Items.Add(value);
                }
                Value = value;
            }
        }
    }
}
