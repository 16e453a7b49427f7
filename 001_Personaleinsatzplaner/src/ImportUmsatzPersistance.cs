/*
 * Writes a batch of imported sales rows into the stored employee sales, then rebuilds the per-day
 * totals per Filiale and per Abteilung from the stored employee rows. The constructor rejects an
 * empty batch and fixes the date range from it, and every load, filter and report uses that range.
 * Update is the entry point: it loads existing rows, opens an outer transaction scope, runs
 * UpdateEmployees, reloads employee sales, then runs UpdateAgencies and UpdateDepartments, each
 * persisting inside its own scope. Progress and summaries go out through ProgressChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Database;

namespace Personaleinsatzplaner
{
    public class ImportUmsatzPersistance
    {
        private DatenZentrum datasource;
        private List<ImportUmsatzModel> data;
        /// <summary>
        /// When true, stored employee rows in the range that no import row matched are deleted,
        /// while unmatched aggregate rows are zeroed instead of deleted.
        /// </summary>
        private bool deleteOldUnused;
        /// <summary>
        /// When true, differing values on an already stored employee row are added to the stored
        /// values instead of replacing them.
        /// </summary>
        private bool addInsteadOfReplaceDifferingValues;

        /// <summary>
        /// Earliest and latest Date of the batch, set once by the constructor and used to bound
        /// every load and every summary message.
        /// </summary>
        private DateTime minDate;
        private DateTime maxDate;

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public event ActionReportChangedEventHandler ProgressChanged;

        public ImportUmsatzPersistance(DatenZentrum pDatasource, List<ImportUmsatzModel> pData, bool pDeleteOldUnused, bool pAddInsteadOfReplaceDifferingValues)
        {
            // Rejecting an empty list here also keeps Min and Max below from throwing on an empty
            // sequence.
            if (pData.Count() == 0)
            {
                throw new ArgumentException("keine Umsätze zu Importieren übergeben");
            }

            datasource = pDatasource;
            data = pData;
            deleteOldUnused = pDeleteOldUnused;
            addInsteadOfReplaceDifferingValues = pAddInsteadOfReplaceDifferingValues;
            minDate = pData.Min(x => x.Date);
            maxDate = pData.Max(x => x.Date);
        }

        protected virtual void OnChanged(ActionReportChangedEventArgs e)
        {
            // Raises the event only when a handler is attached.
            if (ProgressChanged != null)
                ProgressChanged(this, e);
        }

        public void Update()
        {
            OnChanged(new ActionReportChangedEventArgs(0, "Bestehende Daten werden geladen", LogType.Status));
            // Existing rows of all three kinds are loaded before the outer scope opens and are
            // passed to it.
            var existingData = datasource.Mitarbeiterumsaetze.get(new FilterBetweenDate<BOMitarbeiterumsatz>(minDate, maxDate), true, true).Values;
            var existingFU = datasource.EinteilungFiliale.get(new FilterBetweenDate<BOEinteilungFiliale>(minDate, maxDate), true, true).Values;
            var existingFUA = datasource.EinteilungAbteilung.get(new FilterBetweenDate<BOEinteilungAbteilung>(minDate, maxDate), true, true).Values;

            using var dbTransaction = new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(
                datasource, DatenbankAustausch.GetTimeoutTimeSpan(data.Count), existingData, existingFU, existingFUA
                );
            UpdateEmployees(existingData);
            // Employee rows are reloaded after UpdateEmployees has written, so the totals are
            // computed from the store in its new state.
            var existingData2 = datasource.Mitarbeiterumsaetze.get(new FilterBetweenDate<BOMitarbeiterumsatz>(minDate, maxDate), true).Values;
            UpdateAgencies(existingData2, existingFU);
            UpdateDepartments(existingData2, existingFUA);
            // Complete is reached only after all three steps finish; an exception in any of them
            // leaves the using block without it.
            dbTransaction.Complete();
        }

        public void UpdateDepartments(IEnumerable<BOMitarbeiterumsatz> existingData, IEnumerable<BOEinteilungAbteilung> existingFU)
        {

            var newData = new List<BOEinteilungAbteilung>();
            var changedData = new List<BOEinteilungAbteilung>();
            var unchangedData = new List<BOEinteilungAbteilung>();

            // Groups all stored employee sales in the range, not only imported ones, by day and
            // Abteilung, so each total covers every row of that day.
            var agenciesAllDays = existingData.GroupBy(x => new { x.Datum, x.Abteilung }).ToList();
            for (int i = 0; i < agenciesAllDays.Count(); i++)
            {
                var day = agenciesAllDays.ElementAt(i);
                var dayUmsatz = day.Sum(x => x.Umsatz);
                var dayTeile = day.Sum(x => x.Teile);

                // A missing aggregate for that day and Abteilung is created unsaved with ID -1 and
                // queued in newData.
                var fu = existingFU.FirstOrDefault(x => x.Datum == day.Key.Datum && x.Abteilung == day.Key.Abteilung);
                if (fu == null)
                {
                    fu = new BOEinteilungAbteilung();
                    fu.ID = -1;
                    fu.DatenbankStatus = BOStatus.notSaved;
                    fu.Datum = day.Key.Datum;
                    fu.Abteilung = day.Key.Abteilung;
                    newData.Add(fu);
                    // Progress divides the group index by the batch size, e.g. group 3 with a
                    // 10-row batch reports 30.
                    OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Neue Verkaufsinfo für {day.Key.Abteilung.ToStringUserReadable()} am {day.Key.Datum:d}", LogType.Status));
                }

                // A new aggregate gets the sums set but stays only in newData because its status
                // is notSaved; if its initial values already equal the sums it lands in
                // unchangedData as well.
                if (fu.UmsatzErreicht != dayUmsatz ||
                    fu.TeileErreicht != dayTeile)
                {
                    fu.UmsatzErreicht = dayUmsatz;
                    fu.TeileErreicht = dayTeile;
                    if (fu.DatenbankStatus != BOStatus.notSaved)
                    {
                        fu.DatenbankStatus = BOStatus.geaendert;
                        changedData.Add(fu);
                        OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Veränderte Verkaufsinfo für {day.Key.Abteilung.ToStringUserReadable()} am {day.Key.Datum:d}", LogType.Status));
                    }
                }
                else
                {
                    unchangedData.Add(fu);
                    OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Unveränderte Verkaufsinfo für {day.Key.Abteilung.ToStringUserReadable()} am {day.Key.Datum:d}", LogType.Status));
                }

            }
            // Aggregates the loop did not touch are zeroed rather than deleted, and only those
            // holding a nonzero value are written, e.g. a day whose employee rows were all removed
            // drops to 0.
            if (deleteOldUnused)
            {
                foreach (var item in existingFU.Except(newData).Except(changedData).Except(unchangedData).ToList())
                {
                    if (item.UmsatzErreicht != 0 || item.TeileErreicht != 0)
                    {
                        item.DatenbankStatus = BOStatus.geaendert;
                        item.UmsatzErreicht = 0;
                        item.TeileErreicht = 0;
                        changedData.Add(item);
                    }
                }
            }
            // Changed rows are updated before new rows are inserted, inside a scope that also
            // receives both lists.
            using var dbTransaction2 = new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(datasource, changedData, newData);
            datasource.EinteilungAbteilung.InDBUpdaten(changedData);
            datasource.EinteilungAbteilung.AddRangeInklInDBNeuAnlegen(newData);
            dbTransaction2.Complete();
            if (newData.Count > 0)
            {
                OnChanged(new ActionReportChangedEventArgs(0, $"Es wurden {newData.Count } neue Abteilungsumsätze im Zeitraum {minDate:d} bis {maxDate:d} gespeichert", LogType.Report));
            }
            if (changedData.Count > 0)
            {
                OnChanged(new ActionReportChangedEventArgs(0, $"Es wurden {changedData.Count } alte Abteilungsumsätze im Zeitraum {minDate:d} bis {maxDate:d} aktualisiert", LogType.Report));
            }
        }

        public void UpdateAgencies(IEnumerable<BOMitarbeiterumsatz> existingData, IEnumerable<BOEinteilungFiliale> existingFU)
        {

            var newData = new List<BOEinteilungFiliale>();
            var changedData = new List<BOEinteilungFiliale>();
            var unchangedData = new List<BOEinteilungFiliale>();

            // Same flow as UpdateDepartments, but keyed by ParentFiliale and summing only Umsatz;
            // Teile is not aggregated here.
            var agenciesAllDays = existingData.GroupBy(x => new { x.Datum, Filiale = x.ParentFiliale }).ToList();
            for (int i = 0; i < agenciesAllDays.Count(); i++)
            {
                var day = agenciesAllDays.ElementAt(i);
                var dayUmsatz = day.Sum(x => x.Umsatz);

                var fu = existingFU.FirstOrDefault(x => x.Datum == day.Key.Datum && x.Filiale == day.Key.Filiale);
                if (fu == null)
                {
                    fu = new BOEinteilungFiliale();
                    fu.ID = -1;
                    fu.DatenbankStatus = BOStatus.notSaved;
                    fu.Datum = day.Key.Datum;
                    fu.Filiale = day.Key.Filiale;
                    newData.Add(fu);
                    OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Neue Verkaufsinfo für {day.Key.Filiale.ToStringUserReadable()} am {day.Key.Datum:d}", LogType.Status));
                }

                if (fu.UmsatzErreicht != dayUmsatz)
                {
                    fu.UmsatzErreicht = dayUmsatz;
                    if (fu.DatenbankStatus != BOStatus.notSaved)
                    {
                        fu.DatenbankStatus = BOStatus.geaendert;
                        changedData.Add(fu);
                        OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Veränderte Verkaufsinfo für {day.Key.Filiale.ToStringUserReadable()} am {day.Key.Datum:d}", LogType.Status));
                    }
                }
                else
                {
                    unchangedData.Add(fu);
                    OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Unveränderte Verkaufsinfo für {day.Key.Filiale.ToStringUserReadable()} am {day.Key.Datum:d}", LogType.Status));

                }

            }
            if (deleteOldUnused)
            {
                // Unmatched Filiale totals are zeroed when nonzero, as for departments.
                foreach (var item in existingFU.Except(newData).Except(changedData).Except(unchangedData).ToList())
                {
                    if (item.UmsatzErreicht != 0)
                    {
                        item.DatenbankStatus = BOStatus.geaendert;
                        item.UmsatzErreicht = 0;
                        changedData.Add(item);
                    }
                }
            }
            using var dbTransaction2 = new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(datasource, changedData, newData);
            datasource.EinteilungFiliale.InDBUpdaten(changedData);
            datasource.EinteilungFiliale.AddRangeInklInDBNeuAnlegen(newData);
            dbTransaction2.Complete();
            if (newData.Count > 0)
            {
                OnChanged(new ActionReportChangedEventArgs(0, $"Es wurden {newData.Count } neue Filialumsätze im Zeitraum {minDate:d} bis {maxDate:d} gespeichert", LogType.Report));
            }
            if (changedData.Count > 0)
            {
                OnChanged(new ActionReportChangedEventArgs(0, $"Es wurden {changedData.Count } alte Filialumsätze im Zeitraum {minDate:d} bis {maxDate:d} aktualisiert", LogType.Report));
            }
        }

        public void UpdateEmployees(IEnumerable<BOMitarbeiterumsatz> existingData)
        {

            var newData = new List<BOMitarbeiterumsatz>();
            var changedData = new List<BOMitarbeiterumsatz>();
            var unchangedData = new List<BOMitarbeiterumsatz>();
            var removeData = new List<BOMitarbeiterumsatz>();

            // Walks the batch in order; each import row maps to at most one stored row.
            for (int i = 0; i < data.Count; i++)
            {
                var iu = data.ElementAt(i);

                // Stored rows already claimed as changed or unchanged are excluded, so two import
                // rows with the same date, Filiale, Abteilung and Mitarbeiter claim two different
                // stored rows, and one without a free match becomes a new row.
                var d = existingData.Except(changedData).Except(unchangedData).
                    FirstOrDefault(x => x.Datum == iu.Date && x.ParentFiliale == iu.Agency && x.Abteilung == iu.Department && x.Mitarbeiter == iu.Employee);
                if (d == null)
                {
                    d = new BOMitarbeiterumsatz();
                    d.ID = -1;
                    d.DatenbankStatus = BOStatus.notSaved;
                    d.Datum = iu.Date;
                    d.Abteilung = iu.Department;
                    d.Mitarbeiter = iu.Employee;
                    OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Neue Verkaufsinfo für {iu.Employee.ToStringUserReadable()} am {iu.Date:d} in Abteilung {iu.Department.ToStringUserReadable()}", LogType.Status));
                    newData.Add(d);
                }
                // Only a difference in any of the four values triggers a write; identical values
                // leave the row unchanged even in add mode.
                if (d.Teile != iu.ItemCount || d.Bons != iu.ReceiptCount ||
                    d.Umsatz != iu.Sales || d.NeuKunden != iu.NewCustomersCount)
                {
                    // Add mode applies only to stored rows, e.g. stored Umsatz 100 and imported 40
                    // gives 140; new rows and replace mode take the imported values.
                    if (d.DatenbankStatus != BOStatus.notSaved && addInsteadOfReplaceDifferingValues)
                    {
                        d.Teile += iu.ItemCount;
                        d.Bons += iu.ReceiptCount;
                        d.Umsatz += iu.Sales;
                        d.NeuKunden += iu.NewCustomersCount;
                    }
                    else
                    {
                        d.Teile = iu.ItemCount;
                        d.Bons = iu.ReceiptCount;
                        d.Umsatz = iu.Sales;
                        d.NeuKunden = iu.NewCustomersCount;
                    }

                    // Only stored rows are flagged geaendert and listed as changed; new rows stay
                    // in newData alone.
                    if (d.DatenbankStatus != BOStatus.notSaved)
                    {
                        d.DatenbankStatus = BOStatus.geaendert;
                        changedData.Add(d);
                        OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Veränderte Verkaufsinfo für {iu.Employee.ToStringUserReadable()} am {iu.Date:d} in Abteilung {iu.Department.ToStringUserReadable()}", LogType.Status));
                    }
                }
                else
                {
                    unchangedData.Add(d);
                    OnChanged(new ActionReportChangedEventArgs(i * 100 / data.Count(), $"Unveränderte Verkaufsinfo für {iu.Employee.ToStringUserReadable()} am {iu.Date:d} in Abteilung {iu.Department.ToStringUserReadable()}", LogType.Status));
                }
            }

            if (deleteOldUnused)
            {
                // Stored rows in the range that no import row claimed are scheduled for deletion.
                removeData = existingData.Except(newData).Except(changedData).Except(unchangedData).ToList();
            }

            using var dbTransaction2 = new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(
                datasource, changedData, removeData, newData);

            // Updates, then deletions, then inserts, all within the scope that received the three
            // lists.
            datasource.Mitarbeiterumsaetze.InDBUpdaten(changedData);
            datasource.Mitarbeiterumsaetze.RemoveRangeInklInDBLoeschen(removeData);
            datasource.Mitarbeiterumsaetze.AddRangeInklInDBNeuAnlegen(newData);
            dbTransaction2.Complete();

            // One summary with progress 0 and LogType.Report is sent per non-empty list.
            if (newData.Count > 0)
            {
                OnChanged(new ActionReportChangedEventArgs(0, $"Es wurden {newData.Count } neue Mitarbeiterumsätze im Zeitraum {minDate:d} bis {maxDate:d} gespeichert", LogType.Report));
            }
            if (changedData.Count > 0)
            {
                OnChanged(new ActionReportChangedEventArgs(0, $"Es wurden {changedData.Count } alte Mitarbeiterumsätze im Zeitraum {minDate:d} bis {maxDate:d} aktualisiert", LogType.Report));
            }
            if (removeData.Count > 0)
            {
                OnChanged(new ActionReportChangedEventArgs(0, $"Es wurden {removeData.Count } alte Mitarbeiterumsätze im Zeitraum {minDate:d} bis {maxDate:d} gelöscht", LogType.Report));
            }
        }
    }
}
