/*
 * Converts between comma-separated ID strings and List<BOUeberstundentyp>, and provides a
 * selection editor for BOUeberstundentyp whose tree sets only ShowUeberstundenZuschlaege. Parsing
 * looks up each ID in the shared Program.Stamm.Ueberstundentypen collection, so the result depends
 * on its contents at conversion time.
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
    public class ZuschlagtypListConverter : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value != null)
            {
                // Example: "4,,9" splits into "4" and "9" because empty entries are dropped, and
                // each is parsed and used as the key into Ueberstundentypen. A non-numeric entry
                // makes int.Parse throw.
                return ((string)value).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Program.Stamm.Ueberstundentypen[int.Parse(x)]).ToList();
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as a source, and every other type is refused without
            // consulting the base.
            if (sourceType == typeof(string))
            {
                return true;
            }

            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is List<BOUeberstundentyp>)
            {
                // Writes the format that ConvertFrom reads: IDs 4 and 9 give "4,9".
                return string.Join(",", ((List<BOUeberstundentyp>)value).Select(x => x.ID.ToString()).ToArray());
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class ZuschlagtypAuswahlEditor : ObjektAuswahlEditor<BOUeberstundentyp>
    {
        public override ControllStammdatenTree InitControl()
        {
            return new ControllStammdatenTree() { ShowUeberstundenZuschlaege = true };
        }
    }
}
