/*
 * Models one surcharge rule that maps a worked time segment to a pay factor. It filters by status,
 * employment type, department type, weekday, a yearly day range, a validity period, a time-of-day
 * window, holidays and late opening hours. Get walks a priority-ordered list of rules and returns
 * the first whose every filter matches, throwing when none does. GetSchnittstundenByDateTime
 * returns the hours at which a segment must be cut, because Get only accepts a segment that lies
 * wholly inside a rule's window. Creating, editing or deleting a rule opens the plausibility check
 * for the current year so existing assignments can be recalculated.
 */
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing.Design;
using System.Linq;

namespace Personaleinsatzplaner
{
	[TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
	[TypeConverter(typeof(DatenbankKlassenConverter<BOUeberstundentyp>))]
	[Category("Wann")]
	[BeiProgrammstartLaden]
	public partial class BOUeberstundentyp : datenbankKlasse_Stammdaten1, IComparable<BOUeberstundentyp>, IDatenfeldBezeichnung, IDatenfeldAktiv, IStammdatenEintragPflicht
	{

		#region Foreign keys

		/// <summary>
		/// Null acts as a wildcard in Get: the rule then applies to every employment type.
		/// </summary>
		[System.ComponentModel.DisplayName("Beschäftigungstyp")]
		[System.ComponentModel.TypeConverter(typeof(DatenbankKlassenConverterNullable<BOBeschaeftigungstyp>))]
		[System.ComponentModel.Category("Wofür")]
		public BOBeschaeftigungstyp Beschaeftigungstyp { get; set; }

		/// <summary>
		/// NotMapped, so it is not persisted through this mapping; when null, Get treats it as
		/// matching any department type.
		/// </summary>
		[System.ComponentModel.DisplayName("Abteilungstyp")]
		[System.ComponentModel.TypeConverter(typeof(DatenbankKlassenConverterNullable<BOAbteilungstyp>))]
		[System.ComponentModel.Category("Wofür")]
		[NotMapped()] public BOAbteilungstyp Abteilungstyp { get; set; }

		/// <summary>
		/// Null matches every assignment status in Get; otherwise the passed status must equal this
		/// reference.
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(DatenbankKlassenConverterNullable<BOEinteilungStatus>))]
		[System.ComponentModel.Category("Wofür")]
		public BOEinteilungStatus Status { get; set; }

		#endregion Foreign keys

		/// <summary>
		/// Stored as the English DayOfWeek name (for example "Saturday") because Get and
		/// GetSchnittstundenByDateTime compare it with _datum.DayOfWeek.ToString(); empty or null
		/// means every weekday.
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.WochentagEnDeNullableConverter))]
		[System.ComponentModel.DisplayName("Wochentag")]
		[System.ComponentModel.Category("Wann")]
		[System.ComponentModel.Description("Wenn leer: Für alle Wochentage")]
		public string Wochentag { get; set; }

		/// <summary>
		/// Start of the yearly day range; together with DatumStop it is checked through
		/// TimeOfYear.IsDatumWithinIgnoreYear in IsDatumWithin.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DateTime DatumStart { get; set; }

		[System.ComponentModel.DisplayName("Tag-Start")]
		[System.ComponentModel.Category("Wann")]
		[System.ComponentModel.Description("Datum im Format: dd.MM")]
		[NotMapped()]
		public string DatumStartString
		{
			// The grid shows and edits only day and month; the setter turns the text back into a
			// full DateTime through TimeOfYear.
			get { return Tools.Time.TimeOfYear.DatumToDayMonth(DatumStart); }
			set { DatumStart = Tools.Time.TimeOfYear.StringDatumOhneJahrToSchaltjahrDatum(value); }
		}

		/// <summary>
		/// End of the yearly day range, inclusive as far as IsDatumWithinIgnoreYear treats it so;
		/// must not lie before DatumStart, as isEigenschaftenKomplett reports.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DateTime DatumStop { get; set; }

		[System.ComponentModel.DisplayName("Tag-Stop")]
		[System.ComponentModel.Category("Wann")]
		[System.ComponentModel.Description("Datum im Format: dd.MM")]
		[NotMapped()]
		public string DatumStopString
		{
			get { return Tools.Time.TimeOfYear.DatumToDayMonth(DatumStop); }
			set { DatumStop = Tools.Time.TimeOfYear.StringDatumOhneJahrToSchaltjahrDatum(value); }
		}

		/// <summary>
		/// Absolute validity period, checked in IsDatumWithin before the yearly day range; the time
		/// part is dropped in isEigenschaftenKomplett.
		/// </summary>
		[System.ComponentModel.DisplayName("Gültig ab")]
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
		[System.ComponentModel.Category("Wann")]
		public DateTime GueltigAb { get; set; }

		[System.ComponentModel.DisplayName("Gültig bis")]
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
		[System.ComponentModel.Category("Wann")]
		public DateTime GueltigBis { get; set; }

		/// <summary>
		/// Decimal hours: 8.5 means 8:30. A segment matches only if its start is at or after this
		/// value.
		/// </summary>
		[System.ComponentModel.DisplayName("Zeit-Start")]
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
		[Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(UITypeEditor))]
		[System.ComponentModel.DataAnnotations.Range(0.0, 23.99, ErrorMessage = "Startzeit muss zwischen 0 (inkl) und 24 (exkl) liegen")]
		[System.ComponentModel.Description("Dezimal -> bsp: 8:30 entspricht 8,5")]
		[System.ComponentModel.Category("Wann")]
		public decimal StartZeit { get; set; }

		/// <summary>
		/// Decimal hours with 24 allowed as end of day; a segment matches only if its end is at or
		/// before this value, so 0 to 24 covers the whole day.
		/// </summary>
		[System.ComponentModel.DisplayName("Zeit-Stop")]
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
		[Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(UITypeEditor))]
		[System.ComponentModel.DataAnnotations.Range(0.01, 24.0, ErrorMessage = "Stopzeit muss zwischen 0 (exkl) und 24 (inkl) liegen")]
		[System.ComponentModel.Description("Dezimal -> bsp: 8:30 entspricht 8,5")]
		[System.ComponentModel.Category("Wann")]
		public decimal StopZeit { get; set; }

        /// <summary>
        /// When true, Get additionally requires BOFeiertag.IsFeiertag for the date and the
        /// employee's region; when false holidays are not checked at all.
        /// </summary>
        [System.ComponentModel.DisplayName("Nur an Feiertagen")]
        [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
        [System.ComponentModel.Description("Standard: Nein. Nein gilt sowohl für normale als auch für Feiertage. Ja gilt nur für Feiertage. Feiertage werden anhand der Region des Mitarbeiters erkannt. Feiertage und Regionszuweisungen müssen in den Stammdaten richtig hinterlegt sein. Eine Feiertags-Einteilung im Einsatzplan hat keinen Einfluss auf die Berechnung.")]
        [System.ComponentModel.Category("Wann")]
        public bool NurFeiertag { get; set; } = false;

        /// <summary>
        /// The value 24 switches the check off in Get; any other value requires the store's opening
        /// times for that day to report IsOpenAfter this hour.
        /// </summary>
        [Country(CountryCodes.AT)]
        [System.ComponentModel.DisplayName("Nur an Tagen mit Öffnungszeit nach")]
        [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DezimalUhrzeitConverter2Digits))]
        [Editor(typeof(Tools.UITypeEditors.DezimalUhrzeitEditor), typeof(UITypeEditor))]
        [System.ComponentModel.Description("Standard: 24 (inaktiv = unabhängig von Tages-Öffnungszeiten). In Österreich für Feststellung ob es sich um einen Tag mit erweiterten Öffnungszeiten handelt.")]
        [System.ComponentModel.DataAnnotations.Range(0, 24, ErrorMessage ="Muss zwischen 0 (inkl) und 24 (inkl) liegen")]
        [System.ComponentModel.Category("Wann")]
        public decimal NurAnTagenMitOeffnungszeitNach { get; set; }

        /// <summary>
        /// Zero disables it; otherwise isEigenschaftenKomplett rejects values below Faktor, for
        /// example Faktor 2 with 1.5 here.
        /// </summary>
        [System.ComponentModel.DisplayName("Faktor bei Stundenüberschreitung")]
        [System.ComponentModel.Description("0 = deaktiviert\nWird verwendet, wenn Summe an Leistungs-Stunden eines Tages oder einer Woche einen festgelegten Grenzwert überschreiten\nMuss mindestens so hoch sein wie Standard-Faktor.\nBsp: 1 für normal bezahlt, 2 für doppelt bezahlt etc.")]
        [System.ComponentModel.Category("Wert")]
        public decimal FaktorAbTagWochenGrenze { get; set; } = 0;

        /// <summary>
        /// Pay multiplier; Get prefers higher values among rules of equal priority, and
        /// GetStundenMitZuschlagHundProz counts only rules where this is exactly 2.
        /// </summary>
        [System.ComponentModel.DisplayName("Faktor (Standard)")]
        [System.ComponentModel.Description("1 für normal bezahlt, 2 für doppelte bezahltung etc.")]
        [System.ComponentModel.Category("Wert")]
		public decimal Faktor { get; set; }

        /// <summary>
        /// Higher values are tried first in Get, before Faktor is considered, so a priority 1 rule
        /// with factor 1 wins over a priority 0 rule with factor 2.
        /// </summary>
        [System.ComponentModel.DisplayName("Priorität")]		
        [System.ComponentModel.Category("Wert")]
		[System.ComponentModel.Description("zB am 8. dezember gibt es nur Faktor 1, dafür wird feiertag angerechnet und (muss händisch erfolgen) je nach Arbeitszeit +4 oder +8 Stundenbonus")]
		public int Prioritaet { get; set; }

		/// <summary>
		/// A rule matches a status when both have Leistungszeit set, or both have
		/// NichtLeistungszeit set; either pair is enough.
		/// </summary>
		[System.ComponentModel.Category("Wofür")]
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
		public bool Leistungszeit { get; set; }

		[System.ComponentModel.DisplayName("Nichtleistungszeit")]
		[System.ComponentModel.Category("Wofür")]
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
		public bool NichtLeistungszeit { get; set; }

		[System.ComponentModel.Category("Anmerkungen")]
		[System.ComponentModel.DisplayName("Bearbeitungsvermerk")]
		[System.ComponentModel.Description("Empfehlung: notieren Sie hier Quellen der Rechtsgrundlage (zB Tarif-/Kollektivvertrag)")]
		[System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
		public string Bearbeitungsvermerk { get; set; }

        #region Eigenschaft überschrieben        
		/// <summary>
		/// Database table name used by the base class for this rule type.
		/// </summary>
		public override string TabellenName { get { return "tbl_stamm_ueberstundentyp"; } }

        public BOUeberstundentyp() : base()
        {

        }

        /// <summary>
        /// Returns the container in the data center that owns all surcharge rules.
        /// </summary>
        public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
        {
            return datenZentrum.Ueberstundentypen;
        }


        /// <summary>
        /// Group caption used for this class in the master data.
        /// </summary>
        public override string GruppenName
        {
            get { return "Stundenzuschläge"; }
        }

        #endregion Eigenschaft überschrieben

        #region IDatenfeldAktiv

        /// <summary>
        /// Inactive rules are excluded from the list built by the first Get overload and skipped
        /// again inside the second one.
        /// </summary>
        [System.ComponentModel.Category("Eigenschaften")]
		[System.ComponentModel.Description("Legt fest ob der Eintrag verwendet werden soll")]
		[System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
		[System.ComponentModel.DefaultValue(true)]
		public bool Aktiv { get; set; }

        #endregion IDatenfeldAktiv

        #region IDatenfeldBezeichnung

        [System.ComponentModel.Category("Eigenschaften")]
        [System.ComponentModel.Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen)")]
        [System.ComponentModel.DataAnnotations.StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
        public string Bezeichnung { get; set; }

        #endregion IDatenfeldBezeichnung

        /// <summary>
        /// Exposes the instance itself as a property value; hidden from the property grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public BOUeberstundentyp Self
        {
            get { return this; }
        }

        /// <summary>
        /// Ascending by Prioritaet, then by Faktor. Get does not use this order: it sorts
        /// descending on the same two keys. other must not be null because its members are read
        /// directly.
        /// </summary>
        public int CompareTo(BOUeberstundentyp other)
        {
            if (Prioritaet != other.Prioritaet)
            {
                return Prioritaet.CompareTo(other.Prioritaet);
            }
            return Faktor.CompareTo(other.Faktor);
        }

        /// <summary>
        /// Creates eleven starter rules, three of them active (Standard, Nichtleistung, Sonntag),
        /// and saves them in one batch. Region and branch only affect the note on the first rule.
        /// Within priority 0 the Sunday rule (factor 2) sorts before Standard (factor 1), so Get
        /// picks it on Sundays. The Nichtleistung rule has priority 2 and is tried first, but only
        /// matches statuses flagged NichtLeistungszeit.
        /// </summary>
        public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, SMTPMailZugangsdaten mailInfo)
        {
            List<BOUeberstundentyp> neueEintraege = new List<BOUeberstundentyp>
            {
                new BOUeberstundentyp()
                {
                    // Inactive by default; when enabled, factor 2 applies to segments lying fully
                    // within 0 to 6 o'clock.
                    Aktiv = false,
                    DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 0,
                    StopZeit = 6,
                    Wochentag = "",
                    Bezeichnung = "Morgen",
                    Bearbeitungsvermerk = (region.IsAT && branche == Kundenbranche.Einzelhandel_Mode) ? $"AT: Handel Kollektivvertrag siehe G. Überstunden 2.4." : "",
                    Faktor = 2,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = true,
                    DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 0,
                    StopZeit = 24,
                    Wochentag = "",
                    Bezeichnung = "Standard",
                    Faktor = 1,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },new BOUeberstundentyp()
                {
                    Aktiv = true,
                    DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    Leistungszeit = false,
                    NichtLeistungszeit = true,
                    Prioritaet = 2,
                    StartZeit = 0,
                    StopZeit = 24,
                    Wochentag = "",
                    Bezeichnung = "Nichtleistung",
                    Faktor = 1,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = false,
                    DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 20,
                    StopZeit = 24,
                    Wochentag = "",
                    Bezeichnung = "Abend",
                    Faktor = 2,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = false,
                    DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 13,
                    StopZeit = 20,
                    Wochentag = DayOfWeek.Saturday.ToString(),
                    Bezeichnung = "Samstag Nachmittag",
                    Faktor = (decimal)1.5,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = true,
                    DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 0,
                    StopZeit = 24,
                    Wochentag = DayOfWeek.Sunday.ToString(),
                    Bezeichnung = "Sonntag",
                    Faktor = 2,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = false,
                    DatumStart = new DateTime(2000,1,1),
                    DatumStop = new DateTime(2000,1,6),
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 18,
                    StopZeit = 20,
                    Wochentag = DayOfWeek.Saturday.ToString(),
                    Bezeichnung = "Sa. Inventur Jan",
                    Faktor = 2,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = false,
                    DatumStart = new DateTime(2000,12,25),
                    DatumStop = new DateTime(2000,12,31),
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 18,
                    StopZeit = 20,
                    Wochentag = DayOfWeek.Saturday.ToString(),
                    Bezeichnung = "Sa. Inventur Dez",
                    Faktor = 2,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = false,
                    DatumStart = new DateTime(2007,11,24),
                    DatumStop = new DateTime(2007,11,24),
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 13,
                    StopZeit = 20,
                    Wochentag = DayOfWeek.Saturday.ToString(),
                    Bezeichnung = "Sa. Sonderfall 2007",
                    Faktor = 2,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = false,
                    DatumStart = new DateTime(2007,11,26),
                    DatumStop = new DateTime(2007,12,23),
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 0,
                    StartZeit = 13,
                    StopZeit = 20,
                    Wochentag = DayOfWeek.Saturday.ToString(),
                    Bezeichnung = "Sa. vor Weihnachten",
                    Faktor = 2,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
                new BOUeberstundentyp()
                {
                    Aktiv = false,
                    DatumStart = new DateTime(2007,12,8),
                    DatumStop = new DateTime(2007,12,8),
                    Leistungszeit = true,
                    NichtLeistungszeit = false,
                    Prioritaet = 1,
                    StartZeit = 6,
                    StopZeit = 20,
                    Wochentag = "",
                    Bezeichnung = "8. Dezember - Manuell",
                    Faktor = 1,
                    Status = null,
                    Beschaeftigungstyp = null,
                    GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN,
                    GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX,
                    NurAnTagenMitOeffnungszeitNach = 24
                },
            };

            // Adds the whole list to the container and creates each entry in the database.
            datenZentrum.Ueberstundentypen.AddRangeInklInDBNeuAnlegen(neueEintraege);
        }

        /// <summary>
        /// Strips the time part from all four dates first, which changes the object itself, so the
        /// later comparisons only compare days. Each failed rule appends a newline-terminated
        /// message to the text returned by the base check.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
        {
            GueltigAb = GueltigAb.Date;
            GueltigBis = GueltigBis.Date;
            DatumStart = DatumStart.Date;
            DatumStop = DatumStop.Date;

            string s = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            if (DatumStart > DatumStop)
            {
                s += "Startdatum darf nicht größer als Stopdatum sein\n";
            }
            if (GueltigAb > GueltigBis)
            {
                s += "GültigAb darf nicht größer als GültigBis sein\n";
            }
            // A zero threshold factor counts as disabled and is not compared; for example Faktor
            // 1.5 with 1.25 here adds the message, and 2 here does not.
            if (FaktorAbTagWochenGrenze > 0 && FaktorAbTagWochenGrenze < Faktor)
            {
                s += "Faktor für Stundenüberschreitung darf nicht kleiner sein als Standard-Faktor\n";
            }
            return s;
        }

        /// <summary>
        /// Builds the candidate list from active rules, highest Prioritaet first and, within it,
        /// highest Faktor first. It then delegates with the holiday and region data of the same
        /// data center.
        /// </summary>
        public static BOUeberstundentyp Get(DatenZentrum datenZentrum, DateTime _datum, BOEinteilungStatus _status, BOBeschaeftigungstyp _beschaeftigungstyp,
            BOAbteilungstyp _abteilungstyp, BORegion _region, BOFiliale _fil, decimal _von, decimal _bis)
        {
            // This order decides which rule wins: the inner overload returns the first match, so
            // for a Sunday segment from 10 to 12 the Sonntag rule (0, 2) comes before Standard (0,
            // 1) and is returned.
            List<BOUeberstundentyp> uTL = datenZentrum.Ueberstundentypen.Values.Where(x => x.Aktiv).OrderByDescending(x => x.Prioritaet).ThenByDescending(x => x.Faktor).ToList();

            return Get(_datum, _status, _beschaeftigungstyp, _abteilungstyp, _region, _fil, _von, _bis, uTL, datenZentrum.Feiertage.Values, datenZentrum.FeiertagRegionZuweisungen.Values, datenZentrum.Regionen.Values);
        }

        /// <summary>
        /// Returns the first rule in uTL that passes every filter, so the caller's list order
        /// defines precedence. _status is read directly and therefore must be set. If no rule
        /// matches, an InvalidOperationException reports date, time span and status.
        /// </summary>
        public static BOUeberstundentyp Get(DateTime _datum, BOEinteilungStatus _status, BOBeschaeftigungstyp _beschaeftigungstyp,
            BOAbteilungstyp _abteilungstyp, BORegion _region, BOFiliale _fil, decimal _von, decimal _bis, List<BOUeberstundentyp> uTL, IEnumerable<BOFeiertag> alleFeiertage, IEnumerable<BOFeiertagRegion> alleFeiertagRegionZuweisungen, IEnumerable<BORegion> alleRegionen)
        {
            foreach (BOUeberstundentyp ust in uTL)
            {
                // Rechecked here because callers of this overload may pass a list that still
                // contains inactive rules.
                if (ust.Aktiv)
                {
                    if ((ust.Leistungszeit && _status.Leistungszeit) || (ust.NichtLeistungszeit && _status.NichtLeistungszeit))
                    {
                        if (ust.IsDatumWithin(_datum))
                        {
                            // A set weekday skips the rule on other days; for example a Monday
                            // date against "Saturday" moves on to the next rule.
                            if (!string.IsNullOrEmpty(ust.Wochentag))
                            {
                                if (_datum.DayOfWeek.ToString() != ust.Wochentag)
                                {
                                    continue;
                                }
                            }

                            // For status, employment type and department type, a null rule value
                            // matches anything and a set value must equal the passed reference.
                            if (ust.Status == null || _status == ust.Status)
                            {
                                if (ust.Beschaeftigungstyp == null || _beschaeftigungstyp == ust.Beschaeftigungstyp)
                                {
                                    if (ust.Abteilungstyp == null || _abteilungstyp == ust.Abteilungstyp)
                                    {
                                        // The whole segment must fit into the rule window: 19.5 to
                                        // 21 does not match a 20 to 24 rule. Segments are
                                        // therefore cut beforehand at the hours from
                                        // GetSchnittstundenByDateTime.
                                        if (_von >= ust.StartZeit && _bis <= ust.StopZeit)
                                        {
                                            // The holiday lookup only runs for rules flagged
                                            // NurFeiertag, thanks to short-circuit evaluation.
                                            if ((ust.NurFeiertag == false) || BOFeiertag.IsFeiertag(_datum, _region, alleFeiertage, alleFeiertagRegionZuweisungen, alleRegionen))
                                            {
                                                // Checking against 24 first avoids loading the
                                                // store's opening times when the rule does not
                                                // restrict by them.
                                                if (ust.NurAnTagenMitOeffnungszeitNach == 24 || checkObInnerhalbOeffnungszeit(_fil, _datum, ust.NurAnTagenMitOeffnungszeitNach))
                                                {
                                                    return ust;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            throw new System.InvalidOperationException("Weiß nicht, mit welchem Stundenfaktor Einteilung berechnet werden soll. Liegt das Datum vor einer Zeit, für die Stundenzuschläge definiert wurden?" +
                $"\n\nFür Datum {_datum:d}, Uhrzeit zwischen {_von.ToTimeStringRoundedHmm()} und {_bis.ToTimeStringRoundedHmm()}, Status {_status.Bezeichnung} wurde keine passende Stundenzuschlagsregel gefunden.");
        }

        /// <summary>
        /// Looks up the store's opening-time entry for day d. A null result counts as not open, so
        /// the rule is not applied on that day.
        /// </summary>
        private static bool checkObInnerhalbOeffnungszeit(BOFiliale f, DateTime d, decimal oeffnungszeitNach)
        {
            var oeff = f.OeffnungszeitenProxyNeu()[d]
                .SingleOrEmpty();
            return oeff != null && oeff.IsOpenAfter(oeffnungszeitNach);
            
        }

        /// <summary>
        /// Liefert die Start- und Stopzeiten der für das Datum zutreffenden Zuschläge, die echt innerhalb des Zeitraums liegen, sortiert und ohne Duplikate.
        /// Wenn die Zeit einer Einteilung sich mit dem Stundensatzgrenzwert ändert, wird die Einteilung in diesem Punkt zeitlich gesplittet.
        /// </summary>
        public static List<decimal> GetSchnittstundenByDateTime(DateTime _datum, decimal _startExkl, decimal _stopExkl, IEnumerable<BOUeberstundentyp> utL)
        {
            // Unlike Get, only the validity period, the yearly day range and the weekday decide
            // whether a rule contributes. Aktiv, status, types, holiday and opening-time filters
            // are not looked at here.
            List<decimal> schnittStunden = new List<decimal>();

            foreach (BOUeberstundentyp ust in utL)
            {
                if (ust.IsDatumWithin(_datum))
                {
                    if (!string.IsNullOrEmpty(ust.Wochentag))
                    {
                        if (_datum.DayOfWeek.ToString() != ust.Wochentag)
                        {
                            continue;
                        }
                    }

                    // Example: segment 18 to 22 with rules 0 to 24 and 20 to 24 on that date. Only
                    // 20 lies strictly inside, since 0, 24 and 18 fail the exclusive bounds, so
                    // the result is {20} and the segment splits into 18 to 20 and 20 to 22.
                    if (ust.StartZeit.IsBetweenEE(_startExkl, _stopExkl) && !schnittStunden.Contains(ust.StartZeit))
                    {
                        schnittStunden.Add(ust.StartZeit);
                    }
                    if (ust.StopZeit.IsBetweenEE(_startExkl, _stopExkl) && !schnittStunden.Contains(ust.StopZeit))
                    {
                        schnittStunden.Add(ust.StopZeit);
                    }
                }
            }

            // Duplicates were already kept out by the Contains checks, so sorting leaves ascending
            // unique cut hours.
            schnittStunden.Sort();
            return schnittStunden;
        }

        /// <summary>
        /// Sums StundenDauer of all entries whose rule has Faktor exactly 2. Example: factors 2,
        /// 1.5 and 2 with durations 1, 2 and 0.5 give 1.5; an empty list gives 0. Each entry must
        /// have a rule set, since its Faktor is read without a check.
        /// </summary>
        public static decimal GetStundenMitZuschlagHundProz(List<BOEinteilungMitarbeiterStunde> meL)
        {
            decimal anzahl100Stundenzuschlage = 0;
            foreach (BOEinteilungMitarbeiterStunde me in meL)
            {
                if (me.UeberstundenTyp.Faktor == 2)
                {
                    anzahl100Stundenzuschlage += me.StundenDauer;
                }
            }
            return anzahl100Stundenzuschlage;
        }

        /// <summary>
        /// The recalculation prompt only follows when the edit dialog returns an object, so a
        /// dialog that returns null triggers nothing.
        /// </summary>
        public override void GUIEditieren(object sender, EventArgs e)
        {
            if (GUIEditierenMitRueckgabe(sender, e) != null)
            {
                EinteilungenImZeitraumNeuZeichnen();
            }
        }

        /// <summary>
        /// Same pattern for new rules: recalculation is offered only when the base method returned
        /// a created object, which is passed on unchanged.
        /// </summary>
        public override object GUINeuMitRueckgabewert(object sender, EventArgs e)
        {
            object neu = base.GUINeuMitRueckgabewert(sender, e);
            if (neu != null)
            {
                EinteilungenImZeitraumNeuZeichnen();
            }
            return neu;
        }

        /// <summary>
        /// The validity period is checked before the yearly day range; a date outside GueltigAb to
        /// GueltigBis is rejected without looking at DatumStart and DatumStop.
        /// </summary>
        public bool IsDatumWithin(DateTime _checkDatum)
        {
            if (_checkDatum.Date < GueltigAb.Date || _checkDatum.Date > GueltigBis)
            {
                return false;
            }

            return Tools.Time.TimeOfYear.IsDatumWithinIgnoreYear(_checkDatum, DatumStart, DatumStop);
        }

        /// <summary>
        /// Runs the recalculation prompt after the base delete, so it is not shown if the delete
        /// throws.
        /// </summary>
        public override void Loeschen(bool _force)
        {
            base.Loeschen(_force);
            EinteilungenImZeitraumNeuZeichnen();
        }

        /// <summary>
        /// Fills defaults only for entries not yet saved, so reopening a stored rule keeps its
        /// values. The defaults make a factor 1 rule covering the whole day, the whole day range
        /// and the full supported validity period.
        /// </summary>
        public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
        {
            if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
            {
                return;
            }
            base.StandardWerteVorausfuellen(datenZentrum);

            GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN;
            Faktor = 1;
            DatumStart = new DateTime(2001, 1, 1);
            DatumStop = new DateTime(2001, 12, 31);
            GueltigAb = statischeVariablen.SUPPORTED_DATETIME_MIN;
            GueltigBis = statischeVariablen.SUPPORTED_DATETIME_MAX;
            StartZeit = 0;
            StopZeit = 24;
            NurAnTagenMitOeffnungszeitNach = 24;
        }

        /// <summary>
        /// Existing assignments keep the surcharge they were given until they are recalculated. So
        /// the user is told this, and the plausibility check form opens for the current calendar
        /// year with FixStundeneinteilungenAnrechnung set.
        /// </summary>
        private static void EinteilungenImZeitraumNeuZeichnen()
        {
            System.Windows.Forms.MessageBox.Show("Führen Sie nun eine Plausibilitätsprüfung durch, um den Zuschlag für bestehende Einteilungen neu zu berechnen.");
            Aktionen.Aktion_Aufraeumen.ParameterDatenbankFehlerSuchen p = Presentation.Forms.Plausibilitaetspruefung.GetEmptyparam();
            p.DatumStart = new DateTime(DateTime.Now.Year, 1, 1);
            p.DatumStop = new DateTime(DateTime.Now.Year, 12, 31);
            p.FixStundeneinteilungenAnrechnung = true;
            new Presentation.Forms.Plausibilitaetspruefung()
            {
                MdiParent = Program.Hauptfenster,
                Param = p
            }.Show();
        }

        /// <summary>
        /// Static, so every rule shares one parameter object and the dialog in EinsatzplanOeffnen
        /// opens with the period and employees chosen last time; it starts with the full supported
        /// date range.
        /// </summary>
        private static VonBisMitarbeiters parameterEinsatzplanOeffnen = new VonBisMitarbeiters()
        {
            Startdatum = statischeVariablen.SUPPORTED_DATETIME_MIN,
            Stopdatum = statischeVariablen.SUPPORTED_DATETIME_MAX,
            WennKeineMitarbeiterAusgewaehltAlleAuswaehlen = true,
        };

        /// <summary>
        /// Extends the base context menu. The extra entry appears only for users allowed to view
        /// other people's assignments.
        /// </summary>
        public override System.Windows.Forms.ContextMenuStrip GUIKontextmenueBeiAuswahl
        {
            get
            {
                var res = base.GUIKontextmenueBeiAuswahl;

                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungFremdEinsehen))
                {
                    res.Items.Add("Einsatzplan öffnen", Properties.Resources.Einsatzplanung_ZoomIn).Click += EinsatzplanOeffnen;
                }
                return res;
            }
        }

        /// <summary>
        /// Asks for a period and employees and loads the hourly assignment entries that use this
        /// rule. It keeps one row per date and employee, then opens the planning view on them. It
        /// returns early on cancel, on no hits, or on more than 1000 rows.
        /// </summary>
        private void EinsatzplanOeffnen(object sender, EventArgs e)
		{
			var modus = Forms.AktionParameters.ShowDialog(parameterEinsatzplanOeffnen, "Einteilungen anzeigen", "Einteilungen dieses Zuschlags anzeigen für folgenden Zeitraum");

			// A null result from the dialog means it was cancelled.
			if (modus == null)
            {
				return;
			}

			// Several hourly entries of the same employee on the same day collapse into one row,
			// since the planning view navigates per day and employee.
			List<DatumMitarbeiter> res = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(parameterEinsatzplanOeffnen.Startdatum, parameterEinsatzplanOeffnen.Stopdatum, parameterEinsatzplanOeffnen.Mitarbeiter, this, true, true).GroupBy(x => new { x.Datum, x.Mitarbeiter }).Select(x => x.First()).Select(x => new DatumMitarbeiter { Mitarbeiter = x.Mitarbeiter, Datum = x.Datum }).ToList();

			if (res.Count == 0)
			{
                System.Windows.Forms.MessageBox.Show("Bisher keine Einteilungen zu diesem Zuschlagtyp. Wenn der Typ nicht benötigt wird, sollte er gelöscht oder zumindest deaktiviert werden.");
				return;
			}

			var modGruppiert = res.GroupBy(x => new { x.Mitarbeiter, x.Datum }).Select(x => x.First()).ToList();
			// Caps the view at 1000 rows; 1001 distinct date and employee pairs already show the
			// message and open nothing.
			if (modGruppiert.Count() > 1000)
            {
                System.Windows.Forms.MessageBox.Show($"Es würden {modGruppiert.Count()} Zeilen für die Anzeige benötigt - das ist zu viel (max. 1000 Zeilen) - bitte nochmal probieren und Zeitraum oder Mitarbeiter-Auswahl einschränken.");
                return;
			}
			
			Forms.Einsatzplanung.OpenFormAndNavigateToPlan(new ControllsUser.EventArtsAuswahlFilter(modGruppiert, BOPlanansichtmodus.defaultTrainingStapelAnsicht, Program.Stamm));
		}
	}
}
