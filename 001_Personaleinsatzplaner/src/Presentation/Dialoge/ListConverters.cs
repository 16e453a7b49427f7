using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Personaleinsatzplaner.Presentation.Dialoge
{
    /// <summary>
    /// Like StatusListConverter: comma-separated IDs to the list of master data objects and back,
    /// so a property grid can keep the list as plain text. IDs not found in the master data are
    /// dropped; an empty text gives an empty list.
    /// </summary>
    public abstract class IdListConverter<T> : TypeConverter where T : datenbankKlasse, new()
    {
        protected abstract BOContainer<T> Container { get; }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value != null)
            {
                // Every part must parse as an int, so stray text throws.
                return ((string)value).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Container[int.Parse(x)]).Where(x => x != null).ToList();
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
            if (destinationType == typeof(string) && value is List<T>)
            {
                return string.Join(",", ((List<T>)value).Where(x => x != null).Select(x => x.ID.ToString()).ToArray());
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }

    public class MitarbeiterListConverter : IdListConverter<BOMitarbeiter>
    {
        protected override BOContainer<BOMitarbeiter> Container => Program.Stamm.Mitarbeiter;
    }

    public class AbteilungsListConverter : IdListConverter<BOAbteilung>
    {
        protected override BOContainer<BOAbteilung> Container => Program.Stamm.Abteilungen;
    }

    public class FilialListConverter : IdListConverter<BOFiliale>
    {
        protected override BOContainer<BOFiliale> Container => Program.Stamm.Filialen;
    }
}
