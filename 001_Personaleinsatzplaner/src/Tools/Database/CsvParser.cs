/*
 * Reads a delimited text file into rows of fields, infers a type for each column from its values,
 * and then turns a small SELECT query into expressions that each compute one result column from a
 * row's raw fields. Zerlegen splits the text. Format holds the file's decimal sign and date format
 * and does all value conversion. Abfrage tokenizes the query and parses it recursively through
 * Verkettung, Einzel and Funktion into Ausdruck objects, each with a type and a per-row function.
 * ParseCSV then creates one DataTable column per expression and fills every row by evaluating
 * them; TSVParser, CsvSanitizer and OleDBDriver are separate small helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Tools.Database
{
    /// <summary>
    /// Liest eine CSV-Datei und führt darauf eine Abfrage im Jet-SQL aus, wie es früher der Text-Treiber von OLE DB tat
    /// (den es unter Mono nicht gibt). Verstanden wird, was die Importe schreiben: SELECT * oder eine Liste von
    /// Ausdrücken [AS Alias], FROM {0}. Ausdrücke: Spalten (Name oder [Name]; ein '.' der Kopfzeile heißt wie bei Jet '#'),
    /// Texte ('...'), Zahlen (auch negativ), CStr, CLng, CInt, CCur, CDbl, CDate, CBool, IsNull, IIf und &amp;.
    /// </summary>
    public static class CsvParser
    {
        /// <summary>Ergebnistyp der Jet-Umwandlungsfunktionen.</summary>
        private static readonly Dictionary<string, Type> Umwandlungen = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["CStr"] = typeof(string), ["CLng"] = typeof(int), ["CInt"] = typeof(short), ["CCur"] = typeof(decimal),
            ["CDbl"] = typeof(double), ["CDate"] = typeof(DateTime), ["CBool"] = typeof(bool)
        };

        /// <param name="abfrage">Abfrage im Jet-SQL, {0} steht für die Datei als Tabelle</param>
        /// <param name="alleZeilenPruefen">Spaltentypen aus allen Zeilen bestimmen (sonst aus den ersten 25)</param>
        /// <param name="utf8">Datei ist UTF-8 (sonst ANSI)</param>
        public static DataTable ParseCSV(string pfad, bool mitUeberschrift, char trennzeichen, char dezimalzeichen, string datumsformat,
            bool alleZeilenPruefen, bool utf8, string abfrage)
        {
            // One Format instance is shared by type detection, the column expressions and the
            // query functions, so all of them read numbers and dates the same way.
            var format = new Format(dezimalzeichen, datumsformat);
            // ANSI ist wie beim Treiber Windows-1252 (Mono nähme sonst UTF-8); eine Datei mit BOM wird nach diesem gelesen.
            List<string[]> zeilen;
            // The last argument lets a byte order mark in the file override the chosen encoding.
            using (var leser = new StreamReader(pfad, utf8 ? Encoding.UTF8 : Encoding.GetEncoding(1252), true))
                zeilen = Zerlegen(leser.ReadToEnd(), trennzeichen);
            // Without a header, or with an empty file, all parsed lines stay data rows and the
            // columns are named F1, F2 and so on.
            string[] kopf = mitUeberschrift && zeilen.Count > 0 ? zeilen[0] : null;
            if (kopf != null) zeilen.RemoveAt(0);

            // Spaltentyp wie bei Jet aus den Werten: Datum, ganze Zahl, Zahl, sonst Text; leere Zellen zählen nicht.
            int anzahl = kopf?.Length ?? (zeilen.Count == 0 ? 0 : zeilen.Max(z => z.Length));
            // Without a header the column count is the longest row, so shorter rows simply have
            // missing trailing fields.
            var spalten = new List<Spalte>();
            for (int i = 0; i < anzahl; i++)
            {
                // The loop index is copied so the lambda below captures this column's own value.
                int index = i;
                // Empty and missing fields are left out, so a column with some blanks can still be
                // typed as a number or a date.
                var werte = zeilen.Take(alleZeilenPruefen ? int.MaxValue : 25).Select(z => Feld(z, index)).Where(w => w != null).ToList();
                // Types are tried from narrowest to widest, and the first that fits every sampled
                // value wins. Example with ',' as decimal sign: "12" and "7" give int, while "12"
                // and "1,5" give double. An empty header cell also falls back to the F-name.
                spalten.Add(new Spalte
                {
                    Name = kopf != null && kopf[i].Length > 0 ? kopf[i].Replace('.', '#') : "F" + (i + 1),
                    Index = i,
                    Typ = werte.Count == 0 ? typeof(string)
                        : werte.All(w => format.Datum(w) != null) ? typeof(DateTime)
                        : werte.All(w => int.TryParse(w, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out _)) ? typeof(int)
                        : werte.All(w => double.TryParse(w, NumberStyles.Float, format.Zahl, out _)) ? typeof(double)
                        : typeof(string)
                });
            }

            // Parsing the query happens before the table is built, so an unsupported query throws
            // and no table is returned.
            var auswahl = new Abfrage(abfrage, spalten, format).Auswahl;
            var tabelle = new DataTable(Path.GetFileNameWithoutExtension(pfad));
            // Expressions without a name (unaliased concatenations, literals or functions) are
            // called Expr plus 1000 plus their position. The third expression, for example,
            // becomes Expr1002.
            for (int i = 0; i < auswahl.Count; i++)
                tabelle.Columns.Add(auswahl[i].Name ?? "Expr" + (1000 + i), auswahl[i].Typ);
            // Each row is built from the raw field strings; every expression converts its own
            // fields.
            foreach (var zeile in zeilen)
                tabelle.Rows.Add(auswahl.Select(a => a.Wert(zeile)).ToArray());
            return tabelle;
        }

        /// <summary>Der Text des Feldes, null wenn es leer ist oder fehlt.</summary>
        private static string Feld(string[] zeile, int index) => index < zeile.Length && zeile[index].Length > 0 ? zeile[index] : null;

        /// <summary>Zerlegt den Text in Zeilen und Felder; Felder in "..." dürfen Trennzeichen, Zeilenumbrüche und "" (für ") enthalten.</summary>
        private static List<string[]> Zerlegen(string text, char trennzeichen)
        {
            // A single pass over the text with a small state machine: inAnfuehrung means inside
            // quotes, and zitiert means the current field began with a quote.
            var zeilen = new List<string[]>();
            var felder = new List<string>();
            var feld = new StringBuilder();
            bool inAnfuehrung = false, zitiert = false;
            // The loop runs one step past the end and treats that step as '\n', so the last field
            // and row are flushed even without a final line break.
            for (int i = 0; i <= text.Length; i++)
            {
                char c = i < text.Length ? text[i] : '\n';
                // That extra end step is excluded here, so a quote left open at the end of the
                // file still ends the field.
                if (inAnfuehrung && i < text.Length)
                {
                    // Inside quotes, a doubled quote yields one '"' and skips the second; a single
                    // quote closes the quoted part.
                    if (c != '"') feld.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') feld.Append(text[++i]);
                    else inAnfuehrung = false;
                }
                else if (c == '"' && !zitiert && feld.ToString().Trim().Length == 0)
                {
                    // A quote opens a quoted field only if nothing but whitespace came before it,
                    // and that whitespace is discarded. Because zitiert is set, a later quote in
                    // the same field is kept as plain text.
                    feld.Clear();
                    inAnfuehrung = zitiert = true;
                }
                else if (c == trennzeichen || c == '\r' || c == '\n')
                {
                    // Quoted fields keep their spaces, while unquoted ones are trimmed. Text after
                    // a closing quote is appended to the field.
                    felder.Add(zitiert ? feld.ToString() : feld.ToString().Trim());
                    if (c != trennzeichen)
                    {
                        // A CR LF pair counts as one line break.
                        if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                        // A line whose only field is empty and unquoted is a blank line and is
                        // dropped. A line containing just "" is kept as one empty field.
                        if (felder.Count > 1 || felder[0].Length > 0 || zitiert) zeilen.Add(felder.ToArray());
                        felder.Clear();
                    }
                    feld.Clear();
                    // Resetting both flags means each field starts unquoted.
                    zitiert = inAnfuehrung = false;
                }
                else feld.Append(c);
            }
            return zeilen;
        }

        private sealed class Spalte
        {
            public string Name;
            public int Index;
            public Type Typ;
        }

        /// <summary>Ein Ausdruck der Auswahl: Name der Ergebnisspalte (Alias oder Spaltenname), Jet-Typ und Wert je Zeile.</summary>
        private sealed class Ausdruck
        {
            /// <summary>
            /// A null Name means no alias and no column name, which ParseCSV replaces with an Expr
            /// name.
            /// </summary>
            public string Name;
            public Type Typ;
            /// <summary>
            /// The function receives a row's raw fields and returns the value or DBNull.Value.
            /// </summary>
            public Func<string[], object> Wert;
        }

        /// <summary>Zahlen und Datumsangaben der Datei: Dezimalzeichen und Datumsformat wie in der schema.ini des Treibers.</summary>
        private sealed class Format
        {
            public readonly NumberFormatInfo Zahl;
            private readonly string datumsformat;
            private readonly string[] datumsformate;

            public Format(char dezimalzeichen, string datumsformat)
            {
                Zahl = new NumberFormatInfo { NumberDecimalSeparator = dezimalzeichen.ToString() };
                this.datumsformat = datumsformat;
                // A date may have no time, a time with seconds, or a time without seconds. With
                // format "dd.MM.yyyy", the text "01.02.2024 13:45" matches the third pattern.
                datumsformate = new[] { datumsformat, datumsformat + " HH:mm:ss", datumsformat + " HH:mm" };
            }

            /// <summary>
            /// Whitespace around the text is allowed; anything that fits none of the three patterns
            /// yields null.
            /// </summary>
            public DateTime? Datum(string text) =>
                DateTime.TryParseExact(text, datumsformate, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime d) ? d : (DateTime?)null;

            /// <summary>Wie CStr: Datum im Datumsformat der Datei, Zahlen mit ihrem Dezimalzeichen.</summary>
            public string Text(object wert) => wert is DateTime d
                ? d.ToString(d.TimeOfDay == TimeSpan.Zero ? datumsformat : datumsformat + " HH:mm:ss", CultureInfo.InvariantCulture)
                : Convert.ToString(wert, Zahl);

            /// <summary>Wandelt wie die Jet-Funktionen um; Null bleibt Null.</summary>
            public object Nach(Type ziel, object wert)
            {
                // DBNull.Value and values that already have the target type pass through
                // unchanged. This is what makes Null stay Null through every conversion.
                if (wert is DBNull || wert.GetType() == ziel) return wert;
                // Conversion to text uses Text, so dates follow the file's date format and numbers
                // use its decimal sign.
                if (ziel == typeof(string)) return Text(wert);
                if (wert is string s)
                {
                    // Strings are trimmed before any parsing.
                    s = s.Trim();
                    if (ziel == typeof(DateTime))
                        return Datum(s) ?? (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : DateTime.Parse(s, CultureInfo.CurrentCulture));
                    // Only "true" and "false" (any case) are read as bool text. Any other string
                    // goes on to be parsed as a number, and its value decides via Convert.
                    if (ziel == typeof(bool) && bool.TryParse(s, out bool b)) return b;
                    // Any other string is read as a decimal with the file's decimal sign and then
                    // converted further below, so "1,5" with ',' can become a double or an int.
                    wert = decimal.Parse(s, NumberStyles.Float, Zahl);
                }
                // Numbers become dates as OLE Automation dates, in days since the base date.
                if (ziel == typeof(DateTime)) return DateTime.FromOADate(Convert.ToDouble(wert));
                // Currency is kept to four decimal places, so 1.23456 becomes 1.2346.
                if (ziel == typeof(decimal)) return Math.Round(Convert.ToDecimal(wert), 4);
                // Values that are out of range for the target type raise OverflowException.
                return Convert.ChangeType(wert, ziel, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Zerlegt die Abfrage und baut aus ihr die Ausdrücke der Auswahl.</summary>
        private sealed class Abfrage
        {
            /// <summary>
            /// The result expressions, in the order of the SELECT list.
            /// </summary>
            public readonly List<Ausdruck> Auswahl = new List<Ausdruck>();
            private readonly List<string> teile;
            private readonly List<Spalte> spalten;
            private readonly Format format;
            /// <summary>
            /// The index of the next unread token; all parsing methods advance it.
            /// </summary>
            private int pos;

            public Abfrage(string text, List<Spalte> spalten, Format format)
            {
                this.spalten = spalten;
                this.format = format;
                // Tokens are bracketed names, quoted texts with '' escapes, unsigned numbers, {0},
                // identifiers (letters, digits, _ and #) and any other single non-space character.
                // A minus sign is therefore a token of its own. Example: "CLng([Betrag]) AS B"
                // gives CLng, (, [Betrag], ), AS and B.
                teile = Regex.Matches(text, @"\[[^\]]*\]|'(?:[^']|'')*'|\d+(?:\.\d+)?|\{0\}|[\p{L}_][\p{L}\p{N}_#]*|\S")
                    .Cast<Match>().Select(m => m.Value).ToList();
                Erwarte("SELECT");
                // "*" takes every column of the file, in file order, with its inferred type.
                if (Ist("*"))
                    Auswahl.AddRange(spalten.Select(Spaltenwert));
                else
                    do
                    {
                        var a = Verkettung();
                        // The alias replaces the name; brackets around it are removed.
                        if (Ist("AS")) a.Name = Name(Naechstes());
                        Auswahl.Add(a);
                    } while (Ist(","));
                Erwarte("FROM");
                // The table token is consumed without being checked.
                Naechstes(); // die Tabelle, {0}
                // A trailing semicolon is optional.
                Ist(";");
                // Any token left over after FROM and the table is an error.
                if (pos < teile.Count) throw Fehler();
            }

            /// <summary>
            /// Running past the last token throws the "unexpected end" error.
            /// </summary>
            private string Naechstes() => pos < teile.Count ? teile[pos++] : throw Fehler();

            /// <summary>
            /// Matching ignores case, and the cursor moves on only when the token matches.
            /// </summary>
            private bool Ist(string teil)
            {
                if (pos >= teile.Count || !string.Equals(teile[pos], teil, StringComparison.OrdinalIgnoreCase)) return false;
                pos++;
                return true;
            }

            private void Erwarte(string teil)
            {
                if (!Ist(teil)) throw Fehler();
            }

            /// <summary>
            /// The reported position counts tokens from 1, not characters.
            /// </summary>
            private Exception Fehler() => new NotSupportedException(pos < teile.Count
                ? $"CSV-Abfrage: '{teile[pos]}' an Stelle {pos + 1} wird nicht unterstützt" : "CSV-Abfrage: unerwartetes Ende");

            /// <summary>
            /// The outer brackets are stripped; a plain name is returned as it is.
            /// </summary>
            private static string Name(string teil) => teil.StartsWith("[") ? teil.Substring(1, teil.Length - 2) : teil;

            private Ausdruck Spaltenwert(Spalte s) => new Ausdruck
            {
                Name = s.Name,
                Typ = s.Typ,
                // Werte, die nicht zum Spaltentyp passen (nur die ersten 25 Zeilen bestimmen ihn), liefert Jet als Null.
                Wert = z =>
                {
                    string feld = Feld(z, s.Index);
                    // Conversion errors from a value that does not fit the inferred type become
                    // DBNull.Value instead of failing the whole import.
                    try { return feld == null ? DBNull.Value : format.Nach(s.Typ, feld); }
                    catch (Exception e) when (e is FormatException || e is OverflowException || e is InvalidCastException) { return DBNull.Value; }
                }
            };

            /// <summary>Verkettung mit &amp;; Null zählt als leerer Text, nur Null &amp; Null bleibt Null.</summary>
            private Ausdruck Verkettung()
            {
                var teil = Einzel();
                // Without a following & the single operand is returned unchanged, keeping its own
                // type and name.
                if (pos >= teile.Count || teile[pos] != "&") return teil;
                var glieder = new List<Ausdruck> { teil };
                while (Ist("&")) glieder.Add(Einzel());
                return new Ausdruck
                {
                    Typ = typeof(string),
                    Wert = z =>
                    {
                        var werte = glieder.Select(g => g.Wert(z)).ToList();
                        // Example: 'A' & Null & 5 gives "A5", while Null & Null gives
                        // DBNull.Value. Numbers and dates are written as Text formats them.
                        return werte.All(w => w is DBNull) ? DBNull.Value : (object)string.Concat(werte.Where(w => !(w is DBNull)).Select(format.Text));
                    }
                };
            }

            private Ausdruck Einzel()
            {
                string teil = Naechstes();
                // A minus directly followed by a number token is joined into a negative number, so
                // -5 is one literal.
                if (teil == "-" && pos < teile.Count && char.IsDigit(teile[pos][0])) teil = "-" + Naechstes();
                if (teil.StartsWith("'"))
                {
                    // The outer quotes are removed and each '' becomes '.
                    string text = teil.Substring(1, teil.Length - 2).Replace("''", "'");
                    return new Ausdruck { Typ = typeof(string), Wert = z => text };
                }
                // The first and last characters decide whether the token is a number literal. A
                // dot makes it a double, otherwise it is parsed as an int.
                if (char.IsDigit(teil[teil.Length - 1]) && (char.IsDigit(teil[0]) || teil[0] == '-'))
                {
                    object zahl = teil.Contains(".") ? (object)double.Parse(teil, CultureInfo.InvariantCulture) : int.Parse(teil, CultureInfo.InvariantCulture);
                    return new Ausdruck { Typ = zahl.GetType(), Wert = z => zahl };
                }
                // Parentheses can hold a full concatenation; the inner expression is returned as
                // it is.
                if (teil == "(")
                {
                    var innen = Verkettung();
                    Erwarte(")");
                    return innen;
                }
                // An identifier followed by "(" is a function call, but a bracketed name never is.
                if (!teil.StartsWith("[") && Ist("("))
                {
                    var args = new List<Ausdruck>();
                    if (!Ist(")"))
                    {
                        do args.Add(Verkettung()); while (Ist(","));
                        Erwarte(")");
                    }
                    return Funktion(teil, args);
                }
                string name = Name(teil);
                // Column names match without regard to case; a '.' in the header must be written
                // as '#' here.
                var spalte = spalten.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                if (spalte != null) return Spaltenwert(spalte);
                // Stepping back makes the error message point at this token.
                pos--;
                // An unknown name reports a missing column. Any other token, such as ")" or "{0}",
                // reports an unsupported query.
                if (teil.StartsWith("[") || char.IsLetter(teil[0]) || teil[0] == '_')
                    throw new ArgumentException($"CSV-Abfrage: Die Spalte '{name}' gibt es in der Datei nicht");
                throw Fehler();
            }

            private Ausdruck Funktion(string name, List<Ausdruck> args)
            {
                // IIf takes exactly three arguments, and every other function exactly one.
                int anzahl = string.Equals(name, "IIf", StringComparison.OrdinalIgnoreCase) ? 3 : 1;
                if (args.Count != anzahl)
                    throw new NotSupportedException($"CSV-Abfrage: {name} mit {args.Count} Argumenten wird nicht unterstützt");
                var a = args[0];
                if (Umwandlungen.TryGetValue(name, out Type typ))
                    return new Ausdruck { Typ = typ, Wert = z => format.Nach(typ, a.Wert(z)) };
                // IsNull is true only for DBNull.Value; an empty field counts as Null because Feld
                // returns null for it.
                if (string.Equals(name, "IsNull", StringComparison.OrdinalIgnoreCase))
                    return new Ausdruck { Typ = typeof(bool), Wert = z => a.Wert(z) is DBNull };
                if (anzahl == 3)
                {
                    // Zwei Zweige verschiedenen Typs ergeben Text.
                    Type ergebnis = args[1].Typ == args[2].Typ ? args[1].Typ : typeof(string);
                    // The condition goes through the bool conversion. A Null condition stays
                    // DBNull and is not equal to true, so the third argument is chosen.
                    return new Ausdruck { Typ = ergebnis, Wert = z => format.Nach(ergebnis, Equals(format.Nach(typeof(bool), a.Wert(z)), true) ? args[1].Wert(z) : args[2].Wert(z)) };
                }
                // Any other one-argument name reaches this point and is rejected.
                throw new NotSupportedException($"CSV-Abfrage: Die Funktion {name} wird nicht unterstützt");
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
            // The key keeps only letters and digits, lowercased, so "Start-Zeit" and StartZeit
            // both give "startzeit".
            string Schluessel(string s) => new string(s.Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
            // Blank lines are skipped, so the first non-blank line is taken as the header.
            var zeilen = File.ReadAllLines(pfad).Where(z => z.Trim().Length > 0).ToList();
            var ergebnis = new List<T>();
            if (zeilen.Count == 0) return ergebnis;
            // Only writable properties are used. ToDictionary throws if two properties have the
            // same key.
            var eigenschaften = typeof(T).GetProperties().Where(p => p.CanWrite).ToDictionary(p => Schluessel(p.Name));
            // Header columns without a matching property map to null and are skipped for every
            // row.
            var spalten = zeilen[0].Split('\t').Select(k => eigenschaften.TryGetValue(Schluessel(k), out var p) ? p : null).ToArray();
            foreach (var zeile in zeilen.Skip(1))
            {
                var felder = zeile.Split('\t');
                var obj = new T();
                // Extra fields beyond the header are ignored, and missing fields leave the
                // property at its default.
                for (int i = 0; i < spalten.Length && i < felder.Length; i++)
                {
                    var p = spalten[i];
                    // Spaces are trimmed first, then surrounding quotes; the text inside the
                    // quotes is not trimmed again.
                    string wert = felder[i].Trim().Trim('"');
                    if (p == null || wert.Length == 0) continue;
                    var konverter = TypeDescriptor.GetConverter(p.PropertyType);
                    object v;
                    // Invariant culture is tried first, then the current culture. If that second
                    // attempt also fails, its exception propagates.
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
            // CR LF is replaced first so that a Windows line break becomes one space, not two.
            return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace(';', ',').Replace("\"", "'");
        }
    }

    public static class OleDBDriver
    {
        /// <summary>
        /// This reports the bitness of the running process, not of the operating system.
        /// </summary>
        public static bool Is64Bit() => Environment.Is64BitProcess;

        /// <summary>CsvParser liest die Dateien selbst und braucht keinen OLE DB Provider: es fehlt keiner.</summary>
        public static bool Is64BitDriverPresent() => true;
    }
}
