/*
 * Selects the records of one employee in one department on a single day, using the same three
 * values both for the in-memory filter and for the select statement. The constructor drops the
 * time of day from the date. Dates reports only that day.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByDateDepartmentEmployee<T> : FilterBy<T>, IDatenfeldDatums
            where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldAbteilung, IDatenfeldMitarbeiter, new()
    {
        private DateTime date;
        private BOAbteilung department;
        private BOMitarbeiter employee;

        public FilterByDateDepartmentEmployee(DateTime pDate, BOAbteilung pDepartment, BOMitarbeiter pEmployee)
        {
            date = pDate.Date;
            department = pDepartment;
            employee = pEmployee;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Department and employee are compared by ID rather than by reference; Datum must
            // exactly equal the midnight-truncated date.
            return pToBeFiltered.Cast<T>().Where(t => t.Datum == date && t.Abteilung.ID == department.ID && t.Mitarbeiter.ID == employee.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The date becomes a quoted yyyyMMdd literal, and the IDs are appended unquoted.
            return "select * from " + pContainer.TableName + " where Datum = '" + date.ToString("yyyyMMdd") + "' and Abteilung = " + department.ID.ToString() + "  and Mitarbeiter = " + employee.ID.ToString();
        }

        private HashSet<DateTime> datums;
        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    // Created on first access and then reused; it always holds one day.
                    datums = new HashSet<DateTime>() { date };
                }
                return datums;
            }
        }
    }
}
