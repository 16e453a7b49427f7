/*
 * Renders a DataGridView as an HTML table or page, one td per visible cell in the chosen column
 * order. GridToHtml drives the whole run: it sets the style mode, writes the header row itself,
 * skips hidden and new rows and writes image cells as img tags. It hands every other cell, plus
 * the row height from GetRowHeight, to the subclass's FormatTextCellBody. Subclasses are expected
 * to build their attributes through AddCssStyle, which reads the mode field set at the start of
 * the current GridToHtml call and fills the shared styleList. At the end the collected CSS is
 * placed in a page head via Templates or in a style element before the table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace Tools.Html
{
    /// <summary>
    /// Turns a DataGridView into an HTML table. Subclasses write each text cell (with its td) and
    /// give each row's height; image cells are written here. Styles go inline, or with
    /// pStylesByCSSClass into styleList (style text -> class name) and are referenced by class.
    /// </summary>
    public abstract class GridHtmlConverter
    {
        protected const string GeschuetztesLeerzeichen = "&nbsp;";
        protected const string absatzwechsel = "<br/>";
        protected const string zeilenwechsel = "<br/>";

        /// <summary>
        /// Set by each GridToHtml call and read by AddCssStyle, so it only applies during that
        /// call.
        /// </summary>
        private bool stylesByCssClass;

        protected GridHtmlConverter(bool preventTextWrap)
        {
            PreventTextWrap = preventTextWrap;
        }

        public bool PreventTextWrap { get; }

        public bool KeepLineBreak { get; set; } = true;

        public abstract string FormatTextCellBody(DataGridViewCell cell, Dictionary<string, string> styleList, int rowHeight);

        public abstract int GetRowHeight(DataGridViewRow r);

        /// <summary>
        /// Returns the attribute for the style: style="..." or class="..." when classes are used.
        /// </summary>
        protected string AddCssStyle(string style, Dictionary<string, string> styleList)
        {
            if (!stylesByCssClass || styleList == null)
                return "style=\"" + style + "\"";
            if (!styleList.TryGetValue(style, out var klasse))
            {
                // Class names are numbered by the order in which styles first appear (gs0, gs1,
                // …). The same style text always reuses its class.
                klasse = "gs" + styleList.Count;
                styleList.Add(style, klasse);
            }
            return "class=\"" + klasse + "\"";
        }

        public static string GetCssFromStyleList(Dictionary<string, string> styleList)
        {
            // Each entry becomes a rule, for example ".gs0 { border:1px solid #000000 }".
            return string.Join(Environment.NewLine, styleList.Select(x => "." + x.Value + " { " + x.Key + " }"));
        }

        public static string ColorToHex(Color c)
        {
            // The alpha channel is dropped. Only red, green and blue are written as two hex digits
            // each.
            return $"#{c.R:X2}{c.G:X2}{c.B:X2}";
        }

        /// <summary>
        /// pColList names the columns to write, in that order; null writes all visible columns in
        /// display order. Images are saved as PNG into pPfadByteOrderMarksDateien, or embedded when
        /// no folder is given. includeStyleList puts the CSS of styleList in front of the table.
        /// </summary>
        public string GridToHtml(DataGridView pGrid, string Ueberschrift, bool CreateFullHtmlDokument, string pPfadByteOrderMarksDateien,
            bool pStylesByCSSClass, List<string> pColList, Dictionary<string, string> styleList, bool includeStyleList)
        {
            // A dictionary passed in is filled in place, so classes can be collected across
            // several grids and written once.
            styleList = styleList ?? new Dictionary<string, string>();
            stylesByCssClass = pStylesByCSSClass;
            var spalten = (pColList == null
                ? pGrid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex)
                : pColList.Select(n => pGrid.Columns[n])).Where(c => c != null && c.Visible).ToList();

            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(Ueberschrift))
                using (new Tag(sb, "h1"))
                    sb.Append(WebUtility.HtmlEncode(Ueberschrift));
            using (new Tag(sb, "table " + AddCssStyle("border-collapse: collapse; empty-cells: show", styleList)))
            {
                if (pGrid.ColumnHeadersVisible)
                    using (new Tag(sb, "thead " + AddCssStyle("display: table-header-group", styleList)))
                    using (new Tag(sb, "tr"))
                        foreach (var c in spalten)
                        {
                            var st = c.HeaderCell.InheritedStyle;
                            // The header font is one point smaller than the grid's header cell
                            // font, with its colours carried over.
                            using (new Tag(sb, "th " + AddCssStyle($"border:1px solid #000000; padding:0 2px; font-weight: bold; font-size: {st.Font.Size - 1}pt; background-color: {ColorToHex(st.BackColor)}; color: {ColorToHex(st.ForeColor)}", styleList)))
                            {
                                var text = WebUtility.HtmlEncode(c.HeaderText ?? string.Empty);
                                // With PreventTextWrap, spaces become non-breaking so the header
                                // stays on one line.
                                sb.Append(PreventTextWrap ? text.Replace(" ", GeschuetztesLeerzeichen) : text);
                            }
                        }
                using (new Tag(sb, "tbody"))
                    foreach (DataGridViewRow r in pGrid.Rows)
                    {
                        // Skips the placeholder row the grid shows for adding new entries.
                        if (!r.Visible || r.IsNewRow)
                            continue;
                        // Computed once per row and passed to every text cell of that row.
                        int hoehe = GetRowHeight(r);
                        using (new Tag(sb, "tr"))
                            foreach (var c in spalten)
                            {
                                var cell = r.Cells[c.Index];
                                // Image values are written here. All other cells, including their
                                // td, come entirely from the subclass.
                                if (cell.FormattedValue is Image bild)
                                    using (new Tag(sb, "td " + AddCssStyle("border:1px solid #000000; padding:0; text-align: center", styleList)))
                                        sb.Append("<img src=\"" + BildQuelle(bild, pPfadByteOrderMarksDateien) + "\">");
                                else
                                    sb.Append(FormatTextCellBody(cell, styleList, hoehe));
                            }
                    }
            }

            string css = includeStyleList ? GetCssFromStyleList(styleList) : string.Empty;
            if (CreateFullHtmlDokument)
                return Templates.SurroundBodyContentHtml5_Utf8(sb.ToString(), css, false, Ueberschrift);
            // Without a full page, the CSS rules are put in a style element in front of the
            // fragment.
            return css.Length > 0 ? "<style>" + css + "</style>" + Environment.NewLine + sb : sb.ToString();
        }

        private static string BildQuelle(Image bild, string ordner)
        {
            using (var ms = new MemoryStream())
            {
                bild.Save(ms, ImageFormat.Png);
                // Without a folder the PNG is embedded as a base64 data URI. Otherwise it is
                // written under a random name and referenced by its file URI.
                if (string.IsNullOrEmpty(ordner))
                    return "data:image/png;base64," + System.Convert.ToBase64String(ms.ToArray());
                Directory.CreateDirectory(ordner);
                var pfad = Path.Combine(ordner, Guid.NewGuid().ToString("N") + ".png");
                File.WriteAllBytes(pfad, ms.ToArray());
                return new Uri(pfad).AbsoluteUri;
            }
        }
    }
}
