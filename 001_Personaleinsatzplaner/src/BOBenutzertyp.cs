/*
 * Holds one user group's permission set and edits it in a property grid. Most rights are plain
 * flags for evaluations, administration and viewing. Three hidden flags for changing schedules are
 * shown through three linked checkbox properties, whose setters keep them in matching
 * combinations. Permission checks go through ContainsBerechtigung, which maps each
 * Berechtigungstypen value to a stored flag, a derived property or a comparison of Wo. Lists of
 * planable employees and viewable departments come from link containers in Program.Stamm. Deleting
 * the group is refused while users are assigned, and otherwise removes those link rows before the
 * group itself; the context menu creates or moves users, and GUIErstelleStandardwerte seeds five
 * default groups.
 */
using Cliver;
using Microsoft.VisualBasic;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Dialoge;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Dialoge;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Categories and display names carry numeric prefixes such as "3.2." and "3.3.", so a grid
    /// sorting alphabetically lists groups and fields in this numeric order. IComparable lets lists
    /// of groups sort by CompareTo below, which orders by Bezeichnung and then ID.
    /// </summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<BOBenutzertyp>))]
    [Category("Wo")]
    [BeiProgrammstartLaden]
    public class BOBenutzertyp : datenbankKlasse_Stammdaten1, IComparable<BOBenutzertyp>, IDatenfeldBezeichnung, IDatenfeldAktiv, IStammdatenEintragPflicht
    {
        #region Programatically needed

        /// <summary>
        /// DefaultValue(true) only tells the grid which value counts as the default for display and
        /// reset; the attribute itself does not assign the property.
        /// </summary>
        [Category("1. Eigenschaften"), DisplayName("1.2. Aktiv"), Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?"), TypeConverter(typeof(BooleanconverterDE)), DefaultValue(true)]
        public bool Aktiv { get; set; }

        #endregion Programatically needed

        /// <summary>
        /// The three evaluation levels are independent flags and ContainsBerechtigung reads each
        /// one separately, so setting sehr sensibel does not imply sensibel or unsensibel.
        /// </summary>
        [Category("4.1. Auswertungen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("4.1.5. Auswertung sehr sensibel einsehen"), Description("zB Mitarbeiterkosten")]
        public bool AuswertungSehrSensibelEinsehen { get; set; }

        [Category("4.1. Auswertungen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("4.1.4. Auswertung sensibel einsehen"), Description("zB Leistungsentwicklungsblatt und Export von Zeitaufzeichnungen")]
        public bool AuswertungSensibelEinsehen { get; set; }

        [Category("4.1. Auswertungen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("4.1.3. Auswertung unsensibel einsehen"), Description("zB Mitarbeiterliste, Salden von Stundenkonto und Urlaubskonto")]
        public bool AuswertungUnsensibelEinsehen { get; set; }

        [Category("4.1. Auswertungen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("4.1.1. Eigenes Stunden-/Urlaubskonto"), Description("Vorschau - kann sich bis zum (monatlichen) Stundenübertrag noch ändern. Dies berechtigt auch zum Einsehen von vergangenen Tagen.")]
        public bool AuswertungEigenStundenVorschau { get; set; }

        [Category("4.1. Auswertungen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("4.1.2. Eigene Leistungskennzahlen"), Description("Vorschau - können sich zB durch nächsten Import ändern")]
        public bool AuswertungEigenLeistung { get; set; }

        /// <summary>
        /// This flag has no case in ContainsBerechtigung, and neither do
        /// ZeiterfassungStartenErlaubt, FreizeitantragErlaubt, AbgeschlossenesBearbeiten and the
        /// two own-evaluation flags, so IsBerechtigt cannot answer for any of them.
        /// </summary>
        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("5.1. Hauptanwendung starten"), Description("Ellemex Windows Client mit Benutzername und Passwort startbar")]
        public bool HauptanwendungLoginErlaubt { get; set; }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("5.2. Zeiterfassung starten"), Description("Zeiterfassungsbenutzer (Zeiterfassung im Namen) öffnen immer Terminal. Alle anderen Einzelplatz.")]
        public bool ZeiterfassungStartenErlaubt { get; set; }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("5.3. Freizeitantrag"), Description("")]
        public bool FreizeitantragErlaubt { get; set; }

        /// <summary>
        /// This property has no Range attribute, unlike RueckschauTage and NachbearbeitungTage.
        /// </summary>
        [Category("5. Verwaltung"), DisplayName("5.3.2 Freizeit Anmeldefrist"), Description("In Tagen. 1 = Kann heute für morgen beantragen. 2 = Kann heute für übermorgen beantragen.")]
        public int FreizeitAnmeldefrist { get; set; }

        /// <summary>
        /// CompareTo sorts by this text first, so two groups with the same Bezeichnung are told
        /// apart only by ID.
        /// </summary>
        [Category("1. Eigenschaften"), DisplayName("1.1. Bezeichnung"), Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)"), StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        public string Bezeichnung { get; set; }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), Description("Gibt an, ob der User Stundenüberträge machen darf"), DisplayName("5.6. Stundenübertrag")]
        public bool DarfMonatuebertragen { get; set; }

        [Category("3. Einteilung ändern"), TypeConverter(typeof(BooleanconverterDE)), Description("Gibt an, ob der User Krankenstände, Arztbesuche, Arbeit in Zuschlagszeiten etc. bestätigen darf."), DisplayName("3.8. Darf Sonstiges bestätigen")]
        public bool DarfTagstatusBestaetigen { get; set; }

        [Category("3. Einteilung ändern"), TypeConverter(typeof(BooleanconverterDE)), Description("Gibt an, ob der User Urlaub bestätigen darf."), DisplayName("3.7. Darf Urlaub bestätigen")]
        public bool DarfUrlaubBestaetigen { get; set; }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), Description("Gibt an, ob der User Umsatzplanung machen darf"), DisplayName("5.7. Umsatzplanung")]
        public bool DarfUmsatzPlanen { get; set; }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("5.9. Einstellungen ändern")]
        public bool EinstellungenAendern { get; set; }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("5.8. Einstellungen einsehen")]
        public bool EinstellungenEinsehen { get; set; }

        [Category("2. Einteilung einsehen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("2.1.1. Eigene Einteilung einsehen"), Description("Sonderberechtigung bezieht sich nur auf Zeiterfassung")]
        public bool EinteilungEigenEinsehen { get; set; }

        /// <summary>
        /// EinteilungVorschauTage has no Range attribute. The seeded groups use 9999 days, or 0 or
        /// 14 days for the Mitarbeiter group.
        /// </summary>
        [Category("2. Einteilung einsehen"), DisplayName("2.4. Einteilung Vorschautage"), Description("Max. Tage Vorschau für Einteilungen (abhängig von Datum auf Client PC. Aktueller Tag zählt nicht mit)")]
        public int EinteilungVorschauTage { get; set; }

        /// <summary>
        /// Range(0, 99999) is a data-annotation rule; the seeded values 0, 400 and 9999 all fall
        /// inside it.
        /// </summary>
        [Category("2. Einteilung einsehen"), DisplayName("2.5. Einteilung Rückschautage"), Description("Max. Tage Rückschau für Einteilungen (abhängig von Datum auf Client PC. Aktueller Tag zählt nicht mit)"), Range(0, 99999, ErrorMessage = "Muss im Bereich [0...99999] sein")]
        public int RueckschauTage { get; set; }

        #region Berechtigungen Einteilung

        //einteilung eigene änderbar
        [Category("3. Einteilung ändern"), DisplayName("3.1. Sich selber planen"), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(BooleanconverterBerechtigung)), NotMapped]
        public bool EinteilungEigenAendernDisplay
        {
            // The getter shows the stored own-schedule flag unchanged; this grid row adds only the
            // cascading behaviour of the setter.
            get
            {
                return EinteilungEigenAendern;
            }
            set
            {
                //wenn angeklickt, dann true, sonst uncheck between, wobei uncheck mit aktualisieren der reihe wo uncheck linked ist zu checkbetween ausscheidet -> alle andere reihen mit uncheck verknüpft aktualisieren falls man von oben ganz rechts nach unten ganz links z.b. hüpft

                if (value)
                    EinteilungEigenAendern = true;
                else
                {
                    //dann muss auch alles andere weg
                    EinteilungEigenAendern = false;
                    // Clearing self-planning also clears both other-schedule flags. Afterwards 3.2
                    // and 3.3 both read false, so no combination remains in which others can be
                    // planned without planning oneself.
                    EinteilungFremdAendern = false;
                    EinteilungNurUntergebeneAendern = false;
                }
            }
        }

        /// <summary>
        /// Shows the employees this group may plan as an editable list in the grid. The editor and
        /// converter work on the cached field below, and NotMapped marks the property as not mapped
        /// to a column.
        /// </summary>
        [Category("3. Einteilung ändern"), DisplayName("3.4. Ausgewählte planen"), RefreshProperties(RefreshProperties.All), NotMapped, TypeConverter(typeof(MitarbeiterListConverter)), Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungUndFirmaUndBenutzertypUndRolleAuswahlEditor), typeof(UITypeEditor))]
        public List<BOMitarbeiter> PlanbareMitarbeiterTempEditor
        {
            get
            {
                // The list is filled on first read by matching each link row's group ID against
                // this ID. The result is cached, so link rows added to Program.Stamm later are not
                // seen until the setter replaces the field.
                if (planbareMitarbeiterTempEditor == null)
                    planbareMitarbeiterTempEditor = Program.Stamm.BenutzerTyp_MitarbeiterPlanbar.Values.Where(x => x.BenutzerGruppe.ID == ID).Select(x => x.Mitarbeiter).ToList();

                return planbareMitarbeiterTempEditor;
            }
            set
            {
                // The setter only replaces the cached list; nothing in this class writes the new
                // selection into the BenutzerTyp_MitarbeiterPlanbar container.
                planbareMitarbeiterTempEditor = value;
            }
        }
        /// <summary>
        /// Null means not loaded yet; an empty list means loaded, with no planable employees.
        /// </summary>
        List<BOMitarbeiter> planbareMitarbeiterTempEditor = null;

        [Category("2. Einteilung einsehen"), Description("Welche Abteilungen dürfen eingesehen werden."), DisplayName("2.1.8 Ausgewählte Abteilungen"), RefreshProperties(RefreshProperties.All), NotMapped, TypeConverter(typeof(AbteilungsListConverter)), Editor(typeof(AbteilungsAuswahlEditor), typeof(UITypeEditor))]
        public List<BOAbteilung> EinsehbareAbteilungenTempEditor
        {
            get
            {
                // Same lazy load as the planable list, but reading BenutzerTyp_AbteilungEinsehbar
                // by group ID. DarfEinsehenIrgendwas and GetAbteilungenEinsehbarExplizitGenannt
                // instead compare the link row's group by reference.
                if (einsehbareAbteilungenTempEditor == null)
                    einsehbareAbteilungenTempEditor = Program.Stamm.BenutzerTyp_AbteilungEinsehbar.Values.Where(x => x.BenutzerGruppe.ID == ID).Select(x => x.Abteilung).ToList();

                return einsehbareAbteilungenTempEditor;
            }
            set
            {
                // Replacing this list does not change DarfEinsehenIrgendwas, which reads the
                // container rather than this field.
                einsehbareAbteilungenTempEditor = value;
            }
        }
        List<BOAbteilung> einsehbareAbteilungenTempEditor = null;

        //einteilung andere änderbar
        [Category("3. Einteilung ändern"), Description("Darf unterstellte Mitarbeiter planen."), DisplayName("3.2. Eigene Mitarbeiter planen"), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(BooleanconverterBerechtigung)), NotMapped]
        public bool EinteilungEigeneMitarbeiterAendern
        {
            // The getter reads only EinteilungFremdAendern, so this row is also checked when 3.3
            // is active. With Fremd true and NurUntergebene true only 3.2 is checked; with Fremd
            // true and NurUntergebene false both 3.2 and 3.3 are checked.
            get
            {
                //lt. designentscheidung muss fremde aktiviert sein, wenn andere änderbar aktiv wird, daher return zwangsweise true, wenn fremde englisch FO true
                return EinteilungFremdAendern;
            }
            set
            {
                //wenn angeklickt, dann true, sonst uncheck between, wobei uncheck mit aktualisieren der reihe wo uncheck linked ist zu checkbetween ausscheidet -> alle andere reihen mit uncheck verknüpft aktualisieren falls man von oben ganz rechts nach unten ganz links z.b. hüpft

                if (value)
                {
                    // Checking 3.2 sets all three stored flags (own, other and subordinates-only).
                    // This also makes 3.3 read false, because its getter needs NurUntergebene to
                    // be false.
                    EinteilungEigenAendern = true;

                    //wenn andere dann muss auch fremde eingeschalten werden - enlischer fremd -> aka alle mitarbeiter im planer außer ich
                    //Design Entscheidung: die Berechtgiung, fremde Einteilungen ändern zu dürfen, schließt auch die Berechtigung zu, eigene Einteilungen ändern zu dürfen.
                    EinteilungFremdAendern = true;
                    EinteilungNurUntergebeneAendern = true;
                }
                else
                {
                    //muss alles uncheck werden bis zu dem wo unchecked gewählt wird
                    EinteilungFremdAendern = false;
                    // Unchecking 3.2 clears both other-schedule flags but leaves
                    // EinteilungEigenAendern as it was, so 3.1 is unchanged and 3.3 also reads
                    // false afterwards.
                    EinteilungNurUntergebeneAendern = false;
                }
            }
        }

        [Category("3. Einteilung ändern"), DisplayName("3.3. Alle Mitarbeiter planen"), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(BooleanconverterBerechtigung)), NotMapped]
        public bool EinteilungAlleMitarbeiterAendern
        {
            // Resulting states: Fremd false gives false; Fremd true with NurUntergebene true gives
            // false; Fremd true with NurUntergebene false gives true.
            get
            {
                //nur true wenn FMA und SMA nicht beide gelten -> z.b: fma = true + sma = false = alle anderen -> fma && !sma; egal ""previous"" value! -> getter means fma = true & sma = false -> gheert zu 2tem designteil
                return EinteilungFremdAendern && !EinteilungNurUntergebeneAendern;
            }
            set
            {
                //wenn angeklickt, dann true, sonst uncheck between, wobei uncheck mit aktualisieren der reihe wo uncheck linked ist zu checkbetween ausscheidet -> alle andere reihen mit uncheck verknüpft aktualisieren falls man von oben ganz rechts nach unten ganz links z.b. hüpft

                if (value)
                {
                    // Checking 3.3 sets own and other to true and clears subordinates-only. That
                    // combination also makes 3.2 read true, since its getter only needs
                    // EinteilungFremdAendern.
                    EinteilungEigenAendern = true;

                    //wenn andere dann muss auch fremde eingeschalten werden - enlischer fremd -> aka alle mitarbeiter im planer außer ich
                    //Design Entscheidung: die Berechtgiung, fremde Einteilungen ändern zu dürfen, schließt auch die Berechtigung zu, eigene Einteilungen ändern zu dürfen.
                    EinteilungFremdAendern = true;

                    //wenn andere muss aber dann auch sma unchecked sein
                    EinteilungNurUntergebeneAendern = false;

                    //wäre dann: eigene fremde nicht untergeb = alle andere änderbar // gehört zu 2tem designteil
                }
                else
                {
                    //muss alles uncheck werden bis zu dem wo unchecked gewählt wird
                    EinteilungFremdAendern = true;
                    // Unchecking 3.3 keeps EinteilungFremdAendern true and sets NurUntergebene to
                    // true, because value is false here. That is the 3.2 combination, so the row
                    // falls back to planning subordinates only, and EinteilungEigenAendern is left
                    // as it was.
                    EinteilungNurUntergebeneAendern = !value;
                }
            }
        }

        /// <summary>
        /// eigene Einteilungen ändern - wenn false, ist default von ctor auch false (eigene nicht zugelässig)
        /// </summary>
        [Browsable(false)]
        public bool EinteilungEigenAendern { get; set; }

        /// <summary>
        /// nur unterstellte ändern - wenn false, ist default von ctor auch false (unterstellte nicht zugelässig)
        /// </summary>
        [Browsable(false)]
        public bool EinteilungNurUntergebeneAendern { get; set; }

        /// <summary>
        /// fremde Einteilungen ändern - wenn false, ist default von ctor auch false (fremde nicht zugelässig)
        /// </summary>
        [Browsable(false)]
        public bool EinteilungFremdAendern { get; set; }

        #endregion Berechtigungen Einteilung

        /// <summary>
        /// EinteilungFremdEinsehen is one of the seven flags DarfEinsehenIrgendwas checks, and the
        /// EinsatzplanungOeffnen permission is derived from that property.
        /// </summary>
        [Category("2. Einteilung einsehen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("2.1.6. Alle einsehen"), Description("Alle Mitarbeiter einsehen")]
        public bool EinteilungFremdEinsehen { get; set; }

        /// <summary>
        /// Overrides the base class's group label with a fixed text, the same for every instance.
        /// </summary>
        public override string GruppenName => "Benutzergruppen";

        /// <summary>
        /// The seeded Einsatzplaner group gets 400 days here; administrators and personnel
        /// administrators get 9999.
        /// </summary>
        [Category("3. Einteilung ändern"), DisplayName("3.5. Einteilung Nachbearbeitungstage"), Description("Max. Tage die rückwirkend bearbeitet werden dürfen. Für abgeschlossenen Zeitraum ist zusätzliche Berechtigung nötig."), Range(0, 99999, ErrorMessage = "Muss im Bereich [0...99999] sein")]
        public int NachbearbeitungTage { get; set; }

        [Category("3. Einteilung ändern"), DisplayName("3.9. Abgeschlossenes Bearbeiten"), TypeConverter(typeof(BooleanconverterDE)), Description("Einteilungen im abgeschlossenen Zeitraum ändern. Super-Administrator hat diese Berechtigung immer.")]
        public bool AbgeschlossenesBearbeiten { get; set; }

        /// <summary>
        /// Tells the base class which container of the given DatenZentrum holds groups;
        /// GUIErstelleStandardwerte adds its new groups to this same container.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Benutzergruppen;
        }

        [Browsable(false)]
        public BOBenutzertyp Self { get { return this; } }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("5.5. Stammdaten ändern")]
        public bool StammdatenAendern { get; set; }

        [Category("5. Verwaltung"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("5.4. Stammdaten einsehen")]
        public bool StammdatenEinsehen { get; set; }

        /// <summary>
        /// ContainsBerechtigung compares Wo for exact equality, so each WoBerechtigung value
        /// answers only its own permission type. For example, AlleFilialen does not also pass the
        /// EigeneStammFiliale check.
        /// </summary>
        [Category("3. Einteilung ändern"), Description("Wo darf geplant werden."), DisplayName("3.6. Welche Filialen")]
        public WoBerechtigung Wo { get; set; }

        /// <summary>
        /// The five scope flags 2.1.2 to 2.1.5 and 2.1.7 have no case in ContainsBerechtigung. In
        /// this class they are read only by the two derived viewing properties below.
        /// </summary>
        [Category("2. Einteilung einsehen"), Description("Wo darf eingesehen werden."), DisplayName("2.1.2 Eigene Abteilung"), TypeConverter(typeof(BooleanconverterBerechtigung))]
        public bool EigeneAbteilungEinsehen { get; set; }

        [Category("2. Einteilung einsehen"), Description("Wo darf eingesehen werden."), DisplayName("2.1.3 Eigene Springer Abteilungen"), TypeConverter(typeof(BooleanconverterBerechtigung))]
        public bool EigeneSpringerAbteilEinsehen { get; set; }

        [Category("2. Einteilung einsehen"), Description("Wo darf eingesehen werden."), DisplayName("2.1.4 Eigene Filiale"), TypeConverter(typeof(BooleanconverterBerechtigung))]
        public bool EigeneFilialeEinsehen { get; set; }

        [Category("2. Einteilung einsehen"), Description("Wo darf eingesehen werden."), DisplayName("2.1.5 Eigene Springer Filialen"), TypeConverter(typeof(BooleanconverterBerechtigung))]
        public bool EigeneSpringerFilialenEinsehen { get; set; }

        [Category("2. Einteilung einsehen"), Description("Wer darf eingesehen werden."), DisplayName("2.1.7 Eigene Mitarbeiter"), TypeConverter(typeof(BooleanconverterBerechtigung))]
        public bool EigeneMitarbeiterEinsehen { get; set; }

        /// <summary>
        /// richtige "wo" Werte auswählen, dann kann auch 1 Stunde erstellt werden - macht sonst keinen Sinn, dass jemand eine 1h Einteilung sieht, aber nicht erstellen darf
        /// </summary>
        [Browsable(false)]
        public bool DarfEinsehenIrgendwas
        {
            get
            {
                // Any one of the seven viewing flags is enough. Only when all seven are false does
                // the property scan the department links in Program.Stamm.
                if (EinteilungEigenEinsehen || EinteilungFremdEinsehen || EigeneFilialeEinsehen || EigeneSpringerFilialenEinsehen || EigeneAbteilungEinsehen || EigeneSpringerAbteilEinsehen || EigeneMitarbeiterEinsehen)
                    return true;

                // This compares the group by reference with this, so a group with at least one
                // explicitly named viewable department may open planning even with every viewing
                // flag off.
                if (Program.Stamm.BenutzerTyp_AbteilungEinsehbar.Values.Any(x => x.BenutzerGruppe == this))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// für Abfragen in LoginCheck um auch zu wissen ob in jene UC's gesprungen werden soll die keinen Mitarbeiter umgehend zuordnen müssen
        /// </summary>
        [Browsable(false)]
        public bool DarfEinsehenBestimmteOderAlleFremde
        {
            get
            {
                // Same test as DarfEinsehenIrgendwas but without EinteilungEigenEinsehen. A group
                // that may only view its own schedule therefore gets false here and true there.
                return (EinteilungFremdEinsehen || EigeneFilialeEinsehen || EigeneSpringerFilialenEinsehen || EigeneAbteilungEinsehen || EigeneSpringerAbteilEinsehen || EigeneMitarbeiterEinsehen || Program.Stamm.BenutzerTyp_AbteilungEinsehbar.Values.Any(x => x.BenutzerGruppe == this));
            }
        }

        /// <summary>
        /// A separate WoBerechtigung scope for the department revenue plan; ContainsBerechtigung
        /// does not consult it.
        /// </summary>
        [Category("4.2. Auswertungen mit Sonderberechtigungen"), Description("Was darf ausgewertet werden."), DisplayName("4.2.1. Abteilungsumsatzplan")]
        public WoBerechtigung AuswertungAbteilungsumsatzplanWo { get; set; }

        public override string TabellenName
        {
            // Fixed table name returned to the base class for this type.
            get { return "tbl_stamm_benutzertyp"; }
        }

        /// <summary>
        /// Initialised to true for each new instance; NotMapped marks it as not mapped to a column
        /// of the group's table.
        /// </summary>
        [Category("2. Einteilung einsehen"), TypeConverter(typeof(BooleanconverterDE)), DisplayName("2.6. Infobox bei Einsehbaren"), Description("Infobox und Stunden-/Urlaubskonto bei allen einsehbaren Mitarbeitern zeigen. Standardmäßig nur für Mitarbeiter gezeigt für die es eine Planungsberechtigung gibt."), NotMapped]
        public bool InfoboxBeiEinsehbarenMas { get; set; } = true;

        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            // Starts from the base class's messages and appends one newline-terminated line for
            // each rule broken here, so callers get all problems in one string.
            string info = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            // This catches the one stored combination the grid setters cannot produce but direct
            // assignment can: subordinates-only without the right to plan others. Example: Fremd
            // false with NurUntergebene true makes both 3.2 and 3.3 read false, yet the flag is
            // set.
            if (EinteilungNurUntergebeneAendern && !EinteilungFremdAendern) info += "'Fremd = Unterstellte' kann nur in Kombination mit 'Fremde Einteilung ändern' aktiviert werden\n";
            return info;
        }

        public bool IsBerechtigt(Berechtigungstypen BT)
        {
            // Instance shortcut that calls ContainsBerechtigung with this group.
            return BOBenutzertyp.ContainsBerechtigung(this, BT);
        }

        public static bool ContainsBerechtigung(BOBenutzertyp Benutzertyp, Berechtigungstypen Berechtigung)
        {
            // Each case returns one stored flag, one derived property or one Wo comparison; values
            // without a case fall to default and return false. A null group throws on every case
            // that reads a property, while Nichts and default return false without touching it.
            switch (Berechtigung)
            {
                case Berechtigungstypen.StammdatenEinsehen:
                    return Benutzertyp.StammdatenEinsehen;
                case Berechtigungstypen.StammdatenAendern:
                    return Benutzertyp.StammdatenAendern;
                // These two cases go through the linked grid properties. A group with all-employee
                // rights also passes EigeneMitarbeiterAendern, because that getter reads only
                // EinteilungFremdAendern.
                case Berechtigungstypen.EinteilungAlleMitarbeiterAendern:
                    return Benutzertyp.EinteilungAlleMitarbeiterAendern;
                case Berechtigungstypen.EinteilungEigeneMitarbeiterAendern:
                    return Benutzertyp.EinteilungEigeneMitarbeiterAendern;
                // Opening the planning view is granted when any viewing right exists, including an
                // explicitly linked department.
                case Berechtigungstypen.EinsatzplanungOeffnen:
                    return Benutzertyp.DarfEinsehenIrgendwas;
                case Berechtigungstypen.EinteilungFremdEinsehen:
                    return Benutzertyp.EinteilungFremdEinsehen;
                case Berechtigungstypen.EinteilungEigenAendern:
                    return Benutzertyp.EinteilungEigenAendern;
                case Berechtigungstypen.EinteilungEigenEinsehen:
                    return Benutzertyp.EinteilungEigenEinsehen;
                case Berechtigungstypen.AuswertungUnsensibelEinsehen:
                    return Benutzertyp.AuswertungUnsensibelEinsehen;
                case Berechtigungstypen.AuswertungSensibelEinsehen:
                    return Benutzertyp.AuswertungSensibelEinsehen;
                case Berechtigungstypen.AuswertungSehrSensibelEinsehen:
                    return Benutzertyp.AuswertungSehrSensibelEinsehen;
                case Berechtigungstypen.EinstellungenAendern:
                    return Benutzertyp.EinstellungenAendern;
                case Berechtigungstypen.EinstellungenEinsehen:
                    return Benutzertyp.EinstellungenEinsehen;
                // The permission name and the flag name differ here: DarfSonstigesBestaetigen maps
                // to DarfTagstatusBestaetigen.
                case Berechtigungstypen.DarfSonstigesBestaetigen:
                    return Benutzertyp.DarfTagstatusBestaetigen;
                case Berechtigungstypen.DarfUrlaubBestaetigen:
                    return Benutzertyp.DarfUrlaubBestaetigen;
                case Berechtigungstypen.DarfUmsatzPlanen:
                    return Benutzertyp.DarfUmsatzPlanen;
                case Berechtigungstypen.DarfMonatuebertragen:
                    return Benutzertyp.DarfMonatuebertragen;
                case Berechtigungstypen.Nichts:
                    return false;
                // The four Wo cases test equality, so for a group whose Wo holds one of these four
                // values exactly one of them returns true.
                case Berechtigungstypen.NirgendwoEinteilungAendern:
                    return Benutzertyp.Wo == WoBerechtigung.Nirgendwo;
                case Berechtigungstypen.AlleFilialenEinteilungAendern:
                    return Benutzertyp.Wo == WoBerechtigung.AlleFilialen;
                case Berechtigungstypen.EigeneStammFilialeEinteilungAendern:
                    return Benutzertyp.Wo == WoBerechtigung.EigeneStammFiliale;
                case Berechtigungstypen.EigeneStammUndSpringerFilialenEinteilungAendern:
                    return Benutzertyp.Wo == WoBerechtigung.EigeneStammUndSpringerFilialen;
                default:
                    return false;
            }
        }

        public override void GUILoeschen(object sender, EventArgs e)
        {
            // Deletion is refused while any user still points to this group by reference, so those
            // users must be moved to another group first.
            if (Program.Stamm.Benutzer.Values.Where(x => x.BenutzerGruppe == this).ToList().Any())
            {
                Cliver.Message.Error("Kann nicht gelöscht werden, solange es noch zugeordnete Benutzer gibt. Schieben Sie zuerst die Benutzer in eine andere Benutzergruppe");
                return;
            }
            else if (MessageBox.Show("Wollen Sie folgende Benutzergruppe wirklich löschen?" + "\n\n" + ToStringUserReadable(), "Löschen bestätigen", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // After confirmation, the link rows for planable employees and viewable
                // departments are removed from their containers and the database before the group
                // itself, so no link row is left referring to the deleted group.
                List<BenutzerTyp_MitarbeiterPlanbar> tempBT_MA_Liste = Program.Stamm.BenutzerTyp_MitarbeiterPlanbar.Values.Where(x => x.BenutzerGruppe == this).ToList();
                Program.Stamm.BenutzerTyp_MitarbeiterPlanbar.RemoveRangeInklInDBLoeschen(tempBT_MA_Liste);

                List<BenutzerTyp_AbteilungEinsehbar> tempBT_A_Liste = Program.Stamm.BenutzerTyp_AbteilungEinsehbar.Values.Where(x => x.BenutzerGruppe == this).ToList();
                Program.Stamm.BenutzerTyp_AbteilungEinsehbar.RemoveRangeInklInDBLoeschen(tempBT_A_Liste);

                Loeschen(false); //false wegen s.o
            }
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // Extends the base menu. Extra items are added only when the logged-in user may
                // change master data; otherwise the base menu is returned unchanged.
                ContextMenuStrip kontextMenu = base.GUIKontextmenueBeiAuswahl;

                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    #region Benutzer erstellen

                    // Employees without a user are found with Except against the employees already
                    // linked to a user, then narrowed to Aktiv ones. If none remain, the whole
                    // new-user entry is left out.
                    List<BOMitarbeiter> maMitBenutzer = Program.Stamm.Benutzer.Values.Select(x => x.Mitarbeiter).ToList();
                    List<BOMitarbeiter> maOhneBenutzer = Program.Stamm.Mitarbeiter.Values.Except(maMitBenutzer).Where(x => x.Aktiv).ToList();

                    if (maOhneBenutzer.Count > 0)
                    {
                        ToolStripMenuItem neuerBenutzerItem = new ToolStripMenuItem("Neuen Benutzer erstellen", IconHelper.AddStarToUpperRight(Personaleinsatzplaner.Properties.Resources.User));
                        kontextMenu.Items.Add(neuerBenutzerItem);

                        // A stricter second filter also requires today's normal-hours entry to
                        // mark the employee active. The bulk item appears only for more than one
                        // such employee. Example: three Aktiv employees without a user, two of
                        // them active today, gives one bulk item plus three single items.
                        List<BOMitarbeiter> maAktivOhneBenutzer = maOhneBenutzer.Where(x => x.Aktiv && x.GetNormalStundenEintragFuerTag(DateTime.Now.Date).MitarbeiterAktiv).ToList();
                        if (maAktivOhneBenutzer.Count > 1)
                        {
                            neuerBenutzerItem.DropDownItems.Add("Alle aktiven Mitarbeiter, die noch keinen Benutzer haben", IconHelper.AddStarToUpperRight(Personaleinsatzplaner.Properties.Resources.User), (s, args) =>
                            {
                                // The list was captured when the menu was built, so a click
                                // creates users for the employees found then, all with this group,
                                // in one add call.
                                List<BOBenutzer> neueBenutzer = maAktivOhneBenutzer.Select(x => new BOBenutzer(x) { BenutzerGruppe = this }).ToList();
                                Program.Stamm.Benutzer.AddRangeInklInDBNeuAnlegen(neueBenutzer);
                            });
                        }

                        // The single items list every Aktiv employee without a user, sorted by
                        // display text, including those the today filter left out.
                        foreach (BOMitarbeiter ma in maOhneBenutzer.OrderBy(x => x.ToString()))
                        {
                            neuerBenutzerItem.DropDownItems.Add(ma.ToString(), IconHelper.AddStarToUpperRight(Personaleinsatzplaner.Properties.Resources.User), (s, args) =>
                            {
                                // Each click builds a user for the captured employee with this
                                // group preset and passes it to GUINeu, rather than adding it to
                                // the container here.
                                new BOBenutzer(ma) { BenutzerGruppe = this }.GUINeu(s, args);
                            });
                        }
                    }

                    #endregion Benutzer erstellen

                    // Moves users that already exist into this group through BenutzerHinzufuegen.
                    kontextMenu.Items.Add("Bestehende Benutzer zuweisen", Personaleinsatzplaner.Properties.Resources.verschieben, BenutzerHinzufuegen);

                    // This assistant entry appears only when the server configuration enables it,
                    // and still only inside the master-data permission check above.
                    if (Program.ConfigServer.Ellemex2GoAktiviert)
                    {
                        kontextMenu.Items.Add("Assistent: Ellemex2go freischalten", Personaleinsatzplaner.Properties.Resources.neu, Ellemex2goAssistent);
                    }
                }

                return kontextMenu;
            }
        }

        void Ellemex2goAssistent(object sender, EventArgs e)
        {
            Ellemex2GoFreischalteAssistent.Start(this);
        }

        void BenutzerHinzufuegen(object sender, EventArgs e)
        {
            // The as cast yields null when the dialog result is not a ParamBenutzerMultiple, and
            // the method then returns without changing anything.
            ParamBenutzerMultiple param = AktionParameters.ShowDialog(new ParamBenutzerMultiple(), "Benutzer hinzufügen", "Mitarbeitern als Benutzer einer Benutzergruppe zuweisen") as ParamBenutzerMultiple;
            if (param == null)
                return;

            // Users already in this group are skipped, so only real changes are marked geaendert and
            // saved.
            List<BOBenutzer> listToSave = param.Benutzer.Where(x => x.BenutzerGruppe != this).ToList();

            foreach (BOBenutzer updateBenutzer in listToSave)
            {
                updateBenutzer.BenutzerGruppe = this;
                // Marked as geaendert so the container writes these rows in the update below.
                updateBenutzer.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }

            // A single update call writes all reassigned users. If every selected user was already
            // in the group, the list passed is empty.
            Program.Stamm.Benutzer.InDBUpdaten(listToSave);
        }

        #region Records

        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            // Builds five new groups, separate from the instance this is called on:
            // administrators, employees, planners, personnel administrators and time recording.
            // The initializers set only the stored flags, never the linked grid properties.
            List<BOBenutzertyp> gruppen = new List<BOBenutzertyp>()
                {
                    new BOBenutzertyp
                    {
                        // Administrators get every flag and 9999-day limits (about 27 years);
                        // EinteilungFremdAendern true with NurUntergebene left unset makes 3.3
                        // read true. Mitarbeiter see only their own schedule, with 14 preview days
                        // when the lower-cased database name starts with a fixed prefix and 0
                        // otherwise. Einsatzplaner may plan everyone, but only in their home and
                        // springer branches and 400 days back. Zeiterfassung may only start time
                        // recording.
                        Aktiv = true, AuswertungSehrSensibelEinsehen = true, AuswertungSensibelEinsehen = true, AuswertungUnsensibelEinsehen = true,
                        AuswertungAbteilungsumsatzplanWo = WoBerechtigung.AlleFilialen, DarfMonatuebertragen = true, DarfTagstatusBestaetigen = true,
                        DarfUmsatzPlanen= true, Bezeichnung = "EDV Administratoren", EinstellungenAendern = true, EinstellungenEinsehen = true,
                        EinteilungFremdAendern = true, StammdatenEinsehen = true, StammdatenAendern = true, EinteilungFremdEinsehen = true,
                        NachbearbeitungTage = 9999, EinteilungVorschauTage = 9999, RueckschauTage = 9999,
                        EinteilungEigenAendern = true, EinteilungEigenEinsehen = true, Wo = WoBerechtigung.AlleFilialen,
                        HauptanwendungLoginErlaubt = true, ZeiterfassungStartenErlaubt = true
                    },
                    new BOBenutzertyp
                    {
                        Aktiv = true, AuswertungSehrSensibelEinsehen = false, AuswertungSensibelEinsehen = false, AuswertungUnsensibelEinsehen = false,
                        AuswertungAbteilungsumsatzplanWo = WoBerechtigung.Nirgendwo, DarfMonatuebertragen = false, DarfTagstatusBestaetigen = false,
                        DarfUmsatzPlanen= false, Bezeichnung = "Mitarbeiter", EinstellungenAendern = false, EinstellungenEinsehen = false,
                        EinteilungFremdAendern = false, EinteilungFremdEinsehen = false, StammdatenEinsehen = false, StammdatenAendern = false,
                        NachbearbeitungTage = 0, EinteilungEigenAendern = false, EinteilungEigenEinsehen = true,
                        Wo = WoBerechtigung.Nirgendwo, EinteilungVorschauTage = (datenZentrum.DBName.ToLower().StartsWith("testpepi")?14:0), RueckschauTage = 0
                    },
                    new BOBenutzertyp
                    {
                        Aktiv = true, AuswertungSehrSensibelEinsehen = false, AuswertungSensibelEinsehen = false, AuswertungUnsensibelEinsehen = false,
                        AuswertungAbteilungsumsatzplanWo = WoBerechtigung.Nirgendwo, DarfMonatuebertragen = false, DarfTagstatusBestaetigen = false,
                        DarfUmsatzPlanen= false, Bezeichnung = "Einsatzplaner", EinstellungenAendern = false, EinstellungenEinsehen = false,
                        EinteilungFremdAendern = true, EinteilungFremdEinsehen = true, StammdatenEinsehen = false, StammdatenAendern = false,
                        NachbearbeitungTage = 400, RueckschauTage = 400, EinteilungVorschauTage = 9999,
                        EinteilungEigenAendern = true, EinteilungEigenEinsehen = true, Wo = WoBerechtigung.EigeneStammUndSpringerFilialen,
                        HauptanwendungLoginErlaubt = true, ZeiterfassungStartenErlaubt = true
                    },
                    new BOBenutzertyp
                    {
                        Aktiv = true, AuswertungSehrSensibelEinsehen = false, AuswertungSensibelEinsehen = false, AuswertungUnsensibelEinsehen = false,
                        AuswertungAbteilungsumsatzplanWo = WoBerechtigung.Nirgendwo, DarfMonatuebertragen = true, DarfTagstatusBestaetigen = true,
                        DarfUmsatzPlanen= false, Bezeichnung = "Personalverwalter", EinstellungenAendern = false, EinstellungenEinsehen = false,
                        EinteilungFremdAendern = true, EinteilungFremdEinsehen = true, StammdatenEinsehen = true, StammdatenAendern = true,
                        NachbearbeitungTage = 9999, EinteilungVorschauTage = 9999, RueckschauTage = 9999,
                        EinteilungEigenAendern = true, EinteilungEigenEinsehen = true, Wo = WoBerechtigung.AlleFilialen,
                        HauptanwendungLoginErlaubt = true, ZeiterfassungStartenErlaubt = true
                    },
                    new BOBenutzertyp
                    {
                        Aktiv = true, AuswertungSehrSensibelEinsehen = false, AuswertungSensibelEinsehen = false, AuswertungUnsensibelEinsehen = false,
                        AuswertungAbteilungsumsatzplanWo = WoBerechtigung.Nirgendwo, DarfMonatuebertragen = false, DarfTagstatusBestaetigen = false,
                        DarfUmsatzPlanen= false, Bezeichnung = "Zeiterfassung", EinstellungenAendern = false, EinstellungenEinsehen = false,
                        EinteilungFremdAendern = false, EinteilungFremdEinsehen = false, StammdatenEinsehen = false, StammdatenAendern = false,
                        NachbearbeitungTage = 0, EinteilungEigenAendern = false, EinteilungEigenEinsehen = false,
                        AuswertungEigenLeistung = false, AuswertungEigenStundenVorschau = false,
                        Wo = WoBerechtigung.Nirgendwo, HauptanwendungLoginErlaubt = false, ZeiterfassungStartenErlaubt = true
                    }
                };

            // All five groups are passed to AddRangeInklInDBNeuAnlegen of the Benutzergruppen
            // container in one call.
            datenZentrum.Benutzergruppen.AddRangeInklInDBNeuAnlegen(gruppen);
        }


        #endregion Records

        #region CompareTo

        public int CompareTo(BOBenutzertyp other)
        {
            // Orders by Bezeichnung using string.CompareTo, which is culture-sensitive, then by ID
            // when the names are equal. Example: "Einsatzplaner" sorts before "Mitarbeiter"; two
            // groups named "Mitarbeiter" with numeric IDs 3 and 7 give a negative result for 3. A
            // null other throws, and so does a null Bezeichnung that differs from other's.
            if (Bezeichnung != other.Bezeichnung)
                return Bezeichnung.CompareTo(other.Bezeichnung);
            else
                return ID.CompareTo(other.ID);
        }

        #endregion CompareTo

        internal HashSet<BOAbteilung> GetAbteilungenEinsehbarExplizitGenannt(DatenZentrum stamm)
        {
            // Compares the link row's group by reference and collects the departments into a
            // HashSet, so a department linked twice appears once; the set is empty when no
            // departments are named explicitly.
            return stamm.BenutzerTyp_AbteilungEinsehbar.Values.Where(x => x.BenutzerGruppe == this).Select(x => x.Abteilung).ToHashSet();
        }
    }
}
