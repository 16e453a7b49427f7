/*
 * Tests a deep-link view lookup, a part-time surcharge report, a day-profile import, a week-plan
 * desktop shortcut and a work-agreement export. The report and export tests log in through
 * AuswertungTests and create employees with a unique name suffix. While a job runs, the timer from
 * Dialoge clicks "Anwenden" in parameter dialogs and closes other modal windows. A Windows Forms
 * timer only ticks while a message loop runs, and a modal dialog runs one, so the timer reaches
 * dialogs the job itself opens; disposing it at the end of the using block stops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Personaleinsatzplaner.Aktionen.Installationshilfen;
using Personaleinsatzplaner.Aktionen.Schnittstellen;
using Personaleinsatzplaner.Berechnungen;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// Rules of the deep-link view lookup, the part-time surcharge report, the day-profile import, the week-plan
    /// shortcut and the work-agreement export.
    /// They answer the program's dialogs while they run.
    /// </summary>
    public class FehlerTests
    {
        private static DatenZentrum Anmelden() => AuswertungTests.Anmelden();

        /// <summary>An employee with a 30 h Mon-Fri work agreement.</summary>
        private static BOMitarbeiter Mitarbeiter(DatenZentrum dz, string name, DateTime korrektur) =>
            AuswertungTests.NeuerMitarbeiter(dz, name + Guid.NewGuid().ToString("N").Substring(0, 6), new DateTime(2025, 1, 1), korrektur, 30m, statischeVariablen.SUPPORTED_DATETIME_MAX);

        /// <summary>Answers the program's dialogs while a job runs: "Anwenden" in a parameter dialog, any other notice closed.</summary>
        internal static Timer Dialoge()
        {
            // The timer checks for modal windows every 500 ms.
            var wache = new Timer { Interval = 500 };
            wache.Tick += (s, e) =>
            {
                // ToList copies the modal forms first, because closing a form changes
                // Application.OpenForms during the loop. Single throws unless exactly one button
                // reads "Anwenden".
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    if (f is Forms.AktionParameters)
                        f.Controls.OfType<Button>().Single(b => b.Text == "Anwenden").PerformClick();
                    else
                        f.Close();
            };
            wache.Start();
            return wache;
        }

        [Fact]
        public void DeepLinkFindetDieAnsichtTrotzKleingeschriebenemParameter()
        {
            var dz = Datenbank.Stamm;
            var start = new Toolsammlung.StartParams();
            // The key is given in lowercase; the lookup uses the parsed GoToAnsichtModus and must
            // still find the view named Plane_Mitarbeiter.
            start.einlesen(new[] { "gotoansichtmodus=Plane_Mitarbeiter" });
            // as StartHelper.OpenEinsatzplanung_Startparameter looks the view up
            var ansicht = dz.Plantoolansichtmodi.get(new FilterByNameFirst<BOPlanansichtmodus>(start.GoToAnsichtModus)).Values.FirstOrDefault();
            Assert.Equal("Plane_Mitarbeiter", ansicht?.Bezeichnung);
        }

        [Fact]
        public void UeZTeilzeitLaesstDieVomStundenuebertragUebersprungenenAus()
        {
            DatenZentrum dz = Anmelden();
            // stop is the last day of the previous month. On any day in March, for example, it is
            // the last day of February, and the report runs from the first of February up to it.
            DateTime stop = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1);
            // This employee's correction date equals stop, so the month is already carried over.
            // The next employee's correction date is the day before the report's start, so its
            // month stays open.
            BOMitarbeiter schonUebertragen = Mitarbeiter(dz, "UezWeg", stop);
            BOMitarbeiter offen = Mitarbeiter(dz, "UezDa", stop.AddDays(1).AddMonths(-1).AddDays(-1));
            var param = new AT_Teilzeit3MonatDurchrechnungsZuschlag.Param { Start = stop.AddDays(1).AddMonths(-1), Stop = stop, Mitarbeiter = new List<BOMitarbeiter> { schonUebertragen, offen }, UeberstundenZuschlagFaktor = 0.25m };
            using (Dialoge())
            {
                var zeilen = AT_Teilzeit3MonatDurchrechnungsZuschlag.Calc(param);
                // Only the employee whose month is still open may produce a line.
                Assert.Equal(new[] { offen.ID }, zeilen.Select(z => z.ID));
            }
        }

        [Fact]
        public void TagesprofilVerbindetNurAneinanderschliessendeZeilen()
        {
            // Each line holds start, stop, share and a fourth value. 11–12 stands alone, while
            // 15–16 and 16–17 meet at 16 and merge into 15–17 with share 250+250=500.
            var einheiten = TagesbesucherprofilImportExport.importProfileinheiten(new[] { "11;12;250;0", "15;16;250;0", "16;17;250;0" }, 0, new Besetzungsprofil());
            Assert.Equal(new[] { (11m, 12m, 250m), (15m, 17m, 500m) }, einheiten.Select(x => (x.Startzeit, x.Stopzeit, x.Umsatzanteil)));
        }

        [Fact]
        public void WochenplanVerknuepfungErsetztNichtDieTagesplanVerknuepfung()
        {
            DatenZentrum dz = Datenbank.Stamm;
            string tagesplan = ProgrammVerknuepfungen.TeamplanDesktopDefaultPath;
            bool ordnerNeu = !Directory.Exists(ProgrammVerknuepfungen.DesktopDir);
            Directory.CreateDirectory(ProgrammVerknuepfungen.DesktopDir);
            string[] vorher = Directory.GetFiles(ProgrammVerknuepfungen.DesktopDir);
            // The existing day-plan shortcut content is kept and replaced by a marker text; the
            // week-plan shortcut must leave that marker untouched.
            string alt = File.Exists(tagesplan) ? File.ReadAllText(tagesplan) : null;
            File.WriteAllText(tagesplan, "Tagesplan");
            try
            {
                var para = new Parameter.TeamPlanUrlaubsPlanShortcut { Filialen = dz.Filialen.Values.Take(1).ToList(), Benutzer = dz.Benutzer.Values.Single(x => x.IsZeiterfassungsUser), Passwort = "9" };
                // WochenplanAufDesktop is private and static, so reflection calls it with the
                // shortcut parameters.
                typeof(ProgrammVerknuepfungen).GetMethod("WochenplanAufDesktop", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { para });
                Assert.Equal("Tagesplan", File.ReadAllText(tagesplan));
            }
            finally
            {
                // Cleanup deletes only files that appeared during the test. It restores the old
                // day-plan content and removes the desktop folder only if the test created it.
                foreach (string neu in Directory.GetFiles(ProgrammVerknuepfungen.DesktopDir).Except(vorher))
                    File.Delete(neu);
                if (alt != null)
                    File.WriteAllText(tagesplan, alt);
                if (ordnerNeu)
                    Directory.Delete(ProgrammVerknuepfungen.DesktopDir);
            }
        }

        [Fact]
        public void NormalstundenExportSchreibtJedenWochentagUnterSeinenTag()
        {
            DatenZentrum dz = Anmelden();
            BOMitarbeiter m = Mitarbeiter(dz, "Export", new DateTime(2025, 1, 1));
            // Searching forward from 14 days back finds a Thursday within seven days, so it lies
            // between 14 and 8 days in the past.
            DateTime donnerstag = DateTime.Today.AddDays(-14);
            while (donnerstag.DayOfWeek != DayOfWeek.Thursday)
                donnerstag = donnerstag.AddDays(1);
            // The lowest-ID status that is a main status, counts hours and is working time, so
            // both allocations count in the export.
            BOEinteilungStatus status = dz.Statusse.Values.OrderBy(x => x.ID).First(x => x.Hauptstatus && x.StundenWerdenAngerechnet && x.Leistungszeit);
            dz.EinteilungMitarbeiterStunde.AddRangeInklInDBNeuAnlegen(new List<BOEinteilungMitarbeiterStunde>
            {
                new BOEinteilungMitarbeiterStunde(donnerstag, 8m, 16m, m, m.Abteilung, status, dz),
                new BOEinteilungMitarbeiterStunde(donnerstag.AddDays(1), 8m, 12m, m, m.Abteilung, status, dz),
            });
            string datei = Path.Combine(Path.GetTempPath(), "normalstunden-" + Guid.NewGuid().ToString("N") + ".csv");
            ((Parameter.pText)typeof(BONormalstunden).GetField("parameterNOrmalstundenStapelVereinbaren", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Text = datei;
            using (Dialoge())
                BONormalstunden.normalstundenStapelVereinbarungen();

            List<string> zeilen = File.ReadAllLines(datei).ToList();
            File.Delete(datei);
            // Thursday has 8 of the 12 hours allocated, Friday 4: 20 and 10 of the 30 weekly hours
            string real = zeilen[zeilen.FindIndex(z => z.StartsWith(m.Bezeichnung + ";Montag")) + 2];
            // "##0.00" formats in the current culture, so the expected line uses the same decimal
            // separator as the export.
            Assert.Equal("Real;" + string.Join(";", new[] { 0m, 0m, 0m, 20m, 10m, 0m, 0m }.Select(x => x.ToString("##0.00"))), real);
        }
    }
}
