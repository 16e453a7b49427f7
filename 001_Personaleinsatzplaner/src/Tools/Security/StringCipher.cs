using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Tools.Security
{
    /// <summary>
    /// Symmetrische Verschlüsselung von Texten (AES-256, Schlüssel per PBKDF2 aus Passwort und Salt).
    /// Ausgabe: Base64 aus zufälligem IV (16 Byte) und Geheimtext.
    /// </summary>
    public static class StringCipher
    {
        private const int Iterationen = 10000;

        private static Aes Erzeuge(string passwort, string salt)
        {
            var aes = Aes.Create();
            using (var ableitung = new Rfc2898DeriveBytes(passwort, Encoding.UTF8.GetBytes(salt), Iterationen))
                aes.Key = ableitung.GetBytes(32);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        public static string Encrypt(string klartext, string passwort, string salt)
        {
            using (var aes = Erzeuge(passwort, salt))
            {
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var daten = Encoding.UTF8.GetBytes(klartext);
                        cs.Write(daten, 0, daten.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string Decrypt(string geheimtext, string passwort, string salt)
        {
            var daten = Convert.FromBase64String(geheimtext);
            using (var aes = Erzeuge(passwort, salt))
            {
                var iv = new byte[16];
                Array.Copy(daten, iv, iv.Length);
                aes.IV = iv;
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                        cs.Write(daten, iv.Length, daten.Length - iv.Length);
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
        }
    }
}
