/*
 * The converters turn comma-separated ID text into lists of status or user objects looked up in
 * Program.Stamm, and turn such lists back into that text. The editors show a master-data tree with
 * checkboxes as a drop-down, check the items of the current list and return the checked objects of
 * type T once the drop-down closes. Each subclass only chooses which branch of the tree
 * InitControl enables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms.Design;

namespace Personaleinsatzplaner.Presentation.Dialoge
{
    public class StatusListConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value is passed on to the base converter.
            if (value != null)
            {
                // Empty parts are skipped and every other part must parse as an int;
                // each ID is looked up in the master data.
                return ((string)value).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Program.Stamm.Statusse[int.Parse(x)]).ToList();
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is List<BOEinteilungStatus>)
            {
                // Example: a list holding statuses with IDs 3 and 7 becomes "3,7".
                return string.Join(",", ((List<BOEinteilungStatus>)value).Select(x => x.ID.ToString()).ToArray());
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    public class BenutzerListConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value != null)
            {
                // The IDs are employee IDs. Unknown employees and employees without a user are
                // dropped, so the list can be shorter than the number of IDs. Example: with "4,,9"
                // where employee 9 has no user, the result holds only the user of employee 4.
                return ((string)value).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Program.Stamm.Mitarbeiter[int.Parse(x)]).Where(x => x != null).Select(x => x.GetBenutzer(Program.Stamm)).Where(x => x != null).ToList();
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is List<BOBenutzer>)
            {
                // Users are written as their employee's ID, matching the lookup in ConvertFrom.
                // Null users are skipped.
                return string.Join(",", ((List<BOBenutzer>)value).Where(x => x != null).Select(x => x.Mitarbeiter.ID.ToString()).ToArray());
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    public class BenutzerAuswahlEditor : ObjektAuswahlEditor<BOBenutzer>
    {
        public override ControllStammdatenTree InitControl()
        {
            return new ControllStammdatenTree() { ShowBenutzerGruppen = true };
        }
    }

    public class StatusAuswahlEditor : ObjektAuswahlEditor<BOEinteilungStatus>
    {
        public override ControllStammdatenTree InitControl()
        {
            return new ControllStammdatenTree() { ShowEinteilungStatuse = true };
        }
    }

    public abstract class ObjektAuswahlEditor<T> : UITypeEditor
    {
        /// <summary>
        /// Fetched again on each EditValue call.
        /// </summary>
        IWindowsFormsEditorService m_EditorService;
        public abstract ControllStammdatenTree InitControl();

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The cast assumes the provider supplies the service. A null result fails at
            // DropDownControl.
            m_EditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            ControllStammdatenTree cst = InitControl();
            cst.Datasource = Program.Stamm;
            cst.Ueberschrift = string.Empty;
            cst.Dock = System.Windows.Forms.DockStyle.Fill;
            cst.EventsRegistriert = false;
            cst.ShowNurAktive = true;
            cst.ShowCheckBoxes = true;
            cst.Width = 200;
            cst.Height = 200;
            // The tree is refreshed after all options are set and before the current values are
            // checked.
            cst.AnsichtUpdaten();
            if (value != null)
            {
                // Any value that is not a List<T> makes this cast throw.
                SetSelectedValues((List<T>)value, cst);
            }
            // DropDownControl blocks until the drop-down closes, so the checked items are read
            // only after the user is done.
            m_EditorService.DropDownControl(cst);
            // A new list is always returned, even if nothing was changed.
            return GetSelectedValues(cst);
        }
        public virtual void SetSelectedValues(List<T> value, ControllStammdatenTree cst)
        {
            // Each item must be a datenbankKlasse, or the cast throws when enumerated.
            cst.setCheckedObjekte(value.Cast<datenbankKlasse>());
        }
        public virtual List<T> GetSelectedValues(ControllStammdatenTree cst)
        {
            // Checked objects that are not of type T are dropped, and duplicates are removed.
            return cst.getCheckedObjekte().OfType<T>().Distinct().ToList();
        }


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
        /// <summary>
        /// Lets the user enlarge the drop-down beyond its initial 200 by 200 size.
        /// </summary>
        public override bool IsDropDownResizable
        {
            get { return true; }
        }
    }
}
