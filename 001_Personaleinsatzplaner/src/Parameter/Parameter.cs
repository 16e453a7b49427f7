/*
 * Holds the parameter objects that the program's dialogs let users fill in, with attributes that
 * set labels, categories, editors and converters for property-grid style editing. Most classes
 * implement IParameterValidierung through isValid, which returns an empty string when the input is
 * acceptable and otherwise German error text; some classes collect every error, others return the
 * first. Date setters normalise their input by cutting off the time of day or snapping to week
 * boundaries, so later comparisons work on whole days or weeks. Some members read or fill
 * selections from the global master data in Program.Stamm, so they need it loaded first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Personaleinsatzplaner;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools.Time;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Parameter
{
    /// <summary>
    /// Stores a fixed anchor date plus a day offset; the displayed Datum is always computed from
    /// them, so editing either AnzahlTage or Datum changes the same stored value.
    /// </summary>
    public class Vergleichsdatum
	{
		public Vergleichsdatum(DateTime pAusgangsdatum)
		{
			// The time is cut off so that the subtraction in the Datum setter gives whole days;
			// with a time part on the anchor, a date earlier in the same direction could truncate
			// to an offset that is one day off.
			this.AusgangsDatum = pAusgangsdatum.Date;
			this.NurLeistungszeit = true;
		}

		/// <summary>
		/// RefreshProperties.All makes the editor re-read every property after a change, so Datum
		/// updates on screen when the offset is edited.
		/// </summary>
		[DisplayName("Anzahl Tage")]
		[Description("-1 = Vortag")]
		[RefreshProperties(RefreshProperties.All)]
		public int AnzahlTage { get; set; }

		/// <summary>
		/// The private setter means the anchor is fixed after construction; only the offset can
		/// move.
		/// </summary>
		[DisplayName("Ausgangsdatum")]
		public DateTime AusgangsDatum { get; private set; }

		[Description("Standard = ja.\nStandardmäßig werden nur Leistungszeiten kopiert. Nichtleistungszeiten (wie Schulungen, Arztbesuche oder Urlaube) werden übersprungen.")]
		[DisplayName("Nur Leistungszeiten")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool NurLeistungszeit { get; set; }

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Erster zu kopierender Tag")]
		public DateTime Datum
		{
			// Example: with an offset of -1, Datum is the day before the anchor; with 0 it is the
			// anchor itself.
			get { return this.AusgangsDatum.AddDays(this.AnzahlTage); }
			// The difference is taken in whole days, negative for days before the anchor; choosing
			// a day two days before the anchor stores -2.
			set { this.AnzahlTage = (value.Date - this.AusgangsDatum).Days; }
		}
	}


    /// <summary>
    /// Parameters for a weekly evaluation over selected departments; isValid reports every failing
    /// check at once rather than stopping at the first.
    /// </summary>
    public class BudgetCheck : IParameterValidierung
    {
        private DateTime startdatum;

        [Category("Selektierung")]
        [TypeConverter(typeof(DateConverter))]
        [Description("Muss Montag sein, da Auswertung wochenweise erfolgt")]
        [DisplayName("Start")]
        public DateTime Startdatum { get => startdatum;
			// The entered date is replaced by the StartOfWeek of the week that GetWeek returns for
			// it, so the stored start is always a week boundary and not the typed day.
			set => startdatum = value.GetWeek().StartOfWeek;
		}

        private DateTime stopdatum;

        [Category("Selektierung")]
        [TypeConverter(typeof(DateConverter))]
        [Description("Muss Sonntag sein, da Auswertung wochenweise erfolgt")]
        [DisplayName("Stop")]
        public DateTime Stopdatum { get => stopdatum;
			// Likewise snapped to the StopOfWeek, so a partly selected last week is widened to its
			// whole week.
			set => stopdatum = value.GetWeek().StopOfWeek; }

        [Category("Selektierung")]
        public FilialeAbteilung Gruppierung { get; set; }

        [Category("Selektierung")]
        [Editor(typeof(AbteilungsAuswahlEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(AbteilungsListConverter))]
        public List<BOAbteilung> Abteilungen { get; set; }




        [Category("Anleitung")]
        [Description("Soll eine Erklärung zur Auswertung mitgedruckt werden?")]
        [TypeConverter(typeof(BooleanconverterDE))]
        public bool Anleitung { get; set; }

        /// <summary>
        /// Each failing check appends one line ending in a newline; for example a start after the
        /// stop plus no departments yields two lines, while a fully valid object yields an empty
        /// string.
        /// </summary>
        public string isValid()
        {
            string ret = string.Empty;

            if (this.Startdatum > this.Stopdatum)
            {
                ret += "Startdatum muss kleiner gleich Stopdatum sein\n";
            }
            if (!this.Startdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                ret += $"Start muss zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN:d} und {statischeVariablen.SUPPORTED_DATETIME_MAX:d} sein\n";
            }
            if (!this.Stopdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                ret += $"Stop muss zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN:d} und {statischeVariablen.SUPPORTED_DATETIME_MAX:d} sein\n";
            }
            if (this.Abteilungen == null || this.Abteilungen.Count == 0)
            {
                ret += "Es muss mindestens 1 Abteilung ausgewählt werden\n";
            }

            return ret;
        }
    }

    /// <summary>
    /// Extends the employee and date range selection with a required list of statuses.
    /// </summary>
    public class VonBisMitarbeitersStatusse : VonBisMitarbeiters
    {
        [TypeConverter(typeof(StatusListConverter))]
        [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOEinteilungStatus> Statusse { get; set; }

        /// <summary>
        /// Overrides the base check, so a caller holding this object typed as VonBisMitarbeiters
        /// also runs the status check. The status check runs before the base
        /// check, so an empty status list hides any date or employee error.
        /// </summary>
        public override string isValid()
        {
            // Because this returns early, the base check does not run, so its automatic filling of
            // the employee list does not happen while no status is selected.
            if (this.Statusse == null || this.Statusse.Count == 0)
            {
                return "Bitte Status auswählen";
            }

            return base.isValid();
        }
    }

    /// <summary>
    /// Date range and employee selection; isValid returns only the first failing message and may
    /// also fill the employee list as a side effect.
    /// </summary>
    public class VonBisMitarbeiters : IParameterValidierung
    {
        private DateTime startdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Startdatum { get => startdatum;
			// Only the date is kept, so a start and stop on the same day compare as equal and pass
			// the order check.
			set => startdatum = value.Date; }

        private DateTime stopdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Stopdatum { get => stopdatum;
			set => stopdatum = value.Date; }

        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungUndFirmaAuswahlEditor), typeof(UITypeEditor))]
        [Category("Wer")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        /// <summary>
        /// Hidden from the editor; set from code to turn on the automatic selection of every
        /// employee in isValid.
        /// </summary>
        [Browsable(false)]
        public bool WennKeineMitarbeiterAusgewaehltAlleAuswaehlen { get; set; }

        public virtual string isValid()
        {
            // The fill runs before any date check, so it happens even when the date range turns
            // out invalid; a second call leaves a filled list untouched.
            if (this.WennKeineMitarbeiterAusgewaehltAlleAuswaehlen)
            {
                if (this.Mitarbeiter == null || this.Mitarbeiter.Count == 0)
                {
                    // After this, the employee check below fails only if the master data itself
                    // holds no employees.
                    this.Mitarbeiter = Program.Stamm.Mitarbeiter.Values.ToList();
                }
            }

            // Unlike BudgetCheck, checks stop at the first failure and only that message is
            // returned.
            if (this.Startdatum > this.Stopdatum)
            {
                return "Startdatum muss kleiner gleich Stopdatum sein";
            }

            if (!Startdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                return $"Startdatum muss im Bereich zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN} und {statischeVariablen.SUPPORTED_DATETIME_MAX} liegen.";
            }
            if (!Stopdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                return $"Stopdatum muss im Bereich zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN} und {statischeVariablen.SUPPORTED_DATETIME_MAX} liegen.";
            }
            if (this.Mitarbeiter == null || this.Mitarbeiter.Count == 0)
            {
                return "Min. 1 Mitarbeiter auswählen";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Date range with a single employee and a free-text note; isValid checks only date order and
    /// that an employee is set, so the note may be null or empty and dates are not checked against
    /// the supported range.
    /// </summary>
    public class VonBisAnmerkungMitarbeiter : IParameterValidierung
    {
        private DateTime startdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Startdatum
        {
            get => startdatum;
            set => startdatum = value.Date;
        }

        private DateTime stopdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Stopdatum
        {
            get => stopdatum;
            set => stopdatum = value.Date;
        }

        public string Anmerkung { get; set; }


        public BOMitarbeiter Mitarbeiter { get; set; }

        public string isValid()
        {
            if (this.Startdatum > this.Stopdatum)
            {
                return "Startdatum muss kleiner gleich Stopdatum sein";
            }
            if (this.Mitarbeiter == null)
            {
                return "Mitarbeiter auswählen";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Inherits the date, employee and auto-fill behaviour unchanged; the sort choice is not
    /// validated.
    /// </summary>
    public class VonBisMitarbeitersSortiert : VonBisMitarbeiters
    {
        public MitarbeiterSortierung MitarbeiterSortierung { get; set; }
    }


    /// <summary>
    /// Date range, employees and statuses for a performance evaluation; the numeric limits are
    /// stored as entered and not checked in isValid.
    /// </summary>
    public class VonBisMinimumStunden : IParameterValidierung
    {
        private DateTime startdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Startdatum
        {
            get => startdatum;
            set => startdatum = value.Date;
        }

        private DateTime stopdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Stopdatum
        {
            get => stopdatum;
            set => stopdatum = value.Date;
        }

        [DisplayName("Minimum Stunden")]
        [Description("Mitarbeiter, die im Zeitraum weniger Stunden (mit ausgewählten Statussen) haben, werden übersprungen")]
        [Category("Was")]
        public int MinimumStunden { get; set; }

        /// <summary>
        /// Per its description, a very large value such as 99999 effectively turns the best-days
        /// filter off; zero or negative values are not rejected here.
        /// </summary>
        [DisplayName("Die besten x Tage")]
        [Description("Die Leistungsfähigkeit zeigt sich in starken Zeiten. Durchschnitt wird von umsatzstärksten x Tagen berechnet. Diese Filterfunktion deaktivieren durch eingabe einer sehr hohen Zahl wie 99999")]
        [Category("Was")]
        public int BestOf { get; set; }

        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungAuswahlEditor), typeof(UITypeEditor))]
        [Category("Wer")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }


        [TypeConverter(typeof(StatusListConverter))]
        [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
        [Category("Was")]
        public List<BOEinteilungStatus> Statusse { get; set; }

        [DisplayName("Maximale Stundenleistung")]
        [Description("Damit lässt sich der Effekt von aussergewöhnlichen Ereignissen (zB ein Kunde macht Großeinkauf) begrenzen")]
        [Category("Was")]
        public int MaxStundenleistung { get; set; }


        /// <summary>
        /// Collects all failures, one line each; the dates are checked only for order, not against
        /// the supported range.
        /// </summary>
        public string isValid()
        {
            string ret = string.Empty;

            if (this.Startdatum > this.Stopdatum)
            {
                ret += "Startdatum muss kleiner gleich Stopdatum sein\n";
            }
            if (this.Mitarbeiter == null || this.Mitarbeiter.Count == 0)
            {
                ret += "Es muss mindestens 1 Mitarbeiter ausgewählt werden.\n";
            }
            if (this.Statusse == null || this.Statusse.Count == 0)
            {
                ret += "Es muss mindestens 1 Status ausgewählt werden.\n";
            }

            return ret;
        }
    }

    /// <summary>
    /// Date range for a data import with an option to delete old data first and a wait limit in
    /// seconds; only the date order is validated, so any Timeout value, including zero or negative,
    /// is accepted.
    /// </summary>
    public class VonBisClean : IParameterValidierung
	{
		private DateTime startdatum;

		[TypeConverter(typeof(DateConverter))]
		[Category("Wann")]
		public DateTime Startdatum
		{
			get => startdatum;
			set => startdatum = value.Date;
		}

		private DateTime stopdatum;

		[TypeConverter(typeof(DateConverter))]
		[Category("Wann")]
		public DateTime Stopdatum
		{
			get => stopdatum;
			set => stopdatum = value.Date;
		}

		[TypeConverter(typeof(BooleanconverterDE))]
		[Description("Alte Daten zuerst löschen. Vorsicht, wenn Sie aus verschiedenen Quellen Daten importieren")]
		public bool Bereinigen { get; set; }


		[Description("Abhängig von der Leistungsfähigkeit ihres Wawi-Servers kann die Aufbereitung der Daten unterschiedlich lange dauern. Legen Sie hier eine maximale Wartezeit fest, bevor die Abfrage abgebrochen werden soll.")]
		[DisplayName("Max. Wartezeit (in Sekunden)")]
		public int Timeout { get;set; }


		public string isValid()
        {
            if (this.Startdatum > this.Stopdatum)
            {
                return "Startdatum muss kleiner gleich Stopdatum sein";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// A time span within a day in decimal hours, where 8.5 means 8:30, as produced by TotalHours
    /// in ParseListFromCommaString.
    /// </summary>
    public class StundeStartStop : IParameterValidierung, IComparable<StundeStartStop>
	{
		public StundeStartStop(decimal _start, decimal _stop)
		{
			this.Startzeit = _start;
			this.Stopzeit = _stop;
		}

		/// <summary>
		/// Needed for the object initializer in ParseListFromCommaString.
		/// </summary>
		public StundeStartStop()
		{
		}

		[Category("Wann")]
		[TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
		[Editor(typeof(DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public decimal Startzeit { get; set; }

		[Category("Wann")]
		[TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
		[Editor(typeof(DezimalUhrzeitEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public decimal Stopzeit { get; set; }

		[TypeConverter(typeof(DezimalUhrzeitConverter2Digits))]
		public decimal Dauer
		{
			// Example: 8.5 to 12.25 gives 3.75 hours; nothing stops it going negative when
			// Stopzeit is before Startzeit.
			get => this.Stopzeit - this.Startzeit;
		}

		/// <summary>
		/// Requires a strictly positive duration, so a span with equal start and stop is rejected
		/// here even though ParseListFromCommaString keeps such spans.
		/// </summary>
		public string isValid()
		{
			if (this.Stopzeit <= this.Startzeit)
			{
				return "Stopzeit muss größer als Startzeit sein";
			}
			return string.Empty;
		}

		public override string ToString()
		{
			// Uses the current culture's number format, so under German culture 8.5 to 12 prints
			// as "8,50-12,00".
			return $"{this.Startzeit:n}-{this.Stopzeit:n}";
		}

		/// <summary>
		/// Orders by start, then by stop for equal starts; any instance sorts after null. Example:
		/// 8-10 comes before 8-12, which comes before 9-10.
		/// </summary>
		public int CompareTo(StundeStartStop other)
		{
			if (other == null)
			{
				return 1;
			}

			int start = this.Startzeit.CompareTo(other.Startzeit);
			if (start != 0)
			{
				return start;
			}

			return this.Stopzeit.CompareTo(other.Stopzeit);
		}

		public List<StundeStartStop> GetConflicting(IEnumerable<StundeStartStop> andere)
		{
			// Strict comparisons mean spans that only touch do not conflict: 8-12 against 12-14
			// fails 12 < 12, while 8-12 against 11-13 conflicts. An instance contained in andere
			// is matched against itself when its duration is positive.
			return andere.Where(x => x.Startzeit < this.Stopzeit && x.Stopzeit > this.Startzeit).ToList();
		}

		/// <summary>
		/// Splits on commas, then each piece on the hyphen; pieces without exactly one hyphen are
		/// skipped silently, as is a pair whose start lies after its stop. Input order is kept. An
		/// empty string yields an empty list.
		/// </summary>
		public static List<StundeStartStop> ParseListFromCommaString(string s)
		{
			var ret = new List<StundeStartStop>();
			foreach (string zss in s.Split(Convert.ToChar(",")))
			{
				string[] sss = zss.Split(Convert.ToChar("-"));
				if (sss.Length == 2)
				{
					// Each side is converted with convertStringToTime and then to hours rounded to
					// two digits; if the sides give 8 and 12.5 hours the entry is 8-12.5.
					decimal start = sss[0].Trim().convertStringToTime(true).TotalHours.RoundTo2Digits();
					decimal stop = sss[1].Trim().convertStringToTime(true).TotalHours.RoundTo2Digits();
					if (start <= stop)
					{
						ret.Add(new StundeStartStop { Startzeit = start, Stopzeit = stop });
					}
				}
			}

			return ret;
		}
	}

    /// <summary>
    /// Adds a department to the date and employee selection inherited from DatumMitarbeiter.
    /// </summary>
    public class DatumMitarbeiterAbteilung : DatumMitarbeiter
    {
        public BOAbteilung Abteilung { get; set; }
    }


    /// <summary>
    /// Selects a date range, departments and which rows and columns a sales report shows; only the
    /// dates and the department selection are validated.
    /// </summary>
    public class VonBisUmsatzgruppierung : IParameterValidierung
    {
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Zeilen")]
        [DisplayName("Vorjahr")]
        [Description("Vergleich zum Vorjahr zeigen.")]
        public bool ShowVorjahrSumme { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung")]
        [DisplayName("Prozente")]
        [Description("Abgleich Ist-Umsatz und Ist-Stundenverbrauch, im Vergleich zum Umsatzplan bzw. Stundenbudget.")]
		public bool ShowProzente { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Bons")]
        public bool ShowBons { get; set; }


        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Teile")]
        public bool ShowTeile { get; set; }


        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Teile/Bon")]
        public bool ShowTeileProBon { get; set; }


        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("€/Bon")]
        public bool ShowEuroProBon { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Anwesende Mitarbeiter")]
        public bool ShowMitarbeiter { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Stunden (Leistungszeit)")]
        [Description("Dauer von angerechneten Leistungs-Stunden.")]
        public bool ShowLeistungsStundenAngerechnet { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Stundenbudget")]
        public bool ShowPlanStunden { get; set; }


        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("€/Stunde erreicht (Hauptstatus)")]
        [Description("Umsatz pro angerechneter Hauptstatus-Stunden.")]
        public bool ShowEuroProHauptstatusStundeErreicht { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Umsatz Plan kummuliert")]
        public bool ShowUmsatzPlanKummuliert { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Umsatz Ist kummuliert")]
        public bool ShowUmsatzIstKummuliert { get; set; }


        /// <summary>
        /// Skipped by XML serialisation; the department selection is carried by AbteilungenIds
        /// instead.
        /// </summary>
        [TypeConverter(typeof(AbteilungsListConverter))]
        [Editor(typeof(AbteilungsAuswahlEditor), typeof(UITypeEditor))]
        [Category("Wo")]
        [XmlIgnore]
        public List<BOAbteilung> Abteilungen { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("Bons/Std")]
        public bool ShowBonsProStunde { get; set; }

        /// <summary>
        /// Hidden from the editor, but as a public read-write property it is what XmlSerializer
        /// writes and reads in place of Abteilungen.
        /// </summary>
        [Browsable(false)]
        public int[] AbteilungenIds
        {
            // Returns an empty array rather than null when nothing is selected.
            get => this.Abteilungen?.Select(x => x.ID).ToArray() ?? new int[0];

            // Rebuilds the list from the master departments: IDs missing from the master data are
            // dropped silently, duplicate IDs add nothing extra, and the order follows the master
            // data, not the array.
            set => this.Abteilungen = Program.Stamm.Abteilungen.Values.Where(x => value.Contains(x.ID)).ToList();
        }

        [Category("Darstellung")]
        public KeineFilialeAbteilungstypAbteilung Umsatzgruppierung { get; set; }

        private DateTime startdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Startdatum
        {
            get => startdatum;
            set => startdatum = value.Date;
        }

        private DateTime stopdatum;

        [TypeConverter(typeof(DateConverter))]
        [Category("Wann")]
        public DateTime Stopdatum
        {
            get => stopdatum;
            set => stopdatum = value.Date;
        }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Zeilen")]
        [DisplayName("Kummuliert")]
        [Description("Kummuliert ab 1.1.")]
        public bool ShowJahrKummuliert { get; set; }

		[Category("Wann")]
		[DisplayName("Vorjahr Vergleichsmodus")]
		[Description("Achtung: Monatsvergleich beim Umsatz hinkt bei Monatstag weil Anzahl an umsatzfreien Sonntagen oder starken Samstagen normal unterschiedlich sind.")]
		public VorjahrVergleich VorjahrVergleichsModus { get; set; }

        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Darstellung/Spalten")]
        [DisplayName("€/Stunde geplant (Hauptstatus)")]
        [Description("Umsatz pro angerechneter Hauptstatus-Stunden.")]
		public bool ShowEuroProHauptstatusStundeGeplant { get; set; }

        /// <summary>
        /// Returns the first failing message; a range that crosses into another calendar year is
        /// rejected even when start and stop are otherwise valid, and a null department list counts
        /// as empty.
        /// </summary>
        public string isValid()
        {
            if (this.Startdatum > this.Stopdatum)
            {
                return "Startdatum muss kleiner gleich Stopdatum sein";
            }
            if (this.Startdatum.Year != this.Stopdatum.Year)
            {
                return "Startdatum muss im gleichen Jahr wie Stopdatum sein.";
            }
            if (!this.Startdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                return "Startdatum ist zu klein oder zu groß.";
            }
            if (!this.Stopdatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
            {
                return "Stopdatum ist zu klein oder zu groß.";
            }
            if ((this.Abteilungen?.Count ?? 0) == 0)
            {
                return "Es musss mindestens eine Abteilung ausgewählt werden.";
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Holds only the customer's branch choice and has no validation.
    /// </summary>
    public class Branchentyp
    {
        [Description("Ihre Branche")]
        public Kundenbranche Branche { get; set; }
    }
}
