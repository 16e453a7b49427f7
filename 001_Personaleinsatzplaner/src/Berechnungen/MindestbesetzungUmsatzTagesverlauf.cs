/*
 * Builds a department's minimum-staffing timeline for each day and totals it over a date range.
 * Each day's opening periods are cut into consecutive segments. A segment is either tied to the
 * staffing-profile unit that overlaps it or has no unit, and it takes its required head count and
 * revenue share from that unit and the department minimum. The day object keeps cached sums of
 * open time and of head count times length. The range object, a dictionary keyed by date, adds
 * these sums up and spreads them per week. Segment and day values are computed on first read and
 * then kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Personaleinsatzplaner.BOAbteilung.BesetzungsprofilGrouper;
using static Personaleinsatzplaner.BOOeffnungszeitRegel.OeffnungszeitGrouper;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// Keys are every day from start to stop inclusive, with one timeline for each.
    /// </summary>
    public class MindestbesetzungZeitraum : Dictionary<DateTime, MindestbesetzungUmsatzTagesverlauf>
    {
        public MindestbesetzungZeitraum(BOAbteilung a, Tools.Time.Week week) : this(a, week.StartOfWeek, week.StopOfWeek)
        {

        }

        /// <summary>
        /// Weeks between the earliest and latest key, counted inclusively: Monday to Sunday gives
        /// (6 + 1) / 7 = 1, while a 10-day span gives 10/7 and throws. With no keys, Max fails on
        /// the empty sequence.
        /// </summary>
        private decimal Wochen
        {
            get
            {
                var ret = ((Keys.Max() - Keys.Min()).Days + 1) / new Decimal(7);
                if (ret % Decimal.One != Decimal.Zero) throw new InvalidOperationException("Sollten nur aufgerufen werden, wenn ganze Wochen ausgewertet werden.");
                return ret;
            }
        }

        private decimal MindestStunden => Values.Sum(x => x.MindestStunden);

        public decimal Dauer => Values.Sum(x => x.Dauer);
        /// <summary>
        /// Average required staff across the range, as person-hours divided by open time, or 0 when
        /// no day has open time.
        /// </summary>
        public decimal MindestStundenAvg => Dauer != decimal.Zero ? MindestStunden / Dauer : decimal.Zero;



        /// <summary>
        /// Goes through Wochen, so it throws unless the range covers whole weeks.
        /// </summary>
        public decimal MindestStundenProWocheAvg => MindestStunden / Wochen;
        public decimal DauerProWocheAvg => Wochen != decimal.Zero ? Dauer / Wochen : decimal.Zero;

        /// <summary>
        /// Opening hours and the profile grouper are loaded once and shared by all days. If stop is
        /// before start, no day is added.
        /// </summary>
        public MindestbesetzungZeitraum(BOAbteilung a, DateTime start, DateTime stop)            
        {            
            var alleOeffnungszeiten = a.Filiale.OeffnungszeitenProxyNeu();
            var alleBesetzungsprofile = new BOAbteilung.BesetzungsprofilGrouper(a);

            for (var tag = start; tag <= stop; tag = tag.AddDays(1))
            {
                Add(tag, new MindestbesetzungUmsatzTagesverlauf(a, tag, alleOeffnungszeiten, alleBesetzungsprofile[tag]));
            }
        }

       
        
    }
    public class MindestbesetzungUmsatzTagesverlauf
    {
        public List<MindestbesetzungEinheit> Verlauf { get; private set; }

        public BOAbteilung Abteilung { get; private set; }

        public DateTime Tag { get; private set; }

        public List<Besetzungsprofileinheit> Besetzungsprofileinheiteiten { get; private set; }
        public Besetzungsprofil Besetzungsprofil { get; private set; }

        /// <summary>
        /// Finds the segment whose Startzeit and Stopzeit bracket the time via IsBetweenIE. Outside
        /// every segment, that is outside opening hours, it returns 0, and isOpen returns false.
        /// </summary>
        public int getMindestBesetzungFuerUhrzeit(decimal _uhrzeit) => Verlauf.FirstOrDefault(x => _uhrzeit.IsBetweenIE(x.Startzeit, x.Stopzeit))?.Mindestbesetzung ?? 0;
        public bool isOpen(decimal _uhrzeit) => Verlauf.FirstOrDefault(x => _uhrzeit.IsBetweenIE(x.Startzeit, x.Stopzeit))?.Geoeffnet ?? false;

        /// <summary>
        /// One-day form: loads the store's opening hours and the weekday's profile units sorted by
        /// Startzeit, the order the segment walk in the main constructor consumes them in.
        /// </summary>
        public MindestbesetzungUmsatzTagesverlauf(BOAbteilung a, DateTime d) : this(a, d, a.Filiale.OeffnungszeitenProxyNeu(), a.GetBesetzungsprofil(d.DayOfWeek).GetSubEinheiten(Program.Stamm).OrderBy(x => x.Startzeit).ToList())
        {
                       
        }

        public MindestbesetzungUmsatzTagesverlauf(BOAbteilung a, DateTime d, OGMain oeffnungszeiten, List<Besetzungsprofileinheit> Besetzungsprofileinheiteiten)
        {
            Abteilung = a;
            Tag = d;

            // Only opening periods with positive length become segments, taken in start order.
            var umsatzZeitraumVerlauf = oeffnungszeiten[d].SingleOrEmpty().Oeffnungszeiten.Where(x => x.Duration > 0).OrderBy(x => x.Startzeit).ToList();

            Verlauf = new List<MindestbesetzungEinheit>();

            foreach (var oeffnungszeit in umsatzZeitraumVerlauf)
            {
                // Only units overlapping this opening period are considered, and they are consumed
                // from the front as the cursor moves.
                var _besetzungsprofileinheiteiten = Besetzungsprofileinheiteiten.Where(x => x.Startzeit < oeffnungszeit.Stopzeit && x.Stopzeit > oeffnungszeit.Startzeit).ToList();
                var startzeit = oeffnungszeit.Startzeit;
                // Example walk: opening 8–20 with units 6–10 and 12–14 gives segments 8–10 (first
                // unit, clipped at opening start), 10–12 (gap, no unit), 12–14 (second unit) and
                // 14–20 (no unit). Each pass either moves startzeit to a segment end or removes a
                // unit, so the loop ends.
                while (startzeit < oeffnungszeit.Stopzeit)
                {
                    var profileinheit = _besetzungsprofileinheiteiten.FirstOrDefault();
                    
                    //es gibt ein Besetzungsprofil
                    if (profileinheit != null)
                    {
                        //gibt es eine Lücke zwischen der Öffnungszeit und der Startzeit des Besetzungsprofils
                        if (profileinheit.Startzeit > startzeit)
                        {
                            //addiere eine Zeile bis zum Start des Besetzungsprofils
                            Verlauf.Add(new MindestbesetzungEinheit(startzeit, profileinheit.Startzeit, true, this, null));
                            //starte weiter beim Start des Besetzungsprofils
                            startzeit = profileinheit.Startzeit;
                        }
                        else
                        {
                            //wenn das Besetzungsprofil weniger lang ist, als die Öffnungszeit bis zu seinem Ende machen
                            //wenn die Öffnungszeit kürzer ist, bis zum Ende der Öffnungszeit.
                            var stopzeit = profileinheit.Stopzeit > oeffnungszeit.Stopzeit ? oeffnungszeit.Stopzeit : profileinheit.Stopzeit;
                            // A unit that starts before the cursor is clipped to begin at the
                            // cursor, and its end is capped at the end of the opening period.
                            var mbe = new MindestbesetzungEinheit(startzeit, stopzeit, true, this, profileinheit);
                            //add eine Besetzungszeile bis zu dem ermittelten Stopzeitpunkt
                            Verlauf.Add(mbe);
                            //setze die Startzeit neu bis zum Stopzeitpunkt
                            startzeit = stopzeit;
                            //entferne die Bestzungsprofileinheit aus der schone benutzten Liste
                            _besetzungsprofileinheiteiten.RemoveAt(0);
                        }
                    }
                    //es ist kein Besetzungsprofil vorhanden, aber geöffnet
                    else
                    {
                        //füge eine Zeile bis zum Ende der Öffnungszeit an
                        Verlauf.Add(new MindestbesetzungEinheit(startzeit, oeffnungszeit.Stopzeit, true, this, null));
                        //hole die Startzeit auf den Stopzeitpunkt
                        startzeit = oeffnungszeit.Stopzeit;
                    }                   
                }
            }
        }



        /// <summary>
        /// Cached person-hours, the sum of segment length times required staff. For example, 8–10
        /// at 2 plus 10–12 at 1 gives 4 + 2 = 6.
        /// </summary>
        private decimal? mindestStunden;
        public decimal MindestStunden
        {
            get
            {
                // Computed on first read only, so segments added to Verlauf later are not counted.
                if (!mindestStunden.HasValue)
                {
                    mindestStunden = Verlauf.Sum(x => x.Dauer * x.Mindestbesetzung);
                }

                return mindestStunden.Value;
            }
        }
        private decimal? dauer;


        public decimal Dauer
        {
            get
            {
                if (!dauer.HasValue)
                {
                    // Total open time of the day, cached the same way, for example 4 for the two
                    // segments above.
                    dauer = Verlauf.Sum(x => x.Dauer);
                }

                return dauer.Value;
            }
        }
        /// <summary>
        /// Average staff level: with the example above 6 / 4 = 1.5, and 0 for a day without open
        /// time.
        /// </summary>
        public decimal DurchschnittlicheMindestBesetzung => Dauer != decimal.Zero ? MindestStunden / Dauer : decimal.Zero;
    }
    /// <summary>
    /// One time slice of a day, linked to the profile unit it was cut from or to none for gaps.
    /// </summary>
    public class MindestbesetzungEinheit
    {
        public MindestbesetzungUmsatzTagesverlauf Parent { get; private set; }
        public Besetzungsprofileinheit BesetzungsprofilEinheit { get; private set; }
        public decimal Startzeit { get; private set; }
        public decimal Stopzeit { get; private set; }
        public bool Geoeffnet { get; set; }

        private int? mindestbesetzung;
        public int Mindestbesetzung
        {
            get
            {

                // Required staff is 0 when closed, the department minimum when no profile unit
                // applies, and otherwise the larger of the unit's value and the department minimum
                // (unit 1, department 2 gives 2). The result is fixed on first read, so changing
                // Geoeffnet afterwards does not alter it.
                if (!mindestbesetzung.HasValue)
                {
                    if (!Geoeffnet)
                    {
                        mindestbesetzung = 0;
                    }
                    else
                    {
                        if (this.BesetzungsprofilEinheit == null)
                        {
                            mindestbesetzung = Parent.Abteilung.Minimalbesetzung;
                        }
                        else
                        {
                            if (Parent.Abteilung.Minimalbesetzung > this.BesetzungsprofilEinheit.Mindestbesetzung)
                            {
                                mindestbesetzung = Parent.Abteilung.Minimalbesetzung;
                            }
                            else
                            {
                                mindestbesetzung = BesetzungsprofilEinheit.Mindestbesetzung;
                            }
                        }
                    }
                    

                }

                return mindestbesetzung.Value;
            }
        }

        /// <summary>
        /// Flags a profile value that is set above 0 but below the department minimum, which
        /// Mindestbesetzung then replaces with the minimum. A value of 0 is not flagged.
        /// </summary>
        public bool CheckMindestbesetzungZuKlein => BesetzungsprofilEinheit != null && BesetzungsprofilEinheit.Mindestbesetzung > 0 && BesetzungsprofilEinheit.Mindestbesetzung < Parent.Abteilung.Minimalbesetzung;

            private decimal? umsatzanteil;
        public decimal Umsatzanteil
        {
            get
            {
                if (!umsatzanteil.HasValue)
                {
                    // Closed segments and gap segments without a profile unit carry no revenue
                    // share.
                    if (!Geoeffnet) umsatzanteil = 0;
                    else
                    {
                        if (this.BesetzungsprofilEinheit == null)
                        {
                            umsatzanteil = 0;
                        }
                        else
                        {
                            // Takes the part of the unit's revenue share matching the part of the
                            // unit this segment covers. A segment of length 2 from a unit with
                            // Dauer 4 and share 0.2 gives 0.1.
                            umsatzanteil = ((this.Dauer / this.BesetzungsprofilEinheit.Dauer) * this.BesetzungsprofilEinheit.Umsatzanteil);
                        }
                    }                    
                }

                return umsatzanteil.Value;
            }
        }

        public MindestbesetzungEinheit(decimal start, decimal stop, bool geoeffnet, MindestbesetzungUmsatzTagesverlauf parent, Besetzungsprofileinheit besetzungsprofileinheit) { Startzeit = start; Stopzeit = stop; Geoeffnet = geoeffnet; Parent = parent; BesetzungsprofilEinheit = besetzungsprofileinheit; }

        private decimal? dauer;
        public decimal Dauer
        {
            get
            {
                if (!dauer.HasValue)
                {
                    // Length in the same units as Startzeit and Stopzeit, cached after the first
                    // read.
                    dauer = Stopzeit - Startzeit;
                }

                return dauer.Value;
            }
        }
    }

 
}
