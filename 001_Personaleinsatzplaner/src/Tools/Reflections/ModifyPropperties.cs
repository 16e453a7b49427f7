using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Tools.Reflections
{
    public static class ModifyPropperties
    {
        /// <summary>
        /// Sets the public property of exactly this name from a database (or CSV) value and says
        /// whether its value changed. DBNull is null; an int property takes NULL as int.MinValue
        /// (as Mapping writes int.MinValue as NULL), other value types their default. Text is
        /// taken without the trailing blanks of char(n) columns. Enums are read from their name
        /// or number, Color from its name (or ARGB hex), Image from its bytes; values of another
        /// type go through the property's TypeConverter with the given context (which carries the
        /// data of the object, e.g. for IDs of referenced objects), else through Convert.
        /// </summary>
        public static bool SetProperty(object objekt, string propertyName, object value, ITypeDescriptorContext context)
        {
            PropertyInfo property = objekt.GetType().GetProperty(propertyName);
            if (property == null)
                throw new InvalidDataException("Es gibt keine Eigenschaft, die exakt gleich lautet wie das Datenbankfeld: " + propertyName);

            object neu = Umwandeln(objekt, property, value is DBNull ? null : value, context);

            bool geaendert = true;
            if (property.CanRead)
            {
                try { geaendert = !Equals(property.GetValue(objekt, null), neu); }
                catch (Exception) { } // a getter that needs other fields not yet set: count as changed
            }
            if (geaendert)
                property.SetValue(objekt, neu, null);
            return geaendert;
        }

        private static object Umwandeln(object objekt, PropertyInfo property, object value, ITypeDescriptorContext context)
        {
            Type typ = property.PropertyType;
            Type basis = Nullable.GetUnderlyingType(typ) ?? typ;

            if (value == null)
            {
                if (!typ.IsValueType || basis != typ)
                    return null;
                return typ == typeof(int) ? int.MinValue : Activator.CreateInstance(typ);
            }
            if (value is string s)
            {
                value = s = s.TrimEnd(' ');
                if (basis.IsEnum)
                    return Enum.Parse(basis, s.Trim());
                if (basis == typeof(Color))
                    return FarbeAusName(s.Trim());
            }
            if (basis.IsInstanceOfType(value))
                return value;
            if (basis.IsEnum)
                return Enum.ToObject(basis, value);
            if (value is byte[] bytes && typeof(Image).IsAssignableFrom(basis))
                return Image.FromStream(new MemoryStream(bytes));

            TypeConverter converter = TypeDescriptor.GetProperties(objekt)[property.Name]?.Converter;
            if (converter != null && converter.CanConvertFrom(context, value.GetType()))
                return converter.ConvertFrom(context, CultureInfo.InvariantCulture, value);
            return Convert.ChangeType(value, basis, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Color.Name gives the name of a known colour, else its ARGB value in hex ("ff102030").
        /// </summary>
        private static Color FarbeAusName(string name)
        {
            if (name.Length == 0)
                return Color.Empty;
            Color farbe = Color.FromName(name);
            if (!farbe.IsKnownColor && int.TryParse(name, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int argb))
                return Color.FromArgb(argb);
            return farbe;
        }
    }
}
