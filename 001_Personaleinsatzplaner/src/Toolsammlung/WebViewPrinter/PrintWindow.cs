using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Personaleinsatzplaner.Toolsammlung.WebViewPrinter
{
    /// <summary>
    /// Print preview of an HTML page with a print button. The page is shown in the WebBrowser
    /// control and printed through its print dialog. Where the control has no browser engine
    /// (Mono), the page is shown and printed as text, with the chosen orientation and a new page
    /// at every "page-break-after".
    /// </summary>
    public class PrintWindow : Form
    {
        private readonly string html;
        private readonly CoreWebView2PrintOrientation orientation;
        private readonly bool mitBrowser = Type.GetType("Mono.Runtime") == null;
        private WebBrowser webBrowser;
        private TextBox textBox;

        /// <summary>
        /// Modal, so callers that print several pages in a row get one preview after the other.
        /// </summary>
        public static void ShowPrintDialog(string html, CoreWebView2PrintOrientation orientation)
        {
            using (var f = new PrintWindow(html, orientation))
            {
                f.ShowDialog();
            }
        }

        public PrintWindow(string pHtml, CoreWebView2PrintOrientation pOrientation)
        {
            html = pHtml ?? string.Empty;
            orientation = pOrientation;
            Text = "Druckvorschau";
            Size = new Size(900, 700);
            StartPosition = FormStartPosition.CenterScreen;

            var toolStrip = new ToolStrip();
            toolStrip.Items.Add(new ToolStripButton("Drucken", null, (s, e) => Drucken()));
            toolStrip.Items.Add(new ToolStripButton("Schließen", null, (s, e) => Close()));

            if (mitBrowser)
            {
                webBrowser = new WebBrowser { Dock = DockStyle.Fill, DocumentText = html };
                Controls.Add(webBrowser);
            }
            else
            {
                textBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = true, Font = new Font(FontFamily.GenericMonospace, 9), Text = HtmlZuText(html).Replace('\f', '\n').Replace("\n", "\r\n") };
                Controls.Add(textBox);
            }
            Controls.Add(toolStrip);
        }

        private void Drucken()
        {
            try
            {
                if (mitBrowser)
                {
                    webBrowser.ShowPrintDialog();
                    return;
                }

                using (var doc = new PrintDocument { DocumentName = Text })
                using (var dialog = new PrintDialog { Document = doc, UseEXDialog = true })
                using (var font = new Font(FontFamily.GenericSansSerif, 9))
                using (var format = new StringFormat(StringFormat.GenericTypographic))
                {
                    doc.DefaultPageSettings.Landscape = orientation == CoreWebView2PrintOrientation.Landscape;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        TextSeitenweiseDrucken(doc, HtmlZuText(html), font, format);
                        doc.Print();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Drucken nicht möglich: " + ex.Message);
            }
        }

        /// <summary>
        /// Each page takes the whole lines that fit into the margins, but never reaches past a
        /// form feed; tabs separate table cells.
        /// </summary>
        private static void TextSeitenweiseDrucken(PrintDocument doc, string text, Font font, StringFormat format)
        {
            format.FormatFlags |= StringFormatFlags.LineLimit;
            format.SetTabStops(0, new float[] { 120 });
            int pos = 0;
            doc.PrintPage += (s, e) =>
            {
                int umbruch = text.IndexOf('\f', pos);
                string seite = umbruch >= 0 ? text.Substring(pos, umbruch - pos) : text.Substring(pos);
                e.Graphics.MeasureString(seite, font, e.MarginBounds.Size, format, out int zeichen, out _);
                zeichen = Math.Max(zeichen, Math.Min(1, seite.Length));
                e.Graphics.DrawString(seite.Substring(0, zeichen), font, Brushes.Black, e.MarginBounds, format);
                pos += zeichen;
                if (umbruch == pos)
                {
                    pos++;
                }
                e.HasMorePages = pos < text.Length;
            };
        }

        /// <summary>
        /// Plain text of an HTML page: table cells separated by tabs, block ends and line breaks
        /// as new lines, "page-break-after" as form feed.
        /// </summary>
        public static string HtmlZuText(string html)
        {
            const RegexOptions o = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            string s = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", string.Empty, o);
            s = Regex.Replace(s, @"<[^>]*page-break-after\s*:\s*always[^>]*>", "\f", o);
            s = Regex.Replace(s, @"\s*\r?\n\s*", " ");
            s = Regex.Replace(s, @"<br\s*/?>|</(p|div|tr|li|table|h\d)\s*>", "\n", o);
            s = Regex.Replace(s, @"</t[dh]\s*>", "\t", o);
            s = Regex.Replace(s, @"<[^>]*>", string.Empty, o);
            s = WebUtility.HtmlDecode(s).Replace('\u00a0', ' ');
            s = Regex.Replace(s, @"[ \t]*\n[ \t]*", "\n");
            return Regex.Replace(s, @"\n{3,}", "\n\n").Trim('\n', ' ');
        }
    }
}
