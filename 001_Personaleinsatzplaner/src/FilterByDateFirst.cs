/*
 * Finds at most one record whose Datum is a given day. The in-memory path stops at the first
 * match, and the SQL path asks the database for one row with Top(1). Dates holds only that day.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByDateFirst<T> : FilterBy<T>, IDatenfeldDatums
        where T : datenbankKlasse, IDatenfeldDatum, new()
    {
        private DateTime date;

        public FilterByDateFirst(DateTime pDate)
        {
            date = pDate.Date;//um sicher zu gehen
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            Dictionary<int, T> ret = new Dictionary<int, T>();

            //wir suchen nur den ersten aus
            foreach (T ts in pToBeFiltered)
            {
                // Exact equality, so only rows whose Datum lies at midnight of that day can match.
                if (ts.Datum == date)
                {
                    ret.Add(ts.ID, ts);
                    // Stopping after the first hit keeps the result to zero or one entry; which
                    // row counts as first depends on the collection's enumeration order.
                    break;
                }
            }
            return ret;
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Top(1) mirrors the single-hit rule of getCache; without an order by, the database
            // decides which row comes back.
            return "select Top(1) * from " + pContainer.TableName + " where Datum = '" + date.ToString("yyyyMMdd") + "'";
        }


        private HashSet<DateTime> datums;
        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    datums = new HashSet<DateTime>() { date };
                }
                return datums;
            }
        }
    }
}
