/*
 * Decides for each query against a BOContainer whether the answer comes from the in-memory cache
 * or from the database. Each filter supplies getCache, a predicate over the container's cached
 * values, and getSqlWhere, a complete select statement. FilterBy.get calls UseCache first. On a
 * miss, getDB runs the SQL through the container's Select, which also evicts cached matches the
 * database no longer returns. updateCacheInfo then records the new coverage in the container: the
 * query text, covered dates, fully loaded employees, employee-date pairs or the whole table. The
 * coverage interfaces (IDatenfeldDatums, IDatenfeldMitarbeiters, IDatenfeldMitarbeitersDatums) let
 * UseCache reuse coverage that other filters recorded.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Time;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Matches one day, branch, employee and task, comparing the last three by ID. It records only
    /// its SQL text after loading. Because it exposes Dates, it is still served from cache once its
    /// single day is in datesFullyCached.
    /// </summary>
    public class FilterByDateAgencyEmployeeTask<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, IDatenfeldMitarbeiter, IDatenfeldAufgabentyp, new()
    {
        private DateTime date;
        private BOFiliale agency;
        private BOMitarbeiter employee;
        private BOAufgabentyp task;
        private HashSet<DateTime> datums;

        public FilterByDateAgencyEmployeeTask(DateTime pDate, BOFiliale pAgency, BOMitarbeiter pEmployee, BOAufgabentyp pTask)
        {
            // Dropping the time part makes the equality test in getCache and the day-only SQL
            // literal refer to the same calendar day.
            date = pDate.Date;
            agency = pAgency;
            task = pTask;
            employee = pEmployee;
        }

        /// <summary>
        /// Expects Filiale, Mitarbeiter and Aufgabe to be set on every cached element, since each
        /// one is dereferenced for its ID.
        /// </summary>
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Datum == date &&
                t.Filiale.ID == agency.ID &&
                t.Mitarbeiter.ID == employee.ID &&
                t.Aufgabe.ID == task.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Dates are written as a four-digit year, month and day with no separators. IDs are
            // inserted as numbers.
            return "select * from " + pContainer.TableName +
                " where Datum = '" + date.ToString("yyyyMMdd") + "'" +
                " and Filiale = " + agency.ID + " " +
                " and Mitarbeiter = " + employee.ID + " " +
                " and Aufgabe = " + task.ID;
        }

        /// <summary>
        /// Built lazily as a one-element set. UseCache uses it to test day coverage.
        /// </summary>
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

    /// <summary>
    /// Matches elements whose Mitarbeiter is contained in the given employees, using BOMitarbeiter
    /// equality. Coverage, however, is recorded by employee ID.
    /// </summary>
    public class FilterByEmployees<T> : FilterBy<T>, IDatenfeldMitarbeiters where T : datenbankKlasse, IDatenfeldMitarbeiter, new()
    {
        public IEnumerable<BOMitarbeiter> Mitarbeiters { get; private set; }

        public FilterByEmployees(IEnumerable<BOMitarbeiter> pEmployees)
        {
            // The sequence is kept as passed and is enumerated again in getCache, getSqlWhere,
            // updateCacheInfo and UseCache.
            Mitarbeiters = pEmployees;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                Mitarbeiters.Contains(t.Mitarbeiter)).ToDictionary(p => p.ID);
        }

        /// <summary>
        /// After a database load, each employee ID is marked fully cached. Any later filter
        /// exposing those employees through IDatenfeldMitarbeiters is then answered from cache. The
        /// ContainsKey guard prevents a duplicate-key exception on repeated loads.
        /// </summary>
        protected override void updateCacheInfo(BOContainer<T> pContainer)
        {
            base.updateCacheInfo(pContainer);
            foreach (BOMitarbeiter mitarbeiter in Mitarbeiters)
            {
                if (!pContainer.employeesFullyChached.ContainsKey(mitarbeiter.ID))
                {
                    pContainer.employeesFullyChached.Add(mitarbeiter.ID, mitarbeiter);
                }
            }
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Mitarbeiter in (" + Mitarbeiters.ConvertIdsToSingleString() + ") ";
        }
    }

    /// <summary>
    /// Matches by status ID. Only the exact SQL text is recorded, so only an identical query or
    /// full coverage reuses the cache.
    /// </summary>
    public class FilterByStatus<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldStatus, new()
    {
        private BOEinteilungStatus status;

        public FilterByStatus(BOEinteilungStatus pStatus)
        {
            status = pStatus;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Status.ID == status.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Status = " + status.ID + " ";
        }
    }

    /// <summary>
    /// Matches an inclusive day range [start, stop]. Both bounds are clamped into the supported
    /// date range before use.
    /// </summary>
    public class FilterBetweenDate<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, new()
    {
        private DateTime start;
        private DateTime stop;
        private HashSet<DateTime> datums;

        public FilterBetweenDate(DateTime pStart, DateTime pStop)
        {
            start = pStart.Date;
            stop = pStop.Date;

            // Each bound is clamped on its own. A start after stop is left as is, which makes
            // getCache return nothing and updateCacheInfo add no days.
            if (start < statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                start = statischeVariablen.SUPPORTED_DATETIME_MIN;
            }
            else if (start > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                start = statischeVariablen.SUPPORTED_DATETIME_MAX;
            }

            if (stop < statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                stop = statischeVariablen.SUPPORTED_DATETIME_MIN;
            }
            else if (stop > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                stop = statischeVariablen.SUPPORTED_DATETIME_MAX;
            }
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Datum >= start &&
                t.Datum <= stop).ToDictionary(p => p.ID);
        }

        /// <summary>
        /// Adds every day from start to stop inclusive. A three-day span adds three entries, which
        /// later lets FilterByDate or any sub-range over those days use the cache.
        /// </summary>
        protected override void updateCacheInfo(BOContainer<T> pContainer)
        {
            base.updateCacheInfo(pContainer);
            for (DateTime d = start; d <= stop; d = d.AddDays(1))
            {
                pContainer.datesFullyCached.Add(d);
            }
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Both comparisons are inclusive, matching the >= and <= in getCache.
            return "select * from " + pContainer.TableName +
                " where Datum >= '" + start.ToString("yyyyMMdd") + "'" +
                " and Datum <= '" + stop.ToString("yyyyMMdd") + "' ";
        }

        /// <summary>
        /// Built lazily by the date helper and used only for the coverage test in UseCache.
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
    /// Matches a day range within one department by ID. There is no clamping and no day coverage is
    /// recorded, but its Dates still let it be served from cache when every day is already covered.
    /// </summary>
    public class FilterBetweenDateDepartment<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()
    {
        private DateTime start;
        private DateTime stop;
        private BOAbteilung department;
        private HashSet<DateTime> datums;

        public FilterBetweenDateDepartment(DateTime pStart, DateTime pStop, BOAbteilung pDepartment)
        {
            start = pStart.Date;
            stop = pStop.Date;
            department = pDepartment;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Datum >= start &&
                t.Datum <= stop &&
                t.Abteilung.ID == department.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Datum >= '" + start.ToString("yyyyMMdd") + "'" +
                " and Datum <= '" + stop.ToString("yyyyMMdd") + "'" +
                " and  Abteilung = " + department.ID + " ";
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
    /// Matches a day range for one employee. It exposes three coverage views (dates, the employee,
    /// and employee-to-dates) so UseCache can reuse any of them. After a load it records only the
    /// employee-date pairs.
    /// </summary>
    public class FilterBetweenDateEmployee<T> : FilterBy<T>, IDatenfeldDatums, IDatenfeldMitarbeiters, IDatenfeldMitarbeitersDatums
        where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
    {
        private DateTime start;
        private DateTime stop;
        private BOMitarbeiter employee;
        private HashSet<DateTime> datums;
        private List<BOMitarbeiter> employees;
        private Dictionary<BOMitarbeiter, IEnumerable<DateTime>> mitarbeitersDatums;

        public FilterBetweenDateEmployee(DateTime pStart, DateTime pStop, BOMitarbeiter pEmployee)
        {
            start = pStart.Date;
            stop = pStop.Date;
            employee = pEmployee;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // No Cast is needed here, because the value collection already yields T.
            return pToBeFiltered.Where(x => x.Mitarbeiter.ID == employee.ID &&
                x.Datum >= start && x.Datum <= stop).ToDictionary(x => x.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Datum >= '" + start.ToString("yyyyMMdd") + "' and Datum <= '" + stop.ToString("yyyyMMdd") + "' and " +
                " Mitarbeiter = " + employee.ID + " ";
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

        /// <summary>
        /// A lazily built one-element list, so the employee-ID coverage test in UseCache also
        /// applies to this filter.
        /// </summary>
        public IEnumerable<BOMitarbeiter> Mitarbeiters
        {
            get
            {
                if (employees == null)
                {
                    employees = new List<BOMitarbeiter>() { employee };
                }
                return employees;
            }
        }

        public Dictionary<BOMitarbeiter, IEnumerable<DateTime>> MitarbeitersDatums
        {
            get
            {
                if (mitarbeitersDatums == null)
                {
                    // Every employee is mapped to the same date sequence.
                    // AddToEmployeesCachedPerDate copies it into a per-employee set or merges it
                    // into the existing one.
                    mitarbeitersDatums = Mitarbeiters.ToDictionary(x => x, x => Dates.AsEnumerable());
                }
                return mitarbeitersDatums;
            }
        }

        /// <summary>
        /// Does not mark dates or employees as fully covered: only these employees on these days
        /// are known to be loaded.
        /// </summary>
        protected override void updateCacheInfo(BOContainer<T> pContainer)
        {
            base.updateCacheInfo(pContainer);
            pContainer.AddToEmployeesCachedPerDate(MitarbeitersDatums);
        }
    }

    /// <summary>
    /// Same as FilterBetweenDateEmployee, but for a set of employees, all sharing one day range.
    /// </summary>
    public class FilterBetweenDateEmployees<T> : FilterBy<T>, IDatenfeldDatums, IDatenfeldMitarbeiters, IDatenfeldMitarbeitersDatums
        where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
    {
        private DateTime start;
        private DateTime stop;
        private IEnumerable<BOMitarbeiter> employees;
        private HashSet<DateTime> datums;
        private Dictionary<BOMitarbeiter, IEnumerable<DateTime>> mitarbeitersDatums;

        public FilterBetweenDateEmployees(DateTime pStart, DateTime pStop, IEnumerable<BOMitarbeiter> pEmployees)
        {
            start = pStart.Date;
            stop = pStop.Date;
            employees = pEmployees;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Collects the IDs into a set once, so each element is tested by ID without scanning
            // the employee sequence again.
            var ids = employees.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Datum >= start &&
                t.Datum <= stop &&
                ids.Contains(t.Mitarbeiter.ID)).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Datum >= '" + start.ToString("yyyyMMdd") + "'" +
                " and Datum <= '" + stop.ToString("yyyyMMdd") + "'" +
                " and  Mitarbeiter in (" + employees.ConvertIdsToSingleString() + ") ";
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

        public IEnumerable<BOMitarbeiter> Mitarbeiters
        {
            get
            {
                return employees;
            }
        }

        public Dictionary<BOMitarbeiter, IEnumerable<DateTime>> MitarbeitersDatums
        {
            get
            {
                if (mitarbeitersDatums == null)
                {
                    // ToDictionary throws if the sequence holds the same BOMitarbeiter twice.
                    mitarbeitersDatums = Mitarbeiters.ToDictionary(x => x, x => Dates.AsEnumerable());
                }
                return mitarbeitersDatums;
            }
        }

        protected override void updateCacheInfo(BOContainer<T> pContainer)
        {
            base.updateCacheInfo(pContainer);
            pContainer.AddToEmployeesCachedPerDate(MitarbeitersDatums);
        }
    }

    /// <summary>
    /// Base of all filters: subclasses define the in-memory predicate and the SQL, and this class
    /// chooses between cache and database and keeps the coverage bookkeeping.
    /// </summary>
    public abstract class FilterBy<T> where T : datenbankKlasse, new()
    {
        public abstract Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered);
        public abstract string getSqlWhere(BOContainer<T> pContainer);

        /// <summary>
        /// Order matters here. The cached matches are taken before Select runs, because Select
        /// removes each returned ID from that dictionary and evicts whatever is left from the
        /// container. Coverage is recorded only after Select has returned, so a failing query
        /// records nothing.
        /// </summary>
        private Dictionary<int, T> getDB(BOContainer<T> pContainer, bool noEvents)
        {
            string sqlWhere = getSqlWhere(pContainer);
            var cachedValue = getCache(pContainer.Values);
            var result = pContainer.Select(sqlWhere, cachedValue, noEvents);
            updateCacheInfo(pContainer);
            return result;
        }

        /// <summary>
        /// Stores the exact SQL text, so a later filter producing the same statement is answered
        /// from cache.
        /// </summary>
        protected virtual void updateCacheInfo(BOContainer<T> pContainer)
        {
            pContainer.sqlQueriesCached.Add(getSqlWhere(pContainer));
        }

        /// <summary>
        /// pessimistic skips every cache check and always reads from the database. pNoEvents is
        /// passed on to Select to suppress change events.
        /// </summary>
        public Dictionary<int, T> get(bool pNoEvents, bool pessimistic, BOContainer<T> pContainer)
        {
            Dictionary<int, T> result;

            if (UseCache(pessimistic, pContainer))
            {
                result = getCache(pContainer.Values);
            }
            else
            {
                result = getDB(pContainer, noEvents: pNoEvents);
            }
            return result;
        }

        /// <summary>
        /// Tries each kind of coverage in turn, and the first one that applies wins. Example: a
        /// FilterBetweenDate over three days, with only two of them in datesFullyCached, fails the
        /// date test. It implements neither employee interface, so it returns false and the query
        /// goes to the database.
        /// </summary>
        private bool UseCache(bool pessimistic, BOContainer<T> pContainer)
        {
            if (!pessimistic)
            {
                if (pContainer.everythingChached)
                {
                    return true;
                }
                string sqlWhere = getSqlWhere(pContainer);

                if (pContainer.sqlQueriesCached.Contains(sqlWhere))
                {
                    return true;
                }
                if (this is IDatenfeldDatums datums && datums.Dates.All(x => pContainer.datesFullyCached.Contains(x)))
                {
                    return true;
                }
                // All is true for an empty employee sequence, so a filter over no employees is
                // always answered from cache.
                if (this is IDatenfeldMitarbeiters mitarbeiters && mitarbeiters.Mitarbeiters.All(x => pContainer.employeesFullyChached.ContainsKey(x.ID)))
                {
                    return true;
                }
                // Every employee needs an entry whose recorded days include all requested days,
                // that is, the set difference must be empty.
                if (this is IDatenfeldMitarbeitersDatums mitarbeiterDatums && mitarbeiterDatums.MitarbeitersDatums.All(x =>
                {
                    if (pContainer.employeesChachedPerDate.ContainsKey(x.Key))
                    {
                        HashSet<DateTime> chached = pContainer.employeesChachedPerDate[x.Key];
                        if (x.Value.Except(chached).Count() == 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }))
                {
                    return true;
                }
            }
            // Reached when pessimistic is true or no kind of coverage applies.
            return false;
        }
    }

    /// <summary>
    /// Matches on the Aktiv flag. In SQL the flag is written as the quoted literal 1 or 0.
    /// </summary>
    public class FilterByActive<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAktiv, new()
    {
        private bool active;

        public FilterByActive(bool pAktive)
        {
            active = pAktive;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Aktiv == active).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Aktiv = '" + (active == true ? 1 : 0) + "'";
        }
    }

    /// <summary>
    /// Combines the Aktiv flag with a branch ID. Only the SQL text is recorded as coverage.
    /// </summary>
    public class FilterByActiveAgency<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldFiliale, new()
    {
        private bool active;
        BOFiliale agency;

        public FilterByActiveAgency(bool pAktive, BOFiliale pAgency)
        {
            active = pAktive;
            agency = pAgency;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Aktiv == active &&
                t.Filiale.ID == agency.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Aktiv = '" + (active == true ? 1 : 0) + "' and " +
                "Filiale = " + agency.ID;
        }
    }

    /// <summary>
    /// Combines the Aktiv flag with a department ID. Only the SQL text is recorded as coverage.
    /// </summary>
    public class FilterByActiveDepartment<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldAbteilung, new()
    {
        private bool active;
        BOAbteilung department;

        public FilterByActiveDepartment(bool pAktive, BOAbteilung pDepartment)
        {
            active = pAktive;
            department = pDepartment;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Aktiv == active &&
                t.Abteilung.ID == department.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Aktiv = '" + (active == true ? 1 : 0) + "' and " +
                "Abteilung = " + department.ID;
        }
    }

    /// <summary>
    /// Unlike the other branch filter, this one skips elements with no Filiale instead of
    /// dereferencing them.
    /// </summary>
    public class FilterByAgency<T> : FilterBy<T> where T : datenbankKlasse, IDatenfeldFiliale, new()
    {
        private BOFiliale agency;

        public FilterByAgency(BOFiliale pAgency)
        {
            agency = pAgency;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Filiale != null && t.Filiale.ID == agency.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Filiale = " + agency.ID;
        }
    }

    /// <summary>
    /// Selects the whole table. After one database load, everythingChached makes every
    /// non-pessimistic filter on this container use the cache until Clear resets it.
    /// </summary>
    public class FilterByAll<T> : FilterBy<T> where T : datenbankKlasse, new()
    {
        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Copies every cached value, keyed by ID.
            return pToBeFiltered.ToDictionary(p => p.ID);
        }

        protected override void updateCacheInfo(BOContainer<T> pContainer)
        {
            base.updateCacheInfo(pContainer);
            pContainer.everythingChached = true;
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName;
        }
    }

    /// <summary>
    /// Matches a single day. After loading, that day counts as fully covered for any later
    /// date-based filter.
    /// </summary>
    public class FilterByDate<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, new()
    {
        private DateTime date;
        private HashSet<DateTime> datums;

        public FilterByDate(DateTime pDate)
        {
            date = pDate.Date;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            return pToBeFiltered.Cast<T>().Where(t =>
                t.Datum == date).ToDictionary(p => p.ID);
        }

        protected override void updateCacheInfo(BOContainer<T> pContainer)
        {
            base.updateCacheInfo(pContainer);
            // Recording the day lets FilterBetweenDate ranges built only from covered days skip
            // the database.
            pContainer.datesFullyCached.Add(date);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            return "select * from " + pContainer.TableName +
                " where Datum = '" + date.ToString("yyyyMMdd") + "'";
        }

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
