// Stand-in for the OLE DB layer and the Jet engine, which these machines don't have.
// Compiled into the program, so Form1's System.Data.OleDb names bind here instead of System.Data's.
// The work is handed to SQLite: the connection string's Data Source is the database file.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection
	{
		internal SqliteConnection sqlite;
		private string dataSource;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			dataSource = builder["Data Source"].ToString();
		}

		public void Open()
		{
			// Jet opens only an existing file; SQLite would make a new one.
			if(!File.Exists(dataSource))
				throw new FileNotFoundException("Could not find file '" + dataSource + "'.");
			sqlite = new SqliteConnection("Data Source=" + dataSource);
			sqlite.Open();
		}
	}

	public class OleDbParameter
	{
		public string ParameterName;
		public object Value;
	}

	public class OleDbParameterCollection
	{
		private List<OleDbParameter> list = new List<OleDbParameter>();

		public OleDbParameter Add(string parameterName, object value)
		{
			OleDbParameter p = new OleDbParameter();
			p.ParameterName = parameterName;
			p.Value = value;
			list.Add(p);
			return p;
		}
		public void Clear() { list.Clear(); }
		public int Count { get { return list.Count; } }
		public OleDbParameter this[int index] { get { return list[index]; } }
	}

	public class OleDbCommand
	{
		public OleDbConnection Connection;
		public string CommandText;
		public OleDbParameterCollection Parameters = new OleDbParameterCollection();

		internal SqliteCommand ToSqlite()
		{
			// @@IDENTITY is Jet's last autonumber of this connection.
			SqliteCommand cmd = new SqliteCommand(CommandText.Replace("@@IDENTITY", "last_insert_rowid()"), Connection.sqlite);
			for(int i = 0 ; i < Parameters.Count ; i++)
				cmd.Parameters.AddWithValue(Parameters[i].ParameterName, Parameters[i].Value);
			return cmd;
		}
		public int ExecuteNonQuery() { return ToSqlite().ExecuteNonQuery(); }
		public object ExecuteScalar() { return ToSqlite().ExecuteScalar(); }
	}

	public class OleDbDataAdapter
	{
		public OleDbCommand SelectCommand;

		public int Fill(DataTable dataTable)
		{
			dataTable.Load(SelectCommand.ToSqlite().ExecuteReader());
			return dataTable.Rows.Count;
		}
	}

	public class OleDbEnumerator
	{
		// The providers on this machine: the one this stand-in serves.
		public DataTable GetElements()
		{
			DataTable providers = new DataTable();
			providers.Columns.Add("SOURCES_NAME");
			providers.Columns.Add("SOURCES_DESCRIPTION");
			providers.Rows.Add("Microsoft.Jet.OLEDB.4.0", "SQLite through Mono.Data.Sqlite");
			return providers;
		}
	}
}
