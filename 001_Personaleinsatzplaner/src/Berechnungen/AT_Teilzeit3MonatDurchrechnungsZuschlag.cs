/*
 * Computes, per employee, a surcharge on hours carried over at the end of a period (surcharge
 * basis times a factor). ShowGUI checks the permission, lets the user edit the shared DefaultParam
 * in a dialog, runs Calc on it and shows the rows with a sum row from GetSum. Calc drops employees
 * whose last carry-over date lies outside the period and collects each remaining employee's booked
 * hours. It reads the end balance from StundenuebertragCalc and fills one ErgebnisZeile each. The
 * derived columns of ErgebnisZeile then produce the basis that Calc multiplies by the factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cliver;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation;
using Personaleinsatzplaner.Presentation.Dialoge;
using System.ComponentModel;
using System.Drawing.Design;
using Tools;
using Tools.Database;
using Personaleinsatzplaner.Toolsammlung;

namespace Personaleinsatzplaner.Berechnungen
{
    public class AT_Teilzeit3MonatDurchrechnungsZuschlag
    {
        /// <summary>
        /// Dialog parameters; the Category attributes group the properties as they are edited.
        /// </summary>
        public class Param : IParameterValidierung
        {
            [Category("Wann")]
            public DateTime Start { get; set; }
            [Category("Wann")]
            public DateTime Stop { get; set; }
            [TypeConverter(typeof(MitarbeiterListConverter))]
            [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungAuswahlEditor), typeof(UITypeEditor))]
            [Category("Wer")]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }
            [Category("Wie")]
            public decimal UeberstundenZuschlagFaktor { get; set; }

            /// <summary>
            /// Returns the first failing rule as a user message, or string.Empty when all rules
            /// pass.
            /// </summary>
            public string isValid()
            {
                if (Mitarbeiter == null)
                    return "Mitarbeiter auswählen";
                if (Mitarbeiter.Count == 0)
                    return "Mitarbeiter auswählen";
                // The message states the allowed range as ]0...1]; the bounds themselves are
                // applied by IsBetweenEI.
                if (!UeberstundenZuschlagFaktor.IsBetweenEI(0, 1))
                    return "Zuschlag nicht im gültigen Bereich ]0...1]";
                if (Start > Stop)
                    return "Start muss < Stop sein";
                return string.Empty;
            }
        }

        /// <summary>
        /// Shared across calls: ShowGUI passes this same instance to Calc, which overwrites
        /// Mitarbeiter, so skipped employees stay removed for later runs.
        /// </summary>
        public static Param DefaultParam;

        //konstruktor
        static AT_Teilzeit3MonatDurchrechnungsZuschlag()
        {
            // Stop is the day before the month start of today and Start is four months before that
            // month start; the employee preselection uses the same window.
            DefaultParam = new Param()
            {
                Stop = DateTime.Now.GetMonth().Date.StartOfMonth.AddDays(-1),
                Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => CheckMaGueltig(x)).ToList(),
                UeberstundenZuschlagFaktor = 0.25m,
                Start = DateTime.Now.GetMonth().Date.StartOfMonth.AddMonths(-4),
            };
        }
        /// <summary>
        /// True only when the employee is active and the last carry-over date falls inside the
        /// default window, both ends included.
        /// </summary>
        public static bool CheckMaGueltig(BOMitarbeiter x)
        {
            if (x.Aktiv)
            if(x.PlusMinusKorrDatum >= DateTime.Now.GetMonth().Date.StartOfMonth.AddMonths(-4) && x.PlusMinusKorrDatum <= DateTime.Now.GetMonth().Date.StartOfMonth.AddDays(-1))
                return true;

            return false;
        }

        public static void ShowGUI()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungSehrSensibelEinsehen, "Auswertung Zuschläge für letzten Durchrechnungszeitraum"))
                return;

            // A null result means the dialog was cancelled, and nothing is computed.
            if (AktionParameters.ShowDialog(DefaultParam, "Auswertung Zuschläge für letzten Durchrechnungszeitraum", string.Empty) == null)
                return;


            var reportdata = Calc(DefaultParam);
            var hinweis = @"Achtung, Berechnung geht davon aus, dass keine Korrekturen stattgefunden haben. Prüfen Sie unbedingt das Ergebnis der Spalte '? Anfangs ±Stand ?'. Berechnung der Zuschlagsbasis: End ±Stand  - ? Anfangs ±Stand ? - Zuschläge (Lagerung & Tag-/Wochen-Überstunden) - Ignorierte Stunden (für die bereits Zuschläge gutgeschrieben werden)";

            // The user is shown the hint text together with the table, which has one dataset and
            // one sum row.
            TableReportHelper<ErgebnisZeile>.GUIAskUser(new List<TableReportWriter<ErgebnisZeile>.TRWDataSet>()
            {
                new TableReportWriter<ErgebnisZeile>.TRWDataSet()
                {
                    DataList = reportdata,
                    Titel = string.Empty,
                    SumList = new List<ErgebnisZeile>(){GetSum(reportdata)}
                }
            }, true, hinweis, string.Empty, false, false);

        }

        /// <summary>
        /// Only the label and KalkZuschlag are filled, so every other column of the sum row stays
        /// 0.
        /// </summary>
        public static ErgebnisZeile GetSum(List<ErgebnisZeile> data)
        {
            var toReturn = new ErgebnisZeile()
            {
                Bezeichnung = "Summe",
                KalkZuschlag = data.Sum(x => x.KalkZuschlag),
            };
            return toReturn;
        }

        /// <summary>
        /// One report row; the XmlElement Order values fix the column order when the row is
        /// serialized.
        /// </summary>
        public class ErgebnisZeile
        {
            [System.Xml.Serialization.XmlElement(Order = 1)]
            public string Bezeichnung { get; set; }
            [System.Xml.Serialization.XmlElement(Order = 2)]
            public int ID { get; set; }
            [DisplayName("±Stand per Stichtag")]
            [System.Xml.Serialization.XmlElement(Order = 3)]
            public decimal StopStundenuebertrag { get; set; }
            [DisplayName("Normalstunden")]
            [System.Xml.Serialization.XmlElement(Order = 4)]
            public decimal Normalstunden { get; set; }
            [DisplayName("Angerechnete Stunden (exkl anteilige Zuschläge)")]
            [System.Xml.Serialization.XmlElement(Order = 5)]
            public decimal AngerechnetStundenOhneZuschlaege { get; set; }
            [DisplayName("Ignorierte Stunden (schon bezuschlag)")]
            [System.Xml.Serialization.XmlElement(Order = 6)]
            public decimal IgnorierteStunden { get; set; }
            [DisplayName("Zuschläge Lagerung")]
            [System.Xml.Serialization.XmlElement(Order = 7)]
            public decimal ZuschlaegeLagerung { get; set; }
            [DisplayName("Überstundenzuschläge")]
            [System.Xml.Serialization.XmlElement(Order = 8)]
            public decimal ZuschlaegeUeberstunde { get; set; }
            [DisplayName("? Anfangs ±Stand ?")]
            [System.Xml.Serialization.XmlElement(Order = 9)]
            public decimal KalkulierterStartStundenuebertrag
            {
                get
                {
                    // Works the start balance back from the end balance. Example: end 20, booked
                    // 500, storage surcharge 4, overtime surcharge 6, normal 480 gives 20 − 510 +
                    // 480 = −10.
                    return StopStundenuebertrag - (AngerechnetStundenOhneZuschlaege + ZuschlaegeLagerung + ZuschlaegeUeberstunde) + Normalstunden;
                }
            }
            [DisplayName("? Start-Wert ?")]
            [System.Xml.Serialization.XmlElement(Order = 10)]
            public decimal KalkulierterStartBasis
            {
                get
                {
                    // Negative start balances count as 0, so the −10 above gives a start value of
                    // 0.
                    return Math.Max(0, KalkulierterStartStundenuebertrag);
                }
            }
            [DisplayName("? Zuschlagbasis ?")]
            [System.Xml.Serialization.XmlElement(Order = 11)]
            public decimal KalkZuschlagBasis
            {
                get
                {
                    // No positive end balance means no basis. Continuing the example with 8
                    // ignored hours: max(0, 20 − 0 − 4 − 6 − 8) = 2, and with factor 0.25 the
                    // surcharge is 0.5.
                    if (StopStundenuebertrag <= 0)
                        return 0;
                    return Math.Max(0, StopStundenuebertrag - KalkulierterStartBasis - ZuschlaegeLagerung - ZuschlaegeUeberstunde - IgnorierteStunden);
                }
            }
            [DisplayName("? Zuschlag ?")]
            [System.Xml.Serialization.XmlElement(Order = 12)]
            public decimal KalkZuschlag { get; set; }
        }

        public static List<ErgebnisZeile> Calc(Param param)
        {
            // Validity is judged against the chosen Start/Stop: the last carry-over must lie between
            // the day before Start and Stop, so a changed period changes who is skipped.
            var mara = param.Mitarbeiter.Where(x => !(x.Aktiv && x.PlusMinusKorrDatum >= param.Start.AddDays(-1) && x.PlusMinusKorrDatum <= param.Stop)).ToList();
            // Skipped employees are reported once and removed from param before any data is read.
            if (mara.Count > 0)
            {
                Message.Inform("Folgende Mitarbeiter wurden übersprungen, weil letzter Stundenübertrag ungleich Stop-Datum ist:\n  " + string.Join("\n  ", mara.Select(x => x.ToStringUserReadable()).ToArray()));
                param.Mitarbeiter = param.Mitarbeiter.Except(mara).ToList();
            }

            if (param.Mitarbeiter.Count == 0)
            {
                // Returns an empty list, so the caller still gets a valid table.
                System.Windows.Forms.MessageBox.Show("Keine Mitarbeiter ausgewählt");
                return new List<ErgebnisZeile>();
            }
            var toReturn = new List<ErgebnisZeile>();

            // Only entries whose status counts the hours are kept; a lookup yields an empty
            // sequence for an employee without entries, so the sums below become 0.
            var einsms = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(param.Start, param.Stop, param.Mitarbeiter)
                    .Where(x => x.Status.StundenWerdenAngerechnet).ToLookup(x => x.Mitarbeiter);
            var einsmt = Program.Stamm.EinteilungMitarbeiterTag.SelectE(param.Start, param.Stop, param.Mitarbeiter)
                    .Where(x => x.Status.StundenWerdenAngerechnet).ToLookup(x => x.Mitarbeiter);

            StundenuebertragCalc suebertrags = new StundenuebertragCalc(param.Stop, param.Mitarbeiter);

            // Rows are built only for employees that appear in the carry-over data.
            foreach (var ma in suebertrags.Data.Keys)
            {
                var z = new ErgebnisZeile
                {
                    Bezeichnung = ma.Bezeichnung,
                    ID = ma.ID,
                    StopStundenuebertrag = suebertrags.Data[ma].StundenNeu,
                    Normalstunden = ma.GetNormalStundenFuerZeitraum(param.Start, param.Stop),
                    AngerechnetStundenOhneZuschlaege = einsms[ma].Sum(x => x.StundenDauer) + einsmt[ma].Sum(x => x.GetStundenDauer()),
                    ZuschlaegeLagerung = einsms[ma].Sum(x => x.StundenWert - x.StundenDauer),
                    ZuschlaegeUeberstunde = einsms[ma].Sum(x => x.ZuschlagTagWoche),
                    IgnorierteStunden = einsms[ma].Where(x => x.StundenWert > x.StundenDauer || x.ZuschlagTagWoche > 0).Sum(x => x.StundenDauer),
                };
                z.KalkZuschlag = z.KalkZuschlagBasis * param.UeberstundenZuschlagFaktor;
                toReturn.Add(z);
            }
            // Any negative surcharge aborts the whole calculation instead of returning partial
            // rows.
            if (toReturn.Any(x => x.KalkZuschlag < 0))
                throw new InvalidOperationException();

            // Sorting on the boolean places rows with a positive surcharge first, then orders by
            // name within each group.
            return toReturn.OrderByDescending(x => x.KalkZuschlag > 0).ThenBy(x => x.Bezeichnung).ToList();
        }
    }
}
