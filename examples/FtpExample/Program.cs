/*
 * Takes host, port, user, password and a file path and makes every FTP call on one FTPClient
 * between Connect and Disconnect. The file is uploaded from its own folder under its bare name,
 * then fetched back through a throwaway temporary folder.
 */
using System;
using System.IO;
using PELRORIO;

// The FTP library's example: connects, lists, uploads a file, downloads it back as <file>.back.
class Program
{
	static void Main(string[] args)
	{
		if(args.Length != 5)
		{
			Console.WriteLine("usage: FtpExample host port user password file");
			return;
		}
		string path = Path.GetFullPath(args[4]), folder = Path.GetDirectoryName(path), name = Path.GetFileName(path);

		FTPClient ftp = new FTPClient(null);
		// Connect takes the user and password before the host and port, so the command-line
		// arguments are passed in a different order; true picks passive mode.
		ftp.Connect(args[2], args[3], args[0], int.Parse(args[1]), true);
		Console.WriteLine(ftp.WelcomeMessage);
		foreach(FTPFile file in ftp.GetFileList(ftp.RemotePath))
			Console.WriteLine("{0,-30} {1,10} {2}", file.Name, file.Size, file.Permission);

		Console.WriteLine("upload {0}: {1}", name, ftp.Upload(name, folder, 0));
		// The download goes into a new GUID-named folder so it cannot overwrite the source file;
		// that folder is deleted once the copy is made.
		string download = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		Directory.CreateDirectory(download);
		Console.WriteLine("download {0}: {1}", name, ftp.Download(name, download, 0));
		File.Copy(Path.Combine(download, name), path + ".back", true);
		Directory.Delete(download, true);
		Console.WriteLine("saved as {0}.back", path);
		ftp.Disconnect();
	}
}
