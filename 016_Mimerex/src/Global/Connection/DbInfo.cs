using Dapper;
using Microsoft.Data.SqlClient;

namespace Mimerex.Global.Connection
{
    /// <summary>
    /// The server and database a connection string names, the connection string to the server's master
    /// database, and whether the database does not exist yet (asked of master when created).
    /// </summary>
    public class DbInfo
    {
        public DbInfo(string connectionString)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            DbName = builder.InitialCatalog;
            DbServer = builder.DataSource;
            builder.InitialCatalog = "master";
            MasterConString = builder.ConnectionString;
            using (var con = new SqlConnection(MasterConString))
            {
                IsNewDatabase = con.ExecuteScalar<int>("SELECT COUNT(*) FROM sys.databases WHERE name = @DbName", new { DbName }) == 0;
            }
        }

        public string DbName { get; }
        public string DbServer { get; }
        public bool IsNewDatabase { get; }
        public string MasterConString { get; }
    }
}
