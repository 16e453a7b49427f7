// Stand-in SQL Server for this program's tests and runs: not Microsoft SQL Server.
// This file: TDS 7.4 packets, TLS inside PRELOGIN packets, and the token writer (login
// acknowledgement, environment changes, errors, column metadata, rows, DONE). Column types follow
// what Mono 6.8's SqlClient was measured to need: fixed-length types (INT4, BIT, DATETIME ...) for
// NOT NULL columns, N-types (INTN, BITN, DATETIMN ...) with the nullable flag otherwise, all
// character types as NCHAR/NVARCHAR (MAX as PLP), binary as BIGVARBINARY.
using System.Buffers.Binary;
using System.Net.Security;
using System.Numerics;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Reads and writes TDS messages; during the TLS handshake the TLS records travel in
/// PRELOGIN (0x12) packets, afterwards the whole connection is TLS.</summary>
sealed class TdsIo
{
    readonly Stream net; Stream io; byte packetId;
    public int PacketSize = 4096;
    public TdsIo(Stream s) { net = io = s; }

    internal static void ReadExactly(Stream s, byte[] b, int off, int n)
    {
        while (n > 0) { int r = s.Read(b, off, n); if (r <= 0) throw new EndOfStreamException(); off += r; n -= r; }
    }

    /// <summary>One whole message (all packets up to EOM); null at end of stream.</summary>
    public (byte Type, byte Status, byte[] Data)? Read()
    {
        var data = new MemoryStream(); byte type = 0, status0 = 0; bool first = true; var h = new byte[8];
        while (true)
        {
            try { ReadExactly(io, h, 0, 8); } catch (EndOfStreamException) { return null; } catch (IOException) { return null; }
            int len = BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2)) - 8;
            var p = new byte[len]; ReadExactly(io, p, 0, len);
            if (first) { type = h[0]; status0 = h[1]; first = false; }
            data.Write(p);
            if ((h[1] & 1) != 0) return (type, status0, data.ToArray());
        }
    }

    public void Write(byte type, byte[] data)
    {
        int max = PacketSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var h = new byte[8] { type, (byte)(off + n >= data.Length ? 1 : 0), 0, 0, 0, 0, ++packetId, 0 };
            BinaryPrimitives.WriteUInt16BigEndian(h.AsSpan(2), (ushort)(n + 8));
            io.Write(h); io.Write(data, off, n); off += n;
        } while (off < data.Length);
        io.Flush();
    }

    public void StartTls(X509Certificate2 cert)
    {
        var wrap = new PreloginWrap(net);
        var ssl = new SslStream(wrap, false);
        ssl.AuthenticateAsServer(cert, false, SslProtocols.None, false);
        wrap.Done = true; io = ssl;
    }

    /// <summary>Strips/adds the 8-byte TDS header around TLS records while the handshake runs.</summary>
    sealed class PreloginWrap : Stream
    {
        readonly Stream s; byte[] buf = Array.Empty<byte>(); int pos;
        public bool Done;
        public PreloginWrap(Stream s) { this.s = s; }
        public override int Read(byte[] b, int off, int n)
        {
            if (Done) return s.Read(b, off, n);
            if (pos >= buf.Length)
            {
                var h = new byte[8]; TdsIo.ReadExactly(s, h, 0, 8);
                buf = new byte[BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2)) - 8]; pos = 0; TdsIo.ReadExactly(s, buf, 0, buf.Length);
            }
            int c = Math.Min(n, buf.Length - pos); Array.Copy(buf, pos, b, off, c); pos += c; return c;
        }
        public override void Write(byte[] b, int off, int n)
        {
            if (Done) { s.Write(b, off, n); return; }
            var h = new byte[8] { 0x12, 1, 0, 0, 0, 0, 0, 0 };
            BinaryPrimitives.WriteUInt16BigEndian(h.AsSpan(2), (ushort)(n + 8));
            s.Write(h); s.Write(b, off, n); s.Flush();
        }
        public override Task<int> ReadAsync(byte[] b, int o, int n, CancellationToken ct) => Task.FromResult(Read(b, o, n));
        public override ValueTask<int> ReadAsync(Memory<byte> m, CancellationToken ct = default) { var t = new byte[m.Length]; int r = Read(t, 0, t.Length); t.AsSpan(0, r).CopyTo(m.Span); return ValueTask.FromResult(r); }
        public override Task WriteAsync(byte[] b, int o, int n, CancellationToken ct) { Write(b, o, n); return Task.CompletedTask; }
        public override ValueTask WriteAsync(ReadOnlyMemory<byte> m, CancellationToken ct = default) { Write(m.ToArray(), 0, m.Length); return ValueTask.CompletedTask; }
        public override void Flush() => s.Flush();
        public override bool CanRead => true; public override bool CanWrite => true; public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException(); public override long Position { get => 0; set { } }
        public override long Seek(long o, SeekOrigin so) => throw new NotSupportedException();
        public override void SetLength(long v) => throw new NotSupportedException();
    }
}

/// <summary>A result column as sent in COLMETADATA.</summary>
sealed class OutCol
{
    public string Name, BaseName; public SqlType Type; public bool Nullable = true, Identity, Key, Updatable; public int Table;
}

sealed class TdsWriter
{
    readonly MemoryStream m = new();
    public int LastDone = -1;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public byte[] ToArray() => m.ToArray();
    public void B(byte b) => m.WriteByte(b);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); m.Write(s); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); m.Write(s); }
    public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); m.Write(s); }
    public void Bytes(byte[] b) => m.Write(b);
    public void Ucs(string s) => m.Write(Encoding.Unicode.GetBytes(s));
    public void BVar(string s) { B((byte)s.Length); Ucs(s); }
    public void UsVar(string s) { U16(s.Length); Ucs(s); }

    void Token(byte token, Action<TdsWriter> body) { var t = new TdsWriter(); body(t); var b = t.ToArray(); B(token); U16(b.Length); Bytes(b); }

    public void EnvChange(byte type, string nv, string ov) => Token(0xE3, t => { t.B(type); t.BVar(nv); t.BVar(ov); });
    public void EnvChangeBin(byte type, byte[] nv, byte[] ov) => Token(0xE3, t => { t.B(type); t.B((byte)nv.Length); t.Bytes(nv); t.B((byte)ov.Length); t.Bytes(ov); });
    /// <summary>
    /// The state byte and the line number are both fixed at 1, whereas SQL Server sends the state
    /// of the raised error and the line in the batch where it occurred.
    /// </summary>
    public void Message(bool info, int number, byte cls, string msg, string proc = "") =>
        Token(info ? (byte)0xAB : (byte)0xAA, t => { t.I32(number); t.B(1); t.B(cls); t.UsVar(msg); t.BVar(Server.Name); t.BVar(proc); t.I32(1); });
    public void LoginAck() => Token(0xAD, t => { t.B(1); t.Bytes(new byte[] { 0x74, 0, 0, 4 }); t.BVar("Microsoft SQL Server"); t.Bytes(new byte[] { 16, 0, 0x10, 0x00 }); });
    public void Done(byte token, int status, int cmd, long count)
    {
        LastDone = (int)m.Position; B(token); U16(status); U16(cmd); I64(count);
    }
    /// <summary>Clears DONE_MORE on the last DONE written (the end of the response).</summary>
    public void EndDone() { if (LastDone >= 0) { var b = m.GetBuffer(); b[LastDone + 1] &= 0xFE; } }
    public void ReturnStatus(int v) { B(0x79); I32(v); }

    public void ColMetadata(List<OutCol> cols)
    {
        B(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            I32(0);
            U16((c.Nullable ? 1 : 0) | (c.Updatable ? 0x08 : 0) | (c.Identity ? 0x10 : 0));
            TypeInfo(c);
            BVar(c.Name);
        }
    }

    static bool Fixed(OutCol c) => !c.Nullable && (c.Type.IsInt || c.Type.Name is "bit" or "float" or "real" or "datetime" or "smalldatetime");
    static int IntSize(SqlType t) => t.Name switch { "bigint" => 8, "smallint" => 2, "tinyint" => 1, _ => 4 };
    static bool IsMax(SqlType t) => t.Length < 0 || t.Length > (t.IsBinary ? 8000 : 4000);

    void TypeInfo(OutCol c)
    {
        var t = c.Type; bool fx = Fixed(c);
        if (t.IsInt) { if (fx) B((byte)(IntSize(t) switch { 8 => 0x7F, 2 => 0x34, 1 => 0x30, _ => 0x38 })); else { B(0x26); B((byte)IntSize(t)); } }
        else if (t.Name == "bit") { if (fx) B(0x32); else { B(0x68); B(1); } }
        else if (t.Name is "float" or "real") { int n = t.Name == "real" ? 4 : 8; if (fx) B((byte)(n == 4 ? 0x3B : 0x3E)); else { B(0x6D); B((byte)n); } }
        else if (t.Name is "datetime" or "smalldatetime") { int n = t.Name == "datetime" ? 8 : 4; if (fx) B((byte)(n == 8 ? 0x3D : 0x3A)); else { B(0x6F); B((byte)n); } }
        else if (t.Name == "date") B(0x28);
        else if (t.Name is "datetime2" or "datetimeoffset") { B(0x2A); B(7); }
        else if (t.IsDecimal) { B(0x6A); B(17); B((byte)Math.Clamp(t.Precision, 1, 38)); B((byte)t.Scale); }
        else if (t.Name == "uniqueidentifier") { B(0x24); B(16); }
        else if (t.IsBinary) { B(0xA5); U16(IsMax(t) ? 0xFFFF : t.Length); }
        else { bool fixedChar = t.Name is "char" or "nchar" && !IsMax(t); B(fixedChar ? (byte)0xEF : (byte)0xE7); U16(IsMax(t) ? 0xFFFF : 2 * Math.Max(1, t.Length)); Bytes(Collation); }
    }

    public void TabName(List<string> tables) => Token(0xA4, t => { foreach (var n in tables) { t.B(1); t.UsVar(n); } });
    public void ColInfo(List<OutCol> cols) => Token(0xA5, t =>
    {
        for (int i = 0; i < cols.Count; i++)
        {
            var c = cols[i]; bool diff = c.BaseName != null && c.BaseName != c.Name;
            t.B((byte)(i + 1)); t.B((byte)c.Table); t.B((byte)((c.Table == 0 ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (diff ? 0x20 : 0)));
            if (diff) t.BVar(c.BaseName);
        }
    });

    public void Row(List<OutCol> cols, object[] vals, string dateFormat)
    {
        B(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i], vals[i], dateFormat);
    }

    static long ToLong(object v) => v switch
    {
        long l => l, double d => (long)Math.Truncate(d),
        string s => long.TryParse(s.Trim(), out long l) ? l : double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (long)d : throw new SqlError(245, $"Conversion failed when converting the nvarchar value '{s}' to data type int."),
        _ => 0
    };
    static double ToDouble(object v) => v switch
    {
        long l => l, double d => d,
        string s => double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : throw new SqlError(8114, "Error converting data type nvarchar to numeric."),
        _ => 0
    };

    void Value(OutCol c, object v, string df)
    {
        var t = c.Type; bool fx = Fixed(c);
        if (v == null)
        {
            if (t.IsBinary || t.IsString || !(t.IsInt || t.IsNumeric || t.IsDate || t.Name is "bit" or "uniqueidentifier"))
            { if (IsMax(t)) I64(-1); else U16(0xFFFF); }
            else B(0);
            return;
        }
        if (t.IsInt || t.Name == "bit")
        {
            long l = ToLong(v); int n = t.Name == "bit" ? 1 : IntSize(t);
            if (!fx) B((byte)n);
            if (t.Name == "bit") B((byte)(l != 0 ? 1 : 0)); else if (n == 8) I64(l); else if (n == 4) I32((int)l); else if (n == 2) U16((int)l); else B((byte)l);
        }
        else if (t.Name is "float" or "real")
        {
            double d = ToDouble(v);
            if (t.Name == "real") { if (!fx) B(4); var s = new byte[4]; BinaryPrimitives.WriteSingleLittleEndian(s, (float)d); Bytes(s); }
            else { if (!fx) B(8); I64(BitConverter.DoubleToInt64Bits(d)); }
        }
        else if (t.IsDecimal)
        {
            decimal d = v is string s ? decimal.Parse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) : v is long l ? l : (decimal)ToDouble(v);
            d = Math.Round(d, t.Scale, MidpointRounding.AwayFromZero);
            var u = new BigInteger(d * (decimal)Math.Pow(10, t.Scale));
            B(17); B((byte)(u.Sign < 0 ? 0 : 1));
            var mag = BigInteger.Abs(u).ToByteArray(); var b16 = new byte[16]; Array.Copy(mag, b16, Math.Min(16, mag.Length)); Bytes(b16);
        }
        else if (t.IsDate)
        {
            DateTime d = Sql.StoredDate(v, df) ?? throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            switch (t.Name)
            {
                case "datetime":
                    {
                        if (!fx) B(8);
                        long t300 = (long)Math.Round(d.TimeOfDay.Ticks / 10_000.0 * 0.3, MidpointRounding.AwayFromZero); var day = d.Date;
                        if (t300 >= 300L * 86400) { t300 = 0; day = day.AddDays(1); }
                        I32((int)(day - new DateTime(1900, 1, 1)).TotalDays); I32((int)t300); break;
                    }
                case "smalldatetime":
                    if (!fx) B(4);
                    // Seconds are truncated, so 10:15:45 goes out as 10:15. SQL Server rounds
                    // smalldatetime to the nearest minute and would give 10:16.
                    U16((int)(d.Date - new DateTime(1900, 1, 1)).TotalDays); U16((int)d.TimeOfDay.TotalMinutes); break;
                case "date": B(3); Day3(d); break;
                default: B(8); { long tk = d.TimeOfDay.Ticks; for (int i = 0; i < 5; i++) B((byte)(tk >> (8 * i))); } Day3(d); break;
            }
        }
        else if (t.Name == "uniqueidentifier") { B(16); Bytes(Guid.Parse(v.ToString()).ToByteArray()); }
        else if (t.IsBinary)
        {
            var b = v as byte[] ?? Encoding.UTF8.GetBytes(System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
            if (IsMax(t)) Plp(b); else { U16(b.Length); Bytes(b); }
        }
        else
        {
            string s = v switch { double d => d.ToString("0.################", System.Globalization.CultureInfo.InvariantCulture), byte[] b => Encoding.UTF8.GetString(b), _ => System.Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) };
            if (t.Name is "char" or "nchar" && t.Length > 0 && !IsMax(t)) s = s.Length > t.Length ? s[..t.Length] : s.PadRight(t.Length);
            var b2 = Encoding.Unicode.GetBytes(s);
            if (IsMax(t)) Plp(b2); else { U16(b2.Length); Bytes(b2); }
        }
    }
    void Day3(DateTime d) { int days = (int)(d.Date - DateTime.MinValue).TotalDays; B((byte)days); B((byte)(days >> 8)); B((byte)(days >> 16)); }
    void Plp(byte[] b) { I64(b.Length); if (b.Length > 0) { I32(b.Length); Bytes(b); } I32(0); }
}

/// <summary>Reads the parts of client messages (LOGIN7, RPC parameters).</summary>
sealed class TdsReader
{
    readonly byte[] d; public int P;
    public TdsReader(byte[] d, int p = 0) { this.d = d; P = p; }
    public bool More => P < d.Length;
    public byte B() => d[P++];
    public int U16() { int v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(P)); P += 2; return v; }
    public int I32() { int v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(P)); P += 4; return v; }
    public long I64() { long v = BinaryPrimitives.ReadInt64LittleEndian(d.AsSpan(P)); P += 8; return v; }
    public byte[] Bytes(int n) { var r = d.AsSpan(P, n).ToArray(); P += n; return r; }
    public string Ucs(int chars) { var s = Encoding.Unicode.GetString(d, P, chars * 2); P += chars * 2; return s; }
    public string BVar() => Ucs(B());
    public void SkipAllHeaders() { int n = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(P)); P += n; }
    public string At(int offsetField) { int off = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(offsetField)), len = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(offsetField + 2)); return Encoding.Unicode.GetString(d, off, len * 2); }

    byte[] PlpBytes()
    {
        long total = I64(); if (total == -1) return null;
        var ms = new MemoryStream(); int n;
        while ((n = I32()) != 0) ms.Write(Bytes(n));
        return ms.ToArray();
    }

    /// <summary>One RPC parameter value (TYPE_INFO + data) as a storage value (long/double/string/byte[]/null).</summary>
    public object Param(out SqlType type)
    {
        byte ty = B(); int len;
        switch (ty)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                B(); len = B(); if (len == 0) { type = null; return null; }
                switch (ty)
                {
                    case 0x26: type = new SqlType("bigint"); return len switch { 1 => B(), 2 => (short)U16(), 4 => I32(), _ => I64() };
                    case 0x68: type = new SqlType("bit"); return (long)B();
                    case 0x6D: type = new SqlType("float"); return len == 4 ? BinaryPrimitives.ReadSingleLittleEndian(Bytes(4)) : BitConverter.Int64BitsToDouble(I64());
                    case 0x6E: type = new SqlType("money", 0, 19, 4); { long v = len == 4 ? I32() : ((long)I32() << 32) | (uint)I32(); return (double)(v / 10000m); }
                    case 0x24: type = new SqlType("uniqueidentifier"); return new Guid(Bytes(16)).ToString().ToUpperInvariant();
                    default:
                        type = new SqlType("datetime");
                        DateTime dt = len == 8 ? new DateTime(1900, 1, 1).AddDays(I32()).AddMilliseconds(Math.Round(I32() * 10 / 3.0)) : new DateTime(1900, 1, 1).AddDays(U16()).AddMinutes(U16());
                        return Sql.DateText(dt, "datetime");
                }
            case 0x6A: case 0x6C:
                {
                    B(); B(); int scale = B(); len = B(); type = new SqlType("decimal", 0, 38, scale); if (len == 0) return null;
                    int sign = B(); var mag = Bytes(len - 1);
                    var u = new BigInteger(mag.Concat(new byte[] { 0 }).ToArray()); if (sign == 0) u = -u;
                    return (double)((decimal)u / (decimal)Math.Pow(10, scale));
                }
            case 0x28: len = B(); type = new SqlType("date"); if (len == 0) return null; { var b = Bytes(3); return Sql.DateText(DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16), "date"); }
            case 0x2A: case 0x2B:
                {
                    int scale = B(); len = B(); type = new SqlType("datetime2"); if (len == 0) return null;
                    int tl = len - 3 - (ty == 0x2B ? 2 : 0); var tb = Bytes(tl); long ticks = 0; for (int i = tl - 1; i >= 0; i--) ticks = ticks << 8 | tb[i];
                    for (int i = scale; i < 7; i++) ticks *= 10;
                    var db = Bytes(3); if (ty == 0x2B) U16();
                    return Sql.DateText(DateTime.MinValue.AddDays(db[0] | db[1] << 8 | db[2] << 16).AddTicks(ticks), "datetime2");
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                {
                    int max = U16(); Bytes(5); bool uni = ty is 0xE7 or 0xEF; type = new SqlType(uni ? "nvarchar" : "varchar", -1);
                    byte[] b; if (max == 0xFFFF) b = PlpBytes(); else { len = U16(); b = len == 0xFFFF ? null : Bytes(len); }
                    return b == null ? null : uni ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
            case 0xA5: case 0xAD:
                {
                    int max = U16(); type = new SqlType("varbinary", -1);
                    if (max == 0xFFFF) return PlpBytes();
                    len = U16(); return len == 0xFFFF ? null : Bytes(len);
                }
            case 0x63: case 0x23: case 0x22:
                {
                    I32(); if (ty != 0x22) Bytes(5); type = new SqlType(ty == 0x22 ? "image" : "ntext", -1);
                    len = I32(); if (len == -1) return null; var b = Bytes(len);
                    return ty == 0x22 ? b : ty == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
            default: throw new SqlError(8009, $"The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Type 0x{ty:X2} is not supported by the stand-in.");
        }
    }
}
