using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen {
    /// <summary>
    /// Represents a tree of organisation units and employees.
    /// This node represents all organisation units visible for the user and their subordinated employees for one date.
    /// </summary>
    public class ScheduleTreeNodeDate : IComparable<ScheduleTreeNodeDate> {
        /// <summary>
        /// List of all active employees.
        /// </summary>
        private List<BOMitarbeiter> aktiveMitarbeiter;

        /// <summary>
        /// All assignments in this node which have the same date.
        /// </summary>
        private List<BOEinteilungAbteilung> einteilungAbteilung;

        /// <summary>
        /// All assignments in this node which have the same organisation unit.
        /// </summary>
        private ILookup<BOFiliale, BOEinteilungAbteilung> einteilungAbteilungByFiliale;

        /// <summary>
        /// All assignments in this node which have the same date.
        /// </summary>
        private List<BOEinteilungFiliale> einteilungFiliale;

        /// <summary>
        /// All assignments in this node which have the same organisation unit.
        /// </summary>
        private ILookup<BOFiliale, BOEinteilungFiliale> einteilungFilialeByFiliale;

        private ILookup<BOFiliale, BOEinteilungMitarbeiterAufgabe> einteilungMitarbeiterAufgabe;
        private ILookup<BOMitarbeiter, BOEinteilungMitarbeiterAufgabe> einteilungMitarbeiterAufgabeByMitarbeiter;
        private ILookup<BOMitarbeiter, BOEinteilungMitarbeiterBeschreibung> einteilungMitarbeiterBeschreibung;

        /// <summary>
        /// All employee hour assignments in this node which have the same date.
        /// </summary>
        private List<BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStunde;

        /// <summary>
        /// All employee hour assignments in this node which have the same organisation unit.
        /// </summary>
        private ILookup<BOFiliale, BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeByFiliale;

        private ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeByMitarbeiter;

        private List<BOEinteilungMitarbeiterTag> einteilungMitarbeiterTag;
        private ILookup<BOFiliale, BOEinteilungMitarbeiterTag> einteilungMitarbeiterTagByFiliale;
        private ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> einteilungMitarbeiterTagByMitarbeiter;
        private ILookup<BOMitarbeiter, BOEinteilung_mitarbeiter_training> einteilungMitarbeiterTraining;
        private IEnumerable<BOFeiertag> feiertage;
        private List<BOMitarbeiterumsatz> mitarbeiterumsatz;
        private ILookup<BOFiliale, BOMitarbeiterumsatz> mitarbeiterumsatzByFiliale;
        private ILookup<BOMitarbeiter, BOMitarbeiterumsatz> mitarbeiterumsatzByMitarbeiter;

        /// <summary>
        /// The sub organisation unit nodes of this node.
        /// </summary>
        private Dictionary<BOFiliale, ScheduleTreeNodeAgency> Subnodes;

        private ILookup<BOMitarbeiter, BOZeitaufzeichnung> zeitaufzeichnung;
        private ILookup<BOMitarbeiter, BOZeitstempel> zeitstempel;

        private ILookup<BOMitarbeiter, BOKundenTerminBuchung> kundenTerminBuchung;
        private List<BOZeitstempel> zeitstempelOffenUnvollstaendige;
        private ILookup<BOMitarbeiter, ZeitvergleichAbgeschlossen> zeitvergleicheAbgeschlossen;
        private List<SollIstZeitvergleichElement> zeitvergleicheOffen;
        private Week week;

        private List<PausenpruefungKorrektur> pausenpruefungKorrekturAnwesenheitOffen;

        /// <summary>
        /// All decimal caches below start at -1 as the "not computed" sentinel, so a genuine total
        /// of exactly -1 is never held and is recalculated on each access.
        /// </summary>
        private decimal stundenAngerechnet = -1;

        private decimal stundenDauerAngerechnetMitHauptstatus = -1;

        private decimal stundenGeplant = -1;

        private decimal stundenNormal = -1;

        private decimal stundenDauerAngerechnetLeistungszeit = -1;

        private decimal umsatzErreicht = -1;

        private decimal umsatzErwartet = -1;

        private decimal urlaubStundeNeuanspruchDate = -1;

        private decimal urlaubStundeVerbrauchtDate = -1;

        private decimal urlaubTagNeuanspruchDate = -1;

        private decimal urlaubTagVerbrauchtDate = -1;

        /// <summary>
        /// Instantiate a new node.
        /// </summary>
        /// <param name="pParent">The parent of this node, i.e. usually the tree node of the user.</param>
        /// <param name="pDate">The date to calculate the schedules for.</param>
        public ScheduleTreeNodeDate(ScheduleTreeRoot pParent, DateTime pDate) {
            Subnodes = new Dictionary<BOFiliale, ScheduleTreeNodeAgency>();
            Parent = pParent;
            // The time part is dropped so the date matches the per-date keys of the parent's
            // lookups.
            Date = pDate.Date;
        }

        /// <summary>
        /// Get a list of all employees active within this node.
        /// </summary>
        public List<BOMitarbeiter> AktiveMitarbeiter {
            get {
                if (aktiveMitarbeiter == null) {
                    // Built once from the data source's employees that are active; later changes
                    // to the active flag are not picked up by this node.
                    aktiveMitarbeiter = Parent.Datasource.Mitarbeiter.Values.Where(x => x.Aktiv).ToList();
                }
                return aktiveMitarbeiter;
            }
        }

        /// <summary>
        /// The date of this node.
        /// </summary>
        public DateTime Date { get; private set; }

        /// <summary>
        /// Weekly overview for the date od this node.
        /// </summary>
        public Week Week {
            get {
                if (week == null) {
                    week = Date.GetWeek();
                }
                return week;
            }
        }

        /// <summary>
        /// Toggle row is displayed
        /// </summary>
        public bool Displayed { get; set; }

        /// <summary>
        /// All assignments in this node which have the same date.
        /// </summary>
        public List<BOEinteilungAbteilung> EinteilungAbteilung {
            get {
                if (einteilungAbteilung == null) {
                    // The parent's per-date collection is copied to a list once so repeated sums
                    // do not enumerate it again.
                    einteilungAbteilung = Parent.EinteilungAbteilung[Date].ToList();
                }
                return einteilungAbteilung;
            }
        }

        /// <summary>
        /// All assignments in this node which have the same organisation unit.
        /// </summary>
        public ILookup<BOFiliale, BOEinteilungAbteilung> EinteilungAbteilungByFiliale {
            get {
                if (einteilungAbteilungByFiliale == null) {
                    einteilungAbteilungByFiliale = EinteilungAbteilung.ToLookup(x => x.Abteilung.Filiale);
                }
                return einteilungAbteilungByFiliale;
            }
        }

        /// <summary>
        /// All assignments in this node which have the same date.
        /// </summary>
        public List<BOEinteilungFiliale> EinteilungFiliale {
            get {
                if (einteilungFiliale == null) {
                    einteilungFiliale = Parent.EinteilungFiliale[Date].ToList();
                }
                return einteilungFiliale;
            }
        }

        /// <summary>
        /// All assignments in this node which have the same organisation unit.
        /// </summary>
        public ILookup<BOFiliale, BOEinteilungFiliale> EinteilungFilialeByFiliale {
            get {
                if (einteilungFilialeByFiliale == null) {
                    einteilungFilialeByFiliale = EinteilungFiliale.ToLookup(x => x.Filiale);
                }
                return einteilungFilialeByFiliale;
            }
        }

        public ILookup<BOFiliale, BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabeByFiliale {
            get {
                if (einteilungMitarbeiterAufgabe == null) {
                    // Filled from the parent's task assignments of this date; a date without
                    // entries yields an empty lookup.
                    einteilungMitarbeiterAufgabe = Parent.EinteilungMitarbeiterAufgabe[Date].ToLookup(x => x.Filiale);
                }
                return einteilungMitarbeiterAufgabe;
            }
        }

        public ILookup<BOMitarbeiter, BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabeByMitarbeiter {
            get {
                if (einteilungMitarbeiterAufgabeByMitarbeiter == null) {
                    einteilungMitarbeiterAufgabeByMitarbeiter = Parent.EinteilungMitarbeiterAufgabe[Date].ToLookup(x => x.Mitarbeiter);
                }
                return einteilungMitarbeiterAufgabeByMitarbeiter;
            }
        }

        public ILookup<BOMitarbeiter, BOEinteilungMitarbeiterBeschreibung> EinteilungMitarbeiterBeschreibungByMitarbeiter {
            get {
                if (einteilungMitarbeiterBeschreibung == null) {
                    einteilungMitarbeiterBeschreibung = Parent.EinteilungMitarbeiterBeschreibung[Date].ToLookup(x => x.Mitarbeiter);
                }
                return einteilungMitarbeiterBeschreibung;
            }
        }

        /// <summary>
        /// All employee hour assignments in this node which have the same date.
        /// </summary>
        public List<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStunde {
            get {
                if (einteilungMitarbeiterStunde == null) {
                    einteilungMitarbeiterStunde = Parent.EinteilungMitarbeiterStunde[Date].ToList();
                }
                return einteilungMitarbeiterStunde;
            }
        }

        /// <summary>
        /// All employee hour assignments in this node which have the same organisation unit.
        /// </summary>
        public ILookup<BOFiliale, BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeByFiliale {
            get {
                if (einteilungMitarbeiterStundeByFiliale == null) {
                    // Hour assignments are grouped by the branch of the assigned department.
                    einteilungMitarbeiterStundeByFiliale = EinteilungMitarbeiterStunde.ToLookup(x => x.Abteilung.Filiale);
                }
                return einteilungMitarbeiterStundeByFiliale;
            }
        }

        public ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeByMitarbeiter {
            get {
                if (einteilungMitarbeiterStundeByMitarbeiter == null) {
                    einteilungMitarbeiterStundeByMitarbeiter = EinteilungMitarbeiterStunde.ToLookup(x => x.Mitarbeiter);
                }
                return einteilungMitarbeiterStundeByMitarbeiter;
            }
        }

        /// <summary>
        /// All employee day assignments in this node which have the same date.
        /// </summary>
        public List<BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTag {
            get {
                if (einteilungMitarbeiterTag == null) {
                    einteilungMitarbeiterTag = Parent.EinteilungMitarbeiterTag[Date].ToList();
                }
                return einteilungMitarbeiterTag;
            }
        }

        public ILookup<BOFiliale, BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTagByFiliale {
            get {
                if (einteilungMitarbeiterTagByFiliale == null) {
                    // Day assignments are grouped by the employee's parent branch, not by an
                    // assignment's department as hour assignments are, so an employee working
                    // elsewhere that day is counted under the home branch.
                    einteilungMitarbeiterTagByFiliale = EinteilungMitarbeiterTag.ToLookup(x => x.Mitarbeiter.ParentFiliale);
                }
                return einteilungMitarbeiterTagByFiliale;
            }
        }

        public ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTagByMitarbeiter {
            get {
                if (einteilungMitarbeiterTagByMitarbeiter == null) {
                    einteilungMitarbeiterTagByMitarbeiter = EinteilungMitarbeiterTag.ToLookup(x => x.Mitarbeiter);
                }
                return einteilungMitarbeiterTagByMitarbeiter;
            }
        }

        public ILookup<BOMitarbeiter, BOEinteilung_mitarbeiter_training> EinteilungMitarbeiterTrainingByMitarbeiter {
            get {
                if (einteilungMitarbeiterTraining == null) {
                    einteilungMitarbeiterTraining = Parent.EinteilungMitarbeiterTraining[Date].ToLookup(x => x.Mitarbeiter);
                }
                return einteilungMitarbeiterTraining;
            }
        }

        public IEnumerable<BOFeiertag> Feiertage {
            get {
                if (feiertage == null) {
                    // Fetched once for the date and kept as returned, without being copied to a
                    // list.
                    feiertage = BOFeiertag.getFeiertage(Date);
                }
                return feiertage;
            }
        }

        public List<BOMitarbeiterumsatz> Mitarbeiterumsatz {
            get {
                if (mitarbeiterumsatz == null) {
                    mitarbeiterumsatz = Parent.Mitarbeiterumsatz[Date].ToList();
                }
                return mitarbeiterumsatz;
            }
        }

        public ILookup<BOFiliale, BOMitarbeiterumsatz> MitarbeiterumsatzByFiliale {
            get {
                if (mitarbeiterumsatzByFiliale == null) {
                    mitarbeiterumsatzByFiliale = Mitarbeiterumsatz.ToLookup(x => x.ParentFiliale);
                }
                return mitarbeiterumsatzByFiliale;
            }
        }

        public ILookup<BOMitarbeiter, BOMitarbeiterumsatz> MitarbeiterumsatzByMitarbeiter {
            get {
                if (mitarbeiterumsatzByMitarbeiter == null) {
                    mitarbeiterumsatzByMitarbeiter = Mitarbeiterumsatz.ToLookup(x => x.Mitarbeiter);
                }
                return mitarbeiterumsatzByMitarbeiter;
            }
        }

        /// <summary>
        /// The parent of this node, i.e. usually the tree node of the user.
        /// </summary>
        public ScheduleTreeRoot Parent { get; private set; }

        /// <summary>
        /// Calculated number of credited hours.
        /// </summary>
        public decimal StundenAngerechnet {
            get {
                // -1 marks "not yet computed"; a real sum of -1 would be recomputed on every read,
                // and the value never refreshes once set, so the node reflects the data of its
                // first access.
                if (stundenAngerechnet == -1) {
                    // Credited hours from hour assignments and day assignments are added together.
                    stundenAngerechnet = EinteilungMitarbeiterStunde.Sum(x => x.StundenAngerechnet)
                                         + EinteilungMitarbeiterTag.Sum(x => x.StundenAngerechnet);
                }
                return stundenAngerechnet;
            }
        }

        /// <summary>
        /// Calculated number of credited hours.
        /// </summary>
        public decimal StundenDauerAngerechnetMitHauptstatus {
            get {
                if (stundenDauerAngerechnetMitHauptstatus == -1) {
                    // Only hours whose status is a main status and credited count here; this total
                    // is the divisor for turnover per hour.
                    stundenDauerAngerechnetMitHauptstatus = EinteilungMitarbeiterStunde.Where(x => x.Status.Hauptstatus && x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetMitHauptstatus;
            }
        }

        /// <summary>
        /// Calculated number of credited hours for "Leistungszeit".
        /// </summary>
        public decimal StundenDauerAngerechnetLeistungszeit {
            get {
                if (stundenDauerAngerechnetLeistungszeit == -1) {
                    // Only credited hours whose status is performance time count; this is
                    // subtracted from the planned budget.
                    stundenDauerAngerechnetLeistungszeit = EinteilungMitarbeiterStunde.Where(x => x.Status.Leistungszeit && x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetLeistungszeit;
            }
        }

        /// <summary>
        /// Planned department hours minus credited performance-time hours; negative when more
        /// performance time was credited than planned.
        /// </summary>
        public decimal OffenesStundenBudget => StundenGeplant - StundenDauerAngerechnetLeistungszeit;

        /// <summary>
        /// Calculated number of planned hours.
        /// </summary>
        public decimal StundenGeplant {
            get {
                if (stundenGeplant == -1) {
                    stundenGeplant = EinteilungAbteilung.Sum(x => x.Planstunden);
                }
                return stundenGeplant;
            }
        }

        /// <summary>
        /// Calculated number of normal hours.
        /// </summary>
        public decimal StundenNormal {
            get {
                if (stundenNormal == -1) {
                    // Normal hours come from a range whose start and end are both this date.
                    stundenNormal = BONormalstunden.GetNormalstundenFuerZeitraum(Parent.Datasource, Date, Date, true);
                }
                return stundenNormal;
            }
        }

        /// <summary>
        /// Calculated number of achieved turnover.
        /// </summary>
        public decimal UmsatzErreicht {
            get {
                if (umsatzErreicht == -1) {
                    umsatzErreicht = EinteilungFiliale.Sum(x => x.UmsatzErreicht);
                }
                return umsatzErreicht;
            }
        }

        /// <summary>
        /// Calculated number of expected turnover.
        /// </summary>
        public decimal UmsatzErwartet {
            get {
                if (umsatzErwartet == -1) {
                    // A department's expected turnover wins only when positive; zero or negative
                    // falls back to its planned turnover. Example: expected 0 and plan 500 adds
                    // 500.
                    umsatzErwartet = EinteilungAbteilung.Sum(x => x.UmsatzErwartet > 0 ? x.UmsatzErwartet : x.UmsatzPlan);
                }
                return umsatzErwartet;
            }
        }

        /// <summary>
        /// Calculated turnover per hour.
        /// </summary>
        public decimal UmsatzProStunde {
            get {
                // Turnover is divided only by hours whose status is both a main status and
                // credited; with no such hours the rate is 0 instead of a division by zero.
                // Example: 1200 turnover over 8 hours gives 150 per hour.
                if (StundenDauerAngerechnetMitHauptstatus > 0.00m) {
                    return UmsatzErreicht / StundenDauerAngerechnetMitHauptstatus;
                }
                return 0;
            }
        }

        /// <summary>
        /// Urlaubstunden an diesem Datum neu entstanden
        /// </summary>
        public decimal UrlaubStundeNeuanspruchDate {
            get {
                if (urlaubStundeNeuanspruchDate == -1) {
                    // Vacation hours newly earned on this date, summed over all active employees
                    // of the data source, not only employees under the visible branches.
                    urlaubStundeNeuanspruchDate = AktiveMitarbeiter.Sum(x => UrlaubsanspruchStunden.getUrlaubAnspruchNeuEntstehung(Date, x));
                }
                return urlaubStundeNeuanspruchDate;
            }
        }

        /// <summary>
        /// Genutzte Urlaubstunden am Datum
        /// </summary>
        public decimal UrlaubStundeVerbrauchtDate {
            get {
                if (urlaubStundeVerbrauchtDate == -1) {
                    urlaubStundeVerbrauchtDate = UrlaubsanspruchStunden.getUrlaubStundenVerbraucht(EinteilungMitarbeiterTag, EinteilungMitarbeiterStunde);
                }
                return urlaubStundeVerbrauchtDate;
            }
        }

        /// <summary>
        /// Urlaubstage an diesem Datum neu entstanden
        /// </summary>
        public decimal UrlaubTagNeuanspruchDate {
            get {
                if (urlaubTagNeuanspruchDate == -1) {
                    // Newly earned vacation days are summed over all active employees of the data
                    // source, like the hours above.
                    urlaubTagNeuanspruchDate = AktiveMitarbeiter.Sum(x => UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(Date, x));
                }
                return urlaubTagNeuanspruchDate;
            }
        }

        /// <summary>
        /// Genutzte Urlaubstage am Datum
        /// </summary>
        public decimal UrlaubTagVerbrauchtDate {
            get {
                if (urlaubTagVerbrauchtDate == -1) {
                    urlaubTagVerbrauchtDate = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(EinteilungMitarbeiterTag, EinteilungMitarbeiterStunde);
                }
                return urlaubTagVerbrauchtDate;
            }
        }

        public ILookup<BOMitarbeiter, BOZeitaufzeichnung> Zeitaufzeichnung {
            get {
                if (zeitaufzeichnung == null) {
                    zeitaufzeichnung = Parent.Zeitaufzeichnung[Date].ToLookup(x => x.Mitarbeiter);
                }
                return zeitaufzeichnung;
            }
        }

        public ILookup<BOMitarbeiter, BOZeitstempel> Zeitstempel {
            get {
                if (zeitstempel == null) {
                    zeitstempel = Parent.Zeitstempel[Date].ToLookup(x => x.Mitarbeiter);
                }
                return zeitstempel;
            }
        }

        public ILookup<BOMitarbeiter, BOKundenTerminBuchung> KundenTerminBuchung {
            get {
                if (kundenTerminBuchung == null) {
                    kundenTerminBuchung = Parent.KundenTerminBuchung[Date].ToLookup(x => x.Mitarbeiter);
                }
                return kundenTerminBuchung;
            }
        }

        public List<BOZeitstempel> ZeitstempelOffenUnvollstaendige {
            get {
                if (zeitstempelOffenUnvollstaendige == null) {
                    // An employee can appear under several departments or branches, so nodes are
                    // grouped by employee and only the first is taken, so each person's open
                    // stamps are counted once.
                    zeitstempelOffenUnvollstaendige = getSubEmployeeNodes().GroupBy(x => x.Employee)
                        .Select(x => x.First())
                        .SelectMany(x => x.ZeitstempelOffenUnvollstaendigeLvlDate).ToList();
                }
                return zeitstempelOffenUnvollstaendige;
            }
        }

        public List<PausenpruefungKorrektur> PausenpruefungKorrekturAnwesenheitOffen {
            get {
                if (pausenpruefungKorrekturAnwesenheitOffen == null) {
                    // Correction proposals count as open only while the employee's time comparison
                    // for the date is not yet closed; one entry per employee, the first node
                    // found.
                    pausenpruefungKorrekturAnwesenheitOffen = getSubEmployeeNodes().GroupBy(x => x.Employee)
                        .Select(x => x.First()).Where(x => x.PausenpruefungAnwesenheit.KorrekturVorschlaege != null && x.ZeitvergleichAbgeschlossenLvlDate == null)
                        .Select(x => x.PausenpruefungAnwesenheit.KorrekturVorschlaege).ToList();
                }
                return pausenpruefungKorrekturAnwesenheitOffen;
            }
        }

        public ILookup<BOMitarbeiter, ZeitvergleichAbgeschlossen> ZeitvergleicheAbgeschlossen {
            get {
                if (zeitvergleicheAbgeschlossen == null) {
                    zeitvergleicheAbgeschlossen = Parent.ZeitvergleicheAbgeschlossen[Date].ToLookup(x => x.Mitarbeiter);
                }
                return zeitvergleicheAbgeschlossen;
            }
        }

        public List<SollIstZeitvergleichElement> ZeitvergleicheOffen {
            get {
                if (zeitvergleicheOffen == null) {
                    // One open comparison per employee whose comparison for this date is not
                    // closed; duplicate nodes for the same employee are dropped by taking the
                    // first.
                    zeitvergleicheOffen = getSubEmployeeNodes().GroupBy(x => x.Employee)
                        .Select(x => x.First())
                        .Where(x => x.ZeitvergleichAbgeschlossenLvlDate == null)
                        .Select(x => x.ZeitvergleichLvlDate).ToList();
                }
                return zeitvergleicheOffen;
            }
        }

        /// <summary>
        /// Compares different instances of this class.
        /// </summary>
        /// <param name="other">The node to compare with this node.</param>
        /// <returns>If the same object is given, zero is returned.</returns>
        public int CompareTo(ScheduleTreeNodeDate other) {
            // Nodes are ordered by date only; two nodes for the same date compare equal.
            return Date.CompareTo(other.Date);
        }

        /// <summary>
        /// Gets an existing node or creates a new one and gets it, if none exists for the organisation unit given.
        /// </summary>
        /// <param name="pAgency">The organisation unit to get or create the node for.</param>
        /// <returns>Returns an existing node or a new one for the organisation unit given if none exists, yet.</returns>
        public ScheduleTreeNodeAgency getOrCreate(BOFiliale pAgency) {
            // Creates the branch node on first request, so each branch has at most one node per
            // date.
            if (!Subnodes.ContainsKey(pAgency)) {
                Subnodes.Add(pAgency, new ScheduleTreeNodeAgency(this, pAgency));
            }

            return Subnodes[pAgency];
        }

        /// <summary>
        /// Returns all employee nodes of this node and all subnodes.
        /// </summary>
        /// <returns>Returns an enumeration of all employee nodes.</returns>
        public IEnumerable<ScheduleTreeNodeEmployee> getSubEmployeeNodes() {
            // Walks branch, department and employee levels in the sorted branch order; an employee
            // under several departments appears once for each.
            List<ScheduleTreeNodeEmployee> col = new List<ScheduleTreeNodeEmployee>();

            foreach (ScheduleTreeNodeAgency a in getSubnodes()) {
                foreach (ScheduleTreeNodeDepartment d in a.getSubnodes()) {
                    foreach (ScheduleTreeNodeEmployee e in d.getSubnodes()) {
                        col.Add(e);
                    }
                }
            }

            return col;
        }

        /// <summary>
        /// Gets an enumeration of the organisation unit nodes of this node, ordered.
        /// </summary>
        /// <returns>Returns an ordered enumeration of the organisation unit nodes.</returns>
        public IEnumerable<ScheduleTreeNodeAgency> getSubnodes() {
            // Relies on the branch node's own ordering.
            return Subnodes.Values.OrderBy(x => x);
        }

        /// <summary>
        /// True as soon as any branch node contains the employee; the flag is passed on to the
        /// branch checks.
        /// </summary>
        internal bool Contains(BOMitarbeiter pEmployee, bool pWhenOnlyVisible) {
            foreach (ScheduleTreeNodeAgency agency in Subnodes.Values) {
                if (agency.Contains(pEmployee, pWhenOnlyVisible)) {
                    return true;
                }
            }

            return false;
        }

        internal bool Contains(BOFiliale pAgency, BOMitarbeiter pEmployee, bool pWhenOnlyVisible) {
            // Checks the key first so an unknown branch returns false instead of throwing.
            return Subnodes.ContainsKey(pAgency) && Subnodes[pAgency].Contains(pEmployee, pWhenOnlyVisible);
        }

        /// <summary>
        /// True only if a node for the branch was already created through getOrCreate.
        /// </summary>
        internal bool Contains(BOFiliale pAgency) {
            return Subnodes.ContainsKey(pAgency);
        }
    }
}
