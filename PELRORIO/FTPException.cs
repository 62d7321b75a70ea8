using System;

namespace PELRORIO
{
    /// <summary>
    /// FTP用例外クラス
    /// </summary>
	public class FTPException:Exception
	{
		/// <summary>
		/// Only the two constructors that take a flag can make this true; the others always report
		/// the connection as still open, whether or not an inner exception is given.
		/// </summary>
		private bool isDisconnected = false;
		
		/// <summary>
		/// メッセージのみ初期化
		/// </summary>
		public FTPException(string msg):base(msg)
		{
			isDisconnected = false;
		}
		/// <summary>
		/// メッセージと切断情報で初期化
		/// </summary>
		public FTPException(string msg, bool isDisconnected):base(msg)
		{
			this.isDisconnected = isDisconnected;
		}		

		/// <summary>
		/// メッセージのみと内部例外で初期化
		/// </summary>
		public FTPException(string msg, Exception ex):base(msg, ex)
		{
			isDisconnected = false;
		}
		
		/// <summary>
		/// メッセージと切断情報と内部例外で初期化
		/// </summary>
		public FTPException(string msg, bool isDisconnected, Exception ex):base(msg, ex)
		{
			this.isDisconnected = isDisconnected;
		}
		
		/// <summary>
		/// サーバーから切断されたか
		/// </summary>
		public bool IsDisconnected
		{
			get{return isDisconnected;}
		}
	}
}
