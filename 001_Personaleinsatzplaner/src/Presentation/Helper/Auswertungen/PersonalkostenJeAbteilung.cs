/*
 * Builds a monthly personnel-cost report per department from scheduled hours, covering the
 * selected year and the year before. ReportViewerBefuellen loads hourly and daily schedule entries
 * and, in attendance-factor mode, may propose a measured factor. It then walks each year, each
 * employee and each month up to the chosen month, producing Mitarbeiterkosten rows that are bound
 * to an RDLC report. The parameter object created in the constructor is shared state: the tree
 * methods read and write its department list, GetParameter hands it out for editing, and a report
 * run may overwrite its attendance factor.
 */
using Cliver;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Enums = Tools.Enums;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    /// <summary>
    /// Personalkosten laut Einteilung.
    /// </summary>
    public class PersonalkostenJeAbteilung : IAuswertung
    {
        public void ReportViewerBefuellen(ReportViewer _rv)
        {
            // This is the same instance as the field, so the department fallback and an accepted
            // attendance factor below stay in effect for later runs.
            MitarbeiterkostenParameter parameter = parameterMitarbeiterkosten;

            // An empty selection means all departments, and that full list is written back into
            // the parameter.
            if (parameter.Abteilungen.Count == 0)
            {
                parameter.Abteilungen = Program.Stamm.Abteilungen.Values.ToList();
            }

            // Maps each processed year to the employees skipped because their yearly cost was not
            // positive; it is reported after the report is bound.
            var mitarbeiterOhneKostenujeJahr = new Dictionary<int, List<BOMitarbeiter>>();

            List<Mitarbeiterkosten> liste = new List<Mitarbeiterkosten>();

            // The window covers both whole years at once: January 1 of the previous year through
            // December 31 of the chosen year.
            DateTime vonMinJahrMinusEins = new DateTime(parameter.Jahr - 1, 1, 1);
            DateTime bisMaxJahr = new DateTime(parameter.Jahr, 12, 31);

            // Hourly entries read cost from a property and daily entries from a method. Both lists
            // keep only statuses that are working time or whose hours count, so non-working time
            // enters only through the latter.
            var mitarbeiterkostenVorher = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDate<BOEinteilungMitarbeiterStunde>(vonMinJahrMinusEins, bisMaxJahr)).Values
                .Where(x => x.Status.Leistungszeit || x.Status.StundenWerdenAngerechnet).ToList();
            var mitarbeiterkostenNachher = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDate<BOEinteilungMitarbeiterTag>(vonMinJahrMinusEins, bisMaxJahr)).Values
                .Where(x => x.Status.Leistungszeit || x.Status.StundenWerdenAngerechnet).ToList();




            // The measured factor spans both years and all employees, regardless of the department
            // selection. Example: a total of 10000 with 1500 non-working cost gives 1 - 0.15 =
            // 0.85. The user is asked only if this differs from the configured value by at least
            // 0.001, and a zero total skips the check entirely.
            if (parameterMitarbeiterkosten.Verteilmodus == MitarbeiterkostenParameterNLModus.Anwesenheitsfaktor)
            {
                var gesamtKosten = mitarbeiterkostenVorher.Sum(x => x.StundenWertKosten) +
                mitarbeiterkostenNachher.Sum(x => x.GetStundenWertKosten());

                var nlKosten = mitarbeiterkostenVorher.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.StundenWertKosten) +
                               mitarbeiterkostenNachher.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.GetStundenWertKosten());

                if (gesamtKosten > 0)
                {
                    decimal anwesenheitsFaktor = 1 - (nlKosten / gesamtKosten);
                    if (Math.Abs(anwesenheitsFaktor - parameter.Anwesenheitsfaktor) >= 0.001m)
                    {
                        DialogResult answer = MessageBox.Show($"Zwischen {vonMinJahrMinusEins:d} und {bisMaxJahr:d} wurde ein Anwesenheitsfaktor von {anwesenheitsFaktor:0.####} ermittelt. Wollen Sie diesen Faktor verwenden, anstatt {parameter.Anwesenheitsfaktor:0.####}?"
                                    , "Vorschlag Anwesenheitsfaktor", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                        if (answer == DialogResult.Yes)
                        {
                            parameter.Anwesenheitsfaktor = anwesenheitsFaktor;
                        }
                    }
                }
            }

            // Runs exactly twice, for the previous year and then the chosen year.
            for (int curJahr = parameter.Jahr - 1; curJahr <= parameter.Jahr; curJahr++)
            {
                var mitarbeiterOhneKosten = new List<BOMitarbeiter>();
                mitarbeiterOhneKostenujeJahr.Add(curJahr, mitarbeiterOhneKosten);

                var mitarbeiterkostenVorherJahr = mitarbeiterkostenVorher.Where(x => x.Datum.Year == curJahr);
                var mitarbeiterkostenNachherJahr = mitarbeiterkostenNachher.Where(x => x.Datum.Year == curJahr);

                // Employees with any entry in this year, from either source; Distinct relies on
                // the equality of BOMitarbeiter.
                var mitarbeiter = mitarbeiterkostenVorherJahr.Select(x => x.Mitarbeiter).Concat(mitarbeiterkostenNachherJahr.Select(x => x.Mitarbeiter)).Distinct();
                // Indexing a lookup with a missing key yields an empty sequence, so an employee
                // who appears in only one source still gets valid, empty sums.
                var mitarbeiterkostenVorherLookup = mitarbeiterkostenVorherJahr.ToLookup(x => x.Mitarbeiter);
                var mitarbeiterkostenNachherLookup = mitarbeiterkostenNachherJahr.ToLookup(x => x.Mitarbeiter);

                foreach (BOMitarbeiter ma in mitarbeiter)
                {
                    var mavorher = mitarbeiterkostenVorherLookup[ma];
                    var manachher = mitarbeiterkostenNachherLookup[ma];

                    decimal gesamtKosten = mavorher.Sum(x => x.StundenWertKosten) +
                                           manachher.Sum(x => x.GetStundenWertKosten());
                    // A total of zero or less skips the employee, which also keeps the division
                    // for nlanteil below from dividing by zero.
                    if (gesamtKosten <= 0)
                    {
                        mitarbeiterOhneKosten.Add(ma);
                        continue;
                    }

                    // Non-working share over this employee's whole year, not just the months
                    // reported. Example: 2000 non-working out of 10000 gives 0.2.
                    decimal nlanteil = (mavorher.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.StundenWertKosten) +
                                        manachher.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.GetStundenWertKosten())) / gesamtKosten;

                    for (int monat = 1; monat <= 12; monat++)
                    {
                        // The month cutoff applies to both years, so the previous year is also
                        // reported only up to the same month.
                        if (monat > parameter.Monat)
                        {
                            break;
                        }

                        var mavorherMonat = mavorher.Where(x => x.Datum.Month == monat);
                        var manachherMonat = manachher.Where(x => x.Datum.Month == monat);

                        // Non-working cost is booked to the employee's home department in 1:1
                        // mode. It is also booked there in any mode when the employee had only
                        // non-working cost (nlanteil 1), because there is no working time to
                        // spread it over.
                        if (parameter.Verteilmodus == MitarbeiterkostenParameterNLModus.JeMitarbeiterNachPlan || nlanteil == 1)
                        {
                            if (parameter.Abteilungen.Contains(ma.Abteilung))
                            {
                                // Rounded to cents with midpoint values away from zero, e.g.
                                // 12.345 becomes 12.35.
                                decimal abteilungsrechnung = Math.Round(mavorherMonat.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.StundenWertKosten) +
                                             manachherMonat.Where(x => x.Status.NichtLeistungszeit).Sum(x => x.GetStundenWertKosten()), 2, MidpointRounding.AwayFromZero);

                                liste.Add(new Mitarbeiterkosten
                                {
                                    Abteilung = ma.Abteilung.Bezeichnung,
                                    Filiale = ma.ParentFiliale.Bezeichnung,
                                    Mitarbeiter = ma.Bezeichnung,
                                    Jahr = curJahr,
                                    Monat = monat,
                                    Kosten = abteilungsrechnung,
                                });
                            }
                        }

                        // Working time comes only from the hourly entries and is grouped by the
                        // department on each entry. That department can differ from the employee's
                        // home department, so one employee may produce rows in several
                        // departments.
                        var leistungszeitLookup = mavorherMonat.Where(x => x.Status.Leistungszeit).GroupBy(x => x.Abteilung);
                        foreach (var leistungszeit in leistungszeitLookup.ToList())
                        {

                            if (parameter.Abteilungen.Contains(leistungszeit.Key))
                            {
                                // Rounding happens before any scaling below, so scaled amounts may
                                // carry more than two decimals.
                                decimal abteilungsrechnung = Math.Round(leistungszeit.Sum(x => x.StundenWertKosten), 2, MidpointRounding.AwayFromZero);

                                if (parameter.Verteilmodus == MitarbeiterkostenParameterNLModus.JeMitarbeiterUmgelegtAufLeistungszeit)
                                {
                                    // Spreads the employee's planned non-working share over
                                    // working time. Example: 800 working-time cost with nlanteil
                                    // 0.2 becomes 800 / 0.8 = 1000. With nlanteil 1 the
                                    // non-working cost was already booked in the other branch,
                                    // so the row is skipped.
                                    if (nlanteil == 1)
                                    {
                                        continue;
                                    }
                                    abteilungsrechnung = abteilungsrechnung / (1 - nlanteil);
                                }
                                else if (parameter.Verteilmodus == MitarbeiterkostenParameterNLModus.Anwesenheitsfaktor)
                                {
                                    // Example: 500 working-time cost with factor 0.8 becomes 625.
                                    // In 1:1 mode neither branch applies and the cost stays
                                    // unscaled.
                                    abteilungsrechnung = abteilungsrechnung / parameter.Anwesenheitsfaktor;
                                }

                                liste.Add(new Mitarbeiterkosten
                                {
                                    Abteilung = leistungszeit.Key.Bezeichnung,
                                    Filiale = leistungszeit.Key.Filiale.Bezeichnung,
                                    Mitarbeiter = ma.Bezeichnung,
                                    Jahr = curJahr,
                                    Monat = monat,
                                    Kosten = abteilungsrechnung,
                                });
                            }
                        }

                    }
                }
            }


            // Binds the rows to the data source named dbQuelle of the embedded report resource,
            // titled with GetBezeichnung.
            ReportViewerHelper.UpdateReportViewerSource(
                _rv,
                "dbQuelle",
                liste,
                "Personaleinsatzplaner.Presentation.Reports.Mitarbeiterkosten.rdlc",
                GetBezeichnung());

            // Flattens the skipped employees into year and name pairs. The later Distinct on the
            // formatted text merges employees with equal names in the same year.
            var maelfd = mitarbeiterOhneKostenujeJahr.SelectMany(x => x.Value.Select(y => new { Jahr = x.Key, Ma = y.Bezeichnung }));
            if (maelfd.Count() > 0)
            {
                Cliver.Message.Inform($"Folgende Mitarbeiter wurden übersprungen weil Gesamtkosten laut eingeteilten Stunden <= 0\n" +
                    $"Überprüfen Sie die Arbeitsvereinbarungen, ob Stundenlöhne hinterlegt sind bei:\n" +
                    $"{String.Join("\n", maelfd.Select(x => $"{x.Ma} in {x.Jahr}").Distinct().ToArray())}");
            }

        }

        public string GetBeschreibung()
        {
            return "Mitarbeiter Kosten nach Abteilung";
        }

        public string GetBezeichnung()
        {
            return "Personalkosten";
        }

        /// <summary>
        /// The single parameter instance, created in the constructor and shared by every method of
        /// this class.
        /// </summary>
        private MitarbeiterkostenParameter parameterMitarbeiterkosten;
        /// <summary>
        /// Returns the instance itself, so edits made by the caller change what the next report run
        /// uses.
        /// </summary>
        public IParameterValidierung GetParameter()
        {
            return parameterMitarbeiterkosten;
        }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            // Inactive entries are shown as well, so departments that are no longer active can
            // still be chosen for past years.
            controllStammdatenTree1.ShowNurAktive = false;
            controllStammdatenTree1.SetVisibleRoots(false, false, true, true, false, false, false);
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            // Checks in the tree the departments currently stored in the parameter, including the
            // full list after an empty selection was expanded during a run.
            controllStammdatenTree1.setCheckedObjekte(parameterMitarbeiterkosten.Abteilungen);
        }

        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungSehrSensibelEinsehen;
        }



        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            // Replaces the department list with the checked departments; if none are checked, the
            // next run again falls back to all departments.
            parameterMitarbeiterkosten.Abteilungen = controllStammdatenTree1.getCheckedAbteilungen();
        }

        /// <summary>
        /// Defaults to the previous month, so a run in January proposes December of the year
        /// before. The attendance factor comes from the server configuration, and the empty
        /// department list means all departments.
        /// </summary>
        public PersonalkostenJeAbteilung()
        {
            MitarbeiterkostenParameter newObject = new MitarbeiterkostenParameter();
            newObject.Jahr = DateTime.Now.AddMonths(-1).Year;
            newObject.Monat = DateTime.Now.AddMonths(-1).Month;
            newObject.Verteilmodus = MitarbeiterkostenParameterNLModus.Anwesenheitsfaktor;
            newObject.Anwesenheitsfaktor = Program.ConfigServer.BenchmarkAnwensenheitsFaktor;
            newObject.Abteilungen = new List<BOAbteilung>();
            parameterMitarbeiterkosten = newObject;
        }

        /// <summary>
        /// Category, Description and DisplayName shape how the properties appear when edited.
        /// Abteilungen is hidden there because it is set through the department tree instead.
        /// </summary>
        public class MitarbeiterkostenParameter : IParameterValidierung
        {
            [Category("Wann")]
            [Description("Stunden laut Einteilung werden mit den Stundenkosten laut jeweiliger Arbeitsvereinbarung multipliziert. Kosten für Nichtleistung werden auf Leistungszeiten umgelegt (Kosten für Urlaub, Feiertage und Krankenstände werden damit über das Jahr verteilt)")]
            public int Jahr { get; set; }

            [Category("Wann")]
            public int Monat { get; set; }

            [Category("Nichtleistung")]
            [Description("Anwesenheitsfaktor = Eingeplante Nichtleistungszeit wird ignoriert, es wird pauschaler Anwesenheitsfaktor verwendet.\n1:1 laut Einteilung = Eingeplante Nichtleistung zählt da wo sie eingeplant wurde.\nUmlegen auf Leistungszeit = Eingeplante Nichtleistungen je Mitarbeiter werden auf Leistungszeiten umgelegt.\nEmpfehlung: Für Abgeschlossene Jahre: Umlegen auf Leistungszeit; Für das aktive Jahr: Anwesenheitsfaktor")]
            [DisplayName("Berechnung")]
            public MitarbeiterkostenParameterNLModus Verteilmodus { get; set; }

            [Category("Nichtleistung")]
            public decimal Anwesenheitsfaktor { get; set; }

            [Browsable(false)]
            public List<BOAbteilung> Abteilungen { get; set; }

            /// <summary>
            /// Returns the first failing message, or an empty string when both checks pass.
            /// </summary>
            public string isValid()
            {
                if (!Monat.IsBetweenII(1, 12))
                {
                    return "Achtung, bitte geben Sie bei Monat eine Zahl zwischen 1 und 12 ein.";
                }
                // The year must lie from 2000 up to the year of the supported maximum date.
                if (!Jahr.IsBetweenII(2000, statischeVariablen.SUPPORTED_DATETIME_MAX.Year))
                {
                    return "Achtung, bitte geben Sie eine gültige Jahreszahl ein.";
                }
                return "";
            }
        }

        /// <summary>
        /// One report row per employee, department, year and month and source. The same combination
        /// can occur twice, once for non-working cost and once for working time.
        /// </summary>
        public class Mitarbeiterkosten
        {
            public int Jahr { get; set; }
            public int Monat { get; set; }
            public string Filiale { get; set; }
            public string Abteilung { get; set; }
            public string Mitarbeiter { get; set; }
            public decimal Kosten { get; set; }
        }

        /// <summary>
        /// The type converter shows the names from EnumConstantDisplayName instead of the raw
        /// constant names.
        /// </summary>
        [TypeConverter(typeof(Enums.EnumTypeConverter))]
        public enum MitarbeiterkostenParameterNLModus
        {
            [Enums.EnumConstantDisplayName("Anwesenheitsfaktor")]
            Anwesenheitsfaktor,
            [Enums.EnumConstantDisplayName("1:1 laut Einteilung")]
            JeMitarbeiterNachPlan,
            [Enums.EnumConstantDisplayName("Umlegen auf Leistungszeit")]
            JeMitarbeiterUmgelegtAufLeistungszeit,

        }
    }
}
