/*
 * Selects records whose Datum lies within an inclusive day range and whose Abteilung is in a given
 * set of departments. It does this either over rows already held in memory (getCache) or as a
 * select statement for the container's table (getSqlWhere), and both read the same fields. The
 * constructor cuts both ends of the range to midnight. Dates lists the days of the range and is
 * built only once.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner
{
    public class FilterBetweenDateDepartments<T> : FilterBy<T>, IDatenfeldDatums
        where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()
    {
        private DateTime start;
        private DateTime stop;
        private IEnumerable<BOAbteilung> departments;

        public FilterBetweenDateDepartments(DateTime pStart, DateTime pStop, IEnumerable<BOAbteilung> pDepartments)
        {
            // Cutting to midnight makes the bounds day-based, so a stop passed with a time of day
            // still ends at midnight of that day.
            start = pStart.Date;
            stop = pStop.Date;
            departments = pDepartments;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The IDs go into a set once per call so each Contains check is cheap; an empty
            // department list gives an empty result.
            var ids = departments.Select(x => x.ID).ToHashSet();

            return pToBeFiltered.Cast<T>().Where(t => t.Datum >= start && t.Datum <= stop && ids.Contains(t.Abteilung.ID)).ToDictionary(p => p.ID);

        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Dates are written as quoted eight-digit year-month-day literals with no separators.
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and "
                        + " Abteilung in (" + departments.ConvertIdsToSingleString() + ") ";
        }

        private HashSet<DateTime> datums;
        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    // Built on first read and reused afterwards, because start and stop never
                    // change after construction.
                    datums = Day.getDatesBetweenDatesHashed(start, stop);
                }
                return datums;
            }
        }
    }

}
