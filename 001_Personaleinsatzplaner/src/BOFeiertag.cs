/*
 * Stores a holiday (name and date) and applies it to employees by writing day allocations with a
 * chosen status. A holiday counts for a region in one of two ways. When exactly one region is
 * active, every holiday counts for it. Otherwise it counts only where a holiday-region link
 * exists. The static lookups follow that rule, and the context-menu actions use it to create links
 * or allocations. The assign actions share one lazily created parameter object that the dialog
 * edits; Anwenden(status, employees) filters the employees step by step and returns an empty
 * string on success or a message text.
 */
using Cliver;
using Message = Cliver.Message;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation.Dialoge;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner
{
	[TypeConverter(typeof(DatenbankKlassenConverter<BOFeiertag>))]
	[Category("Was")]
	[DisplayName("Feiertag")]
	[DefaultProperty("Bezeichnung")]
	[BeiProgrammstartLaden()]
	public class BOFeiertag : datenbankKlasse, IDatenfeldDatum, IDatenfeldBezeichnung
	{
		
		/// <summary>
		/// The threshold comes from a static field set once when the class is first used. If that
		/// happens in 2024, every holiday dated on or after 01.01.2023 counts as active, and the
		/// threshold stays fixed for the rest of the process.
		/// </summary>
		public bool ShowAsAktiv => this.Datum >= showAktivAb;
		
		public BOFeiertag()
		{
		}
		private static DateTime showAktivAb = new DateTime(DateTime.Now.Year - 1, 1, 1);

		#region dialog

		/// <summary>
		/// Backing field for the shared dialog parameters. It is created on first access and then
		/// reused, so the employee list and status chosen in one dialog are still set in the next
		/// one.
		/// </summary>
		private static ParameterStatusMitarbeiter feiertagAnwendeDefaultStatus;
		public static ParameterStatusMitarbeiter FeiertagAnwendeDefaultStatus
		{
			get {
				if ( feiertagAnwendeDefaultStatus == null )
					feiertagAnwendeDefaultStatus = CreateNewFeiertagAnwendenDefaultParams();
				return feiertagAnwendeDefaultStatus;
			}
		}

		/// <summary>
		/// Parameter set edited in the assign dialogs: the status to write and the employees to
		/// write it for.
		/// </summary>
		public class ParameterStatusMitarbeiter : IDatenfeldStatus, IParameterValidierung
		{
			public BOEinteilungStatus Status { get; set; }

			[TypeConverter(typeof(MitarbeiterListConverter))]
			[Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungAuswahlEditor), typeof(UITypeEditor))]
			[Category("Wer")]
			public List<BOMitarbeiter> Mitarbeiter { get; set; }

			/// <summary>
			/// Returns an empty string when every listed employee's employment type grants
			/// holidays; otherwise returns a message naming each such employee on its own line.
			/// </summary>
			public string isValid()
			{
				IEnumerable<BOMitarbeiter> notCheckBoxChecked = this.Mitarbeiter.Where(x => !x.Beschaeftigungstyp.Feiertagsanspruch);
				if (notCheckBoxChecked.Count() > 0)
					return $"Folgende Mitarbeiter haben laut Beschäftigungstyp keinen Anspruch auf Feiertage:\n {string.Join("\n ", notCheckBoxChecked.Select(x => x.Bezeichnung).ToArray())}\n";

				return String.Empty;
			}
		}

		/// <summary>
		/// Preselects the active employees whose employment type grants holidays, together with the
		/// holiday status from the server configuration.
		/// </summary>
		public static ParameterStatusMitarbeiter CreateNewFeiertagAnwendenDefaultParams()
		{
			return new ParameterStatusMitarbeiter() { Mitarbeiter = Program.Stamm.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true), true, false).Values.Where(x => x.Beschaeftigungstyp.Feiertagsanspruch).ToList(), Status = Program.ConfigServer.StatusFeiertag };
		}
		#endregion

		[Category("Eigenschaften")]
		[Description("Geben Sie eine Bezeichnung für diesen Eintrag an")]
		[StringLength(30, ErrorMessage = "Max. 30 Zeichen.")]
		public string Bezeichnung
		{ 
			get { return this.bezeichnung; } 
			// The setter trims the value, so the stored name never starts or ends with whitespace.
			set { this.bezeichnung = value.Trim(); } 
		}
		private string bezeichnung = "";
		[TypeConverter(typeof(DateConverter))]
		public DateTime Datum { get; set; }

		public override string GruppenName 
			=> "Feiertage";

		/// <summary>
		/// Builds the menu for a selected holiday from the base menu. Assign to all regions is
		/// offered only when more than one region is active. Entries whose text starts like the two
		/// list-wide actions of GUIKontextmenueOhneAuswahl are hidden.
		/// </summary>
		public override ContextMenuStrip GUIKontextmenueBeiAuswahl {
			get {
				var c = base.GUIKontextmenueBeiAuswahl;

                var item2 = new ToolStripMenuItem("Mitarbeitern zuweisen");
				item2.Click += this.Anwenden;
				c.Items.Add(item2);

				//Nur wenn mehr als eine Region aktiv
				if ( Program.Stamm.Regionen.Values.Where(x => x.Aktiv).Count() > 1 )
				{
					var item1 = new ToolStripMenuItem("Allen Regionen zuweisen");
					item1.Click += allenRegionenZuweisen;
					c.Items.Add(item1);
				}

				foreach ( ToolStripMenuItem i in c.Items )
					if ( i.Text.StartsWith("Alle kommende Feiertage") || i.Text.StartsWith("Feiertage importieren") )
						i.Visible = false;

				return c;
			}
		}

		/// <summary>
		/// Adds the list-wide actions: apply all upcoming holidays, and import holidays with region
		/// assignment.
		/// </summary>
		public override ContextMenuStrip GUIKontextmenueOhneAuswahl
		{
			get
			{
				ContextMenuStrip c = base.GUIKontextmenueOhneAuswahl;

				ToolStripMenuItem item1 = new ToolStripMenuItem("Alle kommende Feiertage allen Mitarbeitern zuweisen");
				item1.Click += this.FuerAlleKuenftigenAnwenden;
				c.Items.Add(item1);

				ToolStripMenuItem item2 = new ToolStripMenuItem("Feiertage importieren und automatisch Regionen zuweisen 2023 - 2025");
				item2.Click += FeiertageAnlegen.GUICreateFehlendeFeiertageMitRegionensZuordnung;
				c.Items.Add(item2);

				return c;
			}
		}

		/// <summary>
		/// After confirmation, first removes this holiday's region links from memory and the
		/// database, then deletes the holiday itself. This order means no stored link is left
		/// pointing at a deleted holiday.
		/// </summary>
		public override void GUILoeschen(object sender, EventArgs e)
		{
			if (DialogResult.Yes == MessageBox.Show("Wollen Sie folgenden Feiertag wirklich löschen?\n\n" + ToStringUserReadable(), "Löschen bestätigen", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
			{
                var zuloeschen = Program.Stamm.FeiertagRegionZuweisungen.Values.Where(x => x.Feiertag == this).ToList();

                if (zuloeschen.Count() > 0)
                    Program.Stamm.FeiertagRegionZuweisungen.RemoveRangeInklInDBLoeschen(zuloeschen);

                Loeschen(false);
			}
		}
		public override IBOContainer GetGetParentListe(DatenZentrum datenZentrum)
		{
			return datenZentrum.Feiertage;
		}

		[Browsable(false)]
		public BOFeiertag Self { get { return this; } }

		public override string TabellenName
			=> "tbl_stamm_feiertag";
		
		#region Feiertag Ausführung
		/// <summary>
		/// Shows the dialog on the shared parameters; a null result means it was cancelled and
		/// nothing is applied.
		/// </summary>
		public static void AlleKuenftigenFeiertageAnweden()
		{
			if ( AktionParameters.ShowDialog(FeiertagAnwendeDefaultStatus, "Feiertagstatus auswählen", "Wählen Sie den Feiertagstatus der auf alle Feiertage seit letztem Stundenübertrag angwendet werden soll!") != null )
				AlleKuenftigenFeiertageAnweden(FeiertagAnwendeDefaultStatus);
		}
		/// <summary>
		/// Applies every holiday after the earliest hour-carryover date among the chosen employees.
		/// Example: carryover dates 31.03.2024 and 30.06.2024 give holidays from 01.04.2024 onward;
		/// Anwenden then filters per employee, so the second employee only gets holidays after
		/// 30.06.
		/// </summary>
		public static void AlleKuenftigenFeiertageAnweden(ParameterStatusMitarbeiter param)
		{
			// Employees whose carryover is more than a year before today are removed from
			// param.Mitarbeiter itself. When called from the dialog this is the shared list, so
			// they stay removed for later dialogs.
			List<BOMitarbeiter> bigger = param.Mitarbeiter.Where(x => x.PlusMinusKorrDatum < DateTime.Now.Date.AddYears(-1)).ToList();
			if ( bigger.Count > 0 )
			{
				param.Mitarbeiter.RemoveRange(bigger);
				Message.Inform("Folgende Mitarbeiter werden übersprungen, da Stundenübertrag schon über ein Jahr zurückliegt: " + string.Join("\n", bigger.Select(x => x.ToString()).ToArray()));
			}

			if ( param.Mitarbeiter == null || param.Mitarbeiter.Count == 0 )
				return;

			string entwarnung = String.Empty;

			BOContainer<BOFeiertag> feiertage = Program.Stamm.Feiertage;
			DateTime von = param.Mitarbeiter.Min(x => x.PlusMinusKorrDatum);

			// The holiday list is materialized before the loop, and each holiday's result message
			// is appended to the collected text.
			foreach ( BOFeiertag f in feiertage.get(new FilterBetweenDate<BOFeiertag>(von.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX)).Values.ToList() )
				entwarnung += f.Anwenden(param.Status, param.Mitarbeiter);

			if ( !String.IsNullOrEmpty(entwarnung) )
				Message.Inform(entwarnung);
		}
		/// <summary>
		/// Menu handler: opens the dialog without preselecting an employee.
		/// </summary>
		public void Anwenden(object sender, EventArgs e) => this.Anwenden(null);
		/// <summary>
		/// A given employee replaces the shared employee list, so that selection also appears in
		/// the next dialog. Cancelling the dialog returns without changes.
		/// </summary>
		public void Anwenden(BOMitarbeiter defaultMa)
		{
			if ( defaultMa != null )
				FeiertagAnwendeDefaultStatus.Mitarbeiter = new List<BOMitarbeiter>() { defaultMa };

			if ( AktionParameters.ShowDialog(FeiertagAnwendeDefaultStatus, "Feiertagstatus auswählen", "Wählen Sie den Feiertagstatus der auf alle zukünftigen Feiertage angwendet werden soll!") == null ) return;

			string entwarnung = this.Anwenden(FeiertagAnwendeDefaultStatus.Status, FeiertagAnwendeDefaultStatus.Mitarbeiter);

			if ( !String.IsNullOrEmpty(entwarnung) ) MessageBox.Show(entwarnung);
		}

		public void allenRegionenZuweisen(object sender, EventArgs e) => allenRegionenZuweisen();

		/// <summary>
		/// Links this holiday to every active region that does not have it yet.
		/// </summary>
		private void allenRegionenZuweisen()
		{
			string meldung = string.Empty;

			FeiertagAllenAktivenRegionenZuweisen(new List<BOFeiertag>() { this });

			if ( !string.IsNullOrEmpty(meldung) )
				MessageBox.Show(meldung);
		}

		/// <summary>
		/// Collects only the missing holiday-region pairs and stores them in one batch, and only if
		/// there is at least one. hasFeiertag is true for every pair when the region is the only
		/// active one, so nothing is added in that case.
		/// </summary>
		private static void FeiertagAllenAktivenRegionenZuweisen(List<BOFeiertag> pFeiertagListe)
		{
			List<BOFeiertagRegion> neueZuordnungen = new List<BOFeiertagRegion>();

			foreach ( BOFeiertag item in pFeiertagListe )
				foreach ( BORegion region in Program.Stamm.Regionen.Values.Where(x => x.Aktiv) )
					if ( !hasFeiertag(item, region) )
						neueZuordnungen.Add(new BOFeiertagRegion() { Region = region, Feiertag = item });

			if ( neueZuordnungen.Count > 0 )
				Program.Stamm.FeiertagRegionZuweisungen.AddRangeInklInDBNeuAnlegen(neueZuordnungen);
		}

		public void FuerAlleKuenftigenAnwenden(object sender, EventArgs e) => BOFeiertag.AlleKuenftigenFeiertageAnweden();
		#endregion

		#region static
		/// <summary>
		/// Prüft, ob am angegebenen Datum in allen aktiven Regionen Feiertag ist.
		/// </summary>
		public static bool IsFeiertagInAllenRegionen(DateTime pDatum)
			=> Program.Stamm.Regionen.Values.Where(x => x.Aktiv).All(x => BOFeiertag.IsFeiertag(pDatum, x));

		#region IsOnlyRegionActiv
		/// <summary>
		/// True only when the region itself is active and it is the single active region. An
		/// inactive region gives false even if it is the only region.
		/// </summary>
		public static bool IsOnlyAktivRegion(BORegion pRegion, DatenZentrum dz)
			=> IsOnlyAktivRegion(pRegion, dz.Regionen.Values);

		private static bool IsOnlyAktivRegion(BORegion pRegion, IEnumerable<BORegion> alleRegionen)
		{
			if ( pRegion.Aktiv )
				return alleRegionen.Where(x => x.Aktiv).Count() == 1;
			else
				return false;
		}

		#endregion

		public static bool IsFeiertag(DateTime pDatum, BORegion pRegion)
			=> IsFeiertag(pDatum, pRegion, Program.Stamm.Feiertage.Values, Program.Stamm.FeiertagRegionZuweisungen.Values, Program.Stamm.Regionen.Values);

		/// <summary>
		/// With a single active region, any holiday on the date matches. Otherwise a link to this
		/// region is needed. Example: with regions A and B active and a holiday linked only to A,
		/// the result is true for A and false for B. The date comparison uses DateTime equality, so
		/// the time part must match the stored one.
		/// </summary>
		public static bool IsFeiertag(DateTime pDatum, BORegion pRegion, IEnumerable<BOFeiertag> alleFeiertage, IEnumerable<BOFeiertagRegion> alleFeiertagRegionZuweisungen, IEnumerable<BORegion> alleRegionen)
		{
			if ( IsOnlyAktivRegion(pRegion, alleRegionen) )
				return alleFeiertage.FirstOrDefault(x => x.Datum == pDatum) is not null;
			else
				return alleFeiertagRegionZuweisungen.FirstOrDefault(x => x.Region == pRegion && x.Feiertag.Datum == pDatum) is not null;
		}
		/// <summary>
		/// Lookup in a cache built by the parameterless getFeiertage; a region missing from the
		/// cache gives false.
		/// </summary>
		public static bool IsFeiertag(DateTime pDatum, BORegion pRegion, Dictionary<BORegion, HashSet<DateTime>> cache )
			=> cache.ContainsKey(pRegion) ? cache[pRegion].Contains(pDatum) : false;

		public static IEnumerable<BOFeiertag> getFeiertage( DateTime pDatum, BORegion pRegion)
		{
			if ( IsOnlyAktivRegion(pRegion, Program.Stamm) )
				return Program.Stamm.Feiertage.Values.Where(x => x.Datum == pDatum);
			else 
				return Program.Stamm.FeiertagRegionZuweisungen.Values.Where(x => x.Region == pRegion && x.Feiertag.Datum == pDatum).Select(x => x.Feiertag);
		}
		/// <summary>
		/// Same rule as IsFeiertag, but returns all holiday dates of the region from the given data
		/// centre as a set.
		/// </summary>
		public static HashSet<DateTime> getFeiertage(BORegion pRegion, DatenZentrum dz)
		{
			if ( IsOnlyAktivRegion(pRegion, dz) )
				return dz.Feiertage.Values.Select(x => x.Datum).ToHashSet();
			else
				return dz.FeiertagRegionZuweisungen.Values.Where(x => x.Region == pRegion).Select(x => x.Feiertag).Select(x => x.Datum).ToHashSet();
		}
		/// <summary>
		/// Builds the region-to-dates cache. With exactly one active region it holds only that
		/// region with all holiday dates. Otherwise it groups the links by region, so regions
		/// without any link are absent, and inactive regions that have links are included.
		/// </summary>
		public static Dictionary<BORegion, HashSet<DateTime>> getFeiertage(  )
		{
			BORegion[] aRegions = Program.Stamm.Regionen.Values.Where(x => x.Aktiv).ToArray();
			if ( aRegions.Length == 1 )
				return new Dictionary<BORegion, HashSet<DateTime>>
				{
					{ aRegions.Single(), Program.Stamm.Feiertage.Values.Select(x=> x.Datum).ToHashSet() }
				};
			
			return Program.Stamm.FeiertagRegionZuweisungen.Values.GroupBy(x => x.Region).ToDictionary(x => x.Key, x => x.Select(z => z.Feiertag.Datum).ToHashSet());
		}

		/// <summary>
		/// With at most one active region, returns the active regions (none if no region is
		/// active). Otherwise returns the regions linked to this holiday.
		/// </summary>
		public static IEnumerable<BORegion> getRegionen(BOFeiertag pFeiertag)
		{
			if ( Program.Stamm.Regionen.Values.Where(x => x.Aktiv).Count() <= 1 )
				return Program.Stamm.Regionen.Values.Where(x=>x.Aktiv);
			else
				return Program.Stamm.FeiertagRegionZuweisungen.Values.Where(x => x.Feiertag == pFeiertag).Select(x=>x.Region);
		}
		/// <summary>
		/// True for any holiday when the region is the only active one; otherwise true only if a
		/// matching link exists.
		/// </summary>
		public static bool hasFeiertag(BOFeiertag pFeiertag, BORegion pRegion)
		{
			if ( IsOnlyAktivRegion(pRegion, Program.Stamm) )
				return true;
			else
				return Program.Stamm.FeiertagRegionZuweisungen.Values.FirstOrDefault(x => x.Region == pRegion && x.Feiertag == pFeiertag) is BOFeiertagRegion;
		}
		public static IEnumerable<BOFeiertag> getFeiertage(DateTime pDatum)
			=> Program.Stamm.Feiertage.Values.Where(x => x.Datum == pDatum);

		/// <summary>
		/// Uses the employee's region with the same rule.
		/// </summary>
		public static bool hasFeiertag(BOFeiertag pFeiertag, BOMitarbeiter pMitarbeiter)
			=> hasFeiertag(pFeiertag, pMitarbeiter.Region);

		#endregion
		#region BO

		/// <summary>
		/// Name followed by the weekday abbreviation and dd.MM.yy, so a holiday on 01.01.2024 shows
		/// its name and "01.01.24" in brackets.
		/// </summary>
		public override string ToString()
			=> $"{this.Bezeichnung} ({this.Datum:ddd dd.MM.yy})";

		/// <summary>
		/// Returns an empty string on success, and otherwise a message that callers append to
		/// earlier ones. Each filter step silently drops some employees and returns a message only
		/// when no employee is left.
		/// </summary>
		public string Anwenden(BOEinteilungStatus pStatus, IEnumerable<BOMitarbeiter> pMitarbeiter)
		{
			if ( pStatus == null )
				return "Fehlgeschlagen: Es wurde kein Status ausgewählt, Einteilung konnte daher nicht erfolgen\n";

			//Datum muss nach PlusMinusKorrdatum liegen. Außerdem muss Mitarbeiter zu dem Zeitpunkt aktiv sein
			pMitarbeiter = pMitarbeiter.Where(x => x.PlusMinusKorrDatum < this.Datum && x.Eintrittinfirma <= this.Datum && x.isNslAktiv(this.Datum)).ToList();

			if ( pMitarbeiter.Count() == 0 )
				return $"Für {this.Datum:d} gibt es keine aktive & noch nicht abgeschlossene Mitarbeiter\n";

			//Welche Mitarbeiter haben keinen Anspruch auf den Feiertag?
			IEnumerable<BOMitarbeiter> notClaimer = pMitarbeiter.Where(x => !BOFeiertag.hasFeiertag(this, x)).ToList();
			pMitarbeiter = pMitarbeiter.ToList().Except(notClaimer).ToList();

			if ( pMitarbeiter.Count() == 0 )
			{
				string mitarbeiterOhneAnspruch = string.Join("; ", notClaimer.Select(x => $"{x.Bezeichnung} (Region: {x.Region.Bezeichnung})").ToArray());
				string gueltigeRegionen = string.Join("; ", getRegionen(this).Select(x => x.Bezeichnung).ToArray());
				return $"Die folgenden Mitarbeiter haben laut hinterlegter Region keinen Anspruch auf den Feiertag.\nFeiertag: {this.ToString()}\nGültig in Regionen: {gueltigeRegionen}\nMitarbeiter: {mitarbeiterOhneAnspruch}";
			}

			//Welche Mitarbeiter sind zu diesem Zeitpunkt schon verplant?
			IEnumerable<BOEinteilungMitarbeiterTag> tag = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByDatesEmployees<BOEinteilungMitarbeiterTag>(new List<DateTime>() { this.Datum.Date }, pMitarbeiter)).Values;
			IEnumerable<BOEinteilungMitarbeiterStunde> stunde = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByDatesEmployees<BOEinteilungMitarbeiterStunde>(new List<DateTime>() { this.Datum.Date }, pMitarbeiter)).Values;
			// An employee counts as already planned if they have a day allocation with a different
			// status or any hour allocation.
			var verplanteMitarbeiter = tag.Where(x => x.Status != pStatus).Select(x => x.Mitarbeiter).Concat(stunde.Select(x => x.Mitarbeiter)).Distinct().ToList();

			pMitarbeiter = pMitarbeiter.Except(verplanteMitarbeiter).ToList();

			if ( pMitarbeiter.Count() == 0 )
				return $"Die folgenden Mitarbeiter sind am {this.ToString()} bereits verplant:\n  {string.Join("\n  ", verplanteMitarbeiter.Select(x => x.Bezeichnung).ToArray())}\n";

			//Welche Mitarbeiter haben schon einen Feiertag?
			IEnumerable<BOMitarbeiter> hatFeiertag = tag.Where(x => x.Status == pStatus).Select(x => x.Mitarbeiter).Distinct();

			pMitarbeiter = pMitarbeiter.Except(hatFeiertag).ToList();

			if ( pMitarbeiter.Count() == 0 )
				return $"{hatFeiertag.Count()} Mitarbeiter haben am {this.ToString()} bereits einen Feiertag hinterlegt.\n";

			List<ModifyAllocation.Param> listeAnPersonenUndTag = new List<ModifyAllocation.Param>();
			if ( pMitarbeiter.Count() > 0 )
			{
				// The first employee whose employment type grants no holidays stops the whole
				// method, before any allocation is executed.
				foreach ( BOMitarbeiter m in pMitarbeiter )
					if ( m.Beschaeftigungstyp.Feiertagsanspruch )
						listeAnPersonenUndTag.Add(new ModifyAllocation.ParamDay(this.Datum.Date, m) { Status = pStatus });
					else
						return $"Fehler bei {this.Bezeichnung}: Hat laut Beschäftigungstyp keinen Feiertaganspruch.\n";

				// All remaining day allocations are executed in one ModifyAllocation run on
				// Program.Stamm.
				ModifyAllocation einteilung = new ModifyAllocation(listeAnPersonenUndTag, Program.Stamm) { MsgToConfirmDeleteDay = true, MsgToConfirmDeleteHour = true, MsgToGiveWarnings = true };
				einteilung.ausfuehren();

				// An error recorded by the allocation is returned as a message; otherwise the
				// result is an empty string.
				if ( einteilung.Fehler != null )
					return $"Fehler bei {this.Bezeichnung}: Es ist folgneder Fehler aufgetreten: {einteilung.Fehler.Message}\n";
				else
					return string.Empty;
			}
			else
				return string.Empty;
		}
		#endregion
	}
}
