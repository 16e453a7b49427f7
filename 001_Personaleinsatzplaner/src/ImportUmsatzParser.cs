/*
 * Turns one imported sales line (SimpleLine) into zero or more ImportUmsatzModel records by
 * resolving its employee, agency and department ids against the DatenZentrum lookups. Parse fills
 * in missing department or agency values where it can, using department type, active flags, sales
 * share factors, the employee's home department or the cached schedules. When the schedules span
 * several departments, SplitAccordingToSchedules divides the figures by scheduled hours. Each
 * outcome, whether an error, an assumption or a success, is reported through the ProgressChanged
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class ImportUmsatzParser
    {
        /// <summary>
        /// Source of the Mitarbeiter, Abteilungen and Filialen lookups used to resolve the line's
        /// ids.
        /// </summary>
        private readonly DatenZentrum datasource;
        /// <summary>
        /// Schedule entries supplied by the caller; Parse filters them only by employee and agency,
        /// never by date.
        /// </summary>
        private IEnumerable<BOEinteilungMitarbeiterStunde> cachedSchedulesByDate;
        private readonly SimpleLine toParse;

        /// <summary>
        /// Raised once or not at all per Parse call, carrying a progress value, a message and a log
        /// level.
        /// </summary>
        public event ActionReportChangedEventHandler ProgressChanged;
        protected virtual void OnChanged(ActionReportChangedEventArgs e)
        {
            // Copying the delegate is not done here, so the check and the call read the event
            // field separately.
            if (ProgressChanged != null)
                { ProgressChanged(this, e); }
        }

        public ImportUmsatzParser(DatenZentrum pDatasource, IEnumerable<BOEinteilungMitarbeiterStunde> pCachedSchedulesByDate, SimpleLine pToParse)
        {
            this.datasource = pDatasource;
            this.cachedSchedulesByDate = pCachedSchedulesByDate;
            this.toParse = pToParse;
        }
        /// <summary>
        /// Returns an empty list when the line is rejected, one record when a department is found,
        /// or one record per department after a split.
        /// </summary>
        public IEnumerable<ImportUmsatzModel> Parse()
        {
            List<ImportUmsatzModel> rList = new List<ImportUmsatzModel>();
            ImportUmsatzModel Parsing = new ImportUmsatzModel();
            Parsing.Date = toParse.Date;
            // The ids use -1 to mean "not given"; the employee id has no such check and is always
            // looked up.
            Parsing.Employee = datasource.Mitarbeiter[toParse.EmployeeId];
            Parsing.Department = (toParse.DepartmentId != -1) ? datasource.Abteilungen[toParse.DepartmentId] : null;
            Parsing.Agency = (toParse.AgencyId != -1) ? datasource.Filialen[toParse.AgencyId] : null;
            if (Parsing.Department == null && Parsing.Agency != null && toParse.DepartmentTypeId != -1)
            {
                // True sorts before false in OrderByDescending, so an active department of the
                // given type wins over an inactive one in the same agency.
                Parsing.Department = datasource.Abteilungen.Values.Where(x => (x.Filiale == Parsing.Agency) && (x.AbteilungsTyp.ID == toParse.DepartmentTypeId)).OrderByDescending(x => x.Aktiv).FirstOrDefault();
            }
            if (Parsing.Department == null && Parsing.Agency == null && toParse.DepartmentTypeId != -1)
            {
                // versuche an Abteilung und Aktivität zu erkennen, ob es eine eindeutige Möglichkeit gibt
                var xList = datasource.Abteilungen.Values.Where(x=>x.AbteilungsTyp.ID == toParse.DepartmentTypeId).ToList();
                // Without an agency, a type alone is accepted only if it is unambiguous: exactly
                // one active department of that type, otherwise exactly one department of that
                // type at all.
                var aList = xList.Where(x => x.Aktiv).ToList();
                if (aList.Count() == 1 )
                {
                    Parsing.Department = aList.Single();
                }
                else if (xList.Count()==1)
                {
                    Parsing.Department = xList.Single();
                }
            }
            Parsing.Sales = toParse.Sales;
            Parsing.ItemCount = toParse.ItemCount;
            Parsing.ReceiptCount = toParse.ReceiptCount;
            Parsing.NewCustomersCount = toParse.NewCustomersCount;
            if (toParse.Stunde.HasValue && toParse.Minute.HasValue)
            {
                // Hours and minutes become decimal hours, e.g. Stunde 7 and Minute 30 give 7.5.
                Parsing.TotalHour = (decimal)new TimeSpan(toParse.Stunde.Value, toParse.Minute.Value, 0).TotalHours;
            }
            if (Parsing.Department!=null && Parsing.Agency == null)
            {
                // The agency is derived from a resolved department so later checks and splits can
                // compare agencies.
                Parsing.Agency = Parsing.Department.Filiale;
            }

            if (Parsing.Employee == null)
            {
                // The first matching condition in this chain decides the outcome, so only one
                // error is reported per line. Progress is 100 - Row % 100, e.g. row 250 gives 50
                // and row 300 gives 100.
                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Mitarbeiter nicht gefunden: {0} (Daten am {1:d} vorhanden)", toParse.EmployeeId, toParse.Date), LogType.Error));
            }
            else if (Parsing.Agency == null && toParse.AgencyId != -1)
            {
                string txt = string.Format("Filiale nicht gefunden: {0}", toParse.AgencyId);
                if (toParse.DepartmentTypeId != -1) { txt += string.Format("; Abteilungstyp: {0}", toParse.DepartmentTypeId); }
                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, txt, LogType.Error));
            }
            else if (Parsing.Department == null && toParse.DepartmentId != -1)
            {
                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Abteilung nicht gefunden: {0}", toParse.DepartmentId), LogType.Error));
            }
            else if (Parsing.Department == null && toParse.DepartmentTypeId != -1)
            {
                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Abteilung nicht gefunden: Filiale {0}, Abteilungstyp {1}", toParse.AgencyId, toParse.DepartmentTypeId), LogType.Error));
            }
            else if (Parsing.Department != null && Parsing.Agency != null && Parsing.Department.Filiale != Parsing.Agency)
            {
                // Reachable when both a department id and an agency id were given but point to
                // different agencies.
                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Abteilung und Filiale passen nicht zusammen: Filiale {0}, Abteilung {1}", Parsing.Agency.Bezeichnung, Parsing.Department.BezeichnungMitFilialeVorangestellt), LogType.Error));
            }
            else if (!Parsing.Date.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Datum ist ungültig {0:d}", Parsing.Date), LogType.Error));
            }
            else if (Parsing.Department != null)
            {
                // A department is known here, so the line is taken over as a single record.
                rList.Add(Parsing);
                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Zeile {0} erfolgreich geparst.",toParse.Row), LogType.Debug));

            }
            else
            {
                // Finde die Normalstunden
                BONormalstunden.getAusMitarbeiterFuerDatum(Parsing.Employee, Parsing.Date, datasource);
                // Reaching this branch means Department is null and neither a department id nor a
                // department type id was given; Agency is null only if no agency id was given
                // either.
                if (Parsing.Agency != null)
                {
                    // Abteilungen der Filiale ermitteln
                    List< BOAbteilung > xAbt = datasource.Abteilungen.Values.Where(x => x.Filiale == Parsing.Agency).ToList();
                    // 1. Prüfung 
                    if (xAbt.Count()==1)
                    {
                        // An agency with a single department needs no further choice.
                        Parsing.Department = xAbt.First();
                        rList.Add(Parsing);
                    }
                    else
                    {
                        // ermittle die Abteilung mit UmsatzFaktor größer 0
                        //   Vergleiche dann die Umsatzfaktoren
                        List<BOAbteilung> umsatzAbteilungen = xAbt.Where(x => x.UmsatzFilialeAnteilFaktor > 0).ToList();
                        // Only departments with a positive sales share factor can receive sales,
                        // so a single such department takes the whole line.
                        if (umsatzAbteilungen.Count() == 1)
                        {
                            Parsing.Department = umsatzAbteilungen.First();
                            rList.Add(Parsing);
                        }
                        else
                        {
                            // ermittle die Einteilungen des Mitarbeiters in dieser Filiale; der Umsatz wird nach eingeteilten Stunden aufgeteilt.
                            IEnumerable<BOEinteilungMitarbeiterStunde> einteilungen = cachedSchedulesByDate.Where(x => x.Mitarbeiter == Parsing.Employee && x.Abteilung.Filiale == Parsing.Agency);
                            // With no schedules for this employee in this agency, a department has
                            // to be assumed instead of split.
                            if (einteilungen.Count() == 0)
                            {
                                // es gibt keine Einteilung
                                if (Parsing.Employee.Abteilung.Filiale == Parsing.Agency && Parsing.Employee.Abteilung.UmsatzFilialeAnteilFaktor > 0)
                                {
                                    // The employee's own department is preferred when it belongs
                                    // to this agency and takes a share of sales.
                                    Parsing.Department = Parsing.Employee.Abteilung;
                                } 
                                else
                                {
                                    // setzte auf aktive Abteilung mit dem größten Umsatz-Anteil.
                                    Parsing.Department = umsatzAbteilungen.OrderByDescending(x => x.Aktiv).ThenByDescending(x=>x.UmsatzFilialeAnteilFaktor).FirstOrDefault();
                                }
                                if (Parsing.Department == null)
                                {
                                    OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("{0}: Am {1:d} wurde in Filiale {2} {3} € Umsatz gemacht, der keiner Abteilung zugeordnet werden kann", Parsing.Employee.ToStringUserReadable(), Parsing.Date, Parsing.Agency.ToStringUserReadable(), Parsing.Sales), LogType.Error));
                                }
                                else
                                {
                                    OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("{0}: Am {1:d} wurde in Filiale {2} {3} € Umsatz gemacht, es gibt jedoch keine Einteilung - Abteilung unbekannt - Es wurde Annahme getroffen: {4}", Parsing.Employee.ToStringUserReadable(), Parsing.Date, Parsing.Agency.ToStringUserReadable(), Parsing.Sales, Parsing.Department.ToStringUserReadable()), LogType.Status));
                                    // The assumption is logged at Status level but the record is
                                    // still kept.
                                    rList.Add(Parsing);
                                }
                            }
                            else
                            {
                                // Aufteilung auf die abteilungen. 
                                var xList = SplitAccordingToSchedules(Parsing, einteilungen);
                                rList.AddRange(xList);
                                OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Umsatz von {0} in {1} am {2:d} wurde auf die Abteilungen {3} verteilt.", Parsing.Employee.Bezeichnung, Parsing.Agency.Bezeichnung, Parsing.Date, string.Join(", ", xList.Select(x => x.Department.Bezeichnung).ToArray())), LogType.Status));
                            }
                        }
                    }
                }
                else
                {
                    // mittels Einteilungen versuchen, die Filiale zu ermitteln 
                    IEnumerable<BOEinteilungMitarbeiterStunde> einteilungen = cachedSchedulesByDate.Where(x => x.Mitarbeiter == Parsing.Employee);
                    if (einteilungen.Count() == 0)
                    {
                        // Der Mitarbeiter hat keine Einteilungen, ich orte ihn in seiner Abteilung.
                        Parsing.Department = Parsing.Employee.Abteilung;
                        // The agency is taken from the employee's home department so the record is
                        // complete.
                        Parsing.Agency = Parsing.Department.Filiale;
                        OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("{0}: Am {1:d} wurde {2} € Umsatz gemacht, es gibt jedoch keine Einteilung - Filiale und Abteilung ungewiss - Es wurde Annahme getroffen: {3}", Parsing.Employee.ToStringUserReadable(), Parsing.Date, Parsing.Sales, Parsing.Department.ToStringUserReadable()), LogType.Status));
                        rList.Add(Parsing);
                    }
                    else
                    {
                        // Each resulting record gets its agency from its own department inside the
                        // split.
                        var xList = SplitAccordingToSchedules(Parsing, einteilungen);
                        rList.AddRange(xList);
                        OnChanged(new ActionReportChangedEventArgs(100 - toParse.Row % 100, string.Format("Umsatz von {0} wurde am {1:d} auf folgende Abteilungen verteilt: {2}", Parsing.Employee, Parsing.Date, string.Join(", ", xList.Select(x => x.Department.Bezeichnung).ToArray())), LogType.Hint));
                    }
                }
            }
            return rList;
        }

        /// <summary>
        /// Groups the schedule entries by department and gives each group the share of its
        /// scheduled hours; the last group takes the remainder so the parts add up exactly to the
        /// original figures.
        /// </summary>
        private static IEnumerable<ImportUmsatzModel> SplitAccordingToSchedules(ImportUmsatzModel parsing, IEnumerable<BOEinteilungMitarbeiterStunde> eL)
        {
            List<ImportUmsatzModel> rL = new List<ImportUmsatzModel>();
            // ermittle die Abteilungen 
            decimal totalDauer = eL.Sum(x => x.StundenDauer);
            // The groups keep the order in which each department first appears in eL, which
            // decides which department gets the remainder.
            List<IGrouping<BOAbteilung,BOEinteilungMitarbeiterStunde>> aList = eL.GroupBy(x => x.Abteilung).ToList();
            for (int i = 0; i < aList.Count(); i++)
            {
                // Example: 6 hours in department A and 2 in B give totalDauer 8, so A's factor is
                // 0.75.
                decimal faktor = aList[i].Sum(x=>x.StundenDauer)/totalDauer;
                ImportUmsatzModel newModel = new ImportUmsatzModel();
                newModel.Employee = parsing.Employee;
                newModel.Department = aList[i].Key;
                newModel.Agency = aList[i].Key.Filiale;
                newModel.Date = parsing.Date;
                if (i == aList.Count() - 1)
                {
                    // nimm den Rest 
                    newModel.Sales = parsing.Sales - rL.Sum(x => x.Sales);
                    // Subtracting what earlier groups got keeps the totals intact, e.g. with 7
                    // receipts and A receiving 5, B receives 2.
                    newModel.ReceiptCount = parsing.ReceiptCount - rL.Sum(x => x.ReceiptCount);
                    newModel.ItemCount = parsing.ItemCount- rL.Sum(x => x.ItemCount);
                    newModel.NewCustomersCount = parsing.NewCustomersCount - rL.Sum(x => x.NewCustomersCount);
                    rL.Add(newModel);
                } 
                else if (i < aList.Count() - 1)
                {
                    newModel.Sales = faktor * parsing.Sales;
                    // Counts are truncated, so every group except the last is rounded down, e.g.
                    // 0.75 × 7 = 5.25 becomes 5, and the last group absorbs the difference.
                    newModel.ReceiptCount = (int)Math.Truncate(faktor * parsing.ReceiptCount);
                    newModel.ItemCount = (int)Math.Truncate(faktor * parsing.ItemCount);
                    newModel.NewCustomersCount = (int)Math.Truncate(faktor * parsing.NewCustomersCount);
                    rL.Add(newModel);
                }
            }
            return rL;
        }
    }
}
