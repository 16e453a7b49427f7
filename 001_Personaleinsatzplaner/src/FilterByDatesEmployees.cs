/*
 * Selects records whose Datum is in a set of days and whose Mitarbeiter is among given employees.
 * The in-memory filter and the SQL statement use the same date set and employee IDs.
 */
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class FilterByDatesEmployees<T> : FilterBy<T>, IDatenfeldDatums where T : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, new()
    {
        public HashSet<DateTime> Dates { get; private set; }

        private IEnumerable<BOMitarbeiter> employees;
        public FilterByDatesEmployees(IEnumerable<DateTime> pDates, IEnumerable<BOMitarbeiter> pEmployees)
        {
            // Days are kept exactly as passed, with duplicates merged; a Datum carrying a
            // different time of day does not match.
            Dates = pDates.ToHashSet();
            employees = pEmployees;
        }

        public override Dictionary<int, T> getCache(Dictionary<int, T>.ValueCollection pToBeFiltered)
        {
            // Employee IDs are hashed per call, so the employees sequence is enumerated once for
            // each filter run.
            var ids = employees.Select(x => x.ID).ToHashSet();
            return pToBeFiltered.Cast<T>().Where(t => Dates.Contains(t.Datum) && ids.Contains(t.Mitarbeiter.ID)).ToDictionary(p => p.ID);
        }

        public override string getSqlWhere(BOContainer<T> pContainer)
        {
            // Employees are matched through an in-clause built from their IDs.
            return "select * from " + pContainer.TableName + " where Datum in (" + Tools.Sql.Converter.convertDateListToString(Dates) + ") and "
                + " Mitarbeiter in (" + employees.ConvertIdsToSingleString() + ") ";
        }
       
    }
}
