/*
 * Runs plausibility checks over staff assignments and employee master data and returns
 * Inplausibilitaet messages for a review list. The checks cover days that carry both a day
 * assignment and hour assignments, leftover free-time entitlement from extended opening hours,
 * positive hour balances at the end of the averaging period, wrong credited hours on day
 * assignments, vacation days that credit nothing, and disallowed characters in names. Each message
 * can carry an Autokorrektur delegate that runs only when the user invokes it. Some of these
 * delegates open forms, some delete records, and some rename employees.
 * FixTageseinteilungenAnrechnungInklUrlaub is the one check that changes data while it builds its
 * messages, because it rewrites credited hours as it goes.
 */
using System;
using Personaleinsatzplaner.Aktionen;
using System.Linq;
using System.Collections.Generic;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Controls;
using Personaleinsatzplaner.Presentation.Helper;
using Personaleinsatzplaner.Presentation.Helper.Auswertungen;
using System.Text;
using Tools.Database;
using Personaleinsatzplaner.Presentation.Forms;

namespace Personaleinsatzplaner.Aktionen
{
    public partial class Aktion_Aufraeumen
    {
        /// <summary>
        /// Pairs every day assignment with the hour assignments of the same employee and date, and
        /// reports only the days that have at least one such pair. The messages are uncritical and
        /// have no automatic correction.
        /// </summary>
        public static List<Inplausibilitaet> GetTageinteilungenMitStundeneinteilungen(List<BOEinteilungMitarbeiterTag> pTagEinteilungen, List<BOEinteilungMitarbeiterStunde> pStundenEinteilungen)
        {
            var Meldungen = new List<Inplausibilitaet>(); //Mitarbeiter hat sowohl eine Stundeneinteilung als auch eine Tageseinteilung auf einem Tag

            // ToList materialises only the pairs; EinteilungStunden stays a deferred query, so
            // Count, Sum and Join each scan pStundenEinteilungen again.
            foreach (var Gefunden in pTagEinteilungen.Select(x => new { EinteilungTag = x, EinteilungStunden = pStundenEinteilungen.Where(y => y.Datum == x.Datum && y.Mitarbeiter == x.Mitarbeiter) }).ToList().Where(x => x.EinteilungStunden.Count() > 0))
            {

                // Total hours credited that day, for example a day status crediting 8 plus hour
                // entries of 2 and 1.5 gives 11.5.
                decimal angerechnet = Gefunden.EinteilungTag.StundenAngerechnet + Gefunden.EinteilungStunden.Sum(x => x.StundenAngerechnet);

                Meldungen.Add(new Inplausibilitaet
                {
                    Abteilung = Gefunden.EinteilungTag.Mitarbeiter.Abteilung,
                    Mitarbeiter = Gefunden.EinteilungTag.Mitarbeiter,
                    Datum = Gefunden.EinteilungTag.Datum,
                    Wert = angerechnet,
                    Kritisch = false, //schadet nicht
                    Gruppe = "Tageinteilung & Stundeneinteilung",
                    Detail = string.Format("{0} Stunden insgesamt angerechnet. Es wurde Tagesstatus {1} eingetragen und dennoch folgende Stundeneinteilungen geplant: {2}", angerechnet, Gefunden.EinteilungTag.Status.Bezeichnung, string.Join(",", Gefunden.EinteilungStunden.Select(x => x.ToStringUserReadable()).ToArray())),
                    Tipp = "Überlagerte Einteilungen schaffen Unklarheit - sollte vermieden werden",
                    Autokorrektur = null
                });
            }

            // Messages come out in the order of pTagEinteilungen.
            return Meldungen;
        }

        /// <summary>
        /// Runs the extended-opening-hours report for the employees and period, then flags an
        /// employee when the cumulative remaining entitlement, converted to days, exceeds
        /// tolleranzTage.
        /// </summary>
        public static List<Inplausibilitaet> GetErweiterteOeffnungszeitenFreizeit(IEnumerable<BOMitarbeiter> mL, DateTime Start, DateTime Stop, int tolleranzTage)
        {
            var Meldungen = new List<Inplausibilitaet>();

            // Default parameters apply to all employees, and their text is repeated in each
            // message detail.
            var lasaParameter = Presentation.Helper.Auswertungen.LangeSamstage.ParameterLasa.GetDefault();
            var report = new ReportErweiterteOeffnungszeitFreizeit(mL, true, lasaParameter.StatuseLasaVerbrauch, lasaParameter.Ruhezeiten, lasaParameter.Ueberstundentypen, Start, Stop, lasaParameter.Faktor);
            // The result is read as key/value pairs whose values are sequences of entries; only
            // the last entry per key is checked.
            var reportdata = report.Calculate(false, false);

            // Hours are turned into days by dividing by the average hours per working day, with 1
            // used when that average is missing. For example, 16 hours at 8 per day gives 2 days,
            // which is flagged when tolleranzTage is 1. Without an average, the 16 hours
            // themselves are compared.
            foreach (var entry in reportdata.Select(x => x.Value.LastOrDefault()).Where(x => x != null && x.LasaRestanspruchKummuliert / x.Mitarbeiter.GetNormalStundenEintragFuerTag(x.Datum).DurchschnittStundenJeArbeitstag.GetValueOrDefault(1) > tolleranzTage))
            {
                // The message is dated at Stop, the end of the checked period, not at the entry's
                // own date.
                Meldungen.Add(new Inplausibilitaet
                {
                    Abteilung = entry.Mitarbeiter.Abteilung,
                    Mitarbeiter = entry.Mitarbeiter,
                    Datum = Stop,
                    Wert = entry.LasaRestanspruchKummuliert,
                    Kritisch = false,
                    Gruppe = "Erweiterte Öffnungszeiten Freizeit",
                    Detail = string.Format("{0} Stunden Anspruch auf ununterbrochene Freizeit wegen Arbeit während erweiterten Öffnungszeiten ({1}).", entry.LasaRestanspruchKummuliert, lasaParameter.ToString()),
                    Tipp = "Legen Sie einen arbeitsfreien Tag so, dass ein Wochenende oder ein Feiertag verlängert wird. Dies ist nur eine grobe Prüfung. Für Details Auswertung 'Lasa' aufrufen.",
                    Autokorrektur = () => { Personaleinsatzplaner.Berechnungen.ReportErweiterteOeffnungszeitFreizeit.GUIStart(entry.Mitarbeiter, Start, Stop); }
                });

            }
            return Meldungen;
        }

        /// <summary>
        /// Reports employees whose plus/minus balance is positive at the end of their averaging
        /// period. The lookups are passed in so that the balance calculation reuses assignments
        /// already loaded. The result is sorted by the largest surplus first.
        /// </summary>
        public static List<Inplausibilitaet> GetUebertragDurchrechnungszeitraum(IEnumerable<BOMitarbeiter> mL, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterStunde> eLMitarbeiterCacheZeitraumUngefiltert, ILookup<BOMitarbeiter, BOEinteilungMitarbeiterTag> aLMitarbeiterCacheZeitraumUngefiltert)
        {
            List<Inplausibilitaet> Meldungen = new List<Inplausibilitaet>();
            // Only employment types with an active averaging period take part.
            foreach (IGrouping<BOBeschaeftigungstyp, BOMitarbeiter> mlGroupedBt in mL.Where(x => x.Beschaeftigungstyp.DurchrechnungszeitraumAktiv).GroupBy(x => x.Beschaeftigungstyp))
            {
                // Grouping by correction date means that the cut-off date is computed once per
                // employment type and correction date, and every employee in the group shares it.
                foreach (IGrouping<DateTime, BOMitarbeiter> mlGroupedBtGroupedPlusMinusKorrDatum in mlGroupedBt.GroupBy(x => x.PlusMinusKorrDatum))
                {
                    // The cut-off is the StopDate of the period that the employment type returns
                    // for the day after the correction date. `.Value` requires that date to be
                    // set.
                    DateTime Stichtag = mlGroupedBt.Key.GetDurchrechnungszeitraum(mlGroupedBtGroupedPlusMinusKorrDatum.First().PlusMinusKorrDatum.AddDays(1)).StopDate.Value;
                    foreach (BOMitarbeiter m in mlGroupedBtGroupedPlusMinusKorrDatum)
                    {
                        decimal diff = m.GetPlusMinusStundenSimple(Stichtag, eLMitarbeiterCacheZeitraumUngefiltert, aLMitarbeiterCacheZeitraumUngefiltert); //wie es per Durchrechnungs-Ende ist (anstatt bisher bei "Austritt beschlossen" - oder "heute")
                        // Only a surplus counts. The employee also needs a normal-hours entry with
                        // working time that starts on or before the cut-off and ends no earlier
                        // than the earlier of today and the day after the correction date.
                        if (diff > 0
                            && m.NormalStunden.Where(x => x.DatumStart <= Stichtag && x.DatumStop >= (new[] { DateTime.Now.Date, m.PlusMinusKorrDatum.AddDays(1) }).Min()).Any(x => x.HatNormalstundenBzwArbeitszeitHinterlegt)  //108: Auch Normalarbeitszeiten min. zwischen Stichtag und (Heute, Ende des noch nicht berechneten Intervalles) zulässig
                            )
                        {
                            Meldungen.Add(new Inplausibilitaet
                            {
                                Abteilung = m.Abteilung,
                                Mitarbeiter = m,
                                Datum = Stichtag,
                                Wert = diff,
                                Kritisch = false,
                                Gruppe = "Ende Durchrechnungszeitraum",
                                Detail = string.Format("{0} Stunden per Ende des Durchrechnungszeitraumes (Stichtag: {1:d}; Beschäftigungstyp: {2})", diff, Stichtag, m.Beschaeftigungstyp.Bezeichnung),
                                Tipp = "Empfehlung: Einmal im Jahr sollte jedes Stundenkonto ausgeglichen sein (zB am Ende der Haupt-Urlaubszeit (Konfiguration via Beschäftigungstyp)). Urlaube mit Zeitausgleich ersetzen, Arbeitszeit mit anderen Mitarbeitern tauschen, oder Zeitguthaben ausbezahlen (zB durch Erhöhung der Normalstunden)",
                                Autokorrektur = () =>
                                {
                                    // Opens the timesheet from the day after the correction date
                                    // to the cut-off. If the correction date is not before the
                                    // cut-off, only the cut-off day is shown.
                                    Einsatzplanung.OpenFormAndNavigateToStundenblatt(m, m.PlusMinusKorrDatum < Stichtag ? m.PlusMinusKorrDatum.AddDays(1) : Stichtag, Stichtag);
                                }
                            });
                        }
                    }
                }
            }
            // The largest positive balances come first.
            return Meldungen.OrderByDescending(x => x.Wert).ToList();
        }

        /// <summary>
        /// Recalculates the credited hours of day assignments after each employee's correction date
        /// and corrects them in place. It reports each deviation it finds. Vacation-reducing days
        /// whose correct value is zero are only reported, as critical.
        /// </summary>
        public static List<Inplausibilitaet> FixTageseinteilungenAnrechnungInklUrlaub(List<BOEinteilungMitarbeiterTag> aL)
        {
            List<Inplausibilitaet> Meldungen = new List<Inplausibilitaet>();
            try
            {
                // Ordering on booleans puts false first. Statuses that do not reduce vacation are
                // handled before those that do, and within each group days with credited hours
                // come before days with zero.
                foreach (BOEinteilungMitarbeiterTag m in aL.Where(x => x.Mitarbeiter.PlusMinusKorrDatum < x.Datum)
                    .OrderBy(x => x.Status.ReduziertUrlaubsanspruch).ThenBy(x => x.StundenAngerechnet == 0)) //diese Anweisung soll, vor einem Tag an dem noch null stunden standen diesen aktualisieren - Halbtages-Urlaub wird nun auch aktualisiert
                {
                    // Days whose stored value passes the check are skipped without a message.
                    if (!m.checkStundenAngerechnetIsOK())
                    {
                        decimal StundenAngerechnetVorher = m.StundenAngerechnet;
                        // The correct value is the day's duration when the status credits hours,
                        // otherwise 0.
                        decimal StundenRicht = m.Status.StundenWerdenAngerechnet ? m.GetStundenDauer() : 0;
                        // Used as the message value. For example, 3 stored against a correct 7.5
                        // gives 4.5.
                        decimal StundenAbweichung = Math.Abs(m.StundenAngerechnet - StundenRicht);


                        // This case is left unchanged and marked critical instead of being
                        // rewritten.
                        if (StundenRicht == 0 && m.Status.ReduziertUrlaubsanspruch)
                        {
                            Meldungen.Add(new Inplausibilitaet
                            {
                                Abteilung = m.Mitarbeiter.Abteilung,
                                Datum = m.Datum,
                                Mitarbeiter = m.Mitarbeiter,
                                Kritisch = true,
                                Wert = StundenAbweichung,
                                Gruppe = "Tageseinteilungen nachrechnen",
                                Detail = string.Format("{0} angerechnete Stunden Abweichung wurden nicht korrigiert (von {1} auf {2})", StundenAbweichung, StundenAngerechnetVorher, StundenRicht),
                                Tipp = "Das sollte normalerweise nicht passieren. Gab es Probleme beim Ändern von Normalstunden? Bei erneutem Auftreten bitte an Ellemex-Support wenden.",
                                Autokorrektur = () => { Einsatzplanung.OpenFormAndNavigateToStundenblatt(m.Mitarbeiter, m.Datum, m.Datum); }
                            });

                        }
                        else
                        {
                            m.UpdateStundenAngerechnet(true); //ausbezahltStunden + FrreizeitstundenAusbezahlen aktualisieren

                            // This generic exception is not caught by the
                            // TagessatzNotFoundException handler below. It leaves the method, and
                            // the messages collected so far are lost while earlier updates remain.
                            if (m.StundenAngerechnet != StundenRicht)
                                throw new Exception("UpdateStundenAngerechnet bei Abwesenheit funktioniert nicht richtig?!");

                            Meldungen.Add(new Inplausibilitaet
                            {
                                Abteilung = m.Mitarbeiter.Abteilung,
                                Datum = m.Datum,
                                Mitarbeiter = m.Mitarbeiter,
                                Kritisch = false,
                                Wert = StundenAbweichung,
                                Gruppe = "Tageseinteilungen nachrechnen",
                                Detail = string.Format("{0} angerechnete Stunden Abweichung wurden korrigiert (von {1} auf {2})", StundenAbweichung, StundenAngerechnetVorher, StundenRicht),
                                Tipp = "Das sollte normalerweise nicht passieren. Gab es Probleme beim Ändern von Normalstunden? Bei erneutem Auftreten bitte an Ellemex-Support wenden.",
                                Autokorrektur = () => { Einsatzplanung.OpenFormAndNavigateToStundenblatt(m.Mitarbeiter, m.Datum, m.Datum); }
                            });
                        }

                    }
                }
            }
            catch (TagessatzNotFoundException e)
            {
                // The loop stops at the first missing daily rate. Days already updated stay
                // updated, and the messages so far are returned with one extra message built from
                // the exception.
                Meldungen.Add(GetInvalidByException(e));
            }
            return Meldungen;
        }

        /// <summary>
        /// Only reports zero-credit vacation days and changes nothing itself. The batch message's
        /// correction may delete records when the user invokes it.
        /// </summary>
        public static List<Inplausibilitaet> FixNichtAngerechneteUrlaube(List<BOEinteilungMitarbeiterTag> aL)
        {
            List<Inplausibilitaet> meldungen = new List<Inplausibilitaet>();
            try
            {
                // Vacation days crediting zero hours. With more than one on a weekday that has no
                // work hours, a single batch message is raised for those; every other zero-credit
                // vacation day gets its own message.
                List<BOEinteilungMitarbeiterTag> nichtAngerechneteUrlaube = aL.Where(x => x.Status.ReduziertUrlaubsanspruch && x.StundenAngerechnet == 0).ToList();

                // The && keeps the weekday lookup away from normal-hours entries without working
                // time.
                List<BOEinteilungMitarbeiterTag> nichtAngerechnetObwohlWochenstundenAnAnderenTagen = nichtAngerechneteUrlaube.Where(x => x.GetNormalstundeneintrag().HatNormalstundenBzwArbeitszeitHinterlegt
                        && x.GetNormalstundeneintrag()[x.Datum.DayOfWeek] == 0 //am Urlaubstag nicht gearbeitet
                    ).ToList();

                // Exactly one matching day is not batched; it falls through to the per-day loop
                // below.
                if (nichtAngerechnetObwohlWochenstundenAnAnderenTagen.Count > 1)
                {
                    // The batch message uses the first day and the count of the weekday subset
                    // for its display; the batch delete gets the same subset.
                    BOEinteilungMitarbeiterTag first = nichtAngerechnetObwohlWochenstundenAnAnderenTagen.First();
                    // The delegate filters to saved records only when it runs, so records that are
                    // unsaved at click time are left out.
                    meldungen.Add(new Inplausibilitaet
                    {
                        Abteilung = first.Mitarbeiter.Abteilung,
                        Datum = first.Datum,
                        Mitarbeiter = first.Mitarbeiter,
                        Kritisch = false,
                        Wert = 0,
                        Gruppe = "Tageseinteilungen nachrechnen",
                        Detail = string.Format("{0} Urlaubstage wurden an einem Wochentag eingetragen, der laut Arbeitsvereinbarung kein Arbeitstag ist. Mitarbeiter bekommen keine Stunden gutgeschrieben und Urlaubsanspruch wird nicht reduziert.", nichtAngerechnetObwohlWochenstundenAnAnderenTagen.Count),
                        Tipp = "Urlaubstage, die eigentlich keine sind (zB Sonntage) im Stapel löschen.",
                        Autokorrektur = () => FixUrlaubstageNichtAngerechnetLoeschen(nichtAngerechnetObwohlWochenstundenAnAnderenTagen.Where(x => x.DatenbankStatus == BOStatus.saved).ToList())
                    });
                }
                // With 3 weekday matches and 2 other zero-credit days, the batch covers the 3 and
                // this loop reports the 2. With one or no weekday match, every zero-credit
                // vacation day is reported here.
                foreach (BOEinteilungMitarbeiterTag m in nichtAngerechneteUrlaube.Where(x => nichtAngerechnetObwohlWochenstundenAnAnderenTagen.Count <= 1 || !nichtAngerechnetObwohlWochenstundenAnAnderenTagen.Contains(x)))
                {
                    meldungen.Add(new Inplausibilitaet
                    {
                        Abteilung = m.Mitarbeiter.Abteilung,
                        Datum = m.Datum,
                        Mitarbeiter = m.Mitarbeiter,
                        Kritisch = false,
                        Wert = 0,
                        Gruppe = "Tageseinteilungen nachrechnen",
                        Detail = "Der Urlaubstag '" + m.ToStringUserReadable() + "' wurde an einem Wochentag eingetragen, der laut Arbeitsvereinbarung kein Arbeitstag ist. Mitarbeiter bekommt keine Stunden gutgeschrieben und Urlaubsanspruch wird nicht reduziert.",
                        Tipp = "Tragen Sie Urlaub nur an Arbeitstagen ein. Idealerweise für solche Fälle verteilen Sie in der Arbeitsvereinbarung die Normalarbeitszeit gleichmäßig über die Arbeitstage.",
                        Autokorrektur = () => { Einsatzplanung.OpenFormAndNavigateToStundenblatt(m.Mitarbeiter, m.Datum.GetWeek().StartOfWeek, m.Datum.GetWeek().StopOfWeek); }
                    });
                }
            }
            catch (TagessatzNotFoundException e)
            {
                meldungen.Add(GetInvalidByException(e));
            }
            return meldungen;
        }

        /// <summary>
        /// Applies the selection criteria again when it runs, so days whose state changed since the
        /// message was built are not deleted. Deletion needs permission and a confirmation.
        /// </summary>
        private static void FixUrlaubstageNichtAngerechnetLoeschen(List<BOEinteilungMitarbeiterTag> nichtAngerechneteUrlaube) //void to compine fix multiple with single
        {
            List<BOEinteilungMitarbeiterTag> werdenKonfliktSchnittGeloescht = nichtAngerechneteUrlaube.Where(x =>
                x.Status.ReduziertUrlaubsanspruch && x.StundenAngerechnet == 0
                            && x.GetNormalstundeneintrag().HatNormalstundenBzwArbeitszeitHinterlegt //sonst Exception in GetNormalstundeneintrag weiter unten
                            && x.GetNormalstundeneintrag()[x.Datum.DayOfWeek] == 0
                            ).ToList();

            // Thanks to short-circuiting, the permission check and its prompt run only when
            // something would be deleted.
            if (werdenKonfliktSchnittGeloescht.Count > 0 && Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Nicht angerechnete Urlaube im Stapel löschen"))
            {
                if (Cliver.Message.YesNo("Folgende löschen?\n\n" + String.Join("\n", werdenKonfliktSchnittGeloescht.Select(x => x.ToStringUserReadable()))))
                {
                    // Each record is marked deleted before the list is handed to the removal that
                    // also deletes from the database.
                    werdenKonfliktSchnittGeloescht.ForEach(x => x.DatenbankStatus = BOStatus.deleted);
                    Program.Stamm.EinteilungMitarbeiterTag.RemoveRangeInklInDBLoeschen(werdenKonfliktSchnittGeloescht);
                }
            }
        }

        /// <summary>
        /// Checks designation, first name and last name against the shared pattern and adds one
        /// critical message per affected employee with a cleaned suggestion. When more than one
        /// distinct employee is affected, a batch message is inserted at the top.
        /// </summary>
        public static List<Inplausibilitaet> FixBezeichnungSonderzeichen(List<BOMitarbeiter> mL)
        {
            var result = new List<Inplausibilitaet>();

            foreach (var m in mL)
            {
                var hatSonderzeichenBezeichnung = BOMitarbeiter.rgxBezeichnung.IsMatch(m.Bezeichnung);
                var hatSonderzeichenVorname = BOMitarbeiter.rgxBezeichnung.IsMatch(m.Vorname);
                var hatSonderzeichenNachname = BOMitarbeiter.rgxBezeichnung.IsMatch(m.Nachname);
                if (hatSonderzeichenBezeichnung || hatSonderzeichenVorname || hatSonderzeichenNachname)
                {
                    // The combined form "first last (designation)" is cleaned as a whole. Because
                    // " (" becomes " - " and ")" is dropped, the suggestion reads "first last -
                    // designation", provided the pattern keeps those characters.
                    var name = m.Vorname + " " + m.Nachname + " (" + m.Bezeichnung + ")";
                    result.Add(new Inplausibilitaet
                    {
                        Abteilung = m.Abteilung,
                        Datum = DateTime.Now.Date,
                        Mitarbeiter = m,
                        Wert = 0,
                        Kritisch = true,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Detail = "Ungültige Sonderzeichen in Bezeichnung und/oder Namen von " + name + " -> Ändern auf zB " + GetBereinigterMitarbeiterName(name),
                        Tipp = "Verwenden Sie in Namen nur Buchstaben des deutschen Alphabets",
                        Autokorrektur = () => { FixMitarbeiterBezeichnungNameSonderzeichen(m, false); }
                    });
                }
            }

            // The set removes duplicate employees, so the batch is offered only for at least two
            // distinct employees.
            var stapelmas = result.Select(x => x.Mitarbeiter).ToHashSet();
            if (stapelmas.Count > 1)
                result.Insert(0, new Inplausibilitaet
                {
                    Datum = DateTime.Now.Date,
                    Wert = 0,
                    Kritisch = true,
                    Gruppe = "Fehlerhafte Stammdaten",
                    Detail = string.Format("Ungültige Sonderzeichen in Bezeichnung und/oder Namen von {0} Mitarbeitern -> Stapel Korrektur", result.Count),
                    Tipp = "Verwenden Sie in Namen nur Buchstaben des deutschen Alphabets",
                    Autokorrektur = () =>
                    {
                        if (Cliver.Message.YesNo(string.Format("Wollen Sie wirklich bei {0} Mitarbeitern Sonderzeichen aus Namensfeldern entfernen?", stapelmas.Count)))
                        {
                            // The batch runs without a confirmation per employee. Each employee is
                            // still saved separately.
                            stapelmas.ToList().ForEach(m => FixMitarbeiterBezeichnungNameSonderzeichen(m, true));
                            Cliver.Message.Inform("Stapelbearbeitung abgeschlossen.");
                        }
                    }
                });

            return result;
        }

        /// <summary>
        /// Semicolons, dots and commas become spaces and é becomes e. Runs of two to four spaces
        /// then shrink to one, and " (" becomes " - " while ")" is removed. Finally every match of
        /// the pattern is deleted. An empty or blank result is replaced by "Platzhalter". The
        /// returned text itself is not trimmed.
        /// </summary>
        public static string GetBereinigterMitarbeiterName(string s)
        {
            // Punctuation is turned into spaces before the spaces are collapsed, so "Dr. X"
            // becomes "Dr  X" and then "Dr X".
            var bereinigt = BOMitarbeiter.rgxBezeichnung.Replace(s.Replace(';', ' ').Replace('é', 'e').Replace('.', ' ').Replace(',', ' ').Replace("   ", " ").Replace("  ", " ").Replace(" (", " - ").Replace(")", ""), "");
            return !string.IsNullOrEmpty(bereinigt) && bereinigt.Trim().Length > 0 ? bereinigt : "Platzhalter";
        }

        /// <summary>
        /// Builds a preview of every field that still matches the pattern, and then rewrites only
        /// those fields and saves the employee. Confirmation is asked for unless
        /// ohneBestaetigungDurchfuehren is true.
        /// </summary>
        private static void FixMitarbeiterBezeichnungNameSonderzeichen(BOMitarbeiter m, bool ohneBestaetigungDurchfuehren)
        {
            var msg = new StringBuilder();
            if (BOMitarbeiter.rgxBezeichnung.IsMatch(m.Bezeichnung))
                msg.AppendLine(m.Bezeichnung + " --> " + GetBereinigterMitarbeiterName(m.Bezeichnung));

            if (BOMitarbeiter.rgxBezeichnung.IsMatch(m.Vorname))
                msg.AppendLine(m.Vorname + " --> " + GetBereinigterMitarbeiterName(m.Vorname));

            if (BOMitarbeiter.rgxBezeichnung.IsMatch(m.Nachname))
                msg.AppendLine(m.Nachname + " --> " + GetBereinigterMitarbeiterName(m.Nachname));

            string msgstr = msg.ToString();
            // Nothing matches any more, for example after an earlier batch or a repeated click.
            // The message box appears in batch mode too.
            if (string.IsNullOrEmpty(msgstr))
            {
                System.Windows.Forms.MessageBox.Show("Keine Änderung mehr möglich");
                return;
            }

            if (ohneBestaetigungDurchfuehren || Cliver.Message.YesNo("Wollen Sie wirklich volgenden Änderungen durchführen?\n" + msgstr))
            {
                // Each field is tested again at write time, and fields without a match keep their
                // value.
                if (BOMitarbeiter.rgxBezeichnung.IsMatch(m.Bezeichnung))
                    m.Bezeichnung = GetBereinigterMitarbeiterName(m.Bezeichnung);

                if (BOMitarbeiter.rgxBezeichnung.IsMatch(m.Vorname))
                    m.Vorname = GetBereinigterMitarbeiterName(m.Vorname);

                if (BOMitarbeiter.rgxBezeichnung.IsMatch(m.Nachname))
                    m.Nachname = GetBereinigterMitarbeiterName(m.Nachname);

                // The change status is set before Speichern so that the save writes this employee
                // as modified.
                m.DatenbankStatus = BOStatus.geaendert; //not validated
                m.Speichern();
            }
        }
    }
}
