/*
 * Converts a Praeferenz value to its display text through one shared EnumTypeConverter built for
 * that enum.
 */
using TC = Tools.Enums;

namespace Personaleinsatzplaner.Enumeration
{
    public static class PraeferenzHelper
    {
        static TC.EnumTypeConverter enumTypeConverter = new TC.EnumTypeConverter(typeof(Praeferenz));

        public static string GetString(Praeferenz praeferenz)
        {
            return enumTypeConverter.ConvertToString(praeferenz); 
        }
    }
}
