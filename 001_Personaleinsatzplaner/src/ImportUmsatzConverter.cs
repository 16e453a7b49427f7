/*
 * Turns flat import lines into ImportUmsatzModel results collected in a ReportImportUmsatzModel.
 * GenerateFromSimple first loads the employee hour assignments for the lines' date span, keeping
 * those with a Leistungszeit status and a department whose UmsatzFilialeAnteilFaktor is positive,
 * grouped by date. If any line names an employee the data source does not know, it reports those
 * ids as an error and returns without results. Otherwise each line goes to an ImportUmsatzParser
 * together with that day's assignments. The static helpers build inactive placeholder employees
 * from a template.
 */
using Personaleinsatzplaner.Aktionen;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;

namespace Personaleinsatzplaner
{
    /// <summary>Generischer Umsatzimport</summary>
    public class ImportUmsatzConverter
    {
        private DatenZentrum datasource;
        /// <summary>
        /// Enumerated several times in GenerateFromSimple (Count, Min, Max, ElementAt); the callers
        /// shown pass lists.
        /// </summary>
        private IEnumerable<SimpleLine> data;

        /// <summary>Im Progress werden keine Dateien zurückgegeben</summary>
        public event ActionReportChangedEventHandler ProgressChanged;

        public ImportUmsatzConverter(DatenZentrum pDatasource, IEnumerable<SimpleLine> pData)
        {
            this.datasource = pDatasource;
            this.data = pData;
        }

        protected virtual void OnChanged(ActionReportChangedEventArgs e)
        {
            this.ProgressChanged?.Invoke(this, e);
        }
        
        public ReportImportUmsatzModel GenerateFromSimple()
        {
            ReportImportUmsatzModel report = new ReportImportUmsatzModel();

            // With no lines the report comes back empty and no progress events are raised.
            if(this.data.Count() == 0)
                return report;

            var dtMin = data.Min(x => x.Date);
            var dtMax = data.Max(x => x.Date);

            OnChanged(new ActionReportChangedEventArgs(0, String.Format("Referenzdaten für Zeitraum {0:d} bis {1:d} werden geladen", dtMin, dtMax), LogType.Status));

            // One query covers the whole span from the earliest to the latest line date, and the
            // dictionary lets each parser receive only the entries of its own day.
            var einteilungsHour = datasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(dtMin, dtMax), true, true).Values
                .Where(x => x.Status.Leistungszeit && x.Abteilung.UmsatzFilialeAnteilFaktor > 0).GroupBy(x => x.Datum).ToDictionary(x => x.Key, y => y.ToList());

            OnChanged(new ActionReportChangedEventArgs(100, "Referenzdaten wurden geladen", LogType.Status));

            OnChanged(new ActionReportChangedEventArgs(0, "Daten ergänzen wenn möglich", LogType.Status));

            // Collects the distinct ids whose lookup in Mitarbeiter returns null, sorted so the
            // error message lists them ascending.
            report.MissingEmployeeIds = this.data.Select(x => x.EmployeeId).Distinct().Where(x => this.datasource.Mitarbeiter[x] == null).OrderBy(x => x).ToHashSet();

            // A single unknown employee cancels the whole conversion: Ergebnis stays empty and the
            // caller receives an error message.
            if (report.MissingEmployeeIds.Any())
            {
                var ids = report.MissingEmployeeIds.Select(x => x.ToString()).ToArray();
                this.OnChanged(new ActionReportChangedEventArgs(100, String.Format("Folgende Mitarbeiter müssen in Ellemex erst angelegt werden: {0}", String.Join(", ", ids)), LogType.Error));
                OnChanged(new ActionReportChangedEventArgs(100, "Daten ergänzen abgebrochen", LogType.Status));
            }
            else
            {
                for (int i = 0; i < data.Count(); i++)
                {
                    SimpleLine line = data.ElementAt(i);

                    // Days without qualifying assignments get an empty sequence instead of a
                    // missing key.
                    var x = new ImportUmsatzParser(this.datasource, einteilungsHour.ContainsKey(line.Date) ? einteilungsHour[line.Date] : Enumerable.Empty<BOEinteilungMitarbeiterStunde>(), line);
                    x.ProgressChanged += (s, e) =>
                    {
                        // Rescales the parser's progress to the line position, e.g. line index 3
                        // of 10 reports 30.
                        e.Progress = i * 100 / data.Count();
                        this.OnChanged(e);
                    };

                    report.Ergebnis.AddRange(x.Parse());
                }

                OnChanged(new ActionReportChangedEventArgs(100, "Daten ergänzen abgeschlossen", LogType.Status));
            }
            return report;
        }
        
        /// <summary>
        /// Creates placeholders only for numbers not yet present in Program.Stamm.Mitarbeiter and
        /// hands them over in one batch call.
        /// </summary>
        public static void BatchCreateEmployeeDummies(BOMitarbeiter ma, int[] nrs)
        {
            var _new = new List<BOMitarbeiter>();
            foreach (int x in nrs)
            {
                if (Program.Stamm.Mitarbeiter[x] == null)
                {
                    _new.Add(CreateDymmyUser(ma, x, false));
                }
            }
            Program.Stamm.Mitarbeiter.AddRangeInklInDBNeuAnlegen(_new);
        }

        /// <summary>
        /// Clones the template, marks the copy as notSaved and replaces its id, name and active
        /// flag; the template itself is left unchanged.
        /// </summary>
        public static BOMitarbeiter CreateDymmyUser(BOMitarbeiter maTemplate, int nr, bool aktivStatus)
        {
            var employee = maTemplate.Clone() as BOMitarbeiter;
            employee.DatenbankStatus = Tools.Database.BOStatus.notSaved;
            employee.ID = nr;
            employee.Bezeichnung = employee.DummyDefaultBezeichnung;
            employee.Aktiv = aktivStatus;

            return employee;
        }
    }
}
