/*
 * Checks FTPClient against the shared FtpServer fixture, which xUnit passes to the constructor,
 * and in one case against a small hand-written peer on a loopback port. xUnit builds a new
 * instance for each test, so each test gets its own local temporary folder. Remote names carry a
 * fresh GUID so that tests sharing the one server root do not see each other's files. Expected
 * results are read straight from server.Root or the local folder and compared byte for byte. The
 * user "norest" is a second account on the same server, used where REST must be refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PELRORIO;
using Xunit;

public class FTPClientTests
{
	readonly FtpServer server;
	readonly string local = Path.Combine(Path.GetTempPath(), "ftplocal-" + Guid.NewGuid());

	public FTPClientTests(FtpServer server)
	{
		this.server = server;
		Directory.CreateDirectory(local);
	}

	/// <summary>
	/// Opens a signed-in session, passive by default; the user parameter lets a test sign in as
	/// "norest" instead of the main user.
	/// </summary>
	FTPClient Connect(bool passive = true, string user = FtpServer.User)
	{
		FTPClient ftp = new FTPClient(null);
		ftp.Connect(user, FtpServer.Password, FtpServer.Host, FtpServer.Port, passive);
		return ftp;
	}

	/// <summary>
	/// Seeding Random with the count makes the content repeatable: every call with the same count
	/// gives the same bytes, so a truncated copy can be rebuilt and compared.
	/// </summary>
	static byte[] Bytes(int count)
	{
		byte[] data = new byte[count];
		new Random(count).NextBytes(data);
		return data;
	}

	[Fact]
	public void Connect_signs_in_and_reports_its_messages_then_Disconnect_ends_the_session()
	{
		List<string> messages = new List<string>();
		FTPClient ftp = new FTPClient(null);
		// The handler is attached before Connect so the whole sign-in exchange is recorded, not
		// just what follows it.
		ftp.OnMessage += e => messages.Add(e.Message);
		ftp.Connect(FtpServer.User, FtpServer.Password, FtpServer.Host, FtpServer.Port, true);

		Assert.True(ftp.IsConnected);
		Assert.StartsWith("220 ", ftp.WelcomeMessage);
		Assert.Equal("/", ftp.RemotePath);
		Assert.Contains(">> USER ftpuser", messages);
		// The password is logged masked, and the assertion expects one asterisk more than the
		// password has characters.
		Assert.Contains(">> PASS " + new string('*', FtpServer.Password.Length + 1), messages);
		Assert.Contains(">> SYST", messages);
		// COMPLETE_CONNECT must be the last message Connect raises, after the USER, PASS and SYST
		// lines.
		Assert.Equal(FTPStateMsg.COMPLETE_CONNECT, messages.Last());

		ftp.Disconnect();
		Assert.False(ftp.IsConnected);
		Assert.Contains(">> QUIT", messages);
	}

	[Fact]
	public void A_wrong_password_is_refused()
	{
		FTPClient ftp = new FTPClient(null);
		// A refused sign-in surfaces as an FTPException whose message is
		// FTPExceptionMsg.INVAILD_PASS, and the client is left unconnected.
		FTPException e = Assert.Throws<FTPException>(() => ftp.Connect(FtpServer.User, "wrong", FtpServer.Host, FtpServer.Port, true));
		Assert.Equal(FTPExceptionMsg.INVAILD_PASS, e.Message);
		Assert.False(ftp.IsConnected);
	}

	[Fact]
	public void GetFileList_parses_a_UNIX_listing_in_passive_and_active_mode()
	{
		// A fresh folder makes sure the listing holds exactly the three entries created below.
		string folder = "list-" + Guid.NewGuid().ToString("N");
		string dir = Path.Combine(server.Root, folder);
		Directory.CreateDirectory(Path.Combine(dir, "sub"));
		File.WriteAllBytes(Path.Combine(dir, "a b.txt"), Bytes(1234));
		// The assertion below expects a Date of 2020-03-04 with no 05:06, so Date carries only the
		// day for this entry.
		File.SetLastWriteTime(Path.Combine(dir, "a b.txt"), new DateTime(2020, 3, 4, 5, 6, 0));
		// The assertions below expect GetFileList to give this symbolic link the type Directory.
		Mono.Unix.UnixFileSystemInfo.GetFileSystemEntry(Path.Combine(dir, "a b.txt")).CreateSymbolicLink(Path.Combine(dir, "link"));

		// Both modes are run because the data connection is made differently: in passive mode the
		// client connects to the port from PASV, in active mode the server connects back to the
		// client.
		foreach(bool passive in new[] { true, false })
		{
			FTPClient ftp = Connect(passive);
			ftp.ChangeDir(folder);
			FTPFileCollection files = ftp.GetFileList(folder);
			ftp.Disconnect();

			// ToDictionary throws on two entries with the same name, so this also checks that
			// nothing is listed twice.
			FTPFile[] copied = new FTPFile[files.Count];
			files.CopyTo(copied, 0);
			Dictionary<string, FTPFile> byName = copied.ToDictionary(f => f.Name);
			Assert.Equal(new[] { "a b.txt", "link", "sub" }, byName.Keys.OrderBy(n => n));
			FTPFile file = byName["a b.txt"];
			Assert.Equal(FTPFileType.File, file.Type);
			Assert.Equal(1234, file.Size);
			Assert.Equal(new DateTime(2020, 3, 4), file.Date);
			Assert.Equal("rw-r--r--", file.Permission.ToString());
			Assert.Equal("root", file.OwnerID);
			Assert.Equal(FTPFileType.Directory, byName["sub"].Type);
			Assert.Equal(FTPFileType.Directory, byName["link"].Type);
		}
	}

	[Fact]
	public void GetFileList_parses_an_NT_listing()
	{
		// Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
		// connect.
		TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
		peer.Start();
		// Two DOS-style lines are sent. The expected dates show how they are read: "12-13-26
		// 03:45PM" gives 2026-12-13 15:45 and "01-02-99 12:05AM" gives 1999-01-02 00:05, so year
		// 26 maps to 2026, year 99 to 1999 and 12AM to hour 0. The name "old file.txt" keeps its
		// space.
		Thread session = new Thread(() => NtPeer(peer, "12-13-26  03:45PM       <DIR>          folder\r\n01-02-99  12:05AM                 1234 old file.txt\r\n"));
		session.Start();

		FTPClient ftp = new FTPClient(null);
		// The peer accepts any user and password, so "u" and "p" are enough.
		ftp.Connect("u", "p", FtpServer.Host, ((IPEndPoint)peer.LocalEndpoint).Port, true);
		FTPFileCollection files = ftp.GetFileList("/");
		ftp.Disconnect();
		// Join waits for the peer to answer QUIT and stop its listener before the results are
		// checked.
		session.Join();

		// The peer names Windows_NT in its SYST reply and sends only DOS-style lines, and the
		// listing must be typed NT.
		Assert.Equal(FTPFileOSType.NT, files.OSType);
		Assert.Equal(FTPFileType.Directory, files[0].Type);
		Assert.Equal("folder", files[0].Name);
		Assert.Equal(new DateTime(2026, 12, 13, 15, 45, 0), files[0].Date);
		Assert.Equal(FTPFileType.File, files[1].Type);
		Assert.Equal("old file.txt", files[1].Name);
		Assert.Equal(1234, files[1].Size);
		Assert.Equal(new DateTime(1999, 1, 2, 0, 5, 0), files[1].Date);
		// An NT listing has no permission column, so Permission prints as an empty string.
		Assert.Equal("", files[1].Permission.ToString());
	}

	// A server that says it is Windows_NT, for one session.
	static void NtPeer(TcpListener peer, string listing)
	{
		using(TcpClient client = peer.AcceptTcpClient())
		{
			StreamReader reader = new StreamReader(client.GetStream());
			// FTP replies end in CRLF, and AutoFlush sends each reply at once; otherwise the
			// client would wait for a reply still held in the buffer.
			StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
			// One data listener serves the whole session. It is started on each PASV and stopped
			// after each LIST.
			TcpListener data = new TcpListener(IPAddress.Loopback, 0);
			writer.WriteLine("220 NT peer");
			for(string line = reader.ReadLine() ; line != null ; line = reader.ReadLine())
			{
				// Only the command word is looked at, and any arguments are ignored.
				string verb = line.Split(' ')[0];
				if(verb == "USER") writer.WriteLine("331 Password required");
				else if(verb == "PASS") writer.WriteLine("230 Logged in");
				else if(verb == "SYST") writer.WriteLine("215 Windows_NT");
				else if(verb == "PWD") writer.WriteLine("257 \"/\" is current directory.");
				else if(verb == "PASV")
				{
					data.Start();
					int port = ((IPEndPoint)data.LocalEndpoint).Port;
					// The PASV reply gives the port as two bytes, high then low. For example, port
					// 50000 is sent as 195,80, because 195 * 256 + 80 = 50000.
					writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + port / 256 + "," + port % 256 + ")");
				}
				else if(verb == "LIST")
				{
					// The listing is written and the data channel closed before 226; closing the
					// channel is what marks the end of the listing for the client.
					writer.WriteLine("125 Data connection already open");
					using(TcpClient channel = data.AcceptTcpClient())
					{
						byte[] bytes = System.Text.Encoding.ASCII.GetBytes(listing);
						channel.GetStream().Write(bytes, 0, bytes.Length);
					}
					data.Stop();
					writer.WriteLine("226 Transfer complete");
				}
				else if(verb == "QUIT") { writer.WriteLine("221 Bye"); break; }
				else writer.WriteLine("200 OK");
			}
		}
		// The listener is stopped after one session, so this peer serves a single connection.
		peer.Stop();
	}

	[Fact]
	public void Upload_and_Download_report_progress_and_resume_from_a_byte()
	{
		byte[] content = Bytes(3000);
		string name = "up-" + Guid.NewGuid().ToString("N") + ".bin";
		File.WriteAllBytes(Path.Combine(local, name), content);
		FTPClient ftp = Connect();
		List<int> progress = new List<int>();
		// NowBytes is recorded on every transfer event, and the last value shows how far the
		// transfer reached.
		ftp.OnTransfer += e => progress.Add(e.NowBytes);

		Assert.Equal(FTPTransferResult.Success, ftp.Upload(name, local, 0));
		Assert.Equal(content, File.ReadAllBytes(Path.Combine(server.Root, name)));
		Assert.Equal(3000, progress.Last());

		// The server copy is cut to its first 1000 bytes, so an upload from byte 1000 sends the
		// remaining 2000 bytes. The last progress value is still 3000 (1000 + 2000), so NowBytes
		// counts from the start of the file, not from beginByte.
		File.WriteAllBytes(Path.Combine(server.Root, name), content.Take(1000).ToArray());
		Assert.Equal(FTPTransferResult.Success, ftp.Upload(name, local, 1000));
		Assert.Equal(content, File.ReadAllBytes(Path.Combine(server.Root, name)));
		Assert.Equal(3000, progress.Last());

		// Where REST is refused, APPE still sends only the bytes after beginByte.
		FTPClient norest = Connect(user: "norest");
		File.WriteAllBytes(Path.Combine(server.Root, name), content.Take(1000).ToArray());
		Assert.Equal(FTPTransferResult.Success, norest.Upload(name, local, 1000));
		Assert.Equal(content, File.ReadAllBytes(Path.Combine(server.Root, name)));
		norest.Disconnect();

		string back = Path.Combine(local, "back");
		Directory.CreateDirectory(back);
		Assert.Equal(FTPTransferResult.Success, ftp.Download(name, back, 0));
		Assert.Equal(content, File.ReadAllBytes(Path.Combine(back, name)));

		// The local copy is cut to 1000 bytes, and resuming from byte 1000 must append the other
		// 2000 bytes to give the full content.
		File.WriteAllBytes(Path.Combine(back, name), content.Take(1000).ToArray());
		Assert.Equal(FTPTransferResult.Success, ftp.Download(name, back, 1000));
		Assert.Equal(content, File.ReadAllBytes(Path.Combine(back, name)));
		Assert.Equal(3000, progress.Last());
		ftp.Disconnect();
	}

	[Fact]
	public void Stop_aborts_an_upload()
	{
		string name = "stop-" + Guid.NewGuid().ToString("N") + ".bin";
		// A 4 MiB file spans many transfer events, so the upload can be stopped partway.
		File.WriteAllBytes(Path.Combine(local, name), Bytes(4 * 1024 * 1024));
		FTPClient ftp = Connect();
		bool stopped = false;
		// Stopped once the server has received data: before that, pyftpdlib answers ABOR with a
		// lone 225 and no reply to the STOR.
		FileInfo stored = new FileInfo(Path.Combine(server.Root, name));
		// Stop is called from inside the OnTransfer handler, and the stopped flag makes sure it is
		// called only once.
		ftp.OnTransfer += e => { stored.Refresh(); if(!stopped && stored.Exists && stored.Length > 0) { stopped = true; ftp.Stop(); } };

		// A stopped upload reports Abort, and the server keeps only part of the file.
		Assert.Equal(FTPTransferResult.Abort, ftp.Upload(name, local, 0));
		Assert.True(new FileInfo(Path.Combine(server.Root, name)).Length < 4 * 1024 * 1024);
		Assert.False(ftp.Noop());
		ftp.Disconnect();
	}

	[Fact]
	public void Folders_and_files_are_made_changed_renamed_chmodded_and_removed()
	{
		string folder = "dir-" + Guid.NewGuid().ToString("N");
		FTPClient ftp = Connect();
		Assert.True(ftp.MakeDirectory(folder));
		Assert.True(Directory.Exists(Path.Combine(server.Root, folder)));
		ftp.ChangeDir(folder);
		// A missing folder makes ChangeDir throw, while a missing file makes Rename return false.
		Assert.Throws<FTPException>(() => ftp.ChangeDir("missing"));
		ftp.ChangeDir("/");

		File.WriteAllText(Path.Combine(server.Root, folder + ".txt"), "x");
		Assert.True(ftp.Rename(folder + ".txt", folder + ".new"));
		Assert.True(File.Exists(Path.Combine(server.Root, folder + ".new")));
		Assert.False(ftp.Rename("missing", "other"));

		// "rw-r-----" becomes "640" (rw- is 6, r-- is 4, --- is 0), which the server applies as
		// user read and write plus group read.
		Assert.True(ftp.Chmod(folder + ".new", new FTPFilePermission("rw-r-----").ToNumberString()));
		Assert.Equal(Mono.Unix.FileAccessPermissions.UserRead | Mono.Unix.FileAccessPermissions.UserWrite | Mono.Unix.FileAccessPermissions.GroupRead,
			new Mono.Unix.UnixFileInfo(Path.Combine(server.Root, folder + ".new")).FileAccessPermissions);
		// An unknown SITE command is answered with an error, and Site returns false for it.
		Assert.False(ftp.Site("NOSUCH"));
		Assert.True(ftp.SetBinaryMode(false));
		Assert.True(ftp.SetBinaryMode(true));
		Assert.False(ftp.Noop());

		Assert.True(ftp.DeleteFile(folder + ".new"));
		Assert.False(File.Exists(Path.Combine(server.Root, folder + ".new")));
		Assert.True(ftp.DeleteDirectory(folder));
		Assert.False(Directory.Exists(Path.Combine(server.Root, folder)));
		ftp.Disconnect();
	}

	[Fact]
	public void A_lost_connection_is_made_again_with_the_last_sign_in_and_none_before_a_Connect()
	{
		// A client that never connected has no stored sign-in, so Noop throws NOT_CONNECTED
		// instead of connecting.
		Assert.Equal(FTPExceptionMsg.NOT_CONNECTED, Assert.Throws<FTPException>(() => new FTPClient(null).Noop()).Message);

		FTPClient ftp = Connect(user: "norest");
		List<string> messages = new List<string>();
		// The handler is attached after Connect, so the USER line found below can only come from
		// the reconnection.
		ftp.OnMessage += e => messages.Add(e.Message);
		ftp.Disconnect();
		// After Disconnect, Noop returns false but connects again with the last user and password:
		// the client is connected again with a new welcome message.
		Assert.False(ftp.Noop());
		Assert.True(ftp.IsConnected);
		Assert.StartsWith("220 ", ftp.WelcomeMessage);
		Assert.Contains(">> USER norest", messages);
		ftp.Disconnect();
	}
}
