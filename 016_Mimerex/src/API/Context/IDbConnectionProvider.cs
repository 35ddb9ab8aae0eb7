using System;
using System.Data;

namespace Mimerex.API.Context
{
    /// <summary>
    /// The database connection (and transaction, if one is shared) the library works on: set by the host
    /// program in ProviderSetting. Each connection taken is handed back by ReleaseConnection.
    /// </summary>
    public interface IDbConnectionProvider
    {
        IDbConnection GetDbConnection();
        IDbTransaction GetDbTransaction();
        void RegisterAfterCommitAction(Action commitAction);
        void ReleaseConnection(IDbConnection connection);
        void TransactionCreated(IDbTransaction transaction);
        void TransactionEnded();
    }
}
