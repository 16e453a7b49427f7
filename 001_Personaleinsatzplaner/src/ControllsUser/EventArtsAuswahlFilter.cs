/*
 * Packs the selection behind a plan view (dates, branches, departments, employees, view mode and
 * data source) into event arguments, and checks whether the current user may see that selection.
 * The list-based constructors check their input, set every property and then widen the branch and
 * department selection with active departments and employees taken from the data source. The
 * constructor that takes date/employee pairs skips both the checks and the widening. The GUI
 * checks show an error dialog and return false when the view mode is missing or a permission check
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.ControllsUser
{
	public class EventArtsAuswahlFilter : EventArgs
	{
		/// <summary>
		/// Builds a filter from date/employee pairs only: branches, departments and employees stay
		/// empty, nothing is validated, and no active entries are added. Datums is a deferred
		/// projection of pFilter, so it follows that sequence.
		/// </summary>
		public EventArtsAuswahlFilter(IEnumerable<Personaleinsatzplaner.Parameter.DatumMitarbeiter> pFilter, BOPlanansichtmodus pAnsichtModus, DatenZentrum pDatasource)
		{
			Datums = pFilter.Select(x => x.Datum);
			Filialen = Enumerable.Empty<BOFiliale>();
			Abteilungen = Enumerable.Empty<BOAbteilung>();
			Mitarbeiter = Enumerable.Empty<BOMitarbeiter>();
			Datasource = pDatasource;
			AnsichtModus = pAnsichtModus;
			DatumMitarbeiter = pFilter;
		}

		public EventArtsAuswahlFilter(DateTime pStart, DateTime pStop, IEnumerable<BOFiliale> pFilialen, IEnumerable<BOAbteilung> pAbteilungen, IEnumerable<BOMitarbeiter> pMitarbeiter, BOPlanansichtmodus pAnsichtModus, DatenZentrum pDatasource)
		{
			// Equal start and stop dates are accepted and give a range of one day.
			if (pStart > pStop)
			{
				throw new ArgumentOutOfRangeException("Start kann nicht größer als Stop sein");
			}
			// AnsichtModus is not checked here; isValidGui reports a missing view mode later.
			if (pFilialen == null || pAbteilungen == null || pMitarbeiter == null || pDatasource == null)
			{
				throw new ArgumentNullException("Parameter für Filter dürfen nicht null sein (ausser AnsichtModus wenn bereits vorher mal festgelegt)");
			}
			Filialen = pFilialen;
			Abteilungen = pAbteilungen;
			Mitarbeiter = pMitarbeiter;
			Datasource = pDatasource;
			AnsichtModus = pAnsichtModus;
			DatumMitarbeiter = Enumerable.Empty<Personaleinsatzplaner.Parameter.DatumMitarbeiter>();

			Datums = Tools.Time.Day.getDatesBetweenDates(pStart, pStop);
			// Runs last because it reads Datasource and the lists assigned above.
			AutoAddActiveSubDepartmentsAndEmployees();
		}

		public EventArtsAuswahlFilter(IEnumerable<DateTime> pDatums, IEnumerable<BOFiliale> pFilialen, IEnumerable<BOAbteilung> pAbteilungen, IEnumerable<BOMitarbeiter> pMitarbeiter, BOPlanansichtmodus pAnsichtModus, DatenZentrum pDatasource)
		{
			// Count() enumerates pDatums once just to reject an empty date list.
			if (pDatums == null || pDatums.Count() == 0)
			{
				throw new ArgumentOutOfRangeException("Es wurde kein Datum übergeben");
			}
			if (pFilialen == null || pAbteilungen == null || pMitarbeiter == null || pDatasource == null)
			{
				throw new ArgumentNullException("Parameter für Filter dürfen nicht null sein (ausser AnsichtModus wenn bereits vorher mal festgelegt)");
			}
			Filialen = pFilialen;
			Abteilungen = pAbteilungen;
			Mitarbeiter = pMitarbeiter;
			Datasource = pDatasource;
			AnsichtModus = pAnsichtModus;
			DatumMitarbeiter = Enumerable.Empty<Personaleinsatzplaner.Parameter.DatumMitarbeiter>();
			Datums = pDatums;
			AutoAddActiveSubDepartmentsAndEmployees();
		}

		/// <summary>
		/// With nothing selected, every active branch is chosen. Example: branch A is given, so A's
		/// active departments are added, then the active employees of all departments now present.
		/// If only departments are given, the branch step is skipped and employees are added from
		/// those departments. Distinct drops duplicates, and the Concat chains stay deferred until
		/// enumerated.
		/// </summary>
		private void AutoAddActiveSubDepartmentsAndEmployees()
		{
			if(Filialen.Count() == 0 && Abteilungen.Count() == 0 && Mitarbeiter.Count() == 0)
			{
				Filialen = Datasource.Filialen
					.get(new FilterByActive<BOFiliale>(true)).Values;
			}

			if(Filialen.Count() > 0)
			{
				Abteilungen = Abteilungen.Concat(
					Datasource.Abteilungen
						.get(new FilterByActiveAgencies<BOAbteilung>(true, Filialen)).Values)
							.Distinct();
			}
			if (Abteilungen.Count() > 0)
			{
				Mitarbeiter = Mitarbeiter.Concat(
					Datasource.Mitarbeiter
						.get(new FilterByActiveDepartments<BOMitarbeiter>(true, Abteilungen)).Values)
							.Distinct();
			}
		}
		public IEnumerable<BOAbteilung> Abteilungen { get; private set; }

		public BOPlanansichtmodus AnsichtModus { get; private set; }

		public DatenZentrum Datasource { get; private set; }

		public IEnumerable<Personaleinsatzplaner.Parameter.DatumMitarbeiter> DatumMitarbeiter { get; private set; }

		public IEnumerable<DateTime> Datums { get; private set; }

		public IEnumerable<BOFiliale> Filialen { get; private set; }

		public IEnumerable<BOMitarbeiter> Mitarbeiter { get; private set; }

		/// <summary>
		/// Returns an empty string when access is allowed, otherwise a message. The date check runs
		/// first. The group right EinteilungFremdEinsehen then allows everything without the
		/// per-item checks. The branch, department and employee checks run in that order, and only
		/// the first category with failures is reported, its messages joined by newlines. Null
		/// lists are skipped.
		/// </summary>
		private static string isBerechtigt(IEnumerable<BOFiliale> Filialen, IEnumerable<BOAbteilung> Abteilungen, IEnumerable<BOMitarbeiter> Mitarbeiter, IEnumerable<DateTime> Tage)
		{
			string datumBerechtigung = Personaleinsatzplaner.Berechnungen.BerechtigungsCheck.IsBerechtigtDatumEinzusehen(Program.BenutzerAktuell, Tage);
			if (!string.IsNullOrEmpty(datumBerechtigung))
			{
				return datumBerechtigung;
			}
			if (Program.BenutzerAktuell.BenutzerGruppe.IsBerechtigt(Berechtigungstypen.EinteilungFremdEinsehen))
			{
				return string.Empty;
			}

			if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinsatzplanungOeffnen))
			{
				return "Keine Berechtigung um Einsatzpläne einzusehen";
			}

			if (Filialen != null)
			{
				var error = Filialen
					.Distinct()
					.Select(x => Personaleinsatzplaner.Berechnungen.BerechtigungsCheck.IsBerechtigtFilialeEinzusehen(Program.BenutzerAktuell, x, Program.Stamm))
					.Where(x => !string.IsNullOrEmpty(x)).ToArray();
				if (error.Length != 0)
				{
					return string.Join("\n", error);
				}
			}
			if (Abteilungen != null)
			{
				var error = Abteilungen
					.Distinct()
					.Select(x => Personaleinsatzplaner.Berechnungen.BerechtigungsCheck.IsBerechtigtAbteilungEinzusehen(Program.BenutzerAktuell, x, Program.Stamm))
					.Where(x => !string.IsNullOrEmpty(x)).ToArray();
				if (error.Length != 0)
				{
					return string.Join("\n", error);
				}
			}
			if (Mitarbeiter != null)
			{
				var error = Mitarbeiter
					.Distinct()
					.Select(x => Personaleinsatzplaner.Berechnungen.BerechtigungsCheck.IsBerechtigtMitarbeiterStundenblattEinzusehen(Program.BenutzerAktuell, x))
					.Where(x => !string.IsNullOrEmpty(x)).ToArray();
				if (error.Length != 0)
				{
					return string.Join("\n", error);
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Shows the message from isBerechtigt as an error dialog and returns false. An empty
		/// message means true.
		/// </summary>
		public static bool isBerechtigtGui(IEnumerable<BOFiliale> Filialen, IEnumerable<BOAbteilung> Abteilungen, IEnumerable<BOMitarbeiter> Mitarbeiter, IEnumerable<DateTime> Tage)
		{
			string fehlerMessage = isBerechtigt(Filialen,Abteilungen,Mitarbeiter,Tage);
			if (string.IsNullOrEmpty(fehlerMessage))
			{
				return true;
			}

			Cliver.Message.Error(fehlerMessage);

			return false;
		}

		public bool isValidGui()
		{
			if (AnsichtModus == null)
			{
				Cliver.Message.Error("Kein Ansicht Modus ausgewählt");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Adds the employees from DatumMitarbeiter, so a filter built from date/employee pairs
		/// also has its employees checked.
		/// </summary>
		public bool isBerechtigtGui()
		{
			var mitarbeiterWithRoles = Mitarbeiter.Concat(DatumMitarbeiter.Select(x => x.Mitarbeiter));
			return isBerechtigtGui(Filialen, Abteilungen, mitarbeiterWithRoles, Datums);
		}
	}
}
