// Stand-in SQL Server for this program's tests and runs: not Microsoft SQL Server.
// This file: the catalog (every table's SQL Server column types, identity, defaults and constraints,
// kept as JSON in the table __catalog of each SQLite file) and the DDL the program sends:
// CREATE/ALTER/DROP TABLE, CREATE/DROP INDEX, CREATE VIEW, sp_rename.
// SQLite cannot add or drop constraints on an existing table, so every ALTER TABLE rebuilds the
// SQLite table from the catalog (create new, copy rows, drop old, rename: SQLite's documented
// procedure). What is kept: PRIMARY KEY, UNIQUE, FOREIGN KEY with ON DELETE/UPDATE actions, CHECK,
// DEFAULT, IDENTITY (AUTOINCREMENT; increment other than 1 is ignored), NOT NULL.
// What is not: CHECK constraints that call user functions (the functions themselves are accepted
// and not run, so the v51 overlap and "exactly one row" checks do nothing), clustered/included
// index options, computed columns. A table that other tables reference can only be rebuilt outside
// a transaction (foreign key enforcement has to be off while it is rebuilt).
using System.Text;
using System.Text.Json;

namespace SqlServerStandIn;

/// <summary>
/// Column, Constraint, Index and Table describe each table's SQL Server schema, and Catalog holds
/// them, serializes them to JSON and clones a table by a JSON round trip. Ddl parses one DDL
/// statement's tokens, edits a clone of the affected Table, and checks the clone against the rest
/// of the catalog. It then passes the clone to Apply, which creates or rebuilds the SQLite table
/// and saves the catalog inside a savepoint. When a step throws, Apply rolls back to that savepoint
/// and calls ReloadCatalog.
/// </summary>
sealed class Column
{
    public string Name; public SqlType Type; public bool Nullable = true, Identity; public long Seed = 1;
    public string Default, DefaultName;
}

sealed class Constraint
{
    public string Name, Kind, RefTable, OnDelete, OnUpdate, Check;   // Kind: PK, UQ, FK, CK
    public List<string> Cols = new(), RefCols = new();
    public bool Enabled = true;
}

sealed class Index { public string Name; public bool Unique; public List<string> Cols = new(); }

sealed class Table
{
    public string Name; public List<Column> Cols = new(); public List<Constraint> Cons = new(); public List<Index> Indexes = new();
    public Column Col(string n) => Cols.FirstOrDefault(c => string.Equals(c.Name, n, StringComparison.OrdinalIgnoreCase));
    public Constraint Pk => Cons.FirstOrDefault(c => c.Kind == "PK");
}

sealed class Catalog
{
    public List<Table> TableList = new();
    public List<string> Modules = new();    // user functions, procedures, triggers: accepted, not run
    public Table Find(string n) => TableList.FirstOrDefault(t => string.Equals(t.Name, n, StringComparison.OrdinalIgnoreCase));

    static readonly JsonSerializerOptions Opt = new() { IncludeFields = true };
    public string ToJson() => JsonSerializer.Serialize(this, Opt);
    public static Catalog FromJson(string s) => s == null ? new Catalog() : JsonSerializer.Deserialize<Catalog>(s, Opt);
    public static Table Clone(Table t) => JsonSerializer.Deserialize<Table>(JsonSerializer.Serialize(t, Opt), Opt);

    public Constraint FindConstraint(string name, out Table owner)
    {
        foreach (var t in TableList)
            foreach (var k in t.Cons) if (string.Equals(k.Name, name, StringComparison.OrdinalIgnoreCase)) { owner = t; return k; }
        owner = null; return null;
    }
    public bool NameTaken(string n) => Find(n) != null || FindConstraint(n, out _) != null
        || TableList.Any(t => t.Cols.Any(c => string.Equals(c.DefaultName, n, StringComparison.OrdinalIgnoreCase)));
}

/// <summary>DDL statements of one session, applied to its database.</summary>
sealed class Ddl
{
    readonly Session S; Catalog C => S.Cat;
    public Ddl(Session s) { S = s; }

    static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static string Gen(string kind, string table, string col = null) => $"{kind}__{table}__{(col == null ? "" : col + "__")}{Guid.NewGuid().ToString("N")[..16].ToUpperInvariant()}";

    /// <summary>Tokens back to T-SQL text (for defaults and checks kept in the catalog).</summary>
    public static string Render(IEnumerable<Tok> t) => string.Join(" ", t.Select(x => x.K switch
    {
        TokenKind.Str => (x.N ? "N" : "") + Sql.Lit(x.T), TokenKind.Name => Sql.Q(x.T.Replace("]", "]]")), TokenKind.Hex => "0x" + x.T, _ => x.T
    }));

    static List<string> NameList(List<Tok> t, ref int i)
    {
        if (!t[i].IsOp("(")) throw new SqlError(102, $"Incorrect syntax near '{t[i].T}'.");
        int c = Sql.Close(t, i); var r = new List<string>();
        for (int j = i + 1; j < c; j++) if (t[j].IsIdent) r.Add(t[j].T);
        i = c + 1; return r;
    }
    static void SkipOptions(List<Tok> t, ref int i)
    {
        while (i < t.Count)
        {
            if (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED") || t[i].Is("ASC") || t[i].Is("DESC")) i++;
            else if (t[i].Is("WITH") && i + 1 < t.Count && t[i + 1].IsOp("(")) i = Sql.Close(t, i + 1) + 1;
            else if ((t[i].Is("ON") || t[i].Is("TEXTIMAGE_ON") || t[i].Is("FILESTREAM_ON")) && i + 1 < t.Count && !t[i + 1].Is("DELETE") && !t[i + 1].Is("UPDATE")) i += 2;
            else if (t[i].Is("NOT") && i + 2 < t.Count && t[i + 1].Is("FOR")) i += 3;
            else break;
        }
    }
    static List<Tok> Group(List<Tok> t, ref int i)
    {   // (expr) or a single token / function call
        int s = i;
        if (t[i].IsOp("(")) i = Sql.Close(t, i) + 1;
        else { if (t[i].IsOp("-") || t[i].IsOp("+")) i++; i++; if (i < t.Count && t[i].IsOp("(")) i = Sql.Close(t, i) + 1; }
        return t.GetRange(s, i - s);
    }

    /// <summary>PRIMARY KEY / UNIQUE / FOREIGN KEY / CHECK / DEFAULT..FOR at i; column-level when col is given.</summary>
    Constraint ReadConstraint(List<Tok> t, ref int i, string name, Table tb, Column col)
    {
        var k = new Constraint { Name = name };
        if (t[i].Is("PRIMARY") || t[i].Is("UNIQUE"))
        {
            k.Kind = t[i].Is("PRIMARY") ? "PK" : "UQ"; i += k.Kind == "PK" ? 2 : 1; SkipOptions(t, ref i);
            k.Cols = col != null && !(i < t.Count && t[i].IsOp("(")) ? new() { col.Name } : NameList(t, ref i);
            SkipOptions(t, ref i);
        }
        else if (t[i].Is("FOREIGN") || t[i].Is("REFERENCES"))
        {
            k.Kind = "FK";
            if (t[i].Is("FOREIGN")) i += 2;
            k.Cols = t[i].IsOp("(") ? NameList(t, ref i) : new() { col.Name };
            if (!t[i].Is("REFERENCES")) throw new SqlError(102, $"Incorrect syntax near '{t[i].T}'.");
            i++; while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
            k.RefTable = t[i++].T;
            if (i < t.Count && t[i].IsOp("(")) k.RefCols = NameList(t, ref i);
            while (i + 1 < t.Count && t[i].Is("ON"))
            {
                bool del = t[i + 1].Is("DELETE"); i += 2;
                string act = t[i].Is("CASCADE") ? "CASCADE" : t[i].Is("NO") ? "NO ACTION" : t[i + 1].Is("NULL") ? "SET NULL" : "SET DEFAULT";
                i += act == "CASCADE" ? 1 : 2;
                if (del) k.OnDelete = act; else k.OnUpdate = act;
            }
            SkipOptions(t, ref i);
        }
        else if (t[i].Is("CHECK"))
        {
            k.Kind = "CK"; i++; SkipOptions(t, ref i);
            k.Check = Render(Group(t, ref i));
        }
        else if (t[i].Is("DEFAULT"))
        {
            i++; var expr = Render(Group(t, ref i));
            var c = col;
            if (c == null) { if (!t[i].Is("FOR")) throw new SqlError(102, "Incorrect syntax near 'DEFAULT'."); c = tb.Col(t[i + 1].T) ?? throw new SqlError(1752, $"Column '{t[i + 1].T}' in table '{tb.Name}' is invalid for creating a default constraint."); i += 2; }
            if (c.Default != null && col == null) throw new SqlError(1781, "Column already has a DEFAULT bound to it.");
            c.Default = expr; c.DefaultName = name ?? Gen("DF", tb.Name, c.Name);
            if (name != null && col == null && C.NameTaken(name)) throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
            return null;
        }
        else throw new SqlError(102, $"Incorrect syntax near '{t[i].T}'.");
        k.Name ??= Gen(k.Kind, tb.Name, k.Kind == "FK" ? k.Cols[0] : null);
        return k;
    }

    Column ReadColumn(List<Tok> t, ref int i, Table tb, List<Constraint> cons)
    {
        var c = new Column { Name = t[i++].T };
        if (t[i].Is("AS")) throw new SqlError(102, "Incorrect syntax near 'AS' (computed columns are not supported by the stand-in).");
        c.Type = SqlType.Read(t, ref i);
        string cname = null;
        while (i < t.Count && !t[i].IsOp(",") && !t[i].IsOp(")") && !(t[i].Is("WITH") && i + 1 < t.Count && t[i + 1].Is("VALUES")))
        {
            // A COLLATE clause is read past and its collation dropped: SqliteCreate gives every
            // string column the TSQL collation, whereas SQL Server keeps the collation declared
            // for the column. ALTER COLUMN drops it the same way.
            var x = t[i];
            if (x.Is("IDENTITY")) { c.Identity = true; i++; if (i < t.Count && t[i].IsOp("(")) { c.Seed = long.Parse(t[i + 1].T); i = Sql.Close(t, i) + 1; } }
            else if (x.Is("NOT") && t[i + 1].Is("NULL")) { c.Nullable = false; i += 2; }
            else if (x.Is("NULL") || x.Is("ROWGUIDCOL") || x.Is("SPARSE")) i++;
            else if (x.Is("COLLATE")) i += 2;
            else if (x.Is("CONSTRAINT")) { cname = t[i + 1].T; i += 2; }
            else { var k = ReadConstraint(t, ref i, cname, tb, c); if (k != null) cons.Add(k); cname = null; }
        }
        if (c.Identity || cons.Any(k => k.Kind == "PK" && k.Cols.Contains(c.Name))) c.Nullable = false;
        return c;
    }

    void CheckNew(Table tb, Constraint k)
    {
        if (C.NameTaken(k.Name) || tb.Cons.Any(x => Eq(x.Name, k.Name))) throw new SqlError(2714, $"There is already an object named '{k.Name}' in the database.");
        foreach (var c in k.Cols) if (tb.Col(c) == null) throw new SqlError(1911, $"Column name '{c}' does not exist in the target table or view.");
        if (k.Kind == "PK")
        {
            if (tb.Pk != null) throw new SqlError(1779, $"Table '{tb.Name}' already has a primary key defined on it.");
            foreach (var c in k.Cols) tb.Col(c).Nullable = false;
        }
        if (k.Kind == "FK")
        {
            var rt = Eq(k.RefTable, tb.Name) ? tb : C.Find(k.RefTable) ?? throw new SqlError(1767, $"Foreign key '{k.Name}' references invalid table '{k.RefTable}'.");
            k.RefTable = rt.Name;
            if (k.RefCols.Count == 0) k.RefCols = rt.Pk?.Cols.ToList() ?? new();
            if (!rt.Cons.Any(x => (x.Kind is "PK" or "UQ") && x.Cols.Count == k.RefCols.Count && x.Cols.All(c => k.RefCols.Any(r => Eq(r, c))))
                && !rt.Indexes.Any(x => x.Unique && x.Cols.Count == k.RefCols.Count && x.Cols.All(c => k.RefCols.Any(r => Eq(r, c)))))
                throw new SqlError(1776, $"There are no primary or candidate keys in the referenced table '{rt.Name}' that match the referencing column list in the foreign key '{k.Name}'.");
        }
    }

    public void CreateTable(List<Tok> t)
    {
        int i = 2; while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
        var tb = new Table { Name = t[i++].T };
        if (tb.Name.StartsWith('#')) throw new SqlError(102, "Temporary tables are not supported by the stand-in.");
        if (C.NameTaken(tb.Name)) throw new SqlError(2714, $"There is already an object named '{tb.Name}' in the database.");
        int close = Sql.Close(t, i); i++;
        var cons = new List<Constraint>();
        while (i < close)
        {
            if (t[i].IsOp(",")) { i++; continue; }
            if (t[i].Is("CONSTRAINT") || t[i].Is("PRIMARY") || t[i].Is("UNIQUE") || t[i].Is("FOREIGN") || t[i].Is("CHECK"))
            {
                string name = null; if (t[i].Is("CONSTRAINT")) { name = t[i + 1].T; i += 2; }
                cons.Add(ReadConstraint(t, ref i, name, tb, null));
            }
            else if (t[i].Is("INDEX")) i = SkipTo(t, i, close);
            else tb.Cols.Add(ReadColumn(t, ref i, tb, cons));
        }
        foreach (var k in cons) { CheckNew(tb, k); tb.Cons.Add(k); }
        Apply(tb, null, false);
    }
    /// <summary>
    /// Called only for an inline INDEX clause of CREATE TABLE, which it skips up to the next
    /// top-level comma. That index is never created, whereas SQL Server builds it with the table.
    /// </summary>
    static int SkipTo(List<Tok> t, int i, int end) { int d = 0; for (; i < end; i++) { if (t[i].IsOp("(")) d++; else if (t[i].IsOp(")")) d--; else if (d == 0 && t[i].IsOp(",")) break; } return i; }

    Table Existing(List<Tok> t, ref int i)
    {
        while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
        var tb = C.Find(t[i].T) ?? throw new SqlError(4902, $"Cannot find the object \"{t[i].T}\" because it does not exist or you do not have permissions.");
        i++; return tb;
    }

    public void AlterTable(List<Tok> t)
    {
        int i = 2; var old = Existing(t, ref i); var tb = Catalog.Clone(old);
        bool? withCheck = null; bool validate = false; var nullNew = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (t[i].Is("WITH")) { withCheck = t[i + 1].Is("CHECK"); i += 2; }
        if (t[i].Is("ADD"))
        {
            i++;
            while (i < t.Count)
            {
                if (t[i].IsOp(",")) { i++; continue; }
                if (t[i].Is("CONSTRAINT") || t[i].Is("PRIMARY") || t[i].Is("UNIQUE") || t[i].Is("FOREIGN") || t[i].Is("CHECK") || t[i].Is("DEFAULT"))
                {
                    string name = null; if (t[i].Is("CONSTRAINT")) { name = t[i + 1].T; i += 2; }
                    var k = ReadConstraint(t, ref i, name, tb, null);
                    // WITH NOCHECK here spares only the foreign key check. Apply copies the
                    // existing rows into a table that already carries a new CHECK constraint
                    // SQLite can run, so rows breaking it still make the statement fail. SQL
                    // Server with NOCHECK leaves such rows in place.
                    if (k != null) { CheckNew(tb, k); k.Enabled = true; tb.Cons.Add(k); validate |= withCheck != false && k.Kind == "FK"; }
                }
                else
                {
                    var cons = new List<Constraint>();
                    var c = ReadColumn(t, ref i, tb, cons);
                    if (tb.Col(c.Name) != null) throw new SqlError(2705, $"Column names in each table must be unique. Column name '{c.Name}' in table '{tb.Name}' is specified more than once.");
                    if (c.Identity && tb.Cols.Any(x => x.Identity)) throw new SqlError(2744, $"Multiple identity columns specified for table '{tb.Name}'. Only one identity column per table is allowed.");
                    tb.Cols.Add(c);
                    bool withValues = i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Is("VALUES");
                    if (withValues) i += 2;
                    if (c.Nullable && !withValues) nullNew.Add(c.Name);
                    foreach (var k in cons) { CheckNew(tb, k); tb.Cons.Add(k); }
                }
            }
        }
        else if (t[i].Is("DROP"))
        {
            i++;
            while (i < t.Count)
            {
                if (t[i].IsOp(",")) { i++; continue; }
                bool column = t[i].Is("COLUMN"); if (column || t[i].Is("CONSTRAINT")) i++;
                bool ifExists = t[i].Is("IF") && t[i + 1].Is("EXISTS"); if (ifExists) i += 2;
                string n = t[i++].T;
                if (column)
                {
                    var c = tb.Col(n);
                    if (c == null) { if (ifExists) continue; throw new SqlError(4924, $"ALTER TABLE DROP COLUMN failed because column '{n}' does not exist in table '{tb.Name}'."); }
                    var dep = c.DefaultName ?? tb.Cons.FirstOrDefault(k => k.Cols.Any(x => Eq(x, n)) || (k.Check != null && k.Check.Contains("[" + n + "]", StringComparison.OrdinalIgnoreCase)))?.Name
                        ?? tb.Indexes.FirstOrDefault(x => x.Cols.Any(y => Eq(y, n)))?.Name
                        ?? C.TableList.SelectMany(x => x.Cons).FirstOrDefault(k => k.Kind == "FK" && Eq(k.RefTable, tb.Name) && k.RefCols.Any(x => Eq(x, n)))?.Name;
                    if (dep != null) throw new SqlError(5074, $"The object '{dep}' is dependent on column '{n}'.");
                    tb.Cols.Remove(c);
                }
                else
                {
                    var k = tb.Cons.FirstOrDefault(x => Eq(x.Name, n));
                    var dc = tb.Cols.FirstOrDefault(x => Eq(x.DefaultName, n));
                    if (k != null)
                    {
                        if (k.Kind is "PK" or "UQ" && C.TableList.Any(x => x.Cons.Any(f => f.Kind == "FK" && Eq(f.RefTable, tb.Name) && f.RefCols.Count == k.Cols.Count && f.RefCols.All(r => k.Cols.Any(c => Eq(r, c))))))
                            throw new SqlError(3725, $"The constraint '{n}' is being referenced by a foreign key constraint. Could not drop constraint.");
                        tb.Cons.Remove(k);
                    }
                    else if (dc != null) { dc.Default = null; dc.DefaultName = null; }
                    else if (!ifExists) throw new SqlError(3728, $"'{n}' is not a constraint.");
                }
            }
        }
        else if (t[i].Is("ALTER") && t[i + 1].Is("COLUMN"))
        {
            i += 2; var c = tb.Col(t[i].T) ?? throw new SqlError(4924, $"ALTER TABLE ALTER COLUMN failed because column '{t[i].T}' does not exist in table '{tb.Name}'.");
            i++; c.Type = SqlType.Read(t, ref i);
            if (i < t.Count && t[i].Is("COLLATE")) i += 2;
            // With neither NULL nor NOT NULL after the type, the column keeps its earlier
            // nullability; SQL Server with default session settings makes it nullable in that
            // case.
            if (i < t.Count && t[i].Is("NOT")) c.Nullable = false; else if (i < t.Count && t[i].Is("NULL")) c.Nullable = true;
        }
        else if (t[i].Is("CHECK") || t[i].Is("NOCHECK"))
        {
            bool on = t[i].Is("CHECK"); i += 2; bool changed = false;
            foreach (var k in tb.Cons.Where(k => (k.Kind is "FK" or "CK") && (t[i].Is("ALL") || Eq(k.Name, t[i].T))))
            { changed |= k.Enabled != on; k.Enabled = on; }
            if (!t[i].Is("ALL") && !tb.Cons.Any(k => Eq(k.Name, t[i].T))) throw new SqlError(4917, $"Constraint '{t[i].T}' does not exist.");
            if (!changed) return;
            // Re-enabling a CHECK constraint re-checks existing rows even without WITH CHECK,
            // because the rebuild copies them under it; only foreign keys follow WITH CHECK here.
            // SQL Server re-enables either kind without checking unless WITH CHECK is given.
            validate = on && withCheck == true;
        }
        else throw new SqlError(102, $"Incorrect syntax near '{t[i].T}'.");
        Apply(tb, old, validate, nullNew);
    }

    public void CreateIndex(List<Tok> t)
    {
        int i = 1; bool unique = false;
        while (!t[i].Is("INDEX")) { unique |= t[i].Is("UNIQUE"); i++; }
        string name = t[i + 1].T; i += 3;
        var old = Existing(t, ref i); var tb = Catalog.Clone(old);
        if (tb.Indexes.Any(x => Eq(x.Name, name))) throw new SqlError(1913, $"The operation failed because an index or statistics with name '{name}' already exists on table '{tb.Name}'.");
        var cols = NameList(t, ref i);
        foreach (var c in cols) if (tb.Col(c) == null) throw new SqlError(1911, $"Column name '{c}' does not exist in the target table or view.");
        // Nothing after the column list is read, so a WHERE filter is dropped and a filtered
        // unique index here rejects duplicates across all rows. SQL Server enforces it only on
        // rows matching the filter.
        tb.Indexes.Add(new Index { Name = name, Unique = unique, Cols = cols });
        try { Apply(tb, old, false); }
        catch (SqlError e) when (e.Number == 2627)
        { throw new SqlError(1505, $"The CREATE UNIQUE INDEX statement terminated because a duplicate key was found for the object name 'dbo.{tb.Name}' and the index name '{name}'."); }
    }

    public void Drop(List<Tok> t)
    {
        // A DROP of any kind other than TABLE, VIEW, INDEX, FUNCTION, PROCEDURE, PROC or TRIGGER
        // does nothing. Dropping an unrecorded function, procedure or trigger gives no error even
        // without IF EXISTS, whereas SQL Server fails with error 3701 there.
        string what = t[1].U; int i = 2;
        bool ifExists = t[i].Is("IF") && t[i + 1].Is("EXISTS"); if (ifExists) i += 2;
        if (what == "TABLE" || what == "VIEW")
        {
            while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
            var tb = C.Find(t[i].T);
            if (what == "VIEW" || tb == null)
            {
                // DROP TABLE given a view's name drops the view here; SQL Server refuses to drop a
                // view with DROP TABLE.
                bool isView = S.ScalarLong("SELECT count(*) FROM sqlite_master WHERE type='view' AND name=" + Sql.Lit(t[i].T)) > 0;
                if (isView) { S.Exec("DROP VIEW " + Sql.Q(t[i].T)); return; }
                if (ifExists) return;
                throw new SqlError(3701, $"Cannot drop the {what.ToLowerInvariant()} '{t[i].T}', because it does not exist or you do not have permission.");
            }
            var refBy = C.TableList.SelectMany(x => x.Cons.Where(k => k.Kind == "FK" && x != tb && Eq(k.RefTable, tb.Name)).Select(k => k.Name)).FirstOrDefault();
            if (refBy != null) throw new SqlError(3726, $"Could not drop object '{tb.Name}' because it is referenced by a FOREIGN KEY constraint.");
            Change(() => { S.Exec("DROP TABLE " + Sql.Q(tb.Name)); C.TableList.Remove(tb); });
        }
        else if (what == "INDEX")
        {
            // DROP INDEX name ON table | DROP INDEX table.name
            string name, table;
            if (t.Count > i + 2 && t[i + 1].Is("ON")) { name = t[i].T; int j = i + 2; table = Existing(t, ref j).Name; }
            else { int j = i; while (j + 3 < t.Count && t[j + 3].IsOp(".")) j += 2; table = t[j].T; name = t[j + 2].T; }
            var old = C.Find(table) ?? throw new SqlError(3701, $"Cannot drop the index '{table}.{name}', because it does not exist or you do not have permission.");
            var tb = Catalog.Clone(old);
            if (tb.Indexes.RemoveAll(x => Eq(x.Name, name)) == 0) { if (ifExists) return; throw new SqlError(3701, $"Cannot drop the index '{table}.{name}', because it does not exist or you do not have permission."); }
            Apply(tb, old, false);
        }
        else if (what is "FUNCTION" or "PROCEDURE" or "PROC" or "TRIGGER")
            Change(() => C.Modules.RemoveAll(m => Eq(m, t[^1].T)));
    }

    public void CreateModule(List<Tok> t)
    {
        int i = 2; while (i + 1 < t.Count && t[i + 1].IsOp(".")) i += 2;
        if (t[1].Is("VIEW"))
        {
            int asAt = t.FindIndex(x => x.Is("AS"));
            var tr = new Translator(S, C).Dml(t.Skip(asAt + 1).ToList());
            S.Exec($"CREATE VIEW {Sql.Q(t[i].T)} AS {tr.Sql}");
            return;
        }
        // A name already recorded is accepted without error, whereas SQL Server fails with error
        // 2714 when the object exists.
        if (!C.Modules.Any(m => Eq(m, t[i].T))) Change(() => C.Modules.Add(t[i].T));
    }

    /// <summary>EXEC sp_rename 'table' , 'new' | 'table.column', 'new', 'COLUMN' | 'constraint', 'new'.</summary>
    public void Rename(string from, string to)
    {
        // Only tables, columns and named constraints in the catalog can be renamed: an index name
        // or a default constraint's name reaches error 15248. SQL Server's sp_rename renames both.
        var parts = from.Split('.').Select(p => p.Trim('[', ']')).Where(p => !Eq(p, "dbo")).ToArray();
        var old = C.Find(parts[0]);
        if (old != null && parts.Length == 1)
        {
            if (C.NameTaken(to)) throw new SqlError(15335, $"Error: The new name '{to}' is already in use as a object name and would cause a duplicate that is not permitted.");
            var tb = Catalog.Clone(old); tb.Name = to;
            foreach (var f in C.TableList.SelectMany(x => x.Cons).Where(k => k.Kind == "FK" && Eq(k.RefTable, old.Name))) f.RefTable = to;
            Apply(tb, old, false);
            foreach (var x in C.TableList.Where(x => x != tb && x.Cons.Any(k => k.Kind == "FK" && Eq(k.RefTable, to))).ToList()) Apply(Catalog.Clone(x), x, false);
        }
        else if (old != null && old.Col(parts[1]) is Column col)
        {
            var tb = Catalog.Clone(old); var c = tb.Col(parts[1]);
            if (tb.Col(to) != null) throw new SqlError(15335, $"Error: The new name '{to}' is already in use as a COLUMN name and would cause a duplicate that is not permitted.");
            var oldName = c.Name; c.Name = to;
            foreach (var k in tb.Cons) { k.Cols = k.Cols.Select(x => Eq(x, oldName) ? to : x).ToList(); if (k.Check != null) k.Check = k.Check.Replace("[" + oldName + "]", "[" + to + "]", StringComparison.OrdinalIgnoreCase); }
            foreach (var x in tb.Indexes) x.Cols = x.Cols.Select(y => Eq(y, oldName) ? to : y).ToList();
            Apply(tb, old, false, null, new() { [to] = oldName });
        }
        else if (C.FindConstraint(parts[^1], out var owner) is Constraint k)
        { var tb = Catalog.Clone(owner); tb.Cons.First(x => Eq(x.Name, k.Name)).Name = to; Apply(tb, owner, false); }
        else throw new SqlError(15248, $"Either the parameter @objname is ambiguous or the claimed @objtype (COLUMN) is wrong.");
    }

    void Change(Action a)
    {
        S.Exec("SAVEPOINT ddl");
        try { a(); S.SaveCatalog(); S.Exec("RELEASE ddl"); }
        catch { S.Exec("ROLLBACK TO ddl"); S.Exec("RELEASE ddl"); S.ReloadCatalog(); throw; }
    }

    /// <summary>Creates (old == null) or rebuilds the SQLite table from the catalog entry.</summary>
    void Apply(Table tb, Table old, bool validateFk, HashSet<string> nullNew = null, Dictionary<string, string> renamed = null)
    {
        bool inTran = S.TranCount > 0;
        if (inTran && old != null && C.TableList.Any(x => x.Cons.Any(k => k.Kind == "FK" && x != old && Eq(k.RefTable, old.Name))))
            throw new SqlError(574, $"ALTER TABLE on '{old.Name}', which other tables reference, is not supported by the stand-in inside a transaction.");
        if (!inTran) S.Exec("PRAGMA foreign_keys=OFF");
        S.Exec("PRAGMA legacy_alter_table=ON");
        try
        {
            Change(() =>
            {
                if (old == null) S.Exec(SqliteCreate(tb, tb.Name));
                else
                {
                    long seq = S.ScalarLong("SELECT count(*) FROM sqlite_master WHERE name='sqlite_sequence'") > 0 ? S.ScalarLong("SELECT ifnull(max(seq),0) FROM sqlite_sequence WHERE name=" + Sql.Lit(old.Name)) : 0;
                    S.Exec(SqliteCreate(tb, "__rebuild"));
                    var cols = tb.Cols.Where(c => nullNew?.Contains(c.Name) == true || old.Col(renamed?.GetValueOrDefault(c.Name) ?? c.Name) != null).ToList();
                    if (cols.Count > 0)
                        S.Exec($"INSERT INTO [__rebuild] ({string.Join(",", cols.Select(c => Sql.Q(c.Name)))}) SELECT {string.Join(",", cols.Select(c => nullNew?.Contains(c.Name) == true ? "NULL" : Sql.Q(renamed?.GetValueOrDefault(c.Name) ?? c.Name)))} FROM {Sql.Q(old.Name)}");
                    S.Exec("DROP TABLE " + Sql.Q(old.Name));
                    S.Exec($"ALTER TABLE [__rebuild] RENAME TO {Sql.Q(tb.Name)}");
                    if (seq > 0) S.Exec($"UPDATE sqlite_sequence SET seq = max(seq, {seq}) WHERE name = {Sql.Lit(tb.Name)}; INSERT INTO sqlite_sequence(name, seq) SELECT {Sql.Lit(tb.Name)}, {seq} WHERE changes() = 0");
                    C.TableList.Remove(old);
                }
                var id = tb.Cols.FirstOrDefault(c => c.Identity);
                if (old == null && id != null && id.Seed != 1)
                    S.Exec($"INSERT INTO sqlite_sequence(name, seq) VALUES ({Sql.Lit(tb.Name)}, {id.Seed - 1})");
                foreach (var x in tb.Indexes)
                    S.Exec($"CREATE {(x.Unique ? "UNIQUE " : "")}INDEX {Sql.Q(tb.Name + "." + x.Name)} ON {Sql.Q(tb.Name)} ({string.Join(",", x.Cols.Select(Sql.Q))})");
                C.TableList.Add(tb);
                if (validateFk && S.ScalarLong($"SELECT count(*) FROM pragma_foreign_key_check({Sql.Lit(tb.Name)})") > 0)
                {
                    var fk = tb.Cons.Last(k => k.Kind == "FK");
                    throw new SqlError(547, $"The ALTER TABLE statement conflicted with the FOREIGN KEY constraint \"{fk.Name}\". The conflict occurred in database \"{S.Database}\", table \"dbo.{fk.RefTable}\", column '{fk.RefCols.FirstOrDefault()}'.");
                }
            });
        }
        finally
        {
            S.Exec("PRAGMA legacy_alter_table=OFF");
            if (!inTran) S.Exec("PRAGMA foreign_keys=ON");
        }
    }

    string SqliteCreate(Table t, string name)
    {
        var pk = t.Pk; var id = t.Cols.FirstOrDefault(c => c.Identity);
        string inline = id?.Name ?? (pk != null && pk.Cols.Count == 1 && t.Col(pk.Cols[0]).Type.IsInt ? pk.Cols[0] : null);
        var parts = new List<string>();
        foreach (var c in t.Cols)
        {
            var sb = new StringBuilder(Sql.Q(c.Name)).Append(' ');
            bool isInline = Eq(c.Name, inline);
            sb.Append(isInline ? "INTEGER" : c.Type.Length < 0 ? c.Type.Name.ToUpperInvariant() : c.Type.ToString().ToUpperInvariant());
            if (!c.Nullable) sb.Append(" NOT NULL");
            if (isInline) sb.Append(" PRIMARY KEY").Append(c.Identity ? " AUTOINCREMENT" : "");
            if (c.Type.IsString) sb.Append(" COLLATE TSQL");
            if (c.Default != null) sb.Append(" DEFAULT (").Append(new Translator(S, C, true).Expr(Sql.Lex(c.Default), t, c.Type)).Append(')');
            parts.Add(sb.ToString());
        }
        foreach (var k in t.Cons.Where(k => k.Enabled))
        {
            string cols = string.Join(",", k.Cols.Select(Sql.Q));
            switch (k.Kind)
            {
                case "PK" when k.Cols.Count == 1 && Eq(k.Cols[0], inline): break;
                case "PK": parts.Add($"CONSTRAINT {Sql.Q(k.Name)} {(inline == null ? "PRIMARY KEY" : "UNIQUE")} ({cols})"); break;
                case "UQ": parts.Add($"CONSTRAINT {Sql.Q(k.Name)} UNIQUE ({cols})"); break;
                case "FK":
                    parts.Add($"CONSTRAINT {Sql.Q(k.Name)} FOREIGN KEY ({cols}) REFERENCES {Sql.Q(k.RefTable)} ({string.Join(",", k.RefCols.Select(Sql.Q))})"
                        + (k.OnDelete != null ? " ON DELETE " + k.OnDelete : "") + (k.OnUpdate != null ? " ON UPDATE " + k.OnUpdate : ""));
                    break;
                case "CK":
                    var ck = CheckTokens(Sql.Lex(k.Check));
                    if (ck != null) parts.Add($"CONSTRAINT {Sql.Q(k.Name)} CHECK ({new Translator(S, C, true).Expr(ck, t, null)})");
                    break;
            }
        }
        return $"CREATE TABLE {Sql.Q(name)} (\n  {string.Join(",\n  ", parts)}\n)";
    }

    /// <summary>A CHECK expression as SQLite can run it, or null when it calls a user function. An
    /// equation over sums (W = a+b+...) is compared with a tolerance, as decimals are stored as REAL.</summary>
    List<Tok> CheckTokens(List<Tok> t)
    {
        for (int i = 0; i + 1 < t.Count; i++)
            if ((t[i].IsIdent || t[i].K == TokenKind.Word) && t[i + 1].IsOp("(") && ((i >= 2 && t[i - 1].IsOp(".")) || C.Modules.Any(m => Eq(m, t[i].T)))) return null;
        int a = 0, b = t.Count - 1;
        while (a < b && t[a].IsOp("(") && Sql.Close(t, a) == b) { a++; b--; }
        var e = t.GetRange(a, b - a + 1); int d = 0, eq = -1, eqs = 0; bool logic = false;
        for (int i = 0; i < e.Count; i++)
        {
            if (e[i].IsOp("(")) d++; else if (e[i].IsOp(")")) d--;
            else if (d == 0 && e[i].IsOp("=")) { eq = i; eqs++; }
            else if (d == 0 && (e[i].Is("AND") || e[i].Is("OR"))) logic = true;
        }
        if (eqs != 1 || logic || !e.Any(x => x.K == TokenKind.Op && x.T is "+" or "-" or "*" or "/")) return t;
        var r = new List<Tok> { new(TokenKind.Word, "abs"), new(TokenKind.Op, "("), new(TokenKind.Op, "(") };
        r.AddRange(e.Take(eq)); r.Add(new(TokenKind.Op, ")")); r.Add(new(TokenKind.Op, "-")); r.Add(new(TokenKind.Op, "("));
        r.AddRange(e.Skip(eq + 1)); r.AddRange(new[] { new Tok(TokenKind.Op, ")"), new Tok(TokenKind.Op, ")"), new Tok(TokenKind.Op, "<"), new Tok(TokenKind.Num, "0.000001") });
        return r;
    }
}
