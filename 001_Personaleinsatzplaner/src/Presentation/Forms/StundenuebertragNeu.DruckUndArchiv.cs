/*
 * Turns the transfer screen and a finished transfer into output. The visible grid becomes an HTML
 * print preview or semicolon text, and each employee gets a time sheet that is archived,
 * optionally mailed, and collected into one printable document. Old archive folders are later
 * cleaned of their single sheets. Further handlers open the plausibility check, the overtime list
 * and the calculation log for the current row. The loaded transfer in zuletztGeladen drives the
 * heading and the payroll export, and the reset handler clears it.
 */
using Microsoft.Web.WebView2.Core;
using Personaleinsatzplaner.Berechnungen;
using Personaleinsatzplaner.Toolsammlung.WebViewPrinter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Presentation.Forms
{
    public partial class StundenuebertragNeu : Personaleinsatzplaner.Forms.StandardVorlage
    {
        /// <summary>
        /// The sheet writer and the archive cleanup both use these two prefixes, so renaming one
        /// breaks the cleanup of existing folders. They differ after "Stundenbla", so the pattern
        /// for single sheets never matches the collected file.
        /// </summary>
        private const string StundenblattEinzelPraefix = "Stundenblatt_";
        private const string StundenblaetterGesammeltPraefix = "Stundenblaetter_";

        /// <summary>One redraw, keeping the position, whenever the timer is started.</summary>
        private void GridNeuZeichnenTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so it acts as a one-shot: several Start calls before a
            // tick still give a single redraw.
            GridNeuZeichnenTimer.Stop();
            zeichnen(true);
        }

        private string GetDruckUeberschrift()
        {
            // Without a loaded transfer, the heading falls back to the date chosen in the picker.
            DateTime stichtag = zuletztGeladen?.uebertragslaufStop ?? dateTimePicker1.Value.Date;
            return $"Stundenübertrag per {stichtag:dd.MM.yyyy}";
        }

        /// <summary>
        /// The visible rows and columns of the grid as an HTML page (sum rows bold, in their
        /// colour), followed by the notes of the shown employees.
        /// </summary>
        private string GetDruckHtml(string ueberschrift)
        {
            // Hidden columns are left out, and ordering by DisplayIndex makes the printout follow
            // any columns the user has dragged into a new order.
            var spalten = dataGridView1.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).ToList();
            var sb = new StringBuilder();
            sb.Append($"<h2>{WebUtility.HtmlEncode(ueberschrift)}</h2>");
            sb.Append("<table style=\"border-collapse: collapse; font-size: 8pt\" border=\"1\"><thead><tr>");
            foreach (var c in spalten)
                sb.Append($"<th>{WebUtility.HtmlEncode(c.HeaderText)}</th>");
            sb.Append("</tr></thead><tbody>");
            var anmerkungen = new List<string>();
            foreach (DataGridViewRow row in dataGridView1.Rows.Cast<DataGridViewRow>().Where(x => x.Visible))
            {
                var style = row.InheritedStyle;
                // InheritedStyle is the effective style after row and grid defaults are applied.
                // Its Font may be null, in which case the grid font decides whether the row is
                // bold.
                sb.Append($"<tr style=\"background-color: {System.Drawing.ColorTranslator.ToHtml(style.BackColor)}; color: {System.Drawing.ColorTranslator.ToHtml(style.ForeColor)}; font-weight: {((style.Font ?? dataGridView1.Font).Bold ? "bold" : "normal")}\">");
                foreach (var c in spalten)
                {
                    var zelle = row.Cells[c.Index];
                    // Only MiddleRight alignment is carried over; every other alignment prints
                    // with the table's default alignment.
                    string ausrichtung = zelle.InheritedStyle.Alignment == DataGridViewContentAlignment.MiddleRight ? " style=\"text-align: right\"" : string.Empty;
                    sb.Append($"<td{ausrichtung}>{WebUtility.HtmlEncode(Convert.ToString(zelle.FormattedValue, CultureInfo.CurrentCulture))}</td>");
                }
                sb.Append("</tr>");
                // Rows that resolve to no employee, such as sum rows, yield null through the ?.
                // chain and add no note.
                string anmerkung = getMitarbeiterAusGrid(row)?.UebertragKorrekturEintrag?.Anmerkung;
                if (!string.IsNullOrEmpty(anmerkung))
                    anmerkungen.Add($"{getMitarbeiterAusGrid(row).Mitarbeiter.Bezeichnung}: {anmerkung}");
            }
            sb.Append("</tbody></table>");
            if (anmerkungen.Count > 0)
                sb.Append("<h3>Anmerkungen</h3><p>" + string.Join("<br/>", anmerkungen.Select(WebUtility.HtmlEncode)) + "</p>");
            sb.Append($"<p style=\"font-size: 7pt\">Gedruckt am {DateTime.Now:dd.MM.yyyy HH:mm}</p>");
            return Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), false, ueberschrift);
        }

        /// <summary>
        /// Time sheet of each employee for his transfer period, with old and new balances. Every
        /// sheet is archived on its own and all together; the collection is printed, each sheet
        /// mailed to the employee, as the parameters say.
        /// </summary>
        private void Einspielen_Stundenblaetter(ParameterEinspielen parameter, string archivDir, StundenuebertragCalc pDataBase)
        {
            // The print view mode comes from the parameters, or from the server configuration when
            // none is given.
            BOPlanansichtmodus ansicht = parameter.S_PlanAnsichtModus ?? Program.ConfigServer.StandardAnsichtStundenblattPAM;
            // One timestamp is taken per run, so all single sheets and the collected file of one
            // run share the same suffix. It has minute resolution, so a second run in the same
            // minute overwrites those files.
            string zeitstempel = DateTime.Now.ToString("yyyyMMdd_HHmm");
            var gesammelt = new StringBuilder();
            var nichtGemailt = new List<string>();
            using (var printer = new StundenblattPrinter())
            {
                // Sorting by branch rank, then by name, fixes the order of the pages in the
                // collected document.
                foreach (StundenuebertragZeile zeile in pDataBase.Data.Values.OrderBy(x => x.Mitarbeiter.ParentFiliale.AnzeigeRang).ThenBy(x => x.Mitarbeiter.Bezeichnung))
                {
                    BOMitarbeiter m = zeile.Mitarbeiter;
                    // A sheet covers the day after the last transfer up to the row's stop date, so
                    // no day falls into two transfers.
                    DateTime von = zeile.LetzterUebertrag.AddDays(1);
                    string titel = $"Stundenblatt {m.Bezeichnung} {von:dd.MM.yyyy} - {zeile.stop:dd.MM.yyyy}";
                    string blatt = $"<h2>{WebUtility.HtmlEncode(titel)}</h2>"
                        + printer.GetHtml(von, zeile.stop, m, ansicht, new Dictionary<string, string>(), true)
                        + Salden(zeile);
                    string html = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(blatt, true, titel);
                    // Single sheets are named prefix, employee ID, transfer date as yyyyMMdd, then
                    // the run timestamp. This name is what the archive cleanup later matches.
                    File.WriteAllText(Path.Combine(archivDir, $"{StundenblattEinzelPraefix}{m.ID}_{pDataBase.uebertragslaufStop:yyyyMMdd}_{zeitstempel}.html"), html, Encoding.UTF8);
                    if (parameter.S_MailAnBetroffenen)
                    {
                        // The || short-circuits, so no Mailer is built for an employee without any
                        // address. Both a missing address and a failed send put the name on the
                        // list.
                        if (!m.HatIrgendeineMailHinterlegt || !new Mailer(html, titel, m.GetMailPrivatSonstMailFirma, true).Senden())
                            nichtGemailt.Add(m.Bezeichnung);
                    }
                    // The page break follows every sheet, the last one included, so each employee
                    // prints on separate pages.
                    gesammelt.Append(blatt).Append("<p style=\"page-break-after:always\"></p>");
                }
            }
            string gesamt = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(gesammelt.ToString(), true, $"Stundenblätter per {pDataBase.uebertragslaufStop:dd.MM.yyyy}");
            File.WriteAllText(Path.Combine(archivDir, $"{StundenblaetterGesammeltPraefix}{pDataBase.uebertragslaufStop:yyyyMMdd}_print_{zeitstempel}.html"), gesamt, Encoding.UTF8);
            // The collected file is archived in any case. The print dialog opens only when this
            // flag is set, using the orientation of the chosen view mode.
            if (parameter.S_AnzahlDruckauftraege)
                PrintWindow.ShowPrintDialog(gesamt, ansicht.Einstellungen.GetDruckAusrichtung());
            // The employees who got no mail are reported once, together, after all sheets are
            // done.
            if (nichtGemailt.Count > 0)
                Cliver.Message.Inform("Stundenblatt nicht gemailt (keine Mailadresse oder Versand fehlgeschlagen):\n" + string.Join("\n", nichtGemailt));
        }

        private static string Salden(StundenuebertragZeile zeile)
        {
            // A configuration switch decides whether vacation is shown in hours or in days. Both
            // the old and the new column use the same unit.
            bool stunden = Program.ConfigServer.UrlaubInStunden;
            // The format 0.## shows at most two decimals and drops trailing zeros, so 7.5 prints
            // as 7.5 and 3 as 3, with the current culture's separator.
            return "<table style=\"border-collapse: collapse; margin-top: 8px\" border=\"1\">"
                + $"<tr><th></th><th>zuletzt</th><th>neu</th></tr>"
                + $"<tr><td>Stundenkonto</td><td style=\"text-align: right\">{zeile.StundenZuletzt:0.##}</td><td style=\"text-align: right\">{zeile.StundenNeu:0.##}</td></tr>"
                + $"<tr><td>Urlaub ({(stunden ? "Stunden" : "Tage")})</td><td style=\"text-align: right\">{(stunden ? zeile.UrlaubStundenZuletzt : zeile.UrlaubTageZuletzt):0.##}</td><td style=\"text-align: right\">{(stunden ? zeile.UrlaubStundenNeu : zeile.UrlaubTageNeu):0.##}</td></tr>"
                + "</table>";
        }

        /// <summary>
        /// Deletes the single time sheets in the archive folders of earlier transfers (folders
        /// named yyyyMMdd before the cut-off) where the collected sheets of that folder exist.
        /// </summary>
        private void ArchivBereinigen(DateTime stichtag)
        {
            int geloescht = 0;
            // Each subfolder of the archive root stands for one transfer and is named by its date.
            var archiv = new DirectoryInfo(Program.ConfigServer.NetzwerkpfadDatenarchivierung);
            foreach (DirectoryInfo ordner in archiv.GetDirectories())
            {
                // Folders whose name is not exactly yyyyMMdd are skipped, as are those dated on or
                // after the cut-off. Only strictly earlier transfers are cleaned.
                if (!DateTime.TryParseExact(ordner.Name, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime ordnerDatum) || ordnerDatum >= stichtag.Date)
                    continue;
                // Single sheets are deleted only where a collected file exists, so their content
                // stays in the archive.
                if (!ordner.GetFiles(StundenblaetterGesammeltPraefix + "*.html").Any())
                    continue;
                foreach (FileInfo einzeln in ordner.GetFiles(StundenblattEinzelPraefix + "*.html"))
                {
                    try
                    {
                        einzeln.Delete();
                        geloescht++;
                    }
                    catch (IOException) { }
                    catch (UnauthorizedAccessException) { }
                }
            }
            if (geloescht > 0)
                Cliver.Message.Inform($"Archiv bereinigt: {geloescht} einzelne Stundenblätter gelöscht.");
        }

        private void druckvorschauToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The preview always uses landscape, whatever view mode is configured.
            PrintWindow.ShowPrintDialog(GetDruckHtml(GetDruckUeberschrift()), CoreWebView2PrintOrientation.Landscape);
        }

        /// <summary>The payroll file of the loaded transfer, without booking it.</summary>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The export needs a loaded transfer with at least one row, or it stops with a hint.
            if (zuletztGeladen == null || zuletztGeladen.Data.Count == 0)
            {
                Cliver.Message.Inform("Laden Sie zuerst die Mitarbeiter.");
                return;
            }
            using (var sfd = new SaveFileDialog { FileName = StundenuebertragExport.GetFilename(zuletztGeladen.uebertragslaufStop), Filter = "CSV-Datei (*.csv)|*.csv" })
            {
                // The success message appears only when the dialog was confirmed and the export
                // reports success.
                if (sfd.ShowDialog(this) == DialogResult.OK && StundenuebertragExport.ExportStundenuebertragLohnSuccess(zuletztGeladen.Data.Values.ToList(), sfd.FileName))
                    Cliver.Message.Inform($"Exportiert nach {sfd.FileName}");
            }
        }

        /// <summary>The visible grid as semicolon separated text.</summary>
        private void exportAllgemeinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var spalten = dataGridView1.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible).OrderBy(x => x.DisplayIndex).ToList();
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(";", spalten.Select(x => x.HeaderText)));
            foreach (DataGridViewRow row in dataGridView1.Rows.Cast<DataGridViewRow>().Where(x => x.Visible))
                sb.AppendLine(string.Join(";", spalten.Select(c => Convert.ToString(row.Cells[c.Index].FormattedValue, CultureInfo.CurrentCulture)?.Replace(";", ","))));
            Personaleinsatzplaner.Forms.TextMultiline.Show(sb.ToString(), GetDruckUeberschrift(), "Tabelle", true, Program.Hauptfenster, "csv");
        }

        private void zuruecksetzenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Resetting clears the stored balances and forgets the loaded transfer. Einspielen is
            // disabled because nothing is loaded, and the grid is redrawn through the timer.
            BOUebertrag.GUIStundenstaendeZuerucksetzen();
            zuletztGeladen = null;
            buttonEinspielen.Enabled = false;
            GridNeuZeichnenTimer.Start();
        }

        /// <summary>Plausibility check of the checked employees for the period up to the cut-off.</summary>
        private void buttonPlausiblitaet_Click(object sender, EventArgs e)
        {
            var mitarbeiter = controllStammdatenTree1.getCheckedMitarbeiter();
            if (mitarbeiter.Count == 0)
            {
                Cliver.Message.Inform("Wählen Sie zuerst Mitarbeiter aus.");
                return;
            }
            var p = Plausibilitaetspruefung.GetEmptyparam();
            // The check starts the day after the earliest correction date among the selected
            // employees, so one period covers every one of them.
            p.DatumStart = mitarbeiter.Min(x => x.PlusMinusKorrDatum).AddDays(1);
            p.DatumStop = dateTimePicker1.Value.Date;
            p.Mitarbeiter = mitarbeiter;
            new Plausibilitaetspruefung { MdiParent = Program.Hauptfenster, Param = p }.Show();
        }

        /// <summary>The overtime and its surcharges behind the hour correction of the row.</summary>
        private void buttonUeberstundenzuschlagInfo_Click(object sender, EventArgs e)
        {
            // The current row is either a single employee, or a group row whose Tag holds its list
            // of lines. For any other row, nothing is shown.
            var zeilen = getMitarbeiterAusGrid() is StundenuebertragZeile m ? new List<StundenuebertragZeile> { m } : dataGridView1.CurrentRow?.Tag as List<StundenuebertragZeile>;
            if (zeilen == null) return;
            // Only overtime entries with a nonzero duration are listed, one semicolon line per
            // entry, matching the header passed below.
            var text = zeilen.SelectMany(z => z.Ueberstunden.Where(x => x.DauerUeberstunden != 0)
                .Select(x => $"{z.Mitarbeiter.Bezeichnung};{x.Einteilung.Datum:d};{x.Einteilung.Startzeit.ToTimeStringRoundedHHmm()}-{x.Einteilung.Stopzeit.ToTimeStringRoundedHHmm()};{x.UeberstundenTyp};{x.DauerUeberstunden:0.##};{x.UeberstundenZuschlagGerundet:0.##}"));
            Personaleinsatzplaner.Forms.TextMultiline.Show("Mitarbeiter;Datum;Zeit;Art;Überstunden;Zuschlag\n" + string.Join("\n", text), "Überstundenzuschläge", GetDruckUeberschrift(), true, Program.Hauptfenster, "csv");
        }

        /// <summary>How the new balances of the row come about.</summary>
        private void buttonShowLog_Click(object sender, EventArgs e)
        {
            var zeilen = getMitarbeiterAusGrid() is StundenuebertragZeile m ? new List<StundenuebertragZeile> { m } : dataGridView1.CurrentRow?.Tag as List<StundenuebertragZeile>;
            if (zeilen == null) return;
            // The hour corrections come first, line by line, followed by the vacation corrections
            // under their own heading.
            string text = string.Join("\n", StundenuebertragZeile.StundenKorrekturenToString(zeilen, true))
                + "\n\nUrlaub:\n" + StundenuebertragZeile.UrlaubKorrekturenToString(zeilen);
            Personaleinsatzplaner.Forms.TextMultiline.Show(text, "Berechnung " + string.Join(", ", zeilen.Select(x => x.Mitarbeiter.Bezeichnung)), GetDruckUeberschrift(), true, Program.Hauptfenster);
        }
    }
}
