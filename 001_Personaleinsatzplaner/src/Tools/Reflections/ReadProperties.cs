using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Tools.Reflections
{
    public static class ReadProperties
    {
        /// <summary>
        /// Name and value of every readable public instance property of the object, sorted by name.
        /// Indexers are never read. The flags leave out the values of interface type, of lists
        /// (any IEnumerable but string), of dates (DateTime, DateTime?) and of other complex
        /// objects (anything but primitives, enums, string, decimal, TimeSpan and Guid).
        /// </summary>
        public static List<KeyValuePair<string, object>> GetInstancePublicPropertyValueInfosSorted(object objekt, bool dontDitIValue, bool dontDitListsValues, bool dontDitDatesValues, bool dontDitComplexObjectsValues)
        {
            var result = new List<KeyValuePair<string, object>>();
            foreach (PropertyInfo p in objekt.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).OrderBy(x => x.Name, StringComparer.Ordinal))
            {
                if (!p.CanRead || p.GetGetMethod() == null || p.GetIndexParameters().Length > 0)
                    continue;
                Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                bool einfach = t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(TimeSpan) || t == typeof(Guid);
                bool datum = t == typeof(DateTime);
                bool liste = t != typeof(string) && typeof(IEnumerable).IsAssignableFrom(t);
                if ((dontDitIValue && t.IsInterface) || (dontDitListsValues && liste) || (dontDitDatesValues && datum)
                    || (dontDitComplexObjectsValues && !einfach && !datum && !liste))
                    continue;
                result.Add(new KeyValuePair<string, object>(p.Name, p.GetValue(objekt, null)));
            }
            return result;
        }
    }
}
