using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: AssemblyFixture(typeof(FtpServer))]

// The tests' FTP server (ftpserver.py) on 127.0.0.1:21 with the tests' users;
// started once for all tests and ended by its process id.
public class FtpServer : IDisposable
{
	public const string Host = "127.0.0.1", User = "ftpuser", Password = "<FTP_PASSWORD>";
	public const int Port = 21;
	public readonly string Root = Path.Combine(Path.GetTempPath(), "ftproot-" + Guid.NewGuid());
	private readonly Process server;

	public FtpServer()
	{
		Directory.CreateDirectory(Root);
		server = Process.Start(new ProcessStartInfo("/usr/bin/python3",
			"ftpserver.py " + Port + " " + User + " \"" + Password + "\" " + Root) { UseShellExecute = false, WorkingDirectory = Ui.Dir });
		for(int i = 0 ; i < 100 ; i++)
		{
			try { new TcpClient(Host, Port).Close(); return; }
			catch(SocketException) { Thread.Sleep(100); }
		}
		throw new Exception("The FTP server did not start.");
	}

	public void Dispose()
	{
		server.Kill();
		server.WaitForExit();
	}
}
