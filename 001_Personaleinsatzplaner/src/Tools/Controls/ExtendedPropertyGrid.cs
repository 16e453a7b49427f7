using System.Linq;
using System.Windows.Forms;

namespace Tools.Controls
{
    /// <summary>
    /// The property grid of the parameter dialogs.
    /// </summary>
    public class ExtendedPropertyGrid : PropertyGrid
    {
        public ExtendedPropertyGrid()
        {
            // Mono's grid does not start editing when a character is typed on a selected row (.NET replaces the value
            // with it): the typed date went nowhere.
            if (Personaleinsatzplaner.AllUserSettings.IstMono)
                foreach (Control ansicht in Controls.Cast<Control>().SelectMany(x => x.Controls.Cast<Control>()))
                    ansicht.KeyPress += (s, e) =>
                    {
                        TextBox feld = ansicht.Controls.Cast<Control>().SelectMany(x => x.Controls.OfType<TextBox>()).FirstOrDefault(x => x.Visible && !x.ReadOnly);
                        if (feld == null || char.IsControl(e.KeyChar)) return;
                        feld.Focus();
                        feld.Text = e.KeyChar.ToString();
                        feld.SelectionStart = 1;
                        e.Handled = true;
                    };
        }
    }
}
