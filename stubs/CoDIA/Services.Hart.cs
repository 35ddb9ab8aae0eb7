// Stand-in for the HART service data of the CoDIA DTM framework (open, scan and transaction data
// of HART connections), which comes with the FDT frame application and is not to be had here.
using System;
using System.Collections.Generic;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.ScanningService;
using CoDIA.Services.Application.Communication.TransactionManagementService;

namespace CoDIA.Services.Implementation.ServiceData.Application.Communication.CommunicationManagementService.HART
{
    /// <summary>
    /// Opens a connection to a HART device on a channel of the parent, for example "Ch0".
    /// </summary>
    public partial class HartOpenRequestParameters : OpenRequestParameters
    {
        /// <summary>
        /// This stub keeps only the channel and drops the long address and polling address, whereas
        /// the framework's open parameters carry the device address that the open request must
        /// reach.
        /// </summary>
        public HartOpenRequestParameters(byte[] longAddress, int pollingAddress, string channelIdentifier)
        {
            ChannelIdentifier = channelIdentifier;
        }

        public string ChannelIdentifier { get; private set; }
    }

    public partial class HartOpenResponseParameters : OpenResponseParameters
    {
    }

    public partial class HartCloseRequestParameters : CloseRequestParameters
    {
    }

    public partial class HartCloseResponseParameters : CloseResponseParameters
    {
    }
}

namespace CoDIA.Services.Implementation.ServiceData.Application.Communication.ScanningService.HART
{
    public enum eBusProtocol
    {
        Hart
    }

    public enum eAddressingMode
    {
        LongFrameExtended
    }

    /// <summary>
    /// Scans one channel of the parent, for example "Ch0".
    /// </summary>
    [Serializable]
    public partial class HartScanParameters : ScanParameters
    {
        public string ChannelIdentifier { get; set; }
    }

    public partial class HartScanningHandle : ScanningHandle
    {
    }

    public partial class HartFoundDevicesInformation : FoundDevicesInformation
    {
        private readonly List<HartFoundDeviceInformation> _devices = new List<HartFoundDeviceInformation>();

        public IList<HartFoundDeviceInformation> Devices
        {
            get { return _devices.AsReadOnly(); }
        }

        public void Add(HartFoundDeviceInformation device)
        {
            _devices.Add(device);
        }
    }

    public partial class HartFoundDeviceInformation
    {
        /// <summary>
        /// Only the tag, manufacturer ID, device type ID and device ID are kept here; the other
        /// scan results, the bus protocol and the addressing mode passed in are dropped, whereas
        /// the framework's device information carries what the scan found.
        /// </summary>
        public HartFoundDeviceInformation(string tag, byte manufacturerId, byte deviceTypeId, byte preambleCount,
            byte deviceId1, byte deviceId2, byte deviceId3, string longTag, byte universalCommandRevision,
            byte softwareRevision, byte hardwareRevision, uint deviceId, byte flags, byte transmitterSpecificRevision,
            ushort extendedManufacturerId, eBusProtocol busProtocol, eAddressingMode addressingMode)
        {
            Tag = tag;
            ManufacturerId = manufacturerId;
            DeviceTypeId = deviceTypeId;
            DeviceId = deviceId;
        }

        public string Tag { get; private set; }

        public byte ManufacturerId { get; private set; }

        public byte DeviceTypeId { get; private set; }

        public uint DeviceId { get; private set; }
    }
}

namespace CoDIA.Services.Implementation.ServiceData.Application.Communication.TransactionManagementService.HART
{
    /// <summary>
    /// One HART command with its request data.
    /// </summary>
    public partial class HartTransactionRequest : TransactionRequestBase
    {
        public HartTransactionRequest(byte commandNumber, byte[] communicationData)
        {
            CommandNumber = commandNumber;
            CommunicationData = communicationData;
        }

        public byte CommandNumber { get; private set; }

        public byte[] CommunicationData { get; private set; }
    }

    /// <summary>
    /// The reply to one HART command, or the error that stopped it.
    /// </summary>
    public partial class HartTransactionResponse : TransactionResponseBase
    {
        public enum eStatusType
        {
            HART_COMMUNICATION_STATUS
        }

        public HartTransactionResponse(CoDIAException error)
        {
            Error = error;
        }

        public HartTransactionResponse(byte commandNumber, eStatusType statusType, byte communicationStatus, byte deviceStatus, byte[] communicationData)
        {
            CommandNumber = commandNumber;
            CommunicationStatus = communicationStatus;
            DeviceStatus = deviceStatus;
            CommunicationData = communicationData;
        }

        public CoDIAException Error { get; private set; }

        public byte CommandNumber { get; private set; }

        public byte CommunicationStatus { get; private set; }

        public byte DeviceStatus { get; private set; }

        public byte[] CommunicationData { get; private set; }
    }
}
