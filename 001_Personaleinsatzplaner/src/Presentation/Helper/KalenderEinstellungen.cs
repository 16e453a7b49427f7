/*
 * Holds the display settings of the calendar views. These are named presets that switch rows,
 * summary columns and cell content on or off, together with the period unit (week or month) the
 * grid is built on. getKalenderAnsichten hands the presets out as a selection list. The chosen
 * instance then answers every period question: how many day columns to lay out, how far to step to
 * the next period, where a period starts and ends, and how headers are labelled. Each of these
 * switches on WocheOderMonat and throws NotImplementedException for any other value.
 * GetEinteilungsBeschriftung turns one employee's bookings for one day and one department into
 * coloured text lines for a cell, choosing its layout from the same settings; the presets are
 * static instances with public setters, so every caller holding one shares its state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ToolSammlung;
using Microsoft.VisualBasic;
using static Tools.Html.Templates;

namespace Personaleinsatzplaner.Presentation.Helper
{
    /// <summary>
    /// One combination of calendar view options; a new instance starts with every flag false,
    /// FontSize 8.25 and WocheOderMonat at its enum's zero value unless an initializer sets them.
    /// </summary>
    public class KalenderEinstellungen
    {
        #region Auswahllisten Values
        /// <summary>
        /// Urlaubsplanung preset: the only one with UngefaehreTageszeit cell text and the holiday
        /// row, and the only one that sums vacation hours without also showing normal hours.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_Urlaubsplanung = new KalenderEinstellungen()
        {
            Bezeichnung = "Urlaubsplanung",
            ShowRowUrlaubsplanung = true,
            ShowRowAbteilung = true,
            DarstellungsZellText = ZellText.UngefaehreTageszeit,
            ShowSpringer = false,
            ShowGanzeAbteilungen = false,
            ShowColSummeNormalstunden = false,
            ShowColSummeSuntdenAngerechnet = false,
            ShowColSummeStundenUrlaub = true,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = false,
            ShowColHeader = true,
            ShowAvgLeistungszeit = false,
            ShowRowJahr = true,
            ShowRowMonatOderWoche = true,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Monat,
        };

        /// <summary>
        /// Monthly credited-hours preset; it differs from AnsichtVorlage_MitarbeiterMehrere only in
        /// showing the department row and the year row and in its Bezeichnung.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_MitarbeiterNachAbteilung = new KalenderEinstellungen()
        {
            Bezeichnung = "Mitarbeiter nach Abteilung",
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = true,
            DarstellungsZellText = ZellText.StundenAngerechnet,
            ShowSpringer = false,
            ShowGanzeAbteilungen = false,
            ShowColSummeNormalstunden = true,
            ShowColSummeSuntdenAngerechnet = true,
            ShowColSummeStundenUrlaub = true,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = false,
            ShowColHeader = true,
            ShowAvgLeistungszeit = false,
            ShowRowJahr = true,
            ShowRowMonatOderWoche = true,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Monat,
        };


        /// <summary>
        /// Shown as "Abteilung Überblick": whole departments including Springer, one start/stop
        /// pair per day, the month-end balance and the average service-time column; it matches the
        /// "Abteilung Detail" preset except for the cell mode and the task and comment flags.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_StartStopZeitenBetaTest = new KalenderEinstellungen()
        {
            Bezeichnung = "Abteilung Überblick",
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = true,
            DarstellungsZellText = ZellText.StartStopJeTag,
            ShowSpringer = true,
            ShowGanzeAbteilungen = true,
            ShowColSummeNormalstunden = false,
            ShowColSummeSuntdenAngerechnet = false,
            ShowColSummeStundenUrlaub = false,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = true,
            ShowColHeader = true,
            ShowAvgLeistungszeit = true,
            ShowRowJahr = true,
            ShowRowMonatOderWoche = true,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Monat,
            
        };

        /// <summary>
        /// "Abteilung Detail": like the overview preset, but with one start/stop pair per booking
        /// run, plus tasks and the comment row.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_Monatsansicht = new KalenderEinstellungen()
        {
            Bezeichnung = "Abteilung Detail",
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = true,
            DarstellungsZellText = ZellText.StartStopJeEinteilung,
            ShowSpringer = true,
            ShowGanzeAbteilungen = true,
            ShowColSummeNormalstunden = false,
            ShowColSummeSuntdenAngerechnet = false,
            ShowColSummeStundenUrlaub = false,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = true,
            ShowColHeader = true,
            ShowAvgLeistungszeit = true,
            ShowRowJahr = true,
            ShowRowMonatOderWoche = true,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Monat,
            ShowAufgaben = true,
            ShowRowKommentar = true,
        };

        /// <summary>
        /// Weekly plan: seven day columns, no year, period or column header rows, and Sunday always
        /// shown because HideColSonntagWennNichtsEingeplant is false; it keeps the credited-hours
        /// and average service-time columns.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_AbteilungWochenplan = new KalenderEinstellungen()
        {
            Bezeichnung = "Abteilung Wochenplan",
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = true,
            DarstellungsZellText = ZellText.StartStopJeEinteilung,
            ShowSpringer = true,
            ShowGanzeAbteilungen = true,
            ShowColSummeNormalstunden = false,
            FontSize = 8.25f,
            ShowColSummeSuntdenAngerechnet = true,
            ShowColSummeStundenUrlaub = false,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = false,
            ShowColHeader = false,
            HideColSonntagWennNichtsEingeplant = false,
            ShowAvgLeistungszeit = true,
            ShowRowJahr = false,
            ShowRowMonatOderWoche = false,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Woche,
            ShowAufgaben = true,
            ShowRowKommentar = true,
        };

        /// <summary>
        /// Weekly notice: like the weekly plan but without summary columns or average service time,
        /// and it hides Sunday when nothing is planned.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_AbteilungArbeitsWochenplan = new KalenderEinstellungen()
        {
            Bezeichnung = "Abteilung Wochenaushang",   
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = true,
            DarstellungsZellText = ZellText.StartStopJeEinteilung,
            ShowSpringer = true,
            ShowGanzeAbteilungen = true,
            ShowAufgaben = true,
            ShowColSummeNormalstunden = false,
            FontSize = 8.25f,
            ShowColSummeSuntdenAngerechnet = false,
            ShowColSummeStundenUrlaub = false,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = false,
            ShowColHeader = false,
            HideColSonntagWennNichtsEingeplant = true,
            ShowAvgLeistungszeit = false,
            ShowRowJahr = false,
            ShowRowMonatOderWoche = false,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Woche,
            ShowRowKommentar = true,
        };
        /// <summary>
        /// Same as the weekly notice plus NichtleistungAusblenden, which makes
        /// GetEinteilungsBeschriftung drop every booking without service time and any non-service
        /// day entry.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_AbteilungArbeitsWochenplanOhneNichtleistung = new KalenderEinstellungen()
        {
            Bezeichnung = "Wochenaushang Leistungszeit",
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = true,
            DarstellungsZellText = ZellText.StartStopJeEinteilung,
            ShowSpringer = true,
            ShowGanzeAbteilungen = true,
            ShowAufgaben = true,
            ShowColSummeNormalstunden = false,
            FontSize = 8.25f,
            ShowColSummeSuntdenAngerechnet = false,
            ShowColSummeStundenUrlaub = false,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = false,
            ShowColHeader = false,
            HideColSonntagWennNichtsEingeplant = true,
            ShowAvgLeistungszeit = false,
            ShowRowJahr = false,
            ShowRowMonatOderWoche = false,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Woche,
            NichtleistungAusblenden = true,
            ShowRowKommentar = true,
        };
        /// <summary>
        /// Single employee: no department row, no period rows, the employee heading row shown, one
        /// start/stop pair per day and all three hour sums.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_MitarbeiterEinzel = new KalenderEinstellungen()
        {
            Bezeichnung = "Mitarbeiter 1 (einzeln)",
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = false,
            DarstellungsZellText = ZellText.StartStopJeTag,
            ShowSpringer = false,
            ShowGanzeAbteilungen = false,
            ShowColSummeNormalstunden = true,
            ShowColSummeSuntdenAngerechnet = true,
            ShowColSummeStundenUrlaub = true,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = false,
            ShowColHeader = true,
            ShowAvgLeistungszeit = false,
            ShowRowJahr = false,
            ShowRowMonatOderWoche = false,
            ShowRowMitarbeiterUeberschrift = true,
            WocheOderMonat = WocheOderMonat.Monat,
        };

        /// <summary>
        /// Several employees: credited hours in each cell and the three hour sums, with the month
        /// row but no year row.
        /// </summary>
        public static KalenderEinstellungen AnsichtVorlage_MitarbeiterMehrere = new KalenderEinstellungen()
        {
            Bezeichnung = "Mitarbeiter 2+ (mehrere)",
            ShowRowUrlaubsplanung = false,
            ShowRowAbteilung = false,
            DarstellungsZellText = ZellText.StundenAngerechnet,
            ShowSpringer = false,
            ShowGanzeAbteilungen = false,
            ShowColSummeNormalstunden = true,
            ShowColSummeSuntdenAngerechnet = true,
            ShowColSummeStundenUrlaub = true,
            ShowColSaldoMonatsanfang = false,
            ShowColSaldoMonatsende = false,
            ShowColHeader = true,
            ShowAvgLeistungszeit = false,
            ShowRowJahr = false,
            ShowRowMonatOderWoche = true,
            ShowRowMitarbeiterUeberschrift = false,
            WocheOderMonat = WocheOderMonat.Monat,
        };
        #endregion

        /// <summary>
        /// Period unit of the grid; every method in the period region below and the weekly/monthly
        /// branch of GetEinteilungsBeschriftung switch on it.
        /// </summary>
        public WocheOderMonat WocheOderMonat { get; set; }

        /// <summary>
        /// Überschrift des Auswahleintrags
        /// </summary>
        public string Bezeichnung { get; set; }

        /// <summary>
        /// Wird die Zeile mit den Abkürztungen der urlaubsrelevanten Feiertage angezeigt?
        /// </summary>
        /// <remarks>PFLICHT für Urlaubsplanung</remarks>
        public bool ShowRowUrlaubsplanung { get; set; }

        /// <summary>
        /// Wird für jede Abteilung eine eigene Zeile angezeigt? Wenn nicht, dann wird eine Spalte #SUM für die Summe der Woche
        /// </summary>
        /// <remarks>PFLICHT für Mitarbeiter individuelle Anzeigen, Mitarbeiter Summenanzeige und Urlaubsplanung</remarks>
        public bool ShowRowAbteilung { get; set; }

        /// <summary>
        /// Art des Zelleninhaltes 
        /// </summary>
        /// <remarks>Nur Urlaubsplanung verwendet UngefaehreTageszeit, bedeutet alle Änderungen außer Urlaub und Gleitzeit gehen verloren</remarks>
        public ZellText DarstellungsZellText;

        /// <summary>
        /// Springer anzeigen?
        /// </summary>
        public bool ShowSpringer;

        /// <summary>
        /// Not consulted by GetEinteilungsBeschriftung; among the presets, only the department
        /// detail preset and the three weekly ones set it true.
        /// </summary>
        public bool ShowAufgaben;

        /// <summary>
        /// Alle Mitarbeiter von verstecken Abteilungen anzeigen? (jeder Mitarbeiter einer Springerabteilung wird angezeigt, selbst wenns ne Abteilung ist die sonst ausgeblendet ist)
        /// </summary>
        public bool ShowGanzeAbteilungen { get; set; }


        /// <summary>
        /// True wenn Auswertungsspalte für Normalstunden (bezahlte Soll Arbeitszeit in Stunden) angezeigt werden soll
        /// </summary>
        public bool ShowColSummeNormalstunden { get; set; }

        /// <summary>
        /// True wenn Auswertungsspalte für die angerechneten Stunden angezeigt werden soll
        /// </summary>
        public bool ShowColSummeSuntdenAngerechnet { get; set; }


        /// <summary>
        /// True wenn Auswertungsspalte für Stunden Urlaub / sonstige Abwesenheit (von innerhalb der Normalstunden) angezeigt werden soll
        /// </summary>
        public bool ShowColSummeStundenUrlaub { get; set; }

        /// <summary>
        /// True wenn Auswertungsspalte mit SaldoMonatsanfang angezeigt werden soll
        /// </summary>
        public bool ShowColSaldoMonatsanfang { get; set; }

        /// <summary>
        /// True wenn Auswertungsspalte mit SaldoMonatsende angezeigt werden soll
        /// </summary>
        public bool ShowColSaldoMonatsende { get; set; }

        /// <summary>
        /// true wenn die 1. Zeile ganz oben angezeigt werden soll, dort wird die Spaltenüberschrift (leistungszeit etc.) angezeigt, als auch REDUZIERT die Monatsüberschrift (bestehen bleibt der gestrichelte Separator)
        /// </summary>
        public bool ShowColHeader { get; set; }

        /// <summary>
        /// ShowColHeader aktiv zeigt die Leistungszeiten und Zeitaufwand des Mitarbeiters
        /// </summary>
        public bool ShowAvgLeistungszeit { get; set; }

        /// <summary>
        /// Die Weile mit dem Jahr
        /// </summary>
        public bool ShowRowJahr { get; set; }

        /// <summary>
        /// Zeile mit der Monatsnummer oder KW
        /// </summary>
        public bool ShowRowMonatOderWoche { get; set; }

        /// <summary>
        /// Zeile mit dem Mitarbeiter, wird angezeigt wenn eine Zeile für alle Mitarbeiter angezeigt wird
        /// </summary>
        public bool ShowRowMitarbeiterUeberschrift { get; set; }

        /// <summary>
        /// Sonntag soll nicht angezeigtwerden wenn nichts eingeteilt ist
        /// </summary>
        public bool HideColSonntagWennNichtsEingeplant { get; set; }

        /// <summary>
        /// Sonderwunsch für Wochenplan: es soll NICHT Leistungszeit angezeigt werden, Einteilungen ohne Leistungszeit werden ausgeblendet.
        /// </summary>
        public bool NichtleistungAusblenden { get; internal set; }

        /// <summary>
        /// Returns Bezeichnung, so a list control that shows items through ToString displays the
        /// preset name.
        /// </summary>
        public override string ToString()
        {
            return this.Bezeichnung;
        }

        /// <summary>
        /// True only for the two cell modes that print clock times; StundenAngerechnet and
        /// UngefaehreTageszeit give false.
        /// </summary>
        public bool UhrzeitenSichtbar =>
            this.DarstellungsZellText == ZellText.StartStopJeTag || this.DarstellungsZellText == ZellText.StartStopJeEinteilung;

        /// <summary>
        /// Builds a new list on each call, but its items are the shared static presets, so changing
        /// a property on an item changes it for every caller; the list order is the order in which
        /// the views are offered.
        /// </summary>
        public static List<KalenderEinstellungen> getKalenderAnsichten()
        {
            return new List<KalenderEinstellungen>()
            {
                AnsichtVorlage_MitarbeiterEinzel,
                AnsichtVorlage_MitarbeiterMehrere,
                AnsichtVorlage_MitarbeiterNachAbteilung,
                AnsichtVorlage_Urlaubsplanung,
                AnsichtVorlage_StartStopZeitenBetaTest,
                AnsichtVorlage_Monatsansicht,
                AnsichtVorlage_AbteilungWochenplan,
                AnsichtVorlage_AbteilungArbeitsWochenplan,
                AnsichtVorlage_AbteilungArbeitsWochenplanOhneNichtleistung
            };
        }

        #region SomeWeirdWocheMonatMethodes





        /// <summary>
        /// Maps the period unit to the Visual Basic DateInterval of the same granularity
        /// (WeekOfYear or Month), for date functions that take an interval argument.
        /// </summary>
        internal DateInterval DateInterval
        {
            get
            {
                switch (WocheOderMonat)
                {
                    case WocheOderMonat.Woche: return DateInterval.WeekOfYear;
                    case WocheOderMonat.Monat: return DateInterval.Month;
                    default: throw new NotImplementedException();
                }
            }
        }
        /// <summary>
        /// Day columns per period: 7 for a week, and 31 for a month so that the longest month fits;
        /// shorter months leave trailing columns unused.
        /// </summary>
        internal int TagSpaltenAnzahlSoll
        {
            get
            {
                switch (WocheOderMonat)
                {
                    case WocheOderMonat.Woche: return 7;
                    case WocheOderMonat.Monat: return 31;
                    default: throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Fixed to A4 landscape for every preset.
        /// </summary>
        public sizes PrintSize => sizes.A4_quer;

        /// <summary>
        /// Moves a date by count periods, and a negative count moves it back. A week adds
        /// TagSpaltenAnzahlSoll*count days, so a count of 2 adds 14 days. A month uses AddMonths,
        /// which clamps the day to the target month's length, so the 31st of January plus one month
        /// gives the last day of February.
        /// </summary>
        internal DateTime IncrementOneMeassurement(DateTime i, int count)
        {
            switch (WocheOderMonat)
            {
                case WocheOderMonat.Woche: return i.AddDays(TagSpaltenAnzahlSoll * count);
                case WocheOderMonat.Monat: return i.AddMonths(count);
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Week case relies on the week number from the GetWeek extension being 1; month case is
        /// true only in January.
        /// </summary>
        internal bool IsFirstWeekOrMonthOfYear(DateTime i)
        {
            switch (WocheOderMonat)
            {
                case WocheOderMonat.Woche: return i.GetWeek().WeekOfYear == 1;
                case WocheOderMonat.Monat: return i.Month == 1;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Period header text: "KW " plus the GetWeek week number, or the full month name in the
        /// current culture via the "MMMM" format.
        /// </summary>
        internal string GetBeschriftungMonatOderWoche(DateTime d)
        {
            switch (WocheOderMonat)
            {
                case WocheOderMonat.Woche: return string.Format("KW {0}", d.GetWeek().WeekOfYear);
                case WocheOderMonat.Monat: return d.ToString("MMMM");
                default: throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Day column header. The week layout gives the full weekday name followed by day and month
        /// as dd.MM. The month layout gives the day number directly followed by the abbreviated
        /// weekday, with no space, so the 3rd falling on a Monday gives "3Mo" under a German
        /// culture.
        /// </summary>
        internal string GetBeschriftungTagSpalte(DateTime checkdate)
        {
            switch (WocheOderMonat)
            {
                case WocheOderMonat.Woche: return checkdate.ToString("dddd dd.MM");
                case WocheOderMonat.Monat: return checkdate.Day.ToString() + checkdate.ToString("ddd");
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Rounds a date down to the first day of its week or month using the GetWeek/GetMonth
        /// extensions; paired with GetStopAufgerundet it spans whole periods.
        /// </summary>
        internal DateTime GetStartAbgerundet(DateTime d)
        {
            switch (WocheOderMonat)
            {
                case WocheOderMonat.Woche: return d.GetWeek().StartOfWeek;
                case WocheOderMonat.Monat: return d.GetMonth().StartOfMonth;
                default: throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Counterpart of GetStartAbgerundet: moves the date to the period's last day as given by
        /// StopOfWeek or StopOfMonth.
        /// </summary>
        internal DateTime GetStopAufgerundet(DateTime d)
        {
            switch (WocheOderMonat)
            {
                case WocheOderMonat.Woche: return d.GetWeek().StopOfWeek;
                case WocheOderMonat.Monat: return d.GetMonth().StopOfMonth;
                default: throw new NotImplementedException();
            }
        }

        #endregion

        /// <summary>
        /// The default equals the value the weekly presets set explicitly, so all presets end up at
        /// 8.25.
        /// </summary>
        public float FontSize { get; set; } = 8.25f;

        /// <summary>
        /// Set true only by the department detail preset and the three weekly presets.
        /// </summary>
        public bool ShowRowKommentar { get; set; }

        /// <summary>
        /// Builds the coloured text lines for one day cell of department a. eintAuszuwerten holds
        /// the day's hour bookings, which may lie in several departments; tagesEinteilung is the
        /// optional whole-day entry. The layout depends on WocheOderMonat and, for months, on
        /// DarstellungsZellText. A month view with any other cell mode gets an empty list, and the
        /// result is also empty when nothing matches.
        /// </summary>
        internal List<FarbTextZeile> GetEinteilungsBeschriftung(List<BOEinteilungMitarbeiterStunde> eintAuszuwerten, 
            BOEinteilungMitarbeiterTag tagesEinteilung, 
            BOAbteilung a, 
            IEnumerable<BOAbteilung> alleSichtbarenAbteilungen)
        {
            List<FarbTextZeile> output = new List<FarbTextZeile>();

            // Filtering reassigns the parameter to a new list, so the caller's list is not
            // changed.
            if (this.NichtleistungAusblenden)
            {
                eintAuszuwerten = eintAuszuwerten.Where(x => x.Status.Leistungszeit).ToList();
                //Gleitzeit  ist kein tag einteilungsstatus
                if (tagesEinteilung != null && tagesEinteilung.Status.NichtLeistungszeit)
                    tagesEinteilung = null;
            }

            
            // Weekly layout: one line per booking run showing the time span and the status
            // shorthand; DarstellungsZellText is not consulted in this branch.
            if(WocheOderMonat == WocheOderMonat.Woche)
            {
                
                // Sorting first puts both the own and the foreign runs in time order; the later
                // Except keeps this order.
                List<BOEinteilungMitarbeiterStunde> einsOrder = eintAuszuwerten.OrderBy(x => x.Startzeit).ToList();


                List<BOEinteilungMitarbeiterStunde> eins = einsOrder.Where(x => x.Abteilung == a).ToList();




                // A run continues only while status and department stay the same and each booking
                // ends exactly when the next one starts. For example, 08:00–10:00 and 10:00–12:00
                // with one status, then 13:00–15:00 with the same status, give two runs because of
                // the gap at 12:00. These print roughly as "08:00 - 12:00 (X)" and "13:00 - 15:00
                // (X)", as formatted by ToTimeStringRoundedHHmm.
                List<IEnumerable<BOEinteilungMitarbeiterStunde>> einsGruppiert_ArbeitsStatusNacheinander = eins.GroupAdjacentBy((x, y) => x.Status == y.Status && x.Abteilung == y.Abteilung && x.Stopzeit == y.Startzeit).ToList();

                string ausgabe = string.Empty;
                if (eins.Count > 0) //habe die einteilung in meiner eigenen abteilung gefunden
                {
                    foreach (IEnumerable<BOEinteilungMitarbeiterStunde> kennWillAlleMitGleicherArbeitsTaetigkeit in einsGruppiert_ArbeitsStatusNacheinander)
                    {
                        // Each run spans from its first booking's start to its last booking's stop
                        // and takes the first booking's status colour and TastenKuerzel.
                        output.Add(new FarbTextZeile() { Text = kennWillAlleMitGleicherArbeitsTaetigkeit.First().Startzeit.ToTimeStringRoundedHHmm() + " - " + kennWillAlleMitGleicherArbeitsTaetigkeit.Last().Stopzeit.ToTimeStringRoundedHHmm() + " (" + kennWillAlleMitGleicherArbeitsTaetigkeit.First().Status.TastenKuerzel + ")", Farbe = kennWillAlleMitGleicherArbeitsTaetigkeit.First().Status.Farbe });
                    }
                }


                // Bookings of the same day in other departments; Except uses default equality and
                // also removes duplicate entries.
                List<BOEinteilungMitarbeiterStunde> eingeteilteFremdeAbteilung = einsOrder.Except(eins).ToList();

                if (eingeteilteFremdeAbteilung.Count() > 0)
                {
                    if (!string.IsNullOrEmpty(ausgabe))
                    {
                        ausgabe += "\r\n"; //begrenzer zwischen eigenen und fremden abteilungseinteilungen
                    }

                    //es wäre möglich, dass der Mitarbeiter irgendwo zwischendrin bei einer fremden Abteilung arbeitet (und kein End / Anfang hat) (momentan nicht möglich?)
                    if (eingeteilteFremdeAbteilung.Select(x => x.Abteilung).Distinct().Except(alleSichtbarenAbteilungen).Count() == 0)
                    {
                        // Every foreign department is visible, so runs merge by department and
                        // contiguity alone, ignoring status, and print in square brackets with the
                        // short department name relative to a's Filiale, on white.
                        foreach (IEnumerable<BOEinteilungMitarbeiterStunde> kennWillAlleMitGleicherFremdenAbtName in eingeteilteFremdeAbteilung.GroupAdjacentBy((x, y) => x.Abteilung == y.Abteilung && x.Stopzeit == y.Startzeit).ToList())
                        {
                            output.Add(new FarbTextZeile() { Text = "[" + kennWillAlleMitGleicherFremdenAbtName.First().Abteilung.GetBezeichnungMitFilialeVorangestelltMax4Stellen(a.Filiale) + ": " + kennWillAlleMitGleicherFremdenAbtName.First().Startzeit.ToTimeStringRoundedHHmm() + " - " + kennWillAlleMitGleicherFremdenAbtName.Last().Stopzeit.ToTimeStringRoundedHHmm() + "]",  Farbe = Color.White});
                        }
                    }
                    else //ein Mitarbeiter auch Arbeitsstelle in einer nicht sichtbaren Abteilung
                    {

                        // At least one foreign department is not among the visible ones, so every
                        // foreign run, visible or not, is also split by status and carries the
                        // status shorthand inside the brackets.
                        foreach (IEnumerable<BOEinteilungMitarbeiterStunde> kennWillAlleMitGleicherFremdenAbtName in eingeteilteFremdeAbteilung.GroupAdjacentBy((x, y) => x.Status == y.Status && x.Abteilung == y.Abteilung && x.Stopzeit == y.Startzeit).ToList())
                        {
                            output.Add(new FarbTextZeile() { Text = "[" + kennWillAlleMitGleicherFremdenAbtName.First().Abteilung.GetBezeichnungMitFilialeVorangestelltMax4Stellen(a.Filiale) + ": " + kennWillAlleMitGleicherFremdenAbtName.First().Startzeit.ToTimeStringRoundedHHmm() + " - " + kennWillAlleMitGleicherFremdenAbtName.Last().Stopzeit.ToTimeStringRoundedHHmm() + " (" + kennWillAlleMitGleicherFremdenAbtName.First().Status.TastenKuerzel + ")]", Farbe = Color.White});
                        }
                    }
                }

                //einteilungstag anzeigen (urlaub, krank, feiertag usw.)
                if (tagesEinteilung != null)
                {                    //Text für tageseinteilungsstatus
                    // The whole-day entry is always the final line, shown as its TastenKuerzel in
                    // parentheses in its own colour; under NichtleistungAusblenden it was already
                    // removed if it counts as non-service time.
                    output.Add(new FarbTextZeile() { Text = "(" + tagesEinteilung.Status.TastenKuerzel + ")", Farbe = tagesEinteilung.Status.Farbe });
                }

            }
            else if (WocheOderMonat == WocheOderMonat.Monat)
            {
                // Month layout with times per booking run: two lines per run, the start and then
                // the stop.
                if (DarstellungsZellText == ZellText.StartStopJeEinteilung)
                {
                    // Only own-department bookings, sorted so the runs are in time order; the
                    // grouping below ignores department because all entries share a.
                    List<BOEinteilungMitarbeiterStunde> eins = eintAuszuwerten.Where(x => x.Abteilung == a).OrderBy(x => x.Startzeit).ToList();
                    //bei wechsel der arbeitsaktivität mit start & stop versehen

                    foreach (IEnumerable<BOEinteilungMitarbeiterStunde> kennWillAlleMitGleicherArbeitsTaetigkeit in eins.GroupAdjacentBy((x, y) => x.Stopzeit == y.Startzeit && x.Status == y.Status))
                    {
                        // A run requires equal status, so both lines share one colour; the stop
                        // line sets RahmenUnten to mark where a run ends.
                        output.Add(new FarbTextZeile() { Text = kennWillAlleMitGleicherArbeitsTaetigkeit.First().Startzeit.ToTimeStringRoundedHHmm() ?? "", Farbe = kennWillAlleMitGleicherArbeitsTaetigkeit.First().Status.Farbe });
                        output.Add(new FarbTextZeile() { Text = kennWillAlleMitGleicherArbeitsTaetigkeit.Last().Stopzeit.ToTimeStringRoundedHHmm() ?? "", Farbe = kennWillAlleMitGleicherArbeitsTaetigkeit.Last().Status.Farbe, RahmenUnten =  true });
                    }

                    // Foreign departments appear once each, in order of first occurrence, as an
                    // apostrophe plus the short name on white, without times.
                    foreach (BOAbteilung abt in eintAuszuwerten.Except(eins)?.Select(x => x.Abteilung).Distinct().ToList())
                    {
                        output.Add(new FarbTextZeile() { Text = "'" + abt.GetBezeichnungMitFilialeVorangestelltMax4Stellen(a.Filiale), Farbe = Color.White });
                    }



                    //einteilungstag anzeigen (urlaub, krank, feiertag usw.)
                    if (tagesEinteilung != null)
                        //Text für tageseinteilungsstatus
                        output.Add(new FarbTextZeile() { Text = tagesEinteilung.Status.Kuerzel ?? "", Farbe = tagesEinteilung.Status.Farbe });

                    // Before this check, the day entry was added using Status.Kuerzel, not the
                    // TastenKuerzel used by the weekly layout. The border on the final line is
                    // cleared so the cell does not end with a separator. This only matters when
                    // the last line is a stop line, that is, when no foreign department and no day
                    // entry follow it.
                    if (output.Count > 0)
                    {
                        // The list holds the FarbTextZeile objects themselves, so changing this
                        // one changes the returned line.
                        FarbTextZeile last = output.Last();
                        if (last.RahmenUnten)
                            last.RahmenUnten = false;
                    }
                }
                else if (DarstellungsZellText == ZellText.StartStopJeTag)
                {
                    // Month layout with one start/stop pair per day: the pair spans all
                    // own-department bookings and ignores gaps and status changes.
                    List<BOEinteilungMitarbeiterStunde> eins = eintAuszuwerten.Where(x => x.Abteilung == a).ToList();
                    if (eins.Count > 0)
                    {
                        // This list is not sorted, so the pair spans the day only if
                        // eintAuszuwerten arrives in time order. A day entry's colour overrides
                        // the booking colours on both lines, and this layout adds no separate line
                        // for the day entry.
                        output.Add(new FarbTextZeile() { Text = eins.First().Startzeit.ToTimeStringRoundedHHmm() ?? "", Farbe = tagesEinteilung?.Status.Farbe ?? eins.First().Status.Farbe });
                        output.Add(new FarbTextZeile() { Text = eins.Last().Stopzeit.ToTimeStringRoundedHHmm() ?? "", Farbe = tagesEinteilung?.Status.Farbe ?? eins.Last().Status.Farbe });
                    }

                    // Same foreign-department markers as in the per-run month layout.
                    foreach (BOAbteilung abt in eintAuszuwerten.Except(eins)?.Select(x => x.Abteilung).Distinct().ToList())
                    {
                        output.Add(new FarbTextZeile() { Text = "'" + abt.GetBezeichnungMitFilialeVorangestelltMax4Stellen(a.Filiale), Farbe = Color.White });
                    }
                }
            }


            // A fresh list owned by the caller; it may be empty.
            return output;
        }


    }
}
