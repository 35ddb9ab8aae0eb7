// Stand-in for the CIP (EtherNet/IP) service data of the CoDIA DTM framework: CIP paths, object
// addresses, data-exchange messages and device identities. The framework comes with the FDT frame
// application and is not to be had here.
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Extension.DataTypes;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;

namespace CoDIA.Extension.DataTypes
{
    public enum CommunicationType
    {
        USE_CIP_EXCHANGE,
        CDI
    }
}

namespace CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP
{
    public partial class ExtendedIdentifier
    {
        public string extendedIdentifier;

        public ExtendedIdentifier(string extendedIdentifier)
        {
            this.extendedIdentifier = extendedIdentifier;
        }
    }

    public partial class CIPNodeID
    {
        public CIPNodeID(ExtendedIdentifier extendedIdentifier)
        {
            ExtendedIdentifier = extendedIdentifier;
        }

        public ExtendedIdentifier ExtendedIdentifier { get; set; }
    }

    /// <summary>
    /// Route from the parent to a device, ending in the node the device sits on.
    /// </summary>
    public partial class CIPPath
    {
        public CIPPath(CIPNodeID nodeId)
        {
            CIPNodeID = nodeId;
        }

        public CIPNodeID CIPNodeID { get; private set; }
    }

    public partial class CIPObjectId
    {
        public ushort classId;
        public ushort instanceId;

        public CIPObjectId(ushort classId, ushort instanceId)
        {
            this.classId = classId;
            this.instanceId = instanceId;
        }
    }

    public partial class CIPObjectAddress
    {
        public CIPObjectId objectId;

        public CIPObjectAddress(CIPObjectId objectId)
        {
            this.objectId = objectId;
        }
    }

    public partial class CommunicationData
    {
        public byte[] byteArray;

        public CommunicationData(byte[] byteArray)
        {
            this.byteArray = byteArray;
        }
    }

    public partial class ServiceResponse
    {
        public byte serviceCode;

        public ServiceResponse(byte serviceCode)
        {
            this.serviceCode = serviceCode;
        }
    }

    /// <summary>
    /// Content of the CIP identity object of a device.
    /// </summary>
    public partial class CIPDeviceIdentity
    {
        public ushort vendorID;
        public string productName;
        public byte majorRevision;
        public byte minorRevision;
    }

    public partial class CIPDevice
    {
        public CIPDevice(CIPDeviceIdentity identity)
        {
            CIPDeviceIdentity = identity;
        }

        public CIPDeviceIdentity CIPDeviceIdentity { get; private set; }
    }
}

namespace CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.Transaction
{
    public abstract partial class CIPTransactionRequestBase : TransactionRequestBase
    {
    }

    /// <summary>
    /// One explicit CIP message: a service code sent to an object, with its data.
    /// </summary>
    public partial class DataExchangeRequest : CIPTransactionRequestBase
    {
        public DataExchangeRequest(string serviceName, string serviceCodeName, byte serviceCode, CIPObjectAddress objectAddress, CommunicationData communicationData)
        {
            ServiceCode = serviceCode;
            ObjectAddress = objectAddress;
            CommunicationData = communicationData;
        }

        public byte ServiceCode { get; private set; }

        public CIPObjectAddress ObjectAddress { get; private set; }

        public CommunicationData CommunicationData { get; private set; }
    }

    public partial class DataExchangeResponse : TransactionResponseBase
    {
        public DataExchangeResponse(ServiceResponse serviceResponse, CommunicationData communicationData)
        {
            ServiceResponse = serviceResponse;
            CommunicationData = communicationData;
        }

        public ServiceResponse ServiceResponse { get; private set; }

        public CommunicationData CommunicationData { get; private set; }
    }

    /// <summary>
    /// A CIP message that failed, with its general status code.
    /// </summary>
    public partial class CommunicationError : TransactionResponseBase
    {
        public byte errorCode;

        public CommunicationError(byte errorCode)
        {
            this.errorCode = errorCode;
        }
    }
}

namespace CoDIA.Extension.Services.Implementation.Application.Communication.CommunicationManagementService.CIP
{
    public partial class CIPOpenRequestParameters : OpenRequestParameters
    {
        public CIPOpenRequestParameters(CIPPath path, CommunicationType communicationType)
        {
            CIPPath = path;
        }

        public CIPPath CIPPath { get; private set; }
    }

    public partial class CIPCloseRequestParameters : CloseRequestParameters
    {
    }
}
