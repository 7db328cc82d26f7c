// SQL Server stand-in: a stub, not part of the product.
// SQL Server can't be had on these machines, so this small server takes its place for the tests
// and the example. It listens on 127.0.0.1, speaks the part of TDS 7.4 that Mono's
// System.Data.SqlClient uses (PRELOGIN, LOGIN7, SQL batches, RPC calls of sp_executesql) and hands
// every statement, translated from the T-SQL that the data-access code writes, to an in-memory
// SQLite database that it first fills with the schema script.
// Usage: dotnet SqlServerStandIn.dll <port, 0 for any free one> <schema.sql>
// It prints "listening on <port>" once it accepts connections.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

// The schema is loaded into an in-memory SQLite database, so all data is lost when the process
// ends, unlike SQL Server, which keeps its databases on disk.
var database = new Database(File.ReadAllText(args[1]));
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine("listening on " + ((IPEndPoint)listener.LocalEndpoint).Port);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    // All sessions share this one database and Execute locks it, so statements from different
    // connections run one at a time, unlike SQL Server, which runs sessions concurrently.
    new Thread(() => new Session(client, database).Run()) { IsBackground = true }.Start();
}

/// <summary>One client connection: reads TDS messages and answers each.</summary>
class Session
{
    const int PacketSize = 4096;
    readonly TcpClient client;
    readonly Database database;

    public Session(TcpClient client, Database database)
    {
        this.client = client;
        this.database = database;
    }

    public void Run()
    {
        using (client)
        {
            client.NoDelay = true;
            NetworkStream stream = client.GetStream();
            try
            {
                while (true)
                {
                    byte type;
                    byte[] message = ReadMessage(stream, out type);
                    if (message == null)
                        return;
                    var w = new TokenWriter();
                    switch (type)
                    {
                        case 0x12: PreLogin(w); break;
                        case 0x10: Login(w, message); break;
                        case 0x01: Batch(w, message); break;
                        case 0x03: Rpc(w, message); break;
                        // Any other message type, such as an attention (cancel) or a transaction
                        // request, only gets an error here, whereas SQL Server acts on it.
                        default: w.Error("Unsupported TDS message type " + type); w.Done(0xFD, 0x02, 0, 0); break;
                    }
                    Send(stream, w.ToArray());
                }
            }
            catch (IOException)
            {
            }
        }
    }

    static byte[] ReadMessage(Stream s, out byte type)
    {
        var message = new MemoryStream();
        type = 0;
        while (true)
        {
            byte[] header = ReadExactly(s, 8);
            if (header == null)
                return null;
            type = header[0];
            int length = (header[2] << 8) | header[3];
            message.Write(ReadExactly(s, length - 8));
            if ((header[1] & 0x01) != 0)
                return message.ToArray();
        }
    }

    static byte[] ReadExactly(Stream s, int count)
    {
        var buffer = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = s.Read(buffer, read, count - read);
            if (n == 0)
                return null;
            read += n;
        }
        return buffer;
    }

    static void Send(Stream s, byte[] payload)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            // Responses are always cut into packets of PacketSize bytes, the size announced at
            // login, whatever size the client asked for; SQL Server uses the packet size the
            // client requests.
            int chunk = Math.Min(PacketSize - 8, payload.Length - offset);
            bool last = offset + chunk == payload.Length;
            int length = chunk + 8;
            byte[] packet = new byte[length];
            new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 0, packetId++, 0 }.CopyTo(packet, 0);
            Array.Copy(payload, offset, packet, 8, chunk);
            s.Write(packet);
            offset += chunk;
        } while (offset < payload.Length);
        s.Flush();
    }

    static void PreLogin(TokenWriter w)
    {
        // Options VERSION, ENCRYPTION (2: not supported, so no TLS), INSTOPT, THREADID, MARS.
        byte[] data = { 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00 };
        int[] offsets = { 0, 6, 7, 8, 8 };
        int[] lengths = { 6, 1, 1, 0, 1 };
        int start = 5 * 5 + 1;
        for (int i = 0; i < 5; i++)
        {
            w.Byte((byte)i);
            w.UInt16BE(start + offsets[i]);
            w.UInt16BE(lengths[i]);
        }
        w.Byte(0xFF);
        w.Bytes(data);
    }

    static void Login(TokenWriter w, byte[] login)
    {
        // The login's user name and password are never read, so every login succeeds, unlike SQL
        // Server, which checks them.
        int offset = BitConverter.ToUInt16(login, 68), length = BitConverter.ToUInt16(login, 70);
        // Any database name is accepted and every connection sees the same data, whereas SQL
        // Server refuses a login to a database that does not exist.
        string databaseName = length > 0 ? Encoding.Unicode.GetString(login, offset, length * 2) : "master";
        w.EnvChange(1, TokenWriter.BVarChar(databaseName), TokenWriter.BVarChar("master"));
        w.EnvChange(7, new byte[] { 5 }.Concat(TokenWriter.Collation).ToArray(), new byte[] { 0 });
        w.EnvChange(4, TokenWriter.BVarChar(PacketSize.ToString()), TokenWriter.BVarChar(PacketSize.ToString()));
        byte[] name = TokenWriter.BVarChar("SQL Server stand-in");
        w.Byte(0xAD);
        w.UInt16((ushort)(1 + 4 + name.Length + 4));
        w.Byte(1);
        w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        w.Bytes(name);
        w.Bytes(new byte[] { 15, 0, 0, 0 });
        w.Done(0xFD, 0, 0, 0);
    }

    void Batch(TokenWriter w, byte[] message)
    {
        int headers = BitConverter.ToInt32(message, 0);
        string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
        Execute(w, sql, new Dictionary<string, object>(), 0xFD);
        w.Done(0xFD, 0, 0, 0);
    }

    void Rpc(TokenWriter w, byte[] message)
    {
        var r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
        r.ReadBytes(r.ReadInt32() - 4);
        int nameLength = r.ReadUInt16();
        bool executeSql = nameLength == 0xFFFF
            ? r.ReadUInt16() == 10
            : new string(r.ReadChars(nameLength)).Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
        r.ReadUInt16();
        var values = new List<KeyValuePair<string, object>>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = new string(r.ReadChars(r.ReadByte()));
            byte status = r.ReadByte();
            object value = ParameterReader.ReadValue(r);
            // A parameter sent as "default" (SqlClient does so for a null Value) is not supplied.
            if ((status & 0x02) == 0)
                values.Add(new KeyValuePair<string, object>(name, value));
        }
        if (!executeSql || values.Count == 0)
        {
            w.Error("Only sp_executesql is supported.");
            w.Done(0xFE, 0x02, 0, 0);
            return;
        }
        var parameters = new Dictionary<string, object>();
        foreach (var p in values.Skip(2))
            parameters[p.Key.ToLowerInvariant()] = p.Value;
        bool ok = Execute(w, (string)values[0].Value, parameters, 0xFF);
        w.Byte(0x79);
        w.Int32(ok ? 0 : 1);
        w.Done(0xFE, (ushort)(ok ? 0 : 0x02), 0, 0);
    }

    /// <summary>Runs each statement of the text and writes its results, closing each with a done token.</summary>
    bool Execute(TokenWriter w, string sql, Dictionary<string, object> parameters, byte doneToken)
    {
        lock (database)
        {
            foreach (string statement in Translator.SplitBatch(sql))
            {
                try
                {
                    Result result = database.Run(statement, parameters);
                    if (result.Columns != null)
                        w.ResultSet(result);
                    w.Done(doneToken, 0x01 | 0x10, 0, result.RowCount);
                }
                catch (SqliteException e)
                {
                    w.Error(e.Message);
                    w.Done(doneToken, 0x01 | 0x02, 0, 0);
                    return false;
                }
            }
        }
        return true;
    }
}

/// <summary>Reads one RPC parameter: its TYPE_INFO, then its value.</summary>
static class ParameterReader
{
    public static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: // INTN
            {
                r.ReadByte();
                int length = r.ReadByte();
                switch (length)
                {
                    case 0: return null;
                    case 1: return (long)r.ReadByte();
                    case 2: return (long)r.ReadInt16();
                    case 4: return (long)r.ReadInt32();
                    default: return r.ReadInt64();
                }
            }
            case 0x68: // BITN
                r.ReadByte();
                return r.ReadByte() == 0 ? null : (object)(long)r.ReadByte();
            case 0x6F: // DATETIMN
            {
                r.ReadByte();
                int length = r.ReadByte();
                if (length == 0)
                    return null;
                return SqlDate.Format(SqlDate.FromTds(r.ReadInt32(), r.ReadUInt32()));
            }
            case 0x6A: // DECIMALN
            case 0x6C: // NUMERICN
            {
                r.ReadByte();
                r.ReadByte();
                int scale = r.ReadByte();
                int length = r.ReadByte();
                if (length == 0)
                    return null;
                bool positive = r.ReadByte() == 1;
                byte[] magnitude = r.ReadBytes(length - 1);
                var value = new System.Numerics.BigInteger(magnitude, isUnsigned: true);
                // The decimal parameter becomes a double, so digits beyond a double's precision
                // are lost, unlike SQL Server, which keeps the exact decimal value.
                double d = (double)value / Math.Pow(10, scale);
                return positive ? d : -d;
            }
            case 0xE7: // NVARCHAR
            {
                int max = r.ReadUInt16();
                r.ReadBytes(5);
                byte[] bytes = max == 0xFFFF ? ReadPlp(r) : ReadShortBytes(r);
                return bytes == null ? null : Encoding.Unicode.GetString(bytes);
            }
            case 0xA5: // BIGVARBINARY
            {
                int max = r.ReadUInt16();
                return max == 0xFFFF ? ReadPlp(r) : ReadShortBytes(r);
            }
            default:
                // Any other parameter type throws, and Run then closes the connection without
                // sending an error token, unlike SQL Server, which accepts those types.
                throw new IOException("Unsupported parameter type " + type);
        }
    }

    static byte[] ReadShortBytes(BinaryReader r)
    {
        int length = r.ReadUInt16();
        return length == 0xFFFF ? null : r.ReadBytes(length);
    }

    static byte[] ReadPlp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue)
            return null;
        var data = new MemoryStream();
        int chunk;
        while ((chunk = r.ReadInt32()) != 0)
            data.Write(r.ReadBytes(chunk));
        return data.ToArray();
    }
}

/// <summary>SQL Server's datetime: days since 1900 and 1/300 s ticks; kept in SQLite as text.</summary>
static class SqlDate
{
    const string Pattern = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly DateTime Epoch = new DateTime(1900, 1, 1);

    public static DateTime FromTds(int days, uint ticks) =>
        Epoch.AddDays(days).AddMilliseconds(Math.Round(ticks * 10.0 / 3));

    public static string Format(DateTime t) => t.ToString(Pattern, CultureInfo.InvariantCulture);

    public static DateTime Parse(string s) =>
        DateTime.ParseExact(s, Pattern, CultureInfo.InvariantCulture);

    /// <summary>Rounds to SQL Server's precision of 1/300 s.</summary>
    public static DateTime Round(DateTime t)
    {
        var (days, ticks) = ToTds(t);
        return FromTds(days, ticks);
    }

    public static (int, uint) ToTds(DateTime t)
    {
        int days = (int)(t.Date - Epoch).TotalDays;
        uint ticks = (uint)Math.Round((t - t.Date).TotalMilliseconds * 0.3);
        return (days, ticks);
    }
}

/// <summary>A statement's result: columns with their SQL Server types and rows, or a row count.</summary>
class Result
{
    public List<(string Name, string Type)> Columns;
    public List<object[]> Rows = new List<object[]>();
    public long RowCount;
}

/// <summary>The SQLite database behind the stand-in, with the SQL Server type of every column.</summary>
class Database
{
    readonly SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
    readonly Dictionary<string, string> columnTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public Database(string schema)
    {
        connection.Open();
        connection.CreateFunction("getdate", () => SqlDate.Format(SqlDate.Round(DateTime.Now)), false);
        connection.CreateFunction("year", (object t) => DatePart(t, d => d.Year));
        connection.CreateFunction("month", (object t) => DatePart(t, d => d.Month));
        connection.CreateFunction("day", (object t) => DatePart(t, d => d.Day));
        connection.CreateFunction("str", (object value, long length) => Str(value, (int)length));
        foreach (string statement in Translator.SplitBatch(Regex.Replace(schema, @"(?m)^\s*--.*$", "")))
        {
            Match table = Regex.Match(statement, @"^\s*create\s+table\s+(\w+)\s*\((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (table.Success)
                Run(CreateTable(table.Groups[1].Value, table.Groups[2].Value), new Dictionary<string, object>());
            else
                Run(statement, new Dictionary<string, object>());
        }
    }

    static object DatePart(object value, Func<DateTime, int> part) =>
        value is string s ? (object)(long)part(SqlDate.Parse(s)) : null;

    /// <summary>T-SQL's STR: the number rounded and right-aligned to the width, or stars when longer.</summary>
    static string Str(object value, int length)
    {
        if (value == null || value is DBNull)
            return null;
        string s = Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
        return s.Length > length ? new string('*', length) : s.PadLeft(length);
    }

    /// <summary>Turns a T-SQL column list into SQLite's and records each column's type.</summary>
    string CreateTable(string name, string body)
    {
        var columns = new List<string>();
        foreach (string item in Translator.SplitTopLevel(body, ','))
        {
            Match c = Regex.Match(item.Trim(), @"^(\w+)\s+(\w+(?:\s*\([^)]*\))?)(.*)$", RegexOptions.Singleline);
            string column = c.Groups[1].Value, type = c.Groups[2].Value.ToLowerInvariant(), rest = c.Groups[3].Value;
            columnTypes[name + "." + column] = type;
            if (Regex.IsMatch(rest, @"\bidentity\b", RegexOptions.IgnoreCase))
            {
                columns.Add(column + " INTEGER PRIMARY KEY AUTOINCREMENT");
                continue;
            }
            // Only nvarchar columns compare without case; varchar and char columns keep SQLite's
            // case-sensitive comparison, unlike SQL Server under the case-insensitive collation
            // sent at login.
            string storage = Regex.IsMatch(type, @"^(int|bigint|tinyint|bit)$") ? "INTEGER"
                : type.StartsWith("decimal") ? "REAL"
                : type.StartsWith("varbinary") ? "BLOB"
                : type.StartsWith("nvarchar") ? "TEXT COLLATE NOCASE"
                : "TEXT";
            columns.Add(column + " " + storage + rest);
        }
        return "create table " + name + " (" + string.Join(",", columns) + ")";
    }

    public Result Run(string tsql, Dictionary<string, object> parameters)
    {
        string sql = Translator.Translate(tsql);
        using var command = new SqliteCommand(sql, connection);
        foreach (var p in parameters)
            command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
        // Parameters that the statement does not use are left out, as SQL Server ignores them.
        foreach (SqliteParameter p in command.Parameters.Cast<SqliteParameter>().ToList())
            if (!Regex.IsMatch(sql, Regex.Escape(p.ParameterName) + @"\b"))
                command.Parameters.Remove(p);
        foreach (Match p in Regex.Matches(sql, @"@\w+"))
            if (!parameters.ContainsKey(p.Value))
                throw new SqliteException(string.Format("The parameterized query expects the parameter '{0}', which was not supplied.", p.Value), 1);
        var result = new Result();
        using var reader = command.ExecuteReader();
        if (reader.FieldCount == 0)
        {
            result.RowCount = reader.RecordsAffected;
            return result;
        }
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            result.Rows.Add(row);
        }
        result.RowCount = result.Rows.Count;
        result.Columns = new List<(string, string)>();
        var schema = reader.GetSchemaTable();
        for (int i = 0; i < reader.FieldCount; i++)
        {
            string name = reader.GetName(i);
            string table = schema.Rows[i]["BaseTableName"] as string, column = schema.Rows[i]["BaseColumnName"] as string;
            string type;
            if (!string.IsNullOrEmpty(table) && columnTypes.TryGetValue(table + "." + column, out type))
            {
                result.Columns.Add((name, type));
                continue;
            }
            // An expression: count(*) comes as int, sum of bigint as bigint and @@identity as
            // numeric, as from SQL Server; an expression without alias has no name there.
            object sample = result.Rows.Select(r => r[i]).FirstOrDefault(v => !(v is DBNull));
            if (name.StartsWith("last_insert_rowid()", StringComparison.OrdinalIgnoreCase))
                type = "numeric(38,0)";
            else if (name.StartsWith("sum(", StringComparison.OrdinalIgnoreCase))
                type = "bigint";
            else
                type = sample is string ? "nvarchar" : "int";
            result.Columns.Add((name.Contains('(') ? "" : name, type));
        }
        return result;
    }
}

/// <summary>Rewrites the T-SQL that the data-access code writes into SQLite's dialect.</summary>
static class Translator
{
    /// <summary>Splits a batch at ';' and before "select @@identity", which T-SQL lets follow an INSERT.</summary>
    public static IEnumerable<string> SplitBatch(string sql)
    {
        foreach (string part in SplitTopLevel(sql, ';'))
            foreach (string statement in Regex.Split(part, @"(?i)\s(?=select\s+@@identity)"))
                if (statement.Trim().Length > 0)
                    yield return statement;
    }

    /// <summary>Splits at a separator that stands outside quotes and parentheses.</summary>
    public static List<string> SplitTopLevel(string text, char separator)
    {
        var parts = new List<string>();
        int depth = 0, start = 0;
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\'')
                quoted = !quoted;
            else if (!quoted && c == '(')
                depth++;
            else if (!quoted && c == ')')
                depth--;
            else if (!quoted && depth == 0 && c == separator)
            {
                parts.Add(text.Substring(start, i - start));
                start = i + 1;
            }
        }
        parts.Add(text.Substring(start));
        return parts;
    }

    public static string Translate(string sql)
    {
        // Outside quotes: parameter names lose their case, as SQL Server ignores it.
        var builder = new StringBuilder();
        foreach (Match m in Regex.Matches(sql, @"'(?:[^']|'')*'|[^']+"))
        {
            string part = m.Value;
            if (part.StartsWith("'"))
            {
                // A bit column is compared with 'True' or 'False'; SQLite keeps bits as 1 and 0.
                string inner = part.Trim('\'');
                // Every quoted 'True' or 'False' becomes 1 or 0 wherever it appears, so such a
                // word written into a text column arrives as 1 or 0, unlike SQL Server, which
                // keeps the literal.
                builder.Append(inner.Equals("True", StringComparison.OrdinalIgnoreCase) ? "1"
                    : inner.Equals("False", StringComparison.OrdinalIgnoreCase) ? "0" : part);
                continue;
            }
            part = Regex.Replace(part, @"@@identity\b", "last_insert_rowid()", RegexOptions.IgnoreCase);
            part = Regex.Replace(part, @"@\w+", p => p.Value.ToLowerInvariant());
            // '+' between two STR() calls joins strings.
            part = Regex.Replace(part, @"\)\s*\+\s*(?=str\s*\()", ")||", RegexOptions.IgnoreCase);
            builder.Append(part);
        }
        sql = builder.ToString();
        // DELETE without FROM and INSERT without INTO.
        sql = Regex.Replace(sql, @"^\s*delete(?!\s+from\b)\s+", "delete from ", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"^\s*insert(?!\s+into\b)\s+", "insert into ", RegexOptions.IgnoreCase);
        // SELECT TOP n becomes LIMIT n at the end.
        Match top = Regex.Match(sql, @"^\s*select\s+(distinct\s+)?top\s+(\d+)\s+", RegexOptions.IgnoreCase);
        if (top.Success)
            sql = "select " + top.Groups[1].Value + sql.Substring(top.Length) + " limit " + top.Groups[2].Value;
        return sql;
    }
}

/// <summary>Writes TDS tokens into a message.</summary>
class TokenWriter
{
    /// <summary>Latin1_General, case-insensitive: the default collation sent at login.</summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly MemoryStream stream = new MemoryStream();

    public byte[] ToArray() => stream.ToArray();
    public void Byte(byte b) => stream.WriteByte(b);
    public void Bytes(byte[] b) => stream.Write(b);
    public void UInt16(ushort v) => Bytes(BitConverter.GetBytes(v));
    public void UInt16BE(int v) { Byte((byte)(v >> 8)); Byte((byte)v); }
    public void Int32(int v) => Bytes(BitConverter.GetBytes(v));

    public static byte[] BVarChar(string s)
    {
        byte[] text = Encoding.Unicode.GetBytes(s);
        return new[] { (byte)s.Length }.Concat(text).ToArray();
    }

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3);
        UInt16((ushort)(1 + newValue.Length + oldValue.Length));
        Byte(type);
        Bytes(newValue);
        Bytes(oldValue);
    }

    public void Done(byte token, ushort status, ushort command, long rows)
    {
        Byte(token);
        UInt16(status);
        UInt16(command);
        Bytes(BitConverter.GetBytes(rows));
    }

    public void Error(string message)
    {
        byte[] text = Encoding.Unicode.GetBytes(message), server = BVarChar("standin"), proc = BVarChar("");
        Byte(0xAA);
        UInt16((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + proc.Length + 4));
        // Every error carries the same number, state and severity whatever went wrong, unlike SQL
        // Server, which reports the number of the specific error.
        Int32(50000);
        Byte(1);
        Byte(16);
        UInt16((ushort)message.Length);
        Bytes(text);
        Bytes(server);
        Bytes(proc);
        Int32(1);
    }

    public void ResultSet(Result result)
    {
        Byte(0x81);
        UInt16((ushort)result.Columns.Count);
        var kinds = new List<string>();
        for (int i = 0; i < result.Columns.Count; i++)
        {
            var (name, type) = result.Columns[i];
            Int32(0);
            UInt16(0x0001);
            string kind = Regex.Match(type, @"^\w+").Value;
            kinds.Add(kind);
            switch (kind)
            {
                case "bigint": Byte(0x26); Byte(8); break;
                case "int": Byte(0x26); Byte(4); break;
                case "tinyint": Byte(0x26); Byte(1); break;
                case "bit": Byte(0x68); Byte(1); break;
                case "datetime": Byte(0x6F); Byte(8); break;
                case "decimal": case "numeric":
                    Byte(0x6A); Byte(17); Byte(38); Byte((byte)Scale(type)); break;
                case "varbinary":
                    Byte(0xA5); UInt16(0xFFFF); break;
                default:
                    Byte(0xE7); UInt16(0xFFFF); Bytes(Collation); break;
            }
            Bytes(BVarChar(name));
        }
        foreach (object[] row in result.Rows)
        {
            Byte(0xD1);
            for (int i = 0; i < row.Length; i++)
                Value(kinds[i], Scale(result.Columns[i].Type), row[i]);
        }
    }

    static int Scale(string type)
    {
        Match m = Regex.Match(type, @",\s*(\d+)");
        return m.Success ? int.Parse(m.Groups[1].Value) : 0;
    }

    void Value(string kind, int scale, object value)
    {
        bool isNull = value == null || value is DBNull;
        switch (kind)
        {
            case "bigint": case "int": case "tinyint": case "bit":
            {
                int size = kind == "bigint" ? 8 : kind == "int" ? 4 : 1;
                Byte((byte)(isNull ? 0 : size));
                if (!isNull)
                    Bytes(BitConverter.GetBytes(Convert.ToInt64(value, CultureInfo.InvariantCulture)).Take(size).ToArray());
                break;
            }
            case "datetime":
                Byte((byte)(isNull ? 0 : 8));
                if (!isNull)
                {
                    var (days, ticks) = SqlDate.ToTds(SqlDate.Parse(value.ToString()));
                    Int32(days);
                    Bytes(BitConverter.GetBytes(ticks));
                }
                break;
            case "decimal": case "numeric":
                Byte((byte)(isNull ? 0 : 17));
                if (!isNull)
                {
                    decimal d = Math.Round(Convert.ToDecimal(value, CultureInfo.InvariantCulture) * (decimal)Math.Pow(10, scale));
                    Byte((byte)(d < 0 ? 0 : 1));
                    byte[] magnitude = new System.Numerics.BigInteger(Math.Abs(d)).ToByteArray();
                    Bytes(magnitude.Concat(new byte[16]).Take(16).ToArray());
                }
                break;
            case "varbinary":
                Plp(isNull ? null : (byte[])value);
                break;
            default:
                Plp(isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture)));
                break;
        }
    }

    /// <summary>A value of a MAX type: total length, one chunk, terminator.</summary>
    void Plp(byte[] data)
    {
        if (data == null)
        {
            Bytes(BitConverter.GetBytes(ulong.MaxValue));
            return;
        }
        Bytes(BitConverter.GetBytes((ulong)data.Length));
        if (data.Length > 0)
        {
            Int32(data.Length);
            Bytes(data);
        }
        Int32(0);
    }
}
