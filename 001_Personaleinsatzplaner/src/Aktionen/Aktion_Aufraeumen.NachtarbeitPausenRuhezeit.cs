/*
 * Scans planned assignments for rule breaks and returns each finding as an Inplausibilitaet. Each
 * finding carries a group label, a critical flag, a numeric value, a detail text and an
 * Autokorrektur delegate that opens the matching planning, time-matching or timesheet view. Night
 * work and rest time look only at entries whose status counts as Leistungszeit. Pause checks are
 * delegated to PausenpruefungEinteilungen, and the week-based checks step through Tools.Time.Week
 * values from the start week to the stop week inclusive. The methods share no state, and each
 * builds and returns its own list, which is empty rather than null when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Personaleinsatzplaner;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using ToolSammlung;
using Tools.Time;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Groups Leistungszeit entries by employee, then by date. Only employees whose
        /// Beschaeftigungstyp has HasNachtarbeitsverbot are checked, and each of their days can
        /// give up to two critical findings: one for starting too early and one for stopping too
        /// late.
        /// </summary>
        public static List<Inplausibilitaet> GetNachtarbeitUnerlaubt(List<BOEinteilungMitarbeiterStunde> eL)
        {
            List<Inplausibilitaet> l = new List<Inplausibilitaet>();
            // The Status filter runs before grouping, so a day that holds only non-Leistungszeit
            // entries never forms a group and is never checked.
            foreach (var e in eL.Where(x => x.Status.Leistungszeit).ToList().GroupBy(x => x.Mitarbeiter))
            {
                if (e.Key.Beschaeftigungstyp.HasNachtarbeitsverbot)
                {
                    foreach (var tag in e.GroupBy(x => x.Datum))
                    {
                        var minStart = tag.Min(x => x.Startzeit);
                        // Start times and limits are compared as hours, and a positive difference
                        // means work began before the allowed time. For example, FruehesterStart 6
                        // and an earliest start of 5.5 give 0.5 hours, which becomes Wert.
                        decimal minTimeDiff = e.Key.Beschaeftigungstyp.FruehesterStart - minStart;
                        if (minTimeDiff > 0)
                        {
                            // The department comes from the entry of the day with the earliest
                            // Startzeit. The Autokorrektur lambda keeps a reference to the day
                            // group and sorts it again each time it is invoked.
                            l.Add(new Inplausibilitaet()
                            {
                                Abteilung = tag.OrderBy(x => x.Startzeit).FirstOrDefault().Abteilung,
                                Mitarbeiter = e.Key,
                                Gruppe = "Unerlaubte Nachtarbeit",
                                Wert = minTimeDiff,
                                Kritisch = true,
                                Detail = string.Format("{0} Stunden zu früh zu arbeiten begonnen (um {1} statt um {2}) ", minTimeDiff
                                , minStart.ToTimeStringRoundedHmm(),
                                e.Key.Beschaeftigungstyp.FruehesterStart.ToTimeStringRoundedHmm()),
                                Tipp = "Nachtarbeitsverbote einhalten",
                                Datum = tag.Key,
                                Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToPlan(tag.Key, tag.OrderBy(x => x.Startzeit).FirstOrDefault().Abteilung)
                            });
                        }
                        var maxStop = tag.Max(x => x.Stopzeit);
                        // A positive value means work ended after the allowed time. For example,
                        // SpaetesterStop 22 and a latest stop of 23 give 1 hour. The department
                        // below is taken from the entry with the latest Startzeit, which need not
                        // be the entry holding maxStop.
                        decimal maxTimeDiff = maxStop - e.Key.Beschaeftigungstyp.SpaetesterStop;
                        if (maxTimeDiff > 0)
                        {
                            l.Add(new Inplausibilitaet()
                            {
                                Abteilung = tag.OrderBy(x => x.Startzeit).LastOrDefault().Abteilung,
                                Mitarbeiter = e.Key,
                                Gruppe = "Unerlaubte Nachtarbeit",
                                Wert = maxTimeDiff,
                                Kritisch = true,
                                Detail = string.Format("{0} Stunden zu spät zu arbeiten aufgehört (um {1} statt um {2}) ", maxTimeDiff
                                , maxStop.ToTimeStringRoundedHmm(),
                                e.Key.Beschaeftigungstyp.SpaetesterStop.ToTimeStringRoundedHmm()),
                                Tipp = "Nachtarbeitsverbote einhalten",
                                Datum = tag.Key,
                                Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToPlan(tag.Key, tag.OrderBy(x => x.Startzeit).LastOrDefault().Abteilung)
                            });
                        }
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Unlike the night-work check, this uses every entry regardless of status. It groups by
        /// employee and builds a date lookup so each day can be checked together with its
        /// neighbouring days. A single day can produce both a missing-break-point finding and a
        /// too-short-total-pause finding.
        /// </summary>
        public static List<Inplausibilitaet> GetPausenFehlend(List<BOEinteilungMitarbeiterStunde> eL)
        {
            List<Inplausibilitaet> l = new List<Inplausibilitaet>();
            foreach (var e in eL.GroupBy(x => x.Mitarbeiter))
            {
                var dict = e.ToLookup(x=>x.Datum);
                foreach (var tag in dict)
                {
                    // The previous and next days are concatenated so that shifts running across
                    // midnight count toward the checked day. The ILookup indexer returns an empty
                    // sequence for a date with no entries, so a missing neighbour adds nothing and
                    // does not throw.
                    var listePlusUmgebung = dict[tag.Key.AddDays(-1)].Concat(tag).Concat(dict[tag.Key.AddDays(1)]);
                    // The combined entries are passed in StartzeitDatum order, along with the
                    // employment type and the day being judged.
                    Pausenpruefung pp = new PausenpruefungEinteilungen(listePlusUmgebung.OrderBy(x => x.StartzeitDatum).ToList(), e.Key.Beschaeftigungstyp, tag.Key);
                    if(pp.BenoetigterPausenstartUm != null)
                    {
                        // Required pause points are reported only when the employment type makes
                        // long or short pause spacing mandatory. Otherwise
                        // BenoetigterPausenstartUm is ignored even when it holds points.
                        if(e.Key.Beschaeftigungstyp.LangePauseAbstandVerpflichtend || e.Key.Beschaeftigungstyp.KurzePauseAbstandVerpflichtend)
                        {
                            foreach(var pausenpunkt in pp.BenoetigterPausenstartUm)
                            {                                
                                decimal uberstundenbisPausenstart;
                                // The excess is the time from the required pause start (the key)
                                // to the HourStopDate of the last interval in that point's list.
                                // For example, a pause due at 12:00 and work ending at 14:30 give
                                // 2.5 hours.
                                uberstundenbisPausenstart = (decimal)(pausenpunkt.Value.Last().HourStopDate - pausenpunkt.Key).TotalHours;
                                // The department belongs to the first interval that ends after the
                                // pause point, which is the interval running at that moment or
                                // later.
                                var abteilung = pausenpunkt.Value.Where(x => x.HourStopDate > pausenpunkt.Key).FirstOrDefault().Department;
                                l.Add(new Inplausibilitaet
                                {
                                    Abteilung = abteilung,
                                    Datum = tag.Key,
                                    Mitarbeiter = e.Key,
                                    Gruppe = "Fehlende Pausen",
                                    Kritisch = true,
                                    Tipp = "Mehr Pausen machen",
                                    Wert = uberstundenbisPausenstart,
                                    Detail = uberstundenbisPausenstart.ToTimeStringRoundedHmm() + " zu lange Schicht. Es muss um " + pausenpunkt.Key.ToTimeStringRoundedHmm() + " eine Pause gemacht werden um die vorgeschriebene Pause alle " + e.Key.Beschaeftigungstyp.KurzePauseAbStd.ToTimeStringRoundedHmm() + " Stunden zu erfüllen.",
                                    Autokorrektur = () =>
                                    Einsatzplanung.OpenFormAndNavigateToZeitabgleich(pp.ArbeitszeitSortiert.First().DateStart, pp.ArbeitszeitSortiert.Last().DateStop, abteilung)
                                });
                            }
                        }
                        
                    }
                    // This check does not depend on the spacing check above. It fires whenever the
                    // total pause falls short of the required pause, and the detail shows the
                    // pause taken against the pause required, together with the working time.
                    if(pp.FehlendePausenzeit > 0)
                    {
                        l.Add(new Inplausibilitaet
                        {
                            Abteilung = tag.First().Abteilung,
                            Datum = tag.Key,
                            Mitarbeiter = e.Key,
                            Gruppe = "Fehlende Pausen",
                            Kritisch = true,
                            Tipp = "Längere Pausen machen",
                            Wert = pp.FehlendePausenzeit,
                            Detail = pp.FehlendePausenzeit.ToTimeStringRoundedHmm() + " zu kurze Pause. " + pp.GesamtePausenzeit.ToTimeStringRoundedHmm() + "/" + pp.ErforderlichePausenzeit.ToTimeStringRoundedHmm() + ". Arbeitszeit: " + pp.GesamteArbeitszeit.ToTimeStringRoundedHmm(),
                            Autokorrektur = () => 
                            Einsatzplanung.OpenFormAndNavigateToZeitabgleich(pp.ArbeitszeitSortiert.First().DateStart, pp.ArbeitszeitSortiert.Last().DateStop, tag.First().Abteilung)                            
                        });
                    }
                }
            }

            return l;
        }

        /// <summary>
        /// Compares consecutive Leistungszeit entries of each employee for daily and weekly rest.
        /// The input may reach beyond relevantStart and relevantStop so that pairs crossing the
        /// range boundary have their neighbour. A pair is checked when either of its dates passes
        /// IsBetweenII for the range.
        /// </summary>
        public static List<Inplausibilitaet> GetRuhezeitZuKurz(IEnumerable<BOEinteilungMitarbeiterStunde> eLAuswertungErweitert, DateTime relevantStart, DateTime relevantStop)
        {
            List<Inplausibilitaet> l = new List<Inplausibilitaet>();
            foreach (var e in eLAuswertungErweitert.GroupBy(x => x.Mitarbeiter))
            {
                // Employees whose three rest limits are all zero or negative are skipped entirely.
                if (e.Key.Beschaeftigungstyp.RuhezeitWoechentlich > 0 || e.Key.Beschaeftigungstyp.RuhezeitTaeglichStandard > 0 || e.Key.Beschaeftigungstyp.RuhezeitTaeglichMinimal > 0)
                {
                    // The list is sorted by date, then by start time, so index i-1 is the entry
                    // just before index i. Two entries on the same day form a pair too, but
                    // neither check below matches them.
                    var alleEinteilungenEinerPersonTagesUndWochensortiert = e.Where(x => x.Status.Leistungszeit).OrderBy(x => x.Datum).ThenBy(x => x.Startzeit).ToList();
                    for (int i = 1; i < alleEinteilungenEinerPersonTagesUndWochensortiert.Count(); i++)
                    {
                        var zuletzt = alleEinteilungenEinerPersonTagesUndWochensortiert[i - 1];
                        var aktuell = alleEinteilungenEinerPersonTagesUndWochensortiert[i];
                        if (aktuell.Datum.IsBetweenII(relevantStart,relevantStop) || zuletzt.Datum.IsBetweenII(relevantStart, relevantStop))
                        {
                            //Tägliche Ruhezeit prüfen
                            if (aktuell.Datum == zuletzt.Datum.AddDays(1))
                            {
                                // Daily rest is only computed when the current entry falls on the
                                // very next calendar day. It treats stop and start as hours of the
                                // day, so a stop at 22 and a start at 6 give (24 - 22) + 6 = 8
                                // hours.
                                var ruhezeit = (24 - zuletzt.Stopzeit) + aktuell.Startzeit;
                                var diffRuhezeitMinimalzeit = e.Key.Beschaeftigungstyp.RuhezeitTaeglichMinimal - ruhezeit;
                                var diffRuhezeitNormalzeit = e.Key.Beschaeftigungstyp.RuhezeitTaeglichStandard - ruhezeit;
                                // Falling below the minimum is critical. Falling below only the
                                // standard is reported as non-critical, through the else branch.
                                // For example, with a minimum of 9 and a standard of 11, a rest of
                                // 8 is critical, while a rest of 10 gives diffMin -1 and diffStd
                                // 1, which is non-critical.
                                if (diffRuhezeitMinimalzeit > 0)
                                {
                                    l.Add(new Inplausibilitaet()
                                    {
                                        Abteilung = aktuell.Abteilung,
                                        Mitarbeiter = aktuell.Mitarbeiter,
                                        Datum = aktuell.Datum,
                                        Gruppe = "Zu kurze Ruhezeiten",
                                        Wert = diffRuhezeitMinimalzeit,
                                        Kritisch = true,
                                        Tipp = "Rechtlich nicht erlaubt. Überprüfen Sie Ihren Planungsprozess.",
                                        Detail = $"Tägliche Ruhezeit nur {ruhezeit.ToTimeStringRoundedHHmm()} statt minimal {aktuell.Mitarbeiter.Beschaeftigungstyp.RuhezeitTaeglichMinimal}. Zwischen {zuletzt.StopzeitDatum:ddd HH:mm} und {aktuell.StartzeitDatum:ddd HH:mm}.",
                                        Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToStundenblatt(aktuell.Mitarbeiter, zuletzt.Datum, aktuell.Datum),
                                    });
                                }
                                else if (diffRuhezeitNormalzeit > 0)
                                {
                                    l.Add(new Inplausibilitaet()
                                    {
                                        Abteilung = aktuell.Abteilung,
                                        Mitarbeiter = aktuell.Mitarbeiter,
                                        Datum = aktuell.Datum,
                                        Gruppe = "Zu kurze Ruhezeiten",
                                        Wert = diffRuhezeitNormalzeit,
                                        Kritisch = false,
                                        Tipp = "Prüfen, ob es rechtliche Ausnahme für diesen Fall gibt.",
                                        Detail = $"Tägliche Ruhezeit nur {ruhezeit.ToTimeStringRoundedHHmm()} statt regulär {aktuell.Mitarbeiter.Beschaeftigungstyp.RuhezeitTaeglichStandard}. Zwischen {zuletzt.StopzeitDatum:ddd HH:mm} und {aktuell.StartzeitDatum:ddd HH:mm}. In Ausnahmefällen genügen aber auch {aktuell.Mitarbeiter.Beschaeftigungstyp.RuhezeitTaeglichMinimal} Stunden.",
                                        Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToStundenblatt(aktuell.Mitarbeiter, zuletzt.Datum, aktuell.Datum),
                                    });
                                }
                            }
                            //Wöchentliche Ruhezeit prüfen
                            if (aktuell.Datum.GetWeek() == zuletzt.Datum.GetWeek().AddWeeks(1))
                            {
                                // Weekly rest is measured between full date-times whenever the
                                // current entry lies in the week right after the previous one. For
                                // example, Friday 18:00 to Monday 06:00 gives 60 hours. A pair
                                // that also meets the next-day condition can yield both a daily
                                // and a weekly finding.
                                decimal ruhezeit = (decimal)(aktuell.StartzeitDatum - zuletzt.StopzeitDatum).TotalHours;
                                decimal diffRuhezeit = e.Key.Beschaeftigungstyp.RuhezeitWoechentlich - ruhezeit;
                                if (diffRuhezeit > 0)
                                {
                                    l.Add(new Inplausibilitaet()
                                    {
                                        Abteilung = aktuell.Abteilung,
                                        Mitarbeiter = aktuell.Mitarbeiter,
                                        Datum = aktuell.Datum,
                                        Gruppe = "Zu kurze Ruhezeiten",
                                        Wert = diffRuhezeit,
                                        Kritisch = true,
                                        Tipp = "Prüfen, ob es rechtliche Ausnahme für diesen Fall gibt.",
                                        Detail = $"Wöchentliche Ruhezeit nur {ruhezeit.ToTimeStringRoundedHHmm()} statt {aktuell.Mitarbeiter.Beschaeftigungstyp.RuhezeitWoechentlich}. Zwischen {zuletzt.StopzeitDatum:ddd HH:mm} und {aktuell.StartzeitDatum:ddd HH:mm}.",
                                        Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToStundenblatt(aktuell.Mitarbeiter, zuletzt.Datum, aktuell.Datum),
                                    });
                                }
                            }
                        }
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// Flags whole weeks in which an active employee has neither hourly nor daily assignments,
        /// while normal hours are stored for that week and the plus/minus balance at its end is
        /// negative. Findings are non-critical, and each one opens the employee's timesheet for the
        /// full start-to-stop range.
        /// </summary>
        public static List<Inplausibilitaet> GetEinteilungenFehlen(ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLMitarbeiterCacheZeitraumUngefiltert, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLMitarbeiterCacheZeitraumUngefiltert, List<BOMitarbeiter> mL, DateTime start, DateTime stop)
        {
            List<Inplausibilitaet> l = new List<Inplausibilitaet>();

            // Only active employees whose PlusMinusKorrDatum lies between three months before
            // start and stop are considered. Employees with an older or later correction date
            // produce nothing.
            var nurAktiveEmpl = mL.Where(x => x.Aktiv && x.PlusMinusKorrDatum >= start.AddMonths(-3) && x.PlusMinusKorrDatum < stop).ToList();
            if (nurAktiveEmpl.Count == 0)
            {
                return l;
            }

            Tools.Time.Week startWeek = start.GetWeek();
            var stopWeek = stop.GetWeek();

            foreach (var m in nurAktiveEmpl)
            {
                // Both caches are re-indexed by week. A week with no entries yields an empty
                // sequence, so its count is 0 rather than an error.
                var hrs = eLMitarbeiterCacheZeitraumUngefiltert[m].ToLookup(x => x.Datum.GetWeek());
                var days = aLMitarbeiterCacheZeitraumUngefiltert[m].ToLookup(x => x.Datum.GetWeek());

                for (Tools.Time.Week relevantWeek = startWeek; relevantWeek <= stopWeek; relevantWeek = relevantWeek.AddWeeks(1))
                {
                    // Weeks ending on or before the employee's PlusMinusKorrDatum are skipped,
                    // since the balance is corrected from that date onward.
                    if (relevantWeek.StopOfWeek <= m.PlusMinusKorrDatum)
                    {
                        continue;
                    }
                    var hoursPerformed = hrs[relevantWeek];
                    var daysWithServicesInWeek = days[relevantWeek];
                    if (hoursPerformed.Count() + daysWithServicesInWeek.Count() == 0)
                    {
                        //Keine Einteilung in ganzer Woche
                        decimal normalarbeitszeit = m.GetNormalStundenFuerZeitraum(relevantWeek.StartOfWeek, relevantWeek.StopOfWeek, false);
                        if (normalarbeitszeit > 0)
                        {
                            // The balance is computed as of the end of the week, from the full
                            // unfiltered caches.
                            decimal plusminus = m.GetPlusMinusStundenSimple(relevantWeek.StopOfWeek, eLMitarbeiterCacheZeitraumUngefiltert, aLMitarbeiterCacheZeitraumUngefiltert);
                            // A zero or positive balance is not reported, so an empty week is
                            // accepted when hours are not owed.
                            if(normalarbeitszeit > 0 && plusminus < 0) //Überstunden wegfiltern
                            {
                                l.Add(new Inplausibilitaet()
                                {
                                    Abteilung = m.Abteilung,
                                    Mitarbeiter = m,
                                    Datum = relevantWeek.StartOfWeek,
                                    Gruppe = "Fehlende Einteilungen",
                                    Wert = 0,
                                    Kritisch = false,
                                    Tipp = "Fehlende Einteilungen nachtragen. Eventuell Urlaub verbrauchen.",
                                    Detail = $"0 Einteilungen in der ganzen Woche {relevantWeek}, obwohl {normalarbeitszeit} Normalstunden hinterlegt und Mitarbeiter per {relevantWeek.StopOfWeek:dd.MM.yy} {plusminus} Minusstunden hat.",
                                    Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToStundenblatt(m, start, stop),
                                });
                            }                            
                        }
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// For each employee and week from start to stop, lets
        /// PruefungNichtleistungUeberschreitetWochenstunden decide whether credited non-performance
        /// hours exceed the week's normal hours, and adds a critical finding when they do.
        /// </summary>
        public static List<Inplausibilitaet> GetNichtleistungWochensummeDubios(ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLMitarbeiterCacheZeitraumUngefiltert, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLMitarbeiterCacheZeitraumUngefiltert, List<BOMitarbeiter> relevanteMitarbeiter, DateTime start, DateTime stop)
        {
            List<Inplausibilitaet> li = new List<Inplausibilitaet>();
            // A TagessatzNotFoundException thrown anywhere in the loops ends all further checking.
            // Findings collected before the exception are kept, and one finding built from the
            // exception is appended.
            try
            {
                Tools.Time.Week startWeek = start.GetWeek();
                var stopWeek = stop.GetWeek();

                foreach (var m in relevanteMitarbeiter)
                {
                    var hrs = eLMitarbeiterCacheZeitraumUngefiltert[m].ToLookup(x => x.Datum.GetWeek());
                    var days = aLMitarbeiterCacheZeitraumUngefiltert[m].ToLookup(x => x.Datum.GetWeek());

                    for (Tools.Time.Week relevantWeek = startWeek; relevantWeek <= stopWeek; relevantWeek = relevantWeek.AddWeeks(1))
                    {
                        var hourlyServices = hrs[relevantWeek];
                        var dailyServices = days[relevantWeek];
                        PruefungNichtleistungUeberschreitetWochenstunden pr = new PruefungNichtleistungUeberschreitetWochenstunden(m, relevantWeek, hourlyServices, dailyServices);
                        if(pr.NichtleistungUeberschreitetWochenstunden)
                        {
                            // relevantWeek is a for-loop variable shared by all iterations, so a
                            // lambda capturing it would see its value after the loop, one week
                            // past stopWeek. Copying the values into locals inside the iteration
                            // pins the Autokorrektur to this employee and this week.
                            var mFunctionSave = m;
                            var startOfWeekFunctionSave = relevantWeek.StartOfWeek;
                            var stopOfWeekFunctionSave = relevantWeek.StopOfWeek;
                            li.Add(new Inplausibilitaet()
                            {
                                Abteilung = m.Abteilung,
                                Mitarbeiter = m,
                                Datum = relevantWeek.StartOfWeek,
                                Gruppe = "Tageseinteilungen nachrechnen",
                                Wert = 0,
                                Kritisch = true,
                                Detail = $"In einer Woche mit {pr.Normalstunden} Normalstunden wurden {pr.AngerechneteNichtleistungsStunden} Stunden mit Nichtleistung angerechnet. Kann das stimmen?",
                                Tipp = "Prüfen Sie ob nicht zu viele Nichtleistungszeiten eingetragen wurden.",
                                Autokorrektur = () => Einsatzplanung.OpenFormAndNavigateToStundenblatt(mFunctionSave, startOfWeekFunctionSave, stopOfWeekFunctionSave),
                            });
                        }
                        
                    }
                }
            }
            catch(TagessatzNotFoundException ex)
            {
                // GetInvalidByException turns the exception into a single finding, so the caller
                // still receives a list instead of an exception.
                li.Add(GetInvalidByException(ex));
            }
            return li;
        }

    }
}
