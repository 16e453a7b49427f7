using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Data.OleDb;
using System.IO;

namespace Tools.Database
{
    /// <summary>
    /// Liest eine CSV-Datei über den Text-Treiber von OLE DB (Microsoft Access Database Engine) mit
    /// einer SQL-Abfrage ein; Trennzeichen, Dezimalzeichen und Datumsformat gibt eine schema.ini vor.
    /// </summary>
    public static class CsvParser
    {
        internal const string Provider = "Microsoft.ACE.OLEDB.12.0";

        /// <param name="abfrage">Abfrage im Jet-SQL, {0} steht für die Datei als Tabelle</param>
        /// <param name="alleZeilenPruefen">Spaltentypen aus allen Zeilen bestimmen (sonst aus den ersten 25)</param>
        /// <param name="utf8">Datei ist UTF-8 (sonst ANSI)</param>
        public static DataTable ParseCSV(string pfad, bool mitUeberschrift, char trennzeichen, char dezimalzeichen, string datumsformat,
            bool alleZeilenPruefen, bool utf8, string abfrage)
        {
            // Eigener Ordner, damit die schema.ini keine anderen Dateien betrifft.
            string ordner = Path.Combine(Path.GetTempPath(), "csv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            try
            {
                const string datei = "import.csv";
                File.Copy(pfad, Path.Combine(ordner, datei));
                File.WriteAllText(Path.Combine(ordner, "schema.ini"),
                    $"[{datei}]\r\nColNameHeader={mitUeberschrift}\r\nFormat=Delimited({trennzeichen})\r\nDecimalSymbol={dezimalzeichen}\r\n" +
                    $"DateTimeFormat={datumsformat}\r\nMaxScanRows={(alleZeilenPruefen ? 0 : 25)}\r\nCharacterSet={(utf8 ? "65001" : "ANSI")}\r\n");
                string verbindung = $"Provider={Provider};Data Source={ordner};Extended Properties=\"text;HDR={(mitUeberschrift ? "Yes" : "No")};FMT=Delimited\"";
                var tabelle = new DataTable(Path.GetFileNameWithoutExtension(pfad));
                using (var conn = new OleDbConnection(verbindung))
                using (var adapter = new OleDbDataAdapter(string.Format(abfrage, "[" + datei + "]"), conn))
                    adapter.Fill(tabelle);
                return tabelle;
            }
            finally
            {
                try { Directory.Delete(ordner, true); } catch (IOException) { }
            }
        }
    }

    public static class TSVParser
    {
        /// <summary>
        /// Liest eine tabulatorgetrennte Datei mit Kopfzeile: jede Spalte füllt die Eigenschaft von T,
        /// deren Name ihr ohne Leer- und Sonderzeichen gleicht ("Duration (mins)" → DurationMins).
        /// </summary>
        public static List<T> ReadTsvFile<T>(string pfad) where T : new()
        {
            string Schluessel(string s) => new string(s.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
            var zeilen = File.ReadAllLines(pfad).Where(z => z.Trim().Length > 0).ToList();
            var ergebnis = new List<T>();
            if (zeilen.Count == 0) return ergebnis;
            var eigenschaften = typeof(T).GetProperties().Where(p => p.CanWrite).ToDictionary(p => Schluessel(p.Name));
            var spalten = zeilen[0].Split('\t').Select(k => eigenschaften.TryGetValue(Schluessel(k), out var p) ? p : null).ToArray();
            foreach (var zeile in zeilen.Skip(1))
            {
                var felder = zeile.Split('\t');
                var obj = new T();
                for (int i = 0; i < spalten.Length && i < felder.Length; i++)
                {
                    var p = spalten[i];
                    string wert = felder[i].Trim().Trim('"');
                    if (p == null || wert.Length == 0) continue;
                    var konverter = TypeDescriptor.GetConverter(p.PropertyType);
                    object v;
                    try { v = konverter.ConvertFromString(null, CultureInfo.InvariantCulture, wert); }
                    catch (Exception) { v = konverter.ConvertFromString(null, CultureInfo.CurrentCulture, wert); }
                    p.SetValue(obj, v);
                }
                ergebnis.Add(obj);
            }
            return ergebnis;
        }
    }

    public static class CsvSanitizer
    {
        /// <summary>Macht einen Text als ;-getrenntes Feld ohne Anführungszeichen verwendbar: Trennzeichen und Zeilenumbrüche werden ersetzt.</summary>
        public static string SimpleSanitizeCsvField(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace(';', ',').Replace("\"", "'");
        }
    }

    public static class OleDBDriver
    {
        public static bool Is64Bit() => Environment.Is64BitProcess;

        /// <summary>Ob der OLE DB Provider, den CsvParser nutzt, für diesen (64-Bit-)Prozess registriert ist.</summary>
        public static bool Is64BitDriverPresent()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(CsvParser.Provider))
                    return key != null;
            }
            catch (Exception) { return false; }
        }
    }
}
