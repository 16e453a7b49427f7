/*
 * Scans master data and shift assignments for improvement hints, stale balances and upcoming
 * agreement changes, and returns each finding as an Inplausibilitaet entry. Every check reads the
 * shared collections under Program.Stamm and builds plain hint objects; none of the checks writes
 * anything itself. Each hint carries an Autokorrektur closure that captures the objects found
 * during the scan and runs only later, when invoked. The closures that change data first check the
 * current user's StammdatenAendern permission and then ask a yes/no question before touching the
 * store and the database.
 */
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using ToolSammlung;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Später: Vorgebaute Routinen; automatische Fehlersuche und FehlerBehebung
    /// </summary>
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Finds carry-over correction entries in the date range that
        /// IstLeereintrag_KannManLoeschen reports as removable under the server's UrlaubInStunden
        /// setting, and emits one non-critical suggestion for each entry.
        /// </summary>
        private IEnumerable<Inplausibilitaet> GetLeereUebertragskorrekturen(List<BOMitarbeiter> mitarbeiter, DateTime datumStart, DateTime datumStop)
        {
            List<Inplausibilitaet> ips = new List<Inplausibilitaet>();
            // ToList fixes the result set before the loop. Each iteration's i is a fresh variable,
            // so every closure deletes its own entry and not the last one found.
            foreach (var i in Program.Stamm.UebertragKorrekturen.SelectE(datumStart, datumStop, mitarbeiter, true, true).Where(x => x.IstLeereintrag_KannManLoeschen(Program.ConfigServer.UrlaubInStunden)).ToList())
            {
                ips.Add(new Inplausibilitaet()
                {
                    Abteilung = i.Mitarbeiter.Abteilung,
                    Datum = i.Datum,
                    Mitarbeiter = i.Mitarbeiter,
                    Gruppe = "Verbesserungsvorschläge",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Leerer Korrektureintrag für Übertrag-Stichtag: {i.Datum:d}",
                    Tipp = $"Eintrag löschen",
                    Autokorrektur = () => { if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) && Cliver.Message.YesNo($"Eintrag löschen?\n\n{i}")) Program.Stamm.UebertragKorrekturen.RemoveInklInDBLoeschen(i); }
                });
            }
            return ips;
        }

        /// <summary>
        /// Suggests registering an employee as a Springer for a foreign department once eL shows
        /// them working there in at least three distinct weeks.
        /// </summary>
        private IEnumerable<Inplausibilitaet> GetNeueSpringerEmpfehlungen(List<BOEinteilungMitarbeiterStunde> eL)
        {
            List<Inplausibilitaet> ips = new List<Inplausibilitaet>();
            // A lookup returns an empty sequence for a missing key, so employees with no
            // additional departments get an empty set instead of an exception.
            var zahlLookup = Program.Stamm.MitarbeiterZusatzabteilungen.Values.ToLookup(x => x.Mitarbeiter);
            foreach (var maG in eL.GroupBy(x => x.Mitarbeiter))
            {
                var zusatzAbts = zahlLookup[maG.Key].Select(x => x.Abteilung).ToHashSet();
                // Only hours outside the employee's home department and outside departments
                // already registered for them count. These are then grouped per foreign
                // department.
                foreach (var abt in maG.Where(x => x.Abteilung != maG.Key.Abteilung && !zusatzAbts.Contains(x.Abteilung)).GroupBy(x => x.Abteilung))
                {
                    // The threshold counts distinct GetWeek values, not entries. For example,
                    // hours in weeks 10, 10 and 12 give two groups and no hint, while weeks 10, 11
                    // and 12 give three groups and a hint.
                    if (abt.GroupBy(x => x.Datum.GetWeek()).Count() >= 3)
                    {
                        ips.Add(new Inplausibilitaet()
                        {
                            Abteilung = abt.Key,
                            Datum = abt.Max(x => x.Datum),
                            Mitarbeiter = maG.Key,
                            Gruppe = "Verbesserungsvorschläge",
                            Kritisch = false,
                            Wert = 0,
                            Detail = $"Mitarbeiter hat wiederholt in anderer Abteilung ausgeholfen: {abt.Key}",
                            Tipp = $"Als Springer anlegen, und sei es nur mit 0%",
                            Autokorrektur = () =>
                            {
                                // The duplicate check happens inside SpringerAnlegen at click
                                // time. A hint built earlier can be outdated if the pairing was
                                // added in the meantime.
                                SpringerAnlegen(maG.Key, abt.Key);
                            }
                        });
                    }
                }
            }
            return ips;
        }

        /// <summary>
        /// Re-checks for an existing pairing before creating one, because several hints or repeated
        /// clicks can target the same employee and department.
        /// </summary>
        private void SpringerAnlegen(BOMitarbeiter key1, BOAbteilung key2)
        {
            if (Program.Stamm.MitarbeiterZusatzabteilungen.Values.Any(x => x.Mitarbeiter == key1 && x.Abteilung == key2))
            {
                System.Windows.Forms.MessageBox.Show("Wurde bereits angelegt");
                return;
            }

            // The record is created with 0 percent share and status notSaved, and it is added to
            // the collection and inserted into the database in one call.
            if (
                Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern)
                &&
                Cliver.Message.YesNo($"Springer anlegen?"))
                Program.Stamm.MitarbeiterZusatzabteilungen.AddInklInDBNeuAnlegen(new BOMitarbeiterZusatzabteilung()
                {
                    DatenbankStatus = Tools.Database.BOStatus.notSaved,
                    Abteilung = key2,
                    Mitarbeiter = key1,
                    AnteilProzent = 0
                });
        }


        /// <summary>
        /// Loads the hour assignments for the given employees and range in one query. ToList
        /// materialises them so the callers can enumerate them repeatedly without querying again.
        /// </summary>
        private static List<BOEinteilungMitarbeiterStunde> eLDbCacheBefuellen(IEnumerable<BOMitarbeiter> Mitarbeiter, DateTime startEinteilungLaden, DateTime stopEinteilungLaden)
        {
            return Program.Stamm.EinteilungMitarbeiterStunde.SelectE(
                startEinteilungLaden, stopEinteilungLaden, Mitarbeiter, true, true).ToList();
        }

        /// <summary>
        /// Runs three per-collection checks and one cross-collection duplicate check over the
        /// active opening-hour rule sets. A per-collection hint fires only when every rule of the
        /// set has the same value, and that value is the unrestricted one.
        /// </summary>
        public static List<Inplausibilitaet> GetOeffnungszeitenCheck(List<BOOeffnungszeitRegelSammlung> aktiveSammlungen)
        {
            List<Inplausibilitaet> ips = new List<Inplausibilitaet>();

            foreach (var oez in aktiveSammlungen)
            {
                // subs is captured by the fix closures below, so a later fix changes exactly the
                // rules found in this scan.
                var subs = Program.Stamm.OeffnungszeitRegeln.Values.Where(x => x.Sammlung == oez).ToList();
                // Rule sets with no rules produce no per-collection hints.
                if (subs.Count > 0)
                {
                    // GroupBy on the start/stop pair yields one group only if all rules share it.
                    // For example, two rules with MIN/MAX give one group and a hint, but if one
                    // rule instead ends mid-year there are two groups and no hint.
                    if (subs.GroupBy(x => new { x.DatumStart, x.DatumStop }).Count() == 1 && subs.First().DatumStart == statischeVariablen.SUPPORTED_DATETIME_MIN && subs.First().DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX)
                    {
                        ips.Add(new Inplausibilitaet()
                        {
                            Abteilung = null,
                            Datum = DateTime.Now.Date,
                            Mitarbeiter = null,
                            Gruppe = "Verbesserungsvorschläge",
                            Kritisch = false,
                            Wert = 0,
                            Detail = "Alle Öffnungszeiten gelten das ganze Jahr: " + oez.ToStringUserReadable(),
                            Tipp = "Regel können vereinfacht werden. Tag-Start und Tag-Stop Einschränkungen können entfernt werden.",
                            Autokorrektur = () => GetOeffnungszeitenCheck_Fix_EntferneTagStartStop(subs)
                        });
                    }

                    if (subs.GroupBy(x => new { x.GueltigAb, x.GueltigBis }).Count() == 1 && subs.First().GueltigAb == statischeVariablen.SUPPORTED_DATETIME_MIN && subs.First().GueltigBis == statischeVariablen.SUPPORTED_DATETIME_MAX)
                    {
                        ips.Add(new Inplausibilitaet()
                        {
                            Abteilung = null,
                            Datum = DateTime.Now.Date,
                            Mitarbeiter = null,
                            Gruppe = "Verbesserungsvorschläge",
                            Kritisch = false,
                            Wert = 0,
                            Detail = "Alle Öffnungszeiten gelten in einem unbegrenzten Zeitraum: " + oez.ToStringUserReadable(),
                            Tipp = "Regel können vereinfacht werden. 'Gültig ab' und 'Gültig bis' Einschränkungen können entfernt werden.",
                            Autokorrektur = () => GetOeffnungszeitenCheck_Fix_EntferneGueltigAbBis(subs)
                        });
                    }

                    // Fires only when Feiertag is null on every rule of the set. A single rule
                    // with true or false breaks the single group.
                    if (subs.GroupBy(x => new { x.Feiertag }).Count() == 1 && subs.First().Feiertag == null)
                    {
                        ips.Add(new Inplausibilitaet()
                        {
                            Abteilung = null,
                            Datum = DateTime.Now.Date,
                            Mitarbeiter = null,
                            Gruppe = "Verbesserungsvorschläge",
                            Kritisch = false,
                            Wert = 0,
                            Detail = "Alle Öffnungszeiten gelten auch an Feiertagen: " + oez.ToStringUserReadable(),
                            Tipp = "Wenn an Feiertagen normalerweise geschlossen ist, sollte dies in Öffnungszeiten-Regel berücksichtigt werden.",
                            Autokorrektur = () => GetOeffnungszeitenCheck_Fix_NichtAnFeiertagen(subs)
                        });
                    }
                }
            }

            // Groups all active sets, including those without rules, by ToDupFinderString. Each
            // group with more than one member gives one hint, and its fix opens the first set of
            // the group in the master-data form.
            foreach (var kv in aktiveSammlungen.Select(x => new { Sammlung = x, compareString = x.ToDupFinderString() }).GroupBy(x => x.compareString).Where(x => x.Count() > 1))
            {
                ips.Add(new Inplausibilitaet()
                {
                    Abteilung = null,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = null,
                    Gruppe = "Verbesserungsvorschläge",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Folgende Öffnungszeiten-Regel-Sets scheinen den gleichen Inhalt zu haben: '{string.Join(", ", kv.Select(x => x.Sammlung.Bezeichnung))}'.",
                    Tipp = "Verwenden Sie nur eine dieser Regeln und deaktivieren Sie nicht mehr benötigte Stammdaten.",
                    Autokorrektur = () => Stammdatenverwaltung.OpenFormAndNavigateToObject(kv.First().Sammlung, true)
                });
            }

            return ips;
        }

        private static void GetOeffnungszeitenCheck_Fix_EntferneTagStartStop(List<BOOeffnungszeitRegel> subs)
        {
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) && Cliver.Message.YesNo($"Sollen folgende Regeln das ganze Jahr über gelten?\n\n{string.Join("\n", subs.Select(x => x.Bezeichnung))}"))
            {
                // Only rules whose DatumStart is still set are changed and flagged geaendert, but
                // the whole list is passed to InDBUpdaten.
                foreach (var x in subs.Where(x => x.DatumStart != null))
                {
                    x.DatumStart = null;
                    x.DatumStop = null;
                    x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                }
                Program.Stamm.OeffnungszeitRegeln.InDBUpdaten(subs);
            }
        }

        private static List<Inplausibilitaet> GetMitarbeiterOhneAktuellenStundenuebertrag(IEnumerable<BOMitarbeiter> mL)
        {
            List<Inplausibilitaet> ips = new List<Inplausibilitaet>();

            // An employee counts as stale when active and their last carry-over date lies strictly
            // before today minus three months. The list is sorted oldest first, so First() below
            // is the oldest one.
            var alteStaende = mL.Where(x => x.Aktiv && x.PlusMinusKorrDatum < DateTime.Now.Date.AddMonths(-3)).OrderBy(x => x.PlusMinusKorrDatum).ThenBy(x => x.Bezeichnung).ToList();
            if (alteStaende.Any())
            {
                var min = alteStaende.Min(x => x.PlusMinusKorrDatum);
                // All stale employees are merged into a single hint, and its Datum is the oldest
                // carry-over date.
                ips.Add(new Inplausibilitaet()
                {
                    Abteilung = null,
                    Datum = min,
                    Mitarbeiter = null,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Kritisch = false,
                    Wert = (decimal)(DateTime.Now.Date - min).TotalDays,
                    Detail = $"{alteStaende.Count} Mitarbeiter hatten letzten Übertrag vor mehr als 3 Monaten.\n{string.Join("\n", alteStaende.Select(x => $"{x.PlusMinusKorrDatum:d}: {x.Bezeichnung}"))}",
                    Tipp = "Die Plausibilitäsprüfung und andere Auswertungen werden langsamer je weiter zurück gerechnet werden muss. Machen Sie einen Übertrag oder deaktivieren Sie inaktive Mitarbeiter.",
                    Autokorrektur = () =>
                    {
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                        {
                            // Opens only the oldest stale employee. The others stay listed in the
                            // Detail text.
                            Stammdatenverwaltung.OpenFormAndNavigateToObject(alteStaende.First(), alteStaende.First().Aktiv);
                        }
                    }
                });
            }
            return ips;
        }

        private static void GetOeffnungszeitenCheck_Fix_EntferneGueltigAbBis(List<BOOeffnungszeitRegel> subs)
        {
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) && Cliver.Message.YesNo($"Sollen folgende Regeln unabhängig von der Jahreszahl gelten?\n\n{string.Join("\n", subs.Select(x => x.Bezeichnung))}"))
            {
                // Mirrors the day-range fix: only rules with GueltigAb set are cleared and
                // flagged, and the full list goes to the database update.
                foreach (var x in subs.Where(x => x.GueltigAb != null))
                {
                    x.GueltigAb = null;
                    x.GueltigBis = null;
                    x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                }
                Program.Stamm.OeffnungszeitRegeln.InDBUpdaten(subs);
            }
        }

        private static void GetOeffnungszeitenCheck_Fix_NichtAnFeiertagen(List<BOOeffnungszeitRegel> subs)
        {
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) && Cliver.Message.YesNo($"Sollen folgende Regeln nicht an Feiertagen gelten?\n\n{string.Join("\n", subs.Select(x => x.Bezeichnung))}"))
            {
                // Only rules with Feiertag still null are set to false. Rules already holding an
                // explicit value are left as they are.
                foreach (var x in subs.Where(x => x.Feiertag == null))
                {
                    x.Feiertag = false;
                    x.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                }
                Program.Stamm.OeffnungszeitRegeln.InDBUpdaten(subs);
            }
        }


        /// <summary>
        /// Reports working-agreement entries of the given employees whose start or stop falls
        /// between the day after the employee's last carry-over and TageInZukunft days from now.
        /// </summary>
        public static IEnumerable<Inplausibilitaet> GetGeaenderteArbeitsvereinbarungenHinweise(List<BOMitarbeiter> mitarbeiter, int TageInZukunft)
        {
            List<Inplausibilitaet> ips = new List<Inplausibilitaet>();

            foreach (var nsl in Program.Stamm.Normalstunden.Values.Where(x => mitarbeiter.Contains(x.Mitarbeiter)))
            {
                // The window starts one day after PlusMinusKorrDatum, so a change dated on the
                // carry-over day itself is not reported.
                var x = nsl.Mitarbeiter.PlusMinusKorrDatum.AddDays(1);

                // stop includes the current time of day, because it is derived from DateTime.Now
                // and not DateTime.Now.Date.
                DateTime stop = DateTime.Now.AddDays(TageInZukunft);
                // If the carry-over day plus one already lies past the horizon, the window is
                // empty and the entry is skipped.
                if (stop > x && (nsl.DatumStart.IsBetweenII(x, stop) || nsl.DatumStop.IsBetweenII(x, stop)))
                    ips.Add(new Inplausibilitaet()
                    {
                        Abteilung = nsl.Mitarbeiter.Abteilung,
                        Datum = (nsl.DatumStart.IsBetweenII(x, stop) ? nsl.DatumStart : nsl.DatumStop),
                        Mitarbeiter = nsl.Mitarbeiter,
                        Gruppe = "Geänderte Arbeitsvereinbarungen",
                        Kritisch = false,
                        Wert = 0,
                        Detail = $"Bevorstehende Änderung der Arbeitsvereinbarung: {nsl.ToStringUserReadable()}",
                        Tipp = $"Check ob Änderung richtig, und ob alle damit verbundenen organisatorischen Maßnahmen getroffen wurden.",
                        Autokorrektur = () =>
                        {
                        }
                    });
            }

            return ips;
        }
    }
}
