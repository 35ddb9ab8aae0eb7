// Stand-in for SQL Server and its client connection (Microsoft.Data.SqlClient.SqlConnection): SQL Server cannot
// run here, so the work is handed on to SQLite (Microsoft.Data.Sqlite). "Data Source" names a folder (the server),
// each database is the file <Initial Catalog>.db in it, and "master" lists them in sys.databases and takes
// CREATE DATABASE. SQLite keeps no server collation: a COLLATE clause of CREATE DATABASE is accepted and not kept.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
	public sealed class SqlConnection : DbConnection
	{
		private string connectionString;

		public SqlConnection(string connectionString)
		{
			this.connectionString = connectionString;
		}

		internal SqliteConnection Inner { get; private set; }

		internal bool IsMaster => string.Equals(Database, "master", StringComparison.OrdinalIgnoreCase);

		public override string ConnectionString { get => connectionString; set => connectionString = value; }

		public override string Database => new SqlConnectionStringBuilder(connectionString).InitialCatalog;

		public override string DataSource => new SqlConnectionStringBuilder(connectionString).DataSource;

		public override string ServerVersion => Inner?.ServerVersion;

		public override ConnectionState State => Inner?.State ?? ConnectionState.Closed;

		public override void Open()
		{
			if (!Directory.Exists(DataSource))
				throw new SqlException($"A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server '{DataSource}' was not found.");
			if (IsMaster)
			{
				Inner = new SqliteConnection("Data Source=:memory:");
				Inner.Open();
				Run("create table sys_databases (name nvarchar(128))");
				foreach (string file in Directory.GetFiles(DataSource, "*.db"))
					Run("insert into sys_databases (name) values (@name)", Path.GetFileNameWithoutExtension(file));
				return;
			}
			string path = DatabaseFile(Database);
			if (!File.Exists(path))
				throw new SqlException($"Cannot open database \"{Database}\" requested by the login. The login failed.");
			Inner = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWrite }.ToString());
			Inner.Open();
		}

		public override void Close()
		{
			Inner?.Dispose();
			Inner = null;
		}

		public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);

		protected override DbCommand CreateDbCommand() => new SqlCommand(null, this);

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}

		/// <summary>
		/// CREATE DATABASE on master makes an empty database file in the server's folder.
		/// </summary>
		internal void CreateDatabase(string name)
		{
			string path = DatabaseFile(name);
			if (File.Exists(path))
				throw new SqlException($"Database '{name}' already exists. Choose a different database name.");
			using (var file = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString()))
			{
				file.Open();
			}
			Run("insert into sys_databases (name) values (@name)", name);
		}

		private string DatabaseFile(string name) => Path.Combine(DataSource, name + ".db");

		private void Run(string sql, string name = null)
		{
			using (var cmd = Inner.CreateCommand())
			{
				cmd.CommandText = sql;
				if (name != null)
					cmd.Parameters.AddWithValue("@name", name);
				cmd.ExecuteNonQuery();
			}
		}
	}
}
