// Stand-in SQL Server for this program's tests and runs: not Microsoft SQL Server.
// This file: the T-SQL lexer, the batch/statement splitter and the translation of the DML and
// SELECT statements the program sends into SQLite SQL. Literals are converted to the type of the
// column they are compared with or assigned to (dates to the stored text form, numbers unquoted,
// decimals rounded to the column scale), names lose their dbo./database prefixes, TOP becomes LIMIT,
// and the session-bound functions (scope_identity(), @@IDENTITY, DB_NAME() ...) become literals.
// Not supported (answered with an error): variables/DECLARE, IF/WHILE blocks, temp tables, OUTPUT,
// MERGE, stored procedures, DATEADD/DATEDIFF and other functions SQLite does not know.
// Stored forms: dates as text 'yyyy-MM-dd HH:mm:ss.fff' (datetime rounded to 1/300 s, smalldatetime
// to the minute), decimals as SQLite REAL (exact to about 15 significant digits), bit as 0/1.
// Sessions start with language Deutsch / DATEFORMAT dmy, like a server whose default language is
// German ('1.6.2009' is 1 June); 'yyyy-mm-dd' is always read as year-month-day (SQL Server reads it
// as year-day-month for datetime under dmy; the stand-in does not copy that).
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

enum TokenKind { Word, Name, Str, Num, Hex, Var, SysVar, Op, Go }

sealed class Tok
{
    public TokenKind K; public string T; public bool N;
    public Tok(TokenKind k, string t) { K = k; T = t; }
    public string U => T.ToUpperInvariant();
    public bool Is(string w) => K == TokenKind.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string o) => K == TokenKind.Op && T == o;
    public bool IsIdent => K == TokenKind.Name || (K == TokenKind.Word && !Sql.Reserved.Contains(T));
    public override string ToString() => K == TokenKind.Str ? "'" + T + "'" : T;
}

/// <summary>A SQL Server error as it goes to the client (number, class, message).</summary>
sealed class SqlError : Exception
{
    public int Number; public byte Class; public bool AbortBatch;
    public SqlError(int number, string msg, bool abortBatch = true, byte cls = 16) : base(msg) { Number = number; Class = cls; AbortBatch = abortBatch; }
}

static class Sql
{
    public static readonly HashSet<string> Reserved = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","FROM","WHERE","AND","OR","NOT","NULL","IS","IN","LIKE","BETWEEN","EXISTS","AS","ON","JOIN","LEFT","RIGHT",
        "INNER","OUTER","CROSS","FULL","ORDER","BY","GROUP","HAVING","UNION","ALL","DISTINCT","TOP","SET","VALUES","INTO",
        "INSERT","UPDATE","DELETE","CASE","WHEN","THEN","ELSE","END","ASC","DESC","COLLATE","ESCAPE","WITH","DEFAULT","EXCEPT","INTERSECT" };

    static readonly HashSet<string> Starters = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","INSERT","UPDATE","DELETE","SET","CREATE","ALTER","DROP","EXEC","EXECUTE","BEGIN","COMMIT","ROLLBACK","SAVE",
        "USE","GRANT","DENY","REVOKE","DECLARE","PRINT","BACKUP","RESTORE","TRUNCATE","MERGE","IF","WHILE","RETURN","DBCC" };

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>(); int i = 0, n = s.Length; bool lineHasTok = false;
        while (i < n)
        {
            char c = s[i];
            if (c == '\n') { lineHasTok = false; i++; continue; }
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                do { if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; } else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; } else i++; }
                while (i < n && depth > 0);
                continue;
            }
            int st = i;
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                bool nPrefix = c != '\''; if (nPrefix) i++;
                var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(TokenKind.Str, sb.ToString()) { N = nPrefix });
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"'; var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(TokenKind.Name, sb.ToString()));
            }
            else if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                r.Add(new Tok(TokenKind.Hex, s.Substring(st + 2, i - st - 2)));
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                r.Add(new Tok(TokenKind.Num, s.Substring(st, i - st)));
            }
            else if (c == '@')
            {
                bool sys = i + 1 < n && s[i + 1] == '@'; i += sys ? 2 : 1;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#' || s[i] == '@')) i++;
                r.Add(new Tok(sys ? TokenKind.SysVar : TokenKind.Var, s.Substring(st, i - st)));
            }
            else if (char.IsLetter(c) || c == '_' || c == '#')
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#' || s[i] == '@')) i++;
                string w = s.Substring(st, i - st);
                if (!lineHasTok && w.Equals("GO", StringComparison.OrdinalIgnoreCase))
                {   // a line holding only GO separates batches, as SQL Server's tools do
                    int j = i; while (j < n && s[j] != '\n' && (char.IsWhiteSpace(s[j]) || char.IsDigit(s[j]))) j++;
                    // A count after GO is skipped, so the batch is split off only once; SQL
                    // Server's tools run the preceding batch that many times.
                    if (j >= n || s[j] == '\n') { r.Add(new Tok(TokenKind.Go, "GO")); i = j; continue; }
                }
                r.Add(new Tok(TokenKind.Word, w));
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "||") { r.Add(new Tok(TokenKind.Op, two)); i += 2; }
                else { r.Add(new Tok(TokenKind.Op, c.ToString())); i++; }
            }
            lineHasTok = true;
        }
        return r;
    }

    /// <summary>Splits a lexed batch into GO batches, each into statements.</summary>
    public static List<List<List<Tok>>> Split(List<Tok> toks)
    {
        var batches = new List<List<List<Tok>>>(); var stmts = new List<List<Tok>>(); var cur = new List<Tok>();
        int depth = 0; bool rest = false;
        void Flush() { if (cur.Count > 0) stmts.Add(cur); cur = new List<Tok>(); }
        foreach (var t in toks)
        {
            if (t.K == TokenKind.Go) { Flush(); if (stmts.Count > 0) batches.Add(stmts); stmts = new(); depth = 0; rest = false; continue; }
            if (rest) { cur.Add(t); continue; }
            if (t.IsOp("(")) depth++; else if (t.IsOp(")")) depth--;
            if (t.IsOp(";") && depth == 0) { Flush(); continue; }
            if (depth == 0 && t.K == TokenKind.Word && Starters.Contains(t.T) && cur.Count > 0 && StartsNew(cur, t)) Flush();
            cur.Add(t);
            if (cur.Count == 2 && (cur[0].Is("CREATE") || cur[0].Is("ALTER")) && (t.Is("FUNCTION") || t.Is("PROCEDURE") || t.Is("PROC") || t.Is("TRIGGER") || t.Is("VIEW")))
                rest = true; // the module body runs to the end of the batch
        }
        Flush(); if (stmts.Count > 0) batches.Add(stmts);
        return batches;
    }

    static bool StartsNew(List<Tok> cur, Tok t)
    {
        var first = cur[0]; var prev = cur[^1];
        if (prev.Is("ON") || prev.Is("FOR") || prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.IsOp("(")) return false;
        if (t.Is("ROLLBACK") && prev.Is("WITH")) return false; // ALTER DATABASE ... WITH ROLLBACK IMMEDIATE
        if (t.Is("IF") && prev.K == TokenKind.Word && prev.U is "TABLE" or "VIEW" or "INDEX" or "COLUMN" or "CONSTRAINT" or "DATABASE" or "PROCEDURE" or "PROC" or "FUNCTION" or "TRIGGER") return false;
        if (first.Is("ALTER") && !cur.Skip(1).Any(x => x.Is("ADD") || x.Is("DROP") || x.Is("ALTER") || x.Is("SET") || x.Is("CHECK") || x.Is("NOCHECK"))) return false;
        if (t.Is("SET") && (first.Is("ALTER") || (first.Is("UPDATE") && !cur.Any(x => x.Is("SET"))))) return false;
        if (t.Is("SELECT") && first.Is("INSERT") && !cur.Any(x => x.Is("VALUES") || x.Is("SELECT"))) return false;
        if (first.Is("GRANT") || first.Is("DENY") || first.Is("REVOKE")) return cur.Any(x => x.Is("TO") || x.Is("FROM"));
        if (first.Is("BEGIN") && cur.Count == 1) return false;
        if (t.Is("SELECT") && first.Is("WITH")) return false;
        if ((first.Is("COMMIT") || first.Is("ROLLBACK")) && cur.Count == 1 && (t.Is("TRAN") || t.Is("TRANSACTION"))) return false;
        return true;
    }

    public static string Q(string name) => "[" + name + "]";
    public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

    /// <summary>Index of the parenthesis that closes the one at <paramref name="open"/>.</summary>
    public static int Close(List<Tok> t, int open)
    {
        int d = 0;
        for (int i = open; i < t.Count; i++) { if (t[i].IsOp("(")) d++; else if (t[i].IsOp(")") && --d == 0) return i; }
        throw new SqlError(102, "Incorrect syntax near ')'.");
    }

    // ---- values ------------------------------------------------------------------------------

    static readonly Regex DateRx = new(@"^\s*(?<d>\d{8}|\d{4}-\d{1,2}-\d{1,2}|\d{1,2}[./-]\d{1,2}[./-]\d{2,4})?(?:(?:\s+|T|(?<=^\s*))(?<t>\d{1,2}:\d{1,2}(?::\d{1,2}(?:[.:](?<f>\d{1,7}))?)?)\s*(?<ap>[AaPp][Mm])?)?\s*$");

    /// <summary>Parses a T-SQL date/time string (yyyyMMdd, ISO, d.M.yyyy by DATEFORMAT, optional time).</summary>
    public static DateTime? ParseDate(string s, string dateFormat)
    {
        if (s.Trim().Length == 0) return new DateTime(1900, 1, 1);
        var m = DateRx.Match(s);
        if (!m.Success || (!m.Groups["d"].Success && !m.Groups["t"].Success)) return null;
        try
        {
            DateTime d = new DateTime(1900, 1, 1);
            if (m.Groups["d"].Success)
            {
                string ds = m.Groups["d"].Value;
                if (ds.Length == 8 && ds.All(char.IsDigit)) d = new DateTime(int.Parse(ds[..4]), int.Parse(ds[4..6]), int.Parse(ds[6..]));
                else
                {
                    var p = ds.Split('.', '/', '-').Select(int.Parse).ToArray();
                    if (ds.IndexOf('-') == 4) d = new DateTime(p[0], p[1], p[2]);
                    else
                    {
                        int y = p[2] < 100 ? (p[2] < 50 ? 2000 + p[2] : 1900 + p[2]) : p[2];
                        d = dateFormat == "mdy" ? new DateTime(y, p[0], p[1]) : dateFormat == "ymd" ? new DateTime(p[0], p[1], p[2]) : new DateTime(y, p[1], p[0]);
                    }
                }
            }
            if (m.Groups["t"].Success)
            {
                var tp = m.Groups["t"].Value.Split(':', '.');
                int h = int.Parse(tp[0]), mi = int.Parse(tp[1]), se = tp.Length > 2 ? int.Parse(tp[2]) : 0;
                if (m.Groups["ap"].Success) { bool pm = char.ToUpper(m.Groups["ap"].Value[0]) == 'P'; if (h == 12) h = 0; if (pm) h += 12; }
                long ticks = m.Groups["f"].Success ? long.Parse(m.Groups["f"].Value.PadRight(7, '0')) : 0;
                if (h > 23 || mi > 59 || se > 59) return null;
                d = d.Add(new TimeSpan(h, mi, se)).AddTicks(ticks);
            }
            return d;
        }
        catch (ArgumentException) { return null; }
        catch (FormatException) { return null; }
    }

    /// <summary>The stored text form of a date for a column type, rounded as SQL Server stores it.</summary>
    public static string DateText(DateTime d, string type)
    {
        switch (type)
        {
            // Here 29.998 seconds already rounds up to the next minute; SQL Server rounds 29.998
            // seconds and less down and only 29.999 seconds and more up.
            case "smalldatetime": d = new DateTime(d.Ticks - d.Ticks % TimeSpan.TicksPerMinute).AddMinutes(d.Ticks % TimeSpan.TicksPerMinute >= 29_998 * 10_000L ? 1 : 0); break;
            case "date": d = d.Date; break;
            // datetimeoffset is written without any time zone offset, whereas SQL Server keeps the
            // '+hh:mm' offset as part of the value.
            case "datetime2": case "datetimeoffset": return d.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
            default:
                long t300 = (long)Math.Round(d.TimeOfDay.Ticks / 10_000.0 * 0.3, MidpointRounding.AwayFromZero);
                d = d.Date.AddMilliseconds(Math.Round(t300 * 10 / 3.0, MidpointRounding.AwayFromZero)); break;
        }
        return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    public static DateTime? StoredDate(object v, string dateFormat) => v switch
    {
        string s => DateTime.TryParseExact(s, new[] { "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.fffffff" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : ParseDate(s, dateFormat),
        long l => new DateTime(1900, 1, 1).AddDays(l),
        double f => new DateTime(1900, 1, 1).AddDays(f),
        _ => null
    };

    /// <summary>Converts a value to the storage form of a SQL Server type (CAST/CONVERT, literals, parameters).</summary>
    public static object Convert(object v, SqlType t, string dateFormat, int style = -1)
    {
        if (v == null) return null;
        string s = v as string;
        string what = s != null ? "varchar value '" + s + "'" : "value";
        if (t.IsInt || t.Name == "bit")
        {
            if (s != null)
            {
                s = s.Trim();
                if (t.Name == "bit" && (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("false", StringComparison.OrdinalIgnoreCase))) return s.Length == 4 ? 1L : 0L;
                if (s.Length == 0) return 0L;
                if (!long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l))
                    throw new SqlError(245, $"Conversion failed when converting the {what} to data type {t.Name}.");
                v = l;
            }
            // A binary value gives only its last byte, so 0x0100 becomes 0 here where SQL Server
            // gives 256. No int, smallint or tinyint range is checked either, so '3000000000' as
            // int comes back unchanged where SQL Server raises an overflow error.
            long r = v switch { long l => l, double d => (long)Math.Truncate(d), byte[] b => b.Length == 0 ? 0 : b[^1], _ => 0 };
            return t.Name == "bit" ? (r != 0 ? 1L : 0L) : r;
        }
        if (t.IsNumeric)
        {
            double d;
            if (s != null) { if (!double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) throw new SqlError(8114, "Error converting data type varchar to numeric."); }
            else d = v switch { long l => l, double x => x, _ => 0 };
            // Only the scale is applied. A value with more integer digits than the precision
            // allows is kept as is, where SQL Server raises an arithmetic overflow error.
            if (t.IsDecimal) { d = Math.Round(d, t.Scale, MidpointRounding.AwayFromZero); if (d == Math.Floor(d) && Math.Abs(d) < 1e15) return (long)d; }
            // real keeps full double precision here, while SQL Server stores real in 4 bytes with
            // about 7 significant digits.
            return d;
        }
        if (t.IsDate)
        {
            DateTime? d = StoredDate(v, dateFormat);
            if (d == null) throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            return DateText(d.Value, t.Name);
        }
        if (t.IsString)
        {
            // A float becomes fixed-point text with up to 16 decimals, unlike SQL Server, whose
            // default float-to-text conversion gives at most 6 significant digits, as in
            // 1.23457e+006.
            string r = v switch { double d => d.ToString("0.################", CultureInfo.InvariantCulture), byte[] b => Encoding.Latin1.GetString(b), _ => System.Convert.ToString(v, CultureInfo.InvariantCulture) };
            // With no style given, the stored text form is returned, whereas SQL Server turns a
            // datetime into text with style 0. An unknown style also falls back to the default
            // format here, where SQL Server raises error 281.
            if (style >= 0 && r.Length == 23 && StoredDate(r, dateFormat) is DateTime dt && Regex.IsMatch(r, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$"))
                r = dt.ToString(style switch { 104 => "dd.MM.yyyy", 4 => "dd.MM.yy", 103 => "dd/MM/yyyy", 101 => "MM/dd/yyyy", 112 => "yyyyMMdd", 108 or 8 => "HH:mm:ss", 120 or 20 => "yyyy-MM-dd HH:mm:ss", 23 => "yyyy-MM-dd", 126 => "yyyy-MM-ddTHH:mm:ss.fff", 121 or 21 => "yyyy-MM-dd HH:mm:ss.fff", _ => "MMM d yyyy h:mmtt" }, CultureInfo.InvariantCulture);
            if (t.Length > 0 && r.Length > t.Length) r = r[..t.Length];
            return r;
        }
        if (t.IsBinary) return s != null ? Encoding.Latin1.GetBytes(s) : v;
        if (t.Name == "uniqueidentifier") return s != null && Guid.TryParse(s, out var g) ? g.ToString().ToUpperInvariant() : throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
        return v;
    }
}

/// <summary>A SQL Server data type as declared (name in lower case, length -1 = max).</summary>
sealed class SqlType
{
    public string Name { get; set; } = "int";
    public int Length { get; set; }
    public int Precision { get; set; }
    public int Scale { get; set; }
    public SqlType() { }
    public SqlType(string name, int len = 0, int p = 0, int s = 0) { Name = name; Length = len; Precision = p; Scale = s; }
    public bool IsInt => Name is "int" or "bigint" or "smallint" or "tinyint";
    public bool IsDecimal => Name is "decimal" or "numeric" or "money" or "smallmoney";
    public bool IsNumeric => IsDecimal || Name is "float" or "real";
    public bool IsDate => Name is "datetime" or "smalldatetime" or "date" or "datetime2" or "datetimeoffset";
    /// <summary>
    /// time is handled as a plain string, so its text is neither checked nor normalized, unlike SQL
    /// Server's time type.
    /// </summary>
    public bool IsString => Name is "char" or "nchar" or "varchar" or "nvarchar" or "text" or "ntext" or "xml" or "sysname" or "time";
    public bool IsBinary => Name is "binary" or "varbinary" or "image" or "timestamp" or "rowversion";
    public override string ToString() => Name + (IsDecimal && Name != "money" && Name != "smallmoney" ? $"({Precision},{Scale})" : Length == -1 ? "(max)" : Length > 0 ? $"({Length})" : "");

    /// <summary>
    /// A string or binary type given without a length always gets length 1 here; SQL Server uses 1
    /// in declarations but 30 in CAST and CONVERT.
    /// </summary>
    public static SqlType Parse(string name, List<string> args)
    {
        var t = new SqlType(name.ToLowerInvariant());
        if (t.Name == "sysname") { t.Name = "nvarchar"; t.Length = 128; }
        int A(int i, int def) => args.Count > i && int.TryParse(args[i], out int v) ? v : def;
        if (t.IsDecimal) { t.Precision = t.Name == "money" ? 19 : t.Name == "smallmoney" ? 10 : A(0, 18); t.Scale = t.Name.EndsWith("money") ? 4 : A(1, 0); }
        else if (t.IsString || t.IsBinary)
            t.Length = t.Name is "text" or "ntext" or "image" or "xml" ? -1 : args.Count > 0 && args[0].Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : A(0, 1);
        else if (!(t.IsInt || t.IsNumeric || t.IsDate || t.Name is "bit" or "uniqueidentifier" or "sql_variant"))
            throw new SqlError(2715, $"Column, parameter, or variable #1: Cannot find data type {name}.");
        return t;
    }

    /// <summary>Reads a type at <paramref name="i"/> (name plus optional (args)), advancing i.</summary>
    public static SqlType Read(List<Tok> t, ref int i)
    {
        if (i < t.Count - 2 && t[i + 1].IsOp(".")) i += 2; // sys.int etc.
        string name = t[i++].T; var args = new List<string>();
        if (i < t.Count && t[i].IsOp("("))
        {
            int c = Sql.Close(t, i);
            for (int j = i + 1; j < c; j++) if (!t[j].IsOp(",")) args.Add(t[j].T);
            i = c + 1;
        }
        return Parse(name, args);
    }
}
