/*
 * Selects the records of one employee at one Filiale on a single day, either from rows held in
 * memory or through a select statement. The date is cut to midnight in the constructor, so it
 * matches only Datum values stored at midnight of that day. Dates always holds just that one day.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByDateAgencyEmployee<T> : FilterBy<T>, IDatenfeldDatums
        where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldFiliale, IDatenfeldMitarbeiter, new()
    {
        private DateTime date;
        private BOFiliale agency;
        private BOMitarbeiter employee;

        public FilterByDateAgencyEmployee(DateTime pDate, BOFiliale pAgency, BOMitarbeiter pEmployee)
        {
            date = pDate.Date;
            agency = pAgency;
            employee = pEmployee;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Filiale and Mitarbeiter are compared by ID, so different instances of the same
            // entity still match; Datum must equal the stored date exactly.
            return pToBeFiltered.Cast<T>().Where(t => t.Datum == date && t.Filiale.ID == agency.ID && t.Mitarbeiter.ID == employee.ID).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // The date is quoted as yyyyMMdd, and both IDs go in as plain numbers.
            return "select * from " + pContainer.TableName + " where Datum = '" + date.ToString("yyyyMMdd") + "' and Filiale = " + agency.ID.ToString() + "  and Mitarbeiter = " + employee.ID.ToString();
        }

        private HashSet<DateTime> datums;
        public HashSet<DateTime> Dates
        {
            get
            {
                if (datums == null)
                {
                    // A one-element set, created on first read.
                    datums = new HashSet<DateTime>() { date };
                }
                return datums;
            }
        }
    }
}
