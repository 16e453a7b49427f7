/*
 * Converts between DayOfWeek values and German day names for property grids. WochentagConverter
 * serves DayOfWeek properties directly. WochentagEnDeNullableConverter serves string properties
 * that store the English enum name, where an empty value stands for all days. Both share the
 * Monday-first order in AbMontag, and Parse accepts German or English names in any letter case.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Tools.UITypeEditors
{
    /// <summary>
    /// Shows a DayOfWeek by its German name and offers the days from Monday to Sunday.
    /// </summary>
    public class WochentagConverter : EnumConverter
    {
        /// <summary>
        /// Monday first, unlike the enum, where Sunday is 0; this order is used both for the
        /// offered list and as Parse's search order.
        /// </summary>
        internal static readonly DayOfWeek[] AbMontag =
        {
            DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday
        };

        /// <summary>
        /// Looks up the de-DE culture on each call; for example, Monday gives "Montag".
        /// </summary>
        internal static string Deutsch(DayOfWeek tag) => CultureInfo.GetCultureInfo("de-DE").DateTimeFormat.GetDayName(tag);

        /// <summary>
        /// The day whose German (or English) name the text is, or null.
        /// </summary>
        internal static DayOfWeek? Parse(string s)
        {
            // s must not be null; spaces around the name are ignored.
            s = s.Trim();
            // Each day is matched against its German name and its enum name, so " montag " and
            // "MONDAY" both give Monday. The cast to DayOfWeek? makes a failed search return null
            // instead of default(DayOfWeek), which would be Sunday.
            return AbMontag.Where(x => string.Equals(Deutsch(x), s, StringComparison.OrdinalIgnoreCase) || string.Equals(x.ToString(), s, StringComparison.OrdinalIgnoreCase))
                .Cast<DayOfWeek?>().FirstOrDefault();
        }

        public WochentagConverter() : base(typeof(DayOfWeek))
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only DayOfWeek-to-string goes German; every other pair falls through to
            // EnumConverter.
            if (destinationType == typeof(string) && value is DayOfWeek tag)
                return Deutsch(tag);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string values and text Parse does not recognise are left to EnumConverter, which
            // decides or throws.
            DayOfWeek? tag = value is string s ? Parse(s) : null;
            if (tag.HasValue)
                return tag.Value;
            return base.ConvertFrom(context, culture, value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Offered Monday to Sunday instead of in enum order; they are displayed through
            // ConvertTo in German.
            return new StandardValuesCollection(AbMontag);
        }
    }

    /// <summary>
    /// For a string property that holds the English DayOfWeek name ("Monday") or nothing (all
    /// days): shows the German name and offers empty plus Monday to Sunday.
    /// </summary>
    public class WochentagEnDeNullableConverter : StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // TryParse also accepts numbers: "3" becomes Wednesday and shows "Mittwoch", while
                // "9" parses but fails IsDefined and is shown unchanged, as is any unknown text.
                if (value is string s && Enum.TryParse(s.Trim(), out DayOfWeek tag) && Enum.IsDefined(typeof(DayOfWeek), tag))
                    return WochentagConverter.Deutsch(tag);
                // A null value is shown as empty, meaning all days.
                return value ?? string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                // Blank input stores null, that is, all days.
                if (s.Trim().Length == 0)
                    return null;
                // The stored value is the English enum name, so "Dienstag" becomes "Tuesday";
                // unknown text throws FormatException.
                return WochentagConverter.Parse(s)?.ToString() ?? throw new FormatException("\"" + s + "\" ist kein Wochentag");
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The values are English names with an empty entry first; the grid shows them through
            // ConvertTo as German names.
            return new StandardValuesCollection(new[] { string.Empty }.Concat(WochentagConverter.AbMontag.Select(x => x.ToString())).ToArray());
        }
    }
}
