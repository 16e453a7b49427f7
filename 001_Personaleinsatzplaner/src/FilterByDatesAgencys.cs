/*
 * Selects records whose Datum is one of a given set of days and whose Filiale is in a given list.
 * Both the in-memory filter and the SQL use the Dates set and the Filiale IDs.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByDatesAgencys<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, new()
    {
        public HashSet<DateTime> Dates { get; private set; }

        private List<BOFiliale> agencys;
        public FilterByDatesAgencys(IEnumerable<DateTime> pDates, List<BOFiliale> pAgencys)
        {
            // Duplicate days collapse in the set; the dates are kept as given and not cut to
            // midnight, so matching needs exact DateTime equality.
            Dates = pDates.ToHashSet();
            agencys = pAgencys;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Filiale IDs are hashed once per call; an empty list matches nothing.
            var ids = agencys.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t => Dates.Contains(t.Datum) && ids.Contains(t.Filiale.ID)).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The date set is turned into the in-list text by the shared converter, and the
            // Filiale IDs by ConvertIdsToSingleString.
            return "select * from " + pContainer.TableName + " where Datum in (" + Tools.Sql.Converter.convertDateListToString(Dates) + ") and "
                + " Filiale in (" + agencys.ConvertIdsToSingleString() + ") ";
        }
    }
}
