/*
 * Talks FTP over sockets: a control connection carries commands and numbered replies, and each
 * listing, upload or download opens its own data connection, either to the port a PASV reply gives
 * or to a local listener announced with PORT. Every command goes through sendCommand, which writes
 * one line and reads the whole reply via readReply and readLine, leaving the code in retValue for
 * the caller to test. Connect must succeed first and stores the login, so checkConnected, run by
 * most public methods, can log in again after the control socket closes. The server type from SYST
 * picks the listing parser.
 */
using System;
using System.Text;
using System.IO;

using System.Net;
using System.Net.Sockets;
using MAIN = insert_excel.Form1;

namespace PELRORIO
{
    /// <summary>
    /// Status texts raised through OnMessage after a connect, an aborted transfer, or a finished
    /// upload or download.
    /// </summary>
    public class FTPStateMsg
    {
        public static string COMPLETE_CONNECT = "FTP서버에 접속했습니다.";
        public static string ABORT_TRANSFER = "전송이 중단되었습니다.";
        public static string SUCCESS_UPLOAD = "업로드를 성공했습니다.";
        public static string SUCCESS_DOWNLOAD = "다운로드를 성공했습니다.";
    }
    /// <summary>
    /// Message texts handed to each FTPException this client throws, chosen by the step that
    /// failed.
    /// </summary>
    public class FTPExceptionMsg
    {
        public static string UNKNOWN_ERROR = "알 수 없는 에러가 발생하였습니다. (라이브러리 제작자에게 문의 바람)";
        public static string CONNECT_FAIL = "FTP서버에 연결하는데 실패했습니다.";
        public static string NOT_CONNECTED = "FTP서버에 연결되어 있지 않습니다.";
        public static string NOT_SUPPORT_OS = "지원하지 않는 OS입니다.";
        public static string ABRUPT_DISCONNECT = "서버사정으로 인하여 예기치 못하게 접속이 종료되었습니다.";
        public static string ERR_DATACONNECTION_OPEN = "DataConnection을 연결하던 중 문제가 발생하였습니다.";
        public static string ERR_GET_FILELIST = "파일목록을 가져오는 중 문제가 발생하였습니다.";

        public static string INVAILD_USER = "USER(아이디)정보가 올바르지 않습니다.";
        public static string INVAILD_PASS = "PASSWORD정보가 올바르지 않습니다.";
        public static string CONNECT_CANCEL = "연결이 취소되었습니다.";
        public static string INVAILD_HOST = "서버를 찾지 못했습니다.";
        public static string ERR_UPLOAD = "업로드 과정에 문제가 발생하였습니다.";
        public static string ERR_DOWNLOAD = "다운로드 과정에 문제가 발생하였습니다.";
        public static string ERR_PASV = "서버로부터 Port를 할당하는 과정에 문제가 발생하였습니다.";
        public static string ERR_CWD = "경로를 이동하는 과정에 문제가 발생하였습니다.";
    }
    public class FTPRetMsgNum
    {

    }
    /// <summary>
    /// Lines the client sends get a "&gt;&gt; " prefix, while readLine raises lines received from
    /// the server as plain BaseMessageEventArgs, so a listener can tell the two directions apart.
    /// </summary>
    public class ClientMessageEventArgs : BaseMessageEventArgs
    {
        public ClientMessageEventArgs(string message)
            : base(">> " + message)
        {
        }
    }

    public class FTPClient
    {
        /// <summary>
        /// One 512-byte buffer serves control replies, listing data and both transfer directions,
        /// so these operations must not overlap.
        /// </summary>
        private static int BLOCK_SIZE = 512;
        private MAIN Main;
        private byte[] buffer = new byte[BLOCK_SIZE];

        /// <summary>
        /// Three-digit code of the last complete reply, set by readLine; 0 after the server closed
        /// the control connection. Callers test it right after sendCommand or readReply.
        /// </summary>
        private int retValue;
        /// <summary>
        /// Holds everything readLine returned, which can be several lines for a multi-line reply;
        /// Connect and createDataSocket slice it by position.
        /// </summary>
        private string reply; //마지막 리시브받은 1줄의 메시지
        private string mes; //리시브받은 전체 메시지
        /// <summary>
        /// Text received past the end of one reply, kept so that a second reply arriving in the
        /// same receive is not lost.
        /// </summary>
        private string nextReply = "";
        /// <summary>
        /// The greeting line plus, when the login reply is multi-line, that reply too; exposed as
        /// WelcomeMessage.
        /// </summary>
        private string connMessage; //접속시의 모든 메시지
        private string remotePath;
        private string remoteHost;
        private string remoteUser, remotePass;
        private int remotePort;
        /// <summary>
        /// Chosen at Connect: true makes the client connect out to a PASV port, false makes it
        /// listen locally and send PORT.
        /// </summary>
        private bool isPassMode;
        /// <summary>
        /// Set from the SYST reply during Connect; GetFileList and ReplaceBlank use it to choose
        /// the listing layout and the field count.
        /// </summary>
        private FTPFileOSType OSType; //리눅스,윈도우 구분
        private Socket commandSocket, listenSocket, dataSocket; //명령소켓, 수신소켓, 데이터소켓
        /// <summary>
        /// Set only after the 220 greeting and cleared by Disconnect; while false, sendCommand
        /// sends nothing and transfer cleanup skips the final reply.
        /// </summary>
        private bool isCommandSocketOn; //접속끊김 체크

        /// <summary>
        /// Kept as fields so Disconnect can close the local file when a transfer is cut off.
        /// </summary>
        private FileStream input;
        private FileStream output;

        /// <summary>
        /// The platform default encoding, used for commands, replies and listing text alike.
        /// </summary>
        private System.Text.Encoding encoding;

        public event OnTransferHandler OnTransfer;
        public event OnMessageHandler OnMessage;
        /// <summary>
        /// Raised with false before a command or transfer starts and with true after each reply is
        /// read.
        /// </summary>
        public event OnNoopHandler OnNoop;

        /// <summary>
        /// Starts at path "/" with no connection; until Connect is called, checkConnected throws
        /// NOT_CONNECTED.
        /// </summary>
        public FTPClient(MAIN main)
        {
            Main = main;
            remotePath = "/";
            encoding = Encoding.Default;
        }

        /// <summary>
        /// Sends PASV and connects to the port it names; the caller must send the transfer command
        /// only after this returns.
        /// </summary>
        private Socket createDataSocket() //Passive Mode for NAT networks
        {
            int[] param = new int[2];
            sendCommand("PASV");

            if (retValue != 227)
            {
                throw new FTPException(FTPExceptionMsg.ERR_PASV); //PASV는 227을 리턴해야만함
            }

            // The reply holds six comma-separated numbers in parentheses; only the fifth and sixth
            // are used, and the host comes from remoteHost, not from the reply.
            int start = reply.IndexOf('(');
            int last = reply.IndexOf(')');
            string dataString = reply.Substring(start + 1, last - start - 1);
            char[] parts = { ',' };
            string[] dataArray = dataString.Split(parts);

            param[0] = Int32.Parse(dataArray[4]);
            param[1] = Int32.Parse(dataArray[5]);

            // The port is the fifth number times 256 plus the sixth; for 19 and 137 that is 4864 +
            // 137 = 5001.
            int port = (param[0] << 8) + param[1]; //c# 비트연산자
            return connSocket(port); //연결된 소켓 리턴
        }
        /// <summary>
        /// Opens a local listener and announces it with PORT; the server connects to it only after
        /// the transfer command.
        /// </summary>
        private void createListenSocket() //Active Mode for non NAT networks
        {
            listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Binds to the same local address as the control connection so the server can reach
            // it; port 0 lets the system pick a free port.
            IPEndPoint ie = new IPEndPoint(((IPEndPoint)commandSocket.LocalEndPoint).Address, 0);
            listenSocket.Bind(ie);

            // LocalEndPoint reads as "address:port" here; for port 5001, p1 = 5001 % 256 = 137 and
            // p2 = (5001 - 137) / 256 = 19, sent as "...,19,137".
            string[] localpoint = listenSocket.LocalEndPoint.ToString().Split(':');
            string[] iparr = localpoint[0].Split('.');
            int port = Convert.ToInt32(localpoint[1]);
            int p1 = port % 256;
            int p2 = (port - p1) / 256; // nPort = +(p2*256) + p1

            // Listening starts before PORT is sent, so the server's connection can wait in the
            // backlog of one.
            listenSocket.Listen(1);
            // The PORT reply code stays in retValue; getFileListArray checks it, while Upload and
            // Download go straight on to their transfer command.
            sendCommand("PORT " + iparr[0] + "," + iparr[1] + "," + iparr[2] + "," + iparr[3] + "," + p2 + "," + p1);
        }
        /// <summary>
        /// Blocks until the server opens the data connection, then closes the listener, because
        /// each listing or transfer uses exactly one connection.
        /// </summary>
        private void acceptListenSocket()
        {
            dataSocket = null;
            dataSocket = listenSocket.Accept();
            listenSocket.Close();
        }
        /// <summary>
        /// Serves both the control connection on remotePort and the passive data connection,
        /// connecting to the first resolved address; on failure the socket is closed and the error
        /// becomes an FTPException.
        /// </summary>
        private Socket connSocket(int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                IPEndPoint ie = new IPEndPoint(Dns.Resolve(remoteHost).AddressList[0], port);
                socket.Connect(ie);
                return socket;
            }
            catch (SocketException)
            {
                socket.Close();
                throw new FTPException(FTPExceptionMsg.INVAILD_HOST);
            }
            catch (IOException)
            {
                socket.Close();
                throw new FTPException(FTPExceptionMsg.CONNECT_FAIL);
            }
        }
        /// <summary>
        /// Nulling the sockets lets checkConnected see them as gone and reconnect; the listener is
        /// not handled here.
        /// </summary>
        private void closeSocket() //소켓 닫기
        {
            if (commandSocket != null)
            {
                commandSocket.Close();
                commandSocket = null;
            }
            if (dataSocket != null)
            {
                dataSocket.Close();
                dataSocket = null;
            }
        }

        /// <summary>
        /// Runs under the same lock as sendCommand; if the socket is no longer connected, reply and
        /// retValue keep their old values.
        /// </summary>
        private void readReply()
        {
            try
            {
                lock (this)
                {
                    if (commandSocket.Connected)
                    {
                        mes = "";
                        reply = readLine();
                        if (OnNoop != null)
                        {
                            OnNoop(true);
                        }
                    }
                }
            }
            catch (SocketException)
            {
                // The connection is torn down before the exception leaves, so the next public call
                // reconnects through checkConnected.
                Disconnect();
                throw new FTPException(FTPExceptionMsg.ABRUPT_DISCONNECT, true);
            }
        }
        private string readLine()
        {
            // A reply that came in the same receive as the previous one is taken first, with no
            // further receive.
            mes = nextReply;
            nextReply = "";
            int bytes;
            if (mes == "")
            {
                do
                {
                    // Receiving goes on while a receive fills the whole buffer: 512 bytes triggers
                    // another receive, and 300 bytes ends the loop.
                    bytes = commandSocket.Receive(buffer, buffer.Length, 0);
                    mes += encoding.GetString(buffer, 0, bytes);
                } while (bytes >= buffer.Length); //FTP서버가 다량의 buffer을 전송하였을때 while문을 사용하여 전송받음 (예 : 리눅스의 help의 경우)
            }

            // A zero-byte receive means the server closed the connection; the empty string goes
            // back and retValue becomes 0, which no caller takes for a reply.
            if (mes == "")
            {
                retValue = 0;
                return mes;
            }

            // Doubled CRs are merged and trailing line ends trimmed, then LFs are dropped and CR
            // splits the lines, so "230-Hi\r\n230 OK\r\n" gives two lines.
            mes = mes.Replace("\r\r", "\r").TrimEnd('\r', '\n');
            string[] lines = mes.Replace("\n", "").Split('\r');
            // Lines after the first finished reply belong to the next reply and wait in nextReply.
            int last = Array.FindIndex(lines, l => l.Length > 3 && l[3] == ' ' && Char.IsDigit(l[0]) && Char.IsDigit(l[1]) && Char.IsDigit(l[2]));
            // If "150 Opening" and "226 Done" came in one receive, last is 0, "226 Done" goes to
            // nextReply, lines shrinks to the first line, and retValue becomes 150.
            if (last >= 0 && last < lines.Length - 1)
            {
                nextReply = String.Join("\r\n", lines, last + 1, lines.Length - last - 1);
                Array.Resize(ref lines, last + 1);
                mes = String.Join("\r\n", lines);
            }

            // Each line is reported before the code is parsed, so listeners also see the
            // continuation lines of a multi-line reply.
            foreach (string line in lines)
            {
                if (OnMessage != null)
                {
                    OnMessage(new BaseMessageEventArgs(line));
                }
            }
            string lastmsg = lines[lines.GetUpperBound(0)]; //마지막 줄의 메시지 가져옴

            // A final reply line is three digits followed by a space; "230-Welcome" is a
            // continuation line and fails this test.
            if (lastmsg.Length > 3 &&
                lastmsg.Substring(3, 1).Equals(" ") && Char.IsDigit(Char.Parse(lastmsg.Substring(0, 1))) &&
                Char.IsDigit(Char.Parse(lastmsg.Substring(1, 1))) &&
                Char.IsDigit(Char.Parse(lastmsg.Substring(2, 1))))
            {
                retValue = Int32.Parse(lastmsg.Substring(0, 3)); //retVal은 클래스멤버변수로 통신상태를 가짐(전역변수와 동일)
                return mes;
            }
            // When the last line is not final, the next part of the reply is read and appended;
            // mes is read before the recursive call replaces it.
            return mes + "\r\n" + readLine(); //recursive(재귀적) : 마지막 줄이 응답코드로 끝나지 않을 경우 다시 readLine() 호출
        }
        /// <summary>
        /// Holds the lock for the send and the reply read, so replies pair with their own commands;
        /// the lock is reentrant, so Disconnect may call back in on the same thread.
        /// </summary>
        private void sendCommand(string command) //FTP서버에게 명령을 보내고 readReply() 까지
        {
            lock (this)
            {
                try
                {
                    if (isCommandSocketOn)
                    {
                        if (OnNoop != null)
                        {
                            OnNoop(false);
                        }

                        // Line breaks are stripped so the value always goes out as a single
                        // command line ended by one CRLF.
                        command = command.Replace("\r", "").Replace("\n", "");
                        Byte[] cmdBytes = encoding.GetBytes(command + "\r\n");
                        commandSocket.Send(cmdBytes, cmdBytes.Length, 0); //명령을 전송

                        // Only the copy shown to OnMessage is masked: "PASS secret" has 11
                        // characters, so 7 stars follow "PASS ", which counts the space.
                        if (command.Length >= 4 && command.Substring(0, 4) == "PASS") //FTP비번전송일때 비번을 표시하지 않음
                        {
                            string pass = "";
                            for (int i = 0; i < command.Length - 4; i++)
                            {
                                pass += "*";
                            }
                            command = "PASS " + pass;
                        }
                        if (OnMessage != null)
                        {
                            OnMessage(new ClientMessageEventArgs(command));
                        }
                        // The reply is read even when no listener is attached, so retValue
                        // reflects this command.
                        readReply();
                    }
                }
                catch (SocketException)
                {
                    Disconnect();
                    throw new FTPException(FTPExceptionMsg.ABRUPT_DISCONNECT, true);
                }
            }
        }

        /// <summary>
        /// Returns the raw listing lines; the data connection must exist before LIST, and the
        /// closing 226 is read only after the data has drained.
        /// </summary>
        private string[] getFileListArray(string mask)
        {
            try
            {
                // Listings are fetched as text; Upload and Download switch back to binary mode
                // themselves.
                SetBinaryMode(false); //리스트를 가져올때는 아스키모드

                // The mask only updates remotePath; LIST goes out with no argument, so the server
                // lists its current directory.
                remotePath = mask;
                if (!remotePath.EndsWith("/"))
                {
                    remotePath += "/";
                }

                if (!isPassMode)
                {
                    createListenSocket();
                    if (!(retValue == 200 || retValue == 150)) //PORT를 해석하는 과정에서 200을 리턴해야함, 몇몇 FTP서버의 경우 비표준방식으로 150의 코드를
                    {
                        listenSocket.Close();
                        throw new FTPException(FTPExceptionMsg.ERR_DATACONNECTION_OPEN);
                    }
                    sendCommand("LIST");
                }
                else
                {
                    dataSocket = createDataSocket();
                    sendCommand("LIST");
                }

                bool success = false;
                // A 226 at this point means the listing finished together with the opening reply,
                // so no second reply is awaited.
                if (retValue == 226) //이미 보낼 파일이 없을때 226을 리턴함
                {
                    success = true;
                }
                else if (!(retValue == 150 || retValue == 125)) //파일 전송이 가능한 상태일때 마지막 retValue가 150이어야함(혹은 125)
                {
                    (isPassMode ? dataSocket : listenSocket).Close();
                    throw new FTPException(FTPExceptionMsg.ERR_DATACONNECTION_OPEN);
                }

                // Accepting must follow LIST, because the server opens the active-mode connection
                // only in answer to it.
                if (!isPassMode)
                {
                    acceptListenSocket(); //명령소켓에 연결된 FTP서버로부터 데이터소켓을 연결받음
                }

                if (OnNoop != null)
                {
                    OnNoop(false);
                }

                mes = "";
                int bytes;
                int loadBytes = 0;
                byte[] response = new byte[0];

                // Data is read until Receive returns 0, which means the server closed the data
                // connection at the end of the listing; each pass copies everything into a larger
                // array.
                do
                {
                    bytes = dataSocket.Receive(buffer, buffer.Length, 0);
                    loadBytes += bytes;
                    byte[] temp = response;
                    response = new byte[loadBytes];
                    for (int i = 0; i < temp.Length; i++)
                    {
                        response[i] = temp[i];
                    }
                    for (int i = temp.Length; i < loadBytes; i++)
                    {
                        response[i] = buffer[i - temp.Length];
                    }
                } while (bytes >= 1);

                mes = encoding.GetString(response, 0, loadBytes); //FTP서버로부터 응답받은 바이트배열들을 넘김

                // Lines are split on LF, and any CR left from CRLF line ends is trimmed from each
                // line.
                char[] parts = { '\n' };
                mes = mes.TrimEnd('\n');
                string[] msgs = mes.Split(parts);

                for (int i = 0; i < msgs.Length; i++)
                {
                    msgs[i] = msgs[i].Trim('\r');
                }

                dataSocket.Close();

                // This reply may already be waiting in nextReply if it arrived together with the
                // 150.
                if (!success)
                {
                    readReply();
                    if (retValue != 226)
                    {
                        throw new FTPException(FTPExceptionMsg.ERR_GET_FILELIST);
                    }
                }
                return msgs;
            }
            catch (FTPException fe)
            {
                throw fe;
            }
            catch (Exception e)
            {
                throw new FTPException(FTPExceptionMsg.UNKNOWN_ERROR, e);
            }
        }

        /// <summary>
        /// Turns each of the first (int)OSType - 1 runs of spaces into one backslash and drops the
        /// rest of the run, keeping later spaces, so the last field can hold a name with spaces;
        /// with a limit of 3, "a  b c d e" becomes "a\b\c\d e".
        /// </summary>
        private string ReplaceBlank(string str)
        {
            StringBuilder sb = new StringBuilder();
            bool isBackSlash = false;
            int blankCnt = 0;

            foreach (char c in str)
            {
                if (c == ' ')
                {
                    if (!isBackSlash)
                    {
                        if (blankCnt < (int)OSType - 1)
                        {
                            isBackSlash = true;
                            blankCnt++;
                            sb.Append('\\');
                        }
                        else
                        {
                            sb.Append(c);
                        }
                    }
                }
                else
                {
                    isBackSlash = false;
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Probes resume support: REST 1 must return 350, and REST 0 then resets the offset so the
        /// probe leaves none behind.
        /// </summary>
        private bool isAvailREST() //업로드,다운로드 정지하였을 때 이어서 받기의 유효성 체크
        {
            sendCommand("REST 1");
            if (retValue != 350)
            {
                return false;
            }
            sendCommand("REST 0");

            return retValue == 350;
        }
        /// <summary>
        /// Connect itself reaches this through SetBinaryMode, but by then commandSocket is
        /// connected, so it does not recurse.
        /// </summary>
        private void checkConnected()
        {
            if (commandSocket == null || !commandSocket.Connected)
            {
                // Reconnects with what the last Connect was given whenever the command socket is
                // closed; before any Connect there is nothing to reconnect to. Every public
                // operation runs this first.
                if (remoteHost == null)
                {
                    throw new FTPException(FTPExceptionMsg.NOT_CONNECTED);
                }
                Connect(remoteUser, remotePass, remoteHost, remotePort, isPassMode);
            }
        }

        /// <summary>
        /// Turns listing lines into FTPFile objects, in the NT layout or the UNIX ls layout
        /// according to OSType.
        /// </summary>
        public FTPFileCollection GetFileList(string mask)
        {
            checkConnected();
            FTPFileCollection objCollection = new FTPFileCollection();
            string[] arr = getFileListArray(mask);

            foreach (string cont in arr)
            {
                if (cont == "")
                {
                    continue;
                }
                // UNIX listings begin with a "total" block-count line, which describes no file.
                if (cont.Length >= 5)
                {
                    if (cont.Substring(0, 5) == "total")
                    {
                        continue;
                    }
                }

                FTPFile objFile = new FTPFile();
                string[] cut = ReplaceBlank(cont).Split('\\');

                // A line with no separator cannot be split into fields and is skipped.
                if (cut.Length <= 1)
                {
                    continue;
                }

                objCollection.OSType = OSType;

                // NT lines read as date, time, "<DIR>" or size, then the name, in cut[0] through
                // cut[3].
                if (OSType == FTPFileOSType.NT)
                {
                    string[] dt = cut[0].Split('-');
                    // The date is month-day-year with a two-digit year: yy becomes 20yy unless
                    // that would be later than the current year, in which case it becomes 19yy.
                    if (Int32.Parse("20" + dt[2]) > DateTime.Now.Year)
                    {
                        dt[2] = "19" + dt[2];
                    }
                    else
                    {
                        dt[2] = "20" + dt[2];
                    }
                    // A time such as "03:45PM" gives hour "03", minute "45" and "PM"; PM adds 12
                    // to give 15, and 12 AM becomes "00".
                    string[] md = new string[3] { cut[1].Substring(0, 2), cut[1].Substring(3, 2), cut[1].Substring(5, 2) };
                    if (md[2] == "PM" && md[0] != "12")
                    {
                        md[0] = (Int32.Parse(md[0]) + 12).ToString();
                    }
                    else if (md[2] == "AM" && md[0] == "12")
                    {
                        md[0] = "00";
                    }

                    // The date is rebuilt year first as "yyyy-MM-dd HH:mm" before conversion.
                    objFile.Date = ourConverter.StringToDateTime(dt[2] + "-" + dt[0] + "-" + dt[1] + " " + md[0] + ":" + md[1]);

                    if (cut[2] == "<DIR>")
                    {
                        objFile.Type = FTPFileType.Directory;
                    }
                    else
                    {
                        objFile.Type = FTPFileType.File;
                        // Only files have a size; directories keep the default value.
                        objFile.Size = Int64.Parse(cut[2]);
                    }

                    objFile.Name = cut[3];
                    objFile.Permission = new FTPFilePermission();
                }
                else
                {
                    // UNIX fields are permissions, link count, owner, group, size, month, day,
                    // year or time, and name; the link count in cut[1] is not read.
                    string temp = cut[0].Substring(0, 1);
                    // Symbolic links are listed as directories along with real ones.
                    if (temp == "d" || temp == "l")
                    {
                        objFile.Type = FTPFileType.Directory;
                    }
                    else
                    {
                        objFile.Type = FTPFileType.File;
                    }
                    // The leading type letter is dropped, so FTPFilePermission gets the nine rwx
                    // characters.
                    objFile.Permission = new FTPFilePermission(cut[0].Substring(1));

                    objFile.OwnerID = cut[2];
                    objFile.OwnerGroup = cut[3];
                    objFile.Size = Int64.Parse(cut[4]);

                    // A four-character field is a year and carries no time; otherwise it is a time
                    // of day, and the current year is assumed.
                    if (cut[7].Length == 4)
                    { //1년 이전에 수정된 파일은 년도만
                        objFile.Date = ourConverter.StringToDateTime(String.Format("{0}-{1:00}-{2:00}", cut[7], ourConverter.MonthStringToInt(cut[5]), Int32.Parse(cut[6])));
                    }
                    else
                    {
                        objFile.Date = ourConverter.StringToDateTime(String.Format("{0}-{1:00}-{2:00} {3}", DateTime.Now.Year, ourConverter.MonthStringToInt(cut[5]), Int32.Parse(cut[6]), cut[7]));
                    }

                    objFile.Name = cut[8];

                    // A link's name field reads "name -> target", so everything from " -> " onward
                    // is cut away.
                    if (temp == "l") //심볼릭링크빼고 이름을 정리함
                    {
                        int fPos = objFile.Name.IndexOf(" -> ");
                        if (fPos != -1)
                        {
                            objFile.Name = objFile.Name.Remove(fPos, objFile.Name.Length - fPos); //해당 인덱스 포함 문자열의 끝까지 제거
                        }
                    }
                }

                objCollection.Add(objFile);
            }
            return objCollection;
        }
        /// <summary>
        /// Sends a local file; beginByte 0 uses STOR, and any other value uses APPE after seeking
        /// the local file, adding REST when the server supports it.
        /// </summary>
        public FTPTransferResult Upload(string fileName, string curPath, int beginByte) //업로드
        {
            checkConnected();

            FTPTransferResult ftpFlag = FTPTransferResult.Success;
            try
            {
                // The local path is joined with a backslash; fileName is sent to the server as
                // given.
                string filePath = curPath + "\\" + fileName;

                SetBinaryMode(true); //이미지는 바이너리모드
                bool isREST = false;

                if (beginByte > 0)
                {
                    isREST = isAvailREST(); //이어서보내기 서버지원 체크
                }
                string storCmd = null;
                if (beginByte == 0)
                {
                    storCmd = "STOR"; //처음부터 보내기
                }
                else
                {
                    storCmd = "APPE"; //이어보내기
                }
                // In both modes the data connection is prepared first and REST is sent before the
                // transfer command, since the transfer command starts the transfer.
                if (!isPassMode)
                {
                    createListenSocket();
                    if (isREST)
                    {
                        sendCommand("REST " + beginByte); //바이트부터 시작
                    }
                    sendCommand(storCmd + " " + fileName);
                }
                else
                {
                    dataSocket = createDataSocket();
                    if (isREST)
                    {
                        sendCommand("REST " + beginByte);
                    }
                    sendCommand(storCmd + " " + fileName);
                }
                // 125 or 150 means the server is ready to receive data; any other code closes the
                // prepared socket and fails.
                if (!(retValue == 125 || retValue == 150))
                {
                    (isPassMode ? dataSocket : listenSocket).Close();
                    throw new FTPException(FTPExceptionMsg.ERR_DATACONNECTION_OPEN);
                }
                if (!isPassMode)
                {
                    acceptListenSocket();
                }
                if (OnNoop != null)
                {
                    OnNoop(false);
                }

                input = new FileStream(filePath, FileMode.Open);
                if (beginByte > 0)
                {
                    // Reading starts at beginByte, where totBytes starts too, whether or not REST
                    // was accepted, because APPE appends either way.
                    input.Seek(beginByte, SeekOrigin.Begin);
                }

                try
                {
                    int bytes;
                    // Progress is counted from beginByte, so resuming at 1000 reports 1512 after
                    // the first full block.
                    int totBytes = beginByte;
                    while ((bytes = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        dataSocket.Send(buffer, bytes, 0);
                        totBytes += bytes;
                        if (OnTransfer != null)
                        {
                            OnTransfer(new FTPTransferEventArgs(totBytes));
                        }

                    }
                }
                catch (SocketException)
                {
                    if (OnMessage != null)
                    {
                        OnMessage(new BaseMessageEventArgs(FTPStateMsg.ABORT_TRANSFER));
                    }
                    // A socket error during sending ends the transfer as Abort rather than as an
                    // exception, as when Stop shuts the data socket down.
                    ftpFlag = FTPTransferResult.Abort;
                }
                finally
                {
                    // Skipped when Disconnect has already run; otherwise closing the data socket
                    // tells the server the file has ended, and its final reply is read.
                    if (isCommandSocketOn)
                    {
                        input.Close();
                        dataSocket.Close();

                        readReply();
                        if (!(retValue == 225 || retValue == 226 || retValue == 250))
                        { //226 또는 225는 파일 전송이 무결하게 완료되었을 경우 리턴함
                            throw new FTPException(FTPExceptionMsg.ERR_UPLOAD);
                        }

                        // A 225 still counts as success, but no success message is raised for it.
                        if (retValue != 225)
                        {
                            if (OnMessage != null)
                            {
                                OnMessage(new BaseMessageEventArgs(FTPStateMsg.SUCCESS_UPLOAD));
                            }
                        }
                    }
                }

            }
            catch (FTPException fe)
            {
                throw fe;
            }
            catch (Exception e)
            {
                throw new FTPException(FTPExceptionMsg.UNKNOWN_ERROR, e);
            }
            return ftpFlag;
        }
        /// <summary>
        /// Fetches a remote file into curPath, resuming at beginByte only when the server accepts
        /// REST.
        /// </summary>
        public FTPTransferResult Download(string fileName, string curPath, int beginByte) //다운로드
        {
            checkConnected();

            FTPTransferResult ftpFlag = FTPTransferResult.Success;
            try
            {
                string filePath = curPath + "\\" + fileName;

                SetBinaryMode(true);
                FileMode fm;
                bool isREST = false;

                if (beginByte > 0)
                {
                    isREST = isAvailREST();
                }
                // With REST the local file is appended to; otherwise it is created anew and any
                // existing content is replaced.
                if (isREST)
                {
                    fm = FileMode.Append; //FileStream에 이어붙이기
                }
                else
                {
                    fm = FileMode.Create; //새로만들기
                }
                if (!isPassMode)
                {
                    createListenSocket();
                    if (isREST)
                    {
                        sendCommand("REST " + beginByte); //바이트부터 시작
                    }
                    sendCommand("RETR " + fileName);
                }
                else
                {
                    dataSocket = createDataSocket();
                    if (isREST)
                    {
                        sendCommand("REST " + beginByte);
                    }
                    sendCommand("RETR " + fileName);
                }
                if (!(retValue == 125 || retValue == 150))
                {
                    (isPassMode ? dataSocket : listenSocket).Close();
                    throw new FTPException(FTPExceptionMsg.ERR_DATACONNECTION_OPEN);
                }
                if (!isPassMode)
                {
                    acceptListenSocket();
                }
                if (OnNoop != null)
                {
                    OnNoop(false);
                }

                output = new FileStream(filePath, fm);
                try
                {
                    int bytes;
                    int totalBytes = beginByte;

                    // Reading stops when Receive returns 0, that is, when the server has closed
                    // the data connection after the last byte.
                    do
                    {
                        bytes = dataSocket.Receive(buffer, buffer.Length, 0);
                        output.Write(buffer, 0, bytes);
                        totalBytes += bytes;
                        if (OnTransfer != null)
                        {
                            OnTransfer(new FTPTransferEventArgs(totalBytes));
                        }
                    } while (bytes >= 1);
                }
                catch (SocketException)
                {
                    if (OnMessage != null)
                    {
                        OnMessage(new BaseMessageEventArgs(FTPStateMsg.ABORT_TRANSFER));
                    }
                    ftpFlag = FTPTransferResult.Abort;
                }
                finally
                {
                    // Runs only while the control connection is still up, and reads the server's
                    // final reply after the local file and the data socket are closed.
                    if (isCommandSocketOn)
                    {
                        output.Close();
                        dataSocket.Close();

                        readReply();
                        if (!(retValue == 225 || retValue == 226 || retValue == 250))
                        {
                            throw new FTPException(FTPExceptionMsg.ERR_DOWNLOAD);
                        }

                        if (retValue != 225)
                        {
                            if (OnMessage != null)
                            {
                                OnMessage(new BaseMessageEventArgs(FTPStateMsg.SUCCESS_DOWNLOAD));
                            }
                        }
                    }
                }

            }
            catch (FTPException fe)
            {
                throw fe;
            }
            catch (Exception e)
            {
                throw new FTPException(FTPExceptionMsg.UNKNOWN_ERROR, e);
            }
            return ftpFlag;
        }

        /// <summary>
        /// Cuts a running transfer: shutting the data socket makes the transfer loop end, then ABOR
        /// is sent; 226 or 426 counts as stopped.
        /// </summary>
        public bool Stop() //업로드 or 다운로드 중지
        {
            checkConnected();

            if (dataSocket != null)
            {
                if (dataSocket.Connected)
                {
                    dataSocket.Shutdown(SocketShutdown.Both);
                    sendCommand("ABOR");
                    return (retValue == 226 || retValue == 426);
                }
            }
            // Returns false when no data connection is open.
            return false;
        }

        /// <summary>
        /// Logs in and detects the server type; any failure disconnects before the exception
        /// leaves, and SocketException becomes CONNECT_CANCEL.
        /// </summary>
        public void Connect(string remoteUser, string remotePass, string remoteHost, int remotePort, bool isPassMode)
        {
            try
            {
                connMessage = "";

                // The arguments are stored before connecting, so checkConnected can repeat this
                // login later with the same values.
                this.remoteHost = remoteHost;
                this.remoteUser = remoteUser;
                this.remotePass = remotePass;
                this.remotePort = remotePort;
                this.isPassMode = isPassMode;

                commandSocket = connSocket(remotePort);
                readReply();
                if (retValue != 220)
                {
                    throw new FTPException(FTPExceptionMsg.CONNECT_FAIL, true);
                }
                // Set only after the greeting, because sendCommand sends nothing while this is
                // false.
                isCommandSocketOn = true;
                connMessage = reply + "\r\n";

                // 230 means no password is needed; 331 asks for PASS, which must answer 230 or
                // 202.
                sendCommand("USER " + remoteUser);
                if (!(retValue == 331 || retValue == 230))
                {
                    throw new FTPException(FTPExceptionMsg.INVAILD_USER, true);
                }
                if (retValue == 331)
                {
                    sendCommand("PASS " + remotePass);
                    if (!(retValue == 230 || retValue == 202))
                    {
                        throw new FTPException(FTPExceptionMsg.INVAILD_PASS, true);
                    }
                }
                // A dash after the code marks a multi-line login reply, whose text is added to the
                // welcome message.
                if (reply.Substring(3, 1) == "-")
                {
                    connMessage += "\r\n" + reply + "\r\n";
                }

                SetBinaryMode(true);
                sendCommand("SYST");
                // The text after the code and its space is matched: "215 UNIX Type: L8" gives
                // UNIX, text starting "Windows_NT" gives NT, and anything else throws.
                string sys = reply.Substring(4).TrimEnd('\r', '\n');
                if (sys.StartsWith("UNIX"))
                {
                    OSType = FTPFileOSType.UNIX;
                }
                else if (sys.StartsWith("Windows_NT"))
                {
                    OSType = FTPFileOSType.NT;
                }
                else
                {
                    throw new FTPException(FTPExceptionMsg.NOT_SUPPORT_OS);
                }

                sendCommand("PWD");
                // In a reply like 257 "/pub" the first quote sits at index 4, so the length is the
                // closing quote's index minus 5, which gives "/pub".
                remotePath = reply.Substring(reply.IndexOf('"') + 1, reply.LastIndexOf('"') - 5); //리스폰된 PWD(현재경로)에서 큰 따옴표를 추출
                if (remotePath != "/")
                {
                    remotePath += "/";
                }

                if (OnMessage != null)
                {
                    OnMessage(new BaseMessageEventArgs(FTPStateMsg.COMPLETE_CONNECT));
                }
            }
            catch (FTPException fe)
            {
                Disconnect();
                throw fe;
            }
            catch (SocketException)
            {
                Disconnect();
                throw new FTPException(FTPExceptionMsg.CONNECT_CANCEL, true);
            }
            catch (Exception e)
            {
                Disconnect();
                throw new FTPException(FTPExceptionMsg.UNKNOWN_ERROR, true, e);
            }
        }
        /// <summary>
        /// Stops a running transfer and closes its file, sends QUIT while the control socket is
        /// connected, then closes both sockets; the stored login stays for reconnecting.
        /// </summary>
        public void Disconnect()
        {
            if (dataSocket != null)
            {
                if (dataSocket.Connected)
                {
                    Stop();
                    if (input != null)
                    {
                        input.Close();
                    }
                    if (output != null)
                    {
                        output.Close();
                    }
                }
            }
            if (commandSocket != null)
            {
                if (commandSocket.Connected)
                {
                    sendCommand("QUIT");
                }
            }
            closeSocket();
            isCommandSocketOn = false;
        }

        /// <summary>
        /// Success is 257; the name is sent as given.
        /// </summary>
        public bool MakeDirectory(string filename)
        {
            checkConnected();
            sendCommand("MKD " + filename);
            return retValue == 257;
        }
        public bool DeleteDirectory(string folder)
        {
            checkConnected();
            // The name is prefixed with remotePath, unlike MakeDirectory and DeleteFile.
            sendCommand("RMD " + remotePath + folder);
            return retValue == 250;
        }
        public bool DeleteFile(string filename)
        {
            checkConnected();
            sendCommand("DELE " + filename);
            return retValue == 250;
        }
        /// <summary>
        /// RNFR must return 350 before RNTO is sent; both names are prefixed with remotePath.
        /// </summary>
        public bool Rename(string from, string to)
        {
            checkConnected();
            sendCommand("RNFR " + remotePath + from);
            if (retValue != 350)
            {
                return false;
            }
            sendCommand("RNTO " + remotePath + to);
            return retValue == 250;
        }
        /// <summary>
        /// The permission goes to SITE CHMOD in its octal form, such as "755" from
        /// FTPFilePermission.ToNumberString.
        /// </summary>
        public bool Chmod(string target, string permission)
        {
            checkConnected();
            return Site("CHMOD " + permission + " " + target);
        }

        /// <summary>
        /// Only the reply is checked; remotePath is not updated here.
        /// </summary>
        public void ChangeDir(string dir)
        {
            checkConnected();
            sendCommand("CWD " + dir);
            if (retValue != 250)
            {
                throw new FTPException(FTPExceptionMsg.ERR_CWD); //FTP서버에 접속한 계정에 특정 디렉토리에 대한 읽기,쓰기 권한이 있을 경우만 통신가능함
            }
        }

        /// <summary>
        /// Returns whether the server answered 200; Connect, getFileListArray, Upload and Download
        /// call it without checking.
        /// </summary>
        public bool SetBinaryMode(bool mode)
        {
            checkConnected();
            if (mode)
            {
                sendCommand("TYPE I"); //Image모드(바이너리모드, 사진 혹은 실행파일 다운로드시 바이너리로 해야 파일이 정상작동함)
            }
            else
            {
                sendCommand("TYPE A"); //ASCII모드 (모든 FTP서버가 ASCII 모드를 디폴트로 설정)
            }
            return retValue == 200;
        }
        public bool Site(string stmt)
        {
            checkConnected();
            sendCommand("SITE " + stmt);
            return retValue == 200;
        }
        /// <summary>
        /// Returns true only for 421, the standard code for a server closing the control
        /// connection; 200 and every other code give false.
        /// </summary>
        public bool Noop()
        {
            checkConnected();
            sendCommand("NOOP");
            if (retValue == 421)
            {
                return true;
            }
            return false;
        }

        public string RemotePath
        {
            get
            {
                return remotePath;
            }
        }
        /// <summary>
        /// Reflects the flag set after the greeting and cleared by Disconnect, not the live state
        /// of the socket.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return isCommandSocketOn;
            }
        }
        public string WelcomeMessage
        {
            get
            {
                return connMessage;
            }
        }
    }
}
