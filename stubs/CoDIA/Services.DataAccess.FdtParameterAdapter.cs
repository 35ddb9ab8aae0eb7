// Stand-in for the data-access services of the CoDIA DTM framework as the FDT parameter adapter
// uses them: reading and writing data objects by reference, subscriptions, locking the dataset,
// and the clients that hand each answer to the sequence of its request. The framework comes with
// the FDT frame application and is not to be had here.
using System;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.DataAccessServices;
using CoDIA.Services.Application.DataAccess.DataSynchronizationService;

namespace CoDIA.Services.AbstractService
{
    public partial interface IAbstractServer
    {
    }
}

namespace CoDIA.Services.Implementation
{
    public abstract partial class ServiceBase : IDisposable
    {
        protected virtual void DisposeService()
        {
        }

        public void Dispose()
        {
            DisposeService();
        }
    }
}

namespace CoDIA.Services.Application.DataAccess
{
    /// <summary>
    /// A data object to read, by its reference, with the number the client knows it by.
    /// </summary>
    public partial class DataReference
    {
        public DataReference(DataObjectReferenceValue dataObjectReference, int clientReference)
        {
            DataObjectReference = dataObjectReference;
            ClientReference = clientReference;
        }

        public DataObjectReferenceValue DataObjectReference { get; private set; }

        public int ClientReference { get; private set; }

        public override string ToString()
        {
            return DataObjectReference.ToString();
        }
    }

    [Serializable]
    public partial class InvalidDataReferenceException : CoDIAException
    {
        public InvalidDataReferenceException(Exception innerException) : base("Invalid data reference.", innerException)
        {
        }
    }
}

namespace CoDIA.Services.Application.DataAccess.DataAccessServices
{
    /// <summary>
    /// A value with its flags.
    /// </summary>
    public partial class DataContainer
    {
        public DataContainer(IBasicDataObjectFlagsValue flags, CoDIAValue value)
        {
            Flags = flags;
            Value = value;
        }

        public IBasicDataObjectFlagsValue Flags { get; private set; }

        public CoDIAValue Value { get; private set; }
    }
}

namespace CoDIA.Services.Application.DataAccess.DataAccessService
{
    public enum DataAccessMode
    {
        Online,
        Offline,
        UseLowerProtocol
    }

    public partial class ReadResponseData : DataContainer
    {
        public ReadResponseData(IBasicDataObjectFlagsValue flags, int clientReference, CoDIAValue value) : base(flags, value)
        {
            ClientReference = clientReference;
        }

        public int ClientReference { get; private set; }
    }

    public partial class WriteRequestData
    {
        public WriteRequestData(DataObjectReferenceValue dataObjectReference, int clientReference, CoDIAValue value)
        {
            DataObjectReference = dataObjectReference;
            ClientReference = clientReference;
            Value = value;
        }

        public DataObjectReferenceValue DataObjectReference { get; private set; }

        public int ClientReference { get; private set; }

        public CoDIAValue Value { get; private set; }
    }

    public partial interface IDataAccessServer
    {
        void SetAccessModeRequest(int requestId, DataAccessMode accessMode);
        void ReadDataObjectsRequest(int requestId, DataReference[] dataReferences);
        void WriteDataObjectsRequest(int requestId, WriteRequestData[] writeRequestDatas);
        void CommitRequest(int requestId);
        void RollbackRequest(int requestId);
        void FreezeRequest(int requestId);
    }

    public partial interface IDataAccessClient : IAbstractClient
    {
        void SetAccessModeResponse(int requestId, CoDIAException result);
        void ReadDataObjectsResponse(int requestId, CoDIAException result, ReadResponseData[] data);
        void WriteDataObjectsResponse(int requestId, CoDIAException result, int[] clientReferences);
        void CommitResponse(int requestId, CoDIAException result);
        void RollbackResponse(int requestId, CoDIAException result);
        void FreezeResponse(int requestId, CoDIAException result);
    }

    [Serializable]
    public partial class CannotReadDataObjectException : CoDIAException
    {
        public CannotReadDataObjectException() : base("Cannot read the data object.")
        {
        }

        public CannotReadDataObjectException(string message) : base(message)
        {
        }

        public CannotReadDataObjectException(Exception innerException) : base("Cannot read the data object.", innerException)
        {
        }

        public CannotReadDataObjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    [Serializable]
    public partial class CannotWriteDataObjectException : CoDIAException
    {
        public CannotWriteDataObjectException() : base("Cannot write the data object.")
        {
        }

        public CannotWriteDataObjectException(string message) : base(message)
        {
        }

        public CannotWriteDataObjectException(Exception innerException) : base("Cannot write the data object.", innerException)
        {
        }

        public CannotWriteDataObjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    [Serializable]
    public partial class InvalidAccessModeException : CoDIAException
    {
        public InvalidAccessModeException() : base("Invalid access mode.")
        {
        }
    }
}

namespace CoDIA.Services.Application.DataAccess.BaseSubscriptionService
{
    public partial class SubscriptionData
    {
    }

    public partial interface IBaseSubscriptionServer
    {
        void PublishRequest(int requestId, int subscriptionId);
        void SubscribeRequest(int requestId, DataReference[] dataReferences);
        void UnsubscribeRequest(int requestId, int subscriptionId);
    }

    public partial interface IBaseSubscriptionClient : IAbstractClient
    {
        void PublishResponse(int requestId, CoDIAException result, int subscriptionId, SubscriptionData[] data);
        void SubscribeResponse(int requestId, CoDIAException result, int[] clientReferences, int subscriptionId);
        void UnsubscribeResponse(int requestId, CoDIAException result);
    }

    [Serializable]
    public partial class UnknownSubscriptionException : CoDIAException
    {
        public UnknownSubscriptionException(Exception innerException) : base("Unknown subscription.", innerException)
        {
        }
    }
}

namespace CoDIA.Services.Application.DataAccess.DataSynchronizationService
{
    public partial interface IDataSynchronizationServer
    {
        void LockDatasetRequest(int requestId);
        void UnlockDatasetRequest(int requestId);
    }

    public partial interface IDataSynchronizationClient : IAbstractClient
    {
        void LockDatasetResponse(int requestId, CoDIAException result);
        void UnlockDatasetResponse(int requestId, CoDIAException result);
    }

    /// <summary>
    /// A port whose data the synchronization service keeps consistent.
    /// </summary>
    public partial interface IDataSynchronizationProvider
    {
    }
}

namespace CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData
{
    /// <summary>
    /// The answer to a read, as the sequence that sent it gets it.
    /// </summary>
    public partial class ReadDataObjectsResponse : SequenceResponse
    {
        public ReadDataObjectsResponse(CoDIAException result, ReadResponseData[] dataObjects)
            : base(result, new object[] { dataObjects })
        {
            DataObjects = dataObjects ?? new ReadResponseData[0];
        }

        public ReadResponseData[] DataObjects { get; private set; }
    }
}

namespace CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService
{
    /// <summary>
    /// Client of a data-access server: each answer continues the sequence whose request
    /// identifier it carries.
    /// </summary>
    public partial class DataAccessClient : IDataAccessClient, IDisposable
    {
        public void SetAccessModeResponse(int requestId, CoDIAException result) { CoRoutine.ContinueSequence(requestId, result); }
        public void ReadDataObjectsResponse(int requestId, CoDIAException result, ReadResponseData[] data) { CoRoutine.ContinueSequence(requestId, new DataAccessClientData.ReadDataObjectsResponse(result, data)); }
        public void WriteDataObjectsResponse(int requestId, CoDIAException result, int[] clientReferences) { CoRoutine.ContinueSequence(requestId, result, clientReferences); }
        public void CommitResponse(int requestId, CoDIAException result) { CoRoutine.ContinueSequence(requestId, result); }
        public void RollbackResponse(int requestId, CoDIAException result) { CoRoutine.ContinueSequence(requestId, result); }
        public void FreezeResponse(int requestId, CoDIAException result) { CoRoutine.ContinueSequence(requestId, result); }

        public void Dispose()
        {
        }
    }
}

namespace CoDIA.Services.Implementation.Clients.Application.DataAccess.BaseSubscriptionService
{
    public partial class BaseSubscriptionClient : IBaseSubscriptionClient, IDisposable
    {
        public void PublishResponse(int requestId, CoDIAException result, int subscriptionId, SubscriptionData[] data) { CoRoutine.ContinueSequence(requestId, result, subscriptionId, data); }
        public void SubscribeResponse(int requestId, CoDIAException result, int[] clientReferences, int subscriptionId) { CoRoutine.ContinueSequence(requestId, result, clientReferences, subscriptionId); }
        public void UnsubscribeResponse(int requestId, CoDIAException result) { CoRoutine.ContinueSequence(requestId, result); }

        public void Dispose()
        {
        }
    }
}

namespace CoDIA.Services.Implementation.Clients.Application.DataAccess.DataSynchronizationService
{
    public partial class DataSynchronizationClient : IDataSynchronizationClient, IDisposable
    {
        public void LockDatasetResponse(int requestId, CoDIAException result) { CoRoutine.ContinueSequence(requestId, result); }
        public void UnlockDatasetResponse(int requestId, CoDIAException result) { CoRoutine.ContinueSequence(requestId, result); }

        public void Dispose()
        {
        }
    }
}
