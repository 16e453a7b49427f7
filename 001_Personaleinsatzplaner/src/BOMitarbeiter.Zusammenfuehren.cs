/*
 * Merges one employee into another. After a permission check and up to two dialogs, it moves every
 * record that refers to this employee over to the target inside one transaction scope, then
 * deletes this employee. The first dialog picks which of the two linked users survives, when both
 * employees have one. The second picks whose working-hour agreements take priority. Working-hour
 * entries are copied as clones, while every other table has its employee or editor reference
 * rewritten in place, flagged as changed and written back in one batch per table. Both dialogs run
 * before the scope opens, so cancelling either one changes nothing.
 */
using Cliver;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Presentation.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools.Database;

namespace Personaleinsatzplaner
{
    public partial class BOMitarbeiter : datenbankKlasse_Stammdaten1, IComparable<BOMitarbeiter>, IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv, IDatenfeldAbteilung, IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht
    {
        /// <summary>
        /// Diese Methode überträgt alle Datensätze, die zu diesem Mitarbeiter gehören, auf den Ziel-Mitarbeiter und löscht diesen Mitarbeiter anschließend.
        /// </summary>
        public void MitarbeiterZusammenfuehrenMit(BOMitarbeiter _target)
        {
            // Without the StammdatenAendern permission the method ends here, before any dialog or
            // data access.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Mitarbeiter verschmelzen"))
            {
                return;
            }

            // Either user may be null. The user dialog only appears when both employees have one.
            var benutzerThis = GetBenutzer(Program.Stamm);
            var benutzerTarget = _target.GetBenutzer(Program.Stamm);

            // -1 means no user gets deleted. It stays -1 when at most one employee has a user. For
            // example, if only this employee has one, that user is re-pointed to the target
            // further down instead of being deleted.
            var destroy = -1;
            if (benutzerThis != null && benutzerTarget != null)
            {
                // Answer 0 is the button showing this employee's user and keeps it, so the
                // target's user is deleted. Answer 1 keeps the target's user. -1 aborts before
                // anything is written.
                if ((destroy = Cliver.Message.Ask("Welcher der beiden Benutzer soll bestehen bleiben? (Der andere wird unwiderruflich gelöscht bevor Zusammenführung startet)", -1, benutzerThis.ToLongString(), benutzerTarget.ToLongString())) == -1)
                {
                    return;
                }
            }

            // -1 means no priority was chosen. The copy loops below are then skipped.
            var normalstunden_prioritaet = -1;
            //Wenn der Ziel-Mitarbeiter NUR einen ungeänderten Normalstundeneintrag hat. Dann ist die Priorität immer bei Start-Mitarbeiter
            if (_target.GetNormalStunden(Program.Stamm).Length == 1 && _target.GetNormalStunden(Program.Stamm)[0].DatenbankStatus == BOStatus.saved)
            {
                // The target's single saved entry is kept, and this employee's entries are added
                // next to it without asking.
                normalstunden_prioritaet = 0;
            }
            //Ansonsten muss der Benutzer entscheiden.
            else if (_target.GetNormalStunden(Program.Stamm).Length > 0 || this.GetNormalStunden(Program.Stamm).Length > 0)
            {
                // Answers map to 0 for this employee, 1 for the target and 2 for cancel. If
                // neither employee has entries, the dialog is skipped and the value stays -1.
                normalstunden_prioritaet = Cliver.Message.Ask("Welche Arbeitsvereinbarungen haben Priorität?", 0, ToString(), _target.ToString(), "Abbrechen");
            }



            // All writes from here on belong to this scope, which is given both employees. Only
            // the path that reaches Complete at the end gets past every early return.
            using (TransactionScopeWithFinalEvent finalEvent = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600), new List<BOMitarbeiter> { this, _target }))
            {
                finalEvent.CriticalChange = true;

                // destroy is only set to 0 or 1 when both users were non-null, so the user removed
                // here exists.
                if (destroy == 0) //Benutzer von target wird entfernt
                {
                    Program.Stamm.Benutzer.RemoveInklInDBLoeschen(benutzerTarget);
                }
                else if (destroy == 1) //Benutzer von this wird entfernt
                {
                    Program.Stamm.Benutzer.RemoveInklInDBLoeschen(benutzerThis);
                }

                // Both lists are filled before any insert, so the clones added below do not change
                // what is iterated or later removed.
                var tNormalstundenThis = Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter.ID == ID).OrderBy(x => x.DatumStart).ToList();
                var tNormalstundenTarget = Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter.ID == _target.ID).OrderBy(x => x.DatumStart).ToList();

                //Normalstunden Merge
                if ((normalstunden_prioritaet == 0 || normalstunden_prioritaet == 1))
                {
                    // For priority 0 and 1, each of this employee's entries is cloned, re-pointed
                    // to the target and inserted in order of DatumStart. The originals stay until
                    // the removal step further down.
                    foreach (var x in tNormalstundenThis)
                    {
                        var nNormalstunden = (BONormalstunden)x.Clone();
                        nNormalstunden.Mitarbeiter = _target;

                        var cmd = new Aktion_NormalstundenEinfuegen(nNormalstunden, false);
                        cmd.ausfuehren();

                        // On an insert error the message is shown and the method returns before
                        // Complete. The remaining steps, including deleting this employee, then do
                        // not run.
                        if (cmd.Fehler != null)
                        {
                            MessageBox.Show(cmd.Fehler.Message);
                            return;
                        }
                    }
                }

                // For priority 1, the target's own entries are cloned and inserted again after
                // this employee's copies. The clones still point to the target because their
                // Mitarbeiter is not changed.
                if (normalstunden_prioritaet == 1)
                {
                    foreach (var n_stunden in tNormalstundenTarget)
                    {
                        var cmd = new Aktion_NormalstundenEinfuegen((BONormalstunden)n_stunden.Clone(), false);
                        cmd.ausfuehren();

                        if (cmd.Fehler != null)
                        {
                            MessageBox.Show(cmd.Fehler.Message);
                            return;
                        }
                    }
                }
                else if (normalstunden_prioritaet == 2)
                {
                    //Break here
                    return;
                }

                // Reached for priority 0, 1 and -1. With -1 nothing was copied, so this employee's
                // entries are removed without a replacement. Choosing 2 has already returned
                // above, after any chosen user was deleted in this scope and without Complete.
                Program.Stamm.Normalstunden.RemoveRangeInklInDBLoeschen(tNormalstundenThis);


                //Update Benutzer
                var ownBenutzers = Program.Stamm.Benutzer.get(new FilterByAll<BOBenutzer>(), true, true).Values.Where(x => x.Mitarbeiter == this).ToList();
                // Every user still linked to this employee, whether or not the user dialog
                // appeared, now points to the target. Each one is flagged geaendert before the
                // single batch update.
                foreach (var x in ownBenutzers)
                {
                    x.Mitarbeiter = _target;
                    x.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Benutzer.InDBUpdaten(ownBenutzers);

                //Vorgesetzter von anderem Mitarbeiter
                var vorgesetzter = Program.Stamm.Mitarbeiter.get(new FilterByAll<BOMitarbeiter>(), true, true).Values.Where(x => x.VorgesetzterMa == this).ToList();
                // Employees who had this employee as supervisor get the target as supervisor
                // instead.
                foreach (var x in vorgesetzter)
                {
                    x.VorgesetzterMa = _target;
                    x.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Mitarbeiter.InDBUpdaten(vorgesetzter);

                //Update Settings
                var einstell = Program.Stamm.Einstellungen.get(new FilterByAll<BOEinstellungen>(), true, true).Values.FirstOrDefault();
                // The settings record is only written back when this employee holds at least one
                // of the two roles. Each role is checked on its own because one employee can hold
                // both.
                if (einstell.Personalverwalter == this || einstell.Superadministrator == this)
                {
                    if (einstell.Personalverwalter == this)
                    {
                        einstell.Personalverwalter = _target;
                    }
                    if (einstell.Superadministrator == this)
                    {
                        einstell.Superadministrator = _target;
                    }

                    Program.Stamm.Einstellungen.InDBUpdaten(einstell);
                }

                //Einteilungsdaten
                var tEinteilungMitarbeiterStunde = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByEmployee<BOEinteilungMitarbeiterStunde>(this), true, true).Values.ToList();
                // The same pattern repeats for each table: load the rows matching a filter,
                // replace the reference, flag the row geaendert, then write the whole list with
                // one InDBUpdaten call. An empty list still reaches that call.
                foreach (var eintr in tEinteilungMitarbeiterStunde)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(tEinteilungMitarbeiterStunde);

                var tEinteilungMitarbeiterStunde2 = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByEditor<BOEinteilungMitarbeiterStunde>(this), true, true).Values.ToList();
                // Separate from ownership, rows last edited by this employee have their
                // ZuletztBearbeitetVon moved to the target. A row can appear both here and in the
                // owner query.
                foreach (var eintr in tEinteilungMitarbeiterStunde2)
                {
                    eintr.ZuletztBearbeitetVon = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(tEinteilungMitarbeiterStunde2);


                // Day assignments follow the same owner-then-editor order as the hour assignments
                // above.
                var tEinteilungMitarbeiterTag = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByEmployee<BOEinteilungMitarbeiterTag>(this), true, true).Values.ToList();
                foreach (var eintr in tEinteilungMitarbeiterTag)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungMitarbeiterTag.InDBUpdaten(tEinteilungMitarbeiterTag);

                var tEinteilungMitarbeiterTag2 = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByEditor<BOEinteilungMitarbeiterTag>(this), true, true).Values.ToList();
                foreach (var eintr in tEinteilungMitarbeiterTag2)
                {
                    eintr.ZuletztBearbeitetVon = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungMitarbeiterTag.InDBUpdaten(tEinteilungMitarbeiterTag2);


                // Task assignments, revenues and descriptions below are only re-pointed by owner;
                // no editor query is run for them.
                var tEinteilungMitarbeiterAufgabe = Program.Stamm.EinteilungMitarbeiterAufgabe.get(new FilterByEmployee<BOEinteilungMitarbeiterAufgabe>(this), true, true).Values.ToList();
                foreach (var eintr in tEinteilungMitarbeiterAufgabe)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungMitarbeiterAufgabe.InDBUpdaten(tEinteilungMitarbeiterAufgabe);


                var tMitarbeiterumsatz = Program.Stamm.Mitarbeiterumsaetze.get(new FilterByEmployee<BOMitarbeiterumsatz>(this), true, true).Values.ToList();
                foreach (var eintr in tMitarbeiterumsatz)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Mitarbeiterumsaetze.InDBUpdaten(tMitarbeiterumsatz);


                var tEinteilungMitarbeiterBeschreibung = Program.Stamm.EinteilungMitarbeiterBeschreibung.get(new FilterByEmployee<BOEinteilungMitarbeiterBeschreibung>(this), true, true).Values.ToList();
                foreach (var eintr in tEinteilungMitarbeiterBeschreibung)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungMitarbeiterBeschreibung.InDBUpdaten(tEinteilungMitarbeiterBeschreibung);


                // Session log rows are moved as well, so the history stays attached to the
                // surviving employee.
                var tSitzungsLog = Program.Stamm.SitzungsLog.get(new FilterByEmployee<BOSitzung>(this), true, true).Values.ToList();
                foreach (var eintr in tSitzungsLog)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.SitzungsLog.InDBUpdaten(tSitzungsLog);

                var tEinteilungsVorlagen = Program.Stamm.EinteilungsVorlagen.get(new FilterByEmployee<BOEinteilngsVorlage>(this), true, true).Values.ToList();
                foreach (var eintr in tEinteilungsVorlagen)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungsVorlagen.InDBUpdaten(tEinteilungsVorlagen);

                var tMitarbeiterZusatzabteilung = Program.Stamm.MitarbeiterZusatzabteilungen.get(new FilterByEmployee<BOMitarbeiterZusatzabteilung>(this), true, true).Values.ToList();
                foreach (var eintr in tMitarbeiterZusatzabteilung)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.MitarbeiterZusatzabteilungen.InDBUpdaten(tMitarbeiterZusatzabteilung);

                var tEinteilungMitarbeiterTraining = Program.Stamm.EinteilungMitarbeiterTraining.get(new FilterByEmployee<BOEinteilung_mitarbeiter_training>(this), true, true).Values.ToList();
                foreach (var eintr in tEinteilungMitarbeiterTraining)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.EinteilungMitarbeiterTraining.InDBUpdaten(tEinteilungMitarbeiterTraining);


                // Photos are re-pointed rather than copied, so the target ends up with its own
                // photos plus this employee's.
                var tMitarbeiterFotos = Program.Stamm.MitarbeiterFotos.get(new FilterByEmployee<BOMitarbeiterFoto>(this), true, true).Values.ToList();
                foreach (var eintr in tMitarbeiterFotos)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.MitarbeiterFotos.InDBUpdaten(tMitarbeiterFotos);

                // Time records and time stamps are moved as they are, without merging or checking
                // for overlaps with the target's entries.
                var tZeitaufzeichnung = Program.Stamm.Zeitaufzeichnung.get(new FilterByEmployee<BOZeitaufzeichnung>(this), true, true).Values.ToList();
                foreach (var eintr in tZeitaufzeichnung)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Zeitaufzeichnung.InDBUpdaten(tZeitaufzeichnung);


                var tZeitstempel = Program.Stamm.Zeitstempel.get(new FilterByEmployee<BOZeitstempel>(this), true, true).Values.ToList();
                foreach (var eintr in tZeitstempel)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Zeitstempel.InDBUpdaten(tZeitstempel);

                // Closed time comparisons and carry-over corrections keep their values and only
                // change their employee.
                var tZeitvergleichAbgeschlossen = Program.Stamm.ZeitvergleicheAbgeschlossen.get(new FilterByEmployee<ZeitvergleichAbgeschlossen>(this), true, true).Values.ToList();
                foreach (var eintr in tZeitvergleichAbgeschlossen)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.ZeitvergleicheAbgeschlossen.InDBUpdaten(tZeitvergleichAbgeschlossen);

                var tUebertragKorrekturen = Program.Stamm.UebertragKorrekturen.get(new FilterByEmployee<BOUebertragKorrektur>(this), true, true).Values.ToList();
                foreach (var eintr in tUebertragKorrekturen)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.UebertragKorrekturen.InDBUpdaten(tUebertragKorrekturen);

                var tMinimalvorlage = Program.Stamm.Minimalvorlage.get(new FilterByEmployee<Minimalvorlage>(this), true, true).Values.ToList();
                foreach (var eintr in tMinimalvorlage)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Minimalvorlage.InDBUpdaten(tMinimalvorlage);

                // Carry-overs and customer bookings are looked up with SelectE on this employee
                // instead of a filter object, but are updated the same way.
                var tUebertrag = Program.Stamm.Uebertrag.SelectE(this, true, true).ToList();
                foreach (var eintr in tUebertrag)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.Uebertrag.InDBUpdaten(tUebertrag);

                var tKundenTerminBuchungen = Program.Stamm.KundenTerminBuchungen.SelectE(this, true, true).ToList();
                foreach (var eintr in tKundenTerminBuchungen)
                {
                    eintr.Mitarbeiter = _target;
                    eintr.DatenbankStatus = BOStatus.geaendert;
                }
                Program.Stamm.KundenTerminBuchungen.InDBUpdaten(tKundenTerminBuchungen);


                // This point is only reached once every reference above has been moved. After that
                // the employee record itself is deleted.
                this.DatenbankStatus = BOStatus.saved;
                Program.Stamm.Mitarbeiter.RemoveInklInDBLoeschen(this);

                // Complete is only reached on this path. Every earlier return leaves the using
                // block without it.
                finalEvent.Complete();
            }
        }
    }
}
