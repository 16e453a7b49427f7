/*
 * Builds a per-employee, per-month sales performance report and hands it to a WinForms
 * ReportViewer as a four-field matrix analysis. A nested parameter object holds the period, the
 * selected employees and statuses, the benchmarks and the axis choices. The constructor fills it
 * with defaults, the master data tree methods read and write its lists, and isValid checks and
 * filters it before ReportViewerBefuellen reads it. The report method loads hour, day and revenue
 * entries once for the whole period and slices them by month, branch and employee into rows,
 * optionally adding sum rows. It then derives axis ranges from those rows and passes everything as
 * the report data source and parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen {
    public class MitarbeiterLeistung : IAuswertung {

        /// <summary>
        /// Edited in a property grid, where the attributes set category, display name and
        /// visibility; Mitarbeiter and Statusse are hidden there and come from the master data tree
        /// instead.
        /// </summary>
        public class ParameterLeistungsentwicklungsblatt : Tools.IParameterValidierung {
            #region auszuwertende Stammdaten
            [System.ComponentModel.Browsable(false)]
            public DatenZentrum Datasource { get; set; }

            [System.ComponentModel.Category("Zeitraum")]
            [System.ComponentModel.DisplayName("Start")]
            public DateTime DatumStart { get; set; }

            [System.ComponentModel.Category("Zeitraum")]
            [System.ComponentModel.DisplayName("Stop")]
            public DateTime DatumStop { get; set; }

            [System.ComponentModel.Browsable(false)]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            [System.ComponentModel.Browsable(false)]
            public List<BOEinteilungStatus> Statusse { get; set; }

            /// <summary>
            /// When true, each month gets one sum row per branch plus an overall sum row after the
            /// employee rows.
            /// </summary>
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            public bool Summieren { get; set; }

            [System.ComponentModel.Category("Wer")]
            [System.ComponentModel.DisplayName("Soll-Leistung erforderlich")]
            [System.ComponentModel.Description("Nur Mitarbeiter zeigen, die eine Soll-Leistung bei Arbeitsvereinbarung hinterlegt haben.")]
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            public bool SollLeistungErforderlich { get; set; }

            /// <summary>
            /// Copied into every row as TeileJeBonSoll; in Bonteile mode the report raises it to
            /// the computed lower Y limit before passing it as SchwellwertTeileJeBon.
            /// </summary>
            [System.ComponentModel.Category("Benchmark")]
            [System.ComponentModel.DisplayName("Teile/Bon")]
            [System.ComponentModel.Description("Soll-Teile je Bon imt Durchschnitt")]
            public decimal TeileProBonSoll { get; set; }

            /// <summary>
            /// In StundenleistungIst mode this benchmark widens the X range so the threshold line
            /// always lies inside the axis.
            /// </summary>
            [System.ComponentModel.Category("Benchmark")]
            [System.ComponentModel.DisplayName("Umsatz/Stunde")]
            [System.ComponentModel.Description("Soll-Umsatz je Stunde im Durchschnitt")]
            public int UmsatzProStundeSoll { get; set; }

            [System.ComponentModel.Category("4 Felder Matrix")]
            public xAchseTyp XAchse { get; set; }
            /// <summary>
            /// StundenleistungIst bases the X range on actual revenue per hour; the other value
            /// bases it on the per-row target per hour (StundenleistungSoll).
            /// </summary>
            public enum xAchseTyp { StundenleistungIst, StundenleistungPraemie }

            [System.ComponentModel.Category("4 Felder Matrix")]
            [System.ComponentModel.DisplayName("Anonymisiert")]
            [System.ComponentModel.TypeConverter(typeof(Tools.UITypeEditors.BooleanconverterDE))]
            public bool vierFelderShowAnonym { get; set; }

            /// <summary>
            /// Starts as Bonteile, the first enum value, until the setter accepts something else.
            /// </summary>
            private yAchseTyp yAchse;

            [System.ComponentModel.Category("4 Felder Matrix")]
            [System.ComponentModel.Description("Stundenlohn: Stundenwert*Stunden*Anwesenheitsfaktor (siehe Extras->Einstellungen). Achtung: Diese Berechnung macht nur Sinn, wenn beim Status nur Leistungsstunden ausgewählt werden.")]
            public yAchseTyp YAchse {
                get {
                    return yAchse;
                }
                // Bonteile is always accepted, but Stundenlohn only when the current user holds
                // AuswertungSehrSensibelEinsehen; otherwise the assignment is silently ignored and
                // the previous value stays.
                set {
                    if (value == yAchseTyp.Bonteile)
                        yAchse = value;
                    else {
                        if (value == yAchseTyp.Stundenlohn && Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen))
                            yAchse = value;
                    }
                }
            }
            public enum yAchseTyp { Bonteile, Stundenlohn }
            #endregion

            /// <summary>
            /// Returns an empty string when the parameters are usable, otherwise a German message.
            /// The checks run in order and the first failure wins.
            /// </summary>
            public string isValid() {
                var p = this;

                if (p.DatumStart > p.DatumStop)
                    return "Zeitraum ist negativ - Stop muss größer als Start sein";

                // This filter changes Mitarbeiter as a side effect and runs before the count
                // check, so if it removes everyone the result is "Bitte Mitarbeiter auswählen".
                if (p.SollLeistungErforderlich) {
                    // Employees are compared with BOMitarbeiter's own equality; anyone the helper
                    // does not return for the chosen period counts as lacking a target.
                    var maOhneSollLeistung = p.Mitarbeiter.Except(GetMaMitSollLeistungImZeitraum(p.Mitarbeiter, p.DatumStart, p.DatumStop)).ToList();
                    if (maOhneSollLeistung.Count > 0) {
                        Cliver.Message.Inform($"Folgende Mitarbeiter werden nicht ausgewertet, da bei deren Arbeitsvereinbarung keine 'Stundenleistung Soll' hinterlegt ist:\n{string.Join("\n", maOhneSollLeistung.Select(x => x.ToStringUserReadable()).ToArray())}");
                        // The filtered list replaces the parameter's list, so the report later
                        // evaluates only the remaining employees.
                        p.Mitarbeiter = p.Mitarbeiter.Except(maOhneSollLeistung).ToList();
                    }
                }

                if (p.Mitarbeiter.Count == 0)
                    return "Bitte Mitarbeiter auswählen";

                if (p.Statusse.Count == 0)
                    return "Geben Sie mindestens einen Status an, dessen Stunden ausgewertet werden sollen.";

                // Both dates must pass IsBetweenII against the supported minimum and maximum, not
                // just their order.
                if (!p.DatumStart.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX) || !p.DatumStop.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    return "Datum ausserhalb des gültigen Bereichs";

                return string.Empty;
            }
        }

        /// <summary>
        /// Created in the constructor and shared by GetParameter, the tree methods and
        /// ReportViewerBefuellen, so changes from the property grid reach the report directly.
        /// </summary>
        ParameterLeistungsentwicklungsblatt parameterLeistungsentwicklungsblatt;

        /// <summary>
        /// One report row: either one employee in one month, or a branch or overall sum row for one
        /// month when Summieren is set.
        /// </summary>
        private class Leistungsentwicklungsblatt {
            /// <summary>
            /// Employee rows hold 1; sum rows hold the employee count of the branch or of the whole
            /// selection.
            /// </summary>
            public int AnzahlMas { get; set; }
            public string Bez { get; set; }
            /// <summary>
            /// Employee rows hold the unique eight-character abbreviation used as the matrix label;
            /// sum rows hold " Ʃ" text instead.
            /// </summary>
            public string MatrixKuerzl { get; set; }
            public int Bons { get; set; }
            public string FilialFarbe { get; set; }
            public int Jahr { get; set; }
            public decimal Lohn { get; set; }
            public int Monat { get; set; }
            public int Neukunden { get; set; }
            public decimal Praemie { get; set; }
            public decimal Monatspraemie { get; set; }
            public string PraemienBerechnung { get; set; }
            /// <summary>
            /// Revenue divided by sales hours, rounded to two places with midpoints away from zero,
            /// e.g. 1000 / 3 = 333.333 gives 333.33. Zero or negative hours return 0 instead of
            /// dividing.
            /// </summary>
            public decimal StundenleistungIST {
                get {
                    if (Verkaufsstunden <= 0)
                        return 0.00M;

                    // Kaufmännsch richtig runden
                    return Math.Round(this.Umsatz / this.Verkaufsstunden, 2, MidpointRounding.AwayFromZero);
                }
            }

            /// <summary>
            /// UmsatzSoll holds hours times target per hour, so this gives back the weighted target
            /// rate, e.g. 1200 over 8 hours gives 150.00. Zero or negative hours return 0.
            /// </summary>
            public decimal StundenleistungSoll {
                get {
                    if (Verkaufsstunden <= 0)
                        return 0.00M;

                    // Kaufmännsch richtig runden
                    return Math.Round(this.UmsatzSoll / this.Verkaufsstunden, 2, MidpointRounding.AwayFromZero);
                }
            }
            public int Teile { get; set; }
            /// <summary>
            /// Parts per receipt, rounded the same way, e.g. 7 parts on 3 receipts gives 2.33. No
            /// receipts gives 0.
            /// </summary>
            public decimal TeileJeBonIST {
                get {
                    if (this.Bons <= 0)
                        return 0.00M;

                    // Kaufmännsch richtig runden
                    return Math.Round(Convert.ToDecimal(this.Teile) / Convert.ToDecimal(Bons), 2, MidpointRounding.AwayFromZero);
                }
            }

            public decimal TeileJeBonSoll { get; set; }
            public decimal Umsatz { get; set; }
            public decimal UmsatzSoll { get; set; }
            public decimal Verkaufsstunden { get; set; }
        }


        /// <summary>
        /// Assumes isValid has already succeeded. With no employees it returns without touching the
        /// viewer.
        /// </summary>
        public void ReportViewerBefuellen(Microsoft.Reporting.WinForms.ReportViewer _rv) {
            var p = this.parameterLeistungsentwicklungsblatt;

            List<BOMitarbeiter> mitarbeiter = p.Mitarbeiter;
            List<BOEinteilungStatus> statusse = p.Statusse;
            DateTime start = p.DatumStart;
            DateTime stop = p.DatumStop;
            decimal teileProBonSoll = p.TeileProBonSoll;
            bool summieren = p.Summieren;
            ParameterLeistungsentwicklungsblatt.xAchseTyp xAchse = p.XAchse;
            ParameterLeistungsentwicklungsblatt.yAchseTyp yAchse = p.YAchse;
            DatenZentrum datasource = p.Datasource;
            int umsatzProStundeSoll = p.UmsatzProStundeSoll;
            // Chooses between a per-month bonus and one bonus over the whole period.
            // PraemienFaktor is read from the same config again at each use.
            bool praemieMonatlichConfig = Program.ConfigServer.PraemieMonatlich;
            bool vierFelderShowAnonym = p.vierFelderShowAnonym;

            if (mitarbeiter.Count == 0)
                return;

            // True when every selected employee belongs to one branch; row descriptions then start
            // with the department instead of the branch ID.
            bool eineFilialeInAuswertung = mitarbeiter.Select(x => x.ParentFiliale).Distinct().Count() == 1;

            // Indexed with [m] for every emitted row, so it must hold a key for each selected
            // employee.
            Dictionary<BOMitarbeiter, string> eindeutige8StelligeMitarbeiterkuerzel = StammdatenKuerzel.createEindeutige8StelligeKuerzel(mitarbeiter);

            List<Leistungsentwicklungsblatt> liste = new List<Leistungsentwicklungsblatt>();
            List<BOMitarbeiter> maPraemieBerechnet = new List<BOMitarbeiter>();

            // Loaded once for the whole period. Hour and day entries are filtered by status,
            // revenues only by date and employee, and each month later filters these in memory.
            IEnumerable<BOEinteilungMitarbeiterStunde> einteilungStunden = datasource.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterStunde>(start, stop, mitarbeiter, statusse)).Values;
            IEnumerable<BOEinteilungMitarbeiterTag> einteilungTage = datasource.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployeesStatusse<BOEinteilungMitarbeiterTag>(start, stop, mitarbeiter, statusse)).Values;
            IEnumerable<BOMitarbeiterumsatz> umsaetze = datasource.Mitarbeiterumsaetze.get(new FilterBetweenDateEmployees<BOMitarbeiterumsatz>(start, stop, mitarbeiter)).Values;
            // Ordered by branch, so rows come out month by month, then branch by branch, then by
            // employee name.
            IEnumerable<IGrouping<BOFiliale, BOMitarbeiter>> filialen = mitarbeiter.GroupBy(x => x.ParentFiliale).OrderBy(x => x.Key);

            //Schleife für jeden Monat im ausgewerteten Zeitraum
            for (Tools.Time.Month month = start.GetMonth(); month <= stop.GetMonth(); month = month.AddMonths(1)) {
                DateTime monthStart = month.StartOfMonth;
                if (monthStart < start)
                    monthStart = start;

                DateTime monthStop = month.StopOfMonth;
                if (monthStop > stop)
                    monthStop = stop;

                // Collects only this month's branch sum rows, which the overall sum row then adds
                // up.
                List<Leistungsentwicklungsblatt> monatsLeistungen = new List<Leistungsentwicklungsblatt>();

                // Indexing an ILookup with a missing key yields an empty sequence, so a branch or
                // employee without entries gets zero sums instead of an exception.
                var monthEStunden = einteilungStunden.Where(x => x.Datum.IsBetweenII(monthStart, monthStop)).ToLookup(x => x.Mitarbeiter.ParentFiliale);
                var monthETage = einteilungTage.Where(x => x.Datum.IsBetweenII(monthStart, monthStop)).ToLookup(x => x.Mitarbeiter.ParentFiliale);
                var monthUmsaetze = umsaetze.Where(x => x.Datum.IsBetweenII(monthStart, monthStop)).ToLookup(x => x.Mitarbeiter.ParentFiliale);

                //Schleife für jede Filiale der im Zeitraum ausgewerteten MA
                foreach (var filiale in filialen) {
                    List<Leistungsentwicklungsblatt> filialLeistungen = new List<Leistungsentwicklungsblatt>();

                    var monthEStundenMA = monthEStunden[filiale.Key].ToLookup(x => x.Mitarbeiter);
                    var monthETageMA = monthETage[filiale.Key].ToLookup(x => x.Mitarbeiter);
                    var monthUmsaetzeMA = monthUmsaetze[filiale.Key].ToLookup(x => x.Mitarbeiter);

                    //Schleife für jeden einzelnen ausgewerteten MA
                    foreach (var m in filiale.OrderBy(z => z.Bezeichnung)) {
                        var mStunden = monthEStundenMA[m];
                        var mTage = monthETageMA[m];
                        var mUmsaetze = monthUmsaetzeMA[m];

                        // Sales hours combine the hour entries with the day entries, each through
                        // its own duration accessor.
                        decimal stundenIst = mStunden.Sum(x => x.StundenDauer) + mTage.Sum(x => x.GetStundenDauer());
                        // Wage cost is summed from both entry kinds and rounded to two decimals,
                        // midpoints away from zero.
                        decimal stundenLohn = Math.Round((mStunden.Sum(x => x.StundenWertZuVollKosten) + mTage.Sum(x => x.GetStundenWertZuVollKosten())), 2, MidpointRounding.AwayFromZero);
                        // Target revenue weights each entry's hours with the per-hour minimum from
                        // its normal hours entry, e.g. 8 h and 4 h at 120 give 1440. It is stored
                        // as UmsatzSoll.
                        decimal stundenPraemie = mStunden.Sum(x => (x.StundenDauer * x.GetNormalstundeneintrag().PraemieStundenleistungMinExkl)) + mTage.Sum(x => (x.GetStundenDauer() * x.GetNormalstundeneintrag().PraemieStundenleistungMinExkl));
                        decimal umsatz = mUmsaetze.Sum(x => x.Umsatz);

                        int teile = mUmsaetze.Sum(x => x.Teile);
                        int bonanzahl = mUmsaetze.Sum(x => x.Bons);

                        //keine Bewertung wird an BONs vergeben, wenn kein BON oder keine TEILE vorhanden sind
                        if (teile == 0 || bonanzahl == 0) {
                            // Zeroing both keeps a month with parts but no receipts (or the
                            // reverse) out of the sums and the parts-per-receipt ratios.
                            teile = 0;
                            bonanzahl = 0;
                        }

                        int neukundenAnzahl = mUmsaetze.Sum(x => x.NeuKunden);

                        // A month with no hours, no revenue and no target yields no row for that
                        // employee.
                        if (stundenIst <= 0 && umsatz <= 0 && stundenPraemie <= 0)
                            continue;


                        // The description carries the whole period rather than the month, so all
                        // of an employee's months share one Bez, and the later GroupBy merges
                        // them.
                        Leistungsentwicklungsblatt leistung = new Leistungsentwicklungsblatt() {
                            FilialFarbe = m.ParentFiliale.Farbe.Name,
                            Bez = string.Format("{0} / {1} ({2}), {3:dd.MM.yy}-{4:dd.MM.yy}", eineFilialeInAuswertung ? m.Abteilung.Bezeichnung : m.ParentFiliale.ID.ToString(), m.Bezeichnung, m.ID, start, stop),
                            AnzahlMas = 1,
                            MatrixKuerzl = eindeutige8StelligeMitarbeiterkuerzel[m],
                            Lohn = stundenLohn,
                            Neukunden = neukundenAnzahl,
                            Jahr = monthStart.Year,
                            Monat = monthStart.Month,
                            Verkaufsstunden = stundenIst,
                            Umsatz = umsatz,
                            UmsatzSoll = stundenPraemie,
                            Bons = bonanzahl,
                            Teile = teile,
                            TeileJeBonSoll = teileProBonSoll,
                        };

                        // Prämie je Mitarbeiter nur einmal berechnen
                        if (m.PraemieBerechnen && !maPraemieBerechnet.Contains(m)) {
                            // Default explanation text, replaced with actual figures in the last
                            // month when the monthly mode is on.
                            leistung.PraemienBerechnung = string.Format("(Stundenleistung Ist - Stundenleistung Soll) * Stunden * Prämienfaktor {0}", Program.ConfigServer.PraemienFaktor);

                            // Totals over the entire period for this employee, matched by ID; only
                            // the non-monthly branch uses them.
                            decimal gesamtUmsatzMA = umsaetze.Where(x => x.Mitarbeiter.ID == m.ID).Sum(x => x.Umsatz);
                            decimal gesamtUmsatzSollMA = einteilungStunden.Where(x => x.Mitarbeiter.ID == m.ID).Sum(x => x.StundenDauer * x.GetNormalstundeneintrag().PraemieStundenleistungMinExkl) + einteilungTage.Where(x => x.Mitarbeiter.ID == m.ID).Sum(x => x.GetStundenDauer() * x.GetNormalstundeneintrag().PraemieStundenleistungMinExkl);

                            //monatliche Prämienberechnung 
                            if (praemieMonatlichConfig) {
                                // Set in every month for bonus employees: excess of revenue over
                                // target times the factor, else 0, e.g. (5000 − 4400) × 0.02 = 12.
                                leistung.Monatspraemie = umsatz > stundenPraemie ? (umsatz - stundenPraemie) * Program.ConfigServer.PraemienFaktor : 0M;

                                // Prämie nur im letzten Monat des Zeitraums ausgeben
                                if (monthStart.Month == stop.Month && monthStart.Year == stop.Year) {
                                    // Praemie receives only this last month's Monatspraemie, and
                                    // the explanation shows that month's rounded rates, hours and
                                    // the factor as a percentage.
                                    leistung.Praemie = leistung.Monatspraemie;
                                    leistung.PraemienBerechnung = $"({(stundenIst > 0 ? umsatz / stundenIst : 0):0} Stundenleistung Ist - {(stundenIst > 0 ? stundenPraemie / stundenIst : 0):0} Stundenleistung Soll) * {stundenIst:0} Stunden * {Program.ConfigServer.PraemienFaktor:0.####%} Prämienfaktor";

                                    // The employee is marked only here, so Monatspraemie keeps
                                    // being filled in every earlier month.
                                    maPraemieBerechnet.Add(m);
                                }
                            }
                            // Prämienberechnung nach der Gesamtsumme aller Stunden,Umsätze
                            else {
                                // The whole-period bonus lands in the first month this employee
                                // gets a row, e.g. (20000 − 18000) × 0.02 = 40. Marking the
                                // employee stops later months from repeating it.
                                leistung.Praemie = gesamtUmsatzMA > gesamtUmsatzSollMA ? (gesamtUmsatzMA - gesamtUmsatzSollMA) * Program.ConfigServer.PraemienFaktor : 0M;

                                maPraemieBerechnet.Add(m);
                            }
                        }

                        filialLeistungen.Add(leistung);
                    }

                    // Employee rows are appended at once, while the sum rows of the month follow
                    // only after all branches.
                    liste.AddRange(filialLeistungen);

                    // Created only if the branch produced rows this month. AnzahlMas counts every
                    // selected employee of the branch, including those skipped this month.
                    if (summieren && filialLeistungen.Count > 0) {
                        monatsLeistungen.Add(new Leistungsentwicklungsblatt() {
                            FilialFarbe = filiale.Key.Farbe.Name,
                            Bez = $" Ʃ {filiale.Key.ID} {filiale.Key.Bezeichnung}: Summe(MA) (nicht Fil. selbst)",
                            AnzahlMas = filiale.Count(),
                            MatrixKuerzl = $" Ʃ {filiale.Key.Bezeichnung}",
                            Lohn = filialLeistungen.Sum(l => l.Lohn),
                            Jahr = monthStart.Year,
                            Monat = monthStart.Month,
                            Verkaufsstunden = filialLeistungen.Sum(l => l.Verkaufsstunden),
                            Umsatz = filialLeistungen.Sum(l => l.Umsatz),
                            Bons = filialLeistungen.Sum(l => l.Bons),
                            Teile = filialLeistungen.Sum(l => l.Teile),
                            UmsatzSoll = filialLeistungen.Sum(l => l.UmsatzSoll),
                            TeileJeBonSoll = teileProBonSoll,
                            Praemie = filialLeistungen.Sum(l => l.Praemie),
                            Monatspraemie = filialLeistungen.Sum(l => l.Monatspraemie),
                            Neukunden = filialLeistungen.Sum(l => l.Neukunden),
                        });
                    }
                }

                // The overall row sums the branch sum rows, so it equals the sum of all employee
                // rows of the month and carries that month's year and month.
                if (summieren) {
                    liste.AddRange(monatsLeistungen);
                    liste.Add(new Leistungsentwicklungsblatt() {
                        FilialFarbe = "White",
                        Bez = " Ʃ Gesamt",
                        AnzahlMas = mitarbeiter.Count,
                        MatrixKuerzl = " Ʃ Gesamt",
                        Lohn = monatsLeistungen.Sum(l => l.Lohn),
                        Jahr = monthStart.Year,
                        Monat = monthStart.Month,
                        Verkaufsstunden = monatsLeistungen.Sum(l => l.Verkaufsstunden),
                        Umsatz = monatsLeistungen.Sum(l => l.Umsatz),
                        Bons = monatsLeistungen.Sum(l => l.Bons),
                        Teile = monatsLeistungen.Sum(l => l.Teile),
                        UmsatzSoll = monatsLeistungen.Sum(l => l.UmsatzSoll),
                        TeileJeBonSoll = teileProBonSoll,
                        Praemie = monatsLeistungen.Sum(l => l.Praemie),
                        Monatspraemie = monatsLeistungen.Sum(l => l.Monatspraemie),
                        Neukunden = monatsLeistungen.Sum(l => l.Neukunden),
                    });
                }
            }

            // Groups rows by description, which merges each employee's months; sum rows have fixed
            // text per branch, so their months merge too.
            var g = liste.GroupBy(x => x.Bez);

            //Berechnung des MinY- und MaxY-Wertes Teile(Bezug auf den Bon) 
            List<decimal> teilejeBonVS = g.Select(x => x.Sum(y => y.Bons) > 0 ? ((Decimal)(x.Sum(y => y.Teile)) / x.Sum(y => y.Bons)) : 0).Where(x => x > 0).ToList();

            //Berechnung des MinY- und MaxY-Wertes Lohn(Bezug auf den Umsatz) 
            List<decimal> teilejeUmsatz = g.Select(x => x.Sum(y => y.Umsatz) > 0 ? (x.Sum(y => y.Lohn) / x.Sum(y => y.Umsatz)) : 0).Where(x => x > 0).ToList();

            //Berechnung des MinX- und MaxX-Wertes Umsatz(Bezug auf die Verkaufsstunden) 
            List<decimal> umsatzjeIST = g.Select(x => x.Sum(y => y.Verkaufsstunden) > 0 ? (x.Sum(y => y.Umsatz) / x.Sum(y => y.Verkaufsstunden)) : 0).Where(x => x > 0).ToList(); ;

            //Berechnung des MinX- und MaxX-Wertes Umsatz(Bezug der Stundenleistung)
            List<decimal> soll = liste.Select(x => x.StundenleistungSoll).Where(x => x > 0).ToList();

            decimal minimumY;
            decimal maximumY;
            if (yAchse == ParameterLeistungsentwicklungsblatt.yAchseTyp.Bonteile) {
                // With no positive ratio the Y axis falls back to 1 to 3; otherwise the extremes
                // go through RoundDownToNearest and RoundUpToNearest with step 0.1.
                minimumY = teilejeBonVS.Count() == 0 ? 1 : teilejeBonVS.Min().RoundDownToNearest(0.1M);
                maximumY = teilejeBonVS.Count() == 0 ? 3 : teilejeBonVS.Max().RoundUpToNearest(0.1M);

                // Keeps the parts-per-receipt threshold from falling below the axis start.
                if (teileProBonSoll < minimumY)
                    teileProBonSoll = minimumY;
            } else {
                // Falls back to 0 to 1 with step 0.01 when no group has a positive wage share.
                minimumY = teilejeUmsatz.Count() == 0 ? 0 : teilejeUmsatz.Min().RoundDownToNearest(0.01M);
                maximumY = teilejeUmsatz.Count() == 0 ? 1 : teilejeUmsatz.Max().RoundUpToNearest(0.01M);
            }

            decimal minimumX;
            decimal maximumX;
            if (xAchse == ParameterLeistungsentwicklungsblatt.xAchseTyp.StundenleistungIst) {
                // Falls back to 0 to 300 with step 10. The benchmark then widens the range, e.g. a
                // computed range of 80–250 with benchmark 300 ends at 300.
                minimumX = umsatzjeIST.Count() == 0 ? 0 : umsatzjeIST.Min().RoundDownToNearest(10);
                maximumX = umsatzjeIST.Count() == 0 ? 300 : umsatzjeIST.Max().RoundUpToNearest(10);

                if (umsatzProStundeSoll < minimumX)
                    minimumX = umsatzProStundeSoll;
                if (umsatzProStundeSoll > maximumX)
                    maximumX = umsatzProStundeSoll;
            } else {
                // Falls back to 0 to 300 when no row has a positive target rate.
                minimumX = soll.Count() == 0 ? 0 : soll.Min().RoundDownToNearest(10);
                maximumX = soll.Count() == 0 ? 300 : soll.Max().RoundUpToNearest(10);
            }

            // The rows become the data source "Leistungsentwicklungsblatt" of the embedded report.
            // Axis limits are passed as text from decimal.ToString, so they follow the current
            // culture.
            ReportViewerHelper.UpdateReportViewerSource(
                _rv,
                "Leistungsentwicklungsblatt",
                liste,
                "Personaleinsatzplaner.Presentation.Reports.LeistungsEntwicklungsblatt_MA_Gekuerzt.rdlc",
                new List<Microsoft.Reporting.WinForms.ReportParameter>() {
                    new Microsoft.Reporting.WinForms.ReportParameter("Titel", String.Format("PEB 4-Felder-Analyse; {0:d}-{1:d}", start, stop)),
                    new Microsoft.Reporting.WinForms.ReportParameter("vierFelderXAchse", xAchse.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("vierFelderYAchse", yAchse.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("MinY", minimumY.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("MaxY", maximumY.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("MinX", minimumX.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("MaxX", maximumX.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("SchwellwertTeileJeBon", teileProBonSoll.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("vierFelderShowAnonym", vierFelderShowAnonym.ToString()),
                    new Microsoft.Reporting.WinForms.ReportParameter("SchwellwertUmsatzJeStunde", umsatzProStundeSoll.ToString()),
                },
                GetBezeichnung());
        }

        //Folgende Mitarbeiter werden mitgenommen
        //   - Mitarbeiter der bei seiner Arbeitsvereinbarung einen "Stundenleistung Soll"-Wert at und der Datenbereich liegt belegt,
        //   - von einem definierten Bereich umfasst wird  
        //   -Datümer überschneiden sich
        private static List<BOMitarbeiter> GetMaMitSollLeistungImZeitraum(List<BOMitarbeiter> mL, DateTime start, DateTime stop) {
            // Keeps an employee when any normal hours entry with a positive target per hour
            // overlaps the period. The four tests cover entry start inside, entry end inside, or
            // the period inside the entry, e.g. entry 01.01–31.12 and period 01.03–31.03 matches
            // through start. Entries always come from Program.Stamm.
            return mL.Where(x => x.GetNormalStunden(Program.Stamm).Where(z => z.PraemieStundenleistungMinExkl > 0).Any(y => y.DatumStart.IsBetweenII(start, stop) || y.DatumStop.IsBetweenII(start, stop) || start.IsBetweenII(y.DatumStart, y.DatumStop) || stop.IsBetweenII(y.DatumStart, y.DatumStop))).ToList();
        }

        public string GetBeschreibung() {
            return string.Empty;
        }

        /// <summary>
        /// Also passed into UpdateReportViewerSource as the report's name.
        /// </summary>
        public string GetBezeichnung() {
            return "Leistungsentwicklung Mitarbeiter";
        }

        public Tools.IParameterValidierung GetParameter() {
            return this.parameterLeistungsentwicklungsblatt;
        }

        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1) {
            // Passes four true and three false flags to SetVisibleRoots, which decides which roots
            // the tree shows for this report.
            controllStammdatenTree1.SetVisibleRoots(true, true, true, true, false, false, false);
        }

        public Berechtigungstypen GetBerechtigungstyp() {
            // Opening the report needs AuswertungSensibelEinsehen; the Stundenlohn Y axis
            // additionally needs AuswertungSehrSensibelEinsehen in the YAchse setter.
            return Berechtigungstypen.AuswertungSensibelEinsehen;
        }

        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1) {
            // Casts both lists to datenbankKlasse so statuses and employees can be checked in the
            // tree as one sequence.
            controllStammdatenTree1.setCheckedObjekte(this.parameterLeistungsentwicklungsblatt.Statusse.Cast<datenbankKlasse>().Concat(this.parameterLeistungsentwicklungsblatt.Mitarbeiter.Cast<datenbankKlasse>()));
        }

        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1) {
            var p = this.parameterLeistungsentwicklungsblatt;
            // Replaces both lists wholesale with the tree's checks. Whatever lists are set when
            // isValid runs are the ones it filters.
            p.Statusse = controllStammdatenTree1.getCheckedStatuse();
            p.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
        }

        public MitarbeiterLeistung() {
            // The default period runs from 1 January to the end of the previous month, or to 31
            // January during January, e.g. on 15 May it is 01.01–30.04. Preselected are active
            // employees with a target in that period and active Hauptstatus statuses, while the
            // benchmarks come from the server config.
            this.parameterLeistungsentwicklungsblatt = new MitarbeiterLeistung.ParameterLeistungsentwicklungsblatt() {
                DatumStart = new DateTime(DateTime.Now.Year, 1, 1),
                DatumStop = new DateTime(DateTime.Now.Year, DateTime.Now.Month == 1 ? 2 : DateTime.Now.Month, 1).AddDays(-1),
                Mitarbeiter = GetMaMitSollLeistungImZeitraum(Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToList(), new DateTime(DateTime.Now.Year, 1, 1), new DateTime(DateTime.Now.Year, DateTime.Now.Month == 1 ? 2 : DateTime.Now.Month, 1).AddDays(-1)),
                Statusse = Program.Stamm.Statusse.Values.Where(x => x.Aktiv && x.Hauptstatus).ToList(),
                Summieren = false,
                TeileProBonSoll = Program.ConfigServer.BenchmarkTeileProBon,
                UmsatzProStundeSoll = Program.ConfigServer.BenchmarkStundenleistung,
                XAchse = ParameterLeistungsentwicklungsblatt.xAchseTyp.StundenleistungIst,
                YAchse = ParameterLeistungsentwicklungsblatt.yAchseTyp.Bonteile,
                Datasource = Program.Stamm,
                SollLeistungErforderlich = false,
                vierFelderShowAnonym = false,
            };
        }
    }
}
