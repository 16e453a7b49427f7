using System.Windows.Forms;

namespace Tools.Controls
{
    /// <summary>
    /// The property grid of the parameter dialogs.
    /// </summary>
    public class ExtendedPropertyGrid : PropertyGrid
    {
    }
}
