/*
 * Builds lists of Inplausibilitaet findings about BOMitarbeiter records and their BONormalstunden
 * entries. It flags inactive staff whose entry for today is still active, vacation end dates that
 * fall in an inactive period, and changing vacation or workday figures. It also flags fixed
 * monthly hours that differ from the computed value, and inactive staff whose last entry ended
 * long ago. Each method filters its input, may read more data from the shared Program.Stamm store,
 * and returns a new list; nothing is kept between calls. Every finding carries an Autokorrektur
 * action that does nothing until a caller runs it, then either opens the Stammdatenverwaltung form
 * or changes data through MitarbeiterAustritt or ConvertToDummy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cliver;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Returns one finding per matching Mitarbeiter, or an empty list if none match. With
        /// nurEinfacheFaelle set, only cases that pass the extra filter below are reported.
        /// </summary>
        public static List<Inplausibilitaet> GetInaktiveMaMitArbeitsvereinbarung(IEnumerable<BOMitarbeiter> pMitarbeiter, bool nurEinfacheFaelle)
        {
            // Base rule: the master flag Aktiv is off and the entry date lies in the past, yet the
            // BONormalstunden entry for today still reports MitarbeiterAktiv.
            IEnumerable<BOMitarbeiter> bs = pMitarbeiter.Where(x => !x.Aktiv && x.Eintrittinfirma < DateTime.Now && (BONormalstunden.getAusMitarbeiterFuerDatum(x, DateTime.Now.Date).MitarbeiterAktiv));
            // Simple case: the last transfer (PlusMinusKorrDatum) lies after the entry date and
            // more than three months back, the newest entry is open-ended (DatumStop equals
            // SUPPORTED_DATETIME_MAX), and the current entry has hours or fixed monthly hours.
            // Example: transfer Jan 31, today May 15; Jan 31 plus three months is Apr 30, which is
            // before May 15, so the case passes this date check.
            if (nurEinfacheFaelle)
                bs = bs.Where(x => x.Eintrittinfirma < x.PlusMinusKorrDatum && x.PlusMinusKorrDatum.AddMonths(3) < DateTime.Now.Date && x.GetNormalStundeneintragHoechstesDatum(Program.Stamm).DatumStop == statischeVariablen.SUPPORTED_DATETIME_MAX && (x.NormalStundenAktuell.HatNormalstundenBzwArbeitszeitHinterlegt || x.NormalStundenAktuell.MonatsStundenFix > 0)).ToList();
            List<Inplausibilitaet> ins = new List<Inplausibilitaet>();
            foreach (BOMitarbeiter m in bs)
            {
                // Each of the eight queries asks for this Mitarbeiter's records from the day after
                // PlusMinusKorrDatum up to SUPPORTED_DATETIME_MAX, so only data recorded after the
                // last transfer is collected.
                IEnumerable<BOEinteilungMitarbeiterStunde> ms = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);
                IEnumerable<BOEinteilungMitarbeiterTag> mt = Program.Stamm.EinteilungMitarbeiterTag.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);
                IEnumerable<BOEinteilungMitarbeiterAufgabe> ma = Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);
                IEnumerable<BOEinteilungMitarbeiterBeschreibung> mb = Program.Stamm.EinteilungMitarbeiterBeschreibung.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);
                IEnumerable<BOEinteilung_mitarbeiter_training> mtr = Program.Stamm.EinteilungMitarbeiterTraining.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);
                IEnumerable<BOMitarbeiterumsatz> mu = Program.Stamm.Mitarbeiterumsaetze.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);
                IEnumerable<BOZeitstempel> mz = Program.Stamm.Zeitstempel.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);
                IEnumerable<BOZeitaufzeichnung> mzz = Program.Stamm.Zeitaufzeichnung.SelectE(m.PlusMinusKorrDatum.AddDays(1), statischeVariablen.SUPPORTED_DATETIME_MAX, m, true, false);

                // Merges the dates of all eight record kinds so a single maximum covers
                // assignments, time records, revenue, training and comments alike.
                IEnumerable<DateTime> alle = ms.Select(x => x.Datum).Concat(mt.Select(x => x.Datum)).Concat(ma.Select(x => x.Datum)).Concat(mb.Select(x => x.Datum)).Concat(mtr.Select(x => x.Datum)).Concat(mu.Select(x => x.Datum)).Concat(mz.Select(x => x.Datum)).Concat(mzz.Select(x => x.Datum));
                // Stays null when nothing exists after the transfer; the Detail text then says
                // "keine" and the correction falls back to the transfer date.
                DateTime? maxEinteilung = alle.Count() > 0 ? alle.Max() : (DateTime?)null;
                // The lambda captures this loop's own m and maxEinteilung, so each finding
                // corrects its own Mitarbeiter when run later.
                ins.Add(new Inplausibilitaet()
                {
                    Abteilung = m.Abteilung,
                    Datum = DateTime.Now.Date,
                    Mitarbeiter = m,
                    Gruppe = "Unstimmige Arbeitsvereinbarungen",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Mitarbeiter laut Stammdaten inaktiv, es ist aktuell jedoch noch eine Arbeitsvereinbarung aktiv. Nach dem letzten Stundenübertrag ({m.PlusMinusKorrDatum:d}) gibt es {(maxEinteilung == null ? "keine" : $"bis {maxEinteilung:d}")} Einteilungen, Zeitaufzeichnungen, Umsätze, Schulungen oder Kommentare.",
                    Tipp = "Bei ausgetretenen Mitarbeitern in Stammdaten bei Arbeitsvereinbarung ab exkl. Austrittsdatum alle Werte auf 0 setzen. Der Austritt-Assistent macht das automatisch (Siehe Kontextmenü des Mitarbeiters in Stammdaten).",
                    Autokorrektur = new Action(() => KorrekturNormalstundenAktivObwohlInaktiv(m, maxEinteilung))
                });
            }
            return ins;
        }

        /// <summary>
        /// Reports active Mitarbeiter whose BONormalstunden entry at UrlaubsanspruchBis is not
        /// active. Cases where UrlaubsanspruchBis equals PlusMinusKorrDatum are skipped. The
        /// finding only opens the master-data form and changes nothing itself.
        /// </summary>
        private static List<Inplausibilitaet> GetUrlaubBisPasstNichtMitArbeitsvereinbarungZusammen(List<BOMitarbeiter> pMitarbeiter)
        {
            List<Inplausibilitaet> ins = new List<Inplausibilitaet>();
            foreach (BOMitarbeiter m in pMitarbeiter.Where(x => x.Aktiv && !BONormalstunden.getAusMitarbeiterFuerDatum(x, x.UrlaubsanspruchBis).MitarbeiterAktiv && x.PlusMinusKorrDatum != x.UrlaubsanspruchBis))
            {
                ins.Add(new Inplausibilitaet()
                {
                    Abteilung = m.Abteilung,
                    Datum = m.UrlaubsanspruchBis,
                    Mitarbeiter = m,
                    Gruppe = "Unstimmige Arbeitsvereinbarungen",
                    Kritisch = false,
                    Wert = 0,
                    Detail = $"Urlaubsanspruch endet am {m.UrlaubsanspruchBis:d}. Zu diesem Stichtag ist Mitarbeiter laut Arbeitsvereinbarung jedoch inaktiv.",
                    Tipp = $"Eine Arbeitsvereinbarung für den Stichtag anlegen oder das Enddatum des Urlaubsanspruchs korrigieren. Der Austritt-Assistent macht das automatisch (Siehe Kontextmenü des Mitarbeiters in Stammdaten).",
                    Autokorrektur = new Action(() => { Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(m, false); })
                });
            }
            return ins;
        }

        /// <summary>
        /// Autokorrektur for the inactive-but-active case; the branches are checked in order and
        /// only the last one changes data.
        /// </summary>
        private static void KorrekturNormalstundenAktivObwohlInaktiv(BOMitarbeiter m, DateTime? maxEinteilungsdatumNachLetztemUebertrag)
        {
            // A transfer date still in the future cannot serve as an exit date, so the current
            // BONormalstunden entry is opened for manual editing instead.
            if (m.PlusMinusKorrDatum > DateTime.Now.Date)
            {
                Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(m.NormalStundenAktuell, false);
                return;
            }
            // A transfer twelve or more months back is left to the user: only the Mitarbeiter form
            // opens.
            if (m.PlusMinusKorrDatum <= DateTime.Now.Date.AddMonths(-12))
            {
                Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(m, false);
                return;
            }
            // Otherwise the exit is recorded at the latest record date found after the transfer,
            // or at the transfer date itself. Example: transfer five months ago with records up to
            // last week gives exit last week; with no records it gives exit on the transfer date.
            if (maxEinteilungsdatumNachLetztemUebertrag != null)
                m.MitarbeiterAustritt((DateTime)maxEinteilungsdatumNachLetztemUebertrag);
            else
                m.MitarbeiterAustritt(m.PlusMinusKorrDatum);
        }

        /// <summary>
        /// For each Mitarbeiter, compares the BONormalstunden entries in start..stop together with
        /// the entry in force on PlusMinusKorrDatum. It adds at most one finding per person, and
        /// only when two or more distinct entries exist.
        /// </summary>
        public static List<Inplausibilitaet> GetVeraenderungUrlaubsanspruch(List<BOMitarbeiter> mL, DateTime start, DateTime stop)
        {
            List<Inplausibilitaet> ins = new List<Inplausibilitaet>();
            foreach (BOMitarbeiter m in mL)
            {
                DateTime uebertrag = m.PlusMinusKorrDatum;
                // The entry valid on the transfer date is included even if it lies outside
                // start..stop, so a change since the last transfer is also compared.
                BONormalstunden n1 = m.GetNormalStundenEintragFuerTag(m.PlusMinusKorrDatum);
                // Entries with DatenbankStatus deleted are dropped so pending deletions do not
                // count as a change.
                List<BONormalstunden> nsState = BONormalstunden.GetNormalstundenEintraegeFuerZeitraum(m, start, stop).Where(x => x.DatenbankStatus != Tools.Database.BOStatus.deleted).ToList();
                // Distinct removes n1 again when it is already among the range entries; with one
                // range entry equal to n1 the count stays 1 and nothing is compared.
                List<BONormalstunden> ns = nsState.Concat(new[] { n1 }).Distinct().ToList();
                if (ns.Count > 1)
                {
                    List<decimal> tagen;
                    // The server setting decides what is compared: yearly vacation converted from
                    // hours into days, or workdays per week.
                    if (Program.ConfigServer.UrlaubInStunden)
                    {
                        tagen = ns.Select(x => x.UrlaubJaehrlichStundenInTagen).Distinct().ToList();
                        // Differing day values give Wert as the spread; example: 25 and 20 days
                        // gives 5.
                        if (tagen.Count > 1)
                            ins.Add(new Inplausibilitaet()
                            {
                                Abteilung = m.Abteilung,
                                Datum = m.PlusMinusKorrDatum,
                                Mitarbeiter = m,
                                Gruppe = "Veränderung Urlaubsanspruch",
                                Kritisch = false,
                                Wert = tagen.Max() - tagen.Min(),
                                Detail = $"Der Urlaubsanspruch in Tagen laut Arbeitsvereinbarungen variiert bei {m} zwischen {tagen.Min()} und {tagen.Max()}. Das ist ungewöhnlich.\n{string.Join("\n", ns.Select(x => string.Format("{0:dd.MM.yyyy}-{1:dd.MM.yyyy}: {2} Tage Jahres-Urlaubsanspruch ({3} in Stunden).", x.DatumStart, x.DatumStop, x.UrlaubJaehrlichStundenInTagen, x.UrlaubJaehrlichStunden)).ToArray())}",
                                Tipp = "Prüfen Sie ob Stammdaten korrekt sind. Achten Sie bei der Stundenabrechnung darauf, dass der Resturlaubsanspruch in Stunden/Tagen korrekt ist.",
                                Autokorrektur = new Action(() => { Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(m, false, true); })
                            });
                        else if (uebertrag.AddDays(1).IsBetweenII(start, stop) && nsState.Select(x => x.ConvertStundenToArbeitsTage(m.PlusMinusUrlaubKorrektur).GetValueOrDefault()).Distinct().ToList().Count > 1)
                            ins.Add(new Inplausibilitaet()
                            {
                                Abteilung = m.Abteilung,
                                Datum = m.PlusMinusKorrDatum,
                                Mitarbeiter = m,
                                Gruppe = "Veränderung Urlaubsanspruch",
                                Kritisch = false,
                                Wert = tagen.Max() - tagen.Min(),
                                Detail = $"Durch eine Änderung der Arbeitsvereinberung von {m} entspricht der Resturlaubsanspruch ({m.PlusMinusUrlaubKorrektur} Std. per {m.PlusMinusKorrDatum:dd.MM.yyyy}) laut Arbeitsvereinbarung vom...:\n{string.Join("\n", ns.Select(x => string.Format("{0:dd.MM.yyyy}-{1:dd.MM.yyyy}: {2:0.##} Urlaubstage", x.DatumStart, x.DatumStop, x.ConvertStundenToArbeitsTage(m.PlusMinusUrlaubKorrektur).GetValueOrDefault())).ToArray())}",
                                Tipp = "Prüfen Sie ob Stammdaten korrekt sind. Achten Sie bei der Stundenabrechnung darauf, dass der Resturlaubsanspruch in Stunden/Tagen korrekt ist.",
                                Autokorrektur = new Action(() => { Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(m, false, true); })
                            });
                    }
                    else
                    {
                        // Workdays per week is compared instead; example: entries with 5 and 4
                        // days give Wert 1.
                        tagen = ns.Select(x => x.ArbeitsTageProWoche).Distinct().ToList();
                        if (tagen.Count > 1)
                            ins.Add(new Inplausibilitaet()
                            {
                                Abteilung = m.Abteilung,
                                Datum = m.PlusMinusKorrDatum,
                                Mitarbeiter = m,
                                Gruppe = "Veränderung Urlaubsanspruch",
                                Kritisch = false,
                                Wert = tagen.Max() - tagen.Min(),
                                Detail = $"Die Anzahl der Arbeitstage / Woche laut Arbeitsvereinbarungen variiert bei {m} zwischen {tagen.Min()} und {tagen.Max()}. Das ist ungewöhnlich.\nPrüfen Sie ob der Rest-Urlaubsanspruch angepasst werden muss. \n{string.Join("\n", ns.Select(x => string.Format("{0:dd.MM.yyyy}-{1:dd.MM.yyyy}: {2} Arbeitstage / Woche; {3} Urlaubstage / Jahr; {4} Urlaubswochen / Jahr;", x.DatumStart, x.DatumStop, x.ArbeitsTageProWoche, x.UrlaubJaehrlichTage, x.UrlaubJaehrlichWochen)).ToArray())}",
                                Tipp = "Prüfen Sie ob Stammdaten korrekt sind. Achten Sie bei der Stundenabrechnung darauf, dass der Resturlaubsanspruch korrekt ist.",
                                Autokorrektur = new Action(() => { Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(m, false, true); })
                            });
                    }
                }
            }
            return ins;
        }

        /// <summary>
        /// Reports at most one finding for the whole list, and the Detail names how many entries
        /// were affected in total.
        /// </summary>
        public static List<Inplausibilitaet> GetMonatsstundenFixUnpassend(List<BOMitarbeiter> mL, DateTime? d)
        {
            List<Inplausibilitaet> ins = new List<Inplausibilitaet>();
            // Keeps entries of the listed Mitarbeiter with fixed monthly hours that end after that
            // person's transfer and that isMonatsStundenFixDubiosMonatsdurchschnitt marks. They
            // are sorted by start date, then negative deviations before positive ones (false sorts
            // before true), then by the smallest absolute deviation. Example: same start with -0.5
            // and +0.1 puts -0.5 first.
            var ab = Program.Stamm.Normalstunden.Values.Where(x => mL.Contains(x.Mitarbeiter) && x.MonatsStundenFix > 0 && x.DatumStop > x.Mitarbeiter.PlusMinusKorrDatum).Where(x => x.isMonatsStundenFixDubiosMonatsdurchschnitt).Select(x => new { Arbeitsvereinbarung = x, Abweichung = x.MonatsStundenFix - x.MonatstundenHochgerechnet }).ToList().OrderBy(x => x.Arbeitsvereinbarung.DatumStart).ThenBy(x => x.Abweichung > 0).ThenBy(x => Math.Abs(x.Abweichung)).ToList();
            // Take(1) keeps only the top-sorted entry as the example; on an empty list the method
            // returns an empty result.
            foreach (var x in ab.Take(1))
            {
                // Without d the finding is dated at the Mitarbeiter's transfer date; in both cases
                // the time of day is dropped.
                DateTime datum = (d == null ? x.Arbeitsvereinbarung.Mitarbeiter.PlusMinusKorrDatum : ((DateTime)d)).Date;
                decimal abw = x.Arbeitsvereinbarung.MonatsStundenFix - x.Arbeitsvereinbarung.MonatstundenHochgerechnet;
                ins.Add(new Inplausibilitaet()
                {
                    Abteilung = x.Arbeitsvereinbarung.Mitarbeiter.Abteilung,
                    Datum = datum,
                    Mitarbeiter = x.Arbeitsvereinbarung.Mitarbeiter,
                    Gruppe = "Unstimmige Arbeitsvereinbarungen",
                    Kritisch = false,
                    Wert = abw,
                    Detail = $"Es gibt {ab.Count} Fälle von Wochenstunden, die mit Monatstunden laut Ellemex-Standard-Berechnung nicht gut zusammen passen. zB {x.Arbeitsvereinbarung.Mitarbeiter} hat per {x.Arbeitsvereinbarung.DatumStop:dd.MM.yyyy} {x.Arbeitsvereinbarung.MonatsStundenFix} fixe Monatstunden. Die wöchentliche Normalarbeitszeit ergibt hochgerechnet gerundet {x.Arbeitsvereinbarung.MonatstundenHochgerechnet} Monatstunden. Die Abweichung ({Math.Abs(abw)}) ist größer als der maximaler Rundungsfehler ({0.04m}).",
                    Tipp = "Vermeiden Sie fixe Monatstunden oder stimmen Sie fixe Monatstunden und wöchentliche Normalstunden besser ab.",
                    Autokorrektur = new Action(() => { Forms.Stammdatenverwaltung.OpenFormAndNavigateToObject(x.Arbeitsvereinbarung, false); })
                });
            }
            return ins;
        }

        /// <summary>
        /// Lists inactive, non-dummy Mitarbeiter whose latest-starting BONormalstunden entry ended
        /// more than jahre years ago, or who have no entry at all.
        /// </summary>
        public static List<Inplausibilitaet> GetDatenschutzAusgeschiedeneMitarbeiter(int jahre)
        {
            List<Inplausibilitaet> ins = new List<Inplausibilitaet>();
            // Example: jahre 3 sets the cut-off to exactly three years before now, time of day
            // included.
            DateTime cutOff = DateTime.Now.AddYears(jahre * -1);
            foreach (BOMitarbeiter m in Program.Stamm.Mitarbeiter.Values.Where(x => !x.Aktiv))
            {
                // Records already marked IsDummy are skipped and need no further step.
                if (m.IsDummy) continue;
                // The entry with the latest DatumStart stands for the last agreement, and its
                // DatumStop is taken as the end of work.
                BONormalstunden ns = Program.Stamm.Normalstunden.Values.Where(x => x.Mitarbeiter == m).OrderBy(x => x.DatumStart).LastOrDefault();
                // Without any entry the age is unknown, so the person is reported regardless of
                // the cut-off and Wert stays 0.
                if (ns == null)
                {
                    ins.Add(new Inplausibilitaet()
                    {
                        Abteilung = m.Abteilung,
                        Datum = DateTime.Now.Date,
                        Detail = $"Mitarbeiter {m} ist seit unbekannt langer Zeit inaktiv und wurde noch nicht nach Ellemex-Konvention anonymisiert",
                        Tipp = $"Bezeichnung beginnt mit '{m.DummyName}', Vorname auf '{m.DummyName}', Nachname auf '{m.DummyName}' und Sozialversicherungsnummer auf '-1' setzen.",
                        Kritisch = false,
                        Wert = 0,
                        Gruppe = "Inaktive Mitarbeiter",
                        Mitarbeiter = m,
                        Autokorrektur = new Action(() => { if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) && Message.YesNo($"Wollen Sie {m} jetzt anonymisieren?")) m.ConvertToDummy(true); })
                    });
                    // Continue here ends this person's checks so the cut-off test below never runs
                    // with a null entry.
                    continue;
                }
                // Entries that ended on or after the cut-off produce no finding.
                if (ns.DatumStop < cutOff)
                {
                    // Wert is the years since DatumStop, rounded to two places; example: 730.485
                    // days divided by 365.2425 gives 2.00. The Autokorrektur converts the record
                    // only for a user allowed to change master data, and only after a yes answer.
                    ins.Add(new Inplausibilitaet()
                    {
                        Abteilung = m.Abteilung,
                        Datum = DateTime.Now.Date,
                        Detail = $"Mitarbeiter {m} hat seit {ns.DatumStop.AddDays(1):d} keine Arbeitsvereinbarung mehr und wurde noch nicht nach Ellemex-Konvention anonymisiert",
                        Tipp = $"Bezeichnung auf '{m.DummyName}', Vorname auf '{m.DummyName}', Nachname auf '{m.DummyName}' und Sozialversicherungsnummer auf '-1' setzen.",
                        Kritisch = false,
                        Wert = Math.Round((decimal)(DateTime.Now - ns.DatumStop).TotalDays / 365.2425m, 2, MidpointRounding.AwayFromZero),
                        Gruppe = "Inaktive Mitarbeiter",
                        Mitarbeiter = m,
                        Autokorrektur = new Action(() => { if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) && Message.YesNo($"Wollen Sie {m} jetzt anonymisieren?")) m.ConvertToDummy(true); })
                    });
                    continue;
                }
            }
            return ins;
        }
    }
}
