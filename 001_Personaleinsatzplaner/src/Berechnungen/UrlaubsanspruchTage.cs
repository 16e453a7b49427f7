/*
 * Works out vacation days used and vacation entitlement for an employee. Usage counts only
 * assignments whose status reduces entitlement: day-level absences are summed directly, and
 * hour-level assignments are grouped per date and employee. Entitlement is prorated over the
 * normal-hours periods that overlap each vacation year, where the employee's cut-off date
 * (UrlaubsanspruchBis) sets the year boundaries through UrlaubsanspurchAendern. PlusMinusKorrDatum
 * and UrlaubsanspruchBis are both treated as closed-off boundaries before which no new entitlement
 * may arise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class UrlaubsanspruchTage
    {
        public static List<BOEinteilungStatus> getUrlaubReduzierStati()
        {
            return Program.Stamm.Statusse.Values.Where(x => x.ReduziertUrlaubsanspruch).ToList();
        }

        public static IEnumerable<BOEinteilungMitarbeiterStunde> getUrlaubVerbraucherStundenEinteilungen(IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungen)
        {
            return pEinteilungen.Where(x => x.Status.ReduziertUrlaubsanspruch);
        }

        public static IEnumerable<BOEinteilungMitarbeiterTag> getUrlaubVerbraucherTagEinteilungen(IEnumerable<BOEinteilungMitarbeiterTag> pAbwesenheiten)
        {
            return pAbwesenheiten.Where(x => x.Status.ReduziertUrlaubsanspruch);
        }

        public static decimal getUrlaubsTageVerbraucht(IEnumerable<BOEinteilungMitarbeiterTag> pAbwesenheiten, IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungen)
        {
            // Day-level absences get a null group, while hour-level assignments each get their own
            // (date, employee) group, so the per-assignment calculation can see the other hours
            // booked that same day.
            var x1 = getUrlaubVerbraucherTagEinteilungen(pAbwesenheiten).Sum(x => x.GetUrlaubsTageVerbraucht(null));
                x1 += getUrlaubVerbraucherStundenEinteilungen(pEinteilungen).GroupBy(x => new { x.Datum, x.Mitarbeiter }).Sum(x => x.Sum(z => z.GetUrlaubsTageVerbraucht(x)));
            return x1;
        }

        public static decimal getUrlaubsTageVerbraucht(BOEinteilungMitarbeiterTag pAbwesenheit, IEnumerable<BOEinteilungMitarbeiterStunde> pEinteilungen)
        {
            // A null absence is treated as having no day-level absences, so the hour-level
            // assignments are still counted.
            if (pAbwesenheit == null) return getUrlaubsTageVerbraucht(Enumerable.Empty<BOEinteilungMitarbeiterTag>(), pEinteilungen );
            return getUrlaubsTageVerbraucht(new List<BOEinteilungMitarbeiterTag>() { pAbwesenheit }, pEinteilungen);
        }

        /// <summary>
        /// Prorates one normal-hours entry after clipping it to [pStart, pStop], counting both ends
        /// inclusively. For example, with 25 days per year and an overlap of 1 Jan to 30 Jun in a
        /// 365-day year, that is 181 days, giving 181/365*25 ≈ 12.397. The caller passes only
        /// overlapping entries, so the day count is at least one.
        /// </summary>
        private static decimal getUrlaubAnspruchTageAliquot(DateTime pStart, DateTime pStop, BONormalstunden nsl, decimal tageImJahr)
        {
            if (pStop < pStart) throw new ArgumentException("UrlaubsanspruchAliquot: stop muss größer oder gleich start sein");

            DateTime dStart = new[] { nsl.DatumStart, pStart }.Max();
            DateTime dStop = new[] { nsl.DatumStop, pStop }.Min();
            decimal factor = (dStop - dStart).Days;
            factor++;
            factor /= tageImJahr;
            return nsl.UrlaubJaehrlichTage * factor;
        }
        /// <summary>
        /// Splits [pStart, pStop] into vacation-year segments and sums the prorated entitlement of
        /// every overlapping normal-hours entry in each segment. Rounding to two decimals is done
        /// only once, on the total, so per-segment fractions do not build up rounding errors.
        /// </summary>
        public static decimal getUrlaubAnspruchTageAliquot(DateTime pStart, DateTime pStop, BOMitarbeiter pMitarbeiter)
        {
            if (pStop < pStart) throw new ArgumentException("UrlaubsanspruchAliquot: stop muss größer oder gleich start sein");

            decimal result = 0;
            DateTime curStart = pStart;
            while (curStart <= pStop)
            {
                DateTime curUebernahmeStart = UrlaubsanspurchAendern.GetUrlStartByStichtag(pMitarbeiter.UrlaubsanspruchBis, curStart); 
                DateTime curUebernahmeStop = UrlaubsanspurchAendern.GetUrlStopByStichtag(pMitarbeiter.UrlaubsanspruchBis, curStart);
                DateTime curStop = curUebernahmeStop > pStop ? pStop : curUebernahmeStop;

                // These four inclusive tests together catch any overlap, including an entry that
                // fully contains the segment or lies fully inside it.
                var nsls = pMitarbeiter.GetNormalStunden(Program.Stamm).Where(x => 
                    x.DatumStart.IsBetweenII(curStart, curStop ) || 
                    x.DatumStop.IsBetweenII(curStart, curStop ) || 
                    curStart.IsBetweenII(x.DatumStart, x.DatumStop) ||
                    curStop.IsBetweenII(x.DatumStart, x.DatumStop)
                    );
                // This is the length of the whole vacation year, not of the clipped segment, so a
                // partial segment is still divided by 365 or 366.
                decimal cuUebernahmeStartTageImJahr = (decimal)(curUebernahmeStop - curUebernahmeStart).Days+1;
                if (cuUebernahmeStartTageImJahr < 365 || cuUebernahmeStartTageImJahr > 366) throw new InvalidOperationException("Fehler bei aliquoter Urlaubsberechnung. Tage im Jahr falsch berechnet.");

                foreach (BONormalstunden nsl in nsls)
                {
                    result += getUrlaubAnspruchTageAliquot(curStart, curStop, nsl, cuUebernahmeStartTageImJahr);
                }
                // The next segment starts the day after the current vacation year ends, which
                // moves the loop forward even when pStop falls inside the year.
                curStart = UrlaubsanspurchAendern.GetUrlStopByStichtag(pMitarbeiter.UrlaubsanspruchBis, curStart).AddDays(1);
            }
            return Math.Round(result, 2, MidpointRounding.AwayFromZero);
        }

        private static decimal getUrlaubAnspruchTageNeu(DateTime pStart, BOMitarbeiter pMitarbeiter)
        {
            // Covers one full year, for example 1 Apr 2024 to 31 Mar 2025.
            DateTime dStop = pStart.AddYears(1).AddDays(-1);
            return getUrlaubAnspruchTageAliquot(pStart, dStop, pMitarbeiter);
        }

        /// <summary>
        /// Sums a full year's entitlement for every vacation-year start date that falls inside
        /// [pStart, pStop].
        /// </summary>
        public static decimal getUrlaubAnspruchTageNeuEntstehung(DateTime pStart, DateTime pStop, BOMitarbeiter pMitarbeiter, bool abgeschlosseneignorieren) // wird Urlaub entstehen
        {
            if (pStart > pStop) throw new ArgumentException("Neue Urlaubsansprüche: stop muss größer oder gleich start sein");
            if (abgeschlosseneignorieren)
            {
                // lohnabgrechnung: die für das Lohnjahr abgeschlossene Abrechnung muss immer ignoriert werden
                if (pStop <= pMitarbeiter.PlusMinusKorrDatum) return decimal.Zero;
                if (pStart <= pMitarbeiter.PlusMinusKorrDatum) pStart = pMitarbeiter.PlusMinusKorrDatum.AddDays(1);
                // jetziger Urlaubsstichtag = Decemberabrechnung=UrlaubsStichtag, d.h. bei einer für Dez gestarteten Berechnung gibt es keine Neuen Urlaubsansprüche
                if (pStop <= pMitarbeiter.UrlaubsanspruchBis) return decimal.Zero;
                // sonst nehme alles ab UrlaubsStichtag + 1 Tag (alle Abrechnungen die zuvor gemacht wurden muessen ignoriert werden)
                if (pStart <= pMitarbeiter.UrlaubsanspruchBis) pStart = pMitarbeiter.UrlaubsanspruchBis.AddDays(1);
            }

            decimal result = 0;
            // The loop steps by calendar year from pStart's year up to and including pStop's year,
            // and checks each year's single start date against the range.
            for (DateTime datum = pStart.Date; datum.Year <= pStop.Year; datum = datum.AddYears(1))
            {
                DateTime dUrlStart = UrlaubsanspurchAendern.GetUrlStartImJahrX(pMitarbeiter.UrlaubsanspruchBis, datum.Year);
                if (pStart.Date <= dUrlStart && dUrlStart <= pStop) result += getUrlaubAnspruchTageNeu(dUrlStart, pMitarbeiter);
            }
            return result;
        }

        /// <summary>
        /// Returns a non-zero value only when pDate is exactly the vacation-year start date and
        /// lies after both closed-off boundaries.
        /// </summary>
        public static decimal getUrlaubAnspruchTageNeuEntstehung(DateTime pDate, BOMitarbeiter pMitarbeiter) // wird Urlaub an diesem Datum entstehen
        {
            // lohnabgrechnung: die für das Lohnjahr abgeschlossene Abrechnung muss immer ignoriert werden
            if (pDate <= pMitarbeiter.PlusMinusKorrDatum) return decimal.Zero;
            // jetziger Urlaubsstichtag = Decemberabrechung=UrlaubsStichtag, d.h. bei einer für Dez gestarteten Berechnung gibt es keine Neuen Urlaubsansprüche
            if (pDate <= pMitarbeiter.UrlaubsanspruchBis) return decimal.Zero;


            decimal result = 0;
            DateTime dUrlStart = UrlaubsanspurchAendern.GetUrlStartImJahrX(pMitarbeiter.UrlaubsanspruchBis, pDate.Year);
            if (pDate == dUrlStart) result = getUrlaubAnspruchTageNeu(dUrlStart, pMitarbeiter);
            return result;
        }

        /// <summary>
        /// Returns the change in entitlement caused by moving the cut-off date. Moving it earlier
        /// removes the prorated days from the new date + 1 through the old date, and moving it
        /// later adds the days from the old date + 1 through the new date. For example, moving it
        /// from 31 Dec to 31 Mar adds the prorated 1 Jan to 31 Mar.
        /// </summary>
        public static decimal UrlaubBisVerschiebenVeraenderung(DateTime _neuesUrlaubsBisDatum, BOMitarbeiter pMitarbeiter)
        {
            // The new date may equal PlusMinusKorrDatum, but it may not fall before it.
            if (_neuesUrlaubsBisDatum < pMitarbeiter.PlusMinusKorrDatum) throw new ArgumentException("Urlaubs-Stichtag Verschiebung kann nicht in den abgeschlossenen Zeitraum gesetzt werden");

            decimal result;
            if (_neuesUrlaubsBisDatum.Date < pMitarbeiter.UrlaubsanspruchBis.Date)
            {
                result = -1 * getUrlaubAnspruchTageAliquot(_neuesUrlaubsBisDatum.Date.AddDays(1), pMitarbeiter.UrlaubsanspruchBis.Date, pMitarbeiter);
            }
            else if (_neuesUrlaubsBisDatum.Date > pMitarbeiter.UrlaubsanspruchBis.Date)
            {
                result = getUrlaubAnspruchTageAliquot(pMitarbeiter.UrlaubsanspruchBis.AddDays(1).Date, _neuesUrlaubsBisDatum.Date, pMitarbeiter);
            }
            else
            {
                result = 0m;
            }

            return Math.Round(result, 2, MidpointRounding.AwayFromZero);

        }

    }
}
