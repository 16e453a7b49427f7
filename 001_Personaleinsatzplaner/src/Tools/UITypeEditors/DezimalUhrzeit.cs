using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Personaleinsatzplaner;

namespace Tools.UITypeEditors
{
    /// <summary>
    /// Decimal hours (8.5) and their clock text ("08:30").
    /// </summary>
    internal static class DezimalZeit
    {
        public static string ToText(decimal stunden) => stunden.ToTimeStringRoundedHHmm();

        /// <summary>
        /// "8:30", "-1:15", ":45" as hours:minutes, else a decimal number of hours ("8,5" or
        /// "8.5"); null when the text is neither.
        /// </summary>
        public static decimal? Parse(string s)
        {
            s = (s ?? string.Empty).Trim();
            bool negativ = s.StartsWith("-");
            if (negativ)
                s = s.Substring(1).Trim();
            decimal wert;
            int i = s.IndexOf(':');
            if (i >= 0)
            {
                int stunden = 0;
                if (i > 0 && !int.TryParse(s.Substring(0, i), NumberStyles.None, CultureInfo.InvariantCulture, out stunden))
                    return null;
                if (!int.TryParse(s.Substring(i + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int minuten) || minuten > 59)
                    return null;
                wert = stunden + minuten / 60m;
            }
            else if (!decimal.TryParse(s.Replace(',', '.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out wert))
                return null;
            return negativ ? -wert : wert;
        }

        /// <summary>
        /// Empty text: null for nullable properties, else zero.
        /// </summary>
        public static object Leer(ITypeDescriptorContext context)
        {
            Type t = context?.PropertyDescriptor?.PropertyType;
            return t != null && Nullable.GetUnderlyingType(t) != null ? null : (object)0m;
        }
    }

    /// <summary>
    /// Shows decimal hours as "hh:mm" and takes "hh:mm" (or decimal hours) back, rounded to two
    /// decimal places.
    /// </summary>
    public class DezimalUhrzeitConverter2Digits : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value == null)
                    return string.Empty;
                if (value is decimal d)
                    return DezimalZeit.ToText(d);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                if (s.Trim().Length == 0)
                    return DezimalZeit.Leer(context);
                decimal? d = DezimalZeit.Parse(s);
                if (!d.HasValue)
                    throw new FormatException("\"" + s + "\" ist keine Uhrzeit (z.B. 08:30)");
                return d.Value.RoundTo2Digits();
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Drop-down editor: a text box with the value as text; Enter or closing takes the text,
    /// Escape keeps the old value, and text that does not parse keeps it as well.
    /// </summary>
    public abstract class DezimalTextEditor : UITypeEditor
    {
        protected abstract string ToText(object value);

        /// <summary>
        /// Sets the new value; false when the text does not parse.
        /// </summary>
        protected abstract bool FromText(string text, ITypeDescriptorContext context, out object wert);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var dienst = (IWindowsFormsEditorService)provider?.GetService(typeof(IWindowsFormsEditorService));
            if (dienst == null)
                return value;
            bool abgebrochen = false;
            using (var box = new TextBox { Text = ToText(value), BorderStyle = BorderStyle.None })
            {
                box.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                    {
                        abgebrochen = e.KeyCode == Keys.Escape;
                        e.SuppressKeyPress = true;
                        dienst.CloseDropDown();
                    }
                };
                box.SelectAll();
                dienst.DropDownControl(box);
                return !abgebrochen && FromText(box.Text, context, out object wert) ? wert : value;
            }
        }
    }

    /// <summary>
    /// Edits decimal hours of a clock time as "hh:mm", rounded to two decimal places.
    /// </summary>
    public class DezimalUhrzeitEditor : DezimalTextEditor
    {
        protected override string ToText(object value) => value is decimal d ? DezimalZeit.ToText(d) : string.Empty;

        protected override bool FromText(string text, ITypeDescriptorContext context, out object wert)
        {
            decimal? d = DezimalZeit.Parse(text);
            wert = text.Trim().Length == 0 ? DezimalZeit.Leer(context) : d?.RoundTo2Digits();
            return text.Trim().Length == 0 || d.HasValue;
        }
    }

    /// <summary>
    /// Edits a span of decimal hours as "hh:mm"; it may be negative or longer than a day.
    /// </summary>
    public class DezimalZeitspanneEditor : DezimalTextEditor
    {
        protected override string ToText(object value) => value is decimal d ? DezimalZeit.ToText(d) : string.Empty;

        protected override bool FromText(string text, ITypeDescriptorContext context, out object wert)
        {
            decimal? d = DezimalZeit.Parse(text);
            wert = text.Trim().Length == 0 ? DezimalZeit.Leer(context) : d?.RoundTo4Digits();
            return text.Trim().Length == 0 || d.HasValue;
        }
    }

    /// <summary>
    /// Edits a time in whole minutes: int properties hold the minutes, decimal properties decimal
    /// hours. Takes a number of minutes or "h:mm".
    /// </summary>
    public class DezimalUhrzeitMinutenEditor : DezimalTextEditor
    {
        protected override string ToText(object value)
        {
            if (value is int i) return i.ToString(CultureInfo.InvariantCulture);
            if (value is decimal d) return (d * 60).RoundToInt().ToString(CultureInfo.InvariantCulture);
            return string.Empty;
        }

        protected override bool FromText(string text, ITypeDescriptorContext context, out object wert)
        {
            Type typ = context?.PropertyDescriptor?.PropertyType ?? typeof(int);
            wert = null;
            if (text.Trim().Length == 0)
            {
                if (Nullable.GetUnderlyingType(typ) == null)
                    wert = typ == typeof(decimal) ? (object)0m : 0;
                return true;
            }
            int minuten;
            if (text.Contains(":"))
            {
                decimal? stunden = DezimalZeit.Parse(text);
                if (!stunden.HasValue) return false;
                minuten = (stunden.Value * 60).RoundToInt();
            }
            else if (!int.TryParse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out minuten))
                return false;
            wert = (Nullable.GetUnderlyingType(typ) ?? typ) == typeof(decimal) ? (object)(minuten / 60m).RoundTo4Digits() : minuten;
            return true;
        }
    }
}
