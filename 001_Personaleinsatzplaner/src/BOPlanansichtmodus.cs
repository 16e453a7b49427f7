/*
 * Defines a planning-view mode record whose display options live in an Einsatzplaneineinstellungen
 * object that is persisted as the serialized text of the Objekt property. The private Objekt
 * setter is the single place that rebuilds Einstellungen from text; an empty string yields
 * built-in default settings, which StandardWerteVorausfuellen and Clone both depend on.
 * GUIErstelleStandardwerte seeds ten named modes into datenZentrum.Plantoolansichtmodi and stores
 * three of them on Program.ConfigServer as standard views. Three static, unsaved template
 * instances sit alongside. Sorting orders modes by Rang, then Bezeichnung, then ID, while Equals
 * looks only at the serialized settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Drawing.Text;

namespace Personaleinsatzplaner
{
	/// <summary>
	/// A saved mode carries a name, an active flag, a rank and its settings; everything the
	/// planning grid shows is held in Einstellungen rather than in columns of its own, so the table
	/// row mainly stores the Objekt text. The class is both comparable, for ordering lists of
	/// modes, and cloneable, with Clone rebuilding the settings object from its serialized form.
	/// </summary>
	[BeiProgrammstartLaden]
	[TypeConverter(typeof(DatenbankKlassenConverter<BOPlanansichtmodus>))]
	[Category("Eigenschaften")]
	public class BOPlanansichtmodus : datenbankKlasse_Stammdaten1, IComparable<BOPlanansichtmodus>, ICloneable, Interface.IDatenfeldBezeichnung, Interface.IDatenfeldAktiv, Interface.IStammdatenEintragPflicht
	{
		#region ALT TRAINING

		/// <summary>
		/// Two sort choices; the display name on Startzeit shows that it orders by start time first
		/// and then by the name, while Standard has no display name of its own.
		/// </summary>
		[TypeConverter(typeof(Tools.Enums.EnumTypeConverter))]
		public enum Sortierung
		{
			/// <summary>
			/// Default choice, because it is the first member and so has the underlying value 0.
			/// </summary>
			Standard,
			/// <summary>
			/// The attribute gives the text shown in place of the member name wherever the enum
			/// converter is used for display.
			/// </summary>
			[Tools.Enums.EnumConstantDisplayName("Startzeit, Bezeichnung")]
			Startzeit
		}


		/// <summary>
		/// Both seeded reconciliation modes, "Zeitabgleich Filiale" and "Zeitabgleich Mitarbeiter",
		/// begin with this text, so a name test against it matches both of them.
		/// </summary>
		public const string ZeitabgleichAnsichtErkennungsString = "Zeitabgleich";

		#endregion ALT TRAINING

		/// <summary>
		/// Produces a working copy for a new template and marks it by name, so the copy can be told
		/// apart from the entry it came from in any list that shows Bezeichnung.
		/// </summary>
		public BOPlanansichtmodus CreateTempClone()
		{
			// The base helper does the cloning and template preparation; the result is cast back
			// because the helper returns a base-typed object.
			var _Clon = (BOPlanansichtmodus)CloneAndPrepareForCreateNewTemplate();
			// The suffix check keeps repeated temp cloning from stacking suffixes: cloning
			// "Plane_Filiale (temp)" again still yields "Plane_Filiale (temp)". Bezeichnung must
			// not be null here, since EndsWith is called on it directly.
			if (!_Clon.Bezeichnung.EndsWith(" (temp)"))
			{
				// Suffix is appended once, with a leading space, e.g. "Drucke_Woche" becomes
				// "Drucke_Woche (temp)".
				_Clon.Bezeichnung += " (temp)";
			}

			// Returned object is the prepared clone; the instance this method was called on keeps
			// its name unchanged.
			return _Clon;
		}

		#region Neu (2022-09-27)

		/// <summary>
		/// DefaultValue(true) only tells the property grid and designer which value counts as the
		/// default; a new instance still starts with false until Aktiv is set, which is why every
		/// seeded entry below sets it explicitly.
		/// </summary>
		[Category("Eigenschaften")]
		[Description("Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
		[TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
		[DefaultValue(true)]
		public bool Aktiv { get; set; }

		/// <summary>
		/// StringLength is a validation attribute, so the 30-character limit is enforced only where
		/// data-annotation validation runs, not by this setter. The name also drives Druckansicht
		/// below.
		/// </summary>
		[Category("Eigenschaften")]
		[Description("Geben Sie eine Bezeichnung für diesen Eintrag an (max. 30 Zeichen).\nKonvention: Wenn die Bezeichnung 'druck' enthält, wird die Ansicht für den Druck optimiert.")]
		[StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
		public string Bezeichnung { get; set; }

		/// <summary>
		/// Case-insensitive substring test on the name: "Drucke_Woche" and "Druck_Abteilung" give
		/// true, "Plane_Filiale" and "Digitaler_Aushang" give false, and a null or empty name gives
		/// false without calling ToLower. There is no setter, so renaming is the only way to switch
		/// print mode.
		/// </summary>
		[Category("Eigenschaften")]
		[Description("Konvention: Wenn die Bezeichnung 'druck' enthält, wird die Ansicht für den Druck optimiert.")]
		[TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
		public bool Druckansicht => !string.IsNullOrEmpty(Bezeichnung) && Bezeichnung.ToLower().Contains("druck");

		/// <summary>
		/// The setter is private, so outside this class the settings change only through their own
		/// properties or by assigning Objekt; the seeding code below can set it directly because it
		/// runs inside the class.
		/// </summary>
		[DefaultValue(null)]
		public Einsatzplaneineinstellungen Einstellungen { get; private set; }

		/// <summary>
		/// Fixed group label returned for every instance of this type, overriding the base member.
		/// </summary>
		public override string GruppenName => "Planungs-Ansicht-Modus";

		/// <summary>
		/// Serialized form of Einstellungen and the link between the settings object and stored
		/// text. Hidden from the property grid so the raw text is not edited by hand; the private
		/// setter is used by Clone and StandardWerteVorausfuellen in this class.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		public string Objekt
		{
			// Serializes on every read, so the text always reflects the current state of
			// Einstellungen, including changes made through its properties after it was loaded.
			get
			{
				// A mode without settings reports an empty string rather than null.
				if (Einstellungen == null)
				{
					// Empty text round-trips to default settings: passing it back into the setter
					// creates the default Einstellungen instead of leaving it null.
					return string.Empty;
				}
				else
				{
					// Uses the shared serializer; the same helper's deserialize is used in the
					// setter, so both directions must stay paired for stored text to load again.
					return Tools.Serializing.serialize(Einstellungen);
				}
			}
			// Assigning Objekt always replaces the Einstellungen reference; it never updates the
			// existing settings object in place.
			private set
			{
				// Null and empty are treated alike, so both produce the default settings.
				if (string.IsNullOrEmpty(value))
				{
					// Defaults are a generic sans-serif font family and a 30-minute span per
					// planning column; every other setting keeps whatever its own type initializes
					// it to.
					Einstellungen = new Einsatzplaneineinstellungen() { Schriftart = new FontFamily(GenericFontFamilies.SansSerif), SpalteEinteilungZeitspanne = new TimeSpan(0, 30, 0) };
				}
				else
				{
					// Non-empty text is handed to the deserializer; text that it cannot read
					// surfaces from that call, because the setter does not catch anything.
					Einstellungen = Tools.Serializing.deserialize<Einsatzplaneineinstellungen>(value);
				}
			}
		}

		/// <summary>
		/// Points the base class at the list that holds every mode; GUIErstelleStandardwerte adds
		/// its seeded entries to the same list.
		/// </summary>
		public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum) => datenZentrum.Plantoolansichtmodi;

		/// <summary>
		/// Primary sort key in CompareTo: a lower Rang sorts first whatever the names are. None of
		/// the seeded or static entries set it, so they all share 0 and fall back to name order.
		/// </summary>
		public int Rang { get; set; }

		/// <summary>
		/// Returns the instance itself, hidden from the property grid, so a binding that needs a
		/// member path can bind to the whole object.
		/// </summary>
		[Browsable(false)]
		public BOPlanansichtmodus Self => this;

		/// <summary>
		/// Table name handed to the base class for database access to this type.
		/// </summary>
		public override string TabellenName => "tbl_vorlage_plantoolansichtmodus";

		#endregion Neu (2022-09-27)

		#region PAM 5.3.18

		/// <summary>
		/// Seeds the standard modes: two print layouts through one range add, then eight single
		/// adds, each created and saved in turn. Three of them are also stored as standard views on
		/// Program.ConfigServer. Nothing here checks for existing entries, so a second call adds
		/// the same ten names again. Only datenZentrum is read in the shown body.
		/// </summary>
		public void GUIErstelleStandardwerte(Enumeration.Kundenbranche branche, BORegion region, bool mehrereAbteilungenJeFiliale, DatenZentrum datenZentrum, Personaleinsatzplaner.Parameter.SMTPMailZugangsdaten mailInfo)
		{
			// First batch: "Drucke_Woche" is active and breaks pages after 6 dates without an
			// Aufgabentyp legend, while "Drucke_Datum_Filiale" is inactive, breaks after each date
			// and adds the task column and the Aufgabentyp and header legends. Both names contain
			// "druck", so Druckansicht is true for both. MinStartzeit = 08 is simply the number 8,
			// since C# has no octal literals.
			datenZentrum.Plantoolansichtmodi.AddRangeInklInDBNeuAnlegen(
				new List<BOPlanansichtmodus>
				{
					new BOPlanansichtmodus { Aktiv = true, Bezeichnung = "Drucke_Woche", Einstellungen = new Einsatzplaneineinstellungen { AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale, AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale, AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale, CheckForGeneugendPausen = true, DoppelteZeilenWennLeerAusblenden = false, WarnungBeiLangerAbfrage = 400, DruckAufgabenzuteilungbox = false, DruckLegendeAufgabentyp = false, DruckLegendeEinteilungstatus = true, DruckLegendeSpaltenueberschriften = false, DruckLegendenKomprimiert = true, DruckSeitenwechselNachXDatums = 6, DruckSeitenwechselBeiMitarbeiter = false, DruckSonntageAuslassen = true, DruckUnterschriftaufforderung = false, MaxZeichenProZelle = 50, MindestbesetzungAufHauptstatusBeschraenken = true, MinStartzeit = 08, MinStopzeit = 18, Schreibschutz = false, Schriftart = FontFamily.GenericSansSerif, SchriftGroesse = 10, ShowAbwesendeMitarbeiter = true, ShowAnwesendeMitarbeiter = true, ShowIdsStattBezeichnung = false, ShowMindestbesetzungProDatum = false, ShowMindestbesetzungProFiliale = false, ShowMitarbeiterToolTip = true, ShowRowAbteilung = true, ShowRowColumnHeader = true, ShowRowDatum = false, ShowRowFiliale = true, ShowRowHeaderWithNumber = false, ShowRowMitarbeiterUeberschrift = false, ShowRowAnzeigeRangWechsel = false, ShowRowSumme = true, ShowSchwarzWeiss = false, ShowSpalteAnwesend = false, ShowSpalteAufgabenzuteilung = false, ShowSpalteBeschriftung = true, ShowSpalteEinteilungEmpfehlung = false, ShowSpalteFotoMitarbeiter = false, ShowSpaltenueberschriftenInAbteilungZeile = true, ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false, ShowSpalteStundenAngerechnet = true, ShowSpalteStundenDauerHauptstatus = false, ShowSpalteStundenPlusMinus = false, ShowSpalteStundenUrlaub = false, ShowSpalteStundenVerrechnet = false, ShowSpalteStundenVerrechnetBerechnung = false, ShowSpalteZuschlagHundertProzent = false, ShowSpalteUmsatzErreicht = false, ShowSpalteUmsatzErwartetNachIst = false, ShowSpalteUmsatzErwartetNachPraemie = true, ShowSpalteUmsatzMitarbeiterWahrscheinlich = false, ShowSpalteUmsatzProStunde = false, ShowStatusKuerzelBeiEinteilung = false, ShowSymbolleisteBearbeiten = true, ShowUmsatzDatumEbene = false, ShowUmsatzFilialEbene = true, ShowUmsatzAbteilungEbene = true, ShowUmsatzMitarbeiterEbene = true, ShowUngeplanteMitarbeiter = true, SpalteBeschriftungInFilialfarbe = true, SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true, SpaltenEinteilungMindOeffnungszeiten = true, SpalteEinteilungZeitspanneSekunden = 3600, Zeilenhoehe = 20, ShowUeberforderungAb = 0M, ShowUnterforderungAb = 0M, TageUeberschreibenBestaetigen = true, StundenUeberschreibenBestaetigen = true, ShowSpalteSchulungen= false } },
					new BOPlanansichtmodus { Aktiv = false, Bezeichnung = "Drucke_Datum_Filiale", Einstellungen = new Einsatzplaneineinstellungen { AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale, AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale, AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale, CheckForGeneugendPausen = true, DoppelteZeilenWennLeerAusblenden = false, WarnungBeiLangerAbfrage = 400, DruckAufgabenzuteilungbox = false, DruckLegendeAufgabentyp = true, DruckLegendeEinteilungstatus = true, DruckLegendeSpaltenueberschriften = true, DruckLegendenKomprimiert = true, DruckSeitenwechselNachXDatums = 1, DruckSeitenwechselBeiMitarbeiter = false, DruckSonntageAuslassen = true, DruckUnterschriftaufforderung = false, MaxZeichenProZelle = 50, MindestbesetzungAufHauptstatusBeschraenken = true, MinStartzeit = 08, MinStopzeit = 18, Schreibschutz = false, Schriftart = FontFamily.GenericSansSerif, SchriftGroesse = 10, ShowAbwesendeMitarbeiter = true, ShowAnwesendeMitarbeiter = true, ShowIdsStattBezeichnung = false, ShowMindestbesetzungProDatum = false, ShowMindestbesetzungProFiliale = false, ShowMitarbeiterToolTip = true, ShowRowAbteilung = true, ShowRowColumnHeader = true, ShowRowDatum = false, ShowRowFiliale = true, ShowRowHeaderWithNumber = false, ShowRowMitarbeiterUeberschrift = false, ShowRowAnzeigeRangWechsel = false, ShowRowSumme = true, ShowSchwarzWeiss = false, ShowSpalteAnwesend = false, ShowSpalteAufgabenzuteilung = true, ShowSpalteBeschriftung = true, ShowSpalteEinteilungEmpfehlung = false, ShowSpalteFotoMitarbeiter = false, ShowSpaltenueberschriftenInAbteilungZeile = true, ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false, ShowSpalteStundenAngerechnet = true, ShowSpalteStundenDauerHauptstatus = false, ShowSpalteStundenPlusMinus = false, ShowSpalteStundenUrlaub = false, ShowSpalteStundenVerrechnet = false, ShowSpalteStundenVerrechnetBerechnung = false, ShowSpalteZuschlagHundertProzent = false, ShowSpalteUmsatzErreicht = false, ShowSpalteUmsatzErwartetNachIst = false, ShowSpalteUmsatzErwartetNachPraemie = true, ShowSpalteUmsatzMitarbeiterWahrscheinlich = false, ShowSpalteUmsatzProStunde = false, ShowStatusKuerzelBeiEinteilung = false, ShowSymbolleisteBearbeiten = true, ShowUmsatzDatumEbene = false, ShowUmsatzFilialEbene = true, ShowUmsatzAbteilungEbene = true, ShowUmsatzMitarbeiterEbene = true, ShowUngeplanteMitarbeiter = true, SpalteBeschriftungInFilialfarbe = true, SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true, SpaltenEinteilungMindOeffnungszeiten = true, SpalteEinteilungZeitspanneSekunden = 3600, Zeilenhoehe = 20, ShowUeberforderungAb = 0M, ShowUnterforderungAb = 0M, TageUeberschreibenBestaetigen = true, StundenUeberschreibenBestaetigen = true, ShowSpalteSchulungen= false	} }
				});


			// Display-board mode: inactive, read-only through Schreibschutz, with no edit toolbar
			// and no break check, a tall row height of 50, an employee photo column, minimum
			// staffing per date and per branch, a narrow 10 to 12 start/stop window and time
			// tracking off. Its name lacks "druck", so it is not a print view.
			var _DigiAushang = new BOPlanansichtmodus
			{
				Aktiv = false,
				Bezeichnung = "Digitaler_Aushang",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale,
					CheckForGeneugendPausen = false,
					DoppelteZeilenWennLeerAusblenden = false,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = true,
					DruckLegendeAufgabentyp = true,
					DruckLegendeEinteilungstatus = true,
					DruckLegendeSpaltenueberschriften = true,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 1,
					DruckSeitenwechselBeiMitarbeiter = false,
					DruckSonntageAuslassen = true,
					DruckUnterschriftaufforderung = false,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = true,
					MinStartzeit = 10,
					MinStopzeit = 12,
					Schreibschutz = true,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 10,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = true,
					ShowMindestbesetzungProFiliale = true,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = true,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = true,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = false,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = false,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = false,
					ShowSpalteFotoMitarbeiter = true,
					ShowSpaltenueberschriftenInAbteilungZeile = true,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
					ShowSpalteStundenAngerechnet = true,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = false,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteStundenVerrechnet = false,
					ShowSpalteStundenVerrechnetBerechnung = false,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = false,
					ShowSpalteUmsatzErwartetNachIst = false,
					ShowSpalteUmsatzErwartetNachPraemie = false,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = false,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
					SpaltenEinteilungMindOeffnungszeiten = true,
					SpalteEinteilungZeitspanneSekunden = 3600,
					Zeilenhoehe = 50,
					ShowUeberforderungAb = 0M,
					ShowUnterforderungAb = 0M,
					TageUeberschreibenBestaetigen = true,
					StundenUeberschreibenBestaetigen = true,
					ShowSpalteSchulungen = false,
					ShowZeiterfassung = false
				}
			};

			// Saved before being referenced from the configuration below, so the configuration
			// points at the same instance that went into the list.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DigiAushang);
			// Registered as the configuration's standard view for the "who is here" display; the
			// object reference, not a copy, is assigned.
			Program.ConfigServer.StandardAnsichtWerIstGeradeDaPAM = _DigiAushang;


			// Main branch planning mode and the planning default: branch level, half-width columns
			// (1800 against 3600 in the print layouts), overload and underload marks at +0.5 and
			// -0.5, staffing recommendation and expected-revenue-by-actual columns, and minimum
			// staffing per branch and per department. Overwriting hours needs no confirmation
			// here, unlike overwriting days.
			var _DefaultFiliale = new BOPlanansichtmodus
			{
				Aktiv = true,
				Bezeichnung = "Plane_Filiale",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Filiale,
					CheckForGeneugendPausen = true,
					DoppelteZeilenWennLeerAusblenden = false,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = true,
					DruckLegendeAufgabentyp = false,
					DruckLegendeEinteilungstatus = false,
					DruckLegendeSpaltenueberschriften = false,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 1,
					DruckSeitenwechselBeiMitarbeiter = false,
					DruckSonntageAuslassen = true,
					DruckUnterschriftaufforderung = false,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = true,
					MinStartzeit = 8,
					MinStopzeit = 18,
					Schreibschutz = false,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 10,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = false,
					ShowMindestbesetzungProFiliale = true,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = true,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = true,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = false,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = false,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = true,
					ShowSpalteFotoMitarbeiter = false,
					ShowSpaltenueberschriftenInAbteilungZeile = true,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
					ShowSpalteStundenAngerechnet = false,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = false,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteStundenVerrechnet = false,
					ShowSpalteStundenVerrechnetBerechnung = false,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = false,
					ShowSpalteUmsatzErwartetNachPraemie = false,
					ShowSpalteUmsatzErwartetNachIst = true,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = true,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
					SpaltenEinteilungMindOeffnungszeiten = true,
					SpalteEinteilungZeitspanneSekunden = 1800,
					Zeilenhoehe = 20,
					ShowUeberforderungAb = 0.5M,
					ShowUnterforderungAb = -0.5M,
					StundenUeberschreibenBestaetigen = false,
					TageUeberschreibenBestaetigen = true,
					ShowSpalteSchulungen = false,
					ShowMindestbesetzungProAbteilung = true,
					ShowTagesUmsatzverlauf = datenZentrum.DBName.ToLower().StartsWith("testpepi")
				}
			};

			// Stored in the same list as every other seeded mode before the configuration refers
			// to it.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DefaultFiliale);
			// Becomes the configuration's standard planning view.
			Program.ConfigServer.StandardAnsichtPlanungPAM = _DefaultFiliale;

			// Per-employee print sheet: employee level, a page break per employee with no
			// date-based break (0), a signature prompt, times written inside cells, and
			// vacation-day and billed-hours columns. Branch and department rows are hidden and
			// empty rows are collapsed. "Drucke" contains "druck", so Druckansicht is true.
			var _DruckeMitarbeiter = new BOPlanansichtmodus
			{
				Aktiv = true,
				Bezeichnung = "Drucke_Mitarbeiter",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					CheckForGeneugendPausen = true,
					DoppelteZeilenWennLeerAusblenden = true,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = false,
					DruckLegendeAufgabentyp = false,
					DruckLegendeEinteilungstatus = true,
					DruckLegendeSpaltenueberschriften = false,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 0,
					DruckSeitenwechselBeiMitarbeiter = true,
					DruckSonntageAuslassen = false,
					DruckUnterschriftaufforderung = true,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = false,
					MinStartzeit = 8,
					MinStopzeit = 18,
					Schreibschutz = false,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 10,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = false,
					ShowMindestbesetzungProFiliale = false,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = false,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = false,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = true,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = false,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = false,
					ShowSpalteFotoMitarbeiter = false,
					ShowSpaltenueberschriftenInAbteilungZeile = false,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = true,
					ShowSpalteStundenAngerechnet = true,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = false,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteUrlaubsTage = true,
					ShowSpalteStundenVerrechnet = true,
					ShowSpalteStundenVerrechnetBerechnung = true,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = false,
					ShowSpalteUmsatzErwartetNachPraemie = false,
					ShowSpalteUmsatzErwartetNachIst = false,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = true,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = false,
					SpaltenEinteilungMindOeffnungszeiten = false,
					SpalteEinteilungZeitspanneSekunden = 3600,
					UhrzeitenInZellenAnzeigen = true,
					Zeilenhoehe = 20,
					ShowUeberforderungAb = 0M,
					ShowUnterforderungAb = 0M,
					StundenUeberschreibenBestaetigen = true,
					TageUeberschreibenBestaetigen = true,
					ShowSpalteSchulungen = false
				}
			};

			// Added before being assigned, matching the order used for the other configuration
			// defaults.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DruckeMitarbeiter);
			// Becomes the configuration's standard time-sheet view; of the ten seeded entries only
			// this one and the two assigned above are written to the configuration.
			Program.ConfigServer.StandardAnsichtStundenblattPAM = _DruckeMitarbeiter;

			// Interactive counterpart of "Drucke_Mitarbeiter" with the same employee-level layout,
			// but with a later stop of 19, columns a quarter of the print width (900 against 3600)
			// and no confirmation when overwriting hours. It is not stored on the configuration
			// and is not a print view.
			var _DefaultMitarbeiter = new BOPlanansichtmodus
			{
				Aktiv = true,
				Bezeichnung = "Plane_Mitarbeiter",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					CheckForGeneugendPausen = true,
					DoppelteZeilenWennLeerAusblenden = true,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = false,
					DruckLegendeAufgabentyp = false,
					DruckLegendeEinteilungstatus = true,
					DruckLegendeSpaltenueberschriften = false,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 0,
					DruckSeitenwechselBeiMitarbeiter = true,
					DruckSonntageAuslassen = false,
					DruckUnterschriftaufforderung = true,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = false,
					MinStartzeit = 8,
					MinStopzeit = 19,
					Schreibschutz = false,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 10,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = false,
					ShowMindestbesetzungProFiliale = false,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = false,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = false,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = true,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = false,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = false,
					ShowSpalteFotoMitarbeiter = false,
					ShowSpaltenueberschriftenInAbteilungZeile = false,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = true,
					ShowSpalteStundenAngerechnet = true,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = false,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteUrlaubsTage = true,
					ShowSpalteStundenVerrechnet = true,
					ShowSpalteStundenVerrechnetBerechnung = true,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = false,
					ShowSpalteUmsatzErwartetNachPraemie = false,
					ShowSpalteUmsatzErwartetNachIst = false,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = true,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = false,
					SpaltenEinteilungMindOeffnungszeiten = false,
					SpalteEinteilungZeitspanneSekunden = 900,
					UhrzeitenInZellenAnzeigen = true,
					Zeilenhoehe = 20,
					ShowUeberforderungAb = 0M,
					ShowUnterforderungAb = 0M,
					StundenUeberschreibenBestaetigen = false,
					TageUeberschreibenBestaetigen = true,
					ShowSpalteSchulungen = false
				}
			};

			// Only added to the list; no configuration default refers to this mode.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DefaultMitarbeiter);

			// Department planning mode, created inactive: department level, larger font of 15 and
			// rows of 30, overload and underload marks at plus and minus 0.5, birthday hints,
			// minimum staffing per department, and task and recommendation columns.
			var _DefaultAbteilung = new BOPlanansichtmodus
			{
				Aktiv = false,
				Bezeichnung = "Plane_Abteilung",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					CheckForGeneugendPausen = true,
					DoppelteZeilenWennLeerAusblenden = false,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = true,
					DruckLegendeAufgabentyp = true,
					DruckLegendeEinteilungstatus = true,
					DruckLegendeSpaltenueberschriften = true,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 1,
					DruckSeitenwechselBeiMitarbeiter = false,
					DruckSonntageAuslassen = true,
					DruckUnterschriftaufforderung = false,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = true,
					MinStartzeit = 8,
					MinStopzeit = 18,
					Schreibschutz = false,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 15,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = false,
					ShowMindestbesetzungProFiliale = false,
					ShowMindestbesetzungProAbteilung = true,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = true,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = false,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = false,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = true,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = true,
					ShowSpalteFotoMitarbeiter = false,
					ShowSpaltenueberschriftenInAbteilungZeile = true,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
					ShowSpalteStundenAngerechnet = false,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = false,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteStundenVerrechnet = false,
					ShowSpalteStundenVerrechnetBerechnung = false,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = false,
					ShowSpalteUmsatzErwartetNachPraemie = false,
					ShowSpalteUmsatzErwartetNachIst = true,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = true,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
					SpaltenEinteilungMindOeffnungszeiten = true,
					SpalteEinteilungZeitspanneSekunden = 1800,
					Zeilenhoehe = 30,
					ShowUeberforderungAb = 0.5M,
					ShowUnterforderungAb = -0.5M,
					StundenUeberschreibenBestaetigen = true,
					TageUeberschreibenBestaetigen = true,
					Geburtstagshinweis = true
				}
			};

			// Added to the list only; it stays inactive until a user turns it on.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DefaultAbteilung);

			// Department print layout, inactive: department level with a page break after each
			// date, the task column and all three legends. The name "Druck_Abteilung" contains
			// "druck", so Druckansicht is true even though the other print names use "Drucke".
			var _DruckeAbteilung = new BOPlanansichtmodus
			{
				Aktiv = false,
				Bezeichnung = "Druck_Abteilung",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					CheckForGeneugendPausen = true,
					DoppelteZeilenWennLeerAusblenden = false,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = false,
					DruckLegendeAufgabentyp = true,
					DruckLegendeEinteilungstatus = true,
					DruckLegendeSpaltenueberschriften = true,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 1,
					DruckSeitenwechselBeiMitarbeiter = false,
					DruckSonntageAuslassen = true,
					DruckUnterschriftaufforderung = false,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = true,
					MinStartzeit = 8,
					MinStopzeit = 18,
					Schreibschutz = false,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 10,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = false,
					ShowMindestbesetzungProFiliale = false,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = true,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = false,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = false,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = true,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = false,
					ShowSpalteFotoMitarbeiter = false,
					ShowSpaltenueberschriftenInAbteilungZeile = true,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
					ShowSpalteStundenAngerechnet = true,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = false,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteStundenVerrechnet = false,
					ShowSpalteStundenVerrechnetBerechnung = false,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = false,
					ShowSpalteUmsatzErwartetNachIst = false,
					ShowSpalteUmsatzErwartetNachPraemie = true,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = true,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
					SpaltenEinteilungMindOeffnungszeiten = true,
					SpalteEinteilungZeitspanneSekunden = 1800,
					Zeilenhoehe = 20,
					ShowUeberforderungAb = 0.0M,
					ShowUnterforderungAb = 0.0M,
					TageUeberschreibenBestaetigen = true,
					StundenUeberschreibenBestaetigen = true
				}
			};

			// Added to the list only; no configuration default refers to this mode.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DruckeAbteilung);

			// Branch reconciliation mode whose name begins with
			// ZeitabgleichAnsichtErkennungsString. The display levels are set to department
			// although the name mentions the branch; it adds the unstamped-time column and
			// birthday hints and keeps overload marks at zero.
			var _DefaultZeitabgleichFiliale = new BOPlanansichtmodus
			{
				Aktiv = true,
				Bezeichnung = "Zeitabgleich Filiale",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Abteilung,
					CheckForGeneugendPausen = true,
					DoppelteZeilenWennLeerAusblenden = false,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = false,
					DruckLegendeAufgabentyp = false,
					DruckLegendeEinteilungstatus = false,
					DruckLegendeSpaltenueberschriften = false,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 0,
					DruckSeitenwechselBeiMitarbeiter = false,
					DruckSonntageAuslassen = false,
					DruckUnterschriftaufforderung = false,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = true,
					MinStartzeit = 8,
					MinStopzeit = 18,
					Schreibschutz = false,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 10,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = false,
					ShowMindestbesetzungProFiliale = false,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = true,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = true,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = false,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = true,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = false,
					ShowSpalteFotoMitarbeiter = false,
					ShowSpaltenueberschriftenInAbteilungZeile = true,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
					ShowSpalteStundenAngerechnet = true,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = false,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteStundenVerrechnet = false,
					ShowSpalteStundenVerrechnetBerechnung = false,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = false,
					ShowSpalteUmsatzErwartetNachIst = false,
					ShowSpalteUmsatzErwartetNachPraemie = true,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = true,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
					SpaltenEinteilungMindOeffnungszeiten = true,
					SpalteEinteilungZeitspanneSekunden = 1800,
					Zeilenhoehe = 20,
					ShowUeberforderungAb = 0.0M,
					ShowUnterforderungAb = 0.0M,
					TageUeberschreibenBestaetigen = true,
					StundenUeberschreibenBestaetigen = true,
					Geburtstagshinweis = true,
					ShowSpalteUngestempelteZeit = true
				}
			};

			// Saved through the same single-add call as the other modes; it is not stored on the
			// configuration.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DefaultZeitabgleichFiliale);

			// Employee reconciliation mode, also matching ZeitabgleichAnsichtErkennungsString:
			// employee level with a page break per employee, the plus/minus hours, revenue-reached
			// and unstamped-time columns, time tracking switched on, and 900 per column with a 19
			// stop time.
			var _DefaultZeitabgleichMitarbeiter = new BOPlanansichtmodus
			{
				Aktiv = true,
				Bezeichnung = "Zeitabgleich Mitarbeiter",
				Einstellungen = new Einsatzplaneineinstellungen
				{
					AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
					CheckForGeneugendPausen = true,
					DoppelteZeilenWennLeerAusblenden = true,
					WarnungBeiLangerAbfrage = 400,
					DruckAufgabenzuteilungbox = false,
					DruckLegendeAufgabentyp = false,
					DruckLegendeEinteilungstatus = true,
					DruckLegendeSpaltenueberschriften = false,
					DruckLegendenKomprimiert = true,
					DruckSeitenwechselNachXDatums = 0,
					DruckSeitenwechselBeiMitarbeiter = true,
					DruckSonntageAuslassen = false,
					DruckUnterschriftaufforderung = true,
					MaxZeichenProZelle = 50,
					MindestbesetzungAufHauptstatusBeschraenken = false,
					MinStartzeit = 8,
					MinStopzeit = 19,
					Schreibschutz = false,
					Schriftart = FontFamily.GenericSansSerif,
					SchriftGroesse = 10,
					ShowAbwesendeMitarbeiter = true,
					ShowAnwesendeMitarbeiter = true,
					ShowIdsStattBezeichnung = false,
					ShowMindestbesetzungProDatum = false,
					ShowMindestbesetzungProFiliale = false,
					ShowMitarbeiterToolTip = true,
					ShowRowAbteilung = false,
					ShowRowColumnHeader = true,
					ShowRowDatum = false,
					ShowRowFiliale = false,
					ShowRowHeaderWithNumber = false,
					ShowRowMitarbeiterUeberschrift = true,
					ShowRowAnzeigeRangWechsel = false,
					ShowRowSumme = true,
					ShowSchwarzWeiss = false,
					ShowSpalteAnwesend = false,
					ShowSpalteAufgabenzuteilung = false,
					ShowSpalteBeschriftung = true,
					ShowSpalteEinteilungEmpfehlung = false,
					ShowSpalteFotoMitarbeiter = false,
					ShowSpaltenueberschriftenInAbteilungZeile = false,
					ShowSpaltenueberschriftenInLeerenSonntagsZeilen = true,
					ShowSpalteStundenAngerechnet = true,
					ShowSpalteStundenDauerHauptstatus = false,
					ShowSpalteStundenPlusMinus = true,
					ShowSpalteStundenUrlaub = false,
					ShowSpalteUrlaubsTage = true,
					ShowSpalteStundenVerrechnet = true,
					ShowSpalteStundenVerrechnetBerechnung = true,
					ShowSpalteZuschlagHundertProzent = false,
					ShowSpalteUmsatzErreicht = true,
					ShowSpalteUmsatzErwartetNachPraemie = false,
					ShowSpalteUmsatzErwartetNachIst = false,
					ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
					ShowSpalteUmsatzProStunde = false,
					ShowStatusKuerzelBeiEinteilung = false,
					ShowSymbolleisteBearbeiten = true,
					ShowSpalteUngestempelteZeit = true,
					ShowUmsatzDatumEbene = false,
					ShowUmsatzFilialEbene = true,
					ShowUmsatzAbteilungEbene = true,
					ShowUmsatzMitarbeiterEbene = true,
					ShowUngeplanteMitarbeiter = true,
					SpalteBeschriftungInFilialfarbe = true,
					SpaltenEinteilungMindFilialeEinteilungStartStopStandard = false,
					SpaltenEinteilungMindOeffnungszeiten = false,
					SpalteEinteilungZeitspanneSekunden = 900,
					UhrzeitenInZellenAnzeigen = true,
					Zeilenhoehe = 20,
					ShowUeberforderungAb = 0.0M,
					ShowUnterforderungAb = 0.0M,
					StundenUeberschreibenBestaetigen = false,
					TageUeberschreibenBestaetigen = true,
					ShowSpalteSchulungen = false,
					ShowZeiterfassung = true
				}
			};

			// Last add of the ten; the method returns nothing, so callers see the results only
			// through the list and the three configuration properties.
			datenZentrum.Plantoolansichtmodi.AddInklInDBNeuAnlegen(_DefaultZeitabgleichMitarbeiter);
		}

		#region ALT TRAINING

		/// <summary>
		/// These static instances are built once per process and marked notSaved. Every caller gets the
		/// same object, so changing one of its properties changes it for all later users; clone it
		/// before editing.
		/// </summary>
		public static BOPlanansichtmodus defaultZeitSollIstVerlgeich = new BOPlanansichtmodus
		{
			Aktiv = true,
			Bezeichnung = "Zeitvergleich Soll/Ist",
			DatenbankStatus = Tools.Database.BOStatus.notSaved,
			Einstellungen = new Einsatzplaneineinstellungen
			{
				AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				CheckForGeneugendPausen = true,
				DoppelteZeilenWennLeerAusblenden = true,
				DruckAufgabenNurWennAngegeben = true,
				DruckAufgabenzuteilungbox = false,
				DruckLegendeAufgabentyp = false,
				DruckLegendeEinteilungstatus = false,
				DruckLegendeSpaltenueberschriften = false,
				DruckLegendenKomprimiert = true,
				DruckSeitenwechselBeiMitarbeiter = false,
				DruckSeitenwechselNachXDatums = 0,
				DruckSonntageAuslassen = false,
				DruckUnterschriftaufforderung = false,
				DruckZeitstempel = true,
				Geburtstagshinweis = true,
				MaxZeichenProZelle = 40,
				MindestbesetzungAufHauptstatusBeschraenken = false,
				MinStartzeit = 10,
				MinStopzeit = 17,
				Schreibschutz = false,
				Schriftart = FontFamily.GenericSansSerif,
				SchriftGroesse = 10,
				ShowAbwesendeMitarbeiter = true,
				ShowAnwesendeMitarbeiter = true,
				ShowIdsStattBezeichnung = false,
				ShowMindestbesetzungBeiSumme = false,
				ShowMindestbesetzungProDatum = false,
				ShowMindestbesetzungProFiliale = false,
				ShowMitarbeiterToolTip = false,
				ShowRowAbteilung = false,
				ShowRowColumnHeader = true,
				ShowRowDatum = false,
				ShowRowFiliale = false,
				ShowRowHeaderWithNumber = false,
				ShowRowMitarbeiterUeberschrift = false,
				ShowRowAnzeigeRangWechsel = false,
				ShowRowSumme = false,
				ShowSchwarzWeiss = false,
				ShowSpalteAnwesend = false,
				ShowSpalteAufgabenzuteilung = false,
				ShowSpalteBeschriftung = true,
				ShowSpalteEinteilungEmpfehlung = false,
				ShowSpalteFotoMitarbeiter = true,
				ShowSpalteKommentar = false,
				ShowSpaltenueberschriftenInAbteilungZeile = false,
				ShowSpaltenueberschriftenInDatumZeile = false,
				ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
				ShowSpalteStundenAngerechnet = true,
				ShowSpalteStundenDauerHauptstatus = false,
				ShowSpalteStundenPlusMinus = false,
				ShowSpalteStundenUrlaub = false,
				ShowSpalteStundenVerrechnet = false,
				ShowSpalteStundenVerrechnetBerechnung = false,
				ShowSpalteUmsatzErreicht = true,
				ShowSpalteUmsatzErwartetNachIst = false,
				ShowSpalteUmsatzErwartetNachPraemie = false,
				ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
				ShowSpalteUmsatzProStunde = false,
				ShowSpalteZuschlagHundertProzent = false,
				ShowSpalteUngestempelteZeit = true,
				ShowStatusKuerzelBeiEinteilung = false,
				ShowSymbolleisteBearbeiten = true,
				ShowUeberforderungAb = 0.0M,
				ShowUmsatzAbteilungEbene = false,
				ShowUmsatzDatumEbene = false,
				ShowUmsatzFilialEbene = false,
				ShowUmsatzMitarbeiterEbene = true,
				ShowUngeplanteMitarbeiter = true,
				ShowUnterforderungAb = 0.0M,
				SpalteBeschriftungInFilialfarbe = true,
				SpalteEinteilungZeitspanne = new TimeSpan(0, 30, 0),
				SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
				SpaltenEinteilungMindOeffnungszeiten = true,
				StundenUeberschreibenBestaetigen = true,
				TageUeberschreibenBestaetigen = true,
				WarnungBeiLangerAbfrage = 400,
				Zeilenhoehe = 25
			}
		};

		/// <summary>
		/// Shares its name "Trainingsplan" with defaultStatusStapelAnsicht below. Compared to it,
		/// this one breaks pages per employee, allows 60 characters per cell instead of 40, colours
		/// outside assignments and shows the training column. With Rang 0 and equal names,
		/// CompareTo falls back to ID for the pair, while Equals tells them apart by their
		/// differing settings.
		/// </summary>
		public static BOPlanansichtmodus defaultTrainingStapelAnsicht = new BOPlanansichtmodus
		{
			Aktiv = true,
			Bezeichnung = "Trainingsplan",
			DatenbankStatus = Tools.Database.BOStatus.notSaved,
			Einstellungen = new Einsatzplaneineinstellungen
			{
				AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				CheckForGeneugendPausen = true,
				DoppelteZeilenWennLeerAusblenden = true,
				DruckAufgabenNurWennAngegeben = true,
				DruckAufgabenzuteilungbox = false,
				DruckLegendeAufgabentyp = false,
				DruckLegendeEinteilungstatus = false,
				DruckLegendeSpaltenueberschriften = false,
				DruckLegendenKomprimiert = true,
				DruckSeitenwechselBeiMitarbeiter = true,
				DruckSeitenwechselNachXDatums = 0,
				DruckSonntageAuslassen = false,
				DruckUnterschriftaufforderung = false,
				DruckZeitstempel = true,
				Geburtstagshinweis = true,
				MaxZeichenProZelle = 60,
				AuswaertigeEinteilungenInFarbe = true,
				MindestbesetzungAufHauptstatusBeschraenken = false,
				MinStartzeit = 10,
				MinStopzeit = 17,
				Schreibschutz = false,
				Schriftart = FontFamily.GenericSansSerif,
				SchriftGroesse = 10,
				ShowAbwesendeMitarbeiter = true,
				ShowAnwesendeMitarbeiter = true,
				ShowIdsStattBezeichnung = false,
				ShowMindestbesetzungBeiSumme = false,
				ShowMindestbesetzungProDatum = false,
				ShowMindestbesetzungProFiliale = false,
				ShowMitarbeiterToolTip = false,
				ShowRowAbteilung = false,
				ShowRowColumnHeader = true,
				ShowRowDatum = false,
				ShowRowFiliale = false,
				ShowRowHeaderWithNumber = false,
				ShowRowMitarbeiterUeberschrift = false,
				ShowRowAnzeigeRangWechsel = false,
				ShowRowSumme = false,
				ShowSchwarzWeiss = false,
				ShowSpalteAnwesend = false,
				ShowSpalteAufgabenzuteilung = false,
				ShowSpalteBeschriftung = true,
				ShowSpalteEinteilungEmpfehlung = false,
				ShowSpalteFotoMitarbeiter = false,
				ShowSpalteKommentar = false,
				ShowSpaltenueberschriftenInAbteilungZeile = false,
				ShowSpaltenueberschriftenInDatumZeile = false,
				ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
				ShowSpalteStundenAngerechnet = true,
				ShowSpalteStundenDauerHauptstatus = false,
				ShowSpalteStundenPlusMinus = false,
				ShowSpalteStundenUrlaub = false,
				ShowSpalteStundenVerrechnet = true,
				ShowSpalteStundenVerrechnetBerechnung = false,
				ShowSpalteUmsatzErreicht = false,
				ShowSpalteUmsatzErwartetNachIst = false,
				ShowSpalteUmsatzErwartetNachPraemie = false,
				ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
				ShowSpalteUmsatzProStunde = false,
				ShowSpalteZuschlagHundertProzent = false,
				ShowSpalteSchulungen = true,
				ShowStatusKuerzelBeiEinteilung = false,
				ShowSymbolleisteBearbeiten = true,
				ShowUeberforderungAb = 0.0M,
				ShowUmsatzAbteilungEbene = false,
				ShowUmsatzDatumEbene = false,
				ShowUmsatzFilialEbene = false,
				ShowUmsatzMitarbeiterEbene = true,
				ShowUngeplanteMitarbeiter = true,
				ShowUnterforderungAb = 0.0M,
				SpalteBeschriftungInFilialfarbe = true,
				SpalteEinteilungZeitspanne = new TimeSpan(0, 15, 0),
				SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
				SpaltenEinteilungMindOeffnungszeiten = true,
				StundenUeberschreibenBestaetigen = true,
				TageUeberschreibenBestaetigen = true,
				WarnungBeiLangerAbfrage = 400,
				Zeilenhoehe = 25
			}
		};

		/// <summary>
		/// Status stacked view that repeats the training template's name and 15-minute column span,
		/// but with 40 characters per cell, no page break per employee and no training column. Its
		/// DatenbankStatus is notSaved, so StandardWerteVorausfuellen would reset its settings to
		/// defaults if called on it.
		/// </summary>
		public static BOPlanansichtmodus defaultStatusStapelAnsicht = new BOPlanansichtmodus
		{
			Aktiv = true,
			Bezeichnung = "Trainingsplan",
			DatenbankStatus = Tools.Database.BOStatus.notSaved,
			Einstellungen = new Einsatzplaneineinstellungen
			{
				AnzeigeEbeneAbwesenheiten = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				AnzeigeEbeneAufgabenzuteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				AnzeigeEbeneEinteilungen = Enumeration.BoolTagFilialeAbteilungMitarbeiter.Mitarbeiter,
				CheckForGeneugendPausen = true,
				DoppelteZeilenWennLeerAusblenden = true,
				DruckAufgabenNurWennAngegeben = true,
				DruckAufgabenzuteilungbox = false,
				DruckLegendeAufgabentyp = false,
				DruckLegendeEinteilungstatus = false,
				DruckLegendeSpaltenueberschriften = false,
				DruckLegendenKomprimiert = true,
				DruckSeitenwechselBeiMitarbeiter = false,
				DruckSeitenwechselNachXDatums = 0,
				DruckSonntageAuslassen = false,
				DruckUnterschriftaufforderung = false,
				DruckZeitstempel = true,
				Geburtstagshinweis = true,
				MaxZeichenProZelle = 40,
				MindestbesetzungAufHauptstatusBeschraenken = false,
				MinStartzeit = 10,
				MinStopzeit = 17,
				Schreibschutz = false,
				Schriftart = FontFamily.GenericSansSerif,
				SchriftGroesse = 10,
				ShowAbwesendeMitarbeiter = true,
				ShowAnwesendeMitarbeiter = true,
				ShowIdsStattBezeichnung = false,
				ShowMindestbesetzungBeiSumme = false,
				ShowMindestbesetzungProDatum = false,
				ShowMindestbesetzungProFiliale = false,
				ShowMitarbeiterToolTip = false,
				ShowRowAbteilung = false,
				ShowRowColumnHeader = true,
				ShowRowDatum = false,
				ShowRowFiliale = false,
				ShowRowHeaderWithNumber = false,
				ShowRowMitarbeiterUeberschrift = false,
				ShowRowAnzeigeRangWechsel = false,
				ShowRowSumme = false,
				ShowSchwarzWeiss = false,
				ShowSpalteAnwesend = false,
				ShowSpalteAufgabenzuteilung = false,
				ShowSpalteBeschriftung = true,
				ShowSpalteEinteilungEmpfehlung = false,
				ShowSpalteFotoMitarbeiter = false,
				ShowSpalteKommentar = false,
				ShowSpaltenueberschriftenInAbteilungZeile = false,
				ShowSpaltenueberschriftenInDatumZeile = false,
				ShowSpaltenueberschriftenInLeerenSonntagsZeilen = false,
				ShowSpalteStundenAngerechnet = true,
				ShowSpalteStundenDauerHauptstatus = false,
				ShowSpalteStundenPlusMinus = false,
				ShowSpalteStundenUrlaub = false,
				ShowSpalteStundenVerrechnet = true,
				ShowSpalteStundenVerrechnetBerechnung = false,
				ShowSpalteUmsatzErreicht = false,
				ShowSpalteUmsatzErwartetNachIst = false,
				ShowSpalteUmsatzErwartetNachPraemie = false,
				ShowSpalteUmsatzMitarbeiterWahrscheinlich = false,
				ShowSpalteUmsatzProStunde = false,
				ShowSpalteZuschlagHundertProzent = false,
				ShowSpalteSchulungen = false,
				ShowStatusKuerzelBeiEinteilung = false,
				ShowSymbolleisteBearbeiten = true,
				ShowUeberforderungAb = 0.0M,
				ShowUmsatzAbteilungEbene = false,
				ShowUmsatzDatumEbene = false,
				ShowUmsatzFilialEbene = false,
				ShowUmsatzMitarbeiterEbene = true,
				ShowUngeplanteMitarbeiter = true,
				ShowUnterforderungAb = 0.0M,
				SpalteBeschriftungInFilialfarbe = true,
				SpalteEinteilungZeitspanne = new TimeSpan(0, 15, 0),
				SpaltenEinteilungMindFilialeEinteilungStartStopStandard = true,
				SpaltenEinteilungMindOeffnungszeiten = true,
				StundenUeberschreibenBestaetigen = true,
				TageUeberschreibenBestaetigen = true,
				WarnungBeiLangerAbfrage = 400,
				Zeilenhoehe = 25
			}
		};

		#endregion ALT TRAINING

		#endregion PAM 5.3.18

		/// <summary>
		/// Orders by Rang, then by name, then by ID. Example: Rang 1 sorts before Rang 2 whatever
		/// the names; at equal Rang, "Drucke_Woche" sorts before "Plane_Filiale"; at equal Rang and
		/// name the lower ID wins. other must not be null, and Bezeichnung must be set whenever the
		/// names differ.
		/// </summary>
		public int CompareTo(BOPlanansichtmodus other)
		{
			// Rank decides first, so the rank a user sets overrides alphabetical order.
			if (Rang != other.Rang)
			{
				// int.CompareTo returns a negative, zero or positive value; only its sign matters
				// to callers that sort.
				return Rang.CompareTo(other.Rang);
			}
			else if (Bezeichnung != other.Bezeichnung)
			{
				// string.CompareTo compares by the current culture, so the order of names with
				// umlauts or mixed case follows the culture's rules rather than plain character
				// codes.
				return Bezeichnung.CompareTo(other.Bezeichnung);
			}
			else
			{
				// Last tie-breaker, so two modes with the same rank and name still sort in a
				// stable order.
				return ID.CompareTo(other.ID);
			}
		}

		/// <summary>
		/// Shallow copy first, then the settings are rebuilt from their serialized text so the
		/// clone gets its own Einstellungen reference instead of sharing the original's. A source
		/// without settings produces a clone with the default settings, since the getter yields an
		/// empty string.
		/// </summary>
		public override object Clone()
		{
			// MemberwiseClone copies every field, including the Einstellungen reference, so at
			// this point both objects still share one settings object.
			var _Clon = (BOPlanansichtmodus)MemberwiseClone();
			// Reading Objekt on the original serializes its settings, and assigning it to the
			// clone runs the private setter, which replaces the shared reference with the
			// deserialized result. Removing this line would leave both objects editing the same
			// settings.
			_Clon.Objekt = Objekt;
			// Returned as object to satisfy ICloneable; callers cast back to this type.
			return _Clon;
		}

		/// <summary>
		/// Equality depends only on the serialized settings: two modes with different names, ranks
		/// or IDs but identical settings count as equal, and a mode whose settings changed is no
		/// longer equal to its former copy.
		/// </summary>
		public override bool Equals(object obj)
		{
			// An argument of another type, or null, fails the cast and becomes null.
			var _BO = obj as BOPlanansichtmodus;
			// Nulls and foreign types are unequal, never an exception.
			if (_BO == null)
			{
				// Rejects null and foreign types before any settings are serialized.
				return false;
			}

			// Each read of Objekt serializes again, so this method may run the serializer up to
			// four times per call.
			if (Objekt == null)
			{
				// Only equal if the other side also has no serialized text.
				if (_BO.Objekt == null)
				{
					// Both null counts as equal.
					return true;
				}
				else
				{
					// One null and one non-null text count as unequal.
					return false;
				}
			}
			else
			{
				// Ordinal string equality of the two serialized forms; two modes without settings
				// both yield the empty string and therefore compare equal.
				return Objekt.Equals(_BO.Objekt);
			}
		}

		/// <summary>
		/// Fills in defaults only for objects not yet saved, so stored modes keep their settings.
		/// After the base defaults are applied, Objekt is cleared, which through the private setter
		/// installs the default settings.
		/// </summary>
		public override void StandardWerteVorausfuellen(DatenZentrum datenZentrum)
		{
			// Saved or otherwise stored objects return untouched, so calling this on a loaded mode
			// does not discard its settings.
			if (DatenbankStatus != Tools.Database.BOStatus.notSaved)
			{
				// Early exit before the base call, so the base defaults are not applied to stored
				// objects either.
				return;
			}

			// Base defaults run first; the settings are replaced afterwards, so whatever the base
			// call does, Einstellungen ends up as the default settings.
			base.StandardWerteVorausfuellen(datenZentrum);

			// The empty string leads the Objekt setter to the default branch: a sans-serif font
			// and a 30-minute column span, with all other settings at their type defaults.
			Objekt = string.Empty;
		}
	}
}
