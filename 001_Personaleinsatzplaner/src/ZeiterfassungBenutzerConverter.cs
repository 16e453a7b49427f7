/*
 * Converts between users of type T, their IDs and their display strings the same way as
 * DatenbankKlassenConverter, resolving against the DatenZentrum of a DbContext or else
 * Program.Stamm, but without the department case. Its pick list holds only users flagged as
 * time-recording users and is read from Program.Stamm.Benutzer whatever the context. The list is
 * exclusive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using Microsoft.VisualBasic;

namespace Personaleinsatzplaner
{
    public class ZeiterfassungBenutzerConverter<T> : TypeConverter where T : datenbankKlasse, new()
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            if (sourceType == typeof(Int32))
                return true;
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(T))
                return true;
            if (destinationType == typeof(Int32))
                return true;
            if (destinationType == typeof(string))
                return true;
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null input yields null before any lookup.
            if (value == default)
                return default;
            DatenZentrum newV;
            if (context is DbContext datenZnt)
            {
                newV = datenZnt.DatenbankZentrum;
            }
            else { newV = Program.Stamm; }
            // The container for T supplies both the lookup by ID and the cached objects compared
            // by ToString.
            var container = newV.TypContainerSetMapping[typeof(T)];
            if (value is string)
            {
                // An empty string means no selection and returns null.
                if ((string)value == string.Empty)
                    return null;

                string v = (string)value;

                // The first object whose ToString equals the text exactly is returned, so
                // duplicate names resolve to the first one found; text with no match throws below.
                foreach (object asObject in container.getAllCachedAsObjects())
                    if (asObject.ToString() == v)
                        return asObject;

                throw new KeyNotFoundException("Für Objektbezeichnung " + v + " wurde kein passendes Objekt gefunden in " + container.ContainerName);
            }
            else if (value is int)
                return container.getCachedAsObject((int)value);

            throw new NotImplementedException("Unerwartete Ausnahme beim Convertieren eines BOs");
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == default)
                return default;
            if (destinationType == typeof(T))
                return ((T)value).ToString();
            // The int form is the ID, which ConvertFrom's int branch looks up again.
            if (destinationType == typeof(int))
                return ((T)value).ID;
            if (destinationType == typeof(string))
                return ((T)value).ToString();
            // Other destination types yield null instead of throwing.
            return default;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // OrderByDescending on the bool puts users whose Mitarbeiter is active before inactive
            // ones, then sorts by the Mitarbeiter's text. OfType<T> drops entries that are not T,
            // so for a T unrelated to the user type the list is empty.
            return new StandardValuesCollection(Program.Stamm.Benutzer.Values.Where(x => x.IsZeiterfassungsUser).OrderByDescending(x => x.Mitarbeiter.Aktiv).ThenBy(x => x.Mitarbeiter.ToString()).OfType<T>().ToList());
        }


        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True makes the list the complete set of allowed values.
            return true;
        }

        /// <summary>
        /// Reveals a value indicating whether this object supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }

}
