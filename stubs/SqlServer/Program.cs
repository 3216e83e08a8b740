// Stand-in for Microsoft SQL Server: speaks as much TDS 7.4 as Mono's SqlClient uses (PRELOGIN, LOGIN7,
// SQL batches, RPC of stored procedures and sp_executesql) on 127.0.0.1 and runs each statement on PostgreSQL.
// Settings: TDS_PORT (1433), PG_CONNECTION (the PostgreSQL connection string).
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

// Accepts clients only on the loopback address, giving each its own background thread and
// PostgreSQL connection. Each statement goes to PostgreSQL with only select top rewritten, so
// T-SQL that PostgreSQL does not share, apart from the three helpers created at start, fails there
// rather than running as on SQL Server.
var port = int.Parse(Environment.GetEnvironmentVariable("TDS_PORT") ?? "1433");
var pg = Environment.GetEnvironmentVariable("PG_CONNECTION") ?? "Host=127.0.0.1;Username=postgres;Password=postgres;Database=broking";
using (var c = new NpgsqlConnection(pg))
{
    c.Open();
    // The T-SQL that the pages' statements use and PostgreSQL lacks
    new NpgsqlCommand(@"create or replace function isnull(anycompatible, anycompatible) returns anycompatible language sql immutable as 'select coalesce($1, $2)';
create or replace function getdate() returns timestamp language sql as 'select localtimestamp';
do $$ begin create operator + (leftarg = text, rightarg = text, function = textcat); exception when duplicate_function then null; end $$;", c).ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new TdsSession(client, pg).Run()) { IsBackground = true }.Start();
}

class TdsSession
{
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly NpgsqlConnection db;
    readonly MemoryStream buf = new MemoryStream();
    readonly BinaryWriter o;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public TdsSession(TcpClient c, string pg)
    {
        client = c;
        net = c.GetStream();
        db = new NpgsqlConnection(pg);
        o = new BinaryWriter(buf, Encoding.Unicode);
    }

    public void Run()
    {
        try
        {
            db.Open();
            while (true)
            {
                byte[] m = Read(out byte type);
                // Types 18, 16, 1 and 3 are PRELOGIN, LOGIN7, SQL batch and RPC. A login is
                // acknowledged without reading its user or password, whereas SQL Server checks
                // them. Any other type, an attention included, gets no answer, whereas SQL Server
                // acknowledges an attention.
                if (type == 18) Prelogin();
                else if (type == 16) { LoginAck(); Send(); }
                else if (type == 1) { var r = new BinaryReader(new MemoryStream(m), Encoding.Unicode); SkipHeaders(r); Execute(Encoding.Unicode.GetString(m, (int)r.BaseStream.Position, m.Length - (int)r.BaseStream.Position), new List<NpgsqlParameter>(), 0xFD); Send(); }
                else if (type == 3) { Rpc(m); Send(); }
            }
        }
        catch (Exception) { }
        finally { db.Dispose(); client.Close(); }
    }

    byte[] Read(out byte type)
    {
        var msg = new MemoryStream();
        type = 0;
        byte status;
        do
        {
            byte[] h = Exactly(8);
            type = h[0];
            status = h[1];
            msg.Write(Exactly(((h[2] << 8) | h[3]) - 8));
        } while ((status & 1) == 0);
        return msg.ToArray();
    }

    byte[] Exactly(int n)
    {
        byte[] b = new byte[n];
        for (int got = 0, k; got < n; got += k)
            if ((k = net.Read(b, got, n - got)) == 0) throw new EndOfStreamException();
        return b;
    }

    void Send(byte type = 4)
    {
        byte[] all = buf.ToArray();
        int off = 0;
        do
        {
            int len = Math.Min(4088, all.Length - off);
            byte[] h = { type, (byte)(off + len >= all.Length ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, 1, 0 };
            net.Write(h);
            net.Write(all, off, len);
            off += len;
        } while (off < all.Length);
        buf.SetLength(0);
    }

    void Prelogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, MARS
        o.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2, 0, 0 });
        Send();
    }

    void Token(byte token, Action body)
    {
        o.Write(token);
        long at = buf.Position;
        o.Write((ushort)0);
        body();
        long end = buf.Position;
        buf.Position = at;
        o.Write((ushort)(end - at - 2));
        buf.Position = end;
    }

    void BVarChar(string s) { o.Write((byte)s.Length); o.Write(Encoding.Unicode.GetBytes(s)); }
    void UsVarChar(string s) { o.Write((ushort)s.Length); o.Write(Encoding.Unicode.GetBytes(s)); }

    void LoginAck()
    {
        Token(0xE3, () => { o.Write((byte)7); o.Write((byte)5); o.Write(Collation); o.Write((byte)0); });
        Token(0xAD, () => { o.Write((byte)1); o.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar("SQL Server"); o.Write(new byte[] { 16, 0, 0, 0 }); });
        Done(0xFD, 0, 0);
    }

    void Done(byte token, ushort status, long count)
    {
        o.Write(token);
        o.Write(status);
        o.Write((ushort)0xC1);
        o.Write(count);
    }

    static void SkipHeaders(BinaryReader r) => r.BaseStream.Position = r.ReadUInt32();

    void Rpc(byte[] m)
    {
        var r = new BinaryReader(new MemoryStream(m), Encoding.Unicode);
        SkipHeaders(r);
        ushort nameLen = r.ReadUInt16();
        // Of the procedure ids that a call may send in place of a name, only 10 is known; any
        // other gives an empty name, which SQL Server would run as its built-in procedure.
        string proc = nameLen == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(r.ReadChars(nameLen));
        r.ReadUInt16();
        var names = new List<string>();
        var values = new List<object>();
        while (r.BaseStream.Position < m.Length)
        {
            names.Add(new string(r.ReadChars(r.ReadByte())).TrimStart('@'));
            r.ReadByte();
            values.Add(Value(r));
        }
        var ps = new List<NpgsqlParameter>();
        string sql;
        if (proc == "sp_executesql")
        {
            sql = (string)values[0];
            for (int i = 2; i < names.Count; i++) ps.Add(Param(names[i], values[i]));
        }
        else
        {
            var args = new List<string>();
            for (int i = 0; i < names.Count; i++) { args.Add("\"" + names[i].ToLowerInvariant() + "\" => $" + (i + 1)); ps.Add(Param(null, values[i])); }
            sql = "select * from " + proc.Replace("[", "").Replace("]", "").Replace("dbo.", "") + "(" + string.Join(", ", args) + ")";
        }
        // No RETURNSTATUS or output parameter values follow here, which SQL Server sends after a
        // stored procedure call.
        Execute(sql, ps, 0xFE);
    }

    // Values reach PostgreSQL as text of unknown type, so that it infers the type from the statement
    static NpgsqlParameter Param(string name, object v) => new NpgsqlParameter { ParameterName = name ?? "", NpgsqlDbType = NpgsqlDbType.Unknown, Value = v ?? DBNull.Value };

    // The parameter types that SqlClient sends for the pages' values: int, bit, datetime, decimal, (n)varchar
    static object Value(BinaryReader r)
    {
        byte t = r.ReadByte();
        if (t == 0x26 || t == 0x68 || t == 0x6F)
        {
            r.ReadByte();
            int len = r.ReadByte();
            if (len == 0) return null;
            byte[] b = r.ReadBytes(len);
            if (t == 0x6F) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3)).ToString("yyyy-MM-dd HH:mm:ss.fff");
            return new BigInteger(b).ToString();
        }
        if (t == 0x6A || t == 0x6C)
        {
            r.ReadByte(); r.ReadByte();
            int scale = r.ReadByte(), len = r.ReadByte();
            if (len == 0) return null;
            bool positive = r.ReadByte() == 1;
            string digits = new BigInteger(r.ReadBytes(len - 1), true).ToString().PadLeft(scale + 1, '0');
            return (positive ? "" : "-") + digits.Substring(0, digits.Length - scale) + (scale > 0 ? "." + digits.Substring(digits.Length - scale) : "");
        }
        if (t != 0xE7 && t != 0xA7 && t != 0xEF && t != 0xAF) throw new NotSupportedException("TDS type 0x" + t.ToString("X2"));
        ushort max = r.ReadUInt16();
        r.ReadBytes(5);
        byte[] text;
        if (max == 0xFFFF)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (uint n; (n = r.ReadUInt32()) != 0;) ms.Write(r.ReadBytes((int)n));
            text = ms.ToArray();
        }
        else
        {
            ushort len = r.ReadUInt16();
            if (len == 0xFFFF) return null;
            text = r.ReadBytes(len);
        }
        return t == 0xE7 || t == 0xEF ? Encoding.Unicode.GetString(text) : Encoding.Latin1.GetString(text);
    }

    static string Rewrite(string sql)
    {
        // select top N ... becomes select ... limit N, within its own parentheses
        for (Match m; (m = Regex.Match(sql, @"\bselect\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase)).Success;)
        {
            int i = m.Index + m.Length, depth = 0;
            bool quoted = false;
            for (; i < sql.Length; i++)
            {
                char ch = sql[i];
                if (ch == '\'') quoted = !quoted;
                else if (!quoted && ch == '(') depth++;
                else if (!quoted && ((ch == ')' && depth-- == 0) || (ch == ';' && depth == 0))) break;
            }
            sql = sql.Substring(0, m.Index) + "select " + sql.Substring(m.Index + m.Length, i - m.Index - m.Length) + " limit " + m.Groups[1].Value + sql.Substring(i);
        }
        return sql;
    }

    void Execute(string sql, List<NpgsqlParameter> ps, byte doneToken)
    {
        try
        {
            using var cmd = new NpgsqlCommand(Rewrite(sql), db);
            cmd.Parameters.AddRange(ps.ToArray());
            using var reader = cmd.ExecuteReader();
            do
            {
                if (reader.FieldCount > 0) ResultSet(reader);
            } while (reader.NextResult());
            Done(doneToken, 0x10, Math.Max(reader.RecordsAffected, 0));
        }
        catch (Exception ex)
        {
            // Every failure reaches the client as error 50000, severity 16, from server postgres,
            // whereas SQL Server gives each error its own number and severity.
            Token(0xAA, () => { o.Write(50000); o.Write((byte)1); o.Write((byte)16); UsVarChar(ex is PostgresException pe ? pe.MessageText : ex.Message); BVarChar("postgres"); BVarChar(""); o.Write(1); });
            Done(doneToken, 0x02, 0);
        }
    }

    // Column types: int (INTN 4 or 8), datetime, decimal (scale of the widest value), else nvarchar(max)
    void ResultSet(NpgsqlDataReader reader)
    {
        int n = reader.FieldCount;
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[n];
            reader.GetValues(row);
            rows.Add(row);
        }
        var types = new byte[n][];
        o.Write((byte)0x81);
        o.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            Type k = reader.GetFieldType(i);
            byte scale = 0;
            foreach (var row in rows) if (row[i] is decimal d) scale = Math.Max(scale, d.Scale);
            types[i] = k == typeof(short) || k == typeof(int) ? new byte[] { 0x26, 4 } : k == typeof(long) ? new byte[] { 0x26, 8 } : k == typeof(DateTime) ? new byte[] { 0x6F, 8 } : k == typeof(decimal) ? new byte[] { 0x6A, 17, 38, scale }
                : new byte[] { 0xE7, 0xFF, 0xFF }.Concat(Collation).ToArray();
            o.Write(0);
            o.Write((ushort)1);
            o.Write(types[i]);
            BVarChar(reader.GetName(i));
        }
        foreach (var row in rows)
        {
            o.Write((byte)0xD1);
            for (int i = 0; i < n; i++)
            {
                object v = row[i];
                byte t = types[i][0];
                if (t == 0xE7)
                {
                    byte[] b = v is DBNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                    o.Write(b == null ? ulong.MaxValue : (ulong)b.Length);
                    if (b != null && b.Length > 0) { o.Write(b.Length); o.Write(b); }
                    if (b != null) o.Write(0);
                    continue;
                }
                o.Write(v is DBNull ? (byte)0 : types[i][1]);
                if (v is DBNull) continue;
                if (t == 0x26 && types[i][1] == 4) o.Write(Convert.ToInt32(v));
                else if (t == 0x26) o.Write((long)v);
                else if (t == 0x6F) { var d = (DateTime)v; o.Write((d.Date - new DateTime(1900, 1, 1)).Days); o.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)); }
                else
                {
                    decimal d = (decimal)v;
                    o.Write((byte)(d < 0 ? 0 : 1));
                    var mag = new byte[16];
                    BigInteger.Abs(new BigInteger(d * (decimal)Math.Pow(10, types[i][3]))).TryWriteBytes(mag, out _, true);
                    o.Write(mag);
                }
            }
        }
        Done(0xFF, 0x11, rows.Count);
    }
}
