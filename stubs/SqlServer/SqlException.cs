// Stand-in for SQL Server's error (Microsoft.Data.SqlClient.SqlException), thrown by the stand-in connection and
// command.
using System;
using System.Data.Common;

namespace Microsoft.Data.SqlClient
{
	public sealed class SqlException : DbException
	{
		internal SqlException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}
