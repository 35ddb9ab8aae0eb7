/*
 * Maps parameter values to XML for System.Xml.Serialization.XmlSerializer. Most leaf classes
 * derive from FdtRWBase and add one value written as a single XML attribute. Classes deriving from
 * FdtElementBase nest leaf objects as child elements named after their fields, not after their
 * types. Booleans are stored in an XmlIgnore field and written through a string property as "1" or
 * "0". Byte arrays use the hexBinary data type and start as one zero byte, and container fields
 * start as new instances, so a freshly built object writes every child and attribute. Some members
 * are qualified with the x-schema namespace, so a reader must match that namespace as well as the
 * local name.
 */
using System;
using System.Xml;
using CoDIA.Infrastructure.Communication;
using CoDIA.Infrastructure.DataModelManagement;
using CoDIA.Extension.DataTypes;
using CoDIA.Frameworks.Services.TransducerConfiguration.FdtConfigurator;
using System.Xml.Serialization;
using CoDIA.Frameworks;
using CoDIA.Frameworks.FrameworkUtils.PluginManagement;
using CoDIA.Infrastructure.XmlSerializer;
using CoDIA.Services;
using CoDIA.Services.Services.Fdt.DtmUtilities;
using CoDIA.Services.Extensions.Fdt.DtmUtilities;
using CoDIA.Services.Extension.Fdt;
using CoDIA.Services.Extension.Fdt.FDT103;
using CoDIA.Services.ExtensionUtils;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1
{
    public class MaxDlcepAddressesSupported : FdtRWBase
    {
        /// <summary>
        /// XmlAttribute() with no name takes the field name, so this is written as
        /// maxDlcepAddressesSupported="…". As a ushort it holds 0 to 65535, and reading a larger
        /// number such as "70000" makes Deserialize throw.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public ushort maxDlcepAddressesSupported;
    }



    public class DlcepDeliveryFeaturesSupported : FdtRWBase
    {
        /// <summary>
        /// A byte holds 0 to 255, so "256" in the incoming XML makes deserialization fail rather
        /// than wrap around.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public byte dlcepDeliveryFeaturesSupported;
    }



    public class VersionOfNmSpecSupported : FdtRWBase
    {
        /// <summary>
        /// The attribute name is set explicitly and placed in the x-schema namespace, so it is
        /// written with a namespace prefix, unlike the unqualified attributes around it. hexBinary
        /// writes each byte as two hex digits: {0x12, 0x34} becomes "1234", and the default single
        /// zero byte becomes "00".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("versionNumber", Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] versionNumber = new byte[1];
    }



    public class AgentFunctionsSupported : FdtRWBase
    {
        /// <summary>
        /// Unqualified ushort attribute whose name matches the field; it defaults to 0 and is
        /// written even when never set.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public ushort agentFunctionsSupported;
    }



    public class FmsFeaturesSupported : FdtRWBase
    {
        /// <summary>
        /// Like versionNumber above, this is hexBinary in the x-schema namespace, but its attribute
        /// name comes from the field because only Namespace and DataType are given.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] fmsFeaturesSupported = new byte[1];
    }



    public class MaxEntries : FdtRWBase
    {
        /// <summary>
        /// Defaults to 0. Value types are always emitted, so an unset object still writes
        /// maxEntries="0".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public ushort maxEntries;
    }



    public class NumPermanentEntries : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort numPermanentEntries;
    }



    public class NumCurrentlyConfigured : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort numCurrentlyConfigured;
    }



    public class FirstUnconfiguredEntry : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort firstUnconfiguredEntry;
    }



    public class DynamicsSupportedFlag : FdtRWBase
    {
        /// <summary>
        /// Code reads and writes this bool. XmlIgnore keeps the serializer from emitting it a
        /// second time as a separate true/false element next to the string attribute below.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool dynamicsSupportedFlag;

        /// <summary>
        /// XmlSerializer maps only public members it can both read and write, so this property
        /// needs both accessors to carry the flag in and out of XML.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("dynamicsSupportedFlag")]
        public string dynamicsSupportedFlagSerialize
        {
            // Writing produces only "1" or "0". Reading goes through XmlConvert.ToBoolean, which
            // also accepts "true" and "false" with surrounding whitespace, so reading "true" sets
            // the flag and it is written back as "1".
            get { return dynamicsSupportedFlag ? "1" : "0"; }
            // Text other than the four accepted forms, such as "yes" or "", makes
            // XmlConvert.ToBoolean throw a FormatException, and deserialization then fails.
            set { dynamicsSupportedFlag = System.Xml.XmlConvert.ToBoolean(value); }
        }
    }



    public class StatisticsSupported : FdtRWBase
    {
        /// <summary>
        /// Byte attribute; only 0 to 255 round-trips.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public byte statisticsSupported;
    }



    public class NumOfStatisticsEntries : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort numOfStatisticsEntries;
    }



    public class FasArTypeAndRole : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fasArTypeAndRole;
    }



    public class FasDllLocalAddr : FdtRWBase
    {
        /// <summary>
        /// A uint holds 0 to 4294967295, and negative text such as "-1" fails to deserialize.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public uint fasDllLocalAddr;
    }



    public class FasDllConfiguredRemoteAddr : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint fasDllConfiguredRemoteAddr;
    }



    public class FasDllSDAP : FdtRWBase
    {
        /// <summary>
        /// Byte attribute named after the field exactly, including its capitalization, because XML
        /// attribute names are case-sensitive.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public byte fasDllSDAP;
    }



    public class FasDllMaxConfirmDelayOnConnect : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort fasDllMaxConfirmDelayOnConnect;
    }



    public class FasDllMaxConfirmDelayOnData : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort fasDllMaxConfirmDelayOnData;
    }



    public class FasDllMaxDlsduSize : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort fasDllMaxDlsduSize;
    }



    public class FasDllResidualActivitySupported : FdtRWBase
    {
        /// <summary>
        /// Follows the same bool-plus-string pattern as DynamicsSupportedFlag: code uses this
        /// field, and only the string property below reaches the XML.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool fasDllResidualActivitySupported;

        [System.Xml.Serialization.XmlAttribute("fasDllResidualActivitySupported")]
        public string fasDllResidualActivitySupportedSerialize
        {
            // A false value is written as fasDllResidualActivitySupported="0", not omitted.
            get { return fasDllResidualActivitySupported ? "1" : "0"; }
            set { fasDllResidualActivitySupported = System.Xml.XmlConvert.ToBoolean(value); }
        }
    }



    public class FasDllTimelinessClass : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fasDllTimelinessClass;
    }



    public class FasDllPublisherTimeWindowSize : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort fasDllPublisherTimeWindowSize;
    }



    public class FasDllPublisherSynchronizingDlcep : FdtRWBase
    {
        /// <summary>
        /// A uint here, while the window sizes beside it are ushort, so this attribute accepts
        /// values above 65535.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public uint fasDllPublisherSynchronizingDlcep;
    }



    public class FasDllSubscriberTimeWindowSize : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort fasDllSubscriberTimeWindowSize;
    }



    public class FasDllSubscriberSynchronizingDlcep : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint fasDllSubscriberSynchronizingDlcep;
    }



    public class FmsVfdId : FdtRWBase
    {
        /// <summary>
        /// Unqualified uint attribute named fmsVfdId; defaults to 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public uint fmsVfdId;
    }



    public class FmsMaxOutstandingServicesCalling : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fmsMaxOutstandingServicesCalling;
    }



    public class FmsMaxOutstandingServicesCalled : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fmsMaxOutstandingServicesCalled;
    }



    public class FmsState : FdtRWBase
    {
        /// <summary>
        /// A byte, so any state number in the XML must fit 0 to 255.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public byte fmsState;
    }



    public class FmsActualMaxOutstandingServicesCalling : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fmsActualMaxOutstandingServicesCalling;
    }



    public class FmsActualMaxOutstandingServicesCalled : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fmsActualMaxOutstandingServicesCalled;
    }



    public class FmsOutstandingServicesCounterCalling : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fmsOutstandingServicesCounterCalling;
    }



    public class FmsOutstandingServicesCounterCalled : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fmsOutstandingServicesCounterCalled;
    }



    public class FasState : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fasState;
    }



    public class FasDllActualRemoteAddress : FdtRWBase
    {
        /// <summary>
        /// A uint, like the other address fields above.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public uint fasDllActualRemoteAddress;
    }



    public class FasDllMaxSendingQueueDepth : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fasDllMaxSendingQueueDepth;
    }



    public class FasDllMaxReceivingQueueDepth : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte fasDllMaxReceivingQueueDepth;
    }



    /// <summary>
    /// Adds no members, so everything this type writes or reads comes from FdtIndexBase.
    /// </summary>
    public class VcrStaticEntryOdIndex : FdtIndexBase
    {
    }



    public class ClearVcrStatistics : FdtRWBase
    {
        /// <summary>
        /// Same bool-plus-string pattern: a true value is written as clearVcrStatistics="1".
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool clearVcrStatistics;

        [System.Xml.Serialization.XmlAttribute("clearVcrStatistics")]
        public string clearVcrStatisticsSerialize
        {
            get { return clearVcrStatistics ? "1" : "0"; }
            set { clearVcrStatistics = System.Xml.XmlConvert.ToBoolean(value); }
        }
    }



    public class FasNumOfAbortsCtr : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort fasNumOfAbortsCtr;
    }



    public class FasLocallyGeneratedLastAborted : FdtRWBase
    {
        /// <summary>
        /// The bool is excluded from XML. The string property below carries it and writes "1" or
        /// "0".
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool fasLocallyGeneratedLastAborted;

        [System.Xml.Serialization.XmlAttribute("fasLocallyGeneratedLastAborted")]
        public string fasLocallyGeneratedLastAbortedSerialize
        {
            get { return fasLocallyGeneratedLastAborted ? "1" : "0"; }
            set { fasLocallyGeneratedLastAborted = System.Xml.XmlConvert.ToBoolean(value); }
        }
    }



    public class FasReasonLastAborted : FdtRWBase
    {
        /// <summary>
        /// A ushort, so reason values above 65535 cannot be read.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public ushort fasReasonLastAborted;
    }



    public class DllNumOfDtPdusSent : FdtRWBase
    {
        /// <summary>
        /// A ushort counter attribute; values above 65535 cannot be read into it.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public ushort dllNumOfDtPdusSent;
    }



    public class DllNumOfDtPdusReceived : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort dllNumOfDtPdusReceived;
    }



    public class DllNumOfDlDataTransferTimeoutFailures : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort dllNumOfDlDataTransferTimeoutFailures;
    }



    public class DllNumOfRcvrQuFullDlDataFailures : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort dllNumOfRcvrQuFullDlDataFailures;
    }



    public class Version : FdtRWBase
    {
        /// <summary>
        /// The class is named Version but the attribute is versionNumber, from the field, in the
        /// x-schema namespace. FbSchedule's field makes the enclosing element Version.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] versionNumber = new byte[1];
    }



    public class BasicStatisticsSupportedFlag : FdtRWBase
    {
        /// <summary>
        /// Same pattern as the other flags: the bool stays out of XML and the string property
        /// writes "1" or "0".
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool basicStatisticsSupportedFlag;

        [System.Xml.Serialization.XmlAttribute("basicStatisticsSupportedFlag")]
        public string basicStatisticsSupportedFlagSerialize
        {
            get { return basicStatisticsSupportedFlag ? "1" : "0"; }
            set { basicStatisticsSupportedFlag = System.Xml.XmlConvert.ToBoolean(value); }
        }
    }



    public class DlOperatFunctionalClass : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte dlOperatFunctionalClass;
    }



    public class DlDeviceConformance : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint dlDeviceConformance;
    }



    public class NumOfDlpduTransmitted : FdtRWBase
    {
        /// <summary>
        /// A uint counter attribute, so it accepts values above 65535, unlike the ushort counters
        /// earlier in the file.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public uint numOfDlpduTransmitted;
    }



    public class NumOfGoodDlpduReceived : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint numOfGoodDlpduReceived;
    }



    public class NumOfPartialReceivedDlpdu : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint numOfPartialReceivedDlpdu;
    }



    public class NumOfFcsFailures : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint numOfFcsFailures;
    }



    public class NumOfNodeTimeOffsetDiscontinuousChanges : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint numOfNodeTimeOffsetDiscontinuousChanges;
    }



    public class MaxSchedulingOverhead : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte maxSchedulingOverhead;
    }



    public class DefMinTokenDelegTime : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort defMinTokenDelegTime;
    }



    public class DefTokenHoldTime : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort defTokenHoldTime;
    }



    public class TargetTokenRotTime : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort targetTokenRotTime;
    }



    public class LinkMaintTokHoldTime : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort linkMaintTokHoldTime;
    }



    public class TimeDistributionPeriod : FdtRWBase
    {
        /// <summary>
        /// A uint, while the neighbouring time settings are ushort.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public uint timeDistributionPeriod;
    }



    public class MaximumInactivityToClaimLasDelay : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort maximumInactivityToClaimLasDelay;
    }



    public class LasDatabaseStatusSpduDistributionPeriod : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort lasDatabaseStatusSpduDistributionPeriod;
    }



    public class NumLasRoleDelegOrClaimOrDelegTokenHoldTimeout : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort numLasRoleDelegOrClaimOrDelegTokenHoldTimeout;
    }



    public class FrameControlOctetN : FdtRWBase
    {
        /// <summary>
        /// Plain byte attribute; the AddressSubfields classes that follow hold byte arrays instead.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public byte frameControlOctetN;
    }



    public class AddressSubfieldsN : FdtRWBase
    {
        /// <summary>
        /// hexBinary with no Namespace, so the attribute is unqualified, unlike the versionNumber
        /// attributes. The array length sets the text length: n bytes become 2n hex digits, so the
        /// default is "00".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] addressSubfieldsN = new byte[1];
    }



    public class FrameControlOctetNminus1 : FdtRWBase
    {
        /// <summary>
        /// Byte attribute, default 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public byte frameControlOctetNminus1;
    }



    public class AddressSubfieldsNminus1 : FdtRWBase
    {
        /// <summary>
        /// Same unqualified hexBinary form as addressSubfieldsN; assigning {0xAB} writes "AB".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] addressSubfieldsNminus1 = new byte[1];
    }



    public class FrameControlOctetNminus2 : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte frameControlOctetNminus2;
    }



    public class AddressSubfieldsNminus2 : FdtRWBase
    {
        /// <summary>
        /// Like its siblings, this array defaults to one zero byte. XmlSerializer omits an attribute
        /// whose value is null, so only a null assigned later leaves the attribute out.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] addressSubfieldsNminus2 = new byte[1];
    }



    public class FrameControlOctetNminus3 : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte frameControlOctetNminus3;
    }



    public class AddressSubfieldsNminus3 : FdtRWBase
    {
        /// <summary>
        /// Unqualified hexBinary defaulting to one zero byte, so it writes "00" until replaced.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] addressSubfieldsNminus3 = new byte[1];
    }



    public class NumOfSchedules : FdtRWBase
    {
        /// <summary>
        /// Byte count attribute, so at most 255.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public byte numOfSchedules;
    }



    public class NumOfSubSchedulesPerSchedule : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte numOfSubSchedulesPerSchedule;
    }



    public class ActiveScheduleVersion : FdtRWBase
    {
        /// <summary>
        /// Uses the same qualified versionNumber attribute as Version, IecVersion and
        /// VersionOfNmSpecSupported, so only the enclosing element tells these values apart in the
        /// XML.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] versionNumber = new byte[1];
    }



    /// <summary>
    /// Like VcrStaticEntryOdIndex, declares nothing and relies entirely on FdtIndexBase.
    /// </summary>
    public class ActiveScheduleOdIndex : FdtIndexBase
    {
    }



    public class ActiveScheduleStartingTime : FdtRWBase
    {
        /// <summary>
        /// hexBinary without a namespace; the hex text has as many digit pairs as the array has
        /// bytes.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] activeScheduleStartingTime = new byte[1];
    }



    public class ScheduleDomain : FdtRWBase
    {
        /// <summary>
        /// The attribute is named domain, from the field, and is qualified with the x-schema
        /// namespace; content of any length is written as hex pairs.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] domain = new byte[1];
    }



    public class ChannelStatisticsSupported : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte channelStatisticsSupported;
    }



    public class MediumAndDataRatesSupported : FdtRWBase
    {
        /// <summary>
        /// Unqualified hexBinary attribute defaulting to "00".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] mediumAndDataRatesSupported = new byte[1];
    }



    public class IecVersion : FdtRWBase
    {
        /// <summary>
        /// Another qualified versionNumber attribute; see ActiveScheduleVersion.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] versionNumber = new byte[1];
    }



    public class NumOfChannels : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte numOfChannels;
    }



    public class PowerMode : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte powerMode;
    }



    public class InterfaceMode : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte interfaceMode;
    }



    public class LoopBackMode : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte loopBackMode;
    }



    public class XmitEnabled : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte xmitEnabled;
    }



    public class RcvEnabled : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte rcvEnabled;
    }



    public class PreferredReceiveChannel : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte preferredReceiveChannel;
    }



    public class MediaTypeSelected : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte mediaTypeSelected;
    }



    public class ReceiveSelect : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte receiveSelect;
    }



    public class ChannelNumber : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte channelNumber;
    }



    public class TotalGoodMsgsSent : FdtRWBase
    {
        /// <summary>
        /// A uint counter attribute, default 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute()]
        public uint totalGoodMsgsSent;
    }



    public class TotalGoodMsgsRcvd : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public uint totalGoodMsgsRcvd;
    }



    public class NumOfJabberFaults : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort numOfJabberFaults;
    }



    public class NumOfInternAndJabberFaults : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort numOfInternAndJabberFaults;
    }



    public class NumEndActivityBeforeEndData : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public ushort numEndActivityBeforeEndData;
    }



    public class ListControl : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte listControl;
    }



    public class DlmeLinkMasterCapabilities : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte dlmeLinkMasterCapabilities;
    }



    public class PrimaryLinkMasterFlag : FdtRWBase
    {
        /// <summary>
        /// Bool-plus-string pattern again: the flag reaches the XML only as
        /// primaryLinkMasterFlag="1" or "0".
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public bool primaryLinkMasterFlag;

        [System.Xml.Serialization.XmlAttribute("primaryLinkMasterFlag")]
        public string primaryLinkMasterFlagSerialize
        {
            get { return primaryLinkMasterFlag ? "1" : "0"; }
            set { primaryLinkMasterFlag = System.Xml.XmlConvert.ToBoolean(value); }
        }
    }



    public class LiveListStatusArray : FdtRWBase
    {
        /// <summary>
        /// The whole array is written as one hex string, so a 32-byte array produces 64 hex digits
        /// in a single attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] liveListStatusArray = new byte[1];
    }



    public class MaxTokenHoldTime : FdtRWBase
    {
        /// <summary>
        /// Held as raw bytes in hexBinary form rather than as a number, so no range check is
        /// applied on read.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] maxTokenHoldTime = new byte[1];
    }



    public class BootOperatFunctionalClass : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute()]
        public byte bootOperatFunctionalClass;
    }



    public class LinkScheduleActivation : FdtRWBase
    {
        /// <summary>
        /// The attribute name comes from the field, scheduleActivation, not from the class name. It
        /// is qualified with the x-schema namespace and is a uint with no DataType, so it is
        /// written as decimal text.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public uint scheduleActivation;
    }



    public class ChannelStates : FdtRWBase
    {
        /// <summary>
        /// Unqualified hexBinary attribute defaulting to "00".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(DataType = "hexBinary")]
        public byte[] channelStates = new byte[1];
    }



    public class fftypes_VfdRef : FdtRWBase
    {
        /// <summary>
        /// The fftypes_ prefix exists only in the class name: FbStartEntry's field names the
        /// element VfdRef, and the attribute inside is vfdRef in the x-schema namespace.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public uint vfdRef;
    }



    public class FbStartEntry : FdtElementBase
    {
        /// <summary>
        /// Each child starts as a new instance, so all three elements are written even if never
        /// set; assigning null to one leaves that element out, because XmlSerializer skips null
        /// members that are not marked nullable.
        /// </summary>
        [System.Xml.Serialization.XmlElement()]
        public StartTimeOffset StartTimeOffset = new StartTimeOffset();

        [System.Xml.Serialization.XmlElement()]
        public FbObjectIndex FbObjectIndex = new FbObjectIndex();

        /// <summary>
        /// This child element is in the x-schema namespace while its two siblings are unqualified,
        /// so a reader must match both the namespace and the name VfdRef.
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public fftypes_VfdRef VfdRef = new fftypes_VfdRef();
    }



    public class SmAgent : FdtElementBase
    {
        /// <summary>
        /// Element SmSupport, in the x-schema namespace, wrapping the hexBinary smSupport
        /// attribute, which is also qualified and defaults to "00".
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public fftypes_SmSupport SmSupport = new fftypes_SmSupport();

        [System.Xml.Serialization.XmlElement()]
        public T1 T1 = new T1();

        [System.Xml.Serialization.XmlElement()]
        public T2 T2 = new T2();

        [System.Xml.Serialization.XmlElement()]
        public T3 T3 = new T3();
    }



    public class fftypes_SmSupport : FdtRWBase
    {
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] smSupport = new byte[1];
    }



    public class fftypes_CurrentTime : FdtRWBase
    {
        /// <summary>
        /// The attribute is named timeValue and holds raw bytes as hex; the default single zero
        /// byte writes "00".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml", DataType = "hexBinary")]
        public byte[] timeValue = new byte[1];
    }



    public class fftypes_MacrocycleDuration : FdtRWBase
    {
        /// <summary>
        /// The attribute is macroCycleDuration with a capital C, while SyncAndScheduling names the
        /// element MacrocycleDuration. XML names are case-sensitive, so each spelling must match
        /// exactly.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public uint macroCycleDuration;
    }



    public class fftypes_OperationalPowerup : FdtRWBase
    {
        /// <summary>
        /// Qualified uint attribute named operationalPowerup, written as decimal text.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public uint operationalPowerup;
    }



    public class SyncAndScheduling : FdtElementBase
    {
        /// <summary>
        /// The first child element, CurrentTime, and the last one, MacrocycleDuration, are in the
        /// x-schema namespace; the five between them are unqualified.
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public fftypes_CurrentTime CurrentTime = new fftypes_CurrentTime();

        [System.Xml.Serialization.XmlElement()]
        public LocalTimeDiff LocalTimeDiff = new LocalTimeDiff();

        [System.Xml.Serialization.XmlElement()]
        public ApplicationClockSyncInterval ApplicationClockSyncInterval = new ApplicationClockSyncInterval();

        [System.Xml.Serialization.XmlElement()]
        public TimeLastReceived TimeLastReceived = new TimeLastReceived();

        [System.Xml.Serialization.XmlElement()]
        public PrimaryApplicationTimePublisher PrimaryApplicationTimePublisher = new PrimaryApplicationTimePublisher();

        [System.Xml.Serialization.XmlElement()]
        public TimePublisherAddress TimePublisherAddress = new TimePublisherAddress();

        [System.Xml.Serialization.XmlElement(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public fftypes_MacrocycleDuration MacrocycleDuration = new fftypes_MacrocycleDuration();
    }



    public class ListOfFbStartEntries : FdtElementBase
    {
        /// <summary>
        /// Computed from the array on every read: the default single entry writes listCount="1",
        /// and three entries write "3".
        /// </summary>
        [System.Xml.Serialization.XmlAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
        public uint listCount
        {
            get { return (uint)FbStartEntry.Length; }
            // The empty setter only lets XmlSerializer treat the property as read/write, which it
            // needs to write it. On read the incoming count is discarded, and the value follows
            // the number of FbStartEntry elements actually parsed. FbStartEntry must not be null
            // when listCount is read.
            set { }
        }

        /// <summary>
        /// XmlElement on an array writes each entry as a sibling FbStartEntry element with no
        /// wrapping array element; the default holds one fresh entry.
        /// </summary>
        [System.Xml.Serialization.XmlElement()]
        public FbStartEntry[] FbStartEntry = { new FbStartEntry() };
    }



    public class FbSchedule : FdtElementBase
    {
        /// <summary>
        /// Element named Version holding the qualified versionNumber attribute, followed by the
        /// list element below.
        /// </summary>
        [System.Xml.Serialization.XmlElement()]
        public Version Version = new Version();

        [System.Xml.Serialization.XmlElement()]
        public ListOfFbStartEntries ListOfFbStartEntries = new ListOfFbStartEntries();
    }



    public class DlmeLinkSettings : FdtElementBase
    {
        /// <summary>
        /// All eleven children are unqualified elements named after their fields, and each starts
        /// as a new instance, so every one is written unless set to null.
        /// </summary>
        [System.Xml.Serialization.XmlElement()]
        public SlotTime SlotTime = new SlotTime();

        [System.Xml.Serialization.XmlElement()]
        public PerDlpduPhlOverhead PerDlpduPhlOverhead = new PerDlpduPhlOverhead();

        [System.Xml.Serialization.XmlElement()]
        public MaxResponseDelay MaxResponseDelay = new MaxResponseDelay();

        [System.Xml.Serialization.XmlElement()]
        public FirstUnpolledNodeId FirstUnpolledNodeId = new FirstUnpolledNodeId();

        [System.Xml.Serialization.XmlElement()]
        public ThisLink ThisLink = new ThisLink();

        [System.Xml.Serialization.XmlElement()]
        public MinInterPduDelay MinInterPduDelay = new MinInterPduDelay();

        [System.Xml.Serialization.XmlElement()]
        public NumConsecUnpolledNodeId NumConsecUnpolledNodeId = new NumConsecUnpolledNodeId();

        [System.Xml.Serialization.XmlElement()]
        public PreambleExtension PreambleExtension = new PreambleExtension();

        [System.Xml.Serialization.XmlElement()]
        public PostTransGapExtension PostTransGapExtension = new PostTransGapExtension();

        [System.Xml.Serialization.XmlElement()]
        public MaxInterChanSignalSkew MaxInterChanSignalSkew = new MaxInterChanSignalSkew();

        [System.Xml.Serialization.XmlElement()]
        public TimeSyncClass TimeSyncClass = new TimeSyncClass();

    }
}
