using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// The editor for open the view screen by any objekt in property grid 
    /// </summary>
    public class AnyObjektEditor : UITypeEditor
    {
        public AnyObjektEditor() : base()
        {
        }

        /// <summary>
        /// Returns the same reference however the dialog closes, so edits take effect on the object
        /// in place.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            AktionParameters.ShowDialog(value, "Bearbeiten", "Objekt bearbeiten", false);
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
