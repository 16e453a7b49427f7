/*
 * Reconciles planned hours (Soll) with recorded hours (Ist) for employees by cutting both into
 * matching slices and then moving planned slices to cover recorded time that has no plan. The
 * Split methods cut time records, plan entries or existing ParamHour items at shared cut points,
 * so that Soll and Ist pieces share boundaries. SollAnIstAngleichen then fills unplanned recorded
 * ranges with planned ranges that have no recorded counterpart, and finally calls
 * LueckenAnRandVerschieben to push small remaining gaps to the edge of an adjacent planned run.
 * Both reconciliation methods mutate the lists passed in and return a plan of ParamHour entries:
 * each move contributes one entry without status or department for the vacated span and one with
 * status and department for the new span.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using ToolSammlung;
using Newtonsoft.Json;

namespace Personaleinsatzplaner.Berechnungen
{
    public class SollIstZeitvergleich
    {
        /// <summary>
        /// Only gaps shorter than one hour that sit between two Ist pieces with exact Soll
        /// counterparts are handled. For such a gap, Leistungszeit Soll pieces from the nearest
        /// contiguous run on the left (or, failing that, the right) are moved into the gap, and the
        /// gap is relocated to the outer edge of that run. pSollTeile and pIstOhneSoll are changed
        /// in place.
        /// </summary>
        public static List<ParamHour> LueckenAnRandVerschieben(List<ParamHour> pIstOhneSoll, List<ParamHour> pSollTeile, List<ParamHour> pIstTeile)
        {
            List<ParamHour> executePlan = new List<ParamHour>();
            // An Ist piece counts as covered only if some Soll piece has exactly the same start
            // and stop.
            List<ParamHour> IstMitSoll = pIstTeile.Where(x => pSollTeile.Exists(y => y.HourStart == x.HourStart && y.HourStop == x.HourStop)).ToList();
            // ToList takes a copy, so pIstOhneSoll can be re-sorted inside the loop without
            // breaking the enumeration.
            foreach (ParamHour luecke in pIstOhneSoll.Where(x => IstMitSoll.Exists(y => y.HourStop == x.HourStart) && IstMitSoll.Exists(y => y.HourStart == x.HourStop)).ToList())
            {
                if (luecke.Duration < 1)
                {
                    //erst nach links schieben. Anbruch von links bringt nichts
                    var introlinks = pSollTeile.Where(x => x.HourStop <= luecke.HourStart).OrderBy(x => x.DateStart).GroupAdjacentBy((x, y) => x.HourStop == y.HourStart).ToList();
                    var outrolinks = pSollTeile.Where(x => x.HourStart >= luecke.HourStop).OrderBy(x => x.DateStart).GroupAdjacentBy((x, y) => x.HourStop == y.HourStart).ToList();
                    if (introlinks.Count > 1)
                    {
                        // The last run is used as the left neighbour. The move only happens if
                        // every piece in it is Leistungszeit and together they cover the whole
                        // gap.
                        List<ParamHour> candidatesleft = introlinks.Last().ToList();
                        if (candidatesleft.All(x => x.Status.Leistungszeit) && candidatesleft.Sum(x => x.Duration) >= luecke.Duration)
                        {
                            //das ist hier der Startpunkt für die adjustierte Luecke
                            decimal newstartforluecke = candidatesleft.First().HourStart;
                            //Ausgangspunkt ist der Beginn der Lücke
                            decimal intrav = luecke.HourStart;
                            // candidatesleft is a separate list, so removing r from pSollTeile
                            // inside the loop is allowed. Example: gap 10.5–11.0, run 9.0–10.0:
                            // the entry 9.0–9.5 is vacated, 10.5–11.0 is filled with r's status, r
                            // shrinks to 9.5–10.0, and the gap becomes 9.0–9.5.
                            foreach (ParamHour r in candidatesleft)
                            {
                                //wenn der Bereich der bisher abgearbeitet wurde größer scheint als der Rest, dann ist das Ende erreicht
                                decimal resttobeprocessed = luecke.Duration - (intrav - luecke.HourStart);
                                // Takes whichever is smaller: what is left of the gap, or the
                                // whole piece.
                                decimal processrate = resttobeprocessed <= r.Duration ? resttobeprocessed : r.Duration;
                                executePlan.Add(new ParamHour(r.DateStart, r.Employee, r.HourStart, r.HourStart + processrate));
                                // The piece is trimmed from its front; if nothing would remain, it
                                // is dropped from pSollTeile entirely.
                                if (r.HourStart + processrate < r.HourStop)
                                {
                                    r.HourStart += processrate;
                                }
                                else
                                {
                                    pSollTeile.Remove(r);
                                }

                                executePlan.Add(new ParamHour(r.DateStart, r.Employee, intrav, intrav + processrate) { Status = r.Status, Department = r.Department });
                                intrav += processrate;
                                pSollTeile.Add(new ParamHour(r.DateStart, r.Employee, intrav - processrate, intrav) { Status = r.Status, Department = r.Department });

                                // Because the run covers at least the gap duration and each step
                                // takes the smaller amount, this equality is eventually met. The
                                // gap then keeps its length but starts where the run started.
                                if (luecke.Duration == intrav - luecke.HourStart)
                                {
                                    decimal duration = luecke.Duration;
                                    luecke.HourStart = newstartforluecke;
                                    luecke.HourStop = newstartforluecke + duration;
                                    pIstOhneSoll.Sort();
                                    break;
                                }
                            }
                        }
                    }
                    else if (outrolinks.Count > 1)
                    {
                        // Mirror of the left case, using the first run after the gap. Pieces are
                        // consumed from the end, walking backwards by HourStart. Example: gap
                        // 10.5–11.0, run 11.0–12.0: 11.5–12.0 is vacated, 10.5–11.0 is filled, r
                        // becomes 11.0–11.5, and the gap moves to 11.5–12.0.
                        List<ParamHour> candidatesright = outrolinks.First().ToList();
                        if (candidatesright.All(x => x.Status.Leistungszeit) && candidatesright.Sum(x => x.Duration) >= luecke.Duration)
                        {
                            //das ist hier der Endpunkt für die adjustierte Luecke
                            decimal newendforluecke = candidatesright.Last().HourStop; ;
                            decimal introw = luecke.HourStart; ;
                            foreach (ParamHour r in candidatesright.OrderByDescending(x => x.HourStart))
                            {
                                //wenn der Bereich der bisher abgearbeitet wurde größer scheint als der Rest, dann ist das Ende erreicht
                                decimal resttobeprocessed = luecke.Duration - (introw - luecke.HourStart);
                                decimal processrate = resttobeprocessed <= r.Duration ? resttobeprocessed : r.Duration;
                                // The vacated slice is taken from the end of r, so the run shrinks
                                // towards the gap.
                                executePlan.Add(new ParamHour(r.DateStart, r.Employee, r.HourStop - processrate, r.HourStop));
                                if (r.HourStop - processrate > r.HourStart)
                                {
                                    r.HourStop -= processrate;
                                }
                                else
                                {
                                    pSollTeile.Remove(r);
                                }


                                executePlan.Add(new ParamHour(r.DateStart, r.Employee, introw, introw + processrate) { Status = r.Status, Department = r.Department });
                                introw += processrate;
                                pSollTeile.Add(new ParamHour(r.DateStart, r.Employee, introw - processrate, introw) { Status = r.Status, Department = r.Department });

                                if (luecke.Duration == introw - luecke.HourStart)
                                {
                                    decimal duration = luecke.Duration;
                                    // The relocated gap ends at the run's former end.
                                    luecke.HourStart = newendforluecke - duration;
                                    luecke.HourStop = newendforluecke;
                                    pIstOhneSoll.Sort();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return executePlan;

        }
        /// <summary>
        /// prüfe ob Ist und Soll übereinstimmen und ob es dazu übereinstimmende Aufteilungen in Minutenscheiben gibt
        /// </summary>
        /// <returns></returns>
        public static List<ParamHour> SollAnIstAngleichen(List<ParamHour> pIstOhneSoll, List<ParamHour> pSollOhneIst, List<ParamHour> pSollTeile, List<ParamHour> pIstTeile
            , decimal pStart, decimal pStop, decimal pMinLengthToConsider)
        {
            // Only unmatched pieces lying entirely within pStart..pStop and at least
            // pMinLengthToConsider long take part. They are taken out of the caller's lists for
            // the duration of the matching and added back at the end if still unpaired.
            List<ParamHour> executePlan = new List<ParamHour>();
            List<ParamHour> togoToIst = getBetweenIncl(pIstOhneSoll, pStart, pStop).Where(x => x.Duration >= pMinLengthToConsider).ToList();
            List<ParamHour> togoToSoll = getBetweenIncl(pSollOhneIst, pStart, pStop).Where(x => x.Duration >= pMinLengthToConsider).ToList();
            pIstOhneSoll.RemoveRange(togoToIst);
            pSollOhneIst.RemoveRange(togoToSoll);
            // Each unplanned Ist range is filled from the front of the unmatched Soll queue, until
            // either queue runs out.
            while (togoToIst.Count > 0 && togoToSoll.Count > 0)
            {
                ParamHour thisIstRange = togoToIst[0];
                decimal stundevoll = thisIstRange.HourStop - thisIstRange.HourStart;
                while (stundevoll > 0 && togoToSoll.Count > 0)
                {
                    ParamHour thisSollRange = togoToSoll[0];

                    // Example: Ist gap 14.0–15.0 and Soll-only 16.0–16.5 with no neighbours:
                    // processrate is 0.5, 16.0–16.5 is vacated, 14.0–14.5 is planned, the Soll
                    // range is used up, and the Ist range becomes 14.5–15.0.
                    decimal processrate = thisSollRange.Duration <= stundevoll ? thisSollRange.Duration : stundevoll;

                    // If another Soll piece ends where this Soll range starts, the slice is taken
                    // from this range's end, so the neighbouring piece stays attached to the rest.
                    ParamHour defoAnfang = pSollTeile.FirstOrDefault(x => x.HourStop == thisSollRange.HourStart);
                    decimal newstopp = defoAnfang != null ? thisSollRange.HourStop - processrate : thisSollRange.HourStart;
                    decimal newana = defoAnfang != null ? thisSollRange.HourStop : thisSollRange.HourStart + processrate;

                    ParamHour defrangea = pSollTeile.FirstOrDefault(x => x.HourStop == thisIstRange.HourStart);
                    ParamHour DefIstEnde = pSollTeile.FirstOrDefault(x => x.HourStart == thisIstRange.HourStop);

                    // The Ist range is filled from its end when a Soll piece begins right after it
                    // and either nothing planned precedes it or the Soll range lies at or beyond
                    // its end; otherwise it is filled from its start.
                    bool ende = DefIstEnde != null && (defrangea == null || thisSollRange.HourStart >= thisIstRange.HourStop);
                    decimal newStart_Ende = ende ? thisIstRange.HourStop - processrate : thisIstRange.HourStart;
                    decimal newEnde_Ende = ende ? thisIstRange.HourStop : thisIstRange.HourStart + processrate;

                    BOAbteilung selectedDep = thisSollRange.Department;
                    BOEinteilungStatus selectedStatus = thisSollRange.Status;
                    // The new slice takes its department from the adjacent Soll piece it joins.
                    // The status is only replaced when both the moved range and that neighbour are
                    // Leistungszeit.
                    if (ende)
                    {
                        selectedDep = DefIstEnde.Department;
                        if (thisSollRange.Status.Leistungszeit && DefIstEnde.Status.Leistungszeit)
                            selectedStatus = DefIstEnde.Status;
                    }
                    else if (defrangea != null)
                    {
                        selectedDep = defrangea.Department;
                        if (thisSollRange.Status.Leistungszeit && defrangea.Status.Leistungszeit)
                            selectedStatus = defrangea.Status;
                    }
                    executePlan.Add(new ParamHour(thisSollRange.DateStart, thisSollRange.Employee, newstopp, newana));
                    executePlan.Add(new ParamHour(thisSollRange.DateStart, thisSollRange.Employee, newStart_Ende, newEnde_Ende) { Status = selectedStatus, Department = selectedDep });
                    pSollTeile.Add(new ParamHour(thisSollRange.DateStart, thisSollRange.Employee, newStart_Ende, newEnde_Ende) { Status = selectedStatus, Department = selectedDep });

                    // A fully used Soll range leaves both the queue and pSollTeile. A partly used
                    // one shrinks on the same side the slice was taken from.
                    if (thisSollRange.Duration <= stundevoll)
                    {
                        togoToSoll.Remove(thisSollRange);
                        pSollTeile.Remove(thisSollRange);
                    }
                    else
                    {
                        if (defoAnfang != null)
                            thisSollRange.HourStop = thisSollRange.HourStop - processrate;
                        else
                            thisSollRange.HourStart = thisSollRange.HourStart + processrate;
                    }
                    stundevoll -= processrate;
                    if (stundevoll == 0)
                    {
                        togoToIst.Remove(thisIstRange);
                    }
                    else
                    {
                        // The filled part is split off the Ist range as its own piece in
                        // pIstTeile, so the remaining Ist range keeps matching boundaries.
                        if (ende)
                        {
                            thisIstRange.HourStop = thisIstRange.HourStop - processrate;
                            pIstTeile.Add(new ParamHour(thisIstRange.DateStart, thisIstRange.Employee, thisIstRange.HourStop, thisIstRange.HourStop + processrate));
                        }
                        else
                        {
                            thisIstRange.HourStart = thisIstRange.HourStart + processrate;
                            pIstTeile.Add(new ParamHour(thisIstRange.DateStart, thisIstRange.Employee, thisIstRange.HourStart - processrate, thisIstRange.HourStart));
                        }
                        pIstTeile.Sort();
                    }
                }
            }
            pIstOhneSoll.AddRange(togoToIst);
            pSollOhneIst.AddRange(togoToSoll);
            pIstOhneSoll.Sort();
            pSollOhneIst.Sort();
            pSollTeile.Sort();

            //bis aktuell haben wir starke Änderungen: Wir haben stunden zerschnitten. Die Soll und Ist Fragmentierung muss nun wieder angeglichen werden.
            executePlan.AddRange(LueckenAnRandVerschieben(pIstOhneSoll, pSollTeile, pIstTeile));
            return executePlan;
        }
        /// <summary>
        /// Both bounds are inclusive, and a piece must lie completely inside them.
        /// </summary>
        private static List<ParamHour> getBetweenIncl(List<ParamHour> pIstOhneSoll, decimal pStart, decimal pStop)
        {
            return pIstOhneSoll.Where(x => x.HourStart >= pStart && x.HourStop <= pStop).ToList();
        }
        /// <summary>
        /// Cut points are applied in enumeration order, and only those strictly inside the
        /// remaining piece cut it. A cut point at or below the current start is therefore skipped,
        /// so they are expected ascending. Example: 8.0–12.0 with cuts 9.0, 10.5, 14.0 gives
        /// 8.0–9.0, 9.0–10.5, 10.5–12.0. Every piece carries the given agency, status and
        /// department.
        /// </summary>
        private static void CuttToPieces(IEnumerable<decimal> schnittStellen, List<ParamHour> ausgabe, DateTime d, BOMitarbeiter m, decimal start, decimal stop, BOFiliale ag, BOAbteilung dep, BOEinteilungStatus stat)
        {
            ParamHour anArbeit = new ParamHour(d, m, start, stop) { Agency = ag, Status = stat, Department = dep };
            foreach (decimal schnittStelle in schnittStellen)
            {
                if (anArbeit.HourStart < schnittStelle && anArbeit.HourStop > schnittStelle)
                {
                    ausgabe.Add(new ParamHour(d, m, anArbeit.HourStart, schnittStelle) { Agency = ag, Status = stat, Department = dep });
                    anArbeit.HourStart = schnittStelle;
                }
                // After a cut the start is always below the stop, so this only stops the loop when
                // the input span is empty.
                if (anArbeit.HourStart == anArbeit.HourStop)
                {
                    //erledigt
                    break;
                }
            }
            //alles fertig geschnitten, und trotzdem ist noch was übrig.
            if (anArbeit.HourStart < anArbeit.HourStop)
            {
                ausgabe.Add(anArbeit);
            }
        }


        /// <summary>
        /// Time records keep their Filiale as agency and get no department or status. Pieces from
        /// all records land in one list in input order.
        /// </summary>
        public static List<ParamHour> SplitZeitaufzeichnungen(IEnumerable<BOZeitaufzeichnung> zuZerschneiden, IEnumerable<decimal> schnittStellen)
        {
            List<ParamHour> ausgabe = new List<ParamHour>();

            foreach (BOZeitaufzeichnung zz in zuZerschneiden)
            {
                CuttToPieces(schnittStellen, ausgabe, zz.Datum, zz.Mitarbeiter, zz.Startzeit, zz.Stopzeit, zz.Filiale, null, null);
            }
            return ausgabe;
        }

        /// <summary>
        /// Plan entries keep department and status but get no agency.
        /// </summary>
        public static List<ParamHour> SplitSoll(IEnumerable<BOEinteilungMitarbeiterStunde> zuZerschneiden, IEnumerable<decimal> schnittStellen)
        {
            List<ParamHour> ausgabe = new List<ParamHour>();

            foreach (BOEinteilungMitarbeiterStunde zz in zuZerschneiden)
            {
                CuttToPieces(schnittStellen, ausgabe, zz.Datum, zz.Mitarbeiter, zz.Startzeit, zz.Stopzeit, null, zz.Abteilung, zz.Status);
            }

            return ausgabe;
        }
        /// <summary>
        /// Existing ParamHour items are re-cut with agency, department and status carried over
        /// unchanged.
        /// </summary>
        public static List<ParamHour> SplitAuftrag(IEnumerable<ParamHour> zuZerschneiden, IEnumerable<decimal> schnittStellen)
        {
            List<ParamHour> ausgabe = new List<ParamHour>();

            foreach (ParamHour zz in zuZerschneiden)
            {
                CuttToPieces(schnittStellen, ausgabe, zz.DateStart, zz.Employee, zz.HourStart, zz.HourStop, zz.Agency, zz.Department, zz.Status);
            }

            return ausgabe;
        }
    }
}
