/*
 * Drives a sales import end to end: a subclass supplies flat lines, which are sorted by agency,
 * department type, department, employee and date, turned into import models by
 * ImportUmsatzConverter, and then written by ImportUmsatzPersistance one date at a time. Progress
 * and error messages from both stages go into the shared ImportReport. Persistence runs only when
 * the conversion left neither an exception nor errors there.
 */
using Personaleinsatzplaner.Aktionen;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    /// <summary>Basisklasse für die Umsatzimporte</summary>
    public abstract class ImportUmsatzAction : ImportAction
    {
        public bool DeleteOld { get; set; }

        /// <summary>
        /// Passed unchanged to every ImportUmsatzPersistance created in ExecuteImpl; unlike
        /// DeleteOld it cannot be changed after construction.
        /// </summary>
        private bool addInsteadOfReplaceDifferingValues;

        public ImportUmsatzAction(DatenZentrum pDatasource, bool pDeleteOld, bool pAddInsteadOfReplaceDifferingValues) : base(pDatasource)
        {
            this.DeleteOld = pDeleteOld;
            this.addInsteadOfReplaceDifferingValues = pAddInsteadOfReplaceDifferingValues;
        }

        /// <summary>
        /// Supplies the raw lines for ExecuteImpl; ImportUmsatzTable, for example, builds them from
        /// the rows of a DataTable.
        /// </summary>
        public abstract List<SimpleLine> GetSimpleLines();

        /// <summary>Bei einem Import wird die Datenquelle eingelesen und die jeweils davon abgeleiteten Umsätze importiert</summary>
        public sealed override void ExecuteImpl()
        {
            var sortedLines = this.GetSimpleLines().OrderBy(x => x.AgencyId)
                .ThenBy(x => x.DepartmentTypeId)
                .ThenBy(x => x.DepartmentId)
                .ThenBy(x => x.EmployeeId)
                .ThenBy(x => x.Date)
                .ToList();

            var converter = new ImportUmsatzConverter(this.DataSource, sortedLines);
            converter.ProgressChanged += (s, e) => ImportReport.Add(e);
            var report = converter.GenerateFromSimple();
            if (ImportReport.Exception == null && ImportReport.Errors.Count == 0)   // Fehler bereits beim Einlesen
            {
                // An empty result, e.g. from a source without rows, ends with a warning at 100
                // percent and persists nothing.
                if (report.Ergebnis.Count == 0)
                {
                    this.ImportReport.Add("Keine Daten zu importieren", 100, LogType.Warning);
                    return;
                }

                // Einteilungen gruppieren nach Tagen (jeden Tag einzeln aktualisieren)
                var gruppe = report.Ergebnis.GroupBy(x => x.Date).OrderBy(x => x.Key).ToList();
                for (int i = 0; i < gruppe.Count; i++)
                {
                    var persistance = new ImportUmsatzPersistance(this.DataSource, gruppe[i].ToList(), this.DeleteOld, addInsteadOfReplaceDifferingValues);
                    persistance.ProgressChanged += (s, e) =>
                    {
                        // Maps the day index to overall progress with integer arithmetic, e.g. day
                        // index 2 of 5 days gives 2 * 100 / 5 = 40, so every message from that
                        // day's persistence carries 40.
                        e.Progress = i * 100 / gruppe.Count;
                        ImportReport.Add(e);
                    };
                    persistance.Update();
                }
            }
        }
    }
}
