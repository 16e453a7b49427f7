/*
 * Splits each employee's hourly assignments since the last hour transfer into normal hours and
 * overtime. The constructor picks employees with open days, works out a start date per employee,
 * loads all assignments in one query and runs Berechnen per employee. Berechnen keeps running day,
 * week and period sums of normal hours in time order, so the last hours past a limit become
 * overtime. Rows up to the transfer date only fill these sums and are then dropped. With
 * speichern, Uebernehmen splits mixed rows and collects changed and new assignments, which a
 * single transaction writes at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Personaleinsatzplaner.BusinessModell.Mapper;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Tools;
using Tools.Enums;
using Tools.Database;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Ermittelt je Mitarbeiter und Stundeneinteilung seit dem letzten Stundenübertrag die
    /// Überstunden laut Beschäftigungstyp:
    /// Art/Lage: die ganze Einteilung, wenn ihr Zuschlagsfaktor mindestens "Überstunde ab Faktor" ist;
    /// Tag, Woche, DZ: die Stunden über "Max Normalstunden" je Tag, Woche und Durchrechnungszeitraum,
    /// in dieser Reihenfolge, jede Stunde zählt nur einmal. Die Grenzen werden in zeitlicher
    /// Reihenfolge erreicht, die späten Stunden sind die Überstunden. Zuschlag je Überstunde
    /// (Tag/Woche/DZ) ist "Faktor bei Stundenüberschreitung" minus Standard-Faktor des Zuschlagtyps.
    /// </summary>
    public class UeberstundenErmittlung
    {
        /// <summary>
        /// Result for one assignment. The four overtime parts never overlap, and the normal hours
        /// are whatever remains of StundenDauer.
        /// </summary>
        public class BerechnungsZeile
        {
            public BOEinteilungMitarbeiterStunde Einteilung { get; set; }
            /// <summary>
            /// Derived rather than stored. Example: 8 h with 1 h of day overtime gives 7 normal
            /// hours.
            /// </summary>
            public decimal DauerNormalstunden => Einteilung.StundenDauer - DauerUeberstunden;
            public decimal DauerUeberstundenTag { get; set; }
            public decimal DauerUeberstundenWoche { get; set; }
            public decimal DauerUeberstundenDZ { get; set; }
            public decimal DauerUeberstundenArtLage { get; set; }
            public decimal DauerUeberstunden => DauerUeberstundenTag + DauerUeberstundenWoche + DauerUeberstundenDZ + DauerUeberstundenArtLage;

            /// <summary>
            /// Zuschlag je Tag/Woche/DZ-Überstunde. 0 wenn "Faktor bei Stundenüberschreitung" 0 ist.
            /// </summary>
            public decimal ZuschlagFaktor => Einteilung.UeberstundenTyp.FaktorAbTagWochenGrenze == 0 ? 0 : Einteilung.UeberstundenTyp.FaktorAbTagWochenGrenze - Einteilung.UeberstundenTyp.Faktor;

            /// <summary>
            /// Art/Lage hours get no surcharge here, only day, week and period overtime does.
            /// Example: 1.5 overtime hours with FaktorAbTagWochenGrenze 1.5 and Faktor 1.0 give a
            /// ZuschlagFaktor of 0.5, so the surcharge is 0.75.
            /// </summary>
            public decimal UeberstundenZuschlagGerundet => ((DauerUeberstundenTag + DauerUeberstundenWoche + DauerUeberstundenDZ) * ZuschlagFaktor).RoundTo2Digits();

            public Tools.Enums.UeberstundenTyp UeberstundenTyp
            {
                get
                {
                    // Only parts with a positive duration are kept. No part (e.g. a zero-length
                    // assignment) counts as Normalstunde, exactly one part gives that part's kind,
                    // and two or more give Gemischt. For example, 7 normal hours plus 1 day hour
                    // is Gemischt.
                    var teile = new[]
                    {
                        (DauerNormalstunden, Tools.Enums.UeberstundenTyp.Normalstunde),
                        (DauerUeberstundenTag, Tools.Enums.UeberstundenTyp.Tag),
                        (DauerUeberstundenWoche, Tools.Enums.UeberstundenTyp.Woche),
                        (DauerUeberstundenDZ, Tools.Enums.UeberstundenTyp.DZ),
                        (DauerUeberstundenArtLage, Tools.Enums.UeberstundenTyp.ArtLage),
                    }.Where(x => x.Item1 > 0).ToList();
                    return teile.Count == 0 ? Tools.Enums.UeberstundenTyp.Normalstunde
                         : teile.Count == 1 ? teile[0].Item2
                         : Tools.Enums.UeberstundenTyp.Gemischt;
                }
            }

            /// <summary>
            /// One line of the calculation log. It shows the newly computed surcharge next to the
            /// stored ZuschlagTagWoche so that differences are visible.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0:ddd dd.MM.yy} {1}-{2} {3} ({4}): {5}; Tag {6:0.##}, Woche {7:0.##}, DZ {8:0.##}, Art/Lage {9:0.##}, Zuschlag {10:0.##} (gespeichert {11:0.##})",
                    Einteilung.Datum, Einteilung.Startzeit.ToTimeStringRoundedHHmm(), Einteilung.Stopzeit.ToTimeStringRoundedHHmm(), Einteilung.StundenDauer,
                    Einteilung.Status?.Bezeichnung, UeberstundenTyp.ToFriendlyString(true), DauerUeberstundenTag, DauerUeberstundenWoche,
                    DauerUeberstundenDZ, DauerUeberstundenArtLage, UeberstundenZuschlagGerundet, Einteilung.ZuschlagTagWoche);
            }
        }

        /// <summary>
        /// Per-employee result. It has no rows for an employee without open days, and
        /// Berechnungslog stays empty unless logging was requested.
        /// </summary>
        public class MitarbeiterBerechnung
        {
            public BOMitarbeiter Mitarbeiter { get; set; }
            public List<BerechnungsZeile> Berechnungszeilen { get; } = new List<BerechnungsZeile>();
            public string Berechnungslog { get; set; } = string.Empty;
        }

        /// <summary>
        /// Je Mitarbeiter die Zeilen der Stundeneinteilungen nach seinem letzten Stundenübertrag bis
        /// inkl. Stop.
        /// </summary>
        public List<MitarbeiterBerechnung> BerechnungsZeilenJeMa { get; } = new List<MitarbeiterBerechnung>();

        /// <summary>
        /// Beim Speichern wurden Einteilungen an den Überstundengrenzen geteilt; geladene
        /// Einteilungslisten sind danach veraltet.
        /// </summary>
        public bool EsWurdeZerschnitten { get; private set; }

        /// <summary>
        /// Computes only: nothing is split or saved and no log is kept.
        /// </summary>
        public UeberstundenErmittlung(DateTime stop, List<BOMitarbeiter> mitarbeiter) : this(stop, mitarbeiter, false, false)
        {
        }

        /// <param name="speichern">Einteilungen mit gemischten Stunden an den Grenzen teilen und
        /// Überstunden-Kennzeichen und Zuschläge im offenen Bereich speichern.</param>
        /// <param name="mitBerechnungslog">Je Mitarbeiter die Berechnung als Text festhalten.</param>
        public UeberstundenErmittlung(DateTime stop, List<BOMitarbeiter> mitarbeiter, bool speichern, bool mitBerechnungslog)
        {
            // The time of day is dropped; assignments up to and including the stop day are loaded.
            stop = stop.Date;
            // An employee whose last transfer is on or after stop has no open days and is left
            // out. Distinct is needed because ToDictionary would throw on a duplicate employee.
            var maStart = mitarbeiter.Distinct().Where(m => m.PlusMinusKorrDatum < stop).ToDictionary(m => m, m => BerechnungsStart(m));
            // Die Arbeitsvereinbarungen werden für alle auf einmal geladen, spätere Abfragen je
            // Mitarbeiter finden sie dann im Zwischenspeicher.
            Program.Stamm.Normalstunden.SelectE(mitarbeiter, true, false).ToList();
            // One query covers all employees, from the earliest start among them to stop. The
            // empty check avoids calling Min on an empty sequence, which would throw.
            var eL = maStart.Count == 0 ? new List<BOEinteilungMitarbeiterStunde>()
                : Program.Stamm.EinteilungMitarbeiterStunde.SelectE(maStart.Values.Min(), stop, maStart.Keys, true, speichern).ToList();
            // A lookup returns an empty sequence for an employee without assignments.
            var eLJeMa = eL.ToLookup(x => x.Mitarbeiter);

            var geaendert = new List<BOEinteilungMitarbeiterStunde>();
            var neu = new List<BOEinteilungMitarbeiterStunde>();
            // Every distinct employee gets an entry, including the ones skipped below, which keep
            // no rows.
            foreach (var m in mitarbeiter.Distinct())
            {
                var mb = new MitarbeiterBerechnung { Mitarbeiter = m };
                BerechnungsZeilenJeMa.Add(mb);
                if (!maStart.ContainsKey(m))
                {
                    continue;
                }
                var log = mitBerechnungslog ? new StringBuilder() : null;
                // Narrows the shared result to this employee's own start, because the query began
                // at the earliest start of all employees.
                var zeilen = Berechnen(m, eLJeMa[m].Where(x => x.Datum >= maStart[m]), log);
                // Rows up to and including the transfer day only fed the running sums. Example:
                // after a transfer on a Wednesday, that week's Monday to Wednesday count toward
                // the weekly sum but are neither returned nor saved.
                foreach (var z in zeilen.Where(x => x.Einteilung.Datum > m.PlusMinusKorrDatum))
                {
                    // When saving, one row may come back as several pieces.
                    mb.Berechnungszeilen.AddRange(speichern ? Uebernehmen(z, geaendert, neu) : new[] { z });
                }
                if (log != null)
                {
                    mb.Berechnungslog = log.ToString();
                }
            }

            // Writes only if something differs. Updates and inserts share one transaction, and
            // Complete is reached only after both writes have returned.
            if (geaendert.Count > 0 || neu.Count > 0)
            {
                using (var t = new TransactionScopeWithFinalEvent(Program.Stamm, geaendert, neu))
                {
                    Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(geaendert);
                    Program.Stamm.EinteilungMitarbeiterStunde.AddRangeInklInDBNeuAnlegen(neu);
                    t.Complete();
                }
                // Set only when new pieces were created; updates alone leave it false.
                EsWurdeZerschnitten = neu.Count > 0;
            }
        }

        /// <summary>
        /// Erster Tag, ab dem gerechnet wird: Wochenbeginn bzw. Beginn des Durchrechnungszeitraumes
        /// des ersten offenen Tages, damit die Summen der Woche und des Zeitraumes vollständig sind.
        /// </summary>
        private static DateTime BerechnungsStart(BOMitarbeiter m)
        {
            // The first open day is the day after the last transfer.
            DateTime ersterOffenerTag = m.PlusMinusKorrDatum.AddDays(1).Date;
            // Starting at the beginning of the week keeps the weekly sum complete for a week that
            // began before the transfer.
            DateTime start = ersterOffenerTag.GetWeek().StartOfWeek;
            // The earlier of the week start and the period start wins. Example: if the open day is
            // a Thursday and its period began ten days earlier, the calculation starts at the
            // period start, before that week's Monday.
            if (m.Beschaeftigungstyp.DurchrechnungszeitraumAktiv)
            {
                DateTime dzStart = m.Beschaeftigungstyp.GetDurchrechnungszeitraum(ersterOffenerTag).StartDate;
                start = dzStart < start ? dzStart : start;
            }
            return start;
        }

        private static List<BerechnungsZeile> Berechnen(BOMitarbeiter m, IEnumerable<BOEinteilungMitarbeiterStunde> eL, StringBuilder log)
        {
            BOBeschaeftigungstyp t = m.Beschaeftigungstyp;
            log?.AppendLine($"{m.ToStringUserReadable()} ({t.Bezeichnung}): Max Normalstunden Tag {t.TagzuschlagAbStunden:0.##}, Woche {t.WochenzuschlagAbStunden:0.##}, DZ {t.DZZuschlagAbStunden:0.##}; Überstunde ab Faktor {t.UeberstundeAbZuschlagsfaktor:0.##}; letzter Übertrag {m.PlusMinusKorrDatum:d}");

            var zeilen = new List<BerechnungsZeile>();
            // The MinValue markers force all three sums to reset on the first row.
            DateTime tag = DateTime.MinValue, woche = DateTime.MinValue, dzStart = DateTime.MinValue;
            decimal tagSumme = 0, wochenSumme = 0, dzSumme = 0, dzGrenze = 0;
            // Only statuses whose hours are counted are used, and non-performance time only when
            // the employment type allows it. Sorting by date and then start time makes the limits
            // be reached in time order.
            foreach (var e in eL.Where(x => x.Status.StundenWerdenAngerechnet && (x.Status.Leistungszeit || t.UeberstudenAuchFuerNichtleistung))
                                .OrderBy(x => x.Datum).ThenBy(x => x.Startzeit))
            {
                // A new day resets only the day sum; week and period sums carry on.
                if (e.Datum != tag)
                {
                    tag = e.Datum;
                    tagSumme = 0;
                }
                if (e.Datum.GetWeek().StartOfWeek != woche)
                {
                    woche = e.Datum.GetWeek().StartOfWeek;
                    wochenSumme = 0;
                }
                // The period limit is computed once per period, when the first row of that period
                // is reached.
                if (t.DurchrechnungszeitraumAktiv && t.GetDurchrechnungszeitraum(e.Datum).StartDate != dzStart)
                {
                    TimePeriod dz = t.GetDurchrechnungszeitraum(e.Datum);
                    dzStart = dz.StartDate;
                    dzSumme = 0;
                    dzGrenze = DZGrenze(m, dz.StartDate, dz.StopDate.Value);
                    log?.AppendLine($"  Durchrechnungszeitraum {dz.StartDate:d}-{dz.StopDate:d}: Grenze {dzGrenze:0.##} Stunden");
                }

                var z = new BerechnungsZeile { Einteilung = e };
                decimal dauer = e.StundenDauer;
                // Art/Lage takes the whole duration when the threshold is above 0 and the
                // assignment's factor reaches it. These hours are not added to the running sums,
                // so they never push later rows over the day, week or period limits.
                if (t.UeberstundeAbZuschlagsfaktor > 0 && e.UeberstundenTyp.Faktor >= t.UeberstundeAbZuschlagsfaktor)
                {
                    z.DauerUeberstundenArtLage = dauer;
                }
                else
                {
                    // Cascade: the day limit is checked first, the week limit only on what is
                    // left, and then the period limit. Example: day limit 8 with 6 h so far and 4
                    // h now gives 2 day hours; with week limit 40 and 39 h so far, 1 of the
                    // remaining 2 h becomes week overtime, leaving 1 normal hour.
                    z.DauerUeberstundenTag = UeberGrenze(t.TagzuschlagAbStunden, tagSumme, dauer);
                    z.DauerUeberstundenWoche = UeberGrenze(t.WochenzuschlagAbStunden, wochenSumme, dauer - z.DauerUeberstundenTag);
                    z.DauerUeberstundenDZ = t.DurchrechnungszeitraumAktiv ? UeberGrenze(dzGrenze, dzSumme, dauer - z.DauerUeberstundenTag - z.DauerUeberstundenWoche) : 0;
                    // Only normal hours are added, so overtime already counted does not count
                    // again toward the next limit.
                    tagSumme += z.DauerNormalstunden;
                    wochenSumme += z.DauerNormalstunden;
                    dzSumme += z.DauerNormalstunden;
                }
                zeilen.Add(z);
                log?.AppendLine("  " + z);
            }
            return zeilen;
        }

        /// <summary>
        /// Teil der Dauer, der über der Grenze liegt, wenn bisher schon "bisher" Normalstunden
        /// angefallen sind. Grenze 0 = deaktiviert.
        /// </summary>
        private static decimal UeberGrenze(decimal grenze, decimal bisher, decimal dauer)
        {
            // Example: limit 8, 6 h so far, duration 4 gives min(4, max(0, 2)) = 2. With 10 h so
            // far the result is min(4, 6) = 4, the whole duration. With 2 h so far it is 0. A
            // limit of 0 or less switches the check off.
            return grenze <= 0 ? 0 : Math.Min(dauer, Math.Max(0, bisher + dauer - grenze));
        }

        /// <summary>
        /// "Max Normalstunden / DZ", auf Wunsch anteilig gekürzt auf die Tage mit aktiver
        /// Arbeitsvereinbarung und auf die Tage mit Normalstunden ohne ganztägige bezahlte
        /// Nichtleistung.
        /// </summary>
        private static decimal DZGrenze(BOMitarbeiter m, DateTime start, DateTime stop)
        {
            BOBeschaeftigungstyp t = m.Beschaeftigungstyp;
            decimal grenze = t.DZZuschlagAbStunden;
            // Includes every day from start to stop, both ends included.
            var tage = Enumerable.Range(0, (stop - start).Days + 1).Select(i => start.AddDays(i)).ToList();
            if (t.DZZuschlagAbStundenAliquotAV)
            {
                // Counts only days whose normal-hours entry is not ganzNeu and has
                // MitarbeiterAktiv set. Example: limit 160, 30 days, 15 of them with an agreement
                // gives 80.
                int mitAV = tage.Count(d => m.GetNormalStundenEintragFuerTag(d) is BONormalstunden n && n.DatenbankStatus != BOStatus.ganzNeu && n.MitarbeiterAktiv);
                grenze = grenze * mitAV / tage.Count;
            }
            // Applies after the agreement reduction when both options are set, so the two
            // reductions stack.
            if (t.DZZuschlagAbStundenAliquotNL)
            {
                var tageMitNormalstunden = tage.Where(d => m.GetNormalStundenFuerTag(d) > 0).ToList();
                if (tageMitNormalstunden.Count > 0)
                {
                    // Days with a day assignment whose status is non-performance time and which
                    // has counted hours.
                    var nichtleistungsTage = Program.Stamm.EinteilungMitarbeiterTag.SelectE(start, stop, m, true, false)
                        .Where(x => x.Status.NichtLeistungszeit && x.StundenAngerechnet > 0).Select(x => x.Datum.Date).ToHashSet();
                    // Example: limit 80 and 20 days with normal hours, 2 of them such days, gives
                    // 80 × 18 / 20 = 72. With no day of normal hours the limit stays as it is.
                    grenze = grenze * tageMitNormalstunden.Count(d => !nichtleistungsTage.Contains(d)) / tageMitNormalstunden.Count;
                }
            }
            // Rounded only once, after both reductions.
            return grenze.RoundTo2Digits();
        }

        /// <summary>
        /// Überträgt das Ergebnis auf die Einteilung. Eine gemischte Einteilung wird geteilt:
        /// vorne die Normalstunden, dann DZ-, Wochen- und Tag-Überstunden.
        /// </summary>
        private static IEnumerable<BerechnungsZeile> Uebernehmen(BerechnungsZeile z, List<BOEinteilungMitarbeiterStunde> geaendert, List<BOEinteilungMitarbeiterStunde> neu)
        {
            // The pieces run from front to back as normal, DZ, week and day hours, each cut at the
            // running start time plus that part's duration.
            var teile = new List<BerechnungsZeile>();
            if (z.UeberstundenTyp == Tools.Enums.UeberstundenTyp.Gemischt)
            {
                BOEinteilungMitarbeiterStunde rest = z.Einteilung;
                // Parts with zero duration are skipped, so only the kinds that occur get a piece.
                decimal[] dauern = { z.DauerNormalstunden, z.DauerUeberstundenDZ, z.DauerUeberstundenWoche, z.DauerUeberstundenTag };
                for (int i = 0; i < dauern.Length; i++)
                {
                    if (dauern[i] <= 0)
                    {
                        continue;
                    }
                    BOEinteilungMitarbeiterStunde stueck = rest;
                    // Startzeit is in decimal hours. Example: start 9.0 with 7 normal hours cuts
                    // at 16.0, and the rest from 16.0 continues with the next non-zero part.
                    decimal schnitt = (rest.Startzeit + dauern[i]).RoundTo2Digits();
                    bool geteilt = schnitt.IsBetweenEE(rest.Startzeit, rest.Stopzeit);
                    if (geteilt)
                    {
                        // The first piece is the original assignment object; SplitWithoutSave
                        // hands back the later part, which becomes the new rest and is queued for
                        // insertion.
                        rest = stueck.SplitWithoutSave(schnitt);
                        neu.Add(rest);
                    }
                    // Each piece carries exactly one kind and takes its own StundenDauer, so
                    // rounding at the cut ends up in the piece rather than in a separate
                    // remainder.
                    teile.Add(new BerechnungsZeile
                    {
                        Einteilung = stueck,
                        DauerUeberstundenDZ = i == 1 ? stueck.StundenDauer : 0,
                        DauerUeberstundenWoche = i == 2 ? stueck.StundenDauer : 0,
                        DauerUeberstundenTag = i == 3 ? stueck.StundenDauer : 0,
                    });
                    // Without a cut (rounding left nothing behind) this piece ends the allocation.
                    if (!geteilt)
                    {
                        break;
                    }
                }
            }
            else
            {
                teile.Add(z);
            }

            // A piece is written when it is new, when any flag or the surcharge differs, or when a
            // split happened. The last condition makes every piece of a split get its flags set.
            foreach (var teil in teile)
            {
                var e = teil.Einteilung;
                bool tagU = teil.DauerUeberstundenTag > 0, wocheU = teil.DauerUeberstundenWoche > 0, dzU = teil.DauerUeberstundenDZ > 0;
                if (neu.Contains(e) || e.ZuschlagTagWoche != teil.UeberstundenZuschlagGerundet || e.UeberstundeTag != tagU || e.UeberstundeWoche != wocheU || e.UeberstundeDZ != dzU || teile.Count > 1)
                {
                    e.ZuschlagTagWoche = teil.UeberstundenZuschlagGerundet;
                    e.UeberstundeTag = tagU;
                    e.UeberstundeWoche = wocheU;
                    e.UeberstundeDZ = dzU;
                    // New pieces are inserted through neu and are not also listed as updated.
                    if (!neu.Contains(e))
                    {
                        e.DatenbankStatus = BOStatus.geaendert;
                        geaendert.Add(e);
                    }
                }
            }
            return teile;
        }

        /// <summary>
        /// Static, so the chosen date and employees stay in place between calls. Datum is set when
        /// the class is first used.
        /// </summary>
        private static readonly DatumMitarbeiters parameterCheck = new DatumMitarbeiters { Datum = DateTime.Now.Date };

        /// <summary>
        /// Zeigt die Berechnung für einen Stichtag an, ohne etwas zu speichern.
        /// </summary>
        public static void GUIShowBerechnung()
        {
            // The permission check comes before the dialog is shown.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen, "Überstundenberechnung Check"))
            {
                return;
            }
            // A null result means the dialog was cancelled.
            if (AktionParameters.ShowDialog(parameterCheck, "Überstundenberechnung Check", "Stichtag und Mitarbeiter wählen (keine Auswahl = alle aktiven). Gerechnet wird ab dem letzten Stundenübertrag, es wird nichts gespeichert.") == null)
            {
                return;
            }
            var mL = parameterCheck.Mitarbeiter.Count > 0 ? parameterCheck.Mitarbeiter : Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv).ToList();
            // Computes with a log and saves nothing.
            var u = new UeberstundenErmittlung(parameterCheck.Datum, mL, false, true);
            // Skipped employees have an empty log and are left out of the text.
            TextMultiline.Show(string.Join(Environment.NewLine, u.BerechnungsZeilenJeMa.Where(x => x.Berechnungslog.Length > 0).Select(x => x.Berechnungslog)),
                "Überstundenberechnung Check", $"Überstunden bis {parameterCheck.Datum:d}");
        }
    }
}
