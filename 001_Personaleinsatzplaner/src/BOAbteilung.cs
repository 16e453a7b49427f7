/*
 * Models a department as master data: its branch, type, one staffing profile per weekday, its
 * share of branch revenue, and its display data, plus ordering and short labels for lists and
 * grids. The raw foreign-key ID properties work only while Program.StammIsNull is true; outside
 * that mode the object-valued properties carry the links. The GUI handlers for delete, merge, ID
 * change and activation lead into MergeInto and Loeschen, which run their database steps inside a
 * TransactionScopeWithFinalEvent on Program.Stamm. MergeInto moves or folds every dependent record
 * into a target department and then deletes the source. IDAendern reuses it by merging into a
 * clone that carries the new ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Personaleinsatzplaner;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Properties;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;
using Message = Cliver.Message;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// The type converter, type description provider and the Category, DisplayName and
    /// DefaultProperty attributes shape how departments appear in property grids and pickers.
    /// Entries sort through IComparable&lt;BOAbteilung&gt;, which uses the static Compare below.
    /// </summary>
    [TypeConverter(typeof(DatenbankKlassenConverter<BOAbteilung>))]
    [Category("Wo")]
    [DisplayName("Abteilung")]
    [DefaultProperty("Bezeichnung")]
    [BeiProgrammstartLaden]
    [TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
    public class BOAbteilung :
        datenbankKlasse_Stammdaten1,
        IComparable<BOAbteilung>,
        IIDAenderbar,
        IDatenfeldBezeichnung,
        IDatenfeldAktiv,
        IDatenfeldFiliale,
        IStammdatenEintragPflicht
    {
        public BOAbteilung()
        {
        }

        /// <summary>
        /// Filiale der Abteilung
        /// </summary>
        [Column("Filiale")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? FilialeId
        {
            // Throws unless Program.StammIsNull is true, so this raw column value can only be read
            // in that mode.
            get
            {
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return filialeId;
            }
            set
            {
                // The setter stores the value only in that same mode and throws otherwise. A
                // caller outside it must use the Filiale object property instead.
                if (Program.StammIsNull)
                {
                    filialeId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        /// <summary>
        /// Backing value for FilialeId. It is only touched while Program.StammIsNull is true.
        /// </summary>
        private int? filialeId;

        /// <summary>
        /// Abteilungstyp der Abteilung
        /// </summary>
        [Column("AbteilungsTyp")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? AbteilungsTypId
        {
            get
            {
                // Same guard as FilialeId: readable only while Program.StammIsNull is true.
                // Otherwise AbteilungsTyp is the property to use.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return abteilungsTypId;
            }
            set
            {
                // Writes are accepted only while Program.StammIsNull is true; any other write
                // throws.
                if (Program.StammIsNull)
                {
                    abteilungsTypId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? abteilungsTypId;

        /// <summary>
        /// Required, so validation rejects a department without a type. GUIErstelleStandardwerte
        /// fills it with the first Abteilungstyp.
        /// </summary>
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOAbteilungstyp AbteilungsTyp { get; set; }

        /// <summary>
        /// Besetzungsprofil Montag der Abteilung
        /// </summary>
        [Column("BesetzungsprofilMo")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilMoId
        {
            get
            {
                // The seven Besetzungsprofil*Id properties follow one pattern. Get and set work
                // only while Program.StammIsNull is true and throw otherwise.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return besetzungsprofilMoId;
            }
            set
            {
                // Stores the Monday profile key only in that mode; the Besetzungsprofil object
                // properties cover all other cases.
                if (Program.StammIsNull)
                {
                    besetzungsprofilMoId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? besetzungsprofilMoId;

        /// <summary>
        /// Besetzungsprofil Dienstag der Abteilung
        /// </summary>
        [Column("BesetzungsprofilDi")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilDiId
        {
            get
            {
                // Tuesday column key, under the same StammIsNull guard as the other ID properties.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return besetzungsprofilDiId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    besetzungsprofilDiId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? besetzungsprofilDiId;

        /// <summary>
        /// Besetzungsprofil Mittwoch der Abteilung
        /// </summary>
        [Column("BesetzungsprofilMi")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilMiId
        {
            get
            {
                // Wednesday column key, under the same StammIsNull guard.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return besetzungsprofilMiId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    besetzungsprofilMiId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? besetzungsprofilMiId;

        /// <summary>
        /// Besetzungsprofil Donnerstag der Abteilung
        /// </summary>
        [Column("BesetzungsprofilDo")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilDoId
        {
            get
            {
                // Thursday column key, under the same StammIsNull guard.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return besetzungsprofilDoId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    besetzungsprofilDoId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? besetzungsprofilDoId;

        /// <summary>
        /// Besetzungsprofil Freitag der Abteilung
        /// </summary>
        [Column("BesetzungsprofilFr")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilFrId
        {
            get
            {
                // Friday column key, under the same StammIsNull guard.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return besetzungsprofilFrId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    besetzungsprofilFrId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? besetzungsprofilFrId;

        /// <summary>
        /// Besetzungsprofil Samstag der Abteilung
        /// </summary>
        [Column("BesetzungsprofilSa")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilSaId
        {
            get
            {
                // Saturday column key, under the same StammIsNull guard.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return besetzungsprofilSaId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    besetzungsprofilSaId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? besetzungsprofilSaId;

        /// <summary>
        /// Besetzungsprofil Sonntag der Abteilung
        /// </summary>
        [Column("BesetzungsprofilSo")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? BesetzungsprofilSoId
        {
            get
            {
                // Sunday column key, under the same StammIsNull guard.
                if (!Program.StammIsNull)
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");

                return besetzungsprofilSoId;
            }
            set
            {
                if (Program.StammIsNull)
                {
                    besetzungsprofilSoId = value;
                    return;
                }

                throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        private int? besetzungsprofilSoId;

        #region Eigenschaften

        /// <summary>
        /// Overridden only to put the ID under the "Basisinformation" category with its own display
        /// text and to mark it editable. Reads and writes go straight to base.ID.
        /// </summary>
        [Category("Basisinformation")]
        [DisplayName("Abteilungsnummer")]
        [Description("Eindeutige ID. Soll nach Möglichkeit ident sein mit Ihrer Warenwirtschaft / Lohnverrechnung etc.")]
        [ReadOnly(false)]
        public override int ID
        {
            get => base.ID;
            set => base.ID = value;
        }

        /// <summary>
        /// Eigenschaft Aktiv
        /// </summary>        
        [Category("Basisinformation")]
        [Description("Nein = wenn der Eintrag in Auflistungen etc. nicht aufscheinen soll")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [DefaultValue(true)]
        public bool Aktiv { get; set; }

        /// <summary>
        /// Eigenschaft AnzeigeRang
        /// </summary>        
        [Category("Darstellung")]
        [Description("Hohe Zahl wird in Auflistung weiter unten gezeigt")]
        [DisplayName("Anzeige Rang")]
        public int AnzeigeRang { get; set; }

        private string bezeichnung = string.Empty;

        /// <summary>
        /// Eigenschaft Bezeichnung
        /// </summary>
        [Category("Basisinformation")]
        [Description("Geben Sie eine Bezeichnung für diesen Eintrag an")]
        [StringLength(30, MinimumLength = 1, ErrorMessage = "Max. 30 Zeichen.")]
        [Required(AllowEmptyStrings = false, ErrorMessage = "Eingabe erforderlich")]
        public string Bezeichnung
        {
            // With statischeVariablen.SimpleAnonymisierung set, the stored name is hidden and a
            // generated one is returned. For ID 5 read during the 14 o'clock hour that gives
            // "Abteilung 19". Compare, the short labels and ToStringUserReadable all read this
            // getter, so they see the anonymised name too.
            get => statischeVariablen.SimpleAnonymisierung ? "Abteilung " + (ID + DateTime.Now.Hour) : bezeichnung;
            // Trims on every write, so "  Kasse " is stored as "Kasse". A null value throws here,
            // because Trim is called on it.
            set => bezeichnung = value.Trim();
        }

        [Category("Basisinformation")]
        [Description("Mailadresse des Planers dieser Abteilung. Nur wenn abweichend von Mail der Filiale.")]
        public string Mail { get; set; }

        /// <summary>
        /// Returns the department's own Mail when it is non-empty. Otherwise it returns the
        /// branch's Mail, if a branch is set. With no Mail and no Filiale the result is the empty
        /// or null Mail.
        /// </summary>
        [Browsable(false)]
        public string MailAbteilungFallbackFiliale
        {
            get
            {
                if (string.IsNullOrEmpty(Mail) && Filiale != null)
                    return Filiale.Mail;
                return Mail;
            }
        }

        /// <summary>
        /// Eigenschaft Filiale elternteil
        /// </summary>        
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public BOFiliale Filiale { get; set; }

        /// <summary>
        /// Eigenschaft BesetzungsprofilMo
        /// </summary>        
        [Category("Umsatz - Tagesverlauf")]
        [DisplayName("1. Montag")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public Besetzungsprofil BesetzungsprofilMo { get; set; }

        /// <summary>
        /// Eigenschaft BesetzungsprofilDi
        /// </summary>        
        [Category("Umsatz - Tagesverlauf")]
        [DisplayName("2. Dienstag")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public Besetzungsprofil BesetzungsprofilDi { get; set; }

        /// <summary>
        /// Eigenschaft BesetzungsprofilMi
        /// </summary>        
        [Category("Umsatz - Tagesverlauf")]
        [DisplayName("3. Mittwoch")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public Besetzungsprofil BesetzungsprofilMi { get; set; }

        /// <summary>
        /// Eigenschaft BesetzungsprofilDo
        /// </summary>        
        [Category("Umsatz - Tagesverlauf")]
        [DisplayName("4. Donnerstag")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public Besetzungsprofil BesetzungsprofilDo { get; set; }

        /// <summary>
        /// Eigenschaft BesetzungsprofilFr
        /// </summary>        
        [Category("Umsatz - Tagesverlauf")]
        [DisplayName("5. Freitag")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public Besetzungsprofil BesetzungsprofilFr { get; set; }

        /// <summary>
        /// Eigenschaft BesetzungsprofilSa
        /// </summary>        
        [Category("Umsatz - Tagesverlauf")]
        [DisplayName("6. Samstag")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public Besetzungsprofil BesetzungsprofilSa { get; set; }

        /// <summary>
        /// Eigenschaft BesetzungsprofilSo
        /// </summary>        
        [Category("Umsatz - Tagesverlauf")]
        [DisplayName("7. Sonntag")]
        [Required(ErrorMessage = "Auswahl erforderlich")]
        public Besetzungsprofil BesetzungsprofilSo { get; set; }

        /// <summary>
        /// Range keeps the value within 0 to 1 on validation. MergeInto only adds two factors when
        /// their sum stays in that range.
        /// </summary>
        [Category("Umsatz")]
        [Description("Wertbereich: [0,0000...1,0000]\nGibt den Anteil des Abteilungsumsatzes am Filalumsatz an\nTip: Ermitteln Sie den Wert durch eine KER-Auswertung in Ihrer Warenwirtschaft")]
        [DisplayName("Anteil-Faktor am Filialumsatz")]
        [Range(0, 1, ErrorMessage = "Muss zwischen 0 und 1 liegen")]
        public decimal UmsatzFilialeAnteilFaktor { get; set; }
        #endregion

        #region Eigenschaften: Lokal berechnet

        [Category("Ellemex2go")]
        [DisplayName("Termine buchbar")]
        [Description("Prüfen Sie, dass die Bezeichnung der Abteilung, der Filiale, der Firma und die Vornamen der Mitarbeiter korrekt und für Ihre Kunden verständlich sind. Datenschutz: Die Mitarbeiter (inkl. Springer) müssen mit der Veröffentlichung ihrer bevorstehenden Anwesenheit unter dem jeweiligen Vornamen (wenn zur Unterscheidung nötig auch Anfangsbuchstabe des Nachnamens) einverstanden sein. Bei der Firma muss uA eine Geschäftsbezeichnung und ein Link zur Datenschutzerklärung hinterlegt sein. Aktivieren Sie die online Terminbuchung für ausgewählte Statusse und Mitarbeiter.")]
        [Ellemex2Go]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool TermineOnlineBuchbar { get; set; }

        /// <summary>
        /// Builds the menu for a selected department. Only users with StammdatenAendern get
        /// entries; everyone else gets an empty strip.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip kms;
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    // Starts from the base menu and appends ID change and merge, both wired to the
                    // handlers of this class.
                    kms = base.GUIKontextmenueBeiAuswahl;
                    kms.Items.Add("ID ändern", Resources.bearbeiten, IDAendern);
                    kms.Items.Add("Abteilung zusammenführen", Resources.komprimieren, MergeInto);
                    kms.Items.Add(new ToolStripSeparator());

                    // Clones the sample Mitarbeiter as a new template preset to this department
                    // and its branch's region, then merges that template's no-selection menu in.
                    // New employees created from those entries start in this department. This
                    // needs Filiale to be set, since Filiale.Region is read.
                    var m = (BOMitarbeiter)Program.Stamm.Mitarbeiter.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    m.Abteilung = this;
                    m.Region = Filiale.Region;
                    ToolStripManager.Merge(m.GUIKontextmenueOhneAuswahl, kms);

                    kms.Items.Add(new ToolStripSeparator());
                    // Same approach for extra-department links and for Minimalvorlage. ToArray
                    // takes a snapshot first, because adding a ToolStripItem to another strip
                    // removes it from its previous owner's collection.
                    var b = (BOMitarbeiterZusatzabteilung)Program.Stamm.MitarbeiterZusatzabteilungen.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    b.Abteilung = this;
                    kms.Items.AddRange(b.GUIKontextmenueOhneAuswahl.Items.Cast<ToolStripItem>().ToArray());

                    var f = (Minimalvorlage)Program.Stamm.Minimalvorlage.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    f.Abteilung = this;
                    kms.Items.AddRange(f.GUIKontextmenueOhneAuswahl.Items.Cast<ToolStripItem>().ToArray());
                }
                else
                    kms = new ContextMenuStrip();

                return kms;
            }
        }

        [Category("Planungshilfe")]
        [Description("Wie viele Verkaufsmitarbeiter müssen auch am schwächsten Tag im Jahr anwesend sein?\n0 = Kein eigener Mitarbeiter erforderlich (Mitarbeiter springen zwischen Abteilungen)\nMinimalbesetzung kann auch auf Filialebene festgelegt werden")]
        public int Minimalbesetzung { get; set; }

        [Browsable(false)]
        public string ICalKey { get; set; }
        #endregion

        /// <summary>
        /// The container that holds departments. GUIErstelleStandardwerte asks it for the next free
        /// ID.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Abteilungen;
        }

        [Browsable(false)]
        public BOAbteilung Self => this;

        /// <summary>
        /// Database table this entity maps to.
        /// </summary>
        public override string TabellenName => "tbl_stamm_abteilung";

        /// <summary>
        /// Sort order: inactive departments come before active ones (false compares below true).
        /// Then the branch's own CompareTo decides, then AnzeigeRang ascending, then Bezeichnung,
        /// then ID. A null argument sorts before any instance. For example, two active departments
        /// of the same branch with ranks 1 and 2 return -1 whatever their names.
        /// </summary>
        public static int Compare(BOAbteilung main, BOAbteilung other)
        {
            if (ReferenceEquals(main, other))
                return 0;
            if (main == null)
                return -1;
            if (other == null)
                return 1;
            if (main.Aktiv != other.Aktiv)
                return main.Aktiv.CompareTo(other.Aktiv);
            // Branches are only compared when they are different objects, so departments of one
            // branch fall through to rank and name. This step reads main.Filiale and needs it to
            // be non-null.
            if (!ReferenceEquals(main.Filiale, other.Filiale))
                return main.Filiale.CompareTo(other.Filiale);
            if (main.AnzeigeRang != other.AnzeigeRang)
                return main.AnzeigeRang.CompareTo(other.AnzeigeRang);
            // string.CompareTo is culture-sensitive, so the order of names with umlauts follows
            // the current culture.
            if (main.Bezeichnung != other.Bezeichnung)
                return main.Bezeichnung.CompareTo(other.Bezeichnung);
            // Final tie-breaker, so two distinct departments only compare equal here when their
            // IDs are the same.
            return main.ID.CompareTo(other.ID);
        }

        public int CompareTo(BOAbteilung other)
        {
            return Compare(this, other);
        }

        /// <summary>
        /// A template clone from the base class gets a fresh ID from the Abteilungen cache, so a
        /// department created from the menu template does not reuse the sample element's ID.
        /// </summary>
        public override datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            var a = (BOAbteilung)base.CloneAndPrepareForCreateNewTemplate();
            a.ID = Program.Stamm.Abteilungen.GetNextFreieIDInCache(1, Enumerable.Empty<int>());

            return a;
        }

        /// <summary>
        /// Creates and inserts one starter department named "Organisation". It goes into the first
        /// branch with the first department type, revenue share 0, rank 2 and no minimum staffing.
        /// The same standard staffing profile object is used for all seven weekdays.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale,
                                             DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            var besetzungsprofil = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            datenZentrum.Abteilungen.AddRangeInklInDBNeuAnlegen(new List<BOAbteilung>
                                                                    {
                                                                        new BOAbteilung
                                                                            {
                                                                                AbteilungsTyp = datenZentrum.Abteilungstypen.ErstesElement,
                                                                                Bezeichnung = "Organisation",
                                                                                Filiale = datenZentrum.Filialen.ErstesElement,
                                                                                ID = GetGetParentListe(datenZentrum).GetNextFreieIDInCache(1, new List<int>()),
                                                                                UmsatzFilialeAnteilFaktor = 0,
                                                                                Aktiv = true,
                                                                                AnzeigeRang = 2,
                                                                                Minimalbesetzung = 0,
                                                                                BesetzungsprofilMo = besetzungsprofil,
                                                                                BesetzungsprofilDi = besetzungsprofil,
                                                                                BesetzungsprofilMi = besetzungsprofil,
                                                                                BesetzungsprofilDo = besetzungsprofil,
                                                                                BesetzungsprofilFr = besetzungsprofil,
                                                                                BesetzungsprofilSa = besetzungsprofil,
                                                                                BesetzungsprofilSo = besetzungsprofil
                                                                            }
                                                                    });
        }

        /// <summary>
        /// Before the base check runs, any missing weekday profile is filled with the standard
        /// profile, so the Required attributes on those properties pass. This is a side effect:
        /// calling the check changes the object, and the filled values count as data from then on.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            if (BesetzungsprofilMo == null)
                BesetzungsprofilMo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            if (BesetzungsprofilDi == null)
                BesetzungsprofilDi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            if (BesetzungsprofilMi == null)
                BesetzungsprofilMi = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            if (BesetzungsprofilDo == null)
                BesetzungsprofilDo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            if (BesetzungsprofilFr == null)
                BesetzungsprofilFr = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            if (BesetzungsprofilSa == null)
                BesetzungsprofilSa = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            if (BesetzungsprofilSo == null)
                BesetzungsprofilSo = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);

            return base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
        }

        /// <summary>
        /// Index 0 is Monday and index 6 is Sunday. That does not match the DayOfWeek numbering,
        /// where Sunday is 0, so use GetBesetzungsprofil(DayOfWeek) when starting from a date.
        /// </summary>
        public Besetzungsprofil[] GetBesetzungsprofile()
        {
            return new[]
                       {
                           BesetzungsprofilMo, BesetzungsprofilDi, BesetzungsprofilMi, BesetzungsprofilDo, BesetzungsprofilFr,
                           BesetzungsprofilSa, BesetzungsprofilSo
                       };
        }

        /// <summary>
        /// Looks up the staffing profile units for a date without resolving the profile each time.
        /// All seven weekdays are resolved once, in the constructor.
        /// </summary>
        public class BesetzungsprofilGrouper
        {
            private Dictionary<DayOfWeek, List<Besetzungsprofileinheit>> data;

            public BesetzungsprofilGrouper(BOAbteilung a)
            {
                data = new Dictionary<DayOfWeek, List<Besetzungsprofileinheit>>();
                // Enumerating every DayOfWeek value fills the dictionary with all seven keys, so
                // the indexer can never miss. The sub-units are fetched from Program.Stamm at
                // construction time.
                var days = (DayOfWeek[])Enum.GetValues(typeof(DayOfWeek));
                foreach (DayOfWeek day in days)
                    data.Add(day, a.GetBesetzungsprofil(day).GetSubEinheiten(Program.Stamm));
            }

            /// <summary>
            /// Picks the list by the date's weekday. A Saturday date returns the units of
            /// BesetzungsprofilSa.
            /// </summary>
            public List<Besetzungsprofileinheit> this[DateTime date] => data[date.DayOfWeek];
        }

        /// <summary>
        /// Maps a DayOfWeek to its profile property. Integer casts outside 0 to 6 end in
        /// ArgumentOutOfRangeException; a missing profile comes back as null.
        /// </summary>
        public Besetzungsprofil GetBesetzungsprofil(DayOfWeek pDayOfWeek)
        {
            switch (pDayOfWeek)
            {
                case DayOfWeek.Monday:
                    return BesetzungsprofilMo;

                case DayOfWeek.Tuesday:
                    return BesetzungsprofilDi;

                case DayOfWeek.Wednesday:
                    return BesetzungsprofilMi;

                case DayOfWeek.Thursday:
                    return BesetzungsprofilDo;

                case DayOfWeek.Friday:
                    return BesetzungsprofilFr;

                case DayOfWeek.Saturday:
                    return BesetzungsprofilSa;

                case DayOfWeek.Sunday:
                    return BesetzungsprofilSo;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Branch ID, slash, department name; branch 3 and "Kasse" give "3/Kasse". Filiale must be
        /// set.
        /// </summary>
        [Browsable(false)]
        public string BezeichnungMitFilialeVorangestellt => $"{Filiale.ID}/{Bezeichnung}";

        [Browsable(false)]
        public string BezeichnungFilialeAbteilungGekuerztWennGleich
        {
            get
            {
                // When department and branch have the same name, the name appears once instead of
                // as "X/X".
                if (Bezeichnung == Filiale.Bezeichnung)
                    return Bezeichnung;

                return Filiale.Bezeichnung + "/" + Bezeichnung;
            }
        }

        /// <summary>
        /// Department name followed by the branch ID in brackets, e.g. "Kasse [3]".
        /// </summary>
        [Browsable(false)]
        public string BezeichnungMitFilialeNachgestellt => $"{Bezeichnung} [{Filiale.ID}]";

        /// <summary>
        /// When the department belongs to the branch given as skipFilIfThisOne, the branch part is
        /// dropped and only the up-to-two-character abbreviation is returned. For any other branch
        /// the result is the BezeichnungMitFilialeVorangestelltMax4Stellen label.
        /// </summary>
        public string GetBezeichnungMitFilialeVorangestelltMax4Stellen(BOFiliale skipFilIfThisOne)
        {
            if (ReferenceEquals(Filiale, skipFilIfThisOne))
            {
                var smartKuerzel = GetBezeichnungGrossbuchstabenUndZahlenGekuerztAuf2Stellen();
                // A one-character abbreviation that is one of the letters in "OlI" is replaced by
                // the first two characters of the name. "Obst" gives "O", which becomes "Ob". A
                // name with no capitals or digits yields an empty abbreviation, which is returned
                // unchanged.
                if (smartKuerzel.Count() == 1 && "OlI".Contains(smartKuerzel))
                {
                    smartKuerzel = Strings.Left(Bezeichnung, 2);
                }
                return smartKuerzel;
            }

            return BezeichnungMitFilialeVorangestelltMax4Stellen;
        }

        [Browsable(false)]
        public string BezeichnungMitFilialeVorangestelltMax4Stellen
        {
            // Builds a label of at most four characters for branch IDs up to 99, based on the
            // departments cached for the branch.
            get
            {
                // If the branch has only one department, or only one active one, the branch ID
                // alone is enough to identify it.
                if (Filiale.AbteilungenCachedMax1Minute.Count == 1)
                    return $"{Filiale.ID}";
                if (Filiale.AbteilungenCachedMax1Minute.Where(x => x.Aktiv).Count() == 1)
                    return $"{Filiale.ID}";
                // For branch IDs satisfying IsBetweenII(0, 9), two characters of the department
                // fit after "n/". The capitals-and-digits abbreviation is used only if it has two
                // characters and no other cached department of the branch produces the same one.
                // Branch 4 with "Herren Mode" gives "4/HM"; if another department also yields
                // "HM", it falls back to "4/He".
                if (Filiale.ID.IsBetweenII(0, 9))
                {
                    var smartKuerzel = GetBezeichnungGrossbuchstabenUndZahlenGekuerztAuf2Stellen();
                    if (smartKuerzel.Length == 2 && Filiale.AbteilungenCachedMax1Minute.Where(x => x != this).All(x => x.GetBezeichnungGrossbuchstabenUndZahlenGekuerztAuf2Stellen() != smartKuerzel))
                        return $"{Filiale.ID}/{smartKuerzel}";
                    return $"{Filiale.ID}/{Strings.Left(Bezeichnung, 2)}";
                }

                // Two-digit branch IDs leave room for one character only, e.g. branch 12 with
                // "Kasse" gives "12/K".
                if (Filiale.ID.IsBetweenII(10, 99))
                    return $"{Filiale.ID}/{Strings.Left(Bezeichnung, 1)}";

                // For larger branch IDs only the ID is returned, without any department part.
                return $"{Filiale.ID}";
            }
        }

        /// <summary>
        /// max 2 stellen
        /// </summary>
        public string GetBezeichnungGrossbuchstabenUndZahlenGekuerztAuf2Stellen()
        {
            // Keeps characters for which Char.IsUpper or Char.IsNumber is true, in order, and
            // takes the first two. "Kinder 2" gives "K2" and "Damen Oberbekleidung" gives "DO".
            // Because it reads the Bezeichnung getter, anonymised names such as "Abteilung 19"
            // give "A1".
            return Strings.Left(string.Concat(Bezeichnung.Where(c => Char.IsUpper(c) || Char.IsNumber(c))), 2);
        }

        /// <summary>
        /// Group caption for this entity type.
        /// </summary>
        public override string GruppenName => "Abteilungen";

        /// <summary>
        /// Delete handler with a fixed order of checks. It refuses while employees are assigned and
        /// refuses while hourly assignments exist. Remaining plan entries and revenues must be
        /// confirmed for deletion before the base delete runs.
        /// </summary>
        public override void GUILoeschen(object sender, EventArgs e)
        {
            var meseinteilungen =
                Program.Stamm.Mitarbeiter.get(new FilterByDepartment<BOMitarbeiter>(this), true, true).Values;
            // The error text lists every affected employee, so the user knows whom to move or
            // delete first.
            if (meseinteilungen.Count() > 0)
            {
                Message.Error("Achtung, es gibt noch Mitarbeiter in dieser Abteilung. Sie müssen diese zuerst in andere Abteilungen verschieben oder löschen.\n\n" + string.Join("\n", meseinteilungen.Select(x => x.ToStringUserReadable()).ToArray()));
                return;
            }

            var stundeneinteilungsanzahl =
                Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByDepartment<BOEinteilungMitarbeiterStunde>(this),
                                                              true, true).Values;
            // Hourly assignments block deletion outright. The message points to deactivation as
            // the alternative instead of offering to delete them.
            if (stundeneinteilungsanzahl.Count() > 0)
            {
                Message.Error($"Achtung, es gibt {stundeneinteilungsanzahl.Count()} Einteilungen in dieser Abteilung. Sie können die Abteilung daher nicht löschen. Sie können die Abteilung jedoch auf inaktiv setzen und somit standardmäßig ausblenden.");
                return;
            }

            // Plan entries whose values are all zero are left out here. The Loeschen override
            // removes them itself when every plan entry of the department is of that kind.
            var plan = Program.Stamm.EinteilungAbteilung
                              .get(new FilterByDepartment<BOEinteilungAbteilung>(this), true, true).Values
                              .Where(x => !x.isAllValuesZero).ToList();
            var mitarbeiterumsätze = Program.Stamm.Mitarbeiterumsaetze
                                            .get(new FilterByDepartment<BOMitarbeiterumsatz>(this), true, true).Values
                                            .ToList();
            var vorlage = Program.Stamm.EinteilungsVorlagen
                                 .get(new FilterByDepartment<BOEinteilngsVorlage>(this), true, true).Values.ToList();
            var minimalvorlagen = Program.Stamm.Minimalvorlage
                                         .get(new FilterByDepartment<Minimalvorlage>(this), true, true).Values.ToList();
            // Only non-zero plan entries or employee revenues lead to the question.
            // Einteilungsvorlagen and Minimalvorlagen are also removed in the "yes" branch, but on
            // their own they neither trigger the question nor get removed here.
            if (plan.Count() > 0 || mitarbeiterumsätze.Count > 0)
            {
                // Message.Ask returns the index of the chosen button, so 0 means the first button
                // ("Ja, Unterelemente löschen und fortfahren").
                if (Message.Ask("Achtung, es gibt noch Elemente (zB Umsatzplanung, Mitarbeiterumsätze, Einteilungsvorlagen), die darauf verweisen. Sie müssen diese zuerst löschen, um fortfahren zu können.\n\n Möchten Sie diese Elemente jetzt löschen und danach fortfahren?\n\n" + string.Join("\n", plan.Select(x => x.ToStringUserReadable()).ToArray()) + string.Join("\n", mitarbeiterumsätze.Select(x => x.ToStringUserReadable()).ToArray()), 1, new[] { "Ja, Unterelemente löschen und fortfahren", "Nein, abbrechen" }) == 0)
                {
                    // All four removals share one transaction scope, so they take effect together
                    // only when Complete is reached.
                    using (var tr = new TransactionScopeWithFinalEvent(Program.Stamm, new IEnumerable[] { plan, mitarbeiterumsätze }))
                    {
                        Program.Stamm.EinteilungAbteilung.RemoveRangeInklInDBLoeschen(plan);
                        Program.Stamm.Mitarbeiterumsaetze.RemoveRangeInklInDBLoeschen(mitarbeiterumsätze);
                        Program.Stamm.EinteilungsVorlagen.RemoveRangeInklInDBLoeschen(vorlage);
                        Program.Stamm.Minimalvorlage.RemoveRangeInklInDBLoeschen(minimalvorlagen);
                        tr.Complete();
                    }
                }
                else
                    return;
            }

            // Reached when no dependents existed or after they were removed. Choosing "Nein"
            // returns before this point.
            base.GUILoeschen(sender, e);
        }

        /// <summary>
        /// Merge handler for the menu. It asks for the target department; a null dialog result
        /// means the dialog was cancelled and nothing happens.
        /// </summary>
        public void MergeInto(object sender, EventArgs e)
        {
            var param = new ParameterAbteilung();
            var res = AktionParameters.ShowDialog(param, "Abteilungen zusammenführen",
                                                  "Geben Sie die Zielabteilung an. Achtung, nach der Zusammenführung bleibt nur die Zielabteilung übrig, die andere wird gelöscht!");
            if (res == null)
                return;

            // Choosing the department itself is reported and ends the action.
            // MergeInto(BOAbteilung, bool) checks this again.
            if (ReferenceEquals(param.Abteilung, this))
            {
                MessageBox.Show("Ausgewählte Abteilung ist ident - integrieren nicht möglich/nötig");
                return;
            }

            // Runs the real merge only after an explicit yes. It passes true, so the revenue share
            // of this department is added to the target's when the conditions in MergeInto hold.
            if (param.Abteilung != null && Message.YesNo(
                                                       string.Format(
                                                                     "Sind Sie sicher, dass Sie die Abteilung {0} auflösen und in die Abteilung {1} integrieren möchten?",
                                                                     this, param.Abteilung), false))
                MergeInto(param.Abteilung, true);
        }

        /// <summary>
        /// After the base handler has run, Aktiv holds the new state. Only a change to inactive
        /// leads to the follow-up question.
        /// </summary>
        public override void AktivStatusWechseln(object sender, EventArgs e)
        {
            base.AktivStatusWechseln(sender, e);

            if (!Aktiv)
            {
                // Only employees returned by the active-department filter are offered for
                // deactivation. The question defaults to "No" (Button2), so pressing Enter keeps
                // them active.
                var mitarbeiters = Program.Stamm.Mitarbeiter
                                          .get(new FilterByActiveDepartment<BOMitarbeiter>(true, this), true, false).Values;
                if (mitarbeiters.Count > 0 &&
                    MessageBox.Show($"Möchten Sie auch alle Mitarbeiter von {ToStringUserReadable()} deaktivieren?",
                                    "Mitarbeiter auch deaktivieren?", MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // Each employee goes through its own AktivStatusWechseln, so whatever that
                    // override does per employee also runs here.
                    foreach (var m in mitarbeiters)
                        m.AktivStatusWechseln(sender, e);
                }
            }
        }

        /// <summary>
        /// Moves all records that reference this department to target, folding same-day plan and
        /// revenue rows into existing target rows, and then deletes this department. Every step
        /// runs inside one transaction scope marked as a critical change. When
        /// umsatzAnteilFaktorAddieren is true, the revenue share can also be added to the target.
        /// </summary>
        public void MergeInto(BOAbteilung target, bool umsatzAnteilFaktorAddieren)
        {
            // The permission check happens here as well, so callers outside the menu, such as
            // IDAendern, are also covered.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Abteilungen verschmelzen"))
                return;

            // Both departments must reference the same branch object; otherwise the merge stops
            // with a message.
            if (!ReferenceEquals(target.Filiale, Filiale))
            {
                MessageBox.Show("Zusammenführung nur innerhalb einer Filiale möglich");
                return;
            }

            if (ReferenceEquals(target, this))
            {
                MessageBox.Show("Fehler bei Auswahl (Ausgangs- und Zielabteilung sind ident)");
                return;
            }

            using (var tr = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600), new IEnumerable[] { new List<BOAbteilung> { this, target } }))
            {
                tr.CriticalChange = true;
                #region plan

                var planÄndernVon = new List<BOEinteilungAbteilung>();
                var planLöschen = new List<BOEinteilungAbteilung>();

                // Loads the plan rows of both departments in one query, then splits them by owner
                // reference.
                var planFromOrTo = Program.Stamm.EinteilungAbteilung
                                          .get(new FilterByDepartments<BOEinteilungAbteilung>(new List<BOAbteilung>
                                                                                                  {
                                                                                                      this, target
                                                                                                  }), true, true).Values;
                var eaFrom = planFromOrTo.Where(x => ReferenceEquals(x.Abteilung, this)).ToList();
                var eaTo = planFromOrTo.Where(x => ReferenceEquals(x.Abteilung, target)).ToList();
                foreach (var ea in eaFrom)
                {
                    // Plan rows are matched by Datum only. A source row with no target row on that
                    // date is moved to target.
                    var eaNew = eaTo.FirstOrDefault(x => x.Datum == ea.Datum);
                    if (eaNew == null)
                    {
                        ea.Abteilung = target;
                        ea.DatenbankStatus = BOStatus.geaendert;
                        planÄndernVon.Add(ea);
                    }
                    else
                    {
                        // When both departments have a row for the same date, the source figures
                        // are added into the target row and the source row is deleted. For
                        // example, source 8 planned hours plus target 6 gives 14 on the target. A
                        // non-empty source comment is appended after "; ".
                        eaNew.Planstunden += ea.Planstunden;
                        eaNew.UmsatzErreicht += ea.UmsatzErreicht;
                        eaNew.UmsatzErwartet += ea.UmsatzErwartet;
                        eaNew.UmsatzPlan += ea.UmsatzPlan;
                        if (!string.IsNullOrEmpty(ea.Kommentar))
                            eaNew.Kommentar += $"; {ea.Kommentar}";

                        eaNew.DatenbankStatus = BOStatus.geaendert;
                        planÄndernVon.Add(eaNew);

                        ea.DatenbankStatus = BOStatus.deleted;
                        planLöschen.Add(ea);
                    }
                }

                // Changed rows are written before the folded source rows are deleted.
                Program.Stamm.EinteilungAbteilung.InDBUpdaten(planÄndernVon);
                Program.Stamm.EinteilungAbteilung.RemoveRangeInklInDBLoeschen(planLöschen);

                #endregion

                #region umsätze

                var mitarbeiterumsätzeÄndernVon = new List<BOMitarbeiterumsatz>();
                var mitarbeiterumsätzeLöschen = new List<BOMitarbeiterumsatz>();

                var mitarbeiterumsätzeFromOrTo = Program.Stamm.Mitarbeiterumsaetze
                                                        .get(new FilterByDepartments<BOMitarbeiterumsatz>(new List<BOAbteilung>
                                                                                                             {
                                                                                                                 this,
                                                                                                                 target
                                                                                                             }), true,
                                                             true).Values;
                var uFrom = mitarbeiterumsätzeFromOrTo.Where(x => ReferenceEquals(x.Abteilung, this)).ToList();
                var uTo = mitarbeiterumsätzeFromOrTo.Where(x => ReferenceEquals(x.Abteilung, target)).ToList();
                foreach (var u in uFrom)
                {
                    // Revenue rows are matched on both Datum and Mitarbeiter, so one employee's
                    // figures for a day end up in a single row.
                    var uNew = uTo.FirstOrDefault(x => x.Datum == u.Datum && ReferenceEquals(x.Mitarbeiter, u.Mitarbeiter));
                    if (uNew == null)
                    {
                        u.Abteilung = target;
                        u.DatenbankStatus = BOStatus.geaendert;
                        mitarbeiterumsätzeÄndernVon.Add(u);
                    }
                    else
                    {
                        // Receipts, new customers, items and revenue are summed into the existing
                        // target row, and the source row is deleted.
                        uNew.Bons += u.Bons;
                        uNew.NeuKunden += u.NeuKunden;
                        uNew.Teile += u.Teile;
                        uNew.Umsatz += u.Umsatz;
                        uNew.DatenbankStatus = BOStatus.geaendert;
                        mitarbeiterumsätzeÄndernVon.Add(uNew);

                        u.DatenbankStatus = BOStatus.deleted;
                        mitarbeiterumsätzeLöschen.Add(u);
                    }
                }

                Program.Stamm.Mitarbeiterumsaetze.InDBUpdaten(mitarbeiterumsätzeÄndernVon);
                Program.Stamm.Mitarbeiterumsaetze.RemoveRangeInklInDBLoeschen(mitarbeiterumsätzeLöschen);

                #endregion

                // Hourly assignments are moved over unchanged, with no matching or summing.
                var eis =
                    Program.Stamm.EinteilungMitarbeiterStunde
                        .get(new FilterByDepartment<BOEinteilungMitarbeiterStunde>(this), true, true).Values.ToList();
                eis.ForEach(x => x.Abteilung = target);
                eis.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(eis);
                // Employees whose main department is this one are moved to the target.
                var mitarbeiters = Program.Stamm.Mitarbeiter
                                          .get(new FilterByDepartment<BOMitarbeiter>(this), true, true).Values.ToList();
                mitarbeiters.ForEach(x => x.Abteilung = target);
                mitarbeiters.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                Program.Stamm.Mitarbeiter.InDBUpdaten(mitarbeiters);

                // Minimalvorlagen and Einteilungsvorlagen are re-pointed one by one and written in
                // a single update per container.
                var minimalevorlagen =
                    Program.Stamm.Minimalvorlage
                           .get(new FilterByDepartment<Minimalvorlage>(this), true, true).Values.ToList();
                foreach (var mv in minimalevorlagen)
                {
                    mv.Abteilung = target;
                    mv.DatenbankStatus = BOStatus.geaendert;
                }

                Program.Stamm.Minimalvorlage.InDBUpdaten(minimalevorlagen);

                var evs =
                    Program.Stamm.EinteilungsVorlagen
                           .get(new FilterByDepartment<BOEinteilngsVorlage>(this), true, true).Values.ToList();
                foreach (var ev in evs)
                {
                    ev.Abteilung = target;
                    ev.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungsVorlagen.InDBUpdaten(evs);

                // Extra-department links: if the employee already has a link to target, the source
                // link is deleted so there are not two links to the same department. Otherwise the
                // link is re-pointed to target.
                var quellabteilungen= Program.Stamm.MitarbeiterZusatzabteilungen
                           .get(new FilterByDepartment<BOMitarbeiterZusatzabteilung>(this), true, true).Values.ToList();
                var zielabteilungen = Program.Stamm.MitarbeiterZusatzabteilungen
                                             .get(new FilterByDepartment<BOMitarbeiterZusatzabteilung>(target), true, true).Values.ToList();
                foreach (var z in quellabteilungen)
                {
                    if (zielabteilungen.Exists(x => ReferenceEquals(x.Mitarbeiter, z.Mitarbeiter)))
                    {
                        z.DatenbankStatus = BOStatus.deleted;
                        Program.Stamm.MitarbeiterZusatzabteilungen.RemoveInklInDBLoeschen(z);
                    }
                    else
                    {
                        z.Abteilung = target;
                        z.DatenbankStatus = BOStatus.geaendert;
                        Program.Stamm.MitarbeiterZusatzabteilungen.InDBUpdaten(z);
                    }
                }

                // The revenue share is only added when the flag is set, both departments are
                // active, and the sum passes IsBetweenII(0m, 1m). For example, 0.3 plus 0.5 gives
                // the target 0.8, while 0.7 plus 0.5 leaves the target unchanged.
                if (umsatzAnteilFaktorAddieren && target.Aktiv && Aktiv &&
                    (target.UmsatzFilialeAnteilFaktor + UmsatzFilialeAnteilFaktor).IsBetweenII(0m, 1m))
                {
                    target.UmsatzFilialeAnteilFaktor += UmsatzFilialeAnteilFaktor;
                    target.DatenbankStatus = BOStatus.geaendert;
                    Program.Stamm.Abteilungen.InDBUpdaten(target);
                }

                // Customer bookings of this department are moved to target as well.
                var ktbs =
                    Program.Stamm.KundenTerminBuchungen.SelectE(this, true, true).ToList();
                foreach (var ktb in ktbs)
                {
                    ktb.Abteilung = target;
                    ktb.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.KundenTerminBuchungen.InDBUpdaten(ktbs);

                // Deleting the department last means no record moved above still points to it when
                // it is removed.
                Program.Stamm.Abteilungen.RemoveInklInDBLoeschen(this);

                tr.Complete();
            }
        }

        /// <summary>
        /// Deletes inside its own transaction scope. Plan rows are cleared first only when the
        /// department has plan rows and all of them are all-zero; three zero rows are removed,
        /// while two zero rows and one non-zero row leave all three untouched.
        /// </summary>
        public override void Loeschen(bool _force)
        {
            using (var tr = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600), new IEnumerable[] { new List<BOAbteilung> { this } }))
            {
                tr.CriticalChange = true;
                var plänze = Program.Stamm.EinteilungAbteilung
                               .get(new FilterByDepartment<BOEinteilungAbteilung>(this), true, true).Values;
                var egale = plänze.Where(x => x.isAllValuesZero).ToList();
                if (plänze.Count() > 0 && plänze.Count() == egale.Count())
                    Program.Stamm.EinteilungAbteilung.RemoveRangeInklInDBLoeschen(egale);
                base.Loeschen(_force);
                tr.Complete();
            }
        }

        /// <summary>
        /// Readable form such as "Kasse (12), in Filiale 3". Needs Filiale to be set.
        /// </summary>
        public override string ToStringUserReadable()
        {
            return string.Format("{0} ({1}), in Filiale {2}", Bezeichnung, ID, Filiale.ID);
        }

        /// <summary>
        /// Fills defaults only for objects not yet saved, so existing departments keep their
        /// profiles.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            if (DatenbankStatus != BOStatus.notSaved)
                return;

            base.StandardWerteVorausfuellen(datenZentrum);

            // All seven weekdays get the same standard profile object.
            var bp = Besetzungsprofil.getStandardBesetzungsprofil(datenZentrum);
            BesetzungsprofilMo = bp;
            BesetzungsprofilDi = bp;
            BesetzungsprofilMi = bp;
            BesetzungsprofilDo = bp;
            BesetzungsprofilFr = bp;
            BesetzungsprofilSa = bp;
            BesetzungsprofilSo = bp;
        }

        /// <summary>
        /// Menu handler that asks for the new ID. A null dialog result means the dialog was
        /// cancelled.
        /// </summary>
        public void IDAendern(object sender, EventArgs e)
        {
            var param = new ParameterNeueID<BOAbteilung>();
            if (AktionParameters.ShowDialog(param, "Neue ID", "Geben Sie die neue ID ein") == null)
                return;

            IDAendern(param.NeueID);
        }

        /// <summary>
        /// Changes the department's ID by creating a clone with the new ID, inserting it, and
        /// merging this department into it.
        /// </summary>
        public void IDAendern(int _neueID)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Abteilungs-ID ändern"))
                return;

            // A non-null lookup result means the ID is taken, so the change stops before anything
            // is written.
            if (Program.Stamm.Abteilungen[_neueID] != null)
            {
                MessageBox.Show("Es besteht bereits eine Abteilung mit dieser ID!");
                return;
            }

            if (MessageBox.Show("Sind Sie sicher? Kann einige Zeit dauern!", "Bestätigen", MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            // The clone is marked notSaved so AddInklInDBNeuAnlegen inserts it as a new row under
            // _neueID.
            var copy = (BOAbteilung)Clone();
            copy.DatenbankStatus = BOStatus.notSaved;
            copy.ID = _neueID;

            using (var tr = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600),
                                                               new IEnumerable[] { new List<BOAbteilung> { this, copy } }))
            {
                tr.CriticalChange = true;
                Program.Stamm.Abteilungen.AddInklInDBNeuAnlegen(copy);
                // The merge moves every dependent record to the copy and deletes this department.
                // It passes false so the copy's UmsatzFilialeAnteilFaktor is not increased by this
                // one's. MergeInto only proceeds when copy.Filiale is the same reference as
                // Filiale, and it opens its own transaction scope inside this one.
                MergeInto(copy, false);
                tr.Complete();
            }
        }

        /// <summary>
        /// Employees whose main department is this one. With nurAktive, the employee, its
        /// department and its ParentFiliale must all be active.
        /// </summary>
        internal List<BOMitarbeiter> GetSubMitarbeiter(bool nurAktive, bool inklSpringer)
        {
            var result = Program.Stamm.Mitarbeiter.Values.Where(x => ReferenceEquals(x.Abteilung, this) && (!nurAktive || x.Aktiv && x.Abteilung.Aktiv && x.ParentFiliale.Aktiv)).ToList();
            // With inklSpringer, employees linked through extra-department rows are added. Here
            // the active check looks at the employee's own main department and branch, not this
            // one. The list is not de-duplicated.
            if (inklSpringer)
                result.AddRange(Program.Stamm.MitarbeiterZusatzabteilungen.Values.Where(x => ReferenceEquals(x.Abteilung, this) && (!nurAktive || x.Mitarbeiter.Aktiv && x.Mitarbeiter.Abteilung.Aktiv && x.Mitarbeiter.ParentFiliale.Aktiv)).Select(x => x.Mitarbeiter));

            return result;
        }
    }
}
