/*
 * Hosts the daily planning window: a navigation column on the left (date/branch/department
 * explorer, info box, templates, status list) and the main planning grid on the right. Static
 * OpenFormAndNavigateTo… entry points check viewing rights first, then create the form as an MDI
 * child, show it, and push a selection into the explorer or the grid. Selection changes from the
 * explorer go to the grid through SetFilter, and selection changes inside the grid reach the info
 * box and templates through a 500 ms timer. The left frame width and the heights of two boxes are
 * read from the local config on Load and written back on closing.
 */
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.ControllsUser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Personaleinsatzplaner.Presentation.Controls;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Aktionen.Installationshilfen;

namespace Personaleinsatzplaner.Forms
{
    [Zugriffsberechtigung(Berechtigungstypen.EinsatzplanungOeffnen)]
    public partial class Einsatzplanung : StandardVorlage
    {
        /// <summary>
        /// Works out the branches and departments a user sees when the planner opens without an
        /// explicit target; the result is either departments with an empty branch set or, on the
        /// second path, managed branches with their departments.
        /// </summary>
        public class DefaultAbtFilSelector
        {
            public HashSet<BOFiliale> Filialen;
            public HashSet<BOAbteilung> Abteilungen;
            /// <summary>
            /// Three steps, each used only when the one before yields nothing usable: explicit
            /// group assignments that all lie in one branch; departments of the branches the user
            /// manages; the user's own work departments plus explicitly viewable ones.
            /// </summary>
            public DefaultAbtFilSelector(BOBenutzer benutzer)
            {
                List<BenutzerTyp_AbteilungEinsehbar> zuordnungen = Program.Stamm.BenutzerTyp_AbteilungEinsehbar.Values.Where(x => x.BenutzerGruppe == benutzer.BenutzerGruppe).ToList();
                // Taken only when there is at least one assignment and all assigned departments
                // share exactly one branch; assignments spread over two branches fall through to
                // the else path.
                if (zuordnungen.Count > 0 && zuordnungen.Select(x => x.Abteilung.Filiale).Distinct().Count() == 1)
                {
                    Abteilungen = zuordnungen.Select(x => x.Abteilung).ToHashSet();
                    Filialen = new HashSet<BOFiliale>();
                }
                else
                {
                    Filialen = BOFilialeMitverwaltung.getZuVerwaltendeFilialenInklSelf(benutzer.Mitarbeiter.ParentFiliale, true, true).ToHashSet();
                    HashSet<BOAbteilung> verwalten = Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv && Filialen.Contains(x.Filiale)).ToHashSet();
                    // IsBerechtigtAbteilungEinzusehen signals permission with a null or empty
                    // string, so only departments without a message are kept.
                    Abteilungen = verwalten.Where(x => string.IsNullOrEmpty(BerechtigungsCheck.IsBerechtigtAbteilungEinzusehen(benutzer, x, Program.Stamm))).ToHashSet();
                    if (Abteilungen.Count == 0)
                    {
                        // The branch set is emptied so the fallback selects by department only.
                        Filialen = new HashSet<BOFiliale>();

                        Dictionary<BOAbteilung, decimal> arbeits = BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungenMitAnteil(benutzer.Mitarbeiter);
                        HashSet<BOAbteilung> einsehbar = benutzer.BenutzerGruppe.GetAbteilungenEinsehbarExplizitGenannt(Program.Stamm);
                        Abteilungen = arbeits.Keys.Concat(einsehbar).Where(x => string.IsNullOrEmpty(BerechtigungsCheck.IsBerechtigtAbteilungEinzusehen(benutzer, x, Program.Stamm))).ToHashSet();
                        // When more than one department remains, the selection is narrowed to one
                        // branch below.
                        if (Abteilungen.Select(x => x.Filiale).Count() > 1)
                        {
                            // Only branches with a positive share that contain at least one
                            // remaining department qualify, ordered by share; e.g. shares A = 0.6
                            // and B = 0.4 keep A's departments only. With no qualifying branch the
                            // departments stay unchanged.
                            var arbeitFils = BOMitarbeiterZusatzabteilung.getMitarbeiterFilialenMitAnteil(benutzer.Mitarbeiter).Where(x => x.Value > 0 && Abteilungen.Any(z => z.Filiale == x.Key)).OrderByDescending(x => x.Value);
                            if (arbeitFils.Any())
                            {
                                BOFiliale bevorzugteFil = arbeitFils.First().Key;
                                Abteilungen = Abteilungen.Where(x => x.Filiale == bevorzugteFil).ToHashSet();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Datasource must be set before InitializeComponent and handed to the explorer afterwards,
        /// because the designer code assigns null to the explorer's Datasource; likewise
        /// EventsSindRegistriert is switched on only after the designer has set it to false and the
        /// Datei menu items have been merged.
        /// </summary>
        public Einsatzplanung(DatenZentrum pDatasource)
        {
            Datasource = pDatasource;
            InitializeComponent();
            this.controllTagUndFilialeAuswahlMitExplorer1.Datasource = this.Datasource;
            this.controllPersonaleinsatz1.MergeMenueItemsDatei(this.datei2ToolStripMenuItem);
            this.controllPersonaleinsatz1.EventsSindRegistriert = true;
        }

        /// <summary>
        /// Range runs from the first day of the current month to the latest date the user may see,
        /// capped by the month end; if that date lies before the first of the month, both ends
        /// become today, so the range never runs backwards.
        /// </summary>
        public static Parameter.VonBis GetStundenblattZeitraumDefault()
        {
            Tools.Time.Month m = DateTime.Now.GetMonth();
            DateTime start = m.StartOfMonth;
            DateTime max = Program.BenutzerAktuell.GetMaxEinsehbaresDatum(m.StopOfMonth);
            if (max < start) {
                start = DateTime.Now.Date;
                max = start;
            }
            return new Parameter.VonBis { Startdatum = start, Stopdatum = max };
        }

        /// <summary>
        /// Nothing is opened when the user lacks rights for this employee on any of the days; the
        /// form is shown before SetAuswahl so the selection is applied to a visible window.
        /// </summary>
        public static void OpenFormAndNavigateToStundenblatt(BOMitarbeiter pMitarbeiter, DateTime pStart, DateTime pStop)
        {
            if (!ControllsUser.EventArtsAuswahlFilter.isBerechtigtGui(Enumerable.Empty<BOFiliale>(), Enumerable.Empty<BOAbteilung>(), new List<BOMitarbeiter> { pMitarbeiter }, Tools.Time.Day.getDatesBetweenDates(pStart, pStop)))
            {
                return;
            }

            Einsatzplanung f = new Einsatzplanung(Program.Stamm);
            f.MdiParent = Program.Hauptfenster;
            f.Show();
            f.controllTagUndFilialeAuswahlMitExplorer1.SetAuswahl(Program.ConfigServer.StandardAnsichtStundenblattPAM, new List<BOFiliale>(), new List<BOAbteilung>(), new List<BOMitarbeiter> { pMitarbeiter }, pStart, pStop, true, Program.Stamm);
        }

        /// <summary>
        /// Uses the single active view whose name contains "zeitabgleich" in any letter case; with
        /// none or several matches, the value returned by CreateTempClone of the standard planning
        /// view is used with the four time-reconciliation columns switched on.
        /// </summary>
        public static void OpenFormAndNavigateToZeitabgleich(DateTime dStart, DateTime dStop, List<BOAbteilung> aL)
        {
            BOPlanansichtmodus planansicht;
            var planansichten = Program.Stamm.Plantoolansichtmodi.Values.Where(x => x.Aktiv && x.Bezeichnung.ToLower().Contains("Zeitabgleich".ToLower())).ToList();
            if (planansichten.Count == 1)
            {
                planansicht = planansichten.Single();
            }
            else
            {
                // Settings are changed on the value from CreateTempClone rather than on the
                // configured standard view itself.
                planansicht = Program.ConfigServer.StandardAnsichtPlanungPAM.CreateTempClone();
                planansicht.Einstellungen.ShowSpalteUngestempelteZeit = true;
                planansicht.Einstellungen.ShowSpalteStundenAngerechnet = true;
                planansicht.Einstellungen.ShowSpalteStundenVerrechnet = true;
                planansicht.Einstellungen.ShowSpalteStundenPlusMinus = true;
            }
            OpenFormAndNavigateTo(dStart, dStop, aL, planansicht);
        }

        public static void OpenFormAndNavigateToZeitabgleich(DateTime dStart, DateTime dStop, BOAbteilung a)
        {
            OpenFormAndNavigateToZeitabgleich(dStart, dStop, new List<BOAbteilung> { a });
        }

        public static void OpenFormAndNavigateToPlan(DateTime d, BOAbteilung a)
        {
            OpenFormAndNavigateToPlan(d, d, new List<BOAbteilung> { a });
        }
        public static void OpenFormAndNavigateToPlan(DateTime dStart, DateTime dStop, List<BOAbteilung> aL)
        {
            OpenFormAndNavigateTo(dStart, dStop, aL, Program.ConfigServer.StandardAnsichtPlanungPAM);
        }

        /// <summary>
        /// Same pattern as the reconciliation fallback: a temporary clone of the standard view with
        /// both revenue columns enabled, for a single day.
        /// </summary>
        public static void OpenFormAndNavigateToUmsatzErreicht(DateTime d, List<BOAbteilung> aL)
        {
            var planansicht = Program.ConfigServer.StandardAnsichtPlanungPAM.CreateTempClone();
            planansicht.Einstellungen.ShowSpalteUmsatzErreicht = true;
            planansicht.Einstellungen.ShowSpalteUmsatzErreichtAbteilung = true;
            OpenFormAndNavigateTo(d, d, aL, planansicht);
        }

        public static void OpenFormAndNavigateToTraining(DateTime d, List<BOAbteilung> aL)
        {
            var planansicht = Program.ConfigServer.StandardAnsichtPlanungPAM.CreateTempClone();
            planansicht.Einstellungen.ShowSpalteSchulungen = true;
            OpenFormAndNavigateTo(d, d, aL, planansicht);
        }

        /// <summary>
        /// Shared tail of the plan entry points: rights are checked for the departments over every
        /// date between start and stop, and on failure the method returns without creating a form.
        /// </summary>
        private static void OpenFormAndNavigateTo(DateTime dStart, DateTime dStop, List<BOAbteilung> aL, BOPlanansichtmodus planansicht)
        {
            if (!ControllsUser.EventArtsAuswahlFilter.isBerechtigtGui(Enumerable.Empty<BOFiliale>(), aL, Enumerable.Empty<BOMitarbeiter>(), Tools.Time.Day.getDatesBetweenDates(dStart, dStop)))
            {
                return;
            }

            Einsatzplanung f = new Einsatzplanung(Program.Stamm);
            f.MdiParent = Program.Hauptfenster;
            f.Show();
            f.controllTagUndFilialeAuswahlMitExplorer1.SetAuswahl(planansicht, new List<BOFiliale>(), aL, new List<BOMitarbeiter>(), dStart, dStop, true, Program.Stamm);
        }

        /// <summary>
        /// Unlike the other entry points the filter goes directly to the grid and the form is
        /// returned; null means the filter failed the rights check and no form was created.
        /// </summary>
        public static Einsatzplanung OpenFormAndNavigateToPlan(ControllsUser.EventArtsAuswahlFilter e)
        {
            if (!e.isBerechtigtGui())
            {
                return null;
            }

            Einsatzplanung f = new Einsatzplanung(Program.Stamm);
            f.MdiParent = Program.Hauptfenster;
            f.Show();
            f.controllPersonaleinsatz1.SetFilter(e, true);
            return f;
        }

        /// <summary>
        /// Returns early when the user's group may view nothing; otherwise the form always opens,
        /// but today's default selection is applied only if it passes the rights check, leaving an
        /// empty window otherwise.
        /// </summary>
        public static void OpenEinsatzplanung_AktuellerEinsatzplaner_Default()
        {
            if (!Program.BenutzerAktuell.BenutzerGruppe.DarfEinsehenIrgendwas)
            {
                return;
            }
            Einsatzplanung f = new Einsatzplanung(Program.Stamm);
            f.MdiParent = Program.Hauptfenster;
            f.Show();

            DefaultAbtFilSelector tempAuswahl = new DefaultAbtFilSelector(Program.BenutzerAktuell);
            if (ControllsUser.EventArtsAuswahlFilter.isBerechtigtGui(tempAuswahl.Filialen, tempAuswahl.Abteilungen, Enumerable.Empty<BOMitarbeiter>(), new List<DateTime> { DateTime.Now.Date }))
            {
                f.controllTagUndFilialeAuswahlMitExplorer1.SetAuswahl(Program.ConfigServer.StandardAnsichtPlanungPAM, tempAuswahl.Filialen, tempAuswahl.Abteilungen, new List<BOMitarbeiter>(), DateTime.Now.Date, DateTime.Now.Date, true, Program.Stamm);
            }
        }

        #region Boxen-Events

        /// <summary>
        /// Latest grid selection change still waiting to be processed; each new event overwrites it
        /// so only the last one is handled.
        /// </summary>
        private controllPersonaleinsatz.AuswahlChangedEventArgs todoAuswahlChangedEvent;
        /// <summary>
        /// Created lazily on the first selection change and reused afterwards.
        /// </summary>
        private System.Windows.Forms.Timer todoAuswahlChangedEventTimer;

        public DatenZentrum Datasource { get; private set; }
        // um dem User die Statistik anzuzeigen, muss er mit der Maus auf den text hovern - das hovern löst ein event aus - das Event ändert die Anzeige der Info box. Der neue wert ist nun in den controls
        // allerdings wird mit dem Auslösen des Events die Anzeige nun geändert, was ein erneutes event auslöst. Der neue Wert, von dem die sich drehende Welt nun auszugehen glaubt, ist nun aber auf dem letzten Datum
        // was wiederum in einer endlos-Schleife mündet.

        public void statusAusgewaehltEvent(object sender, EventArtsStatusauswahl e)
        {
            // Assigns the chosen status to whatever is currently selected in the grid.
            controllPersonaleinsatz1.AktuelleAuswahlEinteilen(e.Status);
        }

        private void controllEinteilungVorlagen1_vorlageAuswahl(BOEinteilngsVorlage _vorlage)
        {
            this.controllPersonaleinsatz1.VorlageAnwenden(_vorlage);
        }

        /// <summary>
        /// Debounces grid selection changes: disabling and restarting the timer resets the 500 ms
        /// interval, so three changes 200 ms apart lead to one Tick, 500 ms after the third, using
        /// the third event's data.
        /// </summary>
        private void controllPersonaleinsatz1_AuswahlChangedEvent(object sender, controllPersonaleinsatz.AuswahlChangedEventArgs e)
        {
            this.todoAuswahlChangedEvent = e;

            if (this.todoAuswahlChangedEventTimer == null)
            {
                this.todoAuswahlChangedEventTimer = new Timer();
                todoAuswahlChangedEventTimer.Tick += this.todoAuswahlChangedEventTimer_Tick;
                todoAuswahlChangedEventTimer.Interval = 500;
            }
            todoAuswahlChangedEventTimer.Enabled = false;
            todoAuswahlChangedEventTimer.Start();
        }

        /// <summary>
        /// Picks the info box content by the most specific selected item: no branch clears it,
        /// otherwise employee, then department, then branch. The templates box is updated in every
        /// case, and the timer is stopped so one burst of changes causes one refresh.
        /// </summary>
        private void todoAuswahlChangedEventTimer_Tick(object sender, EventArgs es)
        {
            // The info box options come from the grid's current view, read at tick time rather
            // than when the event was raised.
            Einsatzplaneineinstellungen ansicht = controllPersonaleinsatz1.AnsichtModus.Einstellungen;
            controllPersonaleinsatz.AuswahlChangedEventArgs e = this.todoAuswahlChangedEvent;
            if (e.FilialeNachher == null)
            {
                this.controllMitarbeiterUeberZeitraumInfo1.Clear();
            }
            else if (e.MitarbeiterNachher != null)
            {
                this.controllMitarbeiterUeberZeitraumInfo1.Set(e.MitarbeiterNachher, e.DatumNachher, false, ansicht.InfoboxMitarbeiterMonatsStunden, ansicht.InfoboxMitarbeiterBearbeitungsvermerk, ansicht.InfoboxMitarbeiterAufgabengebietbeschreibung);
            }
            else if (e.AbteilungNachher != null)
            {
                this.controllMitarbeiterUeberZeitraumInfo1.Set(e.DatumNachher, e.AbteilungNachher, false);
            }
            else if (e.FilialeNachher != null)
            {
                this.controllMitarbeiterUeberZeitraumInfo1.Set(e.DatumNachher, e.FilialeNachher, false);
            }
            this.controllEinteilungVorlagen1.Update(e.MitarbeiterNachher, e.DatumNachher, e.AbteilungNachher);

            this.todoAuswahlChangedEventTimer.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Handles a new selection from the explorer: validates the date range, applies it to the
        /// grid, offers actions for multi-employee grouped views, updates the title and shows
        /// collected warnings.
        /// </summary>
        private void controllTagUndFilialeAuswahl1_AuswahlGeaendert(object sender, Personaleinsatzplaner.ControllsUser.EventArtsAuswahlFilter e)
        {
            // Dates are kept ten years inside the supported range on both ends; an out-of-range
            // start or stop shows a message and leaves the grid unchanged.
            if (e.Datums.Min() < statischeVariablen.SUPPORTED_DATETIME_MIN.AddYears(10))
            {
                MessageBox.Show(string.Format("Das Startdatum muss >= {0:d} sein", statischeVariablen.SUPPORTED_DATETIME_MIN.AddYears(10)));
                return;
            }
            if (e.Datums.Max() > statischeVariablen.SUPPORTED_DATETIME_MAX.AddYears(-10))
            {
                MessageBox.Show(string.Format("Das Stopdatum muss <= {0:d} sein", statischeVariablen.SUPPORTED_DATETIME_MAX.AddYears(-10)));
                return;
            }

            // SetFilter appends warnings to this builder; the start time is taken before loading
            // so the load duration can be measured.
            StringBuilder warnmeldungstext = new StringBuilder();
            DateTime start = DateTime.Now;
            controllPersonaleinsatz1.SetFilter(e, true, warnmeldungstext);

            if (e.AnsichtModus.Einstellungen.ShowRowMitarbeiterUeberschrift)
            {
                // A view with an employee heading row is meant for output per employee, so with
                // more than one employee the user is asked what to do.
                if (e.Mitarbeiter.Count() > 1)
                {
                    List<string> buttons = new List<string>();
                    string mailen = "Mailen";
                    string drucken = "Drucken";
                    string durchblaettern = "Durchblättern";
                    // Mailen is offered only if at least one selected employee has a work or
                    // private email address, and Drucken only if the view breaks pages per
                    // employee; Durchblättern is always offered.
                    if (e.Mitarbeiter.Count(x => !string.IsNullOrEmpty(x.Email) || !string.IsNullOrEmpty(x.EmailPrivat)) > 0)
                    {
                        buttons.Add(mailen);
                    }
                    if (e.AnsichtModus.Einstellungen.DruckSeitenwechselBeiMitarbeiter)
                    {
                        buttons.Add(drucken);
                    }
                    buttons.Add(durchblaettern);
                    if (buttons.Count > 0)
                    {
                        // Ask returns the index of the chosen entry in the buttons array, or -1
                        // when none was chosen, which leads to the advice message instead of an
                        // action.
                        int auswertl = Cliver.Message.Ask("Gruppiert nach Mitarbeiter", buttons: buttons.ToArray());
                        if (auswertl == -1)
                        {
                            MessageBox.Show("Diese Ansicht ist nicht für die Betrachtung am Bildschirm ausgelegt.\n\n" +
                                "Empfehlungen:\n" +
                                "a) Wählen Sie einen einzelnen Mitarbeiter aus\n" +
                                "b) Wählen Sie eine Filial/Abteilungs-Ansicht aus\n" +
                                "c) Mailen oder drucken Sie gruppiert nach Mitarbeitern");
                        }
                        else
                        {
                            // Buttons are matched by text because their positions shift depending
                            // on which optional entries were added.
                            if (buttons[auswertl] == mailen)
                            {
                                controllPersonaleinsatz1.StundenblattJeMitarbeiterSenden();
                            }
                            else if (buttons[auswertl] == drucken)
                            {
                                controllPersonaleinsatz1.Drucken();
                            }
                            else if (buttons[auswertl] == durchblaettern)
                            {
                                controllPersonaleinsatz1.StundenblattJeMitarbeiterDurchblaettern();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Diese Ansicht ist seltsam konfiguriert. Ist sie aktuell in Gebrauch? Bitte wenden Sie Sich an den Ellemex Support +43 1 234 56 78");
                    }
                }
            }
            // The title is rebuilt after every successful selection from the chosen branches,
            // departments and employees.
            this.Text = "Tagesplanung " + StammdatenAuswahlTextBox.ConvertToString(e.Filialen, e.Abteilungen, e.Mitarbeiter, Program.Stamm);

            TimeSpan verbrauchteZeitFürLaden = DateTime.Now - start;
            // Warnings are shown only when there are any and loading took longer than one second;
            // faster loads keep them silent.
            if (warnmeldungstext.Length > 0 && verbrauchteZeitFürLaden.TotalSeconds > 1)
            {
                MessageBox.Show(warnmeldungstext.ToString());
            }
        }

        /// <summary>
        /// Stores layout only when it differs from the saved values.
        /// </summary>
        private void formEinsatzplanung_FormClosing(object sender, FormClosingEventArgs e)
        {
            // -1 stands for a collapsed navigation panel; pepEinteilung_Load reads it back the
            // same way.
            int leftFrame = splitContainerEinteilung.Panel1Collapsed ? -1 : splitContainerEinteilung.SplitterDistance;
            if (leftFrame != Program.ConfigLocal.FormEinsatzplanung_LeftFrameWidth
                || controllEinteilungVorlagen1.Height != Program.ConfigLocal.FormEinsatzplanung_VorlagenHeight
                || controllMitarbeiterUeberZeitraumInfo1.Height != Program.ConfigLocal.FormEinsatzplanung_InfoboxHeight)
            {
                Program.ConfigLocal.FormEinsatzplanung_LeftFrameWidth = leftFrame;
                Program.ConfigLocal.FormEinsatzplanung_VorlagenHeight = controllEinteilungVorlagen1.Height;
                Program.ConfigLocal.FormEinsatzplanung_InfoboxHeight = controllMitarbeiterUeberZeitraumInfo1.Height;
                // A configuration error on saving is swallowed so the window still closes; the new
                // layout is then not kept.
                try
                {
                    Program.ConfigLocal.Save();
                }
                catch (System.Configuration.ConfigurationErrorsException)
                { }
            }
        }

        /// <summary>
        /// Built once per form instance from the items active at that moment; the dialog edits this
        /// object, so choices made in one legend print are preselected on the next within the same
        /// window.
        /// </summary>
        private Parameter.LegendeDruck paramLegendeDruck = new Parameter.LegendeDruck
        {
            Aufgaben = Program.Stamm.Aufgabentypen.Values.Where(x => x.Aktiv).ToList(),
            Statusse = Program.Stamm.Statusse.Values.Where(x => x.Aktiv).ToList(),
            Filialen = Program.Stamm.Filialen.Values.Where(x => x.Aktiv).ToList(),
        };

        /// <summary>
        /// Builds one HTML page from legends for the selected task types, statuses and branches
        /// plus the abbreviation legend, separated by line breaks, and hands it to the main
        /// window's browser for a print preview.
        /// </summary>
        private void legendeDruckvorschauToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string ueberschrift = "Legende";
            object res = AktionParameters.ShowDialog(paramLegendeDruck, ueberschrift + " Drucken", "Elemente auswählen");
            // A null dialog result ends here without printing.
            if (res == null) return;
            StringBuilder sb = new StringBuilder();
            sb.Append(LegendeGenerator<BOAufgabentyp>.GetLegendeAsHtml(paramLegendeDruck.Aufgaben, false, true, true));
            sb.Append("<BR/>");
            sb.Append(LegendeGenerator<BOEinteilungStatus>.GetLegendeAsHtml(paramLegendeDruck.Statusse, false, true, true));
            sb.Append("<BR/>");
            sb.Append(LegendeGenerator<BOFiliale>.GetLegendeAsHtml(paramLegendeDruck.Filialen, false, true, true));
            sb.Append("<BR/>");
            sb.Append(controllPersonaleinsatz.abkuerzungenLegendeToHTML());

            new HtmlPrinter(Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), false, ueberschrift), Program.Hauptfenster.webBrowser1, true, 0, true).run();
        }

        /// <summary>
        /// Shows or hides the navigation column; the menu check mark always mirrors its visibility.
        /// </summary>
        private void navigationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            splitContainerEinteilung.Panel1Collapsed = !splitContainerEinteilung.Panel1Collapsed;
            navigationToolStripMenuItem.Checked = !splitContainerEinteilung.Panel1Collapsed;
        }

        /// <summary>
        /// Restores the layout saved on closing; -1 collapses the navigation panel instead of
        /// setting a splitter distance.
        /// </summary>
        private void pepEinteilung_Load(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Maximized;
            if (Program.ConfigLocal.FormEinsatzplanung_LeftFrameWidth == -1)
            {
                splitContainerEinteilung.Panel1Collapsed = true;
            }
            else
            {
                splitContainerEinteilung.SplitterDistance = Program.ConfigLocal.FormEinsatzplanung_LeftFrameWidth;
            }
            this.controllEinteilungVorlagen1.Height = Program.ConfigLocal.FormEinsatzplanung_VorlagenHeight;
            this.controllMitarbeiterUeberZeitraumInfo1.Height = Program.ConfigLocal.FormEinsatzplanung_InfoboxHeight;
        }

        /// <summary>
        /// Mirrors a selection made in the grid back into the explorer, using the earliest and
        /// latest selected dates as the range; false is passed here where the entry points pass
        /// true.
        /// </summary>
        private void controllPersonaleinsatz1_AuswahlGeaendert(object sender, ControllsUser.EventArtsAuswahlFilter e)
        {
            this.controllTagUndFilialeAuswahlMitExplorer1.SetAuswahl(e.AnsichtModus, 
                 e.Filialen, e.Abteilungen, e.Mitarbeiter, e.Datums.Min(), e.Datums.Max(), false, e.Datasource);
        }

        private void verknuepfungSpeichernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves a program link built from the explorer's current selection.
            ProgrammVerknuepfungen.LinkToTageseinsatzplan(controllTagUndFilialeAuswahlMitExplorer1);
        }
    }
}
