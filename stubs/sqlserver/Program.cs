// Stand-in for SQL Server, which can't be had here: a small TDS 7.4 listener on 127.0.0.1 for the API's
// System.Data.SqlClient (plain TCP, no TLS). It answers each stored-procedure call (RPC) by calling the
// PostgreSQL function of the same name with the parameters by name, as text, and returns its rows as
// NVARCHAR columns; a PostgreSQL error comes back as a SQL Server error (SqlException on the client).
// Only what the API uses: PRELOGIN, LOGIN7, SQL batch (answered DONE) and RPC with VarChar/NVarChar parameters.
// Usage: dotnet SqlServerStandIn.dll PORT "PostgreSQL connection string"
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var port = int.Parse(args[0]);
await using var database = NpgsqlDataSource.Create(args[1]);
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => new TdsSession(client, database).RunAsync());
}

class TdsSession
{
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly Encoding Ucs2 = Encoding.Unicode;
    static readonly Regex Identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly NpgsqlDataSource database;

    public TdsSession(TcpClient client, NpgsqlDataSource database)
    {
        this.client = client;
        this.database = database;
        stream = client.GetStream();
    }

    public async Task RunAsync()
    {
        try
        {
            while (true)
            {
                var (type, message) = await ReadMessageAsync();
                if (type < 0) break;
                switch (type)
                {
                    case 0x12: await SendAsync(PreloginReply()); break;
                    // LOGIN7 is accepted without being read, where SQL Server checks the
                    // credentials and switches to the requested database; this reply always names
                    // one fixed database.
                    case 0x10: await SendAsync(LoginReply()); break;
                    case 0x03: await SendAsync(await RpcReplyAsync(message)); break;
                    // A SQL batch, or any other message type, gets an empty DONE and is never run,
                    // unlike SQL Server, which executes it and returns its results.
                    default: await SendAsync(Done(0xFD, 0, 0)); break;
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException)
        {
        }
        finally
        {
            client.Dispose();
        }
    }

    // One message: its packets up to the one whose status has the end-of-message bit.
    async Task<(int, byte[])> ReadMessageAsync()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        int type;
        while (true)
        {
            if (!await ReadExactlyAsync(header)) return (-1, null);
            type = header[0];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!await ReadExactlyAsync(body)) return (-1, null);
            message.Write(body);
            if ((header[1] & 0x01) != 0) return (type, message.ToArray());
        }
    }

    async Task<bool> ReadExactlyAsync(byte[] buffer)
    {
        try
        {
            await stream.ReadExactlyAsync(buffer);
            return true;
        }
        catch (EndOfStreamException)
        {
            return false;
        }
    }

    // Tabular result (type 4), split into packets.
    async Task SendAsync(byte[] data)
    {
        byte packetId = 1;
        for (int offset = 0; offset < data.Length || offset == 0; offset += PacketSize - 8)
        {
            var size = Math.Min(PacketSize - 8, data.Length - offset);
            var packet = new byte[size + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + size >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = packetId++;
            Array.Copy(data, offset, packet, 8, size);
            await stream.WriteAsync(packet);
            if (data.Length == 0) break;
        }
    }

    static byte[] PreloginReply()
    {
        // VERSION (6 bytes) and ENCRYPTION = NOT_SUP, then the terminator.
        var w = new MemoryStream();
        w.Write(new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF });
        w.Write(new byte[] { 0x0F, 0x00, 0x00, 0x00, 0x00, 0x00 });
        w.WriteByte(0x02);
        return w.ToArray();
    }

    static byte[] LoginReply()
    {
        var w = new MemoryStream();
        var collation = new MemoryStream();
        collation.WriteByte(7);
        collation.WriteByte((byte)Collation.Length);
        collation.Write(Collation);
        collation.WriteByte(0);
        Token(w, 0xE3, collation.ToArray());

        var ack = new MemoryStream();
        ack.WriteByte(1);
        ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(ack, "Microsoft SQL Server");
        ack.Write(new byte[] { 15, 0, 0, 0 });
        Token(w, 0xAD, ack.ToArray());

        var db = new MemoryStream();
        db.WriteByte(1);
        BVarChar(db, "MatricesPro");
        BVarChar(db, "master");
        Token(w, 0xE3, db.ToArray());

        var size = new MemoryStream();
        size.WriteByte(4);
        BVarChar(size, PacketSize.ToString());
        BVarChar(size, PacketSize.ToString());
        Token(w, 0xE3, size.ToArray());

        w.Write(Done(0xFD, 0, 0));
        return w.ToArray();
    }

    async Task<byte[]> RpcReplyAsync(byte[] m)
    {
        int p = (int)BinaryPrimitives.ReadUInt32LittleEndian(m);
        int nameLength = BinaryPrimitives.ReadUInt16LittleEndian(m.AsSpan(p));
        p += 2;
        var procedure = Ucs2.GetString(m, p, nameLength * 2);
        p += nameLength * 2 + 2;
        var parameters = new List<(string, string)>();
        while (p < m.Length)
        {
            int length = m[p++];
            var name = Ucs2.GetString(m, p, length * 2).TrimStart('@');
            p += length * 2 + 1;
            var type = m[p++];
            // Only VarChar and NVarChar parameters pass; any other type gets an error, where SQL
            // Server would accept it.
            if (type != 0xA7 && type != 0xE7) return Error($"Parameter type 0x{type:X2} not supported by the stand-in", procedure);
            p += 2 + 5;
            int size = BinaryPrimitives.ReadUInt16LittleEndian(m.AsSpan(p));
            p += 2;
            if (size == 0xFFFF)
            {
                parameters.Add((name, null));
                continue;
            }
            parameters.Add((name, (type == 0xA7 ? Encoding.GetEncoding(1252) : Ucs2).GetString(m, p, size)));
            p += size;
        }
        if (!Identifier.IsMatch(procedure) || parameters.Any(x => !Identifier.IsMatch(x.Item1)))
        {
            return Error($"Invalid procedure or parameter name in '{procedure}'", procedure);
        }

        // Quoted in lower case, as PostgreSQL folds unquoted names, so that names such as User (a keyword) pass too.
        var sql = $"SELECT * FROM \"{procedure.ToLowerInvariant()}\"({string.Join(", ", parameters.Select((x, i) => $"\"{x.Item1.ToLowerInvariant()}\" := ${i + 1}"))})";
        try
        {
            await using var command = database.CreateCommand(sql);
            foreach (var (_, value) in parameters)
            {
                command.Parameters.Add(new NpgsqlParameter { NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Text, Value = (object)value ?? DBNull.Value });
            }
            await using var reader = await command.ExecuteReaderAsync();
            var w = new MemoryStream();
            long rows = 0;
            if (reader.FieldCount > 0)
            {
                w.WriteByte(0x81);
                WriteUInt16(w, reader.FieldCount);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    // Every column is described as NVARCHAR(4000) with one fixed collation,
                    // whatever the PostgreSQL type, so the client reads each value as a string.
                    w.Write(new byte[] { 0, 0, 0, 0, 0x01, 0x00, 0xE7 });
                    WriteUInt16(w, 8000);
                    w.Write(Collation);
                    BVarChar(w, reader.GetName(i));
                }
                while (await reader.ReadAsync())
                {
                    rows++;
                    w.WriteByte(0xD1);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                        {
                            WriteUInt16(w, 0xFFFF);
                            continue;
                        }
                        var bytes = Ucs2.GetBytes(Text(reader.GetValue(i)));
                        WriteUInt16(w, bytes.Length);
                        w.Write(bytes);
                    }
                }
            }
            // No RETURNSTATUS or return-value tokens follow, unlike SQL Server, so the procedure's
            // return value and output parameters never reach the client.
            w.Write(Done(0xFE, 0x0010, rows));
            return w.ToArray();
        }
        catch (PostgresException e)
        {
            return Error(e.MessageText, procedure);
        }
    }

    // Values as the API's DbConnection converts them: bools "True"/"False", timestamps "yyyy-MM-dd HH:mm:ss".
    static string Text(object value) => value switch
    {
        bool b => b ? "True" : "False",
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => value.ToString()
    };

    static byte[] Error(string message, string procedure)
    {
        var e = new MemoryStream();
        // Every PostgreSQL error becomes number 50000, state 1, severity 16, the values SQL Server
        // gives a RAISERROR with message text, so the client can tell errors apart only by
        // message.
        e.Write(BitConverter.GetBytes(50000));
        e.WriteByte(1);
        e.WriteByte(16);
        WriteUInt16(e, message.Length);
        e.Write(Ucs2.GetBytes(message));
        BVarChar(e, "127.0.0.1");
        BVarChar(e, procedure);
        e.Write(BitConverter.GetBytes(1));
        var w = new MemoryStream();
        Token(w, 0xAA, e.ToArray());
        w.Write(Done(0xFE, 0x0002, 0));
        return w.ToArray();
    }

    static byte[] Done(byte token, int status, long rows)
    {
        var w = new MemoryStream();
        w.WriteByte(token);
        WriteUInt16(w, status);
        WriteUInt16(w, 0);
        w.Write(BitConverter.GetBytes(rows));
        return w.ToArray();
    }

    static void Token(MemoryStream w, byte token, byte[] data)
    {
        w.WriteByte(token);
        WriteUInt16(w, data.Length);
        w.Write(data);
    }

    static void BVarChar(MemoryStream w, string text)
    {
        w.WriteByte((byte)text.Length);
        w.Write(Ucs2.GetBytes(text));
    }

    static void WriteUInt16(MemoryStream w, int value)
    {
        w.WriteByte((byte)value);
        w.WriteByte((byte)(value >> 8));
    }
}
