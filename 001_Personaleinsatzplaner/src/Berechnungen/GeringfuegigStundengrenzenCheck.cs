/*
 * Adds up an employee's counted hours for a year and per month from hour-based and day-based
 * entries. It compares these totals with limits from the employment type and from normal-hours
 * entries, and produces warning texts. The abstract base computes the yearly total in its
 * constructor and creates four empty dictionaries keyed by month number. Each subclass then calls
 * CalcMonat, either for every month of the year or for a single month. Each error method reads
 * those dictionaries and returns an empty string when no overage was stored for the month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools.Time;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Die Berechung der einzelnen Stunden wird nur einmal beim initialisieren durchgeführt
    /// </summary>
    public class GeringfuegigStundengrenzenCheckAlleMonate : GeringfuegigStundengrenzenCheck
    {
        /// <summary>
        /// The base constructor runs first and creates the dictionaries. Then CalcMonat runs once
        /// for each month that Month.GetBeween yields between 1 January and 31 December. Because
        /// CalcMonat uses Dictionary.Add, a month yielded twice would throw.
        /// </summary>
        public GeringfuegigStundengrenzenCheckAlleMonate(
            BOMitarbeiter m,
            int stichjahr,
            IEnumerable<BOEinteilungMitarbeiterStunde> eLDesMaImGanzenKalenderJahr,
            IEnumerable<BOEinteilungMitarbeiterTag> aLDesMaImGanzenKalenderJahr) : base(m, stichjahr, eLDesMaImGanzenKalenderJahr, aLDesMaImGanzenKalenderJahr)
        {
            IEnumerable<Month> lm = Month.GetBeween(new DateTime(stichjahr, 1, 1), new DateTime(stichjahr, 12, 31));
            foreach (Month m1 in lm)
            {
                CalcMonat(eLDesMaImGanzenKalenderJahr, aLDesMaImGanzenKalenderJahr, m1);
            }
        }
    }


    public class GeringfuegigStundengrenzenCheckEinzelMonat : GeringfuegigStundengrenzenCheck
    {
        /// <summary>
        /// Diese Berechung gibt die angrenzenden Monate nicht mehr mit aus.
        /// </summary>
        public GeringfuegigStundengrenzenCheckEinzelMonat(BOMitarbeiter m,
            int stichjahr,
            int stichMonat,
                        IEnumerable<BOEinteilungMitarbeiterStunde> eLDesMaImGanzenKalenderJahr,
            IEnumerable<BOEinteilungMitarbeiterTag> aLDesMaImGanzenKalenderJahr) : base(m, stichjahr, eLDesMaImGanzenKalenderJahr, aLDesMaImGanzenKalenderJahr)
        {
            // Only this month's key is filled. For any other month, the error methods fail on
            // TryGetValue and return an empty string.
            Stichmonat = stichMonat;
            CalcMonat(eLDesMaImGanzenKalenderJahr, aLDesMaImGanzenKalenderJahr, new DateTime(stichjahr, stichMonat, 1).GetMonth());
        }

        public int Stichmonat { get; private set; }
    }

    public abstract class GeringfuegigStundengrenzenCheck
    {
        /// <summary>
        /// The year check runs only when MaxStundenProJahr is above zero. Otherwise StundenImJahr
        /// and StundenImJahrUeberschreitung stay 0, and the yearly error text is empty.
        /// </summary>
        public GeringfuegigStundengrenzenCheck(BOMitarbeiter m,
            int stichjahr,
            IEnumerable<BOEinteilungMitarbeiterStunde> eLDesMaImGanzenKalenderJahr,
            IEnumerable<BOEinteilungMitarbeiterTag> aLDesMaImGanzenKalenderJahr)
        {
            Mitarbeiter = m;
            Stichjahr = stichjahr;
            if (Mitarbeiter.Beschaeftigungstyp.MaxStundenProJahr > 0)
            {
                // Only entries whose status counts are summed. Hour entries add StundenWert +
                // ZuschlagTagWoche, and day entries add GetStundenWert(). There is no year filter
                // here, so the inputs must already cover only Stichjahr.
                StundenImJahr = eLDesMaImGanzenKalenderJahr.Where(x => x.Status.StundenWerdenAngerechnet).Sum(x => x.StundenWert + x.ZuschlagTagWoche) + aLDesMaImGanzenKalenderJahr.Where(x => x.Status.StundenWerdenAngerechnet).Sum(x => x.GetStundenWert());
                decimal test = StundenImJahr - Mitarbeiter.Beschaeftigungstyp.MaxStundenProJahr;
                // Negative differences are clamped to 0. Example: with a limit of 520, a total of
                // 560 gives 40, and a total of 500 gives 0.
                StundenImJahrUeberschreitung = test > 0 ? test : 0;
            }

            // These must exist before a subclass constructor calls CalcMonat, which works because
            // the base constructor runs first.
            StundenImMonat = [];
            StundenImMonatAvgUeberschreitung = [];
            StundenImMonatUeberschreitung = [];
            StundenImMonatMaxLautAVUeberschreitung = [];
        }

        /// <summary>
        /// Mitarbeiter
        /// </summary>
        public BOMitarbeiter Mitarbeiter { get; private set; }

        /// <summary>
        /// Jahr für den die Stunden aufaddiert werden
        /// </summary>
        public int Stichjahr { get; private set; }

        /// <summary>
        /// Summe der Stunden im gesamten Jahr vom Ma
        /// </summary>
        public decimal StundenImJahr { get; private set; }

        /// <summary>
        /// Wenn die Stunden höher sind als die Grenze dann wird hier die Überschreitung angegeben
        /// </summary>
        public decimal StundenImJahrUeberschreitung { get; private set; }

        /// <summary>
        /// Wenn Überschreitung grösser Null ist wird ein Text zurück geben
        /// </summary>
        public string StundenImJahrUeberschreitungError
        {
            get
            {
                if (StundenImJahrUeberschreitung > 0)
                    return string.Format("Achtung: {0} Jahres-Stunden: {1:0.##}. Die Jahres-Stunden-Grenze von {2:0.##} wurde um {3:0.##} überschritten.", Stichjahr, StundenImJahr, Mitarbeiter.Beschaeftigungstyp.MaxStundenProJahr, StundenImJahrUeberschreitung);
                else
                    return string.Empty;
            }
        }


        /// <summary>
        /// Keys are months from 1 to 12. The three overage dictionaries hold only positive
        /// overages, so a missing key means no overage or a disabled check.
        /// </summary>
        public Dictionary<int, decimal> StundenImMonat { get; private set; }
        public Dictionary<int, decimal> StundenImMonatAvgUeberschreitung { get; set; }
        public Dictionary<int, decimal> StundenImMonatUeberschreitung { get; set; }

        public Dictionary<int, decimal> StundenImMonatMaxLautAVUeberschreitung { get; set; }

        /// <summary>
        /// Stores the month total, then runs three independent checks. A check with a limit of 0 or
        /// less is skipped. Calling this twice for the same month throws, because Dictionary.Add
        /// rejects the duplicate key.
        /// </summary>
        protected void CalcMonat(
            IEnumerable<BOEinteilungMitarbeiterStunde> eLDesMaImGanzenKalenderJahr,
            IEnumerable<BOEinteilungMitarbeiterTag> aLDesMaImGanzenKalenderJahr,
            Month monat)
        {
            decimal StundenImMonatErmittelt = GetStundenImMonatInklZuschlagTagWoche(eLDesMaImGanzenKalenderJahr, aLDesMaImGanzenKalenderJahr, monat);

            StundenImMonat.Add(monat.MonthOfYear, StundenImMonatErmittelt);
            // Example: a month total of 60 with an average limit of 50 stores 10 for that month.
            if (Mitarbeiter.Beschaeftigungstyp.MaxStundenProMonatImSchnitt > 0)
            {
                decimal test =
                    StundenImMonatErmittelt - Mitarbeiter.Beschaeftigungstyp.MaxStundenProMonatImSchnitt;
                if (test > 0)
                    StundenImMonatAvgUeberschreitung.Add(monat.MonthOfYear, test);
            }

            if (Mitarbeiter.Beschaeftigungstyp.MaxStundenProMonat > 0)
            {
                decimal test =
                    StundenImMonatErmittelt - Mitarbeiter.Beschaeftigungstyp.MaxStundenProMonat;
                if (test > 0)
                    StundenImMonatUeberschreitung.Add(monat.MonthOfYear, test);
            }

            // Laut AV gibt es im Monat einen maximalen Stundenpuffer der nicht überschritten werden darf
            IEnumerable<decimal> MaxStunden = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(Mitarbeiter, monat.StartOfMonth, monat.StopOfMonth)
                .Select(x => x.VariabelBisMaxMonatStunden).Where(x=> x > 0);

            // The smallest positive VariabelBisMaxMonatStunden among the entries covering the
            // month is the limit. If there are none, no check is made. Example: entries of 80 and
            // 70 give 70, and a month total of 75 stores 5. The query is lazy and runs once for
            // Any and once for Min.
            if (MaxStunden.Any())
            {
                decimal MaxStundenMonat = MaxStunden.Min();
                decimal test =
                    StundenImMonatErmittelt - MaxStundenMonat;
                if (test > 0)
                    StundenImMonatMaxLautAVUeberschreitung.Add(monat.MonthOfYear, test);
            }
            
        }

        /// <summary>
        /// Filters on Datum.Month only, not on the year. Entries from another year with the same
        /// month number would therefore be counted, so callers must pass entries from a single
        /// calendar year.
        /// </summary>
        public static decimal GetStundenImMonatInklZuschlagTagWoche(
            IEnumerable<BOEinteilungMitarbeiterStunde> eLDesMaImGanzenKalenderJahr,
            IEnumerable<BOEinteilungMitarbeiterTag> aLDesMaImGanzenKalenderJahr,
            Month monat)
        {
            decimal StundenImMonatEL = eLDesMaImGanzenKalenderJahr.Where(x => x.Status.StundenWerdenAngerechnet && x.Datum.Month == monat.MonthOfYear).Sum(x => x.StundenWert + x.ZuschlagTagWoche);
            decimal StundenImMonatAL = aLDesMaImGanzenKalenderJahr.Where(x => x.Status.StundenWerdenAngerechnet && x.Datum.Month == monat.MonthOfYear).Sum(x => x.GetStundenWert());
            return StundenImMonatEL + StundenImMonatAL;
        }


        /// <summary>
        /// StundenImMonat[Monat] is read only after TryGetValue has found the month. CalcMonat
        /// fills StundenImMonat before any overage dictionary, so the key is present.
        /// </summary>
        public string StundenImMonatAvgUeberschreitungError(int Monat)
        {
            if (StundenImMonatAvgUeberschreitung.TryGetValue(Monat, out decimal ueberschreitung) && ueberschreitung > 0)
                return string.Format("Hinweis: {0}/{1} Monats-Stunden: {2:0.##}. Die Ø Monats-Stunden-Grenze von {3:0.##} wurde um {4:0.##} überschritten. Achten Sie darauf, dass die Jahresgrenze nicht überschritten wird.", Monat, Stichjahr, StundenImMonat[Monat], Mitarbeiter.Beschaeftigungstyp.MaxStundenProMonatImSchnitt, ueberschreitung);
            else
                return string.Empty;
        }

        public string StundenImMonatUeberschreitungError(int Monat)
        {
            if (StundenImMonatUeberschreitung.TryGetValue(Monat, out decimal ueberschreitung) && ueberschreitung > 0)
                return GetStundenImMonatUeberschreitungError(Monat, Stichjahr, StundenImMonat[Monat], Mitarbeiter, ueberschreitung);
            else
                return string.Empty;
        }

        /// <summary>
        /// Static, so it can build the text from values alone without an instance. The limit shown
        /// is read from m.Beschaeftigungstyp.MaxStundenProMonat.
        /// </summary>
        public static string GetStundenImMonatUeberschreitungError(int Monat, int Stichjahr, decimal StundenImMonat, BOMitarbeiter m, decimal StundenImMonatUeberschreitung)
        {
            return string.Format("Achtung: {0}: {1}/{2} Monats-Stunden: {3:0.##}. Die Monats-Stunden-Grenze von {4:0.##} wurde um {5:0.##} überschritten.",
                m.Bezeichnung,
                Monat,
                Stichjahr,
                StundenImMonat,
                m.Beschaeftigungstyp.MaxStundenProMonat,
                StundenImMonatUeberschreitung);
        }

        /// <summary>
        /// The message shows the overage, but not the limit taken from the normal-hours entries.
        /// </summary>
        public string StundenImMonatMaxLautAVUeberschreitungError(int Monat)
        {
            if (StundenImMonatMaxLautAVUeberschreitung.TryGetValue(Monat, out decimal ueberschreitung) && ueberschreitung > 0)
                return string.Format("Achtung: {0}/{1} Monats-Stunden: {2:0.##}. Die max. monatliche Stundengrenze laut Arbeitsvereinbarung wurde um {3:0.##} überschritten.", Monat, Stichjahr, StundenImMonat[Monat], ueberschreitung);
            else
                return string.Empty;
        }
    }
}
