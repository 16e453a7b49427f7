/*
 * Produces decorated copies of small bitmaps for use as icons: an X across the whole image in a
 * given colour (red by default), a gold star in a corner, or a pen outline drawn diagonally over
 * the centre. Each public method draws into a new Bitmap and only reads its input, so the caller
 * owns the result and should dispose it. The star method relies on the private point generator for
 * its ten-vertex polygon. No state is shared apart from the default crossing colour.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System;
using System.Linq;

namespace Personaleinsatzplaner.Presentation.Helper
{
    public class IconHelper
    {
        /// <summary>
        /// Colour used by the one-argument overload of MarkImageAsDeleted.
        /// </summary>
        private static Color defaultCrossingColor = Color.Red;

        public static Bitmap MarkImageAsDeleted(Bitmap originalBitmap)
        {
            return MarkImageAsDeleted(originalBitmap, defaultCrossingColor);
        }
        /// <summary>
        /// Always returns a 32-bit ARGB bitmap whatever the source format, because the source is
        /// drawn onto a fresh transparent canvas rather than cloned.
        /// </summary>
        public static Bitmap MarkImageAsDeleted(Bitmap originalBitmap, Color crossingColor)
        {
            // Erstelle ein neues Bitmap basierend auf dem originalen Bitmap
            Bitmap markedBitmap = new Bitmap(originalBitmap.Width, originalBitmap.Height, PixelFormat.Format32bppArgb);

            using (Graphics graphics = Graphics.FromImage(markedBitmap))
            {
                // Zeichne das originale Bitmap auf das neue Bitmap
                graphics.DrawImage(originalBitmap, 0, 0);

                // Zeichne eine Durchstreichung (X)
                using (Pen crossingPen = new Pen(crossingColor, 3))
                {
                    // The two corner-to-corner diagonals drawn with a 3 px pen form the X. For a
                    // 16×16 icon they run from (0,0) to (16,16) and from (0,16) to (16,0).
                    graphics.DrawLine(crossingPen, 0, 0, markedBitmap.Width, markedBitmap.Height);
                    graphics.DrawLine(crossingPen, 0, markedBitmap.Height, markedBitmap.Width, 0);
                }
            }

            return markedBitmap;
        }

        public static Bitmap AddStarToUpperRight(Bitmap originalBitmap)
        {
            // Erstelle ein neues Bitmap basierend auf dem originalen Bitmap
            Bitmap starredBitmap = (Bitmap)originalBitmap.Clone();

            using (Graphics graphics = Graphics.FromImage(starredBitmap))
            {
                // Zeichne eine Sternform in die obere linke Ecke
                graphics.SmoothingMode = SmoothingMode.AntiAlias; // Glättungsmodus aktivieren

                // The star diameter is half the shorter side. For example, a 32×20 bitmap gives
                // starSize 10, a centre at (5,5), an outer radius of 5 and an inner radius of 2
                // (integer division), so the star sits in the top-left corner.
                int starSize = Math.Min(starredBitmap.Width, starredBitmap.Height) / 2; // Größe der Sternform
                PointF starCenter = new PointF(
                    0 + starSize / 2, 0 + starSize / 2);
                PointF[] starPoints = CalculateStarPoints(starCenter, starSize / 2, starSize / 4); // Berechne die Sternpunkte

                using (Brush starBrush = new SolidBrush(Color.Gold)) // Farbe des Sterns
                {
                    graphics.FillPolygon(starBrush, starPoints);
                }
            }

            return starredBitmap;
        }

        /// <summary>
        /// Returns ten vertices that alternate between the outer and inner radius. They start
        /// straight up (angle −π/2, since y grows downward) and step 36° clockwise on screen. Even
        /// indices are the five tips, and odd indices are the notches between them.
        /// </summary>
        private static PointF[] CalculateStarPoints(PointF center, float outerRadius, float innerRadius)
        {
            const int numPoints = 10; // Anzahl der Punkte im Stern
            PointF[] points = new PointF[numPoints];

            double angleStep = (2 * Math.PI) / numPoints;
            double angle = -Math.PI / 2;

            for (int i = 0; i < numPoints; i++)
            {
                float radius = (i % 2 == 0) ? outerRadius : innerRadius;
                points[i] = new PointF(
                    center.X + (float)(radius * Math.Cos(angle)),
                    center.Y + (float)(radius * Math.Sin(angle))
                );

                angle += angleStep;
            }

            return points;
        }
        public static Bitmap AddEditOverlay(Bitmap baseImage)
        {
            // Erstelle ein neues Bitmap basierend auf dem originalen Bitmap
            Bitmap modifiedImage = new Bitmap(baseImage.Width, baseImage.Height);
            using (var graphics = Graphics.FromImage(modifiedImage))
            {
                // Kopiere das ursprüngliche Bild
                graphics.DrawImage(baseImage, 0, 0, baseImage.Width, baseImage.Height);

                // so kann anstelle der Underline-Line an der INSERT-/SELECTED-column doch ein Stift eingeblendet werden
                graphics.SmoothingMode = SmoothingMode.AntiAlias; // Glättungsmodus aktivieren
                // Worked sizes for a 24×24 image: stiftHeight = 16, stiftWidth = 4, start at
                // (10,4) and centre at (12,12). The triangular tip adds 4 px below the body, so
                // before rotation the pen spans y 4 to 24.
                var bottomSpace = 8;
                var stiftBottomSize = 4;
                var stiftHeight = baseImage.Height - bottomSpace;
                var stiftWidth = stiftHeight / 4;

                var startX = (baseImage.Width - stiftWidth) / 2;
                var startY = (baseImage.Height - stiftHeight) / 2;
                var centerX = startX + stiftWidth / 2;
                var centerY = startY + stiftHeight / 2;
                // The translate–rotate–translate sequence turns all following drawing 45° around
                // the pen's centre instead of around the image origin.
                graphics.TranslateTransform(centerX, centerY);
                graphics.RotateTransform(45);
                graphics.TranslateTransform(-centerX, -centerY);

                //Main Body
                using (var pen = new Pen(Color.Black, 2))   
                {
                    var rectangle = new Rectangle(startX, startY, stiftWidth, stiftHeight);
                    graphics.DrawRectangle(pen, rectangle);
                }

                //Stiftspitze
                var stiftPoints = new Point[]
                {
                    new Point(startX, startY + stiftHeight),
                    new Point(startX + stiftWidth, startY + stiftHeight),
                    new Point(startX + stiftWidth / 2, startY + stiftHeight + stiftBottomSize)
                };

                using (var brush = new SolidBrush(Color.Brown))
                using (var pen = new Pen(Color.Black, 2))
                {
                    graphics.DrawPolygon(pen, stiftPoints);
                }
                graphics.ResetTransform();
            }
            return modifiedImage;
        }
    }
}
