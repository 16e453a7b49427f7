/*
 * Runs three plausibility checks over the planner's master data and returns their findings as
 * Inplausibilitaet entries: missing holiday assignments, missing or unknown region data, and long
 * or frequent sick leave. Each entry has a group label, a detail text, a tip and an Autokorrektur
 * action, which for most checks opens the matching editor when the user has the needed permission.
 * The public methods read shared data from Program.Stamm. FeiertagFehlt decides each employee and
 * holiday case for GetFeiertageFehlend. tageDazwischenSindNurFeiertageUndOderTageOhneNormalstunden
 * is the block-joining test used by GetKrankenstaendeLange.
 */
using Cliver;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Decides in a fixed order and stops at the first match. First, an existing day or hour
        /// assignment with a holiday status clears the case. Then a Minimalvorlage entry makes it
        /// missing. Under the hours-only rule nothing more is checked. Otherwise positive normal
        /// hours for that day make it missing.
        /// </summary>
        private static bool FeiertagFehlt(List<BOEinteilungMitarbeiterTag> aL, List<BOEinteilungMitarbeiterStunde> eL, DateTime date, BOMitarbeiter m, bool feiertagNurStundenweiseAngerechnet)
        {
            // A holiday status counts only if it credits hours, unless the date lies after
            // DateTime.Now.GetMonth().StopOfMonth; there any holiday status is enough.
            if (aL.Where(x => x.Mitarbeiter == m && x.Datum == date && x.Status.IstFeiertag && (x.Status.StundenWerdenAngerechnet || date > DateTime.Now.GetMonth().StopOfMonth)).Count() > 0)
                return false;
            if (eL.Where(x => x.Mitarbeiter == m && x.Datum == date && x.Status.IstFeiertag && (x.Status.StundenWerdenAngerechnet || date > DateTime.Now.GetMonth().StopOfMonth)).Count() > 0)
                return false;
            // Standard template entries flag the day even when the hours-only rule is in force,
            // because this test runs before that rule.
            if (Minimalvorlage.Get(m, date).Any())
                return true;
            // With the hours-only rule, normal hours alone do not make a holiday count as missing.
            if (feiertagNurStundenweiseAngerechnet)
                return false;
            if (m.GetNormalStundenFuerTag(date) > 0)
                return true;
            return false;
        }

        public static List<Inplausibilitaet> GetFeiertageFehlend(List<BOEinteilungMitarbeiterTag> aL, List<BOMitarbeiter> pMitarbeiter, List<BOFeiertag> pFeiertageImZeitraum, List<BOEinteilungMitarbeiterStunde> eL)
        {
            List<Inplausibilitaet> rs = new List<Inplausibilitaet>();
            var feiertagstatis = Program.Stamm.Statusse.Values.Where(x => x.IstFeiertag && x.StundenWerdenAngerechnet);
            // Without such a status, the method returns this single critical entry and skips the
            // employee and holiday checks.
            if (feiertagstatis.Count() == 0)
            {
                rs.Add(new Inplausibilitaet
                {
                    Abteilung = null,
                    Mitarbeiter = null,
                    Datum = DateTime.Now.Date,
                    Wert = 0,
                    Kritisch = true,
                    Gruppe = "Fehlende Feiertagseinteilungen",
                    Detail = "Es fehlt ein Feiertag-Status für den Stunden angerechnet werden.",
                    Tipp = "Stammdaten ergänzen.",
                    Autokorrektur = () =>
                    {
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                            Stammdatenverwaltung.OpenFormAndNavigateToObject("Statusse", true);
                    }
                });
                return rs;
            }
            // True only if every hour-crediting holiday status is Stundenweise and not Tageweise.
            // One status with both flags set makes it false.
            bool stundenweiseFeiertagsregelung = feiertagstatis.All(x => x.Stundenweise && !x.Tageweise);

            foreach (BOFeiertag f in pFeiertageImZeitraum)
                foreach (BOMitarbeiter m in pMitarbeiter.Where(x => x.Beschaeftigungstyp.Feiertagsanspruch && BONormalstunden.getAusMitarbeiterFuerDatum(x, f.Datum).MitarbeiterAktiv && BOFeiertag.hasFeiertag(f, x)).ToList())
                {
                    if (FeiertagFehlt(aL, eL, f.Datum, m, stundenweiseFeiertagsregelung))
                        rs.Add(new Inplausibilitaet
                        {
                            Abteilung = m.Abteilung,
                            Mitarbeiter = m,
                            Datum = f.Datum,
                            Wert = 0,
                            Kritisch = true,
                            Gruppe = "Fehlende Feiertagseinteilungen",
                            Detail = "Keine Feiertags-Einteilung am " + f.Bezeichnung + " bei " + m.Bezeichnung + " obwohl Normalstunden oder eine Standardeinteilung hinterlegt sind.",
                            Tipp = "In Einsatzplanung Feiertag eintragen. In den Stammdaten Rechtsklick auf Feiertage und für alle künftige Feiertage bei allen Mitarbeitern hinterlegen.",
                            Autokorrektur = () =>
                            {
                                // The lambda captures this iteration's f and m, so each entry
                                // applies its own holiday to its own employee.
                                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                    f.Anwenden(m);
                            }
                        });
                }

            // Sorted by date so that Last() yields the latest stored holiday.
            var feiertage = Program.Stamm.Feiertage.Values.OrderBy(x => x.Datum).ToList();
            DateTime checkFeiertageAbInkl = DateTime.Now.Date.AddMonths(1);
            // Warns when no holidays exist or the latest one lies before today plus one month. A
            // last holiday three weeks ahead is therefore flagged.
            if (feiertage.Count == 0 || feiertage.Last().Datum < checkFeiertageAbInkl)
                rs.Add(new Inplausibilitaet
                {
                    Abteilung = null,
                    Mitarbeiter = null,
                    Datum = feiertage.Count == 0 ? DateTime.Now.Date : feiertage.Last().Datum,
                    Wert = 0,
                    Kritisch = false,
                    Gruppe = "Fehlende Feiertagseinteilungen",
                    Detail = feiertage.Count == 0 ? "Es sind keine Feiertage in den Stammdaten hinterlegt" : string.Format("Ab {0:d} sind keine Feiertage mehr in den Stammdaten hinterlegt", feiertage.Last().Datum),
                    Tipp = "Legen Sie Feiertage in den Stammdaten an.",
                    Autokorrektur = () =>
                    {
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                        {
                            Stammdatenverwaltung.OpenFormAndNavigateToObject("Feiertage", true);
                            // The import is offered only if the import source has at least one
                            // date on or after the same one-month threshold and the user confirms.
                            if (FeiertageAnlegen.GetFeiertageMitRegionen().Any(x => x.Datums.Any(z => z >= checkFeiertageAbInkl)) && Cliver.Message.YesNo("Feiertage jetzt importieren?"))
                                FeiertageAnlegen.FeiertageImport();
                        }
                    }
                });
            return rs;
        }

        public static List<Inplausibilitaet> GetRegionFehlend(List<BOMitarbeiter> pMitarbeiter)
        {
            List<Inplausibilitaet> rs = new List<Inplausibilitaet>();

            var regionen = Program.Stamm.Regionen.SelectE(true, false);

            var activeRegions = regionen.Where(x => x.Aktiv);
            // True when exactly one region is active and that region is the IsNotSet one. Two
            // active regions, even if one is unset, give false.
            bool isOnlyNA = activeRegions.Count() == 1 && activeRegions.First().IsNotSet;

            // Any region that is none of IsAT, IsDE, IsCH or IsNotSet gets its own entry, whether
            // or not it is active.
            var unknownRegions = regionen.Where(x => !x.IsAT && !x.IsDE && !x.IsCH && !x.IsNotSet);
            foreach (var r in unknownRegions)
                rs.Add(new Inplausibilitaet
                {
                    Abteilung = null,
                    Mitarbeiter = null,
                    Datum = DateTime.Now.Date,
                    Wert = 0,
                    Kritisch = false,
                    Gruppe = "Fehlende Regioninformation",
                    Detail = string.Format("Nicht zuordenbare Region {0}", r),
                    Tipp = "Das sollte nicht passieren. Scheinbar wurden Regionen manuell verändert. Bitte nehmen Sie Kontakt mit dem Support auf.",
                    Autokorrektur = () =>
                    {
                        // Opens the support dialog with a capture of the full screen taken when
                        // the action runs.
                        new SupportKontakt(Tools.Screen.Capture.CaptureFullScreen()).ShowDialog();
                    }
                });

            // With only the unset region active, one global entry takes the place of all
            // per-employee entries.
            if (isOnlyNA)
                rs.Add(new Inplausibilitaet
                {
                    Abteilung = null,
                    Mitarbeiter = null,
                    Datum = DateTime.Now.Date,
                    Wert = 0,
                    Kritisch = false,
                    Gruppe = "Fehlende Regioninformation",
                    Detail = "Es gibt keine Information über Ihr zugehöriges Bundesland. Spezielle rechtliche Bestimmungen können daher nicht geprüft werden.",
                    Tipp = "Aktivieren Sie bitte das richtige Bundesland und hinterlegen Sie es, bei den betroffenen Mitarbeitern.",
                    Autokorrektur = () =>
                    {
                        BORegion.GUIStandardRegionWechseln(false);
                    }
                });
            else
                foreach (BOMitarbeiter m in pMitarbeiter)
                {
                    // Per-employee entries are made only for active employees whose region Kuerzel
                    // is "NF".
                    if (m.Aktiv && m.Region.Kuerzel == "NF")
                        rs.Add(new Inplausibilitaet
                        {
                            Abteilung = m.Abteilung,
                            Mitarbeiter = m,
                            Datum = DateTime.Now.Date,
                            Wert = 0,
                            Kritisch = false,
                            Gruppe = "Fehlende Regioninformation",
                            Detail = string.Format("{0} hat kein zugehöriges Bundesland hinterlegt. Spezielle rechtliche Bestimmungen können daher nicht geprüft werden.", m),
                            Tipp = "Hinterlegen Sie bitte das richtige Bundesland in den Mitarbeiter-Stammdaten.",
                            Autokorrektur = () =>
                            {
                                if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                    m.GUIEditieren(null, EventArgs.Empty);
                            }
                        });
                }
            return rs;
        }

        /// <summary>
        /// Collects, per employee, the sick days in the twelve months up to pStichtag, splits them
        /// into blocks, and reports employees who exceed either the total-day threshold or the
        /// single-block threshold.
        /// </summary>
        public static List<Inplausibilitaet> GetKrankenstaendeLange(DateTime pStichtag, List<BOMitarbeiter> pMitarbeiter, int pMeldenAbTagenGesamt, int pMeldenAbDauerEinzeln, HashSet<BOEinteilungStatus> krankStatiOhneBereitsAlsErstattungsfaehigGekennzeichnet, bool forceDBUpdate)
        {
            List<Inplausibilitaet> rs = new List<Inplausibilitaet>();

            // Subtracting twelve months and adding one day gives a window of exactly one year with
            // both ends included. For a Stichtag on the 15th, the window starts on the 16th of
            // that month one year earlier.
            DateTime von = pStichtag.AddMonths(-12).AddDays(1);

            var tageseinteilungen = Program.Stamm.EinteilungMitarbeiterTag.SelectE(von, pStichtag, pMitarbeiter, krankStatiOhneBereitsAlsErstattungsfaehigGekennzeichnet, true, forceDBUpdate);
            var stundeneinteilungen = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(von, pStichtag, pMitarbeiter, krankStatiOhneBereitsAlsErstattungsfaehigGekennzeichnet, true, forceDBUpdate);
            var dma = tageseinteilungen.Select(x => new Parameter.DatumMitarbeiter { Datum = x.Datum, Mitarbeiter = x.Mitarbeiter }).Concat(stundeneinteilungen.Select(x => new Parameter.DatumMitarbeiter { Datum = x.Datum, Mitarbeiter = x.Mitarbeiter }))
                .GroupBy(x => x.Mitarbeiter).ToDictionary(x => x.Key, x => x.Select(y => y.Datum).Distinct().OrderBy(y => y).ToList());

            // Maps each region to the set of its holiday dates.
            var fDict = Program.Stamm.FeiertagRegionZuweisungen.Values.GroupBy(x => x.Region).ToDictionary(x=>x.Key, x=>x.Select(y=>y.Feiertag.Datum).ToHashSet());

            foreach (var kvp in dma)
            {
                // Null when the employee's region has no holiday assignments.
                var fMa = fDict.ContainsKey(kvp.Key.Region) ? fDict[kvp.Key.Region] : null;

                // One report per employee collects a note for every gap the helper bridges; it
                // ends up in the detail text.
                StringBuilder InfoUeberUnterbrocheneBloecke = new StringBuilder();
                // Neighbouring dates stay in one block when y is the day after x or the helper
                // accepts the gap. For example, with sick days on Thursday, Friday and Monday and
                // nothing entered over the weekend, all three form one block.
                var blöcke = kvp.Value.GroupAdjacentBy((x, y) => x == y.AddDays(-1) || tageDazwischenSindNurFeiertageUndOderTageOhneNormalstunden(x, y, fMa, InfoUeberUnterbrocheneBloecke, kvp.Key, forceDBUpdate)).ToList();
                // With a threshold of 3, a block of 3 days counts as long and a block of 2 does
                // not.
                var langeBlöcke = blöcke.Where(x => x.Count() >= pMeldenAbDauerEinzeln).ToList();
                // The && clauses bind before ||. A threshold of zero disables its own criterion,
                // so both at zero never report.
                if (pMeldenAbTagenGesamt > 0 && kvp.Value.Count() >= pMeldenAbTagenGesamt
                    || pMeldenAbDauerEinzeln > 0 && langeBlöcke.Count() > 0
                    )
                {
                    rs.Add(new Inplausibilitaet
                    {
                        Abteilung = kvp.Key.Abteilung,
                        Mitarbeiter = kvp.Key,
                        Datum = kvp.Value.Max(),
                        Kritisch = false,
                        Wert = kvp.Value.Count(),
                        Gruppe = "Kranktage gesamt min.",
                        Detail = string.Format("{0} Kranktage zwischen {1:d} und {2:d}, insgesamt in {3} Blöcken angefallen, der längste davon beinhaltet {4} Kranktage. Beschäftigungstyp: {5}.{6}{7}\n{8}",
                            kvp.Value.Count(),
                            von,
                            pStichtag,
                            blöcke.Count(),
                            blöcke.Max(x => x.Count()),
                            kvp.Key.Beschaeftigungstyp.Bezeichnung,
                            langeBlöcke.Count() > 0 ? string.Format("\nLange Krankenstände ab inkl. {0} Tage:\n", pMeldenAbDauerEinzeln) : string.Empty,
                            string.Join("\n", langeBlöcke.Select(x => string.Format("{0:d}-{1:d}", x.Min(), x.Max())).ToArray()),
                            InfoUeberUnterbrocheneBloecke.ToString()),
                        Tipp = "Nach Möglichkeit Kosten an Krankenkasse oder andere Versicherung übertragen",
                        Autokorrektur = () =>
                        {
                            Forms.Tageseinteilungen.OpenFormAndNavigateTo(kvp.Value.Min(), kvp.Value.Max(), kvp.Key);
                        },
                        Rang = langeBlöcke.Sum(x => x.Count()) // damit die größeren Abweichungen im Sortieren weiter oben sind
                    });
                }
            }

            // Sorted by Rang descending, then by total sick days ascending, then by employee name.
            return rs.OrderByDescending(x => x.Rang).ThenBy(x => x.Wert).ThenBy(x => x.MitarbeiterBezeichnung).ToList();
        }

        private static bool tageDazwischenSindNurFeiertageUndOderTageOhneNormalstunden(DateTime x, DateTime y, HashSet<DateTime> feiertageDesMitarbeiters, StringBuilder bericht, BOMitarbeiter m, bool forceDBUpdate)
        {
            // Only gaps of under six days between the two sick dates are examined; wider gaps
            // always split the block.
            if ((y - x).TotalDays < 6)
            {
                // Only the days strictly between x and y are checked; x and y themselves are
                // excluded.
                List<DateTime> dates = Tools.Time.Day.getDatesBetweenDatesExklusiveParamDates(x, y);
                // Only assignments whose status is Leistungszeit count as work that breaks a sick
                // block.
                var tageseinteilungenAnDiasenTagen = Program.Stamm.EinteilungMitarbeiterTag.SelectE(dates, new List<BOMitarbeiter> { m }, true, forceDBUpdate).Where(e => e.Status.Leistungszeit);
                var tageseinteilungenAnDiasenTagenNachDatum = tageseinteilungenAnDiasenTagen.ToLookup(e => e.Datum);

                var stundeneinteilungenAnDiasenTagen = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(dates, new List<BOMitarbeiter> { m }, true, forceDBUpdate).Where(e => e.Status.Leistungszeit);
                var stundeneinteilungenAnDiasenTagenNachDatum = stundeneinteilungenAnDiasenTagen.ToLookup(e => e.Datum);

                // The gap is bridged only when none of its days has such a day or hour assignment.
                // An empty dates list also passes All.
                if (dates.All(d => tageseinteilungenAnDiasenTagenNachDatum[d].Count() == 0 && stundeneinteilungenAnDiasenTagenNachDatum[d].Count() == 0))
                {
                    // The note tells the user that the blocks were merged across unrecorded days
                    // and should be checked.
                    bericht.AppendLine(string.Format("Zwischen {0:d} und {1:d} wurden keine Leistungszeiten zwischen eingetragenen Krankenständen eingetragen und die angrenzenden Krankenstände zu einem Block zusammengefasst. Prüfen Sie hier besonders gründlich nach.", x, y));
                    return true;
                }
            }
            return false;
        }
    }
}
