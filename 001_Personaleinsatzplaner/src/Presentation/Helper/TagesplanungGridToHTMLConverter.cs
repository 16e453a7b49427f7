/*
 * Renders DataGridView cells as HTML td elements, extending GridHtmlConverter. FormatTextCellBody
 * writes each side's border width for cells that report them. For time-span cells with colour
 * bars, it layers a row of coloured table cells under an absolutely positioned text div.
 * GetRowHeight estimates how many text lines the time-span cells need and scales that by font
 * size. GetText applies the protected-space rules, with extra separator handling in time-span
 * cells.
 */
using Personaleinsatzplaner;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tools.Html;

namespace Personaleinsatzplaner.Presentation.Helper
{
    class TagesplanungGridToHTMLConverter : GridHtmlConverter
    {
        public TagesplanungGridToHTMLConverter(bool preventTextWrap)
            : base(preventTextWrap)
        {
        }

        public override string FormatTextCellBody(DataGridViewCell cell, Dictionary<string, string> styleList, int rowheight)
        {
            // Cells implementing the custom-border interface supply each side's width; all other
            // cells get 1 px on every side.
            var bodrder = cell as IDataGridViewCellWithCustomBorders;
            var text = cell.FormattedValue.ToString();

            var ausgabe = new StringBuilder();

            // The font is written 1 pt smaller than the grid font, and the cell height is font
            // size + 1 pt. This is the same per-line height that GetRowHeight multiplies.
            using (var __td = new Tag(ausgabe, "td " + AddCssStyle($"border-top:{(bodrder != null ? bodrder.GetBorderTopWidth() : 1)}px solid #000000; border-right:{(bodrder != null ? bodrder.GetBorderRightWidth() : 1)}px solid #000000; border-bottom:{(bodrder != null ? bodrder.GetBorderBottomWidth() : 1)}px solid #000000; border-left:{(bodrder != null ? bodrder.GetBorderLeftWidth() : 1)}px solid #000000; font-weight: {(cell.InheritedStyle.Font.Bold ? "bold" : "normal")}; font-size: {cell.InheritedStyle.Font.Size - 1}pt; background-color: {System.Drawing.ColorTranslator.ToHtml(cell.InheritedStyle.BackColor)}; color: {System.Drawing.ColorTranslator.ToHtml(cell.InheritedStyle.ForeColor)}; text-align: {((cell.InheritedStyle.Alignment == DataGridViewContentAlignment.MiddleRight) ? "right; " : "left")}; height:{cell.InheritedStyle.Font.Size + 1}pt; padding:0; overflow:hidden", styleList)))
            {
                var dgvczs = cell as DataGridViewCellZeitspanne;
                // Bars are drawn only for time-span cells with at least one Farbbalken entry;
                // everything else is plain text inside the td.
                if (dgvczs != null && dgvczs.Farbbalken.Count > 0)
                {
                    //Reine Balken
                    using var __div1 = new Tag(ausgabe, "div " + AddCssStyle($"width: 100%; min-height: 100%; height: {rowheight}pt; position: relative", styleList));
                    using (var __div1_1 = new Tag(ausgabe, "div " + AddCssStyle($"width: 100%; height: 100%; position: absolute; top: 0; left: 0;", styleList)))
                    using (var _table = new Tag(ausgabe, "table " + AddCssStyle("empty-cells: show; border-collapse: collapse; height: 100%; width: 100%; border: 0;", styleList)))
                    using (var trow = new Tag(ausgabe, "tr"))
                    {
                        // Keys are cumulative end positions as fractions of the cell width, and
                        // each td gets the difference from the previous key. For example, entries
                        // 0.25 → red and 1.0 → blue give 25 % and 75 %. Widths are truncated to
                        // whole percent, and keys must rise for the widths to stay non-negative.
                        decimal vx = 0;
                        foreach (KeyValuePair<decimal, System.Drawing.Color> balkenelement_ in dgvczs.Farbbalken)
                        {
                            var balkenelement = balkenelement_;
                            System.Drawing.Color balkenelementFarbe = balkenelement.Value;
                            int widthInPercent = (int)((balkenelement.Key - vx) * 100);
                            using (var td_tag = new Tag(ausgabe, "td " + AddCssStyle($"width:{widthInPercent:0}%; height:100%; background-color:{System.Drawing.ColorTranslator.ToHtml(balkenelementFarbe)}", styleList)))
                            {
                                // Gives each bar td content so it keeps its background.
                                ausgabe.AppendFormat("&nbsp;");
                            }

                            // Equivalent to vx = key, so the next segment starts where this one
                            // ended.
                            vx += (balkenelement.Key - vx);
                        }
                    }

                    //Text
                    using (var __div1_2 = new Tag(ausgabe, "div " + AddCssStyle($"width: 100%; height: 100%; position: absolute; top: 0; left: 0; line-height: {cell.InheritedStyle.Font.Size + 1}pt; z-index: 10; word-wrap:break-word", styleList)))
                        ausgabe.AppendLine(GetText(text, dgvczs != null));
                }
                else
                {
                    ausgabe.AppendLine(GetText(text, dgvczs != null));
                }
            }

            return ausgabe.ToString();
        }

        /// <summary>
        /// Returns the largest estimated height over time-span cells that hold string text, or 0
        /// when there are none.
        /// </summary>
        public override int GetRowHeight(DataGridViewRow r)
        {
            var height = 0;
            foreach (var dgvczs in r.Cells.OfType<DataGridViewCellZeitspanne>())//alle 15'-Zeitspaltenzellen 
            {
                var text = dgvczs.Value as string;

                if (!string.IsNullOrEmpty(text))
                {
                    // The column width as a fraction of the whole grid width.
                    var zellenBreite = (decimal)dgvczs.OwningColumn.Width /
                                       dgvczs.DataGridView.Width;
                    // A rough line count: text length × font size ÷ (fraction × 1000). For
                    // example, 40 characters at 8 pt in a 50 px column of a 1000 px grid give 320
                    // ÷ 50 = 6.4 lines.
                    var mcs = text.Length * (decimal)dgvczs.InheritedStyle.Font.Size /
                              (zellenBreite * 1000);

                    if (mcs > 1)
                    {
                        //#10220: Anzahl der Zeilen berücksichtigen, um die die Zeile maximal erweitert werden soll
                        if (dgvczs.Tag is MultiTag multiTag &&
                            multiTag.StundenEinteilungen != null && multiTag.TagEinteilungen != null)
                        {
                            var column = dgvczs.OwningColumn as DataGridViewColumnZeitspalte;
                            // The cap is the number of StundenEinteilungen, plus those lying
                            // inside this column's time range (added only when there is at least
                            // one), plus the TagEinteilungen. For example, 3 + 1 + 2 = 6 caps 6.4
                            // at 6.
                            var anzahlMaxTeilzeilen =
                                multiTag.StundenEinteilungen.Count();
                            if (anzahlMaxTeilzeilen > 0)
                            {
                                anzahlMaxTeilzeilen += multiTag.StundenEinteilungen.Count(x =>
                                    x.Startzeit >= column.Startzeit && x.Stopzeit <= column.Stopzeit);
                            }
                            anzahlMaxTeilzeilen += multiTag.TagEinteilungen.Count();
                            if (mcs > anzahlMaxTeilzeilen)
                            {
                                mcs = anzahlMaxTeilzeilen;
                            }
                        }
                    }

                    //Rundung auf nächste Ganzzahl größer oder gleich 1
                    var h = (int)((decimal)(dgvczs.InheritedStyle.Font.Size + 1f) * Math.Ceiling(mcs));
                    if (h > height)
                    {
                        height = h;
                    }
                }
            }

            return height;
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
                    // With wrapping prevented, spaces become protected spaces. In time-span cells
                    // each ⫶ is turned into an ordinary space, which leaves those as the only
                    // break points, and the non-breaking hyphen is written as its numeric entity.
                    return text.Replace(" ", GeschuetztesLeerzeichen).Replace("⫶", " ").Replace("‑", "&#8209;");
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
