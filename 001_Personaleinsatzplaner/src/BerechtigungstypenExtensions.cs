/*
 * Builds German error text for a refused action. The text has one sentence naming the action,
 * quoted when a name is given, then a second line naming the required permission as rendered by
 * the enum type converter for Berechtigungstypen.
 */
using System.ComponentModel;

namespace Personaleinsatzplaner
{
    static class BerechtigungstypenExtensions
    {
        public static string GetFullErrorMessage(this Berechtigungstypen Berechtigung)
        {
            // Passing null gives the generic sentence with no action name in it.
            return GetFullErrorMessage(Berechtigung,null);
        }

        public static string GetFullErrorMessage(this Berechtigungstypen Berechtigung,string Aktionsbezeichnung)
        {
            string erfordert = string.Format("Sie benötigen folgende Berechtigung: {1}", Aktionsbezeichnung, new Tools.Enums.EnumTypeConverter(typeof(Berechtigungstypen)).ConvertToString(Berechtigung));
            return getNiceErrorMesssage(Aktionsbezeichnung) + "\n" + erfordert;

        }

        private static string getNiceErrorMesssage(string Aktionsbezeichnung)
        {
            // A null or empty name drops the quoted part, giving "Sie können die Aktion leider
            // nicht ausführen."
            string zusatzLext = string.IsNullOrEmpty(Aktionsbezeichnung) ? string.Empty : string.Format("'{0}' ", Aktionsbezeichnung);
            return "Sie können die Aktion " + zusatzLext + "leider nicht ausführen.";

        }

    }
}
