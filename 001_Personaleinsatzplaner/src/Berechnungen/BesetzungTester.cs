/*
 * Compares actual staffing against required minimum staffing for one day split into equal slots of
 * stueckelung hours. Employee shift entries are stacked into layers (BesetzungEbene) so that no
 * layer holds overlapping time, and a slot's actual staffing is the number of layers with one
 * interval spanning the whole slot. The minimum per slot comes from the daily courses of one
 * department or of all active departments of some branches, each branch raised to its own floor.
 * Public queries read both arrays by slot index, which they get by dividing a time by the slot
 * length.
 */
using Personaleinsatzplaner.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class BesetzungTester
    {
        /// <summary>
        /// Slot length in hours; 24 divided by it gives the slot count, e.g. 0.25 gives 96 slots.
        /// </summary>
        private decimal stueckelung;
        /// <summary>
        /// Both arrays are indexed by slot, slot i starting at i * stueckelung hours.
        /// </summary>
        private int[] minimalBesetzung;
        private int[] realBesetzung;

        /// <summary>
        /// Returns one interval per short-staffed slot without joining neighbours, so with 0.5-hour
        /// slots a shortage from 8 to 9 yields 8–8.5 and 8.5–9.
        /// </summary>
        public List<StundeStartStop> GetUnterbesetzteZeiten()
        {
            List<StundeStartStop> l = new List<StundeStartStop>();
            if (realBesetzung != null)
                for (int i = 0; i < realBesetzung.Length; i++)
                {
                    if (realBesetzung[i] < minimalBesetzung[i])
                    {
                        decimal von = getUhrzeitStartAusSpaltenIndex(i);
                        l.Add(new StundeStartStop(getUhrzeitStartAusSpaltenIndex(i), von + stueckelung));
                    }
                }
            return l;
        }

        /// <summary>
        /// Maps each slot start, from the slot of start up to but excluding the slot of stop, to
        /// minimum minus actual, so positive values are shortages; with 0.5-hour slots, start 8 and
        /// stop 9 give keys 8.0 and 8.5.
        /// </summary>
        public Dictionary<decimal, int> GetMindestzeitMinusBesetzungAuswertung(decimal start, decimal stop)
        {
            Dictionary<decimal, int> ret = new Dictionary<decimal, int>();
            if (realBesetzung != null && minimalBesetzung != null)
            {
                for (int i = getSpaltenIndexFuerUhrzeitStart(start); i < getSpaltenIndexFuerUhrzeitStart(stop); i++)
                    ret.Add(getUhrzeitStartAusSpaltenIndex(i), minimalBesetzung[i] - realBesetzung[i]);
            }
            return ret;
        }

        private int getSpaltenIndexFuerUhrzeitStart(decimal pUhrzeitStart)
        {
            // The cast truncates, so a time inside a slot maps to that slot: 8.7 / 0.5 = 17.4
            // gives 17.
            return (int)(pUhrzeitStart / stueckelung);
        }

        private decimal getUhrzeitStartAusSpaltenIndex(int spaltenIndex)
        {
            return stueckelung * spaltenIndex;
        }

        private static int stundenProTag = 24;
        /// <summary>
        /// Cache for GetStundenAnwesend, keyed by the exact start passed in.
        /// </summary>
        private Dictionary<decimal,decimal> stundenAnwesend = new Dictionary<decimal, decimal>();
        /// <summary>
        /// One layer of non-overlapping intervals, sorted and keyed by start time.
        /// </summary>
        public class BesetzungEbene
        {
            public SortedList<decimal, StundeStartStop> ListeVonBis = new SortedList<decimal, StundeStartStop>();
            public bool durchgenedBesetztVonBis(decimal _von, decimal _bis)
            {
                // True only when a single interval spans the whole range; separate intervals 8–9
                // and 9–10 do not count for 8–10.
                return ListeVonBis.Values.Any(x => x.Startzeit <= _von && x.Stopzeit >= _bis);
            }

            public decimal stundenAnwesenheitVonBis(decimal _von, decimal _bis)
            {
                // Adds the clipped overlap of every interval, e.g. intervals 8–9 and 9.5–11 with
                // range 8.5–10 give 0.5 + 0.5 = 1.
                decimal ret = 0;
                foreach (StundeStartStop sss in ListeVonBis.Values)
                {
                    decimal st = Math.Max(_von, sss.Startzeit);
                    decimal bis = Math.Min(_bis, sss.Stopzeit);
                    decimal diff = bis - st;
                    if (diff > 0)
                        ret += diff;
                }
                return ret;
            }

            /// <summary>
            /// Puts into this layer every part of the given intervals that does not overlap it and
            /// returns the overlapping parts; each input piece is cut in place while it is placed.
            /// </summary>
            public IEnumerable<StundeStartStop> AppendAsMuchAsPossible(IEnumerable<StundeStartStop> pToAppend)
            {
                List<StundeStartStop> toAppend = pToAppend.ToList();
                List<StundeStartStop> rest = new List<StundeStartStop>();
                for(int i = 0;i<toAppend.Count;i++)
                {
                    StundeStartStop sss = toAppend[i];
                    // Zero-length pieces are never stored; the first piece in an empty layer is
                    // stored as a copy.
                    if(ListeVonBis.Count == 0 && sss.Startzeit < sss.Stopzeit)
                        ListeVonBis.Add(sss.Startzeit, new StundeStartStop(sss.Startzeit, sss.Stopzeit));
                    else
                        for (int s = ListeVonBis.Count - 1; s >= 0; s--)
                        {
                            // Scans existing intervals from the latest start backwards.
                            StundeStartStop sssOri = ListeVonBis.ElementAt(s).Value;
                            // The piece starts after this interval ends, leaving a gap, so it is
                            // stored on its own and the scan stops.
                            if (sssOri.Stopzeit < sss.Startzeit)
                            {
                                if (sss.Startzeit < sss.Stopzeit)
                                    ListeVonBis.Add(sss.Startzeit, new StundeStartStop(sss.Startzeit, sss.Stopzeit));
                                break;
                            }
                            else if (sss.Startzeit <= sssOri.Stopzeit && sss.Stopzeit > sssOri.Stopzeit)
                            {
                                // The piece starts inside or at the end of this interval and runs
                                // past it, so the interval takes the piece's end and the piece
                                // keeps only the overlapping part up to the old end: layer 8–12
                                // and piece 10–14 become 8–14 and 10–12.
                                decimal t = sssOri.Stopzeit;
                                sssOri.Stopzeit = sss.Stopzeit;
                                sss.Stopzeit = t;
                                if (s < ListeVonBis.Count - 1)
                                {
                                    // If the extended interval now ends exactly where the next one
                                    // starts, the two are joined.
                                    if (ListeVonBis.ElementAt(s+1).Value.Startzeit == sssOri.Stopzeit)
                                    {
                                        sssOri.Stopzeit = ListeVonBis.ElementAt(s + 1).Value.Stopzeit;
                                        ListeVonBis.RemoveAt(s + 1);
                                    }
                                }
                            }
                            // The overlap, from the later of both starts to the piece's end, goes
                            // to rest and the piece shrinks to what lies before it; in the
                            // example, rest gets 10–12 and the piece becomes 10–10.
                            if (sss.Stopzeit > sssOri.Startzeit)
                            {
                                decimal rStart = sssOri.Startzeit < sss.Startzeit ? sss.Startzeit : sssOri.Startzeit;
                                if (rStart < sss.Stopzeit)
                                    rest.Add(new StundeStartStop(rStart, sss.Stopzeit));
                                sss.Stopzeit = rStart;
                            }
                            // At the first interval, whatever is left of the piece lies before
                            // every stored interval.
                            if (s == 0)
                            {
                                if (sssOri.Startzeit > sss.Stopzeit)
                                {
                                    if (sss.Startzeit < sss.Stopzeit)
                                        ListeVonBis.Add(sss.Startzeit, new StundeStartStop(sss.Startzeit, sss.Stopzeit));
                                    break;
                                }
                                else if (sss.Stopzeit == sssOri.Startzeit)
                                {
                                    // The piece ends exactly where the first interval starts, so
                                    // the interval is stretched back to the piece's start and the
                                    // piece becomes zero length.
                                    decimal ts = sssOri.Startzeit;
                                    sssOri.Startzeit = sss.Startzeit;
                                    sss.Startzeit = ts;
                                }
                            }
                        }
                }
                return rest;
            }
        }
        /// <summary>
        /// Starts with one empty layer; SetRealAnwesend adds further layers as needed.
        /// </summary>
        private List<BesetzungEbene> besetzungEbenen = new List<BesetzungEbene>() { new BesetzungEbene() };
        private BesetzungTester(decimal pStueckelung)
        {
            stueckelung = pStueckelung;
            // The cast truncates; a zero stueckelung throws DivideByZeroException.
            int minuten = (int)(stundenProTag / pStueckelung);
            minimalBesetzung = new int[minuten];
            realBesetzung = new int[minuten];
        }

        public BesetzungTester(decimal pStueckelung, IEnumerable<BOEinteilungMitarbeiterStunde> eL) : this(pStueckelung)
        {
            // With this constructor the minimum stays all zeros, so no slot counts as
            // short-staffed.
            SetRealAnwesend(eL);
        }

        public BesetzungTester(decimal pStueckelung, IEnumerable<BOEinteilungMitarbeiterStunde> eL, BOFiliale pFiliale, DateTime pDate) : this(pStueckelung, eL, new List<BOFiliale>() { pFiliale },pDate)
        {
        }

        public BesetzungTester(decimal pStueckelung, IEnumerable<BOEinteilungMitarbeiterStunde> eL, IEnumerable<BOFiliale> pFilialen, DateTime pDate) : this(pStueckelung, eL)
        {
            // Builds one daily course per active department of the given branches for pDate and
            // groups them by branch; the query is deferred and runs again in every loop pass.
            IEnumerable<IGrouping<BOFiliale, MindestbesetzungUmsatzTagesverlauf>> l = Program.Stamm.Abteilungen.Values
                .Where(x => x.Aktiv && pFilialen.Contains(x.Filiale))
                .Select(x => new MindestbesetzungUmsatzTagesverlauf(x, pDate))
                .GroupBy(x => x.Abteilung.Filiale);

            for (int i=0;i< minimalBesetzung.Length;i++)
            {
                // A branch counts only when the first department of its group is open at the slot
                // start; its value is the sum of its department minimums, raised to the branch
                // floor.
                minimalBesetzung[i] = l.Where(x => x.First().isOpen(stueckelung * i)).Sum(filG =>
                {
                    decimal uhr = getUhrzeitStartAusSpaltenIndex(i);
                    return ensureFilMinimum(filG.Key, filG.Sum(x => x.getMindestBesetzungFuerUhrzeit(uhr)));
                });
            }
        }

        public BesetzungTester(decimal pStueckelung, IEnumerable<BOEinteilungMitarbeiterStunde> eL, BOAbteilung pAbteilung, DateTime pDate) : this(pStueckelung, eL)
        {
            // Uses only this department's minimum, without branch floor or opening check.
            MindestbesetzungUmsatzTagesverlauf ums = new MindestbesetzungUmsatzTagesverlauf(pAbteilung, pDate);
            for (int i = 0; i < minimalBesetzung.Length; i++)
            {
                decimal uhr = getUhrzeitStartAusSpaltenIndex(i);
                minimalBesetzung[i] = ums.getMindestBesetzungFuerUhrzeit(uhr);
            }
        }

        private int ensureFilMinimum(BOFiliale f, int minLautAbt)
        {
            // Example: departments need 2 and the branch Minimalbesetzung is 3, giving 3.
            if (minLautAbt >= f.Minimalbesetzung)
                return minLautAbt;
            return f.Minimalbesetzung;
        }

        private void SetRealAnwesend(IEnumerable<BOEinteilungMitarbeiterStunde> eL)
        {
            // Entries are handled by descending end time; each passes through the layers in order,
            // every layer keeping what fits and handing the rest on.
            foreach (BOEinteilungMitarbeiterStunde eme in eL.OrderByDescending(x => x.Stopzeit))
            {
                IEnumerable<StundeStartStop> rest = new List<StundeStartStop>() { new StundeStartStop(eme.Startzeit,eme.Stopzeit) };
                for (int ebC = 0; ebC < besetzungEbenen.Count && rest.Count() > 0; ebC++)
                    rest = besetzungEbenen[ebC].AppendAsMuchAsPossible(rest);
                // What no existing layer could take opens a new layer.
                if (rest.Count()>0)
                {
                    BesetzungEbene be = new BesetzungEbene();
                    be.AppendAsMuchAsPossible(rest);
                    besetzungEbenen.Add(be);
                }
            }

            for (int i = 0; i < realBesetzung.Length; i++)
            {
                // Example: layers holding 8–12 and 10–14 give 2 for the slot 10.0–10.5.
                realBesetzung[i] = getDurchgendeBesetzungsEbenen(i* stueckelung, i * stueckelung + stueckelung);
            }
        }

        private int getDurchgendeBesetzungsEbenen(decimal _von, decimal _bis)
        {
            return besetzungEbenen.Count(x => x.durchgenedBesetztVonBis(_von, _bis));
        }

        private decimal getStundenAnwesenheitVonBis(decimal _von, decimal _bis)
        {
            return besetzungEbenen.Sum(x => x.stundenAnwesenheitVonBis(_von, _bis));
        }

        public int GetRealbesetzungMax()
        {
            return realBesetzung.Max();
        }

        public int GetMinimalbesetzungMax()
        {
            return minimalBesetzung.Max();
        }

        public int GetRealbesetzung(decimal pStart)
        {
            // A time whose slot index falls outside the array, such as 24 or later, throws
            // IndexOutOfRangeException.
            return realBesetzung[getSpaltenIndexFuerUhrzeitStart(pStart)];
        }

        public int GetMinimalbesetzung(decimal pStart)
        {
            return minimalBesetzung[getSpaltenIndexFuerUhrzeitStart(pStart)];
        }

        public decimal GetStundenAnwesend(decimal pStart)
        {
            decimal val;
            if(!stundenAnwesend.TryGetValue(pStart, out val))
            {
                // Unlike GetRealbesetzung, this counts partial presence in hours summed over all
                // layers: two people present for 0.25 hours each in a 0.5-hour slot give 0.5.
                val = getStundenAnwesenheitVonBis(pStart, pStart + stueckelung);
                stundenAnwesend.Add(pStart, val);
            }

            return val;
        }
    }
}
