/*
 * Builds the "Personal-Bedarf-Plan" report, which compares staffing for selected departments over
 * a month-aligned period. The nested parameter object holds the user's settings, and the
 * tree-control methods copy the department selection between that object and the stammdaten tree.
 * isValid can replace or narrow that department list. ReportViewerBefuellen then passes the
 * current parameters to AbteilungsBesetzungFuerPBP and binds its Ergebnis, along with the five
 * show flags, to the AbteilungsBesetzung.rdlc report.
 */
using Personaleinsatzplaner.Berechnungen;
using Tools.Enums;
using Tools.UITypeEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static System.DateTime;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public class PersonalBedarfsPlan2 : IAuswertung
    {
        #region Parameter (incl. GUI)

        /// <summary>
        /// Stellt die für die Auswertung vom Anwender / Auftraggeber einzustellenden Parameter zur Verfügung
        /// </summary>
        public class ParameterPBP2 : Tools.IParameterValidierung
        {
            public ParameterPBP2()
            {
                AnwesenheitsFaktor = Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
                // This assignment goes through the property rather than the field, so the setter's
                // switch also sets the initial show flags for the Stunden view.
                Perspektive = Modus.Stunden; // Bei Startvorgabe Stunden sind so aus meiner Sicht die gewünschten Detailangaben eigentlich immer aktuell
            }

            #region Visible Parameters
            [Category("Darstellung")]
            [Description("Stunden = Normalstunden\nUmsatz = Normalstunden * Anwesenheitsfaktor * Soll-Leistung")]
            public Modus Perspektive
            {
                get => perspektive;
                set
                {
                    perspektive = value;
                    // Each mode sets all five flags. Stunden turns on Normalstunden only, Umsatz
                    // turns on UmsatzBeiSollLeistung and Planzeile, and Kosten turns on Kosten
                    // only. UmsatzBeiIstLeistung is false in all three cases.
                    switch (perspektive)
                    {
                        case Modus.Stunden:
                            Normalstunden = true;
                            UmsatzBeiIstLeistung = false;
                            UmsatzBeiSollLeistung = false;
                            Kosten = false;
                            Planzeile = false;
                            break;
                        case Modus.Umsatz:
                            Normalstunden = false;
                            UmsatzBeiSollLeistung = true;
                            UmsatzBeiIstLeistung = false;
                            Kosten = false;
                            Planzeile = true;
                            break;
                        case Modus.Kosten:
                            Normalstunden = false;
                            UmsatzBeiSollLeistung = false;
                            UmsatzBeiIstLeistung = false;
                            Kosten = true;
                            Planzeile = false;
                            break;
                    }
                }
            }

            /// <summary>
            /// These flags have private setters and are hidden from the property grid, so only the
            /// Perspektive setter changes them. They reach the report as its Show* parameters.
            /// </summary>
            [Category("Anzeigen")]
            [TypeConverter(typeof(BooleanconverterDE))]
            [Browsable(false)]
            public bool Normalstunden { get; private set; }

            [Category("Anzeigen")]
            [TypeConverter(typeof(BooleanconverterDE))]
            [Browsable(false)]
            public bool Kosten { get; private set; }

            [Category("Anzeigen")]
            [TypeConverter(typeof(BooleanconverterDE))]
            [DisplayName("Umsatz bei Ist-Leistung")]
            [Browsable(false)]
            public bool UmsatzBeiIstLeistung { get; private set; }

            [Category("Anzeigen")]
            [TypeConverter(typeof(BooleanconverterDE))]
            [DisplayName("Umsatz bei Soll-Leistung")]
            [Browsable(false)]
            public bool UmsatzBeiSollLeistung { get; private set; }

            [Category("Anzeigen")]
            [TypeConverter(typeof(BooleanconverterDE))]
            [Browsable(false)]
            public bool Planzeile { get; private set; }



            DateTime start;

            [Category("Wann")]
            [Description("Wählen Sie am besten 12 Monate aus, für die bereits ein Stundenbudget erstellt wurde.")]
            public DateTime Start
            {
                get => start;
                // Start is moved to the first of its month. For example, 17 March 2024 is stored
                // as 1 March 2024.
                set => start = new DateTime(value.Year, value.Month, 1);
            }



            DateTime stop;

            [Category("Wann")]
            [Description("Wählen Sie am besten 12 Monate aus, für die bereits ein Stundenbudget erstellt wurde.")]
            public DateTime Stop
            {
                get => stop;
                // Stop is moved to the last day of its month by going to the first, adding a month
                // and subtracting a day. For example, 17 Feb 2024 becomes 1 Feb, then 1 Mar, then
                // 29 Feb 2024, so leap years are handled.
                set => stop = new DateTime(value.Year, value.Month, 1).AddMonths(1).AddDays(-1);
            }
            #endregion

            #region Invisible Parameters
            /// <summary>
            /// This field stays 0 until the constructor assigns the benchmark factor through the
            /// validating setter.
            /// </summary>
            decimal anwesenheitsFaktor;

            [Browsable(false)]
            public DatenZentrum Datasource { get; set; }

            [Browsable(false)]
            public List<BOAbteilung> Abteilungen { get; set; }
            #endregion


            [Description("Bei benötigten 80 Arbeitsstunden müssen Mitarbeiter für ca. 100 Arbeitsstunden angestellt werden. Der Anwesenheits Faktor berücksichtigt Überstundenzuschläge, Feiertage, Urlaub, Krankenstände etc.\n" +
                "Standard: 0,8")]
            [DisplayName("Anwesenheits Faktor")]
            [Category("Eigenschaften")]
            public decimal AnwesenheitsFaktor
            {
                get => anwesenheitsFaktor;
                set
                {
                    // A value that fails IsBetweenEI(0, 1) is dropped without any message, and the
                    // previous factor stays in place.
                    if (value.IsBetweenEI(0, 1))
                        anwesenheitsFaktor = value;
                }
            }

            [TypeConverter(typeof(EnumTypeConverter))]
            public enum Modus
            {
                Stunden,
                Umsatz,
                [EnumConstantDisplayName("Kosten (Beta)")]
                Kosten,
            }

            private Modus perspektive;

            public string isValid()
            {
                // isValid changes the parameters instead of only checking them. An empty selection
                // is replaced by every active department whose branch is also active.
                if (Abteilungen.Count == 0) // leer ist ungültig
                {
                    Abteilungen = Program.Stamm.Abteilungen.Values.Where(x => x.Filiale.Aktiv && x.Aktiv).ToList();
                }

                // This filter also runs after the fill above, so in Umsatz mode even the default
                // list keeps only departments with a positive revenue share. Every path returns an
                // empty string.
                if (Perspektive == Modus.Umsatz) // Nur Abteilungen auswerten, die einen Umsatzanteil > 0 haben
                {
                    Abteilungen = Abteilungen.Where(x => x.UmsatzFilialeAnteilFaktor > 0).ToList();
                }

                return "";
            }
        }

        /// <summary>
        /// Die von der Auswertung benötigten Parameter
        /// </summary>
        private ParameterPBP2 parameterPBP2;

        /// <summary>
        /// Stellt die Eingabe-Parameter für die Auswertung zur Verfügung. Bedienung dann mittels
        /// Application <see cref="Program"/> beim Aufruf von Auswertung <see cref="_frmAuswertungen"/>
        /// </summary>
        /// <returns></returns>
        public Tools.IParameterValidierung GetParameter()
        {
            // The same instance is returned on each call, so edits made in the parameter UI are
            // the values ReportViewerBefuellen later reads.
            return parameterPBP2;
        }
        #endregion
        #region Report

        public void ReportViewerBefuellen(Microsoft.Reporting.WinForms.ReportViewer _reportViewer)
        {
            ParameterPBP2 _ben = parameterPBP2;

            // This flag is fixed to true and goes to the calculation unchanged.
            bool _berechneMitSOLL = true; // Sonst nur macht sonst keinen Sinn -> "Die SOLL-Stunden werden generell nicht umgerechnet." erg. 22.08.2022

            // Abteilungen is turned into a HashSet here, so a department that appears twice in the
            // selection is counted once.
            Berechnungen.AbteilungsBesetzungFuerPBP absBes = new Berechnungen.AbteilungsBesetzungFuerPBP(
                _ben.Start, _ben.Stop,
                _ben.Abteilungen.ToHashSet(),
                _ben.Datasource,
                _ben.AnwesenheitsFaktor,
                _ben.Perspektive,
                _berechneMitSOLL);

            // The flags are passed as the strings produced by bool.ToString, namely "True" or
            // "False".
            ReportViewerHelper.UpdateReportViewerSource(_reportViewer,
                 "DataSet1",
                absBes.Ergebnis,
                @"Personaleinsatzplaner.Presentation.Reports.AbteilungsBesetzung.rdlc",
                new List<Microsoft.Reporting.WinForms.ReportParameter>() 
                { 
                    new Microsoft.Reporting.WinForms.ReportParameter("ShowNormalstunden", _ben.Normalstunden.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("ShowKosten", _ben.Kosten.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("ShowUmsatzNachIst", _ben.UmsatzBeiIstLeistung.ToString()), 
                    new Microsoft.Reporting.WinForms.ReportParameter("ShowUmsatzNachSoll", _ben.UmsatzBeiSollLeistung.ToString()), 
                    new Microsoft.Reporting.WinForms.ReportParameter("ShowPlanzeile", _ben.Planzeile.ToString()) 
                }, GetBezeichnung());
        }

        #endregion


        #region Registrierung_am_SpLa

        public override string ToString()
        {
            return GetBezeichnung();
        }

        /// <summary>
        /// Erläuterung wofür die Auswertung verwendet wird
        /// </summary>
        /// <returns></returns>
        public string GetBeschreibung()
        {
            return "Personal-Bedarfs-Planung (Normalstunden mit Stundenplan und Umsatzkapazität mit Umsatzplan vergleichen)";
        }

        /// <summary>
        /// Titel der Auswertung im SpLa
        /// </summary>
        /// <returns></returns>
        public string GetBezeichnung()
        {
            return "Personal-Bedarf-Plan";
        }

        public PersonalBedarfsPlan2()
        {
            // Defaults cover twelve months from the current month. For example, on 10 May 2024
            // Start becomes 1 May 2024, and Stop is computed as 30 Apr 2025 and kept as 30 Apr
            // 2025 by the Stop setter. The default departments need only to be active with a
            // positive revenue share, with no branch check, unlike the fill in isValid.
            parameterPBP2 = new ParameterPBP2
            {
                Start = DateTime.Now.GetMonth().StartOfMonth,
                Stop = DateTime.Now.GetMonth().StartOfMonth.AddYears(1).AddDays(-1),
                Abteilungen = Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv && x.UmsatzFilialeAnteilFaktor > 0).ToList(),
                Datasource = Program.Stamm
            };
        }

        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            // This replaces the whole department list with the departments checked in the tree. A
            // selection with nothing checked is later widened by isValid.
            parameterPBP2.Abteilungen = controllStammdatenTree1.getCheckedAbteilungen().ToList();
        }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            // Only the third and fourth root groups are shown, in contrast to PersonalBedarfsPlan,
            // which hides all seven.
            controllStammdatenTree1.SetVisibleRoots(false, false, true, true, false, false, false);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            // This checks the current parameter departments in the tree, so a reopened dialog
            // shows the previous or default selection.
            controllStammdatenTree1.setCheckedObjekte(parameterPBP2.Abteilungen);
        }

        public Berechtigungstypen GetBerechtigungstyp()
        {
            // The report requires the AuswertungSehrSensibelEinsehen permission, the same one
            // PersonalBedarfsPlan uses.
            return Berechtigungstypen.AuswertungSehrSensibelEinsehen;
        }
        #endregion
    }
}
