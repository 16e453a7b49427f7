using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Tools.Security
{
    /// <summary>
    /// Schützt Texte mit der Windows-Datenschutz-API (DPAPI). Das Ergebnis ist hexadezimal, damit es
    /// unverändert in Startparametern und Links (getrennt durch &amp;, / oder =) stehen kann.
    /// </summary>
    public static class ProtectHelper
    {
        public static string Protect(string text, byte[] zusatzEntropie, DataProtectionScope bereich)
        {
            var geschuetzt = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), zusatzEntropie, bereich);
            return string.Concat(geschuetzt.Select(b => b.ToString("x2")));
        }

        public static string Unprotect(string hex, byte[] zusatzEntropie, DataProtectionScope bereich)
        {
            var daten = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(daten, zusatzEntropie, bereich));
        }
    }
}
