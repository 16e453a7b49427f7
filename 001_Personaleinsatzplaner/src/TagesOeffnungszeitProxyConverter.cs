using System;
using System.ComponentModel;
using System.Globalization;
using Personaleinsatzplaner.Berechnungen;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Shows a day's opening hours as one line (its ToString, e.g. "08:00-12:00, 13:00-18:00"),
    /// expandable to morning and afternoon; a typed line is parsed into the same object
    /// (ParseFromString), so its parent week stays linked.
    /// </summary>
    public class TagesOeffnungszeitProxyTagConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s && context?.Instance != null && context.PropertyDescriptor?.GetValue(context.Instance) is OeffnungszeitenTag tag)
            {
                tag.ParseFromString(s);
                return tag;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// The same for a half-day: "08:00-12:00", or a single time (see ParseFromString).
    /// </summary>
    public class TagesOeffnungszeitProxyHalbtagConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s && context?.Instance != null && context.PropertyDescriptor?.GetValue(context.Instance) is OeffnungszeitenHalbtag halbtag)
            {
                halbtag.ParseFromString(s);
                return halbtag;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
