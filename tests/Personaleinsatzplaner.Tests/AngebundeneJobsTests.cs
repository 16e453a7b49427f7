/*
 * Runs the program's menu and context-menu jobs end to end against the shared Datenbank.Stamm data
 * centre and its SQL database. Results are checked by querying tables directly or by reading the
 * HTML previews that reports leave in the temp folder. The constructor logs in as the first super
 * administrator, picks two hourly performance statuses and saves a fresh copy of an active
 * employee with a 40-hour, Monday-to-Friday work agreement. Einteilen plans hours for that
 * employee and Stunden reads them back normalised, while Antworten keeps a timer clicking through
 * modal dialogs as a job runs. Jobs reachable only by name are invoked through reflection with
 * Aufrufen, and Parameter injects report settings before the run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Personaleinsatzplaner.Aktionen;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.ControllsUser;
using Personaleinsatzplaner.Presentation.Dialoge;
using Tools.Database;
using Xunit;
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// The jobs the menus and context menus start: undo, swapping allocations, justifying a plan/clock
    /// difference, the departure and weekly reports, the generic CSV import and the mind-map export.
    /// Their dialogs are answered as a user does, by clicking the named buttons.
    /// </summary>
    public class AngebundeneJobsTests
    {
        /// <summary>
        /// Every test instance shares this one data centre, so records created here stay in its
        /// cache and database across tests. The tests keep apart by planning on distinct days.
        /// </summary>
        private readonly DatenZentrum dz = Datenbank.Stamm;
        private readonly BOMitarbeiter m;
        /// <summary>
        /// The first two statuses, by ID, that are active, hourly rather than daily, and count as
        /// performance time.
        /// </summary>
        private readonly BOEinteilungStatus verkauf, verwaltung;

        public AngebundeneJobsTests()
        {
            // ModifyAllocation is handed this user as the planning user. First throws if the data
            // holds no super administrator.
            Program.BenutzerAktuell = dz.Benutzer.Values.First(x => x.IsSuperAdministrator);
            // At least two matching statuses must exist, or stati[1] throws.
            var stati = dz.Statusse.Values.Where(x => x.Aktiv && x.Stundenweise && !x.Tageweise && x.Leistungszeit).OrderBy(x => x.ID).ToList();
            verkauf = stati[0];
            verwaltung = stati[1];
            // an employee of the first-start sample with a work agreement since 2020
            m = (BOMitarbeiter)dz.Mitarbeiter.Values.Where(x => x.Aktiv).OrderBy(x => x.ID).First().Clone();
            // The clone is marked unsaved and given a free ID before it is added, so it is stored
            // as a new employee next to the template.
            m.DatenbankStatus = BOStatus.notSaved;
            m.ID = dz.Mitarbeiter.GetNextFreieIDInCache(5000, new int[0]);
            // A random eight-hex-digit suffix makes the name unique per run. Html finds the report
            // page by it, and the mind-map check finds the node by Nachname.
            m.Nachname = m.Bezeichnung = "Job" + Guid.NewGuid().ToString("N").Substring(0, 8);
            m.Eintrittinfirma = new DateTime(2020, 1, 1);
            dz.Mitarbeiter.AddInklInDBNeuAnlegen(m);
            // The agreement runs from the entry date with no practical end at 8 h on each weekday.
            // That gives the 40 h that appears in the mind-map node.
            dz.Normalstunden.AddInklInDBNeuAnlegen(new BONormalstunden { Mitarbeiter = m, DatumStart = m.Eintrittinfirma, DatumStop = statischeVariablen.SUPPORTED_DATETIME_MAX, WochenStundenKontrollzahl = 40, NormalzeitMontag = 8, NormalzeitDienstag = 8, NormalzeitMittwoch = 8, NormalzeitDonnerstag = 8, NormalzeitFreitag = 8 });
            m.UpdateNormalStundenListe(dz);
        }

        /// <summary>A static method of the program's internal classes (menu jobs), with its arguments.</summary>
        private static void Aufrufen(string klasse, string methode, params object[] werte) =>
            typeof(Program).Assembly.GetType("Personaleinsatzplaner." + klasse).GetMethod(methode, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, werte);

        /// <summary>Sets the parameters a report keeps between runs (its static field 'parameter') to new ones with these values.</summary>
        private static void Parameter(string report, string klasse, params (string Name, object Wert)[] werte)
        {
            // The report type is looked up by name in the program assembly. A wrong name leaves
            // typ null, and the next line throws.
            Type typ = typeof(Program).Assembly.GetType("Personaleinsatzplaner.Berechnungen." + report);
            // The nested parameter class name differs per report (param or Param), so the caller
            // passes it. The class needs a parameterless constructor for Activator.
            object p = Activator.CreateInstance(typ.GetNestedType(klasse, BindingFlags.Public | BindingFlags.NonPublic));
            foreach (var (name, wert) in werte)
                p.GetType().GetProperty(name).SetValue(p, wert);
            // Replacing the private static field means the report's next run starts from exactly
            // these values.
            typ.GetField("parameter", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, p);
        }

        /// <summary>Clicks, in every modal window that opens, the first button with one of the texts; a file dialog (with a Save button) gets the file name.</summary>
        internal static System.Windows.Forms.Timer Antworten(string dateiname, params string[] knoepfe)
        {
            // Recursively yields every control nested at any depth, so buttons inside panels and
            // group boxes are found too.
            IEnumerable<Control> alle(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(alle(x)));
            // A WinForms timer ticks on the UI thread, so it also fires while a modal dialog is
            // pumping messages. It makes one pass every 500 ms.
            var wache = new System.Windows.Forms.Timer { Interval = 500 };
            wache.Tick += (s, e) =>
            {
                // ToList snapshots the open forms, because clicking a button can close a form and
                // change Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // A file dialog is recognised by a Save button plus an editable combo box.
                    // Only then is the name typed in, in the same pass that clicks Save below.
                    if (dateiname != null && alle(f).OfType<Button>().Any(b => b.Text == "Save") && alle(f).OfType<ComboBox>().FirstOrDefault(x => x.DropDownStyle != ComboBoxStyle.DropDownList) is ComboBox name)
                        name.Text = dateiname;
                    // Ampersands mark mnemonic keys in button texts, so "&Ja" compares as "Ja". At
                    // most the first matching button of each form is clicked per tick.
                    alle(f).OfType<Button>().FirstOrDefault(b => knoepfe.Contains(b.Text.Replace("&", "")))?.PerformClick();
                }
            };
            wache.Start();
            // Callers wrap the timer in using; disposing it stops the answering once the job has
            // returned.
            return wache;
        }

        private void Einteilen(DateTime tag, decimal von, decimal bis, BOEinteilungStatus status)
        {
            // One hourly parameter for the test employee in his own department and that
            // department's branch. von and bis are hours of the day: 9 and 12 read back through
            // Stunden as "9|12|status".
            new ModifyAllocation(new List<Param> { new ParamHour(tag, m, von, bis) { Status = status, Department = m.Abteilung, Agency = m.Abteilung.Filiale } }, dz)
            {
                // The three message flags are switched off, and the tests call Einteilen without
                // an Antworten timer.
                MsgToConfirmDeleteHour = false, MsgToConfirmDeleteDay = false, MsgToGiveWarnings = false, PlanenderBenutzer = Program.BenutzerAktuell,
            }.ausfuehren();
        }

        /// <summary>The rows of a query, each as its values joined by '|'.</summary>
        private static List<string> Zeilen(string sql, params object[] werte)
        {
            var liste = new List<string>();
            // Each call opens its own connection on the program's connection string, so it reads
            // the database rather than the data centre's cache.
            using (var conn = new SqlConnection(Datenbank.ConnectionString))
            {
                conn.Open();
                var cmd = new SqlCommand(sql, conn);
                // Values bind by position as @p0, @p1 and so on, matching the placeholders in the
                // SQL text.
                for (int i = 0; i < werte.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, werte[i]);
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        liste.Add(string.Join("|", Enumerable.Range(0, r.FieldCount).Select(i => Convert.ToString(r[i]).TrimEnd())));
            }
            return liste;
        }

        /// <summary>
        /// Start and stop are re-parsed and formatted as "0.##": a stored 9.00 becomes "9" and 9.50
        /// becomes "9.5". The status column stays as read.
        /// </summary>
        private List<string> Stunden(DateTime tag) =>
            Zeilen("SELECT Startzeit, Stopzeit, Status FROM tbl_einteilung_mitarbeiter_stunde WHERE Mitarbeiter = @p0 AND Datum = @p1 ORDER BY Startzeit", m.ID, tag)
            .Select(x => string.Join("|", x.Split('|').Select((v, i) => i < 2 ? decimal.Parse(v).ToString("0.##") : v))).ToList();

        /// <summary>The temp .htm written since start that holds the text (the table reports' browser preview).</summary>
        private static string Html(DateTime seit, string text) =>
            new DirectoryInfo(Path.GetTempPath()).GetFiles("*.htm").Where(x => x.LastWriteTime >= seit).Select(x => File.ReadAllText(x.FullName)).Single(x => x.Contains(text));

        /// <summary>
        /// Plans 9 to 12 on a day no other test uses, then calls the global undo on the program's
        /// action history.
        /// </summary>
        [Fact]
        public void RueckgaengigEntferntDieEbenGezeichneteEinteilung()
        {
            var tag = new DateTime(2032, 3, 1);
            Einteilen(tag, 9, 12, verkauf);
            Assert.Equal(new[] { $"9|12|{verkauf.ID}" }, Stunden(tag));

            // The accepted button texts cover English and German confirmations as well as a
            // proceed button.
            using (Antworten(null, "Yes", "Ja", "Fortfahren"))
                Aktion.letzteErfolgreicheAktionRueckgaengig(Program.AktionenHistory);

            Assert.Empty(Stunden(tag));
        }

        [Fact]
        public void TauschVertauschtDieEinteilungenZweierTage()
        {
            DateTime tag1 = new DateTime(2032, 3, 2), tag2 = new DateTime(2032, 3, 3);
            Einteilen(tag1, 9, 12, verkauf);
            Einteilen(tag2, 14, 16, verwaltung);

            // The swap may ask for confirmation, which is answered the same way as for undo.
            using (Antworten(null, "Yes", "Ja", "Fortfahren"))
                new SwapAllocations(m, tag1, tag2).ausfuehren();

            // Each day now holds the other day's hours, with its status carried along unchanged.
            Assert.Equal(new[] { $"14|16|{verwaltung.ID}" }, Stunden(tag1));
            Assert.Equal(new[] { $"9|12|{verkauf.ID}" }, Stunden(tag2));
        }

        /// <summary>
        /// The swap is offered for two selected rows of the plan: a right click on one of them keeps both selected
        /// (Mono's grid selects the clicked cell alone on the mouse press).
        /// </summary>
        [Fact]
        public void RechtsklickBehaeltDieMarkierungZweierTage()
        {
            using (var form = new Form { Width = 1200, Height = 600 })
            {
                var plan = new controllPersonaleinsatz { Dock = DockStyle.Fill };
                form.Controls.Add(plan);
                form.Show();
                // The filter covers two days for the test employee alone, using a clone of the
                // configured default hour-sheet view.
                plan.SetFilter(new EventArtsAuswahlFilter(new DateTime(2032, 3, 8), new DateTime(2032, 3, 9), new List<BOFiliale>(), new List<BOAbteilung>(), new List<BOMitarbeiter> { m },
                    (BOPlanansichtmodus)Program.ConfigServer.StandardAnsichtStundenblattPAM.Clone(), dz), false);
                var grid = (DataGridView)plan.Controls.Find("grid", true)[0];
                // Only rows tagged with an employee node are used for the selection; any other
                // rows of the grid are ignored.
                var zeilen = grid.Rows.Cast<DataGridViewRow>().Where(r => r.Tag is ScheduleTreeNodeEmployee).ToList();
                grid.ClearSelection();
                zeilen.ForEach(r => r.Cells[0].Selected = true);
                // The click lands 5 px inside the second row's first cell, in grid client
                // coordinates.
                var zelle = grid.GetCellDisplayRectangle(0, zeilen[1].Index, false);
                var klick = new MouseEventArgs(MouseButtons.Right, 1, zelle.X + 5, zelle.Y + 5, 0);

                // OnMouseDown and OnCellMouseClick are protected, so reflection calls them in the
                // order a real right click raises them.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { klick });
                typeof(DataGridView).GetMethod("OnCellMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(0, zeilen[1].Index, 5, 5, klick) });

                Assert.Equal(2, zeilen.Count);
                // Sorting by row index makes the comparison independent of the order in which the
                // grid lists its selected cells.
                Assert.Equal(zeilen.Select(r => r.Cells[0]), grid.SelectedCells.Cast<DataGridViewCell>().OrderBy(c => c.RowIndex));
            }
        }

        [Fact]
        public void BegruendungWirdAnDieBemerkungDesTagesAngehaengt()
        {
            var tag = new DateTime(2032, 3, 4);
            // An existing remark for the day means the justification has to be appended to it
            // rather than stored alone.
            dz.EinteilungMitarbeiterBeschreibung.AddInklInDBNeuAnlegen(new BOEinteilungMitarbeiterBeschreibung { Mitarbeiter = m, Datum = tag, Bezeichnung = "", Beschreibung = "Krank" });

            // Writes straight to the database through the data centre, without a dialog.
            SollIstZeitabgleichDifferenzBegruenden.HinweisSpeichern("War verhindert", m, tag, dz);

            Assert.Equal(new[] { "Krank\nZeitabgleichhinweis: War verhindert" },
                Zeilen("SELECT Beschreibung FROM tbl_einteilung_mitarbeiter_beschreibung WHERE Mitarbeiter = @p0 AND Datum = @p1", m.ID, tag));
        }

        [Fact]
        public void AustrittsanalyseZeigtDenMitarbeiterMitSeinerFirmenzugehoerigkeit()
        {
            // ReportAustrittanalyse calls its parameter class param, while ReportWochenRueckblick
            // uses Param.
            Parameter("ReportAustrittanalyse", "param", ("Mitarbeiter", new List<BOMitarbeiter> { m }), ("Startdatum", new DateTime(2019, 1, 1)), ("Stopdatum", new DateTime(2032, 7, 1)));
            // One second earlier, so a file written within the same second still passes
            // LastWriteTime >= seit in Html.
            DateTime start = DateTime.Now.AddSeconds(-1);

            using (Antworten(null, "Anwenden", "Druckvorschau", "OK"))
                Aufrufen("Berechnungen.ReportAustrittanalyse", "GenerateReport");

            // no leave date: tenure from the entry up to the stop date, 12.5 years
            Assert.Matches($"<td[^>]*>{m.Bezeichnung}</td>.*<td[^>]*>12[,.]5</td>", Html(start, m.Bezeichnung).Replace("\r", "").Replace("\n", ""));
        }

        [Fact]
        public void AustrittsanalyseNimmtBeiAktivemMitarbeiterDasEndeDerArbeitsvereinbarungNichtAlsAustritt()
        {
            // Only the cached agreement is changed: its end now falls inside the report range
            // while the employee stays active.
            dz.Normalstunden.Values.Single(x => x.Mitarbeiter == m).DatumStop = new DateTime(2030, 6, 30);
            Parameter("ReportAustrittanalyse", "param", ("Mitarbeiter", new List<BOMitarbeiter> { m }), ("Startdatum", new DateTime(2019, 1, 1)), ("Stopdatum", new DateTime(2032, 7, 1)));
            DateTime start = DateTime.Now.AddSeconds(-1);

            using (Antworten(null, "Anwenden", "Druckvorschau", "OK"))
                Aufrufen("Berechnungen.ReportAustrittanalyse", "GenerateReport");

            // still active: no leave date, tenure up to the stop date (12.5 years), not to the agreement's end (10.5)
            Assert.Matches($"<td[^>]*>{m.Bezeichnung}</td>.*<td[^>]*>12[,.]5</td>", Html(start, m.Bezeichnung).Replace("\r", "").Replace("\n", ""));
        }

        [Fact]
        public void WochenrueckblickZeigtDieTageMitStunden()
        {
            var tag = new DateTime(2032, 3, 5);
            Einteilen(tag, 8, 12, verkauf);
            // The range is the two days before the planned day through that day, grouped by
            // department, counting only the Verkauf-like status.
            Parameter("ReportWochenRueckblick", "Param", ("Abteilungen", new List<BOAbteilung> { m.Abteilung }), ("Statusse", new List<BOEinteilungStatus> { verkauf }),
                ("Umsatzgruppierung", Enumeration.FilialeAbteilung.Abteilung), ("Startdatum", tag.AddDays(-2)), ("Stopdatum", tag));
            DateTime start = DateTime.Now.AddSeconds(-1);

            using (Antworten(null, "Anwenden"))
                // the page is opened in the browser: under Mono Process.Start refuses the document
                try { Aufrufen("Berechnungen.ReportWochenRueckblick", "GUIRun"); } catch (TargetInvocationException e) when (e.InnerException is Win32Exception) { }

            // The page is found by its heading, the range in short date format. The planned day
            // has a row, but the empty day before it does not.
            string html = Html(start, $"{tag.AddDays(-2):d} - {tag:d}");
            Assert.Contains($"{tag:ddd dd.MM.yy}", html);
            Assert.DoesNotContain($"{tag.AddDays(-1):ddd dd.MM.yy}", html);
        }

        [Fact]
        public void WochenrueckblickZaehltNurDieStundenDerGewaehltenStatusse()
        {
            // This is the only day planned in that year, so the since-New-Year column can only
            // hold this day's hours.
            var tag = new DateTime(2034, 3, 7);
            Einteilen(tag, 8, 12, verkauf);
            // Adds 3 h of the second status beside the 4 h of the first, so the day holds 7 h in
            // all but only 4 must be counted.
            Einteilen(tag, 13, 16, verwaltung);
            Parameter("ReportWochenRueckblick", "Param", ("Abteilungen", new List<BOAbteilung> { m.Abteilung }), ("Statusse", new List<BOEinteilungStatus> { verkauf }),
                ("Umsatzgruppierung", Enumeration.FilialeAbteilung.Abteilung), ("Startdatum", tag), ("Stopdatum", tag));
            DateTime start = DateTime.Now.AddSeconds(-1);

            using (Antworten(null, "Anwenden"))
                try { Aufrufen("Berechnungen.ReportWochenRueckblick", "GUIRun"); } catch (TargetInvocationException e) when (e.InnerException is Win32Exception) { }

            // Std and Std k (since New Year) of the day: the 4 h Verkauf without the 3 h Verwaltung
            Assert.Matches($"<td[^>]*>{tag:ddd dd.MM.yy}</td>(<td[^>]*>[^<]*</td>){{6}}<td[^>]*>4</td><td[^>]*>4</td>", Html(start, $"{tag:d} - {tag:d}").Replace("\r", "").Replace("\n", ""));
        }

        [Fact]
        public void CsvImportSchreibtDieZeilenInDieTabelleDesDateinamens()
        {
            // The new rows use this ID and the next one. Both are taken from the data centre's
            // cache, not from the table.
            int id = dz.Abteilungstypen.GetNextFreieIDInCache(500);
            string ordner = Path.Combine(Path.GetTempPath(), "planer-csv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            // The name carries a leading tag, a date part, the database name and then the target
            // table. The test expects the rows in the table named at the end.
            string datei = Path.Combine(ordner, $"importg_20320301_{dz.DBName}_tbl_stamm_abteilungstyp.csv");
            // Semicolon-separated, with a header row of column names followed by two data rows.
            File.WriteAllText(datei, $"ID;Bezeichnung;Aktiv\r\n{id};Kinder;1\r\n{id + 1};Sport;1\r\n");

            using (Antworten(null, "Yes"))
                Aufrufen("Toolsammlung.CsvImport", "ImportGenerischCsv", datei, dz, false, "Select * FROM {0}");

            // ID >= @p0 would also return any later rows, so the equality additionally requires
            // that there are none.
            Assert.Equal(new[] { $"{id}|Kinder", $"{id + 1}|Sport" }, Zeilen("SELECT ID, Bezeichnung FROM tbl_stamm_abteilungstyp WHERE ID >= @p0 ORDER BY ID", id));
        }

        [Fact]
        public void AbgelehnterCsvImportLaesstDenZwischenspeicherWieDieDatenbank()
        {
            // Takes the lowest-ID department type and writes a file that renames it, keeping its
            // current active flag.
            var typ = dz.Abteilungstypen.Values.OrderBy(x => x.ID).First();
            string vorher = typ.Bezeichnung;
            string ordner = Path.Combine(Path.GetTempPath(), "planer-csv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            string datei = Path.Combine(ordner, $"importg_20320302_{dz.DBName}_tbl_stamm_abteilungstyp.csv");
            File.WriteAllText(datei, $"ID;Bezeichnung;Aktiv\r\n{typ.ID};Nachher;{(typ.Aktiv ? 1 : 0)}\r\n");

            // Only "No" is answered, so the import is turned down at its confirmation.
            using (Antworten(null, "No"))
                Aufrufen("Toolsammlung.CsvImport", "ImportGenerischCsv", datei, dz, false, "Select * FROM {0}");

            // The cached object keeps its old name, just as the database row stays unchanged.
            Assert.Equal(vorher, typ.Bezeichnung);
        }

        [Fact]
        public void MindMapExportSchreibtDenMitarbeiterAlsKnoten()
        {
            // A fresh folder per run guarantees that the file read below can only come from this
            // export.
            string datei = Path.Combine(Path.GetTempPath(), "planer-mm-" + Guid.NewGuid().ToString("N"), "orga.mm");
            Directory.CreateDirectory(Path.GetDirectoryName(datei));

            // The path is typed into the save dialog's name box in the same tick that clicks Save
            // or Speichern.
            using (Antworten(datei, "Anwenden", "Save", "Speichern", "OK"))
                Aufrufen("Aktionen.Schnittstellen.ExportMitarbeiterToFreemind", "exportFreemindHierarchy", dz);

            string mm = File.ReadAllText(datei);
            Assert.StartsWith("<map version=\"1.0.1\">", mm);
            // The node text is the first name, last name, ID and weekly agreement hours, which is
            // 40h for this employee.
            Assert.Contains($"<p>{m.Vorname} {m.Nachname} {m.ID} 40h</p>", mm);
        }
    }
}
