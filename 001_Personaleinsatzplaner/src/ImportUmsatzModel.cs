/*
 * Holds one employee's converted sales figures for a date, agency and department, with Sales
 * rounded to two decimals on every assignment. UpdateExistingDebugging runs the import again over
 * sales already stored: it sums the stored records per date, agency and employee into flat lines,
 * converts them with ImportUmsatzConverter and persists whatever the conversion returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class ImportUmsatzModel
    {
        private decimal sales;
        public DateTime Date { get; set; }
        public BOFiliale Agency { get; set; }
        public BOAbteilung Department { get; set; }
        public BOMitarbeiter Employee { get; set; }
        /// <summary>
        /// Rounds half away from zero, e.g. 12.345 becomes 12.35 and -12.345 becomes -12.35.
        /// </summary>
        public decimal Sales { get => sales; set => sales = Math.Round(value, 2, MidpointRounding.AwayFromZero); }
        public int ItemCount { get; set; }
        public int ReceiptCount { get; set; }
        public int NewCustomersCount { get; set; }
        public decimal? TotalHour { get; set; }

        public ImportUmsatzModel Clone()
        {
            // Shallow copy: the agency, department and employee references are shared with the
            // original.
            return this.MemberwiseClone() as ImportUmsatzModel;
        }

        public static ReportImportUmsatzModel UpdateExistingDebugging(DatenZentrum pDatasource, DateTime pStart, DateTime pStop, bool pDoNotMoveOutsideAgency /* when ma could not be found somehow */, bool pDeleteOld)
        {
            // Loads every stored sales record and filters by date in memory; both bounds are
            // inclusive.
            var mViewer = pDatasource.Mitarbeiterumsaetze.get(new FilterByAll<BOMitarbeiterumsatz>(), true, true).Values.Where(x => x.Datum >= pStart && x.Datum <= pStop).ToList();

            var data = new List<SimpleLine>();

            // Records with the same date, agency and employee collapse into one line, e.g. two
            // records with sales of 100 and 50 become one line with 150.
            var groupedMa = mViewer.GroupBy(x => new { x.Datum, x.ParentFiliale, x.Mitarbeiter }).ToList();
            for (int i = 0; i < groupedMa.Count(); i++)
            {
                var entry = groupedMa[i];
                // Uses -1 for the agency (unless pDoNotMoveOutsideAgency keeps the stored one) and
                // for both department ids, the same marker ImportUmsatzTable uses for absent
                // department columns; Row is the group index.
                data.Add(new SimpleLine()
                {
                    AgencyId = pDoNotMoveOutsideAgency ? entry.Key.ParentFiliale.ID : -1,
                    Date = entry.Key.Datum,
                    EmployeeId = entry.Key.Mitarbeiter.ID,
                    ItemCount = entry.Sum(y => y.Teile),
                    NewCustomersCount = entry.Sum(y => y.NeuKunden),
                    Sales = entry.Sum(y => y.Umsatz),
                    ReceiptCount = entry.Sum(y => y.Bons),
                    Row = i,
                    DepartmentId = -1,
                    DepartmentTypeId = -1
                });
            }

            var converter = new ImportUmsatzConverter(pDatasource, data);

            var import = converter.GenerateFromSimple();
            // Differing values are replaced rather than added here.
            var persistance = new ImportUmsatzPersistance(pDatasource, import.Ergebnis, pDeleteOld, false);
            persistance.Update();

            return import;
        }
    }
}
