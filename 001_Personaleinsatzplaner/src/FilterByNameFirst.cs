/*
 * Finds at most one record whose Bezeichnung equals a caption, optionally ignoring case and
 * surrounding spaces. The constructor normalizes the search caption once. getCache applies the
 * same steps to each row's Bezeichnung before comparing, and stops at the first hit. getSqlWhere
 * asks for one row with Top(1), and lowercases the column when ignoreCase is set.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    /// FilterByNameFirst only accepts classes with IDatenfeldBezeichnung
    public class FilterByNameFirst<T> : FilterBy<T>
            where T : datenbankKlasse, IDatenfeldBezeichnung, new()
    {
        private string caption;
        private bool ignoreCase;//ignoriert Gross- und Kleinschreibung
        private bool trim;//leerzeichen am Anfang und Ende werden entfernt

        public FilterByNameFirst(string pCaption, bool pIgnoreCase = true, bool pTrim = false)
        {

            ignoreCase = pIgnoreCase;
            trim = pTrim;
            // Lowercasing happens before trimming. With ignoreCase and trim both true, " Lager "
            // becomes "lager", which then matches a row named "LAGER". A null pCaption throws here
            // whenever either flag is set.
            if (ignoreCase)
            {
                caption = pCaption.ToLower();
            }
            else
            {
                caption = pCaption;
            }
            if (trim)
            {
                caption = caption.Trim();
            }
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            Dictionary<int, T> ret = new Dictionary<int, T>();
            foreach (T t in pToBeFiltered)
            {
                string otherCaption;
                if (ignoreCase)
                {
                    // Each row is normalized exactly like the caption, so both sides of the
                    // comparison use the same rules; a null Bezeichnung throws.
                    otherCaption = t.Bezeichnung.ToLower();
                }
                else
                {
                    otherCaption = t.Bezeichnung;
                }

                if (trim)
                {
                    otherCaption = otherCaption.Trim();
                }

                //wir suchen nur den ersten aus
                if (caption == otherCaption)
                {
                    ret.Add(t.ID, t);
                    // Only the first match in enumeration order is kept, so the result has zero or
                    // one entry.
                    break;
                }
            }
            return ret;
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The caption was already lowercased in the constructor when ignoreCase is set; the
            // quotes are doubled here so it fits inside the literal.
            string escapedCaption = (caption ?? "").Replace("'", "''");
            if (ignoreCase)
            {
                // lower() on the column lets the database comparison ignore case, matching the
                // lowercased caption.
                return "select Top(1) * from " + pContainer.TableName + " where lower(Bezeichnung) = '" + escapedCaption + "'";
            }
            return "select Top(1) * from " + pContainer.TableName + " where Bezeichnung = '" + escapedCaption + "'";
        }
    }
}
