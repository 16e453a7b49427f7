/*
 * Image effects and loading: AdjustBrightness adds a constant to each colour channel through a
 * ColorMatrix drawn by ImageHelper.Zeichne. DownloadImage fetches bytes over the network and
 * returns a Bitmap detached from its stream.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;

namespace Tools.Images
{
    public static class FotoFilter
    {
        /// <summary>Ändert die Helligkeit um <paramref name="wert"/> (-255 bis 255) je Farbkanal.</summary>
        public static Image AdjustBrightness(Bitmap bild, int wert)
        {
            // The fifth matrix row adds a fixed offset. For example, wert = 51 adds 0.2 to R, G
            // and B, and GDI+ clamps the result to the valid range.
            float v = wert / 255f;
            var matrix = new ColorMatrix(new[]
            {
                new[] { 1f, 0, 0, 0, 0 },
                new[] { 0f, 1, 0, 0, 0 },
                new[] { 0f, 0, 1, 0, 0 },
                new[] { 0f, 0, 0, 1, 0 },
                new[] { v, v, v, 0, 1 },
            });
            return ImageHelper.Zeichne(bild, matrix);
        }
    }

    public static class ImageDownloader
    {
        public static Image DownloadImage(string url)
        {
            // Network or format errors propagate to the caller as exceptions.
            using (var client = new WebClient())
            using (var ms = new MemoryStream(client.DownloadData(url)))
            using (var bild = Image.FromStream(ms))
                return new Bitmap(bild); // Kopie, da das Bild sonst an den Stream gebunden bleibt
        }
    }
}
