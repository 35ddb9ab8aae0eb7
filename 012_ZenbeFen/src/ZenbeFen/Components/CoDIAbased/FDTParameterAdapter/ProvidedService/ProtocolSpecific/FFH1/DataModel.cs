/*
 * Declares the XmlSerializer classes for FF H1 management data, with ListOfH1NmaVfds as the root
 * type that Mapper is built on. Per-VFD entries nest down through system and network management
 * blocks to single node and link values. Most attributes use the fftypes namespace, tag uses fdt,
 * and thisNode and thisLink have none. Apart from the two statistics members left null, every
 * child member starts filled, so a new tree serializes as a full skeleton.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1
{
	public class ListOfH1NmaVfds : FdtElementBase
	{
		/// <summary>
		/// XmlIgnore keeps this out of the XML; each root instance builds its own Mapper through
		/// the parameterless constructor, which turns schema validation off.
		/// </summary>
		[XmlIgnore] internal Mapper Mapper = new Mapper();
		/// <summary>
		/// The count is always derived from the H1NmaVfd array's length. The empty setter is there
		/// because XmlSerializer only handles read/write properties, and it drops the incoming
		/// value, so the count cannot disagree with the array. The array must not be null when this
		/// is read.
		/// </summary>
		[XmlAttribute(Namespace = Mapper.fftypes)]public uint listCount
		{
			get{ return (uint)H1NmaVfd.Length;	}
			set{ }
		}

		/// <summary>
		/// Starts with one default entry, so a new root serializes with listCount 1; deserializing
		/// assigns a new array.
		/// </summary>
		[XmlElement] public H1NmaVfd[] H1NmaVfd = new H1NmaVfd[] { new H1NmaVfd() };
	}

	public class H1NmaVfd : FdtElementBase
	{
		[XmlAttribute(Namespace = Mapper.fftypes), DefaultValue(0)] public ushort linkId = 0;
		[XmlAttribute(Namespace = Mapper.fftypes), DefaultValue(0)] public ushort nodeId = 0;
		[XmlAttribute(Namespace = Mapper.fftypes), DefaultValue(0)] public ushort selector = 0;
		[XmlElement] public SMIB SMIB = new SMIB();
		[XmlElement] public NMIB NMIB = new NMIB();
	}

	public class SMIB : FdtElementBase
	{
		[XmlElement] public SmAgent SmAgent = new SmAgent();
		[XmlElement] public SyncAndScheduling SyncAndScheduling = new SyncAndScheduling();
		[XmlElement] public AddressAssignment AddressAssignment = new AddressAssignment();
		[XmlElement] public VfdList VfdList = new VfdList();
		[XmlElement] public FbSchedule FbSchedule = new FbSchedule();
	}

	public class VfdList : FdtElementBase
	{
		/// <summary>
		/// Uses the same derived-count pattern: three VfdRefEntry items serialize as listCount 3,
		/// whatever value was read in.
		/// </summary>
		[XmlAttribute(Namespace = Mapper.fftypes)]public uint listCount
		{
			get{ return (uint)VfdRefEntry.Length;	}
			set{ }
		}
		[XmlElement] public VfdRefEntry[] VfdRefEntry = new VfdRefEntry[] { new VfdRefEntry() };
	}

	public class VfdRefEntry : FdtElementBase
	{
		[XmlElement(Namespace = Mapper.fftypes)] public fftypes_VfdRef VfdRef = new fftypes_VfdRef();
		[XmlElement(Namespace = Mapper.fftypes)] public fftypes_VfdTag VfdTag = new fftypes_VfdTag();
	}

	public class fftypes_VfdTag : FdtRWBase
	{
		[XmlAttribute(Namespace = Mapper.fftypes)] public string vfdTag = string.Empty;
	}

	public class AddressAssignment : FdtElementBase
	{
		[XmlElement(Namespace = Mapper.fftypes)] public fftypes_DeviceId DeviceId = new fftypes_DeviceId();
		[XmlElement(Namespace = Mapper.fftypes)] public fftypes_PdTag PdTag = new fftypes_PdTag();
		[XmlElement(Namespace = Mapper.fftypes)] public fftypes_OperationalPowerup OperationalPowerup = new fftypes_OperationalPowerup();
	}

	public class fftypes_DeviceId : FdtRWBase
	{
		[XmlAttribute(Namespace = Mapper.fftypes)] public string devID = string.Empty;
	}

	public class fftypes_PdTag : FdtRWBase
	{
		/// <summary>
		/// Unlike the neighbouring attributes, tag is qualified with the fdt namespace rather than
		/// fftypes.
		/// </summary>
		[XmlAttribute(Namespace = Mapper.fdt)] public string tag = string.Empty;
	}

	public class NMIB : FdtElementBase
	{
		/// <summary>
		/// Left null, and XmlSerializer writes no element for a null member, so a new NMIB has no
		/// ListOfMmeWireStatistics element.
		/// </summary>
		[XmlElement] public ListOfMmeWireStatistics ListOfMmeWireStatistics;
		[XmlElement] public StackMgmt StackMgmt = new StackMgmt();
		[XmlElement] public VcrList VcrList = new VcrList();
		[XmlElement] public DlmeBasic DlmeBasic = new DlmeBasic();
		[XmlElement] public DlmeLinkMaster DlmeLinkMaster = new DlmeLinkMaster();
		[XmlElement] public LinkScheduleList LinkScheduleList = new LinkScheduleList();
		[XmlElement] public DlmeBridge DlmeBridge = new DlmeBridge();
		[XmlElement] public PlmeBasic PlmeBasic = new PlmeBasic();
	}

	public class DlmeBasic : FdtElementBase
	{
		[XmlElement] public DlmeBasicStatistics DlmeBasicStatistics;
		[XmlElement] public DlmeBasicCharacteristics DlmeBasicCharacteristics = new DlmeBasicCharacteristics();
		[XmlElement] public DlmeBasicInfo DlmeBasicInfo = new DlmeBasicInfo();
	}

	public class DlmeBasicInfo : FdtElementBase
	{
		[XmlElement] public SlotTime SlotTime = new SlotTime();
		[XmlElement] public PerDlpduPhlOverhead PerDlpduPhlOverhead = new PerDlpduPhlOverhead();
		[XmlElement] public MaxResponseDelay MaxResponseDelay = new MaxResponseDelay();
		[XmlElement] public ThisNode ThisNode = new ThisNode();
		[XmlElement] public ThisLink ThisLink = new ThisLink();
		[XmlElement] public MinInterPduDelay MinInterPduDelay = new MinInterPduDelay();
		[XmlElement] public TimeSyncClass TimeSyncClass = new TimeSyncClass();
		[XmlElement] public PreambleExtension PreambleExtension = new PreambleExtension();
		[XmlElement] public PostTransGapExtension PostTransGapExtension = new PostTransGapExtension();
		[XmlElement] public MaxInterChanSignalSkew MaxInterChanSignalSkew = new MaxInterChanSignalSkew();
	}

	public class ThisNode : FdtRWBase
	{
		/// <summary>
		/// No namespace is given, so thisNode is written as an unqualified attribute.
		/// </summary>
		[XmlAttribute] public byte thisNode = 0;
	}

	public class ThisLink : FdtRWBase
	{
		[XmlAttribute] public ushort thisLink = 0;
	}
}
