/*
 * Builds the "Austritte analysieren" report: for each preselected employee it works out a leave
 * date, measures tenure from the firm entry date to that date, and lists employees whose entry
 * date falls in the chosen range. A static parameter object is filled with defaults once, by the
 * static constructor. GenerateReport passes it to the parameter dialog and then reads the chosen
 * filters from it. The rows and one summary row go to TableReportHelper, which asks the user how
 * to output them. Zeile is the row type and param holds the filters, which are checked by isValid.
 */
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Dialoge;
using Personaleinsatzplaner.Toolsammlung;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tools;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Berechnungen
{
    class ReportAustrittanalyse
    {
        /// <summary>
        /// One report row per listed employee. The same type is also used for the single summary
        /// row, where only Mitarbeiter and Firmenzugehoerigkeit are filled.
        /// </summary>
        internal class Zeile
        {
            [XmlElement(Order = 1)]
            public string Mitarbeiter { get; set; }

            [XmlElement(Order = 2)]
            [DisplayName("ID")]
            public string MitarbeiterID { get; set; }

            [XmlElement(Order = 3)]
            public decimal Firmenzugehoerigkeit { get; set; }

            [XmlElement(Order = 4)]
            public string Firma { get; set; }

            [XmlElement(Order = 5)]
            public string Filiale { get; set; }

            [XmlElement(Order = 6)]
            public string Abteilung { get; set; }

            [XmlElement(Order = 6)]
            public string Abteilungstyp { get; set; }

            [XmlElement(Order = 7)]
            public string Vorgesetzte { get; set; }

            [XmlElement(Order = 8)]
            public string Austrittsdatum { get; set; }

            [XmlElement(Order = 9)]
            public string Eintrittsdatum { get; set; }

            [XmlElement(Order = 10)]
            public string Beschaeftigungstyp { get; set; }

            /// <summary>
            /// Read-only column derived from Firmenzugehoerigkeit. It has no setter, so it always
            /// follows the stored tenure.
            /// </summary>
            [XmlElement(Order = 11)]
            public string FirmenzugehoerigkeitGerundet
            {
                // Tenure of 7 years or more falls into the open buckets 7+, 10+, 15+ and 20+. The
                // checks run from the top down, so 12.3 gives "10+". Below 7 the value is floored,
                // so 6.9 gives "6" and 0.4 gives "0".
                get
                {
                    if (Firmenzugehoerigkeit >= 20)
                    {
                        return "20+";
                    }
                    if (Firmenzugehoerigkeit >= 15)
                    {
                        return "15+";
                    }
                    if (Firmenzugehoerigkeit >= 10)
                    {
                        return "10+";
                    }
                    if (Firmenzugehoerigkeit >= 7)
                    {
                        return "7+";
                    }
                    return ((int)Math.Floor(Firmenzugehoerigkeit)).ToString();
                }
            }
        }

        /// <summary>
        /// One instance is shared by all calls. Values picked in the dialog are kept for the next
        /// run in the same session.
        /// </summary>
        private static param parameter;

        internal static void GenerateReport()
        {
            // Without this permission the method does nothing at all, and no dialog or message is
            // shown.
            if (Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungUnsensibelEinsehen, "Auswertung Austritte"))
            {
                string reportName = "Austritte analysieren";
                // A null result from the dialog means it was cancelled, so no report is built.
                if (Forms.AktionParameters.ShowDialog(parameter, reportName, "Wählen Sie Filterkriterien aus") == null)
                {
                    return;
                }
                // This note goes to GUIAskUser together with the rows.
                const string notiz = @"Es wird je Mitarbeiter Dauer zwischen Erstem Eintritt und Austrittsdatum bzw. Stopdatum gezählt. Stopdatum sollte normal nicht in der Zukunft liegen. Zwischenzeitliche Austritte werden nicht berücksichtigt. Sofern kein Austrittsdatum hinterlegt ist, wird bei inaktiven Mitarbeitern das höchste hinterlegte Datum als Austritt angenommen (Letzter Stundenübertrag, letztes Urlaubsjahrende oder höchstes Datum einer Arbeitsvereinbarung). Empfehlung: Als Csv speichern und Analyse in Excel mit Pivot";
                try
                {
                    List<Zeile> list = new List<Zeile>();
                    // Each employee gets either a recorded leave date, an assumed one, or none.
                    // The employee is then kept only if the entry date passes the range filter.
                    foreach (BOMitarbeiter m in parameter.Mitarbeiter)
                    {
                        DateTime? austrittsdatum = null;
                        // A recorded leave date always wins, whether the employee is active or
                        // not, and whatever the NurAusgetretene filter says.
                        if (m.Austrittsdatum.HasValue)
                        {
                            austrittsdatum = m.Austrittsdatum.Value;
                        }
                        else
                        {
                            // This employee's working agreements, sorted by DatumStart. Last() is
                            // then the agreement that starts latest, and its DatumStop is used as
                            // a candidate for the leave date.
                            List<BONormalstunden> arbvvs = Program.Stamm.Normalstunden.Values.Where((BONormalstunden x) => x.Mitarbeiter == m).OrderBy((BONormalstunden x) => x.DatumStart).ToList();
                            // An employee with no recorded leave date and no agreements is skipped
                            // by the else branch below. This happens even when NurAusgetretene is
                            // off.
                            if (arbvvs.Any())
                            {
                                // For an inactive employee the latest of the agreement stop, the
                                // carry-over correction date and the leave entitlement end is
                                // taken as the assumed leave date.
                                DateTime recentEndDate = new[]
                                {
                                    arbvvs.Last().DatumStop,
                                    m.PlusMinusKorrDatum,
                                    m.UrlaubsanspruchBis
                                }.Max();

                                // An active employee, or a date at or above the supported maximum
                                // (open-ended), gets no assumed leave date.
                                if (!m.Aktiv && recentEndDate < statischeVariablen.SUPPORTED_DATETIME_MAX)
                                {
                                    austrittsdatum = recentEndDate;
                                }
                                else
                                if (parameter.NurAusgetretene)
                                {
                                    // Without an assumed leave date the employee is dropped only
                                    // when the filter asks for leavers alone. Otherwise the
                                    // employee stays with no leave date.
                                    continue;
                                }

                            }
                            else
                                continue;

                        }

                        // The filter is on the firm entry date, not on the leave date. Tenure is
                        // counted from this same entry date, so earlier exits and re-entries do
                        // not show.
                        if (m.Eintrittinfirma.IsBetweenII(parameter.Startdatum, parameter.Stopdatum))
                        {
                            // Tenure is whole days divided by 365.25 and then passed through
                            // RoundTo1Digit. If there is no leave date, it is counted up to
                            // parameter.Stopdatum. For example, 1826 days gives 1826 / 365.25 ≈
                            // 4.999 before rounding.
                            list.Add(new Zeile
                            {
                                Mitarbeiter = m.Bezeichnung,
                                MitarbeiterID = m.ID.ToString(),
                                Firmenzugehoerigkeit = ((austrittsdatum ?? parameter.Stopdatum).Subtract(m.Eintrittinfirma).Days / 365.25m).RoundTo1Digit(),
                                Firma = m.Firma?.Bezeichnung,
                                Filiale = m.ParentFiliale?.Bezeichnung,
                                Abteilung = m.Abteilung?.Bezeichnung,
                                Abteilungstyp = m.Abteilung?.AbteilungsTyp?.Bezeichnung,
                                Vorgesetzte = m.VorgesetzterMa?.Bezeichnung,
                                Austrittsdatum = austrittsdatum?.ToString("yyyy-MM-dd") ?? string.Empty,
                                Eintrittsdatum = m.Eintrittinfirma.ToString("yyyy-MM-dd"),
                                Beschaeftigungstyp = m.Beschaeftigungstyp.Bezeichnung
                            });
                        }
                    }
                    // In the summary row, the Mitarbeiter column holds the row count and
                    // Firmenzugehoerigkeit holds the average tenure. If no employee passes the
                    // filters, Average throws on the empty list, and the catch below shows that
                    // message instead of a report.
                    Zeile summeszeile = new Zeile()
                    {
                        Mitarbeiter = list.Count().ToString(),
                        Firmenzugehoerigkeit = list.Average((x)=>x.Firmenzugehoerigkeit).RoundTo1Digit()
                    };

                    // The dataset carries the detail rows in DataList and the summary row in
                    // SumList.
                    TableReportWriter<Zeile>.TRWDataSet set = new TableReportWriter<Zeile>.TRWDataSet()
                    {
                        DataList = list,
                        SumList = new List<Zeile>() { summeszeile }
                    };

                    // Landscape, uniform and empty columns left out; the title carries the
                    // entry-date range.
                    TableReportHelper<Zeile>.GUIAskUser(new List<TableReportWriter<Zeile>.TRWDataSet>() { set }
                    , true, notiz, $"{reportName} {parameter.Startdatum:d}-{parameter.Stopdatum:d}"
                       , true
                       , true);
                }
                catch (Exception e)
                {
                    // Any exception from building or writing the report only shows its message,
                    // and no report is produced.
                    MessageBox.Show(e.Message);
                }
            }
        }
        /// <summary>
        /// The filter object edited in the parameter dialog. The attributes set its categories,
        /// labels and editors in the property grid.
        /// </summary>
        public class param : IParameterValidierung
        {
            [TypeConverter(typeof(MitarbeiterListConverter))]
            [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungAuswahlEditor), typeof(UITypeEditor))]
            [Category("Wer")]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            [Category("Wann")]
            [TypeConverter(typeof(DateConverter))]
            [Description("Filter auf Eintrittsdatum")]
            [DisplayName("Eintrittsdatum ab")]
            public DateTime Startdatum { get; set; }

            [Category("Wann")]
            [TypeConverter(typeof(DateConverter))]
            [Description("Filter auf Eintrittsdatum")]
            [DisplayName("Eintrittsdatum bis")]
            public DateTime Stopdatum { get; set; }

            [TypeConverter(typeof(BooleanconverterDE))]
            [Description("Filtert Mitarbeiter-Auswahl auf Mitarbeiter mit Austrittsdatum")]
            [Category("Wer")]
            [DisplayName("Nur mit Austrittsdatum")]
            public bool NurAusgetretene { get; set; }

            /// <summary>
            /// Returns an empty string when the input is valid. Otherwise each failed rule adds one
            /// line ending in "\n", so both messages can show at once.
            /// </summary>
            public string isValid()
            {
                string fehlermeldung = string.Empty;
                if (Startdatum > Stopdatum)
                {
                    fehlermeldung += "Startdatum muss kleiner gleich Stopdatum sein\n";
                }
                if (Mitarbeiter == null || Mitarbeiter.Count == 0)
                {
                    fehlermeldung += "Es muss min. 1 Mitarbeiter ausgewählt werden\n";
                }
                return fehlermeldung;
            }
        }

        /// <summary>
        /// Runs once before the class is first used, so the defaults are worked out only once per
        /// session.
        /// </summary>
        static ReportAustrittanalyse()
        {
            param erg = new param();
            // The lower bound starts at the supported minimum, so by default no entry date is cut
            // off at the bottom.
            erg.Startdatum = statischeVariablen.SUPPORTED_DATETIME_MIN;

            DateTime today = DateTime.Now;
            // Stopdatum defaults to the last day of the previous month: the first of this month
            // minus one day. A run in March gives the last day of February, and a run in January
            // gives the last day of December of the year before.
            erg.Stopdatum = new System.DateTime(today.Year, DateTime.Now.Month, 1).AddDays(-1);
     
     
            // Preselects every employee who has at least one working-agreement entry with
            // DatenbankStatus saved.
            erg.Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.NormalStunden.Any(z => z.DatenbankStatus == BOStatus.saved)).ToList();
            parameter = erg;
        }
    }
}
