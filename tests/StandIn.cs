using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Common;
using Xunit;

/// <summary>
/// Starts the Bilibili stand-in (stubs/bilibili/server.py) on free ports, points WebRequest.DefaultWebProxy
/// and the help client at it, and links Debian's ffmpeg at PublicConfig.FFMPEGFilePath.
/// </summary>
public sealed class StandIn : IDisposable
{
    public readonly int Port;
    private readonly Process server;

    public StandIn()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "stubs", "bilibili", "server.py")))
        {
            root = Path.GetDirectoryName(root);
        }
        Port = FreePort();
        PublicConfig.SocketPort = FreePort();
        server = Process.Start(new ProcessStartInfo("python3", string.Format("stubs/bilibili/server.py --port {0} --help-port {1}", Port, PublicConfig.SocketPort))
        {
            WorkingDirectory = root,
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
        if (server.StandardOutput.ReadLine() == null)
        {
            throw new Exception("the stand-in did not start");
        }
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
        // File.Exists and the md5 read the path as written; Mono's Process.Start turns its '\\' into '/'.
        foreach (string link in new[] { PublicConfig.FFMPEGFilePath, PublicConfig.FFMPEGFilePath.Replace('\\', '/') })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            if (!File.Exists(link))
            {
                Process.Start("ln", string.Format("-s /usr/bin/ffmpeg \"{0}\"", link)).WaitForExit();
            }
        }
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        try
        {
            server.Kill();
        }
        catch
        {
        }
    }
}

[CollectionDefinition("stand-in")]
public class StandInCollection : ICollectionFixture<StandIn>
{
}
