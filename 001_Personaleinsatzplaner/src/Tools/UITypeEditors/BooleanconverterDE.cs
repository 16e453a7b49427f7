/*
 * Converts bool values to and from display words for property grids. BooleanconverterDE turns a
 * bool into TextTrue or TextFalse and reads those words back; other text goes to BooleanConverter.
 * Subclasses change only the two word properties, so display and parsing stay in step. The
 * nullable variant adds null handling around the same calls.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Tools.UITypeEditors
{
    /// <summary>
    /// Shows a bool as "Ja"/"Nein" and takes these words back (True/False as well); the
    /// drop-down offers both.
    /// </summary>
    public class BooleanconverterDE : BooleanConverter
    {
        /// <summary>
        /// Both ConvertTo and ConvertFrom read these properties, so one override changes the shown
        /// word and the accepted word together.
        /// </summary>
        protected virtual string TextTrue => "Ja";
        protected virtual string TextFalse => "Nein";

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool b)
                return b ? TextTrue : TextFalse;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                s = s.Trim();
                // Trimmed and ignoring case, so " ja " gives true. Text that matches neither word,
                // such as "True", is left to the base parser.
                if (string.Equals(s, TextTrue, StringComparison.OrdinalIgnoreCase)) return true;
                if (string.Equals(s, TextFalse, StringComparison.OrdinalIgnoreCase)) return false;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Yes/no converter for the permission rows of a user type.
    /// </summary>
    public class BooleanconverterBerechtigung : BooleanconverterDE
    {
        protected override string TextTrue => "Erlaubt";
        protected override string TextFalse => "Nicht erlaubt";
    }

    /// <summary>
    /// Like BooleanconverterDE for bool?: an empty text stands for null.
    /// </summary>
    public class BooleanNullableConverterDE : BooleanconverterDE
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null bool? shows as an empty text. A non-null value falls through to the bool
            // words.
            if (destinationType == typeof(string) && value == null)
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Whitespace-only text is read back as null, the counterpart of the empty text written
            // above.
            if (value is string s && s.Trim().Length == 0)
                return null;
            return base.ConvertFrom(context, culture, value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list holds null as well, so the empty choice can be picked besides true and
            // false.
            return new StandardValuesCollection(new object[] { null, true, false });
        }
    }
}
