/*
 * Holds a file path edited in a property grid through the standard WinForms FileNameEditor open
 * dialog.
 */
using System.ComponentModel;
using Personaleinsatzplaner.Presentation.Dialoge;
using System.Windows.Forms.Design;

namespace Personaleinsatzplaner.Parameter
{
    public class pDateiPfad
    {
        [Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Dateipfad { get; set; }
    }
}
