/*
 * Prints a birthday calendar. Start checks the permission and shows the parameter dialog for a
 * static parameter object. printGeburtstagskalender then optionally drops employees without
 * recorded consent. It builds an HTML table with one cell per quarter, each holding that quarter's
 * months and birthdays, and sends the page to the printer through the main window's web browser
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cliver;
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Parameter;
using Tools.Html;

namespace Personaleinsatzplaner.Berechnungen
{
    internal static class ReportGeburtstagskalender
    {
        /// <summary>
        /// Initialised once, when the class is first used, so the default employee list is a
        /// snapshot from that moment. Dialog changes persist for later runs.
        /// </summary>
        private static ParamMitarbeiterGeburtstage param = new ParamMitarbeiterGeburtstage() { Mitarbeiter = Program.Stamm.Mitarbeiter.Values.Where(x => x.Abteilung.Aktiv && x.Aktiv).ToList(), Altersangabe = ParamMitarbeiterGeburtstage.Altersangabemodus.Alter, Jahr = DateTime.Now.Year, FilEinfaerben = true, ZustimmungVonMitarbeiterPruefen = true };

        internal static void Start()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.AuswertungUnsensibelEinsehen, "Geburtstagskalender generieren"))
                return;

            if (AktionParameters.ShowDialog(param, "Geburtstagsliste", "Für welche Mitarbeiter?") == null)
                return;

            printGeburtstagskalender(param);
        }

        static void printGeburtstagskalender(ParamMitarbeiterGeburtstage p)
        {
            if (p.ZustimmungVonMitarbeiterPruefen)
            {
                // Only employees whose consent is exactly true are kept.
                IEnumerable<BOMitarbeiter> e_m = p.Mitarbeiter.Where(x => x.GeburtstagskalenderZugestimmt != true);
                if (e_m.Any())
                {
                    string[] ms = e_m.Select(x => x.ToStringUserReadable()).ToArray();
                    Message.Inform("Folgende Mitarbeiter werden übersprungen, da sie laut Stammdaten der Auflistung noch nicht zugestimmt haben (Sie können den Vorgang ohne der Einstellung 'Zustimmung prüfen' wiederholen):\n" + string.Join("\n", ms));
                    // This reassigns the list on the shared static parameter, so skipped employees
                    // stay out of later runs unless the dialog list is changed again.
                    p.Mitarbeiter = p.Mitarbeiter.Except(e_m).ToList();
                }
            }

            string title = "Geburtstagskalender";

            StringBuilder h = new StringBuilder();
            using (new Tag(h, "P"))
            {
                using (new Tag(h, "b"))
                {
                    // The year is added to the title only in age mode, where it drives the
                    // computed ages.
                    if (p.Altersangabe == ParamMitarbeiterGeburtstage.Altersangabemodus.Alter)
                        title += $" {p.Jahr}";
                    h.AppendLine(title);
                }
            }
            using (new Tag(h, "table style=\"text-align: left; text-valign: top; width: 100%;\""))
            {
                using (new Tag(h, "tr"))
                {
                    // 2000 is a leap year, so 29 February is visited and such birthdays appear;
                    // only month and day are compared.
                    DateTime start = new DateTime(2000, 1, 1);
                    DateTime today = new DateTime(2000, 12, 31);
                    for (DateTime d = start; d <= today; d = d.AddDays(1))
                    {
                        // Opens a nested column table on 1 January, April, July and October. The
                        // check on the last day of March, June, September and December closes it,
                        // giving four cells in the single row.
                        if (d.Day == 1 && (d.Month - 1) % 3 == 0)
                            h.AppendLine($"<td valign = top><table valign = top style=\"text-align: left; text-valign: top; width: 100%;\">");
                        if (d.Day == 1)
                            using (new Tag(h, "tr BGCOLOR=Black style=\"color: white\""))
                                using (new Tag(h, "td"))
                                    using (new Tag(h, "b"))
                                        h.AppendLine($"{d:MMMM}");
                        foreach (BOMitarbeiter m in p.Mitarbeiter.Where(x => x.Geburtstag.Month == d.Month && x.Geburtstag.Day == d.Day).ToList())
                            using (new Tag(h, "tr BGCOLOR=\"" + (p.FilEinfaerben ? m.ParentFiliale.Farbe.Name : "White") + "\""))
                                using (new Tag(h, "td"))
                                {
                                    string s = $"{d.Day}. {m.Bezeichnung}";
                                    if (p.FilNummerZeigen)
                                        s += $" [{m.Abteilung.Filiale.ID}]";
                                    if (p.Altersangabe == ParamMitarbeiterGeburtstage.Altersangabemodus.Jahrgang)
                                        s += $" ({m.Geburtstag:yyyy})";
                                    else if (p.Altersangabe == ParamMitarbeiterGeburtstage.Altersangabemodus.Alter)
                                        s += $" ({p.Jahr - m.Geburtstag.Year})";
                                    h.AppendLine(s);
                                }
                        if (d.AddDays(1).Month != d.Month && d.Month % 3 == 0)
                            h.AppendLine($"</table></td>");
                    }
                }
            }
            h.AppendFormat("<P>(gedruckt: {0})</P>", DateTime.Now).AppendLine();

            // Wraps the fragment as an A4 portrait HTML5 page titled like the heading.
            string content = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(h.ToString(), true, title, Tools.Html.Templates.sizes.a4_portrait);

            new HtmlPrinter(content, Program.Hauptfenster.webBrowser1, true).run();
        }
    }
}
