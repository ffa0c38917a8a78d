/*
 * Starts the SqlServer program built under stubs/ as a child process on a free loopback port,
 * loads example/schema.sql into it, and kills it on Dispose. Tests connect through Host, and other
 * fixtures use Root to find builds in the same tree.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

/// <summary>Starts the SQL Server stand-in of stubs/ on a free port, with the example schema.</summary>
public sealed class StandIn : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly int Port;
    private readonly Process process;

    public StandIn()
    {
        // Port 0 lets the system pick a free port; the listener is stopped so that the child can
        // bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        string configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'))!);
        var start = new ProcessStartInfo("dotnet")
        {
            ArgumentList = { Path.Combine(Root, "stubs/SqlServer/bin", configuration, "net10.0/SqlServer.dll"), Port.ToString(), Path.Combine(Root, "example/schema.sql") },
            RedirectStandardOutput = true
        };
        process = Process.Start(start)!;
        // Blocks until the child prints its first line, so the constructor returns only after the
        // child has begun writing.
        process.StandardOutput.ReadLine();
        // its log of statements is read and dropped, so that the pipe never fills
        new Thread(() => { while (process.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Host in the host,port form that the connection strings use as Data Source.
    /// </summary>
    public string Host => $"127.0.0.1,{Port}";

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }

    private static string FindRoot()
    {
        var folder = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test's bin folder to the first ancestor that contains a stubs folder.
        while (!Directory.Exists(Path.Combine(folder.FullName, "stubs")))
            folder = folder.Parent!;
        return folder.FullName;
    }
}
