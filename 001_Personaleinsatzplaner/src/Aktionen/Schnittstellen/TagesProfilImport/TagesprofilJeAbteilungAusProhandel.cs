/*
 * Imports half-hourly sales from a Prohandel CSV file and turns them into staffing profiles for
 * each department and weekday. ImportFromCsvProhandelHalbstundentaktUmsatzDatei asks for a path
 * and a query, reads the lines with BusinessModell.Prohandel, converts them with
 * ImportUmsatzConverter and passes the result to TagesVerlaufNeuUebernehmenGui. That method lets
 * the user pick departments. For each chosen department and weekday it stores each half-hour's
 * share of the day's in-hours sales in a profile found or created by name, links the profile to
 * the weekday and saves the department. UserCustomSetupCode is a separate one-off change to
 * minimum staffing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner;

namespace Personaleinsatzplaner.Aktionen.Schnittstellen.TagesProfilImport
{
    /// <summary>
    /// Everything here is static, so the parameter objects live for the whole program run and
    /// values the dialogs write into them carry over to later imports.
    /// </summary>
    class TagesprofilJeAbteilungAusProhandel
    {

        #region Datenimportfelder
        /// <summary>
        /// Source path parameter, preset from the configured import folder when the class is first
        /// used.
        /// </summary>
        static Personaleinsatzplaner.Parameter.pDateiPfad importProhandelcsvDateiParam = new Parameter.pDateiPfad()
        {
            Dateipfad = Program.ConfigServer.Importordner
        };
        /// <summary>
        /// Query text parameter, preset from the configured Prohandel query when the class is first
        /// used.
        /// </summary>
        static Personaleinsatzplaner.Parameter.pText importProhandelAbfrage = new Parameter.pText()
        {
            Text = Program.ConfigServer.WawiProhandelAbfrage
        };
        #endregion
        /// <summary>
        /// Sets minimum staffing to 2 on profile units whose profile name contains "hbf" in any
        /// letter case and whose start time passes IsBetweenIE for 10 to 12 or 14 to 20.
        /// </summary>
        public static void UserCustomSetupCode()
        {
            var eis = Program.Stamm.Besetzungsprofileinheiten.Values.Where(x => x.Besetzungsprofil.Bezeichnung.ToLower().Contains("hbf")).Where(x => x.Startzeit.IsBetweenIE(10,12) || x.Startzeit.IsBetweenIE(14,20)).ToList();
            foreach (var item in eis)
            {
                // Each unit is marked as changed before the whole list goes to InDBUpdaten in one
                // call.
                item.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                item.Mindestbesetzung = 2;
            }
            Program.Stamm.Besetzungsprofileinheiten.InDBUpdaten(eis);
        }
        public static void ImportFromCsvProhandelHalbstundentaktUmsatzDatei()
        {
            // A null result from either dialog ends the import before any file is read.
            if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(importProhandelcsvDateiParam, "Öffnen", "Geben Sie einen Quellpfad an") == null) return;
            if (Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(importProhandelAbfrage, "Abfrage", "Passen Sie die Abfrage an") == null) return;

            // The file is read with the entered query, and the converter's Ergebnis rows feed the
            // profile update.
            var simple = new BusinessModell.Prohandel(Program.Stamm, importProhandelcsvDateiParam.Dateipfad, importProhandelAbfrage.Text).GetSimpleLines();
            ImportUmsatzConverter c = new ImportUmsatzConverter(Program.Stamm, simple);

            TagesVerlaufNeuUebernehmenGui(c.GenerateFromSimple().Ergebnis);
        }
        /// <summary>
        /// Genauigkeit is the number of decimal places kept in each sales share, 5 by default.
        /// </summary>
        public static void TagesVerlaufNeuUebernehmenGui(List<ImportUmsatzModel> data, int Genauigkeit = 5)
        {
            // Only rows of active departments are grouped. The grouping is deferred, so it is
            // evaluated once for the dialog list and again for the loop.
            var gruppe = data.Where(x => x.Department.Aktiv).GroupBy(x => x.Department);
            // After the dialog, the loop treats whatever Abteilungen then holds as the selection.
            var pabts = new Personaleinsatzplaner.Parameter.ParameterAbteilungen { Abteilungen = gruppe.Select(x => x.Key).ToList() };
            var result = Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(pabts, "Abteilungen", "Welche sollen neu festgelegt werden? Achtung: Mindestbesetzung wird zurückgesetzt.");
            if (result == null) return;
            foreach (var group in gruppe)
            {
                var abt = group.Key;
                if (pabts.Abteilungen.Contains(abt))
                {
                    // All dates that share a weekday feed a single profile, so every Monday in the
                    // import builds the Monday profile.
                    foreach (var dayGr in group.GroupBy(x => x.Date.DayOfWeek))
                    {
                        var tag = dayGr.Key;
                        // Uses the opening hours of the first date in this weekday group for which
                        // the branch's proxy yields a single entry. For example, if the first
                        // Monday has no entry and the next one has, the next Monday's hours apply
                        // to all Mondays.
                        var ausgewählteBerechneteData = abt.Filiale.OeffnungszeitenProxyNeu()[dayGr.Select(x => x.Date).FirstOrDefault(x => abt.Filiale.OeffnungszeitenProxyNeu()[x.Date].SingleOrEmpty() != null)].SingleOrEmpty();
                        // Without opening hours the weekday is skipped and its current profile
                        // stays as it is.
                        if (ausgewählteBerechneteData != null)
                        {
                            // Rows without an hour or outside opening time are dropped, so they
                            // count neither toward a slot nor toward the total.
                            var dataAllgInWork = dayGr.Where(x => x.TotalHour is not null && ausgewählteBerechneteData.IsOpenAt(x.TotalHour.Value));
                            if (dataAllgInWork.Count() != 0)
                            {
                                var gesUmsatz = dataAllgInWork.Sum(x => x.Sales);
                                // A zero sales total skips the weekday, which also keeps the
                                // division below from dividing by zero.
                                if (gesUmsatz != default)
                                {


                                    // Slots are summed across all dates of the weekday and sorted
                                    // by hour, so the entries are passed on in time order.
                                    var groupedbyHour = dataAllgInWork.GroupBy(x => x.TotalHour).OrderBy(x => x.Key);

                                    var profilName = Besetzungsprofil.GetBezeichnung(abt, tag);
                                    // The name depends only on department and weekday, so a rerun
                                    // finds and overwrites the same active profile. If several
                                    // match, the first one wins.
                                    var NoiProfil = Program.Stamm.Besetzungsprofile.Values.FirstOrDefault(x => x.Aktiv && x.Bezeichnung == profilName);

                                    // A missing profile is created, assigned to NoiProfil inside
                                    // the call and stored at once.
                                    if (NoiProfil == null)
                                        Program.Stamm.Besetzungsprofile.AddInklInDBNeuAnlegen(NoiProfil = new Besetzungsprofil() { Aktiv = true, Bezeichnung = profilName, DatenbankStatus = Tools.Database.BOStatus.notSaved });



                                    List<string> uebergabe = new List<string>();
                                    foreach (var item in groupedbyHour)
                                    {
                                        // For example, 250 in sales out of a total of 1000 gives
                                        // 0.25, and 1/3 becomes 0.33333 at 5 places. Because of
                                        // rounding, the shares need not add up to exactly 1.
                                        var anteilAnGesamtUmsatz = Math.Round(item.Sum(x => x.Sales) / gesUmsatz, Genauigkeit, MidpointRounding.AwayFromZero);
                                        // A slot keyed 9.5 with share 0.25 and a minimum of 2
                                        // yields 9.5, 10.0, 0.25 and 2, joined by semicolons. The
                                        // decimal mark follows the current culture.
                                        uebergabe.Add(string.Format("{0};{1};{2};{3}", item.Key.Value, (item.Key.Value + 0.5m), anteilAnGesamtUmsatz, abt.Minimalbesetzung));

                                    }
                                    // Each entry carries abt.Minimalbesetzung, which matches the
                                    // dialog's warning that minimum staffing is reset.
                                    NoiProfil.SubsSpeichernMitGlaetten(0, NoiProfil.GetSubEinheiten(Program.Stamm), uebergabe.ToArray());
                                    abt.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                                    // Only one of these seven checks matches, linking the profile
                                    // to its weekday slot.
                                    if (tag == DayOfWeek.Monday) abt.BesetzungsprofilMo = NoiProfil;
                                    if (tag == DayOfWeek.Tuesday) abt.BesetzungsprofilDi = NoiProfil;
                                    if (tag == DayOfWeek.Wednesday) abt.BesetzungsprofilMi = NoiProfil;
                                    if (tag == DayOfWeek.Thursday) abt.BesetzungsprofilDo = NoiProfil;
                                    if (tag == DayOfWeek.Friday) abt.BesetzungsprofilFr = NoiProfil;
                                    if (tag == DayOfWeek.Saturday) abt.BesetzungsprofilSa = NoiProfil;
                                    if (tag == DayOfWeek.Sunday) abt.BesetzungsprofilSo = NoiProfil;
                                }
                            }
                        }
                    }
                    // Saves once per selected department, even if none of its weekdays produced a
                    // profile.
                    abt.Speichern();
                }

            }
        }

    }


}
