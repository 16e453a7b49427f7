/*
 * Compares, per time slot of one day, the Umsatz profile with the staffing profile that the
 * counted allocations reach, for either one department or a whole branch. Each constructor records
 * whether the date is a holiday in the branch's region, filters the allocations through InitBasics
 * and builds a BesetzungTester on the filtered list. Only when ShowTagesUmsatzverlauf is set does
 * it also fill the profile dictionaries. GetUnterbesetzteZeiten and
 * GetUmsatzzielMinusMachbarAuswertung read tagesUmsatzProfil and tagesLeistungsProfilIst_max and
 * return empty results when either is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen.BedarfsorientiertePlanung
{
    public class TagesverlaufAnalyse
    {
        /// <summary>
        /// Length of one slot, set by InitBasics; a slot starting at key k ends at k plus this
        /// value.
        /// </summary>
        public decimal SpalteEinteilungZeitspanneDec { get; private set; }

        /// <summary>
        /// alle Zeitpunkte, bei der die Personenbesetzung unter Umsatzprofil ist, als Liste
        /// </summary>
        public List<Parameter.StundeStartStop> GetUnterbesetzteZeiten()
        {
            // A slot is reported when its Ist_max value is below its Umsatz value; e.g. with a
            // span of 0.25, key 9.5, Umsatz 3 and Ist_max 2 give the slot 9.5 to 9.75. Every
            // Umsatz key must exist in Ist_max, because the dictionary indexer throws on a missing
            // key.
            var l = new List<Parameter.StundeStartStop>();
            if (tagesLeistungsProfilIst_max != null && tagesUmsatzProfil != null)
                foreach (var t in tagesUmsatzProfil)
                    if (tagesLeistungsProfilIst_max[t.Key] < t.Value)
                        l.Add(new Parameter.StundeStartStop(t.Key, t.Key + SpalteEinteilungZeitspanneDec));
            return l;
        }

        /// <summary>
        /// zeitanteiliges profil wo zu viel/zu wenig unerbracht ist
        /// </summary>
        public Dictionary<decimal, decimal> GetUmsatzzielMinusMachbarAuswertung(decimal start, decimal stop)
        {
            // Only keys from start inclusive to stop exclusive are taken. A positive value means
            // the Umsatz profile asks for more than is reached (5 minus 3 gives 2), and a negative
            // one means surplus. A key missing from Ist_max throws, as in GetUnterbesetzteZeiten.
            var m = new Dictionary<decimal, decimal>();
            if (tagesLeistungsProfilIst_max != null && tagesUmsatzProfil != null)
                foreach (var t in tagesUmsatzProfil.Where(tup => tup.Key >= start && tup.Key < stop).OrderBy(x => x.Key))
                    m.Add(t.Key, t.Value - tagesLeistungsProfilIst_max[t.Key]);

            return m;
        }

        /// <summary>
        /// Filled only when ShowTagesUmsatzverlauf is set; the department constructor also leaves
        /// both Leistung profiles null when ea is null.
        /// </summary>
        public Dictionary<decimal, decimal> tagesUmsatzProfil;
        public Dictionary<decimal, decimal> tagesLeistungsProfilIst_max;
        public Dictionary<decimal, decimal> tagesLeistungsProfilSoll_min;
        public BesetzungTester bt;
        public bool isFeiertag;
        /// <summary>
        /// The filtered allocations from InitBasics, which are the set handed to BesetzungTester.
        /// </summary>
        private IEnumerable<BOEinteilungMitarbeiterStunde> aL;

        /// <summary>
        /// alle anrechenbaren Personen vorfiltern, auf denen aufgebaut wird
        /// </summary>
        public static IEnumerable<BOEinteilungMitarbeiterStunde> FilterTagesverlaufRelevanteEinteilungen(IEnumerable<BOEinteilungMitarbeiterStunde> pAnwesenheiten, bool mindestbesetzungAufHauptstatusBeschraenken)
        {
            // Keeps only entries whose hours are counted and, with the flag set, only main-status
            // entries; ToList materializes the result so the filter runs once.
            return pAnwesenheiten.Where(x => x.Status.StundenWerdenAngerechnet && (!mindestbesetzungAufHauptstatusBeschraenken || x.Status.Hauptstatus)).ToList();
        }

        public void InitBasics(IEnumerable<BOEinteilungMitarbeiterStunde> pAnwesenheiten, decimal SpalteEinteilungZeitspanneDec, bool mindestbesetzungAufHauptstatusBeschraenken)
        {
            // Must run before BesetzungTester is built, since both the slot span and aL feed into
            // it.
            this.SpalteEinteilungZeitspanneDec = SpalteEinteilungZeitspanneDec;

            aL = FilterTagesverlaufRelevanteEinteilungen(pAnwesenheiten, mindestbesetzungAufHauptstatusBeschraenken);
        }

        public TagesverlaufAnalyse(IEnumerable<BOEinteilungMitarbeiterStunde> pAnwesenheiten, BOAbteilung _abtMindesbesetzungSource, DateTime _datum, BOEinteilungAbteilung ea,
                bool mindestbesetzungAufHauptstatusBeschraenken, decimal SpalteEinteilungZeitspanneDec, decimal FruehesteEinteilungStartzeit, decimal SpaetesteEinteilungStopzeit, bool ShowTagesUmsatzverlauf)
        {
            // The holiday lookup uses the region of the department's branch.
            isFeiertag = BOFeiertag.IsFeiertag(_datum, _abtMindesbesetzungSource.Filiale.Region);

            InitBasics(pAnwesenheiten, SpalteEinteilungZeitspanneDec, mindestbesetzungAufHauptstatusBeschraenken);

            bt = new BesetzungTester(SpalteEinteilungZeitspanneDec, aL, _abtMindesbesetzungSource, _datum);

            if (ShowTagesUmsatzverlauf)
            {
                tagesUmsatzProfil = Besetzungsprofil.GetTagesProfil(
                    ea,
                    FruehesteEinteilungStartzeit,
                    SpaetesteEinteilungStopzeit,
                    SpalteEinteilungZeitspanneDec);

                if (ea != null)
                {
                    // The Leistung profiles always filter the unfiltered input to counted
                    // main-status entries, independent of
                    // mindestbesetzungAufHauptstatusBeschraenken; Ist_max and Soll_min differ only
                    // in the last argument.
                    tagesLeistungsProfilIst_max = BOEinteilungMitarbeiterStunde.GetTagesProfil(
                                            ea.Datum,
                                            pAnwesenheiten.Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Hauptstatus).ToList(),
                                            FruehesteEinteilungStartzeit,
                                            SpaetesteEinteilungStopzeit,
                                            SpalteEinteilungZeitspanneDec,
                                            false);
                    tagesLeistungsProfilSoll_min = BOEinteilungMitarbeiterStunde.GetTagesProfil(
                                            ea.Datum,
                                            pAnwesenheiten.Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Hauptstatus).ToList(),
                                            FruehesteEinteilungStartzeit,
                                            SpaetesteEinteilungStopzeit,
                                            SpalteEinteilungZeitspanneDec,
                                            true);
                }
            }
        }

        public TagesverlaufAnalyse(IEnumerable<BOEinteilungMitarbeiterStunde> pAnwesenheiten, BOFiliale _filMindesbesetzungSource, DateTime _datum, List<BOEinteilungAbteilung> pAbtEinteilungen,
            bool mindestbesetzungAufHauptstatusBeschraenken, decimal SpalteEinteilungZeitspanneDec, decimal FruehesteEinteilungStartzeit, decimal SpaetesteEinteilungStopzeit,
            bool ShowTagesUmsatzverlauf, List<BOEinteilungAbteilung> eaL)
        {
            isFeiertag = BOFeiertag.IsFeiertag(_datum, _filMindesbesetzungSource.Region);
            InitBasics(pAnwesenheiten, SpalteEinteilungZeitspanneDec, mindestbesetzungAufHauptstatusBeschraenken);

            bt = new BesetzungTester(SpalteEinteilungZeitspanneDec, aL, _filMindesbesetzungSource, _datum);

            if (ShowTagesUmsatzverlauf)
            {
                // Unlike the department variant, the Umsatz profile comes from pAbtEinteilungen
                // while the Leistung profiles come from eaL, and no null check precedes building
                // them.
                tagesUmsatzProfil = Besetzungsprofil.GetTagesProfil(
                    pAbtEinteilungen,
                    FruehesteEinteilungStartzeit,
                    SpaetesteEinteilungStopzeit,
                    SpalteEinteilungZeitspanneDec);

                tagesLeistungsProfilIst_max = BOEinteilungMitarbeiterStunde.GetTagesProfil(
                    eaL,
                    pAnwesenheiten.Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Hauptstatus).ToList(),
                    FruehesteEinteilungStartzeit,
                    SpaetesteEinteilungStopzeit,
                    SpalteEinteilungZeitspanneDec,
                    false,
                    false);
                tagesLeistungsProfilSoll_min = BOEinteilungMitarbeiterStunde.GetTagesProfil(
                                        eaL,
                                        pAnwesenheiten.Where(x => x.Status.StundenWerdenAngerechnet && x.Status.Hauptstatus).ToList(),
                                        FruehesteEinteilungStartzeit,
                                        SpaetesteEinteilungStopzeit,
                                        SpalteEinteilungZeitspanneDec,
                                        false,
                                        true);
            }
        }
    }
}
