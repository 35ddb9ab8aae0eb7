/*
 * Declares the CIP status bytes and reason codes read from gateway replies, and the command
 * contract that packs request payloads and unpacks reply bytes into a status.
 */
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific;

namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    enum CIPStatus: byte
    {
        Success  = 0,
        Busy     = 0x20,
        DrInitiate = 0x21,
        DrRunning = 0x22,
        DrDead = 0x23,
    }

    /// <summary>
    /// Members without explicit values count up from the one before, so InvalidLongFrameAddress is
    /// 0x82 through ChannelNotDeviceConnected at 0x87; 0x88 has no name, and explicit numbering
    /// resumes at 0x89.
    /// </summary>
    enum CIPReasonCode : byte
    {
        NoResponse = 0x81,
        InvalidLongFrameAddress,
        InvalidHARTMessageChecksum,
        HARTCommandNotAllowed,
        InvalidChannelSelected,
        ChannelNotHARTEnabled,
        ChannelNotDeviceConnected,
        SizeCIPMessageTooSmall = 0x89,
        InvalidHandle = 0x8a,
        InvalidStartDelimiter = 0x8b,
        SizeCIPMessageRequestTooLarge = 0x8c,
    }
}

namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.Interfaces
{
    interface IDeviceCommand
    {
         byte ServiceCode { get; }
         ushort ClassId { get; }
         byte CommandNumber { get; }
    
        /// <summary>
        /// ProtocolMapping branches on this value after Unpack to decide whether a reply is final,
        /// pending or failed.
        /// </summary>
        CIPStatus QueryStatus { get; }

        byte[] Pack(byte[] bytes);
        void Unpack(byte[] bytes);
    }
}
