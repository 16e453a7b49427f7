/*
 * Checks Saturday work rules against a per-employee maximum of consecutive working Saturdays. An
 * entry counts only if its status has Leistungszeit. The methods count worked Saturdays in the
 * weeks before a date and measure how many weeks lie between a Saturday and the next or previous
 * free one, looking forward or backward. Entries are not filtered by employee here, so callers
 * pass lists already limited to one employee.
 */
using Personaleinsatzplaner.BusinessModell.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class FreieSamstage
    {
        /// <summary>
        /// The window reaches back SamstageHintereinanderMax weeks; for a maximum of 3 that is 21
        /// days.
        /// </summary>
        public static DateTime GetAnalysezeitraumStart(BOMitarbeiter _mitarbeiter, DateTime _datum)
        {
            return _datum.AddDays(-7 * _mitarbeiter.SamstageHintereinanderMax);
        }
        public static DateTime GetAnalysezeitraumStop(BOMitarbeiter _mitarbeiter, DateTime _datum)
        {
            return _datum.AddDays(7 * _mitarbeiter.SamstageHintereinanderMax);
        }

        public static int GetZuvorGearbeiteteSamstage(BOMitarbeiter _mitarbeiter, DateTime _datum, List<BOEinteilungMitarbeiterStunde> einteilungenCached)
        {
            var start = GetAnalysezeitraumStart(_mitarbeiter, _datum);
            // The window ends the day before _datum, so the checked date itself is never counted.
            var stop = _datum.AddDays(-1d);

            var samstagsdatumSL = Tools.Time.Day.getDatesBetweenDates(start, stop).Where(x => x.DayOfWeek == DayOfWeek.Saturday).ToHashSet();

            //Einteilungen aller zu pruefenden Arbeitstage laden
            var einteilungen = einteilungenCached.Where(x => samstagsdatumSL.Contains(x.Datum));

            // Distinct dates keep several entries on the same Saturday from being counted more
            // than once.
            return GetRelevanteEinteilungen(_mitarbeiter, einteilungen).Select(x => x.Datum).Distinct().Count();
        }

        /// <summary>
        /// Looks at the Saturdays 1 to max weeks after the start and returns the first week without
        /// a relevant entry. With a maximum of 2 and both following Saturdays worked, the result is
        /// 3, which is max + 1. A maximum of 0 or less returns max + 1 at once.
        /// </summary>
        public static int WieVieleWochenBisZumNaechstenArbeitsfreieSamstag(BOMitarbeiter ma, DateTime _StartSamstagZaehltNichtMit, IEnumerable<BOEinteilungMitarbeiterStunde> eLNurDieserMitarbeiter)
        {
            for (int i = 1; i <= ma.SamstageHintereinanderMax; i++)
            {
                var gesucht = _StartSamstagZaehltNichtMit.AddDays(7 * i);
                // Dates are compared with exact equality, so an entry's Datum must carry the same
                // time part as the computed Saturday.
                if (!GetRelevanteEinteilungen(ma, eLNurDieserMitarbeiter).Any(x => x.Datum == gesucht))
                {
                    return i;
                }
            }
            return ma.SamstageHintereinanderMax + 1;
        }

        /// <summary>
        /// Mirrors the forward search, stepping back one week at a time from the start Saturday.
        /// </summary>
        public static int WieVieleWochenIstDerLetzteArbeitsfreieSamstagMindestensHer(BOMitarbeiter ma, DateTime _StartSamstagZaehltNichtMit, IEnumerable<BOEinteilungMitarbeiterStunde> eLNurDieserMitarbeiter)
        {
            for (int i = 1; i <= ma.SamstageHintereinanderMax; i++)
            {
                var gesucht = _StartSamstagZaehltNichtMit.AddDays(-7 * i);
                if (!GetRelevanteEinteilungen(ma, eLNurDieserMitarbeiter).Any(x => x.Datum == gesucht))
                {
                    return i;
                }
            }
            return ma.SamstageHintereinanderMax + 1;
        }

        private static IEnumerable<BOEinteilungMitarbeiterStunde> GetRelevanteEinteilungen(BOMitarbeiter _mitarbeiter, IEnumerable<BOEinteilungMitarbeiterStunde> eL)
        {
            return eL.Where(e => e.Status.Leistungszeit);
        }
    }
}
