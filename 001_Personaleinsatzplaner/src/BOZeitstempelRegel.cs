/*
 * Describes one configurable rule for comparing clocked times with planned times. For day start,
 * break start, break end and day end, each early or late, two minute thresholds split deviations
 * into three bands, and each band carries an AngleichAktion that adjusts the plan, keeps it or
 * asks. Property-grid attributes drive editing, isEigenschaftenKomplett checks the thresholds for
 * consistency, and ToStringUserReadable turns them into German sentences. GUIErstelleStandardwerte
 * seeds four presets into the container that GetGetParentListe returns. The context menu assigns
 * the rule to many Mitarbeiter at once, and GetFruehesteErlaubteStempelzeit derives the earliest
 * permitted clock-in of a day.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Personaleinsatzplaner.Interface;
using Tools;
using Tools.Database;
using Tools.Enums;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
	/// <summary>
	/// Each of the eight deviation groups below follows one pattern: an int xx1Min and xx2Min pair
	/// of minute bounds, a hidden decimal hour twin for each, and xx1Aktion, xx2Aktion and
	/// xx3Aktion for the small, moderate and large band. The group for early day start adds one
	/// extra switch. DisplayName numbering and Category text order the entries in the property
	/// grid, and DefaultProperty makes Bezeichnung the default property.
	/// </summary>
	[TypeConverter(typeof(DatenbankKlassenConverter<BOZeitstempelRegel>))]
	[Category("Was")]
	[DisplayName("Zeitstempel Regelung")]
	[DefaultProperty("Bezeichnung")]
	[BeiProgrammstartLaden]
	public class BOZeitstempelRegel : datenbankKlasse_Stammdaten1, IStammdatenEintragPflicht, IDatenfeldBezeichnung, IDatenfeldAktiv
	{
		/// <summary>
		/// Public constant used as the Bezeichnung of the third preset created in
		/// GUIErstelleStandardwerte. Changing it changes the name written for that preset.
		/// </summary>
		public const string StandardBezeichnungSollAnIstAnpassen = "Soll an Ist anpassen";

		#region "01. Eigenschaften"

		/// <summary>
		/// Among the four presets only 'Keine Zeiterfassung' starts with Aktiv = true; the other
		/// three are created inactive.
		/// </summary>
		[DisplayName("1.2. Aktiv")]
		[Category("01. Eigenschaften")]
		[Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool Aktiv { get; set; }

		/// <summary>
		/// Appears in the header line of ToStringUserReadable and in the confirmation dialog of
		/// RegelungMehrfachZuweisen. The 30-character limit is declared through a DataAnnotations
		/// attribute.
		/// </summary>
		[DisplayName("1.1. Bezeichnung")]
		[Category("01. Eigenschaften")]
		[Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max 30 Zeichen)")]
		[StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
		public string Bezeichnung { get; set; }

		#endregion
		
		#region "02. Autostempel"

		/// <summary>
		/// When true, ToStringUserReadable lists every Status that is Autozeitstempeln,
		/// Stundenweise and Aktiv at once. When false, it states that no status is stamped
		/// automatically. All four presets set it to true.
		/// </summary>
		[DisplayName("2.1. Ausgewählte Stati ignorieren")]
		[Category("02. Autostempel")]
		[Description("Sollen ausgewählte Stati (zB Arztbesuch) ignoriert werden?")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool NLZAutoStempeln { get; set; }

		/// <summary>
		/// Reported in ToStringUserReadable as 'nach Möglichkeit' or 'nicht'. Of the presets, only
		/// 'Autom. bis 15 min' switches it on.
		/// </summary>
		[DisplayName("2.2. Vergessene Pausen stempeln")]
        [Category("02. Autostempel")]
		[Description("Funktioniert nur zu optimalen Bedingungen. (Es wurde vor (oder kurz nach) Beginn der ersten Planung eingestempelt und nach (oder kurz vor) Ende der letzten Planung ausgestempelt)")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool VergessenePauseAutoStempeln { get; set; }

		/// <summary>
		/// Stored as a decimal although it is edited with the minutes editor, unlike the int minute
		/// bounds below. No preset assigns it, so presets keep the decimal default 0.
		/// </summary>
		[DisplayName("2.2.1 Toleranzbereich")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
		[Category("02. Autostempel")]
		[Description("Wenn gestempelter Start oder Stop mehr als diese Toleranz vom Plan abweicht, erfolgt kein Pausen-Autostempel.")]
		public decimal PauseAutoStempelToleranz { get; set; }

		#endregion

		#region 03 Verschieben

		/// <summary>
		/// Members carry explicit, non-consecutive integer values (1, 3, 7, 17, 13), so any code
		/// holding Verschieben as a number depends on exactly these. A new member needs a value not
		/// yet taken.
		/// </summary>
		[TypeConverter(typeof(EnumTypeConverter))]
		public enum Verschiebung
		{
			Immer = 1,
			/// <summary>
			/// According to ToStringUserReadable, both Pausen and PausenEingeschraenktAufIst move
			/// planned breaks by clocked breaks. Only Pausen adds that a shorter break can make up
			/// for coming late or leaving early. The second preset uses PausenEingeschraenktAufIst.
			/// </summary>
			[EnumConstantDisplayName("Pausen (Verspätung einholbar)")] Pausen = 3,
			[EnumConstantDisplayName("Pausen")]PausenEingeschraenktAufIst = 7,

			/// <summary>
			/// Hidden via Browsable(false) but still a valid value. ToStringUserReadable describes
			/// it as moving the planned break in half-hour steps.
			/// </summary>
			[EnumConstantDisplayName("Beta (Test): Pausen grob anpassen (30 min)")]
			[Browsable(false)] PausenGrobAnpassen = 17,

			/// <summary>
			/// Nie produces no sentence in ToStringUserReadable. The first and fourth presets use
			/// it.
			/// </summary>
			Nie = 13
		}

		/// <summary>
		/// isEigenschaftenKomplett reports an error when this is Immer while
		/// RandZVorErstSchicht2AnwAnpass is on. The third preset, 'Soll an Ist anpassen', is the
		/// only one using Immer.
		/// </summary>
		[Category("03. Verschieben")]
		[Description("Planzeiten so zurecht rücken, dass sie besser mit Istzeiten zusammenpassen.\nEmpfehlung: 'Pausen'")]
		public Verschiebung Verschieben { get; set; }

		#endregion

		#region 04.1.
	
		/// <summary>
		/// The members have no explicit values, so SollKorrigieren is 0, NichtsTun 1 and Nachfragen
		/// 2. An action property that is never assigned therefore holds SollKorrigieren.
		/// AngleichAktionConvertToDannzaehltOderWird supplies the sentence ending for each member.
		/// </summary>
		[TypeConverter(typeof(EnumTypeConverter))]
		public enum AngleichAktion
		{
			[EnumConstantDisplayName("Plan an Stempel anpassen")] SollKorrigieren,
			[EnumConstantDisplayName("Plan beibehalten")]NichtsTun,
			[EnumConstantDisplayName("Individuell entscheiden")]Nachfragen,
		}

		#region [Level 1] Grob
		/// <summary>
		/// Not part of the minute-band scheme and not mentioned in ToStringUserReadable. Only the
		/// third preset sets it to SollKorrigieren; the first two ask and 'Keine Zeiterfassung'
		/// keeps the plan.
		/// </summary>
		[DisplayName("4.1.1. Nicht geplant")]
		[Category("04.1. Abweichungen - Grob")]
		[Description("Mitarbeiter war da, obwohl er nicht geplant war")]
		public AngleichAktion NichtGeplant { get; set; }

		/// <summary>
		/// Set to Nachfragen in the first three presets and to NichtsTun in 'Keine Zeiterfassung'.
		/// </summary>
		[DisplayName("4.1.2. Nicht gekommen")]
		[Category("04.1. Abweichungen - Grob")]
		[Description("Mitarbeiter war nicht da, obwohl er geplant war")]
		public AngleichAktion NichtGekommen { get; set; }
		#endregion

		#region [Level 4.2] Einstempeln vor Tagstart	[Beta]

		/// <summary>
		/// Null or a negative value means no opening-time limit: getFruestErlaubteStempelzeit then
		/// returns midnight, which never lifts the maximum in GetFruehesteErlaubteStempelzeit above
		/// same-day limits. With 30 and an opening at 8.0 hours the candidate is 7:30.
		/// GetFruehesteErlaubteStempelzeit reads this from the Mitarbeiter's assigned rule, not
		/// from the instance at hand.
		/// </summary>
		[DisplayName("5.0.1. Start vor Öffnungszeit max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
		[Category("05.0. Einstempeln vor Arbeitstagbeginn vermeiden [Beta]")]
		[Description("Bis zu x Minuten vor Öffnungszeit kann gestempelt werden. Davor erfolgt eine Warnmeldung. ACHTUNG: Funktoniert aktuell nur bei Ellemex2go-Terminal.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int? EinstempelnVorOffnungszeitMinuten { get; set; }

		/// <summary>
		/// Handled like the opening-time limit but measured from the Startzeit of the earliest
		/// assignment passed to GetFruehesteErlaubteStempelzeit. When both limits apply, the later
		/// time wins. Example: 15 with an assignment starting at 9.0 hours gives 8:45.
		/// </summary>
		[DisplayName("5.0.2. Start vor Einteilung max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
		[Category("05.0. Einstempeln vor Arbeitstagbeginn vermeiden [Beta]")]
		[Description("Bis zu x Minuten vor geplantem Arbeitstagbeginn kann gestempelt werden. Davor erfolgt eine Warnmeldung. ACHTUNG: Funktoniert aktuell nur bei Ellemex2go-Terminal.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int? EinstempelnVorGeplantemTagstartMinuten { get; set; }

		/// <summary>
		/// Nullable like the two limits above. None of the presets sets it, so they leave it null.
		/// </summary>
		[DisplayName("5.0.3. Anmeldung vormerken max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
		[Category("05.0. Einstempeln vor Arbeitstagbeginn vermeiden [Beta]")]
		[Description("Bis zu x Minuten vor erlaubter Stempelzeit kann Anmeldung vorgemerkt werden. Gerade in großen Häusern praktisch, damit Mitarbeiter sich erneuten Weg zum Zeiterfassungsterminal spart.")]
		public int? AnmeldungVormerkenMaxMin { get; set; }

		#endregion

		#region [Level 2.1] Einstempeln vor Planbeginn

		/// <summary>
		/// Upper bound of the small band for clocking in before the planned day start.
		/// isEigenschaftenKomplett requires that it does not exceed RandZeitVorErsterSchicht2Min.
		/// When RandZVorErstSchicht2AnwAnpass is set, it must also be above zero and strictly below
		/// that bound.
		/// </summary>
		[DisplayName("5.1.1.1. Leicht frühzeitiger Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
		[Category("05.1. Einstempeln vor Arbeitstagbeginn (zB 8:55 Stempel; 9:00 Planstart)")]
		[Description("Bis zu x Minuten verfrühter Start zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int RandZeitVorErsterSchicht1Min { get; set; }

        /// <summary>
        /// Hour form of the bound, for code that works in decimal hours. Multiples of 3 give exact
        /// two-digit quotients, e.g. 6 / 60 = 0.1 and 15 / 60 = 0.25. By contrast 5 / 60 = 0.0833…
        /// has more digits and is reduced by RoundTo2Digits.
        /// </summary>
        [Browsable(false)]
		public decimal RandZeitVorErsterSchicht1H => (RandZeitVorErsterSchicht1Min / 60m).RoundTo2Digits();
		
        
        /// <summary>
        /// Band-1 action. isEigenschaftenKomplett requires SollKorrigieren here when
        /// RandZVorErstSchicht2AnwAnpass is set.
        /// </summary>
        [DisplayName("5.1.1.2. Aktion bei leicht frühzeitigem Start")]
        [Category("05.1. Einstempeln vor Arbeitstagbeginn (zB 8:55 Stempel; 9:00 Planstart)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
		public AngleichAktion RandZeitVorErsterSchicht1Aktion { get; set; }

		/// <summary>
		/// Upper bound of the moderate band. Deviations beyond it fall into band 3 and use
		/// RandZeitVorErsterSchicht3Aktion.
		/// </summary>
		[DisplayName("5.1.2.1. Moderat frühzeitiger Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("05.1. Einstempeln vor Arbeitstagbeginn (zB 8:55 Stempel; 9:00 Planstart)")]
		[Description("Bis zu x Minuten verfrühter Start zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int RandZeitVorErsterSchicht2Min { get; set; }
		/// <summary>
		/// Same minute-to-hour conversion as RandZeitVorErsterSchicht1H, e.g. 15 minutes gives
		/// 0.25.
		/// </summary>
		[Browsable(false)]
		public decimal RandZeitVorErsterSchicht2H => (RandZeitVorErsterSchicht2Min / 60m).RoundTo2Digits();

		/// <summary>
		/// Must be NichtsTun when RandZVorErstSchicht2AnwAnpass is set, otherwise
		/// isEigenschaftenKomplett adds a message.
		/// </summary>
		[DisplayName("5.1.2.2. Aktion bei moderat frühzeitigem Start")]
        [Category("05.1. Einstempeln vor Arbeitstagbeginn (zB 8:55 Stempel; 9:00 Planstart)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen (Plan verlängern)")]
		public AngleichAktion RandZeitVorErsterSchicht2Aktion { get; set; }

		/// <summary>
		/// When set, ToStringUserReadable replaces the band-2 action sentence with one stating that
		/// time counts from RandZeitVorErsterSchicht1Min minutes before the planned start. The five
		/// conditions it depends on are checked together in isEigenschaftenKomplett. No preset sets
		/// it.
		/// </summary>
		[DisplayName("5.1.2.3. Anwesenheit später beginnen (Beta)")]
		[Category("05.1. Einstempeln vor Arbeitstagbeginn (zB 8:55 Stempel; 9:00 Planstart)")]
		[Description("Anwesenheit erst mit 'Leicht frühzeitiger Start bis max (in Min)' beginnen lassen. Erfordert als 'Aktion bei moderat frühzeitigem Start': 'Plan beibehalten'")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool RandZVorErstSchicht2AnwAnpass { get; set; }

		/// <summary>
		/// Band-3 action for clocking in earlier than RandZeitVorErsterSchicht2Min.
		/// ToStringUserReadable always writes a sentence for it, inserting ' noch ' when band 2 has
		/// a positive bound.
		/// </summary>
		[DisplayName("5.1.3. Aktion bei sehr frühzeitigem Start")]
        [Category("05.1. Einstempeln vor Arbeitstagbeginn (zB 8:55 Stempel; 9:00 Planstart)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion RandZeitVorErsterSchicht3Aktion { get; set; }

		#endregion

		#region [Level 2.2] Einstempeln nach Planbeginn

		/// <summary>
		/// Small-band bound for clocking in after the planned day start. Together with
		/// BeginnErsteSchichtVerspaetet2Min it splits lateness into three bands. The second preset
		/// uses 5 and 15 here, as it does in every group.
		/// </summary>
		[DisplayName("5.2.1. Leicht verspäteter Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
		[Category("05.2. Einstempeln nach Arbeitstagbeginn (zB 9:05 Stempel; 9:00 Planstart)")]
		[Description("Bis zu x Minuten verspätetem Start zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int BeginnErsteSchichtVerspaetet1Min { get; set; }

		/// <summary>
		/// Hour twin of the bound; 3 minutes gives exactly 0.05.
		/// </summary>
		[Browsable(false)]
		public decimal BeginnErsteSchichtVerspaetet1H => (BeginnErsteSchichtVerspaetet1Min / 60m).RoundTo2Digits();

		/// <summary>
		/// Band-1 action. ToStringUserReadable writes its sentence only when the bound is positive
		/// and this action differs from the band-2 action. With equal actions, the band-2 sentence
		/// already states the result for the wider span.
		/// </summary>
		[DisplayName("5.2.2. Aktion bei leicht verspätetem Start")]
        [Category("05.2. Einstempeln nach Arbeitstagbeginn (zB 9:05 Stempel; 9:00 Planstart)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
		public AngleichAktion BeginnErsteSchichtVerspaetet1Aktion { get; set; }

		/// <summary>
		/// Moderate bound for late day start. The second preset sets 15 with SollKorrigieren, so
		/// lateness between 5 and 15 minutes is stated as 'zählt die gestempelte Zeit'.
		/// </summary>
		[DisplayName("5.2.3. Moderat verspäteter Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("05.2. Einstempeln nach Arbeitstagbeginn (zB 9:05 Stempel; 9:00 Planstart)")]
		[Description("Bis zu x Minuten verspäteter Start zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int BeginnErsteSchichtVerspaetet2Min { get; set; }
		[Browsable(false)]
		public decimal BeginnErsteSchichtVerspaetet2H => (BeginnErsteSchichtVerspaetet2Min / 60m).RoundTo2Digits();

		[DisplayName("5.2.4. Aktion bei moderat verspätetem Start")]
        [Category("05.2. Einstempeln nach Arbeitstagbeginn (zB 9:05 Stempel; 9:00 Planstart)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen  (Plan kürzen)")]
		public AngleichAktion BeginnErsteSchichtVerspaetet2Aktion { get; set; }

		/// <summary>
		/// Band-3 action. Where both bounds are 0, as in the first, third and fourth presets,
		/// ToStringUserReadable prints only this band's sentence for the group.
		/// </summary>
		[DisplayName("5.2.5. Aktion bei sehr verspätetem Start")]
        [Category("05.2. Einstempeln nach Arbeitstagbeginn (zB 9:05 Stempel; 9:00 Planstart)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion BeginnErsteSchichtVerspaetet3Aktion { get; set; }
		#endregion

		#region [Level 3.1] Ausstempeln vor Pausenbeginn
		/// <summary>
		/// Clocking out before the planned break start. The Range attribute declares 0 to 1440, one
		/// full day in minutes. isEigenschaftenKomplett reports when this bound exceeds
		/// EndeVerfrueht2Min.
		/// </summary>
		[DisplayName("6.1.1. Leicht verfrühter Stop bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.1. Ausstempeln vor Pausenbeginn (zB 11:55 Stempel; 12:00 Planende)")]
		[Description("Bis zu x Minuten verfrühter Stop zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int EndeVerfrueht1Min { get; set; }
		[Browsable(false)]
		public decimal EndeVerfrueht1H => (EndeVerfrueht1Min / 60m).RoundTo2Digits();
		
        [DisplayName("6.1.2. Aktion bei leicht verfrühtem Stop")]
        [Category("06.1. Ausstempeln vor Pausenbeginn (zB 11:55 Stempel; 12:00 Planende)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
		public AngleichAktion EndeVerfrueht1Aktion { get; set; }

		/// <summary>
		/// Equal bounds pass isEigenschaftenKomplett; only a band-1 bound larger than this one is
		/// reported.
		/// </summary>
		[DisplayName("6.1.3. Moderat verfrühter Stop bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.1. Ausstempeln vor Pausenbeginn (zB 11:55 Stempel; 12:00 Planende)")]
		[Description("Bis zu x Minuten verfrühter Stop zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int EndeVerfrueht2Min { get; set; }
		[Browsable(false)]
		public decimal EndeVerfrueht2H => (EndeVerfrueht2Min / 60m).RoundTo2Digits();

		/// <summary>
		/// In the second preset this is SollKorrigieren and band 3 is Nachfragen, so
		/// ToStringUserReadable writes both the 15-minute sentence and the ' noch früher' sentence.
		/// </summary>
		[DisplayName("6.1.4. Aktion bei moderat verfrühtem Stop")]
        [Category("06.1. Ausstempeln vor Pausenbeginn (zB 11:55 Stempel; 12:00 Planende)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen (Plan kürzen)")]
		public AngleichAktion EndeVerfrueht2Aktion { get; set; }

		[DisplayName("6.1.5. Aktion bei sehr verfrühtem Stop")]
        [Category("06.1. Ausstempeln vor Pausenbeginn (zB 11:55 Stempel; 12:00 Planende)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion EndeVerfrueht3Aktion { get; set; }
		#endregion
		#region [Level 3.2] Ausstempeln nach Pausenbeginn	
		/// <summary>
		/// Clocking out after the planned break start, which ToStringUserReadable words as
		/// 'Pausenbeginn … später'. isEigenschaftenKomplett checks its ordering against
		/// RandZeitNachher2Min.
		/// </summary>
		[DisplayName("6.2.1. Leicht verspäteter Stop bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.2. Ausstempeln nach Pausenbeginn (zB 12:05 Stempel; 12:00 Planende)")]
		[Description("Bis zu x Minuten verspäteter Stop zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int RandZeitNachher1Min { get; set; }
		[Browsable(false)]
		public decimal RandZeitNachher1H => (RandZeitNachher1Min / 60m).RoundTo2Digits();
		
        [DisplayName("6.2.2. Aktion bei leicht verspätetem Stop")]
        [Category("06.2. Ausstempeln nach Pausenbeginn (zB 12:05 Stempel; 12:00 Planende)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
		public AngleichAktion RandZeitNachher1Aktion { get; set; }

		/// <summary>
		/// Moderate bound, declared with the same 0 to 1440 minute range as the other break groups.
		/// </summary>
		[DisplayName("6.2.3. Moderat verspäteter Stop bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.2. Ausstempeln nach Pausenbeginn (zB 12:05 Stempel; 12:00 Planende)")]
		[Description("Bis zu x Minuten verspäteter Stop zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int RandZeitNachher2Min { get; set; }
		[Browsable(false)]
		public decimal RandZeitNachher2H => (RandZeitNachher2Min / 60m).RoundTo2Digits();

		[DisplayName("6.2.4. Aktion bei moderat verspätetem Stop")]
        [Category("06.2. Ausstempeln nach Pausenbeginn (zB 12:05 Stempel; 12:00 Planende)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen (Plan verlängern)")]
		public AngleichAktion RandZeitNachher2Aktion { get; set; }

		[DisplayName("6.2.5. Aktion bei sehr verspätetem Stop")]
        [Category("06.2. Ausstempeln nach Pausenbeginn (zB 12:05 Stempel; 12:00 Planende)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion RandZeitNachher3Aktion { get; set; }
		#endregion
		#region [Level 3.3] Einstempeln vor Pausenende
		/// <summary>
		/// Clocking in before the planned break end. In the second preset this is the only group
		/// whose band-2 action is Nachfragen rather than SollKorrigieren, so an early return from a
		/// break of up to 15 minutes is decided individually.
		/// </summary>
		[DisplayName("6.3.1. Leicht frühzeitiger Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.3. Einstempeln vor Pausenende (zB 12:55 Stempel; 13:00 Planstart)")]
		[Description("Bis zu x Minuten verfrühter Start zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int RandZeitVorher1Min { get; set; }
		[Browsable(false)]
		public decimal RandZeitVorher1H => (RandZeitVorher1Min / 60m).RoundTo2Digits();

		[DisplayName("6.3.2. Aktion bei leicht frühzeitigem Start")]
        [Category("06.3. Einstempeln vor Pausenende (zB 12:55 Stempel; 13:00 Planstart)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
        public AngleichAktion RandZeitVorher1Aktion { get; set; }

		/// <summary>
		/// Moderate bound. isEigenschaftenKomplett reports when RandZeitVorher1Min exceeds it.
		/// </summary>
		[DisplayName("6.3.3. Moderat frühzeitiger Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.3. Einstempeln vor Pausenende (zB 12:55 Stempel; 13:00 Planstart)")]
		[Description("Bis zu x Minuten verfrühter Start zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int RandZeitVorher2Min { get; set; }
		[Browsable(false)]
		public decimal RandZeitVorher2H => (RandZeitVorher2Min / 60m).RoundTo2Digits();

		[DisplayName("6.3.4. Aktion bei moderat frühzeitigem Start")]
        [Category("06.3. Einstempeln vor Pausenende (zB 12:55 Stempel; 13:00 Planstart)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen (Plan verlängern)")]
		public AngleichAktion RandZeitVorher2Aktion { get; set; }

		[DisplayName("6.3.5. Aktion bei sehr frühzeitigem Start")]
        [Category("06.3. Einstempeln vor Pausenende (zB 12:55 Stempel; 13:00 Planstart)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion RandZeitVorher3Aktion { get; set; }
		#endregion
		#region [Level 4.4] Einstempeln nach Pausenende
		/// <summary>
		/// Late return from a break. isEigenschaftenKomplett checks the ordering of its bounds, and
		/// ToStringUserReadable renders them as 'Pausenende … später'.
		/// </summary>
		[DisplayName("6.4.1. Leicht verspäteter Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.4. Einstempeln nach Pausenende (zB 13:05 Stempel; 13:00 Planstart)")]
		[Description("Bis zu x Minuten verspätetem Start zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int BeginnVerspaetet1Min { get; set; }
		[Browsable(false)]
		public decimal BeginnVerspaetet1H => (BeginnVerspaetet1Min / 60m).RoundTo2Digits();

		[DisplayName("6.4.2. Aktion bei leicht verspätetem Start")]
        [Category("06.4. Einstempeln nach Pausenende (zB 13:05 Stempel; 13:00 Planstart)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
		public AngleichAktion BeginnVerspaetet1Aktion { get; set; }

		/// <summary>
		/// Moderate bound. With BeginnVerspaetet1Min 20 and this 15, isEigenschaftenKomplett
		/// reports that BeginnVerspaetet2Min lies before BeginnVerspaetet1Min.
		/// </summary>
		[DisplayName("6.4.3. Moderat verspäteter Start bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("06.4. Einstempeln nach Pausenende (zB 13:05 Stempel; 13:00 Planstart)")]
		[Description("Bis zu x Minuten verspäteter Start zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		[RangeAttribute(0, 1440, ErrorMessage = "Darf nicht negativ sein")]
		public int BeginnVerspaetet2Min { get; set; }
		[Browsable(false)]
		public decimal BeginnVerspaetet2H => (BeginnVerspaetet2Min / 60m).RoundTo2Digits();

		[DisplayName("6.4.4. Aktion bei moderat verspätetem Start")]
        [Category("06.4. Einstempeln nach Pausenende (zB 13:05 Stempel; 13:00 Planstart)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen  (Plan kürzen)")]
		public AngleichAktion BeginnVerspaetet2Aktion { get; set; }

		[DisplayName("6.4.5. Aktion bei sehr verspätetem Start")]
        [Category("06.4. Einstempeln nach Pausenende (zB 13:05 Stempel; 13:00 Planstart)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion BeginnVerspaetet3Aktion { get; set; }
		#endregion

		#region [Level 5.1] Ausstempeln vor Schichtende
		/// <summary>
		/// Clocking out before the planned end of the working day, rendered as 'Arbeitsende …
		/// früher'. Unlike the break groups, these bounds carry no Range attribute.
		/// </summary>
		[DisplayName("7.1.1. Leicht verfrühter Stop bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("07.1. Ausstempeln vor Arbeitstagende (zB 17:55 Stempel; 18:00 Planende)")]
		[Description("Bis zu x Minuten verfrühter Stop zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int EndeLetzteSchichtVerfrueht1Min { get; set; }
		[Browsable(false)]
		public decimal EndeLetzteSchichtVerfrueht1H => (EndeLetzteSchichtVerfrueht1Min / 60m).RoundTo2Digits();
		
        [DisplayName("7.1.2. Aktion bei leicht verfrühtem Stop")]
        [Category("07.1. Ausstempeln vor Arbeitstagende (zB 17:55 Stempel; 18:00 Planende)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
		public AngleichAktion EndeLetzteSchichtVerfrueht1Aktion { get; set; }

		/// <summary>
		/// Moderate bound for leaving early at day end. The second preset uses 15 with
		/// SollKorrigieren.
		/// </summary>
		[DisplayName("7.1.3. Moderat verfrühter Stop bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("07.1. Ausstempeln vor Arbeitstagende (zB 17:55 Stempel; 18:00 Planende)")]
		[Description("Bis zu x Minuten verfrühter Stop zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int EndeLetzteSchichtVerfrueht2Min { get; set; }
		[Browsable(false)]
		public decimal EndeLetzteSchichtVerfrueht2H => (EndeLetzteSchichtVerfrueht2Min / 60m).RoundTo2Digits();

		[DisplayName("7.1.4. Aktion bei moderat verfrühtem Stop")]
        [Category("07.1. Ausstempeln vor Arbeitstagende (zB 17:55 Stempel; 18:00 Planende)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen (Plan kürzen)")]
		public AngleichAktion EndeLetzteSchichtVerfrueht2Aktion { get; set; }

		[DisplayName("7.1.5. Aktion bei sehr verfrühtem Stop")]
        [Category("07.1. Ausstempeln vor Arbeitstagende (zB 17:55 Stempel; 18:00 Planende)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion EndeLetzteSchichtVerfrueht3Aktion { get; set; }
		#endregion
		#region [Level 5.2] Ausstempeln nach Schichtende	
		/// <summary>
		/// Clocking out after the planned end of the working day. isEigenschaftenKomplett reports a
		/// band-1 bound above RandZeitNachLetzterSchicht2Min.
		/// </summary>
		[DisplayName("7.2.1. Leicht verspäteter Stop bis max (in Min)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
        [Category("07.2. Ausstempeln nach Arbeitstagende (zB 18:05 Stempel; 18:00 Planende)")]
		[Description("Bis zu x Minuten verspäteter Stop zählt als kleine Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int RandZeitNachLetzterSchicht1Min { get; set; }
		[Browsable(false)]
		public decimal RandZeitNachLetzterSchicht1H => (RandZeitNachLetzterSchicht1Min / 60m).RoundTo2Digits();
		
        [DisplayName("7.2.2. Aktion bei leicht verspätetem Stop")]
        [Category("07.2. Ausstempeln nach Arbeitstagende (zB 18:05 Stempel; 18:00 Planende)")]
		[Description("Empfehlung: Kleine Abweichungen ignorieren")]
		public AngleichAktion RandZeitNachLetzterSchicht1Aktion { get; set; }

		[DisplayName("7.2.3. Moderat verspäteter Stop bis max (in Min)")]
        [Category("07.2. Ausstempeln nach Arbeitstagende (zB 18:05 Stempel; 18:00 Planende)")]
		[Description("Bis zu x Minuten verspäteter Stop zählt als mittlere Abweichung. Danach zählt es als große Abweichung.\nEmpfehlung: 3, 6, 9, 12... Minuten die sich durch 3 teilen lassen, können ohne Rundungsfehler als Dezimalstunde gespeichert werden.")]
		public int RandZeitNachLetzterSchicht2Min { get; set; }
		[Browsable(false)]
		public decimal RandZeitNachLetzterSchicht2H => (RandZeitNachLetzterSchicht2Min / 60m).RoundTo2Digits();

		[DisplayName("7.2.4. Aktion bei moderat verspätetem Stop")]
        [Category("07.2. Ausstempeln nach Arbeitstagende (zB 18:05 Stempel; 18:00 Planende)")]
		[Description("Empfehlung: Mittlere Abweichung automatisch korrigieren lassen (Plan verlängern)")]
		public AngleichAktion RandZeitNachLetzterSchicht2Aktion { get; set; }

		/// <summary>
		/// Band-3 action of the last group. Its sentence is the final line of the text that
		/// ToStringUserReadable builds.
		/// </summary>
		[DisplayName("7.2.5. Aktion bei sehr verspätetem Stop")]
        [Category("07.2. Ausstempeln nach Arbeitstagende (zB 18:05 Stempel; 18:00 Planende)")]
		[Description("Empfehlung: Bei großer Abweichung soll Nachgefragt werden")]
		public AngleichAktion RandZeitNachLetzterSchicht3Aktion { get; set; }
		#endregion
		
		#endregion

		#region "08. Individuelle Entscheidung"

		/// <summary>
		/// The range is 1 to 60. Rounding to 1-minute steps leaves whole-minute times unchanged,
		/// which is why 1 acts as switched off. The first, third and fourth presets use 1; the
		/// second uses 15.
		/// </summary>
		[DisplayName("8.1 Manuell neue Planzeit runden auf (in Min)")]
        [Category("08. Individuelle Entscheidung")]
		[Description("Empfehlung: 15\nWertebereich [1...60]\nStartzeit wird aufgerundet, Stopzeit wird abgerundet.\n1 = deaktiviert. Empfehlung: 15 (Minuten die sich ohne Rest durch 3 teilen lassen, können ohne Rundungsfehler in eine Dezimalzahl umgewandelt werden)")]
		[Editor(typeof(DezimalUhrzeitMinutenEditor), typeof(UITypeEditor))]
		[RangeAttribute(1, 60, ErrorMessage = "Muss zwischen 1 und 60 liegen")]
		public int ManuelleNeuePlanzeitRundung { get; set; }

		/// <summary>
		/// All four presets set it to false, and ToStringUserReadable does not mention it.
		/// </summary>
		[DisplayName("8.2 Bei Abweichung nachfragen")]
		[Category("08. Individuelle Entscheidung")]
		[Description("Soll Mitarbeiter bei Planabweichungen um eine Begründung gebeten werden?")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool ZeitstempelBeiAbweichungNachfragen { get; set; }

		#endregion

		#region "09. Auflagen"

		/// <summary>
		/// Only the third preset, 'Soll an Ist anpassen', turns this on.
		/// </summary>
		[DisplayName("9.1. Pauseneinhaltung prüfen")]
		[Category("09. Auflagen")]
		[Description("Empfohlen, wenn nur gestempelt und nicht geplant wird. Prüft Pausen anhand eingerahmter Anwesenheit. Diese Einstellung hat keinen Einfluss auf Pausenprüfung anhand von farbiger Planzeit.")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool Pausenpruefung { get; set; }

		#endregion

		#region 10 Plan nur bestätigen

		/// <summary>
		/// Hidden from the grid by Browsable(false) but still declared with a range of 0 to 720
		/// minutes, i.e. up to 12 hours, where 0 means off. No preset sets it.
		/// </summary>
		[DisplayName("10.1. Toleranz (Minuten)")]
		[Category("10. Einteilungen nur bestätigen (nur Windows Zeiterfassung)")]
		[Description("0=Deaktiviert. Die Zeit wird nicht genau erfasst. Statt dessen kann der Mitarbeiter innerhalb eines Tolleranz-Zeitraums am selben Tag den Start und das Ende von Einteilungen bestätigen.")]
		[RangeAttribute(0, 720, ErrorMessage = "Muss zwischen 0 und 720 liegen")]
		[Browsable(false)]
		public int PlanNurBestaetigenTolleranz { get; set; }

		#endregion

		/// <summary>
		/// No preset sets it, so presets start with false. ToStringUserReadable does not include
		/// it.
		/// </summary>
		[DisplayName("11.1. Einteilung beim Abmelden erzeugen")]
		[Category("11. Zeiterfassung ohne Planung [Beta] (nur Ellemex2go Zeiterfassung)")]
		[Description("Erzeugt eine Einteilung beim Abmelden sofern im Zeitraum noch nichts geplant war.")]
		[TypeConverter(typeof(BooleanconverterDE))]
		public bool EinteilungBeiAbmeldungOhnePlan { get; set; }

		/// <summary>
		/// Group label for this kind of master data.
		/// </summary>
		public override string GruppenName => "Zeitstempel Regelungen";

		/// <summary>
		/// Returns datenZentrum.ZeitstempelRegelungen, the same container into which
		/// GUIErstelleStandardwerte writes the presets.
		/// </summary>
		public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
		{
			return datenZentrum.ZeitstempelRegelungen;
		}

        /// <summary>
        /// Maps an action to the tail of a German 'dann …' sentence for ToStringUserReadable, e.g.
        /// SollKorrigieren becomes 'zählt die gestempelte Zeit'. A value outside the three members
        /// yields '???'.
        /// </summary>
        private static string AngleichAktionConvertToDannzaehltOderWird(AngleichAktion pValue)
		{
			switch (pValue)
			{
				case AngleichAktion.SollKorrigieren: return "zählt die gestempelte Zeit";
				case AngleichAktion.NichtsTun: return "zählt die ursprünglich geplante Zeit";
				case AngleichAktion.Nachfragen: return "wird individuell entschieden was zählt";
				default: return "???";
			}
		}

		/// <summary>
		/// Returns the instance itself. Browsable(false) keeps it out of the property grid.
		/// </summary>
		[Browsable(false)]
		public BOZeitstempelRegel Self => this;

		/// <summary>
		/// Table name under which these records are kept.
		/// </summary>
		public override string TabellenName => "tbl_stamm_zeitstempel_regel";

		/// <summary>
		/// Starts from the base-class message and appends one line, ending in '\n', for each broken
		/// rule, so several problems are reported together. If none applies, the base result is
		/// returned unchanged.
		/// </summary>
		public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum)
		{
			string r = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);
            // RandZVorErstSchicht2AnwAnpass is accepted only with band 1 on SollKorrigieren, band
            // 2 on NichtsTun, a positive band-1 bound strictly below the band-2 bound, and
            // Verschieben other than Immer. Each unmet condition adds its own line.
            if (RandZVorErstSchicht2AnwAnpass)
			{
				if (RandZeitVorErsterSchicht2Aktion != AngleichAktion.NichtsTun) r += "'Anwesenheit später beginnen' erfordert bei 'Aktion bei moderat frühzeitigem Start': 'Plan beibehalten'\n";
				if (RandZeitVorErsterSchicht1Aktion != AngleichAktion.SollKorrigieren) r += "'Anwesenheit später beginnen' erfordert bei 'Aktion bei leicht frühzeitigem Start': 'Plan an Stempel anpassen'\n";
				if (RandZeitVorErsterSchicht1Min <= 0) r += "'Anwesenheit später beginnen' erfordert 'Leicht frühzeitiger Start bis max (in Min)' > 0\n";
				// Stricter than the general ordering check below. With bounds 5 and 5 this line
				// reports an error, while the later RandZeitVorErsterSchicht check passes because
				// 5 > 5 is false.
				if (RandZeitVorErsterSchicht2Min <= RandZeitVorErsterSchicht1Min) r += "'Anwesenheit später beginnen' erfordert 'Moderat frühzeitiger Start bis max (in Min)' > 'Leicht frühzeitiger Start bis max (in Min)'\n";
				if (Verschieben == Verschiebung.Immer) r += "'Anwesenheit später beginnen' erfordert Aktion 'Verschieben' <> 'Immer'\n";
            }

			// In each of these six groups the band-1 bound may equal the band-2 bound but not
			// exceed it. The message names the band-2 field first, e.g. 'BeginnVerspaetet2Min
			// liegt vor BeginnVerspaetet1Min'.
			if (BeginnVerspaetet1Min > BeginnVerspaetet2Min) r += "BeginnVerspaetet2Min liegt vor BeginnVerspaetet1Min\n";
			if (EndeVerfrueht1Min > EndeVerfrueht2Min) r += "EndeVerfrueht2Min liegt vor EndeVerfrueht1Min\n";
			if (RandZeitNachher1Min > RandZeitNachher2Min) r += "RandZeitNachher2Min liegt vor RandZeitNachher1Min\n";
			if (RandZeitVorher1Min > RandZeitVorher2Min) r += "RandZeitVorher2Min liegt vor RandZeitVorher1Min\n";
			if (RandZeitVorErsterSchicht1Min > RandZeitVorErsterSchicht2Min) r += "RandZeitVorErsterSchicht2Min liegt vor RandZeitVorErsterSchicht1Min\n";
			if (RandZeitNachLetzterSchicht1Min > RandZeitNachLetzterSchicht2Min) r += "RandZeitNachLetzterSchicht2Min liegt vor RandZeitNachLetzterSchicht1Min\n";
			return r;
		}

		/// <summary>
		/// Creates four presets and hands them to datenZentrum in one call. 'Kein autom. Abgleich'
		/// asks for every deviation. 'Autom. bis 15 min' keeps the plan up to 5 minutes and adjusts
		/// it up to 15 before asking. 'Soll an Ist anpassen' adopts every stamp. 'Keine
		/// Zeiterfassung' keeps the plan throughout.
		/// </summary>
		public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, Parameter.SMTPMailZugangsdaten mailInfo)
		{
			// Every preset sets all band bounds and actions explicitly, so none relies on the
			// default action SollKorrigieren. The bounds are either 0 and 0 or 5 and 15, and
			// RandZVorErstSchicht2AnwAnpass stays false, so all four pass the checks in
			// isEigenschaftenKomplett shown here.
			var def = new List<BOZeitstempelRegel>
			{
				new BOZeitstempelRegel(){NLZAutoStempeln=true, Bezeichnung = "Kein autom. Abgleich", NichtGekommen = AngleichAktion.Nachfragen, NichtGeplant=AngleichAktion.Nachfragen, Verschieben = Verschiebung.Nie, RandZeitNachher1Min = 0, RandZeitNachher1Aktion = AngleichAktion.Nachfragen, RandZeitNachher2Min = 0, RandZeitNachher2Aktion = AngleichAktion.Nachfragen, RandZeitNachher3Aktion = AngleichAktion.Nachfragen, RandZeitVorher1Min = 0, RandZeitVorher1Aktion = AngleichAktion.Nachfragen, RandZeitVorher2Min = 0, RandZeitVorher2Aktion = AngleichAktion.Nachfragen, RandZeitVorher3Aktion = AngleichAktion.Nachfragen, EndeVerfrueht1Min = 0, EndeVerfrueht1Aktion = AngleichAktion.Nachfragen, EndeVerfrueht2Min = 0, EndeVerfrueht2Aktion = AngleichAktion.Nachfragen, EndeVerfrueht3Aktion = AngleichAktion.Nachfragen, BeginnVerspaetet1Min = 0, BeginnVerspaetet1Aktion = AngleichAktion.Nachfragen, BeginnVerspaetet2Min = 0, BeginnVerspaetet2Aktion = AngleichAktion.Nachfragen, BeginnVerspaetet3Aktion = AngleichAktion.Nachfragen, BeginnErsteSchichtVerspaetet1Min = 0, BeginnErsteSchichtVerspaetet1Aktion = AngleichAktion.Nachfragen, BeginnErsteSchichtVerspaetet2Min = 0, BeginnErsteSchichtVerspaetet2Aktion = AngleichAktion.Nachfragen, BeginnErsteSchichtVerspaetet3Aktion = AngleichAktion.Nachfragen, EndeLetzteSchichtVerfrueht1Min = 0, EndeLetzteSchichtVerfrueht1Aktion = AngleichAktion.Nachfragen, EndeLetzteSchichtVerfrueht2Min = 0, EndeLetzteSchichtVerfrueht2Aktion = AngleichAktion.Nachfragen, EndeLetzteSchichtVerfrueht3Aktion = AngleichAktion.Nachfragen, RandZeitNachLetzterSchicht1Min = 0, RandZeitNachLetzterSchicht1Aktion = AngleichAktion.Nachfragen, RandZeitNachLetzterSchicht2Min = 0, RandZeitNachLetzterSchicht2Aktion = AngleichAktion.Nachfragen, RandZeitNachLetzterSchicht3Aktion = AngleichAktion.Nachfragen, RandZeitVorErsterSchicht1Min = 0, RandZeitVorErsterSchicht1Aktion = AngleichAktion.Nachfragen, RandZeitVorErsterSchicht2Min = 0, RandZeitVorErsterSchicht2Aktion = AngleichAktion.Nachfragen, RandZeitVorErsterSchicht3Aktion = AngleichAktion.Nachfragen, ManuelleNeuePlanzeitRundung = 1, VergessenePauseAutoStempeln = false, ZeitstempelBeiAbweichungNachfragen = false, Pausenpruefung = false, Aktiv = false},
				new BOZeitstempelRegel(){NLZAutoStempeln=true, Bezeichnung = "Autom. bis 15 min", NichtGekommen = AngleichAktion.Nachfragen, NichtGeplant=AngleichAktion.Nachfragen, Verschieben = Verschiebung.PausenEingeschraenktAufIst, RandZeitNachher1Min = 5, RandZeitNachher1Aktion = AngleichAktion.NichtsTun, RandZeitNachher2Min = 15, RandZeitNachher2Aktion = AngleichAktion.SollKorrigieren, RandZeitNachher3Aktion = AngleichAktion.Nachfragen, RandZeitVorher1Min = 5, RandZeitVorher1Aktion = AngleichAktion.NichtsTun, RandZeitVorher2Min = 15, RandZeitVorher2Aktion = AngleichAktion.Nachfragen, RandZeitVorher3Aktion = AngleichAktion.Nachfragen, EndeVerfrueht1Min = 5, EndeVerfrueht1Aktion = AngleichAktion.NichtsTun, EndeVerfrueht2Min = 15, EndeVerfrueht2Aktion = AngleichAktion.SollKorrigieren, EndeVerfrueht3Aktion = AngleichAktion.Nachfragen, BeginnVerspaetet1Min = 5, BeginnVerspaetet1Aktion = AngleichAktion.NichtsTun, BeginnVerspaetet2Min = 15, BeginnVerspaetet2Aktion = AngleichAktion.SollKorrigieren, BeginnVerspaetet3Aktion = AngleichAktion.Nachfragen, BeginnErsteSchichtVerspaetet1Min = 5, BeginnErsteSchichtVerspaetet1Aktion = AngleichAktion.NichtsTun, BeginnErsteSchichtVerspaetet2Min = 15, BeginnErsteSchichtVerspaetet2Aktion = AngleichAktion.SollKorrigieren, BeginnErsteSchichtVerspaetet3Aktion = AngleichAktion.Nachfragen, EndeLetzteSchichtVerfrueht1Min = 5, EndeLetzteSchichtVerfrueht1Aktion = AngleichAktion.NichtsTun, EndeLetzteSchichtVerfrueht2Min = 15, EndeLetzteSchichtVerfrueht2Aktion = AngleichAktion.SollKorrigieren, EndeLetzteSchichtVerfrueht3Aktion = AngleichAktion.Nachfragen, RandZeitNachLetzterSchicht1Min = 5, RandZeitNachLetzterSchicht1Aktion = AngleichAktion.NichtsTun, RandZeitNachLetzterSchicht2Min = 15, RandZeitNachLetzterSchicht2Aktion = AngleichAktion.SollKorrigieren, RandZeitNachLetzterSchicht3Aktion = AngleichAktion.Nachfragen, RandZeitVorErsterSchicht1Min = 5, RandZeitVorErsterSchicht1Aktion = AngleichAktion.NichtsTun, RandZeitVorErsterSchicht2Min = 15, RandZeitVorErsterSchicht2Aktion = AngleichAktion.SollKorrigieren, RandZeitVorErsterSchicht3Aktion = AngleichAktion.Nachfragen, ManuelleNeuePlanzeitRundung = 15, VergessenePauseAutoStempeln = true, ZeitstempelBeiAbweichungNachfragen = false, Pausenpruefung = false, Aktiv = false},
				
				new BOZeitstempelRegel()
					{
						NLZAutoStempeln = true,
						Bezeichnung = StandardBezeichnungSollAnIstAnpassen,
						NichtGekommen = AngleichAktion.Nachfragen,
						NichtGeplant = AngleichAktion.SollKorrigieren,
						Verschieben = Verschiebung.Immer,
						RandZeitNachher1Min = 0,
						RandZeitNachher1Aktion = AngleichAktion.NichtsTun,
						RandZeitNachher2Min = 0,
						RandZeitNachher2Aktion = AngleichAktion.NichtsTun,
						RandZeitNachher3Aktion = AngleichAktion.SollKorrigieren,
						RandZeitVorher1Min = 0,
						RandZeitVorher1Aktion = AngleichAktion.NichtsTun,
						RandZeitVorher2Min = 0,
						RandZeitVorher2Aktion = AngleichAktion.NichtsTun,
						RandZeitVorher3Aktion = AngleichAktion.SollKorrigieren,
						EndeVerfrueht1Min = 0,
						EndeVerfrueht1Aktion = AngleichAktion.NichtsTun,
						EndeVerfrueht2Min = 0,
						EndeVerfrueht2Aktion = AngleichAktion.NichtsTun,
						EndeVerfrueht3Aktion = AngleichAktion.SollKorrigieren,
						BeginnVerspaetet1Min = 0,
						BeginnVerspaetet1Aktion = AngleichAktion.NichtsTun,
						BeginnVerspaetet2Min = 0,
						BeginnVerspaetet2Aktion = AngleichAktion.NichtsTun,
						BeginnVerspaetet3Aktion = AngleichAktion.SollKorrigieren,
						BeginnErsteSchichtVerspaetet1Min = 0,
						BeginnErsteSchichtVerspaetet1Aktion = AngleichAktion.NichtsTun,
						BeginnErsteSchichtVerspaetet2Min = 0,
						BeginnErsteSchichtVerspaetet2Aktion = AngleichAktion.NichtsTun,
						BeginnErsteSchichtVerspaetet3Aktion = AngleichAktion.SollKorrigieren,
						EndeLetzteSchichtVerfrueht1Min = 0,
						EndeLetzteSchichtVerfrueht1Aktion = AngleichAktion.NichtsTun,
						EndeLetzteSchichtVerfrueht2Min = 0,
						EndeLetzteSchichtVerfrueht2Aktion = AngleichAktion.NichtsTun,
						EndeLetzteSchichtVerfrueht3Aktion = AngleichAktion.SollKorrigieren,
						RandZeitNachLetzterSchicht1Min = 0,
						RandZeitNachLetzterSchicht1Aktion = AngleichAktion.NichtsTun,
						RandZeitNachLetzterSchicht2Min = 0,
						RandZeitNachLetzterSchicht2Aktion = AngleichAktion.NichtsTun,
						RandZeitNachLetzterSchicht3Aktion = AngleichAktion.SollKorrigieren,
						RandZeitVorErsterSchicht1Min = 0,
						RandZeitVorErsterSchicht1Aktion = AngleichAktion.NichtsTun,
						RandZeitVorErsterSchicht2Min = 0,
						RandZeitVorErsterSchicht2Aktion = AngleichAktion.NichtsTun,
						RandZeitVorErsterSchicht3Aktion = AngleichAktion.SollKorrigieren,
						ManuelleNeuePlanzeitRundung = 1,
						VergessenePauseAutoStempeln = false,
						ZeitstempelBeiAbweichungNachfragen = false,
						Pausenpruefung = true,
						Aktiv = false
					},

				new BOZeitstempelRegel(){NLZAutoStempeln=true, Bezeichnung = "Keine Zeiterfassung", NichtGekommen = AngleichAktion.NichtsTun, NichtGeplant=AngleichAktion.NichtsTun, Verschieben = Verschiebung.Nie, RandZeitNachher1Min = 0, RandZeitNachher1Aktion = AngleichAktion.NichtsTun, RandZeitNachher2Min = 0, RandZeitNachher2Aktion = AngleichAktion.NichtsTun, RandZeitNachher3Aktion = AngleichAktion.NichtsTun, RandZeitVorher1Min = 0, RandZeitVorher1Aktion = AngleichAktion.NichtsTun, RandZeitVorher2Min = 0, RandZeitVorher2Aktion = AngleichAktion.NichtsTun, RandZeitVorher3Aktion = AngleichAktion.NichtsTun, EndeVerfrueht1Min = 0, EndeVerfrueht1Aktion = AngleichAktion.NichtsTun, EndeVerfrueht2Min = 0, EndeVerfrueht2Aktion = AngleichAktion.NichtsTun, EndeVerfrueht3Aktion = AngleichAktion.NichtsTun, BeginnVerspaetet1Min = 0, BeginnVerspaetet1Aktion = AngleichAktion.NichtsTun, BeginnVerspaetet2Min = 0, BeginnVerspaetet2Aktion = AngleichAktion.NichtsTun, BeginnVerspaetet3Aktion = AngleichAktion.NichtsTun, BeginnErsteSchichtVerspaetet1Min = 0, BeginnErsteSchichtVerspaetet1Aktion = AngleichAktion.NichtsTun, BeginnErsteSchichtVerspaetet2Min = 0, BeginnErsteSchichtVerspaetet2Aktion = AngleichAktion.NichtsTun, BeginnErsteSchichtVerspaetet3Aktion = AngleichAktion.NichtsTun, EndeLetzteSchichtVerfrueht1Min = 0, EndeLetzteSchichtVerfrueht1Aktion = AngleichAktion.NichtsTun, EndeLetzteSchichtVerfrueht2Min = 0, EndeLetzteSchichtVerfrueht2Aktion = AngleichAktion.NichtsTun, EndeLetzteSchichtVerfrueht3Aktion = AngleichAktion.NichtsTun, RandZeitNachLetzterSchicht1Min = 0, RandZeitNachLetzterSchicht1Aktion = AngleichAktion.NichtsTun, RandZeitNachLetzterSchicht2Min = 0, RandZeitNachLetzterSchicht2Aktion = AngleichAktion.NichtsTun, RandZeitNachLetzterSchicht3Aktion = AngleichAktion.NichtsTun, RandZeitVorErsterSchicht1Min = 0, RandZeitVorErsterSchicht1Aktion = AngleichAktion.NichtsTun, RandZeitVorErsterSchicht2Min = 0, RandZeitVorErsterSchicht2Aktion = AngleichAktion.NichtsTun, RandZeitVorErsterSchicht3Aktion = AngleichAktion.NichtsTun, ManuelleNeuePlanzeitRundung = 1, VergessenePauseAutoStempeln = false, ZeitstempelBeiAbweichungNachfragen = false, Pausenpruefung = false, Aktiv = true},
			};
			datenZentrum.ZeitstempelRegelungen.AddRangeInklInDBNeuAnlegen(def);
		}

		/// <summary>
		/// Extends the base context menu with 'Ausformulierung anzeigen' and a 'Hinterlegen bei...'
		/// submenu. The submenu holds one entry for all Mitarbeiter and one per active Filiale,
		/// ordered by AnzeigeRang; each Filiale entry holds one per active Abteilung. Each Filiale
		/// and Abteilung entry's employee list is computed while the menu is built and stored in
		/// Tag. A click therefore acts on the employees as they were at that moment.
		/// </summary>
		public override ContextMenuStrip GUIKontextmenueBeiAuswahl
		{
			get
			{
				ContextMenuStrip mnu = base.GUIKontextmenueBeiAuswahl;

				var tsmiToReadable = new ToolStripMenuItem("Ausformulierung anzeigen");
				tsmiToReadable.Click += tsmiToReadable_Click;
				mnu.Items.Add(tsmiToReadable);

				ToolStripMenuItem tsmiDetails = new ToolStripMenuItem("Hinterlegen bei...");
				mnu.Items.Add(tsmiDetails);

				var tsmiAlleMa = new ToolStripMenuItem("allen Mitarbeitern");
				tsmiAlleMa.Click += FuerAlleMaHinterlegen;
				tsmiDetails.DropDownItems.Add(tsmiAlleMa);

				foreach (var filiale in Program.Stamm.Filialen
					 .get(new FilterByActive<BOFiliale>(true), true, false).Values.OrderBy(x => x.AnzeigeRang))
				{
					var tsmiFilMa = new ToolStripMenuItem("allen Mitarbeitern der Filiale " + filiale.Bezeichnung);
					// Filiale entries and their Abteilung entries both take the Filiale's Farbe as
					// background.
					tsmiFilMa.BackColor = filiale.Farbe;
					// Active Mitarbeiter of this Filiale that do not already have this rule. Those
					// already assigned are left out of the confirmation count.
					tsmiFilMa.Tag = Program.Stamm.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true), true, false).Values
						.Where(x => (x.ZeitstempelRegelung != this) && (x.ParentFiliale == filiale)).ToList();

					tsmiFilMa.Click += tsmiFil_Click;
					tsmiDetails.DropDownItems.Add(tsmiFilMa);
					foreach (BOAbteilung abt in Program.Stamm.Abteilungen.get(new FilterByActiveAgency<BOAbteilung>(true, filiale), true, false).Values.OrderBy(x => x.AnzeigeRang))
					{
						var tsmiAbtMa = new ToolStripMenuItem("allen Mitarbeitern der Abteilung " + abt.Bezeichnung);
						tsmiAbtMa.BackColor = filiale.Farbe;
						// Active Mitarbeiter of the Abteilung, chosen by FilterByActiveDepartment,
						// again excluding those already on this rule. No ParentFiliale comparison
						// is applied here.
						tsmiAbtMa.Tag = Program.Stamm.Mitarbeiter.get(new FilterByActiveDepartment<BOMitarbeiter>(true, abt), true, false).Values
							.Where(x => x.ZeitstempelRegelung != this).ToList();

						// Same handler as the Filiale entries. It reads only Tag, so both kinds of
						// entry behave alike.
						tsmiAbtMa.Click += tsmiFil_Click;
						tsmiFilMa.DropDownItems.Add(tsmiAbtMa);
					}
				}
				return mnu;
			}
		}

		/// <summary>
		/// Shows the output of ToStringUserReadable in a multiline text window owned by the main
		/// window.
		/// </summary>
		private void tsmiToReadable_Click(object sender, EventArgs e)
		{
			Forms.TextMultiline.Show(ToStringUserReadable(), "Ausformulierte Regel", "Ausformulierte Regel", true, Program.Hauptfenster);
		}

		private void tsmiFil_Click(object sender, EventArgs e)
		{
            // The list was stored in Tag when the menu was built, for both Filiale and Abteilung
            // entries.
            var toSave = (sender as ToolStripMenuItem).Tag as List<BOMitarbeiter>;
            RegelungMehrfachZuweisen(toSave);
		}

		public void FuerAlleMaHinterlegen(object sender, EventArgs e)
		{
			// Unlike the Filiale and Abteilung entries, this takes every Mitarbeiter in the master
			// data that lacks this rule, active or not. The closing message of
			// RegelungMehrfachZuweisen splits its count into active and inactive.
			List<BOMitarbeiter> toSave = Program.Stamm.Mitarbeiter.Values.Where(x => x.ZeitstempelRegelung != this).ToList();
			RegelungMehrfachZuweisen(toSave);
		}

		/// <summary>
		/// Builds the text block by block: header, automatic status stamping, forgotten breaks and
		/// the Verschieben mode. Four paragraphs follow, for day start, break start, break end and
		/// day end. Each paragraph covers early and late stamps, with up to three sentences per
		/// direction.
		/// </summary>
		public override string ToStringUserReadable()
		{
			var builder = new StringBuilder();
			builder.AppendFormat("Zeitstempelregelung '{0}'", Bezeichnung).AppendLine();

			if (NLZAutoStempeln)
			{
				// Status names are joined with ', '. If no status qualifies, the sentence ends
				// after the colon with nothing listed.
				string namenStati = string.Join(", ", Program.Stamm.Statusse.Values.Where(x => x.Autozeitstempeln && x.Stundenweise && x.Aktiv).Select(x => x.Bezeichnung).ToArray());
				builder.AppendFormat("Folgende geplante Stati werden automatisch gestempelt:  {0}", namenStati).AppendLine();
			}
			else builder.Append("Es wird kein Status automatisch gestempelt.").AppendLine();

			builder.AppendFormat("Vergessene Pausenstempelungen werden {0} automatisch gestempelt", VergessenePauseAutoStempeln ? "nach Möglichkeit" : "nicht").AppendLine();

			// Nie, and any value outside the listed members, adds no sentence. The blank line
			// after this chain is written in every case.
			if (Verschieben == Verschiebung.Pausen)
				builder.AppendLine("Geplante Pausen verschieben sich anhand gestempelter Pausen. Durch kürzere Pausen kann man Verspätungen / frühers Gehen ausgleichen");
			else if (Verschieben == Verschiebung.PausenEingeschraenktAufIst)
				builder.AppendLine("Geplante Pausen verschieben sich anhand gestempelter Pausen.");
			else if (Verschieben == Verschiebung.Immer)
				builder.AppendLine("Geplante Zeit verschiebt sich anhand gestempelter Zeit. Wer früher kommt, kann früher gehen.");
			else if (Verschieben == Verschiebung.PausenGrobAnpassen)
				builder.AppendLine("Geplante Pause verschiebt sich anhand gestempelter Zeit im Halbstundentakt.");
			builder.AppendLine();

			// The second preset shows the pattern here. With bound 5, NichtsTun differs from
			// SollKorrigieren, so the text reads '… bis zu 5 Minuten früher gestempelt als
			// geplant, dann zählt die ursprünglich geplante Zeit.'
			if (RandZeitVorErsterSchicht1Min > 0 && RandZeitVorErsterSchicht1Aktion != RandZeitVorErsterSchicht2Aktion)
				builder.AppendFormat("Wird Arbeitsbeginn bis zu {0} Minuten früher gestempelt als geplant, dann {1}.", RandZeitVorErsterSchicht1Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitVorErsterSchicht1Aktion)).AppendLine();
			// The band-2 sentence follows the same rule, compared against band 3. For the second
			// preset, 15 minutes with SollKorrigieren versus Nachfragen yields '… bis zu 15
			// Minuten früher …, dann zählt die gestempelte Zeit.'
			if (RandZeitVorErsterSchicht2Min > 0 && RandZeitVorErsterSchicht2Aktion != RandZeitVorErsterSchicht3Aktion)
			{
				// With RandZVorErstSchicht2AnwAnpass the sentence names both bounds instead of an
				// action. For example, 15 and 5 give '… bis zu 15 Minuten …, dann zählt Zeit ab 5
				// Minuten vor der ursprünglich geplanten Zeit.'
				if (RandZVorErstSchicht2AnwAnpass)
				{
					builder.AppendLine(string.Format("Wird Arbeitsbeginn bis zu {0} Minuten früher gestempelt als geplant, dann zählt Zeit ab {1} Minuten vor der ursprünglich geplanten Zeit.",
						RandZeitVorErsterSchicht2Min, RandZeitVorErsterSchicht1Min));
				}
				else builder.AppendFormat("Wird Arbeitsbeginn bis zu {0} Minuten früher gestempelt als geplant, dann {1}.", RandZeitVorErsterSchicht2Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitVorErsterSchicht2Aktion)).AppendLine();
			}
			// The band-3 sentence is always written, with ' noch ' inserted when band 2 has a
			// positive bound. The second preset reads 'Wird Arbeitsbeginn noch früher gestempelt
			// …, dann wird individuell entschieden was zählt.' Presets with all bounds at zero
			// read 'Wird Arbeitsbeginn früher …'.
			builder.AppendFormat("Wird Arbeitsbeginn{0}früher gestempelt als geplant, dann {1}.", RandZeitVorErsterSchicht2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(RandZeitVorErsterSchicht3Aktion)).AppendLine();

			// Late day start follows the same three-sentence pattern. The groups below repeat it
			// with their own fields and wording.
			if (BeginnErsteSchichtVerspaetet1Min > 0 && BeginnErsteSchichtVerspaetet1Aktion != BeginnErsteSchichtVerspaetet2Aktion)
				builder.AppendFormat("Wird Arbeitsbeginn bis zu {0} Minuten später gestempelt als geplant, dann {1}.", BeginnErsteSchichtVerspaetet1Min, AngleichAktionConvertToDannzaehltOderWird(BeginnErsteSchichtVerspaetet1Aktion)).AppendLine();
			if (BeginnErsteSchichtVerspaetet2Min > 0 && BeginnErsteSchichtVerspaetet2Aktion != BeginnErsteSchichtVerspaetet3Aktion)
				builder.AppendFormat("Wird Arbeitsbeginn bis zu {0} Minuten später gestempelt als geplant, dann {1}.", BeginnErsteSchichtVerspaetet2Min, AngleichAktionConvertToDannzaehltOderWird(BeginnErsteSchichtVerspaetet2Aktion)).AppendLine();
			builder.AppendFormat("Wird Arbeitsbeginn{0}später gestempelt als geplant, dann {1}.", BeginnErsteSchichtVerspaetet2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(BeginnErsteSchichtVerspaetet3Aktion)).AppendLine();
			builder.AppendLine();

			// Break start, early: EndeVerfrueht fields, worded as 'Pausenbeginn … früher'.
			if (EndeVerfrueht1Min > 0 && EndeVerfrueht1Aktion != EndeVerfrueht2Aktion)
				builder.AppendFormat("Wird Pausenbeginn bis zu {0} Minuten früher gestempelt als geplant, dann {1}.", EndeVerfrueht1Min, AngleichAktionConvertToDannzaehltOderWird(EndeVerfrueht1Aktion)).AppendLine();
			if (EndeVerfrueht2Min > 0 && EndeVerfrueht2Aktion != EndeVerfrueht3Aktion)
				builder.AppendFormat("Wird Pausenbeginn bis zu {0} Minuten früher gestempelt als geplant, dann {1}.", EndeVerfrueht2Min, AngleichAktionConvertToDannzaehltOderWird(EndeVerfrueht2Aktion)).AppendLine();
			builder.AppendFormat("Wird Pausenbeginn{0}früher gestempelt als geplant, dann {1}.", EndeVerfrueht2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(EndeVerfrueht3Aktion)).AppendLine();

			// Break start, late: RandZeitNachher fields, worded as 'Pausenbeginn … später'.
			if (RandZeitNachher1Min > 0 && RandZeitNachher1Aktion != RandZeitNachher2Aktion)
				builder.AppendFormat("Wird Pausenbeginn bis zu {0} Minuten später gestempelt als geplant, dann {1}.", RandZeitNachher1Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitNachher1Aktion)).AppendLine();
			if (RandZeitNachher2Min > 0 && RandZeitNachher2Aktion != RandZeitNachher3Aktion)
				builder.AppendFormat("Wird Pausenbeginn bis zu {0} Minuten später gestempelt als geplant, dann {1}.", RandZeitNachher2Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitNachher2Aktion)).AppendLine();
			builder.AppendFormat("Wird Pausenbeginn{0}später gestempelt als geplant, dann {1}.", RandZeitNachher2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(RandZeitNachher3Aktion)).AppendLine();
			builder.AppendLine();

			// Break end, early: RandZeitVorher fields. In the second preset bands 2 and 3 both
			// ask, so the band-2 sentence is skipped. The 5-minute band-1 sentence is then
			// followed directly by the ' noch früher' sentence.
			if (RandZeitVorher1Min > 0 && RandZeitVorher1Aktion != RandZeitVorher2Aktion)
				builder.AppendFormat("Wird Pausenende bis zu {0} Minuten früher gestempelt als gepalnt, dann {1}.", RandZeitVorher1Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitVorher1Aktion)).AppendLine();
			if (RandZeitVorher2Min > 0 && RandZeitVorher2Aktion != RandZeitVorher3Aktion)
				builder.AppendFormat("Wird Pausenende bis zu {0} Minuten früher gestempelt als gepalnt, dann {1}.", RandZeitVorher2Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitVorher2Aktion)).AppendLine();
			builder.AppendFormat("Wird Pausenende{0}früher gestempelt als geplant, dann {1}.", RandZeitVorher2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(RandZeitVorher3Aktion)).AppendLine();

			// Break end, late: BeginnVerspaetet fields.
			if (BeginnVerspaetet1Min > 0 && BeginnVerspaetet1Aktion != BeginnVerspaetet2Aktion)
				builder.AppendFormat("Wird Pausenende bis zu {0} Minuten später gestempelt als geplant, dann {1}.", BeginnVerspaetet1Min, AngleichAktionConvertToDannzaehltOderWird(BeginnVerspaetet1Aktion)).AppendLine();
			if (BeginnVerspaetet2Min > 0 && BeginnVerspaetet2Aktion != BeginnVerspaetet3Aktion)
				builder.AppendFormat("Wird Pausenende bis zu {0} Minuten später gestempelt als geplant, dann {1}.", BeginnVerspaetet2Min, AngleichAktionConvertToDannzaehltOderWird(BeginnVerspaetet2Aktion)).AppendLine();
			builder.AppendFormat("Wird Pausenende{0}später gestempelt als geplant, dann {1}.", BeginnVerspaetet2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(BeginnVerspaetet3Aktion)).AppendLine();
			builder.AppendLine();

			// Day end, early and late: EndeLetzteSchichtVerfrueht and RandZeitNachLetzterSchicht
			// fields. No blank line follows this last paragraph.
			if (EndeLetzteSchichtVerfrueht1Min > 0 && EndeLetzteSchichtVerfrueht1Aktion != EndeLetzteSchichtVerfrueht2Aktion)
				builder.AppendFormat("Wird Arbeitsende bis zu {0} Minuten früher gestempelt als geplant, dann {1}.", EndeLetzteSchichtVerfrueht1Min, AngleichAktionConvertToDannzaehltOderWird(EndeLetzteSchichtVerfrueht1Aktion)).AppendLine();
			if (EndeLetzteSchichtVerfrueht2Min > 0 && EndeLetzteSchichtVerfrueht2Aktion != EndeLetzteSchichtVerfrueht3Aktion)
				builder.AppendFormat("Wird Arbeitsende bis zu {0} Minuten früher gestempelt als geplant, dann {1}.", EndeLetzteSchichtVerfrueht2Min, AngleichAktionConvertToDannzaehltOderWird(EndeLetzteSchichtVerfrueht2Aktion)).AppendLine();
			builder.AppendFormat("Wird Arbeitsende{0}früher gestempelt als geplant, dann {1}.", EndeLetzteSchichtVerfrueht2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(EndeLetzteSchichtVerfrueht3Aktion)).AppendLine();

			if (RandZeitNachLetzterSchicht1Min > 0 && RandZeitNachLetzterSchicht1Aktion != RandZeitNachLetzterSchicht2Aktion)
				builder.AppendFormat("Wird Arbeitsende bis zu {0} Minuten später gestempelt als geplant, dann {1}.", RandZeitNachLetzterSchicht1Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitNachLetzterSchicht1Aktion)).AppendLine();
			if (RandZeitNachLetzterSchicht2Min > 0 && RandZeitNachLetzterSchicht2Aktion != RandZeitNachLetzterSchicht3Aktion)
				builder.AppendFormat("Wird Arbeitsende bis zu {0} Minuten später gestempelt als geplant, dann {1}.", RandZeitNachLetzterSchicht2Min, AngleichAktionConvertToDannzaehltOderWird(RandZeitNachLetzterSchicht2Aktion)).AppendLine();
			builder.AppendFormat("Wird Arbeitsende{0}später gestempelt als geplant, dann {1}.", RandZeitNachLetzterSchicht2Min > 0 ? " noch " : " ", AngleichAktionConvertToDannzaehltOderWird(RandZeitNachLetzterSchicht3Aktion)).AppendLine();

			return builder.ToString();
		}

		/// <summary>
		/// Assigns this rule to the given Mitarbeiter after a Yes in a confirmation dialog; an
		/// empty list returns without any dialog. Each Mitarbeiter is changed in memory and flagged
		/// geaendert. The whole list then goes to InDBUpdaten in a single call, and a message
		/// reports the total and the active and inactive counts.
		/// </summary>
		private void RegelungMehrfachZuweisen(List<BOMitarbeiter> tosave)
		{
			if (tosave.Count > 0)
			{
				// A No answer leaves every Mitarbeiter in the list untouched.
				if (DialogResult.Yes == MessageBox.Show(string.Format("Regelung {0} wirklich bei ({1}) Mitarbeitern hinterlegen?", Bezeichnung, tosave.Count), "Sicher?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				{
					foreach (var ma in tosave)
					{
						ma.ZeitstempelRegelung = this;
						ma.DatenbankStatus = BOStatus.geaendert;
					}
					Program.Stamm.Mitarbeiter.InDBUpdaten(tosave);
					// Example: 12 Mitarbeiter, 9 of them active, gives '… bei 12 Mitarbeitern
					// hinterlegt (9 davon aktive und 3 inaktive)'.
					MessageBox.Show(string.Format("Regelung wurde bei {0} Mitarbeitern hinterlegt ({1} davon aktive und {2} inaktive)", tosave.Count, tosave.Where(x => x.Aktiv).Count(), tosave.Where(x => !x.Aktiv).Count()));
				}
			}
		}

		/// <summary>
		/// Returns the earliest time on datum at which clocking in is allowed: the maximum of
		/// midnight, the opening-time limit and the assignment limit, so the strictest limit wins.
		/// The minute allowances come from mitarbeiter's own ZeitstempelRegelung. Example: opening
		/// 8.0 with 30 minutes gives 7:30, assignment start 9.0 with 15 minutes gives 8:45, and the
		/// result is 8:45.
		/// </summary>
		public static DateTime GetFruehesteErlaubteStempelzeit(DateTime datum, BOFiliale filiale, BOMitarbeiter mitarbeiter, BOEinteilungMitarbeiterStunde fruehesteEinteilung, DatenZentrum dz)
		{
			if (fruehesteEinteilung != null)
			{
				// The assignment must lie on the same calendar day as datum. Otherwise an
				// ArgumentException is thrown before anything is computed.
				if (fruehesteEinteilung.Datum.Date != datum.Date) throw new ArgumentException("Datum passt nicht zusammen");
			}

			// Midnight is always a candidate, so the result never lies before the start of datum.
			// This holds even when a limit reaches into the previous day, e.g. an opening at 0.25
			// hours with 30 minutes gives 23:45 the day before.
			var kandidaten = new List<DateTime> { datum.Date };

			// Opening times of the Filiale for that day. StartMorgens is read only when
			// IrgendwannGeoeffnet is true, so a closed day contributes no opening candidate.
			var fruesteOeffnung = new BOOeffnungszeitRegel.OeffnungszeitGrouper.OGMain(filiale, dz)[datum.Date].SingleOrEmpty();
			if (fruesteOeffnung.IrgendwannGeoeffnet)
				kandidaten.Add(getFruestErlaubteStempelzeit(datum, mitarbeiter.ZeitstempelRegelung.EinstempelnVorOffnungszeitMinuten, fruesteOeffnung.StartMorgens.Value));

			// Without an assignment, only the opening-time limit applies, if there is one.
			if (fruehesteEinteilung != null)
				kandidaten.Add(getFruestErlaubteStempelzeit(datum, mitarbeiter.ZeitstempelRegelung.EinstempelnVorGeplantemTagstartMinuten, fruehesteEinteilung.Startzeit));

			return kandidaten.Max();
		}

		/// <summary>
		/// Turns a minute allowance and a start in decimal hours into a time on datum: the start
		/// minus the allowance converted to hours. A null or negative allowance returns midnight,
		/// which cannot outrank any other same-day candidate in the caller's maximum.
		/// </summary>
		private static DateTime getFruestErlaubteStempelzeit(DateTime datum, int? maxFrueherMinuten, decimal startMorgens)
		{
			// 0 is accepted, in which case the allowed time is the start itself.
			if (maxFrueherMinuten.HasValue && maxFrueherMinuten >= 0)
			{
				// Rounded to four decimals: 10 minutes becomes 0.1667 hours, while a multiple of 3
				// such as 9 gives exactly 0.15.
				var fruehster = Math.Round(((decimal)maxFrueherMinuten.Value) / 60, 4);

				// Example: 8.0 minus 0.1667 gives 7.8333 hours, about 7:49:59.9 rather than 7:50.
				// With 9 minutes the result is 7.85 hours, i.e. 7:51.
				var fruehsterStartzeit = startMorgens - fruehster;

				// Cast to double because TimeSpan.FromHours takes a double. A negative value lands
				// on the previous day.
				return datum.Date.Add(TimeSpan.FromHours((double)fruehsterStartzeit));
			}
			// Midnight of datum stands for no limit here.
			return datum.Date;
		}
	}
}
