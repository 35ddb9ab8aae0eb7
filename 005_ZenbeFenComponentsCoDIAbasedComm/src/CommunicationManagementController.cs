using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;

using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.DataAcquisitionService;
using CoDIA.Services.Application.Communication.ScanningService;
using CoDIA.Services.Application.Communication.TransactionManagementService;



namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement
{
    /// <summary>
    /// This should be exposed only to the native gateway
    /// for 1 connection only
    /// </summary>
    public class CommunicationManagementController
    {
        private readonly ICommunicationClient _communicationClient;
        private readonly CommunicationHandler _communicationHandler;
        private readonly ScanningHandler _scanningHandler;

        private ITransactionManagementClient _childTransactionClient;


        /// <summary>
        /// Order matters: the client gets the shared bag container and handler before the scanning
        /// handler is linked, and the scanning handler needs the handler's ScanningSocket, so the
        /// communication handler must exist first.
        /// </summary>
        public CommunicationManagementController(ICommunicationClient communicationClient, IScanningMapping scanningMapping)
        {
            _communicationClient = communicationClient;
            // One container instance is shared by the client, the communication handler and the
            // scanning handler.
            var container = new BagContainer();
            _communicationClient.SetBagContainer(container);
            _communicationHandler = new CommunicationHandler(_communicationClient);
            _communicationHandler.SetBagContainer(container);
            _communicationClient.SetCommHandler(_communicationHandler);

            _scanningHandler = new ScanningHandler(this, scanningMapping);
            // Connects scanning to the parent side through the communication handler's scanning
            // socket, and the next line connects the reverse direction.
            _scanningHandler.SetParentCommunicationClient(_communicationHandler.ScanningSocket);
            _communicationHandler.SetScanningCommunicationClient(_scanningHandler);
            _scanningHandler.SetBagContainer(container);
        }

        /// <summary>
        /// Return the requester interface on communication gateway
        /// </summary>
        public ITransactionManagementClient GetParentTransactionClient()
        {
            return _communicationClient;
        }

        /// <summary>
        /// Set the server interface <see cref="ITransactionManagementServer"/> for provide actions to the requester owner
        /// </summary>
        public void SetParentTransactionServer(ITransactionManagementServer server)
        {
            _communicationClient.SetParentServer(server);
        }

        /// <summary>
        /// Return the server interface <see cref="ITransactionManagementServer"/> to receive client actions from client owner
        /// </summary>
        public ITransactionManagementServer GetChildTransactionServer(ITransactionManagementClient client)
        {
            // Each call replaces the stored child client, so only the most recent child client
            // gets handler callbacks; the same ChildSocket instance is returned every time.
            _childTransactionClient = client;
            _communicationHandler.SetChildCommunicationClient(client);
            return _communicationHandler.ChildSocket;
        }

        /// <summary>
        /// Get the server interface for the communication gateway (user)
        /// Scanning services work in just one way.
        /// </summary>
        public IScanningServer GetChildScanningServer(IScanningClient client)
        {
            // Each call replaces the child scanning client; the scanning handler itself is
            // returned as the server.
            _scanningHandler.SetChildScanningClient(client);
            return _scanningHandler;
        }

    }
}
