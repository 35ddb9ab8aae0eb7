using Hangfire;
using Hangfire.SqlServer;
using Microsoft.Data.SqlClient;
using System;

namespace Mimerex.API.Setting.Hangfire
{
    public static class MimerexBackgroundJob
    {
        /// <summary>
        /// A Hangfire client whose job storage is the given database; it is created on the first call.
        /// </summary>
        public static Func<IBackgroundJobClient> MimerexBackgroundJobClientFactory(string connectionString)
        {
            var client = new Lazy<IBackgroundJobClient>(() => new BackgroundJobClient(new SqlServerStorage(() => new SqlConnection(connectionString))));
            return () => client.Value;
        }
    }
}
