/*
 * Builds the branch-per-date node of a schedule tree and lazily derives from it the branch's
 * figures for one date: hour, day, department and task assignments, revenue records, hour totals,
 * revenue and receipt ratios, vacation sums and a staffing check. Every list and lookup is cut
 * from the matching per-branch lookup of the parent date node (Parent), and master data comes from
 * the grandparent's Datasource. Each value is computed on its first read and kept in a private
 * field that nothing in this class clears, so later reads return the state of the data at that
 * first access. Department child nodes are created on demand, and employees are placed into a
 * department through a chain of fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    public class ScheduleTreeNodeAgency : IComparable<ScheduleTreeNodeAgency>
    {
        /// <summary>
        /// Child department nodes keyed by department. Only getOrCreate adds to it, so each
        /// department has at most one child node per branch node.
        /// </summary>
        private Dictionary<BOAbteilung, ScheduleTreeNodeDepartment> Subnodes = new Dictionary<BOAbteilung, ScheduleTreeNodeDepartment>();
        /// <summary>
        /// The decimal caches below use -1 to mean "not computed yet". A computed 0 is therefore
        /// cached like any other value.
        /// </summary>
        private decimal stundenAngerechnet = -1;
        private decimal stundenDauerAngerechnetMitHauptstatus = -1;
        private decimal stundenGeplant = -1;
        private decimal stundenNormal = -1;
        private List<BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeLeistungszeitAngerechnet;
        private decimal stundenDauerAngerechnetLeistungszeit = -1;
        private decimal umsatzErwartet = -1;
        private decimal umsatzFuerIst = -1;
        private decimal umsatzFuerPraemie = -1;
        private decimal umsatzPlan = -1;
        private decimal umsatzProStunde = -1;
        private decimal umsatzProBon = -1;
        private decimal bonsProStunde = -1;
        private decimal urlaubsStundenNeuanspruchDate = -1;
        private decimal urlaubsStundenVerbrauchtDate = -1;
        private decimal urlaubsTageNeuanspruchDate = -1;
        private decimal urlaubsTageVerbrauchtDate = -1;
        private List<BOTrainingInFiliale> sollQualifikationen;
        private List<BOTraining> fehlendeQualifikationenGanzerTag;
        private List<BOAufgabeInFiliale> aufgabenRegelmaessigAmHeutigenWochentag;
        private List<BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStunde;
        private ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeByMitarbeiter;
        private List<BOEinteilungAbteilung> einteilungAbteilung;
        private ILookup<BOAbteilung, BOEinteilungAbteilung> einteilungAbteilungByAbteilung;
        private BOEinteilungFiliale einteilungFiliale;
        private ILookup<BOMitarbeiter, BOEinteilungMitarbeiterAufgabe> einteilungMitarbeiterAufgabeByMitarbeiter;
        private List<BOEinteilungMitarbeiterAufgabe> einteilungMitarbeiterAufgabe;
        private List<BOEinteilungMitarbeiterAufgabe> aufgabenOhneEinteilung;
        private List<BOMitarbeiter> aktiveMitarbeiter;
        private IEnumerable<BOFeiertag> feiertage;
        private List<BOAufgabeInFiliale> aufgabenOffen;
        private ILookup<BOAbteilung, BOMitarbeiterumsatz> mitarbeiterumsatzByAbteilung;
        private ILookup<BOMitarbeiter, BOMitarbeiterumsatz> mitarbeiterumsatzByMitarbeiter;
        private List<BOMitarbeiterumsatz> mitarbeiterumsatz;
        private BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTagProxy oeffnungszeiten;
        private ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeByAbteilung;
        private List<BOEinteilungMitarbeiterTag> einteilungMitarbeiterTag;
        private ILookup<BOAbteilung, BOEinteilungMitarbeiterTag> einteilungMitarbeiterTagByAbteilung;
        /// <summary>
        /// The nullable caches use null to mean "not computed yet", so 0 and false can be cached
        /// too.
        /// </summary>
        private decimal? teileProBon;
        private int? teile;
        private int? bons;
        private bool? minimalbesetzungUeberschritten;

        /// <summary>
        /// Stores only the parent date node and the branch. Every other value is computed lazily
        /// through Parent, including Date and Week, which are read straight from it.
        /// </summary>
        public ScheduleTreeNodeAgency(ScheduleTreeNodeDate pParent, BOFiliale pAgency)
        {
            Parent = pParent;
            Agency = pAgency;
        }

        public List<BOTrainingInFiliale> SollQualifikationen
        {
            get
            {
                if (sollQualifikationen == null)
                {
                    // Required trainings for this branch on the weekday of Date, taken from the
                    // training records of the grandparent's datasource.
                    sollQualifikationen = BOTrainingInFiliale.getAufagenInFiliale(Parent.Parent.Datasource.TrainingsInFilialen.Values, Agency, Date.DayOfWeek).ToList();
                }

                return sollQualifikationen;
            }
        }

        public List<BOTraining> FehlendeQualifikationenGanzerTag
        {
            get
            {
                if (fehlendeQualifikationenGanzerTag == null)
                {
                    // Keeps one entry per required training, duplicates included, so a training
                    // required twice must be covered twice.
                    var alleMaSoll = SollQualifikationen.Select(x => x.Training).ToList();
                    // Distinct runs over employees, not trainings. Two present employees who both
                    // hold training A therefore add A twice. Only employees with credited
                    // performance-time hours count as present.
                    var aktuellIstDa = EinteilungMitarbeiterStundeLeistungszeitAngerechnet.Select(x => x.Mitarbeiter).Distinct().SelectMany(x => BOTraining.GetQualifikationenVonMitarbeiter(x)).ToList();
                    // Works on a copy so that removals leave the SollQualifikationen cache
                    // untouched.
                    fehlendeQualifikationenGanzerTag = alleMaSoll.ToList();

                    foreach (var q in aktuellIstDa)
                    {
                        // List.Remove takes out only the first match and ignores trainings that
                        // are not required. Example: required [A, A, B] with one present holder of
                        // A leaves [A, B]; with two holders of A it leaves [B].
                        fehlendeQualifikationenGanzerTag.Remove(q);
                    }
                }

                return fehlendeQualifikationenGanzerTag;
            }
        }

        public BOFiliale Agency { get; private set; }

        public BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTagProxy Oeffnungszeiten
        {
            get
            {
                if (oeffnungszeiten == null)
                {
                    // Indexes the branch's opening-hours proxy by this node's date. The proxy is
                    // fetched again only while the cached day entry is null.
                    oeffnungszeiten = Agency.OeffnungszeitenProxyNeu()[this.Date];
                }

                return oeffnungszeiten;
            }
        }

        public List<BOMitarbeiter> AktiveMitarbeiter
        {
            get
            {
                if (aktiveMitarbeiter == null)
                {
                    // Filters by the employee's main department's branch. An employee whose main
                    // department belongs to another branch is not counted here, even if assigned
                    // to this branch.
                    aktiveMitarbeiter = Parent.Parent.Datasource.Mitarbeiter.Values
                        .Where(x => x.Aktiv && x.Abteilung.Filiale == Agency).ToList();
                }

                return aktiveMitarbeiter;
            }
        }

        public List<BOAufgabeInFiliale> AufgabenRegelmaessigAmHeutigenWochentag
        {
            get
            {
                if (aufgabenRegelmaessigAmHeutigenWochentag == null)
                {
                    // Regular tasks of this branch that are flagged active on the weekday of Date;
                    // the base set for AufgabenOffen.
                    aufgabenRegelmaessigAmHeutigenWochentag = Parent.Parent.Datasource.AufgabenInFilialen.Values
                        .Where(x => x.Filiale == Agency && x.getAktivAmWochentag(Date.DayOfWeek)).ToList();
                }

                return aufgabenRegelmaessigAmHeutigenWochentag;
            }
        }

        public List<BOAufgabeInFiliale> AufgabenOffen
        {
            get
            {
                if (aufgabenOffen == null)
                {
                    // Compares today's regular tasks with the task assignments of this branch and
                    // date, so both of those caches are filled as a side effect.
                    aufgabenOffen = BOEinteilungMitarbeiterAufgabe.getOffeneAufgaben(AufgabenRegelmaessigAmHeutigenWochentag, EinteilungMitarbeiterAufgabe);
                }

                return aufgabenOffen;
            }
        }

        public List<BOEinteilungMitarbeiterAufgabe> AufgabenOhneEinteilung
        {
            get
            {
                if (aufgabenOhneEinteilung == null)
                {
                    // Task assignments whose employee has no hour assignment at this branch on
                    // this date. An ILookup yields an empty sequence for a missing key, so such
                    // employees match instead of throwing.
                    aufgabenOhneEinteilung = EinteilungMitarbeiterAufgabe.Where(x => !EinteilungMitarbeiterStundeByMitarbeiter[x.Mitarbeiter].Any()).ToList();
                }

                return aufgabenOhneEinteilung;
            }
        }

        public DateTime Date
        {
            get
            {
                return Parent.Date;
            }
        }

        public Week Week
        {
            get
            {
                return Parent.Week;
            }
        }

        public bool Displayed { get; set; }

        public List<BOEinteilungAbteilung> EinteilungAbteilung
        {
            get
            {
                if (einteilungAbteilung == null)
                {
                    // Copies the parent's department assignments for this branch into a list. The
                    // lookups built from it then group this fixed snapshot.
                    einteilungAbteilung = Parent.EinteilungAbteilungByFiliale[Agency].ToList();
                }

                return einteilungAbteilung;
            }
        }

        public ILookup<BOAbteilung, BOEinteilungAbteilung> EinteilungAbteilungByAbteilung
        {
            get
            {
                if (einteilungAbteilungByAbteilung == null)
                {
                    // Groups the cached department assignments by department for per-department
                    // access by callers.
                    einteilungAbteilungByAbteilung = EinteilungAbteilung.ToLookup(x => x.Abteilung);
                }

                return einteilungAbteilungByAbteilung;
            }
        }

        public BOEinteilungFiliale EinteilungFiliale
        {
            get
            {
                if (einteilungFiliale == null)
                {
                    // Passes the datasource, the parent's existing branch entries for this branch,
                    // the date and the branch, and keeps the result. While the result is non-null,
                    // the call runs at most once per node.
                    einteilungFiliale = BOEinteilungFiliale.GetOrErzeugeEinteilungFiliale(Parent.Parent.Datasource, Parent.EinteilungFilialeByFiliale[Agency], Date, Agency);
                }

                return einteilungFiliale;
            }
        }

        public List<BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabe
        {
            get
            {
                if (einteilungMitarbeiterAufgabe == null)
                {
                    // Snapshot of this branch's task assignments for the date. AufgabenOffen,
                    // AufgabenOhneEinteilung and the by-employee lookup all read this list.
                    einteilungMitarbeiterAufgabe = Parent.EinteilungMitarbeiterAufgabeByFiliale[Agency].ToList();
                }

                return einteilungMitarbeiterAufgabe;
            }
        }

        public ILookup<BOMitarbeiter, BOEinteilungMitarbeiterAufgabe> EinteilungMitarbeiterAufgabeByMitarbeiter
        {
            get
            {
                if (einteilungMitarbeiterAufgabeByMitarbeiter == null)
                {
                    // Groups the task-assignment snapshot by employee.
                    einteilungMitarbeiterAufgabeByMitarbeiter = EinteilungMitarbeiterAufgabe.ToLookup(x => x.Mitarbeiter);
                }

                return einteilungMitarbeiterAufgabeByMitarbeiter;
            }
        }

        public List<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStunde
        {
            get
            {
                if (einteilungMitarbeiterStunde == null)
                {
                    // Central list of hour assignments for this branch and date. Nearly all hour,
                    // revenue, vacation and staffing figures below are derived from it.
                    einteilungMitarbeiterStunde = Parent.EinteilungMitarbeiterStundeByFiliale[Agency].ToList();
                }

                return einteilungMitarbeiterStunde;
            }
        }

        public ILookup<BOAbteilung, BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeByAbteilung
        {
            get
            {
                if (einteilungMitarbeiterStundeByAbteilung == null)
                {
                    // Groups hour assignments by the department stored on each assignment, which
                    // can differ from the employee's main department.
                    einteilungMitarbeiterStundeByAbteilung = EinteilungMitarbeiterStunde.ToLookup(x => x.Abteilung);
                }

                return einteilungMitarbeiterStundeByAbteilung;
            }
        }

        public ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeByMitarbeiter
        {
            get
            {
                if (einteilungMitarbeiterStundeByMitarbeiter == null)
                {
                    // Used by AufgabenOhneEinteilung and as the first department source in
                    // getOrCreateIfPossible.
                    einteilungMitarbeiterStundeByMitarbeiter = EinteilungMitarbeiterStunde.ToLookup(x => x.Mitarbeiter);
                }

                return einteilungMitarbeiterStundeByMitarbeiter;
            }
        }

        public List<BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTag
        {
            get
            {
                if (einteilungMitarbeiterTag == null)
                {
                    // Snapshot of this branch's day assignments for the date, feeding
                    // StundenAngerechnet and both vacation-consumption figures.
                    einteilungMitarbeiterTag = Parent.EinteilungMitarbeiterTagByFiliale[Agency].ToList();
                }

                return einteilungMitarbeiterTag;
            }
        }

        public ILookup<BOAbteilung, BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTagByAbteilung
        {
            get
            {
                if (einteilungMitarbeiterTagByAbteilung == null)
                {
                    // Unlike hour assignments, day assignments are grouped by the employee's own
                    // department, because the key is read through Mitarbeiter.
                    einteilungMitarbeiterTagByAbteilung = EinteilungMitarbeiterTag.ToLookup(x => x.Mitarbeiter.Abteilung);
                }

                return einteilungMitarbeiterTagByAbteilung;
            }
        }

        public IEnumerable<BOFeiertag> Feiertage
        {
            get
            {
                if (feiertage == null)
                {
                    // Holidays are looked up by the date and the branch's region.
                    feiertage = BOFeiertag.getFeiertage(Date, Agency.Region);
                }

                return feiertage;
            }
        }

        public List<BOMitarbeiterumsatz> Mitarbeiterumsatz
        {
            get
            {
                if (mitarbeiterumsatz == null)
                {
                    // Snapshot of this branch's employee revenue records, the source of Teile and
                    // Bons and of the second department fallback.
                    mitarbeiterumsatz = Parent.MitarbeiterumsatzByFiliale[Agency].ToList();
                }

                return mitarbeiterumsatz;
            }
        }

        public ILookup<BOAbteilung, BOMitarbeiterumsatz> MitarbeiterumsatzByAbteilung
        {
            get
            {
                if (mitarbeiterumsatzByAbteilung == null)
                {
                    // Groups the revenue records by the department stored on each record.
                    mitarbeiterumsatzByAbteilung = Mitarbeiterumsatz.ToLookup(x => x.Abteilung);
                }

                return mitarbeiterumsatzByAbteilung;
            }
        }

        public ILookup<BOMitarbeiter, BOMitarbeiterumsatz> MitarbeiterumsatzByMitarbeiter
        {
            get
            {
                if (mitarbeiterumsatzByMitarbeiter == null)
                {
                    // Used by getOrCreateIfPossible when an employee has no hour assignment that
                    // day.
                    mitarbeiterumsatzByMitarbeiter = Mitarbeiterumsatz.ToLookup(x => x.Mitarbeiter);
                }

                return mitarbeiterumsatzByMitarbeiter;
            }
        }

        public ScheduleTreeNodeDate Parent { get; private set; }

        /// <summary>
        /// Die Anzahl der zu diesem Tag für dieses Agency angerechneten Stunden (Summiert aus dem
        /// BOMitarbeiterStunde.StundenAngerechnet (unabhängig vom Statustyp) und dem 
        /// BOMitarbeiterTag.StundenAngerechnet (Schalter ist gesetzt + Urlaub/AU-Berechnung))
        /// </summary>
        public decimal StundenAngerechnet
        {
            get
            {
                if (stundenAngerechnet == -1)
                {
                    // Adds the credited hours of hour assignments to those of day assignments.
                    // Example: hour entries of 3.5 and 4 and one day entry of 7.5 give 15.
                    stundenAngerechnet = EinteilungMitarbeiterStunde.Sum(x => x.StundenAngerechnet) + EinteilungMitarbeiterTag.Sum(x => x.StundenAngerechnet);
                }
                return stundenAngerechnet;
            }
        }

        /// <summary>
        /// Gibt die die Dauer der Stunden in diesem Agency zurück, die angerechnet werden und einen Hauptstatus haben
        /// </summary>
        public decimal StundenDauerAngerechnetMitHauptstatus
        {
            get
            {
                if (stundenDauerAngerechnetMitHauptstatus == -1)
                {
                    // Sums StundenDauer rather than StundenAngerechnet. Only entries whose status
                    // is both a main status and credited count; this total is the divisor of
                    // UmsatzProStunde and BonsProStunde.
                    stundenDauerAngerechnetMitHauptstatus = EinteilungMitarbeiterStunde
                        .Where(x => x.Status.Hauptstatus && x.Status.StundenWerdenAngerechnet)
                        .Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetMitHauptstatus;
            }
        }

        /// <summary>
        /// Die Summe der in Planstunden eingeplanten Stunden in diesem Filiale
        /// </summary>
        public decimal StundenGeplant
        {
            get
            {
                if (stundenGeplant == -1)
                {
                    // Planned hours come from the department assignments, not from the employees'
                    // hour entries.
                    stundenGeplant = EinteilungAbteilung.Sum(x => x.Planstunden);
                }
                return stundenGeplant;
            }
        }
        public decimal StundenNormal
        {
            get
            {
                if (stundenNormal == -1)
                {
                    // Sums each active employee's normal hours for this date, so employees counted
                    // by AktiveMitarbeiter's main-department filter alone contribute.
                    stundenNormal = AktiveMitarbeiter.Sum(x => x.GetNormalStundenFuerTag(Date));
                }
                return stundenNormal;
            }
        }

        public List<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeLeistungszeitAngerechnet
        {
            get
            {
                if (einteilungMitarbeiterStundeLeistungszeitAngerechnet == null)
                {
                    // Hour entries whose status is performance time and credited. This list is
                    // shared by FehlendeQualifikationenGanzerTag and
                    // StundenDauerAngerechnetLeistungszeit.
                    einteilungMitarbeiterStundeLeistungszeitAngerechnet = EinteilungMitarbeiterStunde
                        .Where(x => x.Status.Leistungszeit && x.Status.StundenWerdenAngerechnet).ToList();
                }
                return einteilungMitarbeiterStundeLeistungszeitAngerechnet;
            }
        }

        /// <summary>
        /// Gibt die die Dauer der Stunden in diesem Agency zurück, die angerechnet werden und Leistungszeitstunden sind
        /// </summary>
        public decimal StundenDauerAngerechnetLeistungszeit
        {
            get
            {
                if (stundenDauerAngerechnetLeistungszeit == -1)
                {
                    // Sums durations of the shared performance-time list, so it agrees with the
                    // employees counted as present for qualifications.
                    stundenDauerAngerechnetLeistungszeit = EinteilungMitarbeiterStundeLeistungszeitAngerechnet.Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetLeistungszeit;
            }
        }

        /// <summary>
        /// Verbliebenes Budget der geplanten Leistungszeitstunden im Filiale abzüglich der bereits angerechneten Leistungszeitstunden
        /// </summary>
        public decimal OffenesStundenBudget
        {
            get
            {
                // Not cached itself, but both operands are. It turns negative when more
                // performance time is credited than planned. Example: 40 planned and 42.5 credited
                // give -2.5.
                return StundenGeplant - this.StundenDauerAngerechnetLeistungszeit;
            }
        }

        /// <summary>
        /// Abweichung des erwarteten Umsatzes auf Basis der Subabteilungen zum tatsächlich erreichten Umsatz
        /// </summary>
        public decimal UmsatzBerechnetAufIstAbweichung
        {
            get
            {
                // A base of 0 or less returns 0 instead of dividing, which also avoids a division
                // by zero.
                if (this.UmsatzFuerIst > 0)
                {
                    // The result is a relative deviation. Example: 1100 expected and 1000 from
                    // actual performance give 1100 / 1000 - 1 = 0.1, meaning expected is 10% above
                    // actual.
                    return this.UmsatzErwartet / this.UmsatzFuerIst - 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Abweichung des erwarteten Umsatzes auf Basis der Subabteilungen zum tatsächlich erreichten Umsatz
        /// </summary>
        public decimal UmsatzBerechnetAufPraemieAbweichung
        {
            get
            {
                if (this.UmsatzFuerPraemie > 0)
                {
                    // Same ratio against the bonus revenue base. Example: 900 expected against
                    // 1000 bonus revenue gives -0.1.
                    return this.UmsatzErwartet / this.UmsatzFuerPraemie - 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Erwarteter Umsatz für diese Filiale in diesem Zeitraum auf Basis der Subabteilungen
        /// </summary>
        public decimal UmsatzErwartet
        {
            get
            {
                if (umsatzErwartet == -1)
                {
                    // Sums each department assignment's default planned expected revenue; this is
                    // the numerator of both deviation figures.
                    umsatzErwartet = EinteilungAbteilung.Sum(x => x.UmsatzErwartetDefaultGeplant);
                }
                return umsatzErwartet;
            }
        }



        /// <summary>
        /// Umsatzbasis für dieses Agency zum Rechnen der Zielerreichung (Summe der Umsätze nach Ist-Leistung der eingeteilten Stunden)
        /// </summary>
        public decimal UmsatzFuerIst
        {
            get
            {
                if (umsatzFuerIst == -1)
                {
                    // Sum over all hour assignments regardless of status; each entry supplies its
                    // own revenue by actual performance.
                    umsatzFuerIst = EinteilungMitarbeiterStunde.Sum(x => x.UmsatzNachIstLeistung);
                }
                return umsatzFuerIst;
            }
        }



        /// <summary>
        /// Umsatzbasis für dieses Agency zum Rechnen der Prämie (Summe der Prämienumsätze der eingeteilten Stunden)
        /// </summary>
        public decimal UmsatzFuerPraemie
        {
            get
            {
                if (umsatzFuerPraemie == -1)
                {
                    // Also sums over all hour assignments regardless of status.
                    umsatzFuerPraemie = EinteilungMitarbeiterStunde.Sum(x => x.UmsatzFuerPraemie);
                }
                return umsatzFuerPraemie;
            }
        }

        /// <summary>
        /// Die Summe der in den Einteilungsdetails eingeplanten Umsätze in diesem Filiale
        /// </summary>
        public decimal UmsatzPlan
        {
            get
            {
                if (umsatzPlan == -1)
                {
                    // Planned revenue comes from the department assignments, as StundenGeplant
                    // does for hours.
                    umsatzPlan = EinteilungAbteilung.Sum(x => x.UmsatzPlan);
                }
                return umsatzPlan;
            }
        }

        /// <summary>
        /// Die Anzahl an Teilen pro Bon im Agency
        /// </summary>
        public decimal TeileProBon
        {
            get
            {
                if (teileProBon == null)
                {
                    // With no receipts the ratio is cached as 0, and the nullable cache keeps that
                    // 0 from being recomputed.
                    if (Bons > 0)
                    {
                        // Teile and Bons are decimal properties, so this is decimal division, not
                        // integer division. Example: 25 parts over 10 receipts gives 2.5, not 2.
                        teileProBon = Teile / Bons;
                    }
                    else
                    {
                        teileProBon = 0;
                    }
                }

                return teileProBon.Value;
            }
        }

        /// <summary>
        /// Die Anzahl der für dieses Filiale eingetragenen Teile
        /// </summary>
        public decimal Teile
        {
            get
            {
                if (teile == null)
                {
                    // Summed as int from the revenue records and exposed as decimal;
                    // Enumerable.Sum over int throws OverflowException rather than wrapping.
                    teile = Mitarbeiterumsatz.Sum(x => x.Teile);
                }

                return teile.Value;
            }
        }

        /// <summary>
        /// Die Anzahl der für dieses Filiale eingetragenen Bons
        /// </summary>
        public decimal Bons
        {
            get
            {
                if (bons == null)
                {
                    // Receipt count used as the divisor of TeileProBon and UmsatzProBon and as the
                    // numerator of BonsProStunde.
                    bons = Mitarbeiterumsatz.Sum(x => x.Bons);
                }

                return bons.Value;
            }
        }

        /// <summary>
        /// Der Umsatz pro Stunde im Agency (erreichter Umsatz / angerechnete Stunden mit Hauptstatus)
        /// </summary>
        public decimal UmsatzProStunde
        {
            get
            {
                if (umsatzProStunde == -1)
                {
                    // Divides only when main-status credited duration is positive; otherwise 0 is
                    // cached.
                    if (this.StundenDauerAngerechnetMitHauptstatus > 0)
                    {
                        // Achieved revenue comes from the branch assignment, not from the hour
                        // entries. Example: 1800 achieved over 12 hours gives 150.
                        umsatzProStunde = EinteilungFiliale.UmsatzErreicht / StundenDauerAngerechnetMitHauptstatus;
                    }
                    else
                    {
                        umsatzProStunde = 0;
                    }
                }

                return umsatzProStunde;
            }
        }

        /// <summary>
        /// Der Umsatz pro Bon im Filiale (erreichter Umsatz / Bons)
        /// </summary>
        public decimal UmsatzProBon
        {
            get
            {
                if (umsatzProBon == -1)
                {
                    if (Bons > 0)
                    {
                        // Example: 1800 achieved over 60 receipts gives 30 per receipt.
                        umsatzProBon = EinteilungFiliale.UmsatzErreicht / Bons;
                    }
                    else
                    {
                        umsatzProBon = 0;
                    }
                }

                return umsatzProBon;
            }
        }

        /// <summary>
        /// Die Anzahl der Bons pro Stunde im Filiale (Bons / angerechnete Stunden mit Hauptstatus)
        /// </summary>
        public decimal BonsProStunde
        {
            get
            {
                if (bonsProStunde == -1)
                {
                    if (this.StundenDauerAngerechnetMitHauptstatus > 0)
                    {
                        // Example: 60 receipts over 12 main-status credited hours gives 5 per
                        // hour.
                        bonsProStunde = this.Bons / StundenDauerAngerechnetMitHauptstatus;
                    }
                    else
                    {
                        bonsProStunde = 0;
                    }
                }
                return bonsProStunde;
            }
        }

        public decimal UrlaubsStundenNeuanspruchDate
        {
            get
            {
                if (urlaubsStundenNeuanspruchDate == -1)
                {
                    // Adds up, for each active employee, the vacation-hour entitlement that arises
                    // on this date.
                    urlaubsStundenNeuanspruchDate = AktiveMitarbeiter.Sum(x => UrlaubsanspruchStunden.getUrlaubAnspruchNeuEntstehung(Date, x));
                }
                return urlaubsStundenNeuanspruchDate;
            }
        }

        public decimal UrlaubsStundenVerbrauchtDate
        {
            get
            {
                if (urlaubsStundenVerbrauchtDate == -1)
                {
                    // Consumed vacation hours are derived from this date's day and hour
                    // assignments, not from the employee list.
                    urlaubsStundenVerbrauchtDate = UrlaubsanspruchStunden.getUrlaubStundenVerbraucht(EinteilungMitarbeiterTag, EinteilungMitarbeiterStunde);
                }
                return urlaubsStundenVerbrauchtDate;
            }
        }

        public decimal UrlaubsTageNeuanspruchDate
        {
            get
            {
                if (urlaubsTageNeuanspruchDate == -1)
                {
                    // Day-based counterpart of UrlaubsStundenNeuanspruchDate, summed over the same
                    // active employees.
                    urlaubsTageNeuanspruchDate = AktiveMitarbeiter.Sum(x => UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(Date, x));
                }
                return urlaubsTageNeuanspruchDate;
            }
        }

        public decimal UrlaubsTageVerbrauchtDate
        {
            get
            {
                if (urlaubsTageVerbrauchtDate == -1)
                {
                    // Day-based counterpart of the consumed vacation hours, from the same day and
                    // hour assignments.
                    urlaubsTageVerbrauchtDate = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(EinteilungMitarbeiterTag, EinteilungMitarbeiterStunde);
                }
                return urlaubsTageVerbrauchtDate;
            }
        }

        public bool MinimalbesetzungUeberschritten
        {
            get
            {
                if (minimalbesetzungUeberschritten == null)
                {
                    // Only credited main-status hour entries feed the staffing check, the same
                    // filter as StundenDauerAngerechnetMitHauptstatus.
                    var besetzungTester = new BesetzungTester(1, EinteilungMitarbeiterStunde.Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Hauptstatus).ToList());
                    var besetzung = besetzungTester.GetRealbesetzungMax();
                    // True only when peak staffing is positive and strictly above the branch
                    // minimum. Example: with a minimum of 2, a peak of 3 gives true, while a peak
                    // of 2 or a day without entries gives false.
                    minimalbesetzungUeberschritten = (besetzungTester != null && besetzung > 0) ? (besetzung > Agency.Minimalbesetzung) : false;
                }

                return minimalbesetzungUeberschritten.Value;
            }
        }

        /// <summary>
        /// Returns the existing child for the department or adds a new one, so repeated calls yield
        /// the same instance.
        /// </summary>
        public ScheduleTreeNodeDepartment getOrCreate(BOAbteilung pDepartment)
        {
            if (!Subnodes.ContainsKey(pDepartment))
            {
                Subnodes.Add(pDepartment, new ScheduleTreeNodeDepartment(this, pDepartment));
            }


            return Subnodes[pDepartment];
        }

        public ScheduleTreeNodeEmployee getOrCreateIfPossible(BOMitarbeiter pMa)
        {
            // Searches existing department nodes first so an employee already placed is not
            // duplicated under a second department.
            foreach (var stnDepartment in Subnodes.Values)
            {
                var existierenderSTNMa = stnDepartment.get(pMa);
                if (existierenderSTNMa != null)
                {
                    return existierenderSTNMa;
                }
            }

            // Nicht gefunden? Finde Abteilung in dem Tag
            var abt1 = EinteilungMitarbeiterStundeByMitarbeiter[pMa].Select(x => x.Abteilung).FirstOrDefault();
            // Wenn nicht gefunden dann schaue ob Mitarbeiter im BOMitarbeiterumsatz ist
            if (abt1 == null)
            {
                // Second source of a department is the employee's revenue records for this branch
                // and date.
                abt1 = MitarbeiterumsatzByMitarbeiter[pMa].Select(x => x.Abteilung).FirstOrDefault();
            }

            // Wenn nicht gefunden dann nimm die Abteilung des Mitarbeiters mit dem größten Anteil in dieser Filiale
            if (abt1 == null)
            {
                // The second OrderByDescending replaces the first as the primary sort. Because
                // LINQ to Objects sorts stably, Aktiv only breaks ties in share. Example: an
                // inactive department at 0.6 still precedes an active one at 0.4.
                abt1 = BOMitarbeiterZusatzabteilung
                    .getMitarbeiterAbteilungenMitAnteil(pMa)
                    .Where(x => x.Key.Filiale == Agency)
                    .OrderByDescending(x => x.Key.Aktiv)
                    .OrderByDescending(x => x.Value)
                    .Select(x => x.Key).FirstOrDefault();
            }

            // Nichts gefunden und willst ihn trotzdem? Dann HV anzeigen
            if (abt1 == null)
            {
                // Last fallback reads all departments of the branch from global master data
                // (Program.Stamm), not from the tree's datasource. The order is highest revenue
                // share factor, then lowest display rank; Aktiv survives only among departments
                // equal in both.
                abt1 = Program.Stamm.Abteilungen.Values.Where(x => x.Filiale == Agency)
                    .OrderByDescending(x => x.Aktiv)
                    .OrderByDescending(x => x.UmsatzFilialeAnteilFaktor)
                    .ThenBy(x => x.AnzeigeRang).FirstOrDefault();
            }

            // Null remains only when the branch has no department at all in master data; then no
            // node is created and null is returned.
            if (abt1 != null)
            {
                // Creates the department node if needed and then the employee node inside it.
                return getOrCreate(abt1).getOrCreate(pMa);
            }

            return null;
        }

        public int CompareTo(ScheduleTreeNodeAgency other)
        {
            // Delegates to BOFiliale.Compare so that branch nodes sort the same way as their
            // branches.
            return BOFiliale.Compare(this.Agency, other.Agency);
        }

        public IEnumerable<ScheduleTreeNodeDepartment> getSubnodes()
        {
            // Subnodes is an unordered dictionary, so the sort runs on each call and uses the
            // department nodes' default comparer.
            return Subnodes.Values.OrderBy(x => x);
        }

        internal bool Contains(BOMitarbeiter pEmployee, bool pWhenOnlyVisible)
        {
            // True as soon as any department node reports the employee; pWhenOnlyVisible is passed
            // through unchanged.
            foreach (var child in Subnodes.Values)
            {
                if (child.Contains(pEmployee, pWhenOnlyVisible))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
