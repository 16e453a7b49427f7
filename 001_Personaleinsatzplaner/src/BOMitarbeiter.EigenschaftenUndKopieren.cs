/*
 * Defines part of the employee record: its editable fields, how it is copied, its supervisor
 * chain, its mail addresses and a re-entry wizard. The attributes on each property (category,
 * display name, description, editors, converters, range checks) control how the field looks and is
 * checked in a property grid. The vacation balance is kept in two fields, one in hours and one in
 * days, and a getter throws when it is read in the mode the server settings do not use. The
 * supervisor is looked up by ID from Program.Stamm on first read and then cached; an employee
 * without one reports itself as its own supervisor, and the hierarchy walks depend on that. The
 * re-entry wizard runs a fixed series of dialogs: date, employee edit, new work agreement,
 * optional holiday status, the super-long-weekend check and user-account creation.
 */
using Cliver;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// datenbankKlasse für die Mitarbeiter.
    /// </summary>
    public partial class BOMitarbeiter : datenbankKlasse_Stammdaten1, IComparable<BOMitarbeiter>, IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv, IDatenfeldAbteilung, IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht
    {
        /// <summary>
        /// Name Notfallkontakt
        /// </summary>
        [Category("74 Kontaktdaten Notfall")]
        [DisplayName("741 Name Notfallkontakt")]
        [Description("optional.\nEmpfehlung: [Vorname Nachname]\nSpar-Tipp: Leer lassen, wenn Information bereits in einem anderen zentralen Firmen-Adressbuch (zB in Kundeninformationssystem (CRM Software), Mailprogramm, Telefonanlage, Lohnverrechnung, oÄ) verwaltet wird.")]
        public string NotfallkontaktName { get; set; }

        /// <summary>
        /// Telefon Notfallkontakt
        /// </summary>
        [Category("74 Kontaktdaten Notfall")]
        [DisplayName("742 Telefon Notfallkontakt")]
        [Description("optional.\nSpar-Tipp: Leer lassen, wenn Information bereits in einem anderen zentralen Firmen-Adressbuch (zB in Kundeninformationssystem (CRM Software), Mailprogramm, Telefonanlage, Lohnverrechnung, oÄ) verwaltet wird.")]
        public string NotfallkontaktTelefon { get; set; }

        /// <summary>
        /// Anmerkung Notfallkontakt
        /// </summary>
        [Category("74 Kontaktdaten Notfall")]
        [DisplayName("743 Anmerkung Notfallkontakt")]
        [Description("optional.\nzB weitere Telefonnummern oder alternative Notfallkontakte\nSpar-Tipp: Leer lassen, wenn Information bereits in einem anderen zentralen Firmen-Adressbuch (zB in Kundeninformationssystem (CRM Software), Mailprogramm, Telefonanlage, Lohnverrechnung, oÄ) verwaltet wird.")]
        public string NotfallkontaktAnmerkung { get; set; }

        /// <summary>
        /// zB am letzten Tag des Monats.
        /// Muss größer als Beginndatum Normalstunden sein.
        /// </summary>
        [Category("40 ±Stundenstand")]
        [Description("Datum an dem zuletzt die Zwischensummen von +-Stunden und Urlaubsstunden gebildet wurde (der Zeitpunkt liegt am Ende des Tages - um 24:00). Zu Beginn ist dies der Tag VOR dem Eintritt / Wiedereintritt, danach der Tag des letzten Stundenübertrages. Muss <= 'Urlaubsjahr Ende' sein. Muss <= 'Firmenaustritt (letzter)' sein.")]
        [DisplayName("42 Letzter Stundenübertrag")]
        [System.ComponentModel.TypeConverter(typeof(DateConverter))]
        public DateTime PlusMinusKorrDatum { get { return this.plusMinusKorrDatum; } set { this.plusMinusKorrDatum = value.Date; } }

        /// <summary>
        /// Kann auch negative Zahlen aufweisen.
        /// </summary>
        [Category("40 ±Stundenstand")]
        [Description("Offene Überstunden (kann auch negativer Betrag sein)")]
        [DisplayName("41 Offene Überstunden")]
        [Editor(typeof(DezimalZeitspanneEditor), typeof(UITypeEditor))]
        public decimal PlusMinusStundenKorrektur { set; get; }

        /// <summary>
        /// Open vacation balance in hours, stored in plusMinusUrlaubKorrekturStunden; it pairs with
        /// PlusMinusUrlaubKorrekturTage, and Program.ConfigServer.UrlaubInStunden decides which of
        /// the two is valid.
        /// </summary>
        [Category("40 ±Stundenstand")]
        [Description("Offener Rest-Urlaubsanspruch in Stunden (kann auch negativ sein). Bei neuem Mitarbeiter zuerst 0 - wird nach Anlage der Arbeitsvereinbarung (diese enthält jährlichen Urlaubsanspruch) hier aliquot fürs restliche Urlaubsjahr eingetragen.")]
        [DisplayName("43 Offener Urlaubsanspruch (Stunden)")]
        [UrlaubInStunden(true)]
        public decimal PlusMinusUrlaubKorrektur
        {
            get
            {
                // The guard throws only when three things hold: the record is not deleted, the
                // server setting keeps vacation in days, and the object is not in the case where
                // Program.StammIsNull is true and the status is nichtSinnvoll. Deleted records and
                // that one case can be read in either mode.
                if (this.DatenbankStatus != BOStatus.deleted && !Program.ConfigServer.UrlaubInStunden)
                    if (!Program.StammIsNull || this.DatenbankStatus != BOStatus.nichtSinnvoll)
                        throw new NotImplementedException("Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.");
                return this.plusMinusUrlaubKorrekturStunden;
            }
            set { this.plusMinusUrlaubKorrekturStunden = value; }
        }

        /// <summary>
        /// Same balance counted in days; its getter mirrors the hours getter with the settings
        /// check reversed.
        /// </summary>
        [Category("40 ±Stundenstand")]
        [Description("Offener Rest-Urlaubsanspruch in Tagen (kann auch negativ sein). Bei neuem Mitarbeiter zuerst 0 - wird nach Anlage der Arbeitsvereinbarung (diese enthält jährlichen Urlaubsanspruch) hier aliquot fürs restliche Urlaubsjahr eingetragen.")]
        [DisplayName("43 Offener Urlaubsanspruch (Tage)")]
        [UrlaubInStunden(false)]
        public decimal PlusMinusUrlaubKorrekturTage
        {
            get
            {
                if (this.DatenbankStatus != BOStatus.deleted && Program.ConfigServer.UrlaubInStunden)
                    if (!Program.StammIsNull || this.DatenbankStatus != BOStatus.nichtSinnvoll)
                        throw new NotImplementedException("Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.");
                return this.plusMinusUrlaubKorrekturTage;
            }
            set { this.plusMinusUrlaubKorrekturTage = value; }
        }

        /// <summary>
        /// Reads the backing field directly, so unlike the getters above it never throws, whichever
        /// vacation mode is configured.
        /// </summary>
        [Browsable(false)]
        public bool HasPlusMinusUrlaubKorrekturTage
        { get { return plusMinusUrlaubKorrekturTage != 0; } }

        [Browsable(false)]
        public bool HasPlusMinusUrlaubKorrekturStunden
        { get { return plusMinusUrlaubKorrekturStunden != 0; } }

        /// <summary>
        /// Urlaubsstunden (ev auch Anspruch von Vorjahr) überleiten.
        /// Muss größer als Beginndatum Normalstunden sein.
        /// 
        /// Tipp Ösi: Suche im Web 'Beginn des Arbeitsjahres ÖGK'
        /// </summary>
        [Category("40 ±Stundenstand")]
        [Description("Offene Urlaubsstunden sind bis zu diesem Datum gültig, danach erhöht sich der Anspruch wieder um Jahresanspruch. Achtung, wenn Sie Datum hier ändern, wird Urlaubsanspruch nicht neu berechnet. Nutzen Sie dafür die Funktion 'Urlaub-Bis verändern' (Kontextmenü).\nÖsterreich: Websuche 'Beginn des Arbeitsjahres ÖGK'")]
        [DisplayName("44 Urlaubsjahr Ende")]
        [TypeConverter(typeof(DateConverter))]
        public DateTime UrlaubsanspruchBis { get { return this.urlaubsanspruchBis; } set { this.urlaubsanspruchBis = value.Date; } }

        /// <summary>
        /// Lange Samstage (Lasa)
        /// </summary>
        [Category("80 Österreich Sonderheiten")]
        [Country(CountryCodes.AT)]
        [Description("Wird bei Lasa-Auswertung dazugezählt. (Lasa steht für Langer Samstag.)")]
        [DisplayName("83 Lasa Korrektur")]
        public decimal LasaMonatsuebertrag { get; set; }

        /// <summary>
        /// Monat als Zahl (1-12) aus dem im ersten Halbjahr liegenden Zeitraum über den 
        /// Überwachen wird ob ein super langes Wochenende eingetragen wird.
        /// </summary>
        [Category("80 Österreich Sonderheiten")]
        [Country(CountryCodes.AT)]
        [DisplayName("82 Super langes Wochenende Startmonat")]
        [Description("'-1' = deaktiviert\nBei Plausibilitätsprüfung wird geprüft ob innerhalb von 6 Monaten an 5 Sonntagen ein Super langes Wochenende eingetragen wurde. Geben Sie hier den Start des Durchrechnungszeitraumes im ersten Halbjahr ein. (Statuseinstellung siehe Extras-Einstellungen). Siehe Kollektivvertrag Handel Angestellte '2.5. Andere Verteilung des arbeitsfreien Samstages'")]
        public int SuperLangeWochenendeStartMonat { get; set; }

        /// <summary>
        /// Praktisch, wenn Krankmeldungen mit Krankenkasse abgeglichen werden.
        /// </summary>
        [Category("90 Schnittstellen")]
        [DisplayName("92 Sozialversicherungsnummer")]
        [Description("optional\n'-1' = unbekannt/nicht festgelegt\nPraktisch, wenn Krankmeldungen mit Krankenkasse abgeglichen werden. Inkl. Geburtsdatum angeben.")]
        public long Sozialversicherungsnummer
        {
            get
            {
                return this.sozialversicherungsnummer;
            }
            set
            {
                this.sozialversicherungsnummer = value;
                // A positive number makes sure a birthday is present by filling it with the
                // current moment when it is null. A value of -1 (unknown) or 0 leaves Geburtstag
                // untouched.
                if (value > 0 && this.Geburtstag == null)
                    this.Geburtstag = DateTime.Now;
            }
        }

        [Country(CountryCodes.DE)]
        [Category("90 Schnittstellen")]
        [DisplayName("92+ Krankenversicherung")]
        [Description("optional.")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string Krankenversicherung { get; set; }

        /// <summary>
        /// Setting the raw ID clears the cached supervisor object, so the next read of
        /// VorgesetzterMa looks it up again by the new ID.
        /// </summary>
        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(VorgesetzterMa))]
        public int? Vorgesetzter { get { return vorgesetzter; } set { vorgesetzter = value; vorgesetzterMa = null; } }

        [Category("20 Beschäftigung")]
        [DisplayName("26 Vorgesetzter")]
        [Description("Ermöglicht das Ausdrucken eines Organigramms. Hat ein Mitarbeiter keinen Vorgesetzten, so ist er selbst als eigener Vorgesetzter zu sehen.")]
        [System.ComponentModel.TypeConverter(typeof(DatenbankKlassenConverterNullable<BOMitarbeiter>))]
        public BOMitarbeiter VorgesetzterMa
        {
            get
            {
                // On first read with a supervisor ID, the employee is looked up in
                // Program.Stamm.Mitarbeiter by that ID and cached. With no ID, the getter returns
                // this without caching it, so a top employee is its own supervisor.
                if (this.vorgesetzterMa == null)
                    if (this.Vorgesetzter != null)
                        this.vorgesetzterMa = Program.Stamm.Mitarbeiter[(int)this.Vorgesetzter];
                    else
                        return this;
                return this.vorgesetzterMa;
            }
            set
            {
                // Order matters: the Vorgesetzter setter clears vorgesetzterMa, so the cache must
                // be assigned after it. Assigning null stores a null ID, and the getter then
                // returns this.
                Vorgesetzter = value?.ID;
                vorgesetzterMa = value;
            }
        }

        [Description("zB 5 für Mitarbeiter mit Kindern die nur halbtags Zeit haben\n0 = deaktiviert")]
        [Category("30 Wochentagpräferenzen")]
        [DisplayName("381 Max. Stunden/Tag")]
        [System.ComponentModel.DataAnnotations.Range(0, 24, ErrorMessage = "Muss zwischen (inkl) 0 und 24 liegen")]
        public int MaxStundenJeTag { get; set; }

        /// <summary>
        /// Allowed range is 0 to 6; 0 turns the limit off, as the description states.
        /// </summary>
        [Category("30 Wochentagpräferenzen")]
        [Description("0 = deaktiviert\nMax. X Tage/Woche Dienst")]
        [DisplayName("382 Max. Tage/Woche")]
        [System.ComponentModel.DataAnnotations.Range(0, 6, ErrorMessage = "muss >= 0 und < 7 sein")]
        public int ArbeitstageJeWocheMax { get; set; }

        [Category("30 Wochentagpräferenzen")]
        [Description("0 = deaktiviert\nAktivieren, wenn nach 1-8 Arbeitssamstagen ein freier Samstag folgen soll\nHinweis wird bei Planung in Empfehlungs-Spalte durch Smiley angezeigt. Siehe in Deutschland: § 16 JArbSchG")]
        [DisplayName("383 Max. Samstag in Folge")]
        [System.ComponentModel.DataAnnotations.Range(0, 8, ErrorMessage = "muss zwischen (inkl) 0 und 8 liegen")]
        public int SamstageHintereinanderMax { get; set; }

        [Category("30 Wochentagpräferenzen")]
        [Description("0 = deaktiviert\nAktivieren, wenn nach 1-8 Arbeitstagen ein freier Tag folgen soll\nHinweis wird bei Planung in Empfehlungs-Spalte durch Smiley angezeigt.")]
        [DisplayName("385 Max. Tage in Folge")]
        [System.ComponentModel.DataAnnotations.Range(0, 8, ErrorMessage = "muss zwischen (inkl) 0 und 8 liegen")]
        public int TageHintereinanderMax { get; set; }

        /// <summary>
        /// Nullable and not mapped. The range 0.01 to 23.99 leaves out 0 and 24, so a set value is
        /// always a time strictly inside the day.
        /// </summary>
        [Category("30 Wochentagpräferenzen")]
        [Description("Aktivieren, wenn ganzer Folgesamstag frei sein soll, wenn am Stamstag davor länger gearbeitet wurde. Siehe Kollektivvertrag Einzelhandel Österreich")]
        [DisplayName("384 Freier Folgesamstag nach Uhrzeit")]
        [System.ComponentModel.DataAnnotations.Range(0.01, 23.99, ErrorMessage = "muss zwischen (exkl) 0 und 24 liegen")]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal? NaechsterSaFreiWennSaNach { get; set; }

        [Description("zB 7 für Mitarbeiter die weite Anreise haben\n0 = deaktiviert")]
        [Category("30 Wochentagpräferenzen")]
        [DisplayName("39 Min. Stunden/Tag")]
        [System.ComponentModel.DataAnnotations.Range(0, 24, ErrorMessage = "muss zwischen (inkl) 0 und 24 liegen")]
        public int MinStundenJeTag { get; set; }

        /// <summary>
        /// Interpolation turns a null part into an empty string, so a missing first name gives the
        /// last name followed by a space.
        /// </summary>
        [Browsable(false)]
        public string NachnameVorname => $"{this.Nachname} {this.Vorname}";

        [Browsable(false)]
        public string VornameNachname => $"{this.Vorname} {this.Nachname}";

        /// <summary>
        /// Null when no department is set.
        /// </summary>
        [Browsable(false)]
        public BOFiliale ParentFiliale => this.Abteilung?.Filiale;

        public override string TabellenName { get { return "tbl_stamm_mitarbeiter"; } }

        public override object Clone()
        {
            BOMitarbeiter m = (BOMitarbeiter)base.Clone();
            // The copy starts with no work agreements (NormalStunden), so the clone does not share
            // or carry over the source's agreements.
            m.NormalStunden = null;
            return m;
        }

        /// <summary>
        /// PlusMinusKorrDatum etc. nicht setzen, da Benutzerkonten ohne Arbeits-vereinbarung sein können.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            // Only unsaved records get defaults; calling this on a loaded record does nothing, not
            // even the base defaults.
            if (this.DatenbankStatus != BOStatus.notSaved)
                return;

            base.StandardWerteVorausfuellen(datenZentrum);
            PraemieBerechnen = false;
            AbteilungsRolle = RolleInnerhalbAbteilung.Mitarbeit;

            // -1 switches the super-long-weekend check off, matching the property description.
            SuperLangeWochenendeStartMonat = -1;
            wiegerne11 = Praeferenz.SehrGerne;
            wiegerne12 = Praeferenz.SehrGerne;
            wiegerne21 = Praeferenz.SehrGerne;
            wiegerne22 = Praeferenz.SehrGerne;
            wiegerne31 = Praeferenz.SehrGerne;
            wiegerne32 = Praeferenz.SehrGerne;
            wiegerne41 = Praeferenz.SehrGerne;
            wiegerne42 = Praeferenz.SehrGerne;
            wiegerne51 = Praeferenz.SehrGerne;
            wiegerne52 = Praeferenz.SehrGerne;
            wiegerne61 = Praeferenz.SehrGerne;
            wiegerne62 = Praeferenz.SehrGerne;
            wiegerne71 = Praeferenz.SehrGerne;
            wiegerne72 = Praeferenz.SehrGerne;

            // Region, time-stamp rule and company are filled in only when exactly one active entry
            // exists; with zero or several the field stays as it was, so the user must choose.
            IEnumerable<BORegion> regions = datenZentrum.Regionen.Values.Where(x => x.Aktiv);
            if (regions.Count() == 1)
                this.Region = regions.First();
            IEnumerable<BOZeitstempelRegel> regeln = datenZentrum.ZeitstempelRegelungen.Values.Where(x => x.Aktiv);
            if (regeln.Count() == 1)
                this.ZeitstempelRegelung = regeln.First();
            IEnumerable<BOFirma> firms = datenZentrum.Firmen.Values.Where(x => x.Aktiv);
            if (firms.Count() == 1)
                this.Firma = firms.First();
        }

        public override datenbankKlasse CloneAndPrepareForCreateNewTemplate()
        {
            BOMitarbeiter m = (BOMitarbeiter)base.CloneAndPrepareForCreateNewTemplate();
            // The template gets the next free ID from the employee cache at once. Its social
            // security number becomes -1, which the setter passes without touching Geburtstag
            // because it is not positive.
            m.ID = Program.Stamm.Mitarbeiter.GetNextFreieIDInCache(1, new int[0]);
            m.Sozialversicherungsnummer = -1;
            return m;
        }

        public override void UebernehmenVon(datenbankKlasse _source, bool tollerant)
        {
            base.UebernehmenVon(_source, tollerant);
            // Work agreements are cleared after the base copy, for the same reason as in Clone.
            this.NormalStunden = null;
        }

        [Browsable(false)]
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public List<BOMitarbeiter> VorgesetzteHierarchie
        {
            // The result starts with this employee. For a chain A → B where B has no supervisor: A
            // is added, then B; B's supervisor is B itself, already listed, so the loop stops with
            // [A, B]. The Contains check also ends any cycle in the chain.
            get
            {
                List<BOMitarbeiter> hierarchie = new List<BOMitarbeiter> { };

                for (BOMitarbeiter m = this; m.VorgesetzterMa != null && !hierarchie.Contains(m); m = m.VorgesetzterMa)
                    hierarchie.Add(m);
                return hierarchie;
            }
        }

        public bool isUnterstellterVon(BOMitarbeiter ma)
        {
            List<BOMitarbeiter> hierarchie = new List<BOMitarbeiter> { };

            // The walk starts at the supervisor, not at this. A top employee's supervisor is
            // itself, so X.isUnterstellterVon(X) returns true when X has no supervisor. For A → B,
            // A.isUnterstellterVon(B) is true and B.isUnterstellterVon(A) is false, because B's
            // walk meets only B and then stops.
            for (BOMitarbeiter _ma = this.VorgesetzterMa; _ma != null && !hierarchie.Contains(_ma); _ma = _ma.VorgesetzterMa)
                if (_ma == ma)
                    return true;
                else
                    hierarchie.Add(_ma);
            return false;
        }

        /// <summary>
        /// Sucht die in der Auswahl vorkommenden Unterstellten.
        /// </summary>
        public static List<BOMitarbeiter> GetUnterstellte(BOMitarbeiter ma, List<BOMitarbeiter> auswahl, bool StopAtInklEinsatzplanerlevel = false)
        {
            // The caller's auswahl list is passed on unchanged, so every employee found is removed
            // from the caller's list.
            return getUnterstellte(ma, auswahl, new List<BOMitarbeiter> { }, StopAtInklEinsatzplanerlevel);
        }

        static List<BOMitarbeiter> getUnterstellte(BOMitarbeiter ma, List<BOMitarbeiter> auswahl, List<BOMitarbeiter> ausgabe, bool StopAtInklEinsatzplanerlevel)
        {
            // Direct reports of ma within the selection. If ma has no supervisor and is in
            // auswahl, it matches itself and shows up in the output.
            List<BOMitarbeiter> unterstellte = auswahl.Where(x => x.VorgesetzterMa == ma).ToList();
            foreach (BOMitarbeiter n in unterstellte)
            {
                // A deeper recursive call may already have removed this entry from auswahl; the
                // check keeps it from being output twice.
                if (!auswahl.Contains(n))
                    continue;
                ausgabe.Add(n);
                // Removing an entry from auswahl after output stops the same employee from being
                // collected again through another branch or a cycle.
                auswahl.Remove(n);
                // With StopAtInklEinsatzplanerlevel true, only direct reports of ma are collected;
                // otherwise the whole subtree below ma is collected depth-first.
                if (!StopAtInklEinsatzplanerlevel)
                    getUnterstellte(n, auswahl, ausgabe, StopAtInklEinsatzplanerlevel);
            }
            return ausgabe;
        }

        public List<string> GetMailAdressenListe()
        {
            // The company address comes first, then the private one if it differs. With both empty
            // the list is empty, and GetMailAdressenKomprimiert then returns an empty string; with
            // two addresses it returns both joined by "; ".
            List<string> l = new List<string> { };
            if (!string.IsNullOrEmpty(this.Email))
                l.Add(this.Email);
            if (!string.IsNullOrEmpty(this.EmailPrivat) && !l.Contains(this.EmailPrivat))
                l.Add(this.EmailPrivat);
            return l;
        }

        public string GetMailAdressenKomprimiert()
        {
            return string.Join("; ", GetMailAdressenListe());
        }

        [Browsable(false)]
        public bool HatIrgendeineMailHinterlegt
        {
            get
            {
                return !string.IsNullOrEmpty(EmailPrivat) || !string.IsNullOrEmpty(Email);
            }
        }

        [Browsable(false)]
        public string GetMailPrivatSonstMailFirma
        {
            get
            {
                // Falls back to the company address when the private one is null or empty; the
                // result can still be null or empty.
                return string.IsNullOrEmpty(EmailPrivat) ? Email : EmailPrivat;
            }
        }

        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                // The menu for a selected employee covers the default timesheet period from the
                // planning form and has no parent form.
                VonBis stundenbatt = Forms.Einsatzplanung.GetStundenblattZeitraumDefault();
                return this.GetGUIKontextmenueBeiAuswahl(stundenbatt.Startdatum, stundenbatt.Stopdatum, null);
            }
        }

        public ContextMenuStrip GetGUIKontextmenueBeiAuswahl(Form parentForm)
        {
            VonBis stundenbatt = Forms.Einsatzplanung.GetStundenblattZeitraumDefault();
            return this.GetGUIKontextmenueBeiAuswahl(stundenbatt.Startdatum, stundenbatt.Stopdatum, parentForm);
        }
        public ContextMenuStrip GetGUIKontextmenueBeiAuswahl(DateTime EinsatzplanStart, DateTime EinsatzplanStop, Form parentForm)
        {
            // Delegates to the four-argument overload with null as its third argument.
            return this.GetGUIKontextmenueBeiAuswahl(EinsatzplanStart, EinsatzplanStop, null, parentForm);
        }

        public void GuiWiedereintritt(object sender, EventArgs e)
        {
            // The proposed re-entry date starts at the first day of the month after the current
            // one.
            ParameterDatum pd = new ParameterDatum { Datum = DateTime.Now.GetMonth().AddMonths(1).StartOfMonth };
            // The proposal must come after the last hours transfer, so if the transfer date is on
            // or after it, the proposal moves to the day after the transfer.
            if (pd.Datum <= this.PlusMinusKorrDatum) pd.Datum = this.PlusMinusKorrDatum.AddDays(1);
            // A null result means the dialog was cancelled, and nothing has been changed at that
            // point.
            if (Forms.AktionParameters.ShowDialog(pd, "Datum des Wiedereintritts", "Erster Tag ab dem Mitarbeiter wieder angemeldet ist.") == null)
                return;
            // An earlier date is allowed only after the user confirms it. The check at the end of
            // the wizard still needs the transfer date to be exactly one day before re-entry.
            if (pd.Datum <= PlusMinusKorrDatum && !Cliver.Message.YesNo($"Wiedereintritt ({pd.Datum:d}) sollte nicht vor letztem Stundenübertrag ({PlusMinusKorrDatum:d}) liegen. Mit diesem Datum fortfahren?"))
                return;

            Cliver.Message.Inform("Mitarbeiter Stammdaten prüfen / überarbeiten. Speziell die Felder der Kategorie '40 ±Stundenstand'.");
            // The originals are saved before the record is reactivated and its exit date cleared,
            // so a cancelled edit dialog can restore them below.
            bool origAktiv = this.Aktiv;
            this.Aktiv = true;
            var origAustrittsdatum = this.Austrittsdatum;
            this.Austrittsdatum = null;
            DateTime origKorrDatum = this.PlusMinusKorrDatum;
            DateTime origUaBis = this.UrlaubsanspruchBis;

            // Default hours and vacation values based on the re-entry date are set only when no
            // work agreement of this employee ends on or after that date, so existing agreements
            // are not overridden.
            if (Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == this && x.DatumStop >= pd.Datum).ToList().Count == 0)
                this.SetDefaultPlusMinusUndUrlaubBasedOnEintritt(pd.Datum.Date);

            // Opens the employee edit dialog; a null or non-employee result counts as a cancel.
            BOMitarbeiter m = this.GUIEditierenMitRueckgabe(sender, e) as BOMitarbeiter;
            if (m == null)
            {
                // Restores the fields touched before the dialog so a cancelled wizard leaves the
                // record as it was.
                this.PlusMinusKorrDatum = origKorrDatum;
                this.UrlaubsanspruchBis = origUaBis;
                this.Austrittsdatum = origAustrittsdatum;
                this.Aktiv = origAktiv;
                return;
            }


            /* Neue Arbeitsvereinbarung einfügen */
            if (this.PlusMinusKorrDatum != pd.Datum.AddDays(-1).Date)
            {
                // Here the edited transfer date is not the day before re-entry. The wizard stops
                // before the agreement, holiday, weekend and user-account steps, and the values
                // set above are not restored.
                Cliver.Message.Error($"'Letzter Stundenübertrag' ({this.PlusMinusKorrDatum:d}) muss einen Tag vor Wiedereintritt ({pd.Datum.Date:d}) sein. Assistent wird abgebrochen. Bitte Stammdaten manuell prüfen.");
                return;
            }
            // After the check above, the start day (transfer date + 1) equals the re-entry date.
            // SUPPORTED_DATETIME_MAX as the stop date leaves the agreement open-ended.
            BONormalstunden br = new BONormalstunden { Mitarbeiter = m, DatumStart = m.PlusMinusKorrDatum.AddDays(1), DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX };
            BONormalstunden br_ = br.GUINeuMitRueckgabewert(null, null) as BONormalstunden;
            if (br_ != null)
            {
                // The user may change the start date in the dialog. If it no longer matches
                // re-entry, only an error is shown and the holiday step is skipped.
                if (br_.DatumStart.Date != pd.Datum)
                    Cliver.Message.Error($"Arbeitsvereinbarung startet am ({br_.DatumStart.Date:d}) sollte aber ({pd.Datum.Date:d}) sein.");
                else if (Beschaeftigungstyp.Feiertagsanspruch)
                {
                    // The holiday status is applied only for employment types with a holiday
                    // entitlement, and only to this employee. The type is read from this instance,
                    // not from the returned m.
                    BOFeiertag.ParameterStatusMitarbeiter param = BOFeiertag.CreateNewFeiertagAnwendenDefaultParams();
                    param.Mitarbeiter = new List<BOMitarbeiter> { m };
                    if (Forms.AktionParameters.ShowDialog(param, "Feiertagstatus auswählen", "Wählen Sie den Feiertagstatus der auf alle Feiertage seit letztem Stundenübertrag angwendet werden soll!") != null)
                        BOFeiertag.AlleKuenftigenFeiertageAnweden(param);
                }
            }

            // Values of 0 or below, including the default -1, skip the super-long-weekend check.
            if (m.SuperLangeWochenendeStartMonat > 0)
                new SuperLangeWochenende().Start();

            // A new user account dialog opens only when no existing user is linked to this
            // employee.
            if (!Program.Stamm.Benutzer.Values.Any(x => x.Mitarbeiter == this))
                new BOBenutzer(m).GUINeu(sender, e);

            MessageBox.Show("Assistent abgeschlossen.");
        }
    }
}
