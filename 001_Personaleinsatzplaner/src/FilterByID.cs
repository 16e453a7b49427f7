/*
 * Looks up records by their integer ID, both in memory and through a select on the ID column.
 */
using Personaleinsatzplaner.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    // FilterByID will search for, well t.ID == id
    public class FilterByID<T> : FilterBy<T>
        where T : datenbankKlasse, new()
    {
        private int id;
       
        public FilterByID(int pID)
        {
            id = pID;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Filters the collection and keys the result by ID again; if the value collection held
            // several items with this ID, ToDictionary would throw.
            return pToBeFiltered.Cast<T>().Where(t => t.ID == id).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The int is concatenated directly, so the SQL contains a bare number.
            return "select * from " + pContainer.TableName + " where ID = " + id;
        }
    }
}
