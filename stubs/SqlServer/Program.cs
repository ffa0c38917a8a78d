// A stand-in for SQL Server, not SQL Server: it listens on 127.0.0.1, speaks as much of TDS 7.4
// as the SqlClient packages need, and answers the catalog queries of the console generator and of
// "dotnet ef dbcontext scaffold" from a schema file of CREATE TABLE statements. Any other statement
// gets an error that names it. Every statement it receives is written to standard output.
//
// Usage: SqlServer <port> <schema.sql>
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SqlServerStandIn;

if (args.Length != 2)
{
    Console.Error.WriteLine("Usage: SqlServer <port> <schema.sql>");
    return 2;
}

var catalog = Catalog.Load(args[1]);
var certificate = SelfSignedCertificate();
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{args[0]} with {catalog.Tables.Count} tables");

while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
    try
    {
        using (client)
            Session(client.GetStream());
    }
    catch (Exception e) when (e is IOException or AuthenticationException)
    {
        Console.WriteLine($"connection closed: {e.Message}");
    }
}

void Session(Stream stream)
{
    var connection = new TdsConnection(stream);
    var preLogin = connection.ReadMessage();
    if (preLogin is null) return;
    // 0 off, 1 on, 2 not supported, 3 required: a client that wants encryption gets TLS for the
    // whole connection, one that does not gets none at all
    byte asked = MessageReader.PreLoginOptions(preLogin.Value.Payload).GetValueOrDefault((byte)0x01, new byte[] { 2 })[0];
    bool encrypt = asked is 1 or 3;
    // SQL Server encrypts at least the login when the client leaves encryption off, whereas this
    // reply says encryption is not supported.
    connection.WriteMessage(PacketType.Reply, MessageReader.PreLoginReply(encrypt ? (byte)1 : (byte)2));
    if (encrypt)
    {
        var wrap = new PreLoginWrapStream(stream);
        var tls = new SslStream(wrap);
        tls.AuthenticateAsServer(certificate, false, SslProtocols.Tls12, false);
        wrap.PassThrough = true;
        connection = new TdsConnection(tls);
    }

    var database = "master";
    while (connection.ReadMessage() is var (type, payload))
    {
        var reply = new TokenWriter();
        switch (type)
        {
            case PacketType.Login7:
                (database, int packetSize) = MessageReader.Login(payload);
                reply.EnvChange(1, database, "master");
                reply.CollationChange();
                reply.EnvChange(2, "us_english", "");
                reply.EnvChange(4, packetSize.ToString(), connection.PacketSize.ToString());
                reply.LoginAck();
                reply.Done(0xFD, 0, 0, 0);
                connection.WriteMessage(PacketType.Reply, reply.ToArray());
                connection.PacketSize = packetSize;
                Console.WriteLine($"login to {database}");
                continue;
            case PacketType.SqlBatch:
                Answer(reply, MessageReader.Batch(payload), new(), database, false);
                break;
            case PacketType.Rpc:
                var (procedure, parameters) = MessageReader.Rpc(payload);
                // procedure 10 is sp_executesql: statement, parameter declarations, values
                if (procedure is "#10" or "sp_executesql" && parameters.Count >= 1 && parameters[0].Value is string statement)
                    Answer(reply, statement, parameters.Skip(2).ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase), database, true);
                else
                {
                    Console.WriteLine($"rpc {procedure}");
                    reply.Error(2812, $"The SQL Server stand-in does not answer the procedure {procedure}.");
                    reply.Done(0xFE, 0x02, 0, 0);
                }
                break;
            // Other message types get a bare DONE token and are not carried out.
            default:
                reply.Done(0xFD, 0, 0, 0);
                break;
        }
        connection.WriteMessage(PacketType.Reply, reply.ToArray());
    }
}

void Answer(TokenWriter reply, string statement, Dictionary<string, object?> parameters, string database, bool procedure)
{
    Console.WriteLine(statement.Trim());
    foreach (var (name, value) in parameters)
        Console.WriteLine($"  {name} = {value}");

    var result = new Queries(catalog, database).Answer(statement, parameters);
    if (result is null)
    {
        string shown = statement.Trim();
        reply.Error(50000, "The SQL Server stand-in does not answer this statement: " + shown[..Math.Min(shown.Length, 300)]);
        reply.Done(procedure ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
        return;
    }

    reply.Result(result);
    if (procedure)
    {
        reply.Done(0xFF, 0x11, 0xC1, result.Rows.Count);
        reply.ReturnStatus(0);
        reply.Done(0xFE, 0, 0xE0, 0);
    }
    else
        reply.Done(0xFD, 0x10, 0xC1, result.Rows.Count);
}

static X509Certificate2 SelfSignedCertificate()
{
    using var key = RSA.Create(2048);
    var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
}
