/*
 * Finds two kinds of plausibility findings for a cleanup action and returns them as
 * Inplausibilitaet entries. The first method narrows inactive employees, step by step, to those
 * with no data left in any listed master-data or planning table. It emits one deletable finding
 * per employee and, when there are several, a batch finding that deletes them all. The second
 * method groups training assignments by employee and day and checks them against that day's hour
 * and day assignments and normal hours. Every finding carries an Autokorrektur delegate that runs
 * only when the user triggers it, so permission checks and confirmations happen then, not while
 * the findings are built.
 */
using Cliver;
using Personaleinsatzplaner.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Returns the findings for the given employees; the result is empty when any filter step
        /// leaves no candidate, and otherwise holds one entry per remaining employee plus, for two
        /// or more, one batch entry at the end.
        /// </summary>
        private static List<Inplausibilitaet> FixUnbenutzteStammdaten_Mitarbeiter(IEnumerable<BOMitarbeiter> masInAktiv)
        {
            var ins = new List<Inplausibilitaet>();

            // Strictly earlier than the current time, so an entry date of today at midnight
            // already counts as joined.
            var kandidaten = masInAktiv.Where(x => x.Eintrittinfirma < DateTime.Now).ToArray(); //entfernt jene die erst in der Zukunft eintreten 
            // Except also drops duplicates, so each employee stays in the array at most once from
            // here on.
            kandidaten = kandidaten.Except(Program.Stamm.Benutzer.Values.Where(x => x.IsZeiterfassungsUser).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die einem Zeiterfassungs-Benutzer zugeordnet sind
            // Removes employees that still have Normalstunden records as selected by SelectE with
            // these flags.
            kandidaten = kandidaten.Where(x => !Program.Stamm.Normalstunden.SelectE(x, true, false).Any()).ToArray(); 
            // The y != x check means an employee listed as their own supervisor is not protected
            // by this rule.
            kandidaten = kandidaten.Where(x => !Program.Stamm.Mitarbeiter.Values.Any(y => y.VorgesetzterMa == x && y != x)).ToArray(); //entfernt jene die Vorgesetzte von jemanden anderen sind
            kandidaten = kandidaten.Where(x => !Program.Stamm.EinteilungMitarbeiterTraining.SelectE(x, true, false).Any()).ToArray(); //entfernt jene die zu Schulungen eingeteilt wurden
            // Each further step runs only while candidates remain, so once the array is empty no
            // more tables are queried and the method goes straight to the batch check with an
            // empty list.
            if (kandidaten.Count() > 0)
            {
                // From here on, SelectE gets the whole candidate array at once, and the employees
                // found in the result are subtracted in one Except.
                kandidaten = kandidaten.Except(Program.Stamm.EinteilungMitarbeiterTraining.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die zu Training eingeteilt wurden
                if (kandidaten.Count() > 0)
                {
                    kandidaten = kandidaten.Except(Program.Stamm.EinteilungMitarbeiterStunde.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die eingeteilt wurden
                    if (kandidaten.Count() > 0)
                    {
                        kandidaten = kandidaten.Except(Program.Stamm.EinteilungMitarbeiterTag.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die eingeteilt wurden
                        if (kandidaten.Count() > 0)
                        {
                            kandidaten = kandidaten.Except(Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die eingeteilt wurden
                            if (kandidaten.Count() > 0)
                            {
                                kandidaten = kandidaten.Except(Program.Stamm.EinteilungMitarbeiterBeschreibung.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die eingeteilt wurden
                                if (kandidaten.Count() > 0)
                                {
                                    kandidaten = kandidaten.Except(Program.Stamm.UebertragKorrekturen.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Übertrag-Korrekturen erhalten haben
                                    if (kandidaten.Count() > 0)
                                    {
                                        kandidaten = kandidaten.Except(Program.Stamm.Uebertrag.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Übertrag erhalten haben
                                        if (kandidaten.Count() > 0)
                                        {
                                            kandidaten = kandidaten.Except(Program.Stamm.Mitarbeiterumsaetze.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Umsätze zugeordnet erhalten haben
                                            if (kandidaten.Count() > 0)
                                            {
                                                kandidaten = kandidaten.Except(Program.Stamm.Zeitaufzeichnung.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Zeiten zugeordnet erhalten haben
                                                if (kandidaten.Count() > 0)
                                                {
                                                    kandidaten = kandidaten.Except(Program.Stamm.ZeitvergleicheAbgeschlossen.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Vergleich erhalten haben
                                                    if (kandidaten.Count() > 0)
                                                    {
                                                        kandidaten = kandidaten.Except(Program.Stamm.Zeitstempel.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Zeitstempel erhalten haben
                                                        if (kandidaten.Count() > 0)
                                                        {
                                                            kandidaten = kandidaten.Except(Program.Stamm.MitarbeiterFotos.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Fotos zugewiesen erhalten haben
                                                            if (kandidaten.Count() > 0)
                                                            {
                                                                kandidaten = kandidaten.Except(Program.Stamm.Minimalvorlage.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Minivorlagen erhalten haben
                                                                if (kandidaten.Count() > 0)
                                                                {
                                                                    kandidaten = kandidaten.Except(Program.Stamm.EinteilungsVorlagen.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Einteilungsvorlagen erhalten haben
                                                                    if (kandidaten.Count() > 0)
                                                                    {
                                                                        kandidaten = kandidaten.Except(Program.Stamm.MitarbeiterZusatzabteilungen.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray(); //entfernt jene die Zusatzabteilungen erhalten haben
                                                                        if (kandidaten.Count() > 0)
                                                                        {
                                                                            // Last filter; whoever is still in the array has no
                                                                            // record in any of the tables checked above.
                                                                            kandidaten = kandidaten.Except(Program.Stamm.SitzungsLog.SelectE(kandidaten, true, true).Select(x => x.Mitarbeiter)).ToArray();//entfernt jene die Sitzungen erhalten haben
                                                                            // Each entry is dated today, is not critical and has
                                                                            // Wert 0; the lambda captures the loop's current
                                                                            // employee m, so each entry deletes only its own
                                                                            // employee.
                                                                            foreach (var m in kandidaten)
                                                                                ins.Add(new Inplausibilitaet()
                                                                                {
                                                                                    Abteilung = m.Abteilung,
                                                                                    Datum = DateTime.Now.Date,
                                                                                    Mitarbeiter = m,
                                                                                    Gruppe = "Stammdaten bereinigen",
                                                                                    Kritisch = false,
                                                                                    Wert = 0,
                                                                                    Detail = $"Für den Mitarbeiter '{m.ToStringUserReadable()}' wurden keine Daten gefunden.",
                                                                                    Tipp = $"Löschen Sie nicht benötigte Daten.",
                                                                                    Autokorrektur = () =>
                                                                                    {
                                                                                        // The permission is checked when the correction is
                                                                                        // triggered; without it, or when the user answers
                                                                                        // No, nothing happens and no message is shown.
                                                                                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                                                                                            if (Cliver.Message.YesNo("Mitarbeiter '" + m.ToStringUserReadable() + "' jetzt löschen?"))
                                                                                                m.GUILoeschen(null, EventArgs.Empty);
                                                                                    }
                                                                                });
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // With a single finding the individual entry is enough; the batch entry is only added
            // for two or more.
            if (ins.Count > 1)
            {
                // Taken before the batch entry is added, so the list holds only the real employees
                // and not the batch entry's null Mitarbeiter.
                var mas = ins.Select(x => x.Mitarbeiter).ToList();
                // Wert and the count in Detail are read before this Add, so with three individual
                // entries the batch entry shows 3 while the returned list holds 4.
                ins.Add(new Inplausibilitaet()
                {
                    Abteilung = null,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = null,
                    Gruppe = "Stammdaten bereinigen",
                    Kritisch = false,
                    Wert = ins.Count,
                    Detail = $"Stapel: Für {ins.Count} Mitarbeiter wurden keine Daten gefunden.",
                    Tipp = $"Löschen Sie nicht benötigte Daten.",
                    Autokorrektur = () =>
                    {
                        // A single Yes/No dialog lists every name on its own line, and
                        // RemoveRangeInklInDBLoeschen then removes the whole snapshot in one call.
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                            if (Cliver.Message.YesNo("Folgende Mitarbeiter jetzt löschen?\n" + String.Join("\n", mas.Select(x => x.ToStringUserReadable()).ToArray())))
                                Program.Stamm.Mitarbeiter.RemoveRangeInklInDBLoeschen(mas);
                    }
                });
            }
            // The list is never null; an empty list means nothing to clean up.
            return ins;
        }

        /// <summary>
        /// Takes hour assignments (eL), day assignments (aL) and training assignments (tL) and
        /// produces up to three findings per employee and day: a private training on a day with
        /// credited hours, more credited hours than normal hours, and a non-private training with
        /// no time planned.
        /// </summary>
        private static IEnumerable<Inplausibilitaet> GetAnrechnungSchulungen(List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterTag> aL, List<BOEinteilung_mitarbeiter_training> tL)
        {
            List<Inplausibilitaet> ins = new List<Inplausibilitaet>();

            // The anonymous-type key compares Mitarbeiter and Datum by value, so all trainings of
            // one employee on one day form one group; groups are processed by date, then
            // department, then employee.
            foreach (var t in tL.GroupBy(x => new { x.Mitarbeiter, x.Datum }).OrderBy(x => x.Key.Datum).ThenBy(x => x.Key.Mitarbeiter.Abteilung).ThenBy(x => x.Key.Mitarbeiter))
            {
                // Both filters are deferred queries over the group, so each Count, Any or First
                // below runs them again.
                var perivate_schulungen = t.Where(x => x.Training.Privat);
                var nicht_private_schulungen = t.Where(x => !x.Training.Privat);
                // Only assignments whose status has TrainingZuteilungEmpfehlen set are considered;
                // all others are ignored by all three checks below.
                var einteilungenStunde = eL.Where(x => x.Datum == t.Key.Datum && x.Mitarbeiter == t.Key.Mitarbeiter && x.Status.TrainingZuteilungEmpfehlen);
                var einteilungenTag = aL.Where(x => x.Datum == t.Key.Datum && x.Mitarbeiter == t.Key.Mitarbeiter && x.Status.TrainingZuteilungEmpfehlen);

                // Credited hours from both lists are added, for example a day assignment with 4
                // and an hour assignment with 3.5 give e = 7.5.
                var e = einteilungenTag.Sum(x => x.StundenAngerechnet) + einteilungenStunde.Sum(x => x.StundenAngerechnet);
                // The first hour assignment whose status credits hours sets the department; day
                // assignments are not consulted, and with no such hour assignment the employee's
                // own department is used.
                var a = einteilungenStunde.FirstOrDefault(x => x.Status.StundenWerdenAngerechnet)?.Abteilung ?? t.Key.Mitarbeiter.Abteilung;
                // The day's normal hours are the limit for the second check.
                var n = t.Key.Mitarbeiter.GetNormalStundenFuerTag(t.Key.Datum);
                // Fires when at least one training is marked private while a qualifying hour or
                // day assignment on that day credits hours; the Detail names only the first
                // private training and, if one exists, the first non-private one.
                if (perivate_schulungen.Count() > 0 && (einteilungenStunde.Any(x => x.Status.StundenWerdenAngerechnet) || einteilungenTag.Any(x => x.Status.StundenWerdenAngerechnet)))
                    ins.Add(new Inplausibilitaet()
                    {
                        Abteilung = a,
                        Datum = t.Key.Datum,
                        Mitarbeiter = t.Key.Mitarbeiter,
                        Gruppe = "Anrechnung Schulungen",
                        Kritisch = false,
                        Wert = e,
                        Detail = $"Die Schulung '{perivate_schulungen.First().ToStringUserReadable()}' ist laut Stammdaten als 'privat' markiert. An diesem Tag wurde aber min. 1 bezahlte Schulung eingeplant." + (nicht_private_schulungen.Count() > 0 ? $" Es gibt allerdings auch eine nicht private Schulung '{nicht_private_schulungen.First().ToStringUserReadable()}' an diesem Tag" : String.Empty),
                        Tipp = $"Prüfen Sie ob Sie den richtigen Schulungsstatus verwendet haben",
                        Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToPlan(t.Key.Datum, a)
                    });

                // Strictly greater: with e = 7.5 and n = 7.5 there is no finding, while with n = 6
                // there is one, and its Wert shows 7.5.
                if (e > n)
                {
                    ins.Add(new Inplausibilitaet()
                    {
                        Abteilung = a,
                        Datum = t.Key.Datum,
                        Mitarbeiter = t.Key.Mitarbeiter,
                        Gruppe = "Anrechnung Schulungen",
                        Kritisch = false,
                        Wert = e,
                        Detail = $"Am {t.Key.Datum:d} hat {t.Key.Mitarbeiter.ToString()} {e} Stunden für Schulungen ({String.Join(", ", t.Select(x => x.Training.Bezeichnung).ToArray())}) angerechnet bekommen, obwohl nur {n} Normalstunden an diesem Tag.",
                        Tipp = $"Bei unternehmensspezifischen verpflichtenden Schulungen meistens OK. Bei persönlichkeitsbildenden Schulungen meistens unerwünscht. Prüfen Sie ob Sie den richtigen Schulungsstatus verwendet haben bzw. die richtige Anzahl an Stunden eingeplant haben.",
                        Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToPlan(t.Key.Datum, a)
                    });
                }

                // Fires when a non-private training exists but there is no qualifying hour or day
                // assignment at all; the Detail then asks the normal-hours entry whether the
                // employee is active that day to pick between "no time planned" and "not
                // employed".
                if (nicht_private_schulungen.Count() > 0 && !einteilungenStunde.Any() && !einteilungenTag.Any())
                    ins.Add(new Inplausibilitaet()
                    {
                        Abteilung = a,
                        Datum = t.Key.Datum,
                        Mitarbeiter = t.Key.Mitarbeiter,
                        Gruppe = "Anrechnung Schulungen",
                        Kritisch = false,
                        Wert = nicht_private_schulungen.Count(),
                        Detail = t.Key.Mitarbeiter.GetNormalStundenEintragFuerTag(t.Key.Datum).MitarbeiterAktiv ? $"Für die Schulung '{nicht_private_schulungen.First().ToStringUserReadable()}' wurde keine Zeit eingeplant." : $"Am Schulungstag '{nicht_private_schulungen.First().ToStringUserReadable()}' ist Mitarbeiter laut Arbeitsvereinbarung nicht beschäftigt.",
                        Tipp = $"Erstellen Sie eine Zeit-Einteilung oder löschen Sie die Schulungs-Zuordnung",
                        Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToPlan(t.Key.Datum, a)
                    });
            }
            // Findings come out grouped by employee and day in the sorted order, and within a
            // group in the order of the three checks.
            return ins;
        }
    }

}
