/*
 * Builds a report that, for each employee, weekday and status, counts the days with assignments
 * and sums their credited hours, then hands the rows to an RDLC report viewer. The nested
 * parameter class holds the date range, the employee and status selections and the display
 * options. The tree-control methods copy selections between that parameter object and the
 * master-data tree. ReportViewerBefuellen reads the parameters, merges hourly and daily assignment
 * records, groups them into report rows and passes the sort column and display flags on as report
 * parameters.
 */
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tools;
using Tools.Enums;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Presentation.Helper.Auswertungen
{
    public class ZeiteinsatzHaeufigeitJeStatus : IAuswertung
    {
        /// <summary>
        /// The single parameter instance, created in the constructor. Every other method reads or
        /// replaces its lists, so selections made in the tree persist until the report is filled.
        /// </summary>
        private ParameterAbwesenheitenNachWochentag parameterAbwesenheitenNachWochentag;

        public class ParameterAbwesenheitenNachWochentag : IParameterValidierung
        {
            [System.ComponentModel.Browsable(false)]
            public DatenZentrum Datasource { get; set; }

            [System.ComponentModel.DisplayName("Start")]
            [System.ComponentModel.Category("Wann")]
            [System.ComponentModel.TypeConverter(typeof(DateConverterOhneWochentagName))]
            public DateTime DatumStart { get; set; }

            [System.ComponentModel.DisplayName("Stop")]
            [System.ComponentModel.Category("Wann")]
            [System.ComponentModel.TypeConverter(typeof(DateConverterOhneWochentagName))]
            public DateTime DatumStop { get; set; }

            [System.ComponentModel.DisplayName("Nur Betroffene")]
            [System.ComponentModel.Description("Nur betroffene Mitarbeiter auflisten. Liste fällt dadurch kürzer aus")]
            [System.ComponentModel.Category("Wie")]
            [System.ComponentModel.TypeConverter(typeof(BooleanconverterDE))]
            public bool NurBetroffeneZeigen { get; set; } = true;

            [System.ComponentModel.Browsable(false)]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            [System.ComponentModel.Browsable(false)]
            public List<BOEinteilungStatus> Statuse { get; set; }

            [System.ComponentModel.DisplayName("Sortieren nach")]
            [System.ComponentModel.Category("Wie")]
            public SortOrder Sortierung { get; set; }

            [System.ComponentModel.TypeConverter(typeof(BooleanconverterDE))]
            [System.ComponentModel.Category("Darstellung")]
            public bool Tage { get; set; } = true;

            [System.ComponentModel.TypeConverter(typeof(BooleanconverterDE))]
            [System.ComponentModel.Category("Darstellung")]
            public bool Stunden { get; set; } = true;

            [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
            public enum SortOrder
            {
                Mitarbeiter = 0,
                Stunden = 1,
                [EnumConstantDisplayName("Häufigkeit")]
                Haeufigkeit = 2,
            }

            public ParameterAbwesenheitenNachWochentag()
            {
                Sortierung = SortOrder.Mitarbeiter;
            }

            public string isValid()
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// One report row. The report reaches these properties through the "pep" data source, so
        /// renaming one affects the report as well.
        /// </summary>
        public class MitarbeiterStatusListenAuswertungElement
        {
            public string Mitarbeiter { get; set; }

            public int WochentagID { get; set; }
            public string Wochentag { get; set; }

            public string Bezeichnung { get; set; }
            public decimal StundenAngerechnet { get; set; }

            public int Anzahl { get; set; }
        }

        public void ReportViewerBefuellen(ReportViewer _reportViewer)
        {
            var Param = parameterAbwesenheitenNachWochentag;

            // An empty or null selection stands for all active statuses. The list is written back
            // into the parameters, so the "Statusse" report parameter and the placeholder rows
            // below then see the full list.
            if (Param.Statuse == null || Param.Statuse.Count == 0) Param.Statuse = Param.Datasource.Statusse.get(new FilterByActive<BOEinteilungStatus>(true)).Values.ToList();
            if (Param.Mitarbeiter == null || Param.Mitarbeiter.Count == 0) Param.Mitarbeiter = Param.Datasource.Mitarbeiter.get(new FilterByActive<BOMitarbeiter>(true)).Values.ToList();

            // Hourly and daily assignments are projected to the same anonymous shape so that
            // Concat can merge them into one sequence.
            var abwesenheitenIntervallString = Program.Stamm.EinteilungMitarbeiterStunde
                                 .SelectE(Param.DatumStart, Param.DatumStop, Param.Mitarbeiter, Param.Statuse, true, false)
                                 .Select(x => new { x.Datum, x.Mitarbeiter, x.Status, x.StundenAngerechnet });

            var abwesenheitenTagString = Program.Stamm.EinteilungMitarbeiterTag
                                                     .SelectE(Param.DatumStart, Param.DatumStop, Param.Mitarbeiter, Param.Statuse, true, false)
                                                     .Select(x => new { x.Datum, x.Mitarbeiter, x.Status, x.StundenAngerechnet });

            // The first GroupBy collapses all records of one employee, status and date into a
            // single day, so several entries on one day count once. The second groups those days
            // by weekday. Example: two hourly entries of 2h and 3h on one Monday and an 8h day
            // entry on the next Monday give one Monday group with Count 2 and 13 hours.
            var abw = abwesenheitenIntervallString.Concat(abwesenheitenTagString).GroupBy(x => new { x.Datum, x.Mitarbeiter, x.Status }).GroupBy(x => new { x.Key.Datum.DayOfWeek, x.Key.Mitarbeiter, x.Key.Status });

            var gruppiert = abw.Select(x => new MitarbeiterStatusListenAuswertungElement
            {
                Mitarbeiter = x.Key.Mitarbeiter.Bezeichnung,
                WochentagID = ((int)x.Key.DayOfWeek + 6) % 7,
                Wochentag = Application.CurrentCulture.DateTimeFormat.GetDayName(x.Key.DayOfWeek),
                Bezeichnung = x.Key.Status.Bezeichnung,
                StundenAngerechnet = x.Sum(y => y.Sum(z => z.StundenAngerechnet)),
                Anzahl = x.Count()
            }).ToList();

            // With NurBetroffeneZeigen off, each selected employee without any record gets one
            // zero row, dated Monday and given the first selected status, so they still appear in
            // the list.
            if (!Param.NurBetroffeneZeigen)
            {
                // Removes every employee that occurs in a group. What is left are the selected
                // employees with no assignments in the range.
                var nichtVorgekommene = Param.Mitarbeiter.Except(abw.Select(x => x.Key.Mitarbeiter).ToHashSet()).ToHashSet();

                foreach (var item in nichtVorgekommene)
                {
                    gruppiert.Add(new MitarbeiterStatusListenAuswertungElement
                    {
                        Mitarbeiter = item.Bezeichnung,
                        WochentagID = 0,
                        Wochentag = Application.CurrentCulture.DateTimeFormat.GetDayName(DayOfWeek.Monday),
                        Bezeichnung = Param.Statuse.First().Bezeichnung,
                        StundenAngerechnet = 0.0M,
                        Anzahl = 0,
                    });
                }
            }

            // Turns the chosen SortOrder into the name of the data column the report sorts by. Any
            // value other than the two checked falls back to "Mitarbeiter".
            string SortierString;
            if (Param.Sortierung == ParameterAbwesenheitenNachWochentag.SortOrder.Haeufigkeit) SortierString = "Anzahl";
            else if (Param.Sortierung == ParameterAbwesenheitenNachWochentag.SortOrder.Stunden) SortierString = "StundenAngerechnet";
            else SortierString = "Mitarbeiter";

            // All report parameters are passed as strings. The dates are formatted as dd.MM.yy,
            // the flags as "True" or "False", and the status names are joined with ", ".
            ReportViewerHelper.UpdateReportViewerSource(_reportViewer, "pep", gruppiert, "Personaleinsatzplaner.Presentation.Reports.AbwesenheitenNachWochentag.rdlc",
               new List<ReportParameter>()
               {
                    new ReportParameter("SortierSpalte", SortierString),
                    new ReportParameter("Startdatum", Param.DatumStart.ToString("dd.MM.yy")),
                    new ReportParameter("Stopdatum", Param.DatumStop.ToString("dd.MM.yy")),
                    new ReportParameter("ShowTage", Param.Tage ? "True" : "False"),
                    new ReportParameter("ShowStunden", Param.Stunden ? "True" : "False"),
                    new ReportParameter("Statusse", string.Join(", " ,Param.Statuse.Select(x=>x.Bezeichnung).ToArray()))
               }, GetBezeichnung());
        }

        public string GetBeschreibung()
        {
            return string.Empty;
        }

        public string GetBezeichnung()
        {
            return "Zeiteinsatz nach Status [Liste]";
        }

        public IParameterValidierung GetParameter()
        {
            return parameterAbwesenheitenNachWochentag;
        }

        /// <summary>
        /// Sets which root nodes the tree shows while this report's parameters are being chosen.
        /// </summary>
        public void StammbaumFuerParameterKonfigurieren(ControllStammdatenTree controllStammdatenTree1)
        {
            controllStammdatenTree1.SetVisibleRoots(true, true, true, true, false, true, false);
        }

        public Berechtigungstypen GetBerechtigungstyp()
        {
            return Berechtigungstypen.AuswertungUnsensibelEinsehen;
        }

        /// <summary>
        /// Checks the current employee and status selections in the tree so that it opens with
        /// them. Both lists are cast to datenbankKlasse so they can be passed together.
        /// </summary>
        public void StammbaumLautParameterSelektieren(ControllStammdatenTree controllStammdatenTree1)
        {
            var mitarbeiterObjekte = parameterAbwesenheitenNachWochentag.Mitarbeiter.Cast<datenbankKlasse>();
            var statusObjekte = parameterAbwesenheitenNachWochentag.Statuse.Cast<datenbankKlasse>();
            controllStammdatenTree1.setCheckedObjekte(mitarbeiterObjekte.Concat(statusObjekte));
        }

        /// <summary>
        /// Replaces both selections with what is checked in the tree. If nothing is checked, the
        /// lists end up empty and filling the report falls back to all active records.
        /// </summary>
        public void StammbaumSelektierungUebernehmen(ControllStammdatenTree controllStammdatenTree1)
        {
            parameterAbwesenheitenNachWochentag.Mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
            parameterAbwesenheitenNachWochentag.Statuse = controllStammdatenTree1.getCheckedStatuse();
        }

        /// <summary>
        /// Starts with empty selections, which mean all active records. The range runs from 1
        /// January to the last day of the previous month. For example, on 15 May the stop date is 1
        /// May minus one day, 30 April. In January the month 2 is used instead, so the stop date is
        /// 31 January rather than a date in the previous year.
        /// </summary>
        public ZeiteinsatzHaeufigeitJeStatus()
        {
            parameterAbwesenheitenNachWochentag = new ParameterAbwesenheitenNachWochentag()
            {
                Statuse = new List<BOEinteilungStatus>(),
                Mitarbeiter = new List<BOMitarbeiter>(),
                DatumStart = new DateTime(DateTime.Now.Year, 1, 1),
                DatumStop = new DateTime(DateTime.Now.Year, DateTime.Now.Month == 1 ? 2 : DateTime.Now.Month, 1).AddDays(-1),
                Datasource = Program.Stamm,
                Sortierung = ParameterAbwesenheitenNachWochentag.SortOrder.Mitarbeiter,
            };
        }
    }
}
