/*
 * Plans an extra-long weekend once per calendar month for chosen employees. Start checks
 * permission, the status and the selection, and asks for confirmation. It then runs Bw_DoWork on a
 * BackgroundWorker behind a progress dialog. For each employee, the worker takes the two six-month
 * periods from GetZeitraeume and walks them month by month. GetAvailableSonntag picks a free
 * Sunday window, and the window is written through ModifyAllocation. Every outcome is appended to
 * a shared log, which the completion handler extends with master-data problems and shows in a text
 * window.
 */
using Cliver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Berechnungen
{
    public class SuperLangeWochenende
    {
        /// <summary>
        /// Status written on each planned day and used to recognise weekends that are already
        /// planned; it is set from the server configuration in Start, so the worker needs Start to
        /// have run first.
        /// </summary>
        private BOEinteilungStatus s;
        /// <summary>
        /// Employees that remain after the selection dialog and the second activity and start-month
        /// filter; filled by Start and iterated by the worker.
        /// </summary>
        private List<BOMitarbeiter> maMitSuperLangemWochenende;

        /// <summary>
        /// Länge eines Durchrechnungszeitraums in Monaten. Geplant wird je Mitarbeiter die aktuelle und die nächste Periode, nicht aber im abgeschlossenen Bereich.
        /// </summary>
        private static int DurchrechnungszeitraumMonate = 6;

        /// <summary>
        /// Returns two back-to-back six-month periods, measured from the day after the employee's
        /// PlusMinusKorrDatum. For example, if that date is the last day of March and the start
        /// month is 10, then yearStart is October of the previous year and nextZeitraum falls on 1
        /// April. The first period therefore runs from 1 April to 30 September, and the second from
        /// 1 October to 31 March.
        /// </summary>
        public static Parameter.VonBis[] GetZeitraeume(BOMitarbeiter m)
        {
            // The anchor is the first day of the employee's start month in the year of the first
            // relevant day; if that lies after the day, it moves back one year so that it is on or
            // before it.
            DateTime yearStart = new DateTime(m.PlusMinusKorrDatum.AddDays(1).Year, m.SuperLangeWochenendeStartMonat, 1);
            if (yearStart > m.PlusMinusKorrDatum.AddDays(1))
                yearStart = yearStart.AddYears(-1);
            DateTime nextZeitraum = yearStart.AddMonths(DurchrechnungszeitraumMonate);
            DateTime lastZeitraum = yearStart.AddMonths(-DurchrechnungszeitraumMonate);

            DateTime firstRelevantDate = m.PlusMinusKorrDatum.AddDays(1);
            DateTime startDate;
            // Only three candidate starts exist (previous, current and next half-year from the
            // last start month on or before that date), which covers every date because two
            // periods make up exactly twelve months.
            if (firstRelevantDate >= nextZeitraum)
            {
                startDate = nextZeitraum;
            }
            else if (firstRelevantDate >= yearStart)
            {
                startDate = yearStart;
            }
            else
            {
                startDate = lastZeitraum;
            }

            // Adding six months and subtracting one day gives an inclusive end date that sits
            // directly before the next period starts.
            DateTime endDate = startDate.AddMonths(DurchrechnungszeitraumMonate).AddDays(-1);

            // The second period starts the day after the first ends and has the same length, so
            // together they cover twelve gapless months.
            DateTime startDate2 = endDate.AddDays(1);
            DateTime endDate2 = startDate2.AddMonths(DurchrechnungszeitraumMonate).AddDays(-1);

            return new Parameter.VonBis[] { new Parameter.VonBis { Startdatum = startDate, Stopdatum = endDate }, new Parameter.VonBis { Startdatum = startDate2, Stopdatum = endDate2 } };
        }

        /// <summary>
        /// Runs in a fixed order: permission, closing other windows, employee selection, status and
        /// start-month checks, optional holiday assignment, final confirmation, then the background
        /// run. Any refusal or failed check returns before the worker is started.
        /// </summary>
        public void Start()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Personaleinsatzplaner.Berechtigungstypen.EinteilungAlleMitarbeiterAendern))
            {
                MessageBox.Show("Es fehlt die Berechtigung andere Mitarbeiter zu planen.");
                return;
            }

            // Planning goes ahead only when the main window reports that the other forms were
            // closed; otherwise the method stops without changes.
            if (!Program.Hauptfenster.CloseAllChildrenAndOtherOpenFormsExceptHost(true))
                return;

            s = Program.ConfigServer.StatusSuperWochenende;
            // Only active employees with a start month from 1 to 12 are preselected in the dialog.
            Parameter.ParamMitarbeiterMultiple pma = new Parameter.ParamMitarbeiterMultiple { Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.SuperLangeWochenendeStartMonat.IsBetweenII(1, 12)).ToList() };
            if (Forms.AktionParameters.ShowDialog(pma, "Superwochenenden Autoplanung", "Für welche Mitarbeiter?") == null)
                return;

            // The dialog's result is filtered again with the same rule, and the entries that drop
            // out are the ones counted and listed as skipped below.
            maMitSuperLangemWochenende = pma.Mitarbeiter.Where(x => x.Aktiv && x.SuperLangeWochenendeStartMonat.IsBetweenII(1, 12)).ToList();

            // The status check comes after the dialog, so a missing status is reported only once
            // the user has chosen employees.
            if (s == null)
            {
                MessageBox.Show("Bitte hinterlegen Sie zuerst in den Stammdaten einen Status für superlange Wochenenden.");
                return;
            }

            if (maMitSuperLangemWochenende.Count == 0)
            {
                // This message appears only when nobody qualifies; it names each selected employee
                // that lacks an active flag or a valid start month.
                MessageBox.Show(string.Format("Bitte hinterlegen Sie bei den Mitarbeitern mit welchem Monat das superlange Wochenende Jahr startet. Es wurden {0} Mitarbeiter übersprungen. Nämlich\n", pma.Mitarbeiter.Count - maMitSuperLangemWochenende.Count) + string.Join("\n", pma.Mitarbeiter.Except(maMitSuperLangemWochenende).Select(x => x.ToStringUserReadable()).ToArray()));
                return;
            }

            // Assigning holidays first matters because GetAvailableSonntag treats existing holiday
            // days specially, either overwriting them or skipping over them.
            if (Cliver.Message.YesNo("Vorher noch alle Feiertage zuweisen?"))
            {
                BOFeiertag.ParameterStatusMitarbeiter spm = BOFeiertag.CreateNewFeiertagAnwendenDefaultParams();
                spm.Mitarbeiter = maMitSuperLangemWochenende;
                BOFeiertag.AlleKuenftigenFeiertageAnweden(spm);
            }

            if (Cliver.Message.YesNo("Wollen Sie wirklich automatisch superlange Wochenenden für folgende Mitarbeiter einplanen lassen?\n" + string.Join("\n", maMitSuperLangemWochenende.Select(x => x.ToStringUserReadable()).ToArray())))
            {
                bw.DoWork += Bw_DoWork;
                bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
                // This must be true before the worker reports, because
                // BackgroundWorker.ReportProgress throws InvalidOperationException when progress
                // reporting is disabled.
                bw.WorkerReportsProgress = true;
                new Tools.Controls.ProgressDialog(bw).ShowDialog();
            }
        }

        /// <summary>
        /// Runs after the worker finishes; it appends employees with an invalid start month,
        /// grouped by employment type, and then shows the whole log, including the per-month lines
        /// written by Bw_DoWork.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            List<Personaleinsatzplaner.Aktionen.Inplausibilitaet> inplausibilitaet = Personaleinsatzplaner.Aktionen.Aktion_Aufraeumen.GetStammdatenInvalide_Superwochenenden();
            if (inplausibilitaet.Count > 0)
            {
                sb.AppendLine("Folgende Mitarbeiter haben kein Startmonat für das superlange Wochenenden Jahr hinterlegt:");
                foreach (var g in inplausibilitaet.GroupBy(x => x.Mitarbeiter.Beschaeftigungstyp))
                {
                    sb.AppendLine("  " + g.Key.Bezeichnung);
                    foreach (var h in g)
                    {
                        sb.AppendLine($"    {h.Mitarbeiter}");
                    }
                }
                sb.AppendLine();
            }

            Personaleinsatzplaner.Forms.TextMultiline.Show(sb.ToString(), "Log", "Verlauf der letzten Aktion", true, Program.Hauptfenster);
        }

        private System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// The single log shared by the worker and the completion handler; each line is
        /// semicolon-separated as kind, employee, department, period, month and text.
        /// </summary>
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        /// <summary>
        /// Processes each employee in ascending IstStundenleistung order. Each employee's
        /// allocations and capacity are loaded once for both periods, and each month of each period
        /// yields exactly one log line. Progress is j * 100 / count, so with four employees the
        /// third reports 50.
        /// </summary>
        private void Bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            sb.AppendLine($"Info: Es wird je Mitarbeiter, ausgehend vom letzten Stundenübertrag, jeweils die aktuelle und die nächste Periode ({DurchrechnungszeitraumMonate} Monate) geplant. Es wird auch in der Vergangenheit eingeplant, aber nicht im abgeschlossenen Bereich. Es wird je Monat an einem freien Sonntag ein SuperLangesWochenende geplant, sofern noch keines geplant ist und es sich ausgeht. Feiertage an Sonntagen werden (sofern Mitarbeiter keine Normalstunden am Sonntag hat) bei Bedarf überschrieben. Laut KV 2018 sollte es ok sein (Max übernimmt keine Garantie dafür), wenn pro Halbjahr 1 SuperLangesWochenende ausfällt, siehe '2.5. Andere Verteilung des arbeitsfreien Samstages' https://www.wko.at/service/kollektivvertrag/kollektivvertrag-angestellte-lehrlinge-handel-2018.html");
            List<BOMitarbeiter> maList = maMitSuperLangemWochenende.OrderBy(x => x.IstStundenleistung).ToList();
            for (int j = 0; j < maList.Count; j++)
            {
                BOMitarbeiter ma = maList[j];
                Parameter.VonBis[] zeitRaeume = GetZeitraeume(ma);

                // A Sunday offset of -2 starts the window on Friday (Fri–Sun), and -1 starts it on
                // Saturday (Sat–Mon).
                int offsetSonntagStart = -2;
                int offsetSonntagStop = -1;
                int offsetDays = 1;
                // The load range begins two days before the first period, so that a Friday start
                // for an early Sunday is covered. It ends one day after the second period, so that
                // the Monday after a final Sunday is included.
                var eTagL = Program.Stamm.EinteilungMitarbeiterTag.SelectE(zeitRaeume[0].Startdatum.AddDays(offsetSonntagStart), zeitRaeume[1].Stopdatum.AddDays(offsetDays), ma).ToLookup(x => x.Datum);
                var eStundeL = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(zeitRaeume[0].Startdatum.AddDays(offsetSonntagStart), zeitRaeume[1].Stopdatum.AddDays(offsetDays), ma).ToLookup(x => x.Datum);
                var freieUrlaubsKapazitaet = FreieUrlKalk.GetBetween(zeitRaeume[0].Startdatum.AddDays(offsetSonntagStart), zeitRaeume[1].Stopdatum.AddDays(offsetDays));

                foreach (Parameter.VonBis zeitraum in zeitRaeume)
                {
                    Tools.Time.Month currentMonth = zeitraum.Startdatum.GetMonth();


                    // Months are compared inclusively, so a period from April to September visits
                    // six months.
                    while (currentMonth <= zeitraum.Stopdatum.GetMonth())
                    {
                        // The check uses the following month's budget; if the employee's
                        // department has a total StundenBudget of zero there, the current month is
                        // skipped.
                        if (freieUrlaubsKapazitaet.Where(x => x.Abteilung == ma.Abteilung && x.Datum.GetMonth() == currentMonth.AddMonths(1)).Sum(x => x.StundenBudget) == 0)
                        {
                            string s1 = $"Hinweis;{ma};{ma.Abteilung.BezeichnungMitFilialeVorangestellt};{zeitraum};{currentMonth}; Mitarbeiter wird nicht verplant, da es für die Stamm-Abteilung im Folgemonat ({currentMonth.AddMonths(1)}) noch kein Stundenbudget gibt.";
                            sb.AppendLine(s1);
                            bw.ReportProgress(j * 100 / maList.Count, s1);
                            currentMonth = currentMonth.AddMonths(1);
                            continue;
                        }


                        var aL = eTagL.Where(x => x.Key.IsBetweenII(currentMonth.StartOfMonth, currentMonth.StopOfMonth));
                        // An employee whose working agreement is inactive for the whole month is
                        // skipped; being active on any single day is enough to continue.
                        if (!ma.isNslAktivImZeitraumIrgendwann(currentMonth.StartOfMonth, currentMonth.StopOfMonth))
                        {
                            string s2 = $"Achtung;{ma};{ma.Abteilung.BezeichnungMitFilialeVorangestellt};{zeitraum};{currentMonth}; Mitarbeiter ist im {currentMonth} laut Arbeitsvereinbarung nicht aktiv - wird übersprungen.";
                            sb.AppendLine(s2);
                            bw.ReportProgress(j * 100 / maList.Count, s2);
                            currentMonth = currentMonth.AddMonths(1);
                            continue;
                        }

                        // If any Sunday in the month already carries the planning status, that
                        // counts as this month's weekend, and nothing new is planned.
                        var planedDate = aL.FirstOrDefault(x => x.Key.DayOfWeek == DayOfWeek.Sunday &&
                                        x.Any(y => y.Status == s));
                        if (planedDate != null)
                        {
                            string s4 = $"Status;{ma};{ma.Abteilung.BezeichnungMitFilialeVorangestellt};{zeitraum};{currentMonth}; Mitarbeiter hat im Monat {currentMonth} schon am {planedDate.Key:d} ein verlängertes Wochenende";
                            sb.AppendLine(s4);
                            bw.ReportProgress(j * 100 / maList.Count, s4);
                            currentMonth = currentMonth.AddMonths(1);
                            continue;
                        }

                        IEnumerable<DateTime> sonntage = Tools.Time.Day.getDatesBetweenDates(currentMonth.StartOfMonth, currentMonth.StopOfMonth).Where(x => x.DayOfWeek == DayOfWeek.Sunday);
                        // A Saturday-to-Monday window is tried first; only if no Sunday allows one
                        // is a Friday-to-Sunday window tried.
                        var alloc_params = GetAvailableSonntag(offsetSonntagStop, eTagL, eStundeL, sonntage, freieUrlaubsKapazitaet, ma, s);
                        if (alloc_params == null)
                            alloc_params = GetAvailableSonntag(offsetSonntagStart, eTagL, eStundeL, sonntage, freieUrlaubsKapazitaet, ma, s);
                        if (alloc_params == null)
                        {
                            string s5 = $"Warnung;{ma};{ma.Abteilung.BezeichnungMitFilialeVorangestellt};{zeitraum};{currentMonth}; Mitarbeiter ist im Monat {currentMonth} schon so verplant, dass sich kein superlanges Wochenende von Sa-Mo oder Fr-So mehr ausgeht.";
                            sb.AppendLine(s5);
                            bw.ReportProgress(j * 100 / maList.Count, s5);
                            currentMonth = currentMonth.AddMonths(1);
                            continue;
                        }

                        // The allocation action is built with warnings and deletion confirmations
                        // turned on, and a non-null Fehler after execution marks the attempt as
                        // failed.
                        var aktion = new Aktionen.ModifyAllocation(alloc_params, Program.Stamm) { MsgToGiveWarnings = true, MsgToConfirmDeleteDay = true, MsgToConfirmDeleteHour = true };
                        aktion.ausfuehren();
                        if (aktion.Fehler == null)
                        {
                            // The reported range runs from the first planned day's start to the
                            // last planned day's stop.
                            string s6 = $"Neu;{ma};{ma.Abteilung.BezeichnungMitFilialeVorangestellt};{zeitraum};{currentMonth}; Mitarbeiter wurde im Monat {currentMonth} für {alloc_params.First().DateStart:ddd dd.MM.yy} bis {alloc_params.Last().DateStop:ddd dd.MM.yy} ein verlängertes Wochenende eingetragen.";
                            sb.AppendLine(s6);
                            bw.ReportProgress(j * 100 / maList.Count, s6);
                        }
                        else
                        {
                            string s8 = $"! Fehler;{ma};{ma.Abteilung.BezeichnungMitFilialeVorangestellt};{zeitraum};{currentMonth}; Für Mitarbeiter konnte im Monat {currentMonth} für {alloc_params.First().DateStart:ddd dd.MM.yy} bis {alloc_params.Last().DateStop:ddd dd.MM.yy} kein verlängertes Wochenende eingetragen werden.\n{aktion.Fehler.Message}";
                            sb.AppendLine(s8);
                            bw.ReportProgress(j * 100 / maList.Count, s8);
                        }
                        currentMonth = currentMonth.AddMonths(1);
                    }
                }
            }
        }
        /// <summary>
        /// Builds candidate windows for a given offset, for example from Saturday to Monday. It
        /// returns the window whose department free capacity, summed as Ergebnis over its span, is
        /// highest; among equal sums, OrderBy is stable, so Last takes the latest Sunday. The
        /// method returns null when no Sunday yields a valid window.
        /// </summary>
        static private List<Personaleinsatzplaner.Aktionen.ModifyAllocation.Param> GetAvailableSonntag(int offsetSonntagStart, ILookup<DateTime, BOEinteilungMitarbeiterTag> aL, ILookup<DateTime, BOEinteilungMitarbeiterStunde> eL, IEnumerable<DateTime> sonntage, IEnumerable<FreieUrlKalk> freieKapazitaeten, BOMitarbeiter ma, BOEinteilungStatus s)
        {
            List<List<Personaleinsatzplaner.Aktionen.ModifyAllocation.Param>> availableSonntag = new List<List<Personaleinsatzplaner.Aktionen.ModifyAllocation.Param>>();
            foreach (DateTime sunday in sonntage)
            {
                bool isValid = true;
                List<Personaleinsatzplaner.Aktionen.ModifyAllocation.Param> toAdd = new List<Personaleinsatzplaner.Aktionen.ModifyAllocation.Param>();
                DateTime sundayStart = sunday.AddDays(offsetSonntagStart);
                // The window covers three days from the offset start; sundayStop can be pushed
                // further inside the loop.
                for (DateTime sundayStop = sundayStart.AddDays(2), currentDay = sundayStart; currentDay <= sundayStop; currentDay = currentDay.AddDays(1))
                {
                    var ns = ma.GetNormalStundenEintragFuerTag(currentDay);
                    // A day where the employee is inactive, or a day on or before
                    // PlusMinusKorrDatum (the closed range), invalidates this Sunday.
                    if (!ns.MitarbeiterAktiv || currentDay <= ma.PlusMinusKorrDatum)
                    {
                        isValid = false;
                        break;
                    }

                    // Any hourly allocation on a day in the window rules this Sunday out.
                    if (eL[currentDay].Count() > 0)
                    {
                        isValid = false;
                        break;
                    }

                    if (aL[currentDay].Count() > 0)
                    {
                        // Only the status of the first day entry decides between the holiday case
                        // and the blocked case.
                        if (aL[currentDay].FirstOrDefault().Status.IstFeiertag)
                        {
                            // A holiday on a Sunday with zero normal hours for Sundays is
                            // overwritten with the planning status.
                            if (currentDay.DayOfWeek == DayOfWeek.Sunday && ns.getNormalstundenFuerWochentag(currentDay.DayOfWeek) == 0)
                            {
                                toAdd.Add(new Personaleinsatzplaner.Aktionen.ModifyAllocation.ParamDay(currentDay, ma) { Status = s, Confirmed = false });
                                continue;
                            }
                            else
                            {
                                // Any other holiday is left as it is, and the window grows by a
                                // day. For example, Sat–Mon with a Monday holiday becomes Sat, Sun
                                // and Tue.
                                sundayStop = sundayStop.AddDays(1);
                                continue;
                            }
                        }
                        else
                        {
                            // A non-holiday day allocation blocks the window.
                            isValid = false;
                            break;
                        }
                    }
                    toAdd.Add(new Personaleinsatzplaner.Aktionen.ModifyAllocation.ParamDay(currentDay, ma) { Status = s, Confirmed = false });
                }
                if (isValid)
                    availableSonntag.Add(toAdd);
            }
            if (availableSonntag.Count() > 0)
                return availableSonntag
                    .OrderBy(x => freieKapazitaeten.Where(y => y.Abteilung == ma.Abteilung && y.Datum.IsBetweenII(x.First().DateStart, x.Last().DateStop)).Sum(y => y.Ergebnis)).Last();
            return null;
        }
    }
}
