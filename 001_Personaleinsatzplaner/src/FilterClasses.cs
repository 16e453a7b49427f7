/*
 * Filter objects for BOContainer<T> items. Each one offers two forms of the same criteria:
 * getCache filters values already held in memory, and getSqlWhere builds a full select statement
 * on the container's table. The range filters cut their bounds to the date part in the
 * constructor. They also expose the inclusive set of days through Dates, which is built on first
 * read and then reused.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Personaleinsatzplaner.Interface;
using System.Dynamic;
using System.Data.SqlClient;
using Tools;
using System.Data.SqlTypes;

namespace Personaleinsatzplaner
{
    #region Filterklassen

    /// <summary>
    /// Keeps items dated from start to stop inclusive whose department ID and status ID are both in
    /// the given lists.
    /// </summary>
    public class FilterBetweenDateDepartmentsStatusse<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, IDatenfeldStatus, new()
    {
        DateTime start;
        DateTime stop;

        IEnumerable<BOAbteilung> departments;

        IEnumerable<BOEinteilungStatus> statusse;

        HashSet<DateTime> datums;

        public FilterBetweenDateDepartmentsStatusse(DateTime pStart, DateTime pStop, IEnumerable<BOAbteilung> pDepartments, IEnumerable<BOEinteilungStatus> pStatusse)
        {
            start = pStart.Date;
            stop = pStop.Date;

            departments = pDepartments;

            statusse = pStatusse;
        }

        public override Dictionary<int,T> getCache(Dictionary<int,T>.ValueCollection pToBeFiltered)
        {
            // The ID sets turn the per-item membership checks into hash lookups.
            var ids = departments.Select(x => x.ID).ToHashSet();

            var statIds = statusse.Select(x => x.ID).ToHashSet();

            var qry = from p
                      in pToBeFiltered.Cast<T>()
                      where p.Datum >= start && p.Datum <= stop && ids.Contains(p.Abteilung.ID) && statIds.Contains(p.Status.ID)
                      select p;

            // Keyed by ID; ToDictionary throws if two items share an ID.
            return qry.ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // An empty list becomes "in (NULL)", which matches no rows in SQL, just as an empty ID
            // set matches nothing in memory.
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and  Abteilung in (" + (departments.Any() ? departments.ConvertIdsToSingleString(",") : "NULL") + ") and  Status in (" + (statusse.Any() ? statusse.ConvertIdsToSingleString(",") : "NULL") + ") ";
        }


        public HashSet<DateTime> Dates
        {
            get
            {
                // Dates is built on first read and cached for all later reads.
                if (datums == null)
                {
                    datums = Tools.Time.Day.getDatesBetweenDatesHashed(start, stop);
                }
                return datums;
            }
        }


    }
    
    /// <summary>
    /// Keeps hour entries on days in the range that belong to the given employees and have the
    /// given surcharge type, with both compared by ID.
    /// </summary>
    public class FilterBetweenDateEmployeesZuschlagtyp<T> : FilterBy<T>, IDatenfeldDatums where T : BOEinteilungMitarbeiterStunde, new()
    {
        DateTime start;
        DateTime stop;

        BOUeberstundentyp zuschlagtyp;

        IEnumerable<BOMitarbeiter> mitarbeiter;

        HashSet<DateTime> datums;

        public FilterBetweenDateEmployeesZuschlagtyp(DateTime pStart, DateTime pStop, IEnumerable<BOMitarbeiter> pMitarbeiter, BOUeberstundentyp pZuschlagtyp)
        {
            start = pStart.Date;
            stop = pStop.Date;

            zuschlagtyp = pZuschlagtyp;

            mitarbeiter = pMitarbeiter;
        }

        public override Dictionary<int,T> getCache(Dictionary<int,T>.ValueCollection pToBeFiltered)
        {
            var maIds = mitarbeiter.Select(x => x.ID).ToHashSet();

            var qry = from p
                      in pToBeFiltered.Cast<T>()
                      where Dates.Contains(p.Datum) && p.UeberstundenTyp.ID == zuschlagtyp.ID && maIds.Contains(p.Mitarbeiter.ID)
                      select p;

            return qry.ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and Mitarbeiter in (" + mitarbeiter.ConvertIdsToSingleString(",") + ") and  UeberstundenTyp = " + zuschlagtyp.ID.ToString();
        }


        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    datums = Tools.Time.Day.getDatesBetweenDatesHashed(start, stop);
                }
                return datums;
            }
        }


    }

    /// <summary>
    /// Range filter by status only, with no department condition.
    /// </summary>
    public class FilterBetweenDateStatusse<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldStatus, new()
    {
        DateTime start;
        DateTime stop;

        IEnumerable<BOEinteilungStatus>  statusse;
        
        HashSet<DateTime> datums;

        public FilterBetweenDateStatusse(DateTime pStart, DateTime pStop, IEnumerable<BOEinteilungStatus> pStatusse)
        {
            start = pStart.Date;
            stop = pStop.Date;
            
            statusse = pStatusse;
        }

        public override Dictionary<int,T> getCache(Dictionary<int,T>.ValueCollection pToBeFiltered)
        {
            var statIds = statusse.Select(x => x.ID).ToHashSet();
            var qry = from p
                      in pToBeFiltered.Cast<T>()
                      where Dates.Contains(p.Datum) && statIds.Contains(p.Status.ID)
                      select p;

            return qry.ToDictionary(p => p.ID);
        }

        public override string getSqlWhere( BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and Status in (" + statusse.ConvertIdsToSingleString(",") + ") ";
        }


        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    datums = Tools.Time.Day.getDatesBetweenDatesHashed(start, stop);
                }
                return datums;
            }
        }

    }

    /// <summary>
    /// Keeps entries of the given employees that are dated before that employee's Eintrittinfirma.
    /// </summary>
    public class FilterByDateBeforeEmployeeEntry<T> : FilterBy<T>  where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
    {
        private HashSet<BOMitarbeiter> employees;

        public FilterByDateBeforeEmployeeEntry(HashSet<BOMitarbeiter> pEmployees)
        {
            employees = pEmployees;
        }

        public override Dictionary<int,T> getCache(Dictionary<int,T>.ValueCollection pToBeFiltered)
        {
            var qry = from p
                      in pToBeFiltered.Cast<T>()
                      where employees.Contains(p.Mitarbeiter) && p.Datum < p.Mitarbeiter.Eintrittinfirma
                      select p;

            return qry.ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The main table is aliased so that only its columns are returned; the join supplies
            // Eintrittinfirma for the comparison.
            return @"select maintable.* from " + pContainer.TableName + @" as maintable
left join " +  Program.Stamm.Mitarbeiter.TableName +@" mitarbeitertable on maintable.Mitarbeiter = mitarbeitertable.ID
where mitarbeitertable.ID in (" + string.Join(", ", employees.Select(x => x.ID)) + ") AND maintable.Datum < mitarbeitertable.Eintrittinfirma";
        }

    }


    /// <summary>
    /// Single-day filter for a set of employees.
    /// </summary>
    public class FilterByDateEmployees<T> : FilterBy<T>  where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
        {

            public DateTime Date { get; private set; }

            private IEnumerable<BOMitarbeiter> employees;

            public FilterByDateEmployees(DateTime pDate, IEnumerable<BOMitarbeiter> pEmployees)
            {
                // Date is stored as given, without being cut to the date part, and getCache
                // compares it for exact equality with Datum.
                Date = pDate;
                employees = pEmployees;
            }

            public override Dictionary<int,T> getCache(Dictionary<int,T>.ValueCollection pToBeFiltered)
            {
                var ids = employees.Select(x => x.ID).ToHashSet();

                var qry = from p
                          in pToBeFiltered.Cast<T>()
                          where Date == p.Datum && ids.Contains(p.Mitarbeiter.ID)
                          select p;

                return qry.ToDictionary(p => p.ID);
            }

            public override string getSqlWhere(BOContainer<T> pContainer)
            {
                // SQL compares Datum with the day written as yyyyMMdd.
                return "select * from " + pContainer.TableName + " where Datum = '" + Date.ToString("yyyyMMdd") + "' and  Mitarbeiter in (" + employees.ConvertIdsToSingleString(",") + ") ";
            }



        }

    #endregion
}
