/*
 * Plans automatic breaks from hourly staff assignments. ParamVorschlaege derives break parameters
 * (a break length plus a time window) from gaps that already exist in the data. The constructor
 * takes one such parameter set and plans each day separately, giving one break slot to each
 * qualifying employee. It picks the slot where staffing is highest after subtracting breaks
 * already placed, checking the department first, then the branch, then the whole day. The chosen
 * slots are then redistributed within each department, and the results collect in Ergebnis.
 */
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class AutoPausenplanung
    {
        public static List<AutoPausenPlanungParam> ParamVorschlaege(IEnumerable<BOEinteilungMitarbeiterStunde> eL)
        {
            var result = new List<AutoPausenPlanungParam>();

            // For each employee and day, touching hours form blocks, and only days with exactly
            // two blocks count, the gap between them being the break. Gaps are grouped by length,
            // and only lengths seen at least twice are kept, up to three, the most frequent first.
            var gesamt = 
                eL
                .GroupBy(x => new {
                    Datum = x.Datum,
                    Mitarbeiter = x.Mitarbeiter
                })
                
                // Hier ist jede Gruppe ein Tag + Mitarbeiter
                .Select(s => s
                .OrderBy(x => x.Startzeit)
                .GroupAdjacentBy((x, y) => x.Stopzeit == y.Startzeit))
                .Where(x => x.Count() == 2)
                .Select(x => new
                {
                    PauseStart = x.ElementAt(0).Last().Stopzeit,
                    PauseStop = x.ElementAt(1).First().Startzeit,
                    Dauer = x.ElementAt(1).First().Startzeit - x.ElementAt(0).Last().Stopzeit,
                    Abteilung = x.First().First().Abteilung,
                    Datum = x.First().First().Datum,
                })
                .GroupBy(x => x.Dauer)
                .Where(x => x.Count() >= 2)
                .OrderByDescending(x => x.Count())
                .Take(3)
                ;

            foreach( var gruppe in gesamt)
            {
                // Within one break length, gaps of the same date and department merge into a
                // window running from the earliest start to the latest stop. Windows that occur
                // for at least two date/department pairs are kept, up to three.
                foreach(var gruppe2 in gruppe
                .GroupBy(x => new {
                    Datum = x.Datum,
                    Abteilung = x.Abteilung
                    })
                .Select(x => new
                {
                    Start = x.Min(y => y.PauseStart),
                    Stop = x.Max(y => y.PauseStop)
                })
                .GroupBy(x => new { Start = x.Start, Stop = x.Stop })
                .Where(x => x.Count() >= 2)
                .OrderByDescending(x => x.Count())
                .Take(3))
                {
                    // The window must fit two breaks: 12 to 14 with a 1-hour break passes (2 >=
                    // 2), but 12 to 13.5 does not. Each length yields at most three suggestions,
                    // so there are at most nine in total.
                    if(gruppe2.Key.Stop - gruppe2.Key.Start >= gruppe.Key * 2)
                    {
                        result.Add(new AutoPausenPlanungParam()
                        {
                            Pausendauer = gruppe.Key,
                            StartWochentagNormal = gruppe2.Key.Start,
                            StopWochentagNormal = gruppe2.Key.Stop
                        });
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Holds one ParamHour for each planned employee on each day, appended day by day in
        /// grouping order.
        /// </summary>
        public List<ParamHour> Ergebnis { get; private set; }

        
        /// <summary>
        /// All work is done here, and the same param is applied unchanged to every day.
        /// </summary>
        public AutoPausenplanung(IEnumerable<BOEinteilungMitarbeiterStunde> eL, AutoPausenPlanungParam param)
        {
            Ergebnis = new List<ParamHour>();
            foreach (var tag in eL.GroupBy(x => x.Datum))
            {
                // Days are planned independently, so breaks placed on one day never affect
                // another.
                Ergebnis.AddRange(calcTagEbene(tag.ToList(), tag.Key, param));
            }
        }

        /// <summary>
        /// Plans only for employees with a single uninterrupted block that starts before the window
        /// and ends after it and that PausenpruefungEinteilungen reports as still missing break
        /// time. If nobody qualifies, the result is empty.
        /// </summary>
        static List<ParamHour> calcTagEbene(List<BOEinteilungMitarbeiterStunde> ganzerTag, DateTime date, AutoPausenPlanungParam param)
        {

            // Produkt der Planung: Liste von ParamHours
            var ausgabe = new List<ParamHour>();

            // Einteilungen gruppiert nach Mitarbeiter
            var relevantMitarbeiter =
                ganzerTag.GroupBy(x => x.Mitarbeiter)
                .Select(s => new {
                    Mitarbeiter = s.Key,
                    Bloecke = s.OrderBy(x => x.Startzeit)
                        .GroupAdjacentBy((x, y) => {
                            // Hours join a block only when they touch, stay in the same department
                            // and, if the parameter asks for it, share a status. Any other
                            // boundary starts a new block, which later excludes the employee.
                            if (x.Stopzeit == y.Startzeit)
                            {
                                // Start/Stop ist ident
                                if (param.UeberspringeWennStatusseUneinheitlich && x.Status != y.Status)
                                {
                                    return false;
                                }

                                // Unabhängig, ob wir Ditis oder
                                // Abteilungen suchen, der Block
                                // muss in der Abteilung bleiben
                                return x.Abteilung == y.Abteilung;
                            }

                            return false;
                        })
                })
                .Where(x => x.Bloecke.Count() == 1) // Ignoriere komplexe Planungen (bereits ausgefüllte Pausenzeiten)
                .Where ( x =>
                    
                    x.Bloecke.First().First().Startzeit < param.StartWochentagNormal
                    && x.Bloecke.First().Last().Stopzeit > param.StopWochentagNormal
                    && new PausenpruefungEinteilungen(
                                x.Bloecke.First().ToList(), x.Mitarbeiter.Beschaeftigungstyp, date).
                    FehlendePausenzeit > 0
                )
                .ToList()
                // Sortiere die MA nach Beginn und Ende des Blocks
                // Das ist arbiträr, aber wir brauchen irgendwo einen Anfang
                .OrderBy(x => x.Bloecke.First().First().Startzeit)
                .ThenBy(x => x.Bloecke.Last().Last().Stopzeit)
                .ThenByDescending(x => x.Mitarbeiter.AbteilungsRolle)
                .ToList()
                ;

            // Erstelle die möglichen Pausenslots im Zeitbereich
            var pausenSlots = Enumerable.Range(0, (int)((param.StopWochentagNormal - param.StartWochentagNormal)*60/Math.Round(param.Pausendauer*60, 0, MidpointRounding.AwayFromZero))).Select((x, i) => new
            {
                    Startzeit = Math.Round(param.StartWochentagNormal+i*param.Pausendauer, 2, MidpointRounding.AwayFromZero),
                    Stopzeit = Math.Round(param.StartWochentagNormal + i * param.Pausendauer + param.Pausendauer, 2, MidpointRounding.AwayFromZero),
            }).ToList();

            // Slots split the window into break-length pieces, truncated: 12 to 14 with 0.5 gives
            // 120/30 = 4 slots (12–12.5, 12.5–13, 13–13.5, 13.5–14). Employees choose in the sort
            // order above, so earlier choices lower the score of those slots for later employees.
            foreach (var m in relevantMitarbeiter)
            {
                // A slot's score is the department's working-time staffing at slot start, as given
                // by BesetzungTester, minus breaks already placed there in that department. Only
                // slots with the top score survive.
                var btAbt = new BesetzungTester(0.01M, ganzerTag.Where(x => x.Status.Leistungszeit && x.Abteilung == m.Bloecke.First().First().Abteilung));
                // Finde die beste Abteilungsbesetzung nach vorne und hinten
                var bestAbt = pausenSlots
                    .GroupBy(x => btAbt.GetRealbesetzung(x.Startzeit) - ausgabe.Where(y => y.HourStart == x.Startzeit && y.Department == m.Bloecke.First().First().Abteilung).Count())
                    .OrderByDescending(x => x.Key)
                    .First()
                    ;

                var btFil = new BesetzungTester(0.01M, ganzerTag.Where(x => x.Status.Leistungszeit && x.Abteilung.Filiale == m.Bloecke.First().First().Abteilung.Filiale));
                // Ties among the surviving slots are broken by the same score over the whole
                // branch.
                var bestFil = bestAbt
                    .GroupBy(x => btFil.GetRealbesetzung(x.Startzeit) - ausgabe.Where(y => y.HourStart == x.Startzeit && y.Department.Filiale == m.Bloecke.First().First().Abteilung.Filiale).Count())
                    .OrderByDescending(x => x.Key)
                    .First()
                    ;

                

                var btDate = new BesetzungTester(0.01M, ganzerTag.Where(x => x.Status.Leistungszeit));
                // A final tie-break uses all departments of the day. GroupBy keeps source order,
                // so among equal scores the earliest slot wins.
                var bestDate = bestFil
                    .GroupBy(x => btDate.GetRealbesetzung(x.Startzeit) - ausgabe.Where(y => y.HourStart == x.Startzeit).Count())
                    .OrderByDescending(x => x.Key)
                    .First()
                    ;

                // Kandidat ist eine Zeile aus dem Durchgang, die am besten passt
                var candidate = bestDate
                    .First()
                    ;

                // The department is stored so that the redistribution below can match slots back
                // to employees.
                ausgabe.Add(new ParamHour(date, m.Mitarbeiter, candidate.Startzeit, candidate.Stopzeit) { 
                    Department = m.Bloecke.First().First().Abteilung 
                });
            }


            // Endliste ist nun in der selben Reihenfolge wie ausgabe,
            // aber jeweils auf den Zielmitarbeiter umgesetzt
            var endresult = new List<ParamHour>();

            // Every qualifying employee added exactly one slot for their department, so First
            // always finds one. Taking the earliest remaining slot gives the earliest break to the
            // employee who starts earliest, with ties settled by end time and then role.
            foreach (var m in relevantMitarbeiter)
            {
                var cpy = ausgabe.OrderBy(x => x.HourStart).Where(x => x.Department == m.Bloecke.First().First().Abteilung).First();
                // Removing the slot stops a second employee of the same department from receiving
                // it.
                ausgabe.Remove(cpy);
                // The same object is moved: its slot and department stay, and only the employee
                // changes.
                cpy.Employee = m.Mitarbeiter;
                endresult.Add(cpy);
            }

            return endresult;
        }

        /// <summary>
        /// Fixed suggestions: a one-hour or a half-hour break between 12 and 14, both of which pass
        /// the two-break fit rule that ParamVorschlaege applies.
        /// </summary>
        public static List<AutoPausenPlanungParam> DefaultParamVorschlaege = new List<AutoPausenPlanungParam>() {
            new AutoPausenPlanungParam()
            {
                Pausendauer = 1,
                StartWochentagNormal = 12,
                StopWochentagNormal = 14
            },
            new AutoPausenPlanungParam()
            {
                Pausendauer = 0.5M,
                StartWochentagNormal = 12,
                StopWochentagNormal = 14
            }
        };
    }
}
