/*
 * Models a store branch as a master-data record: it is edited in a property grid, persisted
 * through the mapped columns, and referenced by departments, schedules, time records and
 * templates. Aktiv, AnzeigeRang, Bezeichnung and ID together decide the sort order in Compare.
 * Opening hours and Minimalbesetzung feed the derived weekly hours and the minimum headcount. The
 * selection context menu offers ready-made templates for child records that are already bound to
 * this branch. An ID change inserts a clone under the new ID and then merges into it:
 * FilialeZusammenfuehrenMit moves the dependent records of each listed store to the target inside
 * one transaction scope, then deletes this branch.
 */
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// The type converter and type description provider control how a branch is shown and picked in
    /// property grids and dropdowns. Bezeichnung is the default property there.
    /// </summary>
    [Category("Wo")]
    [DisplayName("Filiale")]
    [DefaultProperty(nameof(Bezeichnung))]
    [TypeConverter(typeof(DatenbankKlassenConverter<BOFiliale>))]
    [TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
    [BeiProgrammstartLaden]
    public class BOFiliale : datenbankKlasse_Stammdaten1, IComparable<BOFiliale>, IIDAenderbar, IDatenfeldBezeichnung, IDatenfeldAktiv, IStammdatenEintragPflicht, INotifyPropertyChanged, IDatenfeldFarbe, IHelperfeldKuerzel
    {
        /// <summary>
        /// Backing fields for the three foreign-key columns. They are reachable only through the
        /// guarded properties below, so they hold values only while Program.StammIsNull is true.
        /// </summary>
        private int? firmaId;
        private int? oeffnungszeitenRegelSetId;
        private int? regionId;

        /// <summary>
        /// Starts as an empty string so the getter never returns null before a value has been set.
        /// </summary>
        private string bezeichnung = string.Empty;

        public BOFiliale()
        {
            // Starts as an empty set so that a new branch has a usable navigation collection
            // before anything has loaded it.
            Abteilungen = new HashSet<BOAbteilung>();
        }

        #region "shared properties"
        /// <summary>
        /// ReadOnly(false) makes the ID editable in the property grid, even though the menu also
        /// offers a separate "ID ändern" path that moves dependent records.
        /// </summary>
        [System.ComponentModel.Category("10 Basisinformation")]
        [System.ComponentModel.DisplayName("10 Filialnummer")]
        [System.ComponentModel.Description("Soll nach Möglichkeit ident sein mit Ihrer Warenwirtschaft / Lohnverrechnung etc.")]
        [System.ComponentModel.ReadOnly(false)]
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

        /// <summary>
        /// DefaultValue(true) only tells the property grid which value counts as unchanged. The
        /// property itself starts as false on a new instance.
        /// </summary>
        [System.ComponentModel.Category("10 Basisinformation")]
        [System.ComponentModel.DisplayName("12 Aktiv")]
        [System.ComponentModel.Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [System.ComponentModel.DefaultValue(true)]
        public bool Aktiv { get; set; }

        /// <summary>
        /// Used as the second sort key in Compare, after Aktiv and ascending, so a higher rank
        /// lists later.
        /// </summary>
        [System.ComponentModel.Category("20 Darstellung")]
        [System.ComponentModel.DisplayName("22 Anzeige Rang")]
        [System.ComponentModel.Description("Hohe Zahl wird in Auflistung weiter unten gezeigt")]
        public int AnzeigeRang { get; set; }
        #endregion

        #region "IDatenfeldBezeichung"
        // https://regexr.com/ Site to test Expressions

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Eingabe erforderlich")]
        [System.ComponentModel.DataAnnotations.RegularExpression("^[0-9a-zA-ZüäöÜÄÖß Ó´`|&+)(/.!#_-]+$", ErrorMessage = "Erlaubte Sonderzeichen: ´`|&+)(/.!#_-")]
        [System.ComponentModel.Category("10 Basisinformation")]
        [System.ComponentModel.DisplayName("11 Bezeichnung")]
        [System.ComponentModel.Description("Geben Sie eine Bezeichnung für diesen Eintrag an")]
        [System.ComponentModel.DataAnnotations.StringLength(20, MinimumLength = 1, ErrorMessage = "Max. 20 Zeichen.")]
        public string Bezeichnung
        {
            get
            {
                // In anonymisation mode the stored name is hidden and a name is built from the ID
                // plus the current hour. For example, ID 5 read at 14:xx gives "Filiale 19". The
                // same branch therefore shows a different name each hour, and Compare sorts on
                // this value.
                return statischeVariablen.SimpleAnonymisierung ? "Filiale " + (this.ID + DateTime.Now.Hour) : this.bezeichnung;
            }
            set
            {
                // The value is trimmed before it is stored, so a null value throws here. The
                // length and character rules come from the validation attributes, not from this
                // setter.
                this.bezeichnung = value.Trim();
            }
        }
        #endregion

        [Column("Firma")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? FirmaId
        {
            // These EF-only keys may be read or written only while Program.StammIsNull is true. In
            // every other state, both get and set throw, so application code has to go through the
            // navigation properties Firma, Region and OeffnungszeitenRegelSet.
            get => Program.StammIsNull ? firmaId : throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            set
            {
                if (Program.StammIsNull)
                    firmaId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        [Column("OeffnungszeitenRegelSet")]
        [Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? OeffnungszeitenRegelSetId
        {
            // The same guard as FirmaId: usable only while Program.StammIsNull is true, otherwise
            // access throws.
            get => Program.StammIsNull ? oeffnungszeitenRegelSetId : throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            set
            {
                if (Program.StammIsNull)
                    oeffnungszeitenRegelSetId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        [Column("Region")]
        [System.ComponentModel.Browsable(false)]
        [EntityFrameworkPropOnly]
        public int? RegionId
        {
            // The same guard as FirmaId, applied to the region foreign key.
            get => Program.StammIsNull ? regionId : throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            set
            {
                if (Program.StammIsNull)
                    regionId = value;
                else
                    throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
            }
        }

        #region "Tabellen-Beziehung"
        /// <summary>
        /// The EF inverse side of BOAbteilung.Filiale. It is not serialised to XML, which keeps the
        /// branch-to-department cycle out of the XML output.
        /// </summary>
        [Browsable(false)]
        [InverseProperty(nameof(BOAbteilung.Filiale))]
        [EntityFrameworkPropOnly]
        [XmlIgnore]
        public virtual ICollection<BOAbteilung> Abteilungen { get; set; }


        #endregion

        #region "IDatenfeldFarbe"
        /// <summary>
        /// Persists Farbe through its colour name in the "Farbe" column. Reading back goes through
        /// Color.FromName, so only named colours survive the round trip, and
        /// isEigenschaftenKomplett enforces exactly that.
        /// </summary>
        [Browsable(false)]
        [Column("Farbe")]
        [EntityFrameworkPropOnly]
        public string FarbeName
        {
            set => Farbe = System.Drawing.Color.FromName(value);
            get => Farbe.Name;
        }
        #endregion

        /// <summary>
        /// The fixed group label for all branches.
        /// </summary>
        public override string GruppenName
        {
            get
            {
                return "Filialen";
            }
        }

        /// <summary>
        /// Starts at MinValue so the first read of the cached property always fills the cache.
        /// </summary>
        private DateTime abteilungenCachedMax1MinuteLastCacheTime = DateTime.MinValue;
        [Browsable(false)]
        [NotMapped]
        public HashSet<BOAbteilung> AbteilungenCachedMax1Minute
        {
            get
            {
                // The set is refreshed when the last fill is more than a minute old. Departments
                // added, removed or moved within that minute stay invisible until the next
                // refresh, and callers get the same HashSet instance in between.
                if (abteilungenCachedMax1MinuteLastCacheTime < DateTime.Now.Add(TimeSpan.FromMinutes(-1)))
                {
                    //Auf 1 Minute gecached, da bei RangFarbe Order der Farben nicht ständig ausgeführt werden soll
                    abteilungenCachedMax1Minute = Program.Stamm.Abteilungen.Values.Where(x => x.Filiale == this).ToHashSet();
                    abteilungenCachedMax1MinuteLastCacheTime = DateTime.Now;
                }
                return abteilungenCachedMax1Minute;
            }
        }

        /// <summary>
        /// Holds the department set from the most recent refresh. It stays null until the first
        /// read of the property above.
        /// </summary>
        private HashSet<BOAbteilung> abteilungenCachedMax1Minute;

        /// <summary>
        /// Starts at MinValue so the first read fills the active-department cache.
        /// </summary>
        private DateTime abteilungenAktivCachedMax1MinuteLastCacheTime = DateTime.MinValue;
        [Browsable(false)]
        [NotMapped]
        public HashSet<BOAbteilung> AbteilungenAktivCachedMax1Minute
        {
            get
            {
                if (abteilungenAktivCachedMax1MinuteLastCacheTime < DateTime.Now.AddMinutes(-1)) //Auf 1 Minute gecached, da bei RangFarbe Order der Farben nicht ständig ausgeführt werden soll
                {
                    // Same one-minute cache as above, but only for active departments. It is kept
                    // apart from the full set, so the two can be refreshed at different moments.
                    abteilungenAktivCachedMax1Minute = Program.Stamm.Abteilungen.Values.Where(x => x.Filiale == this && x.Aktiv).ToHashSet();
                    abteilungenAktivCachedMax1MinuteLastCacheTime = DateTime.Now;
                }
                return abteilungenAktivCachedMax1Minute;
            }
        }

        /// <summary>
        /// Holds the active-department set from the most recent refresh. It stays null until the
        /// first read.
        /// </summary>
        private HashSet<BOAbteilung> abteilungenAktivCachedMax1Minute;

        /// <summary>
        /// Gibt, sofern filiale nur EINE aktive habeteilung enthält, diese Zurück. ansonsten <see langword="null"/>
        /// </summary>
        /// <returns></returns>
        public BOAbteilung AbteilungAktivCachedMax1MinuteSingleOrNull()
        {
            // Reads the cached active set once, so the count check and Single work on the same
            // instance. Zero or two or more active departments both give null.
            var x = AbteilungenAktivCachedMax1Minute;
            return x.Count() != 1 ? null : x.Single();
        }

        /// <summary>
        /// Builds a fresh menu on each read. Users without the right to change master data get an
        /// empty menu. Everyone else gets the base entries plus ID change, new-record templates for
        /// departments, tasks, trainings and co-managed branches, and quick entry of opening hours.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                ContextMenuStrip cm;
                if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                    cm = new ContextMenuStrip();
                else
                {
                    cm = base.GUIKontextmenueBeiAuswahl;
                    // Wires the menu entry to the event-handler overload of IDAendern, which asks
                    // for the new ID.
                    cm.Items.Add("ID ändern", Personaleinsatzplaner.Properties.Resources.bearbeiten, IDAendern);
                    cm.Items.Add(new ToolStripSeparator());
                    // Clones the store's sample element as a template and binds it to this branch,
                    // so the "new department" entry starts out already assigned here.
                    BOAbteilung boAbteilung = (BOAbteilung)Program.Stamm.Abteilungen.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    boAbteilung.Filiale = this;
                    //default setting, for first agency in this branch
                    if (!Program.Stamm.Abteilungen.Values.Any(x => x.Filiale == this))
                    {
                        boAbteilung.Bezeichnung = this.Bezeichnung;
                        if (!Program.Stamm.Abteilungen.Values.Any(x => x.ID == this.ID))
                            boAbteilung.ID = this.ID;
                        boAbteilung.Minimalbesetzung = this.Minimalbesetzung;
                        // A revenue share factor of 1 is set only when the branch has a positive
                        // minimal staffing. With 0, the template keeps the factor it came with.
                        if (this.Minimalbesetzung > 0)
                            boAbteilung.UmsatzFilialeAnteilFaktor = 1;
                        // Picks the most common department type among types that occur more than
                        // once. With types A×3, B×2 and C×1 it picks A. When every type is unique,
                        // FirstOrDefault yields null, so the type is set to null.
                        boAbteilung.AbteilungsTyp = Program.Stamm.Abteilungen.Values.GroupBy(x => x.AbteilungsTyp)
                                .Where(x => x.Count() > 1)
                                .OrderByDescending(x => x.Count())
                                .FirstOrDefault()?.Key;
                    }
                    // The department's menu is merged into this one. The task, training and
                    // co-management menus below are copied item by item instead.
                    ToolStripManager.Merge(boAbteilung.GUIKontextmenueOhneAuswahl, cm);

                    cm.Items.Add(new ToolStripSeparator());
                    //BO's ohne in der Filialen kontextMenues zu erstellen
                    BOAufgabeInFiliale boAufgabeInFiliale = (BOAufgabeInFiliale)Program.Stamm.AufgabenInFilialen.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    boAufgabeInFiliale.Filiale = this;
                    // ToArray takes a snapshot before adding, because adding a ToolStripItem to
                    // another strip removes it from its source collection while that collection is
                    // being enumerated.
                    cm.Items.AddRange(boAufgabeInFiliale.GUIKontextmenueOhneAuswahl.Items.Cast<ToolStripItem>().ToArray());

                    cm.Items.Add(new ToolStripSeparator());

                    //BO's ohne in der Filialen kontextMenues zu erstellen
                    BOTrainingInFiliale boTrainingInFiliale = (BOTrainingInFiliale)Program.Stamm.TrainingsInFilialen.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    boTrainingInFiliale.Filiale = this;
                    cm.Items.AddRange(boTrainingInFiliale.GUIKontextmenueOhneAuswahl.Items.Cast<ToolStripItem>().ToArray());


                    cm.Items.Add(new ToolStripSeparator()); // Create Filialemitverwaltungen 
                    BOFilialeMitverwaltung boFilialemitverwaltung = (BOFilialeMitverwaltung)Program.Stamm.Filialemitverwaltungen.BeispielElement.CloneAndPrepareForCreateNewTemplate();
                    // Here this branch is set as the superior branch of the new co-management
                    // entry, not as a plain Filiale.
                    boFilialemitverwaltung.FilialeUebergeordnet = this;
                    cm.Items.AddRange(boFilialemitverwaltung.GUIKontextmenueOhneAuswahl.Items.Cast<ToolStripItem>().ToArray());

                    cm.Items.Add(new ToolStripSeparator());
                    var OeffnungsSchnell = new ToolStripMenuItem("Öffnungszeiten Schnellerfassung");
                    // The lambda captures this branch, so the quick-entry dialog always creates
                    // opening hours for the branch the menu was built for.
                    OeffnungsSchnell.Click += (sender, e) => OeffnungszeitSchnellerfasser.GuiCreateOeffnungszeit(this);
                    OeffnungsSchnell.Image = Personaleinsatzplaner.Properties.Resources.Oeffnungszeiten;
                    cm.Items.Add(OeffnungsSchnell);
                }
                return cm;
            }
        }

        /// <summary>
        /// This is the planner's address, and it is required. The optional customer-facing address
        /// is KundenMail.
        /// </summary>
        [Category("10 Basisinformation")]
        [DisplayName("13 Mail von Planer")]
        [Description("Mailadresse des hauptverantwortlichen Planers dieser Filiale")]
        [System.ComponentModel.DataAnnotations.EmailAddress]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Eingabe erforderlich")]
        public string Mail { get; set; }

        /// <summary>
        /// Copied into the first department's template, and multiplied into PBPMindestanstellung.
        /// </summary>
        [Description("Wie viele Verkaufsmitarbeiter müssen auch am schwächsten Tag im Jahr zu Öffnungszeiten anwesend sein?\nMuss mind. so groß sein wie die Summe der Minimalbesetzungen der untergeordneten Abteilungen")]
        [Category("30 Einsatzzeiten")]
        [DisplayName("34 Minimalbesetzung")]
        public int Minimalbesetzung { get; set; }

        /// <summary>
        /// Tells the base class which container of the given data centre holds branches.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Filialen;
        }

        [System.ComponentModel.Browsable(false)]
        public BOFiliale Self { get => this; }

        public override string TabellenName
        {
            get
            {
                return "tbl_stamm_filiale";
            }
        }

        /// <summary>
        /// Creates and saves one starting branch called "Zentrale". Its working day runs from 6 to
        /// 19 in decimal hours, and it links to the first active opening-hours set, region and
        /// firm. Its ID is the next free one, searched from 1. The mail falls back to a placeholder
        /// when mailInfo.AntwortMail is empty, and mailInfo itself must not be null.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            var p = new BOFiliale()
            {
                Bezeichnung = "Zentrale",
                Aktiv = true,
                EinteilungStartStandard = 6,
                EinteilungStopStandard = 19,
                Farbe = Color.Yellow,
                Mail = !String.IsNullOrEmpty(mailInfo.AntwortMail) ? mailInfo.AntwortMail : "Beispiel@Filiale.Domain",
                ID = datenZentrum.Filialen.GetNextFreieIDInCache(1),
                Minimalbesetzung = 1,
                OeffnungszeitenRegelSet = datenZentrum.OeffnungszeitRegelSammlungen.SelectEFirst(pAktiv: true),
                Region = datenZentrum.Regionen.SelectEFirst(pAktiv: true),
                Firma = datenZentrum.Firmen.SelectEFirst(pAktiv: true),
            };

            // Insertion goes through the container, which both caches the new branch and creates
            // it in the database.
            datenZentrum.Filialen.AddRangeInklInDBNeuAnlegen(new List<BOFiliale>()
            {
                { p },
            });
        }

        /// <summary>
        /// The short label is just the ID as text, for example "12".
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string Kuerzel => this.ID.ToString();


        /// <summary>
        /// Adds branch-specific messages, each ending in a newline, to the base result. A customer
        /// phone must start with "+", so "+49 …" passes and "0049 …" fails. The customer mail is
        /// checked only when it is filled in. The colour must be a named colour so that FarbeName
        /// can store and restore it.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            var erg = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            if (!String.IsNullOrEmpty(KundenTelefon) && !this.KundenTelefon.StartsWith("+"))
            {
                erg += "Telefon muss mit Ländervorwahl (+) beginnen.\n";
            }
            if (!String.IsNullOrEmpty(KundenMail) && !CheckMailAdress.IsValidEmail(KundenMail))
            {
                erg += "Ungültiges Mailformat in Feld: 'Mail für Kunden'\n";
            }
            if (!this.Farbe.IsNamedColor)
            {
                erg += "Farbe muss Namen haben (Hex/rgb Angabe nicht möglich)\n";
            }

            return erg;
        }

        /// <summary>
        /// Lets the base class toggle the status first, so the check below sees the new value. Only
        /// a switch to inactive leads to the question about departments.
        /// </summary>
        public override void AktivStatusWechseln(object sender, EventArgs e)
        {
            base.AktivStatusWechseln(sender, e);

            if (!Aktiv)
            {
                //Bei Deaktivierung der Filiale auch Abteilungen deaktivieren
                var abteilungsbeziehung = new FilterByActiveAgency<BOAbteilung>(true, this);
                var abteilungen = Program.Stamm.Abteilungen.get(abteilungsbeziehung, true, false).Values;
                // The question appears only when the filter returns departments, and its default
                // button is No. On Yes, AktivStatusWechseln is called on each returned department
                // with the same sender and arguments.
                if (abteilungen.Count > 0 && MessageBox.Show($"Möchten Sie auch alle Abteilungen von {ToStringUserReadable()} deaktivieren?",
                         "Abteilungen auch deaktivieren?",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    foreach (var abteilung in abteilungen)
                        abteilung.AktivStatusWechseln(sender, e);
            }
        }

        /// <summary>
        /// The earliest standard start across the given branches, for example 6 and 7.5 give 6. Min
        /// throws on an empty sequence.
        /// </summary>
        public static decimal getFruehesteArbeitsstart(IEnumerable<BOFiliale> fils) => fils.Min(x => x.EinteilungStartStandard);

        /// <summary>
        /// The latest standard stop across the given branches. Max also throws on an empty
        /// sequence.
        /// </summary>
        public static decimal getSpaetesteArbeitsstop(IEnumerable<BOFiliale> fils) => fils.Max(x => x.EinteilungStopStandard);

        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [DisplayName("35 Wochenöffnungszeit")]
        [Category("30 Einsatzzeiten")]
        [Description("Öffnungsdauer in aktueller Woche")]
        public decimal Wochenstunden
        {
            get
            {
                // Builds a new opening-hours grouper on each read and takes the current calendar
                // week. It then adds up one duration per entry. Entries for which SingleOrEmpty
                // yields null count as 0.
                return OeffnungszeitenProxyNeu()[DateTimeExtensions.GetWeek(DateTime.Now)].Values.Sum(x => x.SingleOrEmpty()?.Duration ?? 0);
            }
        }

        [Category("30 Einsatzzeiten")]
        [DisplayName("36 Mindestanstellung")]
        [Description("Benötigte Vollzeit-Mitarbeiter um Mindestbesetzung während gesamten Öffnungszeiten gewähren zu können")]
        public decimal PBPMindestanstellung
        {
            get
            {
                // Opening hours times minimal staffing, divided by the presence factor and by the
                // normal weekly hours, rounded to 2 places away from zero. For example, 60 h × 2 /
                // 0.8 / 40 = 3.75. A zero in either configuration value makes the decimal division
                // throw.
                return Math.Round(this.Wochenstunden * this.Minimalbesetzung / Program.ConfigServer.BenchmarkAnwensenheitsFaktor / Program.ConfigServer.NormaleWochenstundenanzahl, 2, MidpointRounding.AwayFromZero);
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies about changed property.
        /// </summary>
        /// <param name="propertyName">
        /// Name of the changed property.
        /// </param>
        internal void NotifyPropertyChanged(string propertyName)
        {
            // The null-conditional call means nothing happens when no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        [System.ComponentModel.Category("30 Einsatzzeiten")]
        [System.ComponentModel.DisplayName("31 Öffnungszeiten")]
        [System.ComponentModel.Description("Öffnungszeiten-Regel-Set")]
        [TypeConverter(typeof(DatenbankKlassenConverterNullable<BOOeffnungszeitRegelSammlung>))]
        public BOOeffnungszeitRegelSammlung OeffnungszeitenRegelSet { get; set; }
        /// <summary>
        /// Returns a new grouper each time over the global master data. Callers that read it
        /// repeatedly pay for building it again each time.
        /// </summary>
        public BOOeffnungszeitRegel.OeffnungszeitGrouper.OGMain OeffnungszeitenProxyNeu()
        {
            return new BOOeffnungszeitRegel.OeffnungszeitGrouper.OGMain(this, Program.Stamm);
        }

        /// <summary>
        /// if first is greater return 1 ; if second is greater return -1; if they are identical return 0
        /// </summary>
        /// <param name="main"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static int Compare(BOFiliale main, BOFiliale other)
        {
            // Null sorts before any branch. Then inactive sorts before active, because
            // false.CompareTo(true) is -1. Then a lower AnzeigeRang comes first, then Bezeichnung
            // using culture-aware string comparison, and finally the ID as the tie-breaker. Two
            // branches are equal only when they are the same reference or their IDs also match.
            if (object.ReferenceEquals(main, other)) return 0;
            if (main == null) return -1;
            if (other == null) return 1;
            if (main.Aktiv != other.Aktiv) return main.Aktiv.CompareTo(other.Aktiv);
            if (main.AnzeigeRang != other.AnzeigeRang) return main.AnzeigeRang.CompareTo(other.AnzeigeRang);
            if (main.Bezeichnung != other.Bezeichnung) return main.Bezeichnung.CompareTo(other.Bezeichnung);
            return main.ID.CompareTo(other.ID);
        }
        /// <summary>
        /// Used by sorted collections and List.Sort, and it delegates to the static Compare so that
        /// both give the same order.
        /// </summary>
        public int CompareTo(BOFiliale other)
        {
            return BOFiliale.Compare(this, other);
        }

        /// <summary>
        /// Narrows the base clone to BOFiliale, but still returns it as object.
        /// </summary>
        public override object Clone()
        {
            return base.Clone() as BOFiliale;
        }

        /// <summary>
        /// The template clone gets the next free ID from the cached branch list, so a new branch
        /// created from it does not collide with an existing ID.
        /// </summary>
        public override datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            var erg = (BOFiliale)base.CloneAndPrepareForCreateNewTemplate();
            erg.ID = Program.Stamm.Filialen.GetNextFreieIDInCache(1);
            return erg;
        }

        public override string ToStringUserReadable()
        {
            return $"{this.Bezeichnung} ({this.ID})";
        }

        /// <summary>
        /// Moves the records of each listed store from this branch to _target, then deletes this
        /// branch. Nothing happens without the right to change master data. Each group is
        /// reassigned, marked as changed and written back before the next group. Both branches are
        /// passed to the transaction scope, and it is marked as a critical change.
        /// </summary>
        public void FilialeZusammenfuehrenMit(BOFiliale _target)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Filialen verschmelzen"))
                return;


            // All updates and the final delete run inside this scope. Complete is reached only
            // after every step has succeeded. An exception earlier leaves the using block without
            // completing the scope.
            using var t = new Personaleinsatzplaner.BusinessModell.Mapper.TransactionScopeWithFinalEvent(Program.Stamm, Personaleinsatzplaner.DatenbankAustausch.GetTimeoutTimeSpan(3600), new List<BOFiliale>() { this, _target })
            {
                CriticalChange = true,
            };

            var EinteilungFiliale = Program.Stamm.EinteilungFiliale.get(new FilterByAgency<BOEinteilungFiliale>(this), true, true).Values.ToList();
            foreach (var x in EinteilungFiliale)
            {
                x.Filiale = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.EinteilungFiliale.InDBUpdaten(EinteilungFiliale);

            var EinteilungMitarbeiterAufgabe = Program.Stamm.EinteilungMitarbeiterAufgabe.get(new FilterByAgency<BOEinteilungMitarbeiterAufgabe>(this), true, true).Values.ToList();
            foreach (var x in EinteilungMitarbeiterAufgabe)
            {
                x.Filiale = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.EinteilungMitarbeiterAufgabe.InDBUpdaten(EinteilungMitarbeiterAufgabe);

            var abteilungen = Program.Stamm.Abteilungen.get(new FilterByAgency<BOAbteilung>(this), true, true).Values.ToList();
            foreach (var x in abteilungen)
            {
                x.Filiale = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.Abteilungen.InDBUpdaten(abteilungen);

            var AufgabenInFilialen = Program.Stamm.AufgabenInFilialen.get(new FilterByAgency<BOAufgabeInFiliale>(this), true, true).Values.ToList();
            foreach (var x in AufgabenInFilialen)
            {
                x.Filiale = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.AufgabenInFilialen.InDBUpdaten(AufgabenInFilialen);

            var TrainingsInFilialen = Program.Stamm.TrainingsInFilialen.get(new FilterByAgency<BOTrainingInFiliale>(this), true, true).Values.ToList();
            foreach (var x in TrainingsInFilialen)
            {
                x.Filiale = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.TrainingsInFilialen.InDBUpdaten(TrainingsInFilialen);

            // Co-management links have no branch filter, so all of them are loaded and filtered in
            // memory. The superior side is moved here, and the subordinate side is moved below.
            var FiliaMitverwaltungenUebergeordnet = Program.Stamm.Filialemitverwaltungen.get(new FilterByAll<BOFilialeMitverwaltung>(), true, true).Values.Where(x => x.FilialeUebergeordnet == this).ToList();
            foreach (var x in FiliaMitverwaltungenUebergeordnet)
            {
                x.FilialeUebergeordnet = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.Filialemitverwaltungen.InDBUpdaten(FiliaMitverwaltungenUebergeordnet);

            var FiliaMitverwaltungenUntergeordnet = Program.Stamm.Filialemitverwaltungen.get(new FilterByAll<BOFilialeMitverwaltung>(), true, true).Values.Where(x => x.FilialeUntergeordnet == this).ToList();
            foreach (var x in FiliaMitverwaltungenUntergeordnet)
            {
                x.FilialeUntergeordnet = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.Filialemitverwaltungen.InDBUpdaten(FiliaMitverwaltungenUntergeordnet);

            var Zeitaufzeichnung = Program.Stamm.Zeitaufzeichnung.get(new FilterByAgency<BOZeitaufzeichnung>(this), true, true).Values.ToList();
            foreach (var x in Zeitaufzeichnung)
            {
                x.Filiale = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.Zeitaufzeichnung.InDBUpdaten(Zeitaufzeichnung);

            var Zeitstempel = Program.Stamm.Zeitstempel.get(new FilterByAgency<BOZeitstempel>(this), true, true).Values.ToList();
            foreach (var x in Zeitstempel)
            {
                x.Filiale = _target;
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.Zeitstempel.InDBUpdaten(Zeitstempel);

            var einteilungsVorlagen = Program.Stamm.EinteilungsVorlagen.get(new FilterByAgency<BOEinteilngsVorlage>(this), true, true).Values.ToList();
            foreach (var einteilungsVorlage in einteilungsVorlagen)
            {
                einteilungsVorlage.Filiale = _target;
                einteilungsVorlage.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            Program.Stamm.EinteilungsVorlagen.InDBUpdaten(einteilungsVorlagen);

            // The branch is deleted only after every dependent group has been moved to _target.
            // That way, no record moved by this method still points at the removed branch.
            DatenbankStatus = Tools.Database.BOStatus.deleted;
            Program.Stamm.Filialen.RemoveInklInDBLoeschen(this);

            t.Complete();
        }

        public void IDAendern(object sender, EventArgs e)
        {
            var parameter = new ParameterNeueID<BOFiliale>();
            // A null dialog result means the user cancelled, and then no ID change happens.
            if (AktionParameters.ShowDialog(parameter, "Neue ID", "Geben Sie die neue ID ein") == null)
                return;

            IDAendern(parameter.NeueID);
        }

        /// <summary>
        /// An ID change works as copy plus merge. A clone with the new ID is saved as a new record,
        /// then this branch is merged into it, which moves its dependent records and deletes the
        /// old record.
        /// </summary>
        private void IDAendern(int _neueID)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Filial-ID ändern"))
                return;

            // The indexer gives null when no branch has this ID, so a value that is not null means
            // the ID is already taken.
            if (Program.Stamm.Filialen[_neueID] != null)
            {
                MessageBox.Show("Es besteht bereits eine Filiale mit dieser ID!");
                return;
            }

            if (MessageBox.Show("Sind Sie sicher? Kann einige Zeit dauern!", "Bestätigen", MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            var tempFiliale = (BOFiliale)this.Clone();
            // The clone is marked as notSaved, so AddInklInDBNeuAnlegen creates it as a new row
            // instead of updating the old one.
            tempFiliale.DatenbankStatus = Tools.Database.BOStatus.notSaved;
            tempFiliale.ID = _neueID;
            Program.Stamm.Filialen.AddInklInDBNeuAnlegen(tempFiliale);

            this.FilialeZusammenfuehrenMit(tempFiliale);
        }

        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Only a record in the notSaved state is pre-filled. Any other record
            // is left unchanged.
            if (this.DatenbankStatus != Tools.Database.BOStatus.notSaved)
                return;

            // The base defaults are applied first, and then the branch-specific values below
            // override or add to them.
            base.StandardWerteVorausfuellen(datenZentrum);

            this.Farbe = Color.White;

            // A region is set only when exactly one active region exists. With none, or with two
            // or more, Region is left unchanged.
            var reg = datenZentrum.Regionen.Values.Where(x => x.Aktiv);
            if (reg.Count() == 1)
                this.Region = reg.First();

            // The same rule applies to firms: a firm is set only when exactly one firm is active.
            var firmenEligible = datenZentrum.Firmen.Values.Where(x => x.Aktiv);
            if (firmenEligible.Count() == 1)
                this.Firma = firmenEligible.First();
        }

        /// <summary>
        /// Filters the live department list each time it is called, without the one-minute caches.
        /// With NurAktive set, inactive departments are skipped.
        /// </summary>
        internal List<BOAbteilung> GetSubAbteilungen(bool NurAktive = false)
        {
            return Program.Stamm.Abteilungen.Values.Where(x => x.Filiale == this && (!NurAktive || x.Aktiv)).ToList();
        }

        /// <summary>
        /// NotMapped: this value is not persisted through the branch's mapped columns.
        /// </summary>
        [NotMapped]
        [Category("Mapping")]
        [DisplayName("Lohnbüro Kostenstelle")]
        [Description("Geben Sie hier die Kostenstelle ein, die von Ihrem Lohn-Programm zur Auswertung verwendet wird. zB bei SK-Office")]
        public string LohnbueroKostenstelle { get; set; }

        /// <summary>
        /// isEigenschaftenKomplett rejects a filled value that does not start with "+".
        /// </summary>
        [Category("Online - Kundensicht")]
        [DisplayName("Telefonnummer für Kunden")]
        [Description("Unter welcher Nummer können Kunden zB einen Termin in der Filiale ausmachen. Muss mit Ländervorwahl beginnen. zB +49 123 456 789 10")]
        [Ellemex2Go]
        public string KundenTelefon { get; set; }

        /// <summary>
        /// When filled, isEigenschaftenKomplett checks this value with
        /// CheckMailAdress.IsValidEmail.
        /// </summary>
        [Category("Online - Kundensicht")]
        [DisplayName("Mail für Kunden")]
        [Description("Unter welcher Mail können Kunden zB einen Termin in der Filiale ausmachen. Wird auch als Antwort-Adresse verwendet wenn zB Kunde Termin in der Filiale bucht.")]
        [Ellemex2Go]
        public string KundenMail { get; set; }
        //beginn BOFirma
        [Category("10 Basisinformation")]
        [DisplayName("14 Region")]
        [Description("Ausschlaggebend dafür, welche Feiertage zählen.")]
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
        public BORegion Region { get; set; }

        /// <summary>
        /// Unlike Region, the firm is optional here, and StandardWerteVorausfuellen fills it only
        /// when exactly one firm is active.
        /// </summary>
        [Category("10 Basisinformation")]
        [DisplayName("15 Betreiber Firma")]
        [Description("Firma - Für rechtliche Zuordnung bei künftigen online Funktionen.")]
        public BOFirma Firma { get; set; }
        // end BOFirma

        [Category("Online - Ort")]
        [Ellemex2Go]
        [DisplayName("51 Breitengrad")]
        [Description("Optional: Für künftige Ellemex-Funktionen zB beim Termin buchen oder Zeitstemepl")]
        public decimal LocationLatitude { get; set; }

        [Category("Online - Ort")]
        [Ellemex2Go]
        [DisplayName("52 Längengrad")]
        [Description("Optional: Für künftige Ellemex-Funktionen zB beim Termin buchen oder Zeitstemepl")]
        public decimal LocationLongitude { get; set; }

        [Category("Online - Ort")]
        [Ellemex2Go]
        [DisplayName("53 Radius")]
        [Description("Einheit: Meter.\nOptional: Für künftige Ellemex-Funktionen zB beim Zeitstemepl")]
        public int LocationRadiusMeter { get; set; }

        /// <summary>
        /// The start is a decimal hour, for example 6.5 for half past six, shown through the
        /// decimal time editor. getFruehesteArbeitsstart takes its minimum across branches.
        /// </summary>
        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [Category("30 Einsatzzeiten")]
        [DisplayName("32 Arbeitstag Start")]
        [Description("Gibt an, ab wann regelmäßig frühester Mitarbeiter kommt. (zB Reinigungskraft)")]
        public decimal EinteilungStartStandard { get; set; }

        /// <summary>
        /// The stop uses the same decimal-hour scale as the start, and getSpaetesteArbeitsstop
        /// takes its maximum across branches.
        /// </summary>
        [Editor(typeof(DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
        [Category("30 Einsatzzeiten")]
        [DisplayName("33 Arbeitstag Stop")]
        [Description("Gibt an, ab wann regelmäßig spätester Mitarbeiter geht. (zB Hausmeister)")]
        public decimal EinteilungStopStandard { get; set; }

        /// <summary>
        /// Not mapped itself, because it is stored through FarbeName. It has to be a named colour
        /// to pass validation.
        /// </summary>
        [Category("20 Darstellung")]
        [DisplayName("21 Farbe")]
        [Description("Hilft bei der optischen schnellen Unterscheidung zwischen Filialen")]
        [NotMapped]
        public Color Farbe { get; set; }

        [Browsable(false)]
        public string ICalKey { get; set; }
    }
}
