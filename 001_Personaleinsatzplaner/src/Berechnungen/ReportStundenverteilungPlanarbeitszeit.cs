/*
 * Builds a report of how planned staff and revenue capacity are spread over the day, compared with
 * the forecast revenue, per branch or per department, and shows it as CSV text, HTML line charts
 * or both. GUIShowReport checks the permission and lets the user edit the shared static Param
 * instance. It then loads employee assignment records and department day records for the chosen
 * period, warns about employees with zero capacity values and passes the data to CreateReport.
 * CreateReport cuts each department day into slots of Stueckelung width, then optionally merges
 * departments per branch and averages per weekday. CreateCharts and ToCsvString only read the
 * resulting DatenZeile list.
 */
using Cliver;
using Message = Cliver.Message;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Dialoge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools;
using Tools.Enums;
using Tools.Html;
using Tools.Sql;
using Tools.UITypeEditors;
using static Tools.Html.Charts;

namespace Personaleinsatzplaner.Berechnungen
{
    public class ReportStundenverteilungPlanarbeitszeit
    {
        /// <summary>
        /// Report settings edited in the parameter dialog; the attributes choose the converters,
        /// editors, categories and captions shown there. isValid also writes normalized values
        /// back, so the dates and the department list only reach their final form after it has run.
        /// </summary>
        public class Param : IParameterValidierung
        {
            /// <summary>
            /// Departments whose records are loaded; isValid replaces null with an empty list. In
            /// branch mode CreateChart also reads this list to build the chart subtitle.
            /// </summary>
            [TypeConverter(typeof(AbteilungsListConverter))]
            [Editor(typeof(AbteilungsAuswahlEditor), typeof(UITypeEditor))]
            [Category("Wo")]
            public List<BOAbteilung> Abteilung { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("Ausgabe")]
            [Description("Daten können zB in Tabellenverarbeitungsprogramm weiter ausgewertet werden")]
            [DisplayName("CSV (Tabelle)")]
            public bool AusgabeCSV { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("Ausgabe")]
            [Description("Daten können grafisch in Browser ausgewertet werden (Drucken möglich in Firefox und Edge, Internetexplorer hat damit Druckprobleme per 14.7.2017)")]
            [DisplayName("HTML (Grafik)")]
            public bool AusgabeGrafik { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("Ausgabe")]
            [Description("Anleitung zeigen")]
            [DisplayName("Bei HTML Anleitung inkludieren")]
            public bool AnleitungInkludieren { get; set; }

            [TypeConverter(typeof(DateConverter))]
            [Category("Wann")]
            [DisplayName("Start")]
            public DateTime DatumStart { get; set; }

            [TypeConverter(typeof(DateConverter))]
            [Category("Wann")]
            [DisplayName("Stop")]
            public DateTime DatumStop { get; set; }

            [Category("Wie")]
            public FilialeAbteilung Detailebene { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("Wann")]
            [Description("Auf Ja setzen, um zu verhindern, dass einzelne frühe/späte Ausreißer unnötig Platz verschwenden.")]
            [DisplayName("Nur Öffnungszeiten")]
            public bool NurOeffnungszeiten { get; set; }

            [TypeConverter(typeof(StatusListConverter))]
            [Editor(typeof(StatusAuswahlEditor), typeof(UITypeEditor))]
            [Category("Was")]
            [DisplayName("Status Filter")]
            public List<BOEinteilungStatus> Status { get; set; }

            /// <summary>
            /// Slot width in the same decimal unit as Startzeit and Stopzeit; the default 0.25
            /// makes a slot starting at 9.75 end at 10.0. It is also the step used to round the
            /// first and last slot of each branch.
            /// </summary>
            [Category("Wie")]
            [DisplayName("Stunden-Stückelung")]
            public decimal Stueckelung { get; set; }

            /// <summary>
            /// When set, CreateReport replaces the dated rows with one averaged row per branch,
            /// department and weekday, whose Datum stays null.
            /// </summary>
            [TypeConverter(typeof(BooleanconverterDE))]
            [Category("Wann")]
            [Description("Damit lassen sich Trends erkennen - zB Fr Vormittag immer zu stark besetzt, dafür Nachmittag zu schwach")]
            [DisplayName("Durchschnitt je Wochentag")]
            public bool AvgJeWochentag { get; set; }

            /// <summary>
            /// Start and stop date as dd.MM.yyyy, used in the HTML page title and as the chart date
            /// for rows without Datum.
            /// </summary>
            public string ZeitraumString
            {
                get
                {
                    return string.Format("{0:dd.MM.yyyy}-{1:dd.MM.yyyy}", DatumStart, DatumStop);
                }
            }

            /// <summary>
            /// Returns an empty string when the settings are usable, otherwise the first German
            /// error message. The dates lose their time of day before they are compared, so a start
            /// and stop on the same calendar day pass even when the start time is later.
            /// </summary>
            public string isValid()
            {
                if (Abteilung == null)
                    Abteilung = new List<BOAbteilung>();
                // Each date must lie within the supported range, bounds included, and this check
                // runs before the time of day is cut off.
                if (!DatumStart.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    return "Bitte Start-Datum auswählen";
                if (!DatumStop.IsBetweenII(statischeVariablen.SUPPORTED_DATETIME_MIN, statischeVariablen.SUPPORTED_DATETIME_MAX))
                    return "Bitte Stop-Datum auswählen";
                DatumStart = DatumStart.Date;
                DatumStop = DatumStop.Date;
                if (DatumStart > DatumStop)
                    return "Start muss <= Stop sein";

                return string.Empty;
            }
        }

        /// <summary>
        /// One report row: a day for a branch and department with its time slots, or after weekday
        /// averaging a weekday with null Datum. Abteilung is null on rows merged to branch level.
        /// </summary>
        public class DatenZeile
        {
            /// <summary>
            /// Values for one time slot. The absolute figures refer to the slot; the Prozent fields
            /// hold the slot's share of the day total as a fraction, for example 0.1 for a tenth.
            /// </summary>
            public class DatenZeileZeiten
            {
                public decimal AnzahlPersonen { get; set; }
                public decimal KapazitaetNachIstLeistung { get; set; }
                public decimal KapazitaetNachIstLeistungProzent { get; set; }
                public decimal KapazitaetNachSollLeistung { get; set; }
                public decimal KapazitaetNachSollLeistungProzent { get; set; }
                public decimal StartZeit { get; set; }
                public decimal StopZeit { get; set; }
                public decimal StundenVerplant { get; set; }
                public decimal StundenVerplantProzent { get; set; }
                public decimal UmsatzErwartet { get; set; }
                public decimal UmsatzErwartetAngepasstAnTagesIst { get; set; }
                public decimal UmsatzErwartetProzent { get; set; }
            }

            public BOAbteilung Abteilung { get; set; }
            public DateTime? Datum { get; set; }
            public BOFiliale Filiale { get; set; }
            public DayOfWeek Wochentag { get; set; }

            /// <summary>
            /// Slots keyed by their StartZeit; CreateReport adds them in ascending start order.
            /// </summary>
            public Dictionary<decimal, DatenZeileZeiten> Zeiten { get; set; }

            /// <summary>
            /// Merges the slot dictionaries of several rows by adding the values of slots with
            /// equal StartZeit, inserting the results in ascending start order. A slot found in
            /// only some inputs keeps the sum of the inputs that have it. The Prozent fields are
            /// added as well, so department shares of 0.10 and 0.20 become 0.30.
            /// </summary>
            public static Dictionary<decimal, DatenZeileZeiten> SumZeiten(IEnumerable<Dictionary<decimal, DatenZeileZeiten>> zeiten)
            {
                var ret = new Dictionary<decimal, DatenZeileZeiten>();
                foreach (var i in zeiten.SelectMany(x => x.Values).GroupBy(x => x.StartZeit).OrderBy(x => x.Key))
                {
                    // StopZeit comes from the first slot of the group; CreateReport builds all
                    // slots with one Stueckelung, so slots with equal start also share their stop.
                    var r = new DatenZeileZeiten
                    {
                        StartZeit = i.Key,
                        StopZeit = i.First().StopZeit,
                        KapazitaetNachIstLeistung = i.Sum(x => x.KapazitaetNachIstLeistung),
                        KapazitaetNachIstLeistungProzent = i.Sum(x => x.KapazitaetNachIstLeistungProzent),
                        KapazitaetNachSollLeistung = i.Sum(x => x.KapazitaetNachSollLeistung),
                        KapazitaetNachSollLeistungProzent = i.Sum(x => x.KapazitaetNachSollLeistungProzent),
                        StundenVerplant = i.Sum(x => x.StundenVerplant),
                        AnzahlPersonen = i.Sum(x => x.AnzahlPersonen),
                        StundenVerplantProzent = i.Sum(x => x.StundenVerplantProzent),
                        UmsatzErwartet = i.Sum(x => x.UmsatzErwartet),
                        UmsatzErwartetProzent = i.Sum(x => x.UmsatzErwartetProzent),
                        UmsatzErwartetAngepasstAnTagesIst = i.Sum(x => x.UmsatzErwartetAngepasstAnTagesIst),
                    };
                    ret.Add(i.Key, r);
                }
                return ret;
            }

            /// <summary>
            /// Groups like SumZeiten, but each value is the mean over the rows that contain that
            /// slot. A slot missing on some days is averaged only over the days that have it: 100
            /// and 200 on two of three days give 150, not 100.
            /// </summary>
            public static Dictionary<decimal, DatenZeileZeiten> AvgZeiten(IEnumerable<Dictionary<decimal, DatenZeileZeiten>> zeiten)
            {
                var ret = new Dictionary<decimal, DatenZeileZeiten>();
                foreach (var i in zeiten.SelectMany(x => x.Values).GroupBy(x => x.StartZeit).OrderBy(x => x.Key))
                {
                    var r = new DatenZeileZeiten
                    {
                        StartZeit = i.Key,
                        StopZeit = i.First().StopZeit,
                        KapazitaetNachIstLeistung = i.Average(x => x.KapazitaetNachIstLeistung),
                        KapazitaetNachIstLeistungProzent = i.Average(x => x.KapazitaetNachIstLeistungProzent),
                        KapazitaetNachSollLeistung = i.Average(x => x.KapazitaetNachSollLeistung),
                        KapazitaetNachSollLeistungProzent = i.Average(x => x.KapazitaetNachSollLeistungProzent),
                        StundenVerplant = i.Average(x => x.StundenVerplant),
                        AnzahlPersonen = i.Average(x => x.AnzahlPersonen),
                        StundenVerplantProzent = i.Average(x => x.StundenVerplantProzent),
                        UmsatzErwartet = i.Average(x => x.UmsatzErwartet),
                        UmsatzErwartetProzent = i.Average(x => x.UmsatzErwartetProzent),
                        UmsatzErwartetAngepasstAnTagesIst = i.Average(x => x.UmsatzErwartetAngepasstAnTagesIst)
                    };
                    ret.Add(i.Key, r);
                }
                return ret;
            }
        }

        /// <summary>
        /// Turns employee records (eL) and department day records (eaL) into report rows. For each
        /// branch, department and date it asks the profile helpers for slot values between von and
        /// bis and divides them by the day totals to get shares. It then applies the branch and
        /// weekday aggregation chosen in parameter. Only dates with at least one employee record
        /// produce a row.
        /// </summary>
        public static List<DatenZeile> CreateReport(IEnumerable<BOEinteilungMitarbeiterStunde> eL, IEnumerable<BOEinteilungAbteilung> eaL, Param parameter)
        {
            var dz = new List<DatenZeile>();

            // Lookup so each department's day records are found without scanning eaL; a department
            // without records yields an empty sequence, not an exception.
            var eaLbyAbteilung = eaL.ToLookup(x => x.Abteilung);

            // Branches come from the employee records, so a branch with forecasts but no planned
            // staff produces no rows.
            foreach (var filiale in eL.GroupBy(x => x.Abteilung.Filiale))
            {
                var oeg = filiale.Key.OeffnungszeitenProxyNeu();

                // The slot range starts from the earliest start and latest stop of any record of
                // the branch over the whole period, passed through RoundDownToNearest and
                // RoundUpToNearest with the slot width. All departments and days of the branch
                // therefore share one grid unless opening hours replace it below.
                decimal von = filiale.Min(x => x.Startzeit).RoundDownToNearest(parameter.Stueckelung);
                decimal bis = filiale.Max(x => x.Stopzeit).RoundUpToNearest(parameter.Stueckelung);
                // letzter is the start of the final slot: with bis 18.0 and width 0.25 it is
                // 17.75, and that slot ends at 18.0.
                decimal letzter = bis - parameter.Stueckelung;

                foreach (var abteilung in filiale.GroupBy(x => x.Abteilung))
                {
                    // Day records of this department keyed by date.
                    var eaLbyAbteilungDate = eaLbyAbteilung[abteilung.Key].ToLookup(x => x.Datum);
                    foreach (var d in abteilung.GroupBy(x => x.Datum))
                    {
                        // With NurOeffnungszeiten, a day whose opening hours give an entry through
                        // SingleOrEmpty with positive Duration uses that entry's morning start and
                        // evening stop as slot range. von, bis and letzter are declared outside
                        // the department and day loops, so a replaced range stays in effect for
                        // later days and departments of the same branch until another such day
                        // replaces it.
                        if (parameter.NurOeffnungszeiten)
                        {
                            var oegTag = oeg[d.Key];
                            if (oegTag.SingleOrEmpty()?.Duration > 0)
                            {
                                von = oegTag.SingleOrEmpty().StartMorgens.Value;
                                bis = oegTag.SingleOrEmpty().StopAbends.Value;
                                letzter = bis - parameter.Stueckelung;
                            }
                        }

                        // Only the first day record feeds the forecast profile and totals, while
                        // the full list goes to the capacity profiles. _ea is null when the
                        // department has no record for the day, which turns the expected values
                        // below into zeros.
                        var ea = eaLbyAbteilungDate[d.Key].ToList();
                        var _ea = ea.FirstOrDefault();

                        // BesetzungTester supplies the head count and attended hours per slot from
                        // this day's employee records.
                        var bT = new BesetzungTester(parameter.Stueckelung, d);

                        // pTEi is the forecast profile from the department day; pTE_Soll and
                        // pTE_Ist are capacity profiles from the employees, called with the same
                        // arguments except the last flag. Any of them may be null, and the slot
                        // values below then fall back to 0.
                        var pTEi = Besetzungsprofil.GetTagesProfil(_ea, von, bis, parameter.Stueckelung);
                        var pTE_Soll = BOEinteilungMitarbeiterStunde.GetTagesProfil(ea, d.ToList(), von, bis, parameter.Stueckelung, false, true);
                        var pTE_Ist = BOEinteilungMitarbeiterStunde.GetTagesProfil(ea, d.ToList(), von, bis, parameter.Stueckelung, false, false);

                        // Day totals that the per-slot shares are divided by.
                        var stundenGesamt = d.Sum(x => x.StundenDauer);
                        var umsatzPraemieGesamt = d.Sum(x => x.UmsatzFuerPraemie);
                        var umsatzIstGesamt = d.Sum(x => x.UmsatzNachIstLeistung);
                        // The day's expected revenue is UmsatzErwartet when it is positive,
                        // otherwise UmsatzPlan, and 0 without a day record.
                        var erwartetGesamt = _ea != null ? (_ea.UmsatzErwartet > 0 ? _ea.UmsatzErwartet : _ea.UmsatzPlan) : 0;
                        // Ratio of achieved to expected revenue, used to rescale the forecast
                        // curve to what the day actually brought: 1200 achieved against 1000
                        // expected gives 1.2, so a slot forecast of 50 becomes 60. Because
                        // erwartetGesamt is only positive when _ea exists, the check also keeps
                        // _ea from being null here.
                        var ausreisser = erwartetGesamt > 0 ? _ea.UmsatzErreicht / erwartetGesamt : 0;

                        var r = new DatenZeile
                        {
                            Filiale = filiale.Key,
                            Abteilung = abteilung.Key,
                            Datum = d.Key,
                            Wochentag = d.Key.DayOfWeek,
                            Zeiten = new Dictionary<decimal, DatenZeile.DatenZeileZeiten>()
                        };
                        // The row is added before its slots exist; the loop below fills this same
                        // instance.
                        dz.Add(r);
                        // One slot per step from von to letzter inclusive. Each share is the slot
                        // value divided by the day total, and 0 when the total is not positive or
                        // the profile is null; for example an Ist capacity of 150 in a day with
                        // 1500 gives 0.1.
                        for (decimal i = von; i <= letzter; i += parameter.Stueckelung)
                            r.Zeiten.Add(i, new DatenZeile.DatenZeileZeiten
                            {
                                StartZeit = i,
                                StopZeit = i + parameter.Stueckelung,
                                KapazitaetNachIstLeistung = pTE_Ist?[i] ?? 0,
                                KapazitaetNachIstLeistungProzent = umsatzIstGesamt > 0 && pTE_Ist != null ? pTE_Ist[i] / umsatzIstGesamt : 0,
                                KapazitaetNachSollLeistung = pTE_Soll?[i] ?? 0,
                                KapazitaetNachSollLeistungProzent = umsatzPraemieGesamt > 0 && pTE_Soll != null ? pTE_Soll[i] / umsatzPraemieGesamt : 0,
                                AnzahlPersonen = bT.GetRealbesetzung(i),
                                StundenVerplant = bT.GetStundenAnwesend(i),
                                StundenVerplantProzent = stundenGesamt > 0 ? bT.GetStundenAnwesend(i) / stundenGesamt : 0,
                                UmsatzErwartet = pTEi?[i] ?? 0,
                                UmsatzErwartetProzent = erwartetGesamt > 0 && pTEi != null ? pTEi[i] / erwartetGesamt : 0,
                                UmsatzErwartetAngepasstAnTagesIst = pTEi != null ? pTEi[i] * ausreisser : 0,
                            });
                    }
                }
            }

            // Branch level: rows of all departments with the same branch and date are merged with
            // SumZeiten, and Abteilung is left null.
            if (parameter.Detailebene == FilialeAbteilung.Filiale)
                dz = dz
                    .GroupBy(x => new { x.Filiale, x.Datum }).Select(x => new DatenZeile
                    {
                        Filiale = x.Key.Filiale,
                        Datum = x.Key.Datum,
                        Wochentag = x.Key.Datum.Value.DayOfWeek,
                        Zeiten = DatenZeile.SumZeiten(x.Select(y => y.Zeiten))
                    }).ToList();

            // Runs after the branch merge, so in branch mode it averages the daily branch totals.
            // Rows are grouped per branch, department and weekday and averaged with AvgZeiten;
            // Datum stays null, which CreateChart and ToCsvString treat as an aggregated row.
            if (parameter.AvgJeWochentag)
                dz = dz
                    .GroupBy(x => new { x.Filiale, x.Abteilung, x.Datum.Value.DayOfWeek })
                    .Select(x => new DatenZeile
                    {
                        Filiale = x.Key.Filiale,
                        Abteilung = x.Key.Abteilung,
                        Wochentag = x.Key.DayOfWeek,
                        Zeiten = DatenZeile.AvgZeiten(x.Select(y => y.Zeiten))
                    }).ToList();

            return dz;
        }

        /// <summary>
        /// Shared settings object, built once during the class's static initialization and reused
        /// by every GUIShowReport call, so changes made in the dialog remain for later runs. The
        /// default period, the last 90 days up to yesterday, is relative to that initialization,
        /// not to each call. It reads Program.Stamm at that moment, and its default departments are
        /// those with a positive UmsatzFilialeAnteilFaktor.
        /// </summary>
        static Param parameter = new Param
        {
            Status = Program.Stamm.Statusse.Values.Where(x => x.Hauptstatus && x.Leistungszeit).ToList(),
            Stueckelung = 0.25M,
            DatumStart = DateTime.Now.AddDays(-90),
            DatumStop = DateTime.Now.AddDays(-1),
            Abteilung = Program.Stamm.Abteilungen.SelectE(true, true).Where(x => x.UmsatzFilialeAnteilFaktor > 0).ToList(),
            Detailebene = FilialeAbteilung.Filiale,
            AvgJeWochentag = true,
            AusgabeGrafik = true,
            AusgabeCSV = false,
            NurOeffnungszeiten = true,
            AnleitungInkludieren = true
        };

        /// <summary>
        /// UI entry point: checks the permission, lets the user edit parameter, loads the data,
        /// warns about incomplete master data, then builds the report and opens the chosen outputs.
        /// CSV and HTML are independent; with both flags off, nothing is shown after the
        /// calculation.
        /// </summary>
        public static void GUIShowReport()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen, "Auswertung Einsatzplanung Tagesverlauf Check"))
                return;

            // A null result from the dialog is treated as cancel, and nothing is loaded.
            if (AktionParameters.ShowDialog(parameter, @"Abteilungen und Zeitraum auswählen") == null)
                return;

            var eL = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(parameter.DatumStart, parameter.DatumStop, parameter.Abteilung, parameter.Status, true);
            // Department days are kept only when they carry a plan or an expected revenue.
            var eaL = Program.Stamm.EinteilungAbteilung.SelectE(parameter.DatumStart, parameter.DatumStop, parameter.Abteilung, true).Where(x => x.UmsatzPlan > 0 || x.UmsatzErwartet > 0);

            // Records whose status has Hauptstatus set and whose capacity value is 0 are grouped
            // per employee, and each message lists the employee with one example date. The
            // warnings only inform; the report runs anyway.
            var ohneIST = eL.Where(x => x.Status.Hauptstatus && x.UmsatzNachIstLeistung == 0).GroupBy(x => x.Mitarbeiter);
            var ohnePraemienumsatz = eL.Where(x => x.Status.Hauptstatus && x.UmsatzFuerPraemie == 0).GroupBy(x => x.Mitarbeiter);
            if (ohneIST.Count() > 0)
                Message.Inform("Achtung, folgende Mitarbeiter haben in ihren Stammdaten keine 'Stundenleistung Möglich' hinterlegt. Dadurch wird die Auswertung verzerrt.\n" + string.Join("\n", ohneIST.Select(x => string.Format("{0} (eingeteilt zB am {1:d})", x.Key, x.First().Datum)).ToArray()));
            if (ohnePraemienumsatz.Count() > 0)
                Message.Inform("Achtung, folgende Mitarbeiter haben in ihrer Arbeitsvereinbarung keine 'Stundenleistung Soll' hinterlegt. Dadurch wird die Auswertung verzerrt.\n" + string.Join("\n", ohnePraemienumsatz.Select(x => string.Format("{0} (eingeteilt zB am {1:d})", x.Key, x.First().Datum)).ToArray()));

            var dz = CreateReport(eL, eaL, parameter);
            if (parameter.AusgabeCSV)
                TextMultiline.Show(ToCsvString(dz).ToString(), "Auswertung Tagesverlauf Abteilungen", "Auswertung", false, Program.Hauptfenster, "csv");
            if (parameter.AusgabeGrafik)
            {
                var charts = CreateCharts(dz, parameter);
                var anleitung = parameter.AnleitungInkludieren ? @"Diese Auswertung prüft ob bei der Einsatzplanung die vorgegebenen Umsatzprognosen berücksichtigt wurden.
Die schwarze Linie zeigt den prognostizierten Umsatzverlauf. Sie verläuft idealerweise zwischen der blauen Linie (Umsatz-Soll-Leistung laut Arbeitsvereinbarungen) und der orangenen Linie (Umsatz-Ist-Leistung (Kapazität) laut Erfahrungswerten von starken Tagen).
Die graue Linie zeigt an vergangenen Tagen den tatsächlichen Tagesumsatz verteilt nach dem Besetzungsprofil laut Stammdaten.
Beispiel Unterbesetzung erkennen: Erwarteter Umsatz lag über bekannter Kapazität und tatsächlicher Umsatz erreichte nur die Kapazitätsgrenze -> an diesem Tag hätte vielleicht mit mehr Leuten mehr Umsatz gemacht werden können.
Umgekehrt können auch Überbesetzungen erkannt werden. In der unteren Zeitleiste wird gezeigt, wo mehr (!+) oder weniger (!-) Leute hätten da sein sollen. Wenn einzelne Tage ausgewertet werden (nicht nach Wochentag gruppieren), wird dabei auch berücksichtigt, dass die Minimalbesetzung nicht unterschritten werden kann. Drucken wird von folgenden Browsern unterstützt: Chrome (bevorzugt, da Querformat automatisch erkannt wird), Edge, Firefox (nicht: Internet Explorer; Stand 14.7.2017)
" : string.Empty;
                // The HTML page is written to a temporary UTF-8 .htm file and opened with the
                // system's default handler for that file type.
                System.Diagnostics.Process.Start(Tools.IO.saveStringInTempfileUTF8(Charts.CreateLineChartsHtmlFile(charts.ToArray(), "Einsatzplanung Tagesverlauf Check " + parameter.ZeitraumString, anleitung, true), "htm"));
            }
        }

        /// <summary>
        /// Builds one line chart for a row, with maxYAchse as suggested upper bound of the y axis.
        /// Labels show each slot's time range, the head count for dated rows, and a "!+" or "!-"
        /// marker; the legend follows the dataset order.
        /// </summary>
        static chart CreateChart(decimal maxYAchse, DatenZeile d, Param parameter)
        {
            // The minimum staffing is used only for dated rows; for weekday averages it stays 0,
            // so it no longer limits the markers there.
            var minimalbesetzung = 0;
            if (d.Datum != null)
            {
                if (d.Abteilung != null)
                    minimalbesetzung = d.Abteilung.Minimalbesetzung;
                else if (d.Filiale != null)
                    minimalbesetzung = d.Filiale.Minimalbesetzung;
            }
            // In branch mode the subtitle lists the selected departments of the branch, unless
            // their UmsatzFilialeAnteilFaktor values sum to exactly 1, in which case it stays
            // empty; in department mode it is the department name.
            var abteilungen = parameter.Detailebene == FilialeAbteilung.Filiale ? parameter.Abteilung.Where(x => x.Filiale == d.Filiale) : null;
            var s = parameter.Detailebene == FilialeAbteilung.Filiale ? (abteilungen.Sum(x => x.UmsatzFilialeAnteilFaktor) == 1 ? string.Empty : "(" + string.Join(", ", abteilungen.Select(x => x.Bezeichnung).ToArray()) + ")") : d.Abteilung.Bezeichnung;

            // The GUID keeps the element names of several charts on one page apart. "!+" appears
            // when the head count is below the minimum while revenue is expected, or when both
            // capacities lie below both the forecast and the rescaled actual. "!-" needs more than
            // one person and more than the minimum, positive capacities above the forecast, and
            // both capacities scaled to one person fewer, capacity / n * (n - 1), still above
            // forecast and rescaled actual: 3 people with capacity 300 are checked as 200. The
            // head-count tests come first in the && chain, so the division never sees zero.
            var ch = new chart
            {
                htmlElementName = "chart" + Guid.NewGuid(),
                chartHeight = 670,
                chartMaxWidth = 940,
                options = new optionalSettings
                {
                    title = new optionalSettings.titleOptions
                    {
                        display = true,
                        text = string.Format("{0} / {1} / {2} / {3}", d.Filiale, s, Application.CurrentCulture.DateTimeFormat.GetDayName(d.Wochentag), d.Datum?.ToString("dd.MM.yyyy") ?? parameter.ZeitraumString)
                    },
                    scales = new optionalSettings.scaleOptions()
                    {
                        yAxes = new optionalSettings.scaleOptions.axesOptions()
                        {
                            ticks = new optionalSettings.scaleOptions.axesOptions.ticksOptions()
                            {
                                beginAtZero = true,
                                suggestedMax = maxYAchse
                            }
                        },
                    },
                    maintainAspectRatio = false,
                    responsive = true
                },
                type = "line",
                data = new dataSource
                {
                    labels = d.Zeiten.Values.Select(x => x.StartZeit.ToTimeStringRoundedHHmm() + "-" + x.StopZeit.ToTimeStringRoundedHHmm() + " (" + (d.Datum != null ? x.AnzahlPersonen.ToString() : string.Empty) + ((x.AnzahlPersonen < minimalbesetzung && x.UmsatzErwartet > 0) || (x.KapazitaetNachIstLeistung < x.UmsatzErwartet && x.KapazitaetNachSollLeistung < x.UmsatzErwartet && x.KapazitaetNachSollLeistung < x.UmsatzErwartetAngepasstAnTagesIst && x.KapazitaetNachIstLeistung < x.UmsatzErwartetAngepasstAnTagesIst) ? "!+" : string.Empty) + (x.AnzahlPersonen > minimalbesetzung && x.AnzahlPersonen > 1 && x.KapazitaetNachIstLeistung > 0 && x.KapazitaetNachSollLeistung > 0 && x.KapazitaetNachIstLeistung > x.UmsatzErwartet && x.KapazitaetNachSollLeistung > x.UmsatzErwartet && x.KapazitaetNachIstLeistung / x.AnzahlPersonen * (x.AnzahlPersonen - 1) > x.UmsatzErwartet && x.KapazitaetNachSollLeistung / x.AnzahlPersonen * (x.AnzahlPersonen - 1) > x.UmsatzErwartet && x.KapazitaetNachSollLeistung / x.AnzahlPersonen * (x.AnzahlPersonen - 1) > x.UmsatzErwartetAngepasstAnTagesIst && x.KapazitaetNachIstLeistung / x.AnzahlPersonen * (x.AnzahlPersonen - 1) > x.UmsatzErwartetAngepasstAnTagesIst ? "!-" : string.Empty) + ")").ToArray(),
                    datasets = new List<dataSource.dataset>(new dataSource.dataset[]
                    {
                        new dataSource.dataset
                        {
                            // The first three lines are always drawn: forecast in black, Soll
                            // capacity in blue, Ist capacity in red.
                            label = "Umsatz Prognose",
                            lineTension = 0,
                            fill = false,
                            pointRadius = 0,
                            backgroundColor = System.Drawing.Color.Black,
                            borderColor = System.Drawing.Color.Black,
                            data = d.Zeiten.Values.Select(x => x.UmsatzErwartet).ToArray(),
                            borderDash = new int[]{}
                        },
                        new dataSource.dataset
                        {
                            label = "Umsatz Kapazität laut [Stundenleistung Soll]",
                            lineTension = 0,
                            fill = false,
                            pointRadius = 0,

                            backgroundColor = System.Drawing.Color.Blue,
                            borderColor = System.Drawing.Color.Blue,
                            data = d.Zeiten.Values.Select(x => x.KapazitaetNachSollLeistung).ToArray(),
                            borderDash = new int[]{}
                        },
                        new dataSource.dataset
                        {
                            label = "Umsatz Kapazität laut [Stundenleistung Möglich]",
                            lineTension = 0,
                            fill = false,
                            pointRadius = 0,

                            backgroundColor = System.Drawing.Color.Red,
                            borderColor = System.Drawing.Color.Red,
                            data = d.Zeiten.Values.Select(x => x.KapazitaetNachIstLeistung).ToArray(),
                            borderDash = new int[]{}
                        },
                    }).ToArray()
                }
            };
            // The rescaled actual line, grey and dashed, is added only for aggregated rows or for
            // dates up to today.
            if (d.Datum == null || d.Datum <= DateTime.Now.Date)
                ch.data.datasets = ch.data.datasets.Concat(
                    new dataSource.dataset[]
                    {
                        new dataSource.dataset
                        {
                            label = "Umsatz Ist verteilt nach Ø Wochentag-Verlauf",
                            lineTension = 0,
                            fill = false,
                            pointRadius = 0,

                            backgroundColor = System.Drawing.Color.White,
                            borderColor = System.Drawing.Color.Gray,
                            data = d.Zeiten.Values.Select(x => x.UmsatzErwartetAngepasstAnTagesIst).ToArray(),
                            borderDash = new int[]{5, 10}
                        },
                    }).ToArray();
            return ch;
        }

        /// <summary>
        /// One chart per row, grouped by branch and department. The y-axis maximum is the largest
        /// value of the four plotted series over all rows of the group, so the charts of one
        /// department share a scale.
        /// </summary>
        static List<chart> CreateCharts(List<DatenZeile> data, Param parameter)
        {
            var charts = new List<chart>();

            foreach (var fa in data.GroupBy(x => new { x.Filiale, x.Abteilung }).OrderBy(x => x.Key.Filiale).ThenBy(x => x.Key.Abteilung))
            {
                var max1 = fa.Max(x => x.Zeiten.Max(y => y.Value.KapazitaetNachSollLeistung));
                var max2 = fa.Max(x => x.Zeiten.Max(y => y.Value.KapazitaetNachIstLeistung));
                var max3 = fa.Max(x => x.Zeiten.Max(y => y.Value.UmsatzErwartet));
                var max4 = fa.Max(x => x.Zeiten.Max(y => y.Value.UmsatzErwartetAngepasstAnTagesIst));
                var max = new decimal[] { max1, max2, max3, max4 }.Max();

                // Rows are sorted by date, then by weekday with Monday first: ((int)DayOfWeek + 6)
                // % 7 maps Monday (1) to 0 and Sunday (0) to 6, which orders weekday averages,
                // whose Datum is null, from Monday to Sunday.
                foreach (var d in fa.OrderBy(x => x.Datum).ThenBy(x => ((int)x.Wochentag + 6) % 7))
                {
                    var ch = CreateChart(max, d, parameter);
                    charts.Add(ch);
                }
            }
            return charts;
        }

        /// <summary>
        /// Writes one semicolon-separated line per slot, with the same row order as the charts and
        /// a trailing semicolon on every line including the header. Amounts are formatted without
        /// decimals and shares as percentages with two decimals, both in the current culture; a
        /// null Datum, branch or department gives an empty field.
        /// </summary>
        private static StringBuilder ToCsvString(List<DatenZeile> data)
        {
            var sb = new StringBuilder("Filiale;Abteilung;Datum;Wochentag;Start;Stop;UmsatzErwartet;UmsatzErwartetProzent;StundenVerplant;StundenVerplantProzent;KapazitaetNachSollLeistung;KapazitaetNachSollLeistungProzent;KapazitaetNachIstLeistung;KapazitaetNachIstLeistungProzent;UmsatzIstVerteiltNachAVGWochentagVerlauf;");
            sb.AppendLine();
            foreach (var d in data.OrderBy(x => x.Filiale).ThenBy(x => x.Abteilung).ThenBy(x => x.Datum).ThenBy(x => ((int)x.Wochentag + 6) % 7))
                foreach (var z in d.Zeiten)
                    sb.AppendLine(string.Format("{0};{1};{2:dd.MM.yyyy};{3};{4};{5};{6:0};{7:P2};{8};{9:P2};{10:0};{11:P2};{12:0};{13:P2};{14:0};",
                        d.Filiale?.Bezeichnung,
                        d.Abteilung?.Bezeichnung,
                        d.Datum,
                        Application.CurrentCulture.DateTimeFormat.GetDayName(d.Wochentag),
                        z.Value.StartZeit,
                        z.Value.StopZeit,
                        z.Value.UmsatzErwartet,
                        z.Value.UmsatzErwartetProzent,
                        z.Value.StundenVerplant,
                        z.Value.StundenVerplantProzent,
                        z.Value.KapazitaetNachSollLeistung,
                        z.Value.KapazitaetNachSollLeistungProzent,
                        z.Value.KapazitaetNachIstLeistung,
                        z.Value.KapazitaetNachIstLeistungProzent,
                        z.Value.UmsatzErwartetAngepasstAnTagesIst
                        ));
            return sb;
        }
    }
}
