/*
 * Modal property grid editor that opens a save file dialog prefilled with the current value and
 * titled with the property's display name. It returns the chosen file name on OK, otherwise the
 * unchanged value.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace Personaleinsatzplaner.Parameter
{
    public class SaveFileNameEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a context, instance or provider, the base editor returns the value
            // untouched.
            if (context == null || context.Instance == null || provider == null)
            {
                return base.EditValue(context, provider, value);
            }

            using (var dialog = new SaveFileDialog())
            {
                if (value != null)
                    dialog.FileName = value.ToString();
                dialog.Title = context.PropertyDescriptor.DisplayName;
                dialog.Filter = "All files (*.*)|*.*";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    value = dialog.FileName;
                }
            }

            return value;
        }

        /// <summary>
        /// Modal makes the grid show the ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
