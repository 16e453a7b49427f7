/*
 * Helpers for scaling and recolouring GDI+ images. LimitSize computes a target size that keeps the
 * aspect ratio, and ResizeImage draws an image into a new bitmap of a given size.
 * TurnBlackAndWhite builds a grey colour matrix and passes it to Zeichne, which FotoFilter also
 * uses to apply its own matrices. Every method returns a new Bitmap and leaves the source
 * unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Tools
{
    public static class ImageHelper
    {
        /// <summary>Größte Größe mit gleichem Seitenverhältnis, die in maxBreite x maxHoehe passt (nie vergrößert).</summary>
        public static Size LimitSize(Size groesse, int maxBreite, int maxHoehe)
        {
            // The smaller of the two ratios wins and is capped at 1. For example, 1000×500 into
            // 400×400 gives min(0.4, 0.8) = 0.4, so the result is 400×200.
            double faktor = Math.Min(1d, Math.Min((double)maxBreite / groesse.Width, (double)maxHoehe / groesse.Height));
            // Rounding can never produce a zero-pixel side.
            return new Size(Math.Max(1, (int)Math.Round(groesse.Width * faktor)), Math.Max(1, (int)Math.Round(groesse.Height * faktor)));
        }

        /// <param name="hoheQualitaet">bikubisch und geglättet statt schnell</param>
        public static Bitmap ResizeImage(Image bild, int breite, int hoehe, bool hoheQualitaet)
        {
            // The caller owns the returned bitmap and must dispose it.
            var ziel = new Bitmap(breite, hoehe);
            using (var g = Graphics.FromImage(ziel))
            {
                g.InterpolationMode = hoheQualitaet ? InterpolationMode.HighQualityBicubic : InterpolationMode.Bilinear;
                g.SmoothingMode = hoheQualitaet ? SmoothingMode.HighQuality : SmoothingMode.Default;
                g.PixelOffsetMode = hoheQualitaet ? PixelOffsetMode.HighQuality : PixelOffsetMode.Default;
                g.CompositingQuality = hoheQualitaet ? CompositingQuality.HighQuality : CompositingQuality.Default;
                g.DrawImage(bild, new Rectangle(0, 0, breite, hoehe));
            }
            return ziel;
        }

        /// <summary>Graustufen-Kopie des Bildes (Transparenz bleibt).</summary>
        public static Bitmap TurnBlackAndWhite(this Image bild)
        {
            // Rows are the input channels. Each output colour gets the same weighted sum 0.299 R +
            // 0.587 G + 0.114 B, and the alpha row passes transparency through unchanged.
            var matrix = new ColorMatrix(new[]
            {
                new[] { .299f, .299f, .299f, 0, 0 },
                new[] { .587f, .587f, .587f, 0, 0 },
                new[] { .114f, .114f, .114f, 0, 0 },
                new[] { 0f, 0, 0, 1, 0 },
                new[] { 0f, 0, 0, 0, 1 },
            });
            return Zeichne(bild, matrix);
        }

        /// <summary>Zeichnet das Bild mit einer Farbmatrix in eine neue Bitmap gleicher Größe.</summary>
        internal static Bitmap Zeichne(Image bild, ColorMatrix matrix)
        {
            var ziel = new Bitmap(bild.Width, bild.Height);
            using (var g = Graphics.FromImage(ziel))
            using (var attribute = new ImageAttributes())
            {
                attribute.SetColorMatrix(matrix);
                // Drawing with the attributes applies the matrix to every pixel of the copy.
                g.DrawImage(bild, new Rectangle(0, 0, bild.Width, bild.Height), 0, 0, bild.Width, bild.Height, GraphicsUnit.Pixel, attribute);
            }
            return ziel;
        }
    }
}
