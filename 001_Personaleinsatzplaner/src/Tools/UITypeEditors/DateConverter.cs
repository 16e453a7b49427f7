using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Tools.UITypeEditors
{
    /// <summary>
    /// Shows a DateTime (or DateTime?) German-style with the weekday name, e.g. "Mo 03.06.2024",
    /// with the time only when it is not midnight. Takes dates like "3.6.24", "03.06.2024",
    /// "3.6." (current year), with or without a weekday in front, and the shortcut words of
    /// DateShortcutDic. An empty text gives null.
    /// </summary>
    public class DateConverter : TypeConverter
    {
        protected static readonly CultureInfo De = CultureInfo.GetCultureInfo("de-DE");

        /// <summary>
        /// Lower-case words for a day relative to today (value: days from today).
        /// </summary>
        public static Dictionary<string, int> DateShortcutDic { get; } = new Dictionary<string, int>
        {
            { "heute", 0 }, { "gestern", -1 }, { "morgen", 1 }, { "vorgestern", -2 }, { "übermorgen", 2 }
        };

        protected virtual string Datumsformat => "ddd dd.MM.yyyy";

        /// <summary>
        /// The date the text stands for, or null when it is none.
        /// </summary>
        public static DateTime? parseString(string s)
        {
            s = (s ?? string.Empty).Trim().ToLower();
            if (s.Length == 0)
                return null;
            if (DateShortcutDic.TryGetValue(s, out int tage))
                return DateTime.Today.AddDays(tage);

            // A leading weekday name ("mo", "montag,", "mo.") is left out: the date decides.
            s = new string(s.SkipWhile(c => !char.IsDigit(c)).ToArray());
            string[] teile = s.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (teile.Length == 0)
                return null;

            string[] dmy = teile[0].Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (dmy.Length < 2 || dmy.Length > 3 || !int.TryParse(dmy[0], out int tag) || !int.TryParse(dmy[1], out int monat))
                return null;
            int jahr = DateTime.Today.Year;
            if (dmy.Length == 3 && (!int.TryParse(dmy[2], out jahr) || jahr < 0))
                return null;
            if (dmy.Length == 3 && dmy[2].Length <= 2)
                jahr += 2000;
            if (monat < 1 || monat > 12 || jahr < 1 || jahr > 9999 || tag < 1 || tag > DateTime.DaysInMonth(jahr, monat))
                return null;

            var datum = new DateTime(jahr, monat, tag);
            if (teile.Length == 2)
            {
                if (!TimeSpan.TryParse(teile[1], De, out TimeSpan zeit) || zeit < TimeSpan.Zero || zeit.TotalDays >= 1)
                    return null;
                datum = datum.Add(zeit);
            }
            return datum;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                    return string.Empty;
                if (value is DateTime dt)
                    return dt.ToString(dt.TimeOfDay == TimeSpan.Zero ? Datumsformat : Datumsformat + " HH:mm", De);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                if (s.Trim().Length == 0)
                {
                    if (LeerWert == null && context?.PropertyDescriptor?.PropertyType == typeof(DateTime))
                        throw new FormatException("Bitte ein Datum eingeben");
                    return LeerWert;
                }
                return parseString(s) ?? throw new FormatException("\"" + s + "\" ist kein gültiges Datum (z.B. 31.12.2024)");
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// What an empty text stands for.
        /// </summary>
        protected virtual object LeerWert => null;
    }

    /// <summary>
    /// DateConverter without the weekday name, e.g. "03.06.2024".
    /// </summary>
    public class DateConverterOhneWochentagName : DateConverter
    {
        protected override string Datumsformat => "dd.MM.yyyy";
    }

    /// <summary>
    /// DateConverter for open-ended dates: DateTime.MaxValue (the day, as the setters keep the date
    /// only) shows as empty, and an empty text gives DateTime.MaxValue.
    /// </summary>
    public class DateConverterDefaultToMax : DateConverter
    {
        protected override object LeerWert => DateTime.MaxValue;

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateTime dt && dt.Date == DateTime.MaxValue.Date)
                return string.Empty;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
