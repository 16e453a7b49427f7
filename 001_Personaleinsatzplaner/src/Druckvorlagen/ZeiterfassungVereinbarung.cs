/*
 * Builds printable time recording agreements. After a permission check, the user picks employees
 * in a parameter dialog. A server-configured HTML template is then filled once per picked user
 * with the name, the time recording code and the file path of an EAN13 barcode image written to
 * the print image cache. The pages are joined with page breaks and passed to the WebView2 print
 * dialog in portrait orientation.
 */
using System;
using System.Linq;
using System.Text;
using Personaleinsatzplaner.Parameter;
using System.IO;
using System.Windows.Forms;
using Personaleinsatzplaner.Forms;
using WebViewPrinter=Personaleinsatzplaner.Toolsammlung.WebViewPrinter.PrintWindow;
using Tools;
using Personaleinsatzplaner.Toolsammlung;

namespace Personaleinsatzplaner.Druckvorlagen
{
    static class ZeiterfassungVereinbarung
    {        
        /// <summary>
        /// Built once, when the class is first used, from users whose employee and department are
        /// both active. ToList takes a snapshot, and the same instance goes to the dialog on every
        /// call, so whatever the dialog leaves in it is what the next call starts with.
        /// </summary>
        static ParamBenutzerMultiple parameterZeiterfassungsCode = new ParamBenutzerMultiple() { Benutzer = Program.Stamm.Benutzer.Values.Where(x => x.Mitarbeiter.Abteilung.Aktiv && x.Mitarbeiter.Aktiv).ToList() };        
        
        internal static void GenerateVereinbarung()
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern,
                "Vereinbarungen für Zeiterfassung mit EAN13 Codes generieren"))
                return;
            
            // A null dialog result ends the method without printing.
            if (AktionParameters.ShowDialog(parameterZeiterfassungsCode, "Vereinbarungen für Zeiterfassung", "Wählen Sie Mitarbeiter aus") == null)
                return;
           
            // Only "{1" is tested, so either "{1}" or "{1:0000000000000}" satisfies the check;
            // without both placeholders nothing is printed and only the hint is shown.
            if (Program.ConfigServer.FormularZeitstempel.Contains("{0}") && Program.ConfigServer.FormularZeitstempel.Contains("{1"))
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < parameterZeiterfassungsCode.Benutzer.Count; i++)
                {
                    BOBenutzer benutzer = parameterZeiterfassungsCode.Benutzer[i];

                    // Replacements: {0} {1:0000000000000}

                    string replacedFormulartext = Program.ConfigServer.FormularZeitstempel;

                    var legz = benutzer.ZeiterfassungsCode;
                    var img = BarcodeEAN13.Encode(legz);
                    // The image file is named after the image's hash code, inside the print image
                    // cache, and the template refers to it only through the substituted path.
                    var barcodeTempFile = Path.Combine(statischeVariablen.Pfade.DruckBilderCache, img.GetHashCode().ToString());
                    img.Save(barcodeTempFile);

                    replacedFormulartext = replacedFormulartext.Replace("%ZeiterfassungsCodeBildPfad%", barcodeTempFile);
                    replacedFormulartext = replacedFormulartext.Replace("%ZutrittscodeBildPfad%", barcodeTempFile); // alter name, aus gründen der Kompatibiltät beide Varianten ersetzen

                    replacedFormulartext = replacedFormulartext.Replace("{0}", benutzer.Mitarbeiter.VornameNachname);
                    replacedFormulartext = replacedFormulartext.Replace("{1}", benutzer.ZeiterfassungsCode.ToString());
                    // Pads the code to thirteen digits, e.g. 4012345 becomes 0000004012345; the
                    // "{1}" replacement above does not touch this longer placeholder, so each form
                    // gets its own value.
                    replacedFormulartext = replacedFormulartext.Replace("{1:0000000000000}", benutzer.ZeiterfassungsCode.ToString("0000000000000"));

                    // With three users, breaks follow only the first and second page, so the print
                    // does not end on an empty page.
                    if (i != parameterZeiterfassungsCode.Benutzer.Count - 1) // wenn nicht letzter, dann plus Seitenumbruch
                        replacedFormulartext += "<p style=\"page-break-after:always\">&nbsp;</p>";
                    
                    sb.AppendLine(replacedFormulartext);
                }

                WebViewPrinter.ShowPrintDialog(sb.ToString(), Microsoft.Web.WebView2.Core.CoreWebView2PrintOrientation.Portrait);           
            }
            else
            {
                MessageBox.Show("Inkludieren Sie Platzhalter {0} für Namen und {1} für Zeiterfassungscode im Formular");
            }
        }
    }    
}
