/*
 * Runs the import step of the hours carry-over form, from checking the loaded data to archiving,
 * printing, mailing and saving it. The button handler rejects the run on bad master data, a
 * missing or unreachable archive folder, a future cut-off date, missing permission or an empty
 * selection. Einspielen then asks for output settings and writes them back to the server
 * configuration. It creates a dated archive folder and the payroll exports, then produces the day
 * overview, carry-over list, corrections sheet and time sheets, in that order. Saving the new
 * state, optional deletions and archive cleanup come last.
 */
using Cliver;
using Message = Cliver.Message;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Toolsammlung.WebViewPrinter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Forms
{
    public partial class StundenuebertragNeu : Personaleinsatzplaner.Forms.StandardVorlage
    {
        private void buttonEinspielen_Click(object sender, EventArgs e)
        {
            // Each loaded employee is checked, and a non-empty result from isEigenschaftenKomplett
            // is a problem text, collected as "employee: text". An empty selection yields no
            // entries here and is caught further down.
            string[] datenfehler = zuletztGeladen.Data.Keys.ToDictionary(x => x, y => y.isEigenschaftenKomplett(true, Program.Stamm))
                .Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => $"{x.Key.ToStringUserReadable()}: {x.Value}").ToArray();
            // Any faulty employee blocks the whole run, so no employee is carried over while
            // another's master data is broken.
            if (datenfehler.Length > 0)
            {
                Message.Error("Achtung! Folgende Mitarbeiter-Stammdaten sind korrupt und müssen korrigiert werden: \n" + string.Join("\n", datenfehler));
                return;
            }
            if (string.IsNullOrEmpty(Program.ConfigServer.NetzwerkpfadDatenarchivierung))
            {
                MessageBox.Show("Es fehlt eine Einstellung. Der Pfad zum Datenarchiv kann unter Extras->Einstellungen eingestellt werden.");
                return;
            }
            DirectoryInfo archiv = new DirectoryInfo(Program.ConfigServer.NetzwerkpfadDatenarchivierung);
            // Refresh makes Exists reflect the directory as it is right now, which matters for a
            // network path.
            archiv.Refresh();
            if (!archiv.Exists)
            {
                MessageBox.Show($"Auf das Verzeichnis '{Program.ConfigServer.NetzwerkpfadDatenarchivierung}' kann nicht zugegriffen werden. Der Pfad zum Datenarchiv kann unter Extras->Einstellungen angepasst werden.");
                return;
            }
            // Only the date part of now is compared, so a cut-off date of today passes and only
            // later days are refused.
            if (zuletztGeladen.uebertragslaufStop > DateTime.Now.Date)
            {
                MessageBox.Show($"Stichtag darf nicht in Zukunft liegen");
                return;
            }
            // The permission check comes after the cheaper data checks; a refused user simply
            // returns here.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.DarfMonatuebertragen, "Stundenübertrag einspielen")) return;
            if (zuletztGeladen.Data.Count == 0)
            {
                MessageBox.Show("Die aktuell geladene Auswahl ist leer - nichts zu übertragen");
                return;
            }
            Einspielen(zuletztGeladen);
        }

        /// <summary>
        /// Built once from the server configuration and cached in _parameter, so edits in the
        /// dialog stay for the form's lifetime. NeuenStandSpeichern always starts as true, whatever
        /// is stored in the configuration.
        /// </summary>
        ParameterEinspielen parameter
        {
            get
            {
                if (_parameter == null)
                {
                    _parameter = new ParameterEinspielen
                    {
                        MF_AlsHTMLMailenProFiliale = Program.ConfigServer.DfUebertrag_MF_AlsHTMLMailenProFiliale,
                        MG_AnzahlDruckauftraege = Program.ConfigServer.DfUebertrag_MG_AnzahlDruckauftraege,
                        S_AnzahlDruckauftraege = Program.ConfigServer.DfUebertrag_S_AnzahlDruckauftraege,
                        S_MailAnBetroffenen = Program.ConfigServer.DfUebertrag_S_MailAnBetroffenen,
                        T_AnzahlDruckauftraege = Program.ConfigServer.DfUebertrag_T_AnzahlDruckauftraege,
                        MF_DruckenProFiliale = Program.ConfigServer.DfUebertrag_MF_DruckenProFiliale,
                        NeuenStandSpeichern = true,
                        S_PlanAnsichtModus = Program.ConfigServer.StandardAnsichtStundenblattPAM,
                        S_LeistungsentwicklungsblattDruck = Program.ConfigServer.DfUebertrag_S_LeistungsentwicklungsblattDruck,
                        S_LeistungsentwicklungsblattMailenAnMa = Program.ConfigServer.DfUebertrag_S_LeistungsentwicklungsblattMailenAnMa,
                        S_LeistungsentwicklungsblattVorjahresdaten = Program.ConfigServer.DfUebertrag_S_LeistungsentwicklungsblattVorjahresdaten,
                        ArchivBereinigen = Program.ConfigServer.DfUebertrag_ArchivBereinigen
                    };
                    // The stored printer preselection is taken only if that printer is installed
                    // on this machine; otherwise it stays unset.
                    if (Tools.Printing.DataGridViewPrinter.IsPrinterInstalled(Program.ConfigServer.DfUebertrag_DruckerVorauswahl))
                        _parameter.DruckerVorauswahl = Program.ConfigServer.DfUebertrag_DruckerVorauswahl;
                }
                // The start date is recomputed on every read: the day after the earliest
                // PlusMinusKorrDatum among loaded employees. For example, an earliest date on the
                // 31st gives a start on the 1st of the next month. With nothing loaded it falls
                // back to the first of the picker's month.
                if (zuletztGeladen?.Data?.Count > 0) _parameter.T_Startdatum = zuletztGeladen.Data.Min(x => x.Key.PlusMinusKorrDatum).AddDays(1);
                else _parameter.T_Startdatum = new DateTime(dateTimePicker1.Value.Year, dateTimePicker1.Value.Month, 1);
                return _parameter;
            }
        }

        void Einspielen(StundenuebertragCalc pDataBase)
        {
            // If data changed since loading, the run is cancelled and data is reloaded, so the
            // user must check the overview and start again.
            if (DatenGeaendertSeitLaden)
            {
                MessageBox.Show("Seit dem Laden gab es Änderungen an Stammdaten oder Einteilungen. Die Daten werden neu geladen. Prüfen Sie nochmal die Übersicht, bevor Sie das Einspielen erneut probieren. (Diese Prüfung erkennt nur manche Änderungen - daher sollten Sie vor dem Einspielen immer nochmal auf Laden klicken, wenn Sie das Fenster längere Zeit geöffnet hatten und sich Daten in der Zwischenzeit ändern konnten.) ");
                DatenAktualisieren();
                return;
            }
            // Selects employees whose latest normal hours entry ends on or before the cut-off date
            // but who still have a non-zero hours balance or leave balance. Leave is counted in
            // hours or in days, depending on UrlaubInStunden.
            List<KeyValuePair<BOMitarbeiter, StundenuebertragZeile>> nichtVerortbareMAmitStunden = pDataBase.Data
                .Where(x => x.Key.GetNormalStundeneintragHoechstesDatum(Program.Stamm).DatumStop <= pDataBase.uebertragslaufStop)
                .Where(x => x.Value.StundenNeu != 0 || (Program.ConfigServer.UrlaubInStunden?x.Value.UrlaubStundenNeu != 0:x.Value.UrlaubTageNeu != 0)).ToList();
            if(nichtVerortbareMAmitStunden.Count()>0)
            {
                bool r = Message.YesNo("Folgende Mitarbeiter haben nach diesem Übertrag keine Arbeitsvereinbarung mehr, aber noch Stunden am Stundenkonto " +
                    "oder Resturlaub. Wenn ein Mitarbeiter austritt, sollten die Stunden und der Urlaubsanspruch zum Austrittsdatum auf 0 korrigiert werden.\n\n"
                    + string.Join("\n",nichtVerortbareMAmitStunden.Select(x=>x.Key.ToString())) + ".\n\nMöchten Sie jetzt noch Korrekturen erfassen?");
                // Answering yes aborts so corrections can be entered first; answering no continues
                // despite the remaining balances.
                if (r) return;
            }

            // A null result means the dialog was cancelled and nothing has been changed yet.
            object param = Personaleinsatzplaner.Forms.AktionParameters.ShowDialog(parameter, "Ausgabeeinstellugnen", "Beste Zeit um Daten extern zu Sichern und bekanntzugeben");
            if (param == null) return;
            ParameterEinspielen p = ((ParameterEinspielen)param);

            (MdiParent ?? this).Enabled = false;
            try
            {

            // The chosen settings are written back to the server configuration and saved, so the
            // next run starts with them as defaults.
            Program.ConfigServer.DfUebertrag_MF_AlsHTMLMailenProFiliale = parameter.MF_AlsHTMLMailenProFiliale;
            Program.ConfigServer.DfUebertrag_MG_AnzahlDruckauftraege = parameter.MG_AnzahlDruckauftraege;
            Program.ConfigServer.DfUebertrag_S_AnzahlDruckauftraege = parameter.S_AnzahlDruckauftraege;
            Program.ConfigServer.DfUebertrag_S_MailAnBetroffenen = parameter.S_MailAnBetroffenen;
            Program.ConfigServer.DfUebertrag_T_AnzahlDruckauftraege = parameter.T_AnzahlDruckauftraege;
            Program.ConfigServer.DfUebertrag_MF_DruckenProFiliale = parameter.MF_DruckenProFiliale;
            Program.ConfigServer.DfUebertrag_NeuenStandSpeichern = parameter.NeuenStandSpeichern;
            Program.ConfigServer.StandardAnsichtStundenblattPAM = parameter.S_PlanAnsichtModus;
            Program.ConfigServer.DfUebertrag_S_LeistungsentwicklungsblattDruck = parameter.S_LeistungsentwicklungsblattDruck;
            // An empty printer choice leaves the stored preselection untouched.
            if (!string.IsNullOrEmpty(parameter.DruckerVorauswahl))
                Program.ConfigServer.DfUebertrag_DruckerVorauswahl = parameter.DruckerVorauswahl;
            Program.ConfigServer.DfUebertrag_ArchivBereinigen = parameter.ArchivBereinigen;
            Program.ConfigServer.DfUebertrag_S_LeistungsentwicklungsblattVorjahresdaten = parameter.S_LeistungsentwicklungsblattVorjahresdaten;
            Program.ConfigServer.DfUebertrag_S_LeistungsentwicklungsblattMailenAnMa = parameter.S_LeistungsentwicklungsblattMailenAnMa;
            
            Program.ConfigServer.Speichern(true);
            string archivpfad;
            // Archive files go into a subfolder named after the cut-off date in yyyyMMdd form, so
            // runs for the same cut-off share one folder.
            string archivDir = Path.Combine(Program.ConfigServer.NetzwerkpfadDatenarchivierung, pDataBase.uebertragslaufStop.ToString("yyyyMMdd"));
            // Only IOException is caught here and leads to a message and a return. Any other
            // exception propagates past the finally block.
            try { Directory.CreateDirectory(archivDir); } catch (IOException e) { MessageBox.Show($"Der Ordner '{archivDir}' kann nicht erstellt werden\n{e.Message}"); (MdiParent ?? this).Enabled = true; return; }

            // The extra export runs only when the database name, trimmed and lowercased, equals
            // this fixed name. A failed export stops the run before anything is printed or saved.
            if (Program.Stamm.DBName.ToLower().Trim() == "velvenex" && !StundenuebertragNorveTixExport.ExportStundenuebertragLohnSuccess(
                zuletztGeladen.Data.Values.ToList(),
                Path.Combine(archivDir, StundenuebertragNorveTixExport.GetFilename(pDataBase.uebertragslaufStop))))
            { (MdiParent ?? this).Enabled = true; return; }
            
            // The general payroll export must succeed as well; failure returns before any output
            // or saving happens.
            if (!StundenuebertragExport.ExportStundenuebertragLohnSuccess(
                zuletztGeladen.Data.Values.ToList(),
                Path.Combine(archivDir, StundenuebertragExport.GetFilename(pDataBase.uebertragslaufStop))))
            { (MdiParent ?? this).Enabled = true; return; }
            // The employee table is backed up as XML with a timestamp to the minute, so a repeated
            // run in a later minute does not overwrite an earlier backup.
            archivpfad = Path.Combine(archivDir, $"BackupMitarbeiter_{DateTime.Now:yyyyMMdd_HHmm}.xml");
            new Aktionen.Aktion_TabelleExportieren(Program.Stamm.Mitarbeiter.BeispielElement.TabellenName, archivpfad, Enumeration.DataFileFormat.Xml).ausfuehren();

            // These four outputs run before the new state is saved. An exception in any of them
            // leaves the carry-over unsaved, because nothing here catches it.
            Einspielen_Taguebersicht(p, archivDir, pDataBase);

            Einspielen_Stundenuebertrag(p, archivDir, pDataBase);

            Einspielen_KorrekturenUndAnmerkungen(p, archivDir, pDataBase);

            Einspielen_Stundenblaetter(p, archivDir, pDataBase);

            // With NeuenStandSpeichern off, all outputs and archive files are still produced, but
            // the state is not stored: a test run.
            if (p.NeuenStandSpeichern) zuletztGeladen.Speichern();
            else MessageBox.Show("Dies ist nur ein Testlauf. Sie haben ausgewählt, dass der Übertrag nicht gespeichert werden soll.", "Übertrag nicht gespeichert", MessageBoxButtons.OK, MessageBoxIcon.Information);

            if (p.ZeiterfassungInklStempelLoeschen)
            {
                
                // Time records and stamps are deleted for every employee in the carried-over data,
                // not only for those with corrections.
                Aktionen.AlteZeiterfassungenLoeschen.ZeiterfassungUndZeitempelLoeschen(pDataBase.Data.Keys.ToList());                
            }
            if(p.ArchivBereinigen)
            {
                ArchivBereinigen(pDataBase.uebertragslaufStop);
            }
            // Disabling the button and dropping the loaded data prevent importing the same
            // calculation twice; a new load is required.
            buttonEinspielen.Enabled = false;
            zuletztGeladen = null;
            zeichnen(false);
            MessageBox.Show("Übertrag abgeschlossen");
            }
            finally { (MdiParent ?? this).Enabled = true; }
        }

        private void Einspielen_KorrekturenUndAnmerkungen(ParameterEinspielen parameter, string archivDir, StundenuebertragCalc pDataBase)
        {
            // Keeps rows with surcharged overtime, existing hours or leave corrections, or a
            // correction entry with a note or non-zero value. && binds tighter than ||, so the
            // null check guards the whole grouped clause. The leave unit (hours or days) again
            // follows UrlaubInStunden.
            var korr = pDataBase.Data.Where(x => x.Value.UeberstundenMitZuschlag.Any() || x.Value.KorrekturStundenVorhanden || x.Value.KorrekturUrlaubVorhanden
                || x.Value.UebertragKorrekturEintrag!=null && (!string.IsNullOrEmpty(x.Value.UebertragKorrekturEintrag.Anmerkung) || x.Value.UebertragKorrekturEintrag.KorrekturStunden != 0
                    || Program.ConfigServer.UrlaubInStunden && x.Value.UebertragKorrekturEintrag.KorrekturUrlaubStunden != 0
                    || !Program.ConfigServer.UrlaubInStunden && x.Value.UebertragKorrekturEintrag.KorrekturUrlaubTage != 0)).ToList();
            if (korr.Count > 0)
            {
                // The headline is used both as the h1 text and as the document title passed to the
                // HTML template.
                string h1 = $"Korrekturen per Übertrag {pDataBase.uebertragslaufStop:dd.MM.yyyy}";
                StringBuilder sb = new StringBuilder();
                using (Tools.Html.Tag t = new Tools.Html.Tag(sb, "h1")) sb.Append(h1);
                using (Tools.Html.Tag t = new Tools.Html.Tag(sb, "table style =\"text-align: left; text-valign: top; width: 100%; border-collapse: collapse;\" border=\"1\"")) 
                {
                    using (Tools.Html.Tag th = new Tools.Html.Tag(sb, "thead")) sb.AppendLine("<tr><th>Mitarbeiter</th><th>Stundenkonto</th><th>Urlaubskonto</th><th>Anmerkung</th></tr>");
                    // One row per employee, each list holding just that row. A missing correction
                    // entry leaves an empty note cell, because a null string concatenates as
                    // empty.
                    using (Tools.Html.Tag th = new Tools.Html.Tag(sb, "tbody")) 
                        foreach (var e in korr) sb.AppendLine("<tr><td>" + e.Key.ToString() + "</td><td>" 
                        + string.Join("<br/>", StundenuebertragZeile.StundenKorrekturenToString(new List<StundenuebertragZeile> { e.Value }, true )) + "</td><td>"
                        + StundenuebertragZeile.UrlaubKorrekturenToString(new List<StundenuebertragZeile> { e.Value }) + "</td><td>"
                        + e.Value.UebertragKorrekturEintrag ?.Anmerkung +"</td></tr>");
                }
                string html = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), false, h1, Tools.Html.Templates.sizes.A4_Portrait);
                // The print dialog is shown once, and the same HTML is archived afterwards whether
                // or not it was printed.
                PrintWindow.ShowPrintDialog(html, CoreWebView2PrintOrientation.Portrait);
                File.WriteAllText(Path.Combine(archivDir, $"Korrekturen_{pDataBase.uebertragslaufStop:yyyyMMdd}_print_{DateTime.Now:yyyyMMdd_HHmm}.html"), html, Encoding.UTF8);
            }
        }

        void Einspielen_Stundenuebertrag(ParameterEinspielen parameter, string ArchivDir, StundenuebertragCalc pDataBase)
        {
            // Sorting and hiding ColumnID happen before the HTML is built; ColumnID is made
            // visible again at the end.
            dataGridView1.Sort(ColumnSortierspalte, ListSortDirection.Ascending);
            ColumnID.Visible = false;
            string druck1Ueberschrift = GetDruckUeberschrift();
            string druck1Html = GetDruckHtml(druck1Ueberschrift);

            // MG_AnzahlDruckauftraege sets how many print dialogs open; zero prints nothing, but
            // the file is still archived.
            for (int i = 0; i < parameter.MG_AnzahlDruckauftraege; i++)
                PrintWindow.ShowPrintDialog(druck1Html, CoreWebView2PrintOrientation.Landscape);
            File.WriteAllText(Path.Combine(ArchivDir, $"Monatsuebertrag_{pDataBase.uebertragslaufStop:yyyyMMdd}_print_{DateTime.Now:yyyyMMdd_HHmm}.html"), druck1Html, Encoding.UTF8);

            // Rows are grouped by branch and handled from the last group to the first. Each pass
            // narrows the grid to one branch and appends the branch ID to the headline.
            var filialZeilen = pDataBase.Data.GroupBy(x => x.Key.ParentFiliale).ToList();
            for(int i = filialZeilen.Count()-1;i>=0;i--)
            {
                var filiale = filialZeilen[i];
                BOFiliale f = filiale.Key;
                NurEineFilialeAnzeigen(f);
                string druckUeberschrift2 = $"{druck1Ueberschrift}, {f.ID}";
                string druckHtml = GetDruckHtml(druckUeberschrift2);
                // Mailing and printing per branch are independent options, so a branch can get
                // both, either or neither.
                if (parameter.MF_AlsHTMLMailenProFiliale)
                    new Mailer(druckHtml, druckUeberschrift2, f.Mail, true).Senden();
                if (parameter.MF_DruckenProFiliale)
                    PrintWindow.ShowPrintDialog(druckHtml, CoreWebView2PrintOrientation.Landscape);
            }
            // Restores all rows hidden by the per-branch passes, so the grid shows everything
            // again.
            AlleZeilenSichtbar();
            ColumnID.Visible = true;
        }

        private void AlleZeilenSichtbar()
        {
            foreach (DataGridViewRow e in dataGridView1.Rows) e.Visible = true; 
        }

        private void NurEineFilialeAnzeigen(BOFiliale f)
        {
            // Tag is typed as object, so == compares references: only rows tagged with this very
            // branch instance stay visible.
            foreach (DataGridViewRow e in dataGridView1.Rows) e.Visible = e.Cells[ColumnFiliale.Name].Tag == f;
        }

        void Einspielen_Taguebersicht(ParameterEinspielen parameter, string ArchivDir, StundenuebertragCalc pDataBase)
        {
            controllAbwesenheitenKalender taguebersicht = new controllAbwesenheitenKalender { MyDatasource = Program.Stamm };
            // Loads a calendar with no departments and all carried-over employees, from the
            // computed start date to the cut-off date.
            taguebersicht.Daten_Laden(new HashSet<BOAbteilung>(), pDataBase.Data.Keys.ToHashSet(), Helper.KalenderEinstellungen.AnsichtVorlage_MitarbeiterMehrere, parameter.T_Startdatum, pDataBase.uebertragslaufStop);
            // The headline uses the dates the calendar actually shows, in short date format, which
            // may differ from the requested range.
            string druckUeberschrift = $"Monatuebersicht {taguebersicht.AngezeigteStartzeit:d} - {taguebersicht.AngezeigteStopzeit:d}";
            string tageDruckblatt = taguebersicht.GridToHtmlInklStatusLegendeAndHeaderFooter(druckUeberschrift);
            for (int i = 0; i < parameter.T_AnzahlDruckauftraege; i++)
                PrintWindow.ShowPrintDialog(tageDruckblatt, CoreWebView2PrintOrientation.Landscape);
            // The day overview is archived once, independent of how many copies were printed.
            File.WriteAllText(Path.Combine(ArchivDir, $"Einteilungsuebersicht_{pDataBase.uebertragslaufStop:yyyyMMdd}_print_{DateTime.Now:yyyyMMdd_HHmm}.html"), tageDruckblatt, Encoding.UTF8);
        }
    }
}
