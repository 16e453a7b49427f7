/*
 * Converts between business objects of type T, their integer IDs and their display strings, and
 * supplies the pick list of allowed values for T. ConvertFrom resolves a string or ID against the
 * cached container for T, taken from a data center chosen by the context. ConvertTo turns an
 * object back into its string or ID. Both share AbteilungToStringInklFil, so a department written
 * out as text can be read back. GetStandardValues draws its list from GetStandardWerte, which
 * always reads Program.Stamm whatever the context, and the exclusive flag makes that list the full
 * set of choices.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;


namespace Personaleinsatzplaner
{
    /// <summary>
    /// T must derive from datenbankKlasse, which supplies the ID returned by ConvertTo; its
    /// ToString is the text that ConvertFrom matches against.
    /// </summary>
    public class DatenbankKlassenConverter<T> : TypeConverter where T : datenbankKlasse, new()
    {
        /// <summary>
        /// Only strings (display text) and Int32 values (IDs) are accepted; these are the two input
        /// kinds ConvertFrom handles.
        /// </summary>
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
            // A null input yields null before any data center or container lookup happens.
            if (value == default)
                return default;
            DatenZentrum newV;
            // A DbContext carries its own DatenZentrum, so a caller can resolve against a data
            // center other than the global Program.Stamm; any other context, including null, falls
            // back to Program.Stamm.
            if (context is DbContext datenZnt)
    {
        newV = datenZnt.DatenbankZentrum;
    }
    else { newV = Program.Stamm; }

    // The container for T supplies both the lookup by ID and the cached objects searched by
    // display text.
    var container = newV.TypContainerSetMapping[typeof(T)];
            if (value is string)
            {
                // An empty string means no selection and returns null instead of searching.
                if ((string)value == string.Empty)
                    return null;

                string v = (string) value;

                // Departments are first matched against the filiale-prefixed form that ConvertTo
                // writes for them; for example, an Abteilung shown as Kasse in a Filiale with ID 7
                // matches 7\Kasse. Plain department text is still accepted by the general search
                // below.
                if (typeof(T) == typeof(BOAbteilung))
                {
                    foreach (BOAbteilung abt in newV.Abteilungen.Values)
                        if (AbteilungToStringInklFil(abt) == v)
                            return abt;
                }

                // The first cached object whose ToString equals the text wins, so duplicate
                // display names always resolve to the first one found; the == comparison is
                // ordinal and case-sensitive.
                foreach (object asObject in container.getAllCachedAsObjects())
                    if (asObject.ToString() == v)
                        return asObject;

                // Text with no match is an error rather than null, so unknown text never quietly
                // clears a value.
                throw new KeyNotFoundException("Für Objektbezeichnung " + v + " wurde kein passendes Objekt gefunden in " + container.ContainerName);
            }
            else if (value is int)
                return container.getCachedAsObject((int)value);

            // Reached only for inputs other than string and int, which CanConvertFrom already
            // rejects.
            throw new NotImplementedException("Unerwartete Ausnahme beim Convertieren eines BOs");
        }

        /// <summary>
        /// Builds the department text as the Filiale ID, a backslash, then the department's own
        /// ToString; ConvertFrom and ConvertTo both use it, so this string round-trips.
        /// </summary>
        public String AbteilungToStringInklFil(BOAbteilung a)
        {
            return $"{a.Filiale.ID}\\{a}";
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Null converts to null for every destination type.
            if (value == default)
                return default;
            if (destinationType == typeof(T))
                return ((T)value).ToString();
            // The int form is the object's ID, the same key that ConvertFrom's int branch looks
            // up.
            if (destinationType == typeof(int))
                return ((T)value).ID;
            if (destinationType == typeof(string))
            {
                // Departments get the filiale prefix, which gives equal department names in
                // filialen with different IDs different strings.
                if (value is BOAbteilung a)
                {
                    return AbteilungToStringInklFil(a);
                }
                return ((T)value).ToString();
            }

            // Any other destination type yields null instead of throwing.
            return default;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list ignores the context, so it always reflects Program.Stamm, even when
            // ConvertFrom resolves against another data center.
            return new StandardValuesCollection(GetStandardWerte());
        }

        /// <summary>
        /// Picks the Program.Stamm collection matching T by exact type. Most branches keep only
        /// active entries sorted by Bezeichnung. Tagessatz, AufgabeInFiliale, Normalstunden,
        /// Feiertag, Training, Besetzungsprofil, the three Oeffnungszeit types and Benutzer skip
        /// the active filter, and some of these sort by priority, date or start time instead.
        /// OfType&lt;T&gt; turns the typed values into T.
        /// </summary>
        public List<T> GetStandardWerte()
        {
            if (typeof(T) == typeof(BOAufgabentyp))
                return Program.Stamm.Aufgabentypen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOBenutzertyp))
                return Program.Stamm.Benutzergruppen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOStatustyp))
                return Program.Stamm.Statustypen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOUeberstundentyp))
                return Program.Stamm.Ueberstundentypen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOTagessatz))
                return Program.Stamm.Tagessaetze.Values.OrderBy(x => x.Prioritaet).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOAufgabeInFiliale))
                return Program.Stamm.AufgabenInFilialen.Values.OrderBy(x => x.Filiale).ThenBy(x => x.Aufgabe).OfType<T>().ToList();
            else if (typeof(T) == typeof(BONormalstunden))
                return Program.Stamm.Normalstunden.Values.OrderBy(x => x.Mitarbeiter).ThenBy(x=>x.DatumStart).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOBeschaeftigungstyp))
                return Program.Stamm.Beschaeftigungstypen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOMitarbeiter))
                return Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOEinteilungStatus))
                return Program.Stamm.Statusse.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOAbteilung))
                return Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv).OrderBy(x => x.Filiale).ThenBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOFiliale))
                return Program.Stamm.Filialen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOAbteilungstyp))
                return Program.Stamm.Abteilungstypen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOFirma))
                return Program.Stamm.Firmen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOZeitstempelRegel))
                return Program.Stamm.ZeitstempelRegelungen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BORegion))
                return Program.Stamm.Regionen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOFeiertag))
                return Program.Stamm.Feiertage.Values.OrderBy(x => x.Datum).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOBeliebtheitstyp))
                return Program.Stamm.Beliebtheitstypen.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOPlanansichtmodus))
                return Program.Stamm.Plantoolansichtmodi.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(BOTraining))
                return Program.Stamm.Training.Values.OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            else if (typeof(T) == typeof(Besetzungsprofil)) {
                return Program.Stamm.Besetzungsprofile.Values.OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            }else if (typeof(T) == typeof(BOOeffnungszeitRegel)) {
                return Program.Stamm.OeffnungszeitRegeln.Values.OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            }
            else if (typeof(T) == typeof(BOOeffnungszeit))
            {
                return Program.Stamm.Oeffnungszeiten.Values.OrderBy(x => x.Startzeit).OfType<T>().ToList();
            }
            else if (typeof(T) == typeof(BOOeffnungszeitRegelSammlung))
            {
                return Program.Stamm.OeffnungszeitRegelSammlungen.Values.OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            }
            else if (typeof(T) == typeof(BOBenutzer))
            {
                return Program.Stamm.Benutzer.Values.OrderBy(x => x.Mitarbeiter.Aktiv).OfType<T>().ToList();
            }
            else if (typeof(T) == typeof(BOStaatsbuergerschaft))
            {
                return Program.Stamm.Staatsbuergerschaften.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            }
            else if (typeof(T) == typeof(BOAufenthaltstitel))
            {
                return Program.Stamm.Aufenthaltstitel.Values.Where(x => x.Aktiv).OrderBy(x => x.Bezeichnung).OfType<T>().ToList();
            }
            // Types without a branch get null rather than an empty list.
            return default;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // True marks the standard list as the complete set of allowed values.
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
