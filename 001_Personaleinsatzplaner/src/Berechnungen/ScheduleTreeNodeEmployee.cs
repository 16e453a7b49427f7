/*
 * Holds one employee's data for one department node of a schedule tree and derives that employee's
 * figures from it: planned hours, credited hours, revenue ratios, receipts, vacation, timestamps
 * and break checks. Data comes from the indexers of three ancestor nodes. Parent is the department
 * node. Parent.Parent feeds the properties suffixed LvlAgency, and Parent.Parent.Parent feeds
 * those suffixed LvlDate. Each property computes its value on first read and caches it in a
 * private field, with null or -1 meaning "not yet computed". The node never refreshes a cached
 * value, so any data changed after the first read is not reflected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Sorting a list of these nodes orders them by employee, using the department node's
    /// EmployeeComparer. Everything else here is a per-employee cache around the ancestor nodes'
    /// data.
    /// </summary>
    public class ScheduleTreeNodeEmployee : IComparable<ScheduleTreeNodeEmployee>
    {
        /// <summary>
        /// Taken from the department node on every read rather than stored, so a node always
        /// reports the same date as its parent.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return Parent.Date;
            }
        }

        public Tools.Time.Week Week
        {
            get
            {
                return Parent.Week;
            }
        }

        /// <summary>
        /// Plain flag with no logic behind it; nothing in this class reads it.
        /// </summary>
        public bool Displayed { get; set; }

        /// <summary>
        /// Lazily built break check over the planned hour entries for the day. It reuses the sorted
        /// list from EinteilungMitarbeiterStundeLvlDate_SortedByTime, so it sees the same order as
        /// the other date-level figures.
        /// </summary>
        private Pausenpruefung pausenpruefungPlanzeit;
        public Pausenpruefung PausenpruefungPlanzeit
        {
            get
            {
                if (pausenpruefungPlanzeit == null)
                {
                     pausenpruefungPlanzeit = new PausenpruefungEinteilungen(this.EinteilungMitarbeiterStundeLvlDate_SortedByTime, Employee.Beschaeftigungstyp, Date); 
                }
                return pausenpruefungPlanzeit;
            }
        }
        /// <summary>
        /// Break check over actual attendance. When the employee's
        /// ZeitstempelRegelung.Pausenpruefung is false, the check gets an empty recording list
        /// instead of the day's recordings, so it has nothing to evaluate.
        /// </summary>
        private Pausenpruefung pausenpruefungAnwesenheit;
        public Pausenpruefung PausenpruefungAnwesenheit
        {
            get
            {

                if (pausenpruefungAnwesenheit == null)
                {
                    pausenpruefungAnwesenheit = new PausenpruefungAnwesenheiten(Employee.ZeitstempelRegelung.Pausenpruefung ? ZeitaufzeichnungLvlDate_SortedByTime : new List<BOZeitaufzeichnung>(), Employee.Beschaeftigungstyp, Date);
                }
                return pausenpruefungAnwesenheit;
            }
        }

        /// <summary>
        /// True when the planned entry with the latest start ends after the employment type's
        /// SpaetesterStop. Only that one entry is checked, not the entry with the latest stop. With
        /// no entries the stop falls back to 0, which is not greater than a non-negative
        /// SpaetesterStop, so an empty day gives false.
        /// </summary>
        public bool NachtarbeitUnterlaubtAbends
        {
            get
            {
                // The list is sorted by Startzeit, so LastOrDefault is the entry that starts last,
                // or null on an empty day.
                var lastEinteilungByTime = EinteilungMitarbeiterStundeLvlDate_SortedByTime.LastOrDefault();
                if ((lastEinteilungByTime?.Stopzeit ?? 0) > Employee.Beschaeftigungstyp.SpaetesterStop)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// True when the earliest-starting planned entry begins before the employment type's
        /// FruehesterStart. An empty day falls back to 24, which is not below any FruehesterStart
        /// up to 24, so it yields false. For example, a first start of 5.5 against a
        /// FruehesterStart of 6 gives true.
        /// </summary>
        public bool NachtarbeitUnterlaubtMorgens
        {
            get
            {
                var firstEinteilungByTime = EinteilungMitarbeiterStundeLvlDate_SortedByTime.FirstOrDefault();
                if ((firstEinteilungByTime?.Startzeit ?? 24) < Employee.Beschaeftigungstyp.FruehesterStart)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Task assignments for this employee from the grandparent node, ordered by the task's
        /// Kuerzel. They are sorted once on first read and then served from the cache.
        /// </summary>
        private List<BOEinteilungMitarbeiterAufgabe> einteilungMitarbeiterAufgabeLvlAgency;
        public List<BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabeLvlAgency
        {
            get
            {
                if (einteilungMitarbeiterAufgabeLvlAgency == null)
                {
                    einteilungMitarbeiterAufgabeLvlAgency = Parent.Parent.EinteilungMitarbeiterAufgabeByMitarbeiter[Employee].OrderBy(
                        x => x.Aufgabe.Kuerzel
                    ).ToList();
                }
                return einteilungMitarbeiterAufgabeLvlAgency;
            }
        }

        /// <summary>
        /// Same as the agency-level list, but read from the great-grandparent node's index.
        /// </summary>
        private List<BOEinteilungMitarbeiterAufgabe> einteilungMitarbeiterAufgabeLvlDate;
        public List<BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabeLvlDate
        {
            get
            {
                if (einteilungMitarbeiterAufgabeLvlDate == null)
                {
                    einteilungMitarbeiterAufgabeLvlDate = Parent.Parent.Parent.EinteilungMitarbeiterAufgabeByMitarbeiter[Employee].OrderBy(
                        x => x.Aufgabe.Kuerzel
                    ).ToList();
                }
                return einteilungMitarbeiterAufgabeLvlDate;
            }
        }

        /// <summary>
        /// The list field, not the single item, marks that loading has happened. A day with no
        /// description therefore caches null once instead of querying the index again on every
        /// read.
        /// </summary>
        private BOEinteilungMitarbeiterBeschreibung einteilungMitarbeiterBeschreibung;
        private List<BOEinteilungMitarbeiterBeschreibung> einteilungMitarbeiterBeschreibungList;
        public BOEinteilungMitarbeiterBeschreibung EinteilungMitarbeiterBeschreibungLvlDate
        {
            get
            {
                // Checks the list rather than einteilungMitarbeiterBeschreibung, so a null first
                // element still counts as loaded.
                if (einteilungMitarbeiterBeschreibungList == null)
                {
                    einteilungMitarbeiterBeschreibungList = Parent.Parent.Parent.EinteilungMitarbeiterBeschreibungByMitarbeiter[Employee].ToList();
                    einteilungMitarbeiterBeschreibung = einteilungMitarbeiterBeschreibungList.FirstOrDefault();
                }
                return einteilungMitarbeiterBeschreibung;
            }
        }

        /// <summary>
        /// Unsorted copy of the grandparent node's hour entries for this employee. It is used for
        /// the agency-level hour sums.
        /// </summary>
        private List<BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeAgency; 
        public List<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeLvlAgency
        { 
            get
            {
                if (einteilungMitarbeiterStundeAgency == null)
                {
                    einteilungMitarbeiterStundeAgency = Parent.Parent.EinteilungMitarbeiterStundeByMitarbeiter[Employee].ToList();
                }
                return einteilungMitarbeiterStundeAgency;
            }
        }
        /// <summary>
        /// Date-level hour entries ordered by Startzeit. Most date-level figures, the break check,
        /// the night-work checks, vacation usage and the time comparison read this one cached list,
        /// so they all share the same order and contents.
        /// </summary>
        private List<BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeDate; 
        public List<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeLvlDate_SortedByTime
        {
            get
            {
                if (einteilungMitarbeiterStundeDate == null)
                {
                    einteilungMitarbeiterStundeDate = Parent.Parent.Parent.EinteilungMitarbeiterStundeByMitarbeiter[Employee].OrderBy(x => x.Startzeit).ToList();
                }
                return einteilungMitarbeiterStundeDate;
            }
        }

        /// <summary>
        /// Department-level hour entries from the direct parent, ordered by Startzeit. They feed
        /// the department-level hour sums and, through those, the revenue targets.
        /// </summary>
        private List<BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStunde;
        public List<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeLvlDepartment_SortedByTime
        {
            get
            {
                if (einteilungMitarbeiterStunde == null)
                {
                    einteilungMitarbeiterStunde = Parent.EinteilungMitarbeiterStundeByMitarbeiter[Employee].OrderBy(x => x.Startzeit).ToList();
                }
                return einteilungMitarbeiterStunde;
            }
        }

        /// <summary>
        /// Maps the lower-cased first character of a status key code to the summed duration for
        /// that character. Hour entries are first grouped by the full TastenKuerzel. The day entry,
        /// if any, adds one more pair with its GetStundenDauer. All pairs are then regrouped by
        /// character, so each key holds a single total.
        /// </summary>
        public ILookup<char, decimal> SummeDauerJeStatusKuerzel
        {
            get
            {
                if(summeDauerJeStatusKuerzel==null)
                {
                    // Grouping by the whole code and keying by its first character can give two
                    // pairs with the same key. For example, codes "A" with 2.5h and "a" with 1.5h
                    // become two 'a' pairs. The regrouping below merges them. An empty
                    // TastenKuerzel would make First() throw.
                    var SummeDauerJeStatusKuerzelFromEinteilungStunden = EinteilungMitarbeiterStundeLvlDate_SortedByTime.GroupBy(
                        x => x.Status.TastenKuerzel
                    ).Select(
                        x => (
                            key: x.Key.ToLower().First()
                            ,val: x.Sum(
                                y => y.StundenDauer
                            )
                        )
                    );
                    // Wraps the possibly null day entry in a one-element list, so a missing entry
                    // adds nothing instead of needing a separate branch.
                    var SummeDauerJeStatusKuerzelFromEinteilungTag = new List<BOEinteilungMitarbeiterTag>{ EinteilungMitarbeiterTagLvlDate }.Where(
                        x => x != null
                    ).Select(
                        x => (
                            key: x.Status.TastenKuerzel.ToLower().First()
                            ,val: x.GetStundenDauer()
                        )
                    );
                    // Continuing the example, a day entry coded "A" worth 8h joins the two 'a'
                    // pairs. The lookup then holds the single value 12 under 'a'.
                    summeDauerJeStatusKuerzel = SummeDauerJeStatusKuerzelFromEinteilungStunden.Concat(
                        SummeDauerJeStatusKuerzelFromEinteilungTag
                    ).GroupBy(
                        x => x.key
                    ).ToLookup(
                        x => x.Key
                        ,x => x.Sum(
                                y => y.val
                            )
                    );
                }
                return summeDauerJeStatusKuerzel;
            }
        }
        private ILookup<char, decimal> summeDauerJeStatusKuerzel;

        /// <summary>
        /// Adds the totals for every character in the string. A character not in the lookup
        /// contributes 0, because an ILookup returns an empty sequence for a missing key. Keys are
        /// lower case, so upper-case letters in the argument find nothing. A repeated letter is
        /// counted twice, so "ab" sums the totals for 'a' and 'b'.
        /// </summary>
        public decimal SummeDauerMultipleStatusKuerzelGet(string mehrereKuerzel)
        {
            return mehrereKuerzel.Sum(
                x => this.SummeDauerJeStatusKuerzel[x].Sum(
                    y => y
                )
            );
        }

        /// <summary>
        /// Public and static, so a change affects every node. Each attendance recording is widened
        /// by this amount on both sides before a timestamp is tested against it in
        /// ZeitstempelUnvollstaendigeLvlDate.
        /// </summary>
        public static decimal zeitstempelmargin = 0.02M;

        /// <summary>
        /// Every decimal cache below starts at -1, meaning "not computed". A getter recomputes
        /// whenever its field still holds -1, including when the computed value itself is -1.
        /// </summary>
        private decimal stundenAngerechnetDate = -1;
        private decimal stundenDauerAngerechnetMitHauptstatus = -1;
        private decimal stundenDauerAngerechnetLeistungszeit = -1;
        private decimal stundenDauerAngerechnetMitHauptstatusAgency = -1;
        private decimal stundenDauerAngerechnetMitHauptstatusDate = -1;
        private decimal stundenDauerFaktor2Date = -1;
        private decimal stundenDauerLeistungszeitDate = -1;
        private decimal umsatzBerechnetAufIst = -1;
        private decimal umsatzBerechnetAufPraemie = -1;
        private decimal umsatzErreicht = -1;
        private decimal umsatzErreichtAgency = -1;
        private decimal umsatzErreichtDate = -1;
        private decimal umsatzFuerIst = -1;
        private decimal umsatzFuerPraemie = -1;
        private decimal umsatzFuerPraemieDate = -1;
        private decimal umsatzProStundeAgency = -1;
        private decimal umsatzProBonDepartment = -1;
        private decimal bonsProStundeDepartment = -1;
        private decimal bonsDepartment = -1;
        private decimal urlaubStundenNeuanspruchDate = -1;
        private decimal urlaubStundenVerbrauchtDate = -1;
        private decimal urlaubTageNeuanspruchDate = -1;
        private decimal urlaubTageVerbrauchtDate = -1;
        private decimal workingAgreemntHoursDate = -1;
        private decimal zuschlaegeTagWochenGrenzueberschreitung = -1;


        /// <summary>
        /// Only stores the parent and employee. All data is fetched lazily on first access, so the
        /// ancestor chain and its indexers must be ready before any property is read.
        /// </summary>
        public ScheduleTreeNodeEmployee(ScheduleTreeNodeDepartment pParent, BOMitarbeiter pEmployee)
        {
            Parent = pParent;
            Employee = pEmployee;
        }

        /// <summary>
        /// True only when the node's date is today and the current time, converted to a decimal
        /// hour, lies between the Startzeit and Stopzeit of some planned entry. The result is
        /// cached in a nullable bool, so a node kept across a shift boundary keeps its first
        /// answer.
        /// </summary>
        public bool IsCurrentlyHere
        {
            get
            {
                if (isCurrentlyHere == null)
                {
                    isCurrentlyHere =
                        Date == System.DateTime.Now.Date
                        && (
                            EinteilungMitarbeiterStundeLvlDate_SortedByTime.Any(
                                t => Tools.Time.Hour.convertDateTimeToDecimal(System.DateTime.Now).IsBetweenII(
                                    t.Startzeit,
                                    t.Stopzeit)
                                )
                        );
                }

                return (bool)isCurrentlyHere;
            }
        }

        private bool? isCurrentlyHere;

        /// <summary>
        /// Afternoon preference from BOEinteilungMitarbeiterBeschreibung.GetPraeferenz. It gets the
        /// employee, the date and the date-level description, which may be null. It differs from
        /// the morning preference only in the numeric argument it passes.
        /// </summary>
        public PraeferenzAuswahl MitarbeiterPraeferenzNachmittag
        {
            get
            {
                if (mitarbeiterPraeferenzNachmittag == null)
                {
                    // Cached when non-null. If GetPraeferenz returns null, the call is repeated on
                    // each read.
                    mitarbeiterPraeferenzNachmittag =
                        BOEinteilungMitarbeiterBeschreibung.GetPraeferenz(Employee, Date,
                            EinteilungMitarbeiterBeschreibungLvlDate,
                            13
                        );
                }
                return mitarbeiterPraeferenzNachmittag;
            }
        }
        private PraeferenzAuswahl mitarbeiterPraeferenzNachmittag;

        public PraeferenzAuswahl MitarbeiterPraeferenzVormittag
        {
            get
            {
                if (mitarbeiterPraeferenzVormittag == null)
                {
                    mitarbeiterPraeferenzVormittag =
                        BOEinteilungMitarbeiterBeschreibung.GetPraeferenz(Employee, Date,
                            EinteilungMitarbeiterBeschreibungLvlDate,
                            11
                        );
                }
                return mitarbeiterPraeferenzVormittag;
            }
        }
        private PraeferenzAuswahl mitarbeiterPraeferenzVormittag;
        
        /// <summary>
        /// Revenue records for this employee from the grandparent node; they feed
        /// UmsatzErreichtLvlAgency.
        /// </summary>
        private List<BOMitarbeiterumsatz> mitarbeiterumsatzAgency;
        public List<BOMitarbeiterumsatz> MitarbeiterumsatzLvlAgency
        {
            get
            {
                if (mitarbeiterumsatzAgency == null)
                {
                    mitarbeiterumsatzAgency = Parent.Parent.MitarbeiterumsatzByMitarbeiter[Employee].ToList();
                }
                return mitarbeiterumsatzAgency;
            }
        }

        /// <summary>
        /// Revenue records from the great-grandparent node; they are summed into revenue, parts and
        /// receipts for the date.
        /// </summary>
        private List<BOMitarbeiterumsatz> mitarbeiterumsatzDate;
        public List<BOMitarbeiterumsatz> MitarbeiterumsatzLvlDate
        {
            get
            {
                if (mitarbeiterumsatzDate == null)
                {
                    mitarbeiterumsatzDate = Parent.Parent.Parent.MitarbeiterumsatzByMitarbeiter[Employee].ToList();
                }
                return mitarbeiterumsatzDate;
            }
        }

        /// <summary>
        /// Department-level revenue is a single record, the first from the parent's index. As with
        /// the description, the list field marks loading, so a missing record caches as null and
        /// the dependent figures fall back to 0.
        /// </summary>
        private BOMitarbeiterumsatz mitarbeiterumsatz;
        private IEnumerable<BOMitarbeiterumsatz> mitarbeiterumsatzList;
        public BOMitarbeiterumsatz MitarbeiterumsatzLvlDepartment
        {
            get
            {
                if (mitarbeiterumsatzList == null)
                {
                    mitarbeiterumsatzList = Parent.MitarbeiterumsatzByMitarbeiter[Employee].ToList();
                    mitarbeiterumsatz = mitarbeiterumsatzList.FirstOrDefault();
                }
                return mitarbeiterumsatz;
            }
        }

        public BOMitarbeiter Employee { get; private set; }

        public ScheduleTreeNodeDepartment Parent { get; private set; }

        /// <summary>
        /// Credited hours for the date: the sum of StundenAngerechnet over the hour entries plus
        /// the day entry's StundenAngerechnet when a day entry exists. For example, entries of 4
        /// and 3.5 hours plus a day entry of 0 give 7.5.
        /// </summary>
        public decimal StundenAngerechnetLvlDate
        {
            get
            {
                if (this.stundenAngerechnetDate == -1)
                {
                    this.stundenAngerechnetDate = EinteilungMitarbeiterStundeLvlDate_SortedByTime.Sum(x => x.StundenAngerechnet);

                    if (EinteilungMitarbeiterTagLvlDate != null)
                        this.stundenAngerechnetDate += EinteilungMitarbeiterTagLvlDate.StundenAngerechnet;
                }
                return this.stundenAngerechnetDate;
            }
        }


        /// <summary>
        /// Sums StundenDauer over the grandparent node's entries whose status is both Hauptstatus
        /// and StundenWerdenAngerechnet. It is the divisor for UmsatzProStundeLvlAgency.
        /// </summary>
        public decimal StundenDauerAngerechnetMitHauptstatusLvlAgency
        {
            get
            {
                if (stundenDauerAngerechnetMitHauptstatusAgency == -1)
                {
                    stundenDauerAngerechnetMitHauptstatusAgency = EinteilungMitarbeiterStundeLvlAgency.Where(x => x.Status.Hauptstatus && x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetMitHauptstatusAgency;
            }
        }
        /// <summary>
        /// The same filter over the date-level entries. It is the basis for
        /// UmsatzFuerPraemieLvlDate.
        /// </summary>
        public decimal StundenDauerAngerechnetMitHauptstatusLvlDate
        {
            get
            {
                if (stundenDauerAngerechnetMitHauptstatusDate == -1)
                {
                    stundenDauerAngerechnetMitHauptstatusDate = EinteilungMitarbeiterStundeLvlDate_SortedByTime.Where(x => x.Status.Hauptstatus && x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetMitHauptstatusDate;
            }
        }
        /// <summary>
        /// The same filter over the department-level entries. It drives UmsatzFuerIst,
        /// UmsatzFuerPraemie and receipts per hour at department level.
        /// </summary>
        public decimal StundenDauerAngerechnetMitHauptstatusLvlDepartment
        {
            get
            {
                if (stundenDauerAngerechnetMitHauptstatus == -1)
                {
                    stundenDauerAngerechnetMitHauptstatus =
                            EinteilungMitarbeiterStundeLvlDepartment_SortedByTime.Where(
                                x => x.Status.Hauptstatus
                                    && x.Status.StundenWerdenAngerechnet
                                ).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetMitHauptstatus;
            }
        }
        /// <summary>
        /// Department hours whose status is Leistungszeit and credited; Hauptstatus plays no part
        /// here.
        /// </summary>
        public decimal StundenDauerAngerechnetLeistungszeitLvlDepartment
        {
            get
            {
                if (stundenDauerAngerechnetLeistungszeit == -1)
                {
                    stundenDauerAngerechnetLeistungszeit = EinteilungMitarbeiterStundeLvlDepartment_SortedByTime.Where(x => x.Status.Leistungszeit && x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetLeistungszeit;
            }
        }



        /// <summary>
        /// Date-level duration of entries whose overtime type has Faktor exactly 2.
        /// </summary>
        public decimal StundenDauerFaktor2LvlDate
        {
            get
            {
                if (stundenDauerFaktor2Date == -1)
                {
                    stundenDauerFaktor2Date = EinteilungMitarbeiterStundeLvlDate_SortedByTime.Where(x => x.UeberstundenTyp.Faktor == 2).Sum(x => x.StundenDauer);
                }
                return stundenDauerFaktor2Date;
            }
        }
        /// <summary>
        /// Date-level duration of entries with a Leistungszeit status. Unlike the department
        /// variant, it does not also require StundenWerdenAngerechnet.
        /// </summary>
        public decimal StundenDauerLeistungszeitLvlDate
        {
            get
            {
                if (stundenDauerLeistungszeitDate == -1)
                {
                    stundenDauerLeistungszeitDate = EinteilungMitarbeiterStundeLvlDate_SortedByTime.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenDauer);
                }
                return stundenDauerLeistungszeitDate;
            }
        }
        /// <summary>
        /// Recomputed on every read from two cached values. For example, 9 credited hours against
        /// an agreement of 8 for that weekday gives 1, and 6 against 8 gives -2.
        /// </summary>
        public decimal StundenPlusMinusLvlDate 
        {
            get
            {
                return StundenAngerechnetLvlDate - WorkingAgreemntHoursLvlDate;
            }
        }
        /// <summary>
        /// Sum of ZuschlagTagWoche over the date-level hour entries.
        /// </summary>
        public decimal UeberstundenzuschlaegeLvlDate
        {
            get 
            {
                if (zuschlaegeTagWochenGrenzueberschreitung == -1)
                {
                    zuschlaegeTagWochenGrenzueberschreitung = EinteilungMitarbeiterStundeLvlDate_SortedByTime.Sum(x => x.ZuschlagTagWoche);
                }
                return zuschlaegeTagWochenGrenzueberschreitung;
            }
        }



        /// <summary>
        /// Relative gap between the scaled revenue target and the employee's own target. For
        /// example, 1000 / 400 - 1 gives 1.5. It is 0 when the own target is not positive, which
        /// also avoids dividing by zero.
        /// </summary>
        public decimal UmsatzBerechnetAufIstAbweichungLvlDepartment
        {
            get
            {
                if (UmsatzFuerIstLvlDepartment > 0)
                {
                    return UmsatzBerechnetAufIstLvlDepartment / UmsatzFuerIstLvlDepartment - 1;
                }
                return 0;
            }
        }
        /// <summary>
        /// Scales the department's expected revenue by this employee's share of the department
        /// target. For example, an own target of 400 out of a department UmsatzFuerIst of 2000,
        /// with an expected 5000, gives 400 / 2000 * 5000 = 1000. The guard checks only the
        /// employee's target, not the parent's divisor.
        /// </summary>
        public decimal UmsatzBerechnetAufIstLvlDepartment
        {
            get
            {
                if (umsatzBerechnetAufIst == -1)
                {
                    if (UmsatzFuerIstLvlDepartment > 0)
                    {
                        umsatzBerechnetAufIst =
                                UmsatzFuerIstLvlDepartment / Parent.UmsatzFuerIst * Parent.UmsatzErwartet;
                    }
                    else
                    {
                        umsatzBerechnetAufIst = 0;
                    }
                }
                return umsatzBerechnetAufIst;
            }
        }
        /// <summary>
        /// Same ratio as the actual-based deviation, but on the bonus-based figures; it is 0 when
        /// the bonus target is not positive.
        /// </summary>
        public decimal UmsatzBerechnetAufPraemieAbweichungLvlDepartment
        {
            get
            {
                if (UmsatzFuerPraemieLvlDepartment > 0)
                {
                    return UmsatzBerechnetAufPraemieLvlDepartment / UmsatzFuerPraemieLvlDepartment - 1;
                }
                return 0;
            }
        }
        /// <summary>
        /// Like UmsatzBerechnetAufIstLvlDepartment, but the share is taken from the bonus targets:
        /// own UmsatzFuerPraemie over the parent's UmsatzFuerPraemie, times UmsatzErwartet.
        /// </summary>
        public decimal UmsatzBerechnetAufPraemieLvlDepartment
        {
            get
            {
                if (umsatzBerechnetAufPraemie == -1)
                {
                    if (UmsatzFuerPraemieLvlDepartment > 0)
                    {
                        umsatzBerechnetAufPraemie =
                                UmsatzFuerPraemieLvlDepartment / Parent.UmsatzFuerPraemie * Parent.UmsatzErwartet;
                    }
                    else
                    {
                        umsatzBerechnetAufPraemie = 0;
                    }
                }
                return umsatzBerechnetAufPraemie;
            }
        }
        /// <summary>
        /// Sum of Umsatz over the agency-level revenue records; it is 0 when there are none.
        /// </summary>
        public decimal UmsatzErreichtLvlAgency
        {
            get 
            {
                if (umsatzErreichtAgency == -1)
                {
                    umsatzErreichtAgency = MitarbeiterumsatzLvlAgency.Sum(x => x.Umsatz);
                }
                return umsatzErreichtAgency;
            }
        }
        public decimal UmsatzErreichtLvlDate
        {
            get 
            {
                if (umsatzErreichtDate == -1)
                {
                    umsatzErreichtDate = MitarbeiterumsatzLvlDate.Sum(x => x.Umsatz);
                }
                return umsatzErreichtDate;
            }
        }
        /// <summary>
        /// Revenue of the single department-level record, or 0 when no record exists.
        /// </summary>
        public decimal UmsatzErreichtLvlDepartment
        {
            get
            {
                if (umsatzErreicht == -1)
                {
                    umsatzErreicht = MitarbeiterumsatzLvlDepartment != null ? MitarbeiterumsatzLvlDepartment.Umsatz : 0;
                }
                return umsatzErreicht;
            }
        }
        /// <summary>
        /// Receipt count of the department record, or 0 when there is none. A zero here makes
        /// UmsatzProBon and BonsProStunde fall to their zero branches or yield 0.
        /// </summary>
        public decimal BonsLvlDepartment
        {
            get
            {
                if (bonsDepartment == -1)
                {
                    bonsDepartment = MitarbeiterumsatzLvlDepartment != null ? MitarbeiterumsatzLvlDepartment.Bons : 0;
                }
                return bonsDepartment;
            }
        }
        /// <summary>
        /// Target revenue from department hours times the employee's IstStundenleistung. For
        /// example, 6 hours at 80 gives 480. Zero hours yield 0, which makes both actual-based
        /// figures above return 0.
        /// </summary>
        public decimal UmsatzFuerIstLvlDepartment
        {
            get
            {
                if (umsatzFuerIst == -1)
                {
                    umsatzFuerIst = StundenDauerAngerechnetMitHauptstatusLvlDepartment * Employee.IstStundenleistung;
                }
                return umsatzFuerIst;
            }
        }
        /// <summary>
        /// Date-level bonus threshold: the date's Hauptstatus credited hours times the working
        /// agreement's PraemieStundenleistungMinExkl. For example, 7 hours at 100 gives 700.
        /// </summary>
        public decimal UmsatzFuerPraemieLvlDate
        {
            get
            {
                if (umsatzFuerPraemieDate == -1)
                {
                    umsatzFuerPraemieDate = this.StundenDauerAngerechnetMitHauptstatusLvlDate * WorkingAgreemnt.PraemieStundenleistungMinExkl;
                }
                return umsatzFuerPraemieDate;
            }
        }
        /// <summary>
        /// The same threshold, but over department hours; this is the value the department bonus
        /// ratios divide by.
        /// </summary>
        public decimal UmsatzFuerPraemieLvlDepartment
        {
            get
            {
                if (umsatzFuerPraemie == -1)
                {
                    umsatzFuerPraemie = StundenDauerAngerechnetMitHauptstatusLvlDepartment * WorkingAgreemnt.PraemieStundenleistungMinExkl;
                }
                return umsatzFuerPraemie;
            }
        }
        /// <summary>
        /// Nullable int caches here, since Teile and Bons sum as integers. A computed 0 is still
        /// cached, unlike the -1 sentinel fields.
        /// </summary>
        private int? teileDate;
        public decimal TeileLvlDate
        {
            get
            {
                if (this.teileDate == null)
                {
                    this.teileDate = this.MitarbeiterumsatzLvlDate.Sum(x => x.Teile);
                }
                return (decimal)this.teileDate;
            }
        }
        private int? bonsDate;
        public decimal BonsLvlDate
        {
            get
            {
                if (bonsDate == null)
                {
                    bonsDate = this.MitarbeiterumsatzLvlDate.Sum(x => x.Bons);
                }
                return (decimal)bonsDate;
            }
        }
        /// <summary>
        /// Agency revenue per credited main-status hour. For example, 1200 over 8 hours gives 150.
        /// With no such hours it is 0 instead of a division by zero.
        /// </summary>
        public decimal UmsatzProStundeLvlAgency
        {
            get
            {
                if (umsatzProStundeAgency == -1)
                {
                    if (StundenDauerAngerechnetMitHauptstatusLvlAgency > 0)
                    {
                        umsatzProStundeAgency = UmsatzErreichtLvlAgency / StundenDauerAngerechnetMitHauptstatusLvlAgency;
                    }
                    else
                    {
                        umsatzProStundeAgency = 0;
                    }
                }
                return umsatzProStundeAgency;
            }
        }
        /// <summary>
        /// Department revenue per receipt. For example, 600 over 12 receipts gives 50. It is 0 when
        /// there are no receipts.
        /// </summary>
        public decimal UmsatzProBonLvlDepartment
        {
            get
            {
                if (umsatzProBonDepartment == -1)
                {
                    if (BonsLvlDepartment>0)
                    {
                        umsatzProBonDepartment = UmsatzErreichtLvlDepartment / BonsLvlDepartment;
                    }
                    else
                    {
                        umsatzProBonDepartment = 0;

                    }
                }
                return umsatzProBonDepartment;
            }
        }
        public decimal BonsProStundeLvlDepartment
        {
            get
            {
                if (bonsProStundeDepartment == -1)
                {
                    // Department receipts are divided by department hours. The guard checks the
                    // same department hours that serve as the divisor.
                    if (StundenDauerAngerechnetMitHauptstatusLvlDepartment > 0)
                    {
                        bonsProStundeDepartment = BonsLvlDepartment / StundenDauerAngerechnetMitHauptstatusLvlDepartment;
                    }
                    else
                    {
                        bonsProStundeDepartment = 0;
                    }
                }
                return bonsProStundeDepartment;
            }
        }
        /// <summary>
        /// Date-level parts per receipt. For example, 30 parts over 12 receipts gives 2.5. It is 0
        /// when there are no receipts, and the result is cached as a nullable decimal so 0 is not
        /// recomputed.
        /// </summary>
        private decimal? teileProBonLvlDate;
        public decimal TeileProBonLvlDate
        {
            get
            {
                if (teileProBonLvlDate == null)
                {
                    if (BonsLvlDate > 0)
                    {
                        teileProBonLvlDate = TeileLvlDate / BonsLvlDate;
                    }
                    else
                    {
                        teileProBonLvlDate = 0;
                    }
                }
                return (decimal)teileProBonLvlDate;
            }
        }

        /// <summary>
        /// Vacation hours newly earned on this date, delegated to UrlaubsanspruchStunden with the
        /// date and employee.
        /// </summary>
        public decimal UrlaubStundenNeuanspruchLvlDate
        {
            get
            {
                if (urlaubStundenNeuanspruchDate == -1)
                {
                    urlaubStundenNeuanspruchDate = UrlaubsanspruchStunden.getUrlaubAnspruchNeuEntstehung(Date, Employee);
                }
                return urlaubStundenNeuanspruchDate;
            }
        }
        /// <summary>
        /// Vacation hours used on this date, from the day entry (possibly null) and the sorted hour
        /// entries.
        /// </summary>
        public decimal UrlaubStundenVerbrauchtLvlDate
        {
            get
            {
                if (urlaubStundenVerbrauchtDate == -1)
                {
                    urlaubStundenVerbrauchtDate = UrlaubsanspruchStunden.getUrlaubStundenVerbraucht(EinteilungMitarbeiterTagLvlDate,EinteilungMitarbeiterStundeLvlDate_SortedByTime);
                }
                return urlaubStundenVerbrauchtDate;
            }
        }
        /// <summary>
        /// Vacation days newly earned on this date, delegated to UrlaubsanspruchTage.
        /// </summary>
        public decimal UrlaubTageNeuanspruchLvlDate
        {
            get
            {
                if (urlaubTageNeuanspruchDate == -1)
                {
                    urlaubTageNeuanspruchDate = UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(Date, Employee);
                }
                return urlaubTageNeuanspruchDate;
            }
        }
        /// <summary>
        /// Vacation days used on this date, from the same day entry and hour entries as the
        /// hour-based figure.
        /// </summary>
        public decimal UrlaubTageVerbrauchtLvlDate
        {
            get
            {
                if (urlaubTageVerbrauchtDate == -1)
                {
                    urlaubTageVerbrauchtDate = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(EinteilungMitarbeiterTagLvlDate,EinteilungMitarbeiterStundeLvlDate_SortedByTime);
                }
                return urlaubTageVerbrauchtDate;
            }
        }
        /// <summary>
        /// Working agreement in force for the employee on this node's date. It is loaded once and
        /// shared by the weekday hours and both bonus thresholds.
        /// </summary>
        private BONormalstunden workingAgreemnt;
        public BONormalstunden WorkingAgreemnt
        {
            get
            {
                if (workingAgreemnt == null)
                {
                    this.workingAgreemnt = BONormalstunden.getAusMitarbeiterFuerDatum(Employee, Date);
                }
                return workingAgreemnt;
            }
        }
        /// <summary>
        /// Contracted hours for the node's weekday, read through the agreement's DayOfWeek indexer.
        /// </summary>
        public decimal WorkingAgreemntHoursLvlDate
        {
            get
            {
                if (workingAgreemntHoursDate == -1)
                {
                    workingAgreemntHoursDate = WorkingAgreemnt[Date.DayOfWeek];
                }
                return workingAgreemntHoursDate;
            }
        }
        /// <summary>
        /// Attendance recordings for the day, ordered by Startzeit. They feed the attendance break
        /// check, the time comparison and the timestamp matching below.
        /// </summary>
        public List<BOZeitaufzeichnung> ZeitaufzeichnungLvlDate_SortedByTime
        {
            get
            {
                if (zeitaufzeichnungDate == null)
                {
                    zeitaufzeichnungDate = Parent.Parent.Parent.Zeitaufzeichnung[Employee].OrderBy(x => x.Startzeit).ToList();
                }
                return zeitaufzeichnungDate;
            }
        }
        
        /// <summary>
        /// Raw timestamps for the day in index order. Nothing here sorts them; filtering happens in
        /// ZeitstempelUnvollstaendigeLvlDate.
        /// </summary>
        public List<BOZeitstempel> ZeitstempelLvlDate
        {
            get
            {
                if (zeitstempelDate == null)
                {
                    zeitstempelDate = Parent.Parent.Parent.Zeitstempel[Employee].ToList();
                }
                return zeitstempelDate;
            }
        }
        /// <summary>
        /// Once a closed comparison exists for the day, this is always an empty list. Otherwise it
        /// is the full list of incomplete timestamps, so only days still open report them.
        /// </summary>
        public List<BOZeitstempel> ZeitstempelOffenUnvollstaendigeLvlDate
        {
            get
            {
                if (zeitstempelOffenUnvollstaendige == null)
                {
                    this.zeitstempelOffenUnvollstaendige = ZeitvergleichAbgeschlossenLvlDate == null ? this.ZeitstempelUnvollstaendigeLvlDate : new List<BOZeitstempel>();
                }
                return zeitstempelOffenUnvollstaendige;
            }
        }
        /// <summary>
        /// Timestamps that are not marked Ignorieren and fall inside no attendance recording, after
        /// each recording is widened by zeitstempelmargin on both ends. With the margin at 0.02, a
        /// recording from 8 to 12 accepts stamps from 7.98 up to around 12.02, depending on the end
        /// rule of IsBetweenIE.
        /// </summary>
        public List<BOZeitstempel> ZeitstempelUnvollstaendigeLvlDate
        {
            get
            {
                if (zeitstempelUnvollstaendige == null)
                {
                    this.zeitstempelUnvollstaendige =this.ZeitstempelLvlDate.Where(
                        zs => 
                            !zs.Ignorieren&&!ZeitaufzeichnungLvlDate_SortedByTime.Exists(
                            x => 
                                zs.Uhrzeit.IsBetweenIE(
                                    x.Startzeit - ScheduleTreeNodeEmployee.zeitstempelmargin
                                    ,x.Stopzeit + ScheduleTreeNodeEmployee.zeitstempelmargin
                                )
                        )
                    ).ToList();

                    // Under this rule, stamps before the first planned shift are discarded. That
                    // happens only when a recording starts either exactly at that shift's start or
                    // exactly at the start moved earlier by RandZeitVorErsterSchicht1H.
                    if (Employee.ZeitstempelRegelung.RandZVorErstSchicht2AnwAnpass)
                    {
                        // Entries whose status auto-stamps are skipped, so the anchor is the first
                        // entry that needs a manual stamp.
                        BOEinteilungMitarbeiterStunde ersteStempelbareEinteilung = EinteilungMitarbeiterStundeLvlDate_SortedByTime
                            .Where(x => !x.Status.Autozeitstempeln).FirstOrDefault();
                        if (ersteStempelbareEinteilung != null)
                        {
                            // For example, a first stampable start of 8 and a margin rule of 1
                            // give a target of 7.
                            decimal geplanteZeitSollMitAutokorrekturVorverlegtWerdenAuf = ersteStempelbareEinteilung.Startzeit - Employee.ZeitstempelRegelung.RandZeitVorErsterSchicht1H;

                            // Exact decimal equality is required. In the example, a recording
                            // starting at 7 or at 8 qualifies, but one starting at 7.05 does not.
                            BOZeitaufzeichnung autokorregierterErsterZeitstempelWennDeaktivieren = this
                                .ZeitaufzeichnungLvlDate_SortedByTime.Where(x =>
                                    x.Startzeit == ersteStempelbareEinteilung.Startzeit
                                    || x.Startzeit == geplanteZeitSollMitAutokorrekturVorverlegtWerdenAuf)
                                .FirstOrDefault();

                            // When such a recording exists, the stamps are filtered again by time.
                            // A stamp at 7.5 is dropped, while one at 8 or later stays.
                            if (autokorregierterErsterZeitstempelWennDeaktivieren != null)
                            {
                                this.zeitstempelUnvollstaendige = this.zeitstempelUnvollstaendige.Where(
                                    x => x.Uhrzeit >= ersteStempelbareEinteilung.Startzeit)
                                    .ToList();
                            }
                        }
                    }
                }
                return zeitstempelUnvollstaendige;
            }
        }
        /// <summary>
        /// Customer appointment bookings for the day, ordered by StartZeit.
        /// </summary>
        public List<BOKundenTerminBuchung> KundenTerminBuchungLvlDateSorted
        {
            get
            {
                if (kundenTerminBuchungDate == null)
                {
                    kundenTerminBuchungDate = Parent.Parent.Parent.KundenTerminBuchung[Employee].OrderBy(x => x.StartZeit).ToList();
                }
                return kundenTerminBuchungDate;
            }
        }
        /// <summary>
        /// First closed comparison for the day, or null. The list field marks loading, so a null
        /// result is cached and decides ZeitstempelOffenUnvollstaendigeLvlDate.
        /// </summary>
        public ZeitvergleichAbgeschlossen ZeitvergleichAbgeschlossenLvlDate
        {
            get
            {
                if (zeitvergleichAbgeschlossenList == null)
                {
                    zeitvergleichAbgeschlossenList = Parent.Parent.Parent.ZeitvergleicheAbgeschlossen[Employee];
                    zeitvergleichAbgeschlossen = zeitvergleichAbgeschlossenList.FirstOrDefault();
                }
                return zeitvergleichAbgeschlossen;
            }
        }
        /// <summary>
        /// Planned-versus-actual comparison, built once from the sorted recordings, the sorted hour
        /// entries and the employee's ZeitstempelRegelung.
        /// </summary>
        public SollIstZeitvergleichElement ZeitvergleichLvlDate
        {
            get
            {
                if (zeitvergleich == null)
                {
                    zeitvergleich =
                        new SollIstZeitvergleichElement(Employee, Date, ZeitaufzeichnungLvlDate_SortedByTime, EinteilungMitarbeiterStundeLvlDate_SortedByTime, Employee.ZeitstempelRegelung);
                }
                return zeitvergleich;
            }
        }

        /// <summary>
        /// Delegates to this node's department comparer; other.Employee is read directly, so a null
        /// argument throws.
        /// </summary>
        public int CompareTo(ScheduleTreeNodeEmployee other)
        {
            return this.Parent.EmployeeComparer.Compare(this.Employee, other.Employee);
        }

        private List<BOEinteilungMitarbeiterTag> einteilungMitarbeiterTagList;
        private BOEinteilungMitarbeiterTag einteilungMitarbeiterTag;
        private List<BOEinteilung_mitarbeiter_training> einteilungMitarbeiterTrainingDate;

        private List<BOZeitaufzeichnung> zeitaufzeichnungDate;
        private List<BOZeitstempel> zeitstempelDate;
        private List<BOZeitstempel> zeitstempelOffenUnvollstaendige;
        private List<BOZeitstempel> zeitstempelUnvollstaendige;
        private List<BOKundenTerminBuchung> kundenTerminBuchungDate;
        private SollIstZeitvergleichElement zeitvergleich;

        private ZeitvergleichAbgeschlossen zeitvergleichAbgeschlossen;
        private IEnumerable<ZeitvergleichAbgeschlossen> zeitvergleichAbgeschlossenList;
        /// <summary>
        /// Day-level assignment, the first from the great-grandparent's index, or null. It is added
        /// into the credited hours, the status sums and vacation usage. The list field marks
        /// loading, so a missing entry is not fetched again.
        /// </summary>
        public BOEinteilungMitarbeiterTag EinteilungMitarbeiterTagLvlDate
        {
            get
            {
                if (einteilungMitarbeiterTagList == null)
                {
                    einteilungMitarbeiterTagList = Parent.Parent.Parent.EinteilungMitarbeiterTagByMitarbeiter[Employee].ToList();
                    einteilungMitarbeiterTag = einteilungMitarbeiterTagList.FirstOrDefault();
                }
                return einteilungMitarbeiterTag;
            }
        }

        /// <summary>
        /// Training assignments for the date from the great-grandparent node, copied to a list on
        /// first read.
        /// </summary>
        public List<BOEinteilung_mitarbeiter_training> EinteilungMitarbeiterTrainingLvlDate
        {
            get
            {
                if (einteilungMitarbeiterTrainingDate == null)
                {
                    einteilungMitarbeiterTrainingDate = Parent.Parent.Parent.EinteilungMitarbeiterTrainingByMitarbeiter[Employee].ToList();
                }
                return einteilungMitarbeiterTrainingDate;
            }
        }
    }
}
