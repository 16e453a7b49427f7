/*
 * Selects records whose Datum is one of a set of days and whose Abteilung is in a given
 * collection. getCache and getSqlWhere apply the same two conditions, one to rows in memory and
 * one in SQL.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByDatesDepartments<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()
    {
        public HashSet<DateTime> Dates { get; private set; }

        private IEnumerable<BOAbteilung> departments;
        public FilterByDatesDepartments(IEnumerable<DateTime> pDates, IEnumerable<BOAbteilung> pDepartments)
        {
            // ToHashSet removes duplicate days and gives constant-time lookups; the time of day is
            // kept, so matches need exact equality.
            Dates = pDates.ToHashSet();
            departments = pDepartments;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The departments are enumerated again on every call, so a lazy sequence passed in is
            // evaluated each time.
            var ids = departments.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t => Dates.Contains(t.Datum) && ids.Contains(t.Abteilung.ID)).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Both lists become comma-joined in-clauses through shared helpers.
            return "select * from " + pContainer.TableName + " where Datum in (" + Tools.Sql.Converter.convertDateListToString(Dates) + ") and "
                + " Abteilung in (" + departments.ConvertIdsToSingleString() + ") ";
        }
    }
}
