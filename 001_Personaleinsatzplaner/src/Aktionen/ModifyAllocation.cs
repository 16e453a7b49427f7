/*
 * Plans, replaces and deletes employee day and hour allocations as one undoable action. Each
 * change is a ParamDay (inclusive date range) or a ParamHour (time span on one date), and a null
 * Status means delete only. ausfuehren loads existing entries for the involved employees and dates
 * into AllocationDays and AllocationHours, then normalizes and validates the changes and checks
 * permissions. It collects conflicting entries, cutting hour entries at the new span's edges,
 * builds new entries and turns hour entries into a day entry when they reach the day duration.
 * After asking for confirmation it deletes and adds everything in one transaction. What it added
 * and deleted is kept, so rueckgaengig can reverse it through two further ModifyAllocation runs.
 */
using Cliver;
using Message = Cliver.Message;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Enumeration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Windows.Forms;
using static Personaleinsatzplaner.Berechnungen.BerechtigungsCheck;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Lifecycle: construct with one or more changes, optionally set the Msg* flags,
    /// PlanenderBenutzer and AllocationsToDelete, then call ausfuehren. On failure the reason is in
    /// Fehler. Only a fully successful run sets Status to ausgefuehrt and fills the added/deleted
    /// lists that the Count methods and rueckgaengig read.
    /// </summary>
    public class ModifyAllocation : Aktion
    {
        /// <summary>
        /// In WinForms or console mode this defaults to Program.BenutzerAktuell. Otherwise it
        /// starts as null and must be set before the permission checks, which pass it to every
        /// BerechtigungsCheck.
        /// </summary>
        public BOBenutzer PlanenderBenutzer { get; set; } = Program.WinformOrConsoleMode ? Program.BenutzerAktuell : null;

        /// <summary>
        /// Common part of a requested change. The constructor rejects a null employee, or a start
        /// before statischeVariablen.SUPPORTED_DATETIME_MIN, with an ArgumentException that carries
        /// no message.
        /// </summary>
        public abstract class Param
        {
            /// <summary>
            /// Defaults to Program.Stamm only in WinForms or console mode. Otherwise it stays null
            /// until set, and Einstellungen and the permission checks fail because they read it.
            /// </summary>
            public DatenZentrum Datenzentrum { get; set; } = Program.WinformOrConsoleMode ? Program.Stamm : null;
            public Param(DateTime pDateStart, BOMitarbeiter pEmployee)
            {
                if (pEmployee == null || pDateStart < statischeVariablen.SUPPORTED_DATETIME_MIN)
                {
                    throw new ArgumentException();
                }
                Employee = pEmployee;
                DateStart = pDateStart;
            }
            /// <summary>
            /// Re-read on every access from the first element of the settings collection, so it
            /// follows whichever Datenzentrum is currently assigned.
            /// </summary>
            public BOEinstellungen Einstellungen { get { return Datenzentrum.Einstellungen.ErstesElement; } }

            public BOMitarbeiter Employee { get; set; }
            public DateTime DateStart { get; set; }
            /// <summary>
            /// A null Status requests deletion: ausfuehren removes the conflicting entries but
            /// creates nothing for such a change, and ParamHour.ToString shows it as "[LÖSCHEN]".
            /// </summary>
            public BOEinteilungStatus Status { get; set; }
            /// <summary>
            /// ParamDay stores its own stop date. ParamHour maps DateStop onto DateStart, so an
            /// hour change always covers a single day.
            /// </summary>
            public abstract DateTime DateStop { get; set; }
            /// <summary>
            /// ParamDay.CreateNew uses this only when the status needs confirmation and otherwise
            /// marks new entries as confirmed. ParamHour passes it through to the entry factory.
            /// </summary>
            public bool Confirmed { get; set; }

            /// <summary>
            /// Returns null or an empty string when the user may make this change, otherwise the
            /// message to show. Callers test it with string.IsNullOrEmpty.
            /// </summary>
            public abstract string isBenutzerBerechtigt(bool msgToGiveWarnings, bool checkObMitarbeiterAktiv, List<BOEinteilungMitarbeiterStunde> potentialConflictingAllocationHours, List<BOEinteilungMitarbeiterTag> potentialConflictingAllocationDays, BOBenutzer benutzer);
        }

        /// <summary>
        /// A day status for every date from DateStart through DateStop, both inclusive.
        /// </summary>
        public class ParamDay : Param
        {
            /// <summary>
            /// Field-by-field equality, used by CheckParametersOK to drop duplicate changes before
            /// the overlap test.
            /// </summary>
            public override bool Equals(object obj)
            {
                ParamDay oTemp = obj as ParamDay;

                if (oTemp == null) return false;
                return this.Employee == oTemp.Employee && this.DateStart == oTemp.DateStart && this.DateStop == oTemp.DateStop && this.Status == oTemp.Status && this.Confirmed == oTemp.Confirmed;
            }
            public override string ToString()
            {
                return $"{DateStart:d}-{DateStop:d}: {Employee.Bezeichnung} ({Status.Bezeichnung})";
            }
            public override DateTime DateStop { get; set; }

            public ParamDay(DateTime pDateStart, DateTime pDateStop, BOMitarbeiter pEmployee) : base(pDateStart, pEmployee)
            {
                // Equal dates are allowed and give a one-day change.
                if (pDateStart > pDateStop) throw new ArgumentException("Stopdatum darf nicht kleiner als Startdatum sein");
                DateStop = pDateStop;
            }
            public ParamDay(DateTime pDate, BOMitarbeiter pEmployee) : base(pDate, pEmployee)
            {
                DateStop = pDate;
            }

            /// <summary>
            /// Which existing hour entries a day status removes. Without a status, or with one that
            /// cannot coexist with hour statuses, every hour entry of the employee in the inclusive
            /// range goes. A coexisting status removes only hour entries with the same status. If
            /// its ReduziertUrlaubsanspruch is set, it also removes entries whose status has that
            /// flag. An entry matching both rules appears twice, and the HashSet in ausfuehren
            /// collapses it.
            /// </summary>
            public IEnumerable<BOEinteilungMitarbeiterStunde> GetConflictingAllocationHours(List<BOEinteilungMitarbeiterStunde> pDatasource)
            {
                if(Status == null || !Status.GleichzeitigMitStundStatMoeglich)
                {
                    return pDatasource.Where(x => x.Mitarbeiter == Employee && x.Datum.IsBetweenII(DateStart, DateStop));
                }
                else if(Status != null && Status.GleichzeitigMitStundStatMoeglich)
                {
                    var ret = pDatasource.Where(x => x.Mitarbeiter == Employee && x.Datum.IsBetweenII(DateStart, DateStop) && Status == x.Status).ToList();
                    if (Status.ReduziertUrlaubsanspruch)
                    {
                        ret.AddRange(pDatasource.Where(x => x.Mitarbeiter == Employee && x.Datum.IsBetweenII(DateStart, DateStop) && x.Status.ReduziertUrlaubsanspruch));
                    }
                    return ret;
                }
                else
                {
                    return new BOEinteilungMitarbeiterStunde[] { };
                }
            }
            /// <summary>
            /// Every day entry of the employee dated within DateStart..DateStop inclusive is a
            /// conflict, whatever its status.
            /// </summary>
            public IEnumerable<BOEinteilungMitarbeiterTag> GetConflictingAllocationDays(List<BOEinteilungMitarbeiterTag> pDatasource)
            {
                return pDatasource.Where(x => x.Mitarbeiter == Employee && x.Datum <= DateStop && x.Datum >= DateStart);
            }

            /// <summary>
            /// Builds one unsaved entry per calendar day. Example: a stop date two days after the
            /// start date gives three entries with the same status. Status must be set, since its
            /// BenoetigtBestaetigung flag is read; ausfuehren only calls this for changes that have
            /// a status. UpdateStundenAngerechnet(false) runs on each entry before it is added.
            /// </summary>
            public List<BOEinteilungMitarbeiterTag> CreateNew()
            {
                var newDays = new List<BOEinteilungMitarbeiterTag>();
                for (DateTime day = DateStart; day <= DateStop.Date; day = day.AddDays(1))
                {
                    var newDay = new BOEinteilungMitarbeiterTag()
                    {
                        Mitarbeiter = Employee,
                        Datum = day,
                        Status = Status,
                        Bestaetigt = ((Status.BenoetigtBestaetigung) ? Confirmed : true),
                        DatenbankStatus = Tools.Database.BOStatus.notSaved
                    };
                    newDay.UpdateStundenAngerechnet(false);
                    newDays.Add(newDay);
                }
                return newDays;
            }
            /// <summary>
            /// Collects the positive checks of one BerechtigungsCheck per day of the range (only
            /// when a status is set), one per conflicting hour entry using that entry's department
            /// branch, and one per conflicting day entry. Deleting existing entries therefore needs
            /// permission for them too. ContinueAfterAskUser receives the combined checks, the
            /// warning flag and the user, and produces the result string.
            /// </summary>
            public override string isBenutzerBerechtigt(bool msgToGiveWarnings, bool checkObMitarbeiterAktiv, List<BOEinteilungMitarbeiterStunde> potentialConflictingAllocationHours, List<BOEinteilungMitarbeiterTag> potentialConflictingAllocationDays, BOBenutzer benutzer)
            {
                var checks = new Berechnungen.BerechtigungsCheck.MultiCheck();
                if (Status != null)
                {
                    for (DateTime day = DateStart; day <= DateStop; day = day.AddDays(1))
                    {
                        checks.AddRange(new Berechnungen.BerechtigungsCheck(benutzer, Employee, day, Status, Employee.ParentFiliale, checkObMitarbeiterAktiv, Einstellungen, Datenzentrum).PositivChecks);
                    }
                }
                foreach (var conflictingHour in GetConflictingAllocationHours(potentialConflictingAllocationHours))
                {
                    checks.AddRange(new Berechnungen.BerechtigungsCheck(benutzer, conflictingHour.Mitarbeiter, conflictingHour.Datum, conflictingHour.Status, conflictingHour.Abteilung.Filiale, checkObMitarbeiterAktiv, Einstellungen, Datenzentrum).PositivChecks);
                }
                foreach (var conflictingDays in GetConflictingAllocationDays(potentialConflictingAllocationDays))
                {
                    checks.AddRange(new Berechnungen.BerechtigungsCheck(benutzer, conflictingDays.Mitarbeiter, conflictingDays.Datum, conflictingDays.Status, conflictingDays.Mitarbeiter.ParentFiliale, checkObMitarbeiterAktiv, Einstellungen, Datenzentrum).PositivChecks);
                }
                return ContinueAfterAskUser(msgToGiveWarnings, checks, benutzer);//perform checks
            }
        }

        /// <summary>
        /// A time span on one date, with HourStart and HourStop in decimal hours. CompareTo orders
        /// changes by start hour.
        /// </summary>
        public class ParamHour : Param, IComparable
        {
            /// <summary>
            /// True when the earlier change ends exactly where the later one begins. Example: 8–12
            /// and 12–16 on the same date are adjacent, and 20–24 on one date and 0–6 on the
            /// following date also count as adjacent.
            /// </summary>
            public static bool AreAdjacent(ParamHour earlier, ParamHour later)
            {
                return earlier.HourStopDate == later.HourStartDate || (earlier.DateStart.AddDays(1) == later.DateStop && earlier.HourStop == 24 && later.HourStart == 0);
            }
            /// <summary>
            /// Besides the common fields this also compares the times, Agency and Department, so
            /// changes that differ only in department are not merged.
            /// </summary>
            public override bool Equals(object obj)
            {
                ParamHour oTemp = obj as ParamHour;

                if (oTemp == null) return false;
                return this.Employee == oTemp.Employee && this.DateStart == oTemp.DateStart && this.DateStop == oTemp.DateStop && this.Status == oTemp.Status && this.Confirmed == oTemp.Confirmed && this.HourStart == oTemp.HourStart && this.HourStop == oTemp.HourStop && this.Agency == oTemp.Agency && this.Department == oTemp.Department;
            }
            public override string ToString()
            {
                // Shows the department when one is set, and "[LÖSCHEN]" for a deletion.
                return $"{DateStart:d}, {HourStart.ToTimeStringRoundedHmm()}-{HourStop.ToTimeStringRoundedHmm()}: {Employee.Bezeichnung} ({(Department != null ? Department.Bezeichnung + "; " : string.Empty)}{((Status != null) ? Status.Bezeichnung : "[LÖSCHEN]")})";
            }
            public string ToStringOhneStatus()
            {
                return $"{DateStart:d}, {HourStart.ToTimeStringRoundedHmm()}-{HourStop.ToTimeStringRoundedHmm()}: {Employee.Bezeichnung}";
            }
            public string ToStringDurationOnly()
            {
                return HourStart.ToTimeStringRoundedHmm() + "-" + HourStop.ToTimeStringRoundedHmm();
            }
            /// <summary>
            /// Stop must be strictly after start, so a zero-length span cannot be constructed. The
            /// exception text formats both times through HourStartT and HourStopT.
            /// </summary>
            public ParamHour(DateTime pDateStart, BOMitarbeiter pEmployee, decimal pHourStart, decimal pHourStop) : base(pDateStart, pEmployee)
            {
                HourStart = pHourStart;
                HourStop = pHourStop;

                if (HourStart >= HourStop)
                {
                    throw new ArgumentException($"Stopzeit ({HourStopT:h:mm}) muss größer als Startzeit ({HourStartT:h:mm}) sein (bei {pEmployee} am {pDateStart:d})");
                }
            }
            /// <summary>
            /// Copies date, employee, times, Bestaetigt, Abteilung and Status from an existing
            /// entry; Agency stays unset.
            /// </summary>
            public static ParamHour createFromEinteilungStunde(BOEinteilungMitarbeiterStunde pModification)
            {
                return new ParamHour(pModification.Datum, pModification.Mitarbeiter, pModification.Startzeit, pModification.Stopzeit)
                {
                    Confirmed = pModification.Bestaetigt,
                    Department = pModification.Abteilung,
                    Status = pModification.Status,
                };
            }
            /// <summary>
            /// Decimal hours of the day: 7.5 means 7:30, and 24 marks midnight at the end of the
            /// date.
            /// </summary>
            public decimal HourStart { get; set; }
            public decimal HourStop { get; set; }

            /// <summary>
            /// Converts through double: HourStart 7.5 gives 07:30:00, and setting 07:30 stores 7.5.
            /// </summary>
            public TimeSpan HourStartT
            {
                get
                {
                    return TimeSpan.FromHours((double)HourStart);
                }
                set
                {
                    HourStart = (decimal)value.TotalHours;
                }
            }
            public TimeSpan HourStopT
            {
                get
                {
                    return TimeSpan.FromHours((double)HourStop);
                }
                set
                {
                    HourStop = (decimal)value.TotalHours;
                }
            }

            public BOAbteilung Department { get; set; }
            public BOFiliale Agency { get; set; }

            /// <summary>
            /// Example: 8.5 to 12 gives 3.5 hours.
            /// </summary>
            public decimal Duration { get { return HourStop - HourStart; } }

            [Browsable(false)]
            public DateTime HourStopDate { get { return DateStop.Date.Add(HourStopT); } }
            [Browsable(false)]
            public DateTime HourStartDate { get { return DateStart.Date.Add(HourStartT); } }

            /// <summary>
            /// Only entries lying entirely within HourStart..HourStop on the same date count;
            /// partly overlapping entries are left out. GetConflictingAllocationHoursZerschnitten
            /// cuts those at the span's edges first so they can be found here.
            /// </summary>
            public IEnumerable<BOEinteilungMitarbeiterStunde> GetConflictingAllocationHours(List<BOEinteilungMitarbeiterStunde> pDatasource)
            {
                return pDatasource.Where(x => x.Mitarbeiter == Employee && x.Datum == DateStart && x.Startzeit >= HourStart && x.Stopzeit <= HourStop);
            }

            /// <summary>
            /// Gets conflicting Allocation Hours and partions them, so that they either start or end at HourStart or HourStop
            /// </summary>
            public (IEnumerable<BOEinteilungMitarbeiterStunde> conflicting, bool Partioned) GetConflictingAllocationHoursZerschnitten(List<BOEinteilungMitarbeiterStunde> pDatasource)
            {
                // Example for an existing entry 8–16 and a new span 10–12. The pass for 10 cuts
                // the entry into two pieces meeting at 10, and the pass for 12 cuts the piece that
                // now contains 12. That leaves 8–10, 10–12 and 12–16, of which only 10–12 is
                // returned as a conflict.
                List<BOEinteilungMitarbeiterStunde> newlyPartedSplited = new List<BOEinteilungMitarbeiterStunde>();
                var toBeChangedSplitted = new List<BOEinteilungMitarbeiterStunde>();

                bool splitted;
                // Start is handled before stop, and each new piece is added to pDatasource. The
                // second pass can therefore find and cut a piece created by the first.
                foreach (decimal h in new decimal[] { HourStart, HourStop })
                {
                    // IsBetweenEE excludes both ends, so entries that already start or stop at h
                    // are not cut. The ToList snapshot is needed because pDatasource grows inside
                    // the loop, and enumerating a List while adding to it throws.
                    foreach (var t in pDatasource.Where(t => t.Mitarbeiter == Employee && t.Datum == DateStart && h.IsBetweenEE(t.Startzeit, t.Stopzeit)).ToList())
                    {
                        var t_other = t.SplitWithoutSave(h);
                        // Only entries already stored are queued for a database update: the split
                        // marks them as modified, while a locally new entry keeps its status.
                        if (t.DatenbankStatus == Tools.Database.BOStatus.geaendert)
                        {
                            toBeChangedSplitted.Add(t);
                        }
                        newlyPartedSplited.Add(t_other);
                        // In ausfuehren pDatasource is the AllocationHours cache, so later changes
                        // and the day-conversion sums see the new pieces.
                        pDatasource.Add(t_other);
                    }
                }

                splitted = toBeChangedSplitted.Count > 0 || newlyPartedSplited.Count > 0;
                if (splitted)
                {
                    // The cuts are written right away in their own transaction, before the user
                    // confirms any deletion. If the user cancels later, ausfuehren calls
                    // Datasource.RaiseEvent for the collected entries.
                    using (var transaction = new TransactionScopeWithFinalEvent(Datenzentrum, false, toBeChangedSplitted, newlyPartedSplited))
                    {
                        Datenzentrum.EinteilungMitarbeiterStunde.InDBUpdaten(toBeChangedSplitted);
                        Datenzentrum.EinteilungMitarbeiterStunde.AddRangeInklInDBNeuAnlegen(newlyPartedSplited);
                        transaction.Complete();
                    }
                }

                // Filtering runs over the grown list, so pieces cut at the edges are found as
                // fully contained conflicts.
                return (GetConflictingAllocationHours(pDatasource), splitted);
            }

            /// <summary>
            /// Day entries of the employee on DateStart. With the flag set, only entries that meet
            /// one of three rules are returned: their status cannot coexist with hour statuses,
            /// equals this status, or shares ReduziertUrlaubsanspruch with it. Example from
            /// ausfuehren: a deletion with no contained hour entries passes false and removes every
            /// day entry of that date. With contained hour entries it passes true and removes only
            /// the non-coexisting ones.
            /// </summary>
            public IEnumerable<BOEinteilungMitarbeiterTag> GetConflictingAllocationDays(List<BOEinteilungMitarbeiterTag> pDatasource, bool pSkipGleichzeitigMitStundenStatMoeglich)
            {
                if (pSkipGleichzeitigMitStundenStatMoeglich)
                {
                    return pDatasource.Where(x => x.Mitarbeiter == Employee && x.Datum == DateStart && (!x.Status.GleichzeitigMitStundStatMoeglich || this.Status == x.Status || (this.Status != null && this.Status.ReduziertUrlaubsanspruch && x.Status.ReduziertUrlaubsanspruch)));
                }
                else
                {
                    return pDatasource.Where(x => x.Mitarbeiter == Employee && x.Datum == DateStart);
                }
            }

            /// <summary>
            /// Returns the list that
            /// BOEinteilungMitarbeiterStunde.erzeugeEinteilungenNachUeberstundentyp builds from
            /// this span, status, department and confirmation.
            /// </summary>
            public List<BOEinteilungMitarbeiterStunde> CreateNew()
            {
                return BOEinteilungMitarbeiterStunde.erzeugeEinteilungenNachUeberstundentyp(Employee, Department, DateStart, HourStart, HourStop, Status, Confirmed, Datenzentrum);
            }

            /// <summary>
            /// Setting DateStop moves DateStart, so both always name the same day and the day loop
            /// in isBenutzerBerechtigt runs once.
            /// </summary>
            public override DateTime DateStop { get { return DateStart; } set { DateStart = value; } }

            /// <summary>
            /// Throws InvalidCastException for anything that is not a ParamHour. Only the start
            /// hour is compared, so spans on different dates with the same start compare as equal.
            /// </summary>
            public int CompareTo(object obj)
            {
                ParamHour otherParam = (ParamHour)obj;
                return HourStart.CompareTo(otherParam.HourStart);
            }

            /// <summary>
            /// Same scheme as in ParamDay, with three differences. The branch comes from Department
            /// and may be null. Conflicting day entries are filtered only when a status is set
            /// whose Tageweise flag is off. Their checks use the overload with the extra true
            /// argument.
            /// </summary>
            public override string isBenutzerBerechtigt(bool msgToGiveWarnings, bool checkObMitarbeiterAktiv, List<BOEinteilungMitarbeiterStunde> potentialConflictingAllocationHours, List<BOEinteilungMitarbeiterTag> potentialConflictingAllocationDays, BOBenutzer benutzer)
            {
                var checks = new Berechnungen.BerechtigungsCheck.MultiCheck();
                if (Status != null)
                {
                    for (DateTime day = DateStart; day <= DateStop; day = day.AddDays(1))
                    {
                        checks.AddRange(new Berechnungen.BerechtigungsCheck(benutzer, Employee, day, Status, Department?.Filiale, checkObMitarbeiterAktiv, Einstellungen, Datenzentrum).PositivChecks);
                    }
                }
                foreach (var conflictingHour in GetConflictingAllocationHours(potentialConflictingAllocationHours))
                {
                    checks.AddRange(new Berechnungen.BerechtigungsCheck(benutzer, conflictingHour.Mitarbeiter, conflictingHour.Datum, conflictingHour.Status, conflictingHour.Abteilung.Filiale, checkObMitarbeiterAktiv, Einstellungen, Datenzentrum).PositivChecks);
                }
                foreach (var conflictingDays in GetConflictingAllocationDays(potentialConflictingAllocationDays, Status != null && !Status.Tageweise))
                {
                    checks.AddRange(new Berechnungen.BerechtigungsCheck(benutzer, conflictingDays.Mitarbeiter, (DateTime?)conflictingDays.Datum, conflictingDays.Status, conflictingDays.Mitarbeiter.ParentFiliale, checkObMitarbeiterAktiv, true, Einstellungen, Datenzentrum).PositivChecks);
                }
                return ContinueAfterAskUser(msgToGiveWarnings, checks, benutzer);//perform checks
            }

            /// <summary>
            /// The constructor validates the times again. Status, Department, Agency and
            /// Datenzentrum are assigned as they are.
            /// </summary>
            public ParamHour CreateCopy()
            {
                return new ParamHour(DateStart, Employee, HourStart, HourStop)
                {
                    Status = Status,
                    Department = Department,
                    Agency = Agency,
                    Datenzentrum = Datenzentrum,
                    Confirmed = Confirmed
                };
            }
        }

        /// <summary>
        /// Undo record: set only at the end of a successful ausfuehren, and read by the Count
        /// methods and rueckgaengig.
        /// </summary>
        private List<BOEinteilungMitarbeiterTag> deletedAllocationDays = new List<BOEinteilungMitarbeiterTag>();
        private List<BOEinteilungMitarbeiterStunde> deletedAllocationHours = new List<BOEinteilungMitarbeiterStunde>();

        /// <summary>
        /// Filled with Clone() results of the entries just created, not with the saved objects
        /// themselves.
        /// </summary>
        private List<BOEinteilungMitarbeiterTag> addedAllocationDays = new List<BOEinteilungMitarbeiterTag>();
        private List<BOEinteilungMitarbeiterStunde> addedAllocationHours = new List<BOEinteilungMitarbeiterStunde>();

        /// <summary>
        /// The list is kept, not copied. CheckParametersOK removes, appends and replaces items in
        /// it, so the caller's list changes too. An empty list is rejected here.
        /// </summary>
        public ModifyAllocation(List<Param> pModificationList, DatenZentrum pDatasource)
        {
            if (pModificationList == null || pModificationList.Count == 0 || pDatasource == null)
            {
                throw new ArgumentException("Every Argument must have a propper value");
            }
            ModificationList = pModificationList;
            Datasource = pDatasource;
        }
        public ModifyAllocation(Param pModification, DatenZentrum pDatasource)
        {
            if (pModification == null || pDatasource == null)
            {
                throw new ArgumentException("Every Argument must have a propper value");
            }
            ModificationList = new List<Param>() { pModification };
            Datasource = pDatasource;
        }

        /// <summary>
        /// Wraps an existing hour entry through ParamHour.createFromEinteilungStunde.
        /// </summary>
        public ModifyAllocation(BOEinteilungMitarbeiterStunde pModification, DatenZentrum pDatasource)
        {
            if (pModification == null || pDatasource == null)
            {
                throw new ArgumentException("Every Argument must have a propper value");
            }
            ModificationList = new List<Param>() { ParamHour.createFromEinteilungStunde(pModification) };
            Datasource = pDatasource;
        }
        /// <summary>
        /// The range runs to TempUrlaubEndetAm when that is later than Datum; otherwise it covers
        /// Datum only.
        /// </summary>
        public ModifyAllocation(BOEinteilungMitarbeiterTag pModification, DatenZentrum pDatasource)
        {
            if (pModification == null || pDatasource == null)
            {
                throw new ArgumentException("Every Argument must have a propper value");
            }
            ModificationList = new List<Param>() { new ParamDay(pModification.Datum, (pModification.TempUrlaubEndetAm > pModification.Datum) ? pModification.TempUrlaubEndetAm : pModification.Datum, pModification.Mitarbeiter) { Confirmed = pModification.Bestaetigt, Status = pModification.Status } };
            Datasource = pDatasource;
        }

        private DatenZentrum Datasource { get; set; }
        private List<Param> ModificationList { get; set; }
        /// <summary>
        /// When set, the deletion dialog lists hour entries, and the Yes/No question in
        /// checkStundenTagUmwandlungBerechtigungUndConfirm is skipped.
        /// </summary>
        public bool MsgToConfirmDeleteHour { get; set; }
        /// <summary>
        /// When set, conflicting day entries are listed in the deletion dialog.
        /// </summary>
        public bool MsgToConfirmDeleteDay { get; set; }
        /// <summary>
        /// Enables prompts in the permission checks and the question about days without pay.
        /// Through isBenutzerBerechtigt() it also switches on the active-employee check.
        /// </summary>
        public bool MsgToGiveWarnings { get; set; }

        /// <summary>
        /// Existing entries for every involved employee over the whole date span. CacheAllocations
        /// loads them when they are null, and they are reset to null after each ausfuehren, so
        /// every run reads fresh data.
        /// </summary>
        public List<BOEinteilungMitarbeiterStunde> AllocationHours { get; set; }
        public List<BOEinteilungMitarbeiterTag> AllocationDays { get; set; }
        /// <summary>Tages- oder Stundeneinteilungen, die zusätzlich zu den Konflikten gelöscht werden.</summary>
        public List<datenbankKlasse> AllocationsToDelete { get; } = new List<datenbankKlasse>();

        /// <summary>
        /// These counts describe the last successful run only.
        /// </summary>
        public int CountDeletedAllocationDays() { return deletedAllocationDays.Count; }
        public int CountDeletedAllocationHours() { return deletedAllocationHours.Count; }

        public int CountAddedAllocationDays() { return addedAllocationDays.Count(); }
        public int CountAddedAllocationHours() { return addedAllocationHours.Count(); }

        public override string Aktionbezeichnung { get { return "Einteilung zeichnen"; } }

        /// <summary>
        /// Loads the cache if needed, then rewrites and checks ModificationList. Hour changes
        /// become day changes where the status calls for it, deletions lose department and branch,
        /// and duplicates are dropped. Overlaps are rejected, spans crossing noon may be cut at 12,
        /// and ReduziertUrlaubsanspruch day changes worth zero hours are dropped or changed. A rule
        /// violation sets Fehler and returns false; a declined question also returns false, without
        /// Fehler.
        /// </summary>
        public override bool CheckParametersOK()
        {
            if (AllocationDays == null || AllocationHours == null)
            {
                CacheAllocations();
            }
            if (ModificationList.Count == 0)
            {
                Fehler = new Exception("Keine Angaben darüber, was geplant werden soll");
                return false;
            }

            // A change starting before the employee's entry date fails the whole action.
            foreach (var modification in ModificationList)
            {
                if (modification.DateStart < modification.Employee.Eintrittinfirma)
                {
                    Fehler = new Exception($"{modification.Employee.ToStringUserReadable()} war am {modification.DateStart:d} noch nicht angestellt");
                    return false;
                }
            }
            // Runs backwards because a replaced item is removed at i and its day change is
            // appended at the end. Appended items are never visited again, and no index is
            // skipped.
            for (int i = ModificationList.Count - 1; i >= 0; i--)
            {
                var modification = ModificationList[i] as ParamHour;
                if (modification?.Status != null)
                {
                    // The day duration this status would count for the employee on that date,
                    // taken from the employee's normal-hours entry.
                    var setzeZuUeberstundeInAnSchichtStatus = BOTagessatz.GetStundenDauerTageseinteilung(modification.Employee.GetNormalStundenEintragFuerTag(modification.DateStart), modification.Status, modification.DateStart);
                    // An hour change becomes a one-day change when its status cannot be hourly, or
                    // when it can be daily and the span reaches the day duration. Example with a
                    // day duration of 8: 8–16 is converted, while 8–15 stays hourly.
                    if (!modification.Status.Stundenweise || (modification.Status.Tageweise && (modification.HourStart == modification.HourStop || modification.HourStop - modification.HourStart >= setzeZuUeberstundeInAnSchichtStatus.StundenDauer)))//change hourly to daily status
                    {
                        var newDayshift = new ParamDay(modification.DateStart, modification.DateStart, modification.Employee) { Confirmed = modification.Confirmed, Status = modification.Status };

                        // A status that cannot share the day with hour statuses will, as a day
                        // change, remove the existing hour entries on that day. When some of them
                        // are not fully inside the span, the user is asked first, without a
                        // permission check. Example for a new 8–16: an existing 7–9 starts outside
                        // and triggers the question, while 9–12 does not.
                        if (!modification.Status.GleichzeitigMitStundStatMoeglich && modification.Status.Stundenweise)
                        {
                            if (modification.HourStart != modification.HourStop)
                            {
                                var otherTimesShifts = AllocationHours.Where(x => x.Mitarbeiter == modification.Employee && x.Datum == modification.DateStart).ToList();

                                if (otherTimesShifts.Count > 0)
                                {
                                    // IsBetweenIE lets a start equal HourStart and IsBetweenEI
                                    // lets a stop equal HourStop, so an existing 8–16 counts as
                                    // inside a new 8–16.
                                    if (otherTimesShifts.Any(x => !x.Startzeit.IsBetweenIE(modification.HourStart, modification.HourStop) || !x.Stopzeit.IsBetweenEI(modification.HourStart, modification.HourStop)))
                                    {
                                        var zuPlanen = modification.HourStop - modification.HourStart;
                                        var dauerMax = setzeZuUeberstundeInAnSchichtStatus.StundenDauer;
                                        if (!checkStundenTagUmwandlungBerechtigungUndConfirm(newDayshift, otherTimesShifts, zuPlanen, dauerMax, modification.Status, modification.Employee, false))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        ModificationList.RemoveAt(i);
                        ModificationList.Add(newDayshift);
                    }
                }
            }
            // Deletions carry no department or branch, so the department check below does not
            // apply to them. Two deletions of the same span that differ only in department then
            // compare as equal and are merged.
            foreach (var modification in ModificationList)
            {
                if (modification is ParamHour hourModification && hourModification.Status == null)
                {
                    hourModification.Department = null;
                    hourModification.Agency = null;
                }
            }
            // Compares each pair of changes for the same employee whose date ranges overlap. Both
            // loops read Count on every pass, so halves appended by the noon split are visited as
            // well.
            for (int i = 0; i < ModificationList.Count; i++)
            {
                var param = ModificationList[i];
                var day = param as ParamDay;
                var hourParam = param as ParamHour;
                for (int j = i + 1; j < ModificationList.Count; j++)
                {
                    var param2 = ModificationList[j];
                    var day2 = param2 as ParamDay;
                    var hourParam2 = param2 as ParamHour;

                    if (param.Employee == param2.Employee && param.DateStart <= param2.DateStop && param.DateStop >= param2.DateStart)//daysverkuppeln
                    {
                        if (param.Equals(param2))
                        {
                            // j-- keeps the item that moves into slot j from being skipped.
                            ModificationList.RemoveAt(j--);//equal objects cannot conflict
                            continue;
                        }
                        else if (param.Status == null && day2 != null || param2.Status == null && day != null || day != null && (day2 != null || !day.Status.GleichzeitigMitStundStatMoeglich) || (day == null && day2 != null && !day2.Status.GleichzeitigMitStundStatMoeglich) || (hourParam != null && hourParam2 != null && hourParam.HourStart < hourParam2.HourStop && hourParam.HourStop > hourParam2.HourStart))
                        {
                            // Reached when a deletion meets a day change, when two day changes
                            // meet, when a day change whose status cannot coexist with hour
                            // statuses meets any change, or when two hour spans overlap strictly.
                            // Example: 8–12 and 12–16 are allowed, but 8–12 and 11–13 are not.
                            Fehler = new Exception($"Einteilungen kommen sich in die quere. {param} --Konflikt mit -- {param2}");
                            return false;
                        }
                    }
                }
                // Repeats the constructor rules, because the properties can be set after
                // construction.
                if (param.DateStart > param.DateStop)
                {
                    Fehler = new Exception("Stopdatum muss größer oder gleich Startdatum sein");
                    return false;
                }
                if (hourParam != null && hourParam.HourStart >= hourParam.HourStop)
                {
                    Fehler = new Exception("Stopzeit muss gröer als Startzeit sein");
                    return false;
                }
                if (param.Employee == null)
                {
                    Fehler = new Exception("Es wurde kein Mitarbeiter für die Einteilung angegeben");
                    return false;
                }
                // A new hour entry needs a department; deletions had theirs cleared above.
                if (hourParam != null && param.Status != null && hourParam.Department == null)
                {
                    Fehler = new Exception("Es wurde keine Abteilung ausgewählt");
                    return false;
                }
                if (hourParam != null && hourParam.Status != null && !hourParam.Status.Stundenweise)
                {
                    Fehler = new Exception("Status kann nicht stundenweise vergeben werden");
                    return false;
                }
                if (day != null && param.Status != null && !param.Status.Tageweise)
                {
                    Fehler = new Exception("Status kann nicht tagweise vergeben werden");
                    return false;
                }
                // A span over noon is cut at 12 when the employee's preference for that weekday
                // differs between the start and stop hour and one of the two is
                // Praeferenz.Standard. Example: 9–15 becomes 12–15 in this change plus an appended
                // copy 9–12, which the loop validates later.
                if (hourParam != null && hourParam.HourStart < 12 && hourParam.HourStop > 12 && hourParam.Employee.GetKommeGerneGradAusWochentag(hourParam.DateStart.DayOfWeek, hourParam.HourStart) != hourParam.Employee.GetKommeGerneGradAusWochentag(hourParam.DateStart.DayOfWeek, hourParam.HourStop) && (hourParam.Employee.GetKommeGerneGradAusWochentag(hourParam.DateStart.DayOfWeek, hourParam.HourStart) == Praeferenz.Standard || hourParam.Employee.GetKommeGerneGradAusWochentag(hourParam.DateStart.DayOfWeek, hourParam.HourStop) == Praeferenz.Standard))
                {
                    //on 12:00 PM
                    ParamHour shiftHalf = hourParam.CreateCopy();
                    shiftHalf.HourStop = 12;
                    ModificationList.Add(shiftHalf);
                    hourParam.HourStart = 12;
                }
            }

            //zeitbasierte Statusse haben keine Dauer
            var timeStatusWithoutDuration = ModificationList.OfType<ParamDay>().Where(p => p.Status != null && p.Status.Tageweise && p.Status.ReduziertUrlaubsanspruch).ToList();
            // Only the start date of each such change is tested, yet a multi-day change is dropped
            // or changed as a whole.
            var toBeDeleted = new List<ParamDay>();
            foreach (var setzeZeitBasierenStatus in timeStatusWithoutDuration)
            {
                if (BOTagessatz.GetStundenDauerTageseinteilung(setzeZeitBasierenStatus.Employee.GetNormalStundenEintragFuerTag(setzeZeitBasierenStatus.DateStart), setzeZeitBasierenStatus.Status, setzeZeitBasierenStatus.DateStart).StundenDauer <= 0)
                {
                    toBeDeleted.Add(setzeZeitBasierenStatus);
                }
            }
            // With warnings on and none of these statuses hourly or coexisting, the user chooses.
            // A result of 0 or less drops the changes, and 1 replaces their status with the one
            // from BOEinteilungStatus.GetOrCreateNichtVerfuegbar. If any of them is hourly or
            // coexisting, the changes stay as they are. With warnings off they are dropped without
            // asking.
            if (toBeDeleted.Any())
            {
                if (MsgToGiveWarnings)
                {
                    if (!toBeDeleted.Any(x => x.Status.Stundenweise || x.Status.GleichzeitigMitStundStatMoeglich))
                    {
                        int choice = Message.Ask($"Urlaub-Status (zB '{toBeDeleted.First().Status}') wird nur an Tagen mit Vergütung eintragen.\n\nTage ohne Vergütung...", 0, " überspringen", "'Nicht verfügbar' eintragen");
                        if (choice <= 0)
                        {
                            ModificationList.RemoveRange(toBeDeleted);
                        }
                        else if (choice == 1)
                        {
                            var ntest = BOEinteilungStatus.GetOrCreateNichtVerfuegbar(Datasource);
                            foreach (var problem in toBeDeleted)
                            {
                                problem.Status = ntest;
                            }
                        }
                    }
                }
                else
                {
                    ModificationList.RemoveRange(toBeDeleted);
                }
            }
            return true;
        }
        /// <summary>
        /// Checks if PlanenderBenutzer is allowed to modify the status combination of one Mitarbeiter
        /// </summary>
        public override bool isBenutzerBerechtigt()
        {
            return isBenutzerBerechtigt(MsgToGiveWarnings, MsgToGiveWarnings);
        }
        /// <summary>
        /// Checks if PlanenderBenutzer is allowed to modify the status combination of one Mitarbeiter
        /// </summary>
        /// <param name="checkMaAktiv">check if stati and employees are active</param>
        public bool isBenutzerBerechtigt(bool allowMsg, bool checkMaAktiv)
        {
            if (AllocationDays == null || AllocationHours == null)
            {
                CacheAllocations();
            }
            foreach (var item in ModificationList)
            {
                string pr = item.isBenutzerBerechtigt(allowMsg, checkMaAktiv, AllocationHours, AllocationDays, PlanenderBenutzer);
                if (!string.IsNullOrEmpty(pr))
                {
                    Fehler = new Exception(pr);
                    Status = aktionStatus.fehlgeschlagen;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads one block: all day and hour entries from the earliest start to the latest stop of
        /// all changes, for the distinct employees involved. With an empty list nothing is loaded
        /// and the properties keep their values.
        /// </summary>
        public void CacheAllocations()
        {
            if (ModificationList.Count > 0)
            {
                var start = ModificationList.Min(p => p.DateStart);
                var end = ModificationList.Max(p => p.DateStop);
                var involvedMitarbeiters = ModificationList.Select(x => x.Employee).Distinct().ToList();
                AllocationDays = Datasource.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterTag>(start, end, involvedMitarbeiters), true, true).Values.ToList();
                AllocationHours = Datasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterStunde>(start, end, involvedMitarbeiters), true, true).Values.ToList();
            }
        }

        /// <summary>
        /// Returns early without an exception when a check fails or the user declines, leaving
        /// Fehler or Status to tell why. Exceptions are caught into Fehler, and the cache is
        /// cleared in every case.
        /// </summary>
        public override void ausfuehren()
        {
            Status = aktionStatus.wirdAusgefuehrt;
            HashSet<BOEinteilungMitarbeiterStunde> deletedAllocationHours_sammler = new HashSet<BOEinteilungMitarbeiterStunde>();
            HashSet<BOEinteilungMitarbeiterTag> deletedAllocationDays_sammler = new HashSet<BOEinteilungMitarbeiterTag>();
            var newEinteilungenHours = new List<BOEinteilungMitarbeiterStunde>();
            var newEinteilungenDays = new List<BOEinteilungMitarbeiterTag>();
            bool somethingsplitted = false;
            try
            {
                if (AllocationDays == null || AllocationHours == null)
                {
                    CacheAllocations();
                }
                if (!CheckParametersOK())
                {
                    return;
                }
                if (!isBenutzerBerechtigt())
                {
                    return;
                }

                // Day changes collect their conflicts directly, while hour changes first cut
                // overlapping entries at their edges. For hour changes the day-entry filter
                // applies when a status is set or some hour entry is contained.
                foreach (var modification in ModificationList)
                {
                    var hourModification = modification as ParamHour;
                    var dayModification = modification as ParamDay;
                    if (dayModification != null)
                    {
                        deletedAllocationHours_sammler.AddRange(dayModification.GetConflictingAllocationHours(AllocationHours));
                        deletedAllocationDays_sammler.AddRange(dayModification.GetConflictingAllocationDays(AllocationDays));
                    }
                    else
                    {
                        var x = hourModification.GetConflictingAllocationHoursZerschnitten(AllocationHours);
                        deletedAllocationHours_sammler.AddRange(x.conflicting);
                        if (x.Partioned)
                        {
                            // Once a cut has happened, the flag stays true for the rest of the
                            // run.
                            somethingsplitted = x.Partioned;
                        }
                        deletedAllocationDays_sammler.AddRange(hourModification.GetConflictingAllocationDays(AllocationDays, hourModification.Status != null || x.conflicting.Count() != 0));
                    }
                }

                // Extra entries requested through AllocationsToDelete join the sets, and the
                // HashSets drop repeats.
                deletedAllocationHours_sammler.AddRange(AllocationsToDelete.OfType<BOEinteilungMitarbeiterStunde>());
                deletedAllocationDays_sammler.AddRange(AllocationsToDelete.OfType<BOEinteilungMitarbeiterTag>());

                // Only changes with a status produce new entries; deletions end after the conflict
                // collection.
                foreach (var item in ModificationList.Where(x => x.Status != null))
                {
                    if (item is ParamDay)
                    {
                        newEinteilungenDays.AddRange(((ParamDay)item).CreateNew());
                    }
                    else if (item is ParamHour)
                    {
                        newEinteilungenHours.AddRange(((ParamHour)item).CreateNew());
                    }
                }

                //tauschen zu tag, wenn Tagweise (auf Basis der Normalstunden des Mitarbeiters):
                //  alle Arbeitsstunden eines Tages 
                foreach (var iCat in newEinteilungenHours.Where(p => p.Status.Tageweise).GroupBy(p => new { p.Datum, p.Mitarbeiter, p.Status }).Where(myGroup => myGroup.Count() > 0).Select(myGroup => myGroup.Key))
                {
                    var setzeZuUeberstundeInAnSchichtStatus = BOTagessatz.GetStundenDauerTageseinteilung(iCat.Mitarbeiter.GetNormalStundenEintragFuerTag(iCat.Datum), iCat.Status, iCat.Datum);

                    var deletedHours = AllocationHours.Where(x => x.Mitarbeiter == iCat.Mitarbeiter && x.Status == iCat.Status && x.Datum == iCat.Datum).Sum(x => x.StundenDauer);
                    var deletedUpcomingHours = deletedAllocationHours_sammler.Where(x => x.Mitarbeiter == iCat.Mitarbeiter && x.Status == iCat.Status && x.Datum == iCat.Datum);
                    var addedOldHoursToBeUnchanged = newEinteilungenHours.Where(x => x.Mitarbeiter == iCat.Mitarbeiter && x.Status == iCat.Status && x.Datum == iCat.Datum);
                    // Hours after the run: existing hours of that status on that day, minus those
                    // about to be deleted, plus the new ones. Example: 4 existing, 1 deleted and 5
                    // new give 8, and with a day duration of 8 the day entry is planned.
                    var sollNachher = deletedHours - deletedUpcomingHours.Sum(x => x.StundenDauer) + addedOldHoursToBeUnchanged.Sum(x => x.StundenDauer);


                    if (sollNachher >= setzeZuUeberstundeInAnSchichtStatus.StundenDauer)
                    {
                        ParamDay newDayshift = new ParamDay(iCat.Datum, iCat.Datum, iCat.Mitarbeiter) { Status = iCat.Status };
                        // The ParamDay conflict rules decide which hour entries the day entry
                        // removes. Passing true also checks the user's permission for it.
                        List<BOEinteilungMitarbeiterStunde> conflicting = newDayshift.GetConflictingAllocationHours(AllocationHours).ToList();
                        if (!checkStundenTagUmwandlungBerechtigungUndConfirm(newDayshift, conflicting, sollNachher, setzeZuUeberstundeInAnSchichtStatus.StundenDauer, iCat.Status, iCat.Mitarbeiter, true))
                        {
                            return;
                        }

                        // Removes every new hour entry of that employee and date, not only those
                        // with this status.
                        newEinteilungenHours.RemoveAll(x => x.Mitarbeiter == iCat.Mitarbeiter && x.Datum == iCat.Datum);

                        deletedAllocationHours_sammler.AddRange(conflicting);
                        deletedAllocationDays_sammler.AddRange(newDayshift.GetConflictingAllocationDays(AllocationDays));
                        newEinteilungenDays.AddRange(newDayshift.CreateNew());
                    }
                }

                // The cuts were already saved, so on cancel Datasource.RaiseEvent is called for
                // the collected entries before returning.
                if (!GetRequiredDeleteConfirmations(deletedAllocationDays_sammler, deletedAllocationHours_sammler))
                {
                    if (somethingsplitted)
                        Datasource.RaiseEvent(deletedAllocationDays_sammler.Cast<datenbankKlasse>().Concat(deletedAllocationHours_sammler.Cast<datenbankKlasse>()).ToList(), true, false);

                    return;
                }

                // Deletes days, deletes hours, then adds days and hours. Complete is reached only
                // when all four calls return; an exception goes to the catch below.
                using (TransactionScopeWithFinalEvent transaction = new TransactionScopeWithFinalEvent(Datasource, new System.Collections.IEnumerable[] { deletedAllocationDays_sammler, deletedAllocationHours_sammler, newEinteilungenDays, newEinteilungenHours }))
                {
                    Datasource.EinteilungMitarbeiterTag.RemoveRangeInklInDBLoeschen(deletedAllocationDays_sammler.ToList());
                    Datasource.EinteilungMitarbeiterStunde.RemoveRangeInklInDBLoeschen(deletedAllocationHours_sammler.ToList());
                    Datasource.EinteilungMitarbeiterTag.AddRangeInklInDBNeuAnlegen(newEinteilungenDays);
                    Datasource.EinteilungMitarbeiterStunde.AddRangeInklInDBNeuAnlegen(newEinteilungenHours);
                    transaction.Complete();
                }

                //create undo list:
                newEinteilungenDays.ForEach(x => addedAllocationDays.Add((BOEinteilungMitarbeiterTag)x.Clone()));
                newEinteilungenHours.ForEach(x => addedAllocationHours.Add((BOEinteilungMitarbeiterStunde)x.Clone()));

                // These hold the deleted objects themselves, which rueckgaengig uses to restore
                // them.
                deletedAllocationDays = deletedAllocationDays_sammler.ToList();
                deletedAllocationHours = deletedAllocationHours_sammler.ToList();

                // The only place that marks the action as successful.
                Status = aktionStatus.ausgefuehrt;
            }
            catch (Exception ex)
            {
                // Errors are stored, not rethrown, and Status keeps its last value.
                Fehler = ex;
            }
            finally
            {
                // Clearing the cache makes the next run of this instance reload fresh data.
                AllocationDays = null;
                AllocationHours = null;
            }
        }

        #region Checks

        private static bool MsgWarndAboutInactives = true;

        /// <summary>
        /// Decides whether an hour-to-day conversion may go ahead. With checkBerechtigung set, the
        /// one-day change is checked without prompts but with the active-employee check, and a
        /// refusal sets Fehler and fehlgeschlagen. Next, a Yes/No question follows when hour
        /// entries would be overwritten, warnings are on and MsgToConfirmDeleteHour is off.
        /// Answering No returns false without setting Fehler or Status.
        /// </summary>
        private bool checkStundenTagUmwandlungBerechtigungUndConfirm(ParamDay pD_OneDateOnly, List<BOEinteilungMitarbeiterStunde> conflictingToBeDeleted, decimal sollNachher, decimal dauerMaxExkl, BOEinteilungStatus status, BOMitarbeiter mitarbeiter, bool checkBerechtigung)
        {
            if (checkBerechtigung)
            {
                var checks = pD_OneDateOnly.isBenutzerBerechtigt(msgToGiveWarnings: false, checkObMitarbeiterAktiv: true, AllocationHours, AllocationDays, PlanenderBenutzer);
                if (!string.IsNullOrEmpty(checks))
                {
                    Fehler = new Exception($"Es können nicht {sollNachher} Stunden mit Status {status.Bezeichnung} eingeplant werden, da Ganztages-Einteilung bei {mitarbeiter} an diesem Tag nur {dauerMaxExkl} Stunden zählen würde. Mit Ihren Berechtigungen kann jedoch kein Tag-Status eingeplant werden. {checks}");
                    Status = aktionStatus.fehlgeschlagen;
                    return false;
                }
            }
            if (conflictingToBeDeleted.Count > 0 && MsgToGiveWarnings && !MsgToConfirmDeleteHour && !Message.YesNo($"Es können nicht {sollNachher} Stunden mit Status {status.Bezeichnung} eingeplant werden, da Ganztages-Einteilung bei {mitarbeiter} am {pD_OneDateOnly.DateStart:d} nur {dauerMaxExkl} Stunden zählen würde. Wollen Sie einen Tag-Status einplanen und bestehende Stunden-Einteilungen überschreiben?"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Lists pending day deletions (if MsgToConfirmDeleteDay) by date, then employee. Hour
        /// deletions (if MsgToConfirmDeleteHour) are listed by date, employee and start. With
        /// nothing listed it returns true without asking; answer 1 ("Nein") sets abgebrochen and
        /// returns false.
        /// </summary>
        private bool GetRequiredDeleteConfirmations(HashSet<BOEinteilungMitarbeiterTag> pendingLoeschenAbwesenheiten, HashSet<BOEinteilungMitarbeiterStunde> pendingLoeschenEinteilungen)
        {
            string message = string.Empty;

            if (pendingLoeschenAbwesenheiten.Count > 0 && MsgToConfirmDeleteDay)
            {
                foreach (var abw in pendingLoeschenAbwesenheiten.OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter))
                {
                    message += $"{abw.Datum:d}/{abw.Mitarbeiter.Bezeichnung}: {abw.Status.Bezeichnung}\n";
                }
            }
            if (pendingLoeschenEinteilungen.Count > 0 && MsgToConfirmDeleteHour)
            {
                foreach (var einteilung in pendingLoeschenEinteilungen.OrderBy(x => x.Datum).ThenBy(x => x.Mitarbeiter).ThenBy(x => x.Startzeit))
                {
                    message += $"{einteilung.Datum:d}/{einteilung.Mitarbeiter.Bezeichnung}: {einteilung.Status.Bezeichnung} {einteilung.Startzeit.ToTimeStringRoundedHmm()}-{einteilung.Stopzeit.ToTimeStringRoundedHmm()}\n";
                }
            }
            if (!string.IsNullOrEmpty(message))
            {
                if (1 == Message.Ask("Folgende Einteilungen werden gelöscht:\n" + message, 0, "Ja", "Nein"))
                {
                    Status = aktionStatus.abgebrochen;
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Shows the entries that will be removed and restored. If confirmed, a first helper run
        /// deletes what was added, with all confirmations on, and stops on cancel or error. A
        /// second helper then restores the deleted entries with their original status, department
        /// and confirmation. Only after both is this action removed from history and marked
        /// zurueckgesetzt.
        /// </summary>
        public override void rueckgaengig()
        {
            int added = CountAddedAllocationHours() + CountAddedAllocationDays();
            int deleted = CountDeletedAllocationDays() + CountDeletedAllocationHours();
            var strb = new StringBuilder();
            strb.AppendLine($"Es werden {added} Einträge gelöscht und {deleted} Einträge wiederhergestellt. Fortfahren?");
            if (added > 0)
            {
                strb.AppendLine();
                strb.AppendLine($"Löschung:");

                foreach (var item in addedAllocationDays)
                {
                    strb.AppendLine($"  {item.Status.Bezeichnung} | {item.Mitarbeiter} | {item.Datum:d}");
                }
                foreach (var item in addedAllocationHours)
                {
                    strb.AppendLine($"  {item.Status.Bezeichnung} | {item.Mitarbeiter} | {item.Datum:d} {item.Startzeit.ToTimeStringRoundedHHmm()}-{item.Stopzeit.ToTimeStringRoundedHHmm()}");
                }
            }
            if (deleted > 0)
            {
                strb.AppendLine();
                strb.AppendLine($"Wiederherstellung:");

                foreach (var item in deletedAllocationDays)
                {
                    strb.AppendLine($"  {item.Status.Bezeichnung} | {item.Mitarbeiter} | {item.Datum:d}");
                }
                foreach (var item in deletedAllocationHours)
                {
                    strb.AppendLine($"  {item.Status.Bezeichnung} | {item.Mitarbeiter} | {item.Datum:d} {item.Startzeit.ToTimeStringRoundedHHmm()}-{item.Stopzeit.ToTimeStringRoundedHHmm()}");
                }
            }

            if (Message.YesNo("Zurücksetzen Bestätigen", strb.ToString(), false))
            {
                Status = aktionStatus.wirdZurueckgesetzt;

                if (CountAddedAllocationDays() > 0 || CountAddedAllocationHours() > 0)
                {
                    // These deletion changes mirror each added entry. The Department set here is
                    // cleared again by CheckParametersOK, because Status is null.
                    var modificationsUndo = addedAllocationHours.Select(e => new ParamHour(e.Datum, e.Mitarbeiter, e.Startzeit, e.Stopzeit) { Status = null, Department = e.Abteilung }).ToList<Param>();
                    foreach (var d in addedAllocationDays)
                    {
                        modificationsUndo.Add(new ParamDay(d.Datum, d.Datum, d.Mitarbeiter));
                    }
                    {
                        var aUndo = new ModifyAllocation(modificationsUndo, Datasource)
                        {
                            MsgToGiveWarnings = true,
                            MsgToConfirmDeleteDay = true,
                            MsgToConfirmDeleteHour = true
                        };
                        // Keeps the helper action out of Program.AktionenHistory.
                        Program.AktionenHistory.Remove(aUndo);
                        aUndo.ausfuehren();
                        if (aUndo.Status == aktionStatus.abgebrochen)
                        {
                            return;
                        }
                        if (aUndo.Fehler != null)
                        {
                            Fehler = aUndo.Fehler;
                            MessageBox.Show(aUndo.Fehler.Message, "Fehler beim Rückgängig machen");
                            return;
                        }
                    }
                }
                if (deletedAllocationHours.Count > 0 || deletedAllocationDays.Count > 0)
                {
                    var modificationsUndo = deletedAllocationHours.Select(x => new ParamHour(x.Datum, x.Mitarbeiter, x.Startzeit, x.Stopzeit) { Status = x.Status, Department = x.Abteilung, Confirmed = x.Bestaetigt }).ToList<Param>();
                    foreach (var d in deletedAllocationDays)
                    {
                        modificationsUndo.Add(new ParamDay(d.Datum, d.Datum, d.Mitarbeiter) { Status = d.Status, Confirmed = d.Bestaetigt });
                    }
                    {
                        // The restore helper runs with all message flags left off, so it neither
                        // asks questions nor lists deletions.
                        var aUndo = new ModifyAllocation(modificationsUndo, Datasource);
                        Program.AktionenHistory.Remove(aUndo);
                        aUndo.ausfuehren();
                        if (aUndo.Fehler != null)
                        {
                            Fehler = aUndo.Fehler;
                            MessageBox.Show(aUndo.Fehler.Message, "Fehler beim Rückgängig machen");
                            return;
                        }
                    }
                }
                Program.AktionenHistory.Remove(this);
                Status = aktionStatus.zurueckgesetzt;
            }
        }
    }
}
