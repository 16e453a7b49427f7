/*
 * Builds a month-by-month comparison of staff costs against planned and actual revenue and binds
 * it to the plan-controlling report. The figures are computed either per selected branch or for
 * all selected branches together. ReportViewerBefuellen reads the shared ParameterPlankontrolle,
 * loads performance-time hours and department revenue for the date range and groups both by month.
 * For each month it emits a triple of rows through createPlanControllingDreierEinheit: costs,
 * planned revenue and actual revenue. It can then append total rows and rescale every row to a
 * percentage of the matching actual revenue.
 */
using Microsoft.Reporting.WinForms;
using Personaleinsatzplaner.Presentation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tools;
using Tools.Time;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public class Plankontrolle : IAuswertung
    {
        /// <summary>
        /// Each instance is one report row and carries only one kind of value, either costs,
        /// planned revenue or actual revenue.
        /// </summary>
        public class pepPlanControlling
        {
            /// <summary>
            /// Costs are checked before actual and planned revenue. A cost row for a month with no
            /// hours has 0 costs and so comes out as Unbekannt.
            /// </summary>
            public string EinnahmenOderAusgaben
            {
                get
                {
                    if (KostenHauptstatus + KostenSonstige > 0)
                    {
                        return "Kosten";
                    }
                    else if (UmsatzIst > 0)
                    {
                        return "EinnahmenIst";
                    }
                    else if (UmsatzPlan > 0)
                    {
                        return "EinnahmenPlan";
                    }
                    return "Unbekannt";
                }
            }
            public string Filiale { get; set; }
            public int Jahr { get; set; }
            public decimal KostenHauptstatus { get; set; }
            public decimal KostenSonstige { get; set; }
            public int Monat { get; set; }
            public decimal UmsatzIst { get; set; }
            public decimal UmsatzPlan { get; set; }
        }

        public class ParameterPlankontrolle : IParameterValidierung
        {
            [Browsable(false)]
            public DatenZentrum Datasource { get; set; }

            [Category("Wann")]
            public DateTime DatumStart { get; set; }

            [Category("Wann")]
            public DateTime DatumStop { get; set; }

            [Browsable(false)]
            public List<BOFiliale> Filialen { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [DisplayName("Filialen summieren")]
            [Category("Gruppierung")]
            public bool FilialenZusammenzaehlen { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [DisplayName("Gesamtsumme extra zeigen")]
            [Category("Gruppierung")]
            public bool GesamtSummeZeigen { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [DisplayName("Prozentanzeige")]
            [Description("Basiswert: Istumsatz")]
            [Category("Werte")]
            public bool InProzentVomIst { get; set; }

            [Description("Basiswert: siehe Programmeinstellungen. Nichtleistungszeiten (zB Urlaub) führen dazu dass die einzelne Anwesenheitsstunde teurer bewertet wird.")]
            [Category("Ma-Kosten")]
            public decimal Anwesenheitsfaktor { get; set; }

            /// <summary>
            /// Returns an empty string when the parameters are valid, otherwise the messages joined
            /// by line breaks. Only the years are compared, not the order of the two dates.
            /// </summary>
            public string isValid()
            {
                string retVal = string.Empty;

                if (DatumStart.Year != DatumStop.Year)
                {
                    retVal += "Start und Stop müssen im selben Jahr liegen.\n";
                }

                return retVal;
            }
        }

        ParameterPlankontrolle parameterPlankontrolle;

        public void ReportViewerBefuellen(ReportViewer _rv)
        {
            ParameterPlankontrolle ppk = parameterPlankontrolle;

            // An empty selection is replaced by all active branches. This list is stored in the
            // shared parameter object, so it remains the selection for later runs until a tree
            // selection is taken over.
            if (ppk.Filialen == null || ppk.Filialen.Count == 0)
            {
                ppk.Filialen = ppk.Datasource.Filialen.get(new FilterByActive<BOFiliale>(true)).Values.ToList();
            }

            // Out-of-range dates fall back to the minimum supported date, and this includes
            // DatumStop.
            if (ppk.DatumStart < statischeVariablen.SUPPORTED_DATETIME_MIN || ppk.DatumStart > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                ppk.DatumStart = statischeVariablen.SUPPORTED_DATETIME_MIN;
            }
            if (ppk.DatumStop < statischeVariablen.SUPPORTED_DATETIME_MIN || ppk.DatumStop > statischeVariablen.SUPPORTED_DATETIME_MAX)
            {
                ppk.DatumStop = statischeVariablen.SUPPORTED_DATETIME_MIN;
            }

            List<pepPlanControlling> f1 = new List<pepPlanControlling>();
            // Departments come from Program.Stamm, while hours and revenue come from
            // ppk.Datasource; the constructor sets both to the same object.
            List<BOAbteilung> alleAbtFiltered = Program.Stamm.Abteilungen.Values.Where(x => ppk.Filialen.Contains(x.Filiale)).ToList();

            // Only hours whose status counts as performance time enter the costs. A lookup returns
            // an empty sequence for a month without entries, so that month's sums are 0.
            ILookup<Month, BOEinteilungMitarbeiterStunde> emsIL = ppk.Datasource.EinteilungMitarbeiterStunde.SelectE(ppk.DatumStart, ppk.DatumStop, alleAbtFiltered)
                .Where(x => x.Status.Leistungszeit)
                .ToLookup(x => x.Datum.GetMonth());


            ILookup<Month, BOEinteilungAbteilung> eaIL = ppk.Datasource.EinteilungAbteilung.SelectE(ppk.DatumStart, ppk.DatumStop, alleAbtFiltered, true)
                .ToLookup(x => x.Datum.GetMonth());


            // The loop runs from the start month to the stop month inclusive. If the stop month is
            // earlier than the start month, no rows are produced.
            for (Month m = ppk.DatumStart.GetMonth(); m <= ppk.DatumStop.GetMonth(); m = m.AddMonths(1))
            {
                // Combined mode produces one triple per month labelled Zusammen. Its costs are
                // split between main-status hours and all other hours.
                if (ppk.FilialenZusammenzaehlen)
                {
                    #region Anwesenheit
                    decimal kostenHauptZusammen = emsIL[m].Where(x => x.Status.Hauptstatus).Sum(x => x.StundenWertKosten);
                    decimal kostenSonstZusammen = emsIL[m].Where(x => !x.Status.Hauptstatus).Sum(x => x.StundenWertKosten);
                    #endregion

                    #region Umsatz
                    decimal umsatzIstZusammen = eaIL[m].Sum(x => x.UmsatzErreicht);
                    decimal umsatzPlanZusammen = eaIL[m].Sum(x => x.UmsatzPlan);
                    #endregion

                    f1.AddRange(createPlanControllingDreierEinheit(ppk.Anwesenheitsfaktor, m, kostenHauptZusammen, kostenSonstZusammen, umsatzIstZusammen, umsatzPlanZusammen, "Zusammen"));
                }
                else
                {
                    // An entry belongs to a branch only if its department's Filiale is the same
                    // object instance as the selected branch. Each triple is labelled with that
                    // branch's Bezeichnung.
                    foreach (BOFiliale fil in ppk.Filialen)
                    {
                        #region Anwesenheit
                        decimal kostenHauptFil = emsIL[m].Where(x => ReferenceEquals(x.Abteilung.Filiale, fil) && x.Status.Hauptstatus).Sum(x => x.StundenWertKosten);
                        decimal kostenSonstFil = emsIL[m].Where(x => ReferenceEquals(x.Abteilung.Filiale, fil) && !x.Status.Hauptstatus).Sum(x => x.StundenWertKosten);
                        #endregion

                        #region Umsatz
                        decimal umsatzIstFil = eaIL[m].Where(x => ReferenceEquals(x.Abteilung.Filiale, fil)).Sum(x => x.UmsatzErreicht);
                        decimal umsatzPlanFil = eaIL[m].Where(x => ReferenceEquals(x.Abteilung.Filiale, fil)).Sum(x => x.UmsatzPlan);
                        #endregion

                        f1.AddRange(createPlanControllingDreierEinheit(ppk.Anwesenheitsfaktor, m, kostenHauptFil, kostenSonstFil, umsatzIstFil, umsatzPlanFil, fil.Bezeichnung));
                    }
                }
            }

            // The totals use Jahr 0, Monat 0 and the label Summe, so they form their own triple.
            // They are summed from the rounded absolute values, before the percentage pass runs.
            if (ppk.GesamtSummeZeigen)
            {
                pepPlanControlling ppcIstSumme = new pepPlanControlling();
                pepPlanControlling ppcPlanSumme = new pepPlanControlling();
                pepPlanControlling ppcKostSumme = new pepPlanControlling();
                ppcIstSumme.Filiale = "Summe";
                ppcPlanSumme.Filiale = "Summe";
                ppcKostSumme.Filiale = "Summe";
                ppcIstSumme.Jahr = 0;
                ppcPlanSumme.Jahr = 0;
                ppcKostSumme.Jahr = 0;
                ppcIstSumme.Monat = 0;
                ppcPlanSumme.Monat = 0;
                ppcKostSumme.Monat = 0;

                foreach (pepPlanControlling ppc in f1)
                {
                    ppcIstSumme.UmsatzIst += ppc.UmsatzIst;
                    ppcPlanSumme.UmsatzPlan += ppc.UmsatzPlan;
                    ppcKostSumme.KostenHauptstatus += ppc.KostenHauptstatus;
                    ppcKostSumme.KostenSonstige += ppc.KostenSonstige;
                }

                // The actual-revenue total must come last, so that the plan and cost totals can
                // still read its absolute value in the percentage pass.
                f1.Add(ppcPlanSumme);
                f1.Add(ppcKostSumme);
                f1.Add(ppcIstSumme);
            }

            // Each row is rescaled against the actual revenue with the same year, month and label;
            // for example, actual 20000, plan 18000 and main-status costs 5000 become 100, 90 and
            // 25. The actual row is listed after its cost and plan rows, so it becomes 100 only
            // after they have used its absolute value; reordering the rows would corrupt the
            // ratios.
            if (ppk.InProzentVomIst)
            {
                int hundert = 100;

                foreach (pepPlanControlling ppc in f1)
                {
                    if (ppc.UmsatzIst > 0)
                    {
                        ppc.UmsatzIst = hundert;
                    }
                    else
                    {
                        // This finds the actual-revenue row of the same group. If that group's
                        // actual revenue is 0, no row is found and all of this row's values are
                        // set to 0.
                        pepPlanControlling ppcIst = f1.FirstOrDefault(x => ReferenceEquals(x, ppc) == false && x.Jahr == ppc.Jahr && x.Monat == ppc.Monat && x.Filiale == ppc.Filiale && x.UmsatzIst > 0);

                        if (ppcIst != null)
                        {
                            if (ppc.UmsatzPlan > 0)
                            {
                                ppc.UmsatzPlan = Math.Round(ppc.UmsatzPlan / ppcIst.UmsatzIst * hundert, 0, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                ppc.KostenHauptstatus = Math.Round(ppc.KostenHauptstatus / ppcIst.UmsatzIst * hundert, 0, MidpointRounding.AwayFromZero);
                                ppc.KostenSonstige = Math.Round(ppc.KostenSonstige / ppcIst.UmsatzIst * hundert, 0, MidpointRounding.AwayFromZero);
                            }
                        }
                        else
                        {
                            ppc.UmsatzPlan = 0;
                            ppc.UmsatzIst = 0;
                            ppc.KostenHauptstatus = 0;
                            ppc.KostenSonstige = 0;
                        }
                    }
                }
            }

            // dbQuelle must match the data set name in ReportPlanControlling.rdlc.
            ReportViewerHelper.UpdateReportViewerSource(_rv, "dbQuelle", f1, "Personaleinsatzplaner.Presentation.Reports.ReportPlanControlling.rdlc", GetBezeichnung());
        }
        /// <summary>
        /// Returns the cost, plan and actual rows in that order, which the percentage pass relies
        /// on. Costs are divided by the presence factor, and all values are rounded to whole units
        /// away from zero; for example, costs of 1500 with factor 1.2 give 1250, and 1234.5 with
        /// factor 1 gives 1235. A factor of 0 throws DivideByZeroException.
        /// </summary>
        private static List<pepPlanControlling> createPlanControllingDreierEinheit(decimal anwFaktor, Month monat, decimal kostenHaupt, decimal kostenSonst, decimal umsatzIst, decimal umsatzPlan, string FilBezeichnung)
        {
            return new List<pepPlanControlling>
            {
                new pepPlanControlling
                {
                    Jahr = monat.StartOfMonth.Year,
                    Monat = monat.StartOfMonth.Month,
                    Filiale = FilBezeichnung,
                    KostenHauptstatus = Math.Round(kostenHaupt / anwFaktor, 0, MidpointRounding.AwayFromZero),
                    KostenSonstige = Math.Round(kostenSonst / anwFaktor, 0, MidpointRounding.AwayFromZero),
                },
                new pepPlanControlling
                {
                    Jahr = monat.StartOfMonth.Year,
                    Monat = monat.StartOfMonth.Month,
                    Filiale = FilBezeichnung,
                    UmsatzPlan = Math.Round(umsatzPlan,0,MidpointRounding.AwayFromZero),
                },
                new pepPlanControlling
                {
                    Jahr = monat.StartOfMonth.Year,
                    Monat = monat.StartOfMonth.Month,
                    Filiale = FilBezeichnung,
                    UmsatzIst = Math.Round(umsatzIst,0,MidpointRounding.AwayFromZero),
                },
            };
        }
        #region IAuswertung
        public string GetBeschreibung()
        {
            return "Umsatz Soll-/Ist Vergleich + Ma Kosten in % (überholte Auswertung. Besser: TLEB und Budget-Check)";
        }
        public string GetBezeichnung()
        {
            return "(Plankontrolle)";
        }
        public IParameterValidierung GetParameter()
        {
            return parameterPlankontrolle;
        }
        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.SetVisibleRoots(false, false, false, true, false, false, false);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
        }
        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungSehrSensibelEinsehen;
        }
        /// <summary>
        /// An empty selection makes ReportViewerBefuellen fall back to all active branches.
        /// </summary>
        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            parameterPlankontrolle.Filialen = controllStammdatenTree1.getCheckedFilialen();
        }
        #endregion

        /// <summary>
        /// By default the range runs from 1 January to the last day of the previous month, so in
        /// March the stop date is the end of February. In January the stop date becomes 31 January
        /// instead, which keeps both dates in the same year as isValid requires.
        /// </summary>
        public Plankontrolle()
        {
            parameterPlankontrolle = new ParameterPlankontrolle
            {
                DatumStart = new DateTime(DateTime.Now.Year, 1, 1),
                DatumStop = new DateTime(DateTime.Now.Year, DateTime.Now.Month == 1 ? 2 : DateTime.Now.Month, 1).AddDays(-1),
                Filialen = new List<BOFiliale>(),
                InProzentVomIst = true,
                FilialenZusammenzaehlen = true,
                GesamtSummeZeigen = true,
                Anwesenheitsfaktor = Program.ConfigServer.BenchmarkAnwensenheitsFaktor,
                Datasource = Program.Stamm
            };
        }
    }
}
