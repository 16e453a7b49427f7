/*
 * Renders a list of master-data objects as an HTML legend headed by their group name. It produces
 * either one line of coloured labels or a bordered table of abbreviation and name, with optional
 * abbreviations and cell colours.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Personaleinsatzplaner.Interface;
using Tools.Colors;
using Tools.Html;

namespace Personaleinsatzplaner.Presentation.Helper
{

    /// <summary>
    /// The new() constraint lets the method read GruppenName from a fresh instance, so the heading
    /// appears even for an empty list.
    /// </summary>
    public class LegendeGenerator<T> where T : datenbankKlasse , IDatenfeldBezeichnung, IHelperfeldKuerzel, IDatenfeldFarbe, new()
    {

        /// <summary>
        /// Für alle Zeilen dieser Tabelle (Erste Spalte Kürzel etc. der Objekten) wird eine Erklärung im Html-Format erstellt.
        /// </summary>
        public static string GetLegendeAsHtml(List<T> objekte, bool einzeiler, bool kuerzel, bool farbe)
        {
            string kopf = $"{new T().GruppenName}: ";
            StringBuilder _metadata = new StringBuilder();
            if (einzeiler)
            {
                // One-line mode keeps the list order, joins the spans with non-breaking spaces and
                // colours every span: the background is Farbe, and the text is black or white by
                // contrast; farbe is not read here. Example: Bezeichnung "Spät" with Kuerzel "S"
                // and kuerzel true gives "Spät (S)".
                _metadata.AppendLine("<div>" + kopf + string.Join("&nbsp;", objekte.Select(x =>
                                                                                            {
                                                                                                return $" <span style=\"background: {ColorTranslator.ToHtml(x.Farbe)}" +
                                                                                                       $"; color: {ColorTranslator.ToHtml(Contrast.GetBlackOrWhiteByContrast(x.Farbe))}\">" +
                                                                                                       $"{x.Bezeichnung}" +
                                                                                                       $"{(kuerzel ? $" ({x.Kuerzel})" : string.Empty)}</span>";
                                                                                            }).ToArray()) + "</div>");
            }
            else
            {
                using (Tag obfuscateAtStartEnde = new Tag(_metadata, "span style=\"font-family: Helvetica,Arial,sans-serif; font-weight: bold;\""))
                {
                    _metadata.Append(kopf);
                }
                _metadata.Append("<BR/>");
                // The Tag scopes nest as table, tbody, tr and td, so the closing order follows the
                // using blocks.
                using (Tag obfuscate = new Tag(_metadata, "table style=\"text-align: left; border-collapse: collapse;\" border=\"1\""))
                {
                    using (new Tag(_metadata, "tbody"))
                    {
                        // Table mode sorts by Kuerzel, then by Bezeichnung.
                        foreach (T s in objekte.OrderBy(x => x.Kuerzel).ThenBy(x => x.Bezeichnung))
                        {
                            using (new Tag(_metadata, "tr"))
                            {
                                // With farbe set, the first cell gets the RGB of Farbe, and alpha
                                // is dropped; pure red gives rgb(255, 0, 0).
                                string color = (farbe ? string.Format(" style =\"background-color: rgb({0}, {1}, {2})\"", s.Farbe.R, s.Farbe.G, s.Farbe.B) : string.Empty);
                                using (Tag td1 = new Tag(_metadata, "td" + color))
                                {
                                    // Without kuerzel the cell holds a non-breaking space, so it
                                    // is not empty and can still show its colour.
                                    _metadata.Append(kuerzel ? s.Kuerzel : "&nbsp;");
                                }
                                using (Tag td2 = new Tag(_metadata, "td"))
                                {
                                    _metadata.Append(s.Bezeichnung);
                                }
                            }
                        }
                    }
                }
            }
            return _metadata.ToString();
        }
    }
}
