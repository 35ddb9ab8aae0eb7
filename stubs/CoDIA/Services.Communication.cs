// Stand-in for the communication service contracts of the CoDIA DTM framework (connections,
// transactions, scanning), which comes with the FDT frame application and is not to be had here.
using System;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.Communication.CommunicationManagementService;

namespace CoDIA.Services.Application.Communication
{
    /// <summary>
    /// One open connection. Handles are told apart by reference.
    /// </summary>
    public partial class ConnectionHandle
    {
        public ConnectionHandle(string connectionName, int clientReference)
        {
            ConnectionName = connectionName;
            ClientReference = clientReference;
        }

        public string ConnectionName { get; private set; }

        public int ClientReference { get; private set; }
    }
}

namespace CoDIA.Services.Application.Communication.CommunicationManagementService
{
    public partial class OpenRequestParameters
    {
    }

    public partial class OpenResponseParameters
    {
    }

    public partial class CloseRequestParameters
    {
    }

    public partial class CloseResponseParameters
    {
    }

    public partial class AbortRequestParameters
    {
    }

    public partial class AbortResponseParameters
    {
    }

    public partial interface ICommunicationManagementServer
    {
        void OpenConnectionRequest(int requestId, int clientReference, string connectionName, OpenRequestParameters parameters);
        void CloseConnectionRequest(int requestId, ConnectionHandle handle, CloseRequestParameters parameters);
        void AbortConnectionRequest(int requestId, ConnectionHandle handle, AbortRequestParameters parameters);
        void ProtectConnectionRequest(int requestId, ConnectionHandle handle);
        void UnprotectConnectionRequest(int requestId, ConnectionHandle handle);
        void RegisterRequest(int requestId);
        void UnregisterRequest(int requestId);
    }

    public partial interface ICommunicationManagementClient : IAbstractClient
    {
        void OpenConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle, OpenResponseParameters parameters);
        void CloseConnectionResponse(int requestId, CoDIAException result, CloseResponseParameters parameters);
        void AbortConnectionResponse(int requestId, CoDIAException result, AbortResponseParameters parameters);
        void ProtectConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle);
        void UnprotectConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle);
        void RegisterResponse(int requestId, CoDIAException result);
        void UnregisterResponse(int requestId, CoDIAException result);
        void ConnectionAbortedNotification(ConnectionHandle handle, AbortResponseParameters parameters);
        void ConnectionClosingNotification(ConnectionHandle handle);
        void CommunicationEnabledNotification();
        void CommunicationDisabledNotification();
        void ProtectedStateChangedNotification(ConnectionHandle handle, bool newState);
    }

    [Serializable]
    public partial class CannotAbortConnectionException : CoDIAException
    {
        public CannotAbortConnectionException(string message) : base(message)
        {
        }
    }

    [Serializable]
    public partial class CannotCloseConnectionException : CoDIAException
    {
        public CannotCloseConnectionException(string message) : base(message)
        {
        }
    }
}

namespace CoDIA.Services.Application.Communication.TransactionManagementService
{
    public abstract partial class TransactionRequestBase
    {
    }

    public abstract partial class TransactionResponseBase
    {
    }

    public partial interface ITransactionManagementServer : ICommunicationManagementServer
    {
        void ExecuteTransactionsRequest(int requestId, ConnectionHandle handle, string lockReference, TransactionRequestBase[] transactions);
        void LockConnectionRequest(int requestId, ConnectionHandle handle);
        void UnlockConnectionRequest(int requestId, ConnectionHandle handle, string lockReference);
    }

    public partial interface ITransactionManagementClient : ICommunicationManagementClient
    {
        void ExecuteTransactionsResponse(int requestId, CoDIAException result, ConnectionHandle handle, TransactionResponseBase[] transactionResponses);
        void LockConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle, string lockReference);
        void UnlockConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle);
        void LockStateChangedNotification(ConnectionHandle handle, bool newLockState);
    }

    [Serializable]
    public partial class InvalidConnectionHandleException : CoDIAException
    {
        public InvalidConnectionHandleException() : base("Invalid connection handle")
        {
        }
    }

    [Serializable]
    public partial class TransactionAbortedException : CoDIAException
    {
        public TransactionAbortedException() : base("Transaction aborted")
        {
        }

        public TransactionAbortedException(string message) : base(message)
        {
        }
    }

    [Serializable]
    public partial class CommunicationErrorException : CoDIAException
    {
        public CommunicationErrorException() : base("Communication error")
        {
        }
    }
}

namespace CoDIA.Services.Application.Communication.ScanningService
{
    [Serializable]
    public partial class ScanParameters
    {
    }

    public partial class FoundDevicesInformation
    {
    }

    /// <summary>
    /// One running scan. Handles are told apart by reference.
    /// </summary>
    public partial class ScanningHandle
    {
    }

    public partial interface IScanningServer
    {
        void StartScanRequest(int requestId);
        void StartScanRequest(int requestId, ScanParameters parameters);
        void CancelRequest(int requestId, ScanningHandle handle);
    }

    public partial interface IScanningClient : IAbstractClient
    {
        void StartScanResponse(int requestId, CoDIAException result, ScanningHandle handle);
        void ScanUpdateNotification(ScanningHandle handle, FoundDevicesInformation foundDevices);
        void ScanFinishedNotification(CoDIAException result, ScanningHandle handle, FoundDevicesInformation foundDevices);
        void CancelResponse(int requestId, CoDIAException result, ScanningHandle handle);
    }

    [Serializable]
    public partial class ScanningFailedException : CoDIAException
    {
        public ScanningFailedException() : base("Scanning failed")
        {
        }
    }
}
