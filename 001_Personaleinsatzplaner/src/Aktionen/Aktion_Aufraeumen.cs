/*
 * Runs a configurable set of plausibility checks and automatic repairs over employee scheduling
 * data for a date range, and gathers every finding into one list of Inplausibilitaet. Calculate
 * first narrows the employee set. It then widens the load window so that checks depending on
 * balances or history see enough data, and loads day and hour assignments once for that window.
 * Next it runs the repair steps, which may change rows and trigger reloads. Finally it cuts
 * period-sized caches from the loaded data and hands them to each check whose parameter flag or
 * threshold is enabled. Repairs run before the checks, so the checks read the repaired data.
 */
using System;
using Tools;
using Tools.Time;
using Cliver;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Newtonsoft.Json;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Builds the findings list and mutates the caller's parameter object along the way,
        /// because parameter.Mitarbeiter is reassigned several times. The caller therefore sees the
        /// filtered employee list after the call.
        /// </summary>
        public List<Inplausibilitaet> Calculate(ParameterDatenbankFehlerSuchen parameter)
        {
            List<Inplausibilitaet> fehler = new List<Inplausibilitaet>();
            // Without this permission nothing is loaded or checked; the else branch shows a
            // message and the empty list is returned.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinteilungEigenAendern))
            {
                // A null or empty selection means every employee who is active and whose
                // department and branch are also active.
                if (parameter.Mitarbeiter == null || parameter.Mitarbeiter.Count == 0)
                {
                    parameter.Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.Abteilung.Aktiv && x.ParentFiliale.Aktiv).ToList();
                }

                // Unless closed employees are explicitly requested, any employee who is inactive
                // or whose PlusMinusKorrDatum is on or after DatumStop is dropped and listed to
                // the user. Inactive ones can only appear here when the caller supplied the list,
                // because the default list holds active employees only.
                if (!parameter.Abgeschlossene)
                {
                    var abgeschlossene = parameter.Mitarbeiter.Where(x => !x.Aktiv || x.PlusMinusKorrDatum >= parameter.DatumStop).ToList();
                    if (abgeschlossene.Count() > 0)
                    {
                        Cliver.Message.Inform(string.Format("Es wurden {0} abgeschlossene Mitarbeiter übersprungen\n\n{1}", abgeschlossene.Count(), string.Join("\n", abgeschlossene.Select(x => x.ToString()).ToArray())));
                    }
                    // Except removes exactly the employees collected above; the rest keep their
                    // order.
                    parameter.Mitarbeiter = parameter.Mitarbeiter.Except(abgeschlossene).ToList();
                }

                FilterMitarbeiterBeiBerechtigung(parameter);
                // Ending here is required, not just a shortcut: later steps call Min over
                // parameter.Mitarbeiter, which throws on an empty sequence.
                if (parameter.Mitarbeiter.Count == 0)
                {
                    return fehler;
                }

                // The departments of the selected employees, each listed once; they drive the
                // department assignment filter further down.
                var abteilungen = parameter.Mitarbeiter.Select(x => x.Abteilung).Distinct().ToList();

                var startwoche = parameter.DatumStart.GetWeek();
                var stopwoche = parameter.DatumStop.GetWeek();
                // The load window is padded by one whole week before the start week and one after
                // the stop week, so week-based checks see the neighbouring weeks across both
                // period edges.
                var startVorwocheStart = startwoche.AddWeeks(-1).StartOfWeek;
                var stopNachwocheStop = stopwoche.AddWeeks(1).StopOfWeek;

                #region gesammte Einteilungen laden, wegen Anrechnungs Berechnung

                // Candidate bounds are collected in lists, and the loaded window becomes the
                // earliest start and the latest stop. The padded week bounds are always added, so
                // Min and Max below never run on an empty list.
                var anrechnungDatumStart = new List<DateTime>();
                var anrechnungDatumStop = new List<DateTime>();

                // A value of zero or more enables the extended opening-hours free-time check. That
                // check looks back one year from DatumStop, and one extra day is loaded in front
                // of that.
                if (parameter.GetErweiterteOeffnungszeitenFreizeit >= 0)
                {
                    anrechnungDatumStart.Add(parameter.DatumStop.AddYears(-1).AddDays(-1));
                }
                anrechnungDatumStart.Add(startVorwocheStart);
                anrechnungDatumStop.Add(stopNachwocheStop);
                // High balances depend on everything since each employee's PlusMinusKorrDatum, so
                // loading starts at the earliest such date among the selected employees.
                if (parameter.GetSaldenHoch > 0)
                {
                    anrechnungDatumStart.Add(parameter.Mitarbeiter.Min(x => x.PlusMinusKorrDatum));
                }

                // For employees whose employment type has an active averaging period, loading
                // starts the day after the earliest PlusMinusKorrDatum. It stops at the latest end
                // date found: for each employment type, the period that begins the day after that
                // type's latest PlusMinusKorrDatum, taking the maximum across types.
                if (parameter.GetUebertragDurchrechnungszeitraum)
                {
                    var mitarbeiters = parameter.Mitarbeiter.Where(x => x.Beschaeftigungstyp.DurchrechnungszeitraumAktiv);
                    if (mitarbeiters.Count() > 0)
                    {
                        anrechnungDatumStart.Add(mitarbeiters.Min(x => x.PlusMinusKorrDatum).AddDays(1));
                        anrechnungDatumStop.Add(mitarbeiters.GroupBy(x => x.Beschaeftigungstyp).Max(x =>
                            x.Key.GetDurchrechnungszeitraum(x.Max(z => z.PlusMinusKorrDatum).AddDays(1)).StopDate.Value));
                    }
                }



                // For example, if the candidates are the padded week start and an earlier
                // correction date, the correction date wins and the whole history from there is
                // loaded.
                DateTime min = anrechnungDatumStart.Min();
                DateTime max = anrechnungDatumStop.Max();

                // Day assignments are read like the hour entries below: fresh from the database,
                // without change events, over the full window.
                var eTage = BOContainerTExtensions.SelectE(Program.Stamm.EinteilungMitarbeiterTag, min, max, parameter.Mitarbeiter, true, true).ToList();
                // Hour assignments cover the same window and employees as the day assignments, so
                // both lists span the same range.
                var eStunden = eLDbCacheBefuellen(parameter.Mitarbeiter, min, max);

                #endregion

                #region Auto Fix

                // Every repair sees only assignments inside DatumStart to DatumStop, even though
                // the lists hold the wider window.
                if (parameter.FixStundeneinteilungenAnrechnung)
                {
                    // Conversion runs before crediting, so the crediting step works on the
                    // converted rows. Conversion can affect day assignments too, which is why both
                    // lists are reloaded after it.
                    var _fehler = FixStundeneinteilungenZuTageinteilungKonvertieren(eStunden.Where(x => x.Datum.IsBetweenII(parameter.DatumStart, parameter.DatumStop)).ToList());
                    fehler.AddRange(_fehler);
                    if (_fehler.Any())
                    {
                        // The hour and day assignments are reloaded after a fix that reported
                        // something, so the next fix and all later checks see the changed rows instead
                        // of the stale list. A fix that found nothing skips the reload.
                        eStunden = eLDbCacheBefuellen(parameter.Mitarbeiter, min, max);
                        eTage = BOContainerTExtensions.SelectE(Program.Stamm.EinteilungMitarbeiterTag, min, max, parameter.Mitarbeiter, true, true).ToList();
                    }

                    _fehler = FixStundeneinteilungenAnrechnung(eStunden.Where(x => x.Datum.IsBetweenII(parameter.DatumStart, parameter.DatumStop)).ToList());
                    fehler.AddRange(_fehler);
                    if (_fehler.Any())
                    {
                        // Only the hour list is reloaded after crediting; the day list keeps its
                        // state from after the conversion step.
                        eStunden = eLDbCacheBefuellen(parameter.Mitarbeiter, min, max);
                    }
                }

                if (parameter.FixEinteilungenKomprimieren)
                {
                    // Compression works on whatever hour list is current, so it sees the results
                    // of the crediting repairs when those ran.
                    var _fehler = FixEinteilungenKomprimieren(eStunden.Where(x => x.Datum.IsBetweenII(parameter.DatumStart, parameter.DatumStop)).ToList());
                    fehler.AddRange(_fehler);
                    if (_fehler.Any())
                    {
                        eStunden = eLDbCacheBefuellen(parameter.Mitarbeiter, min, max);
                    }
                }

                #endregion

                #region Lokal filter nach Zeitraume

                // The slices nest, each cut from the wider one. The first spans the week-padded
                // window, the Kw slices span the full calendar weeks of the period, and the Cache
                // slices span exactly DatumStart to DatumStop.
                var eStundenVorDatum = eStunden.Where(x => x.Datum.IsBetweenII(startVorwocheStart, stopNachwocheStop)).ToList();
                var eTageKw = eTage.Where(x => x.Datum.IsBetweenII(startwoche.StartOfWeek, stopwoche.StopOfWeek)).ToList();
                var eStundenKw = eStundenVorDatum.Where(x => x.Datum.IsBetweenII(startwoche.StartOfWeek, stopwoche.StopOfWeek)).ToList();
                var eTageCache = eTageKw.Where(x => x.Datum.IsBetweenII(parameter.DatumStart, parameter.DatumStop)).ToList();
                var eStundenCache = eStundenKw.Where(x => x.Datum.IsBetweenII(parameter.DatumStart, parameter.DatumStop)).ToList();

                // The remaining data is loaded for the exact period only, not for the widened
                // window, using the store's date and employee filters.
                var aufgabenCache = Program.Stamm.EinteilungMitarbeiterAufgabe.get(
                    new FilterBetweenDateEmployees<BOEinteilungMitarbeiterAufgabe>(parameter.DatumStart, parameter.DatumStop, parameter.Mitarbeiter)).Values.ToList();

                var umsaetzeCache = Program.Stamm.Mitarbeiterumsaetze.get(
                    new FilterBetweenDateEmployees<BOMitarbeiterumsatz>(parameter.DatumStart, parameter.DatumStop, parameter.Mitarbeiter)).Values.ToList();

                // Department assignments are filtered by the departments collected from the
                // selected employees rather than by employee.
                var abteilungsEinteilungenCache = Program.Stamm.EinteilungAbteilung.get(
                    new FilterBetweenDateDepartments<BOEinteilungAbteilung>(parameter.DatumStart, parameter.DatumStop, abteilungen)).Values.ToList();

                var zeitaufzeichnungenCache = Program.Stamm.Zeitaufzeichnung.get(
                    new FilterBetweenDateEmployees<BOZeitaufzeichnung>(parameter.DatumStart, parameter.DatumStop, parameter.Mitarbeiter)).Values.ToList();

                var zeitstempelCache = Program.Stamm.Zeitstempel.get(
                    new FilterBetweenDateEmployees<BOZeitstempel>(parameter.DatumStart, parameter.DatumStop, parameter.Mitarbeiter)).Values.ToList();

                var zeitvergleicheAbgeschlossenCache = Program.Stamm.ZeitvergleicheAbgeschlossen.get(
                    new FilterBetweenDateEmployees<ZeitvergleichAbgeschlossen>(parameter.DatumStart, parameter.DatumStop, parameter.Mitarbeiter)).Values.ToList();

                // Holidays are filtered by date alone because they do not belong to an employee.
                var feiertageCache = Program.Stamm.Feiertage.get(
                    new FilterBetweenDate<BOFeiertag>(parameter.DatumStart, parameter.DatumStop)).Values.ToList();

                var einteilungenTraining = Program.Stamm.EinteilungMitarbeiterTraining.get(new FilterBetweenDateEmployees<BOEinteilung_mitarbeiter_training>(parameter.DatumStart, parameter.DatumStop, parameter.Mitarbeiter)).Values.ToList();

                // Both lookups are built from the full-window lists after all repairs and reloads.
                // Checks that receive them therefore see the widened history in its repaired
                // state.
                var eStundenGroup = eStunden.ToLookup(x => x.Mitarbeiter);
                var eTageGroup = eTage.ToLookup(x => x.Mitarbeiter);

                #endregion

                #region Auto Fix Part2

                // Unexplained time deviations are checked against the period-cut hours, time
                // records, stamps and closed comparisons.
                if (parameter.GetZeitabweichungenUngeklaert)
                {
                    fehler.AddRange(GetZeitabweichungenUngeklaert(eStundenCache, zeitaufzeichnungenCache, zeitstempelCache, zeitvergleicheAbgeschlossenCache, parameter.Mitarbeiter));
                }

                #endregion

                #region Anzeige

                // Master-data checks run together under one flag; the Austria-specific check is
                // added only when the server configuration says so.
                if (parameter.GetStammdatenInvalide)
                {
                    fehler.AddRange(GetMitarbeiterOhneAktuellenStundenuebertrag(parameter.Mitarbeiter));

                    fehler.AddRange(FixBezeichnungSonderzeichen(parameter.Mitarbeiter));

                    fehler.AddRange(GetBewegungsdatenVorFirmeneintritt(parameter.Mitarbeiter.ToHashSet()));

                    fehler.AddRange(GetNormalstundenUnpassendFirmeneintritt(parameter.Mitarbeiter));

                    fehler.AddRange(GetZeitstempelOhneArbeitsvereinbahrung(zeitstempelCache));

                    fehler.AddRange(GetStammdatenInvalide_Standard(zeitaufzeichnungenCache, parameter.Mitarbeiter, parameter.DatumStart, parameter.DatumStop));

                    fehler.AddRange(GetRegionFehlend(parameter.Mitarbeiter));

                    fehler.AddRange(GetMinimalbesetzungOhneAktivenMitarbeiter());

                    fehler.AddRange(GetStammdatenInvalide_Superwochenenden());

                    if (Program.ConfigServer.IstOesterreich)
                    {
                        fehler.AddRange(GetStammdatenInvalide_Oesterreich());
                    }

                    fehler.AddRange(CheckUrlaubInStundenOderTagen());

                    fehler.AddRange(GetKurzarbeitStatiDubios());

                    fehler.AddRange(GetAufenthaltstitelImpolausibilitaet(parameter.Mitarbeiter));

                }

                if (parameter.GetNormalstundenUnpassend)
                {
                    fehler.AddRange(GetNormalstundenUnpassend(parameter.Mitarbeiter));

                    // The fixed monthly hours check uses DatumStop as its reference date.
                    fehler.AddRange(GetMonatsstundenFixUnpassend(parameter.Mitarbeiter, parameter.DatumStop));
                }

                if (parameter.GetVeraenderungUrlaubsanspruch)
                {
                    fehler.AddRange(GetVeraenderungUrlaubsanspruch(parameter.Mitarbeiter, parameter.DatumStart, parameter.DatumStop));
                }

                if (parameter.FixAufgabenBereinigen)
                {
                    // Receives the period's hour assignments together with its task assignments.
                    fehler.AddRange(FixAufgabenBereinigen(eStundenCache, aufgabenCache));
                }

                if (parameter.FixUnbenutzteStammdaten)
                {
                    fehler.AddRange(FixUnbenutzteStammdaten(parameter.Mitarbeiter));
                }

                if (parameter.FixVerbesserungsvorschlaege)
                {
                    fehler.AddRange(GetUnsaubereAustritte());

                    fehler.AddRange(GetFarbeZuDunkel());

                    // Only active opening-hour rule collections are checked.
                    fehler.AddRange(GetOeffnungszeitenCheck(Program.Stamm.OeffnungszeitRegelSammlungen.Values.Where(x => x.Aktiv).ToList()));

                    fehler.AddRange(GetNeueSpringerEmpfehlungen(eStundenCache));

                    fehler.AddRange(GetLeereUebertragskorrekturen(parameter.Mitarbeiter, parameter.DatumStart, parameter.DatumStop));
                }

                if (parameter.GetEinteilungenKonfliktaer)
                {
                    fehler.AddRange(GetEinteilungenKonfliktaer(eTageCache, eStundenCache, parameter.Mitarbeiter));
                }

                if (parameter.FixTageseinteilungenAnrechnung)
                {
                    var eTageFix = eTageCache.Where(x => x.Mitarbeiter.PlusMinusKorrDatum < x.Datum || x.Datum.IsBetweenII(parameter.DatumStart, parameter.DatumStop)).ToList();
                    // Both day-assignment repairs receive the same filtered list.
                    fehler.AddRange(FixTageseinteilungenAnrechnungInklUrlaub(eTageFix));
                    fehler.AddRange(FixNichtAngerechneteUrlaube(eTageFix));

                    if (Program.ConfigServer.PlausibNichtleistNormwochenStd)
                    {
                        // This weekly-sum check runs only when both the crediting repair flag and
                        // the server setting are on. It works on the full-window lookups, not the
                        // period cache.
                        fehler.AddRange(GetNichtleistungWochensummeDubios(eStundenGroup, eTageGroup, parameter.Mitarbeiter, parameter.DatumStart, parameter.DatumStop));
                    }
                }

                if (parameter.GetEinteilungenHauptstatusOhneUmsatz)
                {
                    // The improvement-suggestions flag is passed through, so this check also
                    // depends on that separate setting.
                    fehler.AddRange(GetEinteilungenHauptstatusOhneUmsatz(eStundenCache, umsaetzeCache, zeitaufzeichnungenCache, parameter.FixVerbesserungsvorschlaege));
                }

                if (parameter.GetSuperLangeWochenenden)
                {
                    fehler.AddRange(GetSuperLangeWochenenden(parameter.Mitarbeiter));
                }

                if (parameter.GetKrankmeldungenOffen)
                {
                    fehler.AddRange(GetKrankmeldungenOffen(eTageCache));
                }

                if (parameter.GetPausenFehlend)
                {
                    fehler.AddRange(GetPausenFehlend(eStundenCache));
                }

                if (parameter.GetRuhezeitZuKurz)
                {
                    // This is the only check that receives the week-padded hour list, together
                    // with the period bounds.
                    fehler.AddRange(GetRuhezeitZuKurz(eStundenVorDatum, parameter.DatumStart, parameter.DatumStop));
                }

                if (parameter.GetTagstundenUnerlaubt)
                {
                    fehler.AddRange(GetTagstundenUnerlaubt(eStundenCache));
                }

                if (parameter.GetTagstundenZuschlagspflichtig)
                {
                    fehler.AddRange(GetTagstundenZuschlagspflichtig(eStundenCache));
                }

                if (parameter.GetWochenstundenUnerlaubt)
                {
                    fehler.AddRange(GetWochenstundenUnerlaubt(eStundenCache));
                }

                if (parameter.GetMonatsJahresStundenUnerlaubt)
                {
                    // The year numbers are derived from the period bounds; the check works per
                    // employee and year rather than on loaded assignments.
                    fehler.AddRange(GetMonatsJahresStundenUnerlaubt(parameter.Mitarbeiter, Year.getYearNumbersBetweenDates(parameter.DatumStart, parameter.DatumStop)));
                }

                if (parameter.GetWochenstundenZuschlagspflichtig)
                {
                    fehler.AddRange(GetWochenstundenZuschlagspflichtig(eStundenCache));
                }

                if (parameter.GetNachtarbeitUnerlaubt)
                {
                    fehler.AddRange(GetNachtarbeitUnerlaubt(eStundenCache));
                }

                if (parameter.GetFeiertageFehlend)
                {
                    fehler.AddRange(GetFeiertageFehlend(eTageCache, parameter.Mitarbeiter, feiertageCache, eStundenCache));
                }

                // 9999 years acts as the off value; any smaller number enables the data protection
                // check with that many years.
                if (parameter.DatenschutzAusgeschiedeneMitarbeiterJahre < 9999)
                {
                    fehler.AddRange(GetDatenschutzAusgeschiedeneMitarbeiter(parameter.DatenschutzAusgeschiedeneMitarbeiterJahre));
                }

                if (parameter.GetTageseinteilungenUnbestaetigt)
                {
                    fehler.AddRange(GetTageseinteilungenUnbestaetigt(eTageCache));
                }
                if (parameter.GetStundeneinteilungenUnbestaetigt)
                {
                    fehler.AddRange(GetStundeneinteilungenUnbestaetigt(eStundenCache));
                }

                if (parameter.GetSchulungseinteilungenUndeffiniert)
                {
                    fehler.AddRange(GetSchulungseinteilungenUndeffiniert(eStundenCache, eTageCache, einteilungenTraining));
                }

                if (parameter.GetKrankenstandTageGesamtMin > 0 || parameter.GetKrankenstandDauerEinzelnMin > 0)
                {
                    // Runs when either threshold is positive. A null status list becomes an empty
                    // set, so the check never receives null.
                    fehler.AddRange(GetKrankenstaendeLange(parameter.DatumStop, parameter.Mitarbeiter, parameter.GetKrankenstandTageGesamtMin, parameter.GetKrankenstandDauerEinzelnMin,
                        (parameter.GetKrankenstandStati ?? new List<BOEinteilungStatus>()).ToHashSet(), false));
                }

                if (parameter.GetSaldenHoch > 0)
                {
                    // The same threshold that enables this check also widened the load window, so
                    // the lookups reach back to the earliest PlusMinusKorrDatum.
                    fehler.AddRange(GetSaldenHoch(parameter.Mitarbeiter, parameter.DatumStop, parameter.GetSaldenHoch, eStundenGroup, eTageGroup));
                }

                if (parameter.GetTageinteilungenMitStundeneinteilungen)
                {
                    fehler.AddRange(GetTageinteilungenMitStundeneinteilungen(eTageCache, eStundenCache));
                }

                // Minus one disables the check; zero and positive values enable it and are passed
                // on as its setting.
                if (parameter.GetVergesseneStempelungen > -1)
                {
                    fehler.AddRange(GetVergesseneStempelungen(zeitaufzeichnungenCache, zeitstempelCache, parameter.GetVergesseneStempelungen));
                }

                // Uses the same convention: minus one disables the check, and zero or more enables
                // it.
                if (parameter.GetGeaenderteArbeitsvereinbarungenHinweise > -1)
                {
                    fehler.AddRange(GetGeaenderteArbeitsvereinbarungenHinweise(parameter.Mitarbeiter, parameter.GetGeaenderteArbeitsvereinbarungenHinweise));
                }

                if (parameter.GetUmsaetzeFehlen)
                {
                    fehler.AddRange(GetUmsaetzeFehlen(abteilungsEinteilungenCache));
                }

                if (parameter.GetEinteilungenFehlen)
                {
                    fehler.AddRange(GetEinteilungenFehlen(eStundenGroup, eTageGroup, parameter.Mitarbeiter, parameter.DatumStart, parameter.DatumStop));
                }

                if (parameter.GetErweiterteOeffnungszeitenFreizeit >= 0)
                {
                    // The check itself starts exactly one year before DatumStop, one day later
                    // than the data loaded for it.
                    fehler.AddRange(GetErweiterteOeffnungszeitenFreizeit(parameter.Mitarbeiter, parameter.DatumStop.AddYears(-1), parameter.DatumStop, parameter.GetErweiterteOeffnungszeitenFreizeit));
                }

                if (parameter.GetUebertragDurchrechnungszeitraum)
                {
                    // Relies on the lookups covering the averaging-period range added to the load
                    // window earlier.
                    fehler.AddRange(GetUebertragDurchrechnungszeitraum(parameter.Mitarbeiter, eStundenGroup, eTageGroup));
                }

                if (parameter.GetAnrechnungSchulungen)
                {
                    fehler.AddRange(GetAnrechnungSchulungen(eStundenCache, eTageCache, einteilungenTraining));
                }

                #endregion
            }
            else
            {
                // Without permission the user only gets this message, and the method falls through
                // to return an empty list.
                MessageBox.Show("Sie benötigen hierfür die Berechtigung andere oder sich selber zu planen");
            }




            // Findings appear in the order their steps ran: repairs first, then the checks.
            return fehler;
        }
    }
}
