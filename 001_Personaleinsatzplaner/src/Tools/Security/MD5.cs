using System.Linq;
using System.Text;

namespace Tools.Security
{
    public static class MD5
    {
        /// <summary>MD5 der UTF-8-Bytes als 32 Zeichen lange Hexzahl in Kleinbuchstaben.</summary>
        public static string HashString(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)).Select(b => b.ToString("x2")));
        }
    }
}
