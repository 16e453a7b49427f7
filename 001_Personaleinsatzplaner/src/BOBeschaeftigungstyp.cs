/*
 * Holds one employment type's settings: break tiers, night-work bounds, hour caps per day, week,
 * month and year, rest times, averaging-period (DZ) parameters and overtime thresholds. Each
 * property carries attributes for editing in a property grid. Computed members derive further
 * values from the stored ones: the Ist* flags match Bezeichnung against the public static marker
 * strings, the travel caps raise MaxStundenProTag, and the DZ helpers convert limits and locate
 * periods. isEigenschaftenKomplett collects consistency messages, and
 * MaxStundenProTagUeberschritten tests a day's entries against the caps. GUIErstelleStandardwerte
 * and the StandardVorlage_* factories seed default types, and Zusammenfuehren with
 * StatusZusammenfuehrenMit move employees to another type before deleting this one.
 */
using Personaleinsatzplaner.Enumeration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using Tools.Time;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Employment type record stored in table tbl_stamm_beschaeftigungstyp and held in
    /// datenZentrum.Beschaeftigungstypen. Most numeric limits treat 0 as disabled, and both the
    /// validation and the computed properties read them under that rule. Sorting goes through
    /// CompareTo, by Bezeichnung and then ID.
    /// </summary>
    [Category("Was")]
    [BeiProgrammstartLaden]
    [TypeConverter(typeof(DatenbankKlassenConverter<BOBeschaeftigungstyp>))]
    [TypeDescriptionProvider(typeof(Presentation.Helper.MyTypeDescriptionProvider))]
    public class BOBeschaeftigungstyp : datenbankKlasse_Stammdaten1, IComparable<BOBeschaeftigungstyp>, Interface.IDatenfeldAktiv, Interface.IDatenfeldBezeichnung, Interface.IStammdatenEintragPflicht, BusinessModell.Interfaces.IPauseneinstellungen
    {
        /// <summary>
        /// Marker name for the under-16 youth type. IstMinderjaehrigJung looks for it as a
        /// substring of Bezeichnung after lowercasing and removing spaces, and
        /// StandardVorlage_MinderjaehrigJung writes it as the Bezeichnung. The field is public,
        /// static and writable, so changing it changes the match for every instance, and records
        /// whose stored Bezeichnung holds the old text would stop matching.
        /// </summary>
        public static string IstMinderjaehrigJungString = "Jugend < 16 § 2";
        /// <summary>
        /// Marker for the 16–17 youth type. IstMinderjaehrigAlt matches it the same normalised
        /// substring way, and StandardVorlage_MinderjaehrigAlt uses it as the name.
        /// </summary>
        public static string IstMinderjaehrigAltString = "Jugend 16-17 § 2";
        /// <summary>
        /// Marker for the parental part-time type. Unlike the two youth markers, IstElternteilzeit
        /// compares it with Bezeichnung by exact, case-sensitive equality, so extra text or
        /// different spacing in the name breaks the match.
        /// </summary>
        public static string IstElternteilzeitString = "Elternteilzeit § Ö";
        /// <summary>
        /// Exact-match marker read by IstLehrlingVolljaehrig.
        /// </summary>
        public static string IstLehrlingVolljaehrigString = "Lehre >= 18 § BAG";
        /// <summary>
        /// Exact-match marker for the expecting-mother type, read by MSchGWerdendeMutter. When it
        /// or the nursing marker matches, isEigenschaftenKomplett adds extra hour and night checks.
        /// </summary>
        public static string MSchGWerdendeMutterString = "Mutter werdend § MSchG";
        /// <summary>
        /// Exact-match marker for the nursing-mother type, read by MSchGStillendeMutter and written
        /// by StandardVorlage_StillendeMutter.
        /// </summary>
        public static string MSchGStillendeMutterString = "Mutter stillend § MSchG";

        /// <summary>
        /// Leaves every value at its type default (0, false, null), so Bezeichnung is null until
        /// set. StandardWerteVorausfuellen or the templates fill the values in.
        /// </summary>
        public BOBeschaeftigungstyp() : base() { }

        /// <summary>
        /// Overrides ID only to attach grid attributes. The storage stays in the base class, and
        /// the grid shows the value read-only.
        /// </summary>
        [Category("10 Basisinformation")]
        [DisplayName("Nummer")]
        [Description("Automatisch vergeben. Kann nicht geändert werden.")]
        [ReadOnly(true)]
        public override int ID { get => base.ID; set => base.ID = value; }

        /// <summary>
        /// Free multi-line note edited with the multiline string editor. StandardWerteVorausfuellen
        /// resets it to an empty string for new records.
        /// </summary>
        [Category("70 Anmerkungen")]
        [DisplayName("71 Bearbeitungsvermerk")]
        [Description("Empfehlung: notieren Sie hier Quellen der Rechtsgrundlage (Gesetz, Tarif-/Kollektivverträge, Betriebsvereinbarungen, Einzelvereinbarungen)")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Bearbeitungsvermerk { get; set; }

        /// <summary>
        /// Hours of work after which the long break applies, in decimal hours within 0..24.
        /// isEigenschaftenKomplett requires it to be 0 or nonzero together with DauerLangePause,
        /// and strictly below SehrLangePauseAbStd when that is set.
        /// </summary>
        [DisplayName("Lange Pause ab")]
        [Category("40 Pausen")]
        [System.ComponentModel.Description("Ab wie vielen Stunden muss Pause lange sein? Kann auch aufgeteilt werden.\nSiehe Deutschland: § 4 ArbZG, § 11 JArbSchG; Österreich: § 11 AZG, § 15 KJBG\n0 = inaktiv.")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Range(0, 24, ErrorMessage = "Muss im Bereich [0...24] liegen")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal LangePauseAbStd { get; set; }

        /// <summary>
        /// Length of the long break in decimal hours; the templates use 0, 0.5, 0.75 and 1. When
        /// nonzero it must not exceed DauerSehrLangePause (if set) and must be at least
        /// DauerKurzePause.
        /// </summary>
        [DisplayName("Lange Pause")]
        [Category("40 Pausen")]
        [System.ComponentModel.Description("Wie viele Minuten muss lange Pause in Summe dauern? Kann auch aufgeteilt werden.\nSiehe Deutschland: § 4 ArbZG, § 11 JArbSchG; Österreich: § 11 AZG, § 15 KJBG\n0 = inaktiv.")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Range(0, 24, ErrorMessage = "Muss im Bereich [0...24] liegen")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal DauerLangePause { get; set; }


        /// <summary>
        /// Length of the short break. It pairs with KurzePauseAbStd, so both must be zero (short
        /// break off) or both nonzero. Every template and the prefill use 0.5.
        /// </summary>
        [DisplayName("Kurze Pause")]
        [Category("40 Pausen")]
        [System.ComponentModel.Description("Wie viele Minuten muss kurze Pause in Summe dauern? Kann auch aufgeteilt sein.\nSiehe Deutschland: § 4 ArbZG, § 11 JArbSchG; Österreich: § 11 AZG, § 15 KJBG\n0 = inaktiv.")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Range(0, 24, ErrorMessage = "Muss im Bereich [0...24] liegen")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal DauerKurzePause { get; set; }

        /// <summary>
        /// Hours after which the short break applies. When set, it must lie strictly below each
        /// long or very long threshold that is set. Example: 6 with LangePauseAbStd 9 passes, while
        /// 6 with 6 is reported.
        /// </summary>
        [DisplayName("Kurze Pause ab")]
        [Category("40 Pausen")]
        [System.ComponentModel.Description("Ab wie vielen Stunden muss Pause gemacht werden? Kann auch aufgeteilt werden.\nSiehe Deutschland: § 4 ArbZG, § 11 JArbSchG; Österreich: § 11 AZG, § 15 KJBG\n0 = inaktiv.")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Range(0, 24, ErrorMessage = "Muss im Bereich [0...24] liegen")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal KurzePauseAbStd { get; set; }

        /// <summary>
        /// Threshold for the very long break, the top one of the three tiers. Validation checks
        /// that it pairs with DauerSehrLangePause and sits above the lower thresholds. No template
        /// sets it, so the seeded types keep it at 0.
        /// </summary>
        [DisplayName("Sehr lange Pause ab")]
        [Category("40 Pausen")]
        [System.ComponentModel.Description("Ab wie vielen Stunden muss sehr lange Pause sein? Kann auch aufgeteilt werden.\nSiehe Deutschland: § 4 ArbZG, § 11 JArbSchG; Österreich: § 11 AZG, § 15 KJBG\n0 = inaktiv.")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Range(0, 24, ErrorMessage = "Muss im Bereich [0...24] liegen")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal SehrLangePauseAbStd { get; set; }

        /// <summary>
        /// Length of the very long break. When nonzero, it is an upper bound for the other two
        /// break lengths in isEigenschaftenKomplett.
        /// </summary>
        [DisplayName("Sehr lange Pause")]
        [Category("40 Pausen")]
        [System.ComponentModel.Description("Wie viele Minuten muss sehr lange Pause in Summe dauern? Kann auch aufgeteilt werden.\nSiehe Deutschland: § 4 ArbZG, § 11 JArbSchG; Österreich: § 11 AZG, § 15 KJBG\n0 = inaktiv.")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Range(0, 24, ErrorMessage = "Muss im Bereich [0...24] liegen")]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal DauerSehrLangePause { get; set; }

        /// <summary>
        /// Prefilled true by StandardWerteVorausfuellen. Standard AT is the only seeded type with
        /// false.
        /// </summary>
        [Category("40 Pausen")]
        [DisplayName("Lange Pause Abstand verpflichtend")]
        [Description("Muss Pause spätestens zu Beginn des Pausenanspruchs eingelegt werden?\nSiehe: Deutschland: ArbZG §4; Österreich:AZG §11, Achtung Kollektivvertrag teilweise restriktiver!")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool LangePauseAbstandVerpflichtend { get; set; }

        /// <summary>
        /// Prefilled true. Standard AT, Jugend AT and both Minderjaehrig templates seed it false.
        /// </summary>
        [Category("40 Pausen")]
        [DisplayName("Kurze Pause Abstand verpflichtend")]
        [Description("Muss Pause spätestens zu Beginn des Pausenanspruchs eingelegt werden?\nSiehe: Deutschland: ArbZG §4; Österreich:AZG §11, Achtung Kollektivvertrag teilweise restriktiver!")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool KurzePauseAbstandVerpflichtend { get; set; }

        /// <summary>
        /// True in the youth, parental and mother templates. False in the standard, marginal and
        /// management types and in the prefill.
        /// </summary>
        [DisplayName("Nichtleistung = Pause")]
        [Category("40 Pausen")]
        [System.ComponentModel.Description("Sollen bezahlte Nichtleistungs-Stunden wie Arzt oder Schulung wie Pause gezählt werden?")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool NichtleistungAlsPauseZaehlen { get; set; }



        /// <summary>
        /// Evening start of the night-work ban, in decimal hours. Validation keeps it within 0..24
        /// and not below FruehesterStart. The prefill and the standard types use 24; the minor and
        /// mother templates use 20.
        /// </summary>
        [Category("50 Stunden-Grenzen-Arbeitsrecht")]
        [DisplayName("Nachtarbeitsverbot Start")]
        [Description("Beginn des Nachtarbeitsverbots am Abend. Siehe zB Deutschland: § 14 JArbSchG; Österreich: §17 KJBG")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal SpaetesterStop { get; set; }

        /// <summary>
        /// Morning end of the night-work ban. It is 0 in the prefill and the standard types and 6
        /// for minors and mothers. With 6 and 20 the ban spans 20:00 to 06:00, the window the
        /// mother check in isEigenschaftenKomplett requires at least.
        /// </summary>
        [Category("50 Stunden-Grenzen-Arbeitsrecht")]
        [DisplayName("Nachtarbeitsverbot Stop")]
        [Description("Ende des Nachtarbeitsverbots am Morgen. Siehe zB Deutschland: § 14 JArbSchG; Österreich: §17 KJBG")]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        public decimal FruehesterStart { get; set; }


        /// <summary>
        /// Hidden from the grid. True when either bound passes IsBetweenEE(0, 24). The prefill pair
        /// 0 and 24 sits exactly on those endpoints, while the 6/20 pairs of the templates lie
        /// between them. The mother check requires this property to be true.
        /// </summary>
        [Browsable(false)]
        public bool HasNachtarbeitsverbot
        {
            get
            {
                return SpaetesterStop.IsBetweenEE(0, 24) || FruehesterStart.IsBetweenEE(0, 24);
            }
        }

        /// <summary>
        /// Substring match after both sides are lowercased and stripped of spaces, so a name like
        /// 'jugend&lt;16 §2 Filiale' matches 'Jugend &lt; 16 § 2'. Bezeichnung must not be null
        /// here, because ToLower is called on it.
        /// </summary>
        [Browsable(false)]
        public bool IstMinderjaehrigJung
        {
            get
            {
                return Bezeichnung.ToLower().Replace(" ", "").Contains(IstMinderjaehrigJungString.ToLower().Replace(" ", ""));
            }
        }
        /// <summary>
        /// Uses the same normalised substring test against the 16–17 marker. Neither marker
        /// contains the other, so a name matches both only if it includes both texts.
        /// </summary>
        [Browsable(false)]
        public bool IstMinderjaehrigAlt
        {
            get
            {
                return Bezeichnung.ToLower().Replace(" ", "").Contains(IstMinderjaehrigAltString.ToLower().Replace(" ", ""));
            }
        }
        /// <summary>
        /// Exact equality; a null Bezeichnung simply yields false.
        /// </summary>
        [Browsable(false)]
        public bool IstElternteilzeit
        {
            get
            {
                return Bezeichnung == IstElternteilzeitString;
            }
        }
        /// <summary>
        /// Exact equality with the adult-apprentice marker; null yields false.
        /// </summary>
        [Browsable(false)]
        public bool IstLehrlingVolljaehrig
        {
            get
            {
                return Bezeichnung == IstLehrlingVolljaehrigString;
            }
        }

        /// <summary>
        /// Exact match. Together with MSchGStillendeMutter it switches on the MSchG checks in
        /// isEigenschaftenKomplett.
        /// </summary>
        [Browsable(false)]
        public bool MSchGWerdendeMutter
        {
            get
            {
                return Bezeichnung == MSchGWerdendeMutterString;
            }
        }

        /// <summary>
        /// Exact match with the nursing-mother marker.
        /// </summary>
        [Browsable(false)]
        public bool MSchGStillendeMutter
        {
            get
            {
                return Bezeichnung == MSchGStillendeMutterString;
            }
        }

        /// <summary>
        /// Read-only and derived: true as soon as MaxStundenProTag or MaxStundenProWoche is above
        /// 0. For example, caps of 10 and 0 give true, and 0 and 0 give false. The property is
        /// tagged with CountryCodes.AT.
        /// </summary>
        [Category("80 Österreich Sonderheiten")]
        [Country(CountryCodes.AT)]
        [DisplayName("Unterliegt Arbeitszeitrecht")]
        [Description("Voraussetzung: Es gibt keine max. Std/Tag oder Woche.")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool UnterliegtArbeitszeitrecht
        {
            get
            {
                return MaxStundenProTag > 0 || MaxStundenProWoche > 0;
            }
        }

        /// <summary>
        /// Daily cap in hours; 0 disables it. MaxStundenProTagUeberschritten returns null at once
        /// when it is 0, and both travel caps are derived from it.
        /// </summary>
        [Category("50 Stunden-Grenzen-Arbeitsrecht")]
        [DisplayName("Max. Stunden/Tag")]
        [Description(@"0 = deaktiviert
Nur Leistungsstunden gezählt.
Österreich: AZG § 9(1), 8(1), 8(2)
Österreich Jugend: § 11 KJBG
Deutschland: § 3 ArbZG
Deutschland Jugend: § 8 JArbSchG
Wird die Schwelle überschritten, wird Warnung bei Plausibilitätsprüfung gezeigt; ")]
        public decimal MaxStundenProTag { get; set; }

        /// <summary>
        /// Daily cap on days with active travel. It equals MaxStundenProTag except when the server
        /// config reports Austria and the cap is exactly 10, in which case it is 12. For example, 8
        /// stays 8 anywhere, and 10 stays 10 outside Austria.
        /// </summary>
        [Category("80 Österreich Sonderheiten")]
        [Country(CountryCodes.AT)]
        [DisplayName("Max. Stunden/Tag Reise Aktiv")]
        [Description(@"0 = deaktiviert
Österreich: § 20b AZG
Österreich Jugend: § 11 (3a) KJBG (Achtung auf Unterscheidung Aktiv/Passiv)
Greift nur wenn Max. Std. / Tag = 10 --> an Reisetag erhöt auf 12.
Voraussetzung: Es gibt einen richtig benannten Status für Reisezeit Aktiv.
Wird die Schwelle überschritten, wird Warnung bei Plausibilitätsprüfung gezeigt.")]
        public decimal MaxStundenProTag2InklReiseAktiv
        {
            get
            {
                if (!Program.ConfigServer.IstOesterreich ||
                    MaxStundenProTag != 10)
                {
                    return MaxStundenProTag;
                }
                return 12;
            }
        }

        /// <summary>
        /// Follows the same rule as the active-travel cap but is raised to 24.
        /// MaxStundenProTagUeberschritten compares normal time plus both kinds of travel time
        /// against this cap.
        /// </summary>
        [Category("80 Österreich Sonderheiten")]
        [Country(CountryCodes.AT)]
        [DisplayName("Max. Stunden/Tag Reise Passiv")]
        [Description(@"0 = deaktiviert
Österreich: § 20b AZG
Österreich Jugend: § 11 (3a) KJBG (Achtung auf möglicherweise komplizierte Überstundenvergütung)
Greift nur wenn Max. Std. / Tag = 10 --> an Reisetag erhöt auf 24.
Voraussetzung: Es gibt einen richtig benannten Status für Reisezeit Passiv.
Wird die Schwelle überschritten, wird Warnung bei Plausibilitätsprüfung gezeigt.")]
        public decimal MaxStundenProTag3InklReisePassiv
        {
            get
            {
                if (!Program.ConfigServer.IstOesterreich ||
                    MaxStundenProTag != 10)
                {
                    return MaxStundenProTag;
                }
                return 24;
            }
        }

        /// <summary>
        /// Minimum daily rest in hours; 0 disables it. The templates use 8, 11 or 12. No check in
        /// this class relates it to RuhezeitTaeglichStandard.
        /// </summary>
        [Category("50 Stunden-Grenzen-Arbeitsrecht")]
        [DisplayName("Ruhezeit täglich minimal")]
        [Description("0 = deaktiviert\nSiehe Österreich: § 12 AZG, § 16 KJBG; Deutschland: § 7 ArbZG; § 13 JArbSchG")]
        public decimal RuhezeitTaeglichMinimal { get; set; }

        /// <summary>
        /// Regular daily rest in hours; 0 disables it. The prefill sets 11.
        /// </summary>
        [Category("50 Stunden-Grenzen-Arbeitsrecht")]
        [DisplayName("Ruhezeit täglich regulär")]
        [Description("0 = deaktiviert\nSiehe Österreich: § 12 AZG; Deutschland: § 5 ArbZG")]
        public decimal RuhezeitTaeglichStandard { get; set; }

        /// <summary>
        /// Weekly rest in hours; 0 disables it. The seeded types use 0, 24, 36, 43 or 48.
        /// </summary>
        [Category("50 Stunden-Grenzen-Arbeitsrecht")]
        [DisplayName("Ruhezeit wöchentlich")]
        [Description("0 = deaktiviert\nSiehe Österreich: § 12 AZG, § 19 KJBG")]
        public decimal RuhezeitWoechentlich { get; set; }

        /// <summary>
        /// Checks one set of hour entries against the daily caps. It returns null when the cap is
        /// disabled or not exceeded. Otherwise it returns a one-entry dictionary whose key is the
        /// cap minus the counted hours (so an excess appears as a negative number) and whose value
        /// is the message. Entries are summed into three buckets by status: active travel, passive
        /// travel, and everything else. eL must not be null.
        /// </summary>
        public System.Collections.Generic.Dictionary<decimal, string> MaxStundenProTagUeberschritten(System.Collections.Generic.IEnumerable<BOEinteilungMitarbeiterStunde> eL, bool nurLeistungszeit)
        {
            // A cap of 0 means there is no daily limit, so nothing is summed.
            if (MaxStundenProTag == 0)
            {
                return null;
            }

            decimal normalzeit = 0;
            decimal reisezeitAktiv = 0;
            decimal reisezeitPassiv = 0;
            foreach (var z in eL)
            {
                // With nurLeistungszeit set, entries whose status is not Leistungszeit are skipped
                // before bucketing, and that includes travel entries.
                if (nurLeistungszeit && !z.Status.Leistungszeit)
                {
                    continue;
                }
                // Active travel is tested before passive travel, so an entry flagged as both
                // counts as active only.
                if (z.Status.IstReisezeitAktiv)
                {
                    reisezeitAktiv += z.StundenDauer;
                }
                else if (z.Status.IstReisezeitPassiv)
                {
                    reisezeitPassiv += z.StundenDauer;
                }
                else
                {
                    normalzeit += z.StundenDauer;
                }
            }

            // Normal hours are checked against the plain cap first, and this result takes
            // precedence over any travel result. Example: with cap 10 and 11 normal hours, the key
            // is -1 and the message is 'Zu viele Stunden. 11/10'.
            if (normalzeit > MaxStundenProTag)
            {
                return new Dictionary<decimal, string>() { { MaxStundenProTag - normalzeit, string.Format("Zu viele Stunden. {0}/{1}", normalzeit, MaxStundenProTag) } };
            }
            // The travel caps are consulted only when the day contains travel time.
            if (reisezeitAktiv > 0 ||
                reisezeitPassiv > 0)
            {
                // Compares normal time plus active travel with the active-travel cap. In Austria
                // with cap 10, normal 9 plus active 2 gives 11, which is within 12 and passes.
                // Elsewhere the cap stays 10, so the key becomes -1.
                if (normalzeit + reisezeitAktiv > MaxStundenProTag2InklReiseAktiv)
                {
                    decimal abzug = MaxStundenProTag2InklReiseAktiv - (normalzeit + reisezeitAktiv);
                    return new Dictionary<decimal, string>() { { abzug, string.Format("Zu viele Stunden. {0}/{1} + aktive Reisezeit {2} -> {3}/{4}", normalzeit, MaxStundenProTag, reisezeitAktiv, (normalzeit + reisezeitAktiv), MaxStundenProTag2InklReiseAktiv) } };
                }
                // Compares all three buckets with the passive-travel cap. Continuing the Austrian
                // example, 5 hours of passive travel makes 16, which is within 24, so the method
                // returns null.
                if (normalzeit + reisezeitAktiv + reisezeitPassiv > MaxStundenProTag3InklReisePassiv)
                {
                    decimal abzug = MaxStundenProTag3InklReisePassiv - (normalzeit + reisezeitAktiv + reisezeitPassiv);
                    return new Dictionary<decimal, string>() { { abzug, string.Format("Zu viele Stunden. {0}/{1} + aktive Reisezeit {2} + passive Reisezeit {3} -> {4}/{5}", normalzeit, MaxStundenProTag, reisezeitAktiv, reisezeitPassiv, (normalzeit + reisezeitAktiv + reisezeitPassiv), MaxStundenProTag3InklReisePassiv) } };
                }
            }
            // No cap was exceeded.
            return null;
        }

        /// <summary>
        /// Weekly cap; 0 disables it. It also feeds UnterliegtArbeitszeitrecht and the 40-hour
        /// check for mothers.
        /// </summary>
        [DisplayName("Max. Stunden/Woche")]
        [Category("50 Stunden-Grenzen-Arbeitsrecht")]
        [Description(@"0 = deaktiviert
Nur Leistungsstunden gezählt.
Österreich: AZG § 9(1), § 7(1), § 9(4)
Österreich Jugend: § 11 KJBG
Deutschland Jugend: § 8(1) JArbSchG
Wird die Schwelle überschritten, wird Warnung bei Plausibilitätsprüfung gezeigt")]
        public decimal MaxStundenProWoche { get; set; }

        /// <summary>
        /// Monthly cap; 0 disables it. It is stored separately from MaxStundenProMonatImSchnitt,
        /// which is derived from the yearly cap.
        /// </summary>
        [DisplayName("Max. Stunden/Monat")]
        [Category("51 Stunden-Grenzen-Abgabenrecht")]
        [Description(@"0 = deaktiviert
Alle angerechnete Stunden gezählt inkl. Zuschläge soweit bereits berechnet.
Deutschland: Minijob (zB 45 Std * 1,5 Überschreitung in einzelnen Monaten)
Wird die Schwelle überschritten, wird Warnung bei Plausibilitätsprüfung gezeigt
https://www.minijob-zentrale.de, http://www.bmas.de")]
        public decimal MaxStundenProMonat { get; set; }

        /// <summary>
        /// Yearly cap. It is the stored value behind MaxStundenProMonatImSchnitt.
        /// </summary>
        [DisplayName("Max. Stunden/Jahr")]
        [Category("51 Stunden-Grenzen-Abgabenrecht")]
        [Description(@"0 = deaktiviert
Alle angerechnete Stunden gezählt inkl. Zuschläge soweit bereits berechnet.
Deutschland: Minijob (zB 45 Std * 12 Monate)
Wird die Schwelle überschritten, wird Warnung bei Plausibilitätsprüfung gezeigt
https://www.minijob-zentrale.de, http://www.bmas.de")]
        public decimal MaxStundenProJahr { get; set; }

        /// <summary>
        /// Computed view of MaxStundenProJahr with no storage of its own. Reading divides by 12 and
        /// applies RoundTo2Digits; writing multiplies by 12. For example, entering 45 stores 540,
        /// and 540 reads back as 45. A yearly 100 reads as 100/12 passed through RoundTo2Digits, so
        /// writing the shown value back may not restore 100 exactly.
        /// </summary>
        [DisplayName("Max. Ø Stunden/Monat ")]
        [Category("51 Stunden-Grenzen-Abgabenrecht")]
        [Description(@"0 = deaktiviert
Alle angerechnete Stunden gezählt inkl. Zuschläge soweit bereits berechnet.
Deutschland: Minijob (zB 45 Std)
https://www.minijob-zentrale.de, http://www.bmas.de")]
        public decimal MaxStundenProMonatImSchnitt
        {
            get
            {
                return (MaxStundenProJahr / 12).RoundTo2Digits();
            }
            set
            {
                MaxStundenProJahr = value * 12;
            }
        }

        /// <summary>
        /// Daily normal-hour limit for overtime; 0 disables it. Validation requires 0 &lt;= value
        /// &lt; 24, and the minor, parental and mother templates use 9.
        /// </summary>
        [Category("60 Überstunden")]
        [Description(@"0 = deaktiviert
Österreich: Siehe Normalstunden: AZG § 3(1), 4(1), 4(4), 4(8), 4b(4), 6(1).
")]
        [DisplayName("63 Max Normalstunden / Tag")]
        public decimal TagzuschlagAbStunden { get; set; }

        /// <summary>
        /// Weekly counterpart of the daily limit, validated to 0 &lt;= value &lt; 168 (7 × 24). The
        /// templates use 44 or 0.
        /// </summary>
        [Category("60 Überstunden")]
        [Description(@"0 = deaktiviert
Österreich: Siehe Normalstunden: AZG § 3(1), 4(4).
")]
        [DisplayName("64 Max Normalstunden / Woche")]
        public decimal WochenzuschlagAbStunden { get; set; }

        /// <summary>
        /// Normal-hour limit for the whole averaging period. It is the stored value behind
        /// DZZuschlagAbStundenAvgProWoche. RefreshProperties.All makes the grid re-read all
        /// properties after an edit, so the weekly average shown follows along. When any DZ field
        /// is set, it is validated to 0..8784 inclusive.
        /// </summary>
        [Category("60 Überstunden - DurchrechnungsZeitraum")]
        [Description(@"Bezieht sich auf geleistete Arbeitsstunden im Zeitraum ohne jene Stunden, die bereits als Überstunde zählen (zB wegen Überschreitung der Tages-/oder Wochenstunden-Grenze)
0 = deaktiviert
Österreich: Siehe AZG § 4 und je nach Kollektivvertrag, können Normalstunden in einzelnen Wochen erhöht werden, ohne dass Überstunden anfallen, wenn innerhalb Zeitraum ein Ausgleich erfolgt.
")]
        [DisplayName("65.1 Max Normalstunden / DZ")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal DZZuschlagAbStunden { get; set; }

        /// <summary>
        /// Converts between the period limit and an average per week, using 4.348125 weeks per
        /// month multiplied by DZAnzahlMonate. Example: 12 months give a factor of 52.1775. A
        /// period limit of 2080 then reads as about 39.86, and entering 40 stores 2087.1.
        /// </summary>
        [Category("60 Überstunden - DurchrechnungsZeitraum")]
        [Description("Umrechnungsfeld für 'Max Normalstunden / DZ'")]
        [DisplayName("65.2 Ø Max Normalstunden / Woche")]
        [RefreshProperties(RefreshProperties.All)]
        public decimal DZZuschlagAbStundenAvgProWoche
        {
            //http://www.aktualisiert.com/statistik/durchschnittliche%20anzahl%20der%20tage,%20woche,%20monat,%20jahr.html = 4.348125
            get
            {
                // The factor is 0 whenever DZAnzahlMonate is 0, that is, when averaging is off.
                var monatsFaktor = DZAnzahlMonate * 4.348125M;

                // Guards the division; with no period, the average reads as 0.
                if (monatsFaktor > 0)
                {
                    return (DZZuschlagAbStunden / monatsFaktor).RoundTo2Digits();
                }

                return 0;
            }
            set
            {
                // The setter has no guard. With DZAnzahlMonate at 0 the factor is 0, so any
                // average entered stores 0 as the period limit. Set DZAnzahlMonate before entering
                // the average.
                var monatsFaktor = DZAnzahlMonate * 4.348125M;
                DZZuschlagAbStunden = (monatsFaktor * value).RoundTo2Digits();
            }
        }

        /// <summary>
        /// Boolean DZ option. RefreshProperties.All makes the grid refresh the other properties
        /// when it changes.
        /// </summary>
        [Category("60 Überstunden - DurchrechnungsZeitraum")]
        [Description(@"Aliquotieren auf aktive Arbeitsvereinbarungen im Zeitraum. zB Wenn es im Zeitraum nur für 50% der Tage eine aktive Arbeitsvereinbarung gibt, dann wird die Grenze um 50% zugunsten des Mitarbeiters herunter gesetzt.")]
        [DisplayName("65.3 Auf Beschäftigungszeit aliquotieren")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DZZuschlagAbStundenAliquotAV { get; set; }

        /// <summary>
        /// Cannot be combined with UeberstudenAuchFuerNichtleistung: isEigenschaftenKomplett
        /// reports a conflict when both are true.
        /// </summary>
        [Category("60 Überstunden - DurchrechnungsZeitraum")]
        [Description(@"Aliquotieren auf Tage ohne Nichtleistungsansprüche (Wenn ein ganzer Tag als bezahlte Nichtleistung eingeplant ist (zB Urlaub, Feiertag, Krank) und nicht gearbeitet wird, reduziert sich Zuschlag-Grenze anteilig). zB Wenn im Zeitraum laut Arbeitsvereinbarung an 100 Tagen Stunden hinterlegt sind und davon an 50 Tagen Urlaub genommen wird, dann wird die Grenze um 50% zugunsten des Mitarbeiters herunter gesetzt.")]
        [DisplayName("65.4 Nichtleistungstage überspringen")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool DZZuschlagAbStundenAliquotNL { get; set; }

        /// <summary>
        /// First month of the averaging period: 1..12, or 0 when the whole DZ block is off.
        /// Validation also requires it not to exceed DZAnzahlMonate, so 3-month periods may start
        /// only in month 1, 2 or 3.
        /// </summary>
        [Category("60 Überstunden - DurchrechnungsZeitraum")]
        [DisplayName("66 DZ Startmonat")]
        [Description(@"1 = Standard
0 = deaktiviert
Österreich: Je nach Kollektivvertrag, können Normalstunden in einzelnen Wochen erhöht werden, ohne dass Überstunden anfallen, wenn innerhalb Zeitraum ein Ausgleich erfolgt.
Stunden können eventuell mit oder ohne Zuschläge ausbezahlt oder übertragen werden, siehe Österreich: § 4(7) AZG,  § 6(1) AZG")]
        public int DZStartMonat1 { get; set; }

        /// <summary>
        /// Period length in months; 0 switches averaging off through DurchrechnungszeitraumAktiv.
        /// Validation accepts only divisors of 12 (1, 2, 3, 4, 6 and 12). GetDurchrechnungszeitraum
        /// relies on this when it splits the year into 12 / DZAnzahlMonate blocks.
        /// </summary>
        [Category("60 Überstunden - DurchrechnungsZeitraum")]
        [DisplayName("67 DZ Monate")]
        [Description(@"12 = Standard
0 = deaktiviert
Österreich: Je nach Kollektivvertrag, können Normalstunden in einzelnen Wochen erhöht werden, ohne dass Überstunden anfallen, wenn innerhalb Zeitraum ein Ausgleich erfolgt.
Stunden können eventuell mit oder ohne Zuschläge ausbezahlt oder übertragen werden, siehe Österreich: § 4(7) AZG,  § 6(1) AZG")]
        public int DZAnzahlMonate { get; set; }

        /// <summary>
        /// Read-only in the grid. Whenever it is true, isEigenschaftenKomplett adds a message, plus
        /// a second one if DZZuschlagAbStundenAliquotNL is also true.
        /// </summary>
        [ReadOnly(true)]
        [Category("60 Überstunden")]
        [Description(@"Zählt Nichtleistungszeit beim Erreichen von Zeitgrenzen mit?
Beispiel1: 6 Stunden beim Arzt, dann 6 Stunden in der Arbeit - fallen Tag-Überstunden an, oder nicht?
Beispiel2: Mo-Fr je 8 Stunden gearbeitet, dann am Sa krank - fallen Wochen-Überstunden an, oder nicht?")]
        [DisplayName("61 Nichtleistung mitzählen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool UeberstudenAuchFuerNichtleistung { get; set; }

        /// <summary>
        /// Surcharge factor from which an hour counts as overtime. 0 disables it; any other value
        /// must pass IsBetweenII(1, 9).
        /// </summary>
        [Category("60 Überstunden")]
        [Description(@"Zählen Stunden mit hohen Zuschlägen (aufgrund der Lagerung) automatisch als Überstunde?
Beispiel: 2 Stunden in Nacht gearbeit mit 100 % Zuschlag - zählen diese 2 Stunden als Normalstunden oder Überstunden?
Österreich: Je nach Kollektivvertrag kann zB jede Stunde mit Zuschlagfaktor >= 1,5 als Überstunde zählen (KV Handel --> VII. Mehrarbeit --> 2 Absatz)
")]
        [DisplayName("62 Überstunde ab (inkl) Faktor")]
        public decimal UeberstundeAbZuschlagsfaktor { get; set; }

        /// <summary>
        /// Depends only on DZAnzahlMonate; DZStartMonat1 and DZZuschlagAbStunden do not switch it
        /// on.
        /// </summary>
        [Browsable(false)]
        public bool DurchrechnungszeitraumAktiv
        {
            get
            {
                return DZAnzahlMonate != 0;
            }
        }

        /// <summary>
        /// Returns the averaging period containing date d, or null when averaging is off. It walks
        /// the candidate start months DZStartMonat1, DZStartMonat1 + DZAnzahlMonate, and so on,
        /// keeping the last one not after d's month. The period then ends one day before that start
        /// plus DZAnzahlMonate months.
        /// </summary>
        public TimePeriod GetDurchrechnungszeitraum(DateTime d)
        {
            if (!DurchrechnungszeitraumAktiv)
            {
                return null;
            }

            // Number of periods per year. With validated input, 12 divides evenly; for example, 3
            // months gives 4.
            int teiler = 12 / DZAnzahlMonate;
            int teilerStart = 0;
            // Example: start month 1, length 3, d in August. Candidates 1, 4 and 7 qualify and 10
            // does not, so teilerStart ends at 7.
            for (int i = 0; i < teiler; i++)
            {
                int mLocal = DZStartMonat1 + (i * DZAnzahlMonate);
                // If d's month lies before DZStartMonat1, no candidate qualifies, so the last
                // candidate is taken instead. For example, start 2, length 3 and d in January
                // yield 11, the last block of the cycle.
                if (mLocal <= d.Month || (i == (teiler - 1) && teilerStart == 0))
                {
                    teilerStart = mLocal;
                }
            }
            // GetSameOrPreviousCompareable receives the chosen month and day 1, and its result
            // becomes the period start.
            DateTime start = d.GetSameOrPreviousCompareable(teilerStart, 1);
            // The end date is inclusive: start plus DZAnzahlMonate months minus one day. A start
            // of 1 July with 3 months ends on 30 September.
            return new TimePeriod(start, start.AddMonths(DZAnzahlMonate).AddDays(-1));
        }

        /// <summary>
        /// When true, employees of this type take part in batch holiday assignment. Every template
        /// and the prefill set it true.
        /// </summary>
        [Category("30 Feiertage")]
        [Description("Gibt an ob bei Stapel-Feiertagzuweisung Mitarbeiter berücksichtigt werden soll")]
        [DisplayName("Feiertage eintragen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool Feiertagsanspruch { get; set; }

        /// <summary>
        /// Hidden from the grid by Browsable(false), although it keeps its grid attributes. No
        /// template sets it.
        /// </summary>
        [Category("20 Stundenkonto")]
        [Description("[Nicht empfohlen] Gibt an ob beim Monatsübertrag ein Korrekturvorschlag gemacht werden soll (+/-), der Saldo auf 0 setzt.")]
        [DisplayName("Pauschal 0 per Monatsende")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [Browsable(false)]
        public bool Ueberstundenpauschaliert { get; set; }

        /// <summary>
        /// Billing mode. Geschäftsführung is the only seeded type using Kontoausgleich; all others
        /// use Arbeitsvereinbarung. RefreshProperties.All refreshes the grid after a change.
        /// </summary>
        [Category("20 Stundenkonto")]
        [DisplayName("Abrechnungs-Modus")]
        [Description(@"Arbeitsvereinbarung (Standard): Normalarbeitszeit oder fixe Monatstunden
Kontoausgleich: zB für fallweise Beschäftigung ohne Stundenkonto oder kein genaues Stundenkonto das regelmäßig auf 0 zurückgesetzt werden soll (zB Geschäftsführer)
Manuell: zB für fallweise Beschäftigung mit Stundenkonto
            ")]
        [RefreshProperties(RefreshProperties.All)]
        public AbrechnungsModus AbrechnungsModus { get; set; }

        /// <summary>
        /// True in the youth, parental and mother templates; false in the standard, marginal and
        /// management types.
        /// </summary>
        [Category("20 Stundenkonto")]
        [DisplayName("Plus-Stunden unerwünscht")]
        [Description(@"Warnhinweise anzeigen, wenn Stundenkonto ins Plus geht. zB Bei Minderjährigen")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        public bool PlusstundenUnerwuenscht { get; set; }

        /// <summary>
        /// Starts from the base class result and appends one message for each failed rule, most of
        /// them ending in a newline. The caller receives the combined text. The checks run
        /// independently without early exit, so one record can collect several messages.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            var basis = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            // Pair check: duration and threshold must be both 0 or both nonzero, tested as an XOR
            // by comparing the two zero tests with !=. For example, a duration of 0.5 with
            // threshold 0 is reported. The ordering checks below run only when the pair is
            // consistent and active.
            if ((DauerKurzePause == 0) != (KurzePauseAbStd == 0))
            {
                basis += "Die kurze Pause wurde nur teilwese festgelegt" + "\n";
            }
            else if (KurzePauseAbStd != 0)
            {
                // Ordering: the short break must be due strictly earlier than each enabled longer
                // tier.
                if ((LangePauseAbStd != 0 && KurzePauseAbStd >= LangePauseAbStd) ||
                    (SehrLangePauseAbStd != 0 && KurzePauseAbStd >= SehrLangePauseAbStd))
                {
                    basis += "Die kurze Pause kann nicht später oder gleichzeitig gefordert werden wie eine längere Pause." + "\n";
                }

                // Durations: the short break may equal an enabled longer break but must not exceed
                // it.
                if ((DauerLangePause != 0 && DauerKurzePause > DauerLangePause) ||
                    (DauerSehrLangePause != 0 && DauerKurzePause > DauerSehrLangePause))
                {
                    basis += "Die kurze Pause kann nicht länger als eine längere Pause sein." + "\n";
                }
            }

            // The same pair rule for the long break, followed by its ordering and duration checks
            // against the very long tier.
            if ((DauerLangePause == 0) != (LangePauseAbStd == 0))
            {
                basis += "Die lange Pause wurde nur teilwese festgelegt" + "\n";
            }
            else if (LangePauseAbStd != 0)
            {
                if ((
                        SehrLangePauseAbStd != 0 && LangePauseAbStd >= SehrLangePauseAbStd))
                {
                    basis += "Die lange Pause kann nicht später oder gleichzeitig gefordert werden wie die sehr lange Pause." + "\n";
                }

                if ((DauerSehrLangePause != 0 && DauerLangePause > DauerSehrLangePause))
                {
                    basis += "Die lange Pause kann nicht länger als die sehr lange Pause sein." + "\n";
                }
            }

            // Pair rule for the very long break. It has no tier above it, so no ordering check
            // follows.
            if ((DauerSehrLangePause == 0) != (SehrLangePauseAbStd == 0))
            {
                basis += "Die sehr lange Pause wurde nur teilwese festgelegt" + "\n";
            }

            // These two options exclude each other; the message has no trailing newline, so the
            // next message follows directly after it.
            if (UeberstudenAuchFuerNichtleistung && DZZuschlagAbStundenAliquotNL)
            {
                basis += "'61 Nichtleistung mitzählen' und '65.4 Nichtleistung aliquotieren' können nicht beide auf 'Ja' stehen. Auf eines von beiden entscheiden.";
            }

            // The upper bounds are exclusive: 168 for the week and 24 for the day.
            if (WochenzuschlagAbStunden < 0 || WochenzuschlagAbStunden >= 7 * 24)
            {
                basis += string.Format("WochenzuschlagAbStunden muss >= 0 und < {0} sein\n", 7 * 24);
            }
            if (TagzuschlagAbStunden < 0 || TagzuschlagAbStunden >= 24)
            {
                basis += string.Format("TagzuschlagAbStunden muss >= 0 und < {0} sein\n", 24);
            }

            // Both night-ban bounds must lie within 0..24 inclusive, and the evening bound may not
            // be earlier than the morning bound. FruehesterStart 6 with SpaetesterStop 20 passes;
            // FruehesterStart 20 with SpaetesterStop 6 is reported.
            if (FruehesterStart < 0 || FruehesterStart > 24)
            {
                basis += string.Format("Nachtarbeitsverbot Stop am Morgen muss zwischen 0 und {0} liegen\n", 24);
            }
            if (SpaetesterStop < 0 || SpaetesterStop > 24)
            {
                basis += string.Format("Nachtarbeitsverbot Start am Abend muss zwischen 0 und {0} liegen\n", 24);
            }
            if (SpaetesterStop < FruehesterStart)
            {
                basis += string.Format("Nachtarbeitsverbot Start am Abend muss <= 24:00 sein und >= Nachtarbeitsverbot Start am Morgen\n");
            }

            // The DZ rules apply as soon as any of the three DZ fields is nonzero, so a partly
            // filled period is reported field by field.
            if (DZStartMonat1 != 0 || DZAnzahlMonate != 0 || DZZuschlagAbStunden != 0)
            {
                if (!DZZuschlagAbStunden.IsBetweenII(0, 8784))
                {
                    basis += "'65 Max Normalstunden / DZ' muss zwischen (inkl) 0 und 8784 sein.";
                }

                // Start month: 0 is rejected in this block; any other value must lie in 1..12.
                if (DZStartMonat1 == 0)
                {
                    basis += "'66 DZ Startmonat' kann nicht 0 (deaktiviert) sein, wenn '67 DZ Monate' und '65.1 Max Normalstunden / DZ' nicht auch 0 (deaktiviert) sind.";
                }
                else if (!DZStartMonat1.IsBetweenII(1, 12))
                {
                    basis += "'66 DZ Startmonat' muss zwischen 1 und 12 liegen.";
                }

                // Length must be nonzero, within 1..12 and a divisor of 12. The else-if chain
                // reports only the first rule that fails.
                if (DZAnzahlMonate == 0)
                {
                    basis += "'67 DZ Monate' kann nicht 0 (deaktiviert) sein, wenn '66 DZ Startmonat' und '65.1 Max Normalstunden / DZ' nicht auch 0 (deaktiviert) sind.";
                }
                else if (!DZAnzahlMonate.IsBetweenII(1, 12))
                {
                    basis += "'67 DZ Monate' muss zwischen 1 und 12 liegen.";
                }
                else if (12 % DZAnzahlMonate != 0)
                {
                    basis += "'12 Monate im Jahr müssen sich ohne Rest durch '67 DZ Monate' teilen lassen (zB 1,2,3,4,6)";
                }

                // The start month must fall inside the first period. For example, start 4 with
                // 3-month periods is reported, while start 1 with 3-month periods passes.
                if (DZStartMonat1 > DZAnzahlMonate)
                {
                    basis += "'66 DZ Startmonat' darf nicht größer als '67 DZ Monate' sein. Startmonat so nahe wie möglich an Jahresbeginn versetzen.";
                }
            }

            // Any true value is reported, so this flag never passes validation.
            if (UeberstudenAuchFuerNichtleistung)
            {
                basis += "'61 Nichtleistung mitzählen' wird derzeit nicht unterstützt wegen unklarer Rechtslage - bitte mit Softwarehersteller in Verbindung setzen.";
            }
            // The factor must be 0 or pass IsBetweenII(1, 9).
            if (!UeberstundeAbZuschlagsfaktor.IsBetweenII(1, 9) &&
                UeberstundeAbZuschlagsfaktor != 0)
            {
                basis += "'62 Überstunde ab (inkl) Faktor' muss zwischen 1 und 9 liegen oder auf 0 (deaktivert) stehen";
            }

            // The three mother checks apply when either MSchG marker matches Bezeichnung exactly.
            if (MSchGStillendeMutter || MSchGWerdendeMutter)
            {
                // The daily cap must pass IsBetweenEI(0, 9); the mother templates use 9.
                if (!MaxStundenProTag.IsBetweenEI(0, 9))
                {
                    basis += string.Format("Max. Stunden pro Tag müssen <= 9 sein (statt {0}). Siehe MSchG § 8.\n", MaxStundenProTag);
                }
            }

            if (MSchGStillendeMutter || MSchGWerdendeMutter)
            {
                // The weekly cap is checked the same way against 40, the value the templates use.
                if (!MaxStundenProWoche.IsBetweenEI(0, 40))
                {
                    basis += string.Format("Max. Stunden pro Woche müssen <= 40 sein (statt {0}). Siehe MSchG § 8.\n", MaxStundenProWoche);
                }
            }

            if (MSchGStillendeMutter || MSchGWerdendeMutter)
            {
                // Requires a night ban covering at least 20:00 to 06:00: the evening bound no
                // later than 20 and the morning bound no earlier than 6. The templates' 20 and 6
                // meet both comparisons, while the prefill's 24 and 0 fail them.
                if (!HasNachtarbeitsverbot ||
                    SpaetesterStop > 20 ||
                    FruehesterStart < 6)
                {
                    basis += "Werdende und stillende Mütter dürfen zwischen 20 und 6 Uhr nicht arbeiten. Siehe MSchG § 6.\n";
                }
            }

            // Returns the base result plus any appended messages.
            return basis;
        }

        /// <summary>
        /// Sort rank for employees in planning, 0 by default. CompareTo does not use it.
        /// </summary>
        [Category("20 Darstellung")]
        [Description("Standard: 0\nBeeinflusst Sortierreihenfolge der Mitarbeiter bei Planung\nHe höher die Zahl, um so weiter unten wird Mitarbeiter gelistet.")]
        [DisplayName("Anzeige Rang")]
        public int AnzeigeRang { get; set; }

        /// <summary>
        /// DefaultValue(true) only informs the grid. The constructor leaves the value false, and
        /// the templates set it explicitly, with false for the parental and mother types.
        /// </summary>
        [Category("10 Basisinformation")]
        [Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
        [TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [DefaultValue(true)]
        [DisplayName("Aktiv")]
        public bool Aktiv { get; set; }

        /// <summary>
        /// Name of the type and the key the Ist* markers are matched against, limited by
        /// StringLength(30). IstMinderjaehrigJung, IstMinderjaehrigAlt and CompareTo call methods
        /// on it, so it must be set before they run.
        /// </summary>
        [Category("10 Basisinformation")]
        [Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
        [DisplayName("Bezeichnung")]
        [StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Fixed group label for this type.
        /// </summary>
        public override string GruppenName
        {
            get { return "Beschäftigungstypen"; }
        }

        /// <summary>
        /// Returns the container that holds every employment type of the given data centre.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Beschaeftigungstypen;
        }

        /// <summary>
        /// Hidden property that returns the instance itself.
        /// </summary>
        [Browsable(false)]
        public BOBeschaeftigungstyp Self
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Database table name for this type.
        /// </summary>
        public override string TabellenName
        {
            get { return "tbl_stamm_beschaeftigungstyp"; }
        }

        #region IComparable<BOBeschaeftigungstyp> Members

        /// <summary>
        /// Orders by Bezeichnung and uses ID as the tie-breaker, so two types with the same name
        /// still sort in a fixed order. other must not be null, and when the names differ, this
        /// instance's Bezeichnung must not be null.
        /// </summary>
        public int CompareTo(BOBeschaeftigungstyp other)
        {
            if (Bezeichnung != other.Bezeichnung)
            {
                return Bezeichnung.CompareTo(other.Bezeichnung);
            }

            return ID.CompareTo(other.ID);
        }

        #endregion IComparable<BOBeschaeftigungstyp> Members

        /// <summary>
        /// Seeds default employment types into datenZentrum.Beschaeftigungstypen and creates them
        /// in the database as well. A region with IsAT true gets the five marker templates plus
        /// Standard AT and Jugend AT; any other or null region gets Standard DE and Jugend DE. Both
        /// paths then add Geringfügig and Geschäftsführung, creating nine or four types. Nothing
        /// here checks for existing entries, so a second call adds the same names again.
        /// </summary>
        public void GUIErstelleStandardwerte(Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, Parameter.SMTPMailZugangsdaten mailInfo)
        {
            // A null region, or IsAT false, leads to the German branch.
            if (region?.IsAT == true)
            {
                var minderjaehrigAlt = StandardVorlage_MinderjaehrigAlt();
                var minderjaehrigJung = StandardVorlage_MinderjaehrigJung();
                var elternteilzeit = StandardVorlage_Elternteilzeit();
                var stillendeMutter = StandardVorlage_StillendeMutter();
                var werdendeMutter = StandardVorlage_WerdendeMutter();

                // Only the short break is set (0.5 after 6 hours). With its daily cap of 10,
                // MaxStundenProTag2InklReiseAktiv and MaxStundenProTag3InklReisePassiv become 12
                // and 24 when the server config reports Austria.
                var standardAT = new BOBeschaeftigungstyp()
                {
                    Aktiv = true,
                    Bezeichnung = "Standard AT",
                    DauerKurzePause = 0.5M,
                    DauerLangePause = 0,
                    Feiertagsanspruch = true,
                    FruehesterStart = 0,
                    KurzePauseAbStd = 6,
                    LangePauseAbStd = 0,
                    MaxStundenProTag = 10,
                    MaxStundenProWoche = 50,
                    NichtleistungAlsPauseZaehlen = false,
                    KurzePauseAbstandVerpflichtend = false,
                    LangePauseAbstandVerpflichtend = false,
                    PlusstundenUnerwuenscht = false,
                    RuhezeitTaeglichMinimal = 8,
                    RuhezeitTaeglichStandard = 11,
                    RuhezeitWoechentlich = 36,
                    SpaetesterStop = 24,
                    TagzuschlagAbStunden = 0,
                    AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                    WochenzuschlagAbStunden = 0,
                    DZStartMonat1 = 0,
                    DZAnzahlMonate = 0,
                };

                // Youth type: two break tiers (after 4.5 and 6 hours), a night ban from 20 to 6,
                // caps of 8 per day and 40 per week, and 12 hours of daily rest.
                var jugendAT = new BOBeschaeftigungstyp()
                {
                    Aktiv = true,
                    Bezeichnung = "Jugend AT (Lehrling)",
                    DauerKurzePause = 0.5M,
                    DauerLangePause = 0.5M,
                    Feiertagsanspruch = true,
                    FruehesterStart = 6,
                    KurzePauseAbStd = 4.5M,
                    LangePauseAbStd = 6,
                    MaxStundenProTag = 8,
                    MaxStundenProWoche = 40,
                    NichtleistungAlsPauseZaehlen = false,
                    LangePauseAbstandVerpflichtend = true,
                    KurzePauseAbstandVerpflichtend = false,
                    PlusstundenUnerwuenscht = true,
                    RuhezeitTaeglichMinimal = 12,
                    RuhezeitTaeglichStandard = 12,
                    RuhezeitWoechentlich = 43,
                    SpaetesterStop = 20,
                    TagzuschlagAbStunden = 0,
                    AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                    WochenzuschlagAbStunden = 0,
                    DZStartMonat1 = 0,
                    DZAnzahlMonate = 0,
                };
                // All seven types are added in one call.
                datenZentrum.Beschaeftigungstypen.AddRangeInklInDBNeuAnlegen(new List<BOBeschaeftigungstyp> { minderjaehrigAlt, minderjaehrigJung, elternteilzeit, stillendeMutter, werdendeMutter, standardAT, jugendAT });
            }
            else
            {
                // German standard: a short break of 0.5 after 6 hours and a long break of 0.75
                // after 9, which satisfies the ordering and duration checks in
                // isEigenschaftenKomplett.
                var standardDE = new BOBeschaeftigungstyp()
                {
                    Aktiv = true,
                    Bezeichnung = "Standard DE",
                    DauerKurzePause = 0.5M,
                    DauerLangePause = 0.75M,
                    Feiertagsanspruch = true,
                    FruehesterStart = 0,
                    KurzePauseAbStd = 6,
                    LangePauseAbStd = 9,
                    MaxStundenProTag = 10,
                    MaxStundenProWoche = 60,
                    NichtleistungAlsPauseZaehlen = false,
                    KurzePauseAbstandVerpflichtend = true,
                    LangePauseAbstandVerpflichtend = true,
                    PlusstundenUnerwuenscht = false,
                    RuhezeitTaeglichMinimal = 11,
                    RuhezeitTaeglichStandard = 11,
                    RuhezeitWoechentlich = 0,
                    SpaetesterStop = 24,
                    TagzuschlagAbStunden = 0,
                    AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                    WochenzuschlagAbStunden = 0,
                    DZStartMonat1 = 0,
                    DZAnzahlMonate = 0,
                };
                // German youth type: a long break of 1 after 6 hours and a weekly rest of 24.
                var jugendDE = new BOBeschaeftigungstyp()
                {
                    Aktiv = true,
                    Bezeichnung = "Jugend DE (Azubi)",
                    DauerKurzePause = 0.5M,
                    DauerLangePause = 1,
                    Feiertagsanspruch = true,
                    FruehesterStart = 6,
                    KurzePauseAbStd = 4.5M,
                    LangePauseAbStd = 6,
                    MaxStundenProTag = 8,
                    MaxStundenProWoche = 40,
                    NichtleistungAlsPauseZaehlen = false,
                    KurzePauseAbstandVerpflichtend = true,
                    LangePauseAbstandVerpflichtend = true,
                    PlusstundenUnerwuenscht = true,
                    RuhezeitTaeglichMinimal = 12,
                    RuhezeitTaeglichStandard = 12,
                    RuhezeitWoechentlich = 24,
                    SpaetesterStop = 20,
                    TagzuschlagAbStunden = 0,
                    AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                    WochenzuschlagAbStunden = 0,
                    DZStartMonat1 = 0,
                    DZAnzahlMonate = 0,
                };
                datenZentrum.Beschaeftigungstypen.AddRangeInklInDBNeuAnlegen(new List<BOBeschaeftigungstyp> { standardDE, jugendDE });
            }

            // Marginal employment uses the same values as Standard DE apart from the name.
            var geringfuegig = new BOBeschaeftigungstyp()
            {
                Aktiv = true,
                Bezeichnung = "Geringfügig",
                DauerKurzePause = 0.5M,
                DauerLangePause = 0.75M,
                Feiertagsanspruch = true,
                FruehesterStart = 0,
                KurzePauseAbStd = 6,
                LangePauseAbStd = 9,
                MaxStundenProTag = 10,
                MaxStundenProWoche = 60,
                NichtleistungAlsPauseZaehlen = false,
                KurzePauseAbstandVerpflichtend = true,
                LangePauseAbstandVerpflichtend = true,
                PlusstundenUnerwuenscht = false,
                RuhezeitTaeglichMinimal = 11,
                RuhezeitTaeglichStandard = 11,
                RuhezeitWoechentlich = 0,
                SpaetesterStop = 24,
                TagzuschlagAbStunden = 0,
                AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                WochenzuschlagAbStunden = 0,
                DZStartMonat1 = 0,
                DZAnzahlMonate = 0,
            };

            // Management uses the same values as Geringfügig but with
            // AbrechnungsModus.Kontoausgleich.
            var gf = new BOBeschaeftigungstyp()
            {
                Aktiv = true,
                Bezeichnung = "Geschäftsführung",
                DauerKurzePause = 0.5M,
                DauerLangePause = 0.75M,
                Feiertagsanspruch = true,
                FruehesterStart = 0,
                KurzePauseAbStd = 6,
                LangePauseAbStd = 9,
                MaxStundenProTag = 10,
                MaxStundenProWoche = 60,
                NichtleistungAlsPauseZaehlen = false,
                KurzePauseAbstandVerpflichtend = true,
                LangePauseAbstandVerpflichtend = true,
                PlusstundenUnerwuenscht = false,
                RuhezeitTaeglichMinimal = 11,
                RuhezeitTaeglichStandard = 11,
                RuhezeitWoechentlich = 0,
                SpaetesterStop = 24,
                TagzuschlagAbStunden = 0,
                AbrechnungsModus = AbrechnungsModus.Kontoausgleich,
                WochenzuschlagAbStunden = 0,
                DZStartMonat1 = 0,
                DZAnzahlMonate = 0,
            };
            datenZentrum.Beschaeftigungstypen.AddRangeInklInDBNeuAnlegen(new List<BOBeschaeftigungstyp> { geringfuegig, gf });
        }

        /// <summary>
        /// Builds the unsaved 16–17 template, which GUIErstelleStandardwerte adds to the store. Its
        /// Bezeichnung is the marker, so IstMinderjaehrigAlt is true for it.
        /// </summary>
        public static BOBeschaeftigungstyp StandardVorlage_MinderjaehrigAlt()
        {
            return new BOBeschaeftigungstyp()
            {
                Bezeichnung = IstMinderjaehrigAltString,
                Aktiv = true,
                DauerKurzePause = 0.5M,
                KurzePauseAbStd = 4.5M,
                MaxStundenProTag = 8,
                MaxStundenProWoche = 40,
                DauerLangePause = 0.5M,
                LangePauseAbStd = 6,
                Feiertagsanspruch = true,
                FruehesterStart = 6,
                SpaetesterStop = 20,
                NichtleistungAlsPauseZaehlen = true,
                LangePauseAbstandVerpflichtend = true,
                KurzePauseAbstandVerpflichtend = false,
                PlusstundenUnerwuenscht = true,
                TagzuschlagAbStunden = 9,
                WochenzuschlagAbStunden = 44,
                AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                DZStartMonat1 = 0,
                DZAnzahlMonate = 0,
                RuhezeitTaeglichMinimal = 12,
                RuhezeitTaeglichStandard = 12,
                RuhezeitWoechentlich = 48,
            };
        }

        /// <summary>
        /// Has the same values as the 16–17 template; only the marker name differs, so the two are
        /// told apart by Bezeichnung alone.
        /// </summary>
        public static BOBeschaeftigungstyp StandardVorlage_MinderjaehrigJung()
        {
            return new BOBeschaeftigungstyp()
            {
                Bezeichnung = IstMinderjaehrigJungString,
                Aktiv = true,
                DauerKurzePause = 0.5M,
                KurzePauseAbStd = 4.5M,
                MaxStundenProTag = 8,
                MaxStundenProWoche = 40,
                DauerLangePause = 0.5M,
                LangePauseAbStd = 6,
                Feiertagsanspruch = true,
                FruehesterStart = 6,
                SpaetesterStop = 20,
                NichtleistungAlsPauseZaehlen = true,
                LangePauseAbstandVerpflichtend = true,
                KurzePauseAbstandVerpflichtend = false,
                PlusstundenUnerwuenscht = true,
                TagzuschlagAbStunden = 9,
                WochenzuschlagAbStunden = 44,
                AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                DZStartMonat1 = 0,
                DZAnzahlMonate = 0,

                RuhezeitTaeglichMinimal = 12,
                RuhezeitTaeglichStandard = 12,
                RuhezeitWoechentlich = 48,
            };
        }

        /// <summary>
        /// Inactive by default (Aktiv false). It has no long break, and its night bounds 0 and 24
        /// match the prefill.
        /// </summary>
        public static BOBeschaeftigungstyp StandardVorlage_Elternteilzeit()
        {
            return new BOBeschaeftigungstyp()
            {
                Bezeichnung = IstElternteilzeitString,
                Aktiv = false,
                DauerKurzePause = 0.5M,
                KurzePauseAbStd = 6,
                MaxStundenProTag = 9,
                MaxStundenProWoche = 40,
                DauerLangePause = 0,
                LangePauseAbStd = 0,
                Feiertagsanspruch = true,
                FruehesterStart = 0,
                SpaetesterStop = 24,
                NichtleistungAlsPauseZaehlen = true,
                LangePauseAbstandVerpflichtend = true,
                KurzePauseAbstandVerpflichtend = true,
                PlusstundenUnerwuenscht = true,
                TagzuschlagAbStunden = 9,
                WochenzuschlagAbStunden = 44,
                AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                DZStartMonat1 = 0,
                DZAnzahlMonate = 0,

                RuhezeitTaeglichMinimal = 8,
                RuhezeitTaeglichStandard = 11,
                RuhezeitWoechentlich = 36,
            };
        }

        /// <summary>
        /// Inactive by default. Its 9/40 caps and 6/20 night bounds are the values the MSchG checks
        /// in isEigenschaftenKomplett compare against.
        /// </summary>
        public static BOBeschaeftigungstyp StandardVorlage_StillendeMutter()
        {
            return new BOBeschaeftigungstyp()
            {
                Bezeichnung = MSchGStillendeMutterString,
                Aktiv = false,
                DauerKurzePause = 0.5M,
                KurzePauseAbStd = 6,
                MaxStundenProTag = 9,
                MaxStundenProWoche = 40,
                DauerLangePause = 0,
                LangePauseAbStd = 0,
                Feiertagsanspruch = true,
                FruehesterStart = 6,
                SpaetesterStop = 20,
                NichtleistungAlsPauseZaehlen = true,
                LangePauseAbstandVerpflichtend = true,
                KurzePauseAbstandVerpflichtend = true,
                PlusstundenUnerwuenscht = true,
                TagzuschlagAbStunden = 9,
                WochenzuschlagAbStunden = 44,
                AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                DZStartMonat1 = 0,
                DZAnzahlMonate = 0,

                RuhezeitTaeglichMinimal = 8,
                RuhezeitTaeglichStandard = 11,
                RuhezeitWoechentlich = 36,
            };
        }

        /// <summary>
        /// Identical to the nursing template except for the marker name.
        /// </summary>
        public static BOBeschaeftigungstyp StandardVorlage_WerdendeMutter()
        {
            return new BOBeschaeftigungstyp()
            {
                Bezeichnung = MSchGWerdendeMutterString,
                Aktiv = false,
                DauerKurzePause = 0.5M,
                KurzePauseAbStd = 6,
                MaxStundenProTag = 9,
                MaxStundenProWoche = 40,
                DauerLangePause = 0,
                LangePauseAbStd = 0,
                Feiertagsanspruch = true,
                FruehesterStart = 6,
                SpaetesterStop = 20,
                NichtleistungAlsPauseZaehlen = true,
                LangePauseAbstandVerpflichtend = true,
                KurzePauseAbstandVerpflichtend = true,
                PlusstundenUnerwuenscht = true,
                TagzuschlagAbStunden = 9,
                WochenzuschlagAbStunden = 44,
                AbrechnungsModus = AbrechnungsModus.Arbeitsvereinbarung,
                DZStartMonat1 = 0,
                DZAnzahlMonate = 0,

                RuhezeitTaeglichMinimal = 8,
                RuhezeitTaeglichStandard = 11,
                RuhezeitWoechentlich = 36,
            };
        }

        /// <summary>
        /// Prefills a new record. It returns at once for anything whose status is not notSaved, so
        /// stored values are not overwritten. Otherwise it runs the base prefill first and then
        /// sets the break, night, holiday and regular-rest defaults. Caps, DZ fields and
        /// Bezeichnung stay as the base prefill or the constructor left them.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
            {
                return;
            }

            base.StandardWerteVorausfuellen(datenZentrum);
            Feiertagsanspruch = true;
            RuhezeitTaeglichStandard = 11;
            FruehesterStart = 0;
            SpaetesterStop = 24;
            DauerKurzePause = 0.5M;
            // Turns the long break off as a pair, with duration and threshold both 0, so the pair
            // check in isEigenschaftenKomplett passes.
            DauerLangePause = 0;
            LangePauseAbStd = 0;
            KurzePauseAbStd = 6;
            NichtleistungAlsPauseZaehlen = false;
            KurzePauseAbstandVerpflichtend = true;
            LangePauseAbstandVerpflichtend = true;
            Bearbeitungsvermerk = string.Empty;
        }

        /// <summary>
        /// Takes the base menu and adds a merge entry only for users allowed to change master data;
        /// that entry calls Zusammenfuehren.
        /// </summary>
        public override ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                var m = base.GUIKontextmenueBeiAuswahl;
                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                {
                    m.Items.Add("Beschäftigungstypen zusammenführen", Properties.Resources.komprimieren, Zusammenfuehren);
                }
                return m;
            }
        }

        /// <summary>
        /// Menu handler that asks for a target type. A cancelled dialog (null), the same type or no
        /// selection ends without any change; otherwise StatusZusammenfuehrenMit performs the
        /// merge.
        /// </summary>
        public void Zusammenfuehren(object sender, System.EventArgs e)
        {
            var para = new Parameter.ParameterBeschaefitungstyp();
            var b = Forms.AktionParameters.ShowDialog(para, "Beschäftigungstypen zusammenführen", "Geben Sie den Zielbeschäftigungstyp an. Achtung, nach der Zusammenführung bleibt nur der Zielbeschäftigungstyp übrig, der andere wird gelöscht!");
            if (b == null)
            {
                return;
            }
            if (para.Beschaefitungstyp == this)
            {
                System.Windows.Forms.MessageBox.Show("Ausgewählter Beschäftigungstyp ist ident - integrieren nicht möglich/nötig");
                return;
            }
            if (para.Beschaefitungstyp != null)
            {
                StatusZusammenfuehrenMit(para.Beschaefitungstyp);
            }
        }

        /// <summary>
        /// Moves every employee whose Beschaeftigungstyp is this instance to _target and then
        /// deletes this type. A permission check and a yes/no confirmation listing the affected
        /// employees come first.
        /// </summary>
        public void StatusZusammenfuehrenMit(BOBeschaeftigungstyp _target)
        {
            // The method is public, so the permission is checked here as well as in the menu.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Beschäftigungstypen zusammenführen"))
            {
                return;
            }

            // Builds a list of the affected employees from Program.Stamm, compared with == against
            // this instance. An empty list still leads to deleting the type after confirmation.
            var betroffeneObjekte = Program.Stamm.Mitarbeiter.Values.Where(x => x.Beschaeftigungstyp == this).ToList();
            if (!Cliver.Message.YesNo(string.Format("Sind Sie sicher, dass Sie den Beschäftigungstyp {0} auflösen möchten und alle betroffenen Mitarbeiter auf {1} ändern möchten?\n\nDavon betroffene Mitarbeiter:\n{2}", this, _target, string.Join("\n", betroffeneObjekte.Select(x => x.ToStringUserReadable()).ToArray()))))
            {
                return;
            }

            // The employees are reassigned first, then marked as changed, and then this type is
            // marked deleted, so the transaction scope below receives the objects in their final
            // state.
            betroffeneObjekte.ForEach(x =>
            {
                x.Beschaeftigungstyp = _target;
            });

            betroffeneObjekte.ForEach(x =>
            {
                x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            });
            DatenbankStatus = Tools.Database.BOStatus.deleted;

            // The employee updates and the deletion run inside one scope built with both the
            // employees and this type. Complete is reached only after both calls return.
            using (var writer = new BusinessModell.Mapper.TransactionScopeWithFinalEvent(Program.Stamm, betroffeneObjekte, new List<BOBeschaeftigungstyp> { this }))
            {
                Program.Stamm.Mitarbeiter.InDBUpdaten(betroffeneObjekte);
                Program.Stamm.Beschaeftigungstypen.RemoveInklInDBLoeschen(this);
                writer.Complete();
            }
            // Reports how many employees were moved.
            System.Windows.Forms.MessageBox.Show(string.Format("Fertig. Es wurden {0} Mitarbeiter aktualisiert", betroffeneObjekte.Count));
        }
    }
}
