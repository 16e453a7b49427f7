/*
 * Builds lists of plausibility findings (Inplausibilitaet) for the cleanup action. It reports
 * inactive employees with leftover vacation balance, vacation balances stored in the unit the
 * server setting does not use, movement data dated before company entry, attendances without
 * matching clock stamps, and active opening-hour rule sets that no given branch uses. Each method
 * fills a new list from Program.Stamm and Program.ConfigServer without changing them. Any change
 * is left to the Autokorrektur delegate, which acts on the captured employee or rule set only when
 * it is invoked later.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Database;
using Tools.Screen;

namespace Personaleinsatzplaner.Aktionen
{
	public partial class Aktion_Aufraeumen
	{

		/// <summary>
		/// Only inactive employees are checked, and the remaining balance is read in the unit
		/// ConfigServer selects: hours via PlusMinusUrlaubKorrektur, days via
		/// PlusMinusUrlaubKorrekturTage. Results are sorted ascending by PlusMinusKorrDatum.
		/// </summary>
		private IEnumerable<Inplausibilitaet> GetUnsaubereAustritte()
		{
			List<Inplausibilitaet> inplausis = new List<Inplausibilitaet>();

			var mitIn = Program.Stamm.Mitarbeiter.Values.Where(x => !x.Aktiv).ToList();
			foreach (var m in mitIn)
			{

				if ((Program.ConfigServer.UrlaubInStunden && m.PlusMinusUrlaubKorrektur != 0M)
					|| (!Program.ConfigServer.UrlaubInStunden && m.PlusMinusUrlaubKorrekturTage != 0M))
				{
					// Takes the last saved entry in the order GetNormalStunden returns; it is null
					// when none is saved, and the detail text then shows an empty agreement end.
					var lastNsl = m.GetNormalStunden(Program.Stamm).Where(x => x.DatenbankStatus == BOStatus.saved).LastOrDefault();

					inplausis.Add(new Inplausibilitaet
					{
						Abteilung = m.Abteilung,
						Datum = m.PlusMinusKorrDatum,
						Mitarbeiter = m,
						Gruppe = "Verbesserungsvorschläge",
						Kritisch = false,
						Wert = 0M,
						Detail = $"{m} hat noch Resturlaubsanspruch. Letzter Stundenübertrag: {m.PlusMinusKorrDatum:d}; Ende Urlaubsjahr: {m.UrlaubsanspruchBis:d}; Ende Arbeitsvereinbarung: {lastNsl?.DatumStop:d}",
						Tipp = "Wenn Restanspruch schon ausbezahlt wurde oder verfallen ist, auf 0 setzen. Der Austrittassistent hilft dabei. (Achtung: Bei Karenz kann eine von der Regel abweichende Verjährungsfrist gelten)",
						Autokorrektur = () =>
						{
							// The exit date is the later of the last transfer date and the
							// agreement end; with no agreement, SUPPORTED_DATETIME_MIN lets Max
							// fall on the transfer date. Example: transfer 31.12., agreement end
							// 15.01. gives exit 15.01.
							m.MitarbeiterAustritt(new DateTime[] { m.PlusMinusKorrDatum, lastNsl?.DatumStop ?? statischeVariablen.SUPPORTED_DATETIME_MIN }.Max());
						}
					});
				}
			}

			return inplausis.OrderBy(x => x.Datum).ToList();
		}

		/// <summary>
		/// When hours are configured, one critical finding with no employee is always added, plus
		/// one per employee holding a day-based correction; otherwise only employees with
		/// hour-based corrections are reported. Every autocorrection here opens the support contact
		/// dialog with a full-screen capture.
		/// </summary>
		private IEnumerable<Inplausibilitaet> CheckUrlaubInStundenOderTagen()
		{
			List<Inplausibilitaet> inplausis = new List<Inplausibilitaet>();

			if (Program.ConfigServer.UrlaubInStunden)
			{
				inplausis.Add(new Inplausibilitaet
				{
					Abteilung = null,
					Datum = DateTime.Now.Date,
					Mitarbeiter = null,
					Gruppe = "Fehlerhafte Stammdaten",
					Kritisch = true,
					Wert = 0M,
					Detail = "Der Urlaubsanspruch wird aktuell noch in Stunden geführt. Sollte auf Tage umgestellt werden für bessere Nachvollziehbarkeit und einfachere Umsetzung von rechtlichen Auflagen.",
					Tipp = "Wenden Sie Sich bitte an den Ellemex Support.",
					Autokorrektur = () =>
					{
						new SupportKontakt(Capture.CaptureFullScreen()).ShowDialog();
					}
				});
				foreach (var m in Program.Stamm.Mitarbeiter.Values.Where(x => x.HasPlusMinusUrlaubKorrekturTage))
				{
					inplausis.Add(new Inplausibilitaet
					{
						Abteilung = m.Abteilung,
						Datum = m.PlusMinusKorrDatum,
						Mitarbeiter = m,
						Gruppe = "Fehlerhafte Stammdaten",
						Kritisch = true,
						Wert = 0M,
						Detail = $"{m} hat Urlaubsanspruch in Tagen hinterlegt, obwohl laut Einstellungen Urlaub in Stunden geführt wird.",
						Tipp = "Das dürfte nicht passieren. Wenden Sie Sich bitte an den Ellemex Support.",
						Autokorrektur = () =>
						{
							new SupportKontakt(Capture.CaptureFullScreen()).ShowDialog();
						}
					});
				}
			}
			else
			{
				foreach (var m in Program.Stamm.Mitarbeiter.Values.Where(x => x.HasPlusMinusUrlaubKorrekturStunden))
				{
					inplausis.Add(new Inplausibilitaet
					{
						Abteilung = m.Abteilung,
						Datum = m.PlusMinusKorrDatum,
						Mitarbeiter = m,
						Gruppe = "Fehlerhafte Stammdaten",
						Kritisch = true,
						Wert = 0M,
						Detail = $"{m} hat Urlaubsanspruch in Stunden hinterlegt, obwohl laut Einstellungen Urlaub in Tagen geführt wird.",
						Tipp = "Das dürfte nicht passieren. Wenden Sie Sich bitte an den Ellemex Support.",
						Autokorrektur = () =>
						{
							new SupportKontakt(Capture.CaptureFullScreen()).ShowDialog();
						}
					});
				}
			}

			return inplausis;
		}

		private IEnumerable<Inplausibilitaet> GetBewegungsdatenVorFirmeneintritt(HashSet<BOMitarbeiter> mitarbeiter)
		{
			List<Inplausibilitaet> inplausis = new List<Inplausibilitaet>();

			// Only employees whose last transfer date is on or before their entry date become
			// candidates, and the lookup is skipped entirely when there are none.
			var kandidaten = mitarbeiter.Where(x => x.PlusMinusKorrDatum <= x.Eintrittinfirma).ToHashSet();
			if (kandidaten.Count > 0)
			{
				var zuBaldPerMa = BOMitarbeiter.GetBewegungsdatenVorEintritt(kandidaten);

				foreach (var zuBaldMa in zuBaldPerMa)
				{
					var zuBald = zuBaldMa.Value;
					// zuBald maps dates to groups of records; min is the earliest date, and the
					// detail quotes the first record stored under it.
					var min = zuBald.Min(x => x.Key);
					inplausis.Add(new Inplausibilitaet
					{
						Abteilung = zuBaldMa.Key.Abteilung,
						Datum = min,
						Mitarbeiter = zuBaldMa.Key,
						Gruppe = "Fehlerhafte Stammdaten",
						Kritisch = false,
						Wert = 0M,
						Detail = $"Bewegungsdaten von {zuBaldMa.Key} startet schon am {min:d} - vor Firmeneintritt {zuBaldMa.Key.Eintrittinfirma:d}. zB: {zuBald.FirstOrDefault(x => x.Key == min).Value.First().ToStringUserReadable()}",
						Tipp = "Firmeneintritt vorverlegen (Alternative: Bewegungsdaten löschen)",
						Autokorrektur = () =>
						{
							// All early records of the employee, flattened across dates, are
							// passed together with the earliest date.
							KorrekturBewegungsdatenEintrittsdatum(zuBaldMa.Key, min, zuBald.Values.SelectMany(x => x));
						}
					});
				}
			}

			return inplausis;
		}

		/// <summary>
		/// Counts, per employee with attendances, the start and stop times that have no stamp with
		/// the same time on the same date; employees who only have stamps are never visited.
		/// </summary>
		private IEnumerable<Inplausibilitaet> GetVergesseneStempelungen(List<BOZeitaufzeichnung> zL, List<BOZeitstempel> sL, int toleranzbisinkl)
		{
			List<Inplausibilitaet> iL = new List<Inplausibilitaet>();

			var stempelungenPerMitarbeiter = sL.ToLookup(x => x.Mitarbeiter);

			foreach (var anwesenheitenEinesMitarbeiters in zL.GroupBy(x => x.Mitarbeiter))
			{
				// Stamp times pass through RoundTo2Digits before they are compared, while
				// attendance times are compared as stored.
				var stempelzeiten = stempelungenPerMitarbeiter[anwesenheitenEinesMitarbeiters.Key].ToLookup(x => x.Datum, y => y.Uhrzeit.RoundTo2Digits());
				// Start and stop are checked separately and concatenated, so an attendance missing
				// both counts twice. Example: one missing start plus one missing both gives 3.
				var fehlendeStempelzeitenEinesMitarbeiters = anwesenheitenEinesMitarbeiters.Where(x => !stempelzeiten[x.Datum].Contains(x.Startzeit)).Concat(anwesenheitenEinesMitarbeiters.Where(x => !stempelzeiten[x.Datum].Contains(x.Stopzeit))).ToList();
				int anzahlVergessenerStempelungenEinesMitarbeiters = fehlendeStempelzeitenEinesMitarbeiters.Count;

				var tage = fehlendeStempelzeitenEinesMitarbeiters.Select(x => x.Datum).Distinct().ToArray();
				string tageStr = string.Join(", ", tage.Select(x => x.ToString("dd.MM.yy")).ToArray());

				// The check is strictly greater: with a tolerance of 2, exactly 2 missing stamps
				// produce no finding.
				if (anzahlVergessenerStempelungenEinesMitarbeiters > toleranzbisinkl)
				{
					iL.Add(new Inplausibilitaet
					{
						Abteilung = null,
						Datum = DateTime.Now.Date,
						Mitarbeiter = anwesenheitenEinesMitarbeiters.Key,
						Gruppe = "Vergessene Stempelungen",
						Kritisch = false,
						Wert = anzahlVergessenerStempelungenEinesMitarbeiters,
						Detail = $"'{anwesenheitenEinesMitarbeiters.Key.Bezeichnung}' hat {anzahlVergessenerStempelungenEinesMitarbeiters} x vergessen zu stempeln. Tage: {tageStr}",
						Tipp = $"Erinnen Sie den Mitarbeiter ans richtige Stempeln. Positionieren Sie das Zeiterfassungsterminal so, dass man nicht darauf vergessen kann.",
						Autokorrektur = () =>
						{
							// Opens the timesheet from the earliest to the latest affected day.
							Einsatzplanung.OpenFormAndNavigateToStundenblatt(anwesenheitenEinesMitarbeiters.Key, tage.Min(), tage.Max());
						}
					}); ;
				}
			}

			// Sorted by branch, then department (null for every finding here), then descending
			// count, then name.
			return iL.OrderBy(x => x.Mitarbeiter.ParentFiliale).ThenBy(x => x.Abteilung).ThenByDescending(x => x.Wert).ThenBy(x => x.Mitarbeiter.Bezeichnung).ToList();
		}


		public static List<Inplausibilitaet> FixUnbenutzteOeffnungszeiten(IEnumerable<BOFiliale> alleAktivenFilialen)
		{
			var iL = new List<Inplausibilitaet>();
			// The object casts force a reference comparison, so a rule set counts as used only if
			// that same instance is assigned to one of the given branches.
			var oezrs = Program.Stamm.OeffnungszeitRegelSammlungen.Values.Where(x => x.Aktiv).ToList().Where(x => !alleAktivenFilialen.Any(y => (object)y.OeffnungszeitenRegelSet == (object)x)).ToList();
			foreach (var oezr in oezrs)
			{
				iL.Add(new Inplausibilitaet
				{
					Abteilung = null,
					Datum = DateTime.Now.Date,
					Mitarbeiter = null,
					Gruppe = "Stammdaten bereinigen",
					Kritisch = false,
					Wert = 0M,
					Detail = $"Das Öffnungszeiten-Regel-Set '{oezr.Bezeichnung}' wird derzeit nicht verwendet.",
					Tipp = "Deaktivieren Sie nicht mehr benötigte Stammdaten.",
					Autokorrektur = () =>
					{
						// Deactivation happens only after the user confirms, calling the toggle
						// handler with a null sender.
						if (Cliver.Message.YesNo($"Das Öffnungszeiten-Regel-Set '{oezr.Bezeichnung}' jetzt deaktivieren?"))
							oezr.AktivStatusWechseln(null, EventArgs.Empty);
					}
				});
			}

			return iL;
		}
	}
}
