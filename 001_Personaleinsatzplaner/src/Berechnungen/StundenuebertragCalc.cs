/*
 * Computes and saves a carry-over of overtime and vacation balances for a set of employees up to a
 * cut-off date. The constructor first sorts out employees who cannot be carried over and lists
 * them in one message. For the rest, it loads their hour and day assignments since their last
 * carry-over. It repairs or compresses those assignments when needed, reloads them after each
 * change, runs an overtime calculation and builds one StundenuebertragZeile per employee in Data.
 * Speichern then writes the new balances to the employees and stores before and after snapshots in
 * a single transaction.
 */
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Aktionen.Simple;
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class StundenuebertragCalc
    {
        /// <summary>
        /// Cut-off date of the whole run; individual employees may stop earlier (see
        /// GetMaRelevantStop).
        /// </summary>
        public DateTime uebertragslaufStop;
        /// <summary>
        /// Holds only employees that passed every check in the constructor; Speichern persists
        /// exactly these entries.
        /// </summary>
        public Dictionary<BOMitarbeiter, StundenuebertragZeile> Data { get; private set; }

        public StundenuebertragCalc(DateTime pStop, List<BOMitarbeiter> pMitarbeiter)
        {
            {
                // Passed to every SelectE call below so all reloads use the same end-date
                // handling.
                bool inklusiveStop = true;
                uebertragslaufStop = pStop;
                Data = new Dictionary<BOMitarbeiter, StundenuebertragZeile>();

                var zuVieleUebertraege = pMitarbeiter.Where(x => x.PlusMinusKorrDatum >= pStop).ToList();
                var inaktive = pMitarbeiter.Where(x => !x.Aktiv).ToList();
                var noch_ohne_av = pMitarbeiter.Where(x => pStop > x.PlusMinusKorrDatum &&
                    !x.isNslAktivImZeitraumIrgendwann(x.PlusMinusKorrDatum.AddDays(1), pStop)).ToList();

                // Maps each remaining employee to its own stop date. GetMaRelevantStop throws for
                // an exit date that does not fit, and that exception leaves the constructor.
                var maStops = pMitarbeiter.Except(zuVieleUebertraege).Except(inaktive).ToDictionary(x => x, z => GetMaRelevantStop(pStop, z));


                // Flags employees whose normal-hours entry on their own stop date is missing or
                // not in saved state. The null check comes first so DatenbankStatus is only read
                // on an existing entry.
                var ohne_ma_av_per_stop = maStops.Keys.Where(x => x.GetNormalStundenEintragFuerTag(maStops[x]) == null ||
                    x.GetNormalStundenEintragFuerTag(maStops[x]).DatenbankStatus != Tools.Database.BOStatus.saved).
                    ToList();


                // Non-empty corrections for mapped employees, dated inside their open period up to
                // their stop date, block the carry-over for that employee.
                var hatSchonKorr = Program.Stamm.UebertragKorrekturen.SelectE(true, true).
                    Where(x => !x.IstLeereintrag_KannManLoeschen(Program.ConfigServer.UrlaubInStunden)).ToList().
                    Where(x => maStops.Keys.Contains(x.Mitarbeiter) && x.Datum.IsBetweenEE(x.Mitarbeiter.PlusMinusKorrDatum, maStops[x.Mitarbeiter])).ToHashSet();


                // Example: last carry-over 31.01.2023, cut-off 01.03.2024; 31.01.2024 <
                // 01.03.2024, so the employee is flagged.
                var muessen_monatsuebertragen =
                    pMitarbeiter.Where(x => x.PlusMinusKorrDatum.AddYears(1) < pStop).ToList();
                var monat_mit_default_stunden = Aktion_Aufraeumen.GetMitarbeiterMitMonatstundenGleichWochenstunden(pMitarbeiter, pStop);
                // Flags employees whose open period starts in a different GetMonth than the
                // cut-off and is not exactly one whole month, while the cut-off day's entry has
                // fixed or variable monthly hours or is flat-rated. Example: last carry-over
                // 31.01, cut-off 31.03 gives start 01.02, which is in a different month and spans
                // two months.
                var muessen_monatsuebertragen_2 =
                    pMitarbeiter.Where(x => x.PlusMinusKorrDatum.AddDays(1).GetMonth() != uebertragslaufStop.GetMonth() &&
                      !Tools.Time.Month.IsExactlyOneWholeMonth(x.PlusMinusKorrDatum.AddDays(1), uebertragslaufStop) &&
                       (x.GetNormalStundenEintragFuerTag(uebertragslaufStop).MonatsStundenFix != 0 ||
                       x.GetNormalStundenEintragFuerTag(uebertragslaufStop).VariabelBisMaxMonatStunden != 0 ||
                       x.GetNormalStundenEintragFuerTag(uebertragslaufStop).IsPauschaliert)).ToList();

                // One combined message is shown only if any check found someone. An employee can
                // appear under several reasons.
                if (zuVieleUebertraege.Count > 0 || inaktive.Count > 0 || noch_ohne_av.Count > 0 || muessen_monatsuebertragen.Count > 0 ||
                  monat_mit_default_stunden.Count > 0 || muessen_monatsuebertragen_2.Count > 0 || ohne_ma_av_per_stop.Count > 0 ||
                  hatSchonKorr.Count > 0)
                {
                    Cliver.Message.Inform("Übersprungene Mitarbeiter:\n" + string.Join("\n", zuVieleUebertraege.Select(x => $"Letzter Stundenübertrag von {x} wurde bereits per {x.PlusMinusKorrDatum:d} abgeschlossen.").
                                       Concat(inaktive.Select(x => $"{x} ist derzeit als inaktiv markiert.")).
                                       Concat(noch_ohne_av.Select(x => $"{x} hat im Zeitraum {x.PlusMinusKorrDatum.AddDays(1):d}-{pStop:d} keine Arbeitsvereinbarungen hinterlegt.")).
                                       Concat(muessen_monatsuebertragen.Select(x => $"Stundenübertrag von {x} liegt über 1 Jahr zurück. Mitarbeiter die Sie nicht in Ellemex führen sollten Sie deaktivieren.")).
                                       Concat(monat_mit_default_stunden.Select(x => $"Dubios: {x}: 'Fixe Monatstunden' = Wochenstunden per {pStop:d} ({x.GetNormalStundenEintragFuerTag(pStop).MonatsStundenFix} Std.).")).
                                       Concat(muessen_monatsuebertragen_2.Select(x => $"{x}: benötigt monatsweisen Stundenübertrag (wegen monatlichen Fixstunden oder monatlicher Mehr-/Minderstunden-Pauschale")).
                                       Concat(ohne_ma_av_per_stop.Select(x => $"{x} hat per Stichtag ({maStops[x]:d}) keine Arbeitsvereinbarung hinterlegt. {VorschlagStundenuebertragBeiMaOhneAV(x, maStops[x])}")).
                                       Concat(hatSchonKorr.Select(x => $"{x.Mitarbeiter} hat per Stichtag ({x.Datum:d}) eine Korrektur hinterlegt - bitte entfernen oder zu diesem Stichtag einen Übertrag machen."))));
                }

                // Removes every flagged employee. Except also drops duplicates, so an employee
                // listed several times is removed once.
                pMitarbeiter = pMitarbeiter.Except(zuVieleUebertraege).Except(inaktive).Except(noch_ohne_av).Except(muessen_monatsuebertragen).
                    Except(monat_mit_default_stunden).Except(muessen_monatsuebertragen_2).Except(ohne_ma_av_per_stop).Except(hatSchonKorr.Select(x => x.Mitarbeiter)).ToList();

                if (pMitarbeiter.Count > 0)
                {
                    // Earliest period start among the remaining employees, so one query covers all
                    // of them. The per-row filter then drops rows on or before each employee's own
                    // last carry-over.
                    DateTime periodeBeginn = pMitarbeiter.Min(x => x.PlusMinusKorrDatum).AddDays(1);

                    var ee = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(periodeBeginn, pStop, pMitarbeiter, true, inklusiveStop).Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                    var r = Program.Stamm.EinteilungMitarbeiterTag.SelectE(periodeBeginn, pStop, pMitarbeiter, true, inklusiveStop).Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                    // Only the first reported inconsistency is shown. Any inconsistency means
                    // entitlements changed, so both lists are reloaded.
                    Inplausibilitaet firstFehler = Aktion_Aufraeumen.FixStundeneinteilungenAnrechnung(ee).Concat(Aktion_Aufraeumen.FixTageseinteilungenAnrechnungInklUrlaub(r)).FirstOrDefault();
                    if (firstFehler != null)
                    {
                        Cliver.Message.Inform($"Ansprüche wurden neu Berechnet. zB für {firstFehler.Mitarbeiter} am {firstFehler.Datum:d}. Bitte führen Sie vor jedem Übertrag immer eine Plausibilitätsprüfung durch!");
                        ee = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(periodeBeginn, pStop, pMitarbeiter, true, inklusiveStop).Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                        r = Program.Stamm.EinteilungMitarbeiterTag.SelectE(periodeBeginn, pStop, pMitarbeiter, true, inklusiveStop).Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                    }
                    // Compression touches hour assignments only, so only ee is reloaded
                    // afterwards.
                    var komprimiert = EinteilungenKomprimieren.Ausfuehren(ee);
                    if (komprimiert.Eingespart.Count() > 0)
                    {
                        Cliver.Message.Inform($"{komprimiert.Eingespart.Count()} Einteilungen wurden beim Komprimieren eingespart. Bitte führen Sie vor jedem Übertrag immer eine Plausibilitätsprüfung durch!");
                        ee = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(periodeBeginn, pStop, pMitarbeiter, true, inklusiveStop).Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                    }

                    // If the overtime calculation split assignments, both lists are stale and are
                    // reloaded before grouping.
                    var ueberstd = new UeberstundenErmittlung(pStop, pMitarbeiter, true, false);
                    if (ueberstd.EsWurdeZerschnitten)
                    {
                        ee = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(periodeBeginn, pStop, pMitarbeiter, true, inklusiveStop).Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                        r = Program.Stamm.EinteilungMitarbeiterTag.SelectE(periodeBeginn, pStop, pMitarbeiter, true, inklusiveStop).Where(x => x.Datum > x.Mitarbeiter.PlusMinusKorrDatum).ToList();
                    }
                    var eeGrouped = ee.ToLookup(x => x.Mitarbeiter);
                    var rGrouped = r.ToLookup(x => x.Mitarbeiter);
                    foreach (var m in pMitarbeiter)
                    {
                        DateTime maStop = maStops[m];
                        // Narrows to the employee's own stop, which is earlier than pStop when the
                        // exit date falls inside the period.
                        var eeMa = eeGrouped[m].Where(x => x.Datum.IsBetweenEI(m.PlusMinusKorrDatum, maStop)).ToList();
                        var rMa = rGrouped[m].Where(x => x.Datum.IsBetweenEI(m.PlusMinusKorrDatum, maStop)).ToList();
                        // Keeps only overtime calculation lines with positive overtime whose
                        // assignment lies in the employee's window.
                        var ueberstundenMa = ueberstd.BerechnungsZeilenJeMa.Where(x => x.Mitarbeiter == m).SelectMany(x => x.Berechnungszeilen).Where(x => x.Einteilung.Datum.IsBetweenEI(m.PlusMinusKorrDatum, maStop) && x.DauerUeberstunden > 0).ToList();
                        Data.Add(m, new StundenuebertragZeile(m, maStop, eeMa, rMa, ueberstundenMa));
                    }
                }
            }
        }


        /// <summary>
        /// Example: last carry-over 31.12, cut-off 30.06. No exit date or an exit on or after 30.06
        /// gives 30.06. An exit on 15.03 gives 15.03. An exit on 30.11 matches no case and throws.
        /// </summary>
        private static DateTime GetMaRelevantStop(DateTime pStop, BOMitarbeiter m)
        {
            if (pStop <= m.PlusMinusKorrDatum) { throw new InvalidOperationException($"Stichtag {pStop:d} von {m} <= letzer Übertrag {m.PlusMinusKorrDatum:d}"); }
            if (!m.Austrittsdatum.HasValue) { return pStop; }
            if (m.Austrittsdatum.Value >= pStop) { return pStop; }
            if (m.Austrittsdatum.Value.IsBetweenEI(m.PlusMinusKorrDatum, pStop)) { return m.Austrittsdatum.Value; }
            throw new InvalidOperationException($"Stichtag {pStop:d} von {m} (letzer Übertrag {m.PlusMinusKorrDatum:d}) passt nicht mit Austritt zusammen.");
        }

        /// <summary>
        /// Builds the hint appended to the missing-agreement message. It looks at saved
        /// normal-hours entries and first checks the latest one ending before the cut-off against
        /// the last carry-over date.
        /// </summary>
        private string VorschlagStundenuebertragBeiMaOhneAV(BOMitarbeiter m, DateTime stichtag)
        {
            var nsls = m.GetNormalStunden(Program.Stamm).Where(x => x.DatenbankStatus == Tools.Database.BOStatus.saved);
            var vorher = nsls.Where(x => x.DatumStop < stichtag).OrderBy(y => y.DatumStop).LastOrDefault();
            if (vorher != null && m.PlusMinusKorrDatum < vorher.DatumStop)
            {
                return $"Die letzte Arbeitsvereinbarung endet am {vorher.DatumStop:d} - Bei Austritten den Austrittsassistent anwenden um ein Austrittsdatum zu hinterlegen. Sofern ein Arbeitsverhältnis fehlt - nacherfassen.";
            }
            if (vorher != null && m.PlusMinusKorrDatum == vorher.DatumStop)
            {
                return $"Die letzte Arbeitsvereinbarung endete am {vorher.DatumStop:d} - Zu diesem Datum wurde bereits ein Stundenübertrag gemacht";
            }
            if (vorher != null && m.PlusMinusKorrDatum > vorher.DatumStop)
            {
                return $"Die letzte Arbeitsvereinbarung endete am {vorher.DatumStop:d} - Danach wurde per {m.PlusMinusKorrDatum} ein Stundenübertrag gemacht - Seltsam. Vermutlich wäre ein Stundenübertrag per {vorher.DatumStop:d} besser gewesen";
            }
            // Only reached when no earlier entry exists. It then points to the next entry starting
            // after the cut-off, or returns empty if none exists.
            var nachher = nsls.Where(x => x.DatumStart > stichtag).OrderBy(y => y.DatumStart).FirstOrDefault();
            if (nachher != null && m.PlusMinusKorrDatum < nachher.DatumStart)
            {
                return $"Die nächste Arbeitsvereinbarung beginnt am {nachher.DatumStart:d}";
            }
            return string.Empty;
        }






        public void Speichern()
        {
            DateTime zeit1 = DateTime.Now;
            // The snapshot is taken before any field is changed, so it records the old balances.
            List<BOUebertrag> uebertragVor = Data.Values.Select(x => new BOUebertrag(x.Mitarbeiter, zeit1)).ToList();
            foreach (var x in Data.Values)
            {
                // Moves the last carry-over date to the employee's own stop. This closes the
                // period, and a later run excludes the employee until a later cut-off.
                x.Mitarbeiter.PlusMinusKorrDatum = x.stop;
                x.Mitarbeiter.UrlaubsanspruchBis = x.NeuesUrlBisDatum;
                x.Mitarbeiter.PlusMinusStundenKorrektur = x.StundenNeu;
                // The server setting decides whether vacation is carried as hours or as days; only
                // one of the two fields is updated.
                if (Program.ConfigServer.UrlaubInStunden)
                    x.Mitarbeiter.PlusMinusUrlaubKorrektur = x.UrlaubStundenNeu;
                else
                    x.Mitarbeiter.PlusMinusUrlaubKorrekturTage = x.UrlaubTageNeu;
                x.Mitarbeiter.DatenbankStatus = Tools.Database.BOStatus.geaendert;
            }
            // Second snapshot with the new values, using the same timestamp zeit1 as the first.
            List<BOUebertrag> uebertragNach = Data.Values.Select(x => new BOUebertrag(x.Mitarbeiter, zeit1)).ToList();

            // Both snapshot lists and the employees are handed to the transaction wrapper.
            using (var transaction = new TransactionScopeWithFinalEvent(Program.Stamm, new System.Collections.IEnumerable[] { uebertragVor, uebertragNach, Data.Keys.ToList() }))
            {
                Program.Stamm.Uebertrag.AddRangeInklInDBNeuAnlegen(uebertragVor);

                //die später aufgerufene Methode kann die verbuchten EinteilungMitarbeiterTage / Stunden nicht geändert speichern (würd bei "Berechnen" auf Fehler laufen), deshalb vorher.
                Program.Stamm.Mitarbeiter.InDBUpdaten(Data.Keys.ToList());//aber vor euebertrageNach berechnen wegen geändertem PlusminuskorrDatum im Mitarbeiter

                // Gives the after-snapshots a later Uhrzeit than the before-snapshots, which would
                // otherwise share the same time from zeit1.
                uebertragNach.ForEach(x => x.Uhrzeit += 0.02m);
                Program.Stamm.Uebertrag.AddRangeInklInDBNeuAnlegen(uebertragNach);
                // Without Complete the scope ends without committing, and nothing from this block
                // is kept.
                transaction.Complete();
            }
        }
    }
}
