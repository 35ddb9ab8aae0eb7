/*
 * Combines the CoDIA communication-management and transaction-management client and server
 * interfaces into one contract. It adds setters that wire in a transaction handler, a parent
 * server and a bag container, which an implementation then uses.
 */
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.TransactionManagementService;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces
{
    public interface ICommunicationClient : ICommunicationManagementClient, 
        ICommunicationManagementServer, 
        ITransactionManagementClient, 
        ITransactionManagementServer
    {
        void SetCommHandler(ITransactionManagementClient client);
        void SetParentServer(ITransactionManagementServer server);
        void SetBagContainer(IBagContainer bagContainer);
    }
}
