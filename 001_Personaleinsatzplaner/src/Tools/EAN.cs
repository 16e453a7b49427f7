using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Tools
{
    /// <summary>
    /// EAN-13 numbers held in an int: the number zero-padded to 13 digits, the last digit being
    /// the check digit.
    /// </summary>
    public static class EAN
    {
        /// <summary>
        /// Appends the check digit to the 12-digit (zero-padded) number: 123456789 gives 1234567895.
        /// </summary>
        public static int CreateEAN13(int zahl)
        {
            return zahl * 10 + Pruefziffer(zahl.ToString("D12"));
        }

        /// <summary>
        /// Digits weighted 1, 3, 1, 3 ... from the left; the check digit fills the sum up to a
        /// multiple of ten.
        /// </summary>
        internal static int Pruefziffer(string zwoelfStellen)
        {
            int summe = 0;
            for (int i = 0; i < 12; i++)
                summe += (zwoelfStellen[i] - '0') * (i % 2 == 0 ? 1 : 3);
            return (10 - summe % 10) % 10;
        }
    }

    /// <summary>
    /// Draws an EAN-13 barcode with the digits below it.
    /// </summary>
    public static class BarcodeEAN13
    {
        private static readonly string[] codeL = { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
        private static readonly string[] codeG = { "0100111", "0110011", "0011011", "0100001", "0011101", "0111001", "0000101", "0010001", "0001001", "0010111" };
        private static readonly string[] codeR = { "1110010", "1100110", "1101100", "1000010", "1011100", "1001110", "1010000", "1000100", "1001000", "1110100" };
        // The first digit is not drawn as bars; it selects L or G for the six left digits.
        private static readonly string[] paritaet = { "LLLLLL", "LLGLGG", "LLGGLG", "LLGGGL", "LGLLGG", "LGGLLG", "LGGGLL", "LGLGLG", "LGLGGL", "LGGLGL" };

        /// <summary>
        /// The 95 modules of the code as 0/1: guard, six left digits, centre guard, six right
        /// digits, guard.
        /// </summary>
        internal static string Muster(string dreizehnStellen)
        {
            var muster = new System.Text.StringBuilder("101");
            string p = paritaet[dreizehnStellen[0] - '0'];
            for (int i = 1; i <= 6; i++)
                muster.Append((p[i - 1] == 'L' ? codeL : codeG)[dreizehnStellen[i] - '0']);
            muster.Append("01010");
            for (int i = 7; i <= 12; i++)
                muster.Append(codeR[dreizehnStellen[i] - '0']);
            return muster.Append("101").ToString();
        }

        /// <summary>
        /// The image is a PNG, so Save writes PNG whatever the file name.
        /// </summary>
        public static Image Encode(int code)
        {
            const int modul = 2, ruheLinks = 11, ruheRechts = 7, balken = 70, schrift = 14;
            string ziffern = code.ToString("D13");
            string muster = Muster(ziffern);
            using (var bmp = new Bitmap((ruheLinks + 95 + ruheRechts) * modul, balken + schrift + 10))
            {
                using (var g = Graphics.FromImage(bmp))
                using (var font = new Font(FontFamily.GenericMonospace, 11f, FontStyle.Regular, GraphicsUnit.Pixel))
                {
                    g.Clear(Color.White);
                    for (int i = 0; i < muster.Length; i++)
                    {
                        if (muster[i] != '1')
                            continue;
                        // Guard bars reach down into the digit line.
                        bool waechter = i < 3 || (i >= 45 && i < 50) || i >= 92;
                        g.FillRectangle(Brushes.Black, (ruheLinks + i) * modul, 5, modul, balken + (waechter ? 8 : 0));
                    }
                    float y = 5 + balken + 1;
                    g.DrawString(ziffern.Substring(0, 1), font, Brushes.Black, 2, y);
                    for (int i = 0; i < 6; i++)
                    {
                        g.DrawString(ziffern.Substring(1 + i, 1), font, Brushes.Black, (ruheLinks + 3 + i * 7 + 1) * modul, y);
                        g.DrawString(ziffern.Substring(7 + i, 1), font, Brushes.Black, (ruheLinks + 50 + i * 7 + 1) * modul, y);
                    }
                }
                var ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Png);
                // The stream stays open: GDI+ reads from it for the life of the image.
                return Image.FromStream(ms);
            }
        }
    }
}
