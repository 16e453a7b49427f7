/*
 * Selects records for one employee within an inclusive day range, limited to a set of departments.
 * getCache filters rows already held in memory and getSqlWhere builds the matching select
 * statement; both use the fields set in the constructor. The range ends are cut to midnight so
 * that comparisons work on whole days. Dates is computed from the range on first read and then
 * cached.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner
{
    public class FilterBetweenDateDepartmentsEmployee<T> : FilterBy<T>, IDatenfeldDatums
            where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, IDatenfeldMitarbeiter, new()
    {
        private DateTime start;
        private DateTime stop;
        private List<BOAbteilung> departments;
        private BOMitarbeiter employee;

        public FilterBetweenDateDepartmentsEmployee(DateTime pStart, DateTime pStop, List<BOAbteilung> pDepartments, BOMitarbeiter pEmployee)
        {
            start = pStart.Date;
            stop = pStop.Date;
            departments = pDepartments;
            employee = pEmployee;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The department IDs are collected into a set once, so each row costs one hash lookup;
            // if no departments are given, nothing matches.
            var ids = departments.Select(x => x.ID).ToHashSet();

            // The employee is matched with == on the object itself, while the department is
            // matched through its ID.
            return pToBeFiltered.Cast<T>().Where(t => t.Datum >= start && t.Mitarbeiter == employee && t.Datum <= stop && ids.Contains(t.Abteilung.ID)).ToDictionary(p => p.ID);

        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The employee ID is appended as an unquoted number, and the dates as quoted yyyyMMdd
            // strings.
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and "
                        + " Abteilung in (" + departments.ConvertIdsToSingleString() + ") and "
                        + " Mitarbeiter = " + employee.ID.ToString();
        }

        private HashSet<DateTime> datums;
        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    // Lazily filled once, since start and stop are fixed for the filter's
                    // lifetime.
                    datums = Tools.Time.Day.getDatesBetweenDatesHashed(start, stop);
                }
                return datums;
            }
        }
    }
}
