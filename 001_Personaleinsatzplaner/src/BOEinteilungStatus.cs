/*
 * Defines the master record for scheduling statuses: how an hour or whole-day assignment is
 * classed, coloured, counted against hours and leave, and validated. Shared default instances are
 * built when the type initializes, and GUIErstelleStandardwerte inserts them.
 * GetOrCreateNichtVerfuegbar derives one more status from an existing leave status. The setters
 * keep GleichzeitigMitStundStatMoeglich tied to Tageweise, and isEigenschaftenKomplett gathers one
 * message per broken rule, some rules keyed on exact names. Context menu actions open a filtered
 * plan view, print a monthly HTML calendar, or merge this status into another by relinking its
 * references inside a transaction scope.
 */
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Parameter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Tools.UITypeEditors;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// DefaultPropertyAttribute makes Bezeichnung the property a PropertyGrid selects first.
    /// IComparable orders statuses by group, then name, then ID (see CompareTo).
    /// </summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<BOEinteilungStatus>))]
    [CategoryAttribute("Was")]
    [DefaultPropertyAttribute("Bezeichnung")]
    [BeiProgrammstartLaden]
    public class BOEinteilungStatus : datenbankKlasse_Stammdaten1, IDatenfeldAktiv, IDatenfeldBezeichnung, IHelperfeldKuerzel, IStammdatenEintragPflicht, IComparable<BOEinteilungStatus>, IDatenfeldFarbe
    {
        /// <summary>
        /// Backing field for GruppeId. It is read or written only while Program.StammIsNull is
        /// true, because both accessors throw otherwise.
        /// </summary>
        private int? gruppeId;
        /// <summary>
        /// These two backing fields stay private so the GleichzeitigMitStundStatMoeglich and
        /// Tageweise setters can enforce together that the first implies the second. Assigning the
        /// fields directly would bypass that rule.
        /// </summary>
        private bool gleichzeitigMitStundStatMoeglich;
        private bool tageweise;

        #region Standardstatus

        /// <summary>
        /// Each Standardwert_ field is one shared instance created when the type initializes.
        /// GUIErstelleStandardwerte puts these same objects into the data center, so later edits to
        /// a stored default change the object behind the field as well.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Verwaltung = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = true,
            BenoetigtBestaetigung = false,
            Bezeichnung = "Verwaltung",
            Farbe = Color.Gold,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = true,
            Tageweise = false,
            TastenKuerzel = "B",
            StundenWerdenAngerechnet = true,
            Gruppe = null
            #endregion
        };
        /// <summary>
        /// Public so other code can recognise the holiday default by name; it fits within the
        /// 20-character cap of Bezeichnung.
        /// </summary>
        public const string Standardwert_Feiertag_Bezeichnung = "Feiertag";
        /// <summary>
        /// Holiday default: whole-day, hours counted, not performance time and not reducing leave,
        /// which is the combination the IstFeiertag checks in isEigenschaftenKomplett accept.
        /// GleichzeitigMitStundStatMoeglich is true so hour assignments can sit on the same day.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Feiertag = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = false,
            Bezeichnung = Standardwert_Feiertag_Bezeichnung,
            IstFeiertag = true,
            Farbe = Color.Cyan,
            GleichzeitigMitStundStatMoeglich = true,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = false,
            Tageweise = true,
            TastenKuerzel = "F",
            StundenWerdenAngerechnet = true,
            Gruppe = null,
            Bearbeitungsvermerk = @"
Österreich: § 9 ARG. Achtung Wenn am Feiertag gearbeitet wird, kann Kollektivvertrag besondere Zuschläge vorsehen.
"
            #endregion
        };
        
        /// <summary>
        /// Used by GetOrCreateNichtVerfuegbar to prefer the regular-leave status when several
        /// statuses reduce leave.
        /// </summary>
        private const string Standardwert_UrlaubRegulaer_Bezeichnung = "Urlaub Regulaer";

        /// <summary>
        /// This name, together with five flag values, makes IstUrlaubUnbezalt true. At 15
        /// characters it survives the 20-character truncation in the Bezeichnung setter.
        /// </summary>
        public const string Standardwert_NichtVerfuegbar_Bezeichnung = "Nicht verfügbar";

        /// <summary>
        /// Regular leave default: reduces leave, whole-day only and hours counted, which satisfies
        /// both leave rules in isEigenschaftenKomplett.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_UrlaubRegulaer = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = false,
            Bezeichnung = Standardwert_UrlaubRegulaer_Bezeichnung,
            Farbe = Color.LightSkyBlue,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = true,
            Stundenweise = false,
            Tageweise = true,
            TastenKuerzel = "U",
            StundenWerdenAngerechnet = true,
            Gruppe = null,
            Autozeitstempeln = true,
            Bearbeitungsvermerk = @"Sollte zusammenhängend, zumindest in ganzen Tagen vergeben werden.
Österreich: § 4 (3) UrlG
Deutschland: § 3 Bundesurlaubsgesetz
Krankenstand oder Pflegeurlaub kann Urlaub unterbrechen siehe DE: § 9 Bundesurlaubsgesetz; AT: § 5 UrlG",
            TrainingZuteilungEmpfehlen = false,
            #endregion
        };
        /// <summary>
        /// Sick default: can be booked by hours or by whole days and needs confirmation.
        /// Autozeitstempeln is set, as for regular leave.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Krank = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = true,
            Bezeichnung = "Krank",
            Farbe = Color.LightPink,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = true,
            Tageweise = true,
            TastenKuerzel = "K",
            StundenWerdenAngerechnet = true,
            Gruppe = null,
            Bearbeitungsvermerk = @"Bestätigen nachdem Mitarbeiter Artzbestätigung vorgelegt hat.
Anspruch auf Vergütung siehe Österreich: § 8 (1) AngG
",
            Autozeitstempeln = true
            #endregion
        };
        /// <summary>
        /// Whole-day-only status that needs confirmation and counts hours without reducing leave.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Sonderurlaub = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = true,
            Bezeichnung = "Sonderurlaub",
            Farbe = Color.LightBlue,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = false,
            Tageweise = true,
            TastenKuerzel = "S",
            StundenWerdenAngerechnet = true,
            Gruppe = null,
            Bearbeitungsvermerk = "Österreich: § 8(3) Angestelltengesetz"
            #endregion
        };
        /// <summary>
        /// Same flag set as Sonderurlaub (whole-day only, confirmed, hours counted, leave not
        /// reduced); it differs only in name, colour, shortcut and note.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Pflegefreistellung = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = true,
            Bezeichnung = "Pflegefreistellung",
            Farbe = Color.PaleTurquoise,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = false,
            Tageweise = true,
            TastenKuerzel = "P",
            StundenWerdenAngerechnet = true,
            Gruppe = null,
            Bearbeitungsvermerk = @"Pflege von nahen Angehörigen.
Österreich:§ 16 UrlG"
            #endregion
        };
        /// <summary>
        /// Hour-based training default with Tageweise false. The Tageweise setter clears
        /// GleichzeitigMitStundStatMoeglich when given false, so the final value of that flag
        /// depends on which of the two assignments comes last in this initializer.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Schulung = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = false,
            Bezeichnung = "Schulung",
            Farbe = Color.Khaki,
            GleichzeitigMitStundStatMoeglich = true,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = true,
            Tageweise = false,
            TastenKuerzel = "L",
            StundenWerdenAngerechnet = true,
            Gruppe = null
            #endregion
        };
        /// <summary>
        /// Doctor-visit default, hour-based and confirmed. GUIErstelleStandardwerte adds it only
        /// when region.IsAT is true.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Arzt = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = true,
            Bezeichnung = "Arzt",
            Farbe = Color.Thistle,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = true,
            Tageweise = false,
            TastenKuerzel = "A",
            StundenWerdenAngerechnet = true,
            Gruppe = null,
            Bearbeitungsvermerk = @"Wenn Arzt ausserhalb Arbeitszeit nicht zumutbar ist.
Österreich: § 8 AngG"
            #endregion
        };
        public static readonly BOEinteilungStatus Standardwert_Inventur = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = false,
            Leistungszeit = true,
            BenoetigtBestaetigung = false,
            Bezeichnung = "Inventur",
            Farbe = Color.Gold,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = true,
            Tageweise = false,
            TastenKuerzel = "I",
            StundenWerdenAngerechnet = true,
            Gruppe = null,
            Bearbeitungsvermerk = "Österreich: Möglicherweise extra Zuschläge laut Kollektivvertrag"
            #endregion
        };
        /// <summary>
        /// The only default with Hauptstatus true: performance time that is booked by hours.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Verkauf = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = true,
            BenoetigtBestaetigung = false,
            Bezeichnung = "Verkauf",
            Farbe = Color.LightGreen,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = true,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = true,
            Tageweise = false,
            TastenKuerzel = "V",
            StundenWerdenAngerechnet = true,
            Gruppe = null
            #endregion
        };

        /// <summary>
        /// Whole-day status that does not count hours. GUIErstelleStandardwerte stores this
        /// instance as ConfigServer.StatusKrankmeldung.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Krankmeldung = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = false,
            Bezeichnung = "Krankmeldung",
            Farbe = Color.BurlyWood,
            GleichzeitigMitStundStatMoeglich = true,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = false,
            Tageweise = true,
            TastenKuerzel = "M",
            StundenWerdenAngerechnet = false,
            Gruppe = null
            #endregion
        };


        /// <summary>
        /// Stored as ConfigServer.StatusBraucheFrei. Its shortcut is the non-letter '*', which the
        /// free-letter hint in isEigenschaftenKomplett never removes from the alphabet.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_FreizeitAntrag = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = true,
            Bezeichnung = "Freizeit Antrag",
            Farbe = Color.LightGray,
            GleichzeitigMitStundStatMoeglich = true, 
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = false,
            Tageweise = true,
            TastenKuerzel = "*",
            StundenWerdenAngerechnet = false,
            Gruppe = null,
            TrainingZuteilungEmpfehlen = false
            #endregion
        };
        /// <summary>
        /// Its Bezeichnung equals requiredsuperwochenendestring, so IstSuperWochenende is true. Its
        /// flags (whole days only, no parallel hour status, no counted hours) match the
        /// super-weekend checks in isEigenschaftenKomplett. Its shortcut is lowercase 'w'.
        /// </summary>
        public static readonly BOEinteilungStatus Standardwert_Superwochenende = new BOEinteilungStatus
        {
            #region Settings
            Aktiv = true,
            Leistungszeit = false,
            BenoetigtBestaetigung = true,
            Bezeichnung = requiredsuperwochenendestring,
            Farbe = Color.LightSalmon,
            GleichzeitigMitStundStatMoeglich = false,
            Hauptstatus = false,
            ReduziertUrlaubsanspruch = false,
            Stundenweise = false,
            Tageweise = true,
            TastenKuerzel = "w",
            StundenWerdenAngerechnet = false,
            Gruppe = null,
            TrainingZuteilungEmpfehlen = false
            #endregion
        };

        #endregion

        #region Properties

        /// <summary>
        /// Foreign-key column for Gruppe, used only on the Entity Framework path. The getter works
        /// only while Program.StammIsNull is true, the setter stores a value only then, and both
        /// throw otherwise.
        /// </summary>
        [Column("Gruppe")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? GruppeId
        {
            get
            {
                if (!Program.StammIsNull)
                {
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
                }
                return gruppeId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    gruppeId = value;
                }
                else { throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen"); }
            }
        }

        /// <summary>
        /// Persists Farbe in the Farbe column as a colour name: the getter returns Color.Name and
        /// the setter rebuilds the colour with Color.FromName. A round trip keeps the colour only
        /// for named colours, which is why isEigenschaftenKomplett rejects colours whose
        /// IsNamedColor is false.
        /// </summary>
        [Column("Farbe")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public string FarbeName
        {
            get
            {
                return Farbe.Name;
            }
            set
            {
                Farbe = Color.FromName(value);
            }
        }

        /// <summary>
        /// Free-text note edited in a multiline editor. The defaults fill it with reference text,
        /// and GetOrCreateNichtVerfuegbar writes a short note of its own.
        /// </summary>
        [Category("70 Anmerkungen")]
        [DisplayName("71 Bearbeitungsvermerk")]
        [Description("Empfehlung: notieren Sie hier Quellen der Rechtsgrundlage (zB bei Sonderurlaub)")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public string Bearbeitungsvermerk
        {
            get;
            set;
        }

        /// <summary>
        /// Optional grouping. Null is allowed through the nullable converter and sorts before any
        /// group in CompareTo. GetOrCreateNichtVerfuegbar copies this value from the leave status
        /// it derives from.
        /// </summary>
        [Category("50 Mapping")]
        [DisplayName("54 Statusgruppe")]
        [Description("Ermöglicht Gruppierung von Statussen. ")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOStatustyp>))]
        public BOStatustyp Gruppe
        {
            get;
            set;
        }


        public override string GruppenName
        {
            get
            {
                return "Statusse";
            }
        }
        /// <summary>
        /// Tells the shared master-data code which container holds statuses: the Statusse container
        /// of the given data center.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Statusse;
        }

        #region IStammdatenEintragPflicht

        /// <summary>
        /// Returns this instance, typed as BOEinteilungStatus, for the IStammdatenEintragPflicht
        /// contract.
        /// </summary>
        [Browsable(false)]
        public BOEinteilungStatus Self
        {
            get
            {
                return this;
            }
        }

        #endregion
        /// <summary>
        /// Fixed database table name for this record type.
        /// </summary>
        public override string TabellenName
        {
            get
            {
                return "tbl_stamm_status";
            }
        }


        #region IDatenfeldAktiv

        /// <summary>
        /// Inactive statuses are skipped when isEigenschaftenKomplett lists the letters still free
        /// for shortcuts. GetOrCreateNichtVerfuegbar creates its status inactive.
        /// </summary>
        [DisplayName("13 Aktiv")]
        [CategoryAttribute("10 Basisinformation")]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Aktiv { get; set; }

        #endregion
        /// <summary>
        /// When any selected status has this flag set, EinsatzplanOeffnen opens the training stack
        /// view instead of the status stack view.
        /// </summary>
        [Description("Fordert zum zuweisen eines Trainings auf")]
        [DisplayName("53 Training/Qualifikation")]
        [Category("50 Mapping")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool TrainingZuteilungEmpfehlen
        {
            get;
            set;
        }

        /// <summary>
        /// IstStatusKurzarbeit returns false unless this flag is true.
        /// </summary>
        [Category("60 Sicherheit")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Empfohlen bei Arztbesuchen, Abends Geld zur Bank bringen...\nBei der Zeitstempelregelung des Mitarbeiters muss Autozeitstempeln ebenfalls aktiviert sein")]
        [DisplayName("61 Stempeln nicht möglich")]
        public bool Autozeitstempeln
        {
            get;
            set;
        }

        /// <summary>
        /// Set on the defaults for sickness, special leave, care leave, doctor visits, leave
        /// requests and super weekends, and off on the others.
        /// </summary>
        [Category("60 Sicherheit")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Empfohlen bei Sonderurlaub, Krankenstand, Aztbesuche...")]
        [DisplayName("62 Bestätigung nötig")]
        public bool BenoetigtBestaetigung
        {
            get;
            set;
        }

        /// <summary>
        /// isEigenschaftenKomplett reports an error when this flag and Tageweise are both true.
        /// </summary>
        [DisplayName("91 Buchbar")]
        [Description("Zeit in der Kunde online ein Beratungsgespräch buchen kann.")]
        [Category("90 Online")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool TerminOnlineBuchbar
        {
            get;
            set;
        }

        #region IDatenfeldBezeichnung
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string bezeichnung=string.Empty;
        [DisplayName("12 Bezeichnung")]
        [Category("10 Basisinformation")]
        [Description("Geben Sie eine Bezeichnung für diesen Eintrag an. Max 20 Zeichen.")]
        public string Bezeichnung
        {
            get
            {
                return bezeichnung;
            }
            // Keeps only the first 20 characters, so a 25-character name loses its last 5. The
            // name constants used by IstSuperWochenende, IstReisezeitAktiv and IstReisezeitPassiv
            // are exactly 20 characters long and survive unchanged. A longer constant would be cut
            // here and its exact-match check would never succeed.
            set
            {
                bezeichnung = Microsoft.VisualBasic.Strings.Left(value, 20);
            }
        }

        #endregion

        #region IDatenfeldID
        [Category("10 Basisinformation")]
        [DisplayName("11 Nummer")]
        [Description("Automatisch vergeben. Kann nicht geändert werden.")]
        [ReadOnly(true)]
        public override int ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }
        #endregion
        
        #region IDatenfeldFarbe
        [Category("20 Darstellung")]
        [DisplayName("22 Farbe")]
        [NotMapped]
        public Color Farbe
        {
            get;
            set;
        }
        #endregion

        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("Setzt voraus, dass  'Tagweise' aktiviert ist. Definieren sie damit, ob zB an einem Feiertag gleichzeit gearbeitet werden kann")]
        [Category("30 Anwendbarkeit")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("33 Stundeneinteilung zusätzlich möglich")]
        public bool GleichzeitigMitStundStatMoeglich
        {
            get { return gleichzeitigMitStundStatMoeglich; }
            set
            {
                // Switching this on forces Tageweise on, which keeps the rule that a status
                // allowing extra hour assignments must itself be a day status. Switching it off
                // leaves Tageweise untouched.
                if (value) Tageweise = true;
                gleichzeitigMitStundStatMoeglich = value;
            }
        }

        /// <summary>
        /// IstStatusKurzarbeit rejects any status with this flag set.
        /// </summary>
        [DisplayName("52 Haupt-Status")]
        [Description("Der Hauptstatus ist jener Status, der die meisten Stunden betrifft. Er darf am ehesten in Zuschlagszeiten stattfinden und er wird bei der Prämienberechnung herangezogen. Er entspricht im Einzelhandel dem Status 'Verkauf'")]
        [Category("50 Mapping")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Hauptstatus
        {
            get;
            set;
        }

        /// <summary>
        /// isEigenschaftenKomplett rejects this flag when Tageweise is also set, and
        /// IstStatusKurzarbeit rejects any status with it set.
        /// </summary>
        [DisplayName("51 Leistungszeit")]
        [Category("50 Mapping")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Bezieht sich nur auf Stundenstatus (Tagstatus ist immer Nichtleistungszeit). Beeinflusst zB Stundenzuschläge - für Krankenstand zu Zuschlagszeit gibt es normal keinen Zuschlag")]
        public bool Leistungszeit
        {
            get;
            set;
        }

        /// <summary>
        /// Negation of Leistungszeit, used by the active travel-time rule in
        /// isEigenschaftenKomplett.
        /// </summary>
        [Browsable(false)]
        [NotMapped]
        public bool NichtLeistungszeit
        {
            get
            {
                return !Leistungszeit;
            }
        }

        /// <summary>
        /// When set, isEigenschaftenKomplett requires StundenWerdenAngerechnet. It also requires
        /// Tageweise unless ConfigServer.UrlaubKonsumImmerGanzerTag is on.
        /// GetOrCreateNichtVerfuegbar picks its source leave status from the statuses that have
        /// this flag.
        /// </summary>
        [Description("Reduziert Resturlaubsanspruch. Nur, wenn 'Tagweise' aktiviert ist")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("40 Anrechnung")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DisplayName("42 Urlaub abziehen")]
        public bool ReduziertUrlaubsanspruch
        {
            get;
            set;
        }

        /// <summary>
        /// isEigenschaftenKomplett accepts a status only if at least one of Stundenweise and
        /// Tageweise is true. GetAktivenStatus filters on this flag when pOnlyStunden is set.
        /// </summary>
        [DisplayName("31 Stundenweise")]
        [Description("Muss entweder tagweise oder stundenweise oder auf beide Weisen vergeben werden können")]
        [Category("30 Anwendbarkeit")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Stundenweise
        {
            get;
            set;
        }

        /// <summary>
        /// Required on leave statuses and on holidays, and forbidden on super weekends; the unpaid
        /// 'not available' status needs it false.
        /// </summary>
        [Category("40 Anrechnung")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Standard: Ja.\nzB Bei Status 'Freizeitwunsch' auf Nein setzen.")]
        [DisplayName("41 Stunden anrechnen")]
        public bool StundenWerdenAngerechnet
        {
            get;
            set;
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("30 Anwendbarkeit")]
        [DisplayName("32 Tageweise")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Abwesenheit (zählt automatisch als Nichtleistung, auch wenn Stundenweise als Leistungszeit angerechnet wird) zb Urlaube, Krankenstände, Feiertage, Sonderurlaub")]
        public bool Tageweise
        {
            get
            {
                return tageweise;
            }
            set
            {
                // Switching whole-day planning off also clears GleichzeitigMitStundStatMoeglich.
                // The two setters do not call each other in a loop: that setter touches Tageweise
                // only when given true, and this one touches the other flag only when given false.
                // So in an initializer, GleichzeitigMitStundStatMoeglich = true followed by
                // Tageweise = false leaves both false.
                if (!value) GleichzeitigMitStundStatMoeglich = false;
                tageweise = value;
            }
        }

        #region TastenKuerzel

        #region IDatenfeldKuerzel
        /// <summary>
        /// StringLength(1) allows at most one character and Required rejects a missing value
        /// wherever these annotations are checked. isEigenschaftenKomplett separately stops with a
        /// hint when the value is null or empty. GetAktivenStatus looks statuses up by this
        /// shortcut.
        /// </summary>
        [Category("20 Darstellung")]
        [DisplayName("21 Kürzel")]
        [Description("Für Anzeige und als Tastenkürzel - spart viel Zeit. 1 Zeichen")]
        [StringLength(1, ErrorMessage = "Muss genau 1 Zeichen lang sein")]
        [Required]
        public string TastenKuerzel
        {
            get;
            set;
        }
        /// <summary>
        /// Read-only alias of TastenKuerzel for IHelperfeldKuerzel. EinsatzplanOeffnen joins these
        /// values into StatusSpaltenFuerKuerzel.
        /// </summary>
        [Browsable(false)]
        public string Kuerzel
        {
            get
            {
                return TastenKuerzel;
            }
        }
        #endregion

        #endregion

        #endregion
    


        #region ctor
        public BOEinteilungStatus()
            : base()
        { }


        #endregion

        #region IComparable implementierung

        /// <summary>
        /// Orders by group, then name, then ID. When Gruppe != other.Gruppe, a status without a
        /// group sorts first (a null group on this side gives -1, on the other side 1); otherwise
        /// the groups' own CompareTo decides. Equal groups fall back to comparing Bezeichnung, and
        /// equal names to ID, so two statuses named 'Krank' with IDs 3 and 7 order 3 before 7.
        /// </summary>
        public int CompareTo(BOEinteilungStatus other)
        {

            if (Gruppe != other.Gruppe)
            {
                if (other.Gruppe == null) { return 1; }
                if (Gruppe == null) { return -1; }
                return Gruppe.CompareTo(other.Gruppe);
            }

            if (Bezeichnung != other.Bezeichnung)
            {
                return Bezeichnung.CompareTo(other.Bezeichnung);
            }

            return ID.CompareTo(other.ID);
        }

        #endregion

        #region GUIErstelleStandardwerte

        /// <summary>
        /// Seeds default statuses into a data center. The 11 common defaults go into the list; Arzt
        /// and Superwochenende are added only when region.IsAT is true, giving 13. Afterwards the
        /// configured sick-report and leave-request statuses are set to the same shared instances.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            // Guards against seeding twice. With 10 or more statuses nothing is added; with 9, the
            // whole default set is still inserted on top of them.
            if (datenZentrum.Statusse.Values.Count >= 10) return;

            List<BOEinteilungStatus> EinAuszutrageneStatusse = new List<BOEinteilungStatus>
            {
                Standardwert_Feiertag,
                Standardwert_FreizeitAntrag,
                Standardwert_Inventur,
                Standardwert_Krank,
                Standardwert_Krankmeldung,
                Standardwert_Pflegefreistellung,
                Standardwert_Schulung,
                Standardwert_Sonderurlaub,
                Standardwert_UrlaubRegulaer,
                Standardwert_Verkauf,
                Standardwert_Verwaltung
            };

            if (region.IsAT)
            {
                EinAuszutrageneStatusse.Add(Standardwert_Arzt);
                EinAuszutrageneStatusse.Add(Standardwert_Superwochenende);
            }


            // Inserts the whole list and creates its database rows in one call. The configuration
            // assignments below then point at the inserted instances.
            datenZentrum.Statusse.AddRangeInklInDBNeuAnlegen(EinAuszutrageneStatusse);
            Program.ConfigServer.StatusKrankmeldung = Standardwert_Krankmeldung;
            Program.ConfigServer.StatusBraucheFrei = Standardwert_FreizeitAntrag;

        }
        #endregion

        /// <summary>
        /// Recognises the unpaid 'not available' status purely by convention: the exact name plus
        /// five flag values. Changing any of them on the stored status makes GetNichtVerfuegbar
        /// stop finding it, and GetOrCreateNichtVerfuegbar will then create another.
        /// </summary>
        [NotMapped]
        [DisplayName("83 Nicht verfügbar")]
        [Category("80 Mapping nach Konvention")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("An Tagen ohne Normalstunden diesen Status statt regulären Urlaub eintragen. Bezeichnung = 'Nicht verfügbar', Tageweise = Ja, Urlaub abziehen = Nein, Stundenweise = Nein,  Stunden anrechnen = Nein, Stundeneinteilung zusätzlich möglich = Nein")]
        public bool IstUrlaubUnbezalt
        {
            get
            {
                return Bezeichnung == Standardwert_NichtVerfuegbar_Bezeichnung
                    && Tageweise
                    && !ReduziertUrlaubsanspruch
                    && !Stundenweise
                    && !StundenWerdenAngerechnet
                    && !GleichzeitigMitStundStatMoeglich;
            }
        }

        /// <summary>
        /// Returns the existing unpaid 'not available' status, or builds and stores one modelled on
        /// a leave status. Throws InvalidOperationException when no status reduces leave.
        /// </summary>
        public static BOEinteilungStatus GetOrCreateNichtVerfuegbar(DatenZentrum datenZentrum)
        {
            BOEinteilungStatus existing = GetNichtVerfuegbar(datenZentrum);
            if (existing == null)
            {
                // OrderBy on a bool is stable and puts false before true. LastOrDefault therefore
                // yields a status named 'Urlaub Regulaer' if one reduces leave, and otherwise the
                // last leave-reducing status in container order. Example: leave-reducing statuses
                // A, 'Urlaub Regulaer', B are ordered A, B, 'Urlaub Regulaer', and the last one is
                // picked.
                var urlaub = datenZentrum.Statusse
                    .Values
                    .Where(x => x.ReduziertUrlaubsanspruch)
                    .OrderBy(x => x.Bezeichnung == Standardwert_UrlaubRegulaer_Bezeichnung)
                    .LastOrDefault();

                if (urlaub == null)
                {
                    throw new InvalidOperationException("Kein Urlaubstatus gefunden");
                }

                // Copies colour, shortcut and group from the chosen leave status, so on a plan it
                // looks like leave. Its flags make it a whole-day status that neither counts hours
                // nor reduces leave, and it is created inactive.
                existing = new BOEinteilungStatus
                {
                    Aktiv = false,
                    Leistungszeit = false,
                    BenoetigtBestaetigung = false,
                    Bezeichnung = Standardwert_NichtVerfuegbar_Bezeichnung,
                    Farbe = urlaub.Farbe,
                    GleichzeitigMitStundStatMoeglich = false,
                    Hauptstatus = false,
                    ReduziertUrlaubsanspruch = false,
                    Stundenweise = false,
                    Tageweise = true,
                    TastenKuerzel = urlaub.TastenKuerzel,
                    StundenWerdenAngerechnet = false,
                    Gruppe = urlaub.Gruppe,
                    Autozeitstempeln = true,
                    Bearbeitungsvermerk = "An Tagen ohne Normalstunden",
                    TrainingZuteilungEmpfehlen = false
                };

                // Self-check that the values above still satisfy IstUrlaubUnbezalt. If they drift
                // apart, the method would store a status that GetNichtVerfuegbar cannot find.
                if (!existing.IstUrlaubUnbezalt)
                {
                    throw new InvalidOperationException("Standardwerte ungültig");
                }

                // Adds the status to the container and inserts its database row in one call.
                datenZentrum.Statusse.AddInklInDBNeuAnlegen(existing);
            }

            return existing;

        }

        /// <summary>
        /// Returns the first status matching IstUrlaubUnbezalt, or null when none matches; it never
        /// creates one.
        /// </summary>
        public static BOEinteilungStatus GetNichtVerfuegbar(DatenZentrum datenZentrum)
        {
            return datenZentrum.Statusse.Values.FirstOrDefault(x => x.IstUrlaubUnbezalt);
        }

        #region isEigenschaftenKomplett

        /// <summary>
        /// Returns the base class's result with one message appended per broken rule. The lookups
        /// of existing assignments run only when pChecksWithDbGetsAllowed is true.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            // A missing shortcut returns early with only this message, so no other rule is checked
            // until a shortcut exists.
            if (string.IsNullOrEmpty(TastenKuerzel))
            {
                string alphabet = "abcdefghijklmnopqrstuvwxyz";

                // Removes each active status's shortcut, lower-cased, from the alphabet. With
                // active shortcuts U, K and F, the hint lists the other 23 letters in upper case.
                // A non-letter shortcut such as '*' removes nothing.
                datenZentrum.Statusse.Values
                    .Where(x => x.Aktiv && !string.IsNullOrEmpty(x.TastenKuerzel))
                    .ToList()
                    .ForEach(x => alphabet = alphabet.Replace(x.TastenKuerzel.ToLower(), ""));
                return "Es muss ein Tastenkürzel vergeben werden (für S/W Druck benötigt). Folgende Buchstaben sind noch gar nicht belegt: " + alphabet.ToUpper();
            }

            string retour = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            // Day planning counts as non-performance time, so one status cannot be both a day
            // status and performance time.
            if (Tageweise && Leistungszeit)
            {
                retour += "Leistungszeit kann nur stundenweise geplant werden. Setzen Sie entweder 'Tageweise' oder 'Leistungszeit' auf 'Nein'";
            }

            if (!Stundenweise && !Tageweise)
            {
                retour += "Muss mindestens eins von beiden sein: Stundenweise | Tageweise\n";
            }

            if (GleichzeitigMitStundStatMoeglich && !Tageweise)
            {
                retour += "Kann nur Gleichzeitig mit Stunden-Status möglich sein, wenn es selbst Tagweise einteilbar ist\n";
            }

            // An hour-only leave status is allowed only when the server setting already consumes
            // leave as a whole day; otherwise a day option is required.
            if (ReduziertUrlaubsanspruch)
            {
                if (!Tageweise && !Program.ConfigServer.UrlaubKonsumImmerGanzerTag)
                {
                    retour += "Urlaubsanspruch muss tagweise vergeben werden können. Optional auch stundenweise. Nur stundenweise geht nicht (sonst könnte an einem Tag mehr als 1 Urlaubstag verbraucht werden)\n";
                }


                if (!StundenWerdenAngerechnet)
                {
                    retour += "Urlaub muss bei Einlösung am Stundenkonto gutgeschrieben werden.\n";
                }
            }

            if (IstFeiertag)
            {
                // && binds tighter than ||. The inner checks run when this status is a counted day
                // status, or when any other status (different ID) is one. If neither holds, a
                // holiday may be hour-based or uncounted without complaint. Example: this status
                // is hour-only and uncounted and another status is a counted day status, so both
                // messages below are added.
                if (Tageweise && StundenWerdenAngerechnet || datenZentrum.Statusse.Values.Any(x => x.ID != ID && x.Tageweise && x.StundenWerdenAngerechnet))
                {
                    if (!Tageweise || Stundenweise)
                    {
                        retour += "Feiertag kann nur tagweise vergeben werden.\n";
                    }


                    if (!StundenWerdenAngerechnet)
                    {
                        retour += "Feiertag muss angerechnet werden.\n";
                    }
                }

                // These two holiday rules apply regardless of the condition above.
                if (Leistungszeit)
                {
                    retour += "Feiertag kann keine 'Leistungszeit' sein.\n";
                }

                if (ReduziertUrlaubsanspruch)
                {
                    retour += "Feiertag kann nicht Urlaubsanspruch reduzieren.\n";
                }
            }

            // Required because Farbe is stored by name through FarbeName; a colour given only as
            // ARGB would not survive the round trip.
            if (!Farbe.IsNamedColor)
                retour += "Farbe muss Namen haben (Hex/rgb Angabe nicht möglich)\n";

            // Existing assignments are checked only for a record with a non-negative ID and only
            // when database reads are permitted. The check keeps a planning mode from being
            // switched off while assignments still use it.
            if (pChecksWithDbGetsAllowed && this.ID > -1)
            {
                var emts = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByStatus<BOEinteilungMitarbeiterTag>(this)).Values;
                var emss = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByStatus<BOEinteilungMitarbeiterStunde>(this)).Values;

                // The message names the first assignment found as an example of why Tageweise
                // cannot be switched off.
                if (emts.Count() > 0 && !Tageweise)
                {
                    retour += "Es gibt bereits tagweise Einteilungen zu diesem Status (zB " + emts.First().ToStringUserReadable() + "\n";
                }

                if (emss.Count() > 0 && !Stundenweise)
                {
                    retour += "Es gibt bereits stundenweise Einteilungen zu diesem Status (zB " + emss.First().ToStringUserReadable() + "\n";
                }
            }

            // The super-weekend rules apply on an exact name match with
            // requiredsuperwochenendestring, not on a flag.
            if (IstSuperWochenende)
            {
                if (Stundenweise)
                {
                    retour += "Super-Wochenende darf nicht stundenweise geplant werden.\n";
                }
                if (!Tageweise)
                {
                    retour += "Super-Wochenende muss tagweise geplant werden.\n";
                }
                if (GleichzeitigMitStundStatMoeglich)
                {
                    retour += "Super-Wochenende darf nicht gleichzeitig mit Stundeneinteilungen geplant werden.\n";
                }
                if (StundenWerdenAngerechnet)
                {
                    retour += "Für Super-Wochenende können keine Stunden angerechnet werden.\n";
                }

            }

            // The travel-time rules also key on exact names. A status named with either travel
            // constant must be hour-based and must count hours.
            if (IstReisezeitAktiv || IstReisezeitPassiv)
            {
                if (Tageweise)
                {
                    retour += "Angerechnete Reisezeit kann nur stundenweise geplant werden.\n";
                }

            }
            if (IstReisezeitAktiv || IstReisezeitPassiv)
            {
                if (!StundenWerdenAngerechnet)
                {
                    retour += "Reisezeit mit dieser Bezeichnung muss angerechnet werden.\n";
                }
            }

            // Active travel time must be performance time, and passive travel time must not be.
            if (IstReisezeitAktiv && NichtLeistungszeit)
            {
                retour += "Aktive Reisezeit mit dieser Bezeichnung muss als Leistungszeit gezählt werden.\n";
            }
            if (IstReisezeitPassiv && Leistungszeit)
            {
                retour += "Passive Reisezeit mit dieser Bezeichnung muss als Nicht-Leistungszeit gezählt werden.\n";
            }

            // Online-bookable time must be hour-based.
            if (this.TerminOnlineBuchbar && this.Tageweise)
                retour += "'Buchbar' und 'Tageweise' nicht gleichzeitig möglich.\n";

            return retour;
        }
        #endregion




        #region Feiertag

        /// <summary>
        /// Turns on the holiday rules in isEigenschaftenKomplett. Nothing here stops several
        /// statuses from having this flag.
        /// </summary>
        [DisplayName("55 Feiertag")]
        [Description("Normalerweise sollte nur ein Status mit diesem Merkmal versehen sein. Für Feiertage kann in der Arbeitsvereinbarung eine gesonderte Vergütung hinterlegt werden.")]
        [Category("50 Mapping")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool IstFeiertag
        {
            get;
            set;
        }

        #endregion
        #region IstSuperWochenende
        /// <summary>
        /// Exactly 20 characters, the Bezeichnung cap, so it is stored and compared unchanged. The
        /// same holds for the two travel-time constants below.
        /// </summary>
        public const string requiredsuperwochenendestring = "Super-Wochenende §VI";

        /// <summary>
        /// Exact, case-sensitive name comparison, so renaming the status turns off its
        /// super-weekend checks.
        /// </summary>
        [Browsable(false)]
        public bool IstSuperWochenende
        {
            get 
            {
                return Bezeichnung == requiredsuperwochenendestring;
            }
        }
        #endregion

        #region IstReisezeitAktiv

        public const string requiredreisezeitaktivstring = "Reisezeit Aktiv §20b";

        [Browsable(false)]
        public bool IstReisezeitAktiv
        {
            get
            {
                return Bezeichnung == requiredreisezeitaktivstring;
            }
        }

        #endregion

        #region IstReisezeitPassiv

        /// <summary>
        /// Unlike the active constant, it has no space before the paragraph sign, so the two names
        /// must be matched exactly as written.
        /// </summary>
        public const string requiredreisezeitpassivstring = "Reisezeit Passiv§20b";

        [Browsable(false)]
        public bool IstReisezeitPassiv
        {
            get
            {
                return Bezeichnung == requiredreisezeitpassivstring;
            }
        }

        #endregion

        #region IstKurzarbeit

        /// <summary>
        /// Lower-case fragments searched for in the lower-cased name.
        /// </summary>
        private const string kurzarbeitString = "kurzarbeit";
        private const string kurzarbeitString2 = "kug";
        private const string kurzarbeitString3 = "kua";
        public const string kurzarbeitKriterien = @"Kurzarbeit enthält in der Bezeichnung 'kurzarbeit', 'kug' oder 'kua'. Es muss eine angerechnete Nichtleistungszeit sein, die sich nicht stempeln lässt, Urlaub nicht reduziert, keinen Umsatz bringt und nicht gleichzeitig mit anderen Einteilungen stattfinden kann.";
        /// <summary>
        /// Case-insensitive substring test. For example, 'KUG Phase 2' lower-cases to 'kug phase 2'
        /// and matches the second fragment. Any name that merely contains one of the fragments
        /// matches as well.
        /// </summary>
        static bool IstStatusKurzarbeit(string statusBez)
        {
            string statusNameInKleinbuchstaben = statusBez.ToLower();
            return statusNameInKleinbuchstaben.Contains(kurzarbeitString) || statusNameInKleinbuchstaben.Contains(kurzarbeitString2) || statusNameInKleinbuchstaben.Contains(kurzarbeitString3);
        }

        /// <summary>
        /// Full short-time-work test: a null status or any disqualifying flag returns false before
        /// the name is examined. All of these must hold: not performance time, hours counted, not
        /// the main status, no parallel hour status, leave not reduced, and Autozeitstempeln on.
        /// </summary>
        static bool IstStatusKurzarbeit(BOEinteilungStatus p)
        {
            if (p == null || p.Leistungszeit || !p.StundenWerdenAngerechnet || p.Hauptstatus || p.GleichzeitigMitStundStatMoeglich || p.ReduziertUrlaubsanspruch || !p.Autozeitstempeln)
                return false;
            return BOEinteilungStatus.IstStatusKurzarbeit(p.Bezeichnung);
        }
        #endregion

        #region IstSichtbarBeiFreizeitantrag
        
        [DisplayName("82 Bei Freizeitantrag zeigen")]
        [Category("80 Mapping nach Konvention")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description("Bei Freizeitantrag immer zeigen. Eventuelle Grenze von einsehbaren Plänen wird für diesen Status ignoriert, damit künftigte Freizeitanträge / Kuraufenthalte etc. jederzeit eingesehen werden können. Gilt für Freizeitantrag, Urlaube und andere Nichtleistungs-Tages-Statusse")]
        public bool IstSichtbarBeiFreizeitantrag
        {
            // Reads the configured leave-request status ID from ConfigServer on each access.
            get
            {
                return this.GetIstSichtbarBeiFreizeitantrag(Program.ConfigServer.StatusBraucheFreiID);
            }
        }
        /// <summary>
        /// True for leave-reducing or non-performance statuses, or for the status whose ID equals
        /// freizeitAntragId. A null freizeitAntragId never equals ID, so then only the flags
        /// decide. Verkauf, being performance time that does not reduce leave, is visible only if
        /// its own ID is passed.
        /// </summary>
        public bool GetIstSichtbarBeiFreizeitantrag(int? freizeitAntragId)
        {
            return ReduziertUrlaubsanspruch || !Leistungszeit || this.ID == freizeitAntragId;
        }

        #endregion

        #region IstKurzarbeit

        

        [DisplayName("81 Kurzarbeit")]
        [Category("80 Mapping nach Konvention")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Description(kurzarbeitKriterien)]
        public bool IstKurzarbeit
        {
            // Runs the full flag-and-name test, while BezeichnungDeutetAufKurzarbeit below checks
            // the name alone. A status named 'Kurzarbeit' with Leistungszeit on has the second
            // true and this one false.
            get
            {
                return BOEinteilungStatus.IstStatusKurzarbeit(this);
            }
        }
        [Browsable(false)]
        public bool BezeichnungDeutetAufKurzarbeit
        {
            get
            {
                return BOEinteilungStatus.IstStatusKurzarbeit(Bezeichnung);
            }
        }
        #endregion

        /// <summary>
        /// Built on each read from the base menu. The merge entry needs StammdatenAendern
        /// permission; the plan-view and monthly-print entries need EinteilungFremdEinsehen
        /// permission.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip retour = base.GUIKontextmenueBeiAuswahl;
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                    retour.Items.Add("Statusse zusammenführen", Properties.Resources.komprimieren, new EventHandler(StatusZusammenfuehren));
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungFremdEinsehen))
                {
                    retour.Items.Add("Tagesplan öffnen", Properties.Resources.Einsatzplanung_ZoomIn).Click += (_, __) => this.EinsatzplanOeffnen();
                    retour.Items.Add("Monatsplan Druckvorschau", Properties.Resources.Einsatzplanung_Monatsplanung).Click += (_, __) => this.MonatsplanOeffnen();
                }
                return retour;
            }
        }

        /// <summary>
        /// Shared by all statuses. Only Statusse is replaced per call, so the dates and employees
        /// left in this object after one dialog are the starting values of the next. It starts at
        /// the supported date extremes.
        /// </summary>
        static VonBisMitarbeitersStatusse parameterEinsatzplanOeffnen = new VonBisMitarbeitersStatusse
        {
            Startdatum = statischeVariablen.SUPPORTED_DATETIME_MIN,
            Stopdatum = statischeVariablen.SUPPORTED_DATETIME_MAX,
            WennKeineMitarbeiterAusgewaehltAlleAuswaehlen = true
        };
        /// <summary>
        /// Collects the distinct (date, employee) pairs that use this status in hour and day
        /// assignments. It lets the user narrow to one kind, caps the result at 1000 rows, and
        /// opens the planning form filtered to those pairs.
        /// </summary>
        void EinsatzplanOeffnen()
        {
            parameterEinsatzplanOeffnen.Statusse = new List<BOEinteilungStatus> { this };

            // A null result means the dialog was cancelled.
            if (AktionParameters.ShowDialog(parameterEinsatzplanOeffnen, "Einteilungen anzeigen", "Einteilungen dieses Status anzeigen für folgenden Zeitraum") == null)
            {
                return;
            }

            // Several hour assignments of one employee on one day collapse into one pair; the next
            // line does the same for day assignments.
            List<DatumMitarbeiter> moEreignisse = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(parameterEinsatzplanOeffnen.Startdatum, parameterEinsatzplanOeffnen.Stopdatum, parameterEinsatzplanOeffnen.Mitarbeiter, parameterEinsatzplanOeffnen.Statusse, true, true).GroupBy(x => new { x.Datum, x.Mitarbeiter }).Select(x => x.First()).Select(x => new DatumMitarbeiter { Mitarbeiter = x.Mitarbeiter, Datum = x.Datum }).ToList();
            List<DatumMitarbeiter> tagEreignisse = Program.Stamm.EinteilungMitarbeiterTag.SelectE(parameterEinsatzplanOeffnen.Startdatum, parameterEinsatzplanOeffnen.Stopdatum, parameterEinsatzplanOeffnen.Mitarbeiter, parameterEinsatzplanOeffnen.Statusse, true, true).GroupBy(x => new { x.Datum, x.Mitarbeiter }).Select(x => x.First()).Select(x => new DatumMitarbeiter { Mitarbeiter = x.Mitarbeiter, Datum = x.Datum }).ToList();

            // Counts distinct pairs across both kinds, used only for the prompt text. An employee
            // with an hour entry and a day entry on the same date counts once here, but once in
            // each per-kind count.
            int ges = new List<DatumMitarbeiter>(moEreignisse).Concat(tagEreignisse).GroupBy(x => new { x.Mitarbeiter, x.Datum }).Count();
            if (moEreignisse.Count > 0 && tagEreignisse.Count > 0)
            {
                // Asked only when both kinds exist. Answer 1 keeps the day assignments by emptying
                // the hour list, answer 2 keeps the hour assignments, and any other answer keeps
                // both. With only one kind present, no question is asked.
                switch (Cliver.Message.Ask("Auswahl einschränken?", 0,
                    string.Format("Nein (alles zeigen - insgesamt {0} Zeilen)", ges),
                    string.Format("Nur Tages-Einteilungen (insgesamt {0} Zeilen)", tagEreignisse.Count),
                    string.Format("Nur Stunden-Einteilungen (insgesamt {0} Zeilen)", moEreignisse.Count)))
                {
                    case 1:
                        moEreignisse = new List<DatumMitarbeiter>();
                        break;
                    case 2:
                        tagEreignisse = new List<DatumMitarbeiter>();
                        break;
                    default:
                        break;
                }
            }
            else if (moEreignisse.Count == 0 && tagEreignisse.Count == 0)
            {
                MessageBox.Show("Bisher keine Einteilungen zu diesem Status. Wenn der Status nicht benötigt wird, sollte er gelöscht oder zumindest deaktiviert werden.");
                return;
            }


            // Rebuilds the union from the lists as they stand after the choice and drops duplicate
            // pairs, so each employee-day gives one row.
            var notExceedingTargetList = new List<DatumMitarbeiter>(moEreignisse).Concat(tagEreignisse).GroupBy(x => new { x.Mitarbeiter, x.Datum }).Select(x => x.First()).ToList();

            // More than 1000 rows aborts with a message instead of opening the view; exactly 1000
            // still opens.
            if (notExceedingTargetList.Count() > 1000)
            {
                MessageBox.Show(string.Format("Es würden {0} Zeilen für die Anzeige benötigt - das ist zu viel (max. 1000 Zeilen) - bitte nochmal probieren und Zeitraum oder Mitarbeiter-Auswahl einschränken.", notExceedingTargetList.Count()));
                return;
            }

            // Settings are changed on the object returned by CreateTempClone, not on the default
            // view object itself.
            var ansichtVorlage = (parameterEinsatzplanOeffnen.Statusse.Any(x => x.TrainingZuteilungEmpfehlen) ? BOPlanansichtmodus.defaultTrainingStapelAnsicht : BOPlanansichtmodus.defaultStatusStapelAnsicht).CreateTempClone();
            ansichtVorlage.Einstellungen.ShowRowSumme = true;
            // Joins the distinct shortcuts without a separator. For this single-status list it is
            // just this status's Kuerzel, for example 'K'.
            ansichtVorlage.Einstellungen.StatusSpaltenFuerKuerzel = string.Join(string.Empty, parameterEinsatzplanOeffnen.Statusse.Select(x => x.Kuerzel).Distinct().ToArray());
            ansichtVorlage.Einstellungen.AuswaertigeEinteilungenInFarbe = true;
            Personaleinsatzplaner.Forms.Einsatzplanung.OpenFormAndNavigateToPlan(
                    new EventArtsAuswahlFilter(notExceedingTargetList, ansichtVorlage, Program.Stamm));

        }

        /// <summary>
        /// Dialog parameters for the monthly print. They add page-break and compaction options to
        /// the date, employee and status selection of the base class.
        /// </summary>
        public class MonatsplanDrucken : VonBisMitarbeitersStatusse
        {
            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("Wie")]
            [DisplayName("Monatsweise")]
            [Description("Seitenwechsel je Monat. Wird ignoriert, wenn nach Mitarbeiter gruppiert wird")]
            public bool SeitenwechselJeMonat
            {
                get;
                set;
            }

            [Category("Wie")]
            [DisplayName("Seitenwechsel")]
            [Description("Seitenwechsel je Mitarbeiter oder Filiale")]
            public BoolFilialeMitarbeiter Seitenwechsel
            {
                get;
                set;
            }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("Wie")]
            [DisplayName("Unverplante ausblenden")]
            [Description("Für die Urlaubsplanung auf Nein setzen. Nachdem Urlaube geplant wurden, kann es auf Ja gesetzt werden für komprimierte Darstellung")]
            public bool UnverplanteAusblenden
            {
                get;
                set;
            }

            /// <summary>
            /// Without hiding unplanned rows, the range is limited to 1000 days, so about three
            /// years (1095 days) is rejected unless UnverplanteAusblenden is on. The base checks
            /// run only after this one passes.
            /// </summary>
            public override string isValid()
            {
                if (!this.UnverplanteAusblenden)
                {
                    if ((Stopdatum - Startdatum).TotalDays > 1000)
                    {
                        return "'Unverplante ausblenden' aktivieren oder Zeitraum auf max 1000 Tage einschränken.";
                    }
                }
                return base.isValid();
            }                
        }

        /// <summary>
        /// Shared by all statuses. It starts at 1 January to 31 December of the year that is
        /// current when the type initializes; later calls start from whatever the previous dialog
        /// left.
        /// </summary>
        static BOEinteilungStatus.MonatsplanDrucken parameterMonatsplanOeffnen = new BOEinteilungStatus.MonatsplanDrucken
        {
            Startdatum = new DateTime(DateTime.Now.Year, 1, 1),
            Stopdatum = new DateTime(DateTime.Now.Year, 12, 31),
            WennKeineMitarbeiterAusgewaehltAlleAuswaehlen = true
        };

        
        /// <summary>
        /// Prints a calendar of this status's assignments as HTML, paged as chosen in the dialog.
        /// It narrows the employees and the range, renders one or more grids through a reused
        /// calendar control, and hands the HTML to HtmlPrinter.
        /// </summary>
        private void MonatsplanOeffnen()
        {

            parameterMonatsplanOeffnen.Statusse = new List<BOEinteilungStatus> { this };

            if (AktionParameters.ShowDialog(parameterMonatsplanOeffnen, "Einteilungen anzeigen", "Einteilungen dieses Status anzeigen für folgenden Zeitraum") == null)
                return;

            DateTime startDate = parameterMonatsplanOeffnen.Startdatum;
            DateTime endDate = parameterMonatsplanOeffnen.Stopdatum;
            // Starts with every employee chosen in the dialog; narrowed below.
            HashSet<BOMitarbeiter> relevantMitarbeiter = parameterMonatsplanOeffnen.Mitarbeiter.ToHashSet();
            

            List<DatumMitarbeiter> moEreignisse = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(parameterMonatsplanOeffnen.Startdatum, parameterMonatsplanOeffnen.Stopdatum, parameterMonatsplanOeffnen.Mitarbeiter, parameterMonatsplanOeffnen.Statusse, true, true).GroupBy(x => new { x.Datum, x.Mitarbeiter }).Select(x => x.First()).Select(x => new DatumMitarbeiter { Mitarbeiter = x.Mitarbeiter, Datum = x.Datum }).ToList();
            List<DatumMitarbeiter> tagEreignisse = Program.Stamm.EinteilungMitarbeiterTag.SelectE(parameterMonatsplanOeffnen.Startdatum, parameterMonatsplanOeffnen.Stopdatum, parameterMonatsplanOeffnen.Mitarbeiter, parameterMonatsplanOeffnen.Statusse, true, true).GroupBy(x => new { x.Datum, x.Mitarbeiter }).Select(x => x.First()).Select(x => new DatumMitarbeiter { Mitarbeiter = x.Mitarbeiter, Datum = x.Datum }).ToList();

            // Groups the union by employee and calendar month, and each group is one row
            // candidate: 10 day entries of one employee in the same month give one group. The
            // query is deferred and is re-enumerated at each Count, Min and Max.
            var notExceedingTargetListGroupedByUserAndMonth = new List<DatumMitarbeiter>(moEreignisse).Concat(tagEreignisse).GroupBy(x => new { x.Mitarbeiter, Monat = x.Datum.GetMonth() });
            // Employees with at least one assignment of this status in the range.
            var employeesWithAtLeastOneEntry = notExceedingTargetListGroupedByUserAndMonth.Select(x => x.Key.Mitarbeiter).ToHashSet();
            var statusevallowed = parameterMonatsplanOeffnen.Statusse.ToHashSet();

            // Compact mode: the prompt, the row cap, and the narrowing to used months and
            // employees happen only in this branch.
            if (parameterMonatsplanOeffnen.UnverplanteAusblenden)
            {
                if (moEreignisse.Count > 0 && tagEreignisse.Count > 0)
                {
                    // Same three-way choice as in EinsatzplanOeffnen: answer 1 empties the hour
                    // list and answer 2 empties the day list.
                    switch (Cliver.Message.Ask("Auswahl einschränken?", 0,
                        string.Format("Nein (alles zeigen - insgesamt {0} Zeilen)", notExceedingTargetListGroupedByUserAndMonth.Count()),
                        string.Format("Nur Tages-Einteilungen (insgesamt {0} Einträge)", tagEreignisse.Count),
                        string.Format("Nur Stunden-Einteilungen (insgesamt {0} Einträge)", moEreignisse.Count)))
                    {
                        case 1:
                            moEreignisse = new List<DatumMitarbeiter>();
                            break;
                        case 2:
                            tagEreignisse = new List<DatumMitarbeiter>();
                            break;
                        default:
                            break;
                    }
                }
                else if (moEreignisse.Count == 0 && tagEreignisse.Count == 0)
                {
                    MessageBox.Show("Bisher keine Einteilungen zu diesem Status. Wenn der Status nicht benötigt wird, sollte er gelöscht oder zumindest deaktiviert werden.");
                    return;
                }


                // The cap counts employee-month groups, not single days.
                if (notExceedingTargetListGroupedByUserAndMonth.Count() > 1000)
                {
                    MessageBox.Show(string.Format("Es würden {0} Zeilen für die Anzeige benötigt - das ist zu viel (max. 1000 Zeilen) - bitte nochmal probieren und Zeitraum oder Mitarbeiter-Auswahl einschränken.", notExceedingTargetListGroupedByUserAndMonth.Count()));
                    return;
                }

                // Shrinks the printed range to the months that have entries. Entries only in the
                // third and fifth month print from the start of the third to the end of the fifth.
                startDate = notExceedingTargetListGroupedByUserAndMonth.Min(x => x.Key.Monat.StartOfMonth);
                endDate = notExceedingTargetListGroupedByUserAndMonth.Max(x => x.Key.Monat.StopOfMonth);
                // Only employees with an entry remain.
                relevantMitarbeiter = employeesWithAtLeastOneEntry;
            }
            else
            {
                // Full mode keeps employees without entries, except those who are inactive and for
                // whom isNslAktivImZeitraumIrgendwann is false over the dialog range.
                var employeesWithoutAnyEntryButInactiveAndNotHavingAnySickLeave = relevantMitarbeiter.Except(employeesWithAtLeastOneEntry).ToList().Where(x => !x.Aktiv && !x.isNslAktivImZeitraumIrgendwann(parameterMonatsplanOeffnen.Startdatum, parameterMonatsplanOeffnen.Stopdatum)).ToList();
                relevantMitarbeiter = relevantMitarbeiter.Except(employeesWithoutAnyEntryButInactiveAndNotHavingAnySickLeave).ToHashSet();
            }

            string html;
            



            // One calendar control is reused. Each Daten_LadenMitFilter call reloads it, so each
            // grid must be rendered right after its load and before the next load.
            controllAbwesenheitenKalender kalendar = new controllAbwesenheitenKalender() {MyDatasource = Program.Stamm};

            // Keine: one document, optionally with one grid per month. Each grid is followed by a
            // paragraph that forces a page break.
            if (parameterMonatsplanOeffnen.Seitenwechsel == BoolFilialeMitarbeiter.Keine)
            {
                StringBuilder abwesenheitenInHtml = new StringBuilder();
                if (parameterMonatsplanOeffnen.SeitenwechselJeMonat)
                {
                    // Month.GetBeween yields the months covering startDate to endDate; each month
                    // is loaded and rendered separately.
                    foreach (Tools.Time.Month monat in Tools.Time.Month.GetBeween(startDate, endDate))
                    {
                        kalendar.Daten_LadenMitFilter(new HashSet<BOAbteilung>(), relevantMitarbeiter, Personaleinsatzplaner.Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterMehrere, monat.StartOfMonth, monat.StopOfMonth, statusevallowed, vorlageID: 18, prefilterSavingRessources: parameterMonatsplanOeffnen.UnverplanteAusblenden);
                        abwesenheitenInHtml.AppendLine(kalendar.GridToHtmlInklStatusLegende("Status '" + this.Bezeichnung + "'") + @"<p style=""page-break-after:always""></p>");
                    }
                }
                else
                {
                    kalendar.Daten_LadenMitFilter(new HashSet<BOAbteilung>(), relevantMitarbeiter, Personaleinsatzplaner.Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterMehrere, startDate, endDate, statusevallowed, vorlageID: 18, prefilterSavingRessources: parameterMonatsplanOeffnen.UnverplanteAusblenden);
                    abwesenheitenInHtml.AppendLine(kalendar.GridToHtmlInklStatusLegende("Status '" + this.Bezeichnung + "'") + @"<p style=""page-break-after:always""></p>");
                }
                html = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(abwesenheitenInHtml.ToString(), true, "Status '" + this.Bezeichnung + "'");
            }
            else if (parameterMonatsplanOeffnen.Seitenwechsel == BoolFilialeMitarbeiter.Filiale)
            {
                StringBuilder abwesenheitenInHtml = new StringBuilder();
                // Filiale: employees are grouped by ParentFiliale, with one grid (or one per
                // month) per branch, each titled with the branch name.
                foreach (IGrouping<BOFiliale, BOMitarbeiter> group in relevantMitarbeiter.GroupBy(x=>x.ParentFiliale))
                {
                    if (parameterMonatsplanOeffnen.SeitenwechselJeMonat)
                    {
                        foreach (Tools.Time.Month monat in Tools.Time.Month.GetBeween(startDate, endDate))
                        {
                            kalendar.Daten_LadenMitFilter(new HashSet<BOAbteilung>(), group.ToHashSet(), Personaleinsatzplaner.Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterMehrere, monat.StartOfMonth, monat.StopOfMonth, statusevallowed, vorlageID: 18, prefilterSavingRessources: parameterMonatsplanOeffnen.UnverplanteAusblenden);
                            abwesenheitenInHtml.AppendLine(kalendar.GridToHtmlInklStatusLegende("Status '" + this.Bezeichnung + "' / Filiale " + group.Key.Bezeichnung) + @"<p style=""page-break-after:always""></p>");
                        }
                    }
                    else
                    {
                        kalendar.Daten_LadenMitFilter(new HashSet<BOAbteilung>(), group.ToHashSet(), Personaleinsatzplaner.Presentation.Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterMehrere, startDate, endDate, statusevallowed, vorlageID: 18, prefilterSavingRessources: parameterMonatsplanOeffnen.UnverplanteAusblenden);
                        abwesenheitenInHtml.AppendLine(kalendar.GridToHtmlInklStatusLegende("Status '" + this.Bezeichnung + "' / Filiale " + group.Key.Bezeichnung) + @"<p style=""page-break-after:always""></p>");
                    }
                }
                html = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(abwesenheitenInHtml.ToString(), true, "Status '" + this.Bezeichnung + "'");
            }
            else if (parameterMonatsplanOeffnen.Seitenwechsel == BoolFilialeMitarbeiter.Mitarbeiter)
            {
                // Mitarbeiter: the per-employee pages come from
                // Tageseinteilungen.PrintJeMitarbeiter, and the SeitenwechselJeMonat option is not
                // passed on.
                html = Tageseinteilungen.PrintJeMitarbeiter(startDate, endDate, statusevallowed, kalendar, relevantMitarbeiter.ToList());                
            }
            else
            {
                // Any other enum value throws before anything is printed.
                throw new NotImplementedException(String.Format("Seitenwechsel {0} nicht implementiert", parameterMonatsplanOeffnen.Seitenwechsel));
            }
            // Prints through the main window's web browser control.
            new HtmlPrinter(html, Program.Hauptfenster.webBrowser1, true, 0, true).run();
        }

        /// <summary>
        /// Resolves a typed shortcut to a status. Empty input returns null. The result is narrowed
        /// to day statuses when pOnlyTag is set and to hour statuses when pOnlyStunden is set; with
        /// both flags, a status must be both. One match returns directly; with several, the user
        /// picks by name.
        /// </summary>
        public static BOEinteilungStatus GetAktivenStatus(string pTastenkuerzel, bool pOnlyTag, bool pOnlyStunden)
        {
            if (string.IsNullOrEmpty(pTastenkuerzel))
                return null;


            List<BOEinteilungStatus> aktiveStatisMitDieseremTastenkuerzel = new SFilterByActiveShortcut<BOEinteilungStatus>(true, pTastenkuerzel).getCache(Program.Stamm.Statusse.Values).Values.ToList();

            if (pOnlyTag)
                aktiveStatisMitDieseremTastenkuerzel = aktiveStatisMitDieseremTastenkuerzel.Where(x => x.Tageweise).ToList();
            if (pOnlyStunden)
                aktiveStatisMitDieseremTastenkuerzel = aktiveStatisMitDieseremTastenkuerzel.Where(x => x.Stundenweise).ToList();

            if (aktiveStatisMitDieseremTastenkuerzel.Count == 0) return null;
            if (aktiveStatisMitDieseremTastenkuerzel.Count == 1) return aktiveStatisMitDieseremTastenkuerzel[0];

            string[] namen = aktiveStatisMitDieseremTastenkuerzel.Select(x => x.Bezeichnung).ToArray();
            // namen is in the same order as the list, so the returned index selects the list entry
            // directly; a negative answer returns null.
            int statu = Cliver.Message.Ask(string.Empty, 0, namen);

            if (statu >= 0)
                return aktiveStatisMitDieseremTastenkuerzel[statu];
            else
                return null;
        }

        /// <summary>
        /// Returns a 16 by 16 bitmap filled entirely with Farbe, for use as an icon.
        /// </summary>
        public Bitmap GetColorIcon()
        {
            Bitmap bitmap = new Bitmap(16, 16);
            Rectangle rc = new Rectangle(0, 0, 16, 16);
            Graphics graphics = Graphics.FromImage(bitmap);
            SolidBrush brush = new SolidBrush(this.Farbe);
            graphics.FillRectangle(brush, rc);
            return bitmap;
        }

        /// <summary>
        /// Menu handler: asks for the target status, refuses the same status, and merges when a
        /// target was chosen. A null target does nothing.
        /// </summary>
        public void StatusZusammenfuehren(object sender, EventArgs e)
        {
            ParameterStatus parameterStatus = new ParameterStatus();

            if (AktionParameters.ShowDialog(parameterStatus, "Status zusammenführen", "Geben Sie den Zielstatus an. Achtung, nach der Zusammenführung bleibt nur der Zielstatus übrig, der andere wird gelöscht!") is null)
                return;

            if (parameterStatus.Status == this)
            {
                MessageBox.Show("Ausgewählter Status ist ident - integrieren nicht möglich/nötig");
                return;
            }

            if (parameterStatus.Status != null)
            {
                this.StatusZusammenfuehrenMit(parameterStatus.Status);
            }
            
        }

        

        /// <summary>
        /// Moves every reference to this status onto _target and then deletes this status. Hour and
        /// day assignments, templates, minimal-staffing rows and the employees' Standardstatus are
        /// relinked.
        /// </summary>
        public void StatusZusammenfuehrenMit(BOEinteilungStatus _target)
        {
            // Without StammdatenAendern permission, nothing happens.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Statusse zusammenführen"))
            {
                return;
            }

            // The three planning-mode flags must match because relinked assignments keep their
            // kind. For example, day assignments moved to an hour-only status would then fail the
            // existing-assignments check in isEigenschaftenKomplett.
            if (this.Stundenweise != _target.Stundenweise || Tageweise != _target.Tageweise || GleichzeitigMitStundStatMoeglich != _target.GleichzeitigMitStundStatMoeglich)
            {
                MessageBox.Show("Statusse können nicht zusammengelegt werden. Folgende Eigenschaften müssen für Zusammenführung identisch sein: Stundenweise, Tageweise, Stundeneinteilung zusätzlich möglich");
                return;
            }

            // All five reference sets are loaded before asking, so the confirmation can list each
            // affected item.
            List<BOEinteilungMitarbeiterStunde> moEreignissse = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByStatus<BOEinteilungMitarbeiterStunde>(this)).Values.ToList();
            List<BOEinteilungMitarbeiterTag> tagEreignissse = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByStatus<BOEinteilungMitarbeiterTag>(this)).Values.ToList();
            List<BOEinteilngsVorlage> vorlagen = Program.Stamm.EinteilungsVorlagen.get(new FilterByStatus<BOEinteilngsVorlage>(this)).Values.ToList();
            List<BOMitarbeiter> mitarbeiterInkl = Program.Stamm.Mitarbeiter.Values.Where(x => x.Standardstatus == this).ToList();
            List<Minimalvorlage> minimalvorlagen = Program.Stamm.Minimalvorlage.get(new FilterByStatus<Minimalvorlage>(this)).Values.ToList();

            if (Cliver.Message.YesNo("Sind Sie sicher, dass Sie den Status " + this.Bezeichnung + " auflösen möchten und alle derart bestehende Einteilungen auf " + _target.Bezeichnung + " ändern möchten?\r\n\r\n" +
                "Davon betroffene Einteilungen:\r\n" + string.Join("\n", moEreignissse.Select(x => x.ToStringUserReadable()).ToArray()) + string.Join("\n", tagEreignissse.Select(x => x.ToStringUserReadable()).ToArray()) + "\r\n\r\n" +
                "Davon betroffene Vorlagen:\r\n" + string.Join("\n", vorlagen.Select(x => x.ToString()).ToArray()) + "\r\n\r\n" +
                "Davon betroffene Minimalbesetzungen:\r\n" + string.Join("\n", minimalvorlagen.Select(x => x.ToString()).ToArray()) + "\r\n\r\n" +
                "Davon betroffene Mitarbeiter mit diesem Standardstatus:\r\n" + string.Join("\n", mitarbeiterInkl.Select(x => x.ToString()).ToArray())))
            {
                
                // All entries, templates, minimal staffing rows and employees are relinked in
                // memory and marked geaendert before the transaction opens; if the user cancelled
                // at the Yes/No prompt nothing here runs and no object is touched.
                moEreignissse.ForEach(x => x.Status = _target);
                moEreignissse.ForEach(x => x.DatenbankStatus = Tools.Database.BOStatus.geaendert);
                tagEreignissse.ForEach(x => x.Status = _target);
                tagEreignissse.ForEach(x => x.DatenbankStatus = Tools.Database.BOStatus.geaendert);
                vorlagen.ForEach(x => x.Status = _target);
                vorlagen.ForEach(x => x.DatenbankStatus = Tools.Database.BOStatus.geaendert);
                mitarbeiterInkl.ForEach(x => x.Standardstatus = _target);
                mitarbeiterInkl.ForEach(x => x.DatenbankStatus = Tools.Database.BOStatus.geaendert);
                minimalvorlagen.ForEach(x => x.Status = _target);
                minimalvorlagen.ForEach(x => x.DatenbankStatus = Tools.Database.BOStatus.geaendert);
                // This status is flagged deleted before the database writes so that the removal
                // inside the transaction sees it as deleted.
                this.DatenbankStatus=Tools.Database.BOStatus.deleted;

                using (var scope = new TransactionScopeWithFinalEvent(Program.Stamm, moEreignissse, tagEreignissse, vorlagen, new List<BOEinteilungStatus> { this }))
                {
                    Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(moEreignissse);
                    Program.Stamm.EinteilungMitarbeiterTag.InDBUpdaten(tagEreignissse);
                    Program.Stamm.EinteilungsVorlagen.InDBUpdaten(vorlagen);
                    Program.Stamm.Mitarbeiter.InDBUpdaten(mitarbeiterInkl);
                    Program.Stamm.Minimalvorlage.InDBUpdaten(minimalvorlagen);
                    Program.Stamm.Statusse.RemoveInklInDBLoeschen(this);
                    // Without Complete the scope rolls back, but the in-memory objects above keep
                    // the new status and geaendert flag.
                    scope.Complete();
                }

                
                // The counts come from the lists loaded before the merge.
                MessageBox.Show(String.Format("Fertig. Es wurden {0} Stundeneinteilungen, {1} Tageseinteilungen, {2} Einteilungsvorlagen, {3} Mitarbeiter, {4} Mindestbesetzungen aktualisiert", 
                                    moEreignissse.Count, tagEreignissse.Count, vorlagen.Count, mitarbeiterInkl.Count, minimalvorlagen.Count));
            }


        }

        /// <summary>
        /// Fills defaults only for a record that was never saved; saved records keep their values.
        /// After the base defaults it sets black, a named colour that passes the colour check, and
        /// makes the status counted, hour-based performance time.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            if (DatenbankStatus != Tools.Database.BOStatus.notSaved) return;
            base.StandardWerteVorausfuellen(datenZentrum);

            this.Farbe = Color.Black;
            this.Leistungszeit = true;
            this.Stundenweise = true;
            this.StundenWerdenAngerechnet = true;
        }
    }
}
