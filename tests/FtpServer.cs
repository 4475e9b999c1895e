/*
 * Runs a real FTP server for one test: the constructor starts pyftpdlib as a child process on a
 * free loopback port, serving Dir with write access, and returns once it accepts TCP connections;
 * Dispose stops it and deletes Dir.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>A real FTP server on 127.0.0.1 (Debian's python3-pyftpdlib), writable, for the upload jobs.</summary>
public sealed class FtpServer : IDisposable
{
    public const string User = "robot", Pass = "secret";
    public readonly string Dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));
    public readonly int Port;
    readonly Process process;

    public FtpServer()
    {
        Directory.CreateDirectory(Dir);
        // Port 0 lets the system choose a free port; the listener is stopped so the server can
        // bind the same one.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            $"-m pyftpdlib -i 127.0.0.1 -p {Port} -w -u {User} -P {Pass} -d {Dir}")
        { RedirectStandardError = true, RedirectStandardOutput = true });
        // Both output streams are read asynchronously so their pipes do not fill and block the
        // server.
        process.ErrorDataReceived += (_, _) => { };
        process.BeginErrorReadLine();
        process.BeginOutputReadLine();
        // Up to 100 tries 100 ms apart, about 10 seconds, before giving up.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", Port);
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        throw new InvalidOperationException("the FTP server did not start");
    }

    /// <summary>The address as a user types it: host and port.</summary>
    public string Address => "127.0.0.1:" + Port;

    public void Dispose()
    {
        // Kill throws InvalidOperationException when the process has already exited; that case is
        // ignored.
        try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
