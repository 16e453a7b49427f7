/*
 * Builds a printable HTML questionnaire in which employees confirm or correct their preferred
 * working times, one page per employee, and sends it to the printer. Start checks the permission
 * and preselects the employees. It then lets the user adjust the static parameter object in a
 * dialog. For each selected employee it writes headings, a preference table, the stored daily and
 * weekly limits and signature lines. ZeileHinzufuegen supplies the table rows, one per weekday and
 * half of the day, with an X in the column of the stored preference.
 * ParamUmfrageMitarbeiterPraeferenzen holds the heading and the employee selection edited in the
 * dialog.
 */
using Personaleinsatzplaner.Forms;
using Personaleinsatzplaner.Presentation.Dialoge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using Tools;
using Tools.Enums;
using Tools.Html;

namespace Personaleinsatzplaner.Berechnungen
{
    /// <summary>
    /// erstellt ein HTML in welchem der Mitarbeiter seine Zeitvorlieben/+Werte eintragen kann. Dieses kann dann auf Papier ausgedruckt und im Anschluss unterschrieben werden.
    /// </summary>
    internal static class UmfrageMitarbeiterPraeferenzen
    {
        /// <summary>
        /// With null, all active employees whose branch and department are also active are
        /// preselected; otherwise only the given employee.
        /// </summary>
        internal static void Start(BOMitarbeiter mitarbeiter)
        {
            // Returns without any output when the current user may not view master data.
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenEinsehen, "Stammdaten einsehen")) return;
            parameter.Mitarbeiter = mitarbeiter == null ? Program.Stamm.Mitarbeiter.Values.Where(x => x.Aktiv && x.ParentFiliale.Aktiv && x.Abteilung.Aktiv).ToList()
                                                        : new List<BOMitarbeiter> { mitarbeiter };
            // The dialog edits the shared static parameter, and a null result means cancel. The
            // heading keeps the user's last edit across calls, while the selection is replaced at
            // each start.
            if (AktionParameters.ShowDialog(parameter, "Umfrage Mitarbeiter Zeitvorlieben", "Wer soll befragt werden?") == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (BOMitarbeiter m in parameter.Mitarbeiter)
            {
                using (var tag = new Tag(sb, "H1")) { sb.AppendLine(parameter.Ueberschrift); }
                using (var tag = new Tag(sb, "H2")) { sb.AppendLine($"{m.Bezeichnung} ({m.ID}) [Stand: {DateTime.Now:d}]"); }
                using (var tag = new Tag(sb, "P")) { sb.AppendLine("Änderungen bitte mit einem roten Stift durchführen."); }
                // The table has six columns: weekday, half of the day and the four preference
                // levels. The first row labels only the preference columns.
                using (var tag = new Tag(sb, @"table style =""text-align: left; text-valign: top; width: 100%; border-collapse: collapse;"" border=""1"""))
                {
                    using (var tag2 = new Tag(sb, "TR"))
                    {
                        using (new Tag(sb, "TD")) { }
                        using (new Tag(sb, "TD")) { }
                        using (var tag3 = new Tag(sb, "TD")) { sb.AppendLine(Personaleinsatzplaner.Enumeration.Praeferenz.SehrGerne.GetDisplayName()); }
                        using (var tag3 = new Tag(sb, "TD")) { sb.AppendLine(Personaleinsatzplaner.Enumeration.Praeferenz.Gerne.GetDisplayName()); }
                        using (var tag3 = new Tag(sb, "TD")) { sb.AppendLine(Personaleinsatzplaner.Enumeration.Praeferenz.WenigGerne.GetDisplayName()); }
                        using (var tag3 = new Tag(sb, "TD")) { sb.AppendLine(Personaleinsatzplaner.Enumeration.Praeferenz.Ungerne.GetDisplayName()); }
                    }
                    // ((int)x + 6) % 7 maps Monday (1) to 0 and Sunday (0) to 6, so the week
                    // starts on Monday. Each day gets a morning row and an afternoon row.
                    foreach (var dow in Enum.GetValues(typeof(DayOfWeek)).OfType<DayOfWeek>().OrderBy(x => ((int)x + 6) % 7))
                    {
                        sb.AppendLine(ZeileHinzufuegen(m, dow, true));
                        sb.AppendLine(ZeileHinzufuegen(m, dow, false));
                    }
                }
                // Values for which IsBetweenEE(0, 24) does not hold are printed as "egal". A
                // missing minimum instead asks the employee to fill it in.
                using (var tag = new Tag(sb, "P")) { sb.AppendLine("Stunden pro Tag maximal: " + (m.MaxStundenJeTag.IsBetweenEE(0, 24) ? m.MaxStundenJeTag.ToString() : "egal")); }
                using (var tag = new Tag(sb, "P")) { sb.AppendLine("Stunden pro Tag minimal:" + (m.MinStundenJeTag.IsBetweenEE(0, 24) ? m.MinStundenJeTag.ToString() : "..... (bitte angeben - wichtiger Wert für die automatische Planung)")); }
                using (var tag = new Tag(sb, "P")) { sb.AppendLine("Arbeitstage je Woche maximal: " + m.ArbeitstageJeWocheMax.ToString()); }
                // A value of zero or less for consecutive Saturdays is printed as no limit.
                using (var tag = new Tag(sb, "P")) { sb.AppendLine("Arbeits-Samstage in Folge maximal: " + (m.SamstageHintereinanderMax > 0 ? m.SamstageHintereinanderMax.ToString() : "egal")); }
                // The rules below leave room for two signatures with place and date, one for the
                // employee and one for the employer.
                sb.AppendLine("<Br/>");
                sb.AppendLine("<HR>");
                sb.AppendLine("<P>Unterschrift Mitarbeiter:</P>");
                sb.AppendLine("<HR>");
                sb.AppendLine("<P>Ort, Datum:</P>");
                sb.AppendLine("<HR>");
                sb.AppendLine("<P>Unterschrift Dienstgeber:</P>");
                sb.AppendLine("<HR>");
                sb.AppendLine("<P>Ort, Datum:</P>");
                sb.AppendLine("<HR>");
                // An empty paragraph with page-break-after starts the next employee on a new page.
                using (var tag = new Tag(sb, @"P style = ""page-break-after:always"""))
                {
                }
            }
            // Wraps the collected body in a UTF-8 HTML5 page and prints it through the main
            // window's web browser control.
            new HtmlPrinter(Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), "", false, "Arbeitszeitpräferenzen", Templates.sizes.klein),
                            Program.Hauptfenster.webBrowser1, true, 0, true).run();
        }

        /// <summary>
        /// Builds one table row whose four X cells follow the header row's column order. A
        /// preference matching none of the four levels leaves all of them empty.
        /// </summary>
        private static string ZeileHinzufuegen(BOMitarbeiter m, DayOfWeek dow, bool vormittag)
        {
            // Day names follow the application's current culture.
            string dayName = System.Windows.Forms.Application.CurrentCulture.DateTimeFormat.GetDayName(dow);
            var q = m.GetKommeGerneGrad(dow, vormittag);
            StringBuilder sb = new StringBuilder();
            using (var tag = new Tag(sb, "TR"))
            {
                using (var tag2 = new Tag(sb, "TD")) { sb.AppendLine(dayName); }
                using (var tag2 = new Tag(sb, "TD")) { sb.AppendLine(vormittag ? " Vormittag" : " Nachmittag"); }
                using (var tag2 = new Tag(sb, "TD"))
                {
                    if (q == Personaleinsatzplaner.Enumeration.Praeferenz.SehrGerne) { sb.AppendLine($"X"); }
                }
                using (var tag2 = new Tag(sb, "TD"))
                {
                    if (q == Personaleinsatzplaner.Enumeration.Praeferenz.Gerne) { sb.AppendLine($"X"); }
                }
                using (var tag2 = new Tag(sb, "TD"))
                {
                    if (q == Personaleinsatzplaner.Enumeration.Praeferenz.WenigGerne) { sb.AppendLine($"X"); }
                }
                using (var tag2 = new Tag(sb, "TD"))
                {
                    if (q == Personaleinsatzplaner.Enumeration.Praeferenz.Ungerne) { sb.AppendLine($"X"); }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Static, so its values are kept for the lifetime of the program and shared by all calls
        /// of Start.
        /// </summary>
        static ParamUmfrageMitarbeiterPraeferenzen parameter = new ParamUmfrageMitarbeiterPraeferenzen() { Ueberschrift = "Bevorzugte Arbeitszeiten" };
        public class ParamUmfrageMitarbeiterPraeferenzen : IParameterValidierung
        {
            [DisplayName("Überschrift")]
            public string Ueberschrift { get; set; }

            [TypeConverter(typeof(MitarbeiterListConverter))]
            [Editor(typeof(MitarbeiterNachAbtUndBeschaeftigungUndFirmaAuswahlEditor), typeof(UITypeEditor))]
            [Category("Wer")]
            public List<BOMitarbeiter> Mitarbeiter { get; set; }

            /// <summary>
            /// Returns an error text when no employee is selected and an empty string otherwise.
            /// </summary>
            public string isValid()
            {
                if (Mitarbeiter == null || Mitarbeiter.Count == 0) return "Keine Mitarbeiter ausgewählt";
                return String.Empty;
            }
        }
    }
}
