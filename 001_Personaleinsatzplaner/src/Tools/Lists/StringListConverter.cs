using System;
using System.Collections.Specialized;
using System.Linq;

namespace Tools.Lists
{
    /// <summary>
    /// A StringCollection as one text with a separator, and back.
    /// </summary>
    public static class StringListConverter
    {
        public static string convertToString(StringCollection liste, string trennzeichen)
        {
            return liste == null ? string.Empty : string.Join(trennzeichen, liste.Cast<string>());
        }

        /// <summary>
        /// Empty parts are dropped, so an empty text gives an empty collection.
        /// </summary>
        public static StringCollection convertToStringCollection(this string text, string trennzeichen)
        {
            var result = new StringCollection();
            if (!string.IsNullOrEmpty(text))
                result.AddRange(text.Split(new[] { trennzeichen }, StringSplitOptions.RemoveEmptyEntries));
            return result;
        }
    }
}
