/*
 * Imports clock-in and clock-out time stamps from lines that a subclass supplies. Lines are
 * skipped for unknown employees, for days inside an employee's closed period and for times already
 * stored; new stamps are saved grouped by date. Afterwards the stamps of every date in the
 * imported range, except employee-days with a closed comparison, are handed to
 * Aktion_ZeitstempelToZeitaufzeichnung, whose progress events and error feed the same report. The
 * earliest and latest line times bound both the duplicate lookup and this follow-up step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Aktionen;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// IDs default to -1 for lines that do not set them; for AgencyId, -1 is the value that
    /// suppresses the missing-branch warning in Import.
    /// </summary>
    public class StempelzeitImportLine
    {
        public DateTime DateTime { get; set; }
        public int EmployeeId { get; set; }
        public int AgencyId { get; set; }
        public int DepartmentId { get; set; }
        public int KasseId { get; set; }
        public bool Comming { get; set; }

        public StempelzeitImportLine()
        {
            AgencyId = -1;
            DepartmentId = -1;
            EmployeeId = -1;
            KasseId = -1;
        }
    }

    public abstract class ImportStempelzeitAction : ImportAction
    {
        /// <summary>
        /// Evaluated once, when the type is first used, from the database name of Program.Stamm
        /// compared in lower case; when true, the closed-period check in Import is bypassed.
        /// </summary>
        static bool importAuchImAbgeschlossenenBereich = Program.Stamm.DBName.ToLower() == "beispielkunde";

        public abstract List<StempelzeitImportLine> GetLines();

        public ImportStempelzeitAction(DatenZentrum pDatasource) : base(pDatasource)
        {
        }

        public override void ExecuteImpl()
        {
            ImportReport.Add("Erstelle Verbindung mit Datenquelle & Hole Daten", 0, LogType.Status);
            Import(GetLines());
        }

        public void Import(List<StempelzeitImportLine> pTable)
        {
            // Min and Max would throw on an empty list, so an empty import returns with no report
            // entry and no follow-up step.
            if (pTable.Count == 0)
                return;

            DateTime minD = pTable.Min(x => x.DateTime);
            DateTime maxD = pTable.Max(x => x.DateTime);

            // Wir holen uns alle Stempelzeiten im kompletten Zeitraum, um Duplikation verhindern zu können
            List<BOZeitstempel> zeitInDBArray = Program.Stamm.Zeitstempel.get(new FilterBetweenDate<BOZeitstempel>(minD, maxD), true, true).Values.ToList();

            HashSet<int> missedMitarbeiter = new HashSet<int>();
            HashSet<int> missedFilialen = new HashSet<int>();
            List<BOZeitstempel> newTimes = new List<BOZeitstempel>();


            // Sorting by employee, then time, fixes the order of the report entries and of
            // newTimes.
            List<StempelzeitImportLine> importArray = pTable.OrderBy(x => x.EmployeeId).ThenBy(x => x.DateTime).ToList();

            for (int i = 0; i < importArray.Count; i++)
            {
                StempelzeitImportLine v = importArray[i];
                BOMitarbeiter ma = Program.Stamm.Mitarbeiter[v.EmployeeId];
                if (ma != null)
                {
                    // A stamp dated on or before the employee's PlusMinusKorrDatum counts as
                    // already closed and is skipped with a hint.
                    if (ma.PlusMinusKorrDatum.Date >= v.DateTime.Date && !importAuchImAbgeschlossenenBereich)
                    {
                        this.ImportReport.Add(string.Format("Hinweis: Überspringe Eintrag am {0:d} für {1} weil Zeitraum bereits per {2:d} abgeschlossen wurde.", v.DateTime.Date, ma, ma.PlusMinusKorrDatum), 0, LogType.Hint);
                    }
                    else
                    {
                        // A negative AgencyId or an unknown branch falls back to the branch of the
                        // employee's department. Only values other than -1 are warned about and
                        // collected: -1 falls back silently, while an unknown 7 gives a warning.
                        BOFiliale fil = v.AgencyId >= 0 ? Program.Stamm.Filialen[v.AgencyId] : null;
                        if (fil == null)
                        {
                            fil = ma.Abteilung.Filiale;
                            if (v.AgencyId != -1/*kein stempelterminal*/)
                            {
                                this.ImportReport.Add(string.Format("Achtung! Filiale '{0}' nicht gefunden -> verwende Stammfiliale von Mitarbeiter {1}", v.AgencyId, ma.ToStringUserReadable()), 0, LogType.Warning);
                                missedFilialen.Add(v.AgencyId);
                            }
                        }

                        // The time of day is stored as decimal hours, so 07:30 becomes 7.5;
                        // duplicates are matched on this value together with employee and date.
                        decimal time = v.DateTime.TimeOfDay.TotalHours.RoundTo4Digits();

                        // Pruefen, ob Zeitstempfel schon vorhanden (haben Komme Geht Einträge mehr zu viel in der DB?)
                        if (zeitInDBArray.FirstOrDefault(x => x.Mitarbeiter == ma && x.Datum == v.DateTime.Date && x.Uhrzeit == time) != null)
                        {
                            this.ImportReport.Add(string.Format("Hinweis: Überspringe Eintrag da bereits angelegt: {0} am {1:g}", ma, v.DateTime), 0, LogType.Hint);
                            continue;
                        }

                        BOZeitstempel newtime = new BOZeitstempel(v.DateTime, fil, ma, v.Comming, true, v.DepartmentId, v.KasseId);
                        newTimes.Add(newtime);
                        // Adding the new stamp to the lookup list also rejects a second identical
                        // line within this same import.
                        zeitInDBArray.Add(newtime);
                        this.ImportReport.Add("Zeitstempel ausgelesen: " + newtime.ToStringUserReadable(), i / importArray.Count, LogType.Status);
                    }
                }
                else
                {
                    missedMitarbeiter.Add(v.EmployeeId);
                    this.ImportReport.Add(string.Format("Mitarbeiter mit der Nr. '{0}' wurde in Ellemex nicht gefunden.", v.EmployeeId), i / importArray.Count, LogType.Error);
                }
            }
            this.ImportReport.Add(string.Format("Es werden: {0} neue Einträge in Datenbank angelegt", newTimes.Count), 50, LogType.Report);
            if (newTimes.Count > 0)
                foreach (var t in newTimes.GroupBy(x => x.Datum))
                    Program.Stamm.Zeitstempel.AddRangeInklInDBNeuAnlegen(t.ToList());

            this.ImportReport.Add(string.Format("Es wurden: {0} neue Einträge erstellt", newTimes.Count), 90, LogType.Report);

            if (missedMitarbeiter.Count > 0)
                this.ImportReport.Add("Folgende Mitarbeiter wurden nicht gefunden: " + string.Join(",", missedMitarbeiter.Select(x => x.ToString()).ToArray()), 90, LogType.Error);

            if (missedFilialen.Count > 0)
                this.ImportReport.Add("Folgende Filialen wurden nicht gefunden: " + string.Join(",", missedFilialen.Select(x => x.ToString()).ToArray()), 90, LogType.Warning);

            this.ImportReport.Add("Komme-/Gehezeitstempel-Zusammenfürung starten", 90, LogType.Status);
            // The follow-up step loads stamps for the whole range rather than using newTimes, so
            // stored stamps of those dates are passed in too. It runs one action per date, and an
            // error from a later date overwrites the one recorded before without stopping the
            // loop.
            foreach (var g in GetZeitstempelImZeitraumToCheck(minD, maxD, Program.Stamm).GroupBy(x => x.Datum))
            {
                var kg = new Aktion_ZeitstempelToZeitaufzeichnung(g.ToList(), Program.ConfigServer.AutoLogoutInterval, Program.Stamm, false);
                kg.ProgressChanged += (s, e) =>
                {
                    ImportReport.Add(e);
                };
                kg.ausfuehren();

                if (kg.Fehler != null)
                {
                    ImportReport.Exception = kg.Fehler;
                }
            }
        }

        /// <summary>
        /// Returns the stamps between the two dates, leaving out every stamp whose employee and
        /// date match a ZeitvergleichAbgeschlossen entry; each stamp is checked by a linear search
        /// over that list.
        /// </summary>
        public static List<BOZeitstempel> GetZeitstempelImZeitraumToCheck(DateTime minD, DateTime maxD, DatenZentrum dz)
        {
            var zs = dz.Zeitstempel.get(new FilterBetweenDate<BOZeitstempel>(minD, maxD), true, false).Values.ToList();
            var ignorierte = dz.ZeitvergleicheAbgeschlossen.get(new FilterBetweenDate<ZeitvergleichAbgeschlossen>(minD, maxD), true, false).Values.ToList();

            return zs.Where(x => !ignorierte.Any(z => z.Datum == x.Datum && z.Mitarbeiter == x.Mitarbeiter)).ToList();
        }
    }
}
