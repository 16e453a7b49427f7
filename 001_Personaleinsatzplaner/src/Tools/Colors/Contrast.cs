using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Tools.Colors
{
    /// <summary>Kontrast von Farben nach der relativen Leuchtdichte (ITU-R BT.709 / WCAG 2).</summary>
    public static class Contrast
    {
        /// <summary>Relative Leuchtdichte 0 (schwarz) bis 1 (weiß).</summary>
        public static decimal GetRelativeLuminance(Color farbe)
        {
            double Linear(byte k) { double c = k / 255d; return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4); }
            return (decimal)(0.2126 * Linear(farbe.R) + 0.7152 * Linear(farbe.G) + 0.0722 * Linear(farbe.B));
        }

        /// <summary>Schwarz oder Weiß, je nachdem welche Schrift auf der Farbe den höheren Kontrast hat.</summary>
        public static Color GetBlackOrWhiteByContrast(Color hintergrund)
        {
            double l = (double)GetRelativeLuminance(hintergrund);
            // Kontrast zu Schwarz (l+0.05)/0.05 gegen Kontrast zu Weiß 1.05/(l+0.05): gleich bei l ≈ 0.179
            return (l + 0.05) / 0.05 >= 1.05 / (l + 0.05) ? Color.Black : Color.White;
        }

        /// <summary>Die benannten Farben, auf denen schwarze (<paramref name="fuerSchwarzeSchrift"/>) bzw. weiße Schrift gut lesbar ist.</summary>
        public static IEnumerable<Color> GetGoodContrastColors(bool fuerSchwarzeSchrift)
        {
            var ziel = fuerSchwarzeSchrift ? Color.Black : Color.White;
            return Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>().Select(Color.FromKnownColor)
                .Where(c => !c.IsSystemColor && c.A == 255 && GetBlackOrWhiteByContrast(c) == ziel);
        }

        /// <summary>
        /// Hellt die Farbe schrittweise zu Weiß hin auf, bis schwarze Schrift darauf gut lesbar ist.
        /// Mit <paramref name="nurWennNoetig"/> bleiben schon helle Farben unverändert, sonst wird immer um einen Schritt aufgehellt.
        /// </summary>
        public static Color GetLightColorVersion(Color farbe, bool nurWennNoetig)
        {
            Color c = farbe;
            for (int schritt = nurWennNoetig ? 0 : 1; schritt <= 10; schritt++)
            {
                double f = schritt / 10d;
                c = Color.FromArgb(farbe.A, (int)(farbe.R + (255 - farbe.R) * f), (int)(farbe.G + (255 - farbe.G) * f), (int)(farbe.B + (255 - farbe.B) * f));
                if (GetBlackOrWhiteByContrast(c) == Color.Black) break;
            }
            return c;
        }

        /// <summary>
        /// Lässt den Benutzer eine Farbe wählen, auf der schwarze Schrift lesbar ist (Vorschlag: aufgehellte Farbe).
        /// <paramref name="farbVerwendung"/> nennt je schon verwendeter Farbe ihre Verwender. Abbruch ergibt Color.Empty.
        /// </summary>
        public static Color GUIChooseContrastColor(Color farbe, string bezeichnung, Dictionary<Color, string> farbVerwendung)
        {
            using (var dialog = new ColorDialog { Color = GetLightColorVersion(farbe, true), FullOpen = true, AnyColor = true })
            {
                dialog.CustomColors = farbVerwendung.Keys.Take(16).Select(ColorTranslator.ToOle).ToArray();
                while (dialog.ShowDialog() == DialogResult.OK)
                {
                    Color neu = dialog.Color;
                    if (GetBlackOrWhiteByContrast(neu) != Color.Black)
                    {
                        MessageBox.Show($"Die Farbe ist für schwarze Schrift zu dunkel. Bitte eine hellere Farbe für {bezeichnung} wählen.", bezeichnung);
                        continue;
                    }
                    var verwendet = farbVerwendung.Where(x => x.Key.ToArgb() == neu.ToArgb()).Select(x => x.Value).FirstOrDefault();
                    if (verwendet != null && MessageBox.Show($"Die Farbe wird bereits verwendet von: {verwendet}\nTrotzdem für {bezeichnung} übernehmen?", bezeichnung, MessageBoxButtons.YesNo) != DialogResult.Yes)
                        continue;
                    return neu;
                }
            }
            return Color.Empty;
        }
    }

    public static class Fader
    {
        /// <summary>Farbe zwischen farbeVon (bei wert ≤ von) und farbeBis (bei wert ≥ bis), dazwischen linear gemischt.</summary>
        public static Color Fade2Colors(decimal wert, decimal von, decimal bis, Color farbeVon, Color farbeBis)
        {
            decimal anteil = bis == von ? (wert >= bis ? 1 : 0) : Math.Max(0, Math.Min(1, (wert - von) / (bis - von)));
            int Mische(byte a, byte b) => (int)Math.Round(a + (b - a) * anteil);
            return Color.FromArgb(Mische(farbeVon.A, farbeBis.A), Mische(farbeVon.R, farbeBis.R), Mische(farbeVon.G, farbeBis.G), Mische(farbeVon.B, farbeBis.B));
        }
    }
}
