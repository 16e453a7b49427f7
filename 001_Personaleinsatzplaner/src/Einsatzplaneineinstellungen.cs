/*
 * Holds the display, filter, print and validation settings for a staffing plan view, laid out for
 * editing in a property grid: DisplayName, Category and Description set the captions, grouping and
 * help text, Browsable(false) hides members, and the German boolean converter formats the flags.
 * Most members are plain flags, but some setters enforce minimums (row height 10, font size 4,
 * column span 300 seconds). Several read-only members combine other settings, such as the
 * compressed time-sheet test and the rule that forces full times once a column spans an hour. The
 * font and the column TimeSpan are skipped by XmlSerializer and stored through a string and an
 * integer-seconds property instead. Clone makes a shallow copy, and isValid gathers German error
 * messages into one string, which is empty when the settings pass.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid unfold an instance of this class in place
    /// when it is nested inside another object; the editor type named here is not shown. The only
    /// validation member in this class is isValid below, which returns messages instead of
    /// throwing.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Category("Eigenschaften")]
    [Editor(typeof(Forms.AnyObjektEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public class Einsatzplaneineinstellungen : ICloneable, Tools.IParameterValidierung
    {
        /// <summary>
        /// Stored choice for full clock times in cells; the UhrzeitenInZellenAnzeigen getter
        /// returns it only while a column spans less than one hour.
        /// </summary>
        private bool uhrzeitenInZellenAnzeigen;
        /// <summary>
        /// Not initialised and not set by the constructor, so a new instance reports 0 until
        /// SchriftGroesse is assigned; the minimum of 4 applies only through that setter.
        /// </summary>
        private decimal schriftGroesse;
        /// <summary>
        /// Starts at 400, the value the WarnungBeiLangerAbfrage description recommends; the setter
        /// does not restrict the range.
        /// </summary>
        private int warnungBeiLangerAbfrage = 400;
        /// <summary>
        /// Starts at the same value of 10 that the Zeilenhoehe setter enforces as its minimum, so
        /// the field is never below 10.
        /// </summary>
        private int zeilenhoehe = 10;
        /// <summary>
        /// Backing field for DruckZeitstempel, so the print timestamp is on unless it is turned
        /// off.
        /// </summary>
        private bool druckZeitstempel = true;

        #region Infobox-Mitarbeiter

        /// <summary>
        /// The property initializer runs before the constructor body, so this flag starts true on
        /// every new instance, including one created by XmlSerializer before it reads stored
        /// values.
        /// </summary>
        [DisplayName("Stunden/Monat")]
        [Category("Infobox-Mitarbeiter")]
        [Description("Performanz-Hinweis: verlängert die Ladezeit deutlich. In Infobox die Normalstunden und die angerechneten Stunden im aktuellen Monat zeigen.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool InfoboxMitarbeiterMonatsStunden { get; set; } = true;

        #endregion Infobox-Mitarbeiter

        #region Eingabehilfe

        /// <summary>
        /// Defaults to true through its initializer; the grid lists it under the Eingabehilfe
        /// category.
        /// </summary>
        [DisplayName("Statuszuweisung via Kontextmenü")]
        [Category("Eingabehilfe")]
        [Description("Kontextmenü (Rechtsklick oder lange Berührung) auf leeres Feld. Bei Touchscreen öffnet sich Kontextmenü für manche zu schnell.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool StatusZuweisungViaKontextmenue { get; set; } = true;

        #endregion Eingabehilfe

        /// <summary>
        /// Only these two flags are switched on here; every other bool without an initializer
        /// starts false, numbers start at 0, enums at their default value, strings at null, and
        /// SpalteEinteilungZeitspanne at TimeSpan.Zero, which the 300-second minimum does not cover
        /// because it is applied only by the seconds setter.
        /// </summary>
        public Einsatzplaneineinstellungen()
        {
            ShowRowAnzeigeRangWechsel = true;
            ShowZeiterfassung = true;
        }

        #region Extra

        /// <summary>
        /// Plain flag with no logic in this class; it is off until a user or stored settings turn
        /// it on.
        /// </summary>
        [DisplayName("Geburtstagshinweis")]
        [Category("Extra")]
        [Description("Hat ein Mitarbeiter Geburtstag, so wird mit einer Blume in der Empfehlungsspalte darauf hingewiesen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool Geburtstagshinweis { get; set; }

        /// <summary>
        /// The grid shows the DisplayName, while XmlSerializer writes the property name, so
        /// renaming the property changes stored settings but renaming the caption does not.
        /// </summary>
        [DisplayName("Anwesenheitspegel nur Hauptstatus")]
        [Category("Extra")]
        [Description("Anwesenheitspegel zählt nur den Hauptstatus")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool MindestbesetzungAufHauptstatusBeschraenken { get; set; }

        [DisplayName("Stundenplanung in %")]
        [Category("Extra")]
        [Description("In der Spalte 'Angerechnet' wird in der Zeile 'Abteilung' der Anteil der angerechneten Stunden an den geplanten Stunden angezeigt")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowStundenplanungInProzent { get; set; }

        /// <summary>
        /// The grid groups it by its Category attribute, Performanz, and not by the surrounding
        /// #region, which has no effect at run time.
        /// </summary>
        [DisplayName("Mitarbeiterinfo bei Mausberührung")]
        [Category("Performanz")]
        [Description("Gibt kurze Info über Mitarbeiter, wenn mit Maus drüber gefahren wird.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowMitarbeiterToolTip { get; set; }


        /// <summary>
        /// Browsable(false) only hides it in the grid; as a public read/write property
        /// XmlSerializer still writes and reads it.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Zeilen nummerieren")]
        [Category("Extra")]
        [Description("Gibt an ob eine Zeilennummerierung angezeigt werden soll (Hilfreich bei Spracheingabe)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowHeaderWithNumber { get; set; }

        /// <summary>
        /// This and the next three flags each switch on column captions for one kind of row:
        /// department, date, empty Sunday and branch.
        /// </summary>
        [DisplayName("Überschriften bei Abteilung")]
        [Category("Extra-Spaltenüberschrift")]
        [Description("Gibt an ob eine die Spaltenüberschriften in Abteilungszeilen angezeigt werden sollen - zur besseren Navigation in den Stundenspalten")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpaltenueberschriftenInAbteilungZeile { get; set; }

        [DisplayName("Überschriften bei Datum")]
        [Category("Extra-Spaltenüberschrift")]
        [Description("Gibt an ob eine die Spaltenüberschriften in Datumzeilen angezeigt werden sollen - zur besseren Navigation in den Stundenspalten")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpaltenueberschriftenInDatumZeile { get; set; }

        [DisplayName("Überschriften bei Sonntagen")]
        [Category("Extra-Spaltenüberschrift")]
        [Description("Gibt an ob eine die Spaltenüberschriften in leeren Sonntagszeilen angezeigt werden sollen - zur besseren Navigation in den Stundenspalten")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpaltenueberschriftenInLeerenSonntagsZeilen { get; set; }

        [DisplayName("Überschriften bei Filiale")]
        [Category("Extra-Spaltenüberschrift")]
        [Description("Gibt an ob eine die Spaltenüberschriften in Filialzeilen angezeigt werden sollen - zur besseren Navigation in den Stundenspalten")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpaltenueberschriftenInFilialZeile { get; set; }

        [DisplayName("Symbolleiste anzeigen")]
        [Category("Extra")]
        [Description("Gibt an ob die Symbolleiste angezeigt werden soll")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSymbolleisteBearbeiten { get; set; }


        /// <summary>
        /// Decimal threshold with no clamping in the setter; the description treats 0 as off and
        /// recommends a positive value, but any sign is accepted here.
        /// </summary>
        [DisplayName("Überforderung von Ma markieren ab")]
        [Category("Extra")]
        [Description("Gibt an ab welcher Abweichung (Mangel an Anwesenheit bzw zu hoher Umsatz erwartet) eine Überforderung von Mitarbeitern farblich gekennzeichnet werden soll. Empfohlen: '+0,3'. Zum deaktivieren: '0'. Berechnung: (Anteil am UmsatzErwartet von Filiale aufgrund der Hauptstatuszeit*Stundenleistung)/(Hauptstatuszeit*Stundenleistung)")]
        public decimal ShowUeberforderungAb { get; set; }

        /// <summary>
        /// Counterpart of ShowUeberforderungAb for the low side; again 0 means off and no sign or
        /// range is enforced by this class.
        /// </summary>
        [DisplayName("Unterforderung von Ma markieren ab")]
        [Category("Extra")]
        [Description("Gibt an ab welcher Abweichung (Überschuss an Anwesenheit bzw zu niedriger Umsatz erwartet) eine Unterforderung von Mitarbeitern farblich gekennzeichnet werden soll. Empfohlen: '-0,1'. Zum deaktivieren: '0'. Berechnung: (Anteil am UmsatzErwartet von Filiale aufgrund der Hauptstatuszeit*Stundenleistung)/(Hauptstatuszeit*Stundenleistung)")]
        public decimal ShowUnterforderungAb { get; set; }

        /// <summary>
        /// Set to true in the constructor, so time tracking is shown unless a user or stored
        /// settings switch it off.
        /// </summary>
        [DisplayName("Zeige Zeiterfassung")]
        [Category("Anzeige")]
        [Description("Stempelzeiten und Anwesenheiten anzeigen. Standard: Ja")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowZeiterfassung { get; set; }

        #endregion Extra

        #region Anzeige-Springer

        [DisplayName("Springer in Farbe")]
        [Category("Anzeige-Springer")]
        [Description("Kennzeichnet die Beschriftung farblich nach der Stamm-Filiale des 'Springers'")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool SpalteBeschriftungInFilialfarbe { get; set; }


        /// <summary>
        /// One of the five settings StundenblattKomprimiertAufPerspektiveStammabteilung requires;
        /// it must be true for that property to return true.
        /// </summary>
        [DisplayName("Auswärtige Einteilungen in Farbe")]
        [Category("Anzeige-Springer")]
        [Description("Auswärtige Einteilungen in normaler Farbe anzeigen. Nein = Auswärtige Einteilungen mit weißem Hintergrund darstellen.\n" +
            "Auswärtige Einteilungen = nicht in Stammabteilung")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool AuswaertigeEinteilungenInFarbe { get; set; }

        /// <summary>
        /// Read-only and hidden: it has no setter, so neither the grid nor XmlSerializer can change
        /// it, and it always reflects the current values of the other settings.
        /// </summary>
        [Browsable(false)]
        public bool StundenblattKomprimiertAufPerspektiveStammabteilung
        {
            get
            {
                // All five parts must hold, and SpringerAusblendenBisGrenzwert must be exactly
                // 100. Minutes is the minutes component (0 to 59), not TotalMinutes: a 900 s
                // column has Minutes 15 and passes, a 1800 s column has Minutes 30 and passes only
                // through UhrzeitenInZellenAnzeigen, and a 4500 s column (1 h 15 min) has Minutes
                // 15 and passes either way.
                return AuswaertigeEinteilungenInFarbe == true &&
                    SpringerAusblendenBisGrenzwert == 100 &&
                    ShowRowMitarbeiterUeberschrift == true &&
                    ShowSchwarzWeiss == false &&
                    (UhrzeitenInZellenAnzeigen == true || SpalteEinteilungZeitspanne.Minutes <= 15);
            }
        }

        #endregion Anzeige-Springer

        #region Sicherheit

        /// <summary>
        /// Hidden from the grid, so it can only be set in code or by deserialization.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Schreibschutz")]
        [Category("Sicherheit")]
        [Description("Stellt sicher, dass nicht versehentlich was verändert wird")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool Schreibschutz { get; set; }

        /// <summary>
        /// This and TageUeberschreibenBestaetigen are plain flags; both start false, so there is no
        /// confirmation until one is enabled.
        /// </summary>
        [DisplayName("Überschreibe Stunde bestätigen")]
        [Category("Sicherheit")]
        [Description("Wollen Sie vor Überschreiben von Stunden gewarnt werden?")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool StundenUeberschreibenBestaetigen { get; set; }

        [DisplayName("Überschreibe Tag bestätigen")]
        [Category("Sicherheit")]
        [Description("Wollen Sie vor Überschreiben von Tagen gewarnt werden?")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool TageUeberschreibenBestaetigen { get; set; }

        /// <summary>
        /// The Category attribute places it under Extra in the grid even though it sits in the
        /// Sicherheit region; the getter and setter only pass the value through.
        /// </summary>
        [DisplayName("Warnung bei langen Abfragen")]
        [Category("Extra")]
        [Description("Gibt eine Warnung aus, wenn eine lange Abfrage erwartet wird (zb wenn über mehrere Jahre oder sehr viele Mitarbeiter hinweg abgefragt wird. Empfehlung: 400")]
        public int WarnungBeiLangerAbfrage { get { return warnungBeiLangerAbfrage; } set { warnungBeiLangerAbfrage = value; } }

        #endregion Sicherheit

        #region Anzeige-Schrift-/Größe

        /// <summary>
        /// The description names 10 as the minimum, and the setter below enforces it.
        /// </summary>
        [DisplayName("Zeilenhöhe")]
        [Category("Anzeige-Schrift-/Größe")]
        [Description("Mit geringerer Zeilenhöhe kann man mehr auf einmal sehen und hat somit eine bessere Übersicht. Jedoch werden Symbole wie zB Fehlerhinweise ab einer Zeilenhöhe von <= 20 nicht mehr richtig oder gar nicht angezeigt. Minnimum ist 10")]
        public int Zeilenhoehe
        {
            get { return zeilenhoehe; }
            set
            {
                // Values below 10 are raised to 10 and larger values are kept, e.g. setting 5
                // stores 10 and setting 25 stores 25; there is no upper bound.
                if (value < 10) value = 10;
                zeilenhoehe = value;
            }
        }

        #endregion Anzeige-Schrift-/Größe

        #region Druck

        /// <summary>
        /// Print-only flags start here; none of them has logic in this class apart from the
        /// grouping check in isValid.
        /// </summary>
        [DisplayName("Legenden komprimieren")]
        [Category("Druck")]
        [Description("Gibt an, ob Legenden komprimiert gedruckt werden sollen - zB nur Statusse erklären, die im Plan verwendet werden.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckLegendenKomprimiert { get; set; }

        [DisplayName("Legende Einteilungs-Statusse")]
        [Category("Druck")]
        [Description("Gibt an, ob eine Legende für die Farben/Kürzel der Einteilungs-Statusse mitgedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckLegendeEinteilungstatus { get; set; }

        [DisplayName("Legende Aufgaben-Typen")]
        [Category("Druck")]
        [Description("Gibt an, ob eine Legende für die Farben/Kürzel der Aufgaben-Typen mitgedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckLegendeAufgabentyp { get; set; }

        [DisplayName("Legende Spaltenüberschriften")]
        [Category("Druck")]
        [Description("Gibt an, ob eine Legende für die Abkürzungen der Spaltenüberschriften mitgedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckLegendeSpaltenueberschriften { get; set; }

        [DisplayName("Unterschriftaufforderung")]
        [Category("Druck")]
        [Description("Gibt an, ob eine Unterschriftaufforderung mitgedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckUnterschriftaufforderung { get; set; }

        /// <summary>
        /// Plain flag; the combination with page breaks per employee that the description mentions
        /// is not checked in this class.
        /// </summary>
        [DisplayName("Salden")]
        [Category("Druck")]
        [Description("Gibt an, ob Salden von Stundenkonto und Urlaubskonto mitgedruckt werden sollen. Angabe erfolgt per letztem Stundenübertrag oder als Prognose wenn letzter Tag des Ausdrucks in der Zukunft liegt. Funktioniert in nur Kombination mit Seitenwechsel je Mitarbeiter.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckSalden { get; set; }

        [DisplayName("Querformat")]
        [Category("Druck")]
        [Description("Standard ist Hochformat.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckQuerformat { get; set; }

        /// <summary>
        /// A method and not a property, so the grid and XmlSerializer ignore it; it turns the
        /// DruckQuerformat flag into the WebView2 print orientation, Landscape when true and
        /// Portrait otherwise.
        /// </summary>
        public CoreWebView2PrintOrientation GetDruckAusrichtung() => DruckQuerformat ? CoreWebView2PrintOrientation.Landscape : CoreWebView2PrintOrientation.Portrait;


        [DisplayName("Sonntage überspringen")]
        [Category("Druck")]
        [Description("Gibt an, ob Sonntage nach möglichkeit übersprungen werden sollen (erfordert: 'Seitenwechsel bei Datum').")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckSonntageAuslassen { get; set; }

        /// <summary>
        /// An integer, not a flag: any value above 0 counts as the date grouping in isValid, and 0
        /// or a negative value counts as off there.
        /// </summary>
        [DisplayName("Seitenwechsel nach X Datums")]
        [Category("Druck-Gruppierung")]
        [Description("Gibt an, ob für jedes Datum eine neue Seite bedruckt werden soll bzw. wie viele Tage auf ein Blatt drauf sollen. Deaktiviert = 0.")]
        public int DruckSeitenwechselNachXDatums { get; set; }

        /// <summary>
        /// One of the three print groupings; isValid reports an error when more than one of them is
        /// active.
        /// </summary>
        [DisplayName("Seitenwechsel bei Mitarbeiter")]
        [Category("Druck-Gruppierung")]
        [Description("Gibt an, ob für jeden Mitarbeiter eine neue Seite bedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckSeitenwechselBeiMitarbeiter { get; set; }

        /// <summary>
        /// Third print grouping, counted together with the other two in isValid.
        /// </summary>
        [DisplayName("Seitenwechsel bei Abteilung")]
        [Category("Druck-Gruppierung")]
        [Description("Gibt an, ob für jede Abteilung eine neue Seite bedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckSeitenwechselBeiAbteilung { get; set; }

        [DisplayName("Aufgabenübersicht")]
        [Category("Druck")]
        [Description("Gibt an, ob eine Übersicht über die Aufgabenverteilung mitgedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckAufgabenzuteilungbox { get; set; }

        [DisplayName("Kommentar zu Mitarbeiter")]
        [Category("Druck")]
        [Description("Gibt an, ob eine Übersicht über die Mitarbeiterkommentare mitgedruckt werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckMitarbeiterKommentare { get; set; }

        [DisplayName("Kommentar zu Filiale & Abteilung")]
        [Category("Druck")]
        [Description("Gibt an, ob Filialkommentare und Abteilungskommentare mitgedruckt werden sollen.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckFilialKommentare { get; set; }

        /// <summary>
        /// Reads and writes druckZeitstempel, which starts true.
        /// </summary>
        [DisplayName("Datum des Ausdrucks")]
        [Category("Druck")]
        [Description("Gibt an, ob auf dem Ausdruck das akutelle Datum angegeben werden soll.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckZeitstempel { get => druckZeitstempel; set => druckZeitstempel = value; }

        [DisplayName("Aufgabenübersicht nur wenn nötig")]
        [Category("Druck")]
        [Description("Wenn keine Aufgabe zugewiesen wurde, wird weder Aufgabenbox noch Aufgabenspalte gedruckt.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DruckAufgabenNurWennAngegeben { get; set; }
        #endregion Druck

        #region Anzeige-Extra

        /// <summary>
        /// This and the next three flags choose the levels (branch, department, date, sum row) at
        /// which the attendance level is shown; each is a plain flag that starts false.
        /// </summary>
        [DisplayName("Pegel Filiale")]
        [Category("Extra-Anwesenheitspegel")]
        [Description("Sehen Sie die summierte Verteilung der eingesetzten Mitarbeiter über den Tag")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowMindestbesetzungProFiliale { get; set; }


        [DisplayName("Pegel Abteilung")]
        [Category("Extra-Anwesenheitspegel")]
        [Description("Sehen Sie die summierte Verteilung der eingesetzten Mitarbeiter über den Tag")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowMindestbesetzungProAbteilung { get; set; }


        [DisplayName("Pegel Datum")]
        [Category("Extra-Anwesenheitspegel")]
        [Description("Sehen Sie die summierte Verteilung der eingesetzten Mitarbeiter über den Tag")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowMindestbesetzungProDatum { get; set; }


        [DisplayName("Pegel Summenzeile")]
        [Category("Extra-Anwesenheitspegel")]
        [Description("Sehen Sie die summierte Verteilung der eingesetzten Mitarbeiter")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowMindestbesetzungBeiSumme { get; set; }


        /// <summary>
        /// Plain flag in the same grid category as the attendance level flags.
        /// </summary>
        [DisplayName("Tagesumsatzverlauf")]
        [Category("Extra-Anwesenheitspegel")]
        [Description("Umsatz im Tagesverlauf anzeigen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowTagesUmsatzverlauf { get; set; }

        /// <summary>
        /// Integer view of SpalteEinteilungZeitspanne, which is the value XmlSerializer stores
        /// because the TimeSpan itself is XmlIgnore. RefreshProperties.All makes the grid read
        /// every property again after a change, which matters because UhrzeitenInZellenAnzeigen and
        /// the derived hour values depend on this span.
        /// </summary>
        [DisplayName("Zeit-Einheit")]
        [Category("Anzeige-Zeiteinheit")]
        [Description("Gibt die Zeitspanne in Sekunden an, die von einer Spalte dargestellt wird.\n" +
            "Empfehlung für die Planung: 1800 (30 Minuten) oder 900 (15 Minuten)\n" +
            "Empfehlung für den Ausdruck: 3600 (60 Minuten)\n" +
            "Mindestens 300.")]
        [RefreshProperties(RefreshProperties.All)]
        public int SpalteEinteilungZeitspanneSekunden
        {
            // Convert.ToInt32 rounds TotalSeconds to the nearest whole second, ties to even; a
            // fractional value can only come from a TimeSpan set directly.
            get => Convert.ToInt32(SpalteEinteilungZeitspanne.TotalSeconds);
            set
            {
                // Values under 300 are raised to 300 (five minutes), e.g. 120 becomes 300; there
                // is no upper bound.
                if (value < 300)
                    value = 300;
                // The TimeSpan constructor normalises seconds above 59, so 1800 becomes 00:30:00
                // and 3600 becomes 01:00:00.
                SpalteEinteilungZeitspanne = new TimeSpan(0, 0, value);
            }
        }

        /// <summary>
        /// The getter may ignore the stored choice: see the comparison below.
        /// </summary>
        [DisplayName("Zeit-Beschriftung")]
        [Category("Anzeige-Zeiteinheit")]
        [Description("Sollen Einteilungen immer mit vollständigen Uhrzeiten beschriftet werden?.\n" +
            "Standard: Erst ab Zeiteinheit 3600 (=1 Stunde) lange Beschriftung, sonst Beschriftung komprimieren. Bei kürzeren Zeiteinheiten kann es sein, dass auf kleinen Bildschrimen der vollständige Text abgeschnitten wird oder beim Druck ein Zeilenumbruch erfolgt.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool UhrzeitenInZellenAnzeigen
        {
            get
            {
                // Once a column spans at least one hour the result is true whatever was stored,
                // e.g. 3600 s gives true even after setting false, while 1800 s returns the stored
                // field. XmlSerializer writes this getter's result, so in that case the saved
                // value is true.
                if (SpalteEinteilungZeitspanne.TotalHours >= 1)
                    return true;
                else
                    return uhrzeitenInZellenAnzeigen;
            }
            // The setter always stores the choice, so it takes effect again if the column span
            // later drops below one hour.
            set { uhrzeitenInZellenAnzeigen = value; }
        }

        /// <summary>
        /// Skipped by XmlSerializer and hidden in the grid; it is persisted and edited through
        /// SpalteEinteilungZeitspanneSekunden, and assigning it directly bypasses the 300-second
        /// minimum.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        [Browsable(false)]
        public TimeSpan SpalteEinteilungZeitspanne { get; set; }
        /// <summary>
        /// Column span in hours as a decimal, e.g. 1800 s gives 0.5 and 900 s gives 0.25; isValid
        /// adds it to MinStartzeit, which is also in hours.
        /// </summary>
        [Browsable(false)]
        public decimal SpalteEinteilungZeitspanneDec
        {
            get { return Convert.ToDecimal(SpalteEinteilungZeitspanne.TotalHours); }
        }

        /// <summary>
        /// Plain flag; the grid caption and the property name differ, and XmlSerializer stores it
        /// under the property name.
        /// </summary>
        [DisplayName("Simple Anonymisierung")]
        [Category("Extra")]
        [Description("Verwendet Id-Nummern statt Bezeichnungen - für Situation wenn Plan an Externe weitergegeben wird")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowIdsStattBezeichnung { get; set; }

        /// <summary>
        /// This flag and the next one only decide whether the visible time range may be widened;
        /// the widening itself happens outside this class.
        /// </summary>
        [DisplayName("Uhrzeiten auf Öffnungszeiten ausdehnen")]
        [Category("Anzeige-Uhrzeit")]
        [Description("Erweitert bei Bedarf Uhrzeitbereich um Öffnungszeiten abzudecken")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool SpaltenEinteilungMindOeffnungszeiten { get; set; }


        [DisplayName("Uhrzeiten auf Standard laut Filiale ausdehnen")]
        [Category("Anzeige-Uhrzeit")]
        [Description("Erweitert bei Bedarf Uhrzeitbereich laut Start-/Stopuhrzeit in Filialstammdaten")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool SpaltenEinteilungMindFilialeEinteilungStartStopStandard { get; set; }


        /// <summary>
        /// Decimal time of day edited through the decimal clock-time converter and editor; isValid
        /// treats it as hours and compares it with 24.
        /// </summary>
        [DisplayName("Uhrzeit Start")]
        [Category("Anzeige-Uhrzeit")]
        [Description("Die Zeit von der weg Einteilungen angezeigt werden")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public decimal MinStartzeit { get; set; }


        /// <summary>
        /// No check against MinStartzeit exists in this class, so a stop time earlier than the
        /// start time is accepted here.
        /// </summary>
        [DisplayName("Uhrzeit Stop")]
        [Category("Anzeige-Uhrzeit")]
        [Description("Die Zeit bis zu der Einteilungen angezeigt werden")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public decimal MinStopzeit { get; set; }

        /// <summary>
        /// Skipped by XmlSerializer and hidden in the grid; SchriftartXML carries the font by name
        /// for both.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        [Browsable(false)]
        public FontFamily Schriftart { get => schriftart; set => schriftart = value; }

        /// <summary>
        /// NonSerialized keeps the FontFamily out of the runtime serialization the Serializable
        /// attribute enables; Clone copies the reference, so a clone shares the same FontFamily
        /// object.
        /// </summary>
        [NonSerialized]
        private FontFamily schriftart = null;

        /// <summary>
        /// String mirror of Schriftart used by the grid and XML: the getter returns the family
        /// name, or an empty string when no font is set.
        /// </summary>
        [DisplayName("Schriftart")]
        [Category("Anzeige-Schrift-/Größe")]
        [Description("Wählen Sie eine beliebige Schriftart wie etwa Arial, Times New Roman etc.")]
        public string SchriftartXML
        {
            get { return Schriftart == null ? string.Empty : Schriftart.Name; }
            set
            {
                // A null or empty value leaves the current font unchanged. Any other name builds a
                // new FontFamily, whose constructor throws ArgumentException when no installed
                // family has that name.
                if (string.IsNullOrEmpty(value) == false)
                    Schriftart = new FontFamily(value);
            }
        }


        /// <summary>
        /// Enum setting with no logic here; a new instance holds the enum's default value until one
        /// is assigned.
        /// </summary>
        [DisplayName("Sortierung")]
        [Category("Anzeige")]
        public BOPlanansichtmodus.Sortierung Sortierung { get; set; }


        /// <summary>
        /// The description gives 4 as the minimum, which the setter enforces.
        /// </summary>
        [DisplayName("Schriftgröße")]
        [Category("Anzeige-Schrift-/Größe")]
        [Description("Reduzieren Sie die Schriftgröße um eine bessere Übersicht zu bekommen, oder Vergrößern Sie die Schriftgröße, um den Text besser lesen zu können.\nMindestgröße: 4")]
        public decimal SchriftGroesse
        {
            get { return schriftGroesse; }
            set
            {
                // Values below 4 become 4, e.g. 3.5 stores 4 and 9 stores 9; there is no upper
                // bound.
                if (value < 4)
                    schriftGroesse = 4;
                else
                    schriftGroesse = value;
            }
        }


        /// <summary>
        /// Values of 0 or less mean no limit; ZeichenBegrenzen turns this and the training-column
        /// limit into one switch.
        /// </summary>
        [DisplayName("Maximale Zeichen/Zelle")]
        [Category("Anzeige-Spaltenbreite")]
        [Description("Schneidet den angezeigten Text einer Zelle ab wenn er länger ist. Kleiner gleich 0 deaktiviert die Überprüfung (aus Performance Gründen empfohlen)")]
        public int MaxZeichenProZelle { get; set; }


        [DisplayName("Maximale Zeichen Schulungen")]
        [Category("Anzeige-Spaltenbreite")]
        [Description("Schneidet den angezeigten Text in der Schulungs-Spalte ab, wenn er länger ist. Kleiner gleich 0 deaktiviert die Überprüfung (aus Performance Gründen empfohlen)")]
        public int MaxZeichenSchulungenZelle { get; set; }

        /// <summary>
        /// True when at least one limit is positive, e.g. 0 and 40 gives true, while -1 and 0 gives
        /// false, so callers can skip all trimming with one test.
        /// </summary>
        [Browsable(false)]
        public bool ZeichenBegrenzen { get => MaxZeichenProZelle > 0 || MaxZeichenSchulungenZelle > 0; }


        [DisplayName("Statuskürzel")]
        [Category("Anzeige")]
        [Description("Vor allem bei Schwarz/Weiß-Ausdrücken wichtig, da die Statusse somit anhand des Kürzels erkannt werden können, statt an der Farbe.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowStatusKuerzelBeiEinteilung { get; set; }


        /// <summary>
        /// Must be false for StundenblattKomprimiertAufPerspektiveStammabteilung to return true.
        /// </summary>
        [DisplayName("Schwarz/Weiß")]
        [Category("Anzeige")]
        [Description("Verwendet Id-Nummern statt Bezeichnungen - für Situation wenn Plan an Externe weitergegeben wird")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSchwarzWeiss { get; set; }


        /// <summary>
        /// This and the next two settings pick the level (filter type not shown) for assignments,
        /// absences and task assignments separately; each starts at the enum's default value.
        /// </summary>
        [DisplayName("Zeige Einteilungen für Ebene")]
        [Category("Filter")]
        [Description("zB Ebene 'Mitarbeiter', wenn Sie sehen möchten wo ausgewählte Mitarbeiter arbeiten, auch wenn es ausserhalb Ihrer Stammfiliale ist. Oder 'Filiale', wenn Sie wissen wollen wer in der Filiale arbeitet, inkl. (Gast-)Mitarbeitern von anderen Filialen")]
        public Enumeration.BoolTagFilialeAbteilungMitarbeiter AnzeigeEbeneEinteilungen { get; set; }


        [DisplayName("Zeige Abwesenheiten für Ebene")]
        [Category("Filter")]
        [Description("zB Ebene 'Mitarbeiter', wenn Sie einen Stundenzettel ausdrucken möchten, hingegen 'Filiale', wenn Sie einen Einsatzplan erstellen möchten")]
        public Enumeration.BoolTagFilialeAbteilungMitarbeiter AnzeigeEbeneAbwesenheiten { get; set; }


        [DisplayName("Zeige Aufgabenzuteilungen für Ebene")]
        [Category("Filter")]
        [Description("zB Ebene 'Mitarbeiter', wenn Sie einen Stundenzettel ausdrucken möchten, hingegen 'Filiale', wenn Sie einen Einsatzplan erstellen möchten")]
        public Enumeration.BoolTagFilialeAbteilungMitarbeiter AnzeigeEbeneAufgabenzuteilungen { get; set; }


        /// <summary>
        /// Hidden from the grid, unlike the two related filters below, and false on a new instance
        /// unless stored settings set it.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Zeige Anwesend Ja")]
        [Category("Filter")]
        [Description("Anwesende Mitarbeiter werden angezeigt.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowAnwesendeMitarbeiter { get; set; }

        /// <summary>
        /// No constructor default is set, so a new instance starts with false here, while stored
        /// settings supply whatever value was saved.
        /// </summary>
        [DisplayName("Zeige Anwesend Nein")]
        [Category("Filter")]
        [Description("Abwesende Mitarbeiter werden angezeigt.\nAuf 'Nein' setzen um Ansicht zu komprimieren (zB bei 'Wer ist gerade da').\nStandard = 'Ja'.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowAbwesendeMitarbeiter { get; set; }

        [DisplayName("Zeige Anwesend Ungeplant")]
        [Category("Filter")]
        [Description("Ungeplante Mitarbeiter werden angezeigt.\nAuf 'Nein' setzen um Ansicht zu komprimieren (zB bei 'Wer ist gerade da').\nStandard = 'Ja'.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowUngeplanteMitarbeiter { get; set; }

        #endregion Anzeige-Extra

        #region Anzeige-Spalten

        /// <summary>
        /// Column flags start here; each only switches a column on or off and none has logic in
        /// this class.
        /// </summary>
        [DisplayName("Zeige Mitarbeiterfoto")]
        [Category("Anzeige-Spalten")]
        [Description("Wenn Sie in den Einstellungen einen Bilderordner angegeben haben und darin Bilder der Mitarbeiter benannt nach deren ID abgespeichert haben, können Sie die Bilder neben den Mitarbeitern anzeigen lassen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteFotoMitarbeiter { get; set; }

        [DisplayName("Zeige Präferenzen")]
        [Category("Anzeige-Spalten")]
        [Description("Mitarbeiter Tag-Präferenz")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [Browsable(false)]
        public bool ShowPraeferenz { get; set; }

        [Browsable(false)]
        [DisplayName("Zeige Anwesenheit")]
        [Category("Anzeige-Spalten")]
        [Description("Zeigt grafisch an, ob Mitarbeiter jetzt gerade anwesend ist")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteAnwesend { get; set; }


        [DisplayName("Zeige Kommentar")]
        [Category("Anzeige-Spalten")]
        [Description("Kommentar für jeweiligen Tag")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteKommentar { get; set; }

        [Browsable(false)]
        [DisplayName("Zeige Beschriftung")]
        [Category("Anzeige-Spalten")]
        [Description("Beschriftung in jeder Zeile anführen (streng empfohlen!) - ergänzt dynamisch alle Daten, um genau bestimmen zu können auf wen, wann und wo sich die Zeile bezieht")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteBeschriftung { get; set; }


        [DisplayName("Zeige Stunden-Angerechnet")]
        [Category("Anzeige-Spalten")]
        [Description("Stunden laut Uhr * Zuschlagsfaktor (bei Nachtarbeit etc.), unter der Voraussetzung, dass die Zeit anrechenbar ist (zB Zeitausgleich nicht)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteStundenAngerechnet { get; set; }

        [DisplayName("Zeige Überstundenzuschlag")]
        [Category("Anzeige-Spalten")]
        [Description("Zuschläge für das Überschreiten von Tag/Wochen-Zuschlagsgrenzen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUeberstundenzuschlag { get; set; }

        [DisplayName("Zeige Stunden-PlusMinus")]
        [Category("Anzeige-Spalten")]
        [Description("Differenz zwischen Angerechnet und Verrechnet")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteStundenPlusMinus { get; set; }

        /// <summary>
        /// This flag and ShowSpalteUrlaubsTage carry opposite UrlaubInStunden arguments, true here
        /// and false there; that attribute type is not defined in this class.
        /// </summary>
        [DisplayName("Zeige Stunden-Urlaub")]
        [Category("Anzeige-Spalten")]
        [Description("Verbrauch von Urlaubstunden -> Urlaub wird weniger, Stunden Angerechnet werden mehr (entsprechend Stunden Verrechnet --> gleicht sich aus auf Stunden PlusMinus 0). Wird nur angezeigt, wenn Urlaub in Stunden gerechnet wird.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [UrlaubInStunden(true)]
        public bool ShowSpalteStundenUrlaub { get; set; }

        [DisplayName("Zeige Urlaubstage")]
        [Category("Anzeige-Spalten")]
        [Description("Verbrauch von Urlaubstagen -> Urlaub wird weniger, Stunden Angerechnet werden mehr (entsprechend Stunden Verrechnet --> gleicht sich aus auf Stunden PlusMinus 0). Wird nur angezeigt, wenn Urlaub in Tagen gerechnet wird.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [UrlaubInStunden(false)]
        public bool ShowSpalteUrlaubsTage { get; set; }


        /// <summary>
        /// Plain column flag, off on a new instance.
        /// </summary>
        [DisplayName("Zeige Stunden-Dauer-Hauptstatus")]
        [Category("Anzeige-Spalten")]
        [Description("Summe der Stundendauer mit Hauptstatus (im Einzelhandel normalerweise: Verkauf)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteStundenDauerHauptstatus { get; set; }


        [DisplayName("Zeige Stunden-Verrechnet")]
        [Category("Anzeige-Spalten")]
        [Description("Normalstunden = Verteilte Wochenstunden = Stunden die von Lohnverrechnung monatlich ausbezahlt werden.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteStundenVerrechnet { get; set; }

        [DisplayName("Zeige Stunden-Angerechnet-Berechnung")]
        [Category("Anzeige-Spalten")]
        [Description("Zeigt, wie sich die Stunden-Angerechnet zusammen setzen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteStundenVerrechnetBerechnung { get; set; }

        [DisplayName("Zeige Stunden-Budget")]
        [Category("Anzeige-Spalten")]
        [Description("Zeigt, wie viele Stunden laut Stunden-Budget vorgesehen sind")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteStundenBudget { get; set; }

        /// <summary>
        /// The property name and the grid caption differ; stored settings use the property name.
        /// </summary>
        [DisplayName("Zeige Dauer je Zuschlag-Typ")]
        [Category("Anzeige-Spalten")]
        [Description("Zeigt die Dauern von Einteilungen je Zuschlag-Typ")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteZuschlagHundertProzent { get; set; }


        [DisplayName("Zeige Umsatz-Mitarbeiter-Soll")]
        [Category("Anzeige-Spalten")]
        [Description("Umsatz der aufgrund von je Mitarbeiter hinterlegten Soll-Leistungen erreicht werden sollte.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUmsatzMitarbeiterWahrscheinlich { get; set; }


        [DisplayName("Zeige Umsatz-Erreicht")]
        [Category("Anzeige-Spalten")]
        [Description("Umsatz laut Warenwirtschaft/Fibu")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUmsatzErreicht { get; set; }

        [DisplayName("Zeige Umsatz-Erreicht Abteilung")]
        [Category("Anzeige-Spalten")]
        [Description("Umsatz laut Warenwirtschaft/Fibu")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUmsatzErreichtAbteilung { get; set; }


        [DisplayName("Zeige Umsatz-Pro-Stunde")]
        [Category("Anzeige-Spalten")]
        [Description("Umsatz / Stunden Dauer Haupt Status auf Abteilungsebene")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUmsatzProStunde { get; set; }

        [DisplayName("Zeige Umsatz-Pro-Bon")]
        [Category("Anzeige-Spalten")]
        [Description("Umsatz / Bon auf Abteilungsebene")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUmsatzProBon { get; set; }

        [DisplayName("Zeige Teile-Pro-Bon")]
        [Category("Anzeige-Spalten")]
        [Description("Teile / Bons auf ganzen Tag gesehen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteTeileProBon { get; set; }

        [DisplayName("Zeige Bons-Pro-Stunde")]
        [Category("Anzeige-Spalten")]
        [Description("Bons / Stunde auf Abteilungsebene")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteBonsProStunde { get; set; }

        [DisplayName("Zeige Teile")]
        [Category("Anzeige-Spalten")]
        [Description("Teile auf ganzen Tag gesehen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteTeile { get; set; }

        [DisplayName("Zeige Bons")]
        [Category("Anzeige-Spalten")]
        [Description("Bons auf ganzen Tag gesehen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteBons { get; set; }

        [DisplayName("Zeige Schulungen")]
        [Category("Anzeige-Spalten")]
        [Description("Schulungen auf ganzen Tag gesehen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteSchulungen { get; set; }


        /// <summary>
        /// This and the next flag are plain column switches for the two expected-revenue columns.
        /// </summary>
        [DisplayName("Zeige Umsatz-Erwartet nach Ist")]
        [Category("Anzeige-Spalten")]
        [Description("Umsatz mit dem planende Person rechnet, aufgeteilt nach Erfahrungswerten. (Berücksichtigt besondere Ereignisse wie Veranstaltungen, Wetterlage etc.)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUmsatzErwartetNachIst { get; set; }

        [DisplayName("Zeige Umsatz-Erwartet nach Soll")]
        [Category("Anzeige-Spalten")]
        [Description("Anteil am erwarteten Umsatz, den Verkäufer anteilsmäßig tragen sollte. (Berücksichtigt besondere Ereignisse wie Veranstaltungen, Wetterlage etc.)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUmsatzErwartetNachPraemie { get; set; }

        [DisplayName("Zeige Aufgaben")]
        [Category("Anzeige-Spalten")]
        [Description("Aufgaben die nebenbei zu erledigen sind anzeigen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteAufgabenzuteilung { get; set; }

        [DisplayName("Zeige Einteilungs-Tip")]
        [Category("Anzeige-Spalten")]
        [Description("Gibt Hinweis darauf, ob Mitarbeiter eingeteilt werden soll.\nBevorzuge Mitarbeiter mit fröhlichem Smily und blauem Hintergrund")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteEinteilungEmpfehlung { get; set; }

        [DisplayName("Zeige Zeitabgleich Soll/Ist")]
        [Category("Anzeige-Spalten")]
        [Description("Ungestempelte zeit.\nGestempelte Zeit - Planzeit")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowSpalteUngestempelteZeit { get; set; }


        /// <summary>
        /// Free-text list of status shortcut keys: commas separate columns and letters written
        /// together are summed, so "v, b, ku" gives three columns. Parsing happens outside this
        /// class, and a new instance holds null.
        /// </summary>
        [DisplayName("Zeige Status Dauer für Kürzel")]
        [Category("Anzeige-Spalten")]
        [Description("Summe der Dauer von Einteilungen mit einem bestimmten Status-Kürzel. Mehrere Statusse mit selben Kürzel werden zusammengefasst. Status-Kürzel mit Beistricht getrennt erfassen. Es können auch mehrere Tastenkürzel summiert werden, indem sie zusammen geschrieben werden.\n" +
            "zB 'v, b, ku' gibt 3 Spalten aus, wobei die dritte Spalte Einteilungen mit Status-Tastenkürzel 'k' oder 'u' summiert.")]
        public string StatusSpaltenFuerKuerzel { get; set; }

        #endregion Anzeige-Spalten



        #region Anzeige-Zeilen

        /// <summary>
        /// Row-saving flag; the rule that one row always stays visible is applied outside this
        /// class.
        /// </summary>
        [DisplayName("Zeilen sparen - Doppelte")]
        [Category("Ansicht-Zeilen")]
        [Description("Abteilungen in denen Mitarbeiter nicht eingeplant wurde, werden ausgeblendet. Eine Zeile wird aber immer angezeigt, auch wenn noch keine Einteilung erfolgte.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DoppelteZeilenWennLeerAusblenden { get; set; }


        /// <summary>
        /// Percentage threshold with no clamping;
        /// StundenblattKomprimiertAufPerspektiveStammabteilung needs exactly 100.
        /// </summary>
        [DisplayName("Zeilen sparen - Springer-Grenzwert")]
        [Category("Ansicht-Zeilen")]
        [Description("Springer werden nur angezeigt, wenn Sie über dem angegebenen Prozentwert einer Abteilung zugeordnet sind")]
        public int SpringerAusblendenBisGrenzwert { get; set; }


        [DisplayName("Spaltenüberschriften")]
        [Category("Ansicht-Zeilen")]
        [Description("Gibt an ob Spaltenüberschriften angezeigt werden sollen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowColumnHeader { get; set; }

        [DisplayName("Überschrift je Datum")]
        [Category("Ansicht-Zeilen")]
        [Description("Gibt an ob für jedes Datum eine Überschrift angezeigt werden sollen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowDatum { get; set; }

        [DisplayName("Überschrift je Filiale")]
        [Category("Ansicht-Zeilen")]
        [Description("Gibt an ob für jede Filiale eine Überschrift angezeigt werden sollen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowFiliale { get; set; }

        [DisplayName("Überschrift je Abteilung")]
        [Category("Ansicht-Zeilen")]
        [Description("Gibt an ob für jede Abteilung eine Überschrift angezeigt werden sollen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowAbteilung { get; set; }

        /// <summary>
        /// Must be true for StundenblattKomprimiertAufPerspektiveStammabteilung to return true.
        /// </summary>
        [DisplayName("Überschrift je Mitarbeiter")]
        [Category("Ansicht-Zeilen")]
        [Description("Gibt an ob für jeden Mitarbeiter eine Überschrift angezeigt werden sollen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowMitarbeiterUeberschrift { get; set; }

        /// <summary>
        /// The constructor sets this to true, so rank separator rows are on by default.
        /// </summary>
        [DisplayName("Anzeige-Rang Gruppierung")]
        [Category("Ansicht-Zeilen")]
        [Description("Gibt an ob für jeden Mitarbeiter-Anzeige-Rang eine Trennzeile angezeigt werden sollen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowAnzeigeRangWechsel { get; set; }

        [DisplayName("Summenzeile")]
        [Category("Ansicht-Zeilen")]
        [Description("Gibt an ob eine Summenzeile angezeigt werden soll")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowRowSumme { get; set; }

        /// <summary>
        /// This and the next three flags have no Description, so the grid shows no help text for
        /// them.
        /// </summary>
        [DisplayName("Zeige Umsatz Datum")]
        [Category("Ansicht-Zeilen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowUmsatzDatumEbene { get; set; }

        [DisplayName("Zeige Umsatz Filiale")]
        [Category("Ansicht-Zeilen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowUmsatzFilialEbene { get; set; }

        [DisplayName("Zeige Umsatz Abteilung")]
        [Category("Ansicht-Zeilen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowUmsatzAbteilungEbene { get; set; }

        [DisplayName("Zeige Umsatz Mitarbeiter")]
        [Category("Ansicht-Zeilen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool ShowUmsatzMitarbeiterEbene { get; set; }

        #endregion Anzeige-Zeilen

        #region Performanz

        /// <summary>
        /// Check flag in the Performanz category; the pause rules themselves are applied outside
        /// this class.
        /// </summary>
        [DisplayName("Auf Pausen prüfen")]
        [Category("Performanz")]
        [Description("Überprüft ob Pausen eingehalten werden.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool CheckForGeneugendPausen { get; set; }


        /// <summary>
        /// Listed under Infobox-Mitarbeiter in the grid, although it sits in the Performanz region.
        /// </summary>
        [DisplayName("Bearbeitungsvermerk")]
        [Category("Infobox-Mitarbeiter")]
        [Description("In Infobox den Bearbeitungsvermerk des Mitarbeiters anzeigen (siehe Mitarbeiter-Stammdaten)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool InfoboxMitarbeiterBearbeitungsvermerk { get; set; }


        [DisplayName("Aufgabengebietbeschreibung")]
        [Category("Infobox-Mitarbeiter")]
        [Description("In Infobox die Aufgabengebietbeschreibung des Mitarbeiters anzeigen (siehe Mitarbeiter-Stammdaten)")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool InfoboxMitarbeiterAufgabengebietbeschreibung { get; set; }

        #endregion Performanz

        #region Clone
        /// <summary>
        /// MemberwiseClone makes a shallow copy: value-type settings (bools, ints, decimals, the
        /// TimeSpan, enums) are copied, while the FontFamily and the string members point to the
        /// same objects as the original. The result is typed object, so callers must cast it.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        #endregion Clone

        #region ToString
        /// <summary>
        /// Returns all messages joined together, each ending in a newline; an empty string means
        /// every check passed, and nothing is thrown or changed.
        /// </summary>
        public string isValid()
        {
            string r = string.Empty;

            // One entry per print grouping, with the date grouping active whenever its page count
            // is above 0.
            var list = new List<bool>() { DruckSeitenwechselNachXDatums > 0, DruckSeitenwechselBeiAbteilung, DruckSeitenwechselBeiMitarbeiter };
            // Zero or one active grouping is allowed, e.g. DruckSeitenwechselNachXDatums = 2
            // together with DruckSeitenwechselBeiMitarbeiter = true gives two true entries and
            // adds the message.
            if (list.Where(x => x == true).Count() > 1)
                r += "Sie können nur eine Druck-Gruppierung auswählen (Datum, Mitarbeiter oder Abteilung)\n";

            // Checks that the first column still ends within the day: MinStartzeit 23.5 with a
            // 3600 s span gives 23.5 + 1.0 = 24.5 > 24 and adds the message, while exactly 24
            // passes. The message formats the hour values with ToTimeStringRoundedHHmm, an
            // extension not defined in this class.
            if (MinStartzeit + SpalteEinteilungZeitspanneDec > 24)
                r += $"Startzeit + Zeitspanne einer Spalte {(MinStartzeit + SpalteEinteilungZeitspanneDec).ToTimeStringRoundedHHmm()} > 24 . Wählen Sie kleinere Zeiteinheiten ({SpalteEinteilungZeitspanneSekunden} Sekunden = {SpalteEinteilungZeitspanneDec.ToTimeStringRoundedHHmm()}) oder eine kleinere Startzeit ({MinStartzeit.ToTimeStringRoundedHHmm()})\n";

            // An empty result is the only sign of valid settings, so callers must test for an
            // empty string and not for null.
            return r;
        }


        #endregion ToString
    }
}
