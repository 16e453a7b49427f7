using System.Security.Cryptography;
using System.Text;

namespace Tools.Security
{
    /// <summary>Zufallscodes aus einem kryptografischen Zufallsgenerator.</summary>
    public static class TanGenerator
    {
        // ohne leicht verwechselbare Zeichen (0/O, 1/I/l)
        private const string TanZeichen = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string UrlZeichen = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        private static string Zufall(string zeichen, int laenge)
        {
            var sb = new StringBuilder(laenge);
            var b = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
                while (sb.Length < laenge)
                {
                    rng.GetBytes(b);
                    uint z = System.BitConverter.ToUInt32(b, 0);
                    // gleichverteilt: Werte oberhalb des letzten vollen Vielfachen verwerfen
                    if (z < uint.MaxValue - uint.MaxValue % (uint)zeichen.Length)
                        sb.Append(zeichen[(int)(z % (uint)zeichen.Length)]);
                }
            return sb.ToString();
        }

        public static string GetUniqueTan(int laenge) => Zufall(TanZeichen, laenge);

        /// <summary>Code, der ohne Kodierung in einer URL stehen kann.</summary>
        public static string GetRandomUrlAuthCode(int laenge) => Zufall(UrlZeichen, laenge);
    }
}
