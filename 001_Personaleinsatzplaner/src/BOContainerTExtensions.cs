/*
 * Extension methods on BOContainer<T> that turn a query (a date, a date range, a list of dates,
 * employees, departments, branches, statuses or an active flag) into a matching filter object.
 * Each one passes that filter with pNoEvents and pPessimisticMode to container.get and returns the
 * Values of the result. Many overloads return an empty sequence before calling container.get when
 * a required list is empty or a required single object is null. Some overloads throw
 * ArgumentException for a null argument instead. The generic constraints limit each overload to
 * record types that expose the data fields its filter reads, such as IDatenfeldDatum or
 * IDatenfeldMitarbeiter.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    public static class BOContainerTExtensions
    {
        /// <summary>
        /// Records within the date range that belong to any of the given employees. An empty
        /// employee list ends the query early with an empty sequence, so the filter is never built.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, IEnumerable<BOMitarbeiter> pEmployees, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
        {
            if (pEmployees.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateEmployees<T>(pStart, pStop, pEmployees), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Only for types derived from BOEinteilungMitarbeiterStunde, and also filtered by the
        /// given overtime type. An empty employee list or a null overtime type both give an empty
        /// sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, IEnumerable<BOMitarbeiter> pEmployees, BOUeberstundentyp pUeberstundentyp, bool pNoEvents = false, bool pPessimisticMode = false) where T : BOEinteilungMitarbeiterStunde, new()
        {
            if (pEmployees.Count() == 0)
                return Enumerable.Empty<T>();
            if (pUeberstundentyp == null)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateEmployeesZuschlagtyp<T>(pStart, pStop, pEmployees, pUeberstundentyp), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Date range, employees and statuses combined. The employee list and the status list must
        /// both be non-empty, otherwise the result is empty without a query.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, IEnumerable<BOMitarbeiter> pEmployees, IEnumerable<BOEinteilungStatus> pStatusses, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, IDatenfeldStatus, new()
        {
            if (pEmployees.Count() == 0)
                return Enumerable.Empty<T>();
            if (pStatusses.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateEmployeesStatusse<T>(pStart, pStop, pEmployees, pStatusses), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Single-day form of the employee query. An empty employee list returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pDate, IEnumerable<BOMitarbeiter> pEmployees, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
        {
            if (pEmployees.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByDateEmployees<T>(pDate, pEmployees), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Date range and statuses with no employee restriction. An empty status list returns an
        /// empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, IEnumerable<BOEinteilungStatus> pStatusses, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldStatus, new()
        {
            if (pStatusses.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateStatusse<T>(pStart, pStop, pStatusses), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// The single employee is wrapped in a one-element list, so this overload reuses the same
        /// filter as the multi-employee status query above. A null employee or an empty status list
        /// gives an empty result.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, BOMitarbeiter pEmployee, IEnumerable<BOEinteilungStatus> pStatusses, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, IDatenfeldStatus, new()
        {
            if (pEmployee == null)
                return Enumerable.Empty<T>();
            if (pStatusses.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateEmployeesStatusse<T>(pStart, pStop, new List<BOMitarbeiter>() { pEmployee }, pStatusses), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// A single employee over a date range, using its own single-employee filter. A null
        /// employee returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, BOMitarbeiter pEmployee, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
        {
            if (pEmployee == null)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateEmployee<T>(pStart, pStop, pEmployee), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// No guard here: FilterByAll is passed straight to container.get.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, new()
        {
            return container.get(new FilterByAll<T>(), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Despite the name, this returns the filter's whole result sequence, not a single element.
        /// </summary>
        public static IEnumerable<T> SelectEFirst<T>(this BOContainer<T> container, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, new()
        {
            return container.get(new FilterByFirst<T>(), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Picks the first record of the active-flag result with FirstOrDefault, so it returns
        /// default(T) when nothing matches.
        /// </summary>
        public static T SelectEFirst<T>(this BOContainer<T> container, bool pAktiv, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAktiv, new()
        {
            return container.get(new FilterByActive<T>(pAktiv), pNoEvents, pPessimisticMode).Values.FirstOrDefault();
        }

        /// <summary>
        /// A null employee returns an empty sequence rather than querying.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, BOMitarbeiter pEmployee, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldMitarbeiter, new()
        {
            if (pEmployee == null)
                return Enumerable.Empty<T>();
            return container.get(new FilterByEmployee<T>(pEmployee), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Both a null list and an empty list return an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, IEnumerable<BOMitarbeiter> pEmployees, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldMitarbeiter, new()
        {
            if (pEmployees == null || pEmployees.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByEmployees<T>(pEmployees), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// A null department returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, BOAbteilung pDepartment, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAbteilung, new()
        {
            if (pDepartment == null)
                return Enumerable.Empty<T>();
            return container.get(new FilterByDepartment<T>(pDepartment), pNoEvents, pPessimisticMode).Values;
        }
        /// <summary>
        /// A null or empty date list returns an empty sequence before any filter is built.
        /// </summary>
        internal static IEnumerable<T> SelectE<T>(this BOContainer<T> container, IEnumerable<DateTime> pDates, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, new()
        {
            if (pDates == null || pDates.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByDates<T>(pDates), pNoEvents, pPessimisticMode).Values;
        }
        /// <summary>
        /// The employees are checked before the dates. If either list is null or empty, the result
        /// is an empty sequence.
        /// </summary>
        internal static IEnumerable<T> SelectE<T>(this BOContainer<T> container, IEnumerable<DateTime> pDates, IEnumerable<BOMitarbeiter> pEmployees, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
        {
            if (pEmployees == null || pEmployees.Count() == 0)
                return Enumerable.Empty<T>();
            if (pDates == null || pDates.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByDatesEmployees<T>(pDates, pEmployees), pNoEvents, pPessimisticMode).Values;
        }
        /// <summary>
        /// Same guard order as above, but with departments in place of employees.
        /// </summary>
        internal static IEnumerable<T> SelectE<T>(this BOContainer<T> container, IEnumerable<DateTime> pDates, IEnumerable<BOAbteilung> pDepartments, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()
        {
            if (pDepartments == null || pDepartments.Count() == 0)
                return Enumerable.Empty<T>();
            if (pDates == null || pDates.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByDatesDepartments<T>(pDates, pDepartments), pNoEvents, pPessimisticMode).Values;
        }
        /// <summary>
        /// Every record whose active flag matches pAktiv; there is no guard.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, bool pAktiv, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAktiv, new()
        {
            return container.get(new FilterByActive<T>(pAktiv), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Unlike the date-range employee overload, a null employee here throws ArgumentException
        /// instead of returning an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pDate, BOMitarbeiter pEmployee, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
        {
            if (pEmployee == null)
                throw new ArgumentException("Es wurde für die Abfrage kein Mitarbeiter ausgewählt");
            return container.get(new FilterByDateEmployee<T>(pDate, pEmployee), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// An empty department list returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, IEnumerable<BOAbteilung> pDepartments, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()
        {
            if (pDepartments.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateDepartments<T>(pStart, pStop, pDepartments), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Only the department list is checked for emptiness. The statuses are handed to the filter
        /// as given.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, IEnumerable<BOAbteilung> pDepartments, IEnumerable<BOEinteilungStatus> pStatusses, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, IDatenfeldStatus, new()
        {
            if (pDepartments.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterBetweenDateDepartmentsStatusse<T>(pStart, pStop, pDepartments, pStatusses), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Active flag plus one department. A null department returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, bool pAktiv, BOAbteilung pDepartment, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldAbteilung, new()
        {
            if (pDepartment == null)
                return Enumerable.Empty<T>();
            return container.get(new FilterByActiveDepartment<T>(pAktiv, pDepartment), pNoEvents, pPessimisticMode).Values;
        }
        /// <summary>
        /// Turns a branch into its departments: every entry of container.Parent.Abteilungen whose
        /// Filiale equals pDepartmentFiliale. Those departments then go, together with the active
        /// flag, to FilterByActiveDepartments. For example, a branch that owns departments A and B
        /// yields records of A or B with the matching flag.
        /// </summary>
        public static IEnumerable<T> SelectE2<T>(this BOContainer<T> container, bool pAktiv, BOFiliale pDepartmentFiliale, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldAbteilung, new()
        {
            if (pDepartmentFiliale == null)
                return Enumerable.Empty<T>();
            // Where is deferred, so Parent.Abteilungen is read when the filter enumerates this
            // sequence, not at this line.
            var pDepartments = container.Parent.Abteilungen.Values.Where(x => x.Filiale == pDepartmentFiliale);
            return container.get(new FilterByActiveDepartments<T>(pAktiv, pDepartments), pNoEvents, pPessimisticMode).Values;
        }
        /// <summary>
        /// Only null stops early here. An empty branch list produces an empty department sequence,
        /// which is still passed to FilterByDepartments; the department-list overload below instead
        /// returns early on an empty list.
        /// </summary>
        public static IEnumerable<T> SelectE2<T>(this BOContainer<T> container, IEnumerable<BOFiliale> pDepartmentFilialen, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAbteilung, new()
        {
            if (pDepartmentFilialen == null)
                return Enumerable.Empty<T>();
            var pDepartments = container.Parent.Abteilungen.Values.Where(x => pDepartmentFilialen.Contains(x.Filiale));
            return container.get(new FilterByDepartments<T>(pDepartments), pNoEvents, pPessimisticMode).Values;
        }
        
        /// <summary>
        /// Filters on the record's own branch field (IDatenfeldFiliale), not via departments. A
        /// null branch returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, bool pAktiv, BOFiliale pFiliale, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAktiv, IDatenfeldFiliale, new()
        {
            if (pFiliale == null)
                return Enumerable.Empty<T>();
            return container.get(new FilterByActiveAgency<T>(pAktiv, pFiliale), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// An empty department list returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, IEnumerable<BOAbteilung> pDepartments, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldAbteilung, new()
        {
            if (pDepartments.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByDepartments<T>(pDepartments), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// An empty branch list returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, IEnumerable<BOFiliale> pAgencies, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldFiliale, new()
        {
            if (pAgencies.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByAgencys<T>(pAgencies), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// A null department throws before the dates are checked. An empty date list then returns
        /// an empty sequence. The department is wrapped in a one-element list so that
        /// FilterByDatesDepartments can be reused.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, List<DateTime> pDates, BOAbteilung pDepartment, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()
        {
            if (pDepartment == null)
                throw new ArgumentException("Es wurde für die Abfrage keine Abteilung ausgewählt");
            if (pDates.Count() == 0)
                return Enumerable.Empty<T>();
            return container.get(new FilterByDatesDepartments<T>(pDates, new List<BOAbteilung>() { pDepartment }), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// Plain date-range query with no guards.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, new()
        {
            return container.get(new FilterBetweenDate<T>(pStart, pStop), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// A null department throws ArgumentException rather than returning an empty sequence.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pStart, DateTime pStop, BOAbteilung pDepartment, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, new()
        {
            if (pDepartment == null)
                throw new ArgumentException("Es wurde für die Abfrage keine Abteilung ausgewählt");
            return container.get(new FilterBetweenDateDepartment<T>(pStart, pStop, pDepartment), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// All records of one day; there is no guard.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pDate, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, new()
        {
            return container.get(new FilterByDate<T>(pDate), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// A null branch throws ArgumentException.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, DateTime pDate, BOFiliale pAgency, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, new()
        {
            if (pAgency == null)
                throw new ArgumentException("Es wurde für die Abfrage keine Filiale ausgewählt");
            return container.get(new FilterByDateAgency<T>(pDate, pAgency), pNoEvents, pPessimisticMode).Values;
        }

        /// <summary>
        /// A null branch throws. The branch is wrapped in a one-element list for
        /// FilterByDatesAgencys, and the date list is passed on without an emptiness check.
        /// </summary>
        public static IEnumerable<T> SelectE<T>(this BOContainer<T> container, List<DateTime> pDates, BOFiliale pAgency, bool pNoEvents = false, bool pPessimisticMode = false) where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, new()
        {
            if (pAgency == null)
                throw new ArgumentException("Es wurde für die Abfrage keine Filiale ausgewählt");
            return container.get(new FilterByDatesAgencys<T>(pDates, new List<BOFiliale>() { pAgency }), pNoEvents, pPessimisticMode).Values;
        }
    }
}
