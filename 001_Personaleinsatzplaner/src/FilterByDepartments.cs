/*
 * Selects records belonging to any of the given departments, with no date condition. getCache
 * filters rows in memory by department ID, and getSqlWhere builds the equivalent in-clause select.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByDepartments<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAbteilung, new()
    {
        private IEnumerable<BOAbteilung> departments;
        public FilterByDepartments(IEnumerable<BOAbteilung> pDepartments)
        {
            departments = pDepartments;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // An ID set makes each lookup constant-time; an empty department collection yields an
            // empty dictionary.
            var ids = departments.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t => ids.Contains(t.Abteilung.ID)).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The whole table is narrowed only by Abteilung.
            return "select * from " + pContainer.TableName + " where Abteilung in (" + departments.ConvertIdsToSingleString() + ") ";
        }
    }
}
