/*
 * Provides employee actions for the planning UI: collecting movement records dated before an
 * employee's entry, moving an employee to another home department, an exit wizard, and the
 * starting point for merging two employees. Moving first validates and saves the employee, then
 * offers to rebook future hour assignments and standard shifts from the old department to the new
 * one. The exit wizard checks the chosen last paid day against the last carry-over date
 * (PlusMinusKorrDatum) and the working agreements, stores the exit, and then offers cleanups. The
 * final cleanups run only once the carry-over date has reached the exit date. Nearly every step
 * asks the user first, and most steps save to the database at once.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Interface;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools.Database;

namespace Personaleinsatzplaner
{
    public partial class BOMitarbeiter : datenbankKlasse_Stammdaten1, IComparable<BOMitarbeiter>, IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv, IDatenfeldAbteilung, IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht
    {
        /// <summary>
        /// Each record must implement both IDatenfeldMitarbeiter and IDatenfeldDatum, because the
        /// unchecked casts below throw InvalidCastException otherwise. Employees with no matching
        /// records do not appear as keys in the result.
        /// </summary>
        public static Dictionary<BOMitarbeiter, Dictionary<DateTime, IEnumerable<datenbankKlasse>>> GetBewegungsdatenVorEintritt(HashSet<BOMitarbeiter> pEmployees)
        {
            List<datenbankKlasse> bewegungsdaten = new List<datenbankKlasse>();
            // A separate FilterByDateBeforeEmployeeEntry is built for each of the seven
            // collections, all from the same employee set, and their results are pooled into one
            // list before grouping.
            bewegungsdaten.AddRange(Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterByDateBeforeEmployeeEntry<BOEinteilungMitarbeiterStunde>(pEmployees), true, true).Values);
            bewegungsdaten.AddRange(Program.Stamm.EinteilungMitarbeiterTag.get(new FilterByDateBeforeEmployeeEntry<BOEinteilungMitarbeiterTag>(pEmployees), true, true).Values);
            bewegungsdaten.AddRange(Program.Stamm.EinteilungMitarbeiterAufgabe.get(new FilterByDateBeforeEmployeeEntry<BOEinteilungMitarbeiterAufgabe>(pEmployees), true, true).Values);
            bewegungsdaten.AddRange(Program.Stamm.Zeitstempel.get(new FilterByDateBeforeEmployeeEntry<BOZeitstempel>(pEmployees), true, true).Values);
            bewegungsdaten.AddRange(Program.Stamm.Zeitaufzeichnung.get(new FilterByDateBeforeEmployeeEntry<BOZeitaufzeichnung>(pEmployees), true, true).Values);
            bewegungsdaten.AddRange(Program.Stamm.EinteilungMitarbeiterBeschreibung.get(new FilterByDateBeforeEmployeeEntry<BOEinteilungMitarbeiterBeschreibung>(pEmployees), true, true).Values);
            bewegungsdaten.AddRange(Program.Stamm.EinteilungMitarbeiterTraining.get(new FilterByDateBeforeEmployeeEntry<BOEinteilung_mitarbeiter_training>(pEmployees), true, true).Values);

            // The result is grouped twice, by employee and then by date. Example: three records
            // for one employee, two of them on the same day, give one outer key whose inner
            // dictionary has two dates, one holding two records. Because GroupBy already merges
            // equal keys, ToDictionary cannot hit duplicates.
            return bewegungsdaten.GroupBy(x => ((IDatenfeldMitarbeiter)x).Mitarbeiter).ToDictionary(x => x.Key, x => x.GroupBy(z => ((IDatenfeldDatum)z).Datum).ToDictionary(z => z.Key, z => z.AsEnumerable()));
        }

        /// <summary>
        /// This is a menu event handler, so sender must be a ToolStripMenuItem whose Tag holds the
        /// target BOAbteilung, or the casts throw.
        /// </summary>
        public void mitarbeiterVerschieben(object sender, EventArgs s)
        {
            var alteAbteilung = Abteilung;
            var neueAbteilung = (BOAbteilung)((ToolStripMenuItem)sender).Tag;
            // If the employee already has an additional-department entry for the target
            // department, it is removed only after the user confirms. Declining aborts the move
            // with nothing changed. The removal happens before the validation below, so a later
            // validation error does not bring the entry back.
            var vereinigeZU = Program.Stamm.MitarbeiterZusatzabteilungen.Values.FirstOrDefault(x => x.Mitarbeiter == this && x.Abteilung == neueAbteilung);
            if (vereinigeZU != null)
            {
                if (System.Windows.Forms.MessageBox.Show("Mitarbeiter war zuvor in der Zielabteilung schon als Springer hinterlegt. Wenn die Abteilung nun zur Stammabteilung wird, wird der Springer-Eintrag nicht mehr benötigt und daher gelöscht. Fortfahren?", "Bestehenden Springer-Eintrag löschen?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                    Program.Stamm.MitarbeiterZusatzabteilungen.RemoveInklInDBLoeschen(vereinigeZU);
                else
                    return;
            }
            // The new department is assigned before isEigenschaftenKomplett runs, so the check
            // sees the new value. On error the old department is restored and nothing is saved.
            Abteilung = neueAbteilung;
            string error = isEigenschaftenKomplett(true, Program.Stamm);
            if (string.IsNullOrEmpty(error))
            {
                // The status is marked changed before Speichern. Rebooking runs only after a
                // successful save and still gets the old department, which was kept in
                // alteAbteilung.
                DatenbankStatus = BOStatus.geaendert;
                Speichern();
                NachAbteilungVerschiebenEinteilungenUmbuchen(alteAbteilung, neueAbteilung);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(error);
                Abteilung = alteAbteilung;
            }
        }

        /// <summary>
        /// Only hour assignments dated from the day after PlusMinusKorrDatum onward and still
        /// booked to the old department are candidates, so periods already carried over stay
        /// untouched. Standard shifts are offered separately afterwards, whatever the user answered
        /// about assignments.
        /// </summary>
        private void NachAbteilungVerschiebenEinteilungenUmbuchen(BOAbteilung alteAbteilung, BOAbteilung neueAbteilung)
        {
            var bisherigeEinteilungen = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, this).Where(x => x.Abteilung == alteAbteilung).ToList();

            if (bisherigeEinteilungen.Count > 0 && Cliver.Message.YesNo("Sollen Einteilungen der alten Abteilung in die neue verschoben werden?"))
            {
                // The date dialog defaults to today and cannot go below the day after the
                // carry-over date. A null result from ShowDialog is treated as a cancel.
                var pd = new ParameterDatumGroesserAls { Datum = DateTime.Now.Date, Min = PlusMinusKorrDatum.AddDays(1) };
                if (AktionParameters.ShowDialog(pd, "Startdatum", "Ab inkl. welchem Datum soll verschoben werden?") != null)
                {
                    // Example: with the carry-over date on the 31st, candidates start on the 1st
                    // of the next month. If the user picks the 15th, only assignments on or after
                    // the 15th are moved.
                    List<BOEinteilungMitarbeiterStunde> inBetrachtKommendeEinteilungen = bisherigeEinteilungen.Where(x => x.Datum >= pd.Datum).ToList();
                    if (inBetrachtKommendeEinteilungen.Count == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Keine Einteilungen ab diesem Datum in alter Abteilung");
                    }
                    else if (Cliver.Message.YesNo(string.Format("Folgende {0} Einteilungen umbuchen?\n{1}", inBetrachtKommendeEinteilungen.Count, string.Join("\n", inBetrachtKommendeEinteilungen.Select(x => x.ToStringUserReadable()).ToArray()))))
                    {
                        foreach (var e in inBetrachtKommendeEinteilungen)
                        {
                            e.DatenbankStatus = BOStatus.geaendert;
                            e.Abteilung = neueAbteilung;
                        }
                        // The status is set to geaendert before InDBUpdaten so that the batch
                        // update writes these records.
                        Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(inBetrachtKommendeEinteilungen);
                    }
                }
            }

            // Standard shifts (Minimalvorlage) are picked by department only, with no date limit,
            // and the full list is shown in the confirmation prompt.
            var standardSchichtenAlteAbteilung = Program.Stamm.Minimalvorlage.SelectE(this).Where(x => x.Abteilung == alteAbteilung).ToList();
            if (standardSchichtenAlteAbteilung.Count > 0 && Cliver.Message.YesNo("Sollen Standardschichten der alten Abteilung in die neue verschoben werden?\n\n" + string.Join(Environment.NewLine, standardSchichtenAlteAbteilung.Select(x => x.ToStringUserReadable()).ToArray())))
            {
                foreach (var e in standardSchichtenAlteAbteilung)
                {
                    e.DatenbankStatus = BOStatus.geaendert;
                    e.Abteilung = neueAbteilung;
                }
                Program.Stamm.Minimalvorlage.InDBUpdaten(standardSchichtenAlteAbteilung);
            }
        }

        /// <summary>
        /// Chooses the default date for the exit dialog. An already stored exit date wins.
        /// Otherwise an active employee with an active current agreement gets the maximum supported
        /// date.
        /// </summary>
        public void MitarbeiterAustritt(object sender, EventArgs e)
        {
            if (Austrittsdatum.HasValue)
            {
                MitarbeiterAustritt(Austrittsdatum.Value);
                return;
            }

            if (Aktiv && NormalStundenAktuell != null && NormalStundenAktuell.MitarbeiterAktiv)
            {
                MitarbeiterAustritt(statischeVariablen.SUPPORTED_DATETIME_MAX);
                return;
            }

            // In every other case the latest of three dates is used: the last agreement stop date,
            // UrlaubsanspruchBis and PlusMinusKorrDatum. DefaultIfEmpty supplies the minimum
            // supported date when the employee has no Normalstunden, so Max does not throw on an
            // empty sequence.
            MitarbeiterAustritt(new List<DateTime> { Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == this).Select(x => x.DatumStop).DefaultIfEmpty(statischeVariablen.SUPPORTED_DATETIME_MIN).Max(), UrlaubsanspruchBis, PlusMinusKorrDatum }.Max());
        }

        /// <summary>
        /// Steps run in a fixed order: validation, vacation correction, ending agreements, storing
        /// the exit, then cleanups. An abort after the exit date is stored leaves that date saved.
        /// </summary>
        public void MitarbeiterAustritt(DateTime defaultDate)
        {
            var pd = new ParameterDatum { Datum = defaultDate };
            if (AktionParameters.ShowDialog(pd, "Austrittsdatum (inkl letzter bezahlter Tag)", "Geben Sie den letzten bezahlten Tag an.") == null)
                return;

            // The exit cannot lie before the last carry-over date, because those days are already
            // settled.
            if (pd.Datum.Date < PlusMinusKorrDatum)
            {
                System.Windows.Forms.MessageBox.Show("Austrittsdatum kann nicht vor letztem Übertragsdatum liegen");
                return;
            }

            // The latest allowed date is the carry-over date plus one year and one day. Anything
            // later is rejected, and the message points the user to the missing carry-overs.
            if (pd.Datum.Date > PlusMinusKorrDatum.AddYears(1).AddDays(1))
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Ende des Urlaubsjahres von {0} kann nicht auf {1:d} verschoben werden, da Datum mehr als 1 Jahr nach dem letzten Stunenübertrag ({2:d}) liegt. Holen Sie zuerst fehlende Stundenüberträge nach oder Bearbeiten Sie die Salden und zugehörige Stichtage direkt im Mitarbeiterstamm.\n", this, pd.Datum.Date, PlusMinusKorrDatum));
                return;
            }

            // The agreement that covers the exit day itself must mark the employee as active.
            if (!GetNormalStundenEintragFuerTag(pd.Datum.Date).MitarbeiterAktiv)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Per {0:d} gibt es keine aktive Arbeitsvereinbarung. Bitte prüfen Sie das Austrittsdatum bzw. die letzte Arbeitsvereinbarung.", pd.Datum.Date));
                return;
            }

            // The check is true only when the next day falls in the same month, that is, when the
            // exit is not a month end. Example: the 30th of a 31-day month triggers the prompt,
            // the 31st does not. Ask returns 1 for the second button, "Abbrechen", which aborts.
            if (pd.Datum.Month == pd.Datum.AddDays(1).Month
                && Cliver.Message.Ask(string.Format("Sind Sie sicher, dass {0:dd.MM.yyyy} der letzte bezahlte Tag ist? Meistens endet Dienstverhältnis zum Monatsende.", pd.Datum), 0, "Stimmt so", "Abbrechen") == 1)
                return;

            // The vacation correction is always constructed but only runs when the exit day
            // differs from UrlaubsanspruchBis. Its report is shown even when entering the
            // correction is cancelled, and that cancel then stops the wizard.
            UrlaubsanspurchAendern s = new UrlaubsanspurchAendern(this, pd.Datum.Date);
            if (pd.Datum.Date != UrlaubsanspruchBis)
            {
                if (!Cliver.Message.YesNo(string.Format("Der letzte Urlaubstag wird auf {0:d} gesetzt und der Restanspruch neu berechnet. Fortfahren?", pd.Datum)))
                    return;
                s.Ausfuehren(true, true);
                TextMultiline.Show(s.Bericht, "Urlaubskorrektur", "Urlaubskorrektur Bericht");
                if (s.KorrekturErfassungAbgebrochen)
                    return;
            }

            // If any agreement reaches past the exit day, a new agreement is saved over the
            // existing ones, running from the day after the exit to the maximum supported date.
            // The prompt describes its hours as zero.
            if (Program.Stamm.Normalstunden.SelectE(this, true, false).Where(x => x.DatumStop > pd.Datum).Count() > 0)
            {
                if (!Cliver.Message.YesNo(string.Format("Normalstunden nach {0:d} werden auf 0 gesetzt. Fortfahren?", pd.Datum)))
                    return;

                var n = new BONormalstunden { Mitarbeiter = this, DatumStart = pd.Datum.Date.AddDays(1), DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX };
                n.GUISaveOverridingExisting(false);
            }

            // The exit date is stored and saved here, before any of the optional cleanups below.
            Austrittsdatum = pd.Datum.Date;
            DatenbankStatus = BOStatus.geaendert;
            Speichern();

            // Training participations after the exit day are listed. Show returns 1 for the second
            // button, "Alle Löschen", and only then are they deleted together inside one
            // transaction scope.
            var teilnVonMaIntrainingNachAustritt = Program.Stamm.EinteilungMitarbeiterTraining.SelectE(pd.Datum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, this).ToList();
            if (teilnVonMaIntrainingNachAustritt.Count > 0)
            {
                string tnText = string.Join(Environment.NewLine, teilnVonMaIntrainingNachAustritt.Select(x => x.ToStringUserReadable()).ToArray());
                var dr = Cliver.Message.Show(SystemIcons.Warning, "Mitarbeiter von geplanten Schulungen abmelden!\n" + tnText, 0, "Ignorieren (Einträge behalten)", "Alle Löschen");
                if (dr == 1)
                {
                    using (var scope = new TransactionScopeWithFinalEvent(Program.Stamm, teilnVonMaIntrainingNachAustritt))
                    {
                        Program.Stamm.EinteilungMitarbeiterTraining.RemoveRangeInklInDBLoeschen(teilnVonMaIntrainingNachAustritt);
                        scope.Complete();
                    }
                }
            }

            // Additional departments, minimal staffing entries and assignment templates are
            // removed only when the exit day is today or earlier. Declining this prompt returns at
            // once and skips every later step, including the closing message.
            if (pd.Datum <= DateTime.Now.Date)
            {
                var mitarbeiterZusatzabteilungenAlle = Program.Stamm.MitarbeiterZusatzabteilungen.SelectE(this, true, false).ToList();
                var standardEinteilungen = Program.Stamm.Minimalvorlage.SelectE(this, true, false).ToList();
                var einteilungsVorlagen = Program.Stamm.EinteilungsVorlagen.SelectE(this, true, false).ToList();
                if (mitarbeiterZusatzabteilungenAlle.Count() > 0 || standardEinteilungen.Count() > 0 || einteilungsVorlagen.Count > 0)
                {
                    if (!Cliver.Message.YesNo(string.Format("Entferne:\n  Springer Eintrag aus {0} Abteilungen.\n  {1} Einträge aus Minimalbesetzungen (Zauberstab).\n  {2} Einteilungsvorlagen.\n\nFortfahren?", mitarbeiterZusatzabteilungenAlle.Count(), standardEinteilungen.Count(), einteilungsVorlagen.Count)))
                        return;

                    // All three removals share one scope, so they are completed together by
                    // scope.Complete().
                    using (var scope = new TransactionScopeWithFinalEvent(Program.Stamm, true, mitarbeiterZusatzabteilungenAlle, standardEinteilungen, einteilungsVorlagen))
                    {
                        Program.Stamm.MitarbeiterZusatzabteilungen.RemoveRangeInklInDBLoeschen(mitarbeiterZusatzabteilungenAlle);
                        Program.Stamm.Minimalvorlage.RemoveRangeInklInDBLoeschen(standardEinteilungen);
                        Program.Stamm.EinteilungsVorlagen.RemoveRangeInklInDBLoeschen(einteilungsVorlagen);
                        scope.Complete();
                    }
                }
            }

            // The final cleanup runs only when the exit day equals the carry-over date, that is,
            // once the last carry-over has reached the exit. For an earlier exit date the user is
            // told to run the wizard again after that carry-over.
            if (pd.Datum == PlusMinusKorrDatum)
            {
                // Corrections dated after the carry-over date can no longer take effect once the
                // employee has left, so they are offered for deletion.
                var hinfaelligeKorrekturen = Program.Stamm.UebertragKorrekturen.SelectE(this).Where(x => x.Datum > PlusMinusKorrDatum).ToList();
                if (hinfaelligeKorrekturen.Count > 0)
                {
                    string hinfaelligeKorrekturenText = string.Join("\n", hinfaelligeKorrekturen.Select(x => x.ToStringUserReadable()).ToArray());
                    if (Cliver.Message.YesNo("Geplante Korrekturen löschen?\n" + hinfaelligeKorrekturenText))
                    {
                        // The report listing the corrections is shown before they are deleted, so
                        // its text still has the full list.
                        TextMultiline.Show(string.Format("{0} Austritt am {1:d}: folgende geplante Korrekturen gelöscht:\n{2}", ToStringUserReadable(), pd.Datum, hinfaelligeKorrekturenText), "Hinfällige Korrekturen gelöscht", "Austritt-Hilfe");
                        Program.Stamm.UebertragKorrekturen.RemoveRangeInklInDBLoeschen(hinfaelligeKorrekturen);
                    }
                }

                // Each account is zeroed only after its own confirmation, and each zeroing is
                // saved at once.
                if (PlusMinusStundenKorrektur != 0)
                {
                    if (Cliver.Message.YesNo(string.Format("Stundenkonto von {0} auf 0 stellen?", PlusMinusStundenKorrektur)))
                    {
                        TextMultiline.Show(string.Format("{0} am {1}: Stundenkonto von {2} auf 0 gestellt", ToStringUserReadable(), DateTime.Now, PlusMinusStundenKorrektur), "Stunden auf 0 gestellt", "Austritt-Hilfe");
                        PlusMinusStundenKorrektur = 0;
                        Speichern();
                    }
                }

                // The server setting decides which vacation balance is zeroed: hours
                // (PlusMinusUrlaubKorrektur) or days (PlusMinusUrlaubKorrekturTage).
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    if (PlusMinusUrlaubKorrektur != 0)
                    {
                        if (Cliver.Message.YesNo(string.Format("Urlaubskonto von {0} auf 0 stellen?", PlusMinusUrlaubKorrektur)))
                        {
                            TextMultiline.Show(string.Format("{0} am {1}: Urlaubskonto von {2} auf 0 gestellt", ToStringUserReadable(), DateTime.Now, PlusMinusUrlaubKorrektur), "Stunden auf 0 gestellt", "Austritt-Hilfe");
                            PlusMinusUrlaubKorrektur = 0;
                            Speichern();
                        }
                    }
                }
                else
                {
                    if (PlusMinusUrlaubKorrekturTage != 0)
                    {
                        if (Cliver.Message.YesNo(string.Format("Urlaubskonto von {0} auf 0 stellen?", PlusMinusUrlaubKorrekturTage)))
                        {
                            TextMultiline.Show(string.Format("{0} am {1}: Urlaubskonto von {2} auf 0 gestellt", ToStringUserReadable(), DateTime.Now, PlusMinusUrlaubKorrekturTage), "Stunden auf 0 gestellt", "Austritt-Hilfe");
                            PlusMinusUrlaubKorrekturTage = 0;
                            Speichern();
                        }
                    }
                }

                // Deactivation reuses the toggle handler, so it is offered only while the employee
                // is still active, which keeps it from toggling back.
                if (Aktiv && Cliver.Message.YesNo("Mitarbeiter jetzt deaktivieren?"))
                {
                    AktivStatusWechseln(null, null);
                }

                // The linked user account and the first stored photo are each deleted only if
                // present and confirmed.
                var benutzer = GetBenutzer(Program.Stamm);
                if (benutzer != null)
                    if (Cliver.Message.YesNo("Benutzer löschen?"))
                        Program.Stamm.Benutzer.RemoveInklInDBLoeschen(benutzer);

                var foto = Program.Stamm.MitarbeiterFotos.SelectE(this).FirstOrDefault();
                if (foto != null)
                    if (Cliver.Message.YesNo("Foto löschen?"))
                        Program.Stamm.MitarbeiterFotos.RemoveInklInDBLoeschen(foto);

                Cliver.Message.Inform("Fertig.");
            }
            else if (pd.Datum < DateTime.Now.Date)
                Cliver.Message.Inform("Fertig. Nach dem letzten Stundenübertrag diesen Assistenten erneut durchlaufen lassen (dabei wird die Person unter anderem deaktiviert/ausgeblendet). " +
                    "Wenn die Person schon jetzt beim Planen nicht mehr aufscheinen soll, verschieben Sie diese in der Zwischenzeit in eine andere Abteilung, in der sie nicht irritiert.");
            else
                Cliver.Message.Inform("Fertig. Nach dem letzten Stundenübertrag diesen Assistenten erneut durchlaufen lassen (dabei wird die Person unter anderem deaktiviert/ausgeblendet).");
        }

        /// <summary>
        /// Asks for the target employee of the merge. Selecting this employee again is rejected,
        /// and so is merging away the record linked to the currently logged-in user. A null target
        /// ends the handler silently.
        /// </summary>
        public void MitarbeiterZusammenfuehren(object sender, EventArgs e)
        {
            var parm = AktionParameters.ShowDialog(new Parameter.ParamMitarbeiter(), "Mitarbeiter zusammenführen", "Geben Sie den Zielmitarbeiter an. Achtung, nach der Zusammenführung bleibt nur der Zielmitarbeiter übrig, der andere wird gelöscht!");
            if (parm == null)
                return;

            var p = (Parameter.ParamMitarbeiter)parm;
            if (p.Mitarbeiter == this)
            {
                System.Windows.Forms.MessageBox.Show("Ausgewählter Mitarbeiter ist ident - integrieren nicht möglich/nötig");
                return;
            }

            if (this == Program.BenutzerAktuell.Mitarbeiter)
            {
                System.Windows.Forms.MessageBox.Show("Beim Zusammenführen würde der aktuell bedienende Benutzer gelöscht werden  - geht nicht - starten sie das Programm als anderer Benutzer neu.");
                return;
            }

            if (p.Mitarbeiter != null)
                MitarbeiterZusammenfuehrenMit(p.Mitarbeiter);
        }
    }
}
