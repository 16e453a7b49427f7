using System;
using System.IO;
using System.Text;

namespace Tools
{
    public static class IO
    {
        /// <summary>Neuer, noch nicht vorhandener Dateipfad im Temp-Ordner mit der Endung <paramref name="endung"/> (ohne Punkt).</summary>
        public static string CreateTempFilePath(string endung) =>
            Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + endung.TrimStart('.'));

        /// <summary>Schreibt den Text UTF-8 in eine neue Temp-Datei und gibt deren Pfad zurück.</summary>
        public static string saveStringInTempfileUTF8(string inhalt, string endung)
        {
            string pfad = CreateTempFilePath(endung);
            File.WriteAllText(pfad, inhalt, Encoding.UTF8);
            return pfad;
        }

        /// <summary>Ob die Datei exklusiv geöffnet werden kann (also fertig geschrieben ist).</summary>
        public static bool IsFileReady(string pfad)
        {
            try
            {
                using (new FileStream(pfad, FileMode.Open, FileAccess.Read, FileShare.None))
                    return true;
            }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }
    }
}
