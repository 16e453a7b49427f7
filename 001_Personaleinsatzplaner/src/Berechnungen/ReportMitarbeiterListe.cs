/*
 * Builds an employee list report. Start checks the user's permission and lets the user edit a
 * ParamReportMitarbeiterListe in a dialog. It then maps each chosen employee to a ReportZeile with
 * only the selected columns filled, sorts the rows, and optionally splits them into per-branch or
 * per-department datasets with total rows. The datasets go to TableReportHelper for output. A
 * static parameter object seeds the dialog, and sorting and grouping read the row values rather
 * than the employee objects, so the columns they need are switched on before the rows are built.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Dialoge;
using Personaleinsatzplaner.Toolsammlung;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Berechnungen
{
	internal static class ReportMitarbeiterListe
	{
		/// <summary>
		/// Chooses how GetDienstjahre turns an employee's years of service into the column value.
		/// </summary>
		public enum DienstjahrArt
		{
			/// <summary>
			/// Yields 0, not null, so the column is still filled with zeros.
			/// </summary>
			Nein,
			Ja,
			/// <summary>
			/// Cuts the fraction, e.g. 7.8 years becomes 7.
			/// </summary>
			Abgerundet
		}

		/// <summary>
		/// Each value has a branch in Start that forces its key column on and picks the sort key.
		/// </summary>
		public enum Sorting
		{
			Name,
			Id,
			Aufenthaltserlaubnis,
			LohnId
		}
		/// <summary>
		/// Holds the user's choices from the dialog: one flag per optional column, plus sort,
		/// grouping, output mode, heading and the employee selection.
		/// </summary>
		public class ParamReportMitarbeiterListe : IParameterValidierung
		{
			[Category("Personalien")]
			[DisplayName("Name")]
			[Description("Nachname Vorname")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool Name { get; set; }

            [Category("IDs")]
			[DisplayName("Personalnummer")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool Personalnummer { get; set; }

			/// <summary>
			/// Without a DisplayName the property grid shows the property name itself.
			/// </summary>
			[Category("IDs")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool Sozialversicherungsnummer { get; set; }

			[Category("Personalien")]
			[DisplayName("Geburtsdatum")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool Geburtsdatum { get; set; }

			[Category("Kontaktdaten")]
			[DisplayName("Mail (privat)")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool MailPrivat { get; set; }

			[Category("Kontaktdaten")]
			[DisplayName("Mail (Firma)")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool MailFirma { get; set; }

			[Category("Kontaktdaten")]
			[DisplayName("Adresse (privat)")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool AdressePrivat { get; set; }

			[Category("Kontaktdaten")]
			[DisplayName("Ort (privat)")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool OrtPrivat { get; set; }

			[Category("Kontaktdaten")]
			[DisplayName("PLZ (privat)")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool PLZPrivat { get; set; }

			[Category("Kontaktdaten")]
			[DisplayName("Telefon (privat)")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool TelefonPrivat { get; set; }

			[Category("Organisationseinheit")]
			[DisplayName("Filiale")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool Filiale { get; set; }

			[Category("Organisationseinheit")]
			[DisplayName("Abteilung")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool Abteilung { get; set; }

			[Category("Dienstverhältnis")]
			[DisplayName("Eintrittsdatum (erstes)")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool ErstEintrittsdatum { get; set; }

			/// <summary>
			/// An enum rather than a flag, so it has no boolean converter; GetDienstjahre turns it
			/// into the column value.
			/// </summary>
			[Category("Dienstverhältnis")]
			[DisplayName("Dienstjahre")]
            public DienstjahrArt Dienstjahre { get; set; }

			[Category("Dienstverhältnis")]
			[DisplayName("Beschäftigungstyp")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool Beschaeftigungstyp { get; set; }

			/// <summary>
			/// A date rather than a flag; null leaves the Wochenstunden column empty, and a date
			/// looks up each employee's hours entry for that day.
			/// </summary>
			[Category("Dienstverhältnis")]
			[DisplayName("Wochenstunden Stichtag")]
			[TypeConverter(typeof(DateConverter))]
			public DateTime? WochenstundenPerStichtag { get; set; }

			/// <summary>
			/// Carries a Description but no DisplayName, so the grid label is the property name.
			/// </summary>
			[Category("Dienstverhältnis")]
			[Description("Lohn-Id")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool LohnId { get; set; }

			[Category("Dienstverhältnis")]
			[DisplayName("Austrittsdatum (letztes)")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool Austrittsdatum { get; set; }

			[Category("Notfall-Kontakt")]
			[DisplayName("Name")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool NotfallkontaktName { get; set; }

			[Category("Notfall-Kontakt")]
			[DisplayName("Telefon")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool NotfallkontaktTelefon { get; set; }

			[Category("Notfall-Kontakt")]
			[DisplayName("Anmerkung")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool NotfallkontaktAnmerkung { get; set; }

			[Category("Urlaubs-/Stundenkonto")]
            [DisplayName("Stundenkonto")]
            [TypeConverter(typeof(BooleanconverterDE))]
            public bool Stundenkonto { get; set; }

			[Category("Urlaubs-/Stundenkonto")]
			[DisplayName("Urlaubskonto")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool Urlaubskonto { get; set; }

			[Category("Personalien")]
			[DisplayName("Staatsbürgerschaft")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool Staatsbuergerschaft { get; set; }

			[Category("Personalien")]
			[DisplayName("Aufenthaltstitel")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool Aufenthaltstitel { get; set; }

			[Category("Ausgabe")]
			public Sorting Sortierung { get; set; }

			/// <summary>
			/// Grouping by Filiale or Abteilung makes Start switch that column on, because the
			/// grouping key is read from the built rows.
			/// </summary>
			[Category("Ausgabe")]
			public FilialeAbteilungKeine Gruppierung { get; set; }

			[Category("Ausgabe")]
			[DisplayName("Ausgabe Modus")]
			public TabellenAusgabeModus AusgabeModus { get; set; }

			[DisplayName("Überschrift")]
			public string Ueberschrift { get; set; }

			/// <summary>
			/// Start stops without output when this list is null or empty.
			/// </summary>
			[Category("Wer")]
			[TypeConverter(typeof(MitarbeiterListConverter))]
			[Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungUndFirmaAuswahlEditor), typeof(UITypeEditor))]
			public List<BOMitarbeiter> Mitarbeiter { get; set; }

			/// <summary>
			/// Returns an error message for invalid combinations and an empty string when the
			/// parameters are acceptable.
			/// </summary>
			public string isValid()
			{
				// A CSV export has no place for group titles or per-group sum rows, so grouping is
				// rejected there.
				if (this.AusgabeModus == TabellenAusgabeModus.CSV && this.Gruppierung != FilialeAbteilungKeine.Keine)
				{
					return "Beim Export als CSV-Datei bitte keine Gruppierung auswählen";
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// One output row per employee; unselected columns stay empty strings or null so the report
		/// shows them blank.
		/// </summary>
		public class ReportZeile
		{
			/// <summary>
			/// The Order values fix the element order when the row is XML-serialized.
			/// </summary>
			[System.Xml.Serialization.XmlElement(Order = 11)]
			public int? Id { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 12)]
			public string Name { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 13)]
			public string Geburtstag { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 14)]
			public long? Sozialversicherungsnummer { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 15)]
			[DisplayName("Staatsbürgerschaft")]
			public string Staatsbuergerschaft { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 16)]
			public string Aufenthaltstitel { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 17)]
			[DisplayName("Aufenthalt bis")]
			public string AufenthaltstitelStopdatum { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 18)]
			[DisplayName("Lohn-Id")]
			public string LohnId { get; set; }
			/// <summary>
			/// Hidden from property-based display; it exists only so the residence-permit sort can
			/// read the stop date.
			/// </summary>
			[Browsable(false)]
			public BOAufenthaltsgenehmigung Aufenthaltsgenehmigung { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 21)]
			public string Filiale { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 22)]
			public string Abteilung { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 31)]
			[DisplayName("Ort")]
			public string OrtPrivat { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 32)]
			[DisplayName("PLZ")]
			public string PLZPrivat { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 33)]
			[DisplayName("Adresse (privat)")]
			public string AdressePrivat { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 34)]
			[DisplayName("Telefon (privat)")]
			public string TelefonPrivat { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 41)]
			[DisplayName("Mail (privat)")]
			public string MailPrivat { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 42)]
			[DisplayName("Mail (Firma)")]
			public string MailFirma { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 51)]
			[DisplayName("Notfallkontakt (ICE)")]
			public string NotfallkontaktName { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 52)]
			[DisplayName("ICE Tel")]
			public string NotfallkontaktTelefon { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 53)]
			[DisplayName("ICE Anmerkung")]
			public string NotfallkontaktAnmerkung { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 61)]
			[DisplayName("Eintrittsdatum (erstes)")]
			public string ErstEintrittsdatum { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 62)]
			[DisplayName("Austrittsdatum (letztes)")]
			public string Austrittsdatum { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 62)]
			[DisplayName("Dienstjahre")]
			public decimal? Dienstjahre { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 63)]
			[DisplayName("Wochenstunden")]
			public decimal? Wochenstunden { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 64)]
			[DisplayName("Beschäftigungsart")]
			public string Beschaeftigungsart { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 71)]
			[DisplayName("Urlaubskonto")]
			public decimal? Urlaubskonto { get; set; }

            [System.Xml.Serialization.XmlElement(Order = 72)]
			[DisplayName("Stundenkonto")]
			public decimal? Stundenkonto { get; set; }

            /// <summary>
            /// Filled when either account column is chosen, since both balances share this date.
            /// </summary>
            [System.Xml.Serialization.XmlElement(Order = 73)]
			[DisplayName("Konto-Stichtag")]
			public string KontoStichtag { get; set; }

			[System.Xml.Serialization.XmlElement(Order = 74)]
			[DisplayName("Urlaub-Bis")]
			public string UrlaubBis { get; set; }
		}

		/// <summary>
		/// Initialised once, when the class is first used: the employee list is taken from the
		/// active employees whose branch and department are also active at that moment, and the
		/// heading date is fixed to that day.
		/// </summary>
		private static ParamReportMitarbeiterListe paramReportMitarbeiterListeLast =
			new ParamReportMitarbeiterListe()
			{
				Personalnummer = true,
				Name = true,
				Sortierung = Sorting.Name,
				Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.ParentFiliale.Aktiv && x.Abteilung.Aktiv).ToList(),
				Ueberschrift = $"Mitarbeiter per {DateTime.Now.Date:d}"
			};

		/// <summary>
		/// Maps the raw years to the column value, e.g. 7.8 gives 0 for Nein, 7.8 for Ja and 7 for
		/// Abgerundet.
		/// </summary>
		public static decimal GetDienstjahre(DienstjahrArt dienstjahrArt, decimal jahre)
		{
			switch (dienstjahrArt)
			{
				case DienstjahrArt.Nein:
					return 0;
				case DienstjahrArt.Ja:
					return jahre;
				case DienstjahrArt.Abgerundet:
					return Math.Floor(jahre);
				default:
					// Reached only for a value outside the three defined members, such as a cast
					// integer.
					throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Builds one row per chosen employee. Dienstjahre is always computed, Wochenstunden comes
		/// from the hours entry for the chosen date, and the holiday balance is taken in hours or
		/// days depending on Program.ConfigServer.UrlaubInStunden. The residence-permit columns use
		/// the result of GetMaxAufenthaltstitel, or stay null when the employee has none.
		/// </summary>
		internal static void Start()
		{
			// Without the permission the method returns before any dialog is shown.
			if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungUnsensibelEinsehen, "Mitarbeiterliste öffnen")) return;

			object paramObject = AktionParameters.ShowDialog(paramReportMitarbeiterListeLast,
				"Mitarbeiter Liste erzeugen", "Mitarbeiter Liste erzeugen mit Zusatzinfos");
			// When the dialog yields no object, nothing is generated.
			if (paramObject == null) return;

			var parameter = (ParamReportMitarbeiterListe)paramObject;
			if (parameter.Mitarbeiter == null || parameter.Mitarbeiter.Count == 0) return;

			//Sortierungshierarchie verhindert Fehler
			if (parameter.Gruppierung == FilialeAbteilungKeine.Abteilung) parameter.Abteilung = true;
			// Grouping reads the row value, so with the column off every row would share the empty
			// key and end up in one group.
			if (parameter.Gruppierung == FilialeAbteilungKeine.Filiale) parameter.Filiale = true;
			// Sorting likewise needs its key filled; otherwise every row compares equal and the
			// order means nothing.
			if (parameter.Sortierung == Sorting.Id) parameter.Personalnummer = true;
			if (parameter.Sortierung == Sorting.Name) parameter.Name = true;
			// Also fills Aufenthaltsgenehmigung, which the residence-permit sort reads; employees
			// without a permit sort last through SUPPORTED_DATETIME_MAX.
			if (parameter.Sortierung == Sorting.Aufenthaltserlaubnis) parameter.Aufenthaltstitel = true;
			if (parameter.Sortierung == Sorting.LohnId) parameter.LohnId = true;

			//Liste mit Reportzeilen erzeugen
			List<ReportZeile> liste =
				parameter.Mitarbeiter.Select(x => new ReportZeile()
				{
					Abteilung = parameter.Abteilung ? x.Abteilung.BezeichnungMitFilialeNachgestellt : string.Empty,
					AdressePrivat = parameter.AdressePrivat ? x.AdressePrivat : string.Empty,
					Filiale = parameter.Filiale ? x.ParentFiliale.Bezeichnung : string.Empty,
					Geburtstag = parameter.Geburtsdatum ? x.Geburtstag.ToShortDateString() : string.Empty,
					Id = parameter.Personalnummer ? x.ID : (int?)null,
					Sozialversicherungsnummer = parameter.Sozialversicherungsnummer ? x.Sozialversicherungsnummer : (long?)null,
					Name = parameter.Name ? x.NachnameVorname : string.Empty,
					TelefonPrivat = parameter.TelefonPrivat ? x.TelefonPrivat : string.Empty,
					MailFirma = parameter.MailFirma ? x.Email : string.Empty,
					MailPrivat = parameter.MailPrivat ? x.EmailPrivat : string.Empty,
					OrtPrivat = parameter.OrtPrivat ? x.OrtPrivat : string.Empty,
					PLZPrivat = parameter.PLZPrivat ? x.PLZPrivat : string.Empty,
					NotfallkontaktName = parameter.NotfallkontaktName ? x.NotfallkontaktName : string.Empty,
					NotfallkontaktTelefon = parameter.NotfallkontaktTelefon ? x.NotfallkontaktTelefon : string.Empty,
					NotfallkontaktAnmerkung = parameter.NotfallkontaktAnmerkung ? x.NotfallkontaktAnmerkung : string.Empty,
					Dienstjahre = GetDienstjahre(parameter.Dienstjahre, x.BeschaeftigteJahre),
					Beschaeftigungsart = parameter.Beschaeftigungstyp ? x.Beschaeftigungstyp.Bezeichnung : string.Empty,
					Wochenstunden = (parameter.WochenstundenPerStichtag != null) 
                        ? x.GetNormalStundenEintragFuerTag(parameter.WochenstundenPerStichtag.Value).WochenStundenKontrollzahl 
                        : (decimal?)null,
					ErstEintrittsdatum = parameter.ErstEintrittsdatum ? x.Eintrittinfirma.ToString("dd.MM.yyyy") : string.Empty,
					Austrittsdatum = parameter.Austrittsdatum ? x.Austrittsdatum?.ToString("dd.MM.yyyy") : string.Empty,
					Stundenkonto = parameter.Stundenkonto ? x.PlusMinusStundenKorrektur : (decimal?)null,
					Urlaubskonto = parameter.Urlaubskonto ? Program.ConfigServer.UrlaubInStunden ? x.PlusMinusUrlaubKorrektur : x.PlusMinusUrlaubKorrekturTage : (decimal?)null,
					UrlaubBis = parameter.Urlaubskonto ? x.UrlaubsanspruchBis.ToString("dd.MM.yyyy") : string.Empty,
					KontoStichtag = (parameter.Stundenkonto || parameter.Urlaubskonto) ? x.PlusMinusKorrDatum.ToString("dd.MM.yyyy") : string.Empty,
					Staatsbuergerschaft = parameter.Staatsbuergerschaft ? x.Staatsbuergerschaft?.Bezeichnung : string.Empty,
					Aufenthaltstitel = parameter.Aufenthaltstitel ? x.GetMaxAufenthaltstitel()?.Aufenthaltstitel.Bezeichnung : string.Empty,
					AufenthaltstitelStopdatum = parameter.Aufenthaltstitel ? x.GetMaxAufenthaltstitel()?.Stopdatum.ToString("dd.MM.yyyy") : string.Empty,
					Aufenthaltsgenehmigung = parameter.Aufenthaltstitel ? x.GetMaxAufenthaltstitel() : null,
					LohnId = parameter.LohnId ? x.LohnId : string.Empty,
				}).ToList();

			//Sortierung
			if (parameter.Sortierung == Sorting.Name)
				liste = liste.OrderBy(x => x.Name).ToList();
			else if (parameter.Sortierung == Sorting.Id)
				liste = liste.OrderBy(x => x.Id).ToList();
			else if (parameter.Sortierung == Sorting.Aufenthaltserlaubnis)
				liste = liste.OrderBy(x => x.Aufenthaltsgenehmigung?.Stopdatum??statischeVariablen.SUPPORTED_DATETIME_MAX).ToList();
			else if (parameter.Sortierung == Sorting.LohnId)
			{
				// Numeric order is used only when every non-empty LohnId parses as Int64; for "9",
				// "10" and "" it gives 9, 10, then the empty one, while string order would give
				// "", "10", "9".
				if (liste.Select(x => x.LohnId).Where(x => !string.IsNullOrEmpty(x)).All(x => IsNumber(x)))
				{
					// Empty ids map to Int64.MaxValue so they go last; long.Parse succeeds because
					// the check above passed for all non-empty values.
					liste = liste.OrderBy(x => string.IsNullOrEmpty(x.LohnId)? Int64.MaxValue: long.Parse(x.LohnId)).ToList();
				}
				else
				{
					// Falls back to ordinal-culture string order when any id is not a whole
					// number.
					liste = liste.OrderBy(x => x.LohnId).ToList();
				}
			}

			//Gruppierung
			List<TableReportWriter<ReportZeile>.TRWDataSet> trwList = new List<TableReportWriter<ReportZeile>.TRWDataSet>();
			// Without grouping there is one untitled dataset and no sum rows.
			if (parameter.Gruppierung == FilialeAbteilungKeine.Keine)
			{
				trwList.Add(new TableReportWriter<ReportZeile>.TRWDataSet()
				{
					DataList = liste,
					SumList = new List<ReportZeile>()
				});
			}
			else if (parameter.Gruppierung == FilialeAbteilungKeine.Filiale)
			{
				// GroupBy keeps the order of first appearance, so groups and the rows inside them
				// keep the sort order set above; each group gets its branch name as title and its
				// own sum rows.
				trwList.AddRange(liste.GroupBy(x => x.Filiale).Select(x => new TableReportWriter<ReportZeile>.TRWDataSet()
				{
					DataList = x,
					SumList = GetSumList(x,parameter),
					Titel = x.Key
				}));
				// Runs after the groups are built, because the groups hold the same row objects;
				// the branch name now appears only as the group title. Blanking first would
				// collapse all rows into one group.
				liste.ForEach(x => x.Filiale = string.Empty);
			}
			else if (parameter.Gruppierung == FilialeAbteilungKeine.Abteilung)
			{
				trwList.AddRange(liste.GroupBy(x => x.Abteilung).Select(x => new TableReportWriter<ReportZeile>.TRWDataSet()
				{
					DataList = x,
					SumList = GetSumList(x, parameter),
					Titel = x.Key
				}));
				// Same order rule as for branches: the groups and titles must exist before the key
				// column is cleared.
				liste.ForEach(x => x.Abteilung = string.Empty);
				// The branch column is cleared too in department grouping.
				liste.ForEach(x => x.Filiale = string.Empty);
			}

			TableReportHelper<ReportZeile>.Generate(trwList, true, "", parameter.Ueberschrift, false, true, parameter.AusgabeModus);
        }

        /// <summary>
        /// Uses the same default number style as long.Parse, so a string accepted here also parses
        /// in the numeric sort.
        /// </summary>
        private static bool IsNumber(string s)
        {
            return Int64.TryParse(s, out _);
        }

        /// <summary>
        /// Builds the total rows for one group; the result is empty unless an account column was
        /// chosen.
        /// </summary>
        private static IEnumerable<ReportZeile> GetSumList(IGrouping<string, ReportZeile> x,ParamReportMitarbeiterListe paramReportMitarbeiterListe)
		{
			List<ReportZeile> list = new List<ReportZeile>();
			if(paramReportMitarbeiterListe.Stundenkonto || paramReportMitarbeiterListe.Urlaubskonto)
			{
				// Sum over decimal? skips nulls, and an unselected balance stays null so its total
				// cell is blank.
				list.Add(new ReportZeile()
				{
					Name = "Summe",
					Urlaubskonto = paramReportMitarbeiterListe.Urlaubskonto?x.Sum(z=>z.Urlaubskonto):null,
					Stundenkonto = paramReportMitarbeiterListe.Stundenkonto?x.Sum(z => z.Stundenkonto):null,
				});
			}
			// An empty list means the group is shown without a total row.
			return list;
        }
	}
}
