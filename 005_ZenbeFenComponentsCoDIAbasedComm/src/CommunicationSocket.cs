/*
 * Forwards every transaction and connection-management request it receives to the
 * CommunicationHandler, passing the call's arguments through unchanged and appending the client
 * stored by SetClient. No request is handled here. The client field starts as null and is read at
 * the moment of each call, so requests that arrive before SetClient reach the handler with a null
 * client.
 */
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Implementation;

namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement
{
    /// <summary>
    /// Both server interfaces are implemented explicitly, so the forwarding methods can be called
    /// only through an ITransactionManagementServer or ICommunicationManagementServer reference,
    /// not through a CommunicationSocket variable.
    /// </summary>
    internal class CommunicationSocket : ServiceBase, ITransactionManagementServer, ICommunicationManagementServer
    {
        /// <summary>
        /// Each forwarded call reads this field when it runs, so a later SetClient changes the
        /// client that is passed with all subsequent requests.
        /// </summary>
        private ITransactionManagementClient _client;
        private CommunicationHandler _handler;

        internal CommunicationSocket(CommunicationHandler handler)
        {
            _handler = handler;
            _client = null;
        }

        /// <summary>
        /// Overwrites any earlier client without a check, so a null argument is stored as is.
        /// </summary>
        internal void SetClient(ITransactionManagementClient client)
        {
            _client = client;
        }

        void ITransactionManagementServer.ExecuteTransactionsRequest(int requestId, ConnectionHandle handle, string lockReference, TransactionRequestBase[] transactions) => _handler.ExecuteTransactionsRequest(requestId, handle, lockReference, transactions, _client);

        void ITransactionManagementServer.LockConnectionRequest(int requestId, ConnectionHandle handle) => _handler.LockConnectionRequest(requestId, handle, _client);

        void ITransactionManagementServer.UnlockConnectionRequest(int requestId, ConnectionHandle handle, string lockReference) => _handler.UnlockConnectionRequest(requestId, handle, lockReference, _client);

        void ICommunicationManagementServer.AbortConnectionRequest(int requestId, ConnectionHandle handle, AbortRequestParameters parameters) => _handler.AbortConnectionRequest(requestId, handle, parameters, _client);

        void ICommunicationManagementServer.CloseConnectionRequest(int requestId, ConnectionHandle handle, CloseRequestParameters parameters) => _handler.CloseConnectionRequest(requestId, handle, parameters, _client);

        /// <summary>
        /// Open is the only request here that carries no ConnectionHandle. It names the connection
        /// by clientReference and connectionName instead, and Register and Unregister carry only
        /// the request id.
        /// </summary>
        void ICommunicationManagementServer.OpenConnectionRequest(int requestId, int clientReference, string connectionName, OpenRequestParameters parameters) => _handler.OpenConnectionRequest(requestId, clientReference, connectionName, parameters, _client);

        void ICommunicationManagementServer.ProtectConnectionRequest(int requestId, ConnectionHandle handle) => _handler.ProtectConnectionRequest(requestId, handle, _client);

        void ICommunicationManagementServer.RegisterRequest(int requestId) => _handler.RegisterRequest(requestId, _client);

        void ICommunicationManagementServer.UnprotectConnectionRequest(int requestId, ConnectionHandle handle) => _handler.UnprotectConnectionRequest(requestId, handle, _client);

        void ICommunicationManagementServer.UnregisterRequest(int requestId) => _handler.UnregisterRequest(requestId, _client);
    }
}
