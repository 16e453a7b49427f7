/*
 * Handles an employee record's hour balance, deletion, ID change and validation. The balance
 * counts from a stored carry-over date (PlusMinusKorrDatum), where it equals
 * PlusMinusStundenKorrektur: credited hours from day and hour assignments are added, and normal
 * hours from GetNormalStundenFuerZeitraum are subtracted, going forward or backward in time.
 * Deletion checks linked data first, then removes the linked user and saved normal hours in one
 * transaction, restoring the normal hours if the base delete throws. An ID change inserts a clone
 * under the new ID and merges the old record into it. Validation normalises dates and builds a
 * message string, where an empty string means the record is complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Interface;

using Tools;
using Tools.Database;

namespace Personaleinsatzplaner {
    public partial class BOMitarbeiter : datenbankKlasse_Stammdaten1, IComparable<BOMitarbeiter>, IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv, IDatenfeldAbteilung, IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht {
        /// <summary>
        /// Forward-only balance from per-employee lookups over a date range. Entries between the
        /// carry-over date and _datum (as IsBetweenEI bounds them) are summed, and normal hours
        /// from the day after the carry-over up to _datum are subtracted, with monthly fixed hours
        /// not preferred. Example: correction 5, hour entries 40, day entries 8, normal hours 45
        /// gives 5 + 40 + 8 - 45 = 8.
        /// </summary>
        public decimal GetPlusMinusStundenSimple(DateTime _datum, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLMitarbeiterCacheZeitraumUngefiltert, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLMitarbeiterCacheZeitraumUngefiltert) {
            if (_datum > PlusMinusKorrDatum) {
                decimal einschichtigStundenDiese = eLMitarbeiterCacheZeitraumUngefiltert[this].Where(x => x.Datum.IsBetweenEI(PlusMinusKorrDatum, _datum)).Sum(x => x.StundenAngerechnet);
                decimal mehrschichtigStundenDiese = aLMitarbeiterCacheZeitraumUngefiltert[this].Where(x => x.Datum.IsBetweenEI(PlusMinusKorrDatum, _datum)).Sum(x => x.StundenAngerechnet);
                decimal normalstundenDiese = GetNormalStundenFuerZeitraum(PlusMinusKorrDatum.AddDays(1), _datum, false);

                return PlusMinusStundenKorrektur + einschichtigStundenDiese + mehrschichtigStundenDiese - normalstundenDiese;
            }

            // On the carry-over day itself nothing has accrued yet, so the stored correction is
            // the balance.
            if (_datum == PlusMinusKorrDatum) {
                return PlusMinusStundenKorrektur;
            }

            // Dates before the carry-over cannot be handled here; GetPlusMinusStunden takes lists
            // and can also count backward.
            throw new ArgumentException($"PlusMinusStunden von {this} können nicht für Vergangenheit ({_datum:d} < Übertrag am {PlusMinusKorrDatum:d}) errechnet werden.");
        }

        /// <summary>
        /// The caller must pass assignments that lie only on the side of the carry-over date that
        /// _datum lies on; the guards below throw otherwise. Going backward, the steps of the
        /// forward case are undone: credited hours are subtracted and normal hours are added back.
        /// Example: correction 10, credited 16, normal hours for the span 20 gives 10 - 16 + 20 =
        /// 14 at _datum.
        /// </summary>
        public decimal GetPlusMinusStunden(DateTime _datum, IEnumerable<BOEinteilungMitarbeiterTag> aL, IEnumerable<BOEinteilungMitarbeiterStunde> eL, bool MonatsFixstundenWennVorhandenBevorzugen) {
            decimal plusMinusStundenErrechnung = PlusMinusStundenKorrektur;

            // Backward case, with _datum before the carry-over.
            if (_datum < PlusMinusKorrDatum) {
                // Any entry after the carry-over date would fall outside the backward span, so it
                // is rejected instead of being counted wrongly.
                if (aL.Any(x => x.Datum > PlusMinusKorrDatum) || eL.Any(x => x.Datum > PlusMinusKorrDatum)) {
                    throw new InvalidOperationException("Keine Elemente nach Stundenübertrag erwartet beim ermitteln der Plus-/Minus Stunden. Stichtag: " + _datum.ToString("d") + " Mitarbeiter: " + ToStringUserReadable());
                }

                foreach (BOEinteilungMitarbeiterTag x in aL) {
                    plusMinusStundenErrechnung -= x.StundenAngerechnet;
                }

                foreach (BOEinteilungMitarbeiterStunde y in eL) {
                    plusMinusStundenErrechnung -= y.StundenAngerechnet;
                }

                // The span runs from the day after _datum through the carry-over date, so _datum
                // itself is not counted as owed time.
                plusMinusStundenErrechnung += GetNormalStundenFuerZeitraum(_datum.AddDays(1), PlusMinusKorrDatum, MonatsFixstundenWennVorhandenBevorzugen);
            } else if (_datum > PlusMinusKorrDatum) {
                // Forward case: entries on or before the carry-over are already part of
                // PlusMinusStundenKorrektur and would be counted twice.
                if (aL.Any(x => x.Datum <= PlusMinusKorrDatum) || eL.Any(x => x.Datum <= PlusMinusKorrDatum)) {
                    throw new InvalidOperationException("Keine Elemente vor Stundenübertrag erwartet beim ermitteln der Plus-/Minus Stunden. Stichtag: " + _datum.ToString("d") + " Mitarbeiter: " + ToStringUserReadable());
                }

                foreach (BOEinteilungMitarbeiterTag x in aL) {
                    plusMinusStundenErrechnung += x.StundenAngerechnet;
                }

                foreach (BOEinteilungMitarbeiterStunde y in eL) {
                    plusMinusStundenErrechnung += y.StundenAngerechnet;
                }

                // Normal hours start the day after the carry-over, matching the Simple variant.
                plusMinusStundenErrechnung -= GetNormalStundenFuerZeitraum(PlusMinusKorrDatum.AddDays(1), _datum, MonatsFixstundenWennVorhandenBevorzugen);
            } else if (aL.Any() || eL.Any()) {
                throw new InvalidOperationException($"Leere Listen erwartet beim ermitteln der Plus-/Minus Stunden. Stichtag: {_datum:d} Mitarbeiter: {ToStringUserReadable()}");
            }

            return plusMinusStundenErrechnung;
        }

        /// <summary>
        /// Plain sum of credited hours over both lists; empty lists give 0.
        /// </summary>
        public static decimal getStundenAngerechnet(List<BOEinteilungMitarbeiterStunde> eL, List<BOEinteilungMitarbeiterTag> aL) {
            decimal returnValue = 0;

            foreach (BOEinteilungMitarbeiterStunde x in eL) {
                returnValue += x.StundenAngerechnet;
            }

            foreach (BOEinteilungMitarbeiterTag x in aL) {
                returnValue += x.StundenAngerechnet;
            }

            return returnValue;
        }

        /// <summary>
        /// Loads this employee's hour and day assignments between _start and _stop from
        /// Program.Stamm and sums them; _dbAuslesen is passed on to both loads.
        /// </summary>
        public decimal getStundenAngerechnet(DateTime _start, DateTime _stop, bool _dbAuslesen) {
            return getStundenAngerechnet(
                Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(_start, _stop, this), true, _dbAuslesen).Values.ToList(),
                Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(_start, _stop, this), true, _dbAuslesen).Values.ToList()
                );
        }

        public override object GUINeuMitRueckgabewert(object sender, EventArgs e) {
            return base.GUINeuMitRueckgabewert(sender, e);
        }

        /// <summary>
        /// Order matters: self-deletion is blocked first, then each kind of linked record (hour and
        /// day assignments, revenue, time stamps, trainings) is probed. The first hit cancels with
        /// an example record. Only after confirmation does the transaction start. If the base
        /// delete throws, the employee is deactivated when still active.
        /// </summary>
        public override void GUILoeschen(object sender, EventArgs e) {
            if (Program.BenutzerAktuell.Mitarbeiter == this) {
                MessageBox.Show("Sie können sich nicht selbst löschen");
                return;
            }

            BOEinteilungMitarbeiterStunde ems = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(this, true, true).FirstOrDefault();
            if (ems != null) {
                MessageBox.Show($"Löschen nicht möglich. Es gibt bereits Einteilungen zu diesem Mitarbeiter. zB {ems.ToStringUserReadable()}\n\nTipp: Stammdaten anonymisieren und Mitarbeiter deaktivieren.");
                return;
            }
            BOEinteilungMitarbeiterTag emt = Program.Stamm.EinteilungMitarbeiterTag.SelectE(this, true, true).FirstOrDefault();
            if (emt != null) {
                MessageBox.Show($"Löschen nicht möglich. Es gibt bereits Einteilungen zu diesem Mitarbeiter. zB {emt.ToStringUserReadable()}\n\nTipp: Stammdaten anonymisieren und Mitarbeiter deaktivieren.");
                return;
            }
            BOMitarbeiterumsatz mu = Program.Stamm.Mitarbeiterumsaetze.SelectE(this, true, true).FirstOrDefault();
            if (mu != null) {
                MessageBox.Show($"Löschen nicht möglich. Es gibt bereits Umsatzdaten zu diesem Mitarbeiter. zB {mu.ToStringUserReadable()}\n\nTipp: Stammdaten anonymisieren und Mitarbeiter deaktivieren.");
                return;
            }
            BOZeitstempel z = Program.Stamm.Zeitstempel.SelectE(this, true, true).FirstOrDefault();
            if (z != null) {
                MessageBox.Show($"Löschen nicht möglich. Es gibt bereits Zeiterfassungen zu diesem Mitarbeiter. zB {z.ToStringUserReadable()}\n\nTipp: Stammdaten anonymisieren und Mitarbeiter deaktivieren.");
                return;
            }
            BOEinteilung_mitarbeiter_training em_ft = Program.Stamm.EinteilungMitarbeiterTraining.SelectE(this, true, true).FirstOrDefault();
            if (em_ft != null) {
                MessageBox.Show($"Löschen nicht möglich. Es gibt bereits Trainings/Qualifikationen zu diesem Mitarbeiter. zB {em_ft.ToStringUserReadable()}\n\nTipp: Stammdaten anonymisieren und Mitarbeiter deaktivieren.");
                return;
            }

            if (MessageBox.Show($"Wollen Sie wirklich den Mitarbeiter {Bezeichnung} aus den Stammdaten löschen?", "Löschen", MessageBoxButtons.YesNo) == DialogResult.No) {
                return;
            }

            // The linked user and the normal hours are fetched before the transaction so that they
            // can be put back if the delete fails.
            BOBenutzer joinedTable = GetBenutzer(Program.Stamm);
            // Entries with status ganzNeu are left out, so only the filtered entries are deleted
            // and, on failure, restored.
            List<BONormalstunden> normalstundenList = GetNormalStunden(Program.Stamm).Where(x => x.DatenbankStatus != BOStatus.ganzNeu).ToList();

            Exception eReturn = null;
            // One critical transaction with a long timeout covers the removal of the user, the
            // normal hours and the employee, with this employee listed as affected.
            using (TransactionScopeWithFinalEvent tStammDaten = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600), new IEnumerable[] { new List<BOMitarbeiter> { this } }) { CriticalChange = true }) {
                if (joinedTable != null) {
                    Program.Stamm.Benutzer.RemoveInklInDBLoeschen(joinedTable);
                }

                if (normalstundenList.Count() > 0) {
                    Program.Stamm.Normalstunden.RemoveRangeInklInDBLoeschen(normalstundenList);
                }

                try {
                    base.Loeschen(false);
                }
                catch (Exception e_stammdaten) {
                    eReturn = e_stammdaten;

                    // Setting notSaved lets AddRangeInklInDBNeuAnlegen insert the rows again after
                    // they were deleted earlier in this transaction.
                    foreach (BONormalstunden nsh in normalstundenList) {
                        nsh.DatenbankStatus = BOStatus.notSaved;
                    }

                    Program.Stamm.Normalstunden.AddRangeInklInDBNeuAnlegen(normalstundenList);
                    UpdateNormalStundenListe(Program.Stamm);
                }

                // Complete is reached on the failure path too, so the re-inserted normal hours are
                // committed together with the user removal.
                tStammDaten.Complete();
            }

            if (eReturn != null) {
                if (Aktiv) {
                    MessageBox.Show($"Mitarbeiter kann nicht gelöscht werden (Es gibt noch Umsatzdaten oÄ dazu). Er wird jetzt deaktiviert.\n\nTipp: Möchten Sie den Mitarbeiter löschen, weil Sie ihn doppelt angelegt haben? Dann führen Sie die beiden Mitarbeiter zusammen!\n\nDetails:\n{eReturn.Message}", "Löschen fehlgeschlagen - Mitarbeiter wird Deaktiviert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    AktivStatusWechseln(null, EventArgs.Empty);
                } else {
                    MessageBox.Show($"Mitarbeiter kann nicht gelöscht werden, weil es Daten gibt die mit diesem Mitarbeiter verknüpft sind.\n\nMöchten Sie den Mitarbeiter löschen, weil Sie ihn doppelt angelegt haben? Dann führen Sie die beiden Mitarbeiter zusammen!\n\nDetails:\n{eReturn.Message}", "Löschen fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Changes the ID by cloning the record under _neueID, inserting the clone and merging the
        /// old record into it, all in one transaction. A permission check, a check that the target
        /// ID is free and a confirmation come first.
        /// </summary>
        public void IDAendern(int _neueID) {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Mitarbeiter-ID ändern")) {
                return;
            }

            if (Program.Stamm.Mitarbeiter[_neueID] != null) {
                MessageBox.Show("Es besteht bereits ein Mitarbeiter mit dieser ID!");
                return;
            }

            if (MessageBox.Show($"Sind Sie sicher? Kann einige Zeit dauern!", "Bestätigen", MessageBoxButtons.YesNo) == DialogResult.No) {
                return;
            }

            BOMitarbeiter zielVorlage = (BOMitarbeiter)Clone();
            zielVorlage.DatenbankStatus = BOStatus.notSaved;
            zielVorlage.ID = _neueID;

            // While the clone and the original exist side by side, the clone holds -1. The
            // duplicate check in isEigenschaftenKomplett only compares numbers above 0, so the two
            // do not clash. The real number is written back after the merge.
            long zielSV = zielVorlage.Sozialversicherungsnummer;
            zielVorlage.Sozialversicherungsnummer = -1;

            BOBenutzer joinedTable = GetBenutzer(Program.Stamm);
            // Captured before the transaction: true only when the linked user's time-recording
            // code equals the old ID.
            bool zeiterfassungsbenutzer = joinedTable != null && ID == joinedTable.ZeiterfassungsCode;

            using (TransactionScopeWithFinalEvent tStammDaten = new TransactionScopeWithFinalEvent(Program.Stamm, DatenbankAustausch.GetTimeoutTimeSpan(3600), new IEnumerable[] { new List<BOMitarbeiter> { this, zielVorlage } }) { CriticalChange = true }) {
                Program.Stamm.Mitarbeiter.AddInklInDBNeuAnlegen(zielVorlage);

                // Merging moves the old record's data onto the clone; only after this are the
                // original insurance number and status restored and saved.
                MitarbeiterZusammenfuehrenMit(zielVorlage);

                zielVorlage.Sozialversicherungsnummer = zielSV;
                zielVorlage.DatenbankStatus = BOStatus.geaendert;
                Program.Stamm.Mitarbeiter.InDBUpdaten(zielVorlage);

                tStammDaten.Complete();
            }

            // The time-recording code is changed outside the transaction and only if no other user
            // already has _neueID as their code; otherwise the old ID stays in use for recording.
            if (zeiterfassungsbenutzer) {
                BOBenutzer b = Program.Stamm.Benutzer.Values.FirstOrDefault(x => x.ZeiterfassungsCode == _neueID);
                if (b != null) {
                    MessageBox.Show($"{b} hat bereits die Nummer {_neueID} als Zeiterfassungscode! {VornameNachname} muss weiterhin mit {ID} Zeiten erfassen.");
                } else if (Cliver.Message.YesNo($"Soll {zielVorlage} in Zukunft mit der neuen Personalnummer {_neueID} Zeiten erfassen?")) {
                    joinedTable.ZeiterfassungsCode = _neueID;
                    joinedTable.DatenbankStatus = BOStatus.geaendert;
                    Program.Stamm.Benutzer.InDBUpdaten(joinedTable);
                }
            }
        }

        /// <summary>
        /// The first checks return a single message at once (mail format, date ranges, exit-date
        /// rules). The later checks append to returnvalue, which starts with the base result. An
        /// empty result means valid. The method changes the object, cutting the time off dates and
        /// replacing a null health insurer with an empty string.
        /// </summary>
        public override string isEigenschaftenKomplett(bool pChecksWithDbGetsAllowed, DatenZentrum datenZentrum) {
            if(!string.IsNullOrEmpty(Email) && !CheckMailAdress.IsValidEmail(Email)) 
                return "Ungültiges Mailformat in Feld: '16.1 Mail(Firma)'\n";
            if(!string.IsNullOrEmpty(EmailPrivat) && !CheckMailAdress.IsValidEmail(EmailPrivat))
                return "Ungültige Mailformat in Feld: '16.2 Mail (privat)'\n";

            // Dates are truncated to midnight before any comparison, so time parts cannot make
            // equal days compare as unequal.
            PlusMinusKorrDatum = PlusMinusKorrDatum.Date;
            Geburtstag = Geburtstag.Date;
            UrlaubsanspruchBis = UrlaubsanspruchBis.Date;
            Eintrittinfirma = Eintrittinfirma.Date;
            if (Krankenversicherung == null) Krankenversicherung = "";

            // The exit date must lie in the supported range and may not come before the entry
            // date, the holiday-year end or the carry-over date.
            if (Austrittsdatum != null) {
                Austrittsdatum = Austrittsdatum.Value.Date;

                if (!Austrittsdatum.Value.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    return $"'Austrittsdatum' muss zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN:d} und {statischeVariablen.SUPPORTED_DATETIME_MAX:d} liegen.\n";

                if (Eintrittinfirma > Austrittsdatum)
                    return $"'Firmeneintritt' kann nicht nach 'Austrittsdatum' liegen.\n";

                if (UrlaubsanspruchBis > Austrittsdatum)
                    return $"'Urlaubsjahr Ende' kann nicht nach 'Austrittsdatum' liegen.\n";

                if (PlusMinusKorrDatum > Austrittsdatum)
                    return $"'Letzter Stundenübertrag' kann nicht nach 'Austrittsdatum' liegen.\n";

                // Normal-hours periods ending after the exit date block saving; the message points
                // to the exit assistant.
                var n = datenZentrum.Normalstunden.Values.Where(x => x.Mitarbeiter == this && x.DatumStop > Austrittsdatum).FirstOrDefault();
                if (n != null)
                    return $"Es gibt noch Normalstunden ({n.DatumStop:d}) nach dem Austrittsdatum ({Austrittsdatum:d}). Löschen Sie das Austrittsdatum aus dem Mitarbeiterstamm und probieren Sie den Austritt-Assistent erneut.\n";
            }

            if (!Eintrittinfirma.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                return $"'Firmeneintritt' muss zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN:d} und {statischeVariablen.SUPPORTED_DATETIME_MAX:d} liegen.\n";

            if (!Geburtstag.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                return $"'Geburtstag' muss zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN:d} und {statischeVariablen.SUPPORTED_DATETIME_MAX:d} liegen.\n";

            if (!PlusMinusKorrDatum.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                return $"'Letzter Stundenübertrag' muss zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN:d} und {statischeVariablen.SUPPORTED_DATETIME_MAX:d} liegen.\n";

            if (!UrlaubsanspruchBis.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                return $"'Urlaubsjahr Ende' muss zwischen {statischeVariablen.SUPPORTED_DATETIME_MIN:d} und {statischeVariablen.SUPPORTED_DATETIME_MAX:d} liegen.\n";

            string returnvalue = base.isEigenschaftenKomplett(pChecksWithDbGetsAllowed, datenZentrum);

            // A record marked unsaved whose ID already exists throws instead of returning a
            // message, since saving it would clash with an existing ID.
            if (DatenbankStatus == BOStatus.notSaved && datenZentrum.Mitarbeiter[ID] != null) {
                throw new Exception($"{ToStringUserReadable()} ist nicht wirklich neu");
            }

            // 0 means no limit for either bound, so the order is only checked when both are set.
            if (MinStundenJeTag != 0 && MaxStundenJeTag != 0 && MinStundenJeTag > MaxStundenJeTag) {
                returnvalue += "MinStundenJeTag muss <= MaxStundenJeTag sein\n";
            }

            // The holiday-year end may not lie before the last carry-over. For an inactive
            // employee, the suggestion is the stop date of the latest active normal-hours period
            // ending by the carry-over, falling back to the carry-over date.
            if (UrlaubsanspruchBis < PlusMinusKorrDatum) { // In der Vergangenheit
                string empfehlung;
                if (!Aktiv) {
                    DateTime d = GetNormalStunden(datenZentrum).Where(x => x.MitarbeiterAktiv && x.DatumStop <= PlusMinusKorrDatum).OrderBy(x => x.DatumStart).LastOrDefault()?.DatumStop ?? PlusMinusKorrDatum;
                    empfehlung = $"Urlaub auf Austrittsdatum ({d:d}?) setzen";
                } else {
                    // For active employees the end date is moved forward in whole years until it
                    // is no earlier than the carry-over. Example: end 31.12 of year Y, carry-over
                    // 31.03 of Y+2 leads to two steps and the suggestion 31.12 of Y+2.
                    DateTime mEnde = UrlaubsanspruchBis;
                    while (mEnde < PlusMinusKorrDatum) {
                        mEnde = mEnde.AddYears(1);
                    }
                    empfehlung = $"Urlaub auf {mEnde:d} setzen";
                }

                returnvalue += $"'44 Urlaubsjahr Ende' ({urlaubsanspruchBis:d}) darf nicht vor letztem Übertrag ({PlusMinusKorrDatum:d}) liegen. -> Empfehlung: {empfehlung}\n";
            } else if (UrlaubsanspruchBis > PlusMinusKorrDatum.AddYears(1).AddDays(1)) {
                returnvalue += $"'44 Urlaubsjahr Ende' ({UrlaubsanspruchBis:d}) darf max. 1 Jahr nach letztem Übertrag ({PlusMinusKorrDatum:d}) liegen.\n";
            }

            // The carry-over may lie at most one day before entry, for example the day before the
            // first working day. Both ways of fixing it are suggested.
            if (Eintrittinfirma > PlusMinusKorrDatum.AddDays(1)) {
                returnvalue += $"Letzer Übertrag ({PlusMinusKorrDatum:d}) darf nicht mehr als 1 Tag vor Eintrittsdatum ({Eintrittinfirma:d}) liegen. -> Empfehlung: Eintrittsdatum auf {PlusMinusKorrDatum.AddDays(1):d} zurückverlegen oder Übertrag auf {Eintrittinfirma.AddDays(-1):d} vorverlegen\n";
            }

            if (Sozialversicherungsnummer > 0) {
                // Looks for another employee with the same insurance number; numbers of 0 or less
                // are not checked.
                BOMitarbeiter selberSVnr = datenZentrum.Mitarbeiter.get(new FilterBySocialSecurityNumber<BOMitarbeiter>(Sozialversicherungsnummer)).Values.Where(x => x.ID != ID).FirstOrDefault();
                if (selberSVnr != null) {
                    returnvalue += $"{selberSVnr.ToStringUserReadable()} hat selbe Sozialversicherungsnummer\n";
                }
            }

            // The main department may not also be one of this employee's additional departments.
            if (datenZentrum.MitarbeiterZusatzabteilungen.Values.Where(x => x.Mitarbeiter.ID == ID && x.Abteilung == Abteilung).FirstOrDefault() != null) {
                returnvalue += $"Abteilung wurde bereits als Zusatzabteilung ausgewählt -> Löschen Sie zuerst die Zusatzabteilung bevor Sie selbige als Standard auswählen können";
            }

            // -1 turns the setting off; otherwise only months 1 to 6 are allowed.
            if (SuperLangeWochenendeStartMonat != -1 && !SuperLangeWochenendeStartMonat.IsBetweenII(1, 6)) {
                returnvalue += $"Super langes Wochenende Monat muss zwischen 1 und 6 liegen oder auf -1 gestellt werden um es zu deaktivieren.\n";
            }

            // This database-heavy check runs only when everything else passed, database reads are
            // allowed, the record is saved, an entry date above the minimum is set and the
            // carry-over equals that entry date. It then lists every transaction record dated
            // before entry.
            if (string.IsNullOrEmpty(returnvalue) && pChecksWithDbGetsAllowed && Eintrittinfirma > statischeVariablen.SUPPORTED_DATETIME_MIN && DatenbankStatus != BOStatus.notSaved && PlusMinusKorrDatum == Eintrittinfirma) {
                string[] oddDbObjects = GetBewegungsdatenVorEintritt().SelectMany(x => x.Value).Select(x => "  " + x.ToStringUserReadable()).ToArray();
                if (oddDbObjects.Length > 0) {
                    returnvalue += $"Achtung, es gibt {oddDbObjects.Length} Bewegungsdaten, die vor Eintrittsdatum ({Eintrittinfirma:d}) liegen:\n  {string.Join("\n", oddDbObjects)}";
                }
            }

            // A holiday balance may be kept in days or in hours, not both at once.
            if (plusMinusUrlaubKorrekturTage != 0 && plusMinusUrlaubKorrekturStunden != 0) {
                returnvalue += $"Es gibt sowohl einen stundenweisen Urlaubsstand ({plusMinusUrlaubKorrekturStunden}), als auch eine tageweise Urlaubsstand ({plusMinusUrlaubKorrekturTage})\n";
            }

            return returnvalue;
        }

        /// <summary>
        /// Single-employee wrapper around the set-based overload; if that result has no key for
        /// this employee, an empty dictionary is returned.
        /// </summary>
        public Dictionary<DateTime, IEnumerable<datenbankKlasse>> GetBewegungsdatenVorEintritt() {
            Dictionary<BOMitarbeiter, Dictionary<DateTime, IEnumerable<datenbankKlasse>>> returnValue = GetBewegungsdatenVorEintritt(new HashSet<BOMitarbeiter>() { this });

            if (returnValue.ContainsKey(this)) {
                return returnValue[this];
            }

            return new Dictionary<DateTime, IEnumerable<datenbankKlasse>>();
        }
    }
}
