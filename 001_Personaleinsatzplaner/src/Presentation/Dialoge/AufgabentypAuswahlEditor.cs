/*
 * Turns a List<BOAufgabentyp> into a comma-joined string of IDs, and provides a selection editor
 * for BOAufgabentyp whose tree sets only ShowAufgabentypen. The converter overrides only
 * ConvertTo, so converting back from a string is left to the TypeConverter base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace Personaleinsatzplaner.Presentation.Dialoge
{
    public class AufgabentypListConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is List<BOAufgabentyp>)
            {
                // Example: items with IDs 3 and 7 give "3,7", and an empty list gives an empty
                // string; a null value fails the type check and goes to the base.
                return string.Join(",", ((List<BOAufgabentyp>)value).Select(x => x.ID.ToString()).ToArray());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class AufgabentypAuswahlEditor : ObjektAuswahlEditor<BOAufgabentyp>
    {
        public override ControllStammdatenTree InitControl()
        {
            return new ControllStammdatenTree() { ShowAufgabentypen = true };
        }
    }
}
