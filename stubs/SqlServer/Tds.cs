// Part of the SQL Server stand-in (not SQL Server): TDS 7.4 packets, the tokens the clients read,
// and the stream that carries the TLS handshake inside PRELOGIN packets.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn;

public static class PacketType
{
    public const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Login7 = 0x10, PreLogin = 0x12;
}

public enum SqlType { NVarChar, Int, TinyInt, Bit }

public record ResultColumn(string Name, SqlType Type);

/// <summary>A result set: columns and rows of CLR values (string, int, byte, bool or null).</summary>
public record Result(ResultColumn[] Columns, List<object?[]> Rows);

public class TdsConnection
{
    private readonly Stream stream;
    private byte packetId;
    public int PacketSize = 4096;

    public TdsConnection(Stream stream) => this.stream = stream;

    /// <summary>Reads one message (all packets up to end of message); null when the client closed.</summary>
    public (byte Type, byte[] Payload)? ReadMessage()
    {
        var payload = new MemoryStream();
        while (true)
        {
            var header = new byte[8];
            if (!ReadExactly(stream, header)) return null;
            byte type = header[0];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExactly(stream, body)) return null;
            payload.Write(body);
            // Only the end-of-message bit of the status byte is read. Reset-connection and other
            // flags have no effect here, unlike in SQL Server.
            if ((header[1] & 0x01) != 0) return (type, payload.ToArray());
        }
    }

    public static bool ReadExactly(Stream stream, byte[] buffer) =>
        stream.ReadAtLeast(buffer, buffer.Length, throwOnEndOfStream: false) == buffer.Length;

    public void WriteMessage(byte type, byte[] payload)
    {
        int chunk = PacketSize - 8, offset = 0;
        do
        {
            int length = Math.Min(chunk, payload.Length - offset);
            var packet = new byte[length + 8];
            packet[0] = type;
            packet[1] = (byte)(offset + length >= payload.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = ++packetId;
            Array.Copy(payload, offset, packet, 8, length);
            stream.Write(packet);
            offset += length;
        } while (offset < payload.Length);
        stream.Flush();
    }
}

/// <summary>Writes the tokens of a reply message.</summary>
public class TokenWriter
{
    // SQL_Latin1_General_CP1_CI_AS
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public const string CollationName = "SQL_Latin1_General_CP1_CI_AS";

    private readonly MemoryStream buffer = new();
    private readonly BinaryWriter writer;

    public TokenWriter() => writer = new BinaryWriter(buffer, Encoding.Unicode);

    public byte[] ToArray() => buffer.ToArray();

    private void Token(byte token, Action<BinaryWriter> body)
    {
        var part = new MemoryStream();
        var partWriter = new BinaryWriter(part);
        body(partWriter);
        writer.Write(token);
        writer.Write((ushort)part.Length);
        writer.Write(part.ToArray());
    }

    private static void BVarChar(BinaryWriter w, string s)
    {
        w.Write((byte)s.Length);
        w.Write(Encoding.Unicode.GetBytes(s));
    }

    public void EnvChange(byte type, string newValue, string oldValue) =>
        Token(0xE3, w => { w.Write(type); BVarChar(w, newValue); BVarChar(w, oldValue); });

    public void CollationChange() =>
        Token(0xE3, w => { w.Write((byte)7); w.Write((byte)Collation.Length); w.Write(Collation); w.Write((byte)0); });

    public void LoginAck() => Token(0xAD, w =>
    {
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(w, "SQL Server stand-in");
        w.Write(new byte[] { 16, 0, 0x03, 0xE8 });
    });

    public void Error(int number, string message) => Token(0xAA, w =>
    {
        w.Write(number);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        BVarChar(w, "stand-in");
        BVarChar(w, "");
        w.Write(1);
    });

    public void Done(byte token, ushort status, ushort command, long rows)
    {
        writer.Write(token);
        writer.Write(status);
        writer.Write(command);
        writer.Write(rows);
    }

    public void ReturnStatus(int value)
    {
        writer.Write((byte)0x79);
        writer.Write(value);
    }

    public void Result(Result result)
    {
        writer.Write((byte)0x81);
        writer.Write((ushort)result.Columns.Length);
        foreach (var column in result.Columns)
        {
            writer.Write(0);
            writer.Write((ushort)0x0001);
            switch (column.Type)
            {
                case SqlType.NVarChar:
                    writer.Write((byte)0xE7);
                    // Every text column is declared as nvarchar of 8000 bytes, not with the length
                    // SQL Server would declare for the selected expression.
                    writer.Write((ushort)8000);
                    writer.Write(Collation);
                    break;
                case SqlType.Bit:
                    writer.Write((byte)0x68);
                    writer.Write((byte)1);
                    break;
                default:
                    writer.Write((byte)0x26);
                    writer.Write((byte)(column.Type == SqlType.Int ? 4 : 1));
                    break;
            }
            BVarChar(writer, column.Name);
        }

        foreach (var row in result.Rows)
        {
            writer.Write((byte)0xD1);
            for (int i = 0; i < result.Columns.Length; i++)
                Value(result.Columns[i].Type, row[i]);
        }
    }

    private void Value(SqlType type, object? value)
    {
        switch (type)
        {
            case SqlType.NVarChar when value is null:
                writer.Write((ushort)0xFFFF);
                break;
            case SqlType.NVarChar:
                var bytes = Encoding.Unicode.GetBytes((string)value);
                writer.Write((ushort)bytes.Length);
                writer.Write(bytes);
                break;
            case var _ when value is null:
                writer.Write((byte)0);
                break;
            case SqlType.Int:
                writer.Write((byte)4);
                writer.Write(Convert.ToInt32(value));
                break;
            case SqlType.TinyInt:
                writer.Write((byte)1);
                writer.Write(Convert.ToByte(value));
                break;
            case SqlType.Bit:
                writer.Write((byte)1);
                writer.Write(Convert.ToBoolean(value) ? (byte)1 : (byte)0);
                break;
        }
    }
}

/// <summary>Reads the parts of client messages.</summary>
public static class MessageReader
{
    /// <summary>PRELOGIN options as (token, data).</summary>
    public static Dictionary<byte, byte[]> PreLoginOptions(byte[] payload)
    {
        var options = new Dictionary<byte, byte[]>();
        for (int i = 0; payload[i] != 0xFF; i += 5)
        {
            int offset = BinaryPrimitives.ReadUInt16BigEndian(payload.AsSpan(i + 1));
            int length = BinaryPrimitives.ReadUInt16BigEndian(payload.AsSpan(i + 3));
            options[payload[i]] = payload.AsSpan(offset, length).ToArray();
        }
        return options;
    }

    public static byte[] PreLoginReply(byte encryption)
    {
        var options = new (byte Token, byte[] Data)[]
        {
            (0x00, new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }), // version
            (0x01, new[] { encryption }),
            (0x02, new byte[] { 0 }), // instance
            (0x03, Array.Empty<byte>()), // thread id
            (0x04, new byte[] { 0 }) // no MARS
        };
        var reply = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            reply.WriteByte(token);
            reply.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)(data.Length >> 8), (byte)data.Length });
            offset += data.Length;
        }
        reply.WriteByte(0xFF);
        foreach (var (_, data) in options) reply.Write(data);
        return reply.ToArray();
    }

    /// <summary>The database name and packet size that LOGIN7 asks for.</summary>
    public static (string Database, int PacketSize) Login(byte[] payload)
    {
        // Only the database name and packet size are read. The user name and password are never
        // looked at.
        int offset = BinaryPrimitives.ReadUInt16LittleEndian(payload.AsSpan(68));
        int length = BinaryPrimitives.ReadUInt16LittleEndian(payload.AsSpan(70));
        return (Encoding.Unicode.GetString(payload, offset, length * 2),
            BinaryPrimitives.ReadInt32LittleEndian(payload.AsSpan(8)));
    }

    private static int SkipAllHeaders(byte[] payload) => BinaryPrimitives.ReadInt32LittleEndian(payload);

    public static string Batch(byte[] payload)
    {
        int start = SkipAllHeaders(payload);
        return Encoding.Unicode.GetString(payload, start, payload.Length - start);
    }

    /// <summary>An RPC request: the procedure (name or "#id") and its parameters by name.</summary>
    public static (string Procedure, List<(string Name, object? Value)> Parameters) Rpc(byte[] payload)
    {
        var reader = new BinaryReader(new MemoryStream(payload));
        reader.BaseStream.Position = SkipAllHeaders(payload);
        ushort nameLength = reader.ReadUInt16();
        string procedure = nameLength == 0xFFFF
            ? "#" + reader.ReadUInt16()
            : Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
        reader.ReadUInt16();

        var parameters = new List<(string, object?)>();
        while (reader.BaseStream.Position < payload.Length)
        {
            string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
            // The status byte of each parameter, which marks output parameters, is read and
            // ignored.
            reader.ReadByte();
            parameters.Add((name, ParameterValue(reader)));
        }
        return (procedure, parameters);
    }

    private static object? ParameterValue(BinaryReader reader)
    {
        byte type = reader.ReadByte();
        switch (type)
        {
            case 0x26: // INTN
            {
                reader.ReadByte();
                byte length = reader.ReadByte();
                return length switch
                {
                    0 => null,
                    1 => (long)reader.ReadByte(),
                    2 => (long)reader.ReadInt16(),
                    4 => (long)reader.ReadInt32(),
                    _ => reader.ReadInt64()
                };
            }
            case 0xE7: // NVARCHAR
            case 0xEF: // NCHAR
            {
                ushort maxLength = reader.ReadUInt16();
                reader.ReadBytes(5);
                byte[]? data = maxLength == 0xFFFF ? PartiallyLengthPrefixed(reader) : ShortLengthPrefixed(reader);
                return data is null ? null : Encoding.Unicode.GetString(data);
            }
            default:
                // Only integer and Unicode text parameters can be read. Any other TDS type throws
                // here, although SQL Server accepts them all.
                throw new NotSupportedException($"The stand-in does not read parameters of TDS type 0x{type:X2}");
        }
    }

    private static byte[]? ShortLengthPrefixed(BinaryReader reader)
    {
        ushort length = reader.ReadUInt16();
        return length == 0xFFFF ? null : reader.ReadBytes(length);
    }

    private static byte[]? PartiallyLengthPrefixed(BinaryReader reader)
    {
        if (reader.ReadUInt64() == ulong.MaxValue) return null;
        var data = new MemoryStream();
        for (uint chunk; (chunk = reader.ReadUInt32()) != 0;)
            data.Write(reader.ReadBytes((int)chunk));
        return data.ToArray();
    }
}

/// <summary>
/// Carries the TLS handshake inside PRELOGIN packets, as TDS 7.x does; once the handshake is
/// over, bytes pass straight through to the connection.
/// </summary>
public class PreLoginWrapStream : Stream
{
    private readonly Stream inner;
    private byte[] pending = Array.Empty<byte>();
    private int pendingOffset;
    public bool PassThrough;

    public PreLoginWrapStream(Stream inner) => this.inner = inner;

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (PassThrough && pendingOffset == pending.Length) return inner.Read(buffer, offset, count);
        if (pendingOffset == pending.Length)
        {
            var header = new byte[8];
            if (!TdsConnection.ReadExactly(inner, header)) return 0;
            pending = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            pendingOffset = 0;
            if (!TdsConnection.ReadExactly(inner, pending)) return 0;
        }
        int n = Math.Min(count, pending.Length - pendingOffset);
        Array.Copy(pending, pendingOffset, buffer, offset, n);
        pendingOffset += n;
        return n;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (PassThrough)
        {
            inner.Write(buffer, offset, count);
            return;
        }
        var packet = new byte[count + 8];
        packet[0] = PacketType.PreLogin;
        packet[1] = 0x01;
        BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
        Array.Copy(buffer, offset, packet, 8, count);
        inner.Write(packet);
    }

    public override void Flush() => inner.Flush();
    public override bool CanRead => true;
    public override bool CanWrite => true;
    public override bool CanSeek => false;
    public override long Length => throw new NotSupportedException();
    public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
    public override void SetLength(long value) => throw new NotSupportedException();
}
