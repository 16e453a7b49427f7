/*
 * Converts between lists of ID strings, as held by StartParams, and the business objects in
 * Program.Stamm. The three lookups share one pattern. A null list gives an empty result, each
 * entry is parsed with Convert.ToInt32 and looked up by indexer, and a missing object stops the
 * conversion with an exception naming the ID.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System;

namespace Personaleinsatzplaner.Toolsammlung
{
    internal static class StringListConverter
    {
        /// <summary>
        /// A non-numeric entry throws FormatException from Convert.ToInt32 before any lookup. The
        /// result keeps the input order, including duplicates.
        /// </summary>
        public static List<BOAbteilung> ConvertToAbteilungListe(StringCollection stringliste)
        {
            var result = new List<BOAbteilung>();
            if (stringliste == null)
                return result;
            foreach (string s in stringliste)
            {
                var i = Program.Stamm.Abteilungen[Convert.ToInt32(s)];
                if (i != null)
                    result.Add(i);
                else
                    throw new Exception(string.Format("Es wurde keine Abteilung mit ID {0} gefunden", s));
            }
            return result;
        }

        public static List<BOFiliale> ConvertToFilialeListe(StringCollection stringliste)
        {
            var result = new List<BOFiliale>();
            if (stringliste == null)
                return result;
            foreach (string s in stringliste)
            {
                // StartHelper relies on this exception to report bad gotofiliale values to the
                // user.
                var i = Program.Stamm.Filialen[Convert.ToInt32(s)];
                if (i != null)
                    result.Add(i);
                else
                    throw new Exception(string.Format("Es wurde keine Filiale mit ID {0} gefunden", s));
            }
            return result;
        }

        public static List<BOMitarbeiter> ConvertToMitarbeiterListe(StringCollection stringliste)
        {
            var result = new List<BOMitarbeiter>();
            if (stringliste == null)
                return result;
            foreach (string s in stringliste)
            {
                var i = Program.Stamm.Mitarbeiter[Convert.ToInt32(s)];
                if (i != null)
                    result.Add(i);
                else
                    throw new Exception(string.Format("Es wurde kein Mitarbeiter mit ID {0} gefunden", s));
            }
            return result;
        }

        /// <summary>
        /// Works in the reverse direction: each element is cast to datenbankKlasse and its ID
        /// written as a string. A list holding other types throws InvalidCastException.
        /// </summary>
        public static StringCollection ConvertToStringListe(IEnumerable dbliste)
        {
            var result = new StringCollection();
            if (dbliste == null)
                return result;
            foreach (datenbankKlasse i in dbliste)
            {
                result.Add(i.ID.ToString());
            }
            return result;
        }
    }
}
