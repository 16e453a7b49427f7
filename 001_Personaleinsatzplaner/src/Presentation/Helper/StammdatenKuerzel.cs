/*
 * Derives short labels for employees. Both public builders map each BOMitarbeiter to a string
 * using the prefix-based shortening in uniquify. That shortening keeps the first characters of a
 * value and then adds the first character at which no other value's prefix matches. The
 * eight-character builder picks its format depending on whether all employees share one department
 * or one branch. The initials builder prefers the first letters of first and last name and falls
 * back to shortened names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Presentation.Helper
{
    public class StammdatenKuerzel
    {
        /// <summary>
        /// There are three formats. With one department, the name is shortened to 8 characters.
        /// With one branch, the label is a 2-character department code, "/", and a 5-character name
        /// (at most 8 characters in total). Otherwise, the branch ID and name are joined with "/"
        /// and shortened together. Equal names get equal labels, an empty list yields an empty
        /// result, and the same employee listed twice makes Add throw.
        /// </summary>
        public static Dictionary<BOMitarbeiter, string> createEindeutige8StelligeKuerzel(List<BOMitarbeiter> mL)
        {
            var ausgabe = new Dictionary<BOMitarbeiter, string>();
            var eineDatenbank = mL.Select(x => x.ParentFiliale).Distinct().Count() == 1;
            if (mL.Select(x => x.Abteilung).Distinct().Count() == 1)
            {
                //für alle Abteilungsmitarbeiter
                var uniques = uniquify(mL.Select(x => x.Bezeichnung).ToArray(), 8);
                mL.ForEach(x => ausgabe.Add(x, uniques[x.Bezeichnung]));
            }
            else if (eineDatenbank)
            {
                var uniquesAbt = uniquify(mL.Select(x => x.Abteilung.Bezeichnung).Distinct().ToArray(), 2);
                var uniquesMa = uniquify(mL.Select(x => x.Bezeichnung).ToArray(), 5);
                mL.ForEach(x => ausgabe.Add(x, $"{uniquesAbt[x.Abteilung.Bezeichnung]}/{uniquesMa[x.Bezeichnung]}"));
            }
            else
            {
                var uniquesMa = uniquify(mL.Select(x => $"{x.ParentFiliale.ID}/{x.Bezeichnung}").ToArray(), 8);
                mL.ForEach(x => ausgabe.Add(x, uniquesMa[$"{x.ParentFiliale.ID}/{x.Bezeichnung}"]));
            }

            return ausgabe;
        }

        /// <summary>
        /// Employees are visited in ID order, so lower IDs get first claim on the first-letter
        /// initials. A clash or an empty first or last name falls back to a two-character form of
        /// Bezeichnung, made unique against the names still unassigned and the initials already
        /// given.
        /// </summary>
        public static Dictionary<BOMitarbeiter, string> createMitarbeiterInitialien(List<BOMitarbeiter> mL)
        {
            var ausgabe = new Dictionary<BOMitarbeiter, string>();
            foreach (var ma in mL.OrderBy(x => x.ID).ToList())
            {
                if (ma.Vorname.Length > 0 && ma.Nachname.Length > 0)
                {
                    var candidate = ma.Vorname[0].ToString() + ma.Nachname[0].ToString();
                    if (!ausgabe.ContainsValue(candidate))
                    {
                        ausgabe.Add(ma, candidate);
                    }
                }

                if (!ausgabe.ContainsKey(ma))
                {
                    var newCandidate = uniquify(mL.Except(ausgabe.Keys).Select(x => x.Bezeichnung)
                        .Concat(ausgabe.Values).ToArray(), 2, ma.Bezeichnung);
                    ausgabe.Add(ma, newCandidate);
                }
            }

            return ausgabe;
        }


        /// <summary>
        /// Throws when maxLaenge is below 1. Repeated values are mapped only once, using the result
        /// computed for their first occurrence.
        /// </summary>
        private static Dictionary<string, string> uniquify(string[] values, int maxLaenge)
        {
            if (maxLaenge < 1)
            {
                throw new ArgumentException("maxLaenge darf nicht < 1 sein");
            }

            var ausgabe = new Dictionary<string, string>();
            foreach (var value in values)
            {
                var kurzwert = uniquify(values, maxLaenge, value);
                if (!ausgabe.ContainsKey(value))
                {
                    ausgabe.Add(value, kurzwert);
                }
            }

            return ausgabe;
        }

        /// <summary>
        /// Longer text is cut to maxLaenge − 1 characters followed by "."; for example, "Abteilung"
        /// with 5 gives "Abte.". Null, empty or short text is returned as is.
        /// </summary>
        public static string SimpleTrim(string text, int maxLaenge, bool MitPunktBeenden)
        {
            if (string.IsNullOrEmpty(text) || text.Length <= maxLaenge)
            {
                return text;
            }

            return text.Substring(0, maxLaenge - 1)+ ".";

        }

        /// <summary>
        /// Values that fit are returned unchanged. Otherwise the result is the first maxLaenge − 1
        /// characters plus the character where the prefix first stops matching any other value,
        /// upper-cased unless it is simply the next character. Example with maxLaenge 4: "Mueller"
        /// next to "Muellerin" never becomes unique, so the last pass gives plain "Muel".
        /// "Muellerin" becomes unique at "Muelleri" and gives "MueI".
        /// </summary>
        public static string uniquify(IEnumerable<string> alleValues, int maxLaenge, string mainValue)
        {
            var ausgabe = string.Empty;
            if (mainValue.Length <= maxLaenge)
            {
                ausgabe = mainValue;
            }
            else
            {
                if (maxLaenge > 1)
                {
                    ausgabe = mainValue.Substring(0, maxLaenge - 1);
                }

                for (var i = maxLaenge - 1; i < mainValue.Length && ausgabe.Length < maxLaenge; i++)
                {
                    var substr = mainValue.Substring(0, i + 1);
                    // Except also removes copies of mainValue, so identical names are never
                    // counted as conflicts.
                    if (alleValues.Except(new[] { mainValue })
                            .Where(x => x.StartsWith(substr)).Count() == 0)
                    {
                        ausgabe += (i == maxLaenge - 1 ? mainValue[i] : char.ToUpper(mainValue[i])).ToString();
                    }
                    else if (i + 1 == mainValue.Length) //letzter Durchgang
                    {
                        ausgabe += mainValue[maxLaenge - 1]; //hänge einen weiteren Buchstaben dran
                    }
                }
            }

            return ausgabe;
        }
    }
}
