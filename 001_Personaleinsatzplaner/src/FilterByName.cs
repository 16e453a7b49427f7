/*
 * Selects records whose Bezeichnung equals a caption, with no limit on the number of hits. The
 * in-memory match is an ordinal, case-sensitive string equality.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    /// FilterByName only accepts classes with IDatenfeldBezeichnung
    public class FilterByName<T> : FilterBy<T>
            where T : datenbankKlasse, IDatenfeldBezeichnung, new()
    {
        private string caption;
        public FilterByName(string pCaption)
        {
            caption = pCaption;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The string == operator makes this comparison case-sensitive; it returns every match,
            // not only the first.
            return pToBeFiltered.Cast<T>().Where(t => t.Bezeichnung == caption).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // A null caption becomes an empty literal, and each single quote is doubled, so Bar's
            // is written as 'Bar''s'.
            return "select * from " + pContainer.TableName + " where Bezeichnung = '" + (caption ?? "").Replace("'", "''") + "'";
        }
    }
}
