/*
 * Represents one attendance span of an employee at a branch on a day, with start and stop held as
 * decimal hours rounded to two places, and provides the GUI and static routines that change such
 * spans. Shortening a span by one of its edges edits and saves the record directly. Every other
 * create, extend or delete goes through CreateOrDeleteAnmeldung. That method validates the range,
 * cuts the employee's records for the day at its bounds, and rewrites them in one transaction.
 * AnwesenheitenKomprimieren then merges touching spans of the same branch. The Gui wrappers show
 * returned permission errors and, after a deletion, offer to mark time stamps left without
 * attendance as ignored.
 */
using Cliver;
using Personaleinsatzplaner.Aktionen;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using Personaleinsatzplaner.Aktionen.Simple;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Windows.Forms;
using Tools.Database;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Zeiterfassung. Dieses Objekt wird aktuell von der Android-App in die Datenbank geschrieben
    /// </summary>
    public class BOZeitaufzeichnung : datenbankKlasse, IDatenfeldDatum, IDatenfeldMitarbeiter, IDatenfeldFiliale
    {
        private int? mitarbeiterId;

        /// <summary>
        /// The raw foreign key can be read or written only while Program.StammIsNull is true; in
        /// any other state both accessors throw, so code in that state must use the Mitarbeiter
        /// object instead.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("Mitarbeiter")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? MitarbeiterId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return mitarbeiterId;
            }
            set
            {
                if (Program.StammIsNull)
                    mitarbeiterId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? filialeId;

        /// <summary>
        /// Guarded exactly like MitarbeiterId: usable only while Program.StammIsNull is true,
        /// otherwise get and set both throw.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("Filiale")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? FilialeId
        {
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                return filialeId;
            }
            set
            {
                if (Program.StammIsNull)
                    filialeId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        public BOZeitaufzeichnung()
        {
        }

        /// <summary>
        /// Start and stop are rounded to two decimals here because they have private setters and
        /// must pass the two-decimal checks in isEigenschaftenKomplett and CreateOrDeleteAnmeldung.
        /// </summary>
        public BOZeitaufzeichnung(DateTime date, decimal start, decimal stop, BOFiliale filiale, bool liveAufzeichnung, BOMitarbeiter mitarbeiter)
        {
            Datum = date;
            Startzeit = start.RoundTo2Digits();
            Stopzeit = stop.RoundTo2Digits();
            Filiale = filiale;
            LiveAufzeichnung = liveAufzeichnung;
            Mitarbeiter = mitarbeiter;
        }

        /// <summary>
        /// Converts each TimeSpan to decimal hours, e.g. 8:30 becomes 8.5, and rounds through the
        /// decimal constructor.
        /// </summary>
        public BOZeitaufzeichnung(DateTime date, TimeSpan start, TimeSpan stop, BOFiliale filiale, bool liveAufzeichnung, BOMitarbeiter mitarbeiter) :
            this(date, (decimal)start.TotalHours, (decimal)stop.TotalHours, filiale, liveAufzeichnung, mitarbeiter)
        {
        }

        [ReadOnly(true)]
        [Category("Wann")]
        public DateTime Datum { get; set; }

        /// <summary>
        /// 2 Kommastellen
        /// </summary>
        [Category("Wann")]
        [Description("2 Kommastellen")]
        [Range(0, 23.99, ErrorMessage = "Startzeit muss zwischen 0 (inkl) und 24 (exkl) liegen")]
        public decimal Startzeit { get; private set; }

        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOMitarbeiter Mitarbeiter { get; set; }

        /// <summary>
        /// 2 Kommastellen
        /// </summary>
        [Category("Wann")]
        [Description("2 Kommastellen")]
        [Range(0.01, 24, ErrorMessage = "Stopzeit muss zwischen 0 (exkl) und 24 (inkl) liegen")]
        public decimal Stopzeit { get; private set; }

        [ReadOnly(true)]
        public bool LiveAufzeichnung { get; set; }

        public BOFiliale Filiale { get; set; }

        /// <summary>
        /// Builds a full timestamp from the date part of Datum plus Startzeit hours, e.g. 7.25
        /// becomes 07:15 on that day.
        /// </summary>
        [Browsable(false)]
        public DateTime StartzeitDatum { get { return Datum.Date.Add(TimeSpan.FromHours((double)Startzeit)); } }

        /// <summary>
        /// With Stopzeit 24 this yields midnight of the following day.
        /// </summary>
        [Browsable(false)]
        public DateTime StopzeitDatum { get { return Datum.Date.Add(TimeSpan.FromHours((double)Stopzeit)); } }

        /// <summary>
        /// Length in decimal hours; CreateOrDeleteAnmeldung treats a record with a Dauer below 0.01
        /// as broken and removes it.
        /// </summary>
        [Category("Wann")]
        public decimal Dauer => Stopzeit - Startzeit;

        public override string GruppenName => "Anwesenheiten";

        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        => datenZentrum.Zeitaufzeichnung;

        [Browsable(false)]
        public BOZeitaufzeichnung Self { get { return this; } }

        public override string TabellenName => "Zeitaufzeichnung";

        public override string ToStringUserReadable()
        {
            // Needs Mitarbeiter and Filiale to be set, because both are dereferenced here.
            return string.Format("{0} am {1:dddd dd.MM.yy} in {2} von {3} bis {4} als anwesend gemeldet",
                Mitarbeiter.ToStringUserReadable(), Datum, Filiale.Bezeichnung, Startzeit.ToTimeStringRoundedHmm(), Stopzeit.ToTimeStringRoundedHmm());
        }

        public string ToStringVonBis()
        {
            return Startzeit.ToTimeStringRoundedHmm() + " - " + Stopzeit.ToTimeStringRoundedHmm();
        }

        /// <summary>
        /// Moves the start edge to a position chosen in the GUI after the user confirms. Moving it
        /// later shrinks the span in place; moving it earlier adds time, which goes through
        /// CreateOrDeleteAnmeldung so overlapping records are split and permissions are checked.
        /// </summary>
        public void GUIStartVerschieben(decimal neuUngerundet)
        {
            decimal neuStart = neuUngerundet.RoundTo2Digits();
            // Ignores moves that are unchanged after rounding or that would put the start at or
            // after the stop.
            if (neuStart >= Stopzeit || neuStart == Startzeit)
                return;
            // A positive value means the start moves later, so the span gets shorter; e.g. 8.00 to
            // 9.50 gives 1.50.
            decimal dur = neuStart - Startzeit;
            if (Cliver.Message.YesNo("Start der Anwesenheit (" + ToStringVonBis() + ") um " + dur.ToTimeStringRoundedHHmm() + " verschieben?")) // ist egal, dass hier HHmm in der msg stehst weil dur > 24? ToTimeStringRounded kann das eh alles unterscheiden, als OriginalWert was rausschreibt
            {
                if (dur > 0)
                {
                    // Shrinking cannot overlap another record, so the field is set and this object
                    // is saved directly.
                    Startzeit = neuStart;
                    DatenbankStatus = BOStatus.geaendert;
                    Speichern();
                }
                else
                {
                    // Rewrites neuStart to Stopzeit as one span at this record's branch; the
                    // string it returns is not checked here.
                    CreateOrDeleteAnmeldung(Datum, Mitarbeiter, neuStart, Stopzeit, Filiale, false);
                }
            }
        }

        /// <summary>
        /// Mirror of GUIStartVerschieben for the stop edge. Extending the span may also offer to
        /// extend the employee's last allocation that ends inside the newly covered time.
        /// </summary>
        public void GUIStopVerschieben(decimal neuUngerundet)
        {
            decimal neuStopp = neuUngerundet.RoundTo2Digits();
            // Ignores moves that are unchanged after rounding or that would put the stop at or
            // before the start.
            if (neuStopp <= Startzeit || neuStopp == Stopzeit)
                return;
            decimal dur = neuStopp - Stopzeit;
            if (Cliver.Message.YesNo("Stop der Anwesenheit (" + ToStringVonBis() + ") um " + dur.ToTimeStringRoundedHHmm() + " verschieben?")) // ist egal, dass hier HHmm in der msg stehst weil dur > 24? ToTimeStringRounded kann das eh alles unterscheiden, als OriginalWert was rausschreibt
            {
                // A positive value means the stop moves later, so the span grows.
                if (dur > 0)
                {
                    // verlängern
                    string err = CreateOrDeleteAnmeldung(Datum, Mitarbeiter, Startzeit, neuStopp, Filiale, false);
                    // A non-empty result is a permission objection. It is shown to the user and no
                    // allocation is touched.
                    if (!string.IsNullOrEmpty(err))
                    {
                        Cliver.Message.Error(err);
                        return;
                    }
                    // Gathers the employee's allocations for the day that begin before the new
                    // stop, ordered by start, so that Last() is the one starting latest.
                    List<BOEinteilungMitarbeiterStunde> eins = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(Datum, Mitarbeiter, true, true).Where(x => x.Startzeit < neuStopp).OrderBy(x => x.Startzeit).ToList();
                    if (eins.Count > 0)
                    {
                        BOEinteilungMitarbeiterStunde last = eins.Last();
                        // Both bounds are exclusive. The allocation qualifies only if it ends
                        // after the old start and before the new stop; e.g. a span of 8 to 12
                        // extended to 14 catches an allocation ending at 11.
                        if (last.Stopzeit.IsBetweenEE(Startzeit, neuStopp))
                        {
                            // die letzte Einteilung geht in die Anwesenheit die gerade verdoppelt wurde
                            decimal dur2 = neuStopp - last.Stopzeit;
                            if (Cliver.Message.YesNo("Einteilung (" + eins.Last().ToStringUserReadable() + ") verlängern bis " + neuStopp.ToTimeStringRoundedHHmm() + " (Verlängerung um " + dur2.ToTimeStringRoundedHHmm() + ")?"))
                            {
                                // Allocates the gap from the allocation's old end to the new stop,
                                // keeping its status and department.
                                ParamHour ph = new ParamHour(last.Datum, last.Mitarbeiter, last.Stopzeit, neuStopp);
                                ph.Status = last.Status;
                                ph.Department = last.Abteilung;
                                new ModifyAllocation(ph, Program.Stamm)
                                {
                                    MsgToConfirmDeleteDay = true, // gehe nicht von durchdachter BrauToggle-Korrekurt eines Mitarbeiters aus. Das muss halt manuell gemacht werden!
                                    MsgToGiveWarnings = true,
                                    MsgToConfirmDeleteHour = true
                                }.ausfuehren();
                                // Re-reads the day's allocations after the change and compresses
                                // them, so the extension and the old allocation can be joined.
                                EinteilungenKomprimieren.Ausfuehren(Program.Stamm.EinteilungMitarbeiterStunde.SelectE(Datum, Mitarbeiter, true, true).ToList());
                            }
                        }
                    }
                }
                else
                {
                    // Shrinking only frees time, so the field is set and this object is saved
                    // directly.
                    Stopzeit = neuStopp;
                    DatenbankStatus = BOStatus.geaendert;
                    Speichern();
                }
            }
        }

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            // Appends this class's rules to the base class messages; an empty result means no rule
            // failed.
            string res = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            // abgefragt wird von DatenklassenProperties indirekter über Attributes
            if (((Startzeit * 100) % 1 != 0) || ((Stopzeit * 100) % 1 != 0))
                res += string.Format("Startzeit ({0}) und Stopzeit ({1}) müssen auf 2 Kommastellen gerundet werden.\n", Startzeit, Stopzeit);
            if (Startzeit >= Stopzeit)
                res += string.Format("Stopzeit ({0}) muss größer als Startzeit ({1}) sein\n", Stopzeit, Startzeit);
            // Both bounds are exclusive.
            if (!Datum.IsBetweenEE(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                res += "Ungültiges Datum\n";
            return res;
        }

        public static void zeitstempelKorrekturErfassen(BOMitarbeiter _mitarbeiter, BOFiliale _filiale, DateTime _datum, decimal _startZeit, decimal _stopZeit)
        {
            zeitstempelKorrekturErfassen(_mitarbeiter, _filiale, _datum, _startZeit.RoundTo2Digits(), _stopZeit.RoundTo2Digits(), ZeitstempelFein.ZeitstempelFeinModus.Anwesend);
        }

        /// <summary>
        /// Opens a dialog pre-filled with the span. Mode Anwesend writes the edited range as
        /// attendance at the given branch, and mode Abwesend clears it. Cancelling, signalled by a
        /// null result, changes nothing.
        /// </summary>
        public static void zeitstempelKorrekturErfassen(BOMitarbeiter _mitarbeiter, BOFiliale _filiale, DateTime _datum, decimal _startZeit, decimal _stopZeit, ZeitstempelFein.ZeitstempelFeinModus _modus)
        {
            var zu = new ZeitstempelFein { Startzeit = _startZeit, Stopzeit = _stopZeit, Modus = _modus };
            if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(zu, "Zeitaufzeichnung bearbeiten", "Geben Sie eine neue Zeitspanne ein") == null)
                return;
            try
            {
                // The string returned by CreateOrDeleteAnmeldung is not inspected here. Only
                // exceptions, such as its ArgumentException on an invalid range, reach the catch
                // block and are shown.
                if (zu.Modus == ZeitstempelFein.ZeitstempelFeinModus.Anwesend)
                    CreateOrDeleteAnmeldung(_datum, _mitarbeiter, zu.Startzeit, zu.Stopzeit, _filiale, false);
                else if (zu.Modus == ZeitstempelFein.ZeitstempelFeinModus.Abwesend)
                    DeleteAnmeldung(_datum, _mitarbeiter, zu.Startzeit, zu.Stopzeit, false);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public override void GUIEditieren(object sender, EventArgs e)
        {
            // Passes the record's current values into the correction dialog. Changes are written
            // through CreateOrDeleteAnmeldung rather than by editing this object.
            zeitstempelKorrekturErfassen(Mitarbeiter, Filiale, Datum, Startzeit, Stopzeit);
        }

        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            // The property grid returns an unsaved copy, or null on cancel. The copy is only used
            // to supply parameters for CreateOrDeleteAnmeldung and is never saved itself.
            BOZeitaufzeichnung z = (BOZeitaufzeichnung)PropGridDatenklasse.ShowDialog(Personaleinsatzplaner.Forms.PropGridDatenklasse.Rueckgabemodus.NichtSpeichernUndKopieAusgeben, this);
            // Returns null when cancelled, otherwise the boxed bool from
            // GuiCreateOrDeleteAnmeldung: false when a permission error was shown.
            return z == null ? null : (object)GuiCreateOrDeleteAnmeldung(z.Datum, z.Mitarbeiter, z.Startzeit, z.Stopzeit, z.Filiale, false);
        }

        internal override bool isManualyInsertable => false;

        /// <summary>
        /// Passing a null branch makes CreateOrDeleteAnmeldung only remove the range without adding
        /// a new span.
        /// </summary>
        public static void DeleteAnmeldung(DateTime _datum, BOMitarbeiter _mitarbeiter, decimal _startZeit, decimal _stopZeit, bool pForce = false)
        {
            CreateOrDeleteAnmeldung(_datum, _mitarbeiter, _startZeit, _stopZeit, null, pForce);
        }

        /// <summary>
        /// Replaces whatever attendance the employee has on the day within start to stop. If a
        /// branch is given, the range becomes one new span at that branch; if it is null, the range
        /// is only cleared. Returns an empty string on success, or the first permission objection,
        /// which leaves the remaining records untouched. Invalid ranges throw ArgumentException.
        /// </summary>
        public static string CreateOrDeleteAnmeldung(DateTime _datum, BOMitarbeiter _mitarbeiter, decimal _startZeit, decimal _stopZeit, BOFiliale _fil, bool pForce = false)
        {
            // Valid ranges satisfy start in [0, 24), stop in (0, 24], start < stop, and both have
            // at most two decimals.
            if (_stopZeit <= _startZeit)
                throw new ArgumentException(string.Format("Stop ({0}) muss größer sein als Start ({1})", _stopZeit, _startZeit));
            if (!_stopZeit.IsBetweenEI(0, 24))
                throw new ArgumentException(string.Format("Stop ({0}) muss zwischen 0 (exkl) und 24 (inkl) liegen", _stopZeit));
            if (!_startZeit.IsBetweenIE(0, 24))
                throw new ArgumentException(string.Format("Start ({0}) muss zwischen 0 (inkl) und 24 (exkl) liegen", _startZeit));
            if ((_stopZeit * 100) % 1 != 0)
                throw new ArgumentException(string.Format("Stop ({0}) darf max 2 Komma-Stellen haben", _stopZeit));
            if ((_startZeit * 100) % 1 != 0)
                throw new ArgumentException(string.Format("Start ({0}) darf max 2 Komma-Stellen haben", _startZeit));
            // Records of zero or negative length are removed first, before the permission check,
            // so this cleanup happens even when the call later returns an error.
            List<BOZeitaufzeichnung> deleted = Program.Stamm.Zeitaufzeichnung.@get(new FilterByDateEmployee<BOZeitaufzeichnung>(_datum, _mitarbeiter), true, true).Values.Where(x => x.Dauer < 0.01M).ToList();
            Program.Stamm.Zeitaufzeichnung.RemoveRangeInklInDBLoeschen(deleted);
            // Loads the day's records again after the cleanup; every one of them is removed in the
            // transaction below and only rebuilt from pieces.
            List<BOZeitaufzeichnung> own = Program.Stamm.Zeitaufzeichnung.@get(new FilterByDateEmployee<BOZeitaufzeichnung>(_datum, _mitarbeiter), true, true).Values.ToList();
            List<ParamHour> own2 = Berechnungen.SollIstZeitvergleich.SplitZeitaufzeichnungen(own, new List<decimal> { _startZeit, _stopZeit }); // keine mergenden Methoden. Ranges können nur existieren und verworfen werden
            List<ParamHour> totalR = own2.OrderBy(x => x.HourStart).ToList();
            // Keeps the pieces lying fully outside the range. With an existing span of 8 to 12 at
            // branch A and a call for 10 to 14, a split at 10 yields 8 to 10, which is kept, and
            // 10 to 12, which is dropped.
            IEnumerable<ParamHour> own3 = totalR.Where(x => x.HourStop <= _startZeit || x.HourStart >= _stopZeit).ToList();
            // The pieces inside the range are dropped. Their branches are the ones whose
            // permission is checked below.
            List<ParamHour> deleteR = totalR.Except(own3).ToList();
            List<BOZeitaufzeichnung> insert = new List<BOZeitaufzeichnung>();
            // Every kept piece is rebuilt as a new record with LiveAufzeichnung false, so records
            // outside the range lose a live flag too.
            foreach (ParamHour ph in own3)
            {
                insert.Add(
                    new BOZeitaufzeichnung
                    {
                        Datum = _datum,
                        Mitarbeiter = _mitarbeiter,
                        LiveAufzeichnung = false,
                        Filiale = ph.Agency,
                        Startzeit = ph.HourStart,
                        Stopzeit = ph.HourStop
                    }
                );
            }
            if (_fil != null)
                insert.Add(
                    new BOZeitaufzeichnung
                    {
                        Datum = _datum,
                        Mitarbeiter = _mitarbeiter,
                        LiveAufzeichnung = false,
                        Filiale = _fil,
                        Startzeit = _startZeit,
                        Stopzeit = _stopZeit
                    }
                );
            // The permission check covers the branches of every dropped piece and the target
            // branch. A branch appearing several times is checked each time.
            if (!pForce)
            {
                // pForce unabhängig von Einträgen in New und DEeleteR
                List<BOFiliale> fils = deleteR.Select(x => x.Agency).ToList();
                if (_fil != null)
                    fils.Add(_fil);
                foreach (BOFiliale f in fils)
                {
                    string err = new BerechtigungsCheck(_mitarbeiter, _datum, null, f, false).isBerechtigtEinwand();
                    if (!string.IsNullOrEmpty(err))
                        return err;
                }
            }
            // Removing all old records and adding the rebuilt ones happens inside a single scope,
            // completed only after both calls.
            using (TransactionScopeWithFinalEvent t = new TransactionScopeWithFinalEvent(Program.Stamm, own, insert))
            {
                Program.Stamm.Zeitaufzeichnung.RemoveRangeInklInDBLoeschen(own);
                Program.Stamm.Zeitaufzeichnung.AddRangeInklInDBNeuAnlegen(insert);
                t.Complete();
            }
            // Merges the rebuilt pieces with the new span where they touch at the same branch. In
            // the example, A from 8 to 10 and B from 10 to 14 stay separate.
            AnwesenheitenKomprimieren(_datum, _mitarbeiter);
            return "";
        }

        public static void GuiDeleteAnmeldung(DateTime _datum, BOMitarbeiter _mitarbeiter, decimal _startZeit, decimal _stopZeit, bool pForce)
        {
            GuiCreateOrDeleteAnmeldung(_datum, _mitarbeiter, _startZeit, _stopZeit, null, pForce);
        }

        /// <summary>
        /// Runs CreateOrDeleteAnmeldung and shows a permission error if one is returned. Exceptions
        /// from an invalid range still propagate to the caller.
        /// </summary>
        public static bool GuiCreateOrDeleteAnmeldung(DateTime _datum, BOMitarbeiter _mitarbeiter, decimal _startZeit, decimal _stopZeit, BOFiliale _fil, bool pForce)
        {
            string err = CreateOrDeleteAnmeldung(_datum, _mitarbeiter, _startZeit, _stopZeit, _fil, pForce);
            if (!string.IsNullOrEmpty(err))
            {
                Cliver.Message.Error(err);
                return false;
            }
            else if (_fil == null)
            {
                // After a deletion, collects the day's non-ignored stamps that now border no
                // attendance. A come stamp counts when its rounded time lies in [start, stop), and
                // a go stamp counts when it lies in (start, stop].
                AskUserToIgnoreZeitstempelOhneAnwesenheitIfAny(
                    Program.Stamm.Zeitstempel.SelectE(_datum, _mitarbeiter, true, true)
                    .Where(x => !x.Ignorieren)
                    .Where(x =>
                        (x.Komme && x.Uhrzeit.RoundTo2Digits().IsBetweenIE(_startZeit, _stopZeit))
                       || (x.Gehe && x.Uhrzeit.RoundTo2Digits().IsBetweenEI(_startZeit, _stopZeit))
                    ).ToList()
                );
            }
            return true;
        }

        /// <summary>
        /// Does nothing for an empty list. Otherwise it lists all stamps in one question, and on
        /// yes flags them ignored and updates them in the database as a batch.
        /// </summary>
        public static void AskUserToIgnoreZeitstempelOhneAnwesenheitIfAny(List<BOZeitstempel> ZeitstempelImZeitraum)
        {
            if (ZeitstempelImZeitraum.Count() > 0)
            {
                if (Cliver.Message.YesNo("Folgende Zeitstempel grenzen an keine Anwesenheit mehr an. Sollen für diese beim Zeitabgleich keine Warnungen angezeigt werden?\n" + string.Join("\n", ZeitstempelImZeitraum.Select(x => x.ToStringUserReadable()))))
                {
                    foreach (BOZeitstempel zu in ZeitstempelImZeitraum)
                    {
                        zu.Ignorieren = true;
                        zu.DatenbankStatus = BOStatus.geaendert;
                    }
                    Program.Stamm.Zeitstempel.InDBUpdaten(ZeitstempelImZeitraum);
                }
            }
        }

        /// <summary>
        /// Merges runs of spans of the same branch where one stops exactly where the next starts.
        /// Spans that overlap or leave a gap are left as they are.
        /// </summary>
        public static void AnwesenheitenKomprimieren(DateTime _datum, BOMitarbeiter _mitarbeiter)
        {
            List<BOZeitaufzeichnung> ZeitaufzeichnungenAteil = Program.Stamm.Zeitaufzeichnung.@get(new FilterByDateEmployee<BOZeitaufzeichnung>(_datum, _mitarbeiter), true, false).Values.OrderBy(x => x.Startzeit).ToList();
            HashSet<BOZeitaufzeichnung> deleted = new HashSet<BOZeitaufzeichnung>();
            HashSet<BOZeitaufzeichnung> updated = new HashSet<BOZeitaufzeichnung>();
            BOZeitaufzeichnung prev = null;
            // prev is not advanced after a merge, so chains collapse into the first record: 8 to
            // 10, 10 to 12 and 12 to 14 at the same branch become one span from 8 to 14.
            foreach (BOZeitaufzeichnung zu in ZeitaufzeichnungenAteil)
            {
                // object.Equals also treats two null branches as equal.
                if (prev != null && prev.Stopzeit == zu.Startzeit && object.Equals(prev.Filiale, zu.Filiale)) // 2 Kommastellen sind in der DB sichergestellt
                {
                    prev.Stopzeit = zu.Stopzeit;
                    prev.DatenbankStatus = BOStatus.geaendert;
                    deleted.Add(zu);
                    updated.Add(prev);
                }
                else
                    prev = zu;
            }
            // Deletes the absorbed records and saves the widened ones together inside one scope;
            // both sets are empty when nothing touched.
            using (TransactionScopeWithFinalEvent t = new TransactionScopeWithFinalEvent(Program.Stamm, updated, deleted))
            {
                Program.Stamm.Zeitaufzeichnung.RemoveRangeInklInDBLoeschen(deleted.ToList());
                Program.Stamm.Zeitaufzeichnung.InDBUpdaten(updated.ToList());
                t.Complete();
            }
        }

    }
}
