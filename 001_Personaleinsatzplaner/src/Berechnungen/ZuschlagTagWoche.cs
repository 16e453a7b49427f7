/*
 * Computes daily and weekly overtime surcharges for each employee's shifts and compares them with
 * the surcharge stored on each shift. The constructor loads the counted shifts for all the weeks
 * the range spans. For each employee, BerechneZuschlaegeMitarbeiter splits the shifts into weeks,
 * then days, then shifts in start order, carrying running day and week totals down through the
 * calls. Each shift's result is merged into ZuschlaegeKummuliert dictionaries keyed by shift ID,
 * and only shifts whose computed value differs from the stored one are kept. GetBericht lists
 * those differences and Speichern writes them back, so the report must be built before saving to
 * show the old values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tools.Database;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Holds one ZuschlagTagWocheMitarbeiter per employee passed to the constructor; the whole
    /// calculation runs in the constructor.
    /// </summary>
    public class ZuschlagTagWoche
    {
        /// <summary>
        /// Per-employee result: the calculation log plus the shifts whose surcharge changed.
        /// </summary>
        public class ZuschlagTagWocheMitarbeiter
        {
            public List<ZuschlagEinteilung> OffeneAenderungen { get; private set; }
            public StringBuilder Berechnungslog { get; private set; }

            public ZuschlagTagWocheMitarbeiter(Tools.Time.Week Start, DateTime StopDay, bool skipAbgeschlossene, Tools.Time.Week StopWeek, BOMitarbeiter Mitarbeiter, List<BOEinteilungMitarbeiterStunde> eL)
            {
                Berechnungslog = new StringBuilder(string.Format("Mitarbeiter: {0}", Mitarbeiter.ToStringUserReadable())).AppendLine();
                // The calculation spans full weeks, from the start of Start's week to the end of
                // StopWeek, so weekly totals include every day of the last week, even days after
                // StopDay.
                var zuschlaege = BerechneZuschlaegeMitarbeiter(Mitarbeiter, Start.StartOfWeek, StopWeek.StopOfWeek, eL, Berechnungslog);
                // StopDay only limits the kept changes when skipAbgeschlossene is set; otherwise
                // every changed shift in those full weeks is kept.
                OffeneAenderungen = zuschlaege.VeraenderteEinteilungen(skipAbgeschlossene, StopDay);
            }
        }

        /// <summary>
        /// Keyed by employee and filled once in the constructor.
        /// </summary>
        public Dictionary<BOMitarbeiter, ZuschlagTagWocheMitarbeiter> OffeneAenderungenJeMitarbeiter = new Dictionary<BOMitarbeiter, ZuschlagTagWocheMitarbeiter>();

        /// <summary>
        /// Flattens the changed shifts of all employees into one list; both GetBericht and
        /// Speichern work from it.
        /// </summary>
        public List<ZuschlagEinteilung> GetAlleOffenenAenderungen()
        {
            return OffeneAenderungenJeMitarbeiter.SelectMany(x => x.Value.OffeneAenderungen).ToList();
        }

        public ZuschlagTagWoche(Tools.Time.Week Start, DateTime StopDay, List<BOMitarbeiter> Mitarbeiter, bool foreceDbUpdate, bool skipAbgeschlossene)
        {
            var StopWeek = StopDay.GetWeek();
            // Only shifts whose status has StundenWerdenAngerechnet are loaded. The lookup yields
            // an empty sequence for an employee with no shifts, so that employee still gets an
            // entry, with no changes.
            var eRel = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterStunde>(Start.StartOfWeek, StopWeek.StopOfWeek, Mitarbeiter), false, foreceDbUpdate).Values.ToList().Where(x => x.Status.StundenWerdenAngerechnet).ToLookup(x => x.Mitarbeiter);

            foreach (var m in Mitarbeiter)
            {
                // Shifts without Leistungszeit status are dropped unless the employee's
                // Beschaeftigungstyp has UeberstudenAuchFuerNichtleistung. This matches the check
                // in BerechneZuschlaegeMitarbeiter, which would otherwise throw.
                ZuschlagTagWocheMitarbeiter pMa = new ZuschlagTagWocheMitarbeiter(Start, StopDay, skipAbgeschlossene, StopWeek, m,
                    eRel[m].Where(x => x.Mitarbeiter.Beschaeftigungstyp.UeberstudenAuchFuerNichtleistung || x.Status.Leistungszeit).ToList()
                    );

                // Dictionary.Add throws if the same employee appears twice in the list.
                OffeneAenderungenJeMitarbeiter.Add(m, pMa);
            }
        }
        
        /// <summary>
        /// Builds one text line per changed shift, grouped by ParentFiliale and then by employee.
        /// The "Vorher" value is read from the shift itself, so after Speichern it equals the new
        /// value.
        /// </summary>
        public string GetBericht()
        {
            var berechnungsBericht = new StringBuilder();
            foreach (var filGr in GetAlleOffenenAenderungen().GroupBy(x => x.Einteilung.Mitarbeiter.ParentFiliale).OrderBy(x => x.Key))
            {
                // Every key in a branch group shares the same ParentFiliale, so the order here in
                // effect comes from Bezeichnung.
                foreach (var maGr in filGr.GroupBy(x => x.Einteilung.Mitarbeiter).OrderBy(x => x.Key.ParentFiliale).ThenBy(x => x.Key.Bezeichnung))
                {
                    foreach (var x in maGr)
                    {
                        // Shifts dated on or before the employee's PlusMinusKorrDatum get the
                        // closed-period warning appended.
                        berechnungsBericht.AppendFormat("{0}: Vorher: {1:0.00} -> Nachher: {2:0.00} {3}",
                            x.Einteilung.ToStringUserReadable(),
                            x.Einteilung.ZuschlagTagWoche,
                            x.TagWochenZuschlaege,
                            x.Einteilung.Datum <= x.Einteilung.Mitarbeiter.PlusMinusKorrDatum ? "- Änderung im abgeschlossenen Bereich!" : string.Empty).AppendLine();
                    }
                }
            }

            return berechnungsBericht.ToString();
        }
        /// <summary>
        /// Copies each computed surcharge onto its shift, marks the shift as changed and sends them
        /// all in one batch update.
        /// </summary>
        public void Speichern()
        {
            List<BOEinteilungMitarbeiterStunde> list = new List<BOEinteilungMitarbeiterStunde>();

            foreach (var zuschl in GetAlleOffenenAenderungen())
            {
                var rounded = zuschl.TagWochenZuschlaege.RoundTo2Digits();
                // Each shift's value is a sum of day and week surcharges that BerechneZuschlag has
                // already rounded to two digits, so an unrounded value means it did not come from
                // that path.
                if (rounded != zuschl.TagWochenZuschlaege)
                {
                    throw new Exception("unexpected Path beim speichern von überstundenzuschlägen - sollte gerundet sein");
                }

                // VeraenderteEinteilungen has already dropped shifts whose stored value equals the
                // computed one, so reaching this means that filter was bypassed.
                if (zuschl.Einteilung.ZuschlagTagWoche == rounded)
                {
                    throw new Exception("unexpected Path beim speichern von überstundenzuschlägen - sollte auf geänderte gefiltert sein");
                }

                zuschl.Einteilung.ZuschlagTagWoche = zuschl.TagWochenZuschlaege;
                zuschl.Einteilung.DatenbankStatus = BOStatus.geaendert;
                list.Add(zuschl.Einteilung);
            }

            Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(list);
        }


        #region Statics

        /// <summary>
        /// Running totals for a shift or a span. StundenGearbeitet is the hours worked,
        /// StundenMitTagWochenZuschlaege the hours already charged a day or week surcharge, and
        /// TagWochenZuschlaege the surcharge amount.
        /// </summary>
        public abstract class ZuschlagsInfo
        {
            public decimal StundenMitTagWochenZuschlaege { get; set; }
            public decimal StundenGearbeitet
            {
                get; set;
            }
            public decimal TagWochenZuschlaege { get; set; }
            /// <summary>
            /// Hours still eligible for a surcharge. Charging excess hours moves them into
            /// StundenMitTagWochenZuschlaege so they are not charged twice; for example, 10 hours
            /// worked with 2 charged leaves 8.
            /// </summary>
            public decimal StundenOhneTagWochenZuschlaege
            {
                get
                {
                    return StundenGearbeitet - StundenMitTagWochenZuschlaege;
                }
            }

            /// <summary>
            /// Sums the three stored fields; a null argument is ignored.
            /// </summary>
            public virtual void Add(ZuschlagsInfo pOther)
            {
                if (pOther != null)
                {
                    this.StundenGearbeitet += pOther.StundenGearbeitet;
                    this.StundenMitTagWochenZuschlaege += pOther.StundenMitTagWochenZuschlaege;
                    this.TagWochenZuschlaege += pOther.TagWochenZuschlaege;
                }
            }
        }
        public class ZuschlagEinteilung : ZuschlagsInfo
        {
            public BOEinteilungMitarbeiterStunde Einteilung { get; set; }
        }
        /// <summary>
        /// Aggregate for a day, week or employee that also keeps each shift's own result in
        /// ZuschlaegeEinteilungen.
        /// </summary>
        public class ZuschlaegeKummuliert : ZuschlagsInfo
        {
            /// <summary>
            /// Keyed by shift ID. A shift with no surcharge and a stored value of zero never gets
            /// an entry, so it is never reported as changed.
            /// </summary>
            public Dictionary<int, ZuschlagEinteilung> ZuschlaegeEinteilungen = new Dictionary<int, ZuschlagEinteilung>();

            /// <summary>
            /// Keeps the entries whose computed surcharge differs from the value stored on the
            /// shift.
            /// </summary>
            public List<ZuschlagEinteilung> VeraenderteEinteilungen(bool skipAbgeschlossene, DateTime pStop)
            {
                var result = ZuschlaegeEinteilungen.Values.Where(x => x.Einteilung.ZuschlagTagWoche != x.TagWochenZuschlaege).ToList();

                if (skipAbgeschlossene)
                {
                    result = result.Where(x => x.Einteilung.Datum.IsBetweenEI(x.Einteilung.Mitarbeiter.PlusMinusKorrDatum, pStop)).ToList();
                }

                return result;
            }
            /// <summary>
            /// Merges another aggregate by summing the totals and appending its per-shift entries;
            /// this is how day results roll up into the week and week results into the employee.
            /// </summary>
            public void Add(ZuschlaegeKummuliert pOther)
            {
                if (pOther == null)
                {
                    return;
                }

                base.Add(pOther);
                foreach (var zuschl in pOther.ZuschlaegeEinteilungen.Values)
                {
                    AppendEinteilungToDict(zuschl);
                }
            }
            public void Add(ZuschlagEinteilung pOther)
            {
                if (pOther == null)
                {
                    return;
                }

                base.Add(pOther);
                AppendEinteilungToDict(pOther);
            }

            /// <summary>
            /// A new entry is stored as the given object itself, so later merges for the same shift
            /// add their values into that object.
            /// </summary>
            private void AppendEinteilungToDict(ZuschlagEinteilung pToAdd)
            {
                if (ZuschlaegeEinteilungen.ContainsKey(pToAdd.Einteilung.id))
                {
                    ZuschlaegeEinteilungen[pToAdd.Einteilung.ID].Add(pToAdd);
                }
                else
                {
                    ZuschlaegeEinteilungen.Add(pToAdd.Einteilung.ID, pToAdd);
                }

            }
        }
        #endregion

        #region Berechnung

        /// <summary>
        /// Validates the input, then computes each week and sums the weeks into one aggregate for
        /// the employee.
        /// </summary>
        private static ZuschlaegeKummuliert BerechneZuschlaegeMitarbeiter(BOMitarbeiter m, DateTime pStart, DateTime pStop, List<BOEinteilungMitarbeiterStunde> eLLeistungszeitMaZeitraumExaktGecached, StringBuilder log)
        {
            if (pStart > pStop)
            {
                throw new ArgumentException("Start darf nicht größer als Stop sein");
            }

            // Only checks that there is at most one distinct employee, not that it is m; an empty
            // list passes.
            if (eLLeistungszeitMaZeitraumExaktGecached.Select(x => x.Mitarbeiter).Distinct().Count() > 1)
            {
                throw new ArgumentException("Daten nur von einem Mitarbeiter");
            }

            // Every shift date must pass IsBetweenII with pStart and pStop.
            if (eLLeistungszeitMaZeitraumExaktGecached.Exists(x => !x.Datum.IsBetweenII(pStart, pStop)))
            {
                throw new ArgumentException("Daten nicht innerhalb Zeitraum");
            }

            // Without UeberstudenAuchFuerNichtleistung, every shift must have Leistungszeit
            // status.
            if (!m.Beschaeftigungstyp.UeberstudenAuchFuerNichtleistung)
            {
                if (eLLeistungszeitMaZeitraumExaktGecached.Exists(x => !x.Status.Leistungszeit))
                {
                    throw new ArgumentException("Daten dürfen nur Leistungszeit betreffen");
                }
            }

            ZuschlaegeKummuliert pMaResult = new ZuschlaegeKummuliert();

            // Weeks are processed in order and each gets a fresh accumulator, so weekly totals
            // restart every week.
            foreach (var weekCache in eLLeistungszeitMaZeitraumExaktGecached.GroupBy(x => x.Datum.GetWeek()).OrderBy(x => x.Key).ToList())
            {
                log.AppendFormat("  Woche: {0:d}-{1:d}", weekCache.Key.StartOfWeek, weekCache.Key.StopOfWeek).AppendLine();
                var zuschlagWoche = BerechneZuschlaegeWoche(weekCache, m.Beschaeftigungstyp.TagzuschlagAbStunden, m.Beschaeftigungstyp.WochenzuschlagAbStunden, log);

                pMaResult.Add(zuschlagWoche);
            }

            return pMaResult;
        }

        /// <summary>
        /// Processes days in date order and passes the running week aggregate along, so each day's
        /// weekly check sees the hours of earlier days in the same week.
        /// </summary>
        private static ZuschlaegeKummuliert BerechneZuschlaegeWoche(IEnumerable<BOEinteilungMitarbeiterStunde> cacheWeek, decimal pDayCutOff, decimal pWeekCutOff, StringBuilder log)
        {
            ZuschlaegeKummuliert pWocheResult = new ZuschlaegeKummuliert();

            foreach (var dayCache in cacheWeek.GroupBy(x => x.Datum).OrderBy(x => x.Key).ToList())
            {
                log.AppendFormat("    Tag: {0:d}", dayCache.Key).AppendLine();
                var zuschlagTag = BerechneZuschlaegeTag(dayCache, pWocheResult, pDayCutOff, pWeekCutOff, log);

                pWocheResult.Add(zuschlagTag);
            }

            return pWocheResult;
        }

        /// <summary>
        /// Walks a day's shifts in start order; because the limits are reached cumulatively, later
        /// shifts get the surcharge. The day limit is applied first to the day's uncharged hours.
        /// The week limit is then applied to those plus the earlier days' uncharged hours, so hours
        /// already charged at the day limit do not count toward the week limit.
        /// </summary>
        private static ZuschlaegeKummuliert BerechneZuschlaegeTag(IEnumerable<BOEinteilungMitarbeiterStunde> cacheDay, ZuschlaegeKummuliert pWocheKummuliert, decimal pDayCutOff, decimal pWeekCutOff, StringBuilder log)
        {
            var cacheSorted = cacheDay.OrderBy(x => x.Startzeit).ToList();
            ZuschlaegeKummuliert pTagResult = new ZuschlaegeKummuliert();

            foreach (var ei in cacheSorted)
            {
                log.Append(string.Format("      Einteilung: {0} - {1} = {2} Stunden mit Faktor {3} ({4})",
                    ei.Startzeit.ToTimeStringRoundedHmm(), ei.Stopzeit.ToTimeStringRoundedHmm(), ei.StundenDauer, ei.UeberstundenTyp.Faktor, ei.UeberstundenTyp.Bezeichnung)).AppendLine();

                // Logs the running value before this shift's hours are added on the next line.
                log.AppendFormat("        Tag-Stunden ohne Überstundenzuschlagszeit kummuliert: {0} + {1} = {2}",
                    pTagResult.StundenOhneTagWochenZuschlaege, ei.StundenDauer, pTagResult.StundenOhneTagWochenZuschlaege + ei.StundenDauer).AppendLine();

                pTagResult.StundenGearbeitet += ei.StundenDauer;

                // Example: with a day limit of 8 and shifts of 6 and 4 hours, the second shift
                // sees 10 uncharged hours and gets 2 charged hours, leaving 8.
                var zuschlTag = BerechneZuschlag(pDayCutOff, pTagResult.StundenOhneTagWochenZuschlaege, ei, log);
                if (zuschlTag != null && zuschlTag.TagWochenZuschlaege != 0m)
                {
                    log.AppendFormat("        Tagzuschlag: Einteilung überschreitet Grenze ({0} Stunden) um {1} Stunden -> Zuschlag: {2:##0.##}",
                           pDayCutOff,
                           pTagResult.StundenOhneTagWochenZuschlaege - pDayCutOff,
                           zuschlTag != null ? zuschlTag.TagWochenZuschlaege : 0m).AppendLine();
                }

                pTagResult.Add(zuschlTag);

                log.AppendFormat("        Wochen-Stunden ohne Überstundenzuschlagszeit kummuliert: {0}", pTagResult.StundenOhneTagWochenZuschlaege + pWocheKummuliert.StundenOhneTagWochenZuschlaege).AppendLine();

                // Continuing the example: with 35 uncharged hours from earlier days and a week
                // limit of 40, 8 + 35 = 43 gives 3 more charged hours on the same shift, leaving
                // the day at 5 and the week at 40.
                var zuschlWoche = BerechneZuschlag(pWeekCutOff, pTagResult.StundenOhneTagWochenZuschlaege + pWocheKummuliert.StundenOhneTagWochenZuschlaege, ei, log);

                if (zuschlWoche != null && zuschlWoche.TagWochenZuschlaege != 0m)
                {
                    log.AppendFormat("        Wochenzuschlag: Einteilung überschreitet Grenze ({0} Stunden) um {1} Stunden -> Zuschlag: {2:##0.##}",
                        pWeekCutOff,
                        pTagResult.StundenOhneTagWochenZuschlaege + pWocheKummuliert.StundenOhneTagWochenZuschlaege - pWeekCutOff,
                        zuschlWoche != null ? zuschlWoche.TagWochenZuschlaege : 0m).AppendLine();
                }

                pTagResult.Add(zuschlWoche);

                if(zuschlWoche != null && zuschlWoche.TagWochenZuschlaege != 0m)
                {
                    log.AppendFormat("        Stunden ohne Überstundenzuschlagszeit kummuliert: {0}", pTagResult.StundenOhneTagWochenZuschlaege).AppendLine();
                }
            }

            return pTagResult;
        }



        /// <summary>
        /// Returns one of three results: the surcharge when the running uncharged hours exceed the
        /// limit, a zero entry to reset a stored value, or null when there is nothing to record.
        /// </summary>
        private static ZuschlagEinteilung BerechneZuschlag(decimal pCutOff, decimal pStundenOhneZuschlaege, BOEinteilungMitarbeiterStunde pEinteilung, StringBuilder log)
        {
            // A limit of zero disables the surcharge but still returns a zero entry, so a stored
            // nonzero value is reported as changed.
            if (pCutOff == 0m)
            {
                return new ZuschlagEinteilung()
                {
                    TagWochenZuschlaege = 0m,
                    StundenMitTagWochenZuschlaege = 0m,
                    Einteilung = pEinteilung,
                };
            }

            if (pStundenOhneZuschlaege > pCutOff)
            {
                var typ = pEinteilung.UeberstundenTyp;
                // The surcharge rate is the factor above the limit minus the shift's normal
                // factor; for example, 1.5 and 1.25 give 0.25. A zero FaktorAbTagWochenGrenze
                // gives a rate of zero, but the excess hours are still counted as charged.
                var pFactorZuschlag = typ.FaktorAbTagWochenGrenze == 0 ? 0 : typ.FaktorAbTagWochenGrenze - typ.Faktor;
                // The whole excess above the limit is charged to this shift; 2 hours at a rate of
                // 0.25 give 0.5.
                var pStundenZuschlag = (pStundenOhneZuschlaege - pCutOff);
                var pZuschlag = (pStundenZuschlag * pFactorZuschlag).RoundTo2Digits();

                return new ZuschlagEinteilung()
                {
                    TagWochenZuschlaege = pZuschlag,
                    StundenMitTagWochenZuschlaege = pStundenZuschlag,
                    Einteilung = pEinteilung,
                };
            }

            // Not above the limit, but a stored value exists: a zero entry makes the shift show as
            // changed, so the old value gets cleared.
            if (pEinteilung.ZuschlagTagWoche != 0m)
            {
                return new ZuschlagEinteilung()
                {
                    TagWochenZuschlaege = 0m,
                    StundenMitTagWochenZuschlaege = 0m,
                    Einteilung = pEinteilung,
                };
            }

            // Nothing to record; the Add overloads ignore null.
            return null;
        } 
        #endregion

    }
}
