/*
 * Builds lists of Inplausibilitaet findings for the cleanup action. The checks cover agreements
 * (Normalstunden) that start before company entry, time stamps with no agreement on their date,
 * active employees with no current agreement, and colours that are too dark behind black text.
 * Every check reads shared master data from Program.Stamm. Each finding carries an Autokorrektur
 * delegate that calls a private correction method only when invoked. Each correction method first
 * checks the current user's StammdatenAendern permission, asks through Message dialogs, and then
 * saves changed master data, deletes records or opens the master-data form at the object.
 */
using Cliver;
using Message = Cliver.Message;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Colors;
using Tools.Database;

namespace Personaleinsatzplaner.Aktionen
{
	public partial class Aktion_Aufraeumen
	{
		/// <summary>
		/// Groups every agreement in Program.Stamm by employee and takes the earliest DatumStart,
		/// then keeps the employees whose Eintrittinfirma is later than that start. Example: entry
		/// on day 10 and earliest agreement on day 3 gives one finding dated day 3.
		/// </summary>
		public static List<Inplausibilitaet> GetNormalstundenUnpassendFirmeneintritt(List<BOMitarbeiter> pMitarbeiter)
		{
			List<Inplausibilitaet> result = new List<Inplausibilitaet>();

			//Ist der Arbeitnehmer vor Firmeneintritt eingeteilt?
			IEnumerable<KeyValuePair<BOMitarbeiter, DateTime>> dic = Program.Stamm.Normalstunden.Values
				.GroupBy(x => x.Mitarbeiter)
				.ToDictionary(x => x.Key, y => y.Min(z => z.DatumStart))
				.Where(x => x.Key.Eintrittinfirma > x.Value).OrderBy(x => x.Value).ThenBy(x => x.Key);

			// Findings come out ordered by the earliest agreement start, then by employee.
			foreach (KeyValuePair<BOMitarbeiter, DateTime> v in dic)
			{
				result.Add(new Inplausibilitaet
				{
					Abteilung = v.Key.Abteilung,
					Datum = v.Value,
					Mitarbeiter = v.Key,
					Gruppe = "Unstimmige Arbeitsvereinbarungen",
					Kritisch = false,
					Wert = 0,
					Detail = $"Arbeitsvereinbarung von {v.Key} startet schon am {v.Value:d} - vor Firmeneintritt {v.Key.Eintrittinfirma:d}",
					Tipp = "Firmeneintritt vorverlegen oder Arbeitsvereinbarung später beginnen lassen",
					Autokorrektur = () =>
					{
						// The foreach variable is scoped per iteration in C#, so each delegate
						// keeps its own employee and start date.
						KorrekturNormalstundenEintrittsdatum(v.Key, v.Value);
					}
				});
			}
			return result;
		}

		public static List<Inplausibilitaet> GetZeitstempelOhneArbeitsvereinbahrung(List<BOZeitstempel> zsL)
		{
			List<Inplausibilitaet> result = new List<Inplausibilitaet>();
			// Produces at most one finding per employee, however many uncovered stamps that
			// employee has.
			foreach (IGrouping<BOMitarbeiter, BOZeitstempel> g in zsL.GroupBy(x => x.Mitarbeiter))
			{
				// Lazy query, so it is enumerated again for every stamp checked below.
				System.Collections.Generic.IEnumerable<BONormalstunden> nL = Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == g.Key);

				// A stamp counts as covered when IsBetweenII places its Datum within the
				// DatumStart and DatumStop of any agreement of the same employee.
				List<BOZeitstempel> ohneN = g.Where(x => !nL.Any(y => (x.Datum.IsBetweenII(y.DatumStart, y.DatumStop)))).ToList();
				if (ohneN.Count > 0)
				{
					// The earliest uncovered stamp supplies the finding's date and the example in
					// the text.
					BOZeitstempel erster = ohneN.OrderBy(x => x.Datum).First();

					result.Add(new Inplausibilitaet
					{
						Abteilung = g.Key.Abteilung,
						Mitarbeiter = g.Key,
						Datum = erster.Datum,
						Gruppe = "Unstimmige Arbeitsvereinbarungen",
						Wert = 0,
						Kritisch = false,
						Detail = $"{g.Key.ToStringUserReadable().ToString()} hat {ohneN.Count} x Zeit erfasst, obwohl es zu dieser Zeit keine Arbeitsvereinbarung gab. zB am {erster.Datum:d}.",
						Tipp = "Stempelzeit löschen oder Arbeitsvereinbarung anlegen",
						Autokorrektur = () =>
						{
							// Receives only this employee's uncovered stamps, not the whole input
							// list.
							KorrekturZeitstempelOhneArbeitsvereinbahrung(ohneN);
						}
					});
				}
			}
			return result;
		}

		private static void KorrekturZeitstempelOhneArbeitsvereinbahrung(List<BOZeitstempel> zsL)
		{
			if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
			{
				if (Message.YesNo("Arbeitsvereinbarung anlegen?", false))
				{
					// The list is never empty here, because a finding is only created when at
					// least one uncovered stamp exists.
					BOMitarbeiter m = zsL.FirstOrDefault().Mitarbeiter;
					// Navigates to the first agreement found for the employee, or to the employee
					// record itself when none exists.
					BONormalstunden n = Program.Stamm.Normalstunden.Values.FirstOrDefault(x => x.Mitarbeiter == m);
					Stammdatenverwaltung.OpenFormAndNavigateToObject(n ?? (datenbankKlasse)m, m.Aktiv, true);
				}
				else if (Message.YesNo("Zeitstempel löschen?", false))
				{
					// Deleting needs three further permissions on top of StammdatenAendern.
					if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungAlleMitarbeiterAendern, "Daten im Stapel löschen")
					&& Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Daten im Stapel löschen")
					&& Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern, "Daten im Stapel löschen"))
					{
						// A final confirmation lists every stamp that will be deleted; declining
						// leaves all of them.
						if (Message.YesNo("Wollen Sie wirklich folgende Bewegungsdaten löschen?\n" + string.Join("\n  ", zsL.Select(x => x.ToStringUserReadable()).ToArray()), false))
						{
							foreach (BOZeitstempel d in zsL)
							{
								d.Loeschen(true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Offers two alternatives in turn: move the entry date back to the start of the movement
		/// data, or, if the user declines, delete that data.
		/// </summary>
		private static void KorrekturBewegungsdatenEintrittsdatum(BOMitarbeiter m, DateTime bewegungsdatenStart, IEnumerable<datenbankKlasse> data)
		{
			if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
			{
				//Ist das richtige Eintrittdatum oder sind die Bewegungsdaten falsch?
				if (Message.YesNo($"Eintrittsdatum von {m} startet am {m.Eintrittinfirma:d}. Die Bewegungsdaten startet am {bewegungsdatenStart:d}. Eintrittsdatum vorverlegen?", false))
				{
					//Gibt es Arbeitsvereinbarung vor dem neuen Eintrittsdatum?
					BONormalstunden nsl = Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == m).OrderBy(x => x.DatumStart).FirstOrDefault();
					// If the earliest agreement starts on or after the proposed entry date, the
					// user must confirm again; declining returns without changing anything.
					if (nsl != null && nsl.DatumStart >= bewegungsdatenStart && !Message.YesNo($"Sicher, dass Sie das Eintrittsdatum von {m.Eintrittinfirma:d} auf {bewegungsdatenStart:d} vorverlegen wollen, obwohl die Arbeitsvereinbarung erst am {nsl.DatumStart:d} startet?", false))
						return;

					m.Eintrittinfirma = bewegungsdatenStart;
					// The record is marked as changed before Speichern is called.
					m.DatenbankStatus = BOStatus.geaendert;
					m.Speichern();
				}
				else if (Message.YesNo($"Eintrittsdatum von {m} startet am {m.Eintrittinfirma:d}. Die Bewegungsdaten startet am {bewegungsdatenStart:d}. Bewegungsdaten löschen?", false))
				{
					// Deleting data needs the same three extra permissions as deleting time
					// stamps.
					if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungAlleMitarbeiterAendern, "Daten im Stapel aus abgeschlossenen Zeitraum löschen")
					&& Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Daten im Stapel aus abgeschlossenen Zeitraum löschen")
					&& Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern, "Daten im Stapel aus abgeschlossenen Zeitraum löschen"))
					{
						if (Message.YesNo("Wollen Sie wirklich folgende Bewegungsdaten löschen?\n" + string.Join("\n  ", data.Select(x => x.ToStringUserReadable()).ToArray()), false))
						{
							foreach (datenbankKlasse d in data)
							{
								d.Loeschen(true);
							}
						}
					}
				}
			}
		}

		private static void KorrekturNormalstundenEintrittsdatum(BOMitarbeiter m, DateTime nslStart)
		{
			if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
			{
				// The four button labels map to response values 0 to 3 in order.
				int response = Message.Ask($"Was möchten Sie tun. Eintrittsdatum von {m} startet am {m.Eintrittinfirma:d}. Die Arbeitsvereinbarung startet am {nslStart:d}", 2, "Eintrittsdatum vorverlegen", "Arbeitsvereinbarung davor löschen", "Stammdaten öffnen", "Abbrechen");
				// Only the first three answers act; "Abbrechen" or any other value does nothing.
				if (response == 0)
				{
					m.Eintrittinfirma = nslStart;
					m.DatenbankStatus = BOStatus.geaendert;
					m.Speichern();
				}
				else if (response == 1)
				{
					// The range handed to Aktion_NormalstundenEinfuegen runs from the agreement
					// start to the day before entry. Example: start on day 3 and entry on day 10
					// give day 3 to day 9.
					Aktion_NormalstundenEinfuegen akt = new Aktion_NormalstundenEinfuegen(new BONormalstunden { Mitarbeiter = m, DatumStart = nslStart, DatumStop = m.Eintrittinfirma.AddDays(-1) }, true);
					akt.ausfuehren();
					// Failures are read from Fehler after the action runs and are shown in a
					// message box.
					if (akt.Fehler != null)
					{
						MessageBox.Show(akt.Fehler.Message);
					}
				}
				else if (response == 2)
				{
					Stammdatenverwaltung.OpenFormAndNavigateToObject(m, m.Aktiv, true);
				}
			}
		}

		public static List<Inplausibilitaet> GetFarbeZuDunkel()
		{
			// Only active records of each kind are checked; the three result lists are joined in
			// the order status, branch, task type.
			List<Inplausibilitaet> resultStatus = GetFarbeZuDunkel(Program.Stamm.Statusse.Values.Where(x => x.Aktiv));
			List<Inplausibilitaet> resultFiliale = GetFarbeZuDunkel(Program.Stamm.Filialen.Values.Where(x => x.Aktiv));
			List<Inplausibilitaet> resultAufgabentyp = GetFarbeZuDunkel(Program.Stamm.Aufgabentypen.Values.Where(x => x.Aktiv));

			return resultStatus.Concat(resultFiliale).Concat(resultAufgabentyp).ToList();
		}

		/// <summary>
		/// Alle Hintergrandfarben erhalten einen schwarzen Text. Diese Liste enthält Farben, die einen schlechten Kontrast haben.
		/// </summary>
		public static List<Inplausibilitaet> GetFarbeZuDunkel<T>(IEnumerable<T> liste) where T : datenbankKlasse, IDatenfeldFarbe, IDatenfeldBezeichnung, IDatenfeldAktiv
		{
			List<Inplausibilitaet> result = new List<Inplausibilitaet>();

			// Keeps entries for which the contrast helper picks white text, which means black text
			// on that background has poor contrast; results are sorted by name.
			foreach (T m in liste.Where(x => Contrast.GetBlackOrWhiteByContrast(x.Farbe) == Color.White).OrderBy(x => x.Bezeichnung))
			{
				result.Add(new Inplausibilitaet
				{
					Abteilung = null,
					Datum = DateTime.Now.Date,
					Mitarbeiter = null,
					Gruppe = "Verbesserungsvorschläge",
					Kritisch = false,
					Wert = Contrast.GetRelativeLuminance(m.Farbe),
					Detail = "Farbe von " + m.Bezeichnung + " hat als Hintergrundfarbe (" + m.Farbe.Name + ") hinter schwarzen Text einen schlechten Kontrast. (Siehe Standard ITU-R-BT.709)",
					Tipp = "Verwenden Sie helle Farben wie " + string.Join(", ", Contrast.GetGoodContrastColors(true).Select(x => x.Name).ToArray()),
					Autokorrektur = () =>
					{
						// The whole list is passed so the colour chooser can show which colours
						// are already in use.
						KorrekturFarbeHeller(m, liste);
					}
				});
			}
			return result;
		}

		private static void KorrekturFarbeHeller<T>(T m, IEnumerable<T> liste) where T : datenbankKlasse, IDatenfeldFarbe, IDatenfeldBezeichnung
		{
			if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
			{
				// Maps each colour to the comma-joined names that use it; records sharing a colour
				// end up in one entry.
				Dictionary<Color, string> colorUsage = liste.GroupBy(x => x.Farbe).ToDictionary(x => x.Key, y => string.Join(", ", y.Select(z => z.Bezeichnung).ToArray()));
				Color nConColor = Contrast.GUIChooseContrastColor(m.Farbe, m.Bezeichnung, colorUsage);
				// An Empty result from the chooser skips the change without asking the user.
				if (nConColor != Color.Empty && Message.YesNo($"Möchten Sie die Farbe von {m.Bezeichnung} jetzt aufhellen? (von {(m.Farbe)} auf {nConColor})"))
				{
					m.Farbe = nConColor;
					m.DatenbankStatus = BOStatus.geaendert;
					m.Speichern();
				}
			}
		}

		/// <summary>
		/// Selects active employees who entered before now and for whom the agreement lookup for
		/// today does not report MitarbeiterAktiv.
		/// </summary>
		public static List<Inplausibilitaet> GetNormalstundenUnpassend(List<BOMitarbeiter> pMitarbeiter)
		{
			List<Inplausibilitaet> result = new List<Inplausibilitaet>();

			//HINWEŞ: Die Logik in BOMitarbeiter.getAusMitarbeiterAktiv muss ident sein
			foreach (BOMitarbeiter m in pMitarbeiter.Where(x => x.Aktiv && x.Eintrittinfirma < DateTime.Now && !BONormalstunden.getAusMitarbeiterFuerDatum(x, DateTime.Now.Date).MitarbeiterAktiv))
			{
				// Only agreements with status saved are considered, which excludes records
				// that have pending edits.
				List<BONormalstunden> nsL = m.GetNormalStunden(Program.Stamm).Where(x => x.DatenbankStatus == BOStatus.saved).ToList();
				// Agreements starting exactly today fall into neither the past set nor the future
				// set.
				IEnumerable<BONormalstunden> pastNSs = nsL.Where(x => x.DatumStart < DateTime.Now.Date);
				IEnumerable<BONormalstunden> futureNSs = nsL.Where(x => x.DatumStart > DateTime.Now.Date);
				// The Count checks guard Max and Min, which throw on an empty sequence.
				DateTime? lastDatumStop = pastNSs.Count() > 0 ? (DateTime?)pastNSs.Max(x => x.DatumStop) : null;
				DateTime? nextDatumStart = futureNSs.Count() > 0 ? (DateTime?)futureNSs.Min(x => x.DatumStart) : null;

				// Allows a three-month grace window on both sides. Example: a last stop two months
				// ago or a next start in two months skips the employee; a last stop four months
				// ago, with no start within three months, is reported.
				int monthsOffset = 3;
				if (lastDatumStop != null && lastDatumStop >= DateTime.Now.AddMonths(-1 * monthsOffset))
					continue;
				if (nextDatumStart != null && nextDatumStart <= DateTime.Now.AddMonths(monthsOffset))
					continue;

				result.Add(new Inplausibilitaet
				{
					Abteilung = m.Abteilung,
					Datum = DateTime.Now.Date,
					Mitarbeiter = m,
					Gruppe = "Unstimmige Arbeitsvereinbarungen",
					Kritisch = false,
					Wert = 0,
					Detail = "Mitarbeiter laut Stammdaten aktiv, es ist aktuell jedoch keine Arbeitsvereinbarung hinterlegt." + (lastDatumStop != null ? $" Letzter Stop: {lastDatumStop:d}." : string.Empty) + (nextDatumStart != null ? $" Nächster Start: {nextDatumStart:d}." : string.Empty),
					Tipp = $"Für aktive Mitarbeiter immer Arbeitsvereinbarung ab (inkl) Eintrittsdatum hinterlegen. Ausgetretene Mitarbeiter nach letztem Stundenübertrag in Stammdaten deaktivieren. Mitarbeiter für die kein Übertrag gemacht wird (zB Geschäftsführung), auf Datum setzen, das mindestens {monthsOffset} Monate her ist (zB Eintrittsdatum).",
					Autokorrektur = () =>
					{
						// Opens the employee's master data so the user can correct it by hand.
						Stammdatenverwaltung.OpenFormAndNavigateToObject(m, false);
					}
				});
			}

			// Appends findings from further agreement checks, so the returned list mixes several
			// finding types.
			result.AddRange(GetInaktiveMaMitArbeitsvereinbarung(pMitarbeiter, false));
			result.AddRange(GetUrlaubBisPasstNichtMitArbeitsvereinbarungZusammen(pMitarbeiter));

			return result;
		}
	}
}
