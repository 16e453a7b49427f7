/*
 * Extends the employee record with a summary dialog and several helpers. ShowPlusMinusInfoVorschau
 * checks the caller's permission, loads hour, sales and department plan records into Program.Stamm
 * for a window ending at a cut-off date, and builds a text report of plus/minus hours, vacation
 * balance, recent sales per day and planned versus reached revenue. The report is shown in a
 * MessageBox. NormalstundenLueckenFuellen turns an employee's normal-hours periods into an
 * unbroken sequence by adding dummy periods. Other members turn inactive employees into dummies,
 * check whether contact fields are in use, and order employees for a given department and date.
 */
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Tools;
using Tools.Database;

namespace Personaleinsatzplaner
{

    /// <summary>
    /// Ein Datensatz bzgl. eines Mitarbeiters in der Datenanzeigeklasse
    /// </summary>
    public partial class BOMitarbeiter :
        datenbankKlasse_Stammdaten1,
        IComparable<BOMitarbeiter>,
        IDatenfeldBezeichnung, IIDAenderbar, IDatenfeldGeburtstag, IDatenfeldAktiv, IDatenfeldAbteilung, IDatenfeldSozialversicherungsnummer, IStammdatenEintragPflicht
    {

        /// <summary>
        /// Namen, der als Max Muster angelegt wird zu erst
        /// </summary>
        public static string StandardBezeichnungErsterBenutzer = "Max Muster";

        /// <summary>
        /// Nur Buchstaben z-Für Was Geburtstlysnachrichten
        /// </summary>
        public static Regex rgxBezeichnung = new Regex("[^0-9a-zA-ZüäöÜÄÖß _-]");

        /// <summary>
        /// Zeigt für eine Woche bis zu dem angegebenen Datum Plus- und Minusstundenanzeige für den Mitarbeiter ohne Feiertage und Krankheiten an. Nachher gibt es auch noch eine Zusammenfassung
        /// </summary>
        /// <param name="_perDatum">Datum, bis zu welchem man eingeteilte Stunden berücksichtigen will</param>
        /// <param name="_dbNeuAuslesen">Is nicht implementiert</param>
        public void ShowPlusMinusInfoVorschau(DateTime _perDatum, bool _dbNeuAuslesen, BOBenutzer pAufrufenderUser, bool inklUmsatzAuswertung)
        {
            // A user may view their own record without a permission. Anyone else needs
            // AuswertungSensibelEinsehen. If that check fails, the method returns and no dialog is
            // shown.
            if (this != pAufrufenderUser.Mitarbeiter && !pAufrufenderUser.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen, "Auswertung Mitarbeiterinfo"))
            {
                return;
            } else
            {
                // The daily sales report covers this many days before the cut-off date. The loaded
                // range can reach further back, to the day after the last correction.
                int maxTage = 7;
                // The start date is cut-off minus 7 if that is earlier than PlusMinusKorrDatum,
                // otherwise the day after the correction. Example: cut-off on the 20th and
                // correction on the 5th gives 13th < 5th as false, so loading starts on the 6th.
                // With a correction on the 18th, 13th < 18th, so loading starts on the 13th.
                IEnumerable<BOEinteilungMitarbeiterStunde> stunden = Program.Stamm.EinteilungMitarbeiterStunde.get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterStunde>(_perDatum.AddDays(maxTage * -1) < PlusMinusKorrDatum ? _perDatum.AddDays(maxTage * -1) : PlusMinusKorrDatum.AddDays(1), _perDatum, this)).Values;
                Program.Stamm.EinteilungMitarbeiterTag.get(new FilterBetweenDateEmployee<BOEinteilungMitarbeiterTag>(_perDatum.AddDays(maxTage * -1) < PlusMinusKorrDatum ? _perDatum.AddDays(maxTage * -1) : PlusMinusKorrDatum.AddDays(1), _perDatum, this));
                IEnumerable<BOMitarbeiterumsatz> mitarbeiterumsatz = Program.Stamm.Mitarbeiterumsaetze.get(new FilterBetweenDateEmployee<BOMitarbeiterumsatz>(_perDatum.AddDays(maxTage * -1) < PlusMinusKorrDatum ? _perDatum.AddDays(maxTage * -1) : PlusMinusKorrDatum.AddDays(1), _perDatum, this)).Values;

                // This normal-hours entry for the cut-off date is used further down to convert
                // hour balances into working days.
                BONormalstunden ns = GetNormalStundenEintragFuerTag(_perDatum);

                StringBuilder sb = new StringBuilder();

                // The header shows the stored balance exactly as it was at the correction date.
                sb.AppendFormat("Plusminusstunden von {0} per {1:d} : {2:n}", Bezeichnung, PlusMinusKorrDatum, PlusMinusStundenKorrektur).AppendLine();

                // The recalculation runs only when at least one day lies after the correction
                // date, up to and including the cut-off date. If the correction falls on the
                // cut-off date itself, only the stored value is shown.
                if (PlusMinusKorrDatum.AddDays(1).Date <= _perDatum.Date)
                {
                    sb.AppendLine("----------------");
                    decimal ns_seitherDecimal = GetNormalStundenFuerZeitraum(PlusMinusKorrDatum.AddDays(1).Date, _perDatum.Date, false);
                    sb.AppendFormat("Normalstunden seither: {0:######0.##}", ns_seitherDecimal).AppendLine();

                    decimal ang_seither = getStundenAngerechnet(PlusMinusKorrDatum.AddDays(1).Date, _perDatum.Date, false);
                    sb.AppendFormat("Angerechnete Stunden seither: {0:######0.##}", ang_seither).AppendLine();

                    // The running balance is the stored correction plus credited hours minus
                    // normal hours since then. Example: 5 + 42 − 40 = 7 plus hours.
                    decimal inkl_seitherBerechnetVorherigeKorrekturDecimal = PlusMinusStundenKorrektur + ang_seither - ns_seitherDecimal;
                    sb.AppendFormat("~Plusminusstunden per {0:d}: {1:######0.##}", _perDatum, inkl_seitherBerechnetVorherigeKorrekturDecimal);
                    // Day conversion is appended only when working time is stored, because the
                    // converted value is read with .Value.
                    if (ns.HatNormalstundenBzwArbeitszeitHinterlegt)
                    {
                        sb.AppendFormat(" (~{0:0.##} Arbeitstage)", ns.ConvertStundenToArbeitsTage(inkl_seitherBerechnetVorherigeKorrekturDecimal).Value);
                    }
                    sb.AppendLine();
                    sb.AppendLine("----------------");
                }

                // A server setting decides whether vacation is kept in hours or in days. The two
                // branches print the same layout from different calculators and correction fields.
                if (Program.ConfigServer.UrlaubInStunden)
                {
                    sb.AppendFormat("Plusminusurlaub bis {0:d}: {1:######0.##}", UrlaubsanspruchBis, PlusMinusUrlaubKorrektur).AppendLine();

                    if (PlusMinusKorrDatum.AddDays(1).Date <= _perDatum.Date)
                    {
                        sb.AppendLine("----------------");
                        // The calculator receives three key dates: 31 December of the cut-off
                        // year, the correction date and the cut-off date. The result is then read
                        // for this employee at the cut-off date.
                        UrlaubsStundenRechner urlaubsStdnRechner = new UrlaubsStundenRechner(Program.Stamm, new List<DateTime> { new DateTime(_perDatum.Year, 12, 31), PlusMinusKorrDatum, _perDatum }, this, true);
                        UrlaubsStundenRechnung urlaubsStdnRechung = urlaubsStdnRechner[this, _perDatum];

                        sb.AppendFormat("Verbrauchter Urlaub seit letztem Übertrag: {0:######0.##}", urlaubsStdnRechung.VerbrauchtSeitUebertragGesamt).AppendLine();
                        sb.AppendFormat("Neue Urlaubsansprüche: {0:######0.##}", urlaubsStdnRechung.AnspruecheNeuZugeschrieben).AppendLine();

                        sb.AppendFormat("~Urlaub per {0:d}: {1:######0.##}", _perDatum, urlaubsStdnRechung.NeuerStand);
                        if (ns.HatNormalstundenBzwArbeitszeitHinterlegt)
                        {
                            sb.AppendFormat(" (~{0:0.##} Tage)", ns.ConvertStundenToArbeitsTage(urlaubsStdnRechung.NeuerStand).Value);
                        }
                        sb.AppendLine();
                        sb.AppendLine("----------------");
                    }
                }
                else
                {
                    // In the day-based branch the day correction field is printed. The final
                    // balance is labelled in days without any conversion.
                    sb.AppendFormat("Plusminusurlaub bis {0:d}: {1:######0.##}", UrlaubsanspruchBis, PlusMinusUrlaubKorrekturTage).AppendLine();

                    if (PlusMinusKorrDatum.AddDays(1).Date <= _perDatum.Date)
                    {
                        sb.AppendLine("----------------");
                        UrlaubsTageRechner urlaubsStdnRechner = new UrlaubsTageRechner(Program.Stamm, new List<DateTime> { new DateTime(_perDatum.Year, 12, 31), PlusMinusKorrDatum, _perDatum }, this, true);
                        UrlaubsTageRechnung urlaubsStdnRechung = urlaubsStdnRechner[this, _perDatum];

                        sb.AppendFormat("Verbrauchter Urlaub seit letztem Übertrag: {0:######0.##}", urlaubsStdnRechung.VerbrauchtSeitUebertrag).AppendLine();
                        sb.AppendFormat("Neue Urlaubsansprüche: {0:######0.##}", urlaubsStdnRechung.AnspruecheNeuZugeschrieben).AppendLine();

                        sb.AppendFormat("~Urlaub per {0:d}: {1:######0.##} Tage", _perDatum, urlaubsStdnRechung.NeuerStand);
                        sb.AppendLine();
                        sb.AppendLine("----------------");
                    }
                }
                // The sales block needs both the option and at least one sales record in the
                // loaded range. It is also skipped if every record has all four figures at zero.
                if (inklUmsatzAuswertung && mitarbeiterumsatz.Count() > 0)
                {

                    if (mitarbeiterumsatz.Any(x => x.Umsatz != 0 || x.Teile != 0 || x.Bons != 0 || x.NeuKunden != 0))
                    {
                        sb.AppendLine("VK-Bericht über letzte Tage:");
                        // The loop walks backwards from the day before the cut-off to cut-off
                        // minus 7. That gives seven rows, newest first, and the cut-off day itself
                        // is left out.
                        for (DateTime d = _perDatum.AddDays(-1); d >= _perDatum.AddDays(maxTage * -1); d = d.AddDays(-1))
                        {
                            // Only hours whose status is a main status (Hauptstatus) count toward
                            // revenue per hour.
                            decimal std = stunden.Where(x => x.Datum == d && x.Status.Hauptstatus).Sum(x => x.StundenDauer);
                            decimal um = mitarbeiterumsatz.Where(x => x.Datum == d).Sum(x => x.Umsatz);
                            decimal teile = mitarbeiterumsatz.Where(x => x.Datum == d).Sum(x => x.Teile);
                            decimal bons = mitarbeiterumsatz.Where(x => x.Datum == d).Sum(x => x.Bons);
                            int neukunden = mitarbeiterumsatz.Where(x => x.Datum == d).Sum(x => x.NeuKunden);

                            try
                            {
                                // Each row shows revenue, revenue per hour and items per receipt;
                                // when the divisor is zero, 0 is printed instead. Example: 1200 €
                                // over 8 h gives 150 €/S., and 30 items on 12 receipts give 2.5
                                // T/B. An exception while building a row is caught, and that row
                                // is left out.
                                if (std > 0 || um != 0 || teile != 0 || bons != 0 || neukunden != 0)
                                {
                                    sb.AppendFormat("{0:ddd}: {1,7:F0} €; {2,7:F0} €/S.; {3,7:F1} T/B; {4,7} Neukunden", d, um, std > 0 ? um / std : 0, bons > 0 ? teile / bons : 0, neukunden).AppendLine();
                                } else
                                {
                                    sb.AppendFormat("{0:ddd}: ------------------------------------------------", d).AppendLine();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }


                        try
                        {
                            // This check has no exemption for the employee's own record. The plan
                            // section therefore needs the permission even when the first check
                            // passed because the user viewed their own record.
                            if (pAufrufenderUser.IsBerechtigt(Berechtigungstypen.AuswertungSensibelEinsehen))
                            {
                                sb.AppendLine("----------------");
                                sb.AppendLine("Umsatzplan");

                                // Plan figures are summed over every department belonging to the
                                // employee's branch, not only the employee's own department.
                                IEnumerable<BOAbteilung> abteilungenFiliale = Program.Stamm.Abteilungen.Values.Where(x => x.Filiale == ParentFiliale);

                                // Year-to-date runs from 1 January to the day before the cut-off,
                                // so the report reflects the state as of the previous evening.
                                IEnumerable<BOEinteilungAbteilung> einsAbtJahrRestl = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(new DateTime(_perDatum.Year, 1, 1), _perDatum.AddDays(-1), abteilungenFiliale), true).Values;
                                // The month figures are filtered from the year-to-date set. They
                                // therefore cover the current month up to the day before the
                                // cut-off.
                                IEnumerable<BOEinteilungAbteilung> einsAbtMnNormal = einsAbtJahrRestl.Where(x => x.Datum.Month == _perDatum.Month);
                                // The cut-off date itself is loaded separately, because the range
                                // above ends the day before it.
                                IEnumerable<BOEinteilungAbteilung> einsAbtHeute = Program.Stamm.EinteilungAbteilung.get(new FilterBetweenDateDepartments<BOEinteilungAbteilung>(_perDatum, _perDatum, abteilungenFiliale), true).Values;
                                decimal umsErrechnetJahr = einsAbtJahrRestl.Sum(x => x.UmsatzErreicht);
                                decimal umsSollJahr = einsAbtJahrRestl.Sum(x => x.UmsatzPlan);
                                decimal umsErrechnetMonat = einsAbtMnNormal.Sum(x => x.UmsatzErreicht);
                                decimal umsSollMonat = einsAbtMnNormal.Sum(x => x.UmsatzPlan);
                                var umsErrechnetHeute = einsAbtHeute.Sum(x => x.UmsatzErreicht);
                                // The figure printed as the plan for the cut-off day is the sum of
                                // the planned revenue of the branch's departments for that single
                                // day.
                                decimal aktuellerreichter = einsAbtHeute.Sum(x => x.UmsatzPlan);
                                sb.Append(string.Format("Planumsatz am {0:d} in {1}: {2:F0}", _perDatum, ParentFiliale.Bezeichnung, aktuellerreichter)).AppendLine();

                                // On 1 January the year-to-date range would end before it starts,
                                // so the accumulated report is replaced by a note.
                                if (_perDatum.Month == 1 && _perDatum.Day == 1)
                                {
                                    sb.AppendFormat("Am Neujahrestag gibt es keinen Aufgelaufen-Bericht", Array.Empty<object>()).AppendLine();
                                }
                                else
                                {

                                    // The format 0,. divides by 1000 and rounds, so 12345 prints
                                    // as 12 T. A percentage is only computed when the target is
                                    // above zero. Example: 45000 reached of 60000 planned gives
                                    // 75.00%.
                                    sb.AppendFormat("Aufgelaufen per Ende Vortag Abend:\nMonat: {0:0,.} T / {1:0,.} T ({2:F2}%)\nJahr: {3:0,.} T / {4:0,.} T ({5:F2}%)",
                                        umsErrechnetMonat, umsSollMonat, umsSollMonat > 0 ? (umsErrechnetMonat / umsSollMonat) * 100 : 0,
                                        umsErrechnetJahr, umsSollJahr, umsSollJahr > 0 ? (umsErrechnetJahr / umsSollJahr) * 100 : 0);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // The dialog title calls the values an estimate for the evening of the current
                // day.
                MessageBox.Show(sb.ToString(), string.Format("~Stand per heute Abend von {0}", Bezeichnung), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return;

        }

        /// <summary>
        /// Zeigt für eine Woche bis zu dem angegebenen Datum Plus- und Minusstundenanzeige für den Mitarbeiter ohne Feiertage und Krankheiten an. Nachher gibt es auch noch eine Zusammenfassung
        /// </summary>
        public void ShowPlusMinusInfoVorschauHeute(object sender, EventArgs e)
        {
            // This has the event-handler signature so it can be attached to a UI event. It uses
            // today's date, the logged-in user and includes the sales report.
            ShowPlusMinusInfoVorschau(DateTime.Now.Date, true, Program.BenutzerAktuell, true);
        }

        public override string ToString()
        {
            // The branch ID is added in brackets to the base text, so employees with the same base
            // text in different branches can be told apart.
            return string.Format("{0}[{1}]", base.ToString(), this.ParentFiliale.ID);
        }

        public override string ToStringUserReadable()
        {
            // Inactive employees get a suffix marking them as inactive; active ones get an empty
            // string.
            return string.Format("{0} ({1:d}), aus Filiale {2:d}{3}", Bezeichnung, ID, ParentFiliale.ID, Aktiv ? string.Empty : " [inakiv]");
        }

        public void UpdateNormalStundenListe(DatenZentrum datenZentrum)
        {
            // The stored normal-hours array is replaced by the gap-free sequence built from all
            // normal-hours entries in the given data centre.
            this.normalstunden = NormalstundenLueckenFuellen(datenZentrum.Normalstunden.Values, this);
        }

        /// <summary>
        /// Builds a gap-free sequence of normal-hours periods covering SUPPORTED_DATETIME_MIN to
        /// SUPPORTED_DATETIME_MAX. Real records are kept and each gap is filled with a dummy period
        /// from BONormalstunden.getDummy.
        /// </summary>
        public static BONormalstunden[] NormalstundenLueckenFuellen(IEnumerable<BONormalstunden> bestehendUnfilteredAndUnsorted, BOMitarbeiter m)
        {
            // Only entries of this employee, matched by ID, are used. They are sorted by start
            // date so the loop can walk them from the last one backwards.
            BONormalstunden[] best = bestehendUnfilteredAndUnsorted.Where(x => x.Mitarbeiter.ID == m.ID).OrderBy(x => x.DatumStart).ToArray();
            List<BONormalstunden> normalstunden = new List<BONormalstunden>();

            // The cursor d marks the last day still to be covered. Both d and the index i move
            // backwards, and items are inserted at the front, so the result ends up in ascending
            // order.
            int i = best.Length - 1;
            DateTime d = statischeVariablen.SUPPORTED_DATETIME_MAX;
            while (d >= statischeVariablen.SUPPORTED_DATETIME_MIN)
            {
                if (i >= 0)
                {
                    // A record that ends after the cursor overlaps the area already covered, or
                    // ends past the supported maximum, and aborts the whole build. Example:
                    // records A (1.1–31.3) and B (1.5–MAX) yield dummy, A, dummy 1.4–30.4, B.
                    if (best[i].DatumStop > d)
                    {
                        throw new InvalidOperationException("Maximales Datum überschritten");
                    }
                    else if (best[i].DatumStop == d)
                    {
                        //ursprüngliches Objekt hinzufügen
                        normalstunden.Insert(0, best[i]);
                        // After a real record is placed, the cursor jumps to the day before its
                        // start, so the next gap or record must end there.
                        d = best[i].DatumStart.AddDays(-1);
                        i--;
                    }
                    else
                    {
                        //dummy-Objekt hinzufügen
                        normalstunden.Insert(0, BONormalstunden.getDummy(m, best[i].DatumStop.AddDays(1), d));
                        // After a dummy fills the gap above the record, the cursor is set to the
                        // record's stop date. The next pass then finds an exact match and places
                        // the record.
                        d = best[i].DatumStop;
                    }
                }
                else
                {
                    //dummy-Objekt aus Lücke des frühesten Datensatzes mit min-Datum
                    normalstunden.Insert(0, BONormalstunden.getDummy(m, statischeVariablen.SUPPORTED_DATETIME_MIN, d));
                    // Once no records are left, the remaining span down to the minimum becomes one
                    // dummy. Moving the cursor below the minimum ends the loop.
                    d = statischeVariablen.SUPPORTED_DATETIME_MIN.AddDays(-1);
                }
            }

            return normalstunden.ToArray();
        }

        /// <summary>
        /// Browsable(false) hides this property in designer property grids.
        /// </summary>
        [Browsable(false)]
        public string DummyDefaultBezeichnung
        {
            get
            {
                // The dummy name is combined with the ID, so dummies stay distinguishable by their
                // label.
                return string.Format("{0} {1}", DummyName, ID);
            }
        }

        [Browsable(false)]
        public bool IsDummy
        {
            get
            {
                // A record counts as a dummy only when all four markers match. These are the same
                // four values that ConvertToDummy writes.
                return Sozialversicherungsnummer == -1 && Bezeichnung.StartsWith(DummyName) && Vorname == DummyName && Nachname == DummyName;
            }
        }

        public void ConvertToDummy(bool save)
        {
            // Active employees are rejected with an exception before any field is changed.
            if (this.Aktiv)
            {
                throw new InvalidOperationException(string.Format("Nur inaktive Mitarbeiter können in einen Dummy verwandelt werden. {0} nicht.", this));
            }
            this.Sozialversicherungsnummer = -1;
            this.Bezeichnung = this.DummyDefaultBezeichnung;
            this.Vorname = DummyName;
            this.Nachname = DummyName;
            // The record is also given the deleted status. Storage happens here only when save is
            // true.
            this.DatenbankStatus = BOStatus.deleted;
            if (save)
            {
                this.Speichern();
            }
        }

        /// <summary>
        /// Counts the calendar days of every normal-hours period marked MitarbeiterAktiv up to and
        /// including _stopInkl, then divides by the mean Gregorian year of 365.2425 days. Example:
        /// 730 days gives about 1.9987 years.
        /// </summary>
        private decimal getJahreAngestellt(DateTime _stopInkl)
        {
            decimal tagesabschnitteDecimal;
            tagesabschnitteDecimal = 0.00m;

            foreach (BONormalstunden buchungFuerInkTag in this.GetNormalStunden(Program.Stamm))
            {
                if (buchungFuerInkTag.DatumStart <= _stopInkl && (buchungFuerInkTag).MitarbeiterAktiv)
                {
                    // A period that runs past the limit is cut off at _stopInkl. Periods that
                    // start after the limit are skipped entirely.
                    DateTime _stopInklAngepasst = (buchungFuerInkTag.DatumStop <= _stopInkl) ? buchungFuerInkTag.DatumStop : _stopInkl;
                    // Adding one day makes the stop date inclusive, so a period that starts and
                    // stops on the same day counts as 1 day.
                    TimeSpan zeitraum = _stopInklAngepasst.AddDays(1) - buchungFuerInkTag.DatumStart;
                    // A zero or negative span, which happens when a stop date lies before its
                    // start date, adds nothing and only writes a console line.
                    if (zeitraum.Days > 0)
                    {
                        tagesabschnitteDecimal += zeitraum.Days;
                    }
                    else
                    {
                        Console.WriteLine("Sollte nicht passieren");
                    }
                }
            }
            return tagesabschnitteDecimal / 365.2425m;
        }

        private void UrlaubBisAndern(object sender, EventArgs e)
        {
            // Opens the single-employee dialog for changing the vacation entitlement of this
            // employee.
            UrlaubsanspurchAendern.GUIEinzeln(this);
        }

        public static bool KontaktdatenPrivatInVerwendung(DatenZentrum dz)
        {
            // Only active employees are checked. One non-empty private postcode, city, address or
            // phone field is enough to return true.
            return dz.Mitarbeiter.Values.Where(x => x.Aktiv).Any(x => !string.IsNullOrEmpty(x.PLZPrivat) || !string.IsNullOrEmpty(x.OrtPrivat) || !string.IsNullOrEmpty(x.AdressePrivat) || !string.IsNullOrEmpty(x.TelefonPrivat));
        }

        public static bool KontaktdatenNotfallkontaktInVerwendung(DatenZentrum dz)
        {
            // Works like the private-contact check, but looks at the emergency contact name, phone
            // and note fields of active employees.
            return dz.Mitarbeiter.Values.Where(x => x.Aktiv).Any(x => !string.IsNullOrEmpty(x.NotfallkontaktName) || !string.IsNullOrEmpty(x.NotfallkontaktTelefon) || !string.IsNullOrEmpty(x.NotfallkontaktAnmerkung));
        }

        internal BOAufenthaltsgenehmigung GetMaxAufenthaltstitel()
        {
            // Returns this employee's residence permit with the latest stop date, or null when
            // none exists.
            return Program.Stamm.Aufenthaltsgenehmigungen.Values.Where(x => x.Mitarbeiter == this).OrderBy(x => x.Stopdatum).LastOrDefault();
        }

        /// <summary>
        /// Orders employees for a planning view of one department on one date. Each rule below is
        /// tried only when all earlier rules tie.
        /// </summary>
        public class WochenstundenComprarer : IComparer<BOMitarbeiter>
        {
            public DateTime Datum { get; set; }
            public BOAbteilung Abteilung { get; set; }
            public WochenstundenComprarer(DateTime d, BOAbteilung a)
            {
                Datum = d;
                Abteilung = a;
            }
            public int Compare(BOMitarbeiter x, BOMitarbeiter y)
            {
                // Employees of the given department come before all others, and after them come
                // those from the same branch as that department.
                if (x.Abteilung != this.Abteilung && y.Abteilung == this.Abteilung)
                {
                    return 1;
                }
                else if (y.Abteilung != this.Abteilung && x.Abteilung == this.Abteilung)
                {
                    return -1;
                }
                else if (x.Abteilung.Filiale != this.Abteilung.Filiale && y.Abteilung.Filiale == this.Abteilung.Filiale)
                {
                    return 1;
                }
                else if (y.Abteilung.Filiale != this.Abteilung.Filiale && x.Abteilung.Filiale == this.Abteilung.Filiale)
                {
                    return -1;
                }
                else if (x.AnzeigeRang != y.AnzeigeRang)
                {
                    // A lower display rank of the employee sorts first, then a lower display rank
                    // of the employment type.
                    return x.AnzeigeRang.CompareTo(y.AnzeigeRang);
                }
                else if (x.Beschaeftigungstyp.AnzeigeRang != y.Beschaeftigungstyp.AnzeigeRang)
                {
                    return x.Beschaeftigungstyp.AnzeigeRang.CompareTo(y.Beschaeftigungstyp.AnzeigeRang);
                }
                else
                {
                    // The weekly hours figure is taken from the normal-hours entry that applies on
                    // the comparer's date.
                    decimal x_woKontrollzahl = BONormalstunden.getAusMitarbeiterFuerDatum(x, Datum).WochenStundenKontrollzahl;
                    decimal y_woKontrollzahl = BONormalstunden.getAusMitarbeiterFuerDatum(y, Datum).WochenStundenKontrollzahl;
                    if (x_woKontrollzahl != y_woKontrollzahl)
                    {
                        // Comparing 100 minus the value reverses the order, so more weekly hours
                        // sort first. Example: 40 versus 20 compares 60 with 80, so the 40-hour
                        // employee comes first.
                        return (100 - x_woKontrollzahl).CompareTo(100 - y_woKontrollzahl);
                    }
                    else if (x.AbteilungsRolle != y.AbteilungsRolle)
                    {
                        return x.AbteilungsRolle.CompareTo(y.AbteilungsRolle);
                    }
                    else if (x.ParentFiliale != y.ParentFiliale)
                    {
                        return x.ParentFiliale.CompareTo(y.ParentFiliale);
                    }
                    else if (x.Abteilung != y.Abteilung)
                    {
                        return x.Abteilung.CompareTo(y.Abteilung);
                    }
                    else
                    {
                        // When every other rule ties, the employee type's own CompareTo decides
                        // the order.
                        return x.CompareTo(y);
                    }
                }
            }
        }
    }
}
