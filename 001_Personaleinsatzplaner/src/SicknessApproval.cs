/*
 * Reads a file of confirmed sick leaves and assigns each listed period to the employee with the
 * configured whole-day sick status. Every row becomes one day-allocation change, and all changes
 * run together as a single ModifyAllocation, which replaces what is already allocated in those
 * days. Unknown employees are reported and skipped, and the remaining rows are still imported. The
 * report ends with the number of days added and of day and hour allocations replaced, or with the
 * action's error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Personaleinsatzplaner.Aktionen;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Import bestätigter Krankenstände (Dateiname beginnt mit 'kb'), Spalten: Personalnummer;Von;Bis.
    /// Der Zeitraum wird mit dem Status für Krankenstand (Tag) eingeteilt; Krankmeldungen und andere Einteilungen darin werden ersetzt.
    /// </summary>
    public class SicknessApproval : ImportAction
    {
        private readonly string filePath;

        public SicknessApproval(DatenZentrum pDatasource, string pFilePath) : base(pDatasource)
        {
            filePath = pFilePath;
        }

        public override string ImportPath => filePath;
        public override string Bezeichnung => "Krankenstand-Import";

        public override void ExecuteImpl()
        {
            // Without this status nothing could be allocated, so the file is not read at all.
            BOEinteilungStatus status = Program.ConfigServer.StatusKrankenstandTag;
            if (status == null)
            {
                ImportReport.Add("In den Einstellungen ist kein Status für Krankenstand (Tag) hinterlegt", 0, LogType.Error);
                return;
            }
            // Collected first so that a single action covers all rows.
            List<ModifyAllocation.Param> aenderungen = new List<ModifyAllocation.Param>();
            foreach (DataRow r in LeseCsv(filePath).Rows)
            {
                // A value that is not a number throws here; it is not caught in this method.
                int id = Convert.ToInt32(r["Personalnummer"]);
                BOMitarbeiter ma = DataSource.Mitarbeiter[id];
                // A null result means the number is unknown, so the row is reported and skipped.
                if (ma == null)
                {
                    ImportReport.Add($"Mitarbeiter mit der Nr. '{id}' wurde in Ellemex nicht gefunden.", 50, LogType.Error);
                    continue;
                }
                // Both dates are parsed with the Deutsch format provider and cut to the day; the
                // change is marked as confirmed.
                var p = new ModifyAllocation.ParamDay(Convert.ToDateTime(r["Von"], Deutsch).Date, Convert.ToDateTime(r["Bis"], Deutsch).Date, ma) { Status = status, Confirmed = true, Datenzentrum = DataSource };
                aenderungen.Add(p);
                ImportReport.Add($"Krankenstand: {p}", 50, LogType.Status);
            }
            // An empty file, or one where every employee was unknown, ends with a warning and no
            // action.
            if (aenderungen.Count == 0)
            {
                ImportReport.Add("Keine Krankenstände zu importieren", 100, LogType.Warning);
                return;
            }
            var aktion = new ModifyAllocation(aenderungen, DataSource);
            aktion.ausfuehren();
            // If the action did not complete, its error message, if any, goes into the report.
            if (aktion.Status != Aktion.aktionStatus.ausgefuehrt)
                ImportReport.Add($"Die Krankenstände wurden nicht eingeteilt. {aktion.Fehler?.Message}", 100, LogType.Error);
            else
                ImportReport.Add($"Es wurden {aktion.CountAddedAllocationDays()} Krankenstandstage eingeteilt ({aktion.CountDeletedAllocationDays()} Tages- und {aktion.CountDeletedAllocationHours()} Stundeneinteilungen ersetzt)", 100, LogType.Report);
        }
    }
}
