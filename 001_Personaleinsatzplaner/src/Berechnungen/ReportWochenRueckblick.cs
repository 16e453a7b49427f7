/*
 * Builds one HTML table per department that covers a user-chosen date range, with daily sales,
 * planned sales, prior-year sales, hours, receipt (bon) figures and staff initials, then opens the
 * result from a temporary file. GUIRun checks a permission and shows the Param object in a dialog.
 * It then loads hours, employee sales and department plan entries once for the whole span it
 * needs, and groups them by department and then by date. Each day becomes an instance of the class
 * itself, which doubles as the table row; SumZeile builds the total rows added after the last day.
 * The Param object lives in a static field, so later runs reopen the dialog with the previous
 * choices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Tools;
using Tools.Database;
using Tools.Html;
using Tools.Time;
using Tools.UITypeEditors;
using Personaleinsatzplaner;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Dialoge;
using Personaleinsatzplaner.Presentation.Helper;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Instances are report rows, not report logic. Most values are stored already formatted as
    /// strings, while StundenLeistung, BonWertDurchschnitt and UmsatzPlanAufgelaufen stay decimal.
    /// </summary>
    internal class ReportWochenRueckblick
    {
		/// <summary>
		/// Serves as the permission context, the dialog title, the prefix of every table caption
		/// and an argument to the HTML page wrapper.
		/// </summary>
		static string name = "Wochenrückblick";
		/// <summary>
		/// Created on the first run only and kept for the life of the process, so each later run
		/// starts from the values left by the previous dialog.
		/// </summary>
		static ReportWochenRueckblick.Param parameter;

        public static void GUIRun()
        {
            // Without the right to view sensitive evaluations the method returns here and no
            // report is built.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen, name))
            {
                return;
            }

            if (parameter == null)
            {
                // Defaults are active departments with a positive UmsatzFilialeAnteilFaktor,
                // active main statuses, grouping by department, a start one month before
                // GetMonth().StartOfMonth, and yesterday as the stop date. The Param setters strip
                // the time part from both dates.
                parameter = new ReportWochenRueckblick.Param()
                {
                    Abteilungen = Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv && x.UmsatzFilialeAnteilFaktor > 0).ToList(),
                    Statusse = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.Hauptstatus).ToList(),
                    Umsatzgruppierung = FilialeAbteilung.Abteilung,
                    Startdatum = DateTime.Now.GetMonth().StartOfMonth.AddMonths(-1),
                    Stopdatum = DateTime.Now.AddDays(-1),
                };
            }

            // Only a null result counts as cancel; everything after this reads its values from
            // parameter, not from dr.
            var dr = AktionParameters.ShowDialog(parameter, name, "Geben Sie den auszuwertenden Zeitraum ein");

            if (dr == null)
            {
                return;
            }

			var html = new StringBuilder();

            DateTime jahresanfang = new DateTime(parameter.Startdatum.Year, 1, 1);
            // Loading starts seven days before January 1 of the previous year, so a start in year
            // Y loads from late December of Y-2 onward. The prior-year lookups below can only find
            // dates inside this window, and a comparable date before it yields an empty group.
            DateTime vergleichsanfang = jahresanfang.AddYears(-1).AddDays(-7);
            // Lower bound of the prior-year running totals; each day's prior-year window runs from
            // here to that day's getComparableDate(-1) result.
            DateTime startVJVergleich = parameter.Startdatum.getComparableDate(-1);
			var erArbeitetList = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(vergleichsanfang, parameter.Stopdatum, parameter.Abteilungen, parameter.Statusse, true, true);
			var maUmsatzList = Program.Stamm.Mitarbeiterumsaetze.SelectE(vergleichsanfang, parameter.Stopdatum, parameter.Abteilungen, true, true);
			var abtEinteilungList = Program.Stamm.EinteilungAbteilung.SelectE(vergleichsanfang, parameter.Stopdatum, parameter.Abteilungen, true, true);

			// Initials are built from every employee in the loaded hours, the same source the
			// per-day Mitarbeiter column draws its keys from.
			var maKuerzel = StammdatenKuerzel.createMitarbeiterInitialien(erArbeitetList.Select(x => x.Mitarbeiter).Distinct().ToList());

			// Output is produced only for grouping by department; building the tables and opening
			// the file both sit inside this branch.
			if (parameter.Umsatzgruppierung == FilialeAbteilung.Abteilung)
			{
                // An ILookup indexer returns an empty sequence for a missing key, so a department
                // or day without data sums to zero instead of failing.
                var erArbeitetLookup = erArbeitetList.ToLookup(x => x.Abteilung);
                var maUmsatzLookup = maUmsatzList.ToLookup(x => x.Abteilung);
                var abtEinteilungLookup = abtEinteilungList.ToLookup(x => x.Abteilung);

                // Each selected department gets its own table; a department without any loaded
                // data still gets one, just with no rows and no totals.
                foreach (var abt in parameter.Abteilungen.OrderBy(x => x))
                {
                    // list collects the visible day rows, sumList the total rows written beneath
                    // them.
                    var list = new List<ReportWochenRueckblick>();
                    var sumList = new List<ReportWochenRueckblick>();
                    var stdSchichtenListe = erArbeitetLookup[abt];
                    var umsatzListe = maUmsatzLookup[abt];
                    var abtEinteilungListe = abtEinteilungLookup[abt];

                    var stdSchichtenLookup = stdSchichtenListe.ToLookup(x => x.Datum);
                    var umsatzLookup = umsatzListe.ToLookup(x => x.Datum);
                    var abtEinteilungLookup2 = abtEinteilungListe.ToLookup(x => x.Datum);

					// The loop runs day by day from Startdatum through Stopdatum. Because both
					// bounds sit at midnight, d lands exactly on Stopdatum, which the total-row
					// check below relies on.
					for (var d = parameter.Startdatum; d <= parameter.Stopdatum; d = d.AddDays(1))
					{
						var jahresanfang_ = new DateTime(d.Year, 1, 1);
						var jahresanfangVorjahr = new DateTime(d.Year - 1, 1, 1);

						var stdSchichten = stdSchichtenLookup[d];
						var umsatzValue = umsatzLookup[d];
						var abtEinteilung = abtEinteilungLookup2[d];

                        // Prior-year counterpart of d; both the single-day prior-year figure and
                        // the prior-year running windows end here.
                        var vorjahrDatum = d.getComparableDate(-1);
                        var abtEinteilungVorjahr = abtEinteilungLookup2[vorjahrDatum];

                        // Running sets bounded by Startdatum and d, rebuilt from all date groups
                        // on each iteration; the values from the final iteration feed the total
                        // rows.
                        var stdSchichtenAufgelaufen = stdSchichtenLookup.Where(ssgrp => ssgrp.Key.IsBetweenII(parameter.Startdatum, d)).SelectMany(x => x).ToList();
                        var umsatzAufgelaufen = umsatzLookup.Where(ssgrp => ssgrp.Key.IsBetweenII(parameter.Startdatum, d)).SelectMany(x => x).ToList();
                        var abtEinteilungAufgelaufen = abtEinteilungLookup2.Where(ssgrp => ssgrp.Key.IsBetweenII(parameter.Startdatum, d)).SelectMany(x => x).ToList();

                        // Year-to-date sets start at January 1 of d's own year, so in a range that
                        // crosses New Year these totals restart in January.
                        var stdSchichtenJahr = stdSchichtenLookup.Where(ssgrp => ssgrp.Key.IsBetweenII(jahresanfang_, d)).SelectMany(x => x).ToList();
                        var umsatzJahr = umsatzLookup.Where(ssgrp => ssgrp.Key.IsBetweenII(jahresanfang_, d)).SelectMany(x => x).ToList();

                        // The VJ windows start at startVJVergleich, the VJVJ windows at January 1
                        // of the year before d; both end at the comparable date.
                        var abtEinteilungVJ = abtEinteilungLookup2.Where(ssgrp => ssgrp.Key.IsBetweenII(startVJVergleich, vorjahrDatum)).SelectMany(x => x).ToList();
                        var stdSchichtenVJ = stdSchichtenLookup.Where(ssgrp => ssgrp.Key.IsBetweenII(startVJVergleich, vorjahrDatum)).SelectMany(x => x).ToList();
                        var umsatzVJ = umsatzLookup.Where(ssgrp => ssgrp.Key.IsBetweenII(startVJVergleich, vorjahrDatum)).SelectMany(x => x).ToList();

                        var abtEinteilungVJVJ = abtEinteilungLookup2.Where(ssgrp => ssgrp.Key.IsBetweenII(jahresanfangVorjahr, vorjahrDatum)).SelectMany(x => x).ToList();
                        var stdSchichtenVJVJ = stdSchichtenLookup.Where(ssgrp => ssgrp.Key.IsBetweenII(jahresanfangVorjahr, vorjahrDatum)).SelectMany(x => x).ToList();

                        // These four sums cover only the single day d.
                        var bonsTag = umsatzValue.Sum(x => x.Bons);
                        // Cast to decimal so that teileTag / bonsTag is a decimal division.
                        var teileTag = (decimal)umsatzValue.Sum(x => x.Teile);
                        var umsatzTag = umsatzValue.Sum(x => x.Umsatz);
                        var stundenTag = stdSchichten.Sum(x => x.StundenDauer);

                        var stundenAufgelaufenMonatsanfang = stdSchichtenAufgelaufen.Sum(x => x.StundenDauer);
                        var stundenAufgelaufenJahresanfang = stdSchichtenJahr.Sum(x => x.StundenDauer);

                        var umsatzAufgelaufenMonatsanfang = umsatzAufgelaufen.Sum(x => x.Umsatz);
                        var umsatzAufgelaufenJahresAnfang = umsatzJahr.Sum(x => x.Umsatz);

                        var umsatzMonatssollAufgelaufen = abtEinteilungAufgelaufen.Sum(x => x.UmsatzPlan);
                        var umsatzPlanTag = abtEinteilung.Sum(x => x.UmsatzPlan);

                        // Prior-year revenue comes from UmsatzErreicht on the department plan
                        // entries, not from the employee sales records.
                        var umsatzVJAufgelaufenMonatsanfang = abtEinteilungVJ.Sum(x => x.UmsatzErreicht);
                        var umsatzVJAufgelaufenJahresanfang = abtEinteilungVJVJ.Sum(x => x.UmsatzErreicht);
                        var umsatzVJ2 = abtEinteilungVorjahr.Sum(x => x.UmsatzErreicht);

                        // Distinct employees with hours on day d itself; their initials fill the
                        // Mitarbeiter column.
                        var stundenAufgelaufenMitarbeiter = stdSchichten.Select(x => x.Mitarbeiter).Distinct();

						// Every ratio falls back to 0 when its divisor is zero. For example, 1,234
						// € over 40 bons is 30.85, rounded away from zero to 31. Percent cells are
						// the ratio rounded to two places minus one: 110,000 against 100,000 gives
						// 1.10 - 1 = 0.10, shown as 10 % by P0. A zero divisor gives 0 - 1, shown
						// as -100 %.
						var o = new ReportWochenRueckblick
						{
							BonAnzahl = $"{bonsTag}",
							BonWertDurchschnitt = Math.Round(bonsTag > 0 ? umsatzTag / bonsTag : 0m, 0, MidpointRounding.AwayFromZero),
							Datum = d.ToString("ddd dd.MM.yy"),
                            StundenIst = string.Format("{0:0.##}", Math.Round(stundenTag, 0, MidpointRounding.AwayFromZero)),
							StundenIstAufgelaufen = string.Format("{0:#,##0}", Math.Round(stundenAufgelaufenJahresanfang, 0, MidpointRounding.AwayFromZero)),
							StundenLeistung = Math.Round(stundenTag > 0 ? umsatzTag / stundenTag : 0m, 0, MidpointRounding.AwayFromZero),
							StundenLeistungAufgelaufen = string.Format("{0:#,##0}", Math.Round(stundenAufgelaufenMonatsanfang > 0 ? umsatzAufgelaufenJahresAnfang / stundenAufgelaufenMonatsanfang : 0m, 0, MidpointRounding.AwayFromZero)),
							TeileProKunde = string.Format("{0:0.00}", Math.Round(bonsTag > 0 ? teileTag / bonsTag : 0m, 2, MidpointRounding.AwayFromZero)),
							UmsatzIst = string.Format("{0:#,##0}", Math.Round(umsatzTag, 0, MidpointRounding.AwayFromZero)),
							UmsatzIstAufgelaufen = string.Format("{0:#,##0}", Math.Round(umsatzAufgelaufenJahresAnfang, 0, MidpointRounding.AwayFromZero)),
							UmsatzIstAufgelaufenProzent = string.Format("{0:P0}", Math.Round(umsatzMonatssollAufgelaufen > 0 ? umsatzAufgelaufenJahresAnfang / umsatzMonatssollAufgelaufen : 0m, 2, MidpointRounding.AwayFromZero) - 1),
							UmsatzPlan = string.Format("{0:#,##0}", Math.Round(umsatzPlanTag, 0, MidpointRounding.AwayFromZero)),
							UmsatzPlanAufgelaufen = Math.Round(umsatzMonatssollAufgelaufen, 0, MidpointRounding.AwayFromZero),
							Kommentar = abtEinteilung.FirstOrDefault()?.Kommentar,
							UmsatzVorjahr = string.Format("{0:#,##0}", Math.Round(umsatzVJ2, 0, MidpointRounding.AwayFromZero)),
							UmsatzVorjahrAufgelaufen = string.Format("{0:#,##0}", Math.Round(umsatzVJAufgelaufenJahresanfang, 0, MidpointRounding.AwayFromZero)),
							UmsatzVorjahrAufgelaufenProzent = string.Format("{0:P0}", Math.Round(umsatzVJAufgelaufenJahresanfang > 0 ? umsatzAufgelaufenJahresAnfang / umsatzVJAufgelaufenJahresanfang : 0m, 2, MidpointRounding.AwayFromZero) - 1),
							Mitarbeiter = string.Join(",", stundenAufgelaufenMitarbeiter.Select(x => maKuerzel[x]).ToArray())
						};

						// A day gets a visible row only if it has sales, a positive plan,
						// prior-year sales or hours. Days without a row still count in the running
						// totals.
						if (umsatzTag != 0 || umsatzPlanTag > 0 || umsatzVJ2 != 0 || stundenTag > 0)
						{
							list.Add(o);
						}

						// On the last day the running sets span the whole range, so the totals
						// reuse the values of this iteration.
						if (d == parameter.Stopdatum)
						{
							// Counts department entries since Startdatum whose reached revenue is
							// above zero. With none, neither total row is added, not even the
							// prior-year one.
							var anzahlTageAufgelaufen = abtEinteilungAufgelaufen.Count(x => x.UmsatzErreicht > 0);

							if (anzahlTageAufgelaufen > 0)
							{
								var bonsAufgelaufenGesamt = (decimal)umsatzAufgelaufen.Sum(x => x.Bons);
								var teileAufgelaufenGesamt = (decimal)umsatzAufgelaufen.Sum(x => x.Teile);

								// Totals for the current range: hours and revenue since
								// Startdatum, year-to-date hours and revenue, the accumulated
								// plan, and prior-year revenue for the comparison columns.
								var summe0 = ReportWochenRueckblick.SumZeile
								(
									string.Format("Σ {0}x", anzahlTageAufgelaufen),
									stundenAufgelaufenMonatsanfang,
									stundenAufgelaufenJahresanfang,
									umsatzAufgelaufenMonatsanfang,
									umsatzAufgelaufenJahresAnfang,
									umsatzMonatssollAufgelaufen,
									umsatzVJAufgelaufenMonatsanfang,
									umsatzVJAufgelaufenJahresanfang,
									anzahlTageAufgelaufen,
									bonsAufgelaufenGesamt,
									teileAufgelaufenGesamt
								);

								sumList.Add(summe0);

								var anzahlTageAufgelaufenVJ = abtEinteilungVJ.Count(x => x.UmsatzErreicht > 0);

								var stundenAufgelaufenVJ = stdSchichtenVJ.Sum(x => x.StundenDauer);
								var stundenAufgelaufenVJVJ = stdSchichtenVJVJ.Sum(x => x.StundenDauer);

								var bonsAufgelaufenGesamtVJ = (decimal)umsatzVJ.Sum(x => x.Bons);
								var teileAufgelaufenGesamtVJ = (decimal)umsatzVJ.Sum(x => x.Teile);

								// Prior-year totals. Passing 0 for the plan and both prior-year
								// amounts makes SumZeile leave the plan, prior-year and percentage
								// cells empty.
								var summe1 = ReportWochenRueckblick.SumZeile
								(
									string.Format("Σ VJ {0}x", anzahlTageAufgelaufenVJ),
									stundenAufgelaufenVJ,
									stundenAufgelaufenVJVJ,
									umsatzVJAufgelaufenMonatsanfang,
									umsatzVJAufgelaufenJahresanfang,
									0m,
									0m,
									0m,
									anzahlTageAufgelaufenVJ,
									bonsAufgelaufenGesamtVJ,
									teileAufgelaufenGesamtVJ
								);

								sumList.Add(summe1);
							}
						}
					}

                    var cssClasses = string.Empty;
					// Wraps the department's rows and totals in one dataset. The caption joins the
					// report name, BezeichnungMitFilialeVorangestellt and both dates.
					var htmltable = TableReportWriter<ReportWochenRueckblick>.FromObjectListToHtmlTableString(new List<TableReportWriter<ReportWochenRueckblick>.TRWDataSet>()
					{
						new TableReportWriter<ReportWochenRueckblick>.TRWDataSet(){ DataList = list, SumList = sumList }
					}, false, true, cssClasses, $"{name} {abt.BezeichnungMitFilialeVorangestellt} {parameter.Startdatum:d} - {parameter.Stopdatum:d}", true, true);

					html.AppendLine(htmltable);
				}

				// All department tables go into one HTML5 page, which is written to a UTF-8
				// temporary .htm file and handed to Process.Start to open.
				var tempfilename = Tools.IO.saveStringInTempfileUTF8(Templates.SurroundBodyContentHtml5_Utf8(html.ToString(), true, name, Templates.sizes.Normal), "htm");
				System.Diagnostics.Process.Start(tempfilename);
			}
		}

		/// <summary>
		/// Builds one total row from values that were already summed, and puts the header into the
		/// Datum column. Revenue per hour and revenue per bon both divide the range revenue
		/// umsaufg. The prior-year percentage compares umsaufgSeitJahresanfang with
		/// umsVJaufgSeitJahresanfang.
		/// </summary>
		private static ReportWochenRueckblick SumZeile
		(
			string header,
			decimal stdaufg,
			decimal stdaufgSeitJahresAnfang,
			decimal umsaufg,
			decimal umsaufgSeitJahresanfang,
			decimal planaufg,
			decimal umsVJaufg,
			decimal umsVJaufgSeitJahresanfang,
			int tageMitUmsatz,
			decimal bonsaufg,
			decimal teileaufg
		)
		{
			// Unlike day rows, the plan, prior-year and percentage cells stay empty when their
			// base is not positive, and Kommentar and Mitarbeiter are always empty.
			var o2 = new ReportWochenRueckblick
			{
				BonAnzahl = $"{Math.Round(bonsaufg, 0, MidpointRounding.AwayFromZero)}",
				BonWertDurchschnitt = Math.Round(bonsaufg > 0 ? umsaufg / bonsaufg : 0m, 0, MidpointRounding.AwayFromZero),
				Datum = header,
				StundenIst = $"{Math.Round(stdaufg, 0, MidpointRounding.AwayFromZero)}",
				StundenIstAufgelaufen = string.Format("{0:#,##0}", Math.Round(stdaufgSeitJahresAnfang, 0, MidpointRounding.AwayFromZero)),
				StundenLeistung = Math.Round(stdaufg > 0 ? umsaufg / stdaufg : 0m, 0, MidpointRounding.AwayFromZero),
				StundenLeistungAufgelaufen = string.Format("{0:#,##0}", Math.Round(stdaufg > 0 ? umsaufg / stdaufg : 0m, 0, MidpointRounding.AwayFromZero)),
				TeileProKunde = string.Format("{0:0.00}", Math.Round(bonsaufg > 0 ? teileaufg / bonsaufg : 0m, 2, MidpointRounding.AwayFromZero)),
				UmsatzIst = string.Format("{0:#,##0}", Math.Round(umsaufg, 0, MidpointRounding.AwayFromZero)),
				UmsatzIstAufgelaufen = string.Format("{0:#,##0}", Math.Round(umsaufgSeitJahresanfang, 0, MidpointRounding.AwayFromZero)),
				UmsatzIstAufgelaufenProzent = planaufg > 0 ? string.Format("{0:P0}", Math.Round(planaufg > 0 ? umsaufg / planaufg : 0m, 2, MidpointRounding.AwayFromZero) - 1) : string.Empty,
				UmsatzPlan = planaufg > 0 ? string.Format("{0:#,##0}", Math.Round(planaufg, 0, MidpointRounding.AwayFromZero)) : string.Empty,
				UmsatzPlanAufgelaufen = Math.Round(planaufg, 0, MidpointRounding.AwayFromZero),
				UmsatzVorjahr = umsVJaufg > 0 ? string.Format("{0:#,##0}", Math.Round(umsVJaufg, 0, MidpointRounding.AwayFromZero)) : string.Empty,
				UmsatzVorjahrAufgelaufen = umsVJaufgSeitJahresanfang > 0 ? string.Format("{0:#,##0}", umsVJaufgSeitJahresanfang) : string.Empty,
                UmsatzVorjahrAufgelaufenProzent = umsVJaufgSeitJahresanfang > 0 ? string.Format("{0:P0}", Math.Round(umsVJaufgSeitJahresanfang > 0 ? umsaufgSeitJahresanfang / umsVJaufgSeitJahresanfang : 0m, 2, MidpointRounding.AwayFromZero) - 1) : string.Empty,
				Kommentar = string.Empty,
				Mitarbeiter = string.Empty
			};

			return o2;
		}

		/// <summary>
		/// The XmlElement Order values group the properties in tens: date, then revenue columns,
		/// hour columns, bon columns and the text columns.
		/// </summary>
		[XmlElement(Order = 1)]
		[DisplayName("Datum")]
		public string Datum { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 11)]
		[DisplayName("€ Ist")]
		public string UmsatzIst { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 12)]
		[DisplayName("€ Plan")]
		public string UmsatzPlan { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 13)]
		[DisplayName("€ VJ")]
		public string UmsatzVorjahr{ get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 14)]
		[DisplayName("€ Ist k")]
		public string UmsatzIstAufgelaufen { get; set; }

		/// <summary>
		/// Always filled with the rounded accumulated plan, even in total rows where UmsatzPlan is
		/// left blank.
		/// </summary>
		[XmlElement(Order = 15)]
		[DisplayName("€ Plan k")]
		[Browsable(false)]
		public decimal UmsatzPlanAufgelaufen { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 16)]
		[Browsable(false)]
		[DisplayName("Ist/Plan k")]
		public string UmsatzIstAufgelaufenProzent { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 17)]
		[DisplayName("€ VJ k")]
		public string UmsatzVorjahrAufgelaufen { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 18)]
		[DisplayName("Ist/VJ k")]
		public string UmsatzVorjahrAufgelaufenProzent { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 21)]
		[DisplayName("Std")]
		public string StundenIst { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 22)]
		[DisplayName("Std k")]
		public string StundenIstAufgelaufen { get; set; }

		/// <summary>
		/// Revenue per hour rounded to whole units; 0 when no hours were recorded.
		/// </summary>
		[XmlElement(Order = 23)]
		[DisplayName("€/Std")]
		public decimal StundenLeistung { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 24)]
		[DisplayName("€/Std k")]
		[Browsable(false)]
		public string StundenLeistungAufgelaufen { get; set; }

        [DataType(DataType.Currency)]
		[XmlElement(Order = 31)]
		[DisplayName("Bons")]
		public string BonAnzahl { get; set; }

		/// <summary>
		/// Average revenue per bon, rounded to whole units; 0 when there were no bons.
		/// </summary>
		[XmlElement(Order = 32)]
		[DisplayName("€/B")]
		public decimal BonWertDurchschnitt { get; set; }

        /// <summary>
        /// Pieces per bon with two decimals; for example, 95 pieces over 40 bons is 2.375, rounded
        /// away from zero to 2.38.
        /// </summary>
        [DataType(DataType.Currency)]
		[XmlElement(Order = 33)]
		[DisplayName("T/B")]
		public string TeileProKunde { get; set; }

		/// <summary>
		/// Day rows take the comment of the first department entry for that day; total rows leave
		/// it empty.
		/// </summary>
		[XmlElement(Order = 41)]
		[DisplayName("Kommentar")]
		public string Kommentar { get; set; }

		[XmlElement(Order = 42)]
		[DisplayName("Mitarbeiter")]
		public string Mitarbeiter { get; set; }

		/// <summary>
		/// Dialog parameters. isValid returns the message for the first rule that fails, or an
		/// empty string when all rules pass.
		/// </summary>
		public class Param : IParameterValidierung
		{
			[TypeConverter(typeof(AbteilungsListConverter))]
			[Editor(typeof(AbteilungsAuswahlEditor), typeof(UITypeEditor))]
            [Category("Was")]
            public List<BOAbteilung> Abteilungen { get; set; }

			[TypeConverter(typeof(StatusListConverter))]
			[Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
            [Category("Was")]
			[Description("Nur Leistungszeiten erlaubt. Urlaub, Krank, Feiertag... sind für diese Auswertung nicht relevant.")]
            public List<BOEinteilungStatus> Statusse { get; set; }

			/// <summary>
			/// Not browsable; GUIRun presets it to Abteilung, the grouping that GUIRun's report
			/// branch handles.
			/// </summary>
			[Category("Wie")]
			[Browsable(false)]
			public FilialeAbteilung Umsatzgruppierung { get; set; }

			/// <summary>
			/// The setter drops the time part, so a value taken from DateTime.Now still equals the
			/// midnight dates the day loop steps through.
			/// </summary>
			[TypeConverter(typeof(DateConverter))]
			[Category("Wann")]
			public DateTime Startdatum
			{
				get => this.startdatum;
				set => this.startdatum = value.Date;
			}
			private DateTime startdatum;

			/// <summary>
			/// Same truncation; the d == Stopdatum check that adds the total rows depends on it.
			/// </summary>
			[TypeConverter(typeof(DateConverter))]
			[Category("Wann")]
			public DateTime Stopdatum
			{
				get => this.stopdatum;
				set => this.stopdatum = value.Date;
			}
			private DateTime stopdatum;

			public string isValid()
			{
				// The rules run in a fixed order, so a reversed range is reported before an empty
				// selection.
				if (this.Startdatum > this.Stopdatum)
				{
					return "Startdatum muss kleiner gleich Stopdatum sein";
				}

				// A null list and an empty list are both rejected.
				if ((this.Abteilungen?.Count ?? 0) == 0)
				{
					return "Es musss mindestens eine Abteilung ausgewählt werden.";
				}

				if ((this.Statusse?.Count ?? 0) == 0)
				{
					return "Es musss mindestens ein Status ausgewählt werden.";
				}

				// Statusse is known to be non-empty here. FirstOrDefault below finds the same
				// match that Any just found, so it cannot be null.
				if (this.Statusse.Any(x => x.NichtLeistungszeit))
				{
					return "Es dürfen nur Leistungs-Statusse ausgewählt werden. Nicht erlaubt: " + this.Statusse.FirstOrDefault(x => x.NichtLeistungszeit).Bezeichnung; 
				}

				return string.Empty;
			}
		}
    }
}
