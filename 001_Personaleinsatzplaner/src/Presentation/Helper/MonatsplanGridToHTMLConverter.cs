/*
 * Renders DataGridView cells as HTML td elements, building on GridHtmlConverter for tag writing,
 * CSS style collection and the wrap and line-break settings. GetRowHeight sizes a row from the
 * FarbTextZeile lists stored in cell Tag properties. FormatTextCellBody then splits that height
 * among the lines of each such cell, giving each line its own background and an optional bottom
 * rule. Cells without such a list render as one block in their inherited style. An optional
 * thicker bottom border separates rows, except after the last visible row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools.Html;

namespace Personaleinsatzplaner.Presentation.Helper
{
    internal class MonatsplanGridToHTMLConverter : GridHtmlConverter
    {
        private const int fontSizePx = 10;
        /// <summary>
        /// Height in px per stacked text line, excluding borders. It is also the minimum row
        /// height.
        /// </summary>
        private const int rowSizePxOhneBorder = 12;

        public MonatsplanGridToHTMLConverter(bool preventTextWrap, bool dickerTrennstrichZwischenMas)
            : base(preventTextWrap)
        {
            DickerTrennstrichZwischenMas = dickerTrennstrichZwischenMas;
        }

        public bool DickerTrennstrichZwischenMas { get; }

        /// <summary>
        /// Takes the tallest cell, where each FarbTextZeile counts 12 px plus 1 px when it has a
        /// bottom rule. For example, a cell with three lines, two of them ruled, needs 12·3 + 2 =
        /// 38 px. Rows without such cells stay at 12 px.
        /// </summary>
        public override int GetRowHeight(DataGridViewRow r)
        {
            int rowheightOhneBorder = rowSizePxOhneBorder;

            foreach (var dgvc in r.Cells)
            {  
                // Only cells whose Tag holds a List<FarbTextZeile> contribute; any other tag is
                // skipped.
                var fzList = ((DataGridViewCell)dgvc).Tag as List<FarbTextZeile>;
                if (fzList == null) continue;                 
                var fzList2 = fzList.Sum(x => rowSizePxOhneBorder + (x.RahmenUnten ? 1 : 0));
                if (fzList2 > rowheightOhneBorder) rowheightOhneBorder = fzList2;
            }

            return rowheightOhneBorder;
        }

        public override string FormatTextCellBody(DataGridViewCell cell,
            Dictionary<string, string> styleList, int rowHeightOhneOutsideBorder)
        {
            var ausgabe = new StringBuilder();

            // When the option is on, rows get a 2 px bottom border, except the last visible row,
            // which keeps 1 px.
            var bottomBorderThickness = DickerTrennstrichZwischenMas && cell.RowIndex != cell.DataGridView.Rows.GetLastRow(DataGridViewElementStates.Visible) ? 2 : 1;

            var fzList = cell.Tag as List<FarbTextZeile>;
            
            if (fzList != null && fzList.Count > 0)
            {
                // Each line gets an integer share, and the last line absorbs the remainder. For
                // example, 38 px over 3 lines gives a share of 12 px: if the first line is ruled
                // it uses 13 px and the second 12 px, leaving 13 px for the last.
                var rowheight = rowHeightOhneOutsideBorder/fzList.Count;
                var restRowHeight = rowHeightOhneOutsideBorder;
                // This td carries no background colour, because each line div supplies its own.
                // Zero padding lets the divs fill the cell.
                using var td = new Tag(ausgabe, "td " + AddCssStyle(
                    $"border-top:1px solid #000000; border-right:1px solid #000000; border-bottom:{bottomBorderThickness}px solid #000000; border-left:1px solid #000000; padding:0px; font-weight: {(cell.InheritedStyle.Font.Bold ? "bold" : "normal")}; font-size: {fontSizePx}px; color: {ColorTranslator.ToHtml(cell.InheritedStyle.ForeColor)}; text-align: {(cell.OwningColumn.InheritedStyle.Alignment == DataGridViewContentAlignment.MiddleRight ? "right; " : "left")}; height: {rowHeightOhneOutsideBorder}px; ",
                    styleList));
                // The wrapper div and each line div are disposed in finally blocks, inner before
                // outer, and both before the td at the end of the block, which keeps the tag
                // nesting intact.
                var de = new Tag(ausgabe, "div " + AddCssStyle("height: 100%; width: 100%; text-align: left; vertical-align: top; display: inline-block; padding-left: 0;", styleList));
                try
                {
                    for (int i = 0; i < fzList.Count; i++)
                    {
                        var item = fzList[i];
                        string line_style = "background-color: " + ColorTranslator.ToHtml(item.Farbe) + "; list-style: none; padding: 0px; margin: 0px;";

                        // A single line is stretched to 100 % instead of a pixel height, so it
                        // fills the cell whatever the row height.
                        if (fzList.Count == 1)
                        {
                            //Wenn nur eine Zeile, dann füllt diese in jedem Fall die gesamte Zelle auf
                            line_style += "height: 100%;";
                        }
                        else if (i == fzList.Count-1)
                        {
                            //Die letzte Zeile bekommt immer den gesamten Rest
                            line_style += $"height: {restRowHeight}px;";
                        }
                        else
                        {
                            // A ruled line keeps its share, and its 1 px rule is also taken from
                            // the remainder. This matches the extra pixel that GetRowHeight added
                            // for it.
                            if (item.RahmenUnten)
                            {
                                //Wenn also eine Linie unter der Zeile kommt
                                line_style += $"border-bottom:1px solid #000000; height: {rowheight}px; ";

                                //Die Linie gehört auch noch dazu
                                restRowHeight -= (rowheight + 1);
                            }
                            else
                            {
                                line_style += $"height: {rowheight}px;";
                                restRowHeight -= rowheight;
                            }   
                        }

                        var li = new Tag(ausgabe, "div " + AddCssStyle(line_style, styleList));
                        try
                        {
                            // Line text goes out unchanged; neither KeepLineBreak nor
                            // PreventTextWrap is applied in this branch.
                            ausgabe.Append(item.Text);
                        }
                        finally
                        {
                            li.Dispose();
                        }
                    }
                }
                finally
                {
                    de.Dispose();
                }
            }
            else
            {
                //gesamte Zelle nur 1 Color
                using var td = new Tag(ausgabe, "td " + AddCssStyle(
                    $"border-top:1px solid #000000; border-right:1px solid #000000; border-bottom:{bottomBorderThickness}px solid #000000; border-left:1px solid #000000; font-weight: {(cell.InheritedStyle.Font.Bold ? "bold" : "normal")}; font-size: {fontSizePx}px; background-color: {ColorTranslator.ToHtml(cell.InheritedStyle.BackColor)}; color: {ColorTranslator.ToHtml(cell.InheritedStyle.ForeColor)}; text-align: {(cell.OwningColumn.InheritedStyle.Alignment == DataGridViewContentAlignment.MiddleRight ? "right; " : "left")}; height:{rowHeightOhneOutsideBorder}px; padding:0px; margin:0px",
                    styleList));

                string text = cell.FormattedValue.ToString();
                if (KeepLineBreak)
                {
                    // "\r\n" must be replaced first; otherwise the "\n" pass would split each
                    // Windows line break into a stray "\r" plus a line break.
                    text = text.Replace("\r\n", absatzwechsel).Replace("\n", zeilenwechsel);
                }

                // With PreventTextWrap set, every space becomes a protected space, so the text
                // cannot wrap at spaces.
                ausgabe.AppendLine(string.IsNullOrEmpty(text) ? string.Empty : PreventTextWrap ? text.Replace(" ", GeschuetztesLeerzeichen) : text);
            }
            
            return ausgabe.ToString();
        }
        private string GetText(string text, bool zeitspalte)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            if (PreventTextWrap)
            {
                if (zeitspalte)
                {
                    return text.Replace(" ", GeschuetztesLeerzeichen).Replace(";", " ");
                }
                else
                {
                    return text.Replace(" ", GeschuetztesLeerzeichen);
                }
            }
            else
            {
                return text;
            }
        }
    }
}
