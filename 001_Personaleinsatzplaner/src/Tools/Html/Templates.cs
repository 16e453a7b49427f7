/*
 * Wraps body markup into a complete HTML5 page: doctype, a head with charset, title and a style
 * block, then the body. Tag objects in nested using blocks open and close each element in order.
 * GroesseCss turns the sizes value into @page and font-size rules. The CSS passed in is appended
 * after the built-in rules.
 */
using System.Net;
using System.Text;

namespace Tools.Html
{
    /// <summary>
    /// Wraps body markup into a complete HTML5 page in UTF-8 with a title, page size and font
    /// size, optional extra CSS and, on request, a thin black frame around every table cell.
    /// </summary>
    public static class Templates
    {
        /// <summary>
        /// Page or font size of the page; the pairs that differ only in case mean the same.
        /// </summary>
        public enum sizes
        {
            /// <summary>
            /// Values not handled in GroesseCss, among them normal and Normal, get the default 10
            /// pt body font.
            /// </summary>
            A4, A4_Portrait, a4_portrait, A4_quer, klein, Letter, normal, Normal, Schriftgroesse15, Standard1500MinWidthResponsiv
        }

        public static string SurroundBodyContentHtml5_Utf8(string body, bool tabellenMitRahmen, string titel, sizes groesse = sizes.Normal)
        {
            // The same page without extra CSS.
            return SurroundBodyContentHtml5_Utf8(body, string.Empty, tabellenMitRahmen, titel, groesse);
        }

        public static string SurroundBodyContentHtml5_Utf8(string body, string css, bool tabellenMitRahmen, string titel, sizes groesse = sizes.Normal)
        {
            var sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            using (new Tag(sb, "html lang=\"de\""))
            {
                using (new Tag(sb, "head"))
                {
                    // meta is a void element, so Tag writes no closing tag and the block stays
                    // empty.
                    using (new Tag(sb, "meta charset=\"utf-8\"")) { }
                    using (new Tag(sb, "title"))
                        sb.Append(WebUtility.HtmlEncode(titel ?? string.Empty));
                    using (new Tag(sb, "style"))
                    {
                        sb.AppendLine("body { font-family: Arial, Helvetica, sans-serif; }");
                        sb.AppendLine(GroesseCss(groesse));
                        if (tabellenMitRahmen)
                            sb.AppendLine("table { border-collapse: collapse; } th, td { border: 1px solid black; padding: 1px 3px; }");
                        // Appended last, so its rules can override the defaults above.
                        sb.AppendLine(css);
                    }
                }
                using (new Tag(sb, "body"))
                    sb.AppendLine(body);
            }
            return sb.ToString();
        }

        private static string GroesseCss(sizes groesse)
        {
            switch (groesse)
            {
                case sizes.A4:
                case sizes.A4_Portrait:
                case sizes.a4_portrait:
                    // The three A4 spellings give the same portrait page with 1 cm margins.
                    return "@page { size: A4 portrait; margin: 1cm; } body { font-size: 10pt; }";
                case sizes.A4_quer:
                    return "@page { size: A4 landscape; margin: 1cm; } body { font-size: 10pt; }";
                case sizes.Letter:
                    return "@page { size: letter; margin: 1cm; } body { font-size: 10pt; }";
                case sizes.klein:
                    return "body { font-size: 8pt; }";
                case sizes.Schriftgroesse15:
                    return "body { font-size: 15pt; }";
                case sizes.Standard1500MinWidthResponsiv:
                    // The minimum width only applies on screen and is lifted for printing.
                    return "body { font-size: 10pt; min-width: 1500px; } @media print { body { min-width: 0; } }";
                default:
                    return "body { font-size: 10pt; }";
            }
        }
    }
}
