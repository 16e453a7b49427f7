/*
 * Builds the "Stammdaten bereinigen" list of findings for master data that looks unused or stale.
 * It covers time-stamp rules, departments, branches, staffing profiles, employment agreements,
 * branch co-management links, and photos and logins of inactive employees. Each finding carries a
 * message, a tip and an Autokorrektur action that runs only when the user triggers it. Queries
 * captured in those closures are therefore evaluated at that later time. Most actions ask through
 * Cliver.Message.YesNo before changing anything. The three batch helpers below remove many records
 * at once through RemoveRangeInklInDBLoeschen.
 */
using Personaleinsatzplaner.Forms;
using Cliver;
using System.Collections.Generic;
using System;
using System.Linq;
using Personaleinsatzplaner.Berechnungen;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {

        /// <summary>
        /// The selected employees narrow only the department findings (through their branches) and
        /// the inactive-employee check; every other category scans all master data. The blocks run
        /// in a fixed sequence, and that sequence sets the order of findings in the returned list.
        /// </summary>
        private IEnumerable<Inplausibilitaet> FixUnbenutzteStammdaten(IEnumerable<BOMitarbeiter> ausgewaehlteMas )
        {
            List<Inplausibilitaet> InpsUnbenutzteStammdaten = new List<Inplausibilitaet>();
            // Deferred query: each Any below enumerates all employees again for every candidate,
            // so the cost grows with candidates times employees.
            var masAktiv = Program.Stamm.Mitarbeiter.Values.Where(x=>x.Aktiv);
            var abts=Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv);
            var fils=Program.Stamm.Filialen.Values.Where(x => x.Aktiv);
            // Keeps an active rule that no active employee references; a rule assigned only to
            // employees who have left therefore qualifies.
            var zeitstRegInAktiv = Program.Stamm.ZeitstempelRegelungen.Values.Where(x => x.Aktiv
            && !masAktiv.Any(y=>y.ZeitstempelRegelung == x) //nur die betreffen die inaktive mas
            );
            // Departments without any active employee; they are narrowed further by branch and by
            // usage before being reported.
            var abtInAktiv = Program.Stamm.Abteilungen.Values.Where(x => x.Aktiv
            && !masAktiv.Any(y => y.Abteilung == x)//nur die betreffen die inaktive mas
            );
            // An active branch qualifies when no active department points to it through Filiale.
            var filInaktiv = Program.Stamm.Filialen.Values.Where(x => x.Aktiv
            && !abts.Any(y => y.Filiale == x)
            );
            // A profile counts as used if any department, active or not, returns it from
            // GetBesetzungsprofile.
            var tvL = Program.Stamm.Besetzungsprofile.Values.Where(x => x.Aktiv
                && !Program.Stamm.Abteilungen.Values.Any(y => y.GetBesetzungsprofile().Contains(x)));
            // Selects agreements whose own MitarbeiterAktiv flag is false and which either have no
            // note or are open-ended until SUPPORTED_DATETIME_MAX.
            var inplNsInaktive = Program.Stamm.Normalstunden.Values.Where(x =>
                !x.MitarbeiterAktiv
                && (string.IsNullOrEmpty(x.Anmerkung)
                    || x.DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX));
            // ToList fixes the set of links at collection time, unlike the deferred queries above.
            var inplFilMitverwInaktiv = Program.Stamm.Filialemitverwaltungen.Values.Where(x =>
            !x.FilialeUebergeordnet.Aktiv || !x.FilialeUntergeordnet.Aktiv ).ToList();

            // One finding per unused rule, dated today and not tied to any employee or department.
            foreach (var z in zeitstRegInAktiv)
                InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                {
                    Abteilung = null, Datum=DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen",
                    Kritisch = false, Wert = new decimal(), Detail = "Die Zeitstempel-Regelung '" + z.Bezeichnung + "' wird derzeit nicht verwendet.",
                    Tipp = "Deaktivieren Sie nicht mehr benötigte Stammdaten.",
                    Autokorrektur = new Action(() => { if (Cliver.Message.YesNo("Die Zeitstempel-Regelung '" + z.Bezeichnung + "' jetzt deaktivieren?"))
                        {
                            // Called with a null sender and empty event args, matching an
                            // event-handler signature.
                            z.AktivStatusWechseln(null, EventArgs.Empty);
                        }
                    })
                });

            // Branches of the selected employees; the HashSet gives fast Contains checks for each
            // department below.
            var ausgewaehlteFils = ausgewaehlteMas.Select(x => x.ParentFiliale).ToHashSet();
            var abtInAktiv2 = abtInAktiv.Where(x => ausgewaehlteFils.Contains(x.Filiale));
            var zeitstemplelabteilungen = Program.Stamm.EinteilungMitarbeiterStunde.Values.Select(x => x.Abteilung).Distinct();
            var zusatzabteilungen = Program.Stamm.MitarbeiterZusatzabteilungen.Values.Select(x => x.Abteilung).Distinct();
            // Except also drops duplicates. A department that still appears in hourly assignments
            // or as an additional department is kept out of the list. For example, a department in
            // a selected branch with no active staff but one entry in EinteilungMitarbeiterStunde
            // is not reported.
            var zuloeschendeabteilungen = abtInAktiv2
                .Except(zeitstemplelabteilungen)
                .Except(zusatzabteilungen);
            foreach (var z in zuloeschendeabteilungen)
                InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                {
                    Abteilung = z, Datum = DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen",
                    Kritisch = false, Wert = new decimal(), Detail = "Die Abteilung '" + z.Bezeichnung + "' wird derzeit laut Schnelltest nicht verwendet.",
                    Tipp = "Deaktivieren Sie nicht mehr benötigte Stammdaten.",
                    Autokorrektur = new Action(() => { 
                        if (Cliver.Message.YesNo("Die Abteilung '" + z.Bezeichnung + "' jetzt deaktivieren?")) {
                            z.AktivStatusWechseln(null, EventArgs.Empty);
                        }
                    })
                });

            // Branch findings are not limited to the selected employees' branches.
            foreach (var z in filInaktiv)
                InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                {
                    Abteilung = null, Datum = DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen",
                    Kritisch = false, Wert = new decimal(), Detail = "Die Filiale '" + z.Bezeichnung + "' wird derzeit nicht verwendet.",
                    Tipp = "Deaktivieren Sie nicht mehr benötigte Stammdaten.",
                    Autokorrektur = new Action(() => { if (Cliver.Message.YesNo("Die Filiale '" + z.Bezeichnung + "' jetzt deaktivieren?"))
                    {
                        z.AktivStatusWechseln(null, EventArgs.Empty);
                    }
                    })
                });
            // Each Count call enumerates the deferred profile query again.
            if (tvL.Count() > 0)
            {
                // With more than three unused profiles, a summary finding offering bulk deletion
                // comes before the individual ones. Five unused profiles give six findings; one to
                // three give only the individual findings.
                if (tvL.Count() > 3)
                {
                    InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                    {
                        Abteilung = null, Datum = DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen", Kritisch = false, Wert = new decimal(), 
                        Detail = string.Format("{0} Besetzungsprofile werden derzeit nicht verwendet.", tvL.Count()),
                        Tipp = "Löschen Sie nicht mehr benötigte Stammdaten.",
                        Autokorrektur = new Action(() =>
                        {
                            // tvL is passed unevaluated, so the profile list is recomputed when
                            // the action runs, not when the finding was built.
                            UnbenuetzteTagesumsatzprofileLoeschenInklBestaetigung(tvL);
                        })
                    });
                }
                // Individual findings offer deactivation, while the summary above offers deletion.
                foreach (var z in tvL)
                    InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                    {
                        Abteilung = null, Datum = DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen", Kritisch = false, Wert = new decimal(),
                        Detail = "Das Besetzungsprofil '" + z.Bezeichnung + "' wird derzeit nicht verwendet.",
                        Tipp = "Deaktivieren Sie vorübergehend nicht mehr benötigte Stammdaten.",
                        Autokorrektur = new Action(() => { if (Cliver.Message.YesNo("Das Besetzungsprofil '" + z.Bezeichnung + "' jetzt deaktivieren?"))
                        {
                            z.AktivStatusWechseln(null, EventArgs.Empty);
                        }
                        })
                    });
            }
            // Sorting puts agreements of active employees first (true sorts above false when
            // descending), then the latest DatumStop, then the default ordering of BOMitarbeiter.
            foreach (var ns in inplNsInaktive.OrderByDescending(x => x.Mitarbeiter.Aktiv).ThenByDescending(x => x.DatumStop).ThenBy(x => x.Mitarbeiter))
            {
                var i = new Inplausibilitaet
                {
                    Abteilung = ns.Mitarbeiter.Abteilung, 
                    Datum = ns.DatumStop, Mitarbeiter = ns.Mitarbeiter, 
                    Gruppe = "Stammdaten bereinigen", Kritisch = false, Wert = new decimal(),
                    Detail = "Die Arbeitsvereinbarung '" + ns.ToStringUserReadable() + "' ist leer.",
                };
                // Uses the employee's own Aktiv flag, not the agreement's MitarbeiterAktiv used in
                // the filter.
                if (!ns.Mitarbeiter.Aktiv
                    && ns.DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX){
                    if (string.IsNullOrEmpty(ns.Anmerkung))
                    {
                        // No note on an open-ended agreement of an inactive employee leads to the
                        // exit wizard.
                        i.Tipp = "Austritt Assistent anwenden";
                        i.Autokorrektur = new Action(() => { if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern))
                            {
                                // The exit is dated the day before the agreement starts; a
                                // DatumStart on the first of a month gives the last day of the
                                // previous month. The permission check is the only guard here,
                                // with no confirmation question.
                                ns.Mitarbeiter.MitarbeiterAustritt(ns.DatumStart.AddDays(-1));
                            }
                        });
                    }
                    else
                    {
                        // A note is present, so the action only opens the agreement for manual
                        // editing and changes no data.
                        i.Tipp = "Neue Arbeitsvereinbarung zum voraussichtlichen (Wieder-)Eintritt anlegen. Wenn Mitarbeiter nicht (wieder) kommt: Austritt Assistent anwenden (zB spätestes oder voraussichtliches Pensionsantrittsalter.";
                        i.Autokorrektur = new Action(() => {
                            Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(ns, false);
                         });
                    }
                }
                else
                {
                    // Reached when the employee is active, or when the agreement has a real end
                    // date; the filter lets the latter through only with an empty note.
                    i.Tipp = "Hinterlegen Sie Arbeitszeiten, Urlaubsanspruch, Stundenlohn oder Stundensolleistung, oder löschen Sie den Eintrag, wenn Mitarbeiter nicht beschäft war.";
                    i.Autokorrektur = new Action(() => {
                        // The && short-circuits, so users without StammdatenAendern never see the
                        // question.
                        if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern)
                            && Cliver.Message.YesNo("Die Arbeitsvereinbarung '" + ns.ToStringUserReadable() + "' jetzt löschen?"))
                        {
                            ns.GUISaveOverridingExisting(false);
                        }
                    });
                }
                InpsUnbenutzteStammdaten.Add(i);
            }
            // Only the inactive employees among the selection are checked by
            // FixUnbenutzteStammdaten_Mitarbeiter.
            InpsUnbenutzteStammdaten.AddRange(FixUnbenutzteStammdaten_Mitarbeiter(
                ausgewaehlteMas.Where(x=>!x.Aktiv)));
            // Passes all active branches, not just those of the selected employees.
            InpsUnbenutzteStammdaten.AddRange(FixUnbenutzteOeffnungszeiten(fils));

            // The action only navigates to the link in Stammdatenverwaltung; nothing is removed
            // automatically.
            foreach (var z in inplFilMitverwInaktiv)
                InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                {
                    Abteilung = null, Datum=DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen",
                    Kritisch = false, Wert = new decimal(), Detail = "Mindestens eine der beiden Filialen der Mitverwaltung '" + z.ToString() + "' ist inaktiv.",
                    Tipp = "Löschen Sie nicht mehr benötigte Verknüpfungen.",
                    Autokorrektur = new Action(() => { Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(z, false); })
                });
            // Age threshold in years, measured from PlusMinusKorrDatum.
            int JahreUnbenutzt = 7;
            // An inactive employee qualifies when PlusMinusKorrDatum plus seven years is still in
            // the past and every agreement ended before today. A carry-over eight years ago
            // qualifies. All is true for an employee with no agreements, so such an employee
            // qualifies on the date alone.
            var masInaktiveDatenLoeschen = Program.Stamm.Mitarbeiter.Values.Where(x => !x.Aktiv
                    && x.PlusMinusKorrDatum.AddYears(JahreUnbenutzt) < DateTime.Now
                    && Program.Stamm.Normalstunden.Values.Where(z=>z.Mitarbeiter==x).All(z=>z.DatumStop< DateTime.Now.Date)
                );
            // Photos belonging to the employees selected above, as returned by SelectE.
            var Fotos = Program.Stamm.MitarbeiterFotos.SelectE(masInaktiveDatenLoeschen, true, false);
            int anzInaktiveFotos = Fotos.Count();
            // Nothing is added when there are no photos.
            if (anzInaktiveFotos > 0)
            {
                // A batch finding appears only for two or more photos; a single photo gets just
                // its individual finding.
                if (anzInaktiveFotos > 1)
                    InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                    {
                        Abteilung = null, Datum=DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen",
                        Kritisch = false, Wert = new decimal(), Detail = String.Format("{0} Fotos bei inaktiven Mitarbeitern", anzInaktiveFotos),
                        Tipp = "Löschen Sie nicht mehr benötigte Benutzer.",
                        Autokorrektur = new Action(() => { InaktiveFotosStapelLoeschen(Fotos); })
                    });
                // Each finding is dated with the employee's last carry-over date, so it sorts by
                // that date.
                foreach (var foto in Fotos)
                {
                    InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                    {
                        Abteilung = foto.Mitarbeiter.Abteilung,
                        Datum = foto.Mitarbeiter.PlusMinusKorrDatum, Mitarbeiter = foto.Mitarbeiter,
                        Gruppe = "Stammdaten bereinigen",
                        Kritisch = false, Wert = new decimal(),
                        Detail = String.Format("Foto bei lange inaktivem Mitarbeiter (Letzter Übertrag {0:d})", foto.Mitarbeiter.PlusMinusKorrDatum),
                        Tipp = "Löschen Sie nicht mehr benötigte Fotos.",
                        Autokorrektur = new Action(() => { foto.GUILoeschen(null, EventArgs.Empty); })
                    });
                }
            }
            // Same rule as for photos but without the seven-year gap: a carry-over before today
            // suffices. Logins are therefore offered for deletion much sooner than photos.
            var masInaktiveZeitEinteilungLoeschen = Program.Stamm.Mitarbeiter.Values.Where(x => !x.Aktiv
                    && x.PlusMinusKorrDatum < DateTime.Now.Date
                    && Program.Stamm.Normalstunden.Values.Where(z => z.Mitarbeiter == x).All(z => z.DatumStop < DateTime.Now.Date)
                );
            // Super administrators, time-recording users and Personalverwalter logins are never
            // offered for deletion by this check.
            var Benutzer = Program.Stamm.Benutzer.SelectE(masInaktiveZeitEinteilungLoeschen, true, false)
                .Where(x=>!x.IsSuperAdministrator
                    && !x.IsZeiterfassungsUser && !x.IsPersonalverwalter);
            // Count runs the filter now; the batch action below receives the deferred query and
            // evaluates it again when run.
            int anzInaktiveBenutzer = Benutzer.Count();
            if (anzInaktiveBenutzer > 0)
            {
                if (anzInaktiveBenutzer > 1)
                    InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                    {
                        Abteilung = null, Datum=DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Stammdaten bereinigen",
                        Kritisch = false, Wert = new decimal(), Detail = String.Format("{0} Benutzer bei inaktiven Mitarbeitern", anzInaktiveBenutzer),
                        Tipp = "Löschen Sie nicht mehr benötigte Benutzer.",
                        Autokorrektur = new Action(() => { InaktiveBenutzerStapelLoeschen(Benutzer); })
                    });
                foreach (var b in Benutzer)
                {
                    // As with photos, each individual login finding is dated with the employee's
                    // last carry-over.
                    InpsUnbenutzteStammdaten.Add(new Inplausibilitaet
                    {
                        Abteilung = b.Mitarbeiter.Abteilung,
                        Datum = b.Mitarbeiter.PlusMinusKorrDatum, Mitarbeiter = b.Mitarbeiter,
                        Gruppe = "Stammdaten bereinigen", Kritisch = false, Wert = new decimal(),
                        Detail = String.Format("Benutzer bei inaktivem Mitarbeiter (Letzter Übertrag {0:d})", b.Mitarbeiter.PlusMinusKorrDatum),
                        Tipp = "Löschen Sie nicht mehr benötigte Benutzer.",
                        Autokorrektur = new Action(() => { b.GUILoeschen(null, EventArgs.Empty); })
                    });
                }
            }
            // The list holds only findings; nothing has been changed in the data at this point.
            return InpsUnbenutzteStammdaten;
        }

        /// <summary>
        /// Returns silently, without any message, when the current user lacks StammdatenAendern.
        /// </summary>
        static void UnbenuetzteTagesumsatzprofileLoeschenInklBestaetigung(IEnumerable<Besetzungsprofil> tvL)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern)) return;
            // Only active profiles with status notSaved are deleted. Others in the given list are
            // skipped without notice.
            var tvLNew = tvL.Where(x=>x.Aktiv && x.DatenbankStatus== Tools.Database.BOStatus.notSaved).ToList();
            // The count and the names, one per line, both describe the filtered list, not the list
            // that was passed in.
            if (Cliver.Message.YesNo(string.Format("{0} Besetzungsprofile jetzt löschen?\n", tvLNew.Count())
                + string.Join("\n", tvLNew.Select(x => x.Bezeichnung)))){
                // Sub-units are gathered before anything is removed, so they can be deleted
                // together with their profiles.
                var propEinheiten = tvLNew.SelectMany(x => x.GetSubEinheiten(Program.Stamm)).ToList();
                // Both lists are handed to the scope; units are removed before the profiles they
                // belong to.
                using (var tSDel = new BusinessModell.Mapper.TransactionScopeWithFinalEvent(Program.Stamm, new System.Collections.IEnumerable[] { propEinheiten, tvLNew }))
                {
                    Program.Stamm.Besetzungsprofileinheiten.RemoveRangeInklInDBLoeschen(propEinheiten);
                    Program.Stamm.Besetzungsprofile.RemoveRangeInklInDBLoeschen(tvLNew);
                    // Complete is reached only if both removals return without an exception.
                    tSDel.Complete();
                }
            }
        }

        /// <summary>
        /// Deletes the given photos after confirmation. Only photos with status notSaved are considered.
        /// With none, no question is asked.
        /// </summary>
        void InaktiveFotosStapelLoeschen(IEnumerable<BOMitarbeiterFoto> fotos)
        {
            // Filtering happens before the count, so an input with no notSaved photos shows no
            // prompt at all.
            var fotosNew = fotos.Where(x=>x.DatenbankStatus == Tools.Database.BOStatus.notSaved).ToList();
            if (fotosNew.Count > 0)
            {
                // Export is offered first; declining it still leads to the delete question.
                if (Cliver.Message.YesNo("Bilder exportieren, bevor diese in Ellemex gelöscht werden?"))
                    BOMitarbeiterFoto.GuiExportieren(fotosNew);
                // The prompt lists the most recent carry-over first, one employee name and date
                // per line.
                if (Cliver.Message.YesNo(String.Format("Folgende {0} Fotos löschen?\nMitarbeiter und Bewegungsdaten bleiben erhalten.\n\n{1}", fotosNew.Count(),
                string.Join("\n", fotosNew.OrderByDescending(x=>x.Mitarbeiter.PlusMinusKorrDatum).Select(x => string.Format("{0} Stundenstand: {1:d}",  x.Mitarbeiter.ToStringUserReadable(), x.Mitarbeiter.PlusMinusKorrDatum))
                ))))
                    Program.Stamm.MitarbeiterFotos.RemoveRangeInklInDBLoeschen(fotosNew);
            }
        }
        /// <summary>
        /// Deletes the given logins after confirmation. The employee records and their transaction
        /// data stay. Only logins with status notSaved are listed and removed, and the prompt appears
        /// even when that list is empty.
        /// </summary>
        void InaktiveBenutzerStapelLoeschen(IEnumerable<BOBenutzer> benutzer)
        {
            // Unlike the photo helper, this filtered list is not checked for emptiness before the
            // prompt.
            var benutzerNew = benutzer.Where(x => x.DatenbankStatus == Tools.Database.BOStatus.notSaved).ToList();
            // Lines are sorted by latest carry-over first, each with the employee name and the
            // date.
            if (Cliver.Message.YesNo(String.Format("Folgende {0} Benutzer (Passwort, Zeiterfassungscode...)  löschen?\nMitarbeiter und Bewegungsdaten bleiben erhalten.\n\n{1}", benutzerNew.Count(),
            string.Join("\n", benutzerNew.OrderByDescending(x => x.Mitarbeiter.PlusMinusKorrDatum).Select(x => string.Format("{0} Stundenstand: {1:d}", 
            x.Mitarbeiter.ToStringUserReadable(), x.Mitarbeiter.PlusMinusKorrDatum))
            ))))
                Program.Stamm.Benutzer.RemoveRangeInklInDBLoeschen(benutzerNew);
        }
    }
}
