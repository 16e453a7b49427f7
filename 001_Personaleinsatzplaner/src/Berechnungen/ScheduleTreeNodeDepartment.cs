using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Daily node for one department under a ScheduleTreeNodeAgency day. Every cached value below
    /// is computed on first access and then kept for the life of the node. Changes made later to
    /// the parent's lookups or to the returned lists are not picked up, so build a new node to get
    /// fresh figures.
    /// </summary>
    public class ScheduleTreeNodeDepartment : IComparable<ScheduleTreeNodeDepartment>
    {

        #region private variables
        /// <summary>
        /// Caching for this field is keyed on einteilungAbteilungList rather than on this field,
        /// because a department without a record yields null here and must not trigger a new lookup
        /// every time.
        /// </summary>
        private BOEinteilungAbteilung einteilungAbteilung;
        private IEnumerable<BOEinteilungAbteilung> einteilungAbteilungList;
        private List<BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStunde;
        private ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> einteilungMitarbeiterStundeByMitarbeiter;
        private List<BOEinteilungMitarbeiterTag> einteilungMitarbeiterTag;
        private ILookup<BOMitarbeiter, BOMitarbeiterumsatz> mitarbeiterumsatzByMitarbeiter;
        private List<BOMitarbeiterumsatz> mitarbeiterUmsatzList;
        private Dictionary<BOMitarbeiter, ScheduleTreeNodeEmployee> Subnodes;

        private BOMitarbeiter.WochenstundenComprarer employeeComparer;

        private string kommentar;

        /// <summary>
        /// Stunden, die bei Mitarbeitern angerechnet werden. Ist ungleich Plan-Stunden.
        /// </summary>
        private decimal stundenAngerechnet = -1;

        /// <summary>
        /// Stunden, die in Leistungszeit angerechnet werden. Ist ungleich Plan-Stunden.
        /// </summary>
        private decimal stundenLeistungszeitAngerechnet = -1;

        /// <summary>
        /// Stundendauer, die in Leistungszeit angerechnet werden.
        /// Unterschied zum Plan-Wert: Bei Stati, die von Endzeit bis Endzeit angerechnet werden, ist der Wert
        /// die Dauer in der Leistungszeit. Bsp. Soll von 17 bis 19, beginne erst um 18:15,
        /// dann 0,75 statt 2,00 Stunden angerechnet.
        /// </summary>
        private decimal? stundenDauerAngerechnetHauptstatus;

        /// <summary>
        /// Stunden, die in Leistungszeit angerechnet werden.
        /// Unterschied zum Plan-Wert: Bei Stati, die von Endzeit bis Endzeit angerechnet werden, ist der Wert
        /// die Dauer in der Leistungszeit. Bsp. Soll von 17 bis 19, beginne erst um 18:15,
        /// dann 0,75 statt 2,00 Stunden angerechnet.
        /// </summary>
        private decimal stundenDauerAngerechnetLeistungszeit = -1;


        private decimal? teileProBon;
        private decimal? umsatzProBon;
        private decimal? bonsProStunde;
        private int? teile;
        private int? bons;
        private decimal? umsatzProStunde;
        /// <summary>
        /// A value of -1 means "not yet computed" for the decimal caches. A sum that really comes
        /// out at -1 is therefore recomputed on every access.
        /// </summary>
        private decimal umsatzFuerIst = -1;
        private decimal umsatzFuerPraemie = -1;

        /// <summary>
        /// Same -1 sentinel as above. These two values are computed on their own and never reset.
        /// </summary>
        private decimal urlaubsTageNeuanspruchDate = -1;
        private decimal urlaubsTageVerbrauchtDate = -1;
        private bool? minimalbesetzungUeberschritten;

        private FreieUrlKalk freieUrlaubKapazitaet;

        #endregion

        public BOMitarbeiter.WochenstundenComprarer EmployeeComparer
        {
            get
            {
                if (employeeComparer == null)
                {
                    employeeComparer = new BOMitarbeiter.WochenstundenComprarer(Date, Department);
                }

                return employeeComparer;
            }
        }

        /// <summary>
        ///     Baut eine neue Tochterabteilung eines Tages auf.
        /// </summary>
        /// <param name="pParent">muss der Abteilungstag sein für den dieser Node gebaut wurde</param>
        /// <param name="pDepartment">ist die Abteilung für den dieser Node gebaut ist</param>
        public ScheduleTreeNodeDepartment(ScheduleTreeNodeAgency pParent, BOAbteilung pDepartment)
        {
            Subnodes = new Dictionary<BOMitarbeiter, ScheduleTreeNodeEmployee>();
            Parent = pParent;
            Department = pDepartment;
        }

        /// <summary>
        ///     Gibt das Datum des Tages der Abteilung dieser Abteilung zurück.
        /// </summary>
        public DateTime Date => Parent.Date;

        /// <summary>
        ///     Gibt die Kalenderwoche dieses Abteilungstag zurück.
        /// </summary>
        public Week Week => Parent.Week;

        /// <summary>
        ///     Gibt die Abteilung dieses Abteilungstages zurück.
        /// </summary>
        public BOAbteilung Department { get; private set; }

        /// <summary>
        ///     Gibt an, ob diese Abteilung angezeigt werden soll.
        ///     Wird vom View bestimmt. Wird benutzt, um die Anzeige der Stunden davon abhängig zu machen.
        /// </summary>
        public bool Displayed { get; set; }

        /// <summary>
        ///     Die EIinteilung der Abteilung. Also die Informationen über Kommentare und Umsaetze.
        /// </summary>
        public BOEinteilungAbteilung EinteilungAbteilung
        {
            get
            {
                if (einteilungAbteilungList == null)
                {
                    // ILookup returns an empty sequence for a missing key, so a department without
                    // a record gives null from FirstOrDefault and no exception. Only the first
                    // record is used if several exist.
                    einteilungAbteilungList = Parent.EinteilungAbteilungByAbteilung[Department];
                    einteilungAbteilung = einteilungAbteilungList.FirstOrDefault();
                }
                return einteilungAbteilung;
            }
        }

        /// <summary>
        /// Holt die Einteilung für Stunden für mitarbeiter, die der Abteilung an diesem Tag zugeordnet sind
        /// </summary>
        public List<BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStunde
        {
            get
            {
                if (einteilungMitarbeiterStunde == null)
                {
                    // Copied into a list once, so every later sum and filter reads this same
                    // snapshot.
                    einteilungMitarbeiterStunde = Parent.EinteilungMitarbeiterStundeByAbteilung[Department].ToList();
                }
                return einteilungMitarbeiterStunde;
            }
        }

        /// <summary>
        /// Holt die Einteilung für Stunden für mitarbeiter, die der Abteilung an diesem Tag zugeordnet sind, kategorisiert nach Mitarbeiter
        /// </summary>
        public ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> EinteilungMitarbeiterStundeByMitarbeiter
        {
            get
            {
                if (einteilungMitarbeiterStundeByMitarbeiter == null)
                {
                    // Built from the snapshot list, so it holds the same records as
                    // EinteilungMitarbeiterStunde.
                    einteilungMitarbeiterStundeByMitarbeiter = EinteilungMitarbeiterStunde.ToLookup(x => x.Mitarbeiter);
                }
                return einteilungMitarbeiterStundeByMitarbeiter;
            }
        }

        /// <summary>
        /// Holt die Einteilung für Tage für mitarbeiter, die der Abteilung an diesem Tag zugeordnet sind
        /// </summary>
        public List<BOEinteilungMitarbeiterTag> EinteilungMitarbeiterTag
        {
            get
            {
                if (einteilungMitarbeiterTag == null)
                {
                    einteilungMitarbeiterTag = Parent.EinteilungMitarbeiterTagByAbteilung[Department].ToList();
                }
                return einteilungMitarbeiterTag;
            }
        }

        /// <summary>
        ///Für die Records, die keine abteilung haben sind Kommentared eigtl. nicht relevant
        ///Löse ich aber trotzdem, indem ich die Einteilung im View in einer eigenen Klasse verwaltet wird
        /// (weil das praktischer ist) und die News-Methode auch die zusätzlichen Records bekommt, damit ich auch
        /// dort noch überprüfen kann, welche Records gelesen wurden.
        /// </summary>
        public string Kommentar
        {
            get
            {
                if (kommentar == null)
                {
                    // Never null after the first call: a missing record or comment becomes an
                    // empty string, and the null check above then stops further lookups.
                    kommentar = EinteilungAbteilung?.KommentarTrimmed ?? string.Empty;
                }

                return kommentar;
            }
        }

        /// <summary>
        /// Holt die Einteilung für Umsatz für mitarbeiter, die der Abteilung an diesem Tag zugeordnet sind
        /// </summary>
        public List<BOMitarbeiterumsatz> MitarbeiterUmsatzList
        {
            get
            {
                if (mitarbeiterUmsatzList == null)
                {
                    mitarbeiterUmsatzList = Parent.MitarbeiterumsatzByAbteilung[Department].ToList();
                }
                return mitarbeiterUmsatzList;
            }
        }

        /// <summary>
        /// Holt die Einteilung für Umsatz für mitarbeiter, die der Abteilung an diesem Tag zugeordnet sind, kategorisiert nach Mitarbeiter
        /// </summary>
        public ILookup<BOMitarbeiter, BOMitarbeiterumsatz> MitarbeiterumsatzByMitarbeiter
        {
            get
            {
                if (mitarbeiterumsatzByMitarbeiter == null)
                {
                    mitarbeiterumsatzByMitarbeiter = MitarbeiterUmsatzList.ToLookup(x => x.Mitarbeiter);
                }
                return mitarbeiterumsatzByMitarbeiter;
            }
        }

        /// <summary>
        ///     Datum, Kalenderwoche, Abteilung und Einteilungen, welche für Mitarbeiter-Stunden und Umsatz der Mitarbeiter zu
        ///     diesem Tag vorliegen
        ///     finden wir am übergeordneten Abteilungstag
        /// </summary>
        public ScheduleTreeNodeAgency Parent { get; private set; }

        /// <summary>
        ///     Holt die Planstunden laut Einteilung
        /// </summary>
        public decimal StundenGeplant
        {
            get
            {
                if (EinteilungAbteilung != null)
                {
                    return EinteilungAbteilung.Planstunden;
                }
                return 0;
            }
        }

        /// <summary>
        ///     Die angerechneten Stunden aller stundenberechnenden Mitarbeiter
        /// </summary>
        public decimal StundenAngerechnet
        {
            get
            {
                if (stundenAngerechnet == -1)
                {
                    // Hour records and day records are both counted here, unlike the duration sums
                    // below, which use hour records only.
                    stundenAngerechnet = EinteilungMitarbeiterStunde.Sum(x => x.StundenAngerechnet) + EinteilungMitarbeiterTag.Sum(x => x.StundenAngerechnet);
                }
                return stundenAngerechnet;
            }
        }

        /// <summary>
        ///     Die angerechneten Stunden aller stundenberechnenden Mitarbeiter
        /// </summary>
        public decimal StundenLeistungszeitAngerechnet
        {
            get
            {
                if (stundenLeistungszeitAngerechnet == -1)
                {
                    // Only entries whose status counts as Leistungszeit are summed, from both hour
                    // and day records.
                    stundenLeistungszeitAngerechnet =
                        EinteilungMitarbeiterStunde.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenAngerechnet) +
                        EinteilungMitarbeiterTag.Where(x => x.Status.Leistungszeit).Sum(x => x.StundenAngerechnet);
                }
                return stundenLeistungszeitAngerechnet;
            }
        }

        public decimal StundenDauerAngerechnetLeistungszeit
        {
            get
            {
                if (stundenDauerAngerechnetLeistungszeit == -1)
                {
                    // Sums StundenDauer, the duration inside Leistungszeit, not
                    // StundenAngerechnet. Example: planned 17:00 to 19:00 with the start at 18:15
                    // adds 0.75 here instead of 2.00. Day records are not included.
                    stundenDauerAngerechnetLeistungszeit = EinteilungMitarbeiterStunde.Where(x => x.Status.Leistungszeit && x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetLeistungszeit;
            }
        }

        /// <summary>
        ///     Die angerechneten Stunden aller stundenberechnenden Mitarbeiter im Hauptstatus
        /// </summary>
        public decimal StundenDauerAngerechnetHauptstatus
        {
            get
            {
                if (stundenDauerAngerechnetHauptstatus == null)
                {
                    // This is the hour base for BonsProStunde and UmsatzProStunde. It counts only
                    // main-status entries whose hours are credited.
                    stundenDauerAngerechnetHauptstatus = EinteilungMitarbeiterStunde.Where(x => x.Status.Hauptstatus && x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenDauer);
                }
                return stundenDauerAngerechnetHauptstatus.Value;
            }
        }

        /// <summary>
        ///     Summe aller Teile, die den Mitarbeitern des Abteilungstages zugeordnet sind, geteilt durch die Summe
        ///     aller Bons, die den Mitarbeitern des Abteilungstages zugeordnet sind. Ist die Summe der Bons 0 ist
        ///     der Wert für Teile pro Bon o.
        ///     [Teileprobon = (MITumsatzTeileInkAbDatum + MITumsatzTeileVorAbDatum)/(MITumsatzBonsInkAbDatum +
        ///     MITumsatzBonsVorAbDatum)]
        /// </summary>
        public decimal TeileProBon
        {
            get
            {
                if (!teileProBon.HasValue)
                {
                    if (Bons > 0)
                    {
                        // Both operands are decimal, so this is not integer division. Example: 45
                        // parts over 20 receipts gives 2.25.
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
        ///     Die Summe der Umsätze, der den Mitarbeitern des Abteilungstages zugeordnet ist, geteilt durch die Summe der Bons,
        ///     die den Mitarbeitern des Abteilungstages zugeordnet sind. Sollte die Summe der Bons 0 sein, dann ist der Wert
        ///     für Umsatz pro Bon 0.
        /// </summary>
        public decimal UmsatzProBon
        {
            get
            {
                if (!umsatzProBon.HasValue)
                {
                    if (Bons > 0)
                    {
                        // Example: revenue of 1,200 over 40 receipts gives 30. With no receipts
                        // the result is 0, not a division error.
                        umsatzProBon = UmsatzErreicht / Bons;
                    }
                    else
                    {
                        umsatzProBon = 0;
                    }
                }
                return umsatzProBon.Value;
            }
        }

        /// <summary>
        ///     Die Summe aller Bons, die den Mitarbeitern des Abteilungstages zugeordnet sind, geteilt
        ///     durch die Summe der Stunden, der den Mitarbeitern des Abteilungstages zugeordnet sind.
        ///     Sollte die Summe der Stunden 0 sein, dann ist der Wert 0.
        /// </summary>
        public decimal BonsProStunde
        {
            get
            {
                if (!bonsProStunde.HasValue)
                {
                    // The guard keeps a zero-hour day at 0 instead of throwing
                    // DivideByZeroException.
                    if (StundenDauerAngerechnetHauptstatus > 0)
                    {
                        // Example: 60 receipts over 7.5 main-status hours gives 8 receipts per
                        // hour.
                        bonsProStunde = Bons / StundenDauerAngerechnetHauptstatus;
                    }
                    else
                    {
                        bonsProStunde = 0;
                    }
                }
                return bonsProStunde.Value;
            }
        }

        public decimal Teile
        {
            get
            {
                if (!teile.HasValue)
                {
                    teile = MitarbeiterUmsatzList.Sum(x => x.Teile);
                }
                return teile.Value;
            }
        }

        public decimal Bons
        {
            get
            {
                if (!bons.HasValue)
                {
                    bons = MitarbeiterUmsatzList.Sum(x => x.Bons);
                }
                return bons.Value;
            }
        }

        /// <summary>
        ///     Die Summe der Umsätze der Mitarbeiter des Abteilungstages geteilt durch die Summe
        ///     der Stunden, der den Mitarbeitern des Abteilungstages zugeordnet sind. Sollte
        ///     die Summe der Stunden 0 sein, dann ist der Wert 0.
        /// </summary>
        public decimal UmsatzProStunde
        {
            get
            {
                if (!umsatzProStunde.HasValue)
                {
                    if (StundenDauerAngerechnetHauptstatus > 0)
                    {
                        // Example: revenue of 1,500 over 7.5 main-status hours gives 200 per hour.
                        umsatzProStunde = UmsatzErreicht / StundenDauerAngerechnetHauptstatus;
                    }
                    else
                    {
                        umsatzProStunde = 0;
                    }
                }
                return umsatzProStunde.Value;
            }
        }

        /// <summary>
        ///     Gibt die Differenz aus geplanten Stunden und bereits allen angerechneten Stunden
        ///     der Leistungszeit zurück.
        /// </summary>
        public decimal OffenesStundenBudget => StundenGeplant - StundenDauerAngerechnetLeistungszeit;

        /// <summary>
        ///     Berechnet die Abweichung des eingetragenen Umsatzes für Berechnung des Ist-Umsatz/Teil-Wertes
        ///     und des konstanten Umsatzes für die Teil-Prämie im Verhältnis zum erwarteten Umsatz
        /// </summary>
        public decimal UmsatzBerechnetAufIstAbweichung
        {
            get
            {
                if (UmsatzFuerIst > 0)
                {
                    // This is a relative deviation, with the Ist revenue as the base. Example:
                    // expected 1,100 against Ist 1,000 gives 0.1, meaning 10 % above. The result
                    // is 0 when the base is zero or negative.
                    return UmsatzErwartet / UmsatzFuerIst - 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        ///     Berechnet die Abweichung des eingetragenen Umsatzes für Berechnung des Ist-Umsatz/Teil-Wertes
        ///     und des konstanten Umsatzes für die Teil-Prämie im Verhältnis zum erwarteten Umsatz
        /// </summary>
        public decimal UmsatzBerechnetAufPraemieAbweichung
        {
            get
            {
                if (UmsatzFuerPraemie > 0)
                {
                    // Same formula, with the bonus revenue as the base. Example: expected 900
                    // against 1,000 gives -0.1.
                    return UmsatzErwartet / UmsatzFuerPraemie - 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        ///     Holt den erreichten Umsatz laut Einteilung
        /// </summary>
        public decimal UmsatzErreicht
        {
            get
            {
                if (EinteilungAbteilung != null)
                {
                    return EinteilungAbteilung.UmsatzErreicht;
                }
                return 0;
            }
        }

        /// <summary>
        ///     Gibt den vom Kunden definierten Umsatz zurück, der an dem Tag bei der Abteilung erwartet wird.
        ///     Wird von UI benutzt und für Prämie-Berechung genutzt.
        /// </summary>
        public decimal UmsatzErwartet
        {
            get
            {
                if (EinteilungAbteilung != null)
                {
                    // A customer-defined expectation wins only when it is positive. Otherwise the
                    // plan revenue is used, and without a record the result is 0.
                    if (EinteilungAbteilung.UmsatzErwartet > 0)
                    {
                        return EinteilungAbteilung.UmsatzErwartet;
                    }
                    return UmsatzPlan;
                }
                return 0;
            }
        }

        /// <summary>
        ///     Gibt den Umsatz zurück, welcher je nach
        ///     Kundenanforderung die Ist-Stunden berechnet.
        /// </summary>
        public decimal UmsatzFuerIst
        {
            get
            {
                if (umsatzFuerIst == -1)
                {
                    umsatzFuerIst = EinteilungMitarbeiterStunde.Sum(x => x.UmsatzNachIstLeistung);
                }
                return umsatzFuerIst;
            }
        }

        /// <summary>
        ///     Gibt den Umsatz zurück, welcher je nach
        ///     Kundenanforderung die Prämie-Stunden berechnet.
        /// </summary>
        public decimal UmsatzFuerPraemie
        {
            get
            {
                if (umsatzFuerPraemie == -1)
                {
                    umsatzFuerPraemie = EinteilungMitarbeiterStunde.Sum(x => x.UmsatzFuerPraemie);
                }
                return umsatzFuerPraemie;
            }
        }

        /// <summary>
        ///     Holt den Plan-Umsatz laut Einteilung
        /// </summary>
        public decimal UmsatzPlan
        {
            get
            {


                if (EinteilungAbteilung != null)
                {
                    return EinteilungAbteilung.UmsatzPlan;
                }
                return 0;
            }
        }

        /// <summary>
        /// Holt die Anzahl an urlaubstagen, die für die aktiven Mitarbeiter am angegebenen Datum neu entstehen
        /// </summary>
        public decimal UrlaubsTageNeuanspruchDate
        {
            get
            {
                if (urlaubsTageNeuanspruchDate == -1)
                {
                    // Counts every active employee of the parent day, not only those assigned to
                    // this department.
                    urlaubsTageNeuanspruchDate = Parent.AktiveMitarbeiter.Sum(x => UrlaubsanspruchTage.getUrlaubAnspruchTageNeuEntstehung(Date, x));
                }
                return urlaubsTageNeuanspruchDate;
            }
        }

        /// <summary>
        /// Holt die Anzahl an urlaubstagen, die bis zum Abteilungstag bereits verbraucht sind
        /// </summary>
        public decimal UrlaubsTageVerbrauchtDate
        {
            get
            {
                if (urlaubsTageVerbrauchtDate == -1)
                {
                    // Hour and day records of this department for this day are passed in. Both
                    // lists are the cached snapshots.
                    urlaubsTageVerbrauchtDate = UrlaubsanspruchTage.getUrlaubsTageVerbraucht(EinteilungMitarbeiterTag, EinteilungMitarbeiterStunde);
                }
                return urlaubsTageVerbrauchtDate;
            }
        }

        public FreieUrlKalk FreieUrlaubKapazitaet
        {
            get
            {
                if (freieUrlaubKapazitaet == null)
                {
                    // Walks three levels up the tree, so this node must sit under a complete
                    // hierarchy before it is accessed. Only the proportional assignments for this
                    // department are handed over.
                    freieUrlaubKapazitaet = new FreieUrlKalk(Department, Date, Parent.Parent.Parent.MitarbeiterInAbteilungenAnteilig.Where(x => x.Abteilung == Department).ToList(), EinteilungMitarbeiterStunde, EinteilungMitarbeiterTag, EinteilungAbteilung);
                }

                return freieUrlaubKapazitaet;
            }
        }

        /// <summary>
        ///  Prüft, ob die aufsummierten Stunden aller als echt gearbeitet gewerteten Stunden die 
        ///  definiert Minimalbesetzung überschreitet. Wird vom UI benutzt um die Häkchen in der
        ///  Stunden-Spalte anzuzeigen.
        /// </summary>
        public bool MinimalbesetzungUeberschritten
        {
            get
            {
                if (!minimalbesetzungUeberschritten.HasValue)
                {
                    //diese Schicht ist also echt gearbeitet, also alle Stati, die für diese Feature in Frage kommen
                    BesetzungTester tester = new BesetzungTester(1, EinteilungMitarbeiterStunde.Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Hauptstatus).ToList());

                    // Only main-status shifts with credited hours count as actually worked.
                    int realbesetzungmax = tester.GetRealbesetzungMax();
                    // A maximum staffing of 0 always gives false. Otherwise the check is strict:
                    // exactly reaching Minimalbesetzung is not enough.
                    minimalbesetzungUeberschritten = tester != null && realbesetzungmax > 0 ?
                        realbesetzungmax > Department.Minimalbesetzung
                        : false;
                }
                return minimalbesetzungUeberschritten.Value;
            }
        }

        /// <summary>
        ///     Vergleicht nach BOAbteilung.Compare
        /// </summary>
        /// <returns></returns>
        public int CompareTo(ScheduleTreeNodeDepartment other)
        {
            // Order follows BOAbteilung.Compare only. Other must not be null, because its
            // Department is read directly.
            return BOAbteilung.Compare(Department, other.Department);
        }

        /// <summary>
        ///     Bekommt einen aus der Hashtabelle raus, oder wenn er noch NICHT existiert, haut er erstmal einen neuen rein. Mit
        ///     get kann man also was reinhauen.
        /// </summary>
        /// <param name="pEmployee"></param>
        /// <returns></returns>
        public ScheduleTreeNodeEmployee getOrCreate(BOMitarbeiter pEmployee)
        {
            // Creates at most one employee node per employee. Later calls return the same
            // instance, so state set on it is kept.
            if (!Subnodes.ContainsKey(pEmployee))
            {
                Subnodes.Add(pEmployee, new ScheduleTreeNodeEmployee(this, pEmployee));
            }

            return Subnodes[pEmployee];
        }

        /// <summary>
        ///     Holt einen aus der Hashtabelle raus. Ist ein Check, ob der Node existiert.
        /// </summary>
        /// <param name="pEmployee"></param>
        /// <returns></returns>
        public ScheduleTreeNodeEmployee get(BOMitarbeiter pEmployee)
        {
            if (!Subnodes.ContainsKey(pEmployee))
            {
                return null;
            }

            return Subnodes[pEmployee];
        }
        
        public IEnumerable<ScheduleTreeNodeEmployee> getSubnodes()
        {
            // Sorted through ScheduleTreeNodeEmployee's own IComparable, so the order is
            // recomputed on each call and reflects employees added since.
            return Subnodes.Values.OrderBy(x => x);
        }

        /// <summary>
        ///     Prüft, ob der angegebene Mitarbeiter diesem Umsatz-Node zugeordnet ist. Wird bei der Berechnung der
        ///     Namenskonflikte genutzt.
        /// </summary>
        internal bool Contains(BOMitarbeiter pEmployee, bool pOnlyWhenVisible)
        {
            // Matches by reference equality on BOMitarbeiter. With pOnlyWhenVisible set, hidden
            // employee nodes do not count.
            foreach (var node in Subnodes.Values)
            {
                if (node.Employee == pEmployee)
                {
                    if (!pOnlyWhenVisible || node.Displayed)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
