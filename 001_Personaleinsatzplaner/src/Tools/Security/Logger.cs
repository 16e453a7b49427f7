using System;
using System.IO;
using System.Reflection;

namespace Tools.Security
{
    /// <summary>Schreibt Zeilen mit Zeitstempel in eine Protokolldatei im lokalen Anwendungsdatenordner.</summary>
    public static class Logger
    {
        private static readonly object sperre = new object();

        private static string LogDatei { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Assembly.GetEntryAssembly()?.GetName().Name ?? "Tools", "log.txt");

        public static void writeToLogfile(string text) => writeToLogfile(text, string.Empty);

        public static void writeToLogfile(Exception ex) => writeToLogfile(ex.ToString(), "Fehler");

        public static void writeToLogfile(string text, string kategorie)
        {
            try
            {
                lock (sperre)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogDatei));
                    File.AppendAllText(LogDatei, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}\t{kategorie}\t{text}{Environment.NewLine}");
                }
            }
            catch (IOException) { } // Protokollieren darf die Anwendung nicht stören
            catch (UnauthorizedAccessException) { }
        }
    }
}
