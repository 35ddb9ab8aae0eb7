// Stand-in for SQL Server's connection string builder (Microsoft.Data.SqlClient.SqlConnectionStringBuilder):
// "Data Source" (here a folder) and "Initial Catalog" (a database file in it).
using System.Data.Common;

namespace Microsoft.Data.SqlClient
{
	public sealed class SqlConnectionStringBuilder : DbConnectionStringBuilder
	{
		public SqlConnectionStringBuilder(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string DataSource { get => Get("Data Source"); set => this["Data Source"] = value; }

		public string InitialCatalog { get => Get("Initial Catalog"); set => this["Initial Catalog"] = value; }

		private string Get(string keyword) => TryGetValue(keyword, out object value) ? (string)value : string.Empty;
	}
}
