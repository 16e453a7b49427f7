/*
 * Plain data holders for sales import: SimpleLine carries one row's date, ids, optional Stunde and
 * Minute and its sales figures, and ReportImportUmsatzModel pairs MissingEmployeeIds with the
 * ImportUmsatzModel results, of which only Ergebnis starts initialised.
 */
using System;
using System.Collections.Generic;

namespace Personaleinsatzplaner
{
    public class SimpleLine
    {
        public int Row { get; set; }
        public DateTime Date { get; set; }
        public int EmployeeId { get; set; }
        public int AgencyId { get; set; }
        public int DepartmentId { get; set; }

        public int DepartmentTypeId { get; set; }

        public decimal Sales { get; set; }
        public int ItemCount { get; set; }
        public int ReceiptCount { get; set; }
        public int NewCustomersCount { get; set; }

        public int? Stunde { get; set; }
        public int? Minute { get; set; }



    }
    public class ReportImportUmsatzModel
    {
        public HashSet<int> MissingEmployeeIds { get; set; }
        public List<ImportUmsatzModel> Ergebnis = new();
    }
}
