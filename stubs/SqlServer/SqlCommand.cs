// Stand-in for SQL Server's command (Microsoft.Data.SqlClient.SqlCommand): rewrites the T-SQL forms that the
// program sends (TOP, identity, nvarchar(max), clustered, brackets, sys.databases) for SQLite and runs them there;
// SQLite's errors come out as SqlException.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
	public sealed class SqlCommand : DbCommand
	{
		private static readonly Regex CreateDatabase = new Regex(@"^\s*create\s+database\s+\[((?:[^\]]|\]\])+)\](?:\s+collate\s+\w+)?\s*;?\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex Top = new Regex(@"^(\s*select\s+)top\s*\(?\s*(\d+)\s*\)?\s+", RegexOptions.IgnoreCase);

		private readonly SqliteCommand inner = new SqliteCommand();
		private SqlConnection connection;

		public SqlCommand(string cmdText, SqlConnection connection)
		{
			CommandText = cmdText;
			this.connection = connection;
		}

		public override string CommandText { get; set; }

		/// <summary>
		/// Kept but never handed to SQLite, so no timeout applies. SqlClient stops a command after
		/// this many seconds.
		/// </summary>
		public override int CommandTimeout { get; set; } = 30;

		/// <summary>
		/// Never read, so every command runs as text. SqlClient calls a stored procedure when this
		/// is StoredProcedure.
		/// </summary>
		public override CommandType CommandType { get; set; } = CommandType.Text;

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		protected override DbConnection DbConnection { get => connection; set => connection = (SqlConnection)value; }

		protected override DbParameterCollection DbParameterCollection => inner.Parameters;

		protected override DbTransaction DbTransaction { get => inner.Transaction; set => inner.Transaction = (SqliteTransaction)value; }

		public override void Cancel() => inner.Cancel();

		/// <summary>
		/// Does nothing in this stub. SQL Server's Prepare makes a prepared version of the command
		/// on the server.
		/// </summary>
		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter() => inner.CreateParameter();

		public override int ExecuteNonQuery()
		{
			Match create = CreateDatabase.Match(CommandText);
			if (create.Success && connection.IsMaster && connection.State == ConnectionState.Open)
			{
				connection.CreateDatabase(create.Groups[1].Value.Replace("]]", "]"));
				return -1;
			}
			return Run(c => c.ExecuteNonQuery());
		}

		public override object ExecuteScalar()
		{
			using (SqlDataReader rd = ExecuteReader())
			{
				return rd.Read() ? rd.GetValue(0) : null;
			}
		}

		public new SqlDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

		public new SqlDataReader ExecuteReader(CommandBehavior behavior) => Run(c => new SqlDataReader(c.ExecuteReader(behavior)));

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}

		private T Run<T>(Func<SqliteCommand, T> execute)
		{
			if (connection == null || connection.State != ConnectionState.Open)
				throw new InvalidOperationException("The command requires an open and available Connection.");
			inner.Connection = connection.Inner;
			inner.CommandText = ToSqlite(CommandText);
			try
			{
				return execute(inner);
			}
			catch (SqliteException e)
			{
				throw new SqlException(e.Message, e);
			}
		}

		private static string ToSqlite(string sql)
		{
			Match top = Top.Match(sql);
			if (top.Success)
				sql = top.Groups[1].Value + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " limit " + top.Groups[2].Value;
			sql = Regex.Replace(sql, @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)", "integer", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\b(non)?clustered\b", "", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bnvarchar\s*\(\s*max\s*\)", "text", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bsys\.databases\b", "sys_databases", RegexOptions.IgnoreCase);
			return Regex.Replace(sql, @"\[((?:[^\]]|\]\])+)\]", m => "\"" + m.Groups[1].Value.Replace("]]", "]").Replace("\"", "\"\"") + "\"");
		}
	}
}
