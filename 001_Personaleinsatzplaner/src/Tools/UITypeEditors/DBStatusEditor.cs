/*
 * Drop-down property editor for enum values. EditValue fills a list box with every constant of the
 * enum type, preselects the current one and returns the pick once a click closes the drop-down.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Tools.UITypeEditors
{
    /// <summary>
    /// Drop-down list of all constants of the edited enum (the database status of an object).
    /// </summary>
    public class DBStatusEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var dienst = (IWindowsFormsEditorService)provider?.GetService(typeof(IWindowsFormsEditorService));
            // The type comes from the value, or from the property when the value is null. Without
            // an enum type or an editor service, the value comes back unchanged.
            Type typ = value?.GetType() ?? context?.PropertyDescriptor?.PropertyType;
            if (dienst == null || typ == null || !typ.IsEnum)
                return value;
            using (var liste = new ListBox { BorderStyle = BorderStyle.None })
            {
                foreach (object o in Enum.GetValues(typ))
                    liste.Items.Add(o);
                liste.SelectedItem = value;
                liste.Click += (s, e) => dienst.CloseDropDown();
                dienst.DropDownControl(liste);
                // SelectedItem is null only when the old value matched no item and nothing was
                // clicked. In that case the old value is kept.
                return liste.SelectedItem ?? value;
            }
        }
    }
}
