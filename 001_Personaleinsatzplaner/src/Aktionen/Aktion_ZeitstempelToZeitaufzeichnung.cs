/*
 * Turns a list of come/go time stamps into time-record entries, reports every decision through an
 * event and a text log, and then writes the deletions and additions in one transaction scope.
 * ausfuehren calls Calculate and then Speichern. Calculate loads the existing entries for the
 * stamp range, pairs each employee's come stamps with the following go stamp, filters the pairs by
 * minimum and maximum duration, and splits each pair at midnight through CreateZeitaufzeichnungen.
 * It also decides which existing entries collide. The test class runs Calculate alone against the
 * test database for a too-short pair, a too-long pair and a normal pair.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Aktionen
{
    public class Aktion_ZeitstempelToZeitaufzeichnung : Aktion
    {
        /// <summary>
        /// Minimum duration in hours, so 0.02 h is 72 seconds. A come/go pair below it is skipped,
        /// and a split piece below it is dropped.
        /// </summary>
        private static readonly decimal minDauer = 0.02m;


        /// <summary>
        /// Raised by OnChanged for every hint, warning, status and report message.
        /// </summary>
        public event ActionReportChangedEventHandler ProgressChanged;
        /// <summary>
        /// Appends "LogType: Message" to LogProtokoll before raising the event, so the log is kept
        /// even when no handler is attached.
        /// </summary>
        protected virtual void OnChanged(ActionReportChangedEventArgs e)
        {
            LogProtokoll.AppendFormat("{0}: {1}", e.LogType, e.Message).AppendLine();
            if (ProgressChanged != null)
            {
                ProgressChanged(this, e);
            }
        }



        /// <summary>
        /// Throws ArgumentException for a null or empty stamp list or a null data source. pMaxDauer
        /// is in hours and is stored without a range check.
        /// </summary>
        public Aktion_ZeitstempelToZeitaufzeichnung(List<BOZeitstempel> pZeitstempel, decimal pMaxDauer, DatenZentrum pDatasource, bool pKollisionenLoeschen)
        {
            if ( pZeitstempel == null || pZeitstempel.Count == 0 || pDatasource == null)
            {
                throw new ArgumentException("Every Argument must have a propper value");
            }
            // The list is stored by reference, so later changes by the caller are seen by
            // Calculate.
            Zeitstempel = pZeitstempel;
            Datasource = pDatasource;
            MaxDauer = pMaxDauer;
            KollisionenLoeschen = pKollisionenLoeschen;
        }

        /// <summary>
        /// When true, existing entries that overlap a new come/go pair are queued for deletion.
        /// When false, the whole pair is skipped instead.
        /// </summary>
        public bool KollisionenLoeschen
        {
            get;
            set;
        }

        private DatenZentrum Datasource { get; set; }
        private List<BOZeitstempel> Zeitstempel { get; set; }

        /// <summary>
        /// wenn zwischen Komme und Gehe mehr als dieser Wert unterschiedet besteht,
        /// wird der Eintrag nicht angelegt.
        /// Einheit ist Stunden
        /// 0.25 entspricht 15 Minuten
        /// </summary>
        private decimal MaxDauer { get; set; }

        /// <summary>
        /// Set on each Calculate call to every entry loaded for the date range, all employees
        /// included. It stays null until Calculate runs.
        /// </summary>
        public List<BOZeitaufzeichnung> OriginalExistingZeitaufzeichnungen { get; set; }
        public override string Aktionbezeichnung
        {
            get
            {
                return "Zeitstempel -> Zeitaufzeichnung";
            }
        }

        /// <summary>
        /// Status is set only after Speichern returns. An exception while saving leaves the status
        /// unchanged.
        /// </summary>
        public override void ausfuehren()
        {
            HashSet<BOZeitaufzeichnung> pendingDeletes = new HashSet<BOZeitaufzeichnung>();
            List<BOZeitaufzeichnung> pendingAdds = new List<BOZeitaufzeichnung>();
            Calculate(pendingDeletes, pendingAdds);

            Speichern(pendingDeletes, pendingAdds);

            Status = aktionStatus.ausgefuehrt;
        }

        /// <summary>
        /// Adds to the given collections without clearing them, so calling it twice on the same
        /// collections accumulates results. Nothing is written to the database here.
        /// </summary>
        public void Calculate(HashSet<BOZeitaufzeichnung> pendingDeletes, List<BOZeitaufzeichnung> pendingAdds)
        {

            // The load range starts one day before the earliest stamp date and ends at the latest
            // one.
            DateTime start = Zeitstempel.Min(x => x.Datum).AddDays(-1);
            DateTime stop = Zeitstempel.Max(x => x.Datum);

            OriginalExistingZeitaufzeichnungen = Datasource.Zeitaufzeichnung.get(new FilterBetweenDate<BOZeitaufzeichnung>(start, stop), true, true).Values.ToList();

            // Pairing is done per employee, so one employee's come stamp is never closed by
            // another employee's go stamp.
            foreach (IGrouping<BOMitarbeiter, BOZeitstempel> Zeitstempel_des_Mitarbeiters in Zeitstempel.GroupBy(x => x.Mitarbeiter))
            {
                BOMitarbeiter m = Zeitstempel_des_Mitarbeiters.Key;
                // Sorting by date and then time makes pairing follow the real order. An unsorted
                // input list would otherwise pair stamps out of sequence.
                List<BOZeitstempel> origZeitstempel = Zeitstempel_des_Mitarbeiters
                                                            .OrderBy(x => x.Datum)
                                                            .ThenBy(x => x.Uhrzeit)
                                                            .ToList();
                // ToList evaluates the filter once per employee, because the query is reused for
                // every pair of this employee.
                IEnumerable<BOZeitaufzeichnung> existingZeitaufzeichnungen = OriginalExistingZeitaufzeichnungen
                                                                                        .Where(x => x.Mitarbeiter == m)
                                                                                        .OrderBy(x => x.Datum)
                                                                                        .ThenBy(x => x.Startzeit)
                                                                                        .ToList();
                // Holds the open come stamp that is waiting for its go. It is null when no come is
                // open.
                BOZeitstempel aktKomme = null;

                foreach (BOZeitstempel item in origZeitstempel)
                {
                    #region komme/gehe-Grundanalyse
                    if (item.Komme)
                    {
                        // A second come replaces the open one. For example, come 8:00, come 8:05
                        // and go 12:00 give the pair 8:05–12:00, and the 8:00 stamp is only
                        // reported.
                        if (aktKomme != null)
                        {
                            OnChanged(new ActionReportChangedEventArgs(50, $"Hinweis: Komme ohne Gehe: {m} am {aktKomme.DatumUhrzeit:g}", LogType.Hint));
                        }
                        aktKomme = item;
                    }
                    else
                    {
                        if (aktKomme != null)
                        {
                            DateTime aktKommeDatumUhrzeit = aktKomme.DatumUhrzeitRoundedTo2Decimals;
                            DateTime aktGeheDatumUhrzeit = item.DatumUhrzeitRoundedTo2Decimals;
                            // For example, 8:10:01 to 12:13:10 gives about 4.05 hours.
                            decimal gewünschteDauerInStunden = (decimal)(aktGeheDatumUhrzeit - aktKommeDatumUhrzeit).TotalHours;

                            // Nine seconds, as in CheckMindestGrenze, is 0.0025 h, which is below
                            // 0.02, so no entry is made.
                            if (gewünschteDauerInStunden < minDauer)
                            {
                                OnChanged(
                                        new ActionReportChangedEventArgs(50,
                                            $"Hinweis: Übersprungen, weil Dauer zu kurz: {m} von {aktKommeDatumUhrzeit.ToTimeStringRoundedHmm()} bis {aktGeheDatumUhrzeit.ToTimeStringRoundedHmm()} " +
                                            $"(Minimum = {minDauer * 3600:n} Sekunden)",
                                            LogType.Hint));

                            }
                            else if (gewünschteDauerInStunden > MaxDauer)
                            {
                                // For example, 1:10:01 to 23:13:10 is about 22 hours, which
                                // exceeds a MaxDauer of 18.
                                OnChanged(
                                        new ActionReportChangedEventArgs(50,
                                            $"Hinweis: Übersprungen, weil Dauer zu lange: {m} von {aktKommeDatumUhrzeit.ToTimeStringRoundedHmm()} bis {aktGeheDatumUhrzeit.ToTimeStringRoundedHmm()} " +
                                            $"(Maximum = {MaxDauer.ToTimeStringRoundedHmm()})",
                                            LogType.Hint));

                            }
                            else
                            {
                                List<BOZeitaufzeichnung> neue_zeitaufzeichnungen = CreateZeitaufzeichnungen(aktKomme, item);
                                // Collisions are checked against the whole come–go span, not
                                // against each midnight piece, and only among this employee's
                                // existing entries.
                                List<BOZeitaufzeichnung> überschneidungen_zeitaufzeichnungen = existingZeitaufzeichnungen
                                                                                                .Where(x =>
                                                                                                    x.StartzeitDatum.IsBetweenIE(aktKommeDatumUhrzeit, aktGeheDatumUhrzeit)
                                                                                                    || x.StopzeitDatum.IsBetweenEI(aktKommeDatumUhrzeit, aktGeheDatumUhrzeit)
                                                                                                    || aktKommeDatumUhrzeit.IsBetweenIE(x.StartzeitDatum, x.StopzeitDatum)
                                                                                                    || aktGeheDatumUhrzeit.IsBetweenEI(x.StartzeitDatum, x.StopzeitDatum)
                                                                                                )
                                                                                                .ToList();
                                // The loop runs backwards so that RemoveAt does not shift the
                                // indices still to be visited.
                                for (int i = neue_zeitaufzeichnungen.Count - 1; i >= 0; i--)
                                {
                                    var item2 = neue_zeitaufzeichnungen[i];
                                    // An entry counts as identical only if its start, stop, branch
                                    // and live flag all match. The new piece is then dropped, and
                                    // the existing entry is taken out of the collision list so
                                    // that it is kept rather than deleted.
                                    BOZeitaufzeichnung identische = überschneidungen_zeitaufzeichnungen.FirstOrDefault(x => x.StartzeitDatum == item2.StartzeitDatum && x.StopzeitDatum == item2.StopzeitDatum && x.Filiale == item2.Filiale && x.LiveAufzeichnung == item2.LiveAufzeichnung);
                                    
                                    if (identische != null)
                                    {
                                        OnChanged(new ActionReportChangedEventArgs(50,
                                            $"     Hinweis: Übersprungen, weil bereits vorhanden: {m} am {identische.Datum:d} von {identische.Startzeit.ToTimeStringRoundedHmm()} bis {identische.Stopzeit.ToTimeStringRoundedHmm()}", LogType.Hint));
                                        neue_zeitaufzeichnungen.RemoveAt(i);
                                        überschneidungen_zeitaufzeichnungen.Remove(identische);
                                    }

                                }

                                // If any collision remains and deletion is off, the whole pair is
                                // skipped, including pieces that collided with nothing.
                                if (überschneidungen_zeitaufzeichnungen.Count == 0 || KollisionenLoeschen)
                                {
                                    foreach (var item2 in überschneidungen_zeitaufzeichnungen)
                                    {
                                        OnChanged(new ActionReportChangedEventArgs(50,
                                            $"Achtung! Bei {m} wird der Eintrag vom {item2.Datum:d} von {item2.Startzeit.ToTimeStringRoundedHmm()} bis {item2.Stopzeit.ToTimeStringRoundedHmm()} gelöscht, weil er mit dem neuen Eintrag von {aktKommeDatumUhrzeit.ToTimeStringRoundedHmmSS()} bis {aktGeheDatumUhrzeit.ToTimeStringRoundedHmmSS()} kollidiert", LogType.Warning));
                                    }
                                    // A set is used so that an existing entry that overlaps
                                    // several pairs is queued only once.
                                    pendingDeletes.AddRange(überschneidungen_zeitaufzeichnungen);
                                    foreach (var item2 in neue_zeitaufzeichnungen)
                                    {
                                        OnChanged(new ActionReportChangedEventArgs(50,
                                            $"     Hinzugefügt: {m} am {item2.Datum:d} von {item2.Startzeit.ToTimeStringRoundedHmm()} bis {item2.Stopzeit.ToTimeStringRoundedHmm()}", LogType.Status));
                                    }
                                    pendingAdds.AddRange(neue_zeitaufzeichnungen);
                                }
                                else
                                {
                                    // Only the first colliding entry is named in the message, as
                                    // an example.
                                    OnChanged(new ActionReportChangedEventArgs(50,
                                            $"Hinweis: Bei {m} gibt es zwischen {aktKommeDatumUhrzeit.ToTimeStringRoundedddMMyyHmmSS()} und {aktGeheDatumUhrzeit.ToTimeStringRoundedddMMyyHmmSS()} bereits erfasste Anwesenheiten (zB: von {überschneidungen_zeitaufzeichnungen.First().Startzeit.ToTimeStringRoundedHmm()} bis {überschneidungen_zeitaufzeichnungen.First().Stopzeit.ToTimeStringRoundedHmm()})  - wird übersprungen",
                                            LogType.Hint));
                                }
                            }

                        }
                        else
                        {
                            // A go stamp with no open come produces no entry.
                            OnChanged(new ActionReportChangedEventArgs(50,
                                        $"Hinweis: Gehe ohne Komme: {m} um {item.DatumUhrzeit:g}",
                                        LogType.Hint));
                        }
                        // Reset after every go, whether or not an entry was made, so two go stamps
                        // in a row report the second one as a go without a come.
                        aktKomme = null;
                    }
                    #endregion
                }
            }

        }

        /// <summary>
        /// Removes the queued entries first and then adds the new ones, inside one transaction
        /// scope. trans.Complete is reached only if both calls return without an exception.
        /// </summary>
        private void Speichern(HashSet<BOZeitaufzeichnung> pendingDeletes, List<BOZeitaufzeichnung> pendingAdds)
        {
            using (TransactionScopeWithFinalEvent trans = new TransactionScopeWithFinalEvent(Datasource, pendingDeletes, pendingAdds))
            {
                Datasource.Zeitaufzeichnung.RemoveRangeInklInDBLoeschen(pendingDeletes.ToList());
                // The count reported is the number of entries queued for deletion.
                OnChanged(new ActionReportChangedEventArgs(50, $"Es wurden {pendingDeletes.Count()} Einträge wegen Überschneidung gelöscht", LogType.Hint));
                Datasource.Zeitaufzeichnung.AddRangeInklInDBNeuAnlegen(pendingAdds);
                OnChanged(new ActionReportChangedEventArgs(50, $"Es wurden {pendingAdds.Count()} neue Einträge erstellt", LogType.Report));

                trans.Complete();
            }
        }

        /// <summary>
        /// Splits a come/go span at each midnight. For example, 22:00 to 02:00 on the next day
        /// gives 22:00–24:00 on the first day and 00:00–02:00 on the second. Each loop pass
        /// continues from the previous piece's StopzeitDatum.
        /// </summary>
        private List<BOZeitaufzeichnung> CreateZeitaufzeichnungen(BOZeitstempel pStart, BOZeitstempel pStop)
        {
            var startDatum = pStart.DatumUhrzeitRoundedTo2Decimals;
            var stopDatum = pStop.DatumUhrzeitRoundedTo2Decimals;

            List<BOZeitaufzeichnung> result = new List<BOZeitaufzeichnung>();
            while (startDatum < stopDatum)
            {
                // get end of shift (either 24:00 or exact time of pStop)
                TimeSpan currentStopTime = (startDatum.Date < stopDatum.Date) ? new TimeSpan(24, 0, 0) : (stopDatum.TimeOfDay);

                // Every piece takes its branch and its employee from the come stamp.
                BOZeitaufzeichnung step = new BOZeitaufzeichnung(startDatum.Date, startDatum.TimeOfDay, currentStopTime, pStart.Filiale, true, pStart.Mitarbeiter);

                // For example, a go at 00:00:30 on the next day leaves a 30-second second piece,
                // which is dropped with a warning.
                if (step.Dauer >= minDauer)
                {
                    result.Add(step);
                }
                else
                {
                    OnChanged(new ActionReportChangedEventArgs(0, $"Die Einteilung '{step.ToStringUserReadable()}' wird übersprungen, da sie kürzer als 36 Sekundn dauert.", LogType.Warning));
                }
                // The loop ends once a piece's stop reaches stopDatum.
                startDatum = step.StopzeitDatum;
            }
            return result;
        }
    }



    /// <summary>
    /// Each test calls Calculate directly and checks only how many deletions and additions result.
    /// Nothing is saved.
    /// </summary>
    [TestClass]
    public class TestAktion_ZeitstempelToZeitaufzeichnung
    {
        /// <summary>
        /// Shared employee for all tests: the program's first employee (ID 1, Max Muster, made by the
        /// first start; a new object with an ID the program holds is refused). All stamps fall on one
        /// day and use MaxDauer 18 hours.
        /// </summary>
        private BOMitarbeiter m = Program.Stamm.Mitarbeiter[1];
        /// <summary>
        /// Each test builds its stamps by adding a time of day to this date.
        /// </summary>
        DateTime d = statischeVariablen.SUPPORTED_DATETIME_MAX;
        /// <summary>
        /// Calculate loads existing entries through this DatenZentrum, so the tests need the test
        /// database (statischeVariablen.TestConnString) to be reachable.
        /// </summary>
        DatenZentrum dz = new DatenZentrum(statischeVariablen.TestConnString);
        [TestMethod()]
        public void CheckMindestGrenze()
        {
            var item1 = new BOZeitstempel(d.Add(new TimeSpan(9, 10, 1)), null, m, true, false, -1, -1);
            var item2 = new BOZeitstempel(d.Add(new TimeSpan(9, 10, 10)), null, m, false, false, -1, -1);
            // pKollisionenLoeschen is true, so any overlap would appear as a delete rather than a
            // skipped pair.
            Aktion_ZeitstempelToZeitaufzeichnung action = new Aktion_ZeitstempelToZeitaufzeichnung(new List<BOZeitstempel>() {item1, item2 }, 18, dz, pKollisionenLoeschen: true);
            HashSet<BOZeitaufzeichnung> hsDeletes = new HashSet<BOZeitaufzeichnung>();
            List<BOZeitaufzeichnung> listPendingAdds = new List<BOZeitaufzeichnung>();
            action.Calculate(hsDeletes, listPendingAdds);
            // The pair is only nine seconds long, so it fails the minDauer check before any
            // collision is considered.
            Assert.AreEqual(0, hsDeletes.Count);
            Assert.AreEqual(0, listPendingAdds.Count);
        }


        [TestMethod()]
        public void CheckMaxGrenze()
        {
            var item1 = new BOZeitstempel(d.Add(new TimeSpan(1, 10, 1)), null, m, true, false, -1, -1);
            var item2 = new BOZeitstempel(d.Add(new TimeSpan(23, 13, 10)), null, m, false, false, -1, -1);
            Aktion_ZeitstempelToZeitaufzeichnung action = new Aktion_ZeitstempelToZeitaufzeichnung(new List<BOZeitstempel>() { item1, item2 }, 18, dz, pKollisionenLoeschen: true);
            HashSet<BOZeitaufzeichnung> hsDeletes = new HashSet<BOZeitaufzeichnung>();
            List<BOZeitaufzeichnung> listPendingAdds = new List<BOZeitaufzeichnung>();
            action.Calculate(hsDeletes, listPendingAdds);
            // About 22 hours exceeds the MaxDauer of 18, so no entry is produced.
            Assert.AreEqual(0, hsDeletes.Count);
            Assert.AreEqual(0, listPendingAdds.Count);
        }

        [TestMethod()]
        public void CheckStandard()
        {
            var item1 = new BOZeitstempel(d.Add(new TimeSpan(8, 10, 1)), null, m, true, false, -1, -1);
            var item2 = new BOZeitstempel(d.Add(new TimeSpan(12, 13, 10)), null, m, false, false, -1, -1);
            // 8:10:01 to 12:13:10 falls on one date and lies within both limits, so exactly one
            // piece is produced.
            Aktion_ZeitstempelToZeitaufzeichnung action = new Aktion_ZeitstempelToZeitaufzeichnung(new List<BOZeitstempel>() { item1, item2 }, 18, dz, pKollisionenLoeschen: true);
            HashSet<BOZeitaufzeichnung> hsDeletes = new HashSet<BOZeitaufzeichnung>();
            List<BOZeitaufzeichnung> listPendingAdds = new List<BOZeitaufzeichnung>();
            action.Calculate(hsDeletes, listPendingAdds);
            // The expected counts hold only if the test database has no entry for this employee
            // that overlaps or duplicates 8:10–12:13 on that date.
            Assert.AreEqual(0, hsDeletes.Count);
            Assert.AreEqual(1, listPendingAdds.Count);
        }
    }

}
