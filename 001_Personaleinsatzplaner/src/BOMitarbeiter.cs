/*
 * Holds one employee's master data, shown in a property grid and mapped for Entity Framework.
 * Category and display-name attributes give each property its place in the grid. The foreign-key
 * id properties work only while Program.StammIsNull is true and throw otherwise, so code running
 * with loaded master data uses the object-typed properties such as Firma or Region instead. Some
 * setters also fill other fields: BezeichnungEingabe splits the typed name into last and first
 * name, using the name order most active employees follow. Eintrittinfirma seeds vacation and
 * overtime correction dates on new records, and Email copies itself into EmailPrivat while that is
 * still empty.
 */
#nullable enable
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation.Helper;
using Tools;
using ComponentModel = System.ComponentModel;
using DataAnnotations = System.ComponentModel.DataAnnotations;

namespace Personaleinsatzplaner;

[TypeDescriptionProvider(typeof(MyTypeDescriptionProvider))]
[TypeConverter(typeof(DatenbankKlassenConverter<BOMitarbeiter>))]
[Category("Wer")]
[BeiProgrammstartLaden]
[DefaultProperty(nameof(Bezeichnung))]
public partial class BOMitarbeiter : datenbankKlasse_Stammdaten1, IComparable<BOMitarbeiter>, IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv,IDatenfeldAbteilung,IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht
{
	
	#region constants
	/// <summary>
	/// The numeric prefix leads each category name because the grid sorts categories as text, so
	/// "73 Kontaktdaten (privat)" lands after "70 Anmerkungen" and before "74 Kontaktdaten
	/// Notfall".
	/// </summary>
	public const string CategoryNameKontaktdatenPrivat = "73 Kontaktdaten (privat)";
	public const string CategoryNameKontaktdatenNotfall = "74 Kontaktdaten Notfall";
	#endregion
	#region variables

	#region EF relationships
	/// <summary>
	/// Backing fields for the foreign-key columns. The `default!` initializer leaves each of them
	/// null. They are read and written only through the guarded Id properties below.
	/// </summary>
	private int? zeitstempelRegelungId = default!;
	private int? standardstatusId = default!;
	private int? firmaId = default!;
	private int? regionId = default!;
	private int? beschaeftigungstypId = default!;
	private int? abteilungId = default!;
	private int? staatsbuergerschaftId = default!;
	#endregion
	/// <summary>
	/// The null-forgiving initializers silence nullable warnings. They do not make these fields
	/// non-null until something assigns them.
	/// </summary>
	private BONormalstunden[] normalstunden = default!;
	private string bezeichnung = default!;
	private long sozialversicherungsnummer = -1;
	
	/// <summary>
	/// Both dates are stored without a time part, because the Geburtstag and Eintrittinfirma
	/// setters strip it with `.Date`.
	/// </summary>
	private DateTime geburtstag, eintrittinfirma;
	private string email = default!;
	private DateTime plusMinusKorrDatum;
	private decimal plusMinusUrlaubKorrekturStunden;
	private decimal plusMinusUrlaubKorrekturTage = 0;
	private DateTime urlaubsanspruchBis;
	private int? vorgesetzter;
	private BOMitarbeiter? vorgesetzterMa = default!;
	private const string eintrittAssistenString = "Eintritt Assistent";
	#endregion

	#region Properties
	/// <summary>
	/// ID des Zeitstempelregelung
	/// </summary>
	[Column("ZeitstempelRegelung"),EntityFrameworkPropOnly]
	[Browsable(false)]
	public int? ZeitstempelRegelungId
	{
		// Reading succeeds only while Program.StammIsNull is true. With master data loaded, any
		// read throws, so nothing in the running client can depend on this raw id.
		get
		{
			if (Program.StammIsNull)
			{
				return zeitstempelRegelungId;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		// Writes use the same guard. Assigning the id while master data is loaded throws instead
		// of silently changing the stored key.
		set 
		{
			if (Program.StammIsNull)
			{
				zeitstempelRegelungId = value;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
	}
	/// <summary>
	/// ID des Standardstatus
	/// </summary>
	[Column("Standardstatus"),EntityFrameworkPropOnly]
	[Browsable(false)]

	public int? StandardstatusId
	{
		// Same guard as ZeitstempelRegelungId. The object-typed Standardstatus property is the one
		// to use once master data is loaded.
		get
		{
			if (Program.StammIsNull)
			{
				return standardstatusId;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		// Writes throw under the same condition as reads.
		set 
		{
			if (Program.StammIsNull)
			{
				standardstatusId = value;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
	}
	/// <summary>
	/// ID der Firma
	/// </summary>
	[Column("Firma"),EntityFrameworkPropOnly]
	[Browsable(false)]

	public int? FirmaId
	{
		// Guarded like the other id properties. Callers with loaded master data use Firma.
		get
		{
			if (Program.StammIsNull)
			{
				return firmaId;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		// The setter applies the same guard, so both directions fail together.
		set 
		{
			if (Program.StammIsNull)
			{
				firmaId = value;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
	}
	/// <summary>
	/// ID der Region
	/// </summary>
	[Column("Region"),EntityFrameworkPropOnly]
	[Browsable(false)]

	public int? RegionId
	{
		// Guarded like the other id properties. Callers with loaded master data use Region, which
		// decides the applicable holidays.
		get
		{
			if (Program.StammIsNull)
			{
				return regionId;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		// The setter applies the same guard as the getter.
		set 
		{
			if (Program.StammIsNull)
			{
				regionId = value;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
	}
	/// <summary>
	/// ID der Beschäftigungstyp
	/// </summary>
	[Column("Beschaeftigungstyp"),EntityFrameworkPropOnly]
	[Browsable(false)]

	public int? BeschaeftigungstypId
	{
		// Guarded like the other id properties. Callers with loaded master data use
		// Beschaeftigungstyp.
		get
		{
			if (Program.StammIsNull)
			{
				return beschaeftigungstypId;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		// The setter applies the same guard as the getter.
		set 
		{
			if (Program.StammIsNull)
			{
				beschaeftigungstypId = value;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
	}
	/// <summary>
	/// ID der Abteilung
	/// </summary>
	[Column("Abteilung"),EntityFrameworkPropOnly]
	[Browsable(false)]

	public int? AbteilungId
	{
		// Guarded like the other id properties. Callers with loaded master data use Abteilung.
		get
		{
			if (Program.StammIsNull)
			{
				return abteilungId;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		// The setter applies the same guard as the getter.
		set 
		{
			if (Program.StammIsNull)
			{
				abteilungId = value;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
	}
	/// <summary>
	/// ID der Staatsbuergerschaft
	/// </summary>
	[NotMapped]
	[Column("Staatsbuergerschaft"),EntityFrameworkPropOnly]
	[Browsable(false)]

	public int? StaatsbuergerschaftId
	{
		// Guarded exactly like the other id properties, even though this one carries NotMapped.
		get
		{
			if (Program.StammIsNull)
			{
				return staatsbuergerschaftId;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
		// The setter applies the same guard as the getter.
		set 
		{
			if (Program.StammIsNull)
			{
				staatsbuergerschaftId = value;
			}
			else
			{
				throw new Exception("diese Id nicht von Ellemex Windows Client aus benutzen");
			}
		}
	}
	
	/// <summary>
	/// Fourteen weekday preferences, all starting at SehrGerne. In the name wiegerneXY, X is the
	/// weekday (1 = Monday to 7 = Sunday) and Y is the half day (1 = Vormittag, 2 = Nachmittag).
	/// The display names use the same digits after a leading 3, so within category 30 the grid
	/// sorts 311, 312, 321, and so on, which pairs each morning with its afternoon.
	/// </summary>
	[ComponentModel.Category("30 Wochentagpräferenzen")]//31
	[ComponentModel.DisplayName("311 Montag Vormittag")]//31
	public Praeferenz wiegerne11 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//32
	[ComponentModel.DisplayName("321 Dienstag Vormittag")]//32
	public Praeferenz wiegerne21 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//33
	[ComponentModel.DisplayName("331 Mittwoch Vormittag")]//33
	public Praeferenz wiegerne31 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//34
	[ComponentModel.DisplayName("341 Donnerstag Vormittag")]//34
	public Praeferenz wiegerne41 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//35
	[ComponentModel.DisplayName("351 Freitag Vormittag")]//35
	public Praeferenz wiegerne51 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//36
	[ComponentModel.DisplayName("361 Samstag Vormittag")]//36
	public Praeferenz wiegerne61 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//37
	[ComponentModel.DisplayName("371 Sonntag Vormittag")]//37
	public Praeferenz wiegerne71 { get; set; } = Praeferenz.SehrGerne;
	/// <summary>
	/// The afternoon entries are declared after all the mornings. Sorting by display name still
	/// places "312" directly after "311", so declaration order does not matter for the grid.
	/// </summary>
	[ComponentModel.Category("30 Wochentagpräferenzen")]//31
	[ComponentModel.DisplayName("312 Montag Nachmittag")]//31
	public Praeferenz wiegerne12 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//32
	[ComponentModel.DisplayName("322 Dienstag Nachmittag")]//32

	public Praeferenz wiegerne22 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//33
	[ComponentModel.DisplayName("332 Mittwoch Nachmittag")]//33
	public Praeferenz wiegerne32 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//34
	[ComponentModel.DisplayName("342 Donnerstag Nachmittag")]//34
	public Praeferenz wiegerne42 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//35
	[ComponentModel.DisplayName("352 Freitag Nachmittag")]//35
	public Praeferenz wiegerne52 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//36
	[ComponentModel.DisplayName("362 Samstag Nachmittag")]//36
	public Praeferenz wiegerne62 { get; set; } = Praeferenz.SehrGerne;
	[ComponentModel.Category("30 Wochentagpräferenzen")]//37
	[ComponentModel.DisplayName("372 Sonntag Nachmittag")]//37
	public Praeferenz wiegerne72 { get; set; } = Praeferenz.SehrGerne;

	/// <summary>
	/// eindeutige Mitarbeiter-ID (zB. Personalnummer)
	/// </summary>

	[ComponentModel.Category("10 Personalien")]//11
	[ComponentModel.DisplayName("11 Personalnummer")]//11
	[ComponentModel.Description("Soll nach Möglichkeit ident sein mit Ihrer Warenwirtschaft / Lohnverrechnung etc.")]//11
	[ComponentModel.ReadOnly(false)]
	public override int ID
	{
		// ID only passes through to the base member. The override exists to add grid attributes,
		// and ReadOnly(false) makes the personnel number editable there.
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
	/// Name
	/// </summary>

	public const string rgxBezeichnungNeu = "^[0-9a-zA-ZüäöÜÄÖß _-]+$";

	/// <summary>
	/// This is the grid-facing editor for the display name. It is NotMapped, so the value is
	/// persisted through Bezeichnung. Validation requires 1 to 30 characters drawn from ASCII
	/// letters, digits, German umlauts, ß, space, underscore and hyphen.
	/// </summary>
	[ComponentModel.Category("10 Personalien")]//12
	[ComponentModel.DisplayName("12 Bezeichnung")]//12
	[ComponentModel.Description($"Empfohlen: [Nachname] [Vorname]. Kürzen auf maximal 30 Zeichen.")]//12
	[ComponentModel.RefreshProperties(RefreshProperties.Repaint)]
	[DataAnnotations.StringLength(30,MinimumLength=1,ErrorMessage ="Max. 30 Zeichen.")]
	[DataAnnotations.Required(AllowEmptyStrings = false)]
	[DataAnnotations.RegularExpression(rgxBezeichnungNeu, ErrorMessage ="Sonderzeichen nicht erlaubt, bis auf: _-")]
	[NotMapped]
	public string BezeichnungEingabe
	{
		get => Bezeichnung;
		// The trimmed input is always stored. First and last name are derived from it only while
		// both are still empty, so later edits to the display name never overwrite names already
		// entered.
		set
		{
			Bezeichnung = value?.Trim() ?? string.Empty;
			if (string.IsNullOrEmpty(Nachname) && string.IsNullOrEmpty(Vorname))
			{
				// The split uses single spaces and looks at only the first two pieces, so in
				// "Muster Max Peter" the third word is ignored.
				var words = value.Split(Convert.ToChar(" "));
				// The word order is inferred from the other active employees. With last-name-first
				// order, "Muster Max" yields Nachname "Muster" and Vorname "Max". With
				// first-name-first order the two are swapped.
				if (GetBezeichnungStartetMitVorname())
				{
					if (words.Length >= 1)
					{
						Vorname = words[0].Trim();
					}
					if (words.Length >= 2)
					{
						Nachname = words[1].Trim();
					}
				}
				else
				{
					if (words.Length >= 1)
					{
						Nachname = words[0].Trim();
					}
					if (words.Length >= 2)
					{
						Vorname = words[1].Trim();
					}
				}
			}
		}
	}


	/// <summary>
	/// Decides whether display names start with the first name, by polling every active employee in
	/// Program.Stamm.Mitarbeiter. It therefore needs the master data to be loaded, and it reads
	/// each name through the Bezeichnung getter.
	/// </summary>
	private static bool GetBezeichnungStartetMitVorname()
	{
		// A null name part counts for neither order. An empty name part
		// matches every display name and counts for both orders.
		var istBezeichnungVornameZuerst = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv)
			.Select(x => new { VornameZuerst = x.Vorname != null && x.Bezeichnung.StartsWith(x.Vorname), NachnameZuerst = x.Nachname != null && x.Bezeichnung.StartsWith(x.Nachname) })
			.ToList();
		// These counts are not exclusive. One employee can add to both counts, for example when
		// the name part is empty, or to neither.
		var anzahlVornameZuerst = istBezeichnungVornameZuerst.Count(x => x.VornameZuerst);
		var anzahlNachnameZuerst = istBezeichnungVornameZuerst.Count(x => x.NachnameZuerst);
		// Requires a strict majority. A tie, including the case of no active employees (0 vs 0),
		// resolves to last name first.
		bool vornameMehrheit = anzahlVornameZuerst > anzahlNachnameZuerst;
		bool istEindeutigeMehrheit = anzahlNachnameZuerst == 0 || anzahlVornameZuerst >= 2;
		// Worked cases (first-name count vs last-name count): 3 vs 1 gives true, 1 vs 0 gives
		// true, 2 vs 2 gives false, and 0 vs 0 gives false.
		bool istVornameZuerst = vornameMehrheit && istEindeutigeMehrheit;
		return istVornameZuerst;
	}

	/// <summary>
	/// Hidden from the grid, where BezeichnungEingabe is edited instead. The stored value is
	/// untouched by anonymisation.
	/// </summary>
	[Browsable(false)]
	public string Bezeichnung
	{
		get
		{
			// While statischeVariablen.SimpleAnonymisierung is set, a placeholder is returned
			// instead of the stored name. The placeholder is built from ID plus the current hour:
			// ID 17 read during hour 14 gives "Max Muster 31". The same record therefore shows
			// different names at different hours.
			if (statischeVariablen.SimpleAnonymisierung)
			{
				return $"Max Muster {ID + DateTime.Now.Hour}";
			}
			else
			{
				return bezeichnung;
			}
		}
		set
		{
			// Stores the value exactly as given. Trimming and name splitting happen only when the
			// value is set through BezeichnungEingabe.
			bezeichnung = value;
		}
	}
	/// <summary>
	/// Carries the same length and character rules as BezeichnungEingabe. BezeichnungEingabe fills
	/// it automatically only while both name parts are empty.
	/// </summary>
	[ComponentModel.Category("10 Personalien")]//13
	[ComponentModel.DisplayName("13 Nachname")]//13
	[DataAnnotations.StringLength(30,MinimumLength=1,ErrorMessage ="Max. 30 Zeichen.")]
	[DataAnnotations.Required(AllowEmptyStrings = false)]
	[DataAnnotations.RegularExpression(rgxBezeichnungNeu, ErrorMessage = "Sonderzeichen nicht erlaubt, bis auf: _-")]
	public string Nachname { get; set; }
	[ComponentModel.Category("10 Personalien")]//14
	[ComponentModel.DisplayName("14 Vorname")]//14
	[DataAnnotations.StringLength(30,MinimumLength=1,ErrorMessage ="Max. 30 Zeichen.")]
	[DataAnnotations.Required(AllowEmptyStrings = false)]
	[DataAnnotations.RegularExpression(rgxBezeichnungNeu, ErrorMessage = "Sonderzeichen nicht erlaubt, bis auf: _-")]
	public string Vorname { get; set; }
	
	[ComponentModel.Category("16 Personalien - Geburtstag")]//16.1
	[ComponentModel.Description("Ermöglicht das Ausdrucken einer Geburtstagsliste und kann Einsatzplaner in Form von roten Rufzeichen beim Planen auf den Geburtstag aufmerksam machen")]//16.1
	[ComponentModel.DisplayName("16.1 Geburtstag")]//16.1
	[ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DateConverterOhneWochentagName))]
	public DateTime Geburtstag
	{
		get
		{
			return geburtstag;
		}
		// Dropping the time part keeps birthday comparisons day-based, whatever time the editor
		// supplies.
		set
		{
			geburtstag = value.Date;
		}
	}
	[ComponentModel.Category("16 Personalien - Geburtstag")]//16.2
	[ComponentModel.Description($"Mitarbeiter hat DSGVO konform zugestimmt, dass Geburtstag auf unternehmensinternen Geburtstagskalender aufscheinen darf.")]//16.2
	[ComponentModel.DisplayName("16.2 Geburtstagskalender zugestimmt")]//16.2
	[ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanNullableConverterDE))]
	public bool? GeburtstagskalenderZugestimmt { get; set; }
	/// <summary>
	/// Computed on every read and hidden from the grid.
	/// </summary>
	[ComponentModel.Browsable(false)]
	public int Alter
	{
		get
		{
			// Both dates become yyyyMMdd integers, and integer division of their difference by
			// 10000 gives full years. With years 34 apart, today's MMdd 0814 against a birthday
			// MMdd 0815 gives a difference of 339999, so the result is 33. One day later the
			// difference is 340000 and the result is 34.
			int gebur = int.Parse(Geburtstag.ToString("yyyyMMdd"));
			return (int.Parse(DateTime.Today.ToString("yyyyMMdd")) - gebur) / 10000;
		}
	}
	/// <summary>
	/// Abteilung in der der Mitarbeiter im wesentlichen arbeitet. Es können auch weitere Zusatzabteilungen angegeben werden.
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//251
	[ComponentModel.DisplayName("251 Abteilung")]//251
	[ComponentModel.Description($"Die Standardabteilung des Mitarbeiters - wo verbringt er meiste Zeit / befindet sich Vorgesetzter / Hauptaufgaben?\n(Es können an anderer Stelle Zusatzabteilungen angegeben werden)")]//251
	[DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
	public BOAbteilung Abteilung { get; set; }
	/// <summary>
	/// Rolle innerhalb der Abteilung
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//252
	[ComponentModel.DisplayName("252 Rolle")]//252
	[ComponentModel.Description("Rolle innerhalb der Abteilung")]//252
	[ComponentModel.TypeConverter(typeof(Tools.Enums.EnumTypeConverter))]
	public RolleInnerhalbAbteilung AbteilungsRolle { get; set; }
	/// <summary>
	/// Gruppierungsmerkamal 1, zB um Mitarbeiter im selben Team zu gruppieren / oder innerhalb der Abteilung zu priorisieren
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//253
	[ComponentModel.Description($"Standard: 0. Hohe Zahl wird in Auflistung weiter unten gezeigt. Kann verwendet werden um Mitarbeiter im selben Team zu gruppieren.")]
	[ComponentModel.DisplayName("253 Anzeige-Rang")]//253
	public int AnzeigeRang { get; set; }
	/// <summary>
	/// Gibt an ob der Mitarbeiter aktiv tätig ist. Nur aktive Mitarbeiter werden für die Planung herangezogen.
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//21
	[ComponentModel.Description($"Soll der Eintrag in Auflistungen standardmäßig aufscheinen?")]
	[ComponentModel.DisplayName("21 Aktiv")]//21
	[ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
	public bool Aktiv { get; set; }
	/// <summary>
	/// Hintergrundinformation zum Mitarbeiter, zB: st. Nutzung Radio/Arbeitsrotation etc.
	/// </summary>
	[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor),typeof(UITypeEditor))]
	[ComponentModel.Category("70 Anmerkungen")]//72
	[ComponentModel.Description($"optional\nKann beim Ausdrucken eines Organigramms als Notiz zu einem Knoten ausgegeben werden oder in der Infobox bei der Tagesplanung angezeigt werden.")]
	[ComponentModel.DisplayName("72 Aufgabengebiet-Beschreibung")]//72
	public string Aufgabengebietbeschreibung { get; set; }
	/// <summary>
	/// Anm. wichtige Anmerkung (z.B. Wenn 20h Mitarbeiter A, bitte auch 20h Mitarbeiter B planen)
	/// </summary>
	[ComponentModel.Category("70 Anmerkungen")]//71
	[ComponentModel.DisplayName("71 Bearbeitungsvermerk")]//71
	[ComponentModel.Description($"optional\nAnstehende Änderungen oder Dinge auf die Acht gegeben werden muss. Kann in der Infobox bei der Tagesplanung angezeigt werden.")]
	[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor),typeof(UITypeEditor))]
	public string Bearbeitungsvermerk { get; set; }

	/// <summary>
	/// Free text with no format or uniqueness validation in this class.
	/// </summary>
	[ComponentModel.Category("90 Schnittstellen")]//91
	[ComponentModel.DisplayName("91 Lohnverrechnung-ID")]//91
	[ComponentModel.Description($"optional\nDie Personalnummer der Lohnverrechnung, sofern diese von der Ellemex-ID abweicht und für Schnittstellen benötigt wird.")]
	public string LohnId { get; set; }
	/// <summary>
	/// Recomputed on every read from getJahreAngestellt for today's date, then rounded to two
	/// decimals. The getter has no setter, so nothing is stored.
	/// </summary>
	[ComponentModel.Description("Beschäftigte volle Jahre bis inkl. heutiger Tag laut Arbeitsvereinbarungen (nicht Eintrittsdatum)")]
	[ComponentModel.Category("20 Beschäftigung")]//231
	[ComponentModel.DisplayName("231 Jahre in Firma")]//231
	[ComponentModel.Browsable(false)]
	public decimal BeschaeftigteJahre => getJahreAngestellt(DateTime.Now.Date).RoundTo2Digits();
	[ComponentModel.Category("20 Beschäftigung")]//22
	[ComponentModel.DisplayName("22 Beschäftigungstyp")]//22
	[ComponentModel.Description("Beim Beschäftigungstyp kann zB bei Lehrling hinterlegt werden, dass Nachtarbeit nicht erwünscht.")]
	[DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
	public BOBeschaeftigungstyp Beschaeftigungstyp { get; set; }
	/// <summary>
	/// The description asks for the first entry date, because later data must not fall before it.
	/// </summary>
	[ComponentModel.Description("Erstes Eintrittsdatum - wenn Mitarbeiter zwischendurch austritt, kann das spätere Eintrittsdatum nicht mehr herangezogen werden, da die alten Einteilungen sonst vor dem Eintrittsdatum liegen.")]
	[ComponentModel.Category("20 Beschäftigung")]//23.1
	[ComponentModel.DisplayName("23.1 Firmeneintritt (erster)")]//23.1
	[ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
    [ComponentModel.RefreshProperties(RefreshProperties.Repaint)]
    public DateTime Eintrittinfirma 
	{
		get
		{
			return eintrittinfirma;
		}
		// The seeding check reads the old eintrittinfirma, so it has to run before the new value
		// is assigned. Otherwise the "still MinValue" condition could never hold.
		set
		{
            // Defaults are seeded only on an unsaved record whose entry date, vacation entitlement
            // date and overtime correction date are all still unset, and only for a real date.
            // After the first assignment the condition fails, so later corrections of the entry
            // date leave the seeded dates alone.
            if(DatenbankStatus == Tools.Database.BOStatus.notSaved && eintrittinfirma == DateTime.MinValue && UrlaubsanspruchBis == DateTime.MinValue && PlusMinusKorrDatum == DateTime.MinValue && value.Date > DateTime.MinValue.Date)
            {
				SetDefaultPlusMinusUndUrlaubBasedOnEintritt(value.Date);
            }
			eintrittinfirma = value.Date;
            
		}
	}


	/// <summary>
	/// NotMapped, so this property is not written to a column by EF. The description's rule for
	/// active employees is not checked in this setter.
	/// </summary>
	[NotMapped]
	[ComponentModel.Category("20 Beschäftigung")]//23.2
	[ComponentModel.DisplayName("23.2 Firmenaustritt (letzter)")]//23.2
	[ComponentModel.Description("Austrittsdatum. Bei aktiven Mitarbeitern muss es in der Zukunft liegen oder leer sein.")]
	[ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.DateConverter))]
	public DateTime? Austrittsdatum { get; set; }
	/// <summary>
	/// Sets UrlaubsanspruchBis and PlusMinusKorrDatum from an entry date. Eintrittinfirma calls it
	/// automatically, but it is public and overwrites both dates whenever it is called.
	/// </summary>
	public void SetDefaultPlusMinusUndUrlaubBasedOnEintritt(DateTime eintrittsdatum)
	{
		// The first branch applies only with the German configuration and an entry more than one
		// year back. It then uses the end of the current year for vacation and the end of the
		// previous year for the overtime correction. Any other configuration always takes the
		// second branch, however old the entry is.
		if (eintrittsdatum.AddYears(1) < DateTime.Now && Program.ConfigServer.IstDeutschland)
		{
			// Falls Mitarbeiter schon länger beschäftigt ist, anders setzen (sonst wird Urlaub für 12 Jahre geaddet)
			UrlaubsanspruchBis = new DateTime(DateTime.Now.Year, 12, 31);
			PlusMinusKorrDatum = new DateTime(DateTime.Now.Year - 1, 12, 31);
		}
		else
		{
			// With the German configuration the vacation entitlement runs to the end of the entry
			// year. Otherwise it runs to the day before entry, as does PlusMinusKorrDatum in both
			// cases.
			UrlaubsanspruchBis = Program.ConfigServer.IstDeutschland ? new DateTime(eintrittsdatum.Year, 12, 31) : eintrittsdatum.Date.AddDays(-1);
			PlusMinusKorrDatum = eintrittsdatum.Date.AddDays(-1);
		}
	}
	/// <summary>
	/// The Range attribute accepts 0 up to int.MaxValue, so only negative values fail validation.
	/// </summary>
	[ComponentModel.Category("60 Leistung")]//61
	[ComponentModel.Description("Mögliche-Stundenleistung (Umsatz/Stunde) in Euro. Schaffbare Leistung an starken Tagen. Manuell festlegen oder halbautomatisch über: Extras->Stapelbearbeitung->Mögliche Stundenleistung aktualisieren")]
	[ComponentModel.DisplayName("61 Stundenleistung Möglich")]//61
	[DataAnnotations.Range(0, int.MaxValue, ErrorMessage = "Stundenleistung kann nicht negativ sein")]
	public int IstStundenleistung { get; set; }
	/// <summary>
	/// Gibt an wie definiert ist, dass die Einsatzpläne mit dem realen Erscheinen verglichen werden sollen.
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//27
	[ComponentModel.DisplayName("27 Zeitstempel Regelung")]//27
	[ComponentModel.Description("Regelung die beim Vergleich von Einsatzplan und Zeitstempel angewendet werden sollen")]//27
	[DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
	public BOZeitstempelRegel ZeitstempelRegelung { get; set; }
	/// <summary>
	/// Gibt an ob bei diesem Mitarbeiter die Umsatzprämie berechnet werden soll.
	/// </summary>
	[ComponentModel.Category("60 Leistung")]//62
	[ComponentModel.Description("Bei Leistungsentwicklungsblatt wird Prämie erreichnet")]
	[ComponentModel.DisplayName("62 Prämie berechnen")]//62
	[ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
	[Umsatzpraemie]
	public bool PraemieBerechnen { get; set; }
	/// <summary>
	/// Standardstatus, der standardmässig für An-, bzw. Abmelden am Zeiterfassungsterminal verwendet wird.
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//24
	[ComponentModel.DisplayName("24 Standardstatus")]//24
	[ComponentModel.Description("Status der bei Komme/Gehe standardmäßig verwendet wird")]//24
	[TypeConverter(typeof(EinteilungStatusLeistungszeitOnlyConverter))]
	[DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
	public BOEinteilungStatus Standardstatus { get; set; }
	/// <summary>
	/// Diese Region (Bundesland, Kanton, Bezirk) definiert die anwendbaren Feiertage für diesen MA.
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//25
	[ComponentModel.DisplayName("25 Region")]//25
	[ComponentModel.Description("Ausschlaggebend dafür, welche Feiertage zählen.")]//25
	[DataAnnotations.Required(ErrorMessage = "Auswahl erforderlich")]
	public BORegion Region { get; set; }
	/// <summary>
	/// Firma
	/// </summary>
	[ComponentModel.Category("20 Beschäftigung")]//28
	[ComponentModel.DisplayName("28 Arbeitgeber")]//28
	[ComponentModel.Description("Firma - Für Gruppierungszwecke")]//28
	[DataAnnotations.Required(ErrorMessage ="Auswahl erforderlich")]
	public BOFirma Firma { get; set; }
	/// <summary>
	/// Staatsbürgerschaft
	/// </summary>
	[ComponentModel.Category("10 Personalien")]
	[ComponentModel.DisplayName("15 Staatsbürgerschaft")]
	[ComponentModel.Description("Staatsbürgerschaft - vor allem relevant bei ausländischen Beschäftigten")]
	[TypeConverter(typeof(DatenbankKlassenConverterNullable<BOStaatsbuergerschaft>))]
	[NotMapped]
	public BOStaatsbuergerschaft Staatsbuergerschaft { get; set; }
	/// <summary>
	/// Email
	/// </summary>
	[ComponentModel.Category("17 Personalien - Mail")]//17.1
	[ComponentModel.DisplayName("17.1 Mail (Firma)")]//17.1
	[ComponentModel.Description("optional\nStandardmäßig verwendete Mail. Für Nachrichten, die innerhalb der Firma bleiben sollen (zB Krankmeldungen, Plausibilitätswarnungen, Supportanfragen, Abteilungs-Einsatzpläne etc.")]//17.1
	[ComponentModel.RefreshProperties(RefreshProperties.Repaint)]
	public string Email
	{
		get
		{
			return email;
		}
		set
		{
			// The company mail is always stored first. The copy below only ever fills an empty
			// private address.
			email = value;
			// The copy happens only while the record is notSaved or saved. In any other database
			// status EmailPrivat is left alone, even when it is empty.
			if (DatenbankStatus == Tools.Database.BOStatus.notSaved || DatenbankStatus == Tools.Database.BOStatus.saved)
			{
				// Once EmailPrivat holds a value, later changes to Email no longer touch it.
				// Clearing EmailPrivat makes the next Email assignment copy again.
				if (string.IsNullOrEmpty(EmailPrivat))
				{
					EmailPrivat = value;
				}
			}
		}
	}
	/// <summary>
	/// Private Email
	/// </summary>
	[ComponentModel.Category("17 Personalien - Mail")]//17.2
	[ComponentModel.DisplayName("17.2 Mail (privat)")]//17.2
	[ComponentModel.Description("optional\nFür Nachrichten, die nur diesen Mitarbeiter selbst betreffen.\nBeim monatlichen Stundenübertrag können Stundenblätter automatisch an diese Adresse dem Mitarbeiter (nach Hause) geschickt werden.")]//17.2
	[ComponentModel.RefreshProperties(RefreshProperties.Repaint)]
	public string EmailPrivat { get; set; }
	/// <summary>
	/// The category constant places the private contact fields under "73", after the remarks in
	/// "70".
	/// </summary>
	[ComponentModel.Category(CategoryNameKontaktdatenPrivat)]//73.1
	[ComponentModel.DisplayName("731 Telefon (privat)")]//73.1
	[ComponentModel.Description("optional.\nSpar-Tipp: Leer lassen, wenn Information bereits in einem anderen zentralen Firmen-Adressbuch (zB in Kundeninformationssystem (CRM Software), Mailprogramm, Telefonanlage, Lohnverrechnung, oÄ) verwaltet wird.")]
	public string TelefonPrivat { get; set; }

	[ComponentModel.Category(CategoryNameKontaktdatenPrivat)]//73.2
	[ComponentModel.DisplayName("732 Adresse (privat)")]//73.2
	[ComponentModel.Description("optional.\nSpar-Tipp: Leer lassen, wenn Information bereits in einem anderen zentralen Firmen-Adressbuch (zB in Kundeninformationssystem (CRM Software), Mailprogramm, Telefonanlage, Lohnverrechnung, oÄ) verwaltet wird.")]
	public string AdressePrivat { get; set; }

	[ComponentModel.Category(CategoryNameKontaktdatenPrivat)]//73.3
	[ComponentModel.DisplayName("733 PLZ (privat)")]//73.3
	[ComponentModel.Description("optional.\nSpar-Tipp: Leer lassen, wenn Information bereits in einem anderen zentralen Firmen-Adressbuch (zB in Kundeninformationssystem (CRM Software), Mailprogramm, Telefonanlage, Lohnverrechnung, oÄ) verwaltet wird.")]
	public string PLZPrivat { get; set; }

	[ComponentModel.Category(CategoryNameKontaktdatenPrivat)]//73.4
	[ComponentModel.DisplayName("734 Ort (privat)")]//73.4
	[ComponentModel.Description("optional.\nSpar-Tipp: Leer lassen, wenn Information bereits in einem anderen zentralen Firmen-Adressbuch (zB in Kundeninformationssystem (CRM Software), Mailprogramm, Telefonanlage, Lohnverrechnung, oÄ) verwaltet wird.")]
	public string OrtPrivat { get; set; }
	
	/// <summary>
	/// A public field with an initializer. The Browsable(false) attribute keeps it out of the
	/// employee's grid view.
	/// </summary>
	[Browsable(false)]
	public string DummyName = "Dummy";
	#endregion
}
