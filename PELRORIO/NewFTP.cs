namespace PELRORIO
{
	using System;
	using System.Net;
	using System.Data;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// This class allows an application to deal with data
	/// passed back and forth from an FTP site.
	/// </summary>
	internal class NewFTP
	{
		//***************
		// These members should be set when the class is instantiated.
		//***************

		/// <summary>
		/// The remote formatted host name for the destination ftp site.
		/// </summary>
		private string hostName;
        private string userName;
		private string userid;
		private string password;
		private string userType;
        private long fileSize;

		/// <summary>
		/// Gets or sets the remote host name address used for FTP file transfer.
		/// </summary>
		public string HostName
		{
			get 
			{
				return this.hostName;
			}
			set
			{
				this.hostName = value;
			}
		}

		/// <summary>
		/// Contains the login name for the account on the remote host.
		/// </summary>
		public string UserName
		{
			get 
			{ 
				return this.userName;
				
			}
			set
			{
				this.userName = value;
			}
		}

		/// <summary>
		/// Contains the password for the login account on the remote host.
		/// </summary>
		public string Password
		{
			get 
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the NewFTP class.
		/// </summary>
		public NewFTP()
			: this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
		{
			
		}

		/// <summary>
		/// Initializes a new instance of the NewFTP class using the supplied parameters.
		/// </summary>
		/// <param name="hostName">The host name where files will be exchanged.</param>
		/// <param name="userid">The remote id whose folder is used.</param>
		/// <param name="userName">The login name for the account.</param>
		/// <param name="userType">The subfolder type under the id folder.</param>
		/// <param name="password">The password for the login account.</param>
		public NewFTP(string hostName, string userid,string userName, string userType, string password)
		{
			this.hostName = hostName;
			this.userType = userType;
			this.userid = userid;
			this.userName = userName;
			this.password = password;

		}

		#endregion

		#region FTP Functions

		/// <summary>
		/// This function gets the file name list in the ftp directory
		/// of the current id and type.
		/// </summary>
		/// <param name="strType">Not used.</param>
		/// <returns>An array of the file names, or null on error.</returns>
        public string[] GetFileList(string strType)
        {
            FtpWebResponse response = null;
            try
            {
                // The remote folder is hostName + "/data/" + id + "/" + type, the same layout used
                // by Upload, FileUpload and DeleteFile.
                FtpWebRequest request = (FtpWebRequest)
                   WebRequest.Create(new Uri(this.hostName + "/data/" + userid + "/" + userType + "//"));

				request.Credentials = new NetworkCredential(this.userName, this.password);
				// The timeout is in milliseconds, so the listing is abandoned after 10 seconds.
				request.Timeout = 10000;
				request.Method = WebRequestMethods.Ftp.ListDirectory;

				response = (FtpWebResponse)request.GetResponse();

				StreamReader reader = new StreamReader(response.GetResponseStream());
				// RemoveEmptyEntries drops the empty piece after the final CRLF. An empty folder
				// gives an empty array, while a failure gives null, so callers must tell the two
				// apart.
				string[] sFile = reader.ReadToEnd().Split(new string[]{"\r\n"}, StringSplitOptions.RemoveEmptyEntries);

				response.Close();
				
				return sFile;
			}
			catch (System.Exception ee)
			{
                // Errors are logged instead of thrown, and the method then falls through to return
                // null. A response already obtained is closed with its connection.
                if (response != null)
                {
                    response.Close();
                }
                exception(ee.ToString());
            }
			return null;
        }
		#region General Overload
		/// <summary>
		/// Uploads a file to the provided ftp site.
		/// </summary>
		/// <param name="upFileName">The filename to be uploaded.</param>
		/// <param name="localPath">File path of Local file.</param>
		public void Upload(string upFileName, string localPath)
		{
			try
			{
				// The remote name is the same as the local file name.
				Uri target = new Uri(
					this.hostName + "/data/" + userid + "/" + userType + "/" + upFileName);

				// Reading the length first means a missing local file throws before any connection
				// is made. That error is logged like a transfer failure.
				fileSize = new FileInfo(localPath + "\\" + upFileName).Length;

				using (WebClient clientRequest = new WebClient())
				{
					clientRequest.Credentials = new NetworkCredential(this.userName, this.password);
					// WebClient picks the protocol from the scheme in hostName. Errors are logged
					// and not reported to the caller.
					clientRequest.UploadFile(target,localPath + "\\" + upFileName);
				}				
			}
			catch (System.Exception ee)
			{
                exception(ee.ToString());
            }
        }


        #endregion
        #region General Overload

        /// <summary>
        /// Uploads a file to the provided ftp site.
        /// </summary>
        /// <param name="upFileName">The filename to be uploaded.</param>
        /// <param name="localPath">File path of Local file.</param>
        public bool FileUpload(string upFileName, string localPath)
        {
            bool returnValue = true;
            // The local file is localPath joined with the name by a backslash, so localPath must
            // not end in one.
            FileInfo fileInf = new FileInfo(localPath + "\\" + upFileName);

            string uri = this.hostName + "/data/" + userid + "/" + userType + "/" + upFileName;
            UriBuilder _Uri = new UriBuilder(uri);
            // The scheme is forced to ftp whatever scheme hostName carries, so a host given
            // without one still produces an FTP request.
            _Uri.Scheme = "ftp";
            string name = fileInf.Name;
            string fullName = fileInf.FullName;
            FtpWebRequest reqFTP;
            reqFTP = (FtpWebRequest)FtpWebRequest.Create(_Uri.Uri);
            reqFTP.Credentials = new NetworkCredential(this.userName, this.password);
            // The control connection is closed after this single transfer instead of being kept
            // for reuse.
            reqFTP.KeepAlive = false;
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
            // Binary mode sends the bytes unchanged, so line endings in text files are not
            // rewritten.
            reqFTP.UseBinary = true;
            reqFTP.UsePassive = true;

            int buffLength = 2048; // 2k
            byte[] buff = new byte[buffLength];
            int contentLen;
            Stream strm = null;
            FileStream fs = null;

            try
            {
                fs = fileInf.OpenRead();
                strm = reqFTP.GetRequestStream();
                contentLen = fs.Read(buff, 0, buffLength);

                // Read returns 0 only at end of file. A short read is written as-is and the loop
                // continues.
                while (contentLen != 0)
                {
                    strm.Write(buff, 0, contentLen);
                    contentLen = fs.Read(buff, 0, buffLength);
                }

                // Close the file stream and the Request Stream
                strm.Close();
                fs.Close();
                reqFTP = null;
            }
            catch (Exception ex)
            {
                returnValue = false;
                // Only the message is kept, so the caller sees a plain Exception without the
                // original type or stack trace.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (strm != null)
                {
                    strm.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
                if (reqFTP != null)
                {
                    reqFTP = null;
                }
                if (fileInf != null)
                {
                    fileInf = null;
                }
                
                
            }

            return returnValue;

        }
        public bool FileDownload(string ftpDirectoryName, string downFileName, string localPath)
        {
            bool returnValue = true;
            // Parts are joined with no separator added. ftpDirectoryName must therefore begin and
            // end with "/", for example "/data/7/in/" plus "a.txt".
            string uri = this.hostName + ftpDirectoryName + downFileName;
            UriBuilder _Uri = new UriBuilder(uri);
            _Uri.Scheme = "ftp";

            FtpWebRequest reqFTP;

            // File transfer now occurs in binary mode
            reqFTP = (FtpWebRequest)FtpWebRequest.Create(_Uri.Uri);
            reqFTP.Credentials = new NetworkCredential(this.userName, this.password);

            reqFTP.KeepAlive = false;
            reqFTP.UseBinary = true;

            // Specify the command to be executed.
            reqFTP.Method = WebRequestMethods.Ftp.DownloadFile;

            // Indicate that the PASV should be used to download the file.
            reqFTP.UsePassive = true;
           
            // The request is sent outside the try, so a login or missing-file error reaches the
            // caller as the original WebException, not wrapped.
            FtpWebResponse response =(FtpWebResponse)reqFTP.GetResponse();
            
            Stream strm = response.GetResponseStream();
          
            FileStream fs = null;
            try
            {
                // open the file stream for copying from ftp site
                fs = new FileStream(LocalTarget(localPath, downFileName), FileMode.Create);
                
                int bufferLength = 2048; // 2k
                byte[] buffer = new byte[bufferLength];
                int bytesRead = strm.Read(buffer, 0, bufferLength);
                
                // Copies in 2 KB chunks until the response stream reports 0 bytes.
                while (bytesRead > 0)
                {
                    fs.Write(buffer, 0, bytesRead);
                    bytesRead = strm.Read(buffer, 0, bufferLength);
                }

                // Close the file stream and the Response Stream
                strm.Close();
                fs.Close();
                reqFTP = null;
                response = null;
               

            }
            catch (Exception ex)
            {
                returnValue = false;
                throw new Exception(ex.Message);
            }
            finally
            {

                if (strm != null)
                {
                    strm.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                }
                if (reqFTP != null)
                {
                    reqFTP = null;
                }
                if (response != null)
                {
                    response = null;
                }
            }

            return returnValue;
        }
        #endregion

		/// <summary>
		/// Downloads a file from the provided ftp site.
		/// </summary>
		/// <param name="ftpDirectoryName">Remote ftp site subdirectory location.</param>
		/// <param name="downFileName">The filename to be downloaded.</param>
		/// <param name="localPath">The local path to save the file to.</param>
        public void Download(string ftpDirectoryName ,string downFileName , string localPath)
        {
            // Unlike FileDownload, failures here are logged and swallowed, so the caller gets no
            // signal that the download failed.
            try
            {
				Uri downloadFile = new Uri(
					this.hostName + ftpDirectoryName + downFileName);
				using (WebClient clientRequest = new WebClient())
				{
					clientRequest.Credentials = new NetworkCredential(this.userName, this.password);
					// The local target is checked the same way as in FileDownload before WebClient
					// writes it.
					clientRequest.DownloadFile(downloadFile, LocalTarget(localPath, downFileName));
				}
			}
			catch (System.Exception ee)
			{
                exception(ee.ToString());
            }
		}

        /// <summary>
        /// Keeps a download inside localPath. Path.GetFullPath resolves "..", so with localPath
        /// "C:\in" and fileName "..\x.txt" the target becomes "C:\x.txt". That does not start with
        /// "C:\in\", so an IOException is thrown before any file is created.
        /// </summary>
        private static string LocalTarget(string localPath, string fileName)
        {
            // The trailing "/" makes baseDir end in a separator. Without it, a sibling folder such
            // as "C:\inbox\x" would still match the prefix "C:\in".
            string baseDir = Path.GetFullPath(localPath + "/");
            string target = Path.GetFullPath(localPath + "/" + fileName);
            // Windows paths ignore case, so the prefix check ignores case too.
            if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("The file name resolves outside the local folder: " + fileName);
            }
            return target;
        }
        /// <summary>
        /// Delete the file from File System.
        /// </summary>
        /// <param name="strFile"></param>        
        public void DeleteFile(string strFile)
        {
            try
            {
                // The file is always removed from the folder of the current id and type. strFile
                // is appended as given.
                string uri = this.hostName + "/data/" + userid + "/" + userType + "/" + strFile;

                FtpWebRequest ftp = (FtpWebRequest)FtpWebRequest.Create(new Uri(uri));
                ftp.Credentials = new NetworkCredential(this.userName, this.password);
                ftp.Timeout=10000;
                ftp.Method = WebRequestMethods.Ftp.DeleteFile;

                // A delete that the server refuses throws a WebException here, and it is logged by
                // the catch below.
                FtpWebResponse response = (FtpWebResponse)ftp.GetResponse();
                
                
                response.Close();
            }
            catch (System.Exception ee)
            {
                exception(ee.ToString());
            }
        }

		/// <summary>
		/// Appends one row to an XML log next to the executable and rewrites the whole file each
		/// time. The empty catch makes sure a failure while logging never escapes from the caller's
		/// own catch block.
		/// </summary>
		private void exception(string message)
		{
            try
            {
                System.Data.DataSet dsLog = new DataSet();
                System.IO.FileInfo fi = new System.IO.FileInfo(System.Windows.Forms.Application.StartupPath + "\\err_pelrorio.log");

                if (fi.Exists)
                    dsLog.ReadXml(
                        System.Windows.Forms.Application.StartupPath + "\\err_pelrorio.log");

                // A missing or new log file gives a DataSet without the table or column, so both
                // are created on demand.
                if (!dsLog.Tables.Contains("log"))
                    dsLog.Tables.Add("log");

                if (!dsLog.Tables["log"].Columns.Contains("list"))
                    dsLog.Tables["log"].Columns.Add("list");

                System.Data.DataRow dr = dsLog.Tables["log"].NewRow();            
                // Each entry holds the local time, then a newline, then the full exception text.
                dr["list"] = System.DateTime.Now.ToString() +
                    "\n" + message;
                dsLog.Tables["log"].Rows.Add(dr);

                dsLog.WriteXml(
                    System.Windows.Forms.Application.StartupPath + "\\err_pelrorio.log");
            }
            catch
            {
            }

        }
		#endregion
	}
}
