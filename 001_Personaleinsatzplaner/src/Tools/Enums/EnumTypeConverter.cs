using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Tools.Enums
{
    /// <summary>
    /// Shows each enum constant by its EnumConstantDisplayName (else by its name) and maps these
    /// captions back to the values; the drop-down offers all constants.
    /// </summary>
    public class EnumTypeConverter : EnumConverter
    {
        public EnumTypeConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum e && Enum.IsDefined(EnumType, e))
                return e.GetDisplayName() ?? e.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                var treffer = Enum.GetValues(EnumType).Cast<Enum>().FirstOrDefault(x => x.GetDisplayName() == s.Trim());
                if (treffer != null)
                    return treffer;
            }
            // Names and numbers as EnumConverter takes them.
            return base.ConvertFrom(context, culture, value);
        }
    }
}
