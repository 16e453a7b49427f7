using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Personaleinsatzplaner.Interface;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Selects records of one calendar day at one branch, either from items already held in memory
    /// (getCache) or through a SQL statement (getSqlWhere). Dates exposes the single covered day
    /// through IDatenfeldDatums.
    /// </summary>
    public class FilterByDateAgency<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, new()

    {
        /// <summary>
        /// Holds only the date part, because the constructor drops the time of day. Both getCache
        /// and getSqlWhere use this midnight value.
        /// </summary>
        private DateTime date;
        private BOFiliale agency;
        /// <summary>
        /// Created on the first read of Dates and reused afterwards, so every later caller gets the
        /// same set instance.
        /// </summary>
        private HashSet<DateTime> datums;
        public FilterByDateAgency(DateTime pDate, BOFiliale pAgency)
        {
            date = pDate.Date;
            agency = pAgency;

        }
        /// <summary>
        /// Keeps items whose Datum equals date exactly and whose Filiale has the same ID as agency.
        /// The result is keyed by item ID, and ToDictionary throws if two kept items share an ID.
        /// </summary>
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t => t.Datum == date && t.Filiale.ID == agency.ID).ToDictionary(p=>p.ID);
        }
        /// <summary>
        /// Returns a complete select statement rather than only a where clause. The date is written
        /// as a quoted yyyyMMdd literal, so 5 March 2024 becomes '20240305', and the branch ID is
        /// appended unquoted as a number.
        /// </summary>
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from "+ pContainer.TableName+" where Datum = '"+date.ToString("yyyyMMdd")+"' and Filiale = "+agency.ID.ToString();
        }

        /// <summary>
        /// Always a one-element set holding date.
        /// </summary>
        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    datums = new HashSet<DateTime> { date };

                }
                return datums;
            }
        }

    }

    /// <summary>
    /// Selects records that belong to one department, matched by department ID.
    /// </summary>
    public class FilterByDepartment<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAbteilung, new()

    {
        BOAbteilung department;
        public FilterByDepartment(BOAbteilung pDepartment)
        {
            department = pDepartment;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The null check runs before the ID comparison, so items without an Abteilung are
            // skipped instead of being dereferenced.
            return pToBeFiltered.Cast<T>().Where(t => t.Abteilung != null && t.Abteilung.ID == department.ID).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Compares the Abteilung column with the department ID as an unquoted number.
            return "select * from " + pContainer.TableName + " where Abteilung = " + department.ID.ToString();
        }

    }

    /// <summary>
    /// Selects records by active flag and department type together.
    /// </summary>
    public class FilterByActiveDepartmenttype<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldAbteilungstyp, new()

    {
        bool active;
        BOAbteilungstyp departmenttyp;
        public FilterByActiveDepartmenttype(bool pAktive, BOAbteilungstyp pDepartmenttyp)
        {
            active = pAktive;
            departmenttyp = pDepartmenttyp;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Both conditions must hold. AbteilungsTyp is dereferenced for every item, with no
            // null check as in FilterByDepartment.
            return pToBeFiltered.Cast<T>().Where(t => t.Aktiv == active && t.AbteilungsTyp.ID == departmenttyp.ID).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The boolean is sent as the quoted text '1' for true and '0' for false.
            return "select * from " + pContainer.TableName + " where Aktiv = '" + (active ? (1) : (0)).ToString() + "' and AbteilungsTyp = " + departmenttyp.ID.ToString();
        }

    }

    /// <summary>
    /// Selects records with the given active flag whose branch is in a given set of branches.
    /// </summary>
    public class FilterByActiveAgencies<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldFiliale, new()

    {
        bool active;
        /// <summary>
        /// Stored as the enumerable passed in and enumerated again on each call to getCache or
        /// getSqlWhere.
        /// </summary>
        IEnumerable<BOFiliale> agencies;
        public FilterByActiveAgencies(bool pAktive, IEnumerable<BOFiliale> pAgencies)
        {
            active = pAktive;
            agencies = pAgencies;
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Building an ID set first turns each membership test into a hash lookup instead of a
            // scan over the branches. For example, branches with IDs 3 and 7 give {3, 7}, and an
            // item at branch 7 passes when its active flag also matches.
            HashSet<int> ids = agencies.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t => t.Aktiv == active && ids.Contains(t.Filiale.ID)).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // ConvertIdsToSingleString with "," supplies the ID list inside the IN clause, so the
            // database condition compares the same branch IDs as the in-memory filter.
            return "select * from " + pContainer.TableName + " where Aktiv = '" + (active ? (1) : (0)).ToString() + "' and Filiale in (" + agencies.ConvertIdsToSingleString(",") + ") ";
        }

    }

    /// <summary>
    /// Selects records linked to one training, matched by training ID.
    /// </summary>
    public class FilterByTraining<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldTraining, new()

    {
        BOTraining training;
        public FilterByTraining(BOTraining pTraining)
        {
            training = pTraining;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t => t.Training.ID == training.ID).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Training = " + training.ID.ToString();
        }

    }

    /// <summary>
    /// Selects records whose date is in a given set and whose status is among given statuses.
    /// </summary>
    public class FilterByDatesStatusse<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldStatus, new()

    {
        /// <summary>
        /// Built once in the constructor from the dates passed in, with duplicates collapsing in
        /// the set. Unlike the single-date filters, the constructor does not cut these dates to
        /// their date part.
        /// </summary>
        public HashSet<DateTime> Dates { get; private set; }
        IEnumerable<BOEinteilungStatus> statusse;
        public FilterByDatesStatusse(IEnumerable<DateTime> pDates, IEnumerable<BOEinteilungStatus> pStatusse)
        {
            Dates = pDates.ToHashSet();
            statusse = pStatusse;
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            HashSet<int> ids = statusse.Select(x => x.ID).ToHashSet();

            // A record is kept only when its Datum is contained in Dates, meaning exact DateTime
            // equality, and its Status ID is among the status IDs.
            return pToBeFiltered.Cast<T>().Where(t => Dates.Contains(t.Datum) && ids.Contains(t.Status.ID)).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Dates and status IDs are both sent as IN lists. The text of the date list comes from
            // Tools.Sql.Converter.convertDateListToString.
            return "select * from " + pContainer.TableName + " where Datum in (" + Tools.Sql.Converter.convertDateListToString(Dates) + ") and  Status in (" + statusse.ConvertIdsToSingleString(",") + ") ";
        }
    }

    /// <summary>
    /// Works like FilterByActiveAgencies but matches the department instead of the branch.
    /// </summary>
    public class FilterByActiveDepartments<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldAbteilung, new()

    {
        bool active;
        IEnumerable<BOAbteilung> departments;
        public FilterByActiveDepartments(bool pAktive, IEnumerable<BOAbteilung> pDepartments)
        {
            active = pAktive;
            departments = pDepartments;
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            HashSet<int> ids = departments.Select(x => x.ID).ToHashSet();
            // Abteilung is dereferenced for every item, unlike FilterByDepartment, which skips
            // items without one.
            return pToBeFiltered.Cast<T>().Where(t => t.Aktiv == active && ids.Contains(t.Abteilung.ID)).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Aktiv = '" + (active ? (1) : (0)).ToString() + "' and Abteilung in (" + departments.ConvertIdsToSingleString(",") + ") ";
        }

    }

    /// <summary>
    /// Selects records of given employees with given statuses inside a date range that includes
    /// both ends.
    /// </summary>
    public class FilterBetweenDateEmployeesStatusse<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldStatus, IDatenfeldMitarbeiter, new()
    {
        DateTime start;
        DateTime stop;
        IEnumerable<BOEinteilungStatus> statusse;
        IEnumerable<BOMitarbeiter> mitarbeiter;
        private HashSet<DateTime> datums;
        /// <summary>
        /// Takes any number of employees. The other constructor wraps one employee in a list, so
        /// both forms run through the same code afterwards.
        /// </summary>
        public FilterBetweenDateEmployeesStatusse(DateTime pStart, DateTime pStop,IEnumerable<BOMitarbeiter> pMitarbeiter, IEnumerable<BOEinteilungStatus> pStatusse)
        {
            start = pStart.Date;
            stop = pStop.Date;
            statusse = pStatusse;
            mitarbeiter = pMitarbeiter;
    }
        /// <summary>
        /// Single-employee form. It stores a one-element list so that getCache and getSqlWhere
        /// treat it exactly like the list form.
        /// </summary>
        public FilterBetweenDateEmployeesStatusse(DateTime pStart, DateTime pStop, BOMitarbeiter pMitarbeiter, IEnumerable<BOEinteilungStatus> pStatusse)
        {
            start = pStart.Date;
            stop = pStop.Date;
            statusse = pStatusse;
            mitarbeiter = new List<BOMitarbeiter> { pMitarbeiter };
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            HashSet<int> statIds = statusse.Select(x => x.ID).ToHashSet();
            HashSet<int> maIds = mitarbeiter.Select(x => x.ID).ToHashSet();
            // Date membership is checked against Dates, the set built from start and stop, not
            // against the two bounds directly. The in-memory result therefore depends on which
            // days getDatesBetweenDatesHashed puts into that set.
            return pToBeFiltered.Cast<T>().Where(t => Dates.Contains(t.Datum) && statIds.Contains(t.Status.ID) && maIds.Contains(t.Mitarbeiter.ID)).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The database side uses inclusive >= and <= bounds in yyyyMMdd form, plus IN lists
            // for employees and statuses.
            return "select * from " + pContainer.TableName + " where Datum >= '"+start.ToString("yyyyMMdd")+"' and Datum <= '"+stop.ToString("yyyyMMdd")+"' and Mitarbeiter in ("+mitarbeiter.ConvertIdsToSingleString(",")+") and  Status in (" + statusse.ConvertIdsToSingleString(",") + ") ";
        }
        /// <summary>
        /// Computed on first read by passing start and stop to
        /// Tools.Time.Day.getDatesBetweenDatesHashed, then kept in datums for later reads.
        /// </summary>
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
    /// Selects one department's records on one day and is built the same way as FilterByDateAgency.
    /// </summary>
    public class FilterByDateDepartment<T> : FilterBy<T> , IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()

    {
        DateTime date;
        BOAbteilung department;
        private HashSet<DateTime> datums;
        public FilterByDateDepartment(DateTime pDate, BOAbteilung pDepartment)
        {
            date = pDate.Date;
            department = pDepartment;
            
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Datum must equal the midnight value in date, and Abteilung is dereferenced for every
            // item.
            return pToBeFiltered.Cast<T>().Where(t => t.Datum == date && t.Abteilung.ID == department.ID).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Date as a quoted yyyyMMdd literal, department ID as an unquoted number.
            return "select * from "+ pContainer.TableName +" where Datum = '"+date.ToString("yyyyMMdd")+ "' and Abteilung = "+department.ID.ToString();
        }

        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    datums = new HashSet<DateTime> { date };
                
                }
                return datums;
            }
        }

    }

        /// <summary>
        /// Abstract type that declares only the in-memory filtering step, with no SQL counterpart.
        /// No class in this file derives from it.
        /// </summary>
        public abstract class SFilter<T> where T : datenbankKlasse, new()
    {
        public abstract Dictionary<int, T> getCache(Dictionary<int,T>.ValueCollection pToBeFiltered);


    }

    /// <summary>
    /// Selects at most one record, whatever its fields contain.
    /// </summary>
    public class FilterByFirst<T> : FilterBy<T> where T : datenbankKlasse, new()

    {

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // For an empty collection the empty dictionary is returned. Otherwise the first item
            // in the collection's enumeration order is added under its own ID.
            Dictionary<int, T> tmpResult = new Dictionary<int, T>();
            if (pToBeFiltered.Count > 0) {
                tmpResult.Add(pToBeFiltered.First().ID, pToBeFiltered.First());
            }


            return tmpResult;
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Has no where clause at all: Top(1) asks the database for a single row of the table.
            return "select Top(1) *  from " + pContainer.TableName;
        }
    }

    /// <summary>
    /// Selects records whose branch is in a given set, with no date or active condition.
    /// </summary>
    public class FilterByAgencys<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldFiliale, new()

    {
        
        IEnumerable<BOFiliale> agencies;
        public FilterByAgencys(IEnumerable<BOFiliale> pAgencies)
        {
            agencies = pAgencies;

        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The same ID-set approach as FilterByActiveAgencies, but only the branch is tested.
            HashSet<int> ids = agencies.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t => ids.Contains(t.Filiale.ID)).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Filiale in (" + agencies.ConvertIdsToSingleString(",") + ") ";
        }

    }

    /// <summary>
    /// Selects one employee's records on one day.
    /// </summary>
    public class FilterByDateEmployee<T> : FilterBy<T> , IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
    {
        DateTime date;
        BOMitarbeiter employee;
        private HashSet<DateTime> datums;
        public FilterByDateEmployee(DateTime pDate, BOMitarbeiter pEmployee)
        {
            date = pDate.Date;
            employee = pEmployee;
          
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Datum must equal the midnight value in date, and the employee is compared by ID.
            return pToBeFiltered.Cast<T>().Where(t => t.Datum == date && t.Mitarbeiter.ID == employee.ID).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Datum = '" + date.ToString("yyyyMMdd") + "' and  Mitarbeiter = " + employee.ID.ToString()+ " ";
        }

        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    datums = new HashSet<DateTime> { date };
                  
                }
                return datums;
            }
        }
    }

    /// <summary>
    /// Selects records on any of a set of dates and, after loading, records those dates in the
    /// container's fully-cached set.
    /// </summary>
    public class FilterByDates<T> : FilterBy<T> , IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, new()
    {
        public HashSet<DateTime> Dates {get;private set;}
        public FilterByDates(IEnumerable<DateTime> pDates)
        {
            Dates = pDates.ToHashSet();
            
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>  Dates.Contains(t.Datum) ).ToDictionary(p => p.ID);
        }
        /// <summary>
        /// The base bookkeeping runs first, then every date of this filter is added to
        /// pContainer.datesFullyCached. This filter has no condition other than the date, so each
        /// listed day is loaded with all of its records.
        /// </summary>
        protected override void updateCacheInfo(BOContainer<T> pContainer)
        {
            base.updateCacheInfo(pContainer);
            foreach (var item in Dates)
            {
                pContainer.datesFullyCached.Add(item);
            }
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            string tmpSelect = "select * from " + pContainer.TableName 
                + " where ";
            // When Tools.Time.Day.HasNoBreaks returns true for Dates, a single range from the
            // smallest to the largest date replaces the list. For example, 1, 2 and 3 May 2024
            // become Datum >= '20240501' and Datum <= '20240503'. Otherwise each date is listed in
            // an IN clause.
            if (Tools.Time.Day.HasNoBreaks(Dates)) {
                tmpSelect += "Datum >= '"+Dates.Min().ToString("yyyyMMdd")+"' and Datum <= '"+Dates.Max().ToString("yyyyMMdd")+"'";
            }
            else
            {
                tmpSelect += "Datum in (" + Tools.Sql.Converter.convertDateListToString(Dates) + ") ";
            }
            return tmpSelect;
            

        }

    }
    /// <summary>
    /// Selects records in an inclusive date range that carry the given confirmed flag.
    /// </summary>
    public class FilterBetweenDateConfirmed<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldBestaetigt, new()

    {
        DateTime start;
        DateTime stop;
        bool confirmed;
        private HashSet<DateTime> datums;
        public FilterBetweenDateConfirmed(DateTime pStart, DateTime pStop, bool pConfirmed)
        {
            start = pStart.Date;
            stop = pStop.Date;
            confirmed = pConfirmed;
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Here the range check compares Datum with start and stop directly, so getCache does
            // not depend on Dates.
            return pToBeFiltered.Cast<T>().Where(t => t.Datum >= start && t.Datum <= stop && t.Bestaetigt == confirmed).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Bestaetigt is sent as the quoted text '1' or '0', like the active flags in the other
            // filters.
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and  Bestaetigt = '" + (confirmed ? (1) : (0)).ToString() + "' ";
        }
        /// <summary>
        /// Exposes the covered days to IDatenfeldDatums users; getCache does not read it.
        /// </summary>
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
    /// Selects records of one branch in an inclusive date range.
    /// </summary>
    public class FilterBetweenDateAgency<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, new()

    {
        DateTime start;
        DateTime stop;
        BOFiliale agency;
        private HashSet<DateTime> datums;
        public FilterBetweenDateAgency(DateTime pStart, DateTime pStop, BOFiliale pAgency)
        {
            start = pStart.Date;
            stop = pStop.Date;
            agency = pAgency;
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Range and branch are checked directly on each item, without Dates.
            return pToBeFiltered.Cast<T>().Where(t => t.Datum >= start && t.Datum <= stop && t.Filiale.ID == agency.ID).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and  Filiale = " + agency.ID.ToString() + " ";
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
    /// Works like FilterBetweenDateAgency but for a set of branches.
    /// </summary>
    public class FilterBetweenDateAgencys<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, new()

    {
        DateTime start;
        DateTime stop;
        IEnumerable<BOFiliale> agencys;
        private HashSet<DateTime> datums;
        public FilterBetweenDateAgencys(DateTime pStart, DateTime pStop, IEnumerable<BOFiliale> pAgencys)
        {
            start = pStart.Date;
            stop = pStop.Date;
            agencys = pAgencys;
        }
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The branch IDs are collected once per call, and each item is then tested against the
            // range bounds and the set.
            HashSet<int> ids = agencys.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t => t.Datum >= start && t.Datum <= stop && ids.Contains(t.Filiale.ID)).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and  Filiale in (" + agencys.ConvertIdsToSingleString(",") + ") ";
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
    /// Selects all records of one employee and exposes that employee through Mitarbeiters.
    /// </summary>
    public class FilterByEmployee<T> : FilterBy<T>, IDatenfeldMitarbeiters where T : datenbankKlasse, IDatenfeldMitarbeiter, new()

    {
        BOMitarbeiter employee;
        /// <summary>
        /// Stays null until Mitarbeiters is first read.
        /// </summary>
        List<BOMitarbeiter> employees;
        public FilterByEmployee(BOMitarbeiter pEmployee)
        {
            employee = pEmployee;
            
        }

        
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // The null check runs first, so items without a Mitarbeiter are skipped.
            return pToBeFiltered.Cast<T>().Where(t => t.Mitarbeiter != null && t.Mitarbeiter.ID == employee.ID).ToDictionary(p => p.ID);
        }
        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName + " where Mitarbeiter = " + employee.ID.ToString() + " ";
        }

        /// <summary>
        /// On first read, wraps the single employee in a one-element list, and returns that same
        /// list on every later read.
        /// </summary>
        public IEnumerable<BOMitarbeiter> Mitarbeiters
        {
            get
            {
                if (employees == null)
                {
                    employees = new List<BOMitarbeiter> { employee };

                }
                return employees;
            }
        }
    }
}
