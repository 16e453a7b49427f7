/*
 * Wraps a single employee selection for a property grid, under the "Wer" category, with no
 * validation.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Presentation.Dialoge;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Personaleinsatzplaner.Parameter
{
    public class ParamMitarbeiter 
    {
        [Category("Wer")]
        public BOMitarbeiter Mitarbeiter { get; set; }
    }
}
