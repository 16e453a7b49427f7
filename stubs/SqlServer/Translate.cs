// Stand-in SQL Server for this program's tests and runs: not Microsoft SQL Server.
// This file: T-SQL DML/SELECT and expressions -> SQLite SQL (see the top of Sql.cs for what is covered).
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

sealed class Translation
{
    public string Sql, Kind;
    public Table Target;
    public List<SqlType> Hints;   // per select-list item, null where unknown (whole list null with *)
    public List<bool> Named;      // per select-list item: has an alias
    public HashSet<string> SysTables = new(StringComparer.OrdinalIgnoreCase);
}

sealed class Translator
{
    readonly Session S; readonly Catalog C; readonly bool ddl;
    List<(Table T, string Alias)> tabs = new();
    Translation tr;

    public Translator(Session s, Catalog c, bool ddlExpr = false) { S = s; C = c; ddl = ddlExpr; }

    static readonly HashSet<string> TableHints = new(StringComparer.OrdinalIgnoreCase) {
        "NOLOCK","ROWLOCK","UPDLOCK","HOLDLOCK","READPAST","TABLOCK","TABLOCKX","PAGLOCK","NOWAIT","READUNCOMMITTED","READCOMMITTED","SERIALIZABLE","REPEATABLEREAD","XLOCK","INDEX" };
    static readonly HashSet<string> SysViews = new(StringComparer.OrdinalIgnoreCase) {
        "sys_databases","sys_tables","sys_columns","sys_objects","INFORMATION_SCHEMA_TABLES","INFORMATION_SCHEMA_COLUMNS" };

    static Tok W(string w) => new(TokenKind.Word, w);
    static Tok O(string o) => new(TokenKind.Op, o);
    static Tok Lit(object v) => v switch
    {
        null => W("NULL"),
        string s => new Tok(TokenKind.Str, s),
        double d => new Tok(TokenKind.Num, d.ToString("R", CultureInfo.InvariantCulture)),
        byte[] b => new Tok(TokenKind.Hex, System.Convert.ToHexString(b)),
        _ => new Tok(TokenKind.Num, System.Convert.ToString(v, CultureInfo.InvariantCulture))
    };
    static List<Tok> Conv(List<Tok> inner, string type, Tok style) =>
        new List<Tok> { W("tsql_conv"), O("(") }.Concat(inner).Concat(new[] { O(","), new Tok(TokenKind.Str, type), O(","), style ?? W("NULL"), O(")") }).ToList();

    /// <summary>First pass: names, session functions and variables, CAST/CONVERT, hints, unary minus.</summary>
    List<Tok> Prepare(List<Tok> t, int from, int to)
    {
        var o = new List<Tok>();
        for (int i = from; i < to; i++)
        {
            var x = t[i]; Tok nx = i + 1 < to ? t[i + 1] : null;
            if ((x.K == TokenKind.Name || x.K == TokenKind.Word) && nx != null && nx.IsOp("."))
            {
                if (i + 2 < to && t[i + 2].IsOp(".")) { i += 2; continue; }                       // db..t
                if (x.T.Equals("dbo", StringComparison.OrdinalIgnoreCase)) { i++; continue; }      // dbo.t
                if (i + 3 < to && t[i + 2].T.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 3].IsOp(".")) { i += 3; continue; }
                if ((x.T.Equals("sys", StringComparison.OrdinalIgnoreCase) || x.T.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) && i + 2 < to)
                {
                    string n = x.T + "_" + t[i + 2].T;
                    // Only the six names in SysViews are accepted. Any other sys or
                    // INFORMATION_SCHEMA view fails with error 208, even though SQL Server
                    // provides it.
                    if (!SysViews.Contains(n)) throw new SqlError(208, $"Invalid object name '{x.T}.{t[i + 2].T}'.");
                    tr?.SysTables.Add(n); o.Add(new Tok(TokenKind.Name, n)); i += 2; continue;
                }
            }
            // Table hints such as NOLOCK or HOLDLOCK are removed along with their parentheses, so
            // none of the locking or isolation they ask for takes effect.
            if (x.Is("WITH") && nx != null && nx.IsOp("(") && i + 2 < to && TableHints.Contains(t[i + 2].T)) { i = Sql.Close(t, i + 1); continue; }
            if (x.K == TokenKind.SysVar)
            {
                switch (x.U)
                {
                    case "@@IDENTITY": o.AddRange(Conv(new() { Lit(ddl ? null : S.Identity) }, "numeric(38,0)", null)); break;
                    case "@@ROWCOUNT": o.Add(Lit(S.RowCount)); break;
                    case "@@TRANCOUNT": o.Add(Lit(S.TranCount)); break;
                    case "@@SPID": o.Add(Lit(S.Spid)); break;
                    // @@ERROR is always 0 here, whereas SQL Server gives the error number of the
                    // previous statement.
                    case "@@ERROR": o.Add(Lit(0)); break;
                    case "@@VERSION": o.Add(Lit(Server.Version)); break;
                    case "@@SERVERNAME": o.Add(Lit(Environment.MachineName)); break;
                    case "@@LANGUAGE": o.Add(Lit(S.Language)); break;
                    default: throw new SqlError(137, $"Must declare the scalar variable \"{x.T}\".");
                }
                continue;
            }
            if (x.K == TokenKind.Word && nx != null && nx.IsOp("("))
            {
                int c = Sql.Close(t, i + 1);
                List<string> args() => t.Skip(i + 2).Take(c - i - 2).Where(a => !a.IsOp(",")).Select(a => a.T).ToList();
                object val = null; bool replace = true;
                switch (x.U)
                {
                    case "SCOPE_IDENTITY": o.AddRange(Conv(new() { Lit(ddl ? null : S.ScopeIdentity) }, "numeric(38,0)", null)); i = c; continue;
                    case "IDENT_CURRENT":
                        var it = C.Find(args().FirstOrDefault() ?? "");
                        o.AddRange(Conv(new() { Lit(it == null ? null : S.IdentCurrent(it)) }, "numeric(38,0)", null)); i = c; continue;
                    case "DB_NAME": val = S.Database; break;
                    // Every database gets id 5, whereas SQL Server returns the id of the current
                    // or named database.
                    case "DB_ID": val = 5L; break;
                    case "SUSER_SNAME": case "SUSER_NAME": case "USER_NAME": case "ORIGINAL_LOGIN": val = S.User; break;
                    case "HOST_NAME": val = Environment.MachineName; break;
                    case "APP_NAME": val = S.App; break;
                    case "HAS_PERMS_BY_NAME": case "IS_SRVROLEMEMBER": case "IS_MEMBER": case "IS_ROLEMEMBER": val = 1L; break; // logins and rights are not modelled
                    case "SERVERPROPERTY": val = Server.Property(args().FirstOrDefault()); break;
                    case "OBJECT_ID": { var tb = C.Find(StripName(args().FirstOrDefault())); val = tb == null ? null : Server.ObjectId(tb.Name); break; }
                    case "COL_LENGTH":
                        { var a = args(); var col = a.Count == 2 ? C.Find(StripName(a[0]))?.Col(a[1]) : null; val = col == null ? null : (long)ColLength(col.Type); break; }
                    case "CAST":
                        {
                            int asAt = -1, d = 0;
                            for (int j = i + 2; j < c; j++) { if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--; else if (d == 0 && t[j].Is("AS")) asAt = j; }
                            if (asAt < 0) throw new SqlError(102, "Incorrect syntax near 'CAST'.");
                            int k = asAt + 1; var ty = SqlType.Read(t, ref k);
                            o.AddRange(Conv(Prepare(t, i + 2, asAt), ty.ToString(), null)); i = c; continue;
                        }
                    case "CONVERT": case "TRY_CONVERT":
                        {
                            int k = i + 2; var ty = SqlType.Read(t, ref k);
                            int d = 0, comma = -1;
                            for (int j = k + 1; j < c; j++) { if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--; else if (d == 0 && t[j].IsOp(",")) comma = j; }
                            o.AddRange(Conv(Prepare(t, k + 1, comma < 0 ? c : comma), ty.ToString(), comma < 0 ? null : t[comma + 1])); i = c; continue;
                        }
                    case "ISNULL": o.Add(W("ifnull")); replace = false; break;
                    case "LEN": o.Add(W("tsql_len")); replace = false; break;
                    // SQLite length counts characters for text, so DATALENGTH(N'ab') gives 2 here
                    // but 4 bytes in SQL Server.
                    case "DATALENGTH": o.Add(W("length")); replace = false; break;
                    default: replace = false; o.Add(x); break;
                }
                if (replace) { o.Add(Lit(val)); i = c; }
                continue;
            }
            if (x.K == TokenKind.Word && (nx == null || !nx.IsOp("(")))
            {
                if (x.Is("CURRENT_TIMESTAMP")) { o.AddRange(new[] { W("getdate"), O("("), O(")") }); continue; }
                if (x.Is("SYSTEM_USER") || x.Is("CURRENT_USER") || x.Is("SESSION_USER")) { o.Add(Lit(S.User)); continue; }
                if (x.Is("COLLATE") && nx != null)
                { o.Add(x); o.Add(W(nx.T.Contains("_CS_", StringComparison.OrdinalIgnoreCase) || nx.T.EndsWith("_BIN", StringComparison.OrdinalIgnoreCase) || nx.T.EndsWith("_BIN2", StringComparison.OrdinalIgnoreCase) ? "BINARY" : "TSQL")); i++; continue; }
            }
            if (x.IsOp("-") && nx != null && nx.K == TokenKind.Num && (o.Count == 0 || (o[^1].K == TokenKind.Op && !o[^1].IsOp(")")) || (o[^1].K == TokenKind.Word && Sql.Reserved.Contains(o[^1].T))))
            { o.Add(new Tok(TokenKind.Num, "-" + nx.T)); i++; continue; }
            o.Add(x);
        }
        return o;
    }

    static string StripName(string n) => n == null ? null : n.Split('.').Last().Trim('[', ']', '"');
    /// <summary>
    /// Types not listed here, such as datetime2 and datetimeoffset, fall through to 4, whereas SQL
    /// Server reports their storage size (8 and 10 at the default precision).
    /// </summary>
    static int ColLength(SqlType t) => t.IsString || t.IsBinary ? (t.Length < 0 ? -1 : t.Name is "nchar" or "nvarchar" ? 2 * t.Length : t.Length)
        : t.Name switch { "bigint" or "float" or "datetime" or "money" => 8, "smallint" => 2, "tinyint" or "bit" => 1, "smalldatetime" or "real" => 4, "date" => 3, "uniqueidentifier" => 16, _ when t.IsDecimal => t.Precision <= 9 ? 5 : t.Precision <= 19 ? 9 : t.Precision <= 28 ? 13 : 17, _ => 4 };

    /// <summary>TOP (n) / TOP n after SELECT becomes LIMIT n at the end of that query; UPDATE/DELETE TOP is dropped.</summary>
    static List<Tok> TopToLimit(List<Tok> t)
    {
        var o = new List<Tok>(); var pending = new Stack<(int depth, List<Tok> n)>(); int depth = 0;
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            if (x.IsOp("(")) depth++;
            else if (x.IsOp(")")) { while (pending.Count > 0 && pending.Peek().depth == depth) { o.Add(W("LIMIT")); o.AddRange(pending.Pop().n); } depth--; }
            if (x.Is("TOP") && o.Count > 0 && (o[^1].Is("SELECT") || o[^1].Is("DISTINCT") || o[^1].Is("ALL") || o[^1].Is("UPDATE") || o[^1].Is("DELETE")))
            {
                List<Tok> n; if (t[i + 1].IsOp("(")) { int c = Sql.Close(t, i + 1); n = t.GetRange(i + 2, c - i - 2); i = c; } else { n = new() { t[i + 1] }; i++; }
                if (i + 1 < t.Count && t[i + 1].Is("PERCENT")) throw new SqlError(102, "Incorrect syntax near 'PERCENT' (not supported by the stand-in).");
                // For UPDATE and DELETE no limit is kept, so every matching row is changed instead
                // of at most n as in SQL Server.
                if (o[^1].Is("SELECT") || o[^1].Is("DISTINCT") || o[^1].Is("ALL")) pending.Push((depth, n));
                continue;
            }
            o.Add(x);
        }
        while (pending.Count > 0) { o.Add(W("LIMIT")); o.AddRange(pending.Pop().n); }
        return o;
    }

    void CollectTables(List<Tok> t)
    {
        for (int i = 0; i < t.Count - 1; i++)
        {
            if (!(t[i].Is("FROM") || t[i].Is("JOIN") || t[i].Is("INTO") || t[i].Is("UPDATE") || t[i].Is("TABLE") || t[i].Is("DELETE"))) continue;
            int j = i + 1;
            while (j < t.Count && t[j].IsIdent)
            {
                var tb = C.Find(t[j].T); string alias = null; j++;
                if (j < t.Count && t[j].Is("AS")) j++;
                if (j < t.Count && t[j].IsIdent && !(j + 1 < t.Count && t[j + 1].IsOp("("))) alias = t[j++].T;
                if (tb != null) tabs.Add((tb, alias));
                if (j < t.Count && t[j].IsOp(",") && t[i].Is("FROM")) j++; else break;
            }
        }
    }

    public Column FindCol(string qual, string name)
    {
        foreach (var (tb, alias) in tabs)
            if (qual == null || string.Equals(qual, alias, StringComparison.OrdinalIgnoreCase) || string.Equals(qual, tb.Name, StringComparison.OrdinalIgnoreCase))
                if (tb.Col(name) is Column c) return c;
        return null;
    }

    /// <summary>Column reference ending at k (name or qual.name, not a function call).</summary>
    Column ColEndingAt(List<Tok> t, int k)
    {
        if (k < 0 || !t[k].IsIdent) return null;
        string qual = k >= 2 && t[k - 1].IsOp(".") ? t[k - 2].T : null;
        return FindCol(qual, t[k].T);
    }
    Column ColStartingAt(List<Tok> t, int k)
    {
        if (k >= t.Count || !t[k].IsIdent) return null;
        if (k + 2 < t.Count && t[k + 1].IsOp(".")) return FindCol(t[k].T, t[k + 2].T);
        if (k + 1 < t.Count && t[k + 1].IsOp("(")) return null;
        return FindCol(null, t[k].T);
    }
    static bool IsCmp(Tok x) => x.K == TokenKind.Op && x.T is "=" or "<>" or "!=" or "<" or ">" or "<=" or ">=" or "!<" or "!>";
    static bool IsLit(Tok x) => x.K is TokenKind.Str or TokenKind.Num or TokenKind.Hex;

    /// <summary>Finds the column each literal is compared with or assigned to.</summary>
    Dictionary<int, Column> Contexts(List<Tok> t, Dictionary<int, Column> known)
    {
        var map = known; var inStack = new Stack<(int depth, Column c)>(); int depth = 0; Column between = null; int betweenLeft = 0;
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            if (x.IsOp("(")) { depth++; if (i >= 1 && t[i - 1].Is("IN")) { int k = i - 2; if (k >= 0 && t[k].Is("NOT")) k--; inStack.Push((depth, ColEndingAt(t, k))); } continue; }
            if (x.IsOp(")")) { if (inStack.Count > 0 && inStack.Peek().depth == depth) inStack.Pop(); depth--; continue; }
            if (x.Is("BETWEEN")) { between = ColEndingAt(t, i - 1); betweenLeft = 2; continue; }
            if (!IsLit(x) || map.ContainsKey(i)) continue;
            Column c = null;
            if (betweenLeft > 0 && between != null) { c = between; if (--betweenLeft == 0) between = null; }
            else if (i >= 2 && IsCmp(t[i - 1])) c = ColEndingAt(t, i - 2);
            if (c == null && i + 2 < t.Count && IsCmp(t[i + 1])) c = ColStartingAt(t, i + 2);
            if (c == null && inStack.Count > 0 && inStack.Peek().depth == depth && (t[i - 1].IsOp("(") || t[i - 1].IsOp(","))) c = inStack.Peek().c;
            if (c != null) map[i] = c;
        }
        return map;
    }

    object LitValue(Tok x) => x.K switch
    {
        TokenKind.Str => x.T,
        TokenKind.Hex => System.Convert.FromHexString(x.T.Length % 2 == 1 ? "0" + x.T : x.T),
        _ => long.TryParse(x.T, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l) ? l : double.Parse(x.T, NumberStyles.Float, CultureInfo.InvariantCulture)
    };

    /// <summary>Converts the literals found by Contexts and writes the SQLite text.</summary>
    string Emit(List<Tok> t, Dictionary<int, Column> ctx, HashSet<int> noCollate)
    {
        var o = new List<Tok>(t);
        foreach (var (i, c) in ctx)
        {
            var x = t[i];
            if (c.Type.IsString && x.K != TokenKind.Str) { if (x.K == TokenKind.Num) o[i] = new Tok(TokenKind.Str, x.T); continue; }
            if ((c.Type.IsBinary && x.K == TokenKind.Str) || x.K == TokenKind.Hex) continue;
            o[i] = Lit(Sql.Convert(LitValue(x), c.Type, S.DateFormat));
        }
        var sb = new StringBuilder();
        for (int i = 0; i < o.Count; i++)
        {
            var x = o[i];
            if (sb.Length > 0) sb.Append(' ');
            switch (x.K)
            {
                case TokenKind.Name: sb.Append(Sql.Q(x.T)); break;
                case TokenKind.Str:
                    sb.Append(Sql.Lit(x.T));
                    if (!ddl && !noCollate.Contains(i) && !(i + 1 < o.Count && o[i + 1].Is("COLLATE"))) sb.Append(" COLLATE TSQL");
                    break;
                case TokenKind.Hex: sb.Append("X'").Append(x.T.Length % 2 == 1 ? "0" + x.T : x.T).Append('\''); break;
                case TokenKind.SysVar: throw new SqlError(137, $"Must declare the scalar variable \"{x.T}\".");
                case TokenKind.Var: if (ddl) throw new SqlError(137, $"Must declare the scalar variable \"{x.T}\"."); sb.Append(x.T); break;
                case TokenKind.Op when x.T == "+":
                    bool str(int k) => k >= 0 && k < o.Count && (o[k].K == TokenKind.Str || (ColEndingAt(o, k) ?? ColStartingAt(o, k))?.Type.IsString == true);
                    sb.Append(str(i - 1) || str(i + 1) ? "||" : "+"); break;
                default: sb.Append(x.T); break;
            }
        }
        return sb.ToString();
    }

    /// <summary>Translates one SELECT/INSERT/UPDATE/DELETE statement.</summary>
    public Translation Dml(List<Tok> src)
    {
        tr = new Translation { Kind = src[0].Is("WITH") ? "SELECT" : src[0].U };
        var t = TopToLimit(Prepare(src, 0, src.Count));
        var known = new Dictionary<int, Column>(); var noCollate = new HashSet<int>();
        if (tr.Kind == "DELETE" && t.Count > 1 && !t[1].Is("FROM")) t.Insert(1, W("FROM"));
        if (tr.Kind == "INSERT" && t.Count > 1 && !t[1].Is("INTO")) t.Insert(1, W("INTO"));
        CollectTables(t);
        if (tr.Kind == "INSERT")
        {
            int n = 2; var target = C.Find(t[n].T) ?? throw new SqlError(208, $"Invalid object name '{t[n].T}'.");
            tr.Target = target; n++;
            List<Column> cols;
            if (n < t.Count && t[n].IsOp("("))
            {
                int c = Sql.Close(t, n);
                cols = t.Skip(n + 1).Take(c - n - 1).Where(x => !x.IsOp(",")).Select(x => target.Col(x.T) ?? throw new SqlError(207, $"Invalid column name '{x.T}'.")).ToList();
                n = c + 1;
            }
            else
            {
                cols = target.Cols.Where(x => !x.Identity).ToList();
                var list = new List<Tok> { O("(") };
                foreach (var col in cols) { if (list.Count > 1) list.Add(O(",")); list.Add(new Tok(TokenKind.Name, col.Name)); }
                list.Add(O(")")); if (!(n < t.Count && t[n].Is("DEFAULT"))) { t.InsertRange(n, list); n += list.Count; }
            }
            var idc = cols.FirstOrDefault(x => x.Identity);
            if (idc != null && !S.IdentityInsert.Contains(target.Name))
                throw new SqlError(544, $"Cannot insert explicit value for identity column in table '{target.Name}' when IDENTITY_INSERT is set to OFF.");
            if (n < t.Count && t[n].Is("VALUES"))
            {
                for (int p = n + 1; p < t.Count && t[p].IsOp("("); )
                {
                    int c = Sql.Close(t, p), k = 0, start = p + 1, d = 0;
                    for (int j = p + 1; j <= c; j++)
                    {
                        if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")") && j < c) d--;
                        if (d == 0 && (t[j].IsOp(",") || j == c))
                        {
                            if (j - start == 1 && IsLit(t[start]) && k < cols.Count) { known[start] = cols[k]; noCollate.Add(start); }
                            k++; start = j + 1;
                        }
                    }
                    if (k != cols.Count) throw new SqlError(k > cols.Count ? 110 : 109, k > cols.Count
                        ? "There are fewer columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement."
                        : "There are more columns in the INSERT statement than values specified in the VALUES clause. The number of values in the VALUES clause must match the number of columns specified in the INSERT statement.");
                    p = c + 1; if (p < t.Count && t[p].IsOp(",")) p++;
                }
            }
        }
        if (tr.Kind == "UPDATE") tr.Target = C.Find(t[1].T);
        if (tr.Kind == "SELECT" && t[0].Is("SELECT")) SelectHints(t);
        tr.Sql = Emit(t, Contexts(t, known), noCollate);
        return tr;
    }

    void SelectHints(List<Tok> t)
    {
        int i = 1; while (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
        var items = new List<List<Tok>>(); var cur = new List<Tok>(); int d = 0;
        for (; i < t.Count; i++)
        {
            var x = t[i];
            if (d == 0 && (x.Is("FROM") || x.Is("INTO") || x.Is("WHERE") || x.Is("ORDER") || x.Is("GROUP") || x.Is("UNION") || x.Is("LIMIT") || x.Is("HAVING") || x.Is("EXCEPT"))) break;
            if (x.IsOp("(")) d++; else if (x.IsOp(")")) d--;
            if (d == 0 && x.IsOp(",")) { items.Add(cur); cur = new(); continue; }
            cur.Add(x);
        }
        items.Add(cur);
        if (items.Any(it => it.Count == 0 || it[^1].IsOp("*"))) return;
        tr.Hints = new(); tr.Named = new();
        foreach (var it0 in items)
        {
            var it = it0; bool named = false;
            if (it.Count >= 3 && it[^2].Is("AS")) { it = it.Take(it.Count - 2).ToList(); named = true; }
            else if (it.Count >= 2 && it[^1].IsIdent && !it[^2].IsOp(".") && (it[^2].IsOp(")") || it[^2].IsIdent || IsLit(it[^2]))) { it = it.Take(it.Count - 1).ToList(); named = true; }
            else if (it.Count >= 3 && it[0].IsIdent && it[1].IsOp("=")) { it = it.Skip(2).ToList(); named = true; }
            tr.Named.Add(named || (it.Count == 1 && it[0].IsIdent) || (it.Count == 3 && it[1].IsOp(".")));
            tr.Hints.Add(ItemType(it));
        }
    }

    SqlType ItemType(List<Tok> it)
    {
        if (it.Count < 3 || it[0].K != TokenKind.Word || !it[1].IsOp("(") || Sql.Close(it, 1) != it.Count - 1) return null;
        var inner = it.GetRange(2, it.Count - 3);
        Column col = inner.Count == 1 ? ColStartingAt(inner, 0) : inner.Count == 3 && inner[1].IsOp(".") ? ColStartingAt(inner, 0) : null;
        switch (it[0].U)
        {
            case "TSQL_CONV":
                var parts = inner[^3].T.Split('(', ',', ')').Where(p => p.Length > 0).ToList();
                return SqlType.Parse(parts[0], parts.Skip(1).ToList());
            case "GETDATE": case "GETUTCDATE": case "SYSDATETIME": return new SqlType("datetime");
            case "COUNT": case "TSQL_LEN": case "LENGTH": return new SqlType("int");
            case "COUNT_BIG": return new SqlType("bigint");
            case "SUM": return col == null ? null : col.Type.IsDecimal ? new SqlType("decimal", 0, 38, col.Type.Scale) : col.Type.IsInt && col.Type.Name != "bigint" ? new SqlType("int") : col.Type;
            case "MIN": case "MAX": case "AVG": case "IFNULL": case "COALESCE": case "LOWER": case "UPPER": case "LTRIM": case "RTRIM":
                if (col == null && inner.Count > 0 && (it[0].U is "IFNULL" or "COALESCE")) col = ColStartingAt(inner, 0);
                return col?.Type;
        }
        return null;
    }

    /// <summary>Translates a DEFAULT or CHECK expression of a table (no collation, no variables).</summary>
    public string Expr(List<Tok> src, Table table, SqlType target)
    {
        tabs.Add((table, null));
        var t = Prepare(src, 0, src.Count); var known = new Dictionary<int, Column>();
        int a = 0, b = t.Count - 1;
        while (a < b && t[a].IsOp("(") && Sql.Close(t, a) == b) { a++; b--; }
        if (target != null && a == b && IsLit(t[a])) known[a] = new Column { Name = "", Type = target };
        return Emit(t, Contexts(t, known), new());
    }
}
