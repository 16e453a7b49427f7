/*
 * Holds an HTML string and a print orientation, and on run hands both to
 * PrintWindow.ShowPrintDialog from the WebView2 printing helper.
 */
using Microsoft.Web.WebView2.Core;
using Personaleinsatzplaner.Toolsammlung.WebViewPrinter;
using System.Windows.Forms;

namespace Personaleinsatzplaner
{
    public class HtmlPrinter
    {
        /// <summary>
        /// The constructors chain: the shorter forms pass false for putf8 and Portrait as the
        /// orientation.
        /// </summary>
        public HtmlPrinter(string pHtml, WebBrowser pBrowser, bool pShowPreview, int pWaitForJavaScriptMsSecondes = 0) :
            this(pHtml, pBrowser, pShowPreview, pWaitForJavaScriptMsSecondes, false)
        { }
        public HtmlPrinter(string pHtml, WebBrowser pBrowser, bool pShowPreview, int pWaitForJavaScriptMsSecondes, bool putf8) :
            this(pHtml, pBrowser, pShowPreview, pWaitForJavaScriptMsSecondes, putf8, CoreWebView2PrintOrientation.Portrait)
        { }
        /// <summary>
        /// Only the HTML and the orientation are kept for run.
        /// </summary>
        public HtmlPrinter(string pHtml, WebBrowser pBrowser, bool pShowPreview, int pWaitForJavaScriptMsSecondes, bool putf8, CoreWebView2PrintOrientation orientation)
        {
            PHtml = pHtml;
            Orientation = orientation;
        }
        public string PHtml { get; }
        public CoreWebView2PrintOrientation Orientation { get; }

        public void run()
        {
            PrintWindow.ShowPrintDialog(PHtml, Orientation);
        }
    }
}
