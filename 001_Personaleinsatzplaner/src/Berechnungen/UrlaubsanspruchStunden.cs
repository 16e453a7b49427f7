/*
 * Computes vacation figures in hours for an employee. Consumed hours are sums of
 * StundenAngerechnet over day and hour assignments whose status has ReduziertUrlaubsanspruch set.
 * Pro-rata entitlement over a date range is split into vacation years, whose boundaries come from
 * the employee's UrlaubsanspruchBis through the UrlaubsanspurchAendern date helpers. Within each
 * year, every overlapping BONormalstunden contributes its UrlaubJaehrlichStunden in proportion to
 * the days it covers. The new-entitlement methods add one full year's amount for each
 * vacation-year start inside a range, and UrlaubBisVerschiebenVeraenderung turns a moved year end
 * into a signed change of hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsanspruchStunden
    {
        /// <summary>
        /// Returns a new list built from the status table in Program.Stamm, so later changes to the
        /// table do not alter it.
        /// </summary>
        public static List<BOEinteilungStatus> getUrlaubReduzierStati()
        {
            return (from x in Program.Stamm.Statusse.Values
                    where x.ReduziertUrlaubsanspruch
                    select x).ToList();
        }


        /// <summary>
        /// The query is deferred: it filters pEinteilungen only when enumerated, so it sees the
        /// collection as it is at that time.
        /// </summary>
        public static IEnumerable<BOEinteilungMitarbeiterStunde> getUrlaubVerbraucherStundeneinteilungen(IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungen)
        {
            return from x in pEinteilungen
                   where x.Status.ReduziertUrlaubsanspruch
                   select x;
        }

        public static IEnumerable<BOEinteilungMitarbeiterTag> getUrlaubVerbraucherTagEinteilungen(IEnumerable<BOEinteilungMitarbeiterTag> pAbwesenheiten)
        {
            return from x in pAbwesenheiten
                   where x.Status.ReduziertUrlaubsanspruch
                   select x;
        }

        /// <summary>
        /// The total is the day-assignment sum plus the hour-assignment sum; an empty input
        /// contributes 0.
        /// </summary>
        public static decimal getUrlaubStundenVerbraucht(IEnumerable<BOEinteilungMitarbeiterTag> pAbwesenheiten, IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungen)
        {
            decimal res = getUrlaubVerbrauchtTagEinteilungen(pAbwesenheiten);
            res += getUrlaubVerbrauchtStundenEinteilungen(pEinteilungen);
            return res;
        }

        private static decimal getUrlaubVerbrauchtStundenEinteilungen(IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungen)
        {
            return (from x in pEinteilungen
                    where x.Status.ReduziertUrlaubsanspruch
                    select x.StundenAngerechnet).Sum();
        }

        private static decimal getUrlaubVerbrauchtTagEinteilungen(IEnumerable<BOEinteilungMitarbeiterTag> pAbwesenheiten)
        {
            return (from x in pAbwesenheiten
                    where x.Status.ReduziertUrlaubsanspruch
                    select x.StundenAngerechnet).Sum();
        }

        /// <summary>
        /// A null day assignment, or one whose status does not reduce entitlement, counts as 0
        /// hours.
        /// </summary>
        private static decimal getUrlaubVerbrauchtTagEinteilung(BOEinteilungMitarbeiterTag pAbwesenheit)
        {
            if ((pAbwesenheit != null) && (pAbwesenheit.Status.ReduziertUrlaubsanspruch))
                return pAbwesenheit.StundenAngerechnet;
            return 0;
        }

        public static decimal getUrlaubStundenVerbraucht(BOEinteilungMitarbeiterTag pEinteilungMitarbeiterTag, IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungen)
        {
            decimal res = getUrlaubVerbrauchtTagEinteilung(pEinteilungMitarbeiterTag);
            res += getUrlaubVerbrauchtStundenEinteilungen(pEinteilungen);
            return res;
        }

        /// <summary>
        /// Clips the range to the agreement's validity, counts the days inclusively and takes that
        /// share of the year. Example: an agreement running 1 Jan–31 Dec with 200 hours, over 1
        /// Jan–31 Mar in a 365-day year, covers 90 days, and 90/365*200 ≈ 49.315. No rounding
        /// happens here; the caller rounds the total.
        /// </summary>
        private static decimal getUrlaubAnspruchAliquot(DateTime pStart, DateTime pStop, BONormalstunden nsl, decimal tageImJahr)
        {
            if (pStop < pStart)
                throw new ArgumentException("UrlaubsanspruchStunden: stop muss größer oder gleich start sein");

            DateTime _start = nsl.DatumStart > pStart ? nsl.DatumStart : pStart;
            DateTime _stop = nsl.DatumStop < pStop ? nsl.DatumStop : pStop;
            decimal _aliquotTage = (decimal)(_stop - _start).Days + 1;
            decimal _aliquot = _aliquotTage / tageImJahr;
            return nsl.UrlaubJaehrlichStunden * _aliquot;
        }

        /// <summary>
        /// Walks the range one vacation year at a time, so each segment is divided by its own year
        /// length. Example with the year ending 31 Dec: 1 Jul 2023–30 Jun 2024 splits into 1 Jul–31
        /// Dec 2023 over 365 days and 1 Jan–30 Jun 2024 over 366 days. The pieces are summed
        /// unrounded and rounded once to 2 decimals, halves away from zero.
        /// </summary>
        public static decimal getUrlaubAnspruchAliquot(DateTime pStart, DateTime pStop, BOMitarbeiter pMitarbeiter)
        {
            if (pStop < pStart)
                throw new ArgumentException("UrlaubsanspruchStunden: stop muss größer oder gleich start sein");

            decimal aliquot = 0;
            DateTime curStart = pStart;
            while (curStart <= pStop)
            {
                DateTime urlStart = Berechnungen.UrlaubsanspurchAendern.GetUrlStartByStichtag(pMitarbeiter.UrlaubsanspruchBis, curStart);
                DateTime urlStop_start = Berechnungen.UrlaubsanspurchAendern.GetUrlStopByStichtag(pMitarbeiter.UrlaubsanspruchBis, curStart);
                // The segment ends at the vacation-year end or at pStop, whichever comes first.
                DateTime curStop = urlStop_start > pStop ? pStop : urlStop_start;

                // An agreement qualifies if either of its endpoints lies in the segment, or either
                // segment endpoint lies in the agreement; this catches both partial and enclosing
                // overlaps.
                var nSLs = pMitarbeiter.GetNormalStunden(Program.Stamm).Where(delegate(BONormalstunden x)
                {
                    return x.DatumStart.IsBetweenII(curStart, curStop) ||
                           x.DatumStop.IsBetweenII(curStart, curStop) ||
                           curStart.IsBetweenII(x.DatumStart, x.DatumStop) ||
                           curStop.IsBetweenII(x.DatumStart, x.DatumStop);
                });

                // This is the length of the whole vacation year, not of the segment. Any value
                // other than 365 or 366 means the year boundaries were derived inconsistently, so
                // the calculation aborts.
                decimal tageImJahr = (urlStop_start - urlStart).Days + 1;
                if (tageImJahr < 365 || tageImJahr > 366)
                    throw new InvalidOperationException("Fehler bei aliquoter Urlaubsberechnung. Tage im Jahr falsch berechnet.");

                foreach (var nsl in nSLs)
                    aliquot += getUrlaubAnspruchAliquot(curStart, curStop, nsl, tageImJahr);

                // The next segment starts the day after the current vacation year ends, so the
                // loop always advances and stops once it passes pStop.
                curStart = Berechnungen.UrlaubsanspurchAendern.GetUrlStopByStichtag(pMitarbeiter.UrlaubsanspruchBis, curStart).AddDays(1);
            }
            return Math.Round(aliquot, 2, MidpointRounding.AwayFromZero);
        }

        private static decimal getUrlaubAnspruchNeu(DateTime pStart, BOMitarbeiter pMitarbeiter)
        {
            // Covers one full vacation year from pStart; for example, 1 Apr 2024 gives 1 Apr
            // 2024–31 Mar 2025.
            DateTime _stop = pStart.AddYears(1).AddDays(-1);
            return getUrlaubAnspruchAliquot(pStart, _stop, pMitarbeiter);
        }

        /// <summary>
        /// With abgeschlosseneignorieren set, pStart is moved past PlusMinusKorrDatum and past
        /// UrlaubsanspruchBis. The method returns 0 if the whole range lies on or before either
        /// date.
        /// </summary>
        public static decimal getUrlaubAnspruchNeuEntstehung(DateTime pStart, DateTime pStop, BOMitarbeiter pMitarbeiter, bool abgeschlosseneignorieren)
        {
            if (pStart > pStop)
                throw new ArgumentException("Neue Urlaubsansprüche: stop muss größer oder gleich start sein");

            if (abgeschlosseneignorieren)
            {
                if (pStop <= pMitarbeiter.PlusMinusKorrDatum)
                    return 0;
                if (pStart <= pMitarbeiter.PlusMinusKorrDatum)
                    pStart = pMitarbeiter.PlusMinusKorrDatum.AddDays(1);
                if (pStop <= pMitarbeiter.UrlaubsanspruchBis)
                    return 0;
                if (pStart <= pMitarbeiter.UrlaubsanspruchBis)
                    pStart = pMitarbeiter.UrlaubsanspruchBis.AddDays(1);
            }

            decimal aliquotGesamt = 0;

            // Steps through calendar years from pStart's to pStop's, and a year counts only if its
            // vacation-year start lies inside the range. Example with starts on 1 Jan: 15 Mar
            // 2023–10 Jan 2025 skips 1 Jan 2023 and counts 1 Jan 2024 and 1 Jan 2025, adding two
            // full years.
            for (DateTime y = pStart.Date; y.Year <= pStop.Year; y = y.AddYears(1))
            {
                DateTime urlStart = Berechnungen.UrlaubsanspurchAendern.GetUrlStartImJahrX(pMitarbeiter.UrlaubsanspruchBis, y.Year);
                if (!(pStart.Date <= urlStart && urlStart <= pStop))
                    continue;
                aliquotGesamt += getUrlaubAnspruchNeu(urlStart, pMitarbeiter);
            }


            return aliquotGesamt;
        }

        /// <summary>
        /// Returns a full year's entitlement only when pDate is exactly a vacation-year start after
        /// both PlusMinusKorrDatum and UrlaubsanspruchBis; any other day yields 0.
        /// </summary>
        public static decimal getUrlaubAnspruchNeuEntstehung(DateTime pDate, BOMitarbeiter pMitarbeiter)
        {
            if (pDate <= pMitarbeiter.PlusMinusKorrDatum)
                return 0;
            if (pDate <= pMitarbeiter.UrlaubsanspruchBis)
                return 0;

            decimal _ret = 0;
            DateTime _urlStart = Berechnungen.UrlaubsanspurchAendern.GetUrlStartImJahrX(pMitarbeiter.UrlaubsanspruchBis, pDate.Year);
            if (pDate == _urlStart)
            {
                _ret = getUrlaubAnspruchNeu(_urlStart, pMitarbeiter);
            }
            return _ret;
        }

        /// <summary>
        /// Moving the year end earlier subtracts the pro-rata hours of the days after the new end
        /// up to the old one; moving it later adds those of the days after the old end. Example:
        /// old 31 Dec 2023, new 31 Mar 2024 adds the entitlement for 1 Jan–31 Mar 2024.
        /// </summary>
        public static decimal UrlaubBisVerschiebenVeraenderung(DateTime _neuesUrlaubsBisDatum, BOMitarbeiter pMitarbeiter)
        {
            if (_neuesUrlaubsBisDatum < pMitarbeiter.PlusMinusKorrDatum)
                throw new ArgumentException("Urlaubs-Stichtag Verschiebung kann nicht in den abgeschlossenen Zeitraum gesetzt werden");

            decimal urlaubStundenVeraenderung;
            if (_neuesUrlaubsBisDatum.Date < pMitarbeiter.UrlaubsanspruchBis.Date)
                urlaubStundenVeraenderung =
                            -1 * getUrlaubAnspruchAliquot(
                            _neuesUrlaubsBisDatum.Date.AddDays(1),
                            pMitarbeiter.UrlaubsanspruchBis.Date,
                            pMitarbeiter);
            else if (_neuesUrlaubsBisDatum.Date > pMitarbeiter.UrlaubsanspruchBis.Date)
                urlaubStundenVeraenderung =
                            getUrlaubAnspruchAliquot(
                            pMitarbeiter.UrlaubsanspruchBis.Date.AddDays(1),
                            _neuesUrlaubsBisDatum.Date,
                            pMitarbeiter);
            else
                urlaubStundenVeraenderung = 0;
            return Math.Round(urlaubStundenVeraenderung, 2, MidpointRounding.AwayFromZero);
        }
    }
}
