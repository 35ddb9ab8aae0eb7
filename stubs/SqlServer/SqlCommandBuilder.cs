// Stand-in for SQL Server's command builder (Microsoft.Data.SqlClient.SqlCommandBuilder): bracket quoting of names.
namespace Microsoft.Data.SqlClient
{
	public sealed class SqlCommandBuilder
	{
		public string QuoteIdentifier(string unquotedIdentifier) => "[" + unquotedIdentifier.Replace("]", "]]") + "]";
	}
}
