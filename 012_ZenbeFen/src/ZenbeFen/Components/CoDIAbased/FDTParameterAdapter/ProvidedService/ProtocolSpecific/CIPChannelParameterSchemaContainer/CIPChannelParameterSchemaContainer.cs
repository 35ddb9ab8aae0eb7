/*
 * Defines the classes that XmlSerializer maps to an FDT CIP channel description: an FDT root
 * holding a channel type and a channel, where the channel carries semantic information, a service
 * set, a CIP object address and assembly members. Serialization attributes place each element and
 * attribute in the fdt, cip or default schema namespace. Boolean flags are exposed to the
 * serializer as "0"/"1" strings through shadow properties. Each assembly member holds one of four
 * kinds of field, and a selector records which kind it is. The static Mapper on FDT converts this
 * tree to and from XML.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer
{
	// /////////////////////////////////////////////////////////////////////////
	//  Datatypes residing in the namespace x-schema:FDTDataTypesSchema.xml
	// /////////////////////////////////////////////////////////////////////////

	public class AssemblyMember : FdtElementBase
	{
		public AssemblyMember(){}
		/// <summary>
		/// Selector is not set here, so it keeps its default value, AssemblyMemberReference (the
		/// first enum member), which matches the field stored.
		/// </summary>
		public AssemblyMember(uint memberPosition, uint memberSize, AssemblyMemberReference AssemblyMemberReference)
		{
			this.memberPosition = memberPosition;
			this.memberSize = memberSize;
			this._OneField = AssemblyMemberReference;
		}
		public AssemblyMember(uint memberPosition, uint memberSize, ChannelReference ChannelReference)
		{
			this.memberPosition = memberPosition;
			this.memberSize = memberSize;
			this._OneField = ChannelReference;
			this.Selector = FieldKindSelector.ChannelReference;
		}
		public AssemblyMember(uint memberPosition, uint memberSize, CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.CIPObjectAddress CIPObjectAddress)
		{
			this.memberPosition = memberPosition;
			this.memberSize = memberSize;
			this._OneField = CIPObjectAddress;
			this.Selector = FieldKindSelector.CIPObjectAddress;
		}
		public AssemblyMember(uint memberPosition, uint memberSize, Constant Constant)
		{
			this.memberPosition = memberPosition;
			this.memberSize = memberSize;
			this._OneField = Constant;
			this.Selector = FieldKindSelector.Constant;
		}
		
		[XmlAttribute]
		public uint memberPosition;
		[XmlAttribute]
		public uint memberSize;

		[XmlIgnore]
		private object _OneField;
		/// <summary>
		/// The serializer picks the element name from the runtime type of the value, so a Constant
		/// is written as &lt;Constant&gt; in the cip namespace. On reading, the element name
		/// decides which type is created.
		/// </summary>
		[XmlElement("AssemblyMemberReference", typeof(AssemblyMemberReference))]
		[XmlElement("ChannelReference", typeof(ChannelReference))]
		[XmlElement("CIPObjectAddress", typeof(CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.CIPObjectAddress), Namespace="x-schema:DTMCIPDataTypeSchema.xml")]
		[XmlElement("Constant", typeof(Constant), Namespace="x-schema:DTMCIPDataTypeSchema.xml")]
		public object OneField
		{
			get { return _OneField; }
			// Selector is derived from the simple type name of the value. A type whose name is
			// none of the four enum names makes Enum.Parse throw ArgumentException, and a null
			// value throws on GetType.
			set
				{
					_OneField = value;
					string fieldKind = value.GetType().Name;
					Selector = (FieldKindSelector)Enum.Parse(typeof(FieldKindSelector), fieldKind);
		}
	}
	
		/// <summary>
		/// The member names must equal the class names of the four possible field types, because
		/// the OneField setter parses the type name into this enum.
		/// </summary>
		public enum FieldKindSelector
		{
			AssemblyMemberReference,
			ChannelReference,
			CIPObjectAddress,
			Constant,
		}
		/// <summary>
		/// Selector is not written to XML. On reading, it is filled in when OneField is assigned
		/// through its setter.
		/// </summary>
		[XmlIgnore]
		public FieldKindSelector Selector;
	}

	public class FDTChannel : FdtElementBase
	{
		public FDTChannel(){}
		public FDTChannel(string tag, string id, bool protectedByChannelAssignment, dataType dataType, byte assemblySize, signalType signalType, string frameApplicationTag, string helpMessage, SemanticInformation[] SemanticInformation, ServiceSet ServiceSet, CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.CIPObjectAddress CIPObjectAddress, AssemblyMembers AssemblyMembers)
		{
			this.tag = tag;
			this.id = id;
			this.protectedByChannelAssignment = protectedByChannelAssignment;
			this.dataType = dataType;
			this.assemblySize = assemblySize;
			this.signalType = signalType;
			this.frameApplicationTag = frameApplicationTag;
			this.helpMessage = helpMessage;
			this.SemanticInformation = SemanticInformation;
			this.ServiceSet = ServiceSet;
			this.CIPObjectAddress = CIPObjectAddress;
			// Only the inner array of the wrapper is kept, so a null AssemblyMembers argument
			// throws here.
			this.AssemblyMembers = AssemblyMembers.AssemblyMember;
		}

		[XmlAttribute(Namespace="x-schema:FDTDataTypesSchema.xml")]
		public string tag;
		/// <summary>
		/// The flag is written as "0" or "1". On reading, XmlConvert.ToBoolean also accepts "true"
		/// and "false", and any other text throws FormatException.
		/// </summary>
		[XmlAttribute("protectedByChannelAssignment")]
		public string protectedByChannelAssignmentSerialize
		{
			get
			{
				if(!protectedByChannelAssignment){
					return "0";
				}
				return "1";
			}
			set{
				protectedByChannelAssignment = XmlConvert.ToBoolean(value);
			}
		}
		[XmlIgnore]
		public bool protectedByChannelAssignment;
		[XmlAttribute(Namespace="x-schema:FDTDataTypesSchema.xml")]
		public string id;
		[XmlAttribute(Namespace="x-schema:FDTDataTypesSchema.xml")]
		public dataType dataType;
		[XmlAttribute]
		public byte assemblySize;
		[XmlAttribute(Namespace="x-schema:FDTDataTypesSchema.xml")]
		public signalType signalType;
		/// <summary>
		/// With DefaultValue(""), the serializer omits the attribute when the value equals the
		/// empty string.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		public string frameApplicationTag;
		[XmlAttribute]
		[DefaultValue("")]
		public string helpMessage;
		[XmlElement(Namespace="x-schema:FDTDataTypesSchema.xml")]
		public SemanticInformation[] SemanticInformation;

		[XmlElement]
		public ServiceSet ServiceSet;

		/// <summary>
		/// Initialized at declaration, so every channel starts with an address object.
		/// </summary>
		[XmlElement(Namespace="x-schema:DTMCIPDataTypeSchema.xml")]
		public CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.CIPObjectAddress CIPObjectAddress = new CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.CIPObjectAddress();
		/// <summary>
		/// Written as an &lt;AssemblyMembers&gt; wrapper element containing one element per member.
		/// </summary>
		[XmlArray]
		public AssemblyMember[] AssemblyMembers;
		
	}

	public class FDTChannelType : FdtElementBase
	{
		/// <summary>
		/// Follows the serializer's "Specified" convention: while false, gatewayBusCategory is not
		/// written. The property setter sets this flag, so any assignment, even Guid.Empty, makes
		/// the attribute appear.
		/// </summary>
		[XmlIgnore]
		public bool gatewayBusCategorySpecified = false;
		/// <summary>
		/// Holds the real value that statusChannelSerialize maps to and from "0"/"1".
		/// </summary>
		[XmlIgnore]
		public bool statusChannel = false;

		public FDTChannelType() { }

		public FDTChannelType(VersionInformation versionInformation)
		{
			VersionInformation = versionInformation;
		}

		/// <summary>
		/// ComponentID of GatewayBus in case of Gateway.
		/// </summary>
		private Guid _gatewayBusCategory = Guid.Empty;
		/// <summary>
		/// ComponentID of GatewayBus in case of Gateway.
		/// </summary>
		[XmlAttribute]
		public Guid gatewayBusCategory
		{
			get
			{
				return _gatewayBusCategory;
			}
			set
			{
				_gatewayBusCategory = value;
				gatewayBusCategorySpecified = true;
			}
		}
		/// <summary>
		/// A false flag renders as "0", which equals the declared default, so it is omitted on
		/// write. An absent attribute on read leaves the flag false.
		/// </summary>
		[XmlAttribute("statusChannel")]
		[DefaultValue("0")]
		public string statusChannelSerialize
		{
			get
			{
				if(!statusChannel){
					return "0";
				}
				return "1";
			}
			set{
				statusChannel = XmlConvert.ToBoolean(value);
			}
		}
		[XmlElement(Namespace="x-schema:FDTDataTypesSchema.xml")]
		public VersionInformation VersionInformation = new VersionInformation();
	}

	public class FDT : FdtElementBase
	{
		/// <summary>
		/// A single Mapper is shared by all FDT instances and is created with validation off,
		/// because its parameterless constructor passes false.
		/// </summary>
		[XmlIgnore]
		public static ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer.Mapper Mapper = new Mapper();
		
		public FDT(){}
		public FDT(FDTChannelType fdtChannelType, FDTChannel fdtChannel)
		{
			this.FDTChannelType = fdtChannelType;
			this.FDTChannel = fdtChannel;
		}

		/// <summary>
		/// Both parts are created up front, so a parameterless FDT serializes a complete skeleton.
		/// </summary>
		[XmlElement]
		public FDTChannelType FDTChannelType = new FDTChannelType();
		[XmlElement]
		public FDTChannel FDTChannel = new FDTChannel();
	}
	// /////////////////////////////////////////////////////////////////////////

	// /////////////////////////////////////////////////////////////////////////
	//  Datatypes residing in the namespace x-schema:FDTDataTypesSchema.xml
	// /////////////////////////////////////////////////////////////////////////
	
	public class SemanticInformation : FdtElementBase
	{
		public SemanticInformation() { }

		public SemanticInformation(string applicationDomain, string semanticId)
		{
			this.applicationDomain = applicationDomain;
			this.semanticId = semanticId;
		}

		[XmlAttribute]
		public string applicationDomain;
		[XmlAttribute]
		public string semanticId;
		/// <summary>
		/// No constructor parameter covers address, so it must be assigned directly.
		/// </summary>
		[XmlAttribute]
		public string address;

	}
	// /////////////////////////////////////////////////////////////////////////

	// /////////////////////////////////////////////////////////////////////////
	//  Datatypes residing in the namespace x-schema:FDTCIPChannelParameterSchema.xml
	// /////////////////////////////////////////////////////////////////////////
	public class Service : FdtElementBase
	{
		public Service() { }
		public Service(byte serviceCode)
		{
			this.serviceCode = serviceCode;
		}

		[XmlAttribute]
		public byte serviceCode;
		[XmlAttribute]
		[DefaultValue("")]
		public string serviceName;
	}
	
	public class ServiceSet : FdtElementBase
	{
		/// <summary>
		/// A new ServiceSet holds exactly one default Service, whose serviceCode is 0.
		/// </summary>
		public ServiceSet() {
			this.Service = new Service[] {new Service()};
		}
		public ServiceSet(Service[] Service)
		{
			this.Service = Service;
		}

		[XmlElement(Namespace="x-schema:DTMCIPDataTypeSchema.xml")]
		public Service[] Service;
	}
	
	public class AssemblyMemberReference : FdtElementBase
	{
		public AssemblyMemberReference() { }
		public AssemblyMemberReference(string idref)
		{
			this.idref = idref;
		}

		[XmlAttribute(Namespace="x-schema:FDTDataTypesSchema.xml")]
		public string idref;
		[XmlAttribute(Namespace="x-schema:DTMCIPDataTypeSchema.xml")]
		[DefaultValue(0)]
		public uint bitOffset;
	}
	
	public class Constant : FdtElementBase
	{
		public Constant() { }
		public Constant(uint constValue)
		{
			this.constValue = constValue;
		}

		[XmlAttribute]
		public uint constValue;
	}
	
	public class AssemblyMembers : FdtElementBase
	{
		public AssemblyMembers() { }
		public AssemblyMembers(AssemblyMember[] AssemblyMember)
		{
			this.AssemblyMember = AssemblyMember;
		}

		[XmlArrayItem]
		public AssemblyMember[] AssemblyMember;
	}
	// /////////////////////////////////////////////////////////////////////////

}
