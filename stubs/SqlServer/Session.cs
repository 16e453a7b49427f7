// Stand-in SQL Server for this program's tests and runs: not Microsoft SQL Server.
// This file: one client connection. PRELOGIN (+TLS), LOGIN7, SQL batches, RPC sp_executesql,
// transaction manager requests and attention; each statement runs on this session's own SQLite
// connection to the database file. Statements: SELECT/INSERT/UPDATE/DELETE, SET options, USE,
// BEGIN/COMMIT/ROLLBACK/SAVE TRAN, CREATE/DROP DATABASE, BACKUP/RESTORE DATABASE (file copies via
// SQLite's backup API), the DDL in Catalog.cs, TRUNCATE, PRINT, EXEC sp_rename. Logins, users,
// roles, GRANT and the other EXEC sp_* calls the program sends are accepted and do nothing:
// the stand-in checks no passwords and no rights. An attention (cancel) is answered when the
// running statement has finished: SQLite statements are not interrupted.
using System.Text;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn;

sealed class Session
{
    static int nextSpid = 50; static long nextTran;
    readonly TdsIo io;
    public readonly int Spid = Interlocked.Increment(ref nextSpid);
    public string User = "", App = "", Database, Language = "Deutsch", DateFormat = "dmy";
    string loginDatabase;
    public bool NoCount, FmtOnly, NoBrowse, XactAbort;
    public object Identity, ScopeIdentity;
    public long RowCount; public int TranCount;
    public readonly HashSet<string> IdentityInsert = new(StringComparer.OrdinalIgnoreCase);
    readonly HashSet<string> savepoints = new(StringComparer.OrdinalIgnoreCase);
    long tranId;
    SqliteConnection conn; sqlite3 db;
    Dictionary<string, object> pars;

    public Session(Stream s) { io = new TdsIo(s); }
    public Catalog Cat => Store.Get(Database, () => Catalog.FromJson(ScalarText("SELECT def FROM __catalog WHERE id = 1")));
    static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public void Run()
    {
        try
        {
            var m = io.Read();
            if (m == null || m.Value.Type != 0x12) return;
            bool enc = Prelogin(m.Value.Data);
            if (enc) io.StartTls(Server.Cert);
            m = io.Read();
            if (m == null || m.Value.Type != 0x10 || !Login(m.Value.Data)) return;
            while ((m = io.Read()) != null)
            {
                var (type, status, data) = m.Value; var w = new TdsWriter();
                if ((status & 0x18) != 0) Reset(w, (status & 0x10) != 0);
                switch (type)
                {
                    case 0x01:
                        {
                            var r = new TdsReader(data); r.SkipAllHeaders(); pars = null;
                            Batch(Encoding.Unicode.GetString(data, r.P, data.Length - r.P), w, false);
                            if (w.LastDone < 0) w.Done(0xFD, 0, 0, 0);
                            w.EndDone(); break;
                        }
                    case 0x03: Rpc(data, w); break;
                    case 0x0E: Tm(data, w); break;
                    case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                    default: return;
                }
                io.Write(0x04, w.ToArray());
            }
        }
        catch (Exception e) { Console.Error.WriteLine($"spid {Spid}: connection closed: {(e is IOException ? e.Message : e.ToString())}"); }
        finally { conn?.Dispose(); }
    }

    bool Prelogin(byte[] d)
    {
        byte enc = 2;
        for (int i = 0; i < d.Length && d[i] != 0xFF; i += 5)
            if (d[i] == 1) enc = d[(d[i + 1] << 8) | d[i + 2]];
        bool on = enc is 1 or 3;
        var opts = new (byte tok, byte[] val)[] { (0, new byte[] { 16, 0, 0x10, 0, 0, 0 }), (1, new[] { on ? (byte)1 : (byte)2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        var w = new TdsWriter(); int off = opts.Length * 5 + 1;
        foreach (var (tok, val) in opts) { w.B(tok); w.B((byte)(off >> 8)); w.B((byte)off); w.B(0); w.B((byte)val.Length); off += val.Length; }
        w.B(0xFF); foreach (var o in opts) w.Bytes(o.val);
        io.Write(0x04, w.ToArray());
        return on;
    }

    bool Login(byte[] d)
    {
        var r = new TdsReader(d); var w = new TdsWriter();
        int packetSize = BitConverter.ToInt32(d, 8);
        User = r.At(40); App = r.At(48);
        string name = r.At(68); if (name.Length == 0) name = "master";
        if (Store.FileOf(name) == null)
        {
            w.Message(false, 4060, 11, $"Cannot open database \"{name}\" requested by the login. The login failed.");
            w.Message(false, 18456, 14, $"Login failed for user '{User}'.");
            w.Done(0xFD, 2, 0, 0); io.Write(0x04, w.ToArray()); return false;
        }
        Open(name); loginDatabase = Database;
        w.EnvChange(1, Database, "master");
        w.EnvChangeBin(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, Array.Empty<byte>());
        w.EnvChange(2, Language, "");
        w.LoginAck();
        if (packetSize is >= 512 and <= 32767) w.EnvChange(4, packetSize.ToString(), "4096"); else packetSize = 4096;
        w.Done(0xFD, 0, 0, 0);
        io.Write(0x04, w.ToArray()); io.PacketSize = packetSize;
        return true;
    }

    void Reset(TdsWriter w, bool keepTran)
    {
        if (!keepTran && TranCount > 0) { try { Exec("ROLLBACK"); } catch (SqlError) { } TranCount = 0; savepoints.Clear(); Store.Invalidate(Database); }
        Language = "Deutsch"; DateFormat = "dmy"; NoCount = FmtOnly = NoBrowse = XactAbort = false; IdentityInsert.Clear();
        if (!Eq(Database, loginDatabase) && Store.FileOf(loginDatabase) != null) { string old = Database; Open(loginDatabase); w.EnvChange(1, Database, old); }
    }

    // ---- SQLite -------------------------------------------------------------------------------

    void Open(string name)
    {
        var file = Store.FileOf(name) ?? throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        conn?.Dispose();
        conn = Store.Connect(file);
        conn.CreateFunction<object, string, object, object>("tsql_conv", (v, t, st) => Guard(() =>
        {
            var parts = t.Split('(', ',', ')').Where(p => p.Length > 0).ToList();
            return Sql.Convert(v, SqlType.Parse(parts[0], parts.Skip(1).ToList()), DateFormat, st == null ? -1 : System.Convert.ToInt32(st));
        }), true);
        db = conn.Handle;
        Database = Path.GetFileNameWithoutExtension(file);
    }

    /// <summary>A SqlError thrown inside a SQLite function travels as "#number#message".</summary>
    static object Guard(Func<object> f) { try { return f(); } catch (SqlError e) { throw new InvalidOperationException($"#{e.Number}#{e.Message}"); } }

    public void Exec(string sql)
    {
        if (raw.sqlite3_exec(db, sql, null, null, out string err) != 0) throw MapError(null, err);
    }
    object Scalar(string sql)
    {
        if (raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt st, out _) != 0) throw MapError(null, null);
        using (st) return raw.sqlite3_step(st) == raw.SQLITE_ROW ? ReadRow(st, 1)[0] : null;
    }
    public long ScalarLong(string sql) => Scalar(sql) is long l ? l : 0;
    string ScalarText(string sql) => Scalar(sql) as string;
    public void SaveCatalog() => Exec("INSERT OR REPLACE INTO __catalog(id, def) VALUES (1, " + Sql.Lit(Cat.ToJson()) + ")");
    public void ReloadCatalog() => Store.Invalidate(Database);
    public object IdentCurrent(Table t) => ScalarLong("SELECT count(*) FROM sqlite_master WHERE name='sqlite_sequence'") > 0 ? Scalar("SELECT seq FROM sqlite_sequence WHERE name = " + Sql.Lit(t.Name)) : null;

    static object[] ReadRow(sqlite3_stmt st, int n)
    {
        var r = new object[n];
        for (int i = 0; i < n; i++)
            r[i] = raw.sqlite3_column_type(st, i) switch
            {
                raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, i),
                raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, i),
                raw.SQLITE_TEXT => raw.sqlite3_column_text(st, i).utf8_to_string(),
                raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, i).ToArray(),
                _ => null
            };
        return r;
    }

    void Bind(sqlite3_stmt st)
    {
        for (int i = 1; i <= raw.sqlite3_bind_parameter_count(st); i++)
        {
            string n = raw.sqlite3_bind_parameter_name(st, i).utf8_to_string();
            if (pars == null || !pars.TryGetValue(n, out var v)) throw new SqlError(137, $"Must declare the scalar variable \"{n}\".");
            switch (v)
            {
                case null: raw.sqlite3_bind_null(st, i); break;
                case long l: raw.sqlite3_bind_int64(st, i, l); break;
                case double d: raw.sqlite3_bind_double(st, i, d); break;
                case byte[] b: raw.sqlite3_bind_blob(st, i, b); break;
                default: raw.sqlite3_bind_text(st, i, v.ToString()); break;
            }
        }
    }

    /// <summary>The SQLite error of the last call as a SQL Server error.</summary>
    SqlError MapError(Translation tr, string msg)
    {
        msg ??= raw.sqlite3_errmsg(db).utf8_to_string();
        int ext = raw.sqlite3_extended_errcode(db);
        string verb = tr?.Kind ?? "ALTER TABLE", tname = tr?.Target?.Name;
        var m = System.Text.RegularExpressions.Regex.Match(msg, @"#(\d+)#(.*)$");
        if (m.Success) return new SqlError(int.Parse(m.Groups[1].Value), m.Groups[2].Value);
        string After(string p) => msg.StartsWith(p) ? msg[p.Length..].Trim() : null;
        switch (ext)
        {
            case 787: return FkError(tr);
            case 1555: case 2067:
                {
                    var cols = (After("UNIQUE constraint failed:") ?? "").Split(',').Select(x => x.Trim().Split('.')).Where(x => x.Length == 2).ToList();
                    var tb = cols.Count > 0 ? Cat.Find(cols[0][0]) : null; var names = cols.Select(x => x[1]).ToList();
                    bool Same(List<string> a) => a.Count == names.Count && a.All(x => names.Any(y => Eq(x, y)));
                    var k = tb?.Cons.FirstOrDefault(x => (x.Kind is "PK" or "UQ") && Same(x.Cols));
                    if (k == null && tb?.Indexes.FirstOrDefault(x => x.Unique && Same(x.Cols)) is Index ix)
                        return new SqlError(2601, $"Cannot insert duplicate key row in object 'dbo.{tb.Name}' with unique index '{ix.Name}'.", false, 14);
                    return new SqlError(2627, $"Violation of {(k?.Kind == "UQ" ? "UNIQUE KEY" : "PRIMARY KEY")} constraint '{k?.Name ?? tb?.Pk?.Name}'. Cannot insert duplicate key in object 'dbo.{tb?.Name}'.", false, 14);
                }
            case 1299:
                {
                    var p = (After("NOT NULL constraint failed:") ?? ".").Split('.');
                    return new SqlError(515, $"Cannot insert the value NULL into column '{p[^1]}', table '{Database}.dbo.{p[0]}'; column does not allow nulls. {(verb == "UPDATE" ? "UPDATE" : "INSERT")} fails.", false);
                }
            case 275: return new SqlError(547, $"The {verb} statement conflicted with the CHECK constraint \"{After("CHECK constraint failed:")}\". The conflict occurred in database \"{Database}\", table \"dbo.{tname}\".", false);
            case 5: case 6: case 261: case 517: return new SqlError(1222, "Lock request time out period exceeded.");
        }
        if (After("no such table:") is string t1) return new SqlError(208, $"Invalid object name '{t1.Split('.').Last()}'.");
        if (After("no such column:") is string c1) return new SqlError(207, $"Invalid column name '{c1.Split('.').Last()}'.");
        if (After("ambiguous column name:") is string a1) return new SqlError(209, $"Ambiguous column name '{a1}'.");
        if (After("no such function:") is string f1) return new SqlError(195, $"'{f1}' is not a recognized built-in function name.");
        if (msg.Contains("syntax error")) { var n = System.Text.RegularExpressions.Regex.Match(msg, "near \"(.*)\""); return new SqlError(102, $"Incorrect syntax near '{(n.Success ? n.Groups[1].Value : "")}'."); }
        return new SqlError(50000, "SQLite: " + msg);
    }

    /// <summary>Finds the violated foreign key by running the statement again with deferred checks.</summary>
    SqlError FkError(Translation tr)
    {
        string fk = null, table = null, col = null; bool reference = false;
        try
        {
            Exec("SAVEPOINT fkdiag; PRAGMA defer_foreign_keys=ON");
            try
            {
                if (tr != null && raw.sqlite3_prepare_v2(db, tr.Sql, out sqlite3_stmt st, out _) == 0)
                    using (st) { Bind(st); while (raw.sqlite3_step(st) == raw.SQLITE_ROW) { } }
                if (raw.sqlite3_prepare_v2(db, "SELECT \"table\", parent, fkid FROM pragma_foreign_key_check ORDER BY \"table\" <> " + Sql.Lit(tr?.Target?.Name ?? "") + " LIMIT 1", out sqlite3_stmt c, out _) == 0)
                    using (c)
                        if (raw.sqlite3_step(c) == raw.SQLITE_ROW)
                        {
                            var row = ReadRow(c, 3); string child = (string)row[0], parent = (string)row[1];
                            var from = Scalar($"SELECT group_concat(\"from\") FROM pragma_foreign_key_list({Sql.Lit(child)}) WHERE id = {row[2]}") as string ?? "";
                            var k = Cat.Find(child)?.Cons.FirstOrDefault(x => x.Kind == "FK" && Eq(x.RefTable, parent) && string.Join(",", x.Cols).Equals(from, StringComparison.OrdinalIgnoreCase));
                            reference = tr?.Kind == "DELETE" || (tr?.Target != null && !Eq(tr.Target.Name, child));
                            fk = k?.Name; table = reference ? child : parent; col = reference ? from : k?.RefCols.FirstOrDefault();
                        }
            }
            finally { Exec("ROLLBACK TO fkdiag; RELEASE fkdiag; PRAGMA defer_foreign_keys=OFF"); }
        }
        catch (SqlError) { }
        return new SqlError(547, $"The {tr?.Kind ?? "ALTER TABLE"} statement conflicted with the {(reference ? "REFERENCE" : "FOREIGN KEY")} constraint \"{fk}\". The conflict occurred in database \"{Database}\", table \"dbo.{table}\", column '{col}'.", false);
    }

    // ---- requests -----------------------------------------------------------------------------

    static void Done(TdsWriter w, byte tok, int status, int cmd, long count) => w.Done(tok, status | 1, cmd, count);

    bool Batch(string text, TdsWriter w, bool rpc)
    {
        byte tok = rpc ? (byte)0xFF : (byte)0xFD; bool err = false;
        List<List<List<Tok>>> batches;
        try { batches = Sql.Split(Sql.Lex(text)); }
        catch (SqlError e) { w.Message(false, e.Number, e.Class, e.Message); Done(w, tok, 2, 0, 0); return true; }
        foreach (var b in batches)
        {
            ScopeIdentity = null;
            foreach (var st in b)
            {
                try
                {
                    try { Statement(st, w, tok); }
                    catch (ArgumentOutOfRangeException) { throw new SqlError(102, $"Incorrect syntax near '{st[^1].T}'."); }
                    catch (Exception e) when (e is not SqlError) { Console.Error.WriteLine(e); throw new SqlError(50000, "Stand-in SQL Server internal error: " + e.Message); }
                }
                catch (SqlError e)
                {
                    err = true; w.Message(false, e.Number, e.Class, e.Message); Done(w, tok, 2, 0, 0);
                    if (XactAbort && TranCount > 0) { Rollback(w, null); break; }
                    if (e.AbortBatch) break;
                }
            }
        }
        return err;
    }

    void Rpc(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data); r.SkipAllHeaders();
        while (r.More)
        {
            int nl = r.U16(); string proc = nl == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Ucs(nl);
            r.U16();
            var ps = new List<(string Name, object Value)>();
            try
            {
                while (r.More && data[r.P] != 0xFF && data[r.P] != 0x80) { string n = r.BVar(); r.B(); ps.Add((n, r.Param(out _))); }
                // Only sp_executesql runs as a remote procedure call. Any other procedure sent
                // over RPC fails with error 2812, including by-id procedures other than id 10 and
                // sp_prepare. SQL Server runs those as usual.
                if (!Eq(proc, "sp_executesql")) throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
                pars = new(StringComparer.OrdinalIgnoreCase);
                foreach (var p in ps.Skip(2)) pars[p.Name.StartsWith('@') ? p.Name : "@" + p.Name] = p.Value;
                bool err = Batch(ps.Count > 0 ? ps[0].Value as string ?? "" : "", w, true);
                w.ReturnStatus(0); w.Done(0xFE, err ? 2 : 0, 0xE0, 0);
            }
            catch (SqlError e) { w.Message(false, e.Number, e.Class, e.Message); w.Done(0xFE, 2, 0xE0, 0); return; }
            if (r.More) r.B();
        }
    }

    void Tm(byte[] data, TdsWriter w)
    {
        var r = new TdsReader(data); r.SkipAllHeaders();
        try
        {
            switch (r.U16())
            {
                case 5: r.B(); r.BVar(); Begin(w); break;
                case 7: { r.BVar(); bool again = (r.B() & 1) != 0; while (TranCount > 1) TranCount--; Commit(w); if (again) Begin(w); break; }
                case 8: { string name = r.BVar(); bool again = (r.B() & 1) != 0; Rollback(w, name.Length > 0 ? name : null); if (again) Begin(w); break; }
                case 9: Save(r.BVar()); break;
                default: throw new SqlError(8509, "Distributed transactions are not supported by the stand-in.");
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (SqlError e) { w.Message(false, e.Number, e.Class, e.Message); w.Done(0xFD, 2, 0, 0); }
    }

    byte[] Descriptor() => BitConverter.GetBytes(tranId);
    void Begin(TdsWriter w)
    {
        if (TranCount++ == 0) { Exec("BEGIN IMMEDIATE"); tranId = Interlocked.Increment(ref nextTran); w.EnvChangeBin(8, Descriptor(), Array.Empty<byte>()); }
    }
    void Commit(TdsWriter w)
    {
        if (TranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--TranCount == 0) { Exec("COMMIT"); savepoints.Clear(); w.EnvChangeBin(9, Array.Empty<byte>(), Descriptor()); }
    }
    void Rollback(TdsWriter w, string savepoint)
    {
        // A ROLLBACK that names something other than a known savepoint rolls back the whole
        // transaction here. SQL Server accepts only the outermost transaction's name for that and
        // raises error 6401 for any other unknown name.
        if (savepoint != null && savepoints.Contains(savepoint)) { Exec($"ROLLBACK TO {Sql.Q(savepoint)}"); Store.Invalidate(Database); return; }
        if (TranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (raw.sqlite3_get_autocommit(db) == 0) Exec("ROLLBACK");
        TranCount = 0; savepoints.Clear(); Store.Invalidate(Database);
        w.EnvChangeBin(10, Array.Empty<byte>(), Descriptor());
    }
    void Save(string name)
    {
        if (TranCount == 0) throw new SqlError(628, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
        Exec($"SAVEPOINT {Sql.Q(name)}"); savepoints.Add(name);
    }

    // ---- statements ---------------------------------------------------------------------------

    void Statement(List<Tok> t, TdsWriter w, byte tok)
    {
        string k = t[0].U, k1 = t.Count > 1 ? t[1].U : "";
        switch (k)
        {
            case "SELECT": case "WITH": case "INSERT": case "UPDATE": case "DELETE":
                RunDml(new Translator(this, Cat).Dml(t), w, tok); return;
            case "SET": SetOption(t, w); break;
            case "USE":
                {
                    if (TranCount > 0) throw new SqlError(226, "USE inside a transaction is not supported by the stand-in.");
                    string old = Database; Open(t[1].T);
                    w.EnvChange(1, Database, old); w.Message(true, 5701, 0, $"Changed database context to '{Database}'.");
                    break;
                }
            case "BEGIN":
                if (k1 is "TRAN" or "TRANSACTION" or "DISTRIBUTED" || t.Count == 1) { Begin(w); break; }
                throw new SqlError(102, $"Incorrect syntax near '{t[1].T}' (BEGIN...END blocks are not supported by the stand-in).");
            case "COMMIT": Commit(w); break;
            case "ROLLBACK": Rollback(w, t.Count > 2 && (k1 is "TRAN" or "TRANSACTION") ? t[2].T : null); break;
            case "SAVE": Save(t[^1].T); break;
            case "CREATE": case "ALTER": case "DROP":
                if (k1 == "DATABASE") { DatabaseDdl(k, t, w); break; }
                if (k1 is "LOGIN" or "USER" or "ROLE" or "SCHEMA" or "STATISTICS" or "AUTHORIZATION" or "CREDENTIAL") break;
                lock (Cat)
                {
                    var ddl = new Ddl(this);
                    if (k == "CREATE" && k1 == "TABLE") ddl.CreateTable(t);
                    else if (k == "CREATE" && k1 is "UNIQUE" or "CLUSTERED" or "NONCLUSTERED" or "INDEX") ddl.CreateIndex(t);
                    else if (k1 is "VIEW" or "FUNCTION" or "PROCEDURE" or "PROC" or "TRIGGER" && k != "DROP") { if (k == "ALTER" && k1 == "VIEW") Exec("DROP VIEW IF EXISTS " + Sql.Q(t[2].T)); ddl.CreateModule(t); }
                    else if (k == "ALTER" && k1 == "TABLE") ddl.AlterTable(t);
                    else if (k == "DROP") ddl.Drop(t);
                    else throw new SqlError(102, $"Incorrect syntax near '{t[1].T}'.");
                }
                break;
            case "TRUNCATE":
                {
                    var tb = Cat.Find(t[^1].T) ?? throw new SqlError(4701, $"Cannot find the object \"{t[^1].T}\" because it does not exist or you do not have permissions.");
                    if (Cat.TableList.Any(x => x != tb && x.Cons.Any(c => c.Kind == "FK" && Eq(c.RefTable, tb.Name))))
                        throw new SqlError(4712, $"Cannot truncate table '{tb.Name}' because it is being referenced by a FOREIGN KEY constraint.");
                    Exec("DELETE FROM " + Sql.Q(tb.Name));
                    if (ScalarLong("SELECT count(*) FROM sqlite_master WHERE name='sqlite_sequence'") > 0) Exec("DELETE FROM sqlite_sequence WHERE name = " + Sql.Lit(tb.Name));
                    break;
                }
            case "EXEC": case "EXECUTE": ExecProc(t); break;
            // DBCC and CHECKPOINT are accepted and do nothing here. SQL Server actually runs the
            // command, so a DBCC that returns rows or messages there returns only a DONE here.
            case "GRANT": case "DENY": case "REVOKE": case "DBCC": case "CHECKPOINT": break;
            // PRINT sends the statement's remaining tokens joined by single spaces as the message.
            // It does not evaluate them as an expression the way SQL Server does, so variables,
            // concatenations and function calls are not computed.
            case "PRINT": w.Message(true, 0, 0, string.Join(" ", t.Skip(1).Select(x => x.T))); break;
            case "BACKUP": case "RESTORE": BackupRestore(t, w); break;
            default: throw new SqlError(102, $"Incorrect syntax near '{t[0].T}' (not supported by the stand-in).");
        }
        Done(w, tok, 0, 0, 0);
    }

    void SetOption(List<Tok> t, TdsWriter w)
    {
        if (t[1].K == TokenKind.Var) throw new SqlError(137, $"Must declare the scalar variable \"{t[1].T}\".");
        bool on = t[^1].Is("ON");
        // SET options not listed below are accepted without error and have no effect. Examples are
        // ANSI_NULLS, QUOTED_IDENTIFIER, LOCK_TIMEOUT and TRANSACTION ISOLATION LEVEL. SQL Server
        // applies each of them to the session.
        switch (t[1].U)
        {
            case "LANGUAGE":
                // Any non-empty language name is accepted and gets dmy, except us_english and
                // English, which get mdy. SQL Server rejects unknown language names and uses each
                // language's own date format, for example ymd for Japanese.
                Language = t[2].T; DateFormat = Eq(Language, "us_english") || Eq(Language, "English") ? "mdy" : Eq(Language, "British") || Language.Length > 0 ? "dmy" : DateFormat;
                w.EnvChange(2, Language, ""); w.Message(true, 5703, 0, $"Changed language setting to {Language}."); break;
            case "DATEFORMAT": DateFormat = t[2].T.ToLowerInvariant(); break;
            case "NOCOUNT": NoCount = on; break;
            case "FMTONLY": FmtOnly = on; break;
            case "NO_BROWSETABLE": NoBrowse = on; break;
            case "XACT_ABORT": XactAbort = on; break;
            case "IDENTITY_INSERT":
                {
                    var tb = Cat.Find(t[^2].T) ?? throw new SqlError(1088, $"Cannot find the object \"{t[^2].T}\" because it does not exist or you do not have permissions.");
                    if (!tb.Cols.Any(c => c.Identity)) throw new SqlError(8106, $"Table '{tb.Name}' does not have the identity property. Cannot perform SET operation.");
                    // Turning IDENTITY_INSERT on for one table silently turns it off for any other
                    // table of this session. SQL Server instead rejects the SET with error 8107
                    // while another table of the session still has it on.
                    if (on) { IdentityInsert.Clear(); IdentityInsert.Add(tb.Name); } else IdentityInsert.Remove(tb.Name);
                    break;
                }
        }
    }

    void DatabaseDdl(string verb, List<Tok> t, TdsWriter w)
    {
        int i = 2; bool ifExists = t.Count > 3 && t[2].Is("IF") && t[3].Is("EXISTS"); if (ifExists) i = 4;
        string name = t[i].T;
        if (verb == "CREATE")
        {
            if (Store.FileOf(name) != null) throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Length == 0) throw new SqlError(102, $"Incorrect syntax near '{name}'.");
            Store.Create(name);
        }
        else if (verb == "ALTER") { if (!t[i].Is("CURRENT") && Store.FileOf(name) == null) throw new SqlError(5011, $"User does not have permission to alter database '{name}', the database does not exist, or the database is not in a state that allows access checks."); }
        else
            for (; i < t.Count; i += 2)
            {
                var file = Store.FileOf(t[i].T);
                if (file == null) { if (ifExists) continue; throw new SqlError(3701, $"Cannot drop the database '{t[i].T}', because it does not exist or you do not have permission."); }
                // Only the database this session is using blocks a drop. Files that other sessions
                // still have open are deleted anyway. SQL Server reports error 3702 while any
                // session is using the database.
                if (Eq(t[i].T, Database)) throw new SqlError(3702, $"Cannot drop database \"{t[i].T}\" because it is currently in use.");
                foreach (var f in new[] { file, file + "-wal", file + "-shm" }) File.Delete(f);
                Store.Invalidate(t[i].T);
            }
    }

    void BackupRestore(List<Tok> t, TdsWriter w)
    {
        bool backup = t[0].Is("BACKUP");
        if (!t[1].Is("DATABASE")) throw new SqlError(102, $"Incorrect syntax near '{t[1].T}' (only BACKUP/RESTORE DATABASE is supported by the stand-in).");
        // database name and path may also be parameters (@db, @pfad) of sp_executesql
        string Wert(Tok x) => x.K != TokenKind.Var ? x.T : pars != null && pars.TryGetValue(x.T, out var v) && v != null ? v.ToString()
            : throw new SqlError(137, $"Must declare the scalar variable \"{x.T}\".");
        string name = Wert(t[2]); int d = t.FindIndex(x => x.Is("DISK"));
        if (d < 0 || d + 2 >= t.Count || t[d + 2].K is not (TokenKind.Str or TokenKind.Var)) throw new SqlError(102, "Incorrect syntax near 'DISK'.");
        string path = Wert(t[d + 2]), file = Server.MapPath(path);
        if (backup)
        {
            var src = Store.FileOf(name) ?? throw new SqlError(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (File.Exists(file)) File.Delete(file);
            using var to = new SqliteConnection($"Data Source={file};Pooling=False"); to.Open();
            if (Eq(name, Database)) conn.BackupDatabase(to); else { using var from = Store.Connect(src); from.BackupDatabase(to); }
        }
        else
        {
            if (!File.Exists(file)) throw new SqlError(3201, $"Cannot open backup device '{path}'. Operating system error 2(The system cannot find the file specified.).");
            var target = Store.FileOf(name) ?? Store.Create(name);
            using (var from = new SqliteConnection($"Data Source={file};Pooling=False;Mode=ReadOnly"))
            {
                from.Open();
                if (Eq(name, Database)) from.BackupDatabase(conn); else { using var to = Store.Connect(target); from.BackupDatabase(to); }
            }
            Store.Invalidate(name);
        }
        w.Message(true, 3014, 0, $"{(backup ? "BACKUP" : "RESTORE")} DATABASE successfully processed.");
    }

    void ExecProc(List<Tok> t)
    {
        int i = 1; while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
        string proc = t[i].T;
        var args = new List<string>();
        for (int j = i + 1; j < t.Count; j++)
        {
            if (t[j].K == TokenKind.Var && j + 1 < t.Count && t[j + 1].IsOp("=")) { j++; continue; }
            if (!t[j].IsOp(",")) args.Add(t[j].T);
        }
        switch (proc.ToLowerInvariant())
        {
            case "sp_rename": lock (Cat) new Ddl(this).Rename(args[0], args[1]); break;
            case "sp_addrolemember": case "sp_droprolemember": case "sp_fulltext_database": case "sp_addlogin": case "sp_grantdbaccess":
            case "sp_changedbowner": case "sp_configure": case "sp_dboption": case "sp_addsrvrolemember": case "sp_defaultdb": case "sp_password":
            case "sp_change_users_login": case "sp_adduser": case "sp_droplogin": case "sp_dropuser": break;
            default: throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
        }
    }

    void RunDml(Translation tr, TdsWriter w, byte tok)
    {
        if (tr.SysTables.Count > 0) RefreshSys(tr.SysTables);
        bool select = tr.Kind == "SELECT";
        if (FmtOnly && !select) { Done(w, tok, 0, 0, 0); return; }
        if (FmtOnly) Exec("PRAGMA schema_version");
        if (raw.sqlite3_prepare_v2(db, tr.Sql, out sqlite3_stmt st, out _) != 0) throw MapError(tr, null);
        using (st)
        {
            Bind(st);
            int rc;
            if (!select)
            {
                while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW) { }
                if (rc != raw.SQLITE_DONE) throw MapError(tr, null);
                long n = RowCount = raw.sqlite3_changes(db);
                if (tr.Kind == "INSERT" && n > 0 && tr.Target.Cols.Any(c => c.Identity)) ScopeIdentity = Identity = raw.sqlite3_last_insert_rowid(db);
                Done(w, tok, NoCount ? 0 : 0x10, tr.Kind switch { "INSERT" => 0xC3, "DELETE" => 0xC4, _ => 0xC5 }, n);
                return;
            }
            // stepping first lets SQLite re-prepare after another session changed the schema
            rc = FmtOnly ? raw.SQLITE_DONE : raw.sqlite3_step(st);
            int cn = raw.sqlite3_column_count(st);
            var rows = new List<object[]>();
            for (; rc == raw.SQLITE_ROW; rc = raw.sqlite3_step(st)) rows.Add(ReadRow(st, cn));
            if (rc != raw.SQLITE_DONE) throw MapError(tr, null);
            var cols = new List<OutCol>(); var tables = new List<string>();
            for (int i = 0; i < cn; i++)
            {
                var oc = new OutCol { Name = raw.sqlite3_column_name(st, i).utf8_to_string() ?? "" };
                var tb = Cat.Find(raw.sqlite3_column_table_name(st, i).utf8_to_string() ?? "");
                var col = tb?.Col(raw.sqlite3_column_origin_name(st, i).utf8_to_string() ?? "");
                SqlType hint = tr.Hints != null && tr.Hints.Count == cn ? tr.Hints[i] : null;
                if (col != null && hint == null)
                {
                    oc.Type = col.Type; oc.Nullable = col.Nullable || rows.Any(r => r[i] == null); oc.Identity = col.Identity; oc.Updatable = !col.Identity;
                    oc.BaseName = col.Name; oc.Key = tb.Pk?.Cols.Any(c => Eq(c, col.Name)) == true;
                    if (!tables.Contains(tb.Name)) tables.Add(tb.Name);
                    oc.Table = tables.IndexOf(tb.Name) + 1;
                }
                else
                {
                    // A result column that is not traced back to a table column, and has no hint,
                    // gets its type inferred from the values returned. The same query can
                    // therefore report int, bigint or nvarchar depending on the rows. SQL Server
                    // derives the type from the expression regardless of the data.
                    oc.Type = hint ?? Infer(rows, i, raw.sqlite3_column_decltype(st, i).utf8_to_string());
                    if (tr.Named != null && tr.Named.Count == cn && !tr.Named[i]) oc.Name = "";
                }
                cols.Add(oc);
            }
            var body = new TdsWriter();
            body.ColMetadata(cols);
            if (NoBrowse) { body.TabName(tables); body.ColInfo(cols); }
            foreach (var r in rows) body.Row(cols, r, DateFormat);
            w.Bytes(body.ToArray());
            RowCount = rows.Count;
            Done(w, tok, 0x10, 0xC1, rows.Count);
        }
    }

    static SqlType Infer(List<object[]> rows, int i, string decl)
    {
        var v = rows.Select(r => r[i]).Where(x => x != null).ToList();
        if (v.Count == 0 && decl != null && decl.Contains("TEXT", StringComparison.OrdinalIgnoreCase)) return new SqlType("nvarchar", 4000);
        if (v.Count == 0 || v.All(x => x is long l && l is >= int.MinValue and <= int.MaxValue)) return new SqlType("int");
        if (v.All(x => x is long)) return new SqlType("bigint");
        if (v.All(x => x is long or double)) return new SqlType("float");
        if (v.All(x => x is byte[])) return new SqlType("varbinary", -1);
        if (v.All(x => x is string s && s.Length == 23 && System.Text.RegularExpressions.Regex.IsMatch(s, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$"))) return new SqlType("datetime");
        int len = v.Max(x => System.Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture)?.Length ?? 0);
        return new SqlType("nvarchar", len > 4000 ? -1 : Math.Max(1, len));
    }

    /// <summary>Fills the temp tables that stand for the sys./INFORMATION_SCHEMA views a statement reads.</summary>
    void RefreshSys(IEnumerable<string> names)
    {
        void Fill(string table, string cols, IEnumerable<object[]> rows)
        {
            Exec($"CREATE TEMP TABLE IF NOT EXISTS {table}({cols}); DELETE FROM temp.{table}");
            foreach (var r in rows)
                Exec($"INSERT INTO temp.{table} VALUES ({string.Join(",", r.Select(v => v == null ? "NULL" : v is string s ? Sql.Lit(s) : System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))})");
        }
        var tabs = Cat.TableList;
        foreach (var n in names)
            switch (n.ToLowerInvariant())
            {
                case "sys_databases":
                    // Every database row carries fixed values: online, compatibility level 150,
                    // SIMPLE recovery, multi-user, not read-only. SQL Server reports each
                    // database's actual settings.
                    Fill(n, "name TEXT COLLATE TSQL, database_id INT, state INT, state_desc TEXT, compatibility_level INT, recovery_model_desc TEXT, user_access_desc TEXT, is_read_only INT",
                        Store.Names.OrderBy(x => !Eq(x, "master")).Select((x, k) => new object[] { x, k + 1, 0, "ONLINE", 150, "SIMPLE", "MULTI_USER", 0 })); break;
                // Both sys.tables and sys.objects get only the user tables here. SQL Server's
                // sys.objects also lists views, procedures, functions, triggers and constraints.
                case "sys_tables": case "sys_objects":
                    Fill(n, "name TEXT COLLATE TSQL, object_id INT, schema_id INT, type TEXT, type_desc TEXT",
                        tabs.Select(x => new object[] { x.Name, Server.ObjectId(x.Name), 1, "U", "USER_TABLE" })); break;
                case "sys_columns":
                    Fill(n, "object_id INT, name TEXT COLLATE TSQL, column_id INT, is_nullable INT, is_identity INT, max_length INT, precision INT, scale INT",
                        tabs.SelectMany(x => x.Cols.Select((c, k) => new object[] { Server.ObjectId(x.Name), c.Name, k + 1, c.Nullable ? 1 : 0, c.Identity ? 1 : 0, c.Type.Length, c.Type.Precision, c.Type.Scale }))); break;
                case "information_schema_tables":
                    Fill(n, "TABLE_CATALOG TEXT COLLATE TSQL, TABLE_SCHEMA TEXT COLLATE TSQL, TABLE_NAME TEXT COLLATE TSQL, TABLE_TYPE TEXT", tabs.Select(x => new object[] { Database, "dbo", x.Name, "BASE TABLE" })); break;
                case "information_schema_columns":
                    Fill(n, "TABLE_CATALOG TEXT COLLATE TSQL, TABLE_SCHEMA TEXT COLLATE TSQL, TABLE_NAME TEXT COLLATE TSQL, COLUMN_NAME TEXT COLLATE TSQL, ORDINAL_POSITION INT, COLUMN_DEFAULT TEXT, IS_NULLABLE TEXT, DATA_TYPE TEXT, CHARACTER_MAXIMUM_LENGTH INT, NUMERIC_PRECISION INT, NUMERIC_SCALE INT",
                        tabs.SelectMany(x => x.Cols.Select((c, k) => new object[] { Database, "dbo", x.Name, c.Name, k + 1, c.Default, c.Nullable ? "YES" : "NO", c.Type.Name,
                            c.Type.IsString || c.Type.IsBinary ? c.Type.Length : null, c.Type.IsNumeric || c.Type.IsInt ? (c.Type.IsDecimal ? c.Type.Precision : c.Type.Name == "bigint" ? 19 : 10) : null, c.Type.IsDecimal ? c.Type.Scale : c.Type.IsInt ? 0 : null }))); break;
            }
    }
}

/// <summary>The database files in the data folder: one SQLite file per database.</summary>
static class Store
{
    public static string Folder;
    static readonly Dictionary<string, Catalog> cache = new(StringComparer.OrdinalIgnoreCase);

    public static IEnumerable<string> Names => Directory.EnumerateFiles(Folder, "*.db").Select(Path.GetFileNameWithoutExtension);
    public static string FileOf(string db) => Directory.EnumerateFiles(Folder, "*.db").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), db, StringComparison.OrdinalIgnoreCase));
    public static Catalog Get(string db, Func<Catalog> load) { lock (cache) { if (!cache.TryGetValue(db, out var c)) cache[db] = c = load(); return c; } }
    public static void Invalidate(string db) { lock (cache) cache.Remove(db); }

    public static string Create(string name)
    {
        var file = Path.Combine(Folder, name + ".db");
        using (var c = Connect(file)) { }
        return file;
    }

    /// <summary>Opens a database file with the functions and the collation the translated SQL uses.</summary>
    public static SqliteConnection Connect(string file)
    {
        var c = new SqliteConnection($"Data Source={file};Pooling=False"); c.Open();
        c.CreateCollation("TSQL", Server.Compare);
        c.CreateFunction("getdate", () => Sql.DateText(DateTime.Now, "datetime"));
        c.CreateFunction("getutcdate", () => Sql.DateText(DateTime.UtcNow, "datetime"));
        c.CreateFunction("sysdatetime", () => Sql.DateText(DateTime.Now, "datetime2"));
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
        c.CreateFunction<string, string>("lower", s => s?.ToLowerInvariant(), true);
        c.CreateFunction<string, string>("upper", s => s?.ToUpperInvariant(), true);
        c.CreateFunction<object, object>("tsql_len", v => v == null ? null : (long)System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).TrimEnd(' ').Length, true);
        c.CreateFunction<object, string, object, object>("tsql_conv", (v, t, st) => v, true);
        using var cmd = c.CreateCommand();
        cmd.CommandText = "PRAGMA journal_mode=WAL; PRAGMA synchronous=NORMAL; PRAGMA foreign_keys=ON; PRAGMA busy_timeout=30000; CREATE TABLE IF NOT EXISTS __catalog(id INTEGER PRIMARY KEY, def TEXT)";
        cmd.ExecuteNonQuery();
        return c;
    }
}
