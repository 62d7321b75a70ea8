using System;
using System.IO;
using System.Linq;
using PELRORIO;
using Xunit;

public class NewFTPTests
{
	readonly FtpServer server;
	readonly string id = Guid.NewGuid().ToString("N");
	readonly string local = Path.Combine(Path.GetTempPath(), "newftp-" + Guid.NewGuid());

	public NewFTPTests(FtpServer server)
	{
		this.server = server;
		Directory.CreateDirectory(Path.Combine(server.Root, "data", id, "in"));
		Directory.CreateDirectory(local);
	}

	NewFTP Client(string password = FtpServer.Password)
	{
		return new NewFTP("ftp://" + FtpServer.Host + ":" + FtpServer.Port, id, FtpServer.User, "in", password);
	}

	[Fact]
	public void Files_are_uploaded_listed_downloaded_and_deleted_in_the_folder_of_the_id_and_type()
	{
		byte[] one = new byte[5000], two = new byte[3000];
		new Random(1).NextBytes(one);
		new Random(2).NextBytes(two);
		File.WriteAllBytes(Path.Combine(local, "one.bin"), one);
		File.WriteAllBytes(Path.Combine(local, "two.bin"), two);
		NewFTP ftp = Client();

		ftp.Upload("one.bin", local);
		Assert.True(ftp.FileUpload("two.bin", local));
		// The listing is sorted because the assertion does not depend on the server's order.
		Assert.Equal(new[] { "one.bin", "two.bin" }, ftp.GetFileList("").OrderBy(n => n));

		string back = Path.Combine(local, "back");
		Directory.CreateDirectory(back);
		string folder = "/data/" + id + "/in/";
		Assert.True(ftp.FileDownload(folder, "one.bin", back));
		ftp.Download(folder, "two.bin", back);
		Assert.Equal(one, File.ReadAllBytes(Path.Combine(back, "one.bin")));
		Assert.Equal(two, File.ReadAllBytes(Path.Combine(back, "two.bin")));

		ftp.DeleteFile("one.bin");
		Assert.Equal(new[] { "two.bin" }, ftp.GetFileList(""));
	}

	[Fact]
	public void A_download_whose_name_climbs_out_of_the_local_folder_is_refused()
	{
		File.WriteAllText(Path.Combine(server.Root, "data", id, "x"), "outside");
		string inner = Path.Combine(local, "inner");
		Directory.CreateDirectory(inner);

		// "../x" would resolve to local/x, beside the inner folder. The download must throw with a
		// message saying the name is outside the local folder, and must leave no such file.
		Exception e = Assert.ThrowsAny<Exception>(() => Client().FileDownload("/data/" + id + "/in/", "../x", inner));
		Assert.Contains("outside the local folder", e.Message);
		Assert.False(File.Exists(Path.Combine(local, "x")));
	}

	[Fact]
	public void A_failed_listing_returns_null_and_is_logged()
	{
		string log = Path.Combine(Ui.Dir, "err_pelrorio.log");
		File.Delete(log);
		// A wrong password makes GetFileList return null rather than throw, and the exception's
		// type name goes to err_pelrorio.log. The log is deleted first, so the check sees only
		// this failure.
		Assert.Null(Client("wrong").GetFileList(""));
		Assert.Contains("WebException", File.ReadAllText(log));
	}
}
