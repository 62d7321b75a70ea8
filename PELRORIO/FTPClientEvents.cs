using System;
using System.Net.Sockets;

namespace PELRORIO
{
    /// <summary>
    /// メッセージ受信時通知用メッセージデータ
    /// </summary>
	public class BaseMessageEventArgs:EventArgs
	{
		private string message;
		
		/// <summary>
		/// メッセージを設定する
		/// </summary>
		public BaseMessageEventArgs(string message)
		{
			this.message = message;
		}
		
		/// <summary>
		/// メッセージ
		/// </summary>
		public string Message
		{
			get{return message;}
		}
	}

    /// <summary>
    /// サーバーメッセージのイベントデータ
    /// </summary>
    public class ServerMessageEventArgs:BaseMessageEventArgs
	{
		private int reply;
		
		/// <summary>
		/// メッセージと返信番号を設定する
		/// </summary>
		public ServerMessageEventArgs(int retValue, string message):base("<< " + message)
		{
			reply = retValue;
		}
		
		/// <summary>
		/// 返信コード番号
		/// </summary>
		public int ReplyNumber
		{
			get{return reply;}
		}
	}

    /// <summary>
    /// 転送中のイベント通知パラメータ
    /// </summary>
	public class FTPTransferEventArgs:EventArgs
	{
		/// <summary>
		/// Stored as an int, so counts beyond int.MaxValue cannot be held, although FTPFile.Size is
		/// a long.
		/// </summary>
		private int now_bytes;

        /// <summary>
        /// 送受信バイト数
        /// </summary>
        /// <param name="bytes">送受信済みのバイト数</param>
		public FTPTransferEventArgs(int bytes)
		{
			now_bytes = bytes;
        }

        /// <summary>
        /// 現在送受信済みのバイト数
        /// </summary>
		public int NowBytes
		{
			get{return now_bytes;}
		}
	}

    /// <summary>
    /// 転送結果
    /// </summary>
    public enum FTPTransferResult
    {
        Success,
        Abort
    }

    public delegate void OnTransferHandler(FTPTransferEventArgs e);
    public delegate void OnMessageHandler(BaseMessageEventArgs e);
    public delegate void OnNoopHandler(bool isReady);
}
