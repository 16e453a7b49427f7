/*
 * Proposes one automatic shift for a department on a given day, built around the times where
 * staffing falls short. The constructor runs a quarter-hour day analysis and merges the slices
 * lacking minimum staffing or revenue capacity into contiguous intervals. The static
 * GetBesetzungsvorschlag receives these intervals and the analysis back and spans them as one
 * period. It then tries ever wider employee pools, and shortened or lengthened versions of that
 * period, until one attempt picks an employee, finds a status and splits the shift around a break.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Berechnungen.BedarfsorientiertePlanung;
using Personaleinsatzplaner.Berechnungen.Pause;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Parameter;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Holds the understaffed intervals and the day analysis for one date and department; the
    /// proposal itself is computed by static methods that take these values back as arguments.
    /// </summary>
    public class BesetzungsVorschlagSimple
    {
        //Bei 5 Minuten: Für jede Zeit guckt ob Ziel erreicht ist. 5 Minuten ist nicht möglich da damit 12 Stunden ein halber Tag sind und es so Fahrstuhleffekte gibt da es zu lange dauert bis die Mitarbeiter einen vollen Tag haben

        public Tools.Lists.SortedSet<StundeStartStop> unterbesetzteZeiten;

        /// <summary>
        /// Slices where minimum staffing is not met, as returned by the analysis' bt member; kept
        /// only to build unterbesetzteZeiten.
        /// </summary>
        private List <StundeStartStop> mindestbesetzungFehlend;
        /// <summary>
        /// Slices where the revenue target cannot be met with the present staffing; merged with the
        /// list above.
        /// </summary>
        private List<StundeStartStop> umsatzNichtSchaffbar;
        /// <summary>
        /// Quarter-hour grid step passed to the qualification check; it has to agree with the
        /// factor 4 in RoundToDefaultZeiteinheit and the 0.25 handed to the day analysis.
        /// </summary>
        private static readonly decimal defaultZeiteinheit = 0.25m; //15 Minuten (DATENTYP: 15 Minuten) // Siehe auch andere Stelle - nicht ändern ohne alles zu prüfen!

        //Extrawürste:
        private static readonly decimal abstandPauseZuTagStartUndStopStundenMin = 1; //Nicht zu knapp vor Ende arbeiten
        /// <summary>
        /// Hours after shift start by which a break must begin, used when the employment type's
        /// break helper yields no first threshold.
        /// </summary>
        private static readonly decimal pauseNachStundenSpaetestensDefault = 6m;   //Pause spätestens nach Stunden default
        /// <summary>
        /// Quarter-hour analysis from 0 to 24 o'clock built in the constructor; its bt member gives
        /// the minimum-staffing view, the object itself the revenue view.
        /// </summary>
        public Berechnungen.BedarfsorientiertePlanung.TagesverlaufAnalyse tagesverlaufAnalyse;
        /// <summary>
        /// Passed to the lookup that adds springer employees to the department's candidates.
        /// </summary>
        private const int springerEinteilenAbInklAnteil = 1;

        /// <summary>
        /// Rounds an hour value to the nearest quarter hour by scaling to quarters, rounding and
        /// scaling back; Math.Round on decimal sends midpoints to the even value, so 7.125 gives
        /// 28.5 → 28 → 7.0 while 7.375 gives 29.5 → 30 → 7.5.
        /// </summary>
        public static decimal RoundToDefaultZeiteinheit(decimal value)
        {
            return Math.Round(value * 4) / 4;  //Siehe auch andere Stelle - nicht ändern ohne alles zu prüfen!
        }

        
        /// <summary>
        /// Datum, für dass die Berechnung stattfindet
        /// </summary>
        public DateTime Datum { get; }
        /// <summary>
        /// Abteilung, für die die Berechnung stattfindet
        /// </summary>
        public BOAbteilung Abteilung { get; }

        /// <summary>
        /// Collects the understaffed slices once per date and department and stores them merged, so
        /// the static proposal method can afterwards be called with unterbesetzteZeiten and
        /// tagesverlaufAnalyse.
        /// </summary>
        public BesetzungsVorschlagSimple(DateTime datum, BOAbteilung abteilung, BOEinteilungAbteilung ea, IEnumerable<BOEinteilungMitarbeiterStunde> pAnwesenheiten)
        {
            //Bug/Desing: Wenn für eine Abteilung mehrere UmsatzFaktoren existieren, dann wird hier jeder aufgelistet, das hat keine Relevanz beim 2 Abteilungsmodel, beim 4 Abteilungsmodel ist die ABtielung Zusatzhilfe ohne aber eher elegant
            bool isUmsatz = abteilung.UmsatzFilialeAnteilFaktor > 0;

            // Quarter-hour steps over hours 0 to 24; the last flag turns on the revenue part only
            // when the department has a positive revenue share factor.
            tagesverlaufAnalyse = new TagesverlaufAnalyse(pAnwesenheiten, abteilung, datum, ea, true, 0.25m, 0, 24, isUmsatz);

            mindestbesetzungFehlend = tagesverlaufAnalyse.bt.GetUnterbesetzteZeiten();   //Gibt keine Standardzeiten wie 9-12 sondern testet genau den Zeitabschnitt
            umsatzNichtSchaffbar = tagesverlaufAnalyse.GetUnterbesetzteZeiten();          //Gibt keine Standardzeiten wie 9-12 sondern testet genau den Zeitabschnitt

            // Both lists are joined, de-duplicated and sorted by start. Runs where one slice stops
            // exactly where the next starts collapse into one interval from the first start to the
            // last stop. Example: 9:00–9:15, 9:15–9:30 and 11:00–11:15 become 9:00–9:30 and
            // 11:00–11:15; a gap of one quarter hour keeps intervals apart.
            unterbesetzteZeiten = new Tools.Lists.SortedSet<StundeStartStop>(mindestbesetzungFehlend.Concat(umsatzNichtSchaffbar).Distinct().OrderBy(x => x.Startzeit).GroupAdjacentBy((x, y) => x.Stopzeit == y.Startzeit).Select(x => new StundeStartStop(x.First().Startzeit, x.Last().Stopzeit)));

            Datum = datum;
            Abteilung = abteilung;
        }


        /// <summary>
        /// Returns the shift pieces for one employee. It returns null when the department has no
        /// revenue share, when there is no opening entry for the date, or when no pool and period
        /// variant yields a candidate with a status. Expects at least one interval, since the
        /// period to cover runs from the first interval's start to the last one's stop, gaps
        /// included.
        /// </summary>
        public static List<ParamHour> GetBesetzungsvorschlag(Tools.Lists.SortedSet<StundeStartStop> unterbesetzteZeiten, DateTime datum, BOAbteilung abteilung, List<BOTraining> erforderlicheQualifikationenOffen, TagesverlaufAnalyse tagesverlaufAnalyse, decimal pausenDauerVorgabe)
        {
            if (abteilung.UmsatzFilialeAnteilFaktor <= 0) return null;   //Ist eine abteilung die immer ergänzend zur gesamten Einteilung eingetragen wird daher mit Umsatzfaktor 0
            BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTag oz = abteilung.Filiale.OeffnungszeitenProxyNeu()[datum].SingleOrEmpty();
            if (oz == null) return null;
            // Candidates include springers and must be active, pass isNslAktiv for the date, have
            // a PlusMinusKorrDatum strictly before the date and a positive IstStundenleistung; the
            // four pools below are all drawn from this list.
            List<BOMitarbeiter> eligibleAbtMA = BOMitarbeiterZusatzabteilung.getAbteilungsMitarbeiterInklSpringer(abteilung, true, springerEinteilenAbInklAnteil).Where(x => x.Aktiv && x.isNslAktiv(datum) && x.PlusMinusKorrDatum < datum && x.IstStundenleistung > 0).ToList();
            List<BOMitarbeiter> haMaAbteilung = eligibleAbtMA.Where(x => x.Standardstatus.Hauptstatus && x.Abteilung == abteilung).ToList();
            List<BOMitarbeiter> haMaFiliale = eligibleAbtMA.Where(x => x.Standardstatus.Hauptstatus).ToList();
            List<BOMitarbeiter> abtMa = eligibleAbtMA.Where(x => x.Abteilung == abteilung).ToList();

            // Pools are tried in this order: main-status employees of the department, main-status
            // employees of the whole candidate list, all employees of the department, and finally
            // everyone. Later pools contain people from earlier ones again.
            List<List<BOMitarbeiter>> bt = new List<List<BOMitarbeiter>>();
            bt.Add(haMaAbteilung);
            bt.Add(haMaFiliale);
            bt.Add(abtMa);
            bt.Add(eligibleAbtMA);

            

            // Gaps between understaffed intervals are covered too, so 9:00–10:00 and 15:00–16:00
            // yield the single period 9:00–16:00.
            StundeStartStop origZeitraum = new StundeStartStop(unterbesetzteZeiten.First().Startzeit, unterbesetzteZeiten.Last().Stopzeit);

            // Opening blocks holding the period's start and stop. Both must be found for the
            // shorten and extend variants below, which use the morning block's opening as room to
            // move earlier and the afternoon block's closing as the upper bound.
            BOOeffnungszeit oz_vormittag = oz.Oeffnungszeiten.FirstOrDefault(x => origZeitraum.Startzeit.IsBetweenIE(x.Startzeit, x.Stopzeit));
            BOOeffnungszeit oz_nachmittag = oz.Oeffnungszeiten.FirstOrDefault(x => origZeitraum.Stopzeit.IsBetweenEI(x.Startzeit, x.Stopzeit));

            List<BOTrainingInFiliale> aufgabenInFiliale = BOTrainingInFiliale.getAufagenInFiliale(Program.Stamm.TrainingsInFilialen.Values, abteilung.Filiale, datum.DayOfWeek).ToList();
            // Branch tasks for this weekday define qualifications still missing. Only those
            // overlapping the period count: start before the period's stop and stop after its
            // start, so 8–10 does not overlap 10–12. When any exist, they replace the list passed
            // in by the caller.
            if (aufgabenInFiliale.Any())
            {
                IEnumerable<BOEinteilungMitarbeiterStunde> eine = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(datum, true, false).Where(x => x.Abteilung.Filiale == abteilung.Filiale);
                List<BOTraining> erforderlicheQualifikationenOffenFiliale = QualifikationsTester.GetMindestbesetzungQualifikationFehlend(defaultZeiteinheit, aufgabenInFiliale, eine, abteilung.Filiale, datum, oz).
                    Where(x => x.Startzeit < origZeitraum.Stopzeit && x.Stopzeit > origZeitraum.Startzeit).Select(x => x.Qualifikation).ToList();
                if (erforderlicheQualifikationenOffenFiliale.Any())
                {
                    erforderlicheQualifikationenOffen = erforderlicheQualifikationenOffenFiliale;
                }
            }

            List<ParamHour> result = null;

            foreach (var eligibleMA in bt)
            {
                // Empty pools are skipped; the first non-null result of any variant is returned at
                // once.
                if (eligibleMA.Any())
                {
                    // First attempt uses the unchanged period with the whole pool.
                    result = GetBesetzungsvorschlag(datum, abteilung, erforderlicheQualifikationenOffen, tagesverlaufAnalyse, pausenDauerVorgabe, oz, origZeitraum, eligibleMA);

                    if (result != null)
                    {
                        return result;
                    }

                    if (oz_vormittag != null && oz_nachmittag != null)
                    {
                        // Shortened variants: employees whose daily maximum lies between 0 and 24
                        // and below the period length are grouped by that maximum, longest first.
                        // Each group is tried on a period cut to its maximum, first anchored at
                        // the start and then at the end. Example: 8–17 (9 h) with a group at 8 h
                        // gives a surplus of 1, so 8–16 and then 9–17, each offered only to that
                        // group.
                        foreach (var maItem in eligibleMA.Where(x => x.MaxStundenJeTag > 0 && x.MaxStundenJeTag < 24 && x.MaxStundenJeTag < origZeitraum.Dauer).GroupBy(x => x.MaxStundenJeTag).OrderByDescending(x => x.Key))
                        {
                            var ueberschuss = origZeitraum.Dauer - maItem.Key;

                            StundeStartStop neuerZeitraumVorher = new StundeStartStop(origZeitraum.Startzeit, origZeitraum.Stopzeit - ueberschuss);
                            result = GetBesetzungsvorschlag(datum, abteilung, erforderlicheQualifikationenOffen, tagesverlaufAnalyse, pausenDauerVorgabe, oz, neuerZeitraumVorher, maItem);

                            if (result != null)
                            {
                                return result;
                            }

                            StundeStartStop neuerZeitraumNachher = new StundeStartStop(origZeitraum.Startzeit + ueberschuss, origZeitraum.Stopzeit);
                            result = GetBesetzungsvorschlag(datum, abteilung, erforderlicheQualifikationenOffen, tagesverlaufAnalyse, pausenDauerVorgabe, oz, neuerZeitraumNachher, maItem);

                            if (result != null)
                            {
                                return result;
                            }
                        }

                        // Lengthened variants: groups of employees whose daily minimum exceeds the
                        // period length, smallest minimum first, so the shortest extension is
                        // tried first.
                        var minStundenJeTag = eligibleMA.Where(x => x.MinStundenJeTag > 0 && x.MinStundenJeTag > origZeitraum.Dauer).GroupBy(x => x.MinStundenJeTag).OrderBy(x => x.Key);
                        // Room between the morning block's opening and the period start; only a
                        // positive value lets the start move earlier.
                        decimal vormittag = origZeitraum.Startzeit - oz_vormittag.Startzeit; //bis zur MIttagspause

                        foreach (var item in minStundenJeTag)
                        {
                            decimal delta = item.Key - origZeitraum.Dauer;
                            if (vormittag > 0)
                            {
                                // Half of the missing hours, rounded to a quarter hour away from
                                // zero. Example: delta 0.75 gives 0.375 → 1.5 quarters → 2 → 0.5
                                // h, so the extension is shared between both ends.
                                decimal verlängernAntiParallel = Math.Round((delta / 2) * 4, MidpointRounding.AwayFromZero) / 4;

                                // Extends earlier by up to half the missing hours, never beyond
                                // the room before the period, and puts the rest at the end. Each
                                // variant is kept only if it does not run past the afternoon
                                // block's closing. Example: period 10–14, minimum 6 h, block opens
                                // at 8: vormittag 2, delta 2, half 1, giving 9–15 here, 8–14 next
                                // and 10–16 last.
                                StundeStartStop neuerZeitraumbevorzugend = GetVerlaengertenZeitraum(origZeitraum, Math.Min(vormittag, verlängernAntiParallel), delta);
                                if (neuerZeitraumbevorzugend.Stopzeit <= oz_nachmittag.Stopzeit)
                                {
                                    result = GetBesetzungsvorschlag(datum, abteilung, erforderlicheQualifikationenOffen, tagesverlaufAnalyse, pausenDauerVorgabe, oz, neuerZeitraumbevorzugend, item);
                                    if (result != null)
                                    {
                                        return result;
                                    }
                                }

                                // Second try moves the start as far back as the room allows and
                                // puts only the remainder at the end.
                                StundeStartStop neuerZeitraumAb = GetVerlaengertenZeitraum(origZeitraum, vormittag, delta);
                                if (neuerZeitraumAb.Stopzeit <= oz_nachmittag.Stopzeit)
                                {
                                    result = GetBesetzungsvorschlag(datum, abteilung, erforderlicheQualifikationenOffen, tagesverlaufAnalyse, pausenDauerVorgabe, oz, neuerZeitraumAb, item);
                                    if (result != null)
                                    {
                                        return result;
                                    }
                                }
                            }

                            // Last try keeps the start and adds all missing hours at the end, so
                            // it is the only one left when there is no room before the period.
                            StundeStartStop neuerZeitraumDanach = new StundeStartStop(origZeitraum.Startzeit, origZeitraum.Stopzeit + delta);
                            if (neuerZeitraumDanach.Stopzeit <= oz_nachmittag.Stopzeit)
                            {
                                result = GetBesetzungsvorschlag(datum, abteilung, erforderlicheQualifikationenOffen, tagesverlaufAnalyse, pausenDauerVorgabe, oz, neuerZeitraumDanach, item);
                                if (result != null)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
            }

            // Every non-null result returns earlier, so reaching this line means null.
            return result;
        }


        /// <summary>
        /// Builds a new interval from the original's values, so the caller's interval keeps its own
        /// start and stop. It moves the start back by the smaller of spaziVorher and verlängernUm
        /// and adds what is left of verlängernUm to the stop. Example: (10–14, 0, 2) gives 10–16,
        /// while (10–14, 3, 2) gives 8–14.
        /// </summary>
        private static StundeStartStop GetVerlaengertenZeitraum(StundeStartStop origZeitraum, decimal spaziVorher, decimal verlängernUm)
        {
            StundeStartStop neuerZeitraum = new StundeStartStop(origZeitraum.Startzeit, origZeitraum.Stopzeit);

            var delta = verlängernUm;

            if (spaziVorher > 0)
            {
                var anfangausdehnen = Math.Min(spaziVorher, verlängernUm);
                neuerZeitraum.Startzeit -= anfangausdehnen;

                delta = verlängernUm - anfangausdehnen;
            }

            if (delta > 0)
            {
                neuerZeitraum.Stopzeit += delta;
            }

            return neuerZeitraum;
        }

        /// <summary>
        /// Tries to assign one employee from mas to zeitraumZuPlanen. It loads their allocations
        /// over an analysis range, derives each employee's break and net hours, drops those already
        /// booked or over a limit, ranks the rest and splits the winner's shift around a break.
        /// Returns null when mas is empty, nobody passes the filter, or no status is found.
        /// </summary>
        private static List<ParamHour> GetBesetzungsvorschlag(DateTime datum, BOAbteilung abteilung, List<BOTraining> erforderlicheQualifikationenOffen, TagesverlaufAnalyse tagesverlaufAnalyse, decimal pausenDauerVorgabe, BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTag oz, StundeStartStop zeitraumZuPlanen, IEnumerable<BOMitarbeiter> mas)
        {
            var pause = oz.MittagspauseSingleOrEmpty;

            // A fixed lunch counts only when it lies strictly inside the period; one starting at
            // the period start or ending at its stop is ignored.
            decimal fixePauseLaengeAnfallend = pause != null && pause.Startzeit > zeitraumZuPlanen.Startzeit && pause.Stopzeit < zeitraumZuPlanen.Stopzeit ? pause.Dauer : 0;

            if (mas.Any())
            {
                Tools.Time.Week woche = datum.GetWeek();
                Tools.Time.Month monat = datum.GetMonth();


                // The analysis range starts the day after the earliest PlusMinusKorrDatum among
                // the candidates and ends at the later of the month's and the week's end.
                DateTime analyseMinDatum = mas.Min(x => x.PlusMinusKorrDatum).AddDays(1);
                DateTime analyseMaxDatum = monat.StopOfMonth > woche.StopOfWeek ? monat.StopOfMonth : woche.StopOfWeek;
                // On Saturdays the range widens to the free-Saturday window of the candidate with
                // the largest SamstageHintereinanderMax, found by sorting ascending and taking the
                // last one, so the Saturday checks below see enough history.
                if (datum.DayOfWeek == DayOfWeek.Saturday)
                {
                    BOMitarbeiter maMitSaLangzeitrecord = mas.Where(x => x.SamstageHintereinanderMax > 0).OrderBy(x => x.SamstageHintereinanderMax).LastOrDefault();
                    if (maMitSaLangzeitrecord != null)
                    {
                        DateTime analysezeitraumStart = FreieSamstage.GetAnalysezeitraumStart(maMitSaLangzeitrecord, datum); //Beim Analysezeitraum wird max einmal der Vorgängergroßmonat hinzugefügt - wichtig für Lookupfilter
                        DateTime analysezeitraumStopp = FreieSamstage.GetAnalysezeitraumStop(maMitSaLangzeitrecord, datum);

                        if (analyseMinDatum > analysezeitraumStart) analyseMinDatum = analysezeitraumStart;
                        if (analyseMaxDatum < analysezeitraumStopp) analyseMaxDatum = analysezeitraumStopp;
                    }
                }

                // Hourly allocations of all candidates over the range form the base. The month,
                // week and date lookups are filtered from it, while aL holds the day-level entries
                // on the date.
                var eLAuswertungGesamterZeitraum = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(analyseMinDatum, analyseMaxDatum, mas);
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLAuswertungGesamterZeitraumMaLookup = eLAuswertungGesamterZeitraum.ToLookup(x => x.Mitarbeiter);
                Program.Stamm.EinteilungMitarbeiterTag.SelectE(analyseMinDatum, analyseMaxDatum, mas);

                var eLAuswertungMonatMaxAlle = eLAuswertungGesamterZeitraum.Where(x => x.Datum.IsBetweenII(monat.StartOfMonth, monat.StopOfMonth));
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLMonatMaLookup = eLAuswertungMonatMaxAlle.ToLookup(x => x.Mitarbeiter);

                var eLAuswertungWocheMaxAlle = eLAuswertungGesamterZeitraum.Where(x => x.Datum.IsBetweenII(woche.StartOfWeek, woche.StopOfWeek));
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLWocheMaLookup = eLAuswertungWocheMaxAlle.ToLookup(x => x.Mitarbeiter);
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLDatum = eLAuswertungWocheMaxAlle.Where(x => x.Datum == datum).ToLookup(x => x.Mitarbeiter);
                ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aL = Program.Stamm.EinteilungMitarbeiterTag.SelectE(datum, mas).ToLookup(x => x.Mitarbeiter);

                // Each employee's break starts from the legal minimum for the gross period length
                // under their employment type. If that minimum is zero, no break is added;
                // otherwise the break is the larger of it and pausenDauerVorgabe, and a fixed
                // lunch inside the period can raise it further. Example: 9 h, legal 0.75, vorgabe
                // 0.5, lunch 1 inside → break 1, net 8 h.
                Dictionary<BOMitarbeiter, decimal> gesetzlicheMindestPausenDauer = mas.ToDictionary(x => x, x => new PauseneinstellungHelper(x.Beschaeftigungstyp).GetErforderlichePausenzeitDauerEinzufuegen(zeitraumZuPlanen.Dauer));
                Dictionary<BOMitarbeiter, decimal> gesetzlichUndVorgegebeneMindestPausenDauer = mas.ToDictionary(x => x, x => gesetzlicheMindestPausenDauer[x] == 0 ? 0 : Math.Max(pausenDauerVorgabe, gesetzlicheMindestPausenDauer[x]));
                Dictionary<BOMitarbeiter, decimal> tatsaechlichePausenDauer = mas.ToDictionary(x => x, x => Math.Max(fixePauseLaengeAnfallend, gesetzlichUndVorgegebeneMindestPausenDauer[x]));
                Dictionary<BOMitarbeiter, decimal> dauerOhnePause = mas.ToDictionary(x => x, x => zeitraumZuPlanen.Dauer - tatsaechlichePausenDauer[x]);
                Dictionary<BOMitarbeiter, Praeferenz> kommeGerneLookup = mas.ToDictionary(x => x, x => x.GetKommeGerneGradFuerSchicht(datum.DayOfWeek, zeitraumZuPlanen, oz.StartMorgens.GetValueOrDefault(), false));
                // Week and month sums count only entries whose status has Leistungszeit set.
                Dictionary<BOMitarbeiter, decimal> arbeitsstundenInDerWoche = mas.ToDictionary(x => x, x => eLWocheMaLookup[x].Where(z => z.Status.Leistungszeit).Sum(z => z.StundenDauer));    //43885 (RoundToDefaultZeiteinheit)
                Dictionary<BOMitarbeiter, decimal> arbeitsstundenImMonat = mas.ToDictionary(x => x, x => eLMonatMaLookup[x].Where(z => z.Status.Leistungszeit).Sum(z => z.StundenDauer));    //43885
                Dictionary<BOMitarbeiter, decimal> stundenstand = mas.ToDictionary(x => x, x => x.GetPlusMinusStunden(datum, false, false)); //Schneller als Lookups


                // Candidates must have no hourly or day entry on the date and a daily minimum not
                // above the gross period. Their daily maximum (0 meaning 24) must cover the net
                // hours, and their preference must not be Ungerne. Month, week and day caps of the
                // employment type (0 meaning no cap) must still fit after adding the net hours.
                // Where plus hours are unwanted, the balance plus net hours must stay at or below
                // zero.
                var zeitmaschinen = mas.Where(m => !eLDatum[m].Any() && !aL[m].Any() && m.MinStundenJeTag <= zeitraumZuPlanen.Dauer &&
                                                       (m.MaxStundenJeTag == 0 ? 24 : m.MaxStundenJeTag) >= dauerOhnePause[m] && kommeGerneLookup[m] != Praeferenz.Ungerne &&
                                                       (m.Beschaeftigungstyp.MaxStundenProMonat == 0 || m.Beschaeftigungstyp.MaxStundenProMonat >= arbeitsstundenImMonat[m] + dauerOhnePause[m]) &&
                                                       (m.Beschaeftigungstyp.MaxStundenProWoche == 0 || m.Beschaeftigungstyp.MaxStundenProWoche >= arbeitsstundenInDerWoche[m] + dauerOhnePause[m]) &&
                                                       (m.Beschaeftigungstyp.MaxStundenProTag == 0 || m.Beschaeftigungstyp.MaxStundenProTag >= dauerOhnePause[m]) &&
                                                       (!m.Beschaeftigungstyp.PlusstundenUnerwuenscht || stundenstand[m] + dauerOhnePause[m] <= 0)).ToList();

                // Further ranking inputs are computed only for employees who passed the filter.
                Dictionary<BOMitarbeiter, int> arbeitstageInDerWoche = zeitmaschinen.ToDictionary(x => x, x => eLWocheMaLookup[x].Where(z => z.Status.Leistungszeit).Select(z => z.Datum).Distinct().Count());    //43885
                Dictionary<BOMitarbeiter, decimal> normalstundenInDerWoche = zeitmaschinen.ToDictionary(x => x, x => x.GetNormalStundenEintragFuerTag(datum).WochenStundenKontrollzahl);    //43885
                Dictionary<BOMitarbeiter, int> erfuellteQualifikationen = zeitmaschinen.ToDictionary(x => x, x => BOTraining.GetQualifikationenVonMitarbeiter(x).Intersect(erforderlicheQualifikationenOffen).Count());
                Dictionary<BOMitarbeiter, int> letzerFreierSamstagMindestensHer = zeitmaschinen.ToDictionary(x => x, x => FreieSamstage.WieVieleWochenIstDerLetzteArbeitsfreieSamstagMindestensHer(x, datum, eLAuswertungGesamterZeitraumMaLookup[x]));
                Dictionary<BOMitarbeiter, int> naechsterFreierSamstagFruehstens = zeitmaschinen.ToDictionary(x => x, x => FreieSamstage.WieVieleWochenBisZumNaechstenArbeitsfreieSamstag(x, datum, eLAuswertungGesamterZeitraumMaLookup[x]));
                Dictionary<BOMitarbeiter, bool> erfuelltMaxTageInFolge = zeitmaschinen.ToDictionary(x => x, x => string.IsNullOrEmpty(FreierTagNachArbeitstagSerie.Einspruch(x, datum, eLAuswertungGesamterZeitraumMaLookup[x])));
                Dictionary<BOMitarbeiter, bool> erfuelltSaNachmittagInFolge = zeitmaschinen.ToDictionary(x => x, x => string.IsNullOrEmpty(NaechsterSamstagFreiWennSamstagsarbeitNach.Einspruch(x, datum, eLAuswertungGesamterZeitraumMaLookup[x])));

                // Picks the single best candidate by criteria in strict order; each boolean sorts
                // true first. The order is: likes the shift, balance below the configured normal
                // weekly hours, fewer work days this week than allowed, no objection from the
                // consecutive-days and Saturday-afternoon rules, Saturday streak within limits,
                // still under weekly normal hours after this shift, own department, more matching
                // qualifications. Ties go to the lowest balance, then the highest preference.
                var mitarbeiterEinzuplanen = zeitmaschinen.OrderByDescending(x => kommeGerneLookup[x] >= Praeferenz.Gerne)
                    .ThenByDescending(x => stundenstand[x] < Program.ConfigServer.NormaleWochenstundenanzahl)
                    .ThenByDescending(x => x.ArbeitstageJeWocheMax > arbeitstageInDerWoche[x])
                    .ThenByDescending(x => erfuelltMaxTageInFolge[x])
                    .ThenByDescending(x => erfuelltSaNachmittagInFolge[x])
                    .ThenByDescending(x => x.SamstageHintereinanderMax == 0 || (x.SamstageHintereinanderMax >= letzerFreierSamstagMindestensHer[x] && !(x.SamstageHintereinanderMax < naechsterFreierSamstagFruehstens[x])))
                    .ThenByDescending(x => normalstundenInDerWoche[x] > arbeitsstundenInDerWoche[x] + dauerOhnePause[x])
                    .ThenByDescending(x => x.Abteilung == abteilung)
                    .ThenByDescending(x => erfuellteQualifikationen[x])
                    .ThenBy(x => stundenstand[x])
                    .ThenByDescending(x => kommeGerneLookup[x]).FirstOrDefault();


                if (mitarbeiterEinzuplanen != null)
                {
                    // Without a status the whole attempt yields null even if other candidates
                    // remain, so the caller moves on to its next variant.
                    BOEinteilungStatus bOEinteilungStatus = GetStatusFuerAutomatik(eLAuswertungGesamterZeitraum, mitarbeiterEinzuplanen);

                    if (bOEinteilungStatus != null)
                    {
                        return GetEinteilungInklPauseWennMoeglich(datum, abteilung, zeitraumZuPlanen.Startzeit, zeitraumZuPlanen.Stopzeit, fixePauseLaengeAnfallend > 0 ? pause : null, tatsaechlichePausenDauer[mitarbeiterEinzuplanen], mitarbeiterEinzuplanen, tagesverlaufAnalyse, bOEinteilungStatus);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the employee's standard status when it is a main status. Otherwise it takes the
        /// main status that occurs most often among all candidates' entries in the range, not only
        /// this employee's. OrderBy is stable and LastOrDefault is used, so on equal counts the
        /// group whose first entry comes latest wins. Without any main-status entries the result is
        /// null.
        /// </summary>
        private static BOEinteilungStatus GetStatusFuerAutomatik(IEnumerable<BOEinteilungMitarbeiterStunde> eLAuswertungGesamterZeitraum, BOMitarbeiter mitarbeiterEinzuplanen)
        {
            var bOEinteilungStatus = mitarbeiterEinzuplanen.Standardstatus;
            if (!bOEinteilungStatus.Hauptstatus)
            {
                bOEinteilungStatus = eLAuswertungGesamterZeitraum
                                                      .Where(x => x.Status.Hauptstatus) //Immer leer wenn x.Mitarbeiter.Standardstatus.Hauptstatus
                                                      .GroupBy(x => x.Status) //Gibt es in dem Zeitraum wo Mitarbeiter arbeitet einen besonders häufigen Status
                                                      .OrderBy(x => x.Count())
                                                      .LastOrDefault()?.Key;
            }
            return bOEinteilungStatus;
        }

        /// <summary>
        /// Turns a shift into one or two ParamHour pieces. It splits around the fixed lunch when
        /// one is given and lasts at least the required break, else around a computed break, and
        /// keeps one piece when no break is needed or none fits. The caller passes the larger of
        /// lunch and required break, so the first case holds only when the lunch is the longest
        /// requirement.
        /// </summary>
        private static List<ParamHour> GetEinteilungInklPauseWennMoeglich(DateTime datum, BOAbteilung abteilung, decimal start, decimal stop, StundeStartStop fixeMittagspause_NurWennInnerhalbZeitraum, decimal dauerMindestpause, BOMitarbeiter mitarbeiter, TagesverlaufAnalyse tagesverlaufAnalyse, BOEinteilungStatus bOEinteilungStatus)
        {
            if (fixeMittagspause_NurWennInnerhalbZeitraum != null && fixeMittagspause_NurWennInnerhalbZeitraum.Dauer >= dauerMindestpause)
            {
                return new List<ParamHour> { new ParamHour(datum, mitarbeiter, start, fixeMittagspause_NurWennInnerhalbZeitraum.Startzeit) { Department = abteilung, Status = bOEinteilungStatus }, new ParamHour(datum, mitarbeiter, fixeMittagspause_NurWennInnerhalbZeitraum.Stopzeit, stop) { Department = abteilung, Status = bOEinteilungStatus } };
            }
            else if (dauerMindestpause > 0)
            {
                // Hours after start by which the break must begin, from the employment type's
                // first break threshold or the default.
                decimal pauseNachStundenSpaetestens = new PauseneinstellungHelper(mitarbeiter.Beschaeftigungstyp).PausenGrenzen.FirstOrDefault()?.AbStunden ?? pauseNachStundenSpaetestensDefault;
                // Latest break start: that many hours after start, but no later than leaves the
                // break plus a one-hour gap before stop.
                decimal moeglichesEndePausenSpaetestens = start + pauseNachStundenSpaetestens;

                if (moeglichesEndePausenSpaetestens > stop - abstandPauseZuTagStartUndStopStundenMin - dauerMindestpause)
                {
                    moeglichesEndePausenSpaetestens = stop - abstandPauseZuTagStartUndStopStundenMin - dauerMindestpause;
                }

                // Earliest break start: work after the break may not exceed the same threshold,
                // and the break may not begin within one hour of start. Example: 8–17, break 0.5,
                // threshold 6: latest min(14, 15.5) = 14, earliest max(10.5, 9) = 10.5, so the
                // break may begin between 10.5 and 14.
                decimal moeglichesAnfangPausenStressigst = stop - pauseNachStundenSpaetestens - dauerMindestpause;
                if (moeglichesAnfangPausenStressigst < start + abstandPauseZuTagStartUndStopStundenMin)
                {
                    moeglichesAnfangPausenStressigst = start + abstandPauseZuTagStartUndStopStundenMin;
                }

                if (moeglichesAnfangPausenStressigst == moeglichesEndePausenSpaetestens) //Wenn die Mittagspause zu dieser Arbeitszeit nicht machbar ist, muss diese sowie so verkürzt werden.
                {
                    return new List<ParamHour> { new ParamHour(datum, mitarbeiter, start, moeglichesAnfangPausenStressigst) { Department = abteilung, Status = bOEinteilungStatus }, new ParamHour(datum, mitarbeiter, moeglichesAnfangPausenStressigst + dauerMindestpause, stop) { Department = abteilung, Status = bOEinteilungStatus } };
                }
                else if (moeglichesAnfangPausenStressigst < moeglichesEndePausenSpaetestens) //Pausenerfordernis ist hier so niedrig das die Pause an einem passenden Zeitpunkt ist.
                {
                    // Both analyses map each time in the break window to a value; lower values
                    // mark times where the shortfall is smallest.
                    var UmsatzMinusB = tagesverlaufAnalyse.bt.GetMindestzeitMinusBesetzungAuswertung(moeglichesAnfangPausenStressigst, moeglichesEndePausenSpaetestens);    //43885
                    var zeitMitGeringsterUnterbesetzung = UmsatzMinusB.GroupBy(x => x.Value).OrderBy(x => x.Key).First().ToList();
                    var groessteUnterbesetzung = UmsatzMinusB.Max(x => x.Value);
                    var achtelHoechste = tagesverlaufAnalyse.GetUmsatzzielMinusMachbarAuswertung(moeglichesAnfangPausenStressigst, moeglichesEndePausenSpaetestens);    //43885
                    var achtelHöchsteLax = achtelHoechste.Where(x => UmsatzMinusB[x.Key] <= groessteUnterbesetzung).GroupBy(x => x.Value).OrderBy(x => x.Key).FirstOrDefault()?.ToList() ?? new List<KeyValuePair<decimal, decimal>>();
                    // The first key of the lowest revenue-target-minus-feasible group is used. The
                    // first key of the lowest minimum-staffing group serves only when the revenue
                    // view returns nothing for the window.
                    var beginnPausenzeitraumRichtig = (achtelHöchsteLax.Any() ? achtelHöchsteLax.First().Key : zeitMitGeringsterUnterbesetzung.First().Key);
                    return new List<ParamHour> { new ParamHour(datum, mitarbeiter, start, beginnPausenzeitraumRichtig) { Department = abteilung, Status = bOEinteilungStatus }, new ParamHour(datum, mitarbeiter, beginnPausenzeitraumRichtig + dauerMindestpause, stop) { Department = abteilung, Status = bOEinteilungStatus } };
                }
            }

            // Reached when no break is needed or the earliest break start lies after the latest.
            // Example: 8–10 with break 0.5 gives latest 8.5 and earliest 9, so the shift stays in
            // one piece.
            return new List<ParamHour> { new ParamHour(datum, mitarbeiter, start, stop) { Department = abteilung, Status = bOEinteilungStatus } };
        }
    }
}
