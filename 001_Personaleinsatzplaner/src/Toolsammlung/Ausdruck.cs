using System;
using System.Net.Mail;
using System.Windows.Forms;
using Tools;
using Tools.Html;
using Tools.Mail;

namespace Personaleinsatzplaner.Toolsammlung
{
    internal static class Ausdruck
    {
        /// <summary>
        /// Wraps one block of HTML in a fixed 748px single-cell table and forces a page break after
        /// it, so each call yields exactly one printed page.
        /// </summary>
        public static string HTMLContainer1Seite(string _insert)
        {
            return " \n" +
                "<TABLE STYLE=\"width: 748px; border: 0; border-collapse: collapse;\">\n" +
                "<TR STYLE=\"vertical-align: TOP\">\n" +
                "   <TD STYLE=\"width: 748px; border: 0;\">" +
                _insert +
                "\n   </TD>\n" +
                "</TR>\n" +
                "</TABLE>" +
                "<p style=\"page-break-after:always\"></p>";

        }

        /// <summary>
        /// Lays out one block on top, four side-by-side columns below it, and a full-width block at
        /// the bottom. Each argument is inserted as raw HTML without escaping.
        /// </summary>
        public static string HTMLContainerGridPositionierung(string _oben, string _unten1, string _unten2, string _unten3, string _unten4, string _ganzUnten, bool pPrintTimeFootNote)
        {
            var result = "<table style=\"text-align: left; width: 100%; border: 0; border-collapse: collapse;\">\n" +
                "<tbody>\n" +
                "<tr>\n" +
                "<td style=\"vertical-align: top;\">" +
                _oben +
                "</td>\n" +
                "</tr>\n" +
                "<tr>\n" +
                "<td style=\"vertical-align: top;\">\n" +
                "<table style=\"width: 100%; text-align: left; border: 0; border-collapse: collapse;\">\n" +
                "<tbody>\n" +
                "<tr>\n" +
                "<td style=\"vertical-align: top;\">" +
                _unten1 +
                "</td>\n" +
                "<td style=\"vertical-align: top;\">" +
                _unten2 +
                "</td>\n" +
                "<td style=\"vertical-align: top;\">" +
                _unten3 +
                "</td>\n" +
                "<td style=\"vertical-align: top;\">" +
                _unten4 +
                "</td>\n" +
                "</tr>";
            // The optional print-date row spans all four columns and sits between the column row
            // and the bottom block. With the flag off, that row is left out.
            if (pPrintTimeFootNote)
            {
                result += "\n " +
                "<tr>";
                // The day is formatted as an abbreviated name plus dd.MM.yy in the current
                // culture, e.g. "Mo 03.06.24".
                result += string.Format("<td colspan=4 style=\"text-align:right;\">Gedruckt am: {0:ddd dd.MM.yy}</td>", DateTime.Now);
                result += "</tr>";
            }
            result += "\n " +
                            "<tr><td colspan=4>" + _ganzUnten + "</td></tr>\n" +
                "</tbody>\n" +
                "</table>\n" +
                "</td>\n" +
                "</tr>\n" +
              "</tbody>\n" +
              "</table>";
            return result;
        }

        /// <summary>
        /// Builds the HTML mail body for a daily plan and, when asked, also writes the same page to
        /// a temp file whose path is kept in AnhangPfad.
        /// </summary>
        public class TagesPlanMail
        {
            private const string MailHtmlHinweisAufAnhangWennUnleserlich =
                "<p>Wenn der Plan nicht lesbar gezeigt wird, öffnen Sie bitte den Anhang.</p>";

            public string MailBody { get; set; }

            public TagesPlanMail(controllPersonaleinsatz _controllPersonaleinsatz, bool alsDateiAnhaengen)
            {
                // GetGridHtml fills this dictionary with styles, which GetCssFromStyleList then
                // turns into CSS. It has to be filled before the CSS is read.
                var css = new System.Collections.Generic.Dictionary<string, string>();
                var html = _controllPersonaleinsatz.GetGridHtml(css).ToString();
                if (alsDateiAnhaengen)
                {
                    // The attachment is built from the grid before the hint paragraph is added, so
                    // the hint only appears in the mail body.
                    var testhtml = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(html,
                        GridHtmlConverter.GetCssFromStyleList(css), false, "Einsatzplan",
                        Tools.Html.Templates.sizes.Standard1500MinWidthResponsiv);
                    AnhangPfad = Tools.IO.saveStringInTempfileUTF8(testhtml, "htm");
                    html = MailHtmlHinweisAufAnhangWennUnleserlich + html;
                }
                MailBody = Tools.Html.Templates.SurroundBodyContentHtml5_Utf8(html,
                    GridHtmlConverter.GetCssFromStyleList(css), false, "Einsatzplan",
                    Tools.Html.Templates.sizes.Standard1500MinWidthResponsiv);
            }

            /// <summary>
            /// Stays null when no attachment was requested.
            /// </summary>
            public string AnhangPfad { get; set; }
        }
    }
}
