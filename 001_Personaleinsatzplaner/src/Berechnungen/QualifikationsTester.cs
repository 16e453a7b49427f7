/*
 * Finds the time slots of a branch's day in which fewer employees holding a required training are
 * present than the minimum. The required count per training is how often that training appears in
 * the branch's task list. Presence is counted by BesetzungTester at each zeiteinheit step across
 * the opening hours. Each short slot becomes a MissingQuali listing the qualified employees.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class QualifikationsTester
    {
        public class MissingQuali
        {
            public decimal Startzeit { get; set; }
            public decimal Stopzeit { get; set; }
            public int AnzahlIst { get; set; }
            public int AnzahlSollMini { get; set; }
            public BOTraining Qualifikation { get; set; }
            public List<BOMitarbeiter> MitarbeiterOptionen { get; set; }
        }


        public static List<MissingQuali> GetMindestbesetzungQualifikationFehlend(decimal zeiteinheit, List<BOTrainingInFiliale> aufgabenInFil, IEnumerable<BOEinteilungMitarbeiterStunde> pAnwesenheiten, BOFiliale f, DateTime _datum, BOOeffnungszeitRegel.OeffnungszeitGrouper.OGTag oz)
        {
            List<MissingQuali> probleme = new List<MissingQuali>();
            // Indexing presences by employee lets each qualified employee's entries be fetched
            // directly; an employee without entries contributes nothing.
            var anwWithIndex = pAnwesenheiten.ToLookup(x => x.Mitarbeiter);

            foreach (var q in aufgabenInFil.GroupBy(x=>x.Training))
            {
                var mitarbeiteInProgramm = q.Key.GetMitarbeiterMitDieserQualifikation();

                var relevanteAnwesenheiten = mitarbeiteInProgramm.SelectMany(x => anwWithIndex[x]);

                var besetzungTester = new BesetzungTester(zeiteinheit, relevanteAnwesenheiten);
                
                // Without opening hours or a morning start, the training is not checked. The loop
                // stops before StopAbends, and IsOpenAt skips closed gaps.
                if (oz != null && oz.StartMorgens != null)
                    for (decimal ZeiteinheitenTester = oz.StartMorgens.Value; ZeiteinheitenTester < oz.StopAbends; ZeiteinheitenTester += zeiteinheit)
                    {
                        if (oz.IsOpenAt(ZeiteinheitenTester))
                        {
                            // Example: a training listed three times with two qualified people
                            // present at 10.0 yields a slot from 10.0 to 10.0 + zeiteinheit, with
                            // Ist 2 and Soll 3.
                            int anzahlSoll = q.Count();
                            int anzahlIst = besetzungTester.GetRealbesetzung(ZeiteinheitenTester);

                            if (anzahlSoll > anzahlIst)
                            {
                                // False sorts before true, so employees of this branch come first,
                                // keeping their original order.
                                List<BOMitarbeiter> alleOpts = mitarbeiteInProgramm.OrderBy(x => x.ParentFiliale != f).ToList();
                                probleme.Add(new MissingQuali() { Startzeit = ZeiteinheitenTester, Stopzeit = ZeiteinheitenTester + zeiteinheit, AnzahlIst = anzahlIst, AnzahlSollMini = anzahlSoll, Qualifikation = q.Key, MitarbeiterOptionen = alleOpts });
                            }
                        }
                    }
            }
            return probleme;
        }
    }
}
