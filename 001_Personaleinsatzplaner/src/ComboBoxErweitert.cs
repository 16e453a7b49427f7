/*
 * A combo box that allows only list choices and holds items of type T. Befuellen replaces the
 * whole item list, and SelectedWert reads the selection as T or sets it, adding a value that is
 * not yet listed before selecting it.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    public class ComboBoxErweitert<T>: ComboBox
         where T : datenbankKlasse, Interface.IDatenfeldBezeichnung, Interface.ISelfAsDK, new()
    {
        public ComboBoxErweitert() : base()
        {
            // DropDownList blocks free text, so the selection is either a list item or none.
            DropDownStyle = ComboBoxStyle.DropDownList;
            // These member names are matched by string at run time, so they must equal T's
            // property names exactly.
            DisplayMember = "Bezeichnung";
            ValueMember = "SelfAsDK";
        }
        
        public T SelectedWert
        {
            get
            {
                // Gives null when nothing is selected or the item is not a T.
                if (SelectedItem is T)
                {
                    return (T)SelectedItem;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Contains compares with Equals, so an instance equal to a listed item is not
                    // added twice.
                    if (!Items.Contains(value))
                    {
                        Items.Add(value);
                    }
                    SelectedItem = value;
                }
                else
                {
                    SelectedIndex = -1;
                }
            }
        }
        public virtual void Befuellen(List<T> _liste)
        {
            // Clearing first makes each call replace the list, which also drops the current
            // selection.
            Items.Clear();
            foreach (T item in _liste)
            {
                Items.Add(item);
            }
        }
    }
}
