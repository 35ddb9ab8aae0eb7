using Dapper;
using Mimerex.API.Setting;

namespace Mimerex.API.Common
{
    public class Person
    {
        public int iPersonId { get; set; }

        /// <summary>
        /// The system person (bPersonSystem = 1) of the database the connection provider gives, or null when
        /// there is none.
        /// </summary>
        public static Person GetSystem()
        {
            var provider = ProviderSetting.ConnectionProvider;
            var con = provider.GetDbConnection();
            try
            {
                return con.QueryFirstOrDefault<Person>("SELECT TOP 1 iPersonId FROM tPerson WHERE bPersonSystem=1", transaction: provider.GetDbTransaction());
            }
            finally
            {
                provider.ReleaseConnection(con);
            }
        }
    }
}
