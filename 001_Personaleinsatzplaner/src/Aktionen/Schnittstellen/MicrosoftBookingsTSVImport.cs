/*
 * Imports Microsoft Bookings TSV exports as trainings, training assignments and hour entries. Rows
 * from the selected files are read and rows without a customer mail are dropped. Each remaining
 * mail must match exactly one employee by work or private address. The user then sets parameters
 * whose window must cover every date in the files. For that window, existing Bookings training
 * assignments and hour entries carrying the training status become deletion candidates; each
 * imported record that matches one takes it off that list, and every other record becomes an
 * addition. After a confirmation summary, trainings and assignments are written and the candidates
 * are removed inside one transaction scope, and the new hour entries are then passed to
 * ModifyAllocation. Order matters: service names are cleaned before grouping, and the
 * closed-period filter prunes all four lists before the summary is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Cliver;
using Message = Cliver.Message;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools;
using Tools.Database;
using Tools.Enums;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen
{
    /// <summary>
    /// Holds no state of its own; GuiStart passes the log, the parameters and the work lists into
    /// each helper, and the helpers change those lists in place.
    /// </summary>
    class MicrosoftBookingsTSVImport
    {
        /// <summary>
        /// Parameter object edited in the AktionParameters dialog; the attributes set its labels,
        /// categories and editors.
        /// </summary>
        public class Param : IParameterValidierung
        {
            /// <summary>
            /// Set only by the constructor to the earliest and latest date in the imported rows;
            /// isValid requires StartInkl &lt;= the first and StopInkl &gt;= the second, so the
            /// window covers every imported date.
            /// </summary>
            DateTime startKleinerGleich = default(DateTime);
            DateTime stopGroesserGleich = default(DateTime);

            public Param(DateTime pStartKleinerGleich, DateTime pStopGroesserGleich)
            {
                this.startKleinerGleich = pStartKleinerGleich;
                this.stopGroesserGleich =  pStopGroesserGleich;
            }

            /// <summary>
            /// When true, GuiStart calls Fix_IgnoreAbgeschlossenenBereich, which drops every
            /// planned change dated on or before the employee's PlusMinusKorrDatum.
            /// </summary>
            [DisplayName("Abgeschlossenen Bereich ignorieren")]
            [Description("Keine Bearbeitung im abgeschlossenen Bereich. Datum muss > letzter Stundenübertrag sein.")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool BearbeitungNurImNichtAbgeschlossenenBereich { get; set; }

            /// <summary>
            /// Used in AddEinteilung: when true, existing hour entries whose status has
            /// Leistungszeit set are not counted as conflicts, so the import entry is still queued
            /// for ModifyAllocation.
            /// </summary>
            [DisplayName("Arbeitszeit überschreiben")]
            [Description("Vorhandene Einteilungen überschreiben, sofern es sich dabei um Leistungszeit handelt.")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool GeplanteArbeitszeitUeberschreiben { get; set; }

            /// <summary>
            /// A training counts as imported when its Beschreibung starts with this phrase; new
            /// trainings get exactly this phrase as Beschreibung, so a later import finds them
            /// again through SucheSchulung.
            /// </summary>
            [DisplayName("Bookings-Schlüsselphrase")]
            [Description("Anhand dieser Phrase wird erkannt, dass diese Art von Training via Booking importiert wurde und im Zuge eines Neuimports gelöscht werden kann, wenn es im neuen Import nicht mehr enthalten ist.")]
            public string BookingsKeyPhrase { get; set; }

            /// <summary>
            /// Only employees in this list have their existing assignments and hour entries in the
            /// window collected for cleanup.
            /// </summary>
            [TypeConverter(typeof(MitarbeiterListConverter))]
            [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungUndFirmaUndBenutzertypUndRolleAuswahlEditor), typeof(UITypeEditor))]
            [Category("Wer")]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            /// <summary>
            /// Given to every new hour entry; existing hour entries with this status (compared by
            /// equality) in the window become deletion candidates.
            /// </summary>
            [DisplayName("Schulung-Status")]
            [Category("Was")]
            public BOEinteilungStatus SchulungStatus { get; set; }

            /// <summary>
            /// Read while old hour entries are removed: with the replacement option, each removed
            /// entry not overlapped by a new one is refilled with the employee's Standardstatus in
            /// the employee's Abteilung.
            /// </summary>
            [DisplayName("Löschaktion")]
            [Description("Wenn die Schulung in Bookings entfernt wurde - was soll in Ellemex passieren? Wenn der Standardstatus eingetragen werden soll, wird dieser in der Standardabteilung eingetragen.")]
            [Category("Was")]
            public LoeschAktion Loeschaktion { get; set; }

            /// <summary>
            /// Both ends are inclusive: the cleanup queries use IsBetweenII and SelectE with these
            /// dates.
            /// </summary>
            [Category("Wann")]
            [TypeConverter(typeof(DateConverter))]
            [Description("Zeitraum der neu importiert wird. Betehende Trainings und Einteilungen im Zeitraum, die beim neuen Import nicht enthalten sind, werden gelöscht.")]
            [DisplayName("Start")]
            public DateTime StartInkl { get; set; }

            [Category("Wann")]
            [TypeConverter(typeof(DateConverter))]
            [Description("Zeitraum der neu importiert wird. Betehende Trainings und Einteilungen im Zeitraum, die beim neuen Import nicht enthalten sind, werden gelöscht.")]
            [DisplayName("Stop")]
            public DateTime StopInkl { get; set; }

            /// <summary>
            /// FixBezeichnung_BucherNameEntfernen removes this separator plus the customer name
            /// from service names and offers to cut a name at its first occurrence.
            /// </summary>
            [Description("Wenn eine Prüfung von mehreren Personen am selben Tag gebucht wurde, fügt Bookings dem 'Service'-Namen den Name des Buchers nach einem Trennzeichen hinzu. Dieses Trennzeichen sollte für diesen Zweck reserviert bleiben und nicht für die manuelle Benennung von Servies verwendet werden.")]
            public string Trennzeichen { get; set; }

            /// <summary>
            /// Runs every check and joins the messages, each ending in a newline; an empty string
            /// means all checks passed.
            /// </summary>
            public string isValid()
            {
                string rv = string.Empty;

                if (StopInkl < StartInkl)
                    rv += "Ungültiger (negativer) Zeitraum\n";

                if (this.Mitarbeiter == null || this.Mitarbeiter.Count == 0)
                    rv += "Keine Mitarbeiter ausgewählt\n";

                if (string.IsNullOrEmpty(this.BookingsKeyPhrase))
                    rv += "Kein Bookings-Schlüsselwort ausgewählt\n";

                if (StartInkl > startKleinerGleich)
                    rv += $"Start-Datum muss <= {startKleinerGleich:d} sein, da dieses Datum in der Import-Datei vorkommt\n";

                if (StopInkl < stopGroesserGleich)
                    rv += $"Stop-Datum muss >= {stopGroesserGleich:d} sein, da dieses Datum in der Import-Datei vorkommt\n";

                if (string.IsNullOrEmpty(Trennzeichen))
                    rv += "Es muss ein Trennzeichen angegeben werden.\n";

                if (this.SchulungStatus == null)
                    rv += "Es muss ein Schulungs-Status angegeben werden.\n";

                return rv;
            }
        }

        /// <summary>
        /// Choices for Param.Loeschaktion; EnumConstantDisplayName supplies the text shown in the
        /// dialog.
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        public enum LoeschAktion
        {
            [EnumConstantDisplayName("Nur Löschen")]
            NurLoeschen,
            [EnumConstantDisplayName("Ersetzen mit Standardstatus")]
            ErsetzenMitStandardStatusInStandardAbteilung
        }

        /// <summary>
        /// Runs the whole import; the user can stop it at the file dialog, the parameter dialog or
        /// the confirmation prompt, and nothing is written before the confirmation.
        /// </summary>
        public static void GuiStart(DatenZentrum datenZentrum)
        {
            // Collects every message of the run; it is shown at the end, or in the early notice
            // when no row can be used.
            StringBuilder log = new StringBuilder();            

            OpenFileDialog fileDialog = GetFileDialog();

            if (fileDialog.ShowDialog() != DialogResult.OK)
                return;

            foreach (string file in fileDialog.FileNames)
                log.AppendLine("Datei " + file + " wird eingelesen.");

            // All selected files are parsed into one list, so rows from several exports are
            // handled as a single import.
            List<MicrosoftBookingsRecord> ausgabe = fileDialog.FileNames.SelectMany(x => TSVParser.ReadTsvFile<MicrosoftBookingsRecord>(x)).ToList();
            ausgabe = FilterMasOhneMail(log, ausgabe);

            Dictionary<BOMitarbeiter, List<MicrosoftBookingsRecord>> zuordnung = MapRowsToMitarbeiter(datenZentrum, log, ausgabe);

            // zuordnung is empty whenever ausgabe is empty, so this return also keeps Min and Max
            // below from running on an empty sequence.
            if (zuordnung.Count == 0)
            {            
                Message.Inform($"!Achtung: Keine verarbeitbaren Zeilen gefunden.\n\n{log}");
                return;
            }

            // Dates from every row with a mail, including rows whose mail matched no employee, set
            // the default window and the validation bounds.
            Param parameter = GetParamVorlage(datenZentrum, startD: ausgabe.Min(x => x.DateTime.Date), stopD: ausgabe.Max(x => x.DateTime.Date));
            
            // A null result means the dialog was cancelled.
            if (AktionParameters.ShowDialog(parameter, "Zeitraum für Neu-Import definieren", $"Geben Sie den Zeitraum an für den ein Neu-Import durchgeführt wird.") == null)
                return;

            // Must run before the grouping below: it rewrites Service on the records in place, and
            // trainings are matched by that name.
            FixBezeichnung_BucherNameEntfernen(datenZentrum, log, ausgabe, parameter);

            // Deletion candidates for training assignments: selected employees, date inside the
            // window, training description starting with the key phrase;
            // GetOrCreateTrainingsZuteilung removes the ones that are imported again.
            List<BOEinteilung_mitarbeiter_training> altTrainingsTage = datenZentrum.EinteilungMitarbeiterTraining.Values.Where(x => parameter.Mitarbeiter.Contains(x.Mitarbeiter) && x.Datum.IsBetweenII(parameter.StartInkl, parameter.StopInkl) && x.Training.Beschreibung.StartsWith(parameter.BookingsKeyPhrase)).ToList();
            // All hour entries of the selected employees in the window; AddEinteilung checks new
            // entries against them for overlaps.
            List<BOEinteilungMitarbeiterStunde> eImZeitraum = datenZentrum.EinteilungMitarbeiterStunde.SelectE(parameter.StartInkl, parameter.StopInkl, parameter.Mitarbeiter).ToList();
            List<BOEinteilungMitarbeiterStunde> altSchulungsEinteilungen = eImZeitraum.Where(x => x.Status == parameter.SchulungStatus).ToList();
            // Day entries grouped by employee; indexing a lookup with an employee that has none
            // returns an empty sequence instead of throwing.
            var aImZeitraum = datenZentrum.EinteilungMitarbeiterTag.SelectE(parameter.StartInkl, parameter.StopInkl, parameter.Mitarbeiter).ToLookup(x => x.Mitarbeiter);

            List<BOEinteilung_mitarbeiter_training> toAddTrainingsEinteilung = new List<BOEinteilung_mitarbeiter_training>();
            List<BOTraining> toAddTraining = new List<BOTraining>();
            List<ModifyAllocation.ParamHour> toAddStundenEinteilung = new List<ModifyAllocation.ParamHour>();

            foreach (var akv in zuordnung)
            {
                // One training and one assignment per employee, day and service. Example: two
                // bookings of the same service on one day for one employee give one assignment but
                // two hour entries, because the loop below runs per record.
                foreach (var ia in akv.Value.GroupBy(x => (x.DateTime.Date, x.Service)))
                {
                    MicrosoftBookingsRecord first = ia.First();
                    BOTraining training = GetOrCreateTraining(datenZentrum, parameter, toAddTraining, first);
                    GetOrCreateTrainingsZuteilung(log, altTrainingsTage, toAddTrainingsEinteilung, first, training, akv.Key);
                }

                foreach (MicrosoftBookingsRecord bookingsEintrag in akv.Value)
                {
                    AddEinteilung(log, parameter, eImZeitraum, altSchulungsEinteilungen, aImZeitraum, toAddStundenEinteilung, bookingsEintrag, akv.Key);
                }
            }

            // Runs after both loops, so old items matched by the import are already off the
            // candidate lists and only true deletions and additions are pruned.
            if (parameter.BearbeitungNurImNichtAbgeschlossenenBereich)
            {
                Fix_IgnoreAbgeschlossenenBereich(log, altTrainingsTage, altSchulungsEinteilungen, toAddTrainingsEinteilung, toAddStundenEinteilung);
            }

            // The summary is built from the lists after pruning, so it shows exactly what the
            // confirmed run will change.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Folgende Änderungen durchführen?");
            sb.AppendLine();
            sb.AppendLine("Trainings anlegen:");
            foreach (BOTraining cur in toAddTraining)
            {
                sb.AppendLine(cur.ToStringUserReadable());
            }
            sb.AppendLine();
            sb.AppendLine("Schulungs-Zuteilungen bereinigen:");
            foreach (BOEinteilung_mitarbeiter_training cur in altTrainingsTage)
            {
                sb.AppendLine(cur.ToStringUserReadable());
            }
            sb.AppendLine();
            sb.AppendLine("Schulungs-Zuteilungen neu anlegen:");
            foreach (BOEinteilung_mitarbeiter_training cur in toAddTrainingsEinteilung)
            {
                sb.AppendLine(cur.ToStringUserReadable());
            }
            sb.AppendLine();
            sb.AppendLine("Zeiteinteilungen bereinigen:");
            // Only a note; the replacement entries themselves are added later, while the old
            // entries are removed.
            if (altSchulungsEinteilungen.Any() && parameter.Loeschaktion == LoeschAktion.ErsetzenMitStandardStatusInStandardAbteilung)
                sb.AppendLine("  Es wird statt dessen der Standardstatus in der Standardabteilung eingetragen");
            foreach (BOEinteilungMitarbeiterStunde cur in altSchulungsEinteilungen)
            {
                sb.AppendLine(cur.ToStringUserReadable());
            }
            sb.AppendLine();
            sb.AppendLine("Zeiteinteilungen neu anlegen:");
            foreach (var cur in toAddStundenEinteilung)
            {
                sb.AppendLine(cur.ToString());
            }
            if (!Message.YesNo(sb.ToString()))
                return;

            log.AppendLine();

            // The four lists are handed to the scope; ts.Complete() is reached only when every
            // step inside ran without an exception.
            using (TransactionScopeWithFinalEvent ts = new TransactionScopeWithFinalEvent(datenZentrum, new System.Collections.IEnumerable[] { toAddTraining , altTrainingsTage , toAddTrainingsEinteilung, altSchulungsEinteilungen }))
            {
                // New trainings are stored before the new assignments that refer to them.
                datenZentrum.Training.AddRangeInklInDBNeuAnlegen(toAddTraining);

                foreach (BOEinteilung_mitarbeiter_training cur in altTrainingsTage)
                {
                    cur.DatenbankStatus = BOStatus.deleted;
                }
                // DatenbankStatus is set to deleted before the removal call, the same way new
                // objects carry notSaved when they are added.
                datenZentrum.EinteilungMitarbeiterTraining.RemoveRangeInklInDBLoeschen(altTrainingsTage);

                // Assignments matched again were taken out of altTrainingsTage earlier, so this
                // adds only assignments that did not exist before.
                datenZentrum.EinteilungMitarbeiterTraining.AddRangeInklInDBNeuAnlegen(toAddTrainingsEinteilung);

                // Overlap example for the check below, on the same employee and day: old
                // 9.00–11.00 and new 10.00–12.00 overlap (10 < 11 and 12 > 9), so no replacement
                // is added; new 11.00–12.00 only touches it (11 < 11 fails), so 9.00–11.00 gets
                // the Standardstatus.
                foreach (BOEinteilungMitarbeiterStunde cur in altSchulungsEinteilungen)
                {
                    cur.DatenbankStatus = BOStatus.deleted;

                    // An old entry overlapped by a new training entry is replaced by that entry
                    // alone; both in one ModifyAllocation would conflict.
                    if (parameter.Loeschaktion == LoeschAktion.ErsetzenMitStandardStatusInStandardAbteilung && !toAddStundenEinteilung.Any(x => x.Employee == cur.Mitarbeiter && x.DateStart == cur.Datum && x.HourStart < cur.Stopzeit && x.HourStop > cur.Startzeit))
                    {
                        ModifyAllocation.ParamHour hourParam = new ModifyAllocation.ParamHour(cur.Datum, cur.Mitarbeiter, cur.Startzeit, cur.Stopzeit) { Department = cur.Mitarbeiter.Abteilung, Status = cur.Mitarbeiter.Standardstatus };
                        toAddStundenEinteilung.Add(hourParam);
                    }
                }
                // Removal follows the loop because the loop still reads each old entry for the
                // replacement check.
                datenZentrum.EinteilungMitarbeiterStunde.RemoveRangeInklInDBLoeschen(altSchulungsEinteilungen);

                ts.Complete();
            }

            // Logging happens after the scope, so these lists describe what was written.
            if (toAddTraining.Any())
            {
                log.AppendLine("Trainings angelegt:");
                foreach (BOTraining cur in toAddTraining)
                {
                    log.AppendLine(cur.ToStringUserReadable());
                }
                log.AppendLine();
            }

            if (altTrainingsTage.Any())
            {
                log.AppendLine("Schulungs-Zuteilungen bereinigt:");
                foreach (BOEinteilung_mitarbeiter_training cur in altTrainingsTage)
                {
                    log.AppendLine(cur.ToStringUserReadable());
                }
                log.AppendLine();
            }

            if (toAddTrainingsEinteilung.Any())
            {
                log.AppendLine("Schulungs-Zuteilungen neu anlegt:");
                foreach (BOEinteilung_mitarbeiter_training cur in toAddTrainingsEinteilung)
                {
                    log.AppendLine(cur.ToStringUserReadable());
                }
                log.AppendLine();
            }

            if (altSchulungsEinteilungen.Any())
            {
                log.AppendLine("Zeiteinteilungen bereinigt:");
                foreach (BOEinteilungMitarbeiterStunde cur in altSchulungsEinteilungen)
                {
                    log.AppendLine(cur.ToStringUserReadable());
                }
                log.AppendLine();
            }

            // ModifyAllocation runs outside the transaction scope, after the removals. It receives
            // both the import entries and the Standardstatus replacements.
            if (toAddStundenEinteilung.Count > 0)
            {
                log.AppendLine("Zeiteinteilungen werden neu angelegt...");
                foreach (ModifyAllocation.Param hourParam in toAddStundenEinteilung)
                {
                    log.AppendLine(hourParam.ToString());
                }

                // Program.Stamm is passed through unchanged as the second argument.
                ModifyAllocation stundenSetzer = new ModifyAllocation(toAddStundenEinteilung.Cast<ModifyAllocation.Param>().ToList(), Program.Stamm)
                {
                    MsgToGiveWarnings = true,
                    MsgToConfirmDeleteHour = true,
                    MsgToConfirmDeleteDay = true
                };

                stundenSetzer.ausfuehren();

                // An error is only logged; the training changes stored in the scope above are not
                // undone here.
                if (stundenSetzer.Fehler != null)
                {
                    log.AppendLine("Fehler beim Einteilung eintragen: " + stundenSetzer.Fehler.Message);
                }
            }

            TextMultiline.Show(log.ToString(), "Log", "Verlauf der letzten Aktion", true, Program.Hauptfenster);
        }

        /// <summary>
        /// Each of the four lists loses the items dated on or before its employee's
        /// PlusMinusKorrDatum, inclusive. Example: with a transfer date of 31.03, entries on 31.03
        /// are dropped and entries on 01.04 are kept. Old items dropped here stay in the database,
        /// and new items dropped here are never created.
        /// </summary>
        private static void Fix_IgnoreAbgeschlossenenBereich(StringBuilder log, List<BOEinteilung_mitarbeiter_training> altTrainingsTage, List<BOEinteilungMitarbeiterStunde> altSchulungsEinteilungen, List<BOEinteilung_mitarbeiter_training> toAddTrainingsEinteilung, List<ModifyAllocation.ParamHour> toAddStundenEinteilung)
        {
            List<ModifyAllocation.ParamHour> toRemove1 = toAddStundenEinteilung.Where(x => x.DateStart <= x.Employee.PlusMinusKorrDatum.Date).ToList();
            List<BOEinteilungMitarbeiterStunde> toRemove2 = altSchulungsEinteilungen.Where(x => x.Datum <= x.Mitarbeiter.PlusMinusKorrDatum.Date).ToList();
            List<BOEinteilung_mitarbeiter_training> toRemove3 = toAddTrainingsEinteilung.Where(x => x.Datum <= x.Mitarbeiter.PlusMinusKorrDatum.Date).ToList();
            List<BOEinteilung_mitarbeiter_training> toRemove4 = altTrainingsTage.Where(x => x.Datum <= x.Mitarbeiter.PlusMinusKorrDatum.Date).ToList();

            if (toRemove1.Any() || toRemove2.Any() || toRemove3.Any() || toRemove4.Any())
            {
                log.AppendLine("~~~");
                log.AppendLine($"Übersprungen, da im abgeschlossenen Bereich:");
                foreach (ModifyAllocation.ParamHour cur in toRemove1)
                {
                    log.AppendLine(cur.ToString() + $" - liegt vor Übertrag {cur.Employee.PlusMinusKorrDatum:d}");
                }
                if (toRemove1.Any())
                    log.AppendLine();
                foreach (BOEinteilungMitarbeiterStunde cur in toRemove2)
                {
                    log.AppendLine(cur.ToString() + $" - liegt vor Übertrag {cur.Mitarbeiter.PlusMinusKorrDatum:d}");
                }
                if (toRemove2.Any())
                    log.AppendLine();
                foreach (BOEinteilung_mitarbeiter_training cur in toRemove3)
                {
                    log.AppendLine(cur.ToString() + $" - liegt vor Übertrag {cur.Mitarbeiter.PlusMinusKorrDatum:d}");
                }
                if (toRemove3.Any())
                    log.AppendLine();
                foreach (BOEinteilung_mitarbeiter_training cur in toRemove4)
                {
                    log.AppendLine(cur.ToString() + $" - liegt vor Übertrag {cur.Mitarbeiter.PlusMinusKorrDatum:d}");
                }
                log.AppendLine("~~~");
            }

            // The items are removed only after logging, and the lists are the ones GuiStart owns,
            // so the summary and the writes see the pruned state.
            toAddStundenEinteilung.RemoveRange(toRemove1);
            altSchulungsEinteilungen.RemoveRange(toRemove2);
            toAddTrainingsEinteilung.RemoveRange(toRemove3);
            altTrainingsTage.RemoveRange(toRemove4);
        }

        /// <summary>
        /// Three checks run in order for one record: an identical old training entry, an overlap
        /// with another hour entry, and a day entry on that date; only a record passing all three
        /// is queued. An identical old entry taken off the deletion list stays in eImZeitraum, so a
        /// later record of the same employee and day that overlaps it is reported as a conflict.
        /// </summary>
        private static void AddEinteilung(StringBuilder log, Param parameter, List<BOEinteilungMitarbeiterStunde> eImZeitraum, List<BOEinteilungMitarbeiterStunde> altSchulungsEinteilungen, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aImZeitraum, List<ModifyAllocation.ParamHour> toAddStundenEinteilung, MicrosoftBookingsRecord bookingsRecord, BOMitarbeiter mitarbeiter)
        {
            ModifyAllocation.ParamHour hourParam = ConvertBookingEntryToParamHour(parameter, bookingsRecord, mitarbeiter);

            // gibt es schon einen exakt gleichen eintrag?
            BOEinteilungMitarbeiterStunde altZuteilung = altSchulungsEinteilungen.FirstOrDefault(x => x.Status == parameter.SchulungStatus && x.Datum == bookingsRecord.DateTime.Date && x.Mitarbeiter == hourParam.Employee && x.Startzeit == hourParam.HourStart && x.Stopzeit == hourParam.HourStop);
            if (altZuteilung != null)
            {
                // Taking it off the deletion candidates keeps the existing entry, and no duplicate
                // is queued.
                altSchulungsEinteilungen.Remove(altZuteilung);

                log.AppendLine($"Übersprungen, da bereits angelegt: {altZuteilung.Mitarbeiter} am {altZuteilung.Datum:dd.MM.yyyy}: {altZuteilung.Status.Bezeichnung} von {hourParam.HourStart.ToTimeSpanRoundedHHmm()} bis {hourParam.HourStop.ToTimeSpanRoundedHHmm()}");
                return;
            }

            // gibt es überhaupt überschneidende Zeiten
            var konflikt = eImZeitraum.Where(x => x.Datum == bookingsRecord.DateTime.Date && x.Mitarbeiter == hourParam.Employee && x.Startzeit < hourParam.HourStop && x.Stopzeit > hourParam.HourStart && !(x.Status.Leistungszeit && parameter.GeplanteArbeitszeitUeberschreiben) && !altSchulungsEinteilungen.Contains(x));
            // Old training entries of the same employee and day are also in eImZeitraum; those
            // still due for deletion are not counted as conflicts, so a training whose times
            // changed replaces its old entry.
            if (konflikt.Count() > 0)
            {
                log.AppendLine($"!Achtung: Übersprungen, da bereits andere Einteilungen im Zeitraum angelegt wurden: {hourParam.Employee} am {bookingsRecord.DateTime.Date:dd.MM.yyyy}: {parameter.SchulungStatus.Bezeichnung} von {hourParam.HourStart.ToTimeSpanRoundedHHmm()} bis {hourParam.HourStop.ToTimeSpanRoundedHHmm()} (Konflikt mit: {konflikt.First().ToStringUserReadable()})");
                return;
            }

            // gibt es eine Tageseinteilung am selben Tag
            if (aImZeitraum[hourParam.Employee].Any(x => x.Datum == bookingsRecord.DateTime.Date))
            {
                log.AppendLine($"!Achtung: Übersprungen, da bereits eine Tages-Einteilung an diesem Tag angelegt wurde: {hourParam.Employee} am {bookingsRecord.DateTime.Date:dd.MM.yyyy}: {parameter.SchulungStatus.Bezeichnung} von {hourParam.HourStart.ToTimeSpanRoundedHHmm()} bis {hourParam.HourStop.ToTimeSpanRoundedHHmm()} (Konflikt mit: {aImZeitraum[hourParam.Employee].Single(x => x.Datum == hourParam.DateStart.Date).ToStringUserReadable()})");
                return;
            }

            // Reached only when all three checks passed.
            toAddStundenEinteilung.Add(hourParam);
        }

        /// <summary>
        /// Start and stop are decimal hours from the record's time of day. Example: 09:30 with 45
        /// minutes gives 9.5 to 10.25. The stop is not wrapped at midnight: 23:00 with 120 minutes
        /// gives 25 on the same date.
        /// </summary>
        private static ModifyAllocation.ParamHour ConvertBookingEntryToParamHour(Param parameter, MicrosoftBookingsRecord bookingRecord, BOMitarbeiter mitarbeiter)
        {
            decimal start = bookingRecord.DateTime.TimeOfDay.TotalHours.RoundTo2Digits();
            TimeSpan bookingsDauer = TimeSpan.FromMinutes(bookingRecord.DurationMins);
            decimal stop = bookingRecord.DateTime.TimeOfDay.Add(bookingsDauer).TotalHours.RoundTo2Digits();

            // The entry is placed in the employee's own Abteilung with the configured training
            // status.
            ModifyAllocation.ParamHour hourParam = new ModifyAllocation.ParamHour(bookingRecord.DateTime.Date, mitarbeiter, start, stop) { Department = mitarbeiter.Abteilung, Status = parameter.SchulungStatus };

            return hourParam;
        }

        /// <summary>
        /// An assignment matches on training, date and employee; a match is taken off the deletion
        /// candidates and returned, otherwise a new one is queued.
        /// </summary>
        private static BOEinteilung_mitarbeiter_training GetOrCreateTrainingsZuteilung(StringBuilder log, List<BOEinteilung_mitarbeiter_training> altTrainingsTage, List<BOEinteilung_mitarbeiter_training> toAddTrainingsEinteilung, MicrosoftBookingsRecord bookingsRecord, BOTraining training, BOMitarbeiter mitarbeiter)
        {
            var trainingZuteilung = altTrainingsTage.FirstOrDefault(x => x.Training == training && x.Datum == bookingsRecord.DateTime.Date && x.Mitarbeiter == mitarbeiter);
            if (trainingZuteilung != null)
            {
                altTrainingsTage.Remove(trainingZuteilung);

                log.AppendLine($"Übersprungen, da bereits angelegt: {trainingZuteilung.Mitarbeiter} am {trainingZuteilung.Datum:dd.MM.yyyy}: {trainingZuteilung.Training.Bezeichnung}");
                return trainingZuteilung;
            }

            trainingZuteilung = CreateSchulungsZuteilung(bookingsRecord, training, mitarbeiter);

            toAddTrainingsEinteilung.Add(trainingZuteilung);

            return trainingZuteilung;
        }

        /// <summary>
        /// Searches the stored trainings first, then those queued in this run, so a service booked
        /// by several employees creates only one new training. Example: two employees booked the
        /// same new service; the first call creates it, the second finds it in toAddTraining.
        /// </summary>
        private static BOTraining GetOrCreateTraining(DatenZentrum datenZentrum, Param parameter, List<BOTraining> toAddTraining, MicrosoftBookingsRecord bookingRecord)
        {
            BOTraining training = SucheSchulung(datenZentrum.Training.Values, parameter.BookingsKeyPhrase, bookingRecord.Service);
            if (training == null)
            {
                training = SucheSchulung(toAddTraining, parameter.BookingsKeyPhrase, bookingRecord.Service);
            }
            
            if (training == null)
            {
                training = CreateTrainingFromBookingRecord(parameter, bookingRecord);
                toAddTraining.Add(training);
            }

            return training;
        }

        /// <summary>
        /// The assignment keeps only the date part of the booking; times go into the separate hour
        /// entries.
        /// </summary>
        private static BOEinteilung_mitarbeiter_training CreateSchulungsZuteilung(MicrosoftBookingsRecord bookingRecord, BOTraining training, BOMitarbeiter mitarbeiter)
        {
            BOEinteilung_mitarbeiter_training rv = new BOEinteilung_mitarbeiter_training();
            rv.DatenbankStatus = Tools.Database.BOStatus.notSaved;
            rv.Mitarbeiter = mitarbeiter;
            rv.Datum = bookingRecord.DateTime.Date;
            rv.Training = training;

            return rv;
        }

        /// <summary>
        /// The Beschreibung is exactly the key phrase, so SucheSchulung's StartsWith check finds
        /// the training again. Location and trainer come from the group's first record only.
        /// </summary>
        private static BOTraining CreateTrainingFromBookingRecord(Param parameter, MicrosoftBookingsRecord first)
        {
            BOTraining rv = new BOTraining();
            rv.DatenbankStatus = BOStatus.notSaved;
            rv.Beschreibung = parameter.BookingsKeyPhrase;
            rv.Bezeichnung = first.Service;
            rv.Ort = first.Location;
            rv.Trainer = first.StaffName;

            return rv;
        }

        /// <summary>
        /// Works per service name, using only the first record of each group for the customer name
        /// and the checks; each change is applied to all records of the group. Example with
        /// separator " - " and customer "Kunde": "Prüfung A - Kunde" becomes "Prüfung A".
        /// </summary>
        private static void FixBezeichnung_BucherNameEntfernen(DatenZentrum datenZentrum, StringBuilder log, List<MicrosoftBookingsRecord> ausgabe, Param parameter)
        {
            foreach (var serviceVonBookingsImporter in ausgabe.GroupBy(x => x.Service))
            {
                MicrosoftBookingsRecord first = serviceVonBookingsImporter.First();
                string bucherInServicenamePraesent = parameter.Trennzeichen + first.CustomerName;
                if (first.Service.Contains(bucherInServicenamePraesent))
                {
                    string bereinigterName = first.Service.Replace(bucherInServicenamePraesent, "");

                    log.AppendLine("Name von buchender Person wird aus Service-Namen entfernt: " + first.Service + " -> " + bereinigterName);

                    foreach (var cur in serviceVonBookingsImporter)
                    {
                        cur.Service = bereinigterName;
                    }
                }

                // first.Service already holds the stripped name here, because first belongs to the
                // group that was just rewritten.
                if (first.Service.Contains(parameter.Trennzeichen))
                {
                    // A name that already exists as an imported training is kept as is, even
                    // though it contains the separator.
                    if (SucheSchulung(datenZentrum.Training.Values, parameter.BookingsKeyPhrase, first.Service) == null)
                    {
                        // The first non-empty part before the separator. Example: "Prüfung A -
                        // Teil 2" gives "Prüfung A". trainingZumKuerzen only decides whether the
                        // question is marked as recommended.
                        string cmd = first.Service.Split(new string[] { parameter.Trennzeichen }, StringSplitOptions.RemoveEmptyEntries).First();
                        BOTraining trainingZumKuerzen = SucheSchulung(datenZentrum.Training.Values, parameter.BookingsKeyPhrase, cmd);
                        if (Message.YesNo("Service-Name " + first.Service + " enthält die Trennzeichenfolge '" + parameter.Trennzeichen + "'. Soll nur der erste Teil '" + cmd + "' herangezogen werden?" + (trainingZumKuerzen != null ? " (Empfohlen)" : string.Empty), addCancelButton: true))
                        {
                            log.AppendLine("Service-Name wird abgeschnitten: " + first.Service + " -> " + cmd);

                            foreach (var cur in serviceVonBookingsImporter)
                            {
                                cur.Service = cmd;
                            }
                        }
                    }
                    else
                    {
                        log.AppendLine("Service-Namen enthält Trennzeichen. OK, da bereits in Ellemex angelegt " + first.Service);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the dialog defaults: the window is the imported date range, all employees are
        /// selected, and the separator is " - ".
        /// </summary>
        private static Param GetParamVorlage(DatenZentrum datenZentrum, DateTime startD, DateTime stopD)
        {
            // For the status, false sorts before true, so LastOrDefault takes a recommended status
            // whose name contains "bookings" if there is one; within the same group, a name
            // containing "feiertag" sorts later and is preferred. The result is null when no
            // status is recommended, which isValid reports.
            Param ausgabeParam = new Param(startD, stopD)
            {
                StartInkl = startD,
                StopInkl = stopD,

                BookingsKeyPhrase = "Siehe Microsoft Bookings.",
                Mitarbeiter = datenZentrum.Mitarbeiter.Values.ToList(),
                SchulungStatus = datenZentrum.Statusse.Values.Where(x => x.TrainingZuteilungEmpfehlen).OrderBy(x => x.Bezeichnung.ToLower().Contains("bookings")).ThenBy(x => x.Bezeichnung.ToLower().Contains("Feiertag".ToLower())).LastOrDefault(),
                BearbeitungNurImNichtAbgeschlossenenBereich = true,
                Trennzeichen = " - ",
                Loeschaktion = LoeschAktion.ErsetzenMitStandardStatusInStandardAbteilung,
                GeplanteArbeitszeitUeberschreiben = true
            };
            return ausgabeParam;
        }

        /// <summary>
        /// Maps each customer mail to an employee; a mail with no match or with several matches
        /// drops all of its rows, with a log entry.
        /// </summary>
        private static Dictionary<BOMitarbeiter, List<MicrosoftBookingsRecord>> MapRowsToMitarbeiter(DatenZentrum datenZentrum, StringBuilder log, List<MicrosoftBookingsRecord> ausgabe)
        {
            Dictionary<BOMitarbeiter, List<MicrosoftBookingsRecord>> rv = new Dictionary<BOMitarbeiter, List<MicrosoftBookingsRecord>>();

            // Both lookups are keyed by the lower-cased, trimmed address, and the groups' mails
            // are normalized the same way before lookup.
            var mitarbeiterMailLookup = datenZentrum.Mitarbeiter.Values.ToLookup(x => x.Email.ToLower().Trim());
            var mitarbeiterMailPrivatLookup = datenZentrum.Mitarbeiter.Values.ToLookup(x => x.EmailPrivat.ToLower().Trim());

            // Grouping uses the raw mail, so "A@x" and "a@x " form separate groups that resolve to
            // the same employee; the ContainsKey branch merges their rows.
            foreach (var cur in ausgabe.GroupBy(x => x.CustomerEmail))
            {
                string mail = cur.Key.ToLower().Trim();

                var temp1 = mitarbeiterMailLookup[mail];
                var temp2 = mitarbeiterMailPrivatLookup[mail];

                // The HashSet counts an employee once when the mail matches both the work and the
                // private address; a match on the work address of one employee and the private
                // address of another gives two and the rows are skipped.
                var mitarbeiter = temp1.Concat(temp2).ToHashSet();

                if (!mitarbeiter.Any())
                {
                    log.AppendLine($"!Achtung: Für {cur.Key} wurde kein Mitarbeiter in Ellemex gefunden. Die Zeile wird übersprungen. Sie können die Maildresse in Ellemex hinterlegen und den Import später wiederholen.");
                    //kein Mitarbeiter für den booking Termin gefunden
                    continue;
                }

                if (mitarbeiter.Count > 1)
                {
                    log.AppendLine($"!Achtung: Für {cur.Key} wurden mehrere Mitarbeiter in Ellemex gefunden ({string.Join(",", mitarbeiter.Select(x => x.ToString()))}). Die Zeile wird übersprungen. Sie können die Maildresse in Ellemex bei allen bis auf einem Mitarbeiter entfernen und den Import später wiederholen.");
                    continue;
                }

                BOMitarbeiter ma = mitarbeiter.Single();
                if (rv.ContainsKey(ma))
                {
                    rv[ma].AddRange(cur);
                }
                else
                {
                    rv.Add(ma, cur.ToList());
                }
            }

            return rv;
        }

        /// <summary>
        /// Drops rows whose CustomerEmail is null or empty. Each distinct customer name is logged
        /// once, and only for rows with at least one signed-up attendee and a name; other dropped
        /// rows are not logged.
        /// </summary>
        private static List<MicrosoftBookingsRecord> FilterMasOhneMail(StringBuilder log, List<MicrosoftBookingsRecord> ausgabe)
        {
            List<MicrosoftBookingsRecord> ohneMail = ausgabe.Where(x => string.IsNullOrEmpty(x.CustomerEmail)).ToList();
            if (ohneMail.Count > 0)
            {
                ausgabe = ausgabe.Except(ohneMail).ToList();
                foreach (string cur in ohneMail.Where(x => x.SignedUpAttendeesCount > 0 && !string.IsNullOrEmpty(x.CustomerName)).Select(x => x.CustomerName).ToHashSet())
                    log.AppendLine($"!Achtung: Für {cur} wurde keine Mailadresse angegeben, die aber für die Zuordnung in Ellemex benötigt wird. Zeilen werden übersprungen.");
            }

            return ausgabe;
        }

        /// <summary>
        /// Multi-select lets one import cover several exports; FilterIndex is 1-based, so the
        /// combined *.tsv;*.txt filter is the initial choice.
        /// </summary>
        private static OpenFileDialog GetFileDialog()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Multiselect = true;
            fileDialog.Filter = "Tabulator getrennte Werte (*.tsv;*.txt)|*.tsv;*.txt|TSV (*.TSV)|*.TSV|Text (*.txt)|*.txt|Alle (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            fileDialog.InitialDirectory = Program.ConfigServer.Importordner;
            return fileDialog;
        }

        /// <summary>
        /// Bezeichnung must equal the service name exactly, and Beschreibung must start with the
        /// key phrase; when several trainings match, the first one in the sequence's order is
        /// returned.
        /// </summary>
        private static BOTraining SucheSchulung(IEnumerable<BOTraining> toSearchTraining, string bookingsKeyPhrase, string gesuchteSchulungsBezeichnung)
        {
            BOTraining rv = toSearchTraining.FirstOrDefault(x => x.Beschreibung.StartsWith(bookingsKeyPhrase) && x.Bezeichnung == gesuchteSchulungsBezeichnung);
            return rv;
        }
    }
}
