/*
 * Replaces an employee's working-hour agreements (Normalstunden) over one or more date ranges,
 * then reports how the prorated vacation entitlement changed. The constructors store clones of the
 * given entries in neuListe. ausfuehren checks permission and completeness. For an inactive
 * employee it offers to delete assignments, day comments and training notes in the ranges. It then
 * measures the entitlement over the open vacation window. Next it deletes the old agreements
 * inside the ranges and inserts the new ones in one transaction, and measures the entitlement
 * again. A nonzero difference can be booked into the employee's remaining vacation through a
 * dialog and is archived as a text report.
 */
using Cliver;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.BusinessModell;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Tools;

namespace Personaleinsatzplaner.Aktionen
{
    /// <summary>
    /// Carries the StammdatenAendern permission attribute; ausfuehren returns before doing anything
    /// when isBenutzerBerechtigt fails.
    /// </summary>
    [Zugriffsberechtigung(Berechtigungstypen.StammdatenAendern)]
    class Aktion_NormalstundenEinfuegen : Aktion
    {
        /// <summary>
        /// Gates every dialog in ausfuehren except the overwrite confirmation. When false,
        /// assignments, comments and training notes of an inactive employee are left untouched, and
        /// no vacation correction is offered or archived.
        /// </summary>
        public bool MsgToRequestChangesAndGiveWarnings { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it stays false unless the caller assigns it before
        /// ausfuehren; only then is the user asked before existing agreements are overwritten.
        /// </summary>
        public bool MsgToConfirmOverwrite { get; set; }

        /// <summary>
        /// Clones of the entries to write, set only in the constructors. Both constructors leave it
        /// with at least one element, all for the same employee.
        /// </summary>
        List<BONormalstunden> neuListe;

        /// <summary>
        /// Wraps a single entry; none of the consistency checks of the list constructor are needed
        /// here.
        /// </summary>
        public Aktion_NormalstundenEinfuegen(BONormalstunden _neu, bool pMsgToRequestChangesAndGiveWarnings)
        {
            MsgToRequestChangesAndGiveWarnings = pMsgToRequestChangesAndGiveWarnings;
            neuListe = new List<BONormalstunden>()
            {
                (BONormalstunden) _neu.CloneAndPrepareForCreateNewTemplate()
            };
        }
        /// <summary>
        /// Every check requires exactly one distinct value across the sequence. An empty sequence
        /// yields zero distinct values and throws as well, so this constructor only accepts a
        /// non-empty list for one employee with identical active flag, remark, average hours per
        /// working day and working days per week. These shared fields later let ausfuehren read
        /// them from the first entry alone.
        /// </summary>
        public Aktion_NormalstundenEinfuegen(IEnumerable<BONormalstunden> _neu, bool pMsgToRequestChangesAndGiveWarnings)
        {

            if (_neu.Select(x => x.Mitarbeiter).Distinct().Count() != 1)
            {
                throw new ArgumentException("'_neu' muss sich auf einen einzelnen Mitarbeiter beziehen");
            }
            if (_neu.Select(x => x.MitarbeiterAktiv).Distinct().Count() != 1)
            {
                throw new ArgumentException("'MitarbeiterAktiv' muss bei allen gleich sein");
            }
            if (_neu.Select(x => x.Anmerkung).Distinct().Count() != 1)
            {
                throw new ArgumentException("'Anmerkung' muss bei allen gleich sein");
            }
            if (_neu.Select(x => x.DurchschnittStundenJeArbeitstag).Distinct().Count() != 1)
            {
                throw new ArgumentException("'DurchschnittStundenJeArbeitstag' muss bei allen gleich sein");
            }
            if (_neu.Select(x => x.ArbeitsTageProWoche).Distinct().Count() != 1)
            {
                throw new ArgumentException("'ArbeitsTageProWoche' muss bei allen gleich sein");
            }

            MsgToRequestChangesAndGiveWarnings = pMsgToRequestChangesAndGiveWarnings;
            // Each entry is cloned via CloneAndPrepareForCreateNewTemplate before storage, so the
            // caller's objects are not the ones inserted into the database.
            neuListe = _neu.Select(x => (BONormalstunden)x.CloneAndPrepareForCreateNewTemplate()).ToList();
        }


        public override string Aktionbezeichnung
        {
            get
            {
                return "Normalstunden verändern";
            }
        }

        /// <summary>
        /// The order matters: assignment cleanup and the first entitlement measurement happen
        /// before the agreements are swapped, and the second measurement after the swap, so the
        /// difference reflects only this change.
        /// </summary>
        public override void ausfuehren()
        {
            if (!isBenutzerBerechtigt())
                return;
            // Bails out silently without setting Fehler or Status.
            if (neuListe.Count == 0)
                return;
            // CheckParametersOK sets Fehler itself on failure, so no message is needed here.
            if (!CheckParametersOK())
                return;

            // The first entry stands for all of them regarding employee, active flag, remark and
            // per-day values, which the list constructor forces to be equal.
            BONormalstunden erste = neuListe.First();
            BOMitarbeiter ma = erste.Mitarbeiter;
            // The fetch window spans from the earliest start to the latest stop, e.g. entries 1–31
            // Jan and 1–31 Mar give 1 Jan–31 Mar.
            DateTime datumStart = neuListe.Min(x => x.DatumStart);
            DateTime datumStop = neuListe.Max(x => x.DatumStop);

            List<BONormalstunden> alteListeAuszutauschen;

            // jetzt werden alle Tageseinteilungen dieses Zeitraumes ermittelt
            List<BOEinteilungMitarbeiterStunde> ESs = Program.Stamm.EinteilungMitarbeiterStunde.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(datumStart, datumStop, ma), true).Values.Where(x => neuListe.Any(y => x.Datum.IsBetweenII(y.DatumStart, y.DatumStop))).ToList();
            // Each query loads by the whole window and then keeps only dates inside one of the
            // entries' own ranges. In the example above, February dates are dropped, so gaps
            // between entries are not touched.
            List<BOEinteilungMitarbeiterTag> ETs = Program.Stamm.EinteilungMitarbeiterTag.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(datumStart, datumStop, ma), true).Values.Where(x => neuListe.Any(y => x.Datum.IsBetweenII(y.DatumStart, y.DatumStop))).ToList();
            List<BOEinteilungMitarbeiterAufgabe> EAs = Program.Stamm.EinteilungMitarbeiterAufgabe.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterAufgabe>(datumStart, datumStop, ma), true).Values.Where(x => neuListe.Any(y => x.Datum.IsBetweenII(y.DatumStart, y.DatumStop))).ToList();
            // An inactive agreement does not clear the period by itself: as the warning text says,
            // remaining assignments keep it counting as active, hence the offer to delete them.
            if (!erste.MitarbeiterAktiv)
            {
                if (ETs.Count > 0 || ESs.Count > 0 || EAs.Count > 0)
                {
                    if (MsgToRequestChangesAndGiveWarnings)
                    {
                        StringBuilder displayET = new StringBuilder();
                        foreach (var es in ESs)
                            displayET.AppendLine(es.ToStringUserReadable());
                        foreach (var et in ETs)
                            displayET.AppendLine(et.ToStringUserReadable());
                        foreach (var ea in EAs)
                            displayET.AppendLine(ea.ToStringUserReadable());
                        var anzahlEinteilungen = ETs.Count + ESs.Count + EAs.Count;
                        // Button index 1 is the delete option; any other answer keeps the
                        // assignments.
                        var auswahlEinteilungen = Message.Show(SystemIcons.Warning, "Solange es noch Einteilungen im Zeitraum gibt zählt dieser Zeitraum weiterhin als aktiv!\n" + displayET, new string[] { "Einträge stehen lassen", $"{anzahlEinteilungen} Einträge löschen" });
                        if (auswahlEinteilungen == 1)
                        {
                            // The second "are you sure" prompt appears only when hour assignments
                            // exist; with ESs empty the short-circuit deletes right after the
                            // first choice.
                            if (ESs.Count == 0 || Message.Show(SystemIcons.Warning, $"Sind Sie Sich ganz sicher, dass Sie {anzahlEinteilungen} Einteilungen löschen möchten?\n", new string[] { "Nein, behalten", $"Ja, löschen" }) == 1)
                            {
                                // This scope completes on its own, so the deletions stand even if
                                // the user later cancels the overwrite confirmation.
                                using (TransactionScopeWithFinalEvent tse = new TransactionScopeWithFinalEvent(Program.Stamm, ESs, ETs, EAs))
                                {
                                    Program.Stamm.EinteilungMitarbeiterStunde.RemoveRangeInklInDBLoeschen(ESs);
                                    Program.Stamm.EinteilungMitarbeiterTag.RemoveRangeInklInDBLoeschen(ETs);
                                    Program.Stamm.EinteilungMitarbeiterAufgabe.RemoveRangeInklInDBLoeschen(EAs);
                                    tse.Complete();
                                }
                            }                     
                        }
                    }
                }
            }
            // Training notes and day comments are loaded after the assignment deletions, with the
            // same window and per-range filter.
            List<BOEinteilung_mitarbeiter_training> ETTs = Program.Stamm.EinteilungMitarbeiterTraining.@get(new FilterBetweenDateEmployee<BOEinteilung_mitarbeiter_training>(datumStart, datumStop, ma), true).Values.Where(x => neuListe.Any(y => x.Datum.IsBetweenII(y.DatumStart, y.DatumStop))).ToList();
            List<BOEinteilungMitarbeiterBeschreibung> EBs = Program.Stamm.EinteilungMitarbeiterBeschreibung.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterBeschreibung>(datumStart, datumStop, ma), true).Values.Where(x => neuListe.Any(y => x.Datum.IsBetweenII(y.DatumStart, y.DatumStop))).ToList();

            if (!erste.MitarbeiterAktiv)
            {
                if (ETTs.Count > 0 || EBs.Count > 0)
                {
                    if (MsgToRequestChangesAndGiveWarnings)
                    {
                        StringBuilder displayET = new StringBuilder();
                        foreach (var ett in ETTs)
                            displayET.AppendLine(ett.ToStringUserReadable());
                        foreach (var eb in EBs)
                            displayET.AppendLine(eb.ToStringUserReadable());
                        var auswahlEinteilungen = Message.Show(SystemIcons.Warning, "Es gibt noch Tages-Kommentare oder Schulungsvermerke im Zeitraum \n" + displayET, new string[] { "Okay", "Alle Löschen" });
                        // Unlike the assignment cleanup, deleting comments and training notes
                        // always asks for a second confirmation.
                        if (auswahlEinteilungen == 1)
                        {
                            if (Message.Show(SystemIcons.Warning, $"Sind Sie Sich sicher, dass Sie {ETTs.Count + EBs.Count} Einträge löschen möchten?\n", new string[] { "Nein, behalten", $"Ja, löschen" }) == 1)
                            {
                                using (TransactionScopeWithFinalEvent tse = new TransactionScopeWithFinalEvent(Program.Stamm, ETTs, EBs))
                                {
                                    Program.Stamm.EinteilungMitarbeiterTraining.RemoveRangeInklInDBLoeschen(ETTs);
                                    Program.Stamm.EinteilungMitarbeiterBeschreibung.RemoveRangeInklInDBLoeschen(EBs);
                                    tse.Complete();
                                }
                            }
                        }
                    }
                }
            }



            // Urlaubswerte berechnen
            decimal urlaubAnspruch = default;
            // urlaubAnspruch and urlaubAnspruchTage receive the entitlement measured before the
            // swap. urlaubAnspruchVorher and urlaubAnspruchTageVorher are filled only after the
            // swap, with the new value. Only the pair matching UrlaubInStunden is set; the other
            // stays 0.
            decimal urlaubAnspruchVorher = default;
            decimal urlaubAnspruchTage = default;
            decimal urlaubAnspruchTageVorher = default;

            // The window starts no earlier than the day after the last carry-over date. With
            // PlusMinusKorrDatum 31 Mar, a datumStart of 1 Mar becomes 1 Apr, while 15 Apr stays
            // 15 Apr. A datumStart equal to 31 Mar is not greater, so it also becomes 1 Apr.
            DateTime datumUrlaubKorrStart = datumStart > ma.PlusMinusKorrDatum ? datumStart : ma.PlusMinusKorrDatum.AddDays(1);

            // The window ends at UrlaubsanspruchBis at the latest. If that date lies before the
            // clipped start, the window is empty and both measurements and the correction dialog
            // are skipped.
            DateTime datumUrlaubKorrStop = datumStop < ma.UrlaubsanspruchBis ? datumStop : ma.UrlaubsanspruchBis;

            // Text snapshot of the saved agreements in the window before the swap, for the report.
            // Each line adds the days with an active agreement and the days with Normalstunden
            // inside the window.
            List<string> avWochenstundenVorher = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(ma, datumUrlaubKorrStart, datumUrlaubKorrStop)
                .Where(x => x.DatenbankStatus == Tools.Database.BOStatus.saved)
                .Select(x => x.ToStringUrlaubsRelevant() + $"; {x.GetTageMitAktiverArbeitsvereinbarungImZeitraum(datumUrlaubKorrStart, datumUrlaubKorrStop)} Tage mit aktiver Arbeitsvereinbarung ({x.GetTageMitNormalstundenImZeitraum(datumUrlaubKorrStart, datumUrlaubKorrStop)} Tage mit Normalstunden) im Zeitraum der Neuberechnung")
                .ToList();

            if (datumUrlaubKorrStop >= datumUrlaubKorrStart)
            {
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    // Rounded to two decimals, with halves going away from zero, e.g. 12.345
                    // becomes 12.35. The second measurement uses the same rounding, so the
                    // difference is free of rounding noise beyond the cent.
                    urlaubAnspruch = Math.Round(UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(datumUrlaubKorrStart, datumUrlaubKorrStop, ma), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    urlaubAnspruchTage = Math.Round(UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(datumUrlaubKorrStart, datumUrlaubKorrStop, ma), 2, MidpointRounding.AwayFromZero);
                }
            }

            // Zerschneiden der Lohnarten-Zeiträume
            var NeueLohnVar = new SortedSet<DateTime>(neuListe.Select(x => x.DatumStart).Concat(neuListe.Select(x => x.DatumStop.AddDays(1))));
            // The set holds each new start and the day after each new stop, sorted and without
            // duplicates. For example, entries 1–31 Mar and 1–30 Apr give {1 Mar, 1 Apr, 1 May}.
            BONormalstunden.zerschneideNormalstundenLohn(ma, NeueLohnVar);

            // Only existing records lying completely inside one of the new ranges are replaced;
            // ordered by start for the overwrite message.
            alteListeAuszutauschen = Program.Stamm.Normalstunden.@get(new FilterByEmployee<BONormalstunden>(ma)).Values.Where(x => neuListe.Any(y => x.DatumStart >= y.DatumStart && x.DatumStop <= y.DatumStop)).OrderBy(x => x.DatumStart).ToList();
            // Day assignments are reloaded after the optional deletions, without the extra true
            // argument used above; they are needed for recomputing credited hours.
            List<BOEinteilungMitarbeiterTag> bETs = Program.Stamm.EinteilungMitarbeiterTag.@get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(datumStart, datumStop, ma)).Values.Where(x => neuListe.Any(y => x.Datum.IsBetweenII(y.DatumStart, y.DatumStop))).ToList();

            if (MsgToConfirmOverwrite)
            {
                if (alteListeAuszutauschen.Count > 0)
                {
                    string msg = "Folgende bestehende Arbeitsvereinbarungen werden überschrieben:\n" + string.Join("\n", alteListeAuszutauschen.Select(x => x.ToString()).ToArray());
                    if (!Message.YesNo(msg))
                    {
                        // Cancelling records the message in Fehler and returns before the
                        // transaction, so no agreement is changed and Status is not set.
                        Fehler = new Exception("Abbruch durch Benutzer nach Hinweis: " + msg);
                        return;
                    }
                }
            }

            // Old records, new records and day assignments are handed to the scope. tse.changes is
            // extended below, so the records read back from the database are registered too.
            using (TransactionScopeWithFinalEvent tse = new TransactionScopeWithFinalEvent(Program.Stamm, alteListeAuszutauschen, neuListe, bETs))
            {
                // erst exisitierende löschen, dann neue anlegen.
                if (alteListeAuszutauschen.Count > 100)
                {
                    // Progress hint only for large batches; the third argument is the count
                    // divided by 300 in integer arithmetic, e.g. 150 gives 0 and 600 gives 2.
                    FadingMessageBox.Show($"{alteListeAuszutauschen.Count} Einträge löschen...", string.Empty, alteListeAuszutauschen.Count / 300);
                }
                // Old records are removed before the new ones are inserted, so the new ranges do
                // not meet stored records with the same dates.
                Program.Stamm.Normalstunden.RemoveRangeInklInDBLoeschen(alteListeAuszutauschen);

                // Fall der Löschung aller Einträge wird unterschlagen
                if (erste.MitarbeiterAktiv || !string.IsNullOrEmpty(erste.Anmerkung) || bETs.Count() > 0 || ESs.Where(x => x.DatenbankStatus != Tools.Database.BOStatus.deleted).Count() > 0 || EAs.Where(x => x.DatenbankStatus != Tools.Database.BOStatus.deleted).Count() > 0)
                {
                    // Reaching here requires an active agreement, a remark, day assignments, or
                    // hour or task assignments not marked deleted. An inactive entry without
                    // remark over an emptied range is therefore only removed, not stored.
                    if (neuListe.Count > 100)
                    {
                        FadingMessageBox.Show($"{neuListe.Count} Einträge speichern...", string.Empty, neuListe.Count / 300);
                    }
                    // After the raw insert, the employee's records are read back from the
                    // database. The ones whose start equals a new entry's start are added to the
                    // scope's changes, matched by start date only.
                    Program.Stamm.Normalstunden.InDBNeuAnlegenOhneNeueIdAbzufragenOderStatusAnzupassen(neuListe);
                    var db = Program.Stamm.Normalstunden.SelectE(ma, true, true);
                    tse.changes.AddRange(db.Where(x => neuListe.Any(z => z.DatumStart == x.DatumStart)));
                }
                // im Mitarbeiter auf das letzte verweise auf den neuesten Liste.
                ma.UpdateNormalStundenListe(Program.Stamm);

                // Wenn Einteilungen exisiteren, muß sofort berechnet werden.
                if (bETs.Count() > 0)
                {
                    // Day assignments in the ranges get their credited hours recalculated and
                    // saved inside the same scope, since they depend on the agreements just
                    // replaced.
                    BOEinteilungMitarbeiterTag.UpdateStundenAngerechnetInklDBSave(bETs);
                }

                // Completes the swap; everything below runs after the agreements are stored.
                tse.Complete();
            }

            if (datumUrlaubKorrStop >= datumUrlaubKorrStart)
            {
                // Snapshot after the swap, built exactly like the one before, so the report can
                // show both side by side.
                List<string> avWochenstundenNachher = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(ma, datumUrlaubKorrStart, datumUrlaubKorrStop)
                    .Where(x => x.DatenbankStatus == Tools.Database.BOStatus.saved)
                    .Select(x => x.ToStringUrlaubsRelevant() + $"; {x.GetTageMitAktiverArbeitsvereinbarungImZeitraum(datumUrlaubKorrStart, datumUrlaubKorrStop)} Tage mit aktiver Arbeitsvereinbarung ({x.GetTageMitNormalstundenImZeitraum(datumUrlaubKorrStart, datumUrlaubKorrStop)} Tage mit Normalstunden) im Zeitraum der Neuberechnung")
                    .ToList();

                if (Program.ConfigServer.UrlaubInStunden)
                {
                    urlaubAnspruchVorher = Math.Round(UrlaubsanspruchStunden.getUrlaubAnspruchAliquot(datumUrlaubKorrStart, datumUrlaubKorrStop, ma), 2, MidpointRounding.AwayFromZero);

                    // Positive means the new agreements grant more. For example, 80 hours before
                    // and 72 after give -8, and a remaining balance PlusMinusUrlaubKorrektur of 20
                    // would become 12.
                    var urlaubAnspruchVeraenderungAliquot = urlaubAnspruchVorher - urlaubAnspruch;
                    var neuerUrlaubStand = ma.PlusMinusUrlaubKorrektur + urlaubAnspruchVeraenderungAliquot;

                    if (urlaubAnspruchVeraenderungAliquot != 0 && MsgToRequestChangesAndGiveWarnings)
                    {
                        var fb = UrlaubsAenderungsInfobox(ma, urlaubAnspruch, urlaubAnspruchVorher, datumUrlaubKorrStart, datumUrlaubKorrStop, urlaubAnspruchVeraenderungAliquot, neuerUrlaubStand, ma.PlusMinusUrlaubKorrektur, urlaubAnspruchVeraenderungAliquot, false, avWochenstundenVorher, avWochenstundenNachher);
                        string prompt = $"Achtung, Sie haben den Urlaubsanspruch für das laufende Urlaubsjahr geändert. Soll der aktuelle Resturlaub (Stunden) korrigiert werden?\r\n" + fb + "\r\nVeränderung im Mitarbeiterstamm übernehmen?" + "\r\n" +
                            "\r\nEmpfehlung:\r\n   Aus Dokumentationsgründen erst bei Stundenübertrag korrigieren.\r\n   Wenn Resturlaub in Tagen gleich bleiben soll, ist andere Berechnung notwendig." + "\r\n";

                        // Declining shows a recommendation text instead of booking anything.
                        if (Message.YesNo($"Urlaubsanspruch sofort korrigieren? (nicht empfohlen)", prompt))
                        {
                            // The editor is prefilled with the proposed correction and the current
                            // balance at the last carry-over date.
                            UrlaubsKorrekturEditor ure = new UrlaubsKorrekturEditor()
                            {
                                Korrektur = urlaubAnspruchVeraenderungAliquot,
                                ResturlaubVorher = ma.PlusMinusUrlaubKorrektur,
                                Datum = ma.PlusMinusKorrDatum,
                                Mitarbeiter = ma
                            };
                            // Guards that the editor derives the same new balance as computed here
                            // before the dialog is shown; a mismatch throws instead of booking a
                            // different value.
                            if (ure.ResturlaubNachher != neuerUrlaubStand)
                            {
                                throw new InvalidOperationException("Fehler in UrlaubsKorrekturEditor");
                            }

                            // Cancelling returns without setting Status, although the agreements
                            // were already committed above.
                            if (AktionParameters.ShowDialog(ure, "Urlaub Korrektur", "Urlaub korrigieren") == null)
                            {
                                return;
                            }
                            // The user may edit the correction in the dialog, so the stored
                            // balance can differ from the proposal. The report then shows the
                            // manual-correction note, because ure.Korrektur differs from the
                            // aliquot value.
                            ma.PlusMinusUrlaubKorrektur = ure.ResturlaubNachher;
                            ma.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                            ma.Speichern();

                            fb = UrlaubsAenderungsInfobox(ma, urlaubAnspruch, urlaubAnspruchVorher, datumUrlaubKorrStart, datumUrlaubKorrStop, urlaubAnspruchVeraenderungAliquot, ure.ResturlaubNachher, ure.ResturlaubVorher, ure.Korrektur, false, avWochenstundenVorher, avWochenstundenNachher)
                                + $"\r\n\r\nÄnderung wurde übernommen am {DateTime.Now:d}";

                            TextMultiline.Show(fb, "Resturlaub korrigieren", "Resturlaub in Stunden korrigiert.", false, Program.Hauptfenster);
                            // The final report, including the date the change was applied, is
                            // archived for the employee.
                            UrlaubsanspurchAendern.BerichtInArchivSpeichern(ma, fb);
                        }
                        else
                        {
                            // The agreement valid on the carry-over date supplies the old hours
                            // per day for the example calculation in the text.
                            var avVorher = ma.GetNormalStundenEintragFuerTag(ma.PlusMinusKorrDatum);

                            // Converts the old balance into days with the old agreement; a null
                            // result becomes 0 through GetValueOrDefault.
                            var avVorherUrlaubInTagen = Math.Round((avVorher.ConvertStundenToArbeitsTage(ma.PlusMinusUrlaubKorrektur)).GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);

                            string text1 = $@"Empfehlung: Beim Stundenübertrag ab dem neue Vereinbarung für {ma} gilt, über die Korrekturspalte Resturlaub in Stunden korrigieren.

Vorschlag für Korrektur des Resturlaubes wenn Anzahl Resturlaubstage unverändert bleiben soll:
    Kann erst ausgerechnet werden wenn Resturlaub zum Ende der alten Arbeitsvereinbarung bekannt ist.
    Beispielrechnung:
    Alter Resturlaub per {ma.PlusMinusKorrDatum:dd.MM.yyyy} 24:00: {ma.PlusMinusUrlaubKorrektur} Stunden / {avVorher.DurchschnittStundenJeArbeitstag.GetValueOrDefault().RoundTo2Digits()} (durchschnittliche Stunden pro Arbeitstag) = {avVorherUrlaubInTagen} Tage ({avVorher.ArbeitsTageProWoche} Arbeitstage / Woche)
    Neuer Resturlaub per {ma.PlusMinusKorrDatum.AddDays(1):dd.MM.yyyy} 00:00: Alter Resturlaub in Tagen * {erste.DurchschnittStundenJeArbeitstag.GetValueOrDefault().RoundTo2Digits()} (neue durchschnittliche Stunden pro Arbeitstag) = Resturlaub in Stunden ({erste.ArbeitsTageProWoche} Arbeitstage / Woche)
    Korrektur: Differenz zwischen altem und neuem Resturlaub in Stunden

Vorschlag für aliquote Korrektur des Resturlaubes in Stunden für den Zeitraum {datumUrlaubKorrStart:dd.MM.yyyy}-{datumUrlaubKorrStop:dd.MM.yyyy} (Letzter Übertrag per {ma.PlusMinusKorrDatum:dd.MM.yyyy}, Urlaubsanspruch bis {ma.UrlaubsanspruchBis:dd.MM.yyyy}):
    Anspruch alliquot vorher: {urlaubAnspruch:###0.##}
    Anspruch alliquot nachher: {urlaubAnspruchVorher:###0.##}
    Korrektur: {urlaubAnspruchVeraenderungAliquot:###0.##}

" + StundenuebertragNeu.urlaubsberechnungrechtshinweis;

                            // Shows and archives only the recommendation text; the employee's
                            // balance is left unchanged in this branch.
                            TextMultiline.Show(text1, "Resturlaub korrigieren", "Resturlaub in Stunden bei Bedarf korrigieren", false, Program.Hauptfenster);
                            UrlaubsanspurchAendern.BerichtInArchivSpeichern(ma, text1);
                        }


                    }
                }
                else
                {
                    // Day-based branch, mirroring the hours branch with
                    // PlusMinusUrlaubKorrekturTage as the balance.
                    urlaubAnspruchTageVorher = Math.Round(UrlaubsanspruchTage.getUrlaubAnspruchTageAliquot(datumUrlaubKorrStart, datumUrlaubKorrStop, ma), 2, MidpointRounding.AwayFromZero);
                    var urlaubAnspruchTageVeraenderungAliquot = urlaubAnspruchTageVorher - urlaubAnspruchTage;
                    var neuerUrlaubStand = ma.PlusMinusUrlaubKorrekturTage + urlaubAnspruchTageVeraenderungAliquot;

                    if (urlaubAnspruchTageVeraenderungAliquot != 0 && MsgToRequestChangesAndGiveWarnings)
                    {
                        // The last argument true makes the report use "Tage" as the unit.
                        string fb = UrlaubsAenderungsInfobox(ma, urlaubAnspruchTage, urlaubAnspruchTageVorher, datumUrlaubKorrStart, datumUrlaubKorrStop, urlaubAnspruchTageVeraenderungAliquot, neuerUrlaubStand, ma.PlusMinusUrlaubKorrekturTage, urlaubAnspruchTageVeraenderungAliquot, true, avWochenstundenVorher, avWochenstundenNachher);

                        string text = $"Achtung, Sie haben den Urlaubsanspruch für das laufende Urlaubsjahr geändert. Soll der aktuelle Resturlaub korrigiert werden?" + "\r\n" + fb + "\r\nVeränderung im Mitarbeiterstamm übernehmen?" + "\r\n";

                        if (Message.YesNo($"Urlaubsanspruch sofort korrigieren? (alternativ via Korrekturspalte beim nächsten Übertrag)", text))
                        {
                            UrlaubsKorrekturEditor ure = new UrlaubsKorrekturEditor()
                            {
                                Korrektur = urlaubAnspruchTageVeraenderungAliquot,
                                ResturlaubVorher = ma.PlusMinusUrlaubKorrekturTage,
                                Datum = ma.PlusMinusKorrDatum,
                                Mitarbeiter = ma
                            };
                            if (ure.ResturlaubNachher != neuerUrlaubStand)
                            {
                                throw new InvalidOperationException("Fehler in UrlaubsKorrekturEditor");
                            }

                            // As in the hours branch, cancelling leaves Status unset after the
                            // agreements were already saved.
                            if (AktionParameters.ShowDialog(ure, "Urlaub Korrektur", "Urlaub korrigieren") == null)
                            {
                                return;
                            }
                            ma.PlusMinusUrlaubKorrekturTage = ure.ResturlaubNachher;
                            ma.DatenbankStatus = Tools.Database.BOStatus.geaendert;
                            ma.Speichern();

                            fb = UrlaubsAenderungsInfobox(ma, urlaubAnspruchTage, urlaubAnspruchTageVorher, datumUrlaubKorrStart, datumUrlaubKorrStop, urlaubAnspruchTageVeraenderungAliquot, ure.ResturlaubNachher, ure.ResturlaubVorher, ure.Korrektur, true, avWochenstundenVorher, avWochenstundenNachher);
                            fb += $"\r\n\r\nÄnderung wurde übernommen am {DateTime.Now:d}";
                        }
                        else
                        {
                            // Unlike the hours branch, the day branch shows and archives the
                            // infobox whether or not the correction was accepted. On refusal it
                            // appends a reminder for the next carry-over.
                            fb += "\r\n\r\nSpeichern/Drucken Sie diesen Hinweis zur Erinnerung für den nächsten Stundenübertrag.";
                        }
                        TextMultiline.Show(fb, "Resturlaub korrigieren", "Resturlaub in Tagen korrigieren", false, Program.Hauptfenster);
                        UrlaubsanspurchAendern.BerichtInArchivSpeichern(ma, fb);

                    }
                }
            }

            // Set only when the method runs to the end; every early return leaves Status as it
            // was.
            Status = aktionStatus.ausgefuehrt;
        }

        /// <summary>
        /// Builds the plain-text report. Callers pass the pre-swap entitlement as
        /// urlaubAnspruchhVorher and the post-swap value as urlaubAnspruchhNachher. The proposed
        /// difference and the actually applied one come as separate arguments, so a manual edit can
        /// be flagged.
        /// </summary>
        private static string UrlaubsAenderungsInfobox(BOMitarbeiter ma, decimal urlaubAnspruchhVorher, decimal urlaubAnspruchhNachher, DateTime datumUrlaubKorrStart, DateTime datumUrlaubKorrStop, decimal urlaubAnspruchVeraenderungAliquot, decimal neuerUrlaubStand, decimal alterStand, decimal urlaubAnspruchVeraenderungTatsaechlich, bool angebenInTagen, List<string> avWochenstundenVorher, List<string> avWochenstundenNachher)
        {
            string einheit = angebenInTagen ? "Tage" : "Stunden";
            StringBuilder sb = new StringBuilder();

            // Calendar days count both ends, e.g. 1 Apr to 30 Apr gives 29 + 1 = 30.
            sb.AppendLine($@"
Änderung Urlaubsanspruch von: {ma.ToStringUserReadable()}
Zeitraum: {datumUrlaubKorrStart:ddd dd.MM.yyyy} bis {datumUrlaubKorrStop:ddd dd.MM.yyyy} ({(datumUrlaubKorrStop - datumUrlaubKorrStart).Days + 1} Kalender-Tage)
Anspruch alliquot vorher: {urlaubAnspruchhVorher:###0.##} {einheit}
Anspruch alliquot nachher: {urlaubAnspruchhNachher:###0.##} {einheit}
Veränderung: {urlaubAnspruchVeraenderungTatsaechlich:###0.##} {einheit} {(urlaubAnspruchVeraenderungTatsaechlich != urlaubAnspruchVeraenderungAliquot ? $"(Es erfolgte eine manuelle Korrektur. Die vorgeschlagene aliquote Korrektur betrug:{urlaubAnspruchVeraenderungAliquot:###0.##})" : string.Empty)}
Alter Stand: {alterStand:###0.##} {einheit}
Neuer Stand: {neuerUrlaubStand:###0.##} {einheit}");
            // Headings add the plural "en" for more than one line. They add "vorher"/"nachher"
            // only when both snapshots have lines, so a single list gets a plain heading.
            if (avWochenstundenVorher.Count > 0)
            {
                sb.AppendLine().AppendLine("Arbeitsvereinbarung" + (avWochenstundenVorher.Count > 1 ? "en" : "") + (avWochenstundenNachher.Count > 0 ? " vorher" : string.Empty) + ":");
                avWochenstundenVorher.ForEach(x => sb.AppendLine("  " + x));
            }
            if (avWochenstundenNachher.Count > 0)
            {
                sb.AppendLine().AppendLine("Arbeitsvereinbarung" + (avWochenstundenNachher.Count > 1 ? "en" : "") + (avWochenstundenVorher.Count > 0 ? " nachher" : string.Empty) + ":");
                avWochenstundenNachher.ForEach(x => sb.AppendLine("  " + x));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Stops at the first incomplete entry or employee and puts that message into Fehler. The
        /// employee is checked once per entry, and the list constructor ensures it is the same one
        /// each time.
        /// </summary>
        public override bool CheckParametersOK()
        {
            foreach (BONormalstunden ns in neuListe)
            {
                string msg = ns.isEigenschaftenKomplett(true,Program.Stamm);
                if (!string.IsNullOrEmpty(msg))
                {
                    Fehler = new Exception(msg);
                    return false;
                }
                msg = ns.Mitarbeiter.isEigenschaftenKomplett(true, Program.Stamm);
                if (!string.IsNullOrEmpty(msg))
                {
                    // The prefix tells the user the problem lies in the employee master data
                    // rather than in the agreement itself.
                    Fehler = new Exception("Problem auf übergeordneter Mitarbeiter-Ebene: " + msg);
                    return false;
                }

            }
            return true;
        }
    }
}
