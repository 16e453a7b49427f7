/*
 * A WinForms text box in which the user types a selection of branches (Filialen), departments and
 * employees, either as names, as prefixed id lists such as "F:3,5", or as fixed batch phrases.
 * Autocomplete suggests active master-data names and the batch phrases. On Enter or on validation
 * the text is parsed into three lists, which are stored in Agencies, Departments and Employees.
 * The lists are then rendered back into a canonical text. parseStringToObjektList reads the "/F:",
 * "/A:" and "/M:" id segments that ConvertToString writes. If parsing throws, the exception
 * message replaces the text and the lists keep their previous values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Personaleinsatzplaner.Toolsammlung;
using Tools.Lists;

namespace Personaleinsatzplaner.Presentation.Controls
{
    public class StammdatenAuswahlTextBox : TextBox
    {

        /// <summary>
        /// Both phrases embed the year once, when the type is initialised, so a session that runs
        /// past New Year keeps the old years. Parsing compares these phrases in lowercase, so the
        /// displayed year is part of the match.
        /// </summary>
        public static readonly string batchSelectAktiveDieZwischenJanUndNovMax1ProMonatAmSaArbeitetenAktuellesJahr = string.Format("Mitarbeiter, die {0} zwischen 1.1. und 23.11. max. 1 mal pro Monat Leistungszeit am Samstag nach 13:00 erbrachten und derzeit aktiv sind", DateTime.Now.Year);
        public static readonly string batchSelectAktiveDieZwischenJanUndNovMax1ProMonatAmSaArbeitetenLetztesJahr = string.Format("Mitarbeiter, die {0} zwischen 1.1. und 23.11. max. 1 mal pro Monat Leistungszeit am Samstag nach 13:00 erbrachten und derzeit aktiv sind", DateTime.Now.Year - 1);

        public StammdatenAuswahlTextBox():base()
        {
            // Suggest mode shows a drop-down of matches without completing the typed text inline.
            this.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.AutoCompleteSource = AutoCompleteSource.CustomSource;

            // Master data is read only outside design mode, so in the designer the box has no
            // suggestions.
            if (Program.DesignMode == false)
            {
                // The suggestions are the active employee names, the department names with their
                // branch appended, the branch names, the employment-type names, the batch phrases
                // and the distinct department-type names, all sorted alphabetically. Equal names
                // from different categories are not merged.
                this.AutoCompleteCustomSource.AddRange(Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).Select(x => x.Bezeichnung).
                Concat(Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv).Select(x => x.BezeichnungMitFilialeNachgestellt)).
                Concat(Program.Stamm.Filialen.Values.Where(x => x.Aktiv).Select(x => x.Bezeichnung)).Concat(Program.Stamm.Beschaeftigungstypen.Values.Where(x => x.Aktiv).Select(x => x.Bezeichnung)).
                Concat(new string[] { batchSelectFuehrung, batchSelectMitarbeiter, batchSelectAusbildung }).
                Concat(new string[] { batchSelectMeineDirektenMitarbeiter, batchSelectMeineMitarbeiter, batchSelectMeineAbteilungen, batchSelectMeineFilialen }).
                Concat(Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv).Select(x => x.AbteilungsTyp.Bezeichnung).Distinct()).
                
                OrderBy(x => x).ToArray());
                // The two Saturday phrases are suggested only for the Austrian configuration, and
                // only when an active overtime type exists for Saturday starting at 13 with a
                // factor above 1. They are appended after the sorted block. Parsing recognises
                // them in any configuration.
                if (Program.ConfigServer.IstOesterreich == true)
                {
                    if(Program.Stamm.Ueberstundentypen.Values.Any(x => x.Aktiv == true && x.Wochentag == DayOfWeek.Saturday.ToString() && x.StartZeit == 13m && x.Faktor>1))
                    {
                        this.AutoCompleteCustomSource.AddRange(new string[] { batchSelectAktiveDieZwischenJanUndNovMax1ProMonatAmSaArbeitetenAktuellesJahr, batchSelectAktiveDieZwischenJanUndNovMax1ProMonatAmSaArbeitetenLetztesJahr });
                    }
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter runs the same parse and redraw as leaving the control. The CancelEventArgs is
            // a fresh object, so a handler that cancels it has no further effect here.
            if (e.KeyCode == Keys.Return)
            {
                OnValidating(new CancelEventArgs());
            }
            base.OnKeyDown(e);
        }
        protected override void OnValidating(CancelEventArgs e)
        {
            // parseObjectSelectionTextBox sets parseFehlgeschlagen and, on failure, has already
            // written the error message into Text.
            parseObjectSelectionTextBox();
            // The redraw is skipped after a failed parse so that the error message stays visible
            // instead of being overwritten.
            if (parseFehlgeschlagen == false)
            {
                // Redrawing normalises the input. For example, a prefix that matches one branch is
                // replaced by that branch's full name.
                this.drawObjectSelectionTextBox(this.Agencies, this.Departments, this.Employees);
            }
            base.OnValidating(e);
        }

        /// <summary>
        /// The string is split into tokens, and each token adds objects to one of three lists. The
        /// result holds the branches first, then the departments, then the employees. Objects named
        /// by several tokens appear more than once.
        /// </summary>
        public static List<datenbankKlasse> parseStringToObjektList(string pString, DatenZentrum pDatasource)
        {
            var temp_FilterAgencies = new List<BOFiliale>();
            var temp_FilterDepartments = new List<BOAbteilung>();
            var temp_FilterEmployees = new List<BOMitarbeiter>();
            // A null string yields no tokens and an empty result. For example, "F:3,5 / Führung"
            // becomes the tokens "f:3,5" and "führung", because of the lowercasing.
            var searchValues = pString == null ? new string[] { } : pString.Split(new char[] { '/',';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim().ToLower()).ToArray();
            foreach (var item in searchValues)
            {

                // Prefixed tokens are checked before any name lookup. The text after the
                // two-character prefix is split at commas and passed to the list converters, so a
                // name that itself starts with "f:" can never be matched by name.
                if (item.StartsWith("f:"))
                {
                    temp_FilterAgencies.AddRange(Personaleinsatzplaner.Toolsammlung.StringListConverter.ConvertToFilialeListe(item.Remove(0, 2).convertToStringCollection(",")));
                }
                else if (item.StartsWith("a:"))
                {
                    temp_FilterDepartments.AddRange(Personaleinsatzplaner.Toolsammlung.StringListConverter.ConvertToAbteilungListe(item.Remove(0, 2).convertToStringCollection(",")));
                }
                else if (item.StartsWith("m:"))
                {
                    temp_FilterEmployees.AddRange(Personaleinsatzplaner.Toolsammlung.StringListConverter.ConvertToMitarbeiterListe(item.Remove(0, 2).convertToStringCollection(",")));
                }
                else if (item == batchSelectFuehrung.ToLower())
                {
                    // The three role phrases select the active employees whose AbteilungsRolle is
                    // Fuehrung, Mitarbeit or Lehre respectively.
                    temp_FilterEmployees.AddRange(pDatasource.Mitarbeiter.Values.Where(x => x.Aktiv == true && x.AbteilungsRolle == RolleInnerhalbAbteilung.Fuehrung));
                }
                else if (item == batchSelectMitarbeiter.ToLower())
                {
                    temp_FilterEmployees.AddRange(pDatasource.Mitarbeiter.Values.Where(x => x.Aktiv == true && x.AbteilungsRolle == RolleInnerhalbAbteilung.Mitarbeit));
                }
                else if (item == batchSelectAusbildung.ToLower())
                {
                    temp_FilterEmployees.AddRange(pDatasource.Mitarbeiter.Values.Where(x => x.Aktiv == true && x.AbteilungsRolle == RolleInnerhalbAbteilung.Lehre));
                }
                else if (item == batchSelectMeineDirektenMitarbeiter.ToLower())
                {
                    // Direct reports are the active employees whose VorgesetzterMa is the
                    // logged-in user's employee. "Meine Mitarbeiter" instead uses
                    // isUnterstellterVon.
                    temp_FilterEmployees.AddRange(pDatasource.Mitarbeiter.Values.Where(x => x.Aktiv == true && x.VorgesetzterMa == Program.BenutzerAktuell.Mitarbeiter));
                }
                else if (item == batchSelectMeineMitarbeiter.ToLower())
                {
                    temp_FilterEmployees.AddRange(pDatasource.Mitarbeiter.Values.Where(x => x.Aktiv == true && x.isUnterstellterVon(Program.BenutzerAktuell.Mitarbeiter)));
                }
                else if (item == batchSelectMeineAbteilungen.ToLower())
                {
                    // This collects the departments of all active subordinates plus the user's
                    // additional departments from BOMitarbeiterZusatzabteilung, without
                    // duplicates.
                    temp_FilterDepartments.AddRange(pDatasource.Mitarbeiter.Values.Where(x => x.Aktiv == true && x.isUnterstellterVon(Program.BenutzerAktuell.Mitarbeiter)).Select(x => x.Abteilung).Concat(BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(Program.BenutzerAktuell.Mitarbeiter)).Distinct());
                }
                else if (item == batchSelectMeineFilialen.ToLower())
                {
                    // This takes the branches of those same departments, without duplicates.
                    temp_FilterAgencies.AddRange(pDatasource.Mitarbeiter.Values.Where(x => x.Aktiv == true && x.isUnterstellterVon(Program.BenutzerAktuell.Mitarbeiter)).Select(x => x.Abteilung).Concat(BOMitarbeiterZusatzabteilung.getMitarbeiterAbteilungen(Program.BenutzerAktuell.Mitarbeiter)).Select(x => x.Filiale).Distinct());
                }
                else if (item == batchSelectAktiveDieZwischenJanUndNovMax1ProMonatAmSaArbeitetenAktuellesJahr.ToLower())
                {
                    // The phrase for the current year and the phrase for the previous year both
                    // resolve through GetMaDieSaKeinenZuschlagBekommen, each with its own year.
                    temp_FilterEmployees.AddRange(GetMaDieSaKeinenZuschlagBekommen(DateTime.Now.Year));
                }
                else if (item == batchSelectAktiveDieZwischenJanUndNovMax1ProMonatAmSaArbeitetenLetztesJahr.ToLower())
                {
                    temp_FilterEmployees.AddRange(GetMaDieSaKeinenZuschlagBekommen(DateTime.Now.Year-1));
                }



                else if (string.IsNullOrEmpty(item) == false)
                {
                    var exactlyAgencies_Active = pDatasource.Filialen.Values.Where(x => x.Bezeichnung.ToLower() == item && x.Aktiv == true);
                    var exactlyEmployees_Active = pDatasource.Mitarbeiter.Values.Where(x => x.Bezeichnung.ToLower() == item && x.Aktiv == true);
                    var exactlyDepartments_Active = pDatasource.Abteilungen.Values.Where(x => x.BezeichnungMitFilialeNachgestellt.ToLower() == item && x.Aktiv == true);
                    var beschBezExakt_Active = pDatasource.Beschaeftigungstypen.Values.Where(x => x.Bezeichnung.ToLower() == item && x.Aktiv == true);
                    var exactlyDepartmentsTyp_Active = pDatasource.Abteilungen.Values.Where(x => x.AbteilungsTyp.Bezeichnung.ToLower() == item && x.Aktiv == true);

                    var exactlyAgencies_NOTActive = pDatasource.Filialen.Values.Where(x => x.Bezeichnung.ToLower() == item && x.Aktiv == false);
                    var exactlyEmployees_NOTActive = pDatasource.Mitarbeiter.Values.Where(x => x.Bezeichnung.ToLower() == item && x.Aktiv == false);
                    var exactlyDepartments_NOTActive = pDatasource.Abteilungen.Values.Where(x => x.BezeichnungMitFilialeNachgestellt.ToLower() == item && x.Aktiv == false);

                    // The precedence is: active branch, active employee, active department,
                    // department type, inactive branch, inactive employee, inactive department,
                    // then employment type. For example, a text equal to both a branch name and an
                    // employee name selects only the branch.
                    if (exactlyAgencies_Active.Count() > 0)
                    {
                        temp_FilterAgencies.AddRange(exactlyAgencies_Active);
                    }
                    else if (exactlyEmployees_Active.Count() > 0)
                    {
                        temp_FilterEmployees.AddRange(exactlyEmployees_Active);
                    }
                    else if (exactlyDepartments_Active.Count() > 0)
                    {
                        temp_FilterDepartments.AddRange(exactlyDepartments_Active);
                    }
                    else if (exactlyDepartmentsTyp_Active.Count() > 0)
                    {
                        temp_FilterDepartments.AddRange(exactlyDepartmentsTyp_Active);
                    }
                    else if (exactlyAgencies_NOTActive.Count() > 0)
                    {
                        temp_FilterAgencies.AddRange(exactlyAgencies_NOTActive);
                    }
                    else if (exactlyEmployees_NOTActive.Count() > 0)
                    {
                        temp_FilterEmployees.AddRange(exactlyEmployees_NOTActive);
                    }
                    else if (exactlyDepartments_NOTActive.Count() > 0)
                    {
                        temp_FilterDepartments.AddRange(exactlyDepartments_NOTActive);
                    }

                    else if (beschBezExakt_Active.Count()>0)
                    {
                        // An employment-type name expands to every active employee of that type,
                        // not to the type itself.
                        temp_FilterEmployees.AddRange(pDatasource.Mitarbeiter.Values.Where(x=>x.Aktiv==true && beschBezExakt_Active.Contains(x.Beschaeftigungstyp)));
                    }
                    else
                    {
                        // With no exact match, the SFilterByCaptionpartAktivpreferedFirst filter
                        // is tried on branches, then employees, then departments, and the first
                        // non-empty result wins. The department result is added even when it is
                        // empty, so an unmatched token adds nothing and causes no error.
                        var beginsWithAgengencies = new SFilterByCaptionpartAktivpreferedFirst<BOFiliale>(item).getCache(pDatasource.Filialen.Values).Values;
                        if (beginsWithAgengencies.Count() > 0)
                        {
                            temp_FilterAgencies.AddRange(beginsWithAgengencies);
                        }
                        else
                        {
                            var beginsWithEmployees = new SFilterByCaptionpartAktivpreferedFirst<BOMitarbeiter>(item).getCache(pDatasource.Mitarbeiter.Values).Values;
                            if (beginsWithEmployees.Count() > 0)
                            {
                                temp_FilterEmployees.AddRange(beginsWithEmployees);
                            }
                            else
                            {
                                var beginsWithDepartments = new SFilterByCaptionpartAktivpreferedFirst<BOAbteilung>(item).getCache(pDatasource.Abteilungen.Values).Values;
                                temp_FilterDepartments.AddRange(beginsWithDepartments);

                            }

                        }

                    }
                    

                }

            }

            return temp_FilterAgencies.Cast<datenbankKlasse>().Concat(temp_FilterDepartments.Cast<datenbankKlasse>()).Concat(temp_FilterEmployees.Cast<datenbankKlasse>()).ToList();
        }

       

        /// <summary>
        /// Returns the active employees who have no calendar month between 1 January and 23
        /// November of the given year with more than one Saturday entry that is Leistungszeit and
        /// stops after 13:00. For example, two such entries in March exclude the employee, while one
        /// entry in every month keeps them.
        /// </summary>
        private static List<BOMitarbeiter> GetMaDieSaKeinenZuschlagBekommen(int jahr)
        {
            var dayramge = Tools.Time.Day.getDatesBetweenDates(new DateTime(jahr, 1, 1), new DateTime(jahr, 11, 23));

            var ma = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToList();

            // The first grouping counts qualifying entries per (employee, month). The second
            // grouping gathers those month groups per employee, so Any(Count > 1) flags an
            // employee who has at least one month with two or more entries.
            var eg = Program.Stamm.EinteilungMitarbeiterStunde
                .SelectE(dayramge, ma, true, true).Where(x => x.Datum.DayOfWeek == DayOfWeek.Saturday && x.Stopzeit > 13 && x.Status.Leistungszeit).ToList()
                .GroupBy(x => (x.Mitarbeiter, Monat: x.Datum.GetMonth())).GroupBy(x => x.Key.Mitarbeiter)
                .Where(x => x.Any(y => y.Count() > 1)).Select(x => x.Key).ToList();

            // Flagged employees are removed from the active list. Employees with no qualifying
            // Saturday entries at all therefore stay in the result.
            var r = ma.Except(eg).ToList();

            return r;
        }

        /// <summary>
        /// Builds the display text for a selection. Departments or employees that are fully implied
        /// by the chosen branches (or by the chosen departments) are dropped first. Exactly one
        /// remaining object is shown by its name; anything else becomes "/F:ids/A:ids/M:ids".
        /// </summary>
        public static string ConvertToString(IEnumerable<BOFiliale> Agencies, IEnumerable<BOAbteilung> Departments, IEnumerable<BOMitarbeiter> Employees, DatenZentrum Datasource)
        {

            var parseDepartments = Departments;
            var parseEmployees = Employees;
            var r = string.Empty;

            // Redundancy is only removed when branches are combined with departments or employees.
            if (Agencies.Count() >= 1 && (Departments.Count() >= 1 || Employees.Count() >= 1))
            {
                var ad = Datasource.Abteilungen.get(new FilterByAgencys<BOAbteilung>(Agencies)).Values;
                var adA = ad.Where(x => x.Aktiv);
                // Equal counts plus an empty Except treat the two collections as equal sets. For
                // example, a branch with active departments 1 and 2 and inactive department 3,
                // together with Departments {1, 2}, matches adA, so the departments are omitted
                // from the text.
                if ((Departments.Count() == ad.Count() && Departments.Except(ad).Count() == 0) || (Departments.Count() == adA.Count() && Departments.Except(adA).Count() == 0))
                {
                    parseDepartments = new List<BOAbteilung>();
                }


                // ad includes the inactive departments of the branches. The employees are dropped
                // if they equal all, all active, or all active employees in active departments of
                // those departments.
                var mad = Datasource.Mitarbeiter.get(new FilterByDepartments<BOMitarbeiter>(ad)).Values;
                var mada = mad.Where(x => x.Aktiv);
                var mada2 = mada.Where(x => x.Abteilung.Aktiv);
                if ((Employees.Count() == mad.Count() && Employees.Except(mad).Count() == 0)
                    || (Employees.Count() == mada.Count() && Employees.Except(mada).Count() == 0)
                    || (Employees.Count() == mada2.Count() && Employees.Except(mada2).Count() == 0))
                {
                    parseEmployees = new List<BOMitarbeiter>();
                }

            }
            else if (Departments.Count() >= 1 && Employees.Count() >= 1)
            {
                var mad = Datasource.Mitarbeiter.get(new FilterByDepartments<BOMitarbeiter>(Departments)).Values;
                var mada = mad.Where(x => x.Aktiv);
                if ((Employees.Count() == mad.Count() && Employees.Except(mad).Count() == 0)
                    || (Employees.Count() == mada.Count() && Employees.Except(mada).Count() == 0))
                {
                    parseEmployees = new List<BOMitarbeiter>();
                }
            }


            // A single name is written only when exactly one object remains after the reductions.
            if (Agencies.Count() == 1 && parseDepartments.Count() == 0 && parseEmployees.Count() == 0)
            {
                r = Agencies.First().Bezeichnung;
            }
            else if (Agencies.Count() == 0 && parseDepartments.Count() == 1 && parseEmployees.Count() == 0)
            {
                r = Departments.First().BezeichnungMitFilialeNachgestellt;
            }
            else if (Agencies.Count() == 0 && parseDepartments.Count() == 0 && parseEmployees.Count() == 1)
            {
                r = Employees.First().Bezeichnung;
            }
            else
            {
                // ConvertIdsToSingleString joins the ids with commas. For example, branches 4 and
                // 7 plus a non-implied employee 12 give "/F:4,7/M:12". An empty selection gives an
                // empty string.
                var concatF = Agencies.ConvertIdsToSingleString(",");
                var concatA = parseDepartments.ConvertIdsToSingleString(",");
                var concatM = parseEmployees.ConvertIdsToSingleString(",");

                if (concatF.Length > 0)
                {
                    r += "/F:" + concatF;
                }
                if (concatA.Length > 0)
                {
                    r += "/A:" + concatA;
                }
                if (concatM.Length > 0)
                {
                    r += "/M:" + concatM;
                }
            }

            return r;
        }

        /// <summary>
        /// These lists are set only by drawObjectSelectionTextBox or by a successful parse, and are
        /// null until one of these runs.
        /// </summary>
        public IEnumerable<BOFiliale> Agencies { get; private set; }
        public IEnumerable<BOAbteilung> Departments { get; private set; }
        public IEnumerable<BOMitarbeiter> Employees { get; private set; }

        /// <summary>
        /// True after the most recent parse threw. OnValidating reads it to decide whether to
        /// redraw.
        /// </summary>
        private bool parseFehlgeschlagen;

        /// <summary>
        /// Lets callers set a selection directly. The text is derived from the lists with
        /// ConvertToString, and no parse takes place.
        /// </summary>
        public void drawObjectSelectionTextBox(IEnumerable<BOFiliale> agencies, IEnumerable<BOAbteilung> departments, IEnumerable<BOMitarbeiter> employees)
        {
            this.Agencies = agencies;
            this.Departments = departments;
            this.Employees = employees;
            Text = ConvertToString(this.Agencies, this.Departments, this.Employees, Program.Stamm);
        }
        private void parseObjectSelectionTextBox()
        {
            try
            {
                // The flag is reset first so that an earlier failure does not block the redraw
                // after a later successful parse.
                parseFehlgeschlagen = false;
                var parse = parseStringToObjektList(Text, Program.Stamm);

                // OfType separates the mixed result by type, and ToList stores fixed lists so that
                // the properties do not re-run the query.
                this.Agencies = parse.OfType<BOFiliale>().ToList();
                this.Departments = parse.OfType<BOAbteilung>().ToList();
                this.Employees = parse.OfType<BOMitarbeiter>().ToList();
            }
            catch (Exception e)
            {
                parseFehlgeschlagen = true;
                // The user's input is replaced by the message. Agencies, Departments and Employees
                // keep their previous values, because the throw happens before they are assigned.
                this.Text = e.Message;
            }
        }

        /// <summary>
        /// These phrases serve both as autocomplete entries and as parse keys. Parsing compares
        /// them in lowercase, so a change here changes both the suggestions and the recognised
        /// input.
        /// </summary>
        public const string batchSelectFuehrung = "Führung";
        public const string batchSelectMitarbeiter = "Mitarbeiter";
        public const string batchSelectAusbildung = "Ausbildung";
        public const string batchSelectMeineDirektenMitarbeiter = "Meine direkten Mitarbeiter";
        public const string batchSelectMeineMitarbeiter = "Meine Mitarbeiter";
        public const string batchSelectMeineAbteilungen = "Meine Abteilungen";
        public const string batchSelectMeineFilialen = "Meine Filialen";
    }
}
