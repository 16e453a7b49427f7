/*
 * Joins the IDs of the records into one string, with a comma as the default separator. For
 * example, IDs 3, 7 and 9 give "3,7,9".
 */
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public static class DatenbankKlasseEnumeralbeExtensions
    {
        public static string ConvertIdsToSingleString<T>(this IEnumerable<T> dbliste, string seperator = ",") where T : datenbankKlasse
        {
            return string.Join(seperator, dbliste.Select(x => x.ID));
        }
    }
}
