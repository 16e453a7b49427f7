/*
 * Builds a per-employee ledger of time-off credit earned for overtime during extended opening
 * hours and used up by free days, and renders it as an HTML report. GUIStart collects parameters,
 * runs Calculate and formats two views: a summary of closing balances and one detail table per
 * employee. Calculate walks each employee day by day from Start to Stop, carrying a running
 * balance from one Entry to the next. Hour and day assignments are fetched for one extra day on
 * each side so that the free-day search can look past the range edges.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Personaleinsatzplaner.Berechnungen
{
    public class ReportErweiterteOeffnungszeitFreizeit
    {
        /// <summary>
        /// One ledger row for one employee and day: credit earned, credit used, the status that
        /// caused it, and the running balance after both.
        /// </summary>
        public class Entry
        {
            public BOMitarbeiter Mitarbeiter { get; set; }

            public DateTime Datum { get; set; }

            public BOEinteilungStatus Status { get; set; }

            public decimal LasaStundenGenutzt { get; set; }

            public decimal LasaStundenGesammelt { get; set; }

            public decimal LasaRestanspruchKummuliert { get; set; }
        }
        /// <summary>
        /// Prefills the default parameters for a single employee and period, then shows them for
        /// editing; a null dialog result means no report is produced.
        /// </summary>
        public static void GUIStart(BOMitarbeiter m, DateTime start, DateTime stop)
        {
            var p = Presentation.Helper.Auswertungen.LangeSamstage.ParameterLasa.GetDefault();
            p.Mitarbeiter = new List<BOMitarbeiter>(new BOMitarbeiter[] { m });
            p.Start = start;
            p.Stop = stop;
            if (Forms.AktionParameters.ShowDialog(p, "Lasa Auswertung", "Einstellungen anpassen") == null)
            {
                return;
            }
            GUIStart(p);
        }
        /// <summary>
        /// Concatenates the explanatory paragraph, the summary table and the detail tables into one
        /// HTML document and prints it through the main window's browser.
        /// </summary>
        public static void GUIStart(Presentation.Helper.Auswertungen.LangeSamstage.ParameterLasa _p)
        {
            var s = @"<p>Arbeitszeit während der erweiterten Öffnungszeiten. 'Erfolgt der Ausgleich der Zeitgutschrift in Form eines ganzen arbeitsfreien Tages derart, dass eine ununterbrochene Freizeit gewährleistet ist, die die wöchentliche Ruhezeit oder eine Feiertagsruhe einschließt, so beträgt diese Zeitgutschrift für Arbeitsleistungen von Montag bis Freitag zwischen 18.30 Uhr und 20 Uhr und am Samstag zwischen 13.00 Uhr und 18.00 Uhr 30% (= 18 Minuten) je geleisteter Normal- bzw. Mehrarbeitsstunde.' (Quelle: https://www.wko.at/Content.Node/branchen/vbg/Arbeitsrecht-und-Kollektivvertrag/Arbeitszeit_waehrend_der_erweiterten_Oeffnungszeiten.html)</p>";
            var r = new ReportErweiterteOeffnungszeitFreizeit(_p.Mitarbeiter, _p.AutomatischeErmittlung, _p.StatuseLasaVerbrauch, _p.Ruhezeiten, _p.Ueberstundentypen, _p.Start, _p.Stop, _p.Faktor);
            // Passes true for forceDbGet so that the report reads fresh data.
            var result = r.Calculate(_p.Monatsuebertrag, true);

            // The last entry of each list carries the closing balance, so the summary sorts
            // employees by what remains open, largest first.
            var neueHtml1 = result.Select(x => x.Value.LastOrDefault()).OrderByDescending(x => x.LasaRestanspruchKummuliert).ThenBy(x => x.Mitarbeiter);
            // One table per employee, ordered by Bezeichnung, each followed by a page break; a
            // missing status prints as a non-breaking space so the cell still renders.
            var neueHtml2 = result.OrderBy(x => x.Key.Bezeichnung).Select(x => String.Format(@"<table border=""1"" width=""100%""><tr><td>Mitarbeiter</td><td>Datum</td><td>Status</td><td>Neu-Anspruch</td><td>Anspruch Verbrauch</td><td>Anspruch Offen</td></tr>{0}</table><p style=""page-break-after:always"">&nbsp;</p>", string.Join("\r\n", x.Value.Select(y => String.Format(@"<tr><td>{0}</td><td>{1:ddd dd.MM.yy}</td><td>{2}</td><td>{3:0.00}</td><td>{4:0.00}</td><td>{5:0.00}</td></tr>", y.Mitarbeiter.ToString(), y.Datum, y.Status?.Bezeichnung ?? "&nbsp;", y.LasaStundenGesammelt, y.LasaStundenGenutzt, y.LasaRestanspruchKummuliert)).ToArray())));
            var hp = new HtmlPrinter("<html>" + s + @"<table border=""1"" width=""100%""><tr><td>Mitarbeiter</td><td>Anspruch Offen</td></tr>" + string.Join("\r\n", neueHtml1.Select(x => String.Format(@"<tr><td>{0}</td><td>{1:0.00}</td></tr>", x.Mitarbeiter.ToString(), x.LasaRestanspruchKummuliert)).ToArray()) + @"</table><p style = ""page-break-after:always"">&nbsp;</p>" + string.Join("\r\n", neueHtml2.ToArray()) + @"</html>", Program.Hauptfenster.webBrowser1, true, 0);
            hp.run();
        }

        /// <summary>
        /// Start and Stop are truncated to whole days because Calculate steps through them in
        /// one-day increments and compares them with Datum keys.
        /// </summary>
        public ReportErweiterteOeffnungszeitFreizeit(IEnumerable<BOMitarbeiter> pMitarbeiter, bool pAutomatischeErmittlung, IEnumerable<BOEinteilungStatus> pAbbauStatusse,
            IEnumerable<BOEinteilungStatus> pRuheTagStatusse, IEnumerable<BOUeberstundentyp> pUeberstundenMitLasaAnspruch, DateTime pStart, DateTime pStop, decimal pFreizeitFaktor)
        {
            Mitarbeiter = pMitarbeiter.ToList();
            AbbauStatusse = pAbbauStatusse;
            RuheTagStatusse = pRuheTagStatusse;
            UeberstundenMitLasaAnspruch = pUeberstundenMitLasaAnspruch;
            Start = pStart.Date;
            Stop = pStop.Date;
            FreizeitFaktor = pFreizeitFaktor;
            AutomatischeErmittlung = pAutomatischeErmittlung;
        }

        public List<BOMitarbeiter> Mitarbeiter { get; private set; }
        public DateTime Start { get; private set; }
        public DateTime Stop { get; private set; }
        public IEnumerable<BOEinteilungStatus> AbbauStatusse { get; private set; }
        public IEnumerable<BOEinteilungStatus> RuheTagStatusse { get; private set; }
        public IEnumerable<BOUeberstundentyp> UeberstundenMitLasaAnspruch { get; private set; }
        public bool AutomatischeErmittlung { get; set; }
        public decimal FreizeitFaktor { get; set; }

        /// <summary>
        /// Returns one list of entries per employee in Mitarbeiter; pLasaSaldoDazuzaehlen seeds
        /// each opening balance with the employee's LasaMonatsuebertrag.
        /// </summary>
        public Dictionary<BOMitarbeiter, List<Entry>> Calculate(bool pLasaSaldoDazuzaehlen, bool forceDbGet)
        {
            var retVal = new Dictionary<BOMitarbeiter, List<Entry>>();

            // The window runs from Start-1 to Stop+1 so that the backward and forward free-day
            // searches can inspect one day beyond the range.
            var mastersStunden = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterStunde>(this.Start.AddDays(-1), this.Stop.AddDays(1), this.Mitarbeiter), true, forceDbGet).Values;
            var stundenLookupMitarbeiter = mastersStunden.ToLookup(x => x.Mitarbeiter);
            var mastersTage = Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployees<BOEinteilungMitarbeiterTag>(this.Start.AddDays(-1), this.Stop.AddDays(1), this.Mitarbeiter), true, forceDbGet).Values;
            var tageLookupMitarbeiter = mastersTage.ToLookup(x => x.Mitarbeiter);

            var feiertgeRegionen = BOFeiertag.getFeiertage();

            foreach (var m in this.Mitarbeiter)
            {
                // Per-day lookups return an empty sequence for days without data, so the loops
                // below need no null checks.
                var stunden = stundenLookupMitarbeiter[m].ToLookup(x => x.Datum);
                var tage = tageLookupMitarbeiter[m].ToLookup(x => x.Datum);

                var abrechnungsZeitraumListe = new List<Entry>();
                // eint is the entry under construction for day d; it is replaced after each day
                // with a new one that inherits the balance.
                var eint = new Entry() { Datum = this.Start, Mitarbeiter = m };

                if (pLasaSaldoDazuzaehlen)
                {
                    eint.LasaRestanspruchKummuliert = m.LasaMonatsuebertrag;
                }

                for (var d = this.Start; d <= this.Stop; d = d.AddDays(1))
                {
                    // Credit comes only from hours whose overtime type is in
                    // UeberstundenMitLasaAnspruch; for example, 2 such hours at FreizeitFaktor 0.3
                    // give 0.6 hours.
                    var ueberstundenMitLasaAnspruch = stunden[d].Where(x => this.UeberstundenMitLasaAnspruch.Contains(x.UeberstundenTyp));
                    if (ueberstundenMitLasaAnspruch.Count() > 0)
                    {
                        eint.LasaStundenGesammelt = ueberstundenMitLasaAnspruch.Sum(x => x.StundenDauer) * this.FreizeitFaktor;
                        // When several qualifying hour entries exist, the status is taken from the
                        // first one.
                        eint.Status = ueberstundenMitLasaAnspruch.FirstOrDefault().Status;
                    }

                    // After the first day, a day with nothing earned and nothing left to use is
                    // skipped entirely, so no consumption is booked against a zero balance.
                    if (d != this.Start && eint.LasaRestanspruchKummuliert == 0 && eint.LasaStundenGesammelt == 0)
                    {
                        eint = new Entry() { Datum = d.AddDays(1), Mitarbeiter = m, LasaRestanspruchKummuliert = eint.LasaRestanspruchKummuliert };
                    }
                    else
                    {
                        var abbauTag = tage[d].FirstOrDefault();
                        // A day whose status is in AbbauStatusse always consumes that day's normal
                        // hours, without any neighbour check.
                        if (abbauTag != null && this.AbbauStatusse.Contains(abbauTag.Status))
                        {
                            eint.LasaStundenGenutzt = m.GetNormalStundenFuerTag(d);
                            eint.Status = abbauTag?.Status;
                        }
                        else
                        if (this.AutomatischeErmittlung && nichtGearbeitet(stunden[d], abbauTag))
                        {
                            if (abbauTag == null || this.AbbauStatusse.Contains(abbauTag.Status))
                            {
                                // Walks back over consecutive unworked days down to Start-1; the
                                // walk stops at the first worked day, so a worked Friday ends a
                                // search that started on Saturday.
                                for (var currdate = d.AddDays(-1); currdate >= this.Start.AddDays(-1) && nichtGearbeitet(stunden[currdate], tage[currdate].FirstOrDefault()); currdate = currdate.AddDays(-1))
                                {
                                    if (currdate.DayOfWeek == DayOfWeek.Sunday
                                        || BOFeiertag.IsFeiertag(currdate, m.Region, feiertgeRegionen)
                                        || this.RuheTagStatusse.Contains(tage[currdate].FirstOrDefault()?.Status))
                                    {
                                        // The amount used is always the normal hours of d itself,
                                        // not those of the day that closed the chain.
                                        eint.LasaStundenGenutzt = m.GetNormalStundenFuerTag(d);
                                        eint.Status = abbauTag?.Status;
                                        break;
                                    }
                                }
                                // The forward search runs only when the backward one found no
                                // connection, so a day is never booked twice.
                                if (eint.LasaStundenGenutzt == 0)
                                {
                                    // Searches forwards the same way; it stops one day after Stop,
                                    // the last day of fetched data.
                                    for (var currdate = d.AddDays(1); currdate <= this.Stop.AddDays(1) && nichtGearbeitet(stunden[currdate], tage[currdate].FirstOrDefault()); currdate = currdate.AddDays(1))
                                    {
                                        if (currdate.DayOfWeek == DayOfWeek.Sunday
                                            || BOFeiertag.IsFeiertag(currdate, m.Region, feiertgeRegionen)
                                            || this.RuheTagStatusse.Contains(tage[currdate].FirstOrDefault()?.Status))
                                        {
                                            eint.LasaStundenGenutzt = m.GetNormalStundenFuerTag(d);
                                            eint.Status = abbauTag?.Status;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Only days with some movement are listed, except Start, which is always
                        // kept so that every ledger shows its opening balance.
                        if (eint.LasaStundenGenutzt != 0 || eint.LasaStundenGesammelt != 0 || d == this.Start) //Ignoriere: Tage ohne was
                        {
                            eint.LasaRestanspruchKummuliert = eint.LasaRestanspruchKummuliert + eint.LasaStundenGesammelt - eint.LasaStundenGenutzt;
                            // The balance never goes negative: with 2.0 hours open and 7.7 hours
                            // used, the result of -5.7 is set to 0.
                            if (eint.LasaRestanspruchKummuliert<0)
                            {
                                eint.LasaRestanspruchKummuliert = 0;
                            }
                            abrechnungsZeitraumListe.Add(eint);
                        }
                        // The next day's entry carries over the clamped balance.
                        eint = new Entry() { Datum = d.AddDays(1), Mitarbeiter = m, LasaRestanspruchKummuliert = eint.LasaRestanspruchKummuliert }; // new Entry for next time
                    }
                }
                retVal.Add(m, abrechnungsZeitraumListe);
            }

            return retVal;
        }

        /// <summary>
        /// A day counts as unworked when it has no hour assignments and its day status is absent or
        /// is either a use status or a rest status.
        /// </summary>
        private bool nichtGearbeitet(IEnumerable<BOEinteilungMitarbeiterStunde> eL, BOEinteilungMitarbeiterTag a)
            =>eL.Count() == 0
            && (a == null || this.AbbauStatusse.Contains(a.Status) || this.RuheTagStatusse.Contains(a.Status));
    }
}
