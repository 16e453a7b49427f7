/*
 * Builds a pie-chart report of hours or costs per employee and status over a date range. The
 * constructor sets defaults: from 1 January to the end of the previous month, hours perspective,
 * one row per employee, active employees of active departments, and active statuses whose hours
 * count. ReportViewerBefuellen loads hour entries and day entries in the range for the chosen
 * employees and statuses and makes one row per entry, plus an optional surcharge row. Depending on
 * Gruppierung it can then reduce the rows to sums per status, per branch and status, or per
 * department and status.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Personaleinsatzplaner.Enumeration;
using Tools;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
	public class Zeitverteilung : IAuswertung
	{
		/// <summary>
		/// Chooses whether Wert holds hours or money.
		/// </summary>
		public enum ParameterZeitverteilungPerspektive { Stunden, Kosten }
		public class ParameterZeitverteilung : IParameterValidierung
		{
			[Browsable(false)]
			public DatenZentrum Datasource { get; set; }
			[TypeConverter(typeof(DateConverterOhneWochentagName))]
			public DateTime DatumStart { get; set; }
			[TypeConverter(typeof(DateConverterOhneWochentagName))]
			public DateTime DatumStop { get; set; }
			public ParameterZeitverteilungPerspektive Perspektive { get; set; }

			[DisplayName("Zuschläge extra")]
			[TypeConverter(typeof(BooleanconverterDE))]
			public bool ZuschlaegeExtra { get; set; }

			[Browsable(false)]
			public List<BOMitarbeiter> Mitarbeiter { get; set; }
			public BoolFilialeAbteilungMitarbeiter Gruppierung { get; set; }
			[Browsable(false)]
			public List<BOEinteilungStatus> Statusse { get; set; }


			public string isValid()
			{
				// Only the order is checked, so a start equal to the stop (a single day) is
				// allowed.
				if (DatumStart > DatumStop)
				{
					return "Zeitraum ist negativ - Stop muss größer als Start sein";
				}
				if(Statusse == null || Statusse.Count == 0)
				{
					return "Bitte wählen Sie mindestens 1 Status aus";
				}
				// The report itself needs only the sensitive permission (see GetBerechtigungstyp);
				// costs also need the very-sensitive one.
				if(Perspektive == ParameterZeitverteilungPerspektive.Kosten && !Program.BenutzerAktuell.BenutzerGruppe.AuswertungSehrSensibelEinsehen)
				{
					return "Perspektive bitte auf Stunden ändern. Um Kosten auswerten zu dürfen benötigen Sie die Berechtigung für sehr sensible Auswertungen.";
				}


				return "";
			}
		}

		ParameterZeitverteilung parameterZeitverteilung;

		public Zeitverteilung()
		{
			ParameterZeitverteilung p = new ParameterZeitverteilung();
			p.DatumStart = new DateTime(DateTime.Now.Year, 1, 1);

			// Goes to the first day of the current month and steps back one day, e.g. on 15 May
			// this gives 30 April; in January month 2 is used instead, giving 31 January so the
			// range never ends before it starts.
			p.DatumStop = new DateTime(DateTime.Now.Year, (DateTime.Now.Month == 1 ? 2 : DateTime.Now.Month), 1).AddDays(-1);
			p.Perspektive = ParameterZeitverteilungPerspektive.Stunden;
			p.Gruppierung = BoolFilialeAbteilungMitarbeiter.Mitarbeiter;
			// Unlike the fallback in ReportViewerBefuellen, this default leaves out employees
			// whose department is inactive.
			p.Mitarbeiter = Program.Stamm.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.Where(x => x.Abteilung.Aktiv).ToList();
			p.Datasource = Program.Stamm;
			p.Statusse =Program.Stamm.Statusse.get(new FilterByActive<BOEinteilungStatus>(true)).Values.Where(x=>x.StundenWerdenAngerechnet).ToList();
			parameterZeitverteilung = p;
		}

		/// <summary>
		/// One row of the chart data; the two group keys join the branch or department name with
		/// the status name so that sums can be formed per unit and status.
		/// </summary>
		public class StundenVerrechnetVerteilung
		{
			public BOMitarbeiter Employee { get; set; }
			/// <summary>
			/// Derived from Employee, so these need Employee to be set; the sum rows built later
			/// leave it null and are never grouped again.
			/// </summary>
			public BOFiliale Filiale { get { return Employee.ParentFiliale; } }
			public BOAbteilung Abteilung { get { return Employee.Abteilung; } }

			public string GroupKeyFilialeStatus {  get { return Filiale.Bezeichnung + Status; } }
			public string GroupKeyAbteilungStatus { get { return Abteilung.BezeichnungMitFilialeVorangestellt + Status; } }
			public string Leistungszeit { get; set; }
			public string Mitarbeiter { get; set; } 
			public string Status { get; set; }
			public string StatusFarbe { get; set; }
			public decimal Wert { get; set; }
		}
		
		public void ReportViewerBefuellen(ReportViewer _reportViewer)
		{
			ParameterZeitverteilung p = parameterZeitverteilung;
			var gruppierung = p.Gruppierung;
			DateTime von = p.DatumStart;
			DateTime bis = p.DatumStop;
			var einsatzorte = p.Mitarbeiter;
			var statusse = p.Statusse;
			DatenZentrum dz = p.Datasource;
			ParameterZeitverteilungPerspektive perspektive = p.Perspektive;
			bool zuschlaegeExtra = p.ZuschlaegeExtra;

			// This fallback takes every active employee, whatever the state of the department.
			if(einsatzorte == null || einsatzorte.Count == 0)
				einsatzorte = dz.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList();

			// Only entries whose status is service time (Leistungszeit) or counts toward hours are
			// kept.
			var list1_stunden = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterStunde> (	von, bis, einsatzorte, statusse),true,false).Values.
				Where(x =>  x.Status.Leistungszeit || x.Status.StundenWerdenAngerechnet)
				.ToList();
			var list2_tage = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterTag>(von, bis, einsatzorte, statusse),true,false).Values.
				Where(x => x.Status.Leistungszeit || x.Status.StundenWerdenAngerechnet)
				.ToList();

			var dbQuelle = new List<StundenVerrechnetVerteilung>();

			foreach (var x in list1_stunden)
			{
				decimal wert;
				// With surcharges shown separately, the base row gets the plain duration and the
				// surcharge row gets the rest of StundenWert; otherwise StundenWert goes into one
				// row.
				if (perspektive != ParameterZeitverteilungPerspektive.Kosten)
				{
					wert = zuschlaegeExtra ? x.StundenDauer : x.StundenWert;
				}
				else
				{
					// Base cost is the duration times the hourly wage of the normal-hours entry,
					// rounded to cents away from zero, e.g. 7.5 h × 13.35 = 100.125 → 100.13.
					wert = Math.Round(zuschlaegeExtra ? x.StundenDauer * x.GetNormalstundeneintrag().Stundenlohn : x.StundenWertKosten, 2, MidpointRounding.AwayFromZero);
				}

				dbQuelle.Add(new StundenVerrechnetVerteilung()
				{
					Mitarbeiter = x.Mitarbeiter.Bezeichnung,
					Employee = x.Mitarbeiter,
					Status = x.Status.Bezeichnung,
					Leistungszeit = x.Status.Leistungszeit.ToString(),
					StatusFarbe = x.Status.Farbe.Name,
					Wert = wert,
				});

				// A surcharge row is added only for a factor other than 1; it holds the
				// difference, so the base row and the surcharge row add up to StundenWert or
				// StundenWertKosten.
				if(zuschlaegeExtra && x.UeberstundenTyp.Faktor != 1)
				{
					dbQuelle.Add(new StundenVerrechnetVerteilung()
					{
						Mitarbeiter = x.Mitarbeiter.Bezeichnung,
						Employee = x.Mitarbeiter,
						Status = $"{x.Status.Bezeichnung} Zuschl.",
						Leistungszeit = x.Status.Leistungszeit.ToString(),
						StatusFarbe = x.Status.Farbe.Name,
						Wert = perspektive == ParameterZeitverteilungPerspektive.Stunden ? x.StundenWert - wert : Math.Round(x.StundenWertKosten - wert, 2, MidpointRounding.AwayFromZero),
					});
				}
			}
			// Day entries are never split into surcharge rows; their cost is rounded to two
			// digits.
			foreach (var x in list2_tage)
			{
				dbQuelle.Add(new StundenVerrechnetVerteilung()
				{
					Mitarbeiter = x.Mitarbeiter.Bezeichnung,
					Employee = x.Mitarbeiter,
					Status = x.Status.Bezeichnung,
					Leistungszeit = x.Status.Leistungszeit.ToString(),
					StatusFarbe = x.Status.Farbe.Name,
					Wert = (perspektive == ParameterZeitverteilungPerspektive.Kosten ? x.GetStundenWertKosten().RoundTo2Digits() : x.GetStundenWert()),
				});
			}

			// Grouping by employee keeps the single rows; any other grouping replaces them with
			// sums.
			if (gruppierung != BoolFilialeAbteilungMitarbeiter.Mitarbeiter)
			{

				var dbQuelle2 = new List<StundenVerrechnetVerteilung>();
				if (gruppierung == BoolFilialeAbteilungMitarbeiter.Keine)
				{
					// Groups by status name alone, so surcharge rows ("… Zuschl.") form their own
					// groups; the first row of each group supplies the label, the Leistungszeit
					// flag and the colour.
					var groupeds = dbQuelle.GroupBy(x => x.Status);
					foreach (var group in groupeds)
					{
						var res = new StundenVerrechnetVerteilung()
						{
							Mitarbeiter = "Ʃ Gesamt: (Bezogen auf ausgewählte Mitarbeiter (nicht Organisationseinheiten))" ,
							Status = group.First().Status,
							Leistungszeit = group.First().Leistungszeit,
							StatusFarbe = group.First().StatusFarbe,
							Wert = group.Sum(x => x.Wert),
						};
						dbQuelle2.Add(res);
					}
				}
				else if (gruppierung == BoolFilialeAbteilungMitarbeiter.Filiale)
				{
					// Sums the employees' entries per branch and status, not entries booked on the
					// branch itself, as the label says.
					var groupeds = dbQuelle.GroupBy(x => x.GroupKeyFilialeStatus);
					foreach (var group in groupeds)
					{
						var res = new StundenVerrechnetVerteilung()
						{
							Mitarbeiter = $"Ʃ {group.First().Filiale.Bezeichnung}: Summe(MA) (nicht Filiale selbst)",
							Status = group.First().Status,
							Leistungszeit = group.First().Leistungszeit,
							StatusFarbe = group.First().StatusFarbe,
							Wert = group.Sum(x => x.Wert),
						};
						dbQuelle2.Add(res);
					}
				}
				else if (gruppierung == BoolFilialeAbteilungMitarbeiter.Abteilung)
				{
					// Same as the branch case, keyed by the department name with the branch in
					// front, plus the status.
					var groupeds = dbQuelle.GroupBy(x => x.GroupKeyAbteilungStatus);
					foreach (var group in groupeds)
					{
						var res = new StundenVerrechnetVerteilung()
						{
							Mitarbeiter = $"Ʃ {group.First().Abteilung.BezeichnungMitFilialeVorangestellt}: Summe(MA) (nicht Abteilung selbst)",
							Status = group.First().Status,
							Leistungszeit = group.First().Leistungszeit,
							StatusFarbe = group.First().StatusFarbe,
							Wert = group.Sum(x => x.Wert),
						};
						dbQuelle2.Add(res);
					}
				}

				// The sum rows have no Employee, so Filiale, Abteilung and the group keys must not
				// be read on them.
				dbQuelle = dbQuelle2;
			}

			// "pep" names the report data set; both dates are passed as dd.MM.yy text.
			ReportViewerHelper.UpdateReportViewerSource(_reportViewer, "pep", dbQuelle,
					"Personaleinsatzplaner.Presentation.Reports.StudenAngerechnetVerteilung.rdlc",
					new List<ReportParameter> {
					new ReportParameter("Startdatum", von.ToString("dd.MM.yy")),
					new ReportParameter("Stopdatum", bis.ToString("dd.MM.yy"))},
					GetBezeichnung());
		}

		public string GetBeschreibung()
		{
			return "";
		}

		public string GetBezeichnung()
		{
			return "Zeiteinsatz nach Status [Torte]";
		}

		public IParameterValidierung GetParameter()
		{
			return parameterZeitverteilung;
		}

		public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
		{
			controllStammdatenTree1.SetVisibleRoots(true, true, true, true, false, false, false);
		}
		public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
		{
			// Statuses and employees are checked in the same tree, so both lists are cast to the
			// common base type and joined.
			controllStammdatenTree1.setCheckedObjekte(parameterZeitverteilung.Statusse.Cast<datenbankKlasse>().Concat(parameterZeitverteilung.Mitarbeiter.Cast<datenbankKlasse>()));
		}


		public Berechtigungstypen GetBerechtigungstyp()
		{
			return Berechtigungstypen.AuswertungSensibelEinsehen;
		}

		public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
		{
			// The tree selection replaces both lists; an empty employee list later falls back to
			// all active employees, but an empty status list fails isValid.
			parameterZeitverteilung.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
			parameterZeitverteilung.Statusse = controllStammdatenTree1.getCheckedStatuse();
		}
	}
}
