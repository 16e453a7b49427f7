using System;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Interface
{
    /// <summary>
    /// Dieses Interface gibt an, dass ein Element nachträglich eine andere Interne Datenbankklasse zugewiesen bekommt.
    /// </summary>
    public interface IIDAenderbar
    {
        /// <summary>
        /// Called as an event handler when an element is to be given a different database class.
        /// </summary>
        void IDAendern(object sender, EventArgs e);

    }
}
