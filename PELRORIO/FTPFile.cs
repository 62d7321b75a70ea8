using System;
using System.Collections;

namespace PELRORIO
{
    /// <summary>
    /// ファイルコレクション
    /// </summary>
	public class FTPFileCollection:CollectionBase
	{
		/// <summary>
		/// No member of the collection reads this; it is only carried alongside the entries for the
		/// listing parser.
		/// </summary>
		private FTPFileOSType ostype;

        /// <summary>
        /// インデックス
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <returns>ファイル</returns>
        public FTPFile this[int index]
        {
            // Throws InvalidCastException if a non-FTPFile was added through the untyped IList
            // interface, and ArgumentOutOfRangeException outside 0 to Count - 1.
            get { return (FTPFile)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="ff">追加ファイル</param>
        /// <returns>追加した場所</returns>
        public int Add(FTPFile ff)
		{
			// Duplicates are accepted, but CollectionBase's default validation rejects null. The
			// result is the new zero-based index, so it equals Count - 1 after the add.
			return List.Add(ff);
        }

        /// <summary>
        /// 存在チェック
        /// </summary>
        /// <param name="ff">ファイル</param>
        /// <returns>存在フラグ</returns>
        public bool Contains(FTPFile ff)
		{
			// FTPFile does not override Equals, so this matches the same instance only, not
			// another entry with equal name and size.
			return List.Contains(ff);
        }

        /// <summary>
        /// 項目のコピー
        /// </summary>
        /// <param name="array">目的配列</param>
        /// <param name="index">配列のインデックス</param>
        public void CopyTo(FTPFile[] array, int index)
		{
			List.CopyTo(array,index);
        }

        /// <summary>
        /// 項目のインデックスを返す
        /// </summary>
        /// <param name="ff">ファイル</param>
        /// <returns>インデックス</returns>
        public int IndexOf(FTPFile ff)
		{
			return List.IndexOf(ff);
        }

        /// <summary>
        /// 挿入
        /// </summary>
        /// <param name="index">挿入位置</param>
        /// <param name="ff">ファイル</param>
        public void Insert(int index, FTPFile ff)
		{
			// An index equal to Count appends to the end.
			List.Insert(index,ff);
        }

        /// <summary>
        /// 項目の削除
        /// </summary>
        /// <param name="ff">ファイル</param>
        public void Remove(FTPFile ff)
		{
			// Matched by reference like Contains; CollectionBase throws ArgumentException when the
			// entry is not present.
			List.Remove(ff);
		}
		
		/// <summary>
		/// OSのタイプ(リストのパーサーに必要)
		/// </summary>
		public FTPFileOSType OSType
		{
			get{return ostype;}
			set{ostype = value;}
		}
	}
	
	/// <summary>
	/// FTPクライアントで扱う名前、サイズ、ユーザー等の情報
	/// </summary>
	public class FTPFile
	{
        /// <summary>
        /// 初期化
        /// </summary>
		public FTPFile(){}

        /// <summary>
        /// 名前
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// サイズ
        /// </summary>
        public long Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// タイプ
        /// </summary>
        public FTPFileType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// アクセス権
        /// </summary>
        public FTPFilePermission Permission
        {
            get { return perm; }
            set { perm = value; }
        }

        /// <summary>
        /// 所有者
        /// </summary>
        public string OwnerID
		{
            get { return ownerid; }
            set { ownerid = value; }
		}

        /// <summary>
        /// オーナーグループ
        /// </summary>
        public string OwnerGroup
		{
            get { return ownergroup; }
            set { ownergroup = value; }
		}

        /// <summary>
        /// 更新日
        /// </summary>
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

		private string name;					//ファイル名
		private long size;						//ファイルサイズ
		private FTPFileType type;				//タイプ
		private FTPFilePermission perm;			//アクセス権
		private string ownerid;					//所有者
		private string ownergroup;				//所有者グループ
		/// <summary>
		/// Stays DateTime.MinValue until set, as Size stays 0 and the strings stay null.
		/// </summary>
		private DateTime date;					//最終更新日
	}

	/// <summary>
	/// ファイルの種類
	/// </summary>
	public enum FTPFileType
	{
		File,
		Directory
	}

	/// <summary>
	/// サーバーのOS: each value is the number of columns of its listing line
	/// </summary>
	public enum FTPFileOSType
	{
		NT = 4,
		UNIX = 9
	}
}
