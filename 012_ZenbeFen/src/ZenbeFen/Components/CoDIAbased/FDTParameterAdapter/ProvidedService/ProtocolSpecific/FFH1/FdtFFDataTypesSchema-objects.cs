/*
 * XML-serializable data classes for the FF H1 protocol structures in the FDT FF data-types schema.
 * Every class derives from FdtElementBase and so carries the optional nodeId attribute. Nearly
 * every child field is created up front, so a freshly built object serializes as a complete tree
 * of empty elements. Fields left null are omitted from the output. Each ListOf class pairs an
 * array, preset to one default entry, with a listCount attribute that is computed from the array.
 * The classes nest: for example, LinkScheduleList holds ListOfScheduleDescriptors, which holds
 * ScheduleDescriptor entries.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1
{
	using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer;
    using System.Xml.Serialization;

	/// <summary>
	/// One schedule entry, serialized by XmlSerializer as a ScheduleDescriptor element inside
	/// ListOfScheduleDescriptors.
	/// </summary>
	public class ScheduleDescriptor : FdtElementBase
	{
		[XmlElementAttribute()]
		public Version Version = new Version();
		
		/// <summary>
		/// The only member in this file with an explicit element name and namespace, so
		/// MacrocycleDuration is always written in the FF schema namespace, whatever namespace its
		/// siblings get.
		/// </summary>
		[XmlElementAttribute("MacrocycleDuration", Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
		public fftypes_MacrocycleDuration MacrocycleDuration = new fftypes_MacrocycleDuration();

		[XmlElementAttribute()]
		public TimeResolution TimeResolution = new TimeResolution();
	}
    
	/// <summary>
	/// Wrapped by StackMgmt. FmsFeaturesSupported uses the same type that VcrStaticEntry also
	/// contains.
	/// </summary>
	public class StackCapabilities : FdtElementBase
	{
		[XmlElementAttribute()]
		public FasArTypesAndRolesSupported FasArTypesAndRolesSupported = new FasArTypesAndRolesSupported();
		
		[XmlElementAttribute()]
		public MaxDlsapAddressesSupported MaxDlsapAddressesSupported = new MaxDlsapAddressesSupported();
		
		[XmlElementAttribute()]
		public MaxDlcepAddressesSupported MaxDlcepAddressesSupported = new MaxDlcepAddressesSupported();
		
		[XmlElementAttribute()]
		public DlcepDeliveryFeaturesSupported DlcepDeliveryFeaturesSupported = new DlcepDeliveryFeaturesSupported();
		
		[XmlElementAttribute()]
		public VersionOfNmSpecSupported VersionOfNmSpecSupported = new VersionOfNmSpecSupported();
		
		[XmlElementAttribute()]
		public AgentFunctionsSupported AgentFunctionsSupported = new AgentFunctionsSupported();
		
		[XmlElementAttribute()]
		public FmsFeaturesSupported FmsFeaturesSupported = new FmsFeaturesSupported();
	}

	/// <summary>
	/// Header data of the VCR list in VcrList. Version is the same type that ScheduleDescriptor and
	/// DlmeBasicCharacteristics use.
	/// </summary>
	public class ListCharacteristics : FdtElementBase
	{
		[XmlElementAttribute()]
		public Version Version = new Version();
		
		[XmlElementAttribute()]
		public MaxEntries MaxEntries = new MaxEntries();
		
		[XmlElementAttribute()]
		public NumPermanentEntries NumPermanentEntries = new NumPermanentEntries();
		
		[XmlElementAttribute()]
		public NumCurrentlyConfigured NumCurrentlyConfigured = new NumCurrentlyConfigured();
		
		[XmlElementAttribute()]
		public FirstUnconfiguredEntry FirstUnconfiguredEntry = new FirstUnconfiguredEntry();
		
		[XmlElementAttribute()]
		public DynamicsSupportedFlag DynamicsSupportedFlag = new DynamicsSupportedFlag();
		
		[XmlElementAttribute()]
		public StatisticsSupported StatisticsSupported = new StatisticsSupported();
		
		[XmlElementAttribute()]
		public NumOfStatisticsEntries NumOfStatisticsEntries = new NumOfStatisticsEntries();
	}

	/// <summary>
	/// The VCR entry with the most fields in this file. Serializing a new instance writes all of
	/// its child elements, because each one is created when the object is built.
	/// </summary>
	public class VcrStaticEntry : FdtElementBase
	{
		[XmlElementAttribute()]
		public FasArTypeAndRole FasArTypeAndRole = new FasArTypeAndRole();
		
		[XmlElementAttribute()]
		public FasDllLocalAddr FasDllLocalAddr = new FasDllLocalAddr();
		
		[XmlElementAttribute()]
		public FasDllConfiguredRemoteAddr FasDllConfiguredRemoteAddr = new FasDllConfiguredRemoteAddr();
		
		[XmlElementAttribute()]
		public FasDllSDAP FasDllSDAP = new FasDllSDAP();
		
		[XmlElementAttribute()]
		public FasDllMaxConfirmDelayOnConnect FasDllMaxConfirmDelayOnConnect = new FasDllMaxConfirmDelayOnConnect();
		
		[XmlElementAttribute()]
		public FasDllMaxConfirmDelayOnData FasDllMaxConfirmDelayOnData = new FasDllMaxConfirmDelayOnData();
		
		[XmlElementAttribute()]
		public FasDllMaxDlsduSize FasDllMaxDlsduSize = new FasDllMaxDlsduSize();
		
		[XmlElementAttribute()]
		public FasDllResidualActivitySupported FasDllResidualActivitySupported = new FasDllResidualActivitySupported();
		
		[XmlElementAttribute()]
		public FasDllTimelinessClass FasDllTimelinessClass = new FasDllTimelinessClass();
		
		[XmlElementAttribute()]
		public FasDllPublisherTimeWindowSize FasDllPublisherTimeWindowSize = new FasDllPublisherTimeWindowSize();
		
		[XmlElementAttribute()]
		public FasDllPublisherSynchronizingDlcep FasDllPublisherSynchronizingDlcep = new FasDllPublisherSynchronizingDlcep();
		
		[XmlElementAttribute()]
		public FasDllSubscriberTimeWindowSize FasDllSubscriberTimeWindowSize = new FasDllSubscriberTimeWindowSize();
		
		[XmlElementAttribute()]
		public FasDllSubscriberSynchronizingDlcep FasDllSubscriberSynchronizingDlcep = new FasDllSubscriberSynchronizingDlcep();
		
		[XmlElementAttribute()]
		public FmsVfdId FmsVfdId = new FmsVfdId();
		
		[XmlElementAttribute()]
		public FmsMaxOutstandingServicesCalling FmsMaxOutstandingServicesCalling = new FmsMaxOutstandingServicesCalling();
		
		[XmlElementAttribute()]
		public FmsMaxOutstandingServicesCalled FmsMaxOutstandingServicesCalled = new FmsMaxOutstandingServicesCalled();
		
		[XmlElementAttribute()]
		public FmsFeaturesSupported FmsFeaturesSupported = new FmsFeaturesSupported();
	}

	/// <summary>
	/// The per-VCR entry held in ListOfVcrDynamicEntries. VcrList leaves that container null, so
	/// these entries appear only when the container is assigned.
	/// </summary>
	public class VcrDynamicEntry : FdtElementBase
	{
		[XmlElementAttribute()]
		public FmsState FmsState = new FmsState();
		
		[XmlElementAttribute()]
		public FmsActualMaxOutstandingServicesCalling FmsActualMaxOutstandingServicesCalling = new FmsActualMaxOutstandingServicesCalling();
		
		[XmlElementAttribute()]
		public FmsActualMaxOutstandingServicesCalled FmsActualMaxOutstandingServicesCalled = new FmsActualMaxOutstandingServicesCalled();
		
		[XmlElementAttribute()]
		public FmsOutstandingServicesCounterCalling FmsOutstandingServicesCounterCalling = new FmsOutstandingServicesCounterCalling();
		
		[XmlElementAttribute()]
		public FmsOutstandingServicesCounterCalled FmsOutstandingServicesCounterCalled = new FmsOutstandingServicesCounterCalled();
		
		[XmlElementAttribute()]
		public FasState FasState = new FasState();
		
		[XmlElementAttribute()]
		public FasDllActualRemoteAddress FasDllActualRemoteAddress = new FasDllActualRemoteAddress();
		
		[XmlElementAttribute()]
		public FasDllMaxSendingQueueDepth FasDllMaxSendingQueueDepth = new FasDllMaxSendingQueueDepth();
		
		[XmlElementAttribute()]
		public FasDllMaxReceivingQueueDepth FasDllMaxReceivingQueueDepth = new FasDllMaxReceivingQueueDepth();
	}

	/// <summary>
	/// The per-VCR entry held in ListOfVcrStatisticsEntries. Like the dynamic list, it appears in
	/// VcrList output only when the container is set.
	/// </summary>
	public class VcrStatisticsEntry : FdtElementBase
	{
		[XmlElementAttribute()]
		public VcrStaticEntryOdIndex VcrStaticEntryOdIndex = new VcrStaticEntryOdIndex();
		
		[XmlElementAttribute()]
		public ClearVcrStatistics ClearVcrStatistics = new ClearVcrStatistics();
		
		[XmlElementAttribute()]
		public FasNumOfAbortsCtr FasNumOfAbortsCtr = new FasNumOfAbortsCtr();
		
		[XmlElementAttribute()]
		public FasLocallyGeneratedLastAborted FasLocallyGeneratedLastAborted = new FasLocallyGeneratedLastAborted();
		
		[XmlElementAttribute()]
		public FasReasonLastAborted FasReasonLastAborted = new FasReasonLastAborted();
		
		[XmlElementAttribute()]
		public DllNumOfDtPdusSent DllNumOfDtPdusSent = new DllNumOfDtPdusSent();
		
		[XmlElementAttribute()]
		public DllNumOfDtPdusReceived DllNumOfDtPdusReceived = new DllNumOfDtPdusReceived();
		
		[XmlElementAttribute()]
		public DllNumOfDlDataTransferTimeoutFailures DllNumOfDlDataTransferTimeoutFailures = new DllNumOfDlDataTransferTimeoutFailures();
		
		[XmlElementAttribute()]
		public DllNumOfRcvrQuFullDlDataFailures DllNumOfRcvrQuFullDlDataFailures = new DllNumOfRcvrQuFullDlDataFailures();
	}
    
	/// <summary>
	/// Version is reused here, so a single change to that type affects this class,
	/// ScheduleDescriptor and ListCharacteristics together.
	/// </summary>
	public class DlmeBasicCharacteristics : FdtElementBase
	{
		[XmlElementAttribute()]
		public Version Version = new Version();
		
		[XmlElementAttribute()]
		public BasicStatisticsSupportedFlag BasicStatisticsSupportedFlag = new BasicStatisticsSupportedFlag();
		
		[XmlElementAttribute()]
		public DlOperatFunctionalClass DlOperatFunctionalClass = new DlOperatFunctionalClass();
		
		[XmlElementAttribute()]
		public DlDeviceConformance DlDeviceConformance = new DlDeviceConformance();
	}

	/// <summary>
	/// Five counter children, each created at construction, so a new instance serializes with all
	/// five present.
	/// </summary>
	public class DlmeBasicStatistics : FdtElementBase
	{
		[XmlElementAttribute()]
		public NumOfDlpduTransmitted NumOfDlpduTransmitted = new NumOfDlpduTransmitted();
		
		[XmlElementAttribute()]
		public NumOfGoodDlpduReceived NumOfGoodDlpduReceived = new NumOfGoodDlpduReceived();
		
		[XmlElementAttribute()]
		public NumOfPartialReceivedDlpdu NumOfPartialReceivedDlpdu = new NumOfPartialReceivedDlpdu();
		
		[XmlElementAttribute()]
		public NumOfFcsFailures NumOfFcsFailures = new NumOfFcsFailures();
		
		[XmlElementAttribute()]
		public NumOfNodeTimeOffsetDiscontinuousChanges NumOfNodeTimeOffsetDiscontinuousChanges = new NumOfNodeTimeOffsetDiscontinuousChanges();
	}

	/// <summary>
	/// Nested inside DlmeLinkMaster through its DlmeLinkMasterInfo field, which is created up
	/// front.
	/// </summary>
	public class DlmeLinkMasterInfo : FdtElementBase
	{
		[XmlElementAttribute()]
		public MaxSchedulingOverhead MaxSchedulingOverhead = new MaxSchedulingOverhead();
		
		[XmlElementAttribute()]
		public DefMinTokenDelegTime DefMinTokenDelegTime = new DefMinTokenDelegTime();
		
		[XmlElementAttribute()]
		public DefTokenHoldTime DefTokenHoldTime = new DefTokenHoldTime();
		
		[XmlElementAttribute()]
		public TargetTokenRotTime TargetTokenRotTime = new TargetTokenRotTime();
		
		[XmlElementAttribute()]
		public LinkMaintTokHoldTime LinkMaintTokHoldTime = new LinkMaintTokHoldTime();
		
		[XmlElementAttribute()]
		public TimeDistributionPeriod TimeDistributionPeriod = new TimeDistributionPeriod();
		
		[XmlElementAttribute()]
		public MaximumInactivityToClaimLasDelay MaximumInactivityToClaimLasDelay = new MaximumInactivityToClaimLasDelay();
		
		[XmlElementAttribute()]
		public LasDatabaseStatusSpduDistributionPeriod LasDatabaseStatusSpduDistributionPeriod = new LasDatabaseStatusSpduDistributionPeriod();
	}

	/// <summary>
	/// Holds the same DlmeLinkSettings type as DlmeConfiguredLinkSettings. Only the outer class
	/// name, and so the element name, tells the current and configured settings apart.
	/// </summary>
	public class DlmeCurrentLinkSettings : FdtElementBase
	{
		[XmlElementAttribute()]
		public DlmeLinkSettings DlmeLinkSettings = new DlmeLinkSettings();
	}

	/// <summary>
	/// Same inner shape as DlmeCurrentLinkSettings. Keep the two in step when DlmeLinkSettings
	/// changes.
	/// </summary>
	public class DlmeConfiguredLinkSettings : FdtElementBase
	{
		[XmlElementAttribute()]
		public DlmeLinkSettings DlmeLinkSettings = new DlmeLinkSettings();
	}

	/// <summary>
	/// Single-child wrapper. DlmeLinkMaster leaves this field null, so the element is written only
	/// when a caller assigns it.
	/// </summary>
	public class DlmeLinkMasterStatistics : FdtElementBase
	{
		[XmlElementAttribute()]
		public NumLasRoleDelegOrClaimOrDelegTokenHoldTimeout NumLasRoleDelegOrClaimOrDelegTokenHoldTimeout = new NumLasRoleDelegOrClaimOrDelegTokenHoldTimeout();
	}

	/// <summary>
	/// Four frame-control and address pairs, ordered from the N suffix down to Nminus3.
	/// DlmeLinkMaster leaves this null by default, so it is omitted unless set.
	/// </summary>
	public class LastValues : FdtElementBase
	{
		[XmlElementAttribute()]
		public FrameControlOctetN FrameControlOctetN = new FrameControlOctetN();
		
		[XmlElementAttribute()]
		public AddressSubfieldsN AddressSubfieldsN = new AddressSubfieldsN();
		
		[XmlElementAttribute()]
		public FrameControlOctetNminus1 FrameControlOctetNminus1 = new FrameControlOctetNminus1();
		
		[XmlElementAttribute()]
		public AddressSubfieldsNminus1 AddressSubfieldsNminus1 = new AddressSubfieldsNminus1();
		
		[XmlElementAttribute()]
		public FrameControlOctetNminus2 FrameControlOctetNminus2 = new FrameControlOctetNminus2();
		
		[XmlElementAttribute()]
		public AddressSubfieldsNminus2 AddressSubfieldsNminus2 = new AddressSubfieldsNminus2();
		
		[XmlElementAttribute()]
		public FrameControlOctetNminus3 FrameControlOctetNminus3 = new FrameControlOctetNminus3();
		
		[XmlElementAttribute()]
		public AddressSubfieldsNminus3 AddressSubfieldsNminus3 = new AddressSubfieldsNminus3();
	}

	/// <summary>
	/// Header data for LinkScheduleList, serialized next to the two schedule lists in that class.
	/// </summary>
	public class LinkScheduleListCharacteristics : FdtElementBase
	{
		[XmlElementAttribute()]
		public NumOfSchedules NumOfSchedules = new NumOfSchedules();
		
		[XmlElementAttribute()]
		public NumOfSubSchedulesPerSchedule NumOfSubSchedulesPerSchedule = new NumOfSubSchedulesPerSchedule();
		
		[XmlElementAttribute()]
		public ActiveScheduleVersion ActiveScheduleVersion = new ActiveScheduleVersion();
		
		[XmlElementAttribute()]
		public ActiveScheduleOdIndex ActiveScheduleOdIndex = new ActiveScheduleOdIndex();
		
		[XmlElementAttribute()]
		public ActiveScheduleStartingTime ActiveScheduleStartingTime = new ActiveScheduleStartingTime();
	}

	public class ListOfScheduleDescriptors : FdtElementBase
	{
		/// <summary>
		/// Starts with one default descriptor, so serializing an untouched object writes one
		/// ScheduleDescriptor element and listCount="1".
		/// </summary>
		[XmlElementAttribute("ScheduleDescriptor")]
		public ScheduleDescriptor[] ScheduleDescriptor = new ScheduleDescriptor[] {new ScheduleDescriptor()};

		/// <summary>
		/// XmlSerializer only writes public properties that have both get and set, so the empty
		/// setter is what makes this attribute appear in the output.
		/// </summary>
		[XmlAttributeAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
		public uint listCount
		{
			get
			{
				// The count always follows the array. Three descriptors give listCount="3",
				// whatever value was read in.
				return (uint)ScheduleDescriptor.Length;
			}
			set
			{}
		}
	}

	/// <summary>
	/// Same pattern as ListOfScheduleDescriptors: the array starts with one default ScheduleDomain
	/// and listCount follows its length.
	/// </summary>
	public class ListOfScheduleDomains : FdtElementBase
	{
		[XmlElementAttribute("ScheduleDomain")]
		public ScheduleDomain[] ScheduleDomain = new ScheduleDomain[] {new ScheduleDomain()};

		[XmlAttributeAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
		public uint listCount
		{
			get
			{
				// Two domains in the array serialize as listCount="2".
				return (uint)ScheduleDomain.Length;
			}
			set
			{}
		}
	}

	/// <summary>
	/// Five physical-layer capability children, each created at construction. Held by PlmeBasic.
	/// </summary>
	public class PlmeBasicCharacteristics : FdtElementBase
	{
		[XmlElementAttribute()]
		public ChannelStatisticsSupported ChannelStatisticsSupported = new ChannelStatisticsSupported();
		
		[XmlElementAttribute()]
		public MediumAndDataRatesSupported MediumAndDataRatesSupported = new MediumAndDataRatesSupported();
		
		[XmlElementAttribute()]
		public IecVersion IecVersion = new IecVersion();
		
		[XmlElementAttribute()]
		public NumOfChannels NumOfChannels = new NumOfChannels();
		
		[XmlElementAttribute()]
		public PowerMode PowerMode = new PowerMode();
	}

	/// <summary>
	/// Seven physical-layer settings, each created at construction. Held by PlmeBasic next to
	/// PlmeBasicCharacteristics.
	/// </summary>
	public class PlmeBasicInfo : FdtElementBase
	{
		[XmlElementAttribute()]
		public InterfaceMode InterfaceMode = new InterfaceMode();
		
		[XmlElementAttribute()]
		public LoopBackMode LoopBackMode = new LoopBackMode();
		
		[XmlElementAttribute()]
		public XmitEnabled XmitEnabled = new XmitEnabled();
		
		[XmlElementAttribute()]
		public RcvEnabled RcvEnabled = new RcvEnabled();
		
		[XmlElementAttribute()]
		public PreferredReceiveChannel PreferredReceiveChannel = new PreferredReceiveChannel();
		
		[XmlElementAttribute()]
		public MediaTypeSelected MediaTypeSelected = new MediaTypeSelected();
		
		[XmlElementAttribute()]
		public ReceiveSelect ReceiveSelect = new ReceiveSelect();
	}

	/// <summary>
	/// One per-channel statistics block. ChannelNumber identifies the entry inside
	/// ListOfMmeWireStatistics.
	/// </summary>
	public class MmeWireStatistics : FdtElementBase
	{
		[XmlElementAttribute()]
		public ChannelNumber ChannelNumber = new ChannelNumber();
		
		[XmlElementAttribute()]
		public TotalGoodMsgsSent TotalGoodMsgsSent = new TotalGoodMsgsSent();
		
		[XmlElementAttribute()]
		public TotalGoodMsgsRcvd TotalGoodMsgsRcvd = new TotalGoodMsgsRcvd();
		
		[XmlElementAttribute()]
		public NumOfJabberFaults NumOfJabberFaults = new NumOfJabberFaults();
		
		[XmlElementAttribute()]
		public NumOfInternAndJabberFaults NumOfInternAndJabberFaults = new NumOfInternAndJabberFaults();
		
		[XmlElementAttribute()]
		public NumEndActivityBeforeEndData NumEndActivityBeforeEndData = new NumEndActivityBeforeEndData();
	}

	/// <summary>
	/// Single-child wrapper. Its StackCapabilities is created up front, so a new StackMgmt
	/// serializes the full capabilities tree.
	/// </summary>
	public class StackMgmt : FdtElementBase
	{
		[XmlElementAttribute()]
		public StackCapabilities StackCapabilities = new StackCapabilities();
	}

	/// <summary>
	/// Preset with one default VcrStaticEntry, so a new VcrList writes one static entry and
	/// listCount="1".
	/// </summary>
	public class ListOfVcrStaticEntries : FdtElementBase
	{
		[XmlElementAttribute("VcrStaticEntry")]
		public VcrStaticEntry[] VcrStaticEntry = new VcrStaticEntry[] {new VcrStaticEntry()};

		[XmlAttributeAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
		public uint listCount
		{
			get
			{
				// The count comes from the array length, and the empty setter below ignores the
				// parsed attribute.
				return (uint)VcrStaticEntry.Length;
			}
			set
			{}
		}
	}

	/// <summary>
	/// Same count-from-length pattern as the static list. Its parent VcrList does not create this
	/// object.
	/// </summary>
	public class ListOfVcrDynamicEntries : FdtElementBase
	{
		[XmlElementAttribute("VcrDynamicEntry")]
		public VcrDynamicEntry[] VcrDynamicEntry = new VcrDynamicEntry[] {new VcrDynamicEntry()};

		[XmlAttributeAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
		public uint listCount
		{
			get
			{
				// Two dynamic entries give listCount="2".
				return (uint)VcrDynamicEntry.Length;
			}
			set
			{}
		}
	}

	/// <summary>
	/// Same count-from-length pattern. Its parent VcrList does not create this object either.
	/// </summary>
	public class ListOfVcrStatisticsEntries : FdtElementBase
	{
		[XmlElementAttribute("VcrStatisticsEntry")]
		public VcrStatisticsEntry[] VcrStatisticsEntry = new VcrStatisticsEntry[] {new VcrStatisticsEntry()};

		[XmlAttributeAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
		public uint listCount
		{
			get
			{
				// The count is taken from the array length, so replacing the array with a longer
				// or shorter one updates the attribute automatically.
				return (uint)VcrStatisticsEntry.Length;
			}
			set
			{}
		}
	}

	/// <summary>
	/// The dynamic and statistics lists start null and are left out of the output. ListControl,
	/// ListCharacteristics and the static list are always written.
	/// </summary>
	public class VcrList : FdtElementBase
	{
		[XmlElementAttribute()]
		public ListOfVcrDynamicEntries ListOfVcrDynamicEntries;
		
		[XmlElementAttribute()]
		public ListOfVcrStatisticsEntries ListOfVcrStatisticsEntries;
		
		[XmlElementAttribute()]
		public ListControl ListControl = new ListControl();
		
		[XmlElementAttribute()]
		public ListCharacteristics ListCharacteristics = new ListCharacteristics();
		
		[XmlElementAttribute()]
		public ListOfVcrStaticEntries ListOfVcrStaticEntries = new ListOfVcrStaticEntries();
	}

	/// <summary>
	/// The statistics and LastValues fields start null and are omitted. The other eight children
	/// are created up front and always serialized.
	/// </summary>
	public class DlmeLinkMaster : FdtElementBase
	{
		[XmlElementAttribute()]
		public DlmeLinkMasterStatistics DlmeLinkMasterStatistics;
		
		[XmlElementAttribute()]
		public LastValues LastValues;
		
		[XmlElementAttribute()]
		public DlmeLinkMasterCapabilities DlmeLinkMasterCapabilities = new DlmeLinkMasterCapabilities();
		
		[XmlElementAttribute()]
		public PrimaryLinkMasterFlag PrimaryLinkMasterFlag = new PrimaryLinkMasterFlag();
		
		[XmlElementAttribute()]
		public LiveListStatusArray LiveListStatusArray = new LiveListStatusArray();
		
		[XmlElementAttribute()]
		public MaxTokenHoldTime MaxTokenHoldTime = new MaxTokenHoldTime();
		
		[XmlElementAttribute()]
		public BootOperatFunctionalClass BootOperatFunctionalClass = new BootOperatFunctionalClass();
		
		[XmlElementAttribute()]
		public DlmeLinkMasterInfo DlmeLinkMasterInfo = new DlmeLinkMasterInfo();
		
		[XmlElementAttribute()]
		public DlmeCurrentLinkSettings DlmeCurrentLinkSettings = new DlmeCurrentLinkSettings();
		
		[XmlElementAttribute()]
		public DlmeConfiguredLinkSettings DlmeConfiguredLinkSettings = new DlmeConfiguredLinkSettings();
	}

	/// <summary>
	/// All four children are created at construction, so both schedule lists appear with one
	/// default entry each.
	/// </summary>
	public class LinkScheduleList : FdtElementBase
	{
		[XmlElementAttribute()]
		public LinkScheduleActivation LinkScheduleActivation = new LinkScheduleActivation();
		
		[XmlElementAttribute()]
		public LinkScheduleListCharacteristics LinkScheduleListCharacteristics = new LinkScheduleListCharacteristics();
		
		[XmlElementAttribute()]
		public ListOfScheduleDescriptors ListOfScheduleDescriptors = new ListOfScheduleDescriptors();
		
		[XmlElementAttribute()]
		public ListOfScheduleDomains ListOfScheduleDomains = new ListOfScheduleDomains();
	}

	/// <summary>
	/// Has no members of its own. It serializes as an element carrying only the inherited nodeId
	/// attribute, when that is set.
	/// </summary>
	public class DlmeBridge : FdtElementBase
	{
	}

	/// <summary>
	/// Groups the physical-layer channel states, characteristics and info, each created at
	/// construction.
	/// </summary>
	public class PlmeBasic : FdtElementBase
	{
		[XmlElementAttribute()]
		public ChannelStates ChannelStates = new ChannelStates();
		
		[XmlElementAttribute()]
		public PlmeBasicCharacteristics PlmeBasicCharacteristics = new PlmeBasicCharacteristics();
		
		[XmlElementAttribute()]
		public PlmeBasicInfo PlmeBasicInfo = new PlmeBasicInfo();
	}

	/// <summary>
	/// Preset with one default MmeWireStatistics entry. listCount follows the array length, as in
	/// the other ListOf classes.
	/// </summary>
	public class ListOfMmeWireStatistics : FdtElementBase
	{
		[XmlElementAttribute("MmeWireStatistics")]
		public MmeWireStatistics[] MmeWireStatistics = new MmeWireStatistics[] {new MmeWireStatistics()};

		[XmlAttributeAttribute(Namespace = "x-schema:FdtFFDataTypesSchema.xml")]
		public uint listCount
		{
			get
			{
				// One wire-statistics block per array element. Three elements give listCount="3".
				return (uint)MmeWireStatistics.Length;
			}
			set
			{}
		}
	}
}
