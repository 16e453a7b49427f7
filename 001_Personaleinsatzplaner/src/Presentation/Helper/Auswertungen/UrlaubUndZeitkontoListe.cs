/*
 * Builds a table report of each selected employee's hours balance and vacation balance. The
 * employee list moves between the parameter object and the master data tree through the three
 * Stammbaum methods. If that list is empty, isValid and ReportViewerBefuellen both fill it with
 * all active employees. ReportViewerBefuellen turns each employee into one flat PlusMinusStunden
 * row and passes the rows, a dated title and the report resource to ReportViewerHelper.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tools;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
	public class UrlaubUndZeitkontoListe : IAuswertung
	{
		/// <summary>
		/// Starts with an empty list and Program.Stamm as the source, so the first run falls back
		/// to all active employees.
		/// </summary>
		private ParameterUrlaubUndZeitkonto parameterUrlaubUndZeitkonto = new ParameterUrlaubUndZeitkonto() { Mitarbeiter = new List<BOMitarbeiter>(), Datasource = Program.Stamm} ;

		public void ReportViewerBefuellen(ReportViewer _rv)
		{
			var p = parameterUrlaubUndZeitkonto;
			// A null or empty selection means all active employees; the fallback is written back
			// into the parameter, so the tree later shows those employees as checked.
			if (p.Mitarbeiter == null || p.Mitarbeiter.Count == 0)
				p.Mitarbeiter = p.Datasource.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList();
			List<PlusMinusStunden> dbQuelle =
				p.Mitarbeiter.Select(x => new PlusMinusStunden()
				{
					Filiale = x.Abteilung.Filiale.Bezeichnung,
					Abteilung = x.Abteilung.Bezeichnung,
					Mitarbeiter = x.Bezeichnung,
					Stichtag = x.PlusMinusKorrDatum,
					Urlaubskonto = Program.ConfigServer.UrlaubInStunden ? x.PlusMinusUrlaubKorrektur : x.PlusMinusUrlaubKorrekturTage,
					Stundenkonto = x.PlusMinusStundenKorrektur,
					UrlaubBis = x.UrlaubsanspruchBis
				}).ToList();

			List<ReportParameter> reportParameterList = 
				new List<ReportParameter>{ new ReportParameter("Titel", $"Stundenkonto und Urlaubskonto per {DateTime.Now:d}")
					};

			// The name "dbQuelle" and the embedded rdlc resource path tell the helper which data
			// set and layout the rows are bound to.
			ReportViewerHelper.UpdateReportViewerSource(_rv, "dbQuelle", dbQuelle,
					"Personaleinsatzplaner.Presentation.Reports.PlusMinusStundenListe.rdlc", reportParameterList,GetBezeichnung());
		}


		public string GetBezeichnung()
		{
			return "Urlaub- & Zeitkonto [Liste]";
		}

		public IParameterValidierung GetParameter()
		{
			return parameterUrlaubUndZeitkonto;
		}

		public string GetBeschreibung()
		{
			return "";
		}

		public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
		{
			// The seven flags choose which root nodes the tree shows; only positions two to four
			// are on here.
			controllStammdatenTree1.SetVisibleRoots(false, true, true, true, false, false, false);
		}
		public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
		{
			controllStammdatenTree1.setCheckedObjekte(parameterUrlaubUndZeitkonto.Mitarbeiter);
		}


		public Berechtigungstypen GetBerechtigungstyp()
		{
			return Berechtigungstypen.AuswertungUnsensibelEinsehen;
		}

		public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
		{
			parameterUrlaubUndZeitkonto.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
		}

		public class PlusMinusStunden
		{
			public string Filiale { get; set;  }
			public string Abteilung { get; set; }
			public string Mitarbeiter { get; set; }
			public decimal Stundenkonto { get; set; }
			public decimal Urlaubskonto { get; set; }
			public DateTime Stichtag { get;  set; }
			public DateTime UrlaubBis { get;  set; }
		}

		public class ParameterUrlaubUndZeitkonto : IParameterValidierung
		{
			[Browsable(false)]
			public DatenZentrum Datasource { get; set; }
			[Browsable(false)]
			public List<BOMitarbeiter> Mitarbeiter { get; set; }
			public string isValid()
			{
				string valid = string.Empty;
				// The fallback comes before the count check, so this message appears only when no
				// active employee exists at all.
				if(Mitarbeiter == null || Mitarbeiter.Count == 0)
					Mitarbeiter = Datasource.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList();
				if (Mitarbeiter.Count == 0)
					return "Keine Mitarbeiter ausgewählt";
				return valid;
			}
		}
	}
}
