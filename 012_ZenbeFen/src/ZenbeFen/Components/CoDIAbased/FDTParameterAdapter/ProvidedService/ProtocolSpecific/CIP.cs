/*
 * Turns an EDS file reader's device description into the CIP-specific FDT bus and channel XML, and
 * reads a node address back from bus XML. The constructor stores the reader and creates a bus
 * dataset container. The bus get sequence builds a UserDefinedBus fragment from the device
 * identity, node ID, connections and parameter definitions, then places it in a template. The bus
 * set sequence parses incoming XML and stores its CIPNodeID as the container's CIPPath, which
 * GetCIPNodeID later reads and requires to be non-null. Each sequence entry point hands a lambda
 * to ProtocolSequence.Run, which invokes the matching private _Impl method.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
	using System;
	using System.IO;
	using System.Utilities;
	using System.Xml.Serialization;
	using System.Xml;
	using System.Reflection;

	using CoDIA.Frameworks.BasicDataObjects;
	using CoDIA.Infrastructure.DesignByContract;
	using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
	using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules.DtmBaseModule;
	using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules.ServiceHandlers.FdtDataAccess.FdtIoSupervisorService;
	using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
	using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.EDSFile;
	using CoDIA.Infrastructure.DataRecordTypes;
	using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
	using CoDIA.Infrastructure.Exceptions;
	using CoDIA.Services.Extension.Fdt.Topology;
	using CoDIA.Infrastructure.Logging;
	using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.EDSFile;
	using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
	using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer;
	using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Utils;
	using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer;
	using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer;
	
	using CoDIA.Infrastructure.AsynchronousExecution;

	/// <summary>
	/// The bus get and set entry points and GetDatasetContainer are explicit interface
	/// implementations, so callers reach them only through IProtocolSpecifics. The channel
	/// sequences and the fragment builders are public members of the class.
	/// </summary>
	public class CIP : IProtocolSpecifics
	{
		/// <summary>
		/// Bus dataset attributes shared by the builders. GetCIPDeviceIdentity reads SerialNumber
		/// from it, the bus set sequence writes CIPPath and GetCIPNodeID reads it back.
		/// GetDatasetContainer hands out this same instance.
		/// </summary>
		private readonly BusSpecificData		_datasetContainer;
		
		
		/// <summary>
		/// The source of identity values, parameters, connections and assemblies. It is assigned
		/// once in the constructor and never replaced.
		/// </summary>
		private readonly EDSFileReader	_EDSFile;
		
		
		///
		/// <summary>Constructor of the class.</summary>
		///
		internal CIP(EDSFileReader EDSfile)
		{
			// Every fragment builder dereferences the reader, so a null reader is rejected here
			// rather than at the first request.
			DbC.RequireParameterNotNull(EDSfile);
			
			_datasetContainer = new BusSpecificData();

			// Full initialization of stock dataset attributes.
			_datasetContainer.InitializeFull("BusParameters");
			
			_EDSFile = EDSfile;
		}
		
		
		void IProtocolSpecifics.Sequence_GetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main)
		{
			// The lambda captures main and receives the context that ProtocolSequence.Run passes
			// in, so the body runs under the sequence machinery.
			ProtocolSequence.Run(context, c => Sequence_GetBusInformationXMLDocument_Impl(c, main));
		}
		
		/// <summary>
		/// Declares the cip, cippar and fdt prefixes on the outer element so that the prefixed
		/// names of every child fragment resolve once serialized. The CIPNode children are added in
		/// a fixed order: identity, node ID, possible connections, current connections, then
		/// assembly member definitions.
		/// </summary>
		[SynchronousExecutionAllowed]
		private void Sequence_GetBusInformationXMLDocument_Impl(SequenceContext context, FDTParameterAdapter main)
		{
			string retVal = null;
			XmlFragment busInfoDoc = null;
			XmlFragment contentDoc = null;
			string bus = null;
			string tmp = null;
			
			busInfoDoc = new XmlFragment("UserDefinedBus");
			busInfoDoc.Attributes.Add("xmlns:cip", "x-schema:DTMCIPDataTypeSchema.xml");
			busInfoDoc.Attributes.Add("xmlns:cippar", "x-schema:FDTCIPDTMParameterSchema.xml");
			busInfoDoc.Attributes.Add("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

			contentDoc = new XmlFragment("cippar:CIPNode");
			
			// Runs the bus initialization step in a child context and yields before any fragment
			// reads the EDS or the dataset container.
			Sequence_InitializeBusInformation(context.NewChild());
			context.Yield();
			
			contentDoc.AddElement(GetCIPDeviceIdentity());
			// This fails through DbC when no CIPPath has been stored, so the bus get sequence
			// depends on a prior successful bus set or on another source of the path.
			contentDoc.AddElement(GetCIPNodeID());
			
			contentDoc.AddElement(GetPossibleConnections());
			contentDoc.AddElement(GetCurrentConnections());
			
			contentDoc.AddElement(GetAssemblies());
			
			busInfoDoc.AddElement(contentDoc);
			
			// The finished fragment is flattened to a string, because the template parameters
			// carry the bus content as text.
			bus = busInfoDoc.ToString();
			
			// The builder is given this assembly and a resource-name prefix, then asked for the
			// Bus.xml.host template filled with the bus string.
			XMLDocumentBuilder xmlBuilder = new XMLDocumentBuilder(Assembly.GetExecutingAssembly(), "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Template.");
			XmlDocument doc = xmlBuilder.GetDocument("Bus.xml.host", new FDTBusParameters(bus));
			
			tmp = doc.ToString();
			
			retVal = tmp;
			
			// The text result is reported with Success status. Failures above come from DbC checks
			// or the builder, not from this status.
			context.SetSequenceResult(CoDIAException.Success, retVal);
		}
		
		/// <summary>
		/// The vendor, type, product code, revisions and name come straight from the EDS
		/// DeviceIdentification section. The serial number is the only attribute taken from the
		/// dataset container.
		/// </summary>
		public XmlFragment GetCIPDeviceIdentity()
		{
			XmlFragment retVal = new XmlFragment("cip:CIPDeviceIdentity");
			
			retVal.Attributes.Add("vendorID",	_EDSFile.GetValue(EDSFileReader.Category.DeviceIdentification, "VendCode"));
			retVal.Attributes.Add("deviceType",	_EDSFile.GetValue(EDSFileReader.Category.DeviceIdentification, "ProdType"));
			retVal.Attributes.Add("productCode",	_EDSFile.GetValue(EDSFileReader.Category.DeviceIdentification, "ProdCode"));
			retVal.Attributes.Add("majorRevision",	_EDSFile.GetValue(EDSFileReader.Category.DeviceIdentification, "MajRev"));
			retVal.Attributes.Add("minorRevision",	_EDSFile.GetValue(EDSFileReader.Category.DeviceIdentification, "MinRev"));
			retVal.Attributes.Add("serialNumber",	_datasetContainer.SerialNumber.Value);
			retVal.Attributes.Add("productName",	_EDSFile.GetValue(EDSFileReader.Category.DeviceIdentification, "ProdName"));
			
			return retVal;
		}
		
		/// <summary>
		/// An extended identifier takes precedence when both forms are present. If neither form is
		/// present, or the CIPNodeID itself is null, the method reports a DbC failure.
		/// </summary>
		public XmlFragment GetCIPNodeID()
		{
			XmlFragment retVal = new XmlFragment("cip:CIPNodeID");
			
			CIPPath path = _datasetContainer.CIPPath.Value;
			DbC.RequireParameterNotNull(this, path);
			if (path.CIPNodeID != null)
			{
				XmlFragment xmlContent;
				if (path.CIPNodeID.ExtendedIdentifier != null)
				{
					xmlContent = new XmlFragment("cip:ExtendedIdentifier");
					xmlContent.Attributes.Add("extendedIdentifier",	path.CIPNodeID.ExtendedIdentifier.extendedIdentifier);
				}
				else if (path.CIPNodeID.ShortIdentifier != null)
				{
					xmlContent = new XmlFragment("cip:ShortIdentifier");
					xmlContent.Attributes.Add("shortIdentifier",	path.CIPNodeID.ShortIdentifier.shortIdentifier);
				}
				else
				{
					xmlContent = null;
					DbC.Fail(this, "ShortIdentifier or ExtendedIdentifier is required!");
				}
				
				retVal.AddElement(xmlContent);
			}
			else
			{
				DbC.Fail(this, "CIPNodeID is NULL!");
			}
			
			return retVal;
		}
		
		
		
		/// <summary>
		/// Returns the PossibleConnections element with no attributes or children, so the bus
		/// document always contains this node.
		/// </summary>
		public XmlFragment GetPossibleConnections()
		{
			XmlFragment retVal = new XmlFragment("cippar:PossibleConnections");
			
			return retVal;
		}
		
		
		
		
		
		/// <summary>
		/// Emits one AssemblyMemberDefinition per entry of the EDS Param array, in array order.
		/// Each definition carries tag, id, descriptor and data type, plus optional enumeration,
		/// scaling, object address and unit children depending on the parameter.
		/// </summary>
		public XmlFragment GetAssemblies()
		{
			XmlFragment retVal = new XmlFragment("cippar:AssemblyMemberDefinitions");
			
			for(int i = 0; i < _EDSFile.Param.Length; i++)
			{
				EDSParam p = _EDSFile.Param[i];
				
				XmlFragment param = new XmlFragment("cippar:AssemblyMemberDefinition");

				param.Attributes.Add("fdt:tag", p.ParameterName);
				param.Attributes.Add("fdt:id", p.Name);
				param.Attributes.Add("fdt:descriptor", p.Descriptor);
				// This is the only call to the type mapper, and it always passes false for the
				// bit-enumeration flag. As a result "bitEnumerator" is never produced from here.
				param.Attributes.Add("cip:dataType", CIPDataType2FDTDataType(p.DataType, p.hasEnumeration, false));
				if (p.hasEnumeration)
				{
					XmlFragment EnumeratorEntries = new XmlFragment("fdt:EnumeratorEntries");
					foreach (EDSParam.Enum e in p.EnumerationList)
					{
						XmlFragment EnumeratorEntry = new XmlFragment("fdt:EnumeratorEntry");
						// Enumeration indexes are written as the unsigned bit pattern of the
						// parameter's width. For example, INT8 "-1" becomes "255", so the indexes
						// match the converted default value below.
						EnumeratorEntry.Attributes.Add("index", SignedToUnsigned(e.Value, p.DataType));
						EnumeratorEntry.Attributes.Add("name",	e.Text);
						EnumeratorEntries.AddElement(EnumeratorEntry);
					}
					param.AddElement(EnumeratorEntries);
				}
				// Only enumerated parameters get the unsigned conversion, so their default lines
				// up with an enumerator index. Non-enumerated defaults keep their signed text.
				param.Attributes.Add("cippar:defaultValue", !p.hasEnumeration ? p.DefaultValue : SignedToUnsigned(p.DefaultValue, p.DataType));
				// A zero divider is taken to mean no scaling, so the whole Scaling element is
				// omitted rather than written with a zero divisor.
				if (p.ScalingDivider != 0)
				{
					XmlFragment scaling = new XmlFragment("cippar:Scaling");
					scaling.Attributes.Add("cippar:offset",		p.ScalingOffset);
					scaling.Attributes.Add("cippar:base",		p.ScalingBase);
					scaling.Attributes.Add("cippar:multiplier",	p.ScalingMultiplier);
					scaling.Attributes.Add("cippar:div",		p.ScalingDivider);
					param.AddElement(scaling.ToString());			
				}
				// The link path only gates this block. The class, instance and attribute ids are
				// read from the parsed EPath members, not from the LinkPath text.
				if ((p.LinkPath != null) && (p.LinkPath != string.Empty))
				{
					XmlFragment CIPObjectAddress = new XmlFragment("cip:CIPObjectAddress");
					XmlFragment CIPObjectID = new XmlFragment("cip:CIPObjectId");
					bool validEPath = false;
					for(int j = 0; j < p.EPath.Members.Length; j++)
					{
						// Only logical segments of class, instance or attribute type contribute,
						// and every other segment is skipped. Each contributes the first byte of
						// its value, whatever its logical format.
						LogicalSegment ls = p.EPath.Members[j] as LogicalSegment;
						if(ls != null)
						{
							if (ls.LogicalSegmentType == LogicalSegment.eLogicalSegmentType.eClassId)
							{
								CIPObjectID.Attributes.Add("classId", ls.Value[0]);
								validEPath = true;
							}
							if (ls.LogicalSegmentType == LogicalSegment.eLogicalSegmentType.eInstanceId)
							{
								CIPObjectID.Attributes.Add("instanceId", ls.Value[0]);
								validEPath = true;
							}
							if (ls.LogicalSegmentType == LogicalSegment.eLogicalSegmentType.eAttributeId)
							{
								CIPObjectID.Attributes.Add("attributeId", ls.Value[0]);
								validEPath = true;
							}
						}
					}
					// The address element is added only when at least one id was found. A link
					// path made only of other segment kinds produces no CIPObjectAddress.
					if(validEPath)
					{
						CIPObjectAddress.AddElement(CIPObjectID);
						param.AddElement(CIPObjectAddress);					
					}
				}
				// A unit string is expressed as a one-entry enumerator variable with index 0 whose
				// name is the unit text.
				if ((p.UnitsString != null) && (p.UnitsString != string.Empty))
				{
					XmlFragment Unit = new XmlFragment("fdt:Unit");
					XmlFragment EnumeratorVariable = new XmlFragment("fdt:EnumeratorVariable");
					XmlFragment Variable = new XmlFragment("fdt:Variable");
					XmlFragment EnumeratorEntry = new XmlFragment("fdt:EnumeratorEntry");
					EnumeratorEntry.Attributes.Add("index",	0);
					EnumeratorEntry.Attributes.Add("name",	p.UnitsString);
					Variable.AddElement(EnumeratorEntry);
					EnumeratorVariable.AddElement(Variable);
					Unit.AddElement(EnumeratorVariable);
					param.AddElement(Unit);
				}
		
				retVal.AddElement(param.ToString());
			}

			return retVal;
		}
		
		
		/// <summary>
		/// Emits one CIPConnection per connection in the EDS connection manager. Spaces are
		/// stripped from the EPath, so "20 04 24 01" is written as "20042401".
		/// </summary>
		public XmlFragment GetCurrentConnections()
		{
			XmlFragment retVal = new XmlFragment("cippar:CurrentConnections");
			
			foreach(Connection conn in _EDSFile.ConnectionManager.Connection)
			{
				XmlFragment connection = new XmlFragment("cippar:CIPConnection");
				
				connection.Attributes.Add("connectionNameString",	conn.Name);
				connection.Attributes.Add("helpString",				conn.NameHelp);
				connection.Attributes.Add("cip:ePath",				conn.EPath.Replace(" ", ""));
				// The Config1 block appears when either its size or its format is non-empty, and
				// each of the two children is added only if its own field is non-empty.
				if ((conn.Config1_Size != string.Empty) || (conn.Config1_Format != string.Empty))
				{
					XmlFragment config1 = new XmlFragment("cippar:Config1");
					XmlFragment config = new XmlFragment("cippar:Config");
					if (conn.Config1_Size != string.Empty)
					{
						XmlFragment size = new XmlFragment("cippar:Size");
						XmlFragment cons = new XmlFragment("cip:Constant");
						cons.Attributes.Add("constValue", conn.Config1_Size);
						size.AddElement(cons);
						config.AddElement(size);
					}
					if (conn.Config1_Format != string.Empty)
					{
						XmlFragment format = new XmlFragment("cippar:Format");
						// A format naming an assembly becomes a ChannelReference with an
						// unprefixed idref. Any other format is treated as a parameter reference
						// with an fdt:idref attribute. The same rule is repeated below for
						// Config2, O2T and T2O.
						if(EDSFileReader.IsAssemblyReference(conn.Config1_Format))
						{
							XmlFragment cref = new XmlFragment("fdt:ChannelReference");
							cref.Attributes.Add("idref", conn.Config1_Format);
							format.AddElement(cref);						
						}
						else
						{
							XmlFragment pref = new XmlFragment("cip:ParameterReference");
							pref.Attributes.Add("fdt:idref", conn.Config1_Format);
							format.AddElement(pref);
						}
						config.AddElement(format);
					}
					config1.AddElement(config);
					connection.AddElement(config1);
				}
				// Same structure as Config1, built from the Config2 fields.
				if ((conn.Config2_Size != string.Empty) || (conn.Config2_Format != string.Empty))
				{
					XmlFragment config2 = new XmlFragment("cippar:Config2");
					XmlFragment config = new XmlFragment("cippar:Config");
					if (conn.Config2_Size != string.Empty)
					{
						XmlFragment size = new XmlFragment("cippar:Size");
						XmlFragment cons = new XmlFragment("cip:Constant");
						cons.Attributes.Add("constValue", conn.Config2_Size);
						size.AddElement(cons);
						config.AddElement(size);
					}
					if (conn.Config2_Format != string.Empty)
					{
						XmlFragment format = new XmlFragment("cippar:Format");
						if(EDSFileReader.IsAssemblyReference(conn.Config2_Format))
						{
							XmlFragment cref = new XmlFragment("fdt:ChannelReference");
							cref.Attributes.Add("idref", conn.Config2_Format);
							format.AddElement(cref);						
						}
						else
						{
							XmlFragment pref = new XmlFragment("cip:ParameterReference");
							pref.Attributes.Add("fdt:idref", conn.Config2_Format);
							format.AddElement(pref);
						}
						config.AddElement(format);
					}
					config2.AddElement(config);
					connection.AddElement(config2);
				}

				// Copies the class and trigger flags directly. Exactly one transport-type child is
				// then chosen, by priority: ListenOnly, then InputOnly, then RedundantOwner, then
				// ExclusiveOwner. A connection with none of the four set reports a DbC failure
				// naming the connection.
				XmlFragment tranport = new XmlFragment("cippar:TriggerAndTransport");
				tranport.Attributes.Add("class0",	conn.TriggerAndTransportMask.Class0);
				tranport.Attributes.Add("class1",	conn.TriggerAndTransportMask.Class1);
				tranport.Attributes.Add("class2",	conn.TriggerAndTransportMask.Class2);
				tranport.Attributes.Add("class3",	conn.TriggerAndTransportMask.Class3);
				tranport.Attributes.Add("class4",	conn.TriggerAndTransportMask.Class4);
				tranport.Attributes.Add("class5",	conn.TriggerAndTransportMask.Class5);
				tranport.Attributes.Add("class6",	conn.TriggerAndTransportMask.Class6);
				tranport.Attributes.Add("triggerCyclic",			conn.TriggerAndTransportMask.TriggerCyclic);
				tranport.Attributes.Add("triggerChangeOfState",		conn.TriggerAndTransportMask.TriggerChangeOfState);
				tranport.Attributes.Add("triggerApplication",		conn.TriggerAndTransportMask.TriggerApplication);
				tranport.Attributes.Add("server",					conn.TriggerAndTransportMask.Server);
				if (conn.TriggerAndTransportMask.ListenOnly)
				{
					XmlFragment transportClass = new XmlFragment("cippar:TransportTypeListenOnly");
					transportClass.Attributes.Add("transportTypeListenOnly", 1);
					tranport.AddElement(transportClass);
				}
				else if (conn.TriggerAndTransportMask.InputOnly)
				{
					XmlFragment transportClass = new XmlFragment("cippar:TransportTypeInputOnly");
					transportClass.Attributes.Add("transportTypeInputOnly", 1);
					tranport.AddElement(transportClass);
				}
				else if (conn.TriggerAndTransportMask.RedundantOwner)
				{
					XmlFragment transportClass = new XmlFragment("cippar:TransportTypeRedundantOwner");
					transportClass.Attributes.Add("transportTypeRedundantOwner", 1);
					tranport.AddElement(transportClass);
				}
				else if (conn.TriggerAndTransportMask.ExclusiveOwner)
				{
					XmlFragment transportClass = new XmlFragment("cippar:TransportTypeExclusiveOwner");
					transportClass.Attributes.Add("transportTypeExclusiveOwner", 1);
					tranport.AddElement(transportClass);
				}
				else
				{
					DbC.Fail(this, "EDS doesn't define the transport type (listen/input/exclusive/redundant) for connection " + conn.Name);
				}
				connection.AddElement(tranport);

				// The rpi attribute is written only when the EDS gives one. The connection-type
				// and priority flags are always written.
				XmlFragment O2TParams = new XmlFragment("cippar:Originator2TargetParameters");
				if(conn.O2T_RPI != string.Empty)
				{
					O2TParams.Attributes.Add("rpi",	conn.O2T_RPI);
				}

				XmlFragment O2TconnParams = new XmlFragment("cippar:ConnectionParameters");
				O2TconnParams.Attributes.Add("fixedSizeSupported",		conn.ConnectionTypePrioMask.O2T_FixedSizeSupported);
				O2TconnParams.Attributes.Add("variableSizeSupported",	conn.ConnectionTypePrioMask.O2T_VariableSizeSupported);
				O2TconnParams.Attributes.Add("realTimeTransferFormat",	conn.ConnectionTypePrioMask.O2T_RealTimeTransferFormat);
				O2TconnParams.Attributes.Add("connectionTypeNULL",		conn.ConnectionTypePrioMask.O2T_ConnectionTypeNULL);
				O2TconnParams.Attributes.Add("connectionTypeMulticast",		conn.ConnectionTypePrioMask.O2T_ConnectionTypeMulticast);
				O2TconnParams.Attributes.Add("connectionTypePoint2Point",	conn.ConnectionTypePrioMask.O2T_ConnectionTypePoint2Point);
				O2TconnParams.Attributes.Add("priorityLow",					conn.ConnectionTypePrioMask.O2T_PriorityLow);
				O2TconnParams.Attributes.Add("priorityHigh",				conn.ConnectionTypePrioMask.O2T_PriorityHigh);
				O2TconnParams.Attributes.Add("priorityScheduled",			conn.ConnectionTypePrioMask.O2T_PriorityScheduled);

				O2TParams.AddElement(O2TconnParams);
				string O2TSize = null;
				if(conn.O2T_Size != string.Empty)
				{
					O2TSize = conn.O2T_Size;
				}
				if(O2TSize != null)
				{
					// A size beginning with "Param", such as "Param3", is treated as a reference
					// to an EDS parameter. Any other text, such as "8", becomes a constant size.
					if(O2TSize.StartsWith("Param"))
					{
						XmlFragment pref = new XmlFragment("cip:ParameterReference");
						pref.Attributes.Add("fdt:idref", O2TSize);
						O2TParams.AddElement(pref);					
					}
					else
					{
						XmlFragment size = new XmlFragment("cippar:Size");
						XmlFragment cons = new XmlFragment("cip:Constant");
						cons.Attributes.Add("constValue", O2TSize);
						size.AddElement(cons);
						O2TParams.AddElement(size);
					}
				}
				if(conn.O2T_Format != string.Empty)
				{
					XmlFragment format = new XmlFragment("cippar:Format");
					if(EDSFileReader.IsAssemblyReference(conn.O2T_Format))
					{
						XmlFragment cref = new XmlFragment("fdt:ChannelReference");
						cref.Attributes.Add("idref", conn.O2T_Format);
						format.AddElement(cref);						
					}
					else
					{
						XmlFragment pref = new XmlFragment("cip:ParameterReference");
						pref.Attributes.Add("fdt:idref", conn.O2T_Format);
						format.AddElement(pref);
					}
					O2TParams.AddElement(format);
				}
				// Missing both size and format is only logged, and the parameters element is still
				// added without them.
				if(O2TSize == null && conn.O2T_Format == string.Empty)
				{
					Log.Error(this, "Config1: No size and no format defined for conection " + conn.Name);
				}
				connection.AddElement(O2TParams);

				// Mirrors the O2T block using the T2O fields of the connection and of its type and
				// priority mask.
				XmlFragment T2OParams = new XmlFragment("cippar:Target2OriginatorParameters");
				if(conn.T2O_RPI != string.Empty)
				{
					T2OParams.Attributes.Add("rpi",	conn.T2O_RPI);
				}

				XmlFragment T2OconnParams = new XmlFragment("cippar:ConnectionParameters");
				T2OconnParams.Attributes.Add("fixedSizeSupported",		conn.ConnectionTypePrioMask.T2O_FixedSizeSupported);
				T2OconnParams.Attributes.Add("variableSizeSupported",	conn.ConnectionTypePrioMask.T2O_VariableSizeSupported);
				T2OconnParams.Attributes.Add("realTimeTransferFormat",	conn.ConnectionTypePrioMask.T2O_RealTimeTransferFormat);
				T2OconnParams.Attributes.Add("connectionTypeNULL",		conn.ConnectionTypePrioMask.T2O_ConnectionTypeNULL);
				T2OconnParams.Attributes.Add("connectionTypeMulticast",		conn.ConnectionTypePrioMask.T2O_ConnectionTypeMulticast);
				T2OconnParams.Attributes.Add("connectionTypePoint2Point",	conn.ConnectionTypePrioMask.T2O_ConnectionTypePoint2Point);
				T2OconnParams.Attributes.Add("priorityLow",					conn.ConnectionTypePrioMask.T2O_PriorityLow);
				T2OconnParams.Attributes.Add("priorityHigh",				conn.ConnectionTypePrioMask.T2O_PriorityHigh);
				T2OconnParams.Attributes.Add("priorityScheduled",			conn.ConnectionTypePrioMask.T2O_PriorityScheduled);

				T2OParams.AddElement(T2OconnParams);
				string T2OSize = null;
				if(conn.T2O_Size != string.Empty)
				{
					T2OSize = conn.T2O_Size;
				}
				if(T2OSize != null)
				{
					if(T2OSize.StartsWith("Param"))
					{
						XmlFragment pref = new XmlFragment("cip:ParameterReference");
						pref.Attributes.Add("fdt:idref", T2OSize);
						T2OParams.AddElement(pref);					
					}
					else
					{
						XmlFragment size = new XmlFragment("cippar:Size");
						XmlFragment cons = new XmlFragment("cip:Constant");
						cons.Attributes.Add("constValue", T2OSize);
						size.AddElement(cons);
						T2OParams.AddElement(size);
					}
				}
				if(conn.T2O_Format != string.Empty)
				{
					XmlFragment format = new XmlFragment("cippar:Format");
					if(EDSFileReader.IsAssemblyReference(conn.T2O_Format))
					{
						XmlFragment cref = new XmlFragment("fdt:ChannelReference");
						cref.Attributes.Add("idref", conn.T2O_Format);
						format.AddElement(cref);						
					}
					else
					{
						XmlFragment pref = new XmlFragment("cip:ParameterReference");
						pref.Attributes.Add("fdt:idref", conn.T2O_Format);
						format.AddElement(pref);
					}
					T2OParams.AddElement(format);
				}
				if(T2OSize == null && conn.T2O_Format == string.Empty)
				{
					Log.Error(this, "Config2: No size and no format defined for conection " + conn.Name);
				}
				connection.AddElement(T2OParams);

				retVal.AddElement(connection);
			}
			return retVal;
		}
		
		/// <summary>
		/// The lambda captures main and the incoming XML string for the implementation.
		/// </summary>
		void IProtocolSpecifics.Sequence_SetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main, string xmlStr)
		{
			ProtocolSequence.Run(context, c => Sequence_SetBusInformationXMLDocument_Impl(c, main, xmlStr));
		}
		
		/// <summary>
		/// Setting XmlResolver to null stops LoadXml from resolving external references. LoadXml
		/// throws XmlException on malformed text before anything is stored.
		/// </summary>
		[SynchronousExecutionAllowed]
		private void Sequence_SetBusInformationXMLDocument_Impl(SequenceContext context, FDTParameterAdapter main, string xmlStr)
		{
			Log.Debug(this, "SetBusInformationXMLDocument: " + xmlStr);
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(xmlStr);
			// The absolute XPath has no namespace manager, so BusInformation and UserDefinedBus
			// must be unprefixed. The CIPNode and CIPNodeID children below are matched by
			// LocalName, so their prefixes do not matter.
			string path = "/BusInformation/UserDefinedBus";
			XmlNode xBusDoc = doc.SelectSingleNode(path);
			if(xBusDoc != null)
			{
				XmlNode CIPNodeID = null;
				// Every CIPNode child is scanned. The first CIPNodeID found is kept, and any later
				// ones are logged and ignored.
				foreach(XmlNode node in xBusDoc.ChildNodes)
				{
					if(node.LocalName == "CIPNode")
					{
						foreach(XmlNode n in node.ChildNodes)
						{
							if(n.LocalName == "CIPNodeID")
							{
								if(CIPNodeID == null)
								{
									CIPNodeID = n;
								}
								else
								{
									Log.Error(this, "Several CIPNodeID found in " + xmlStr);
								}
							}
						}
					}
				}
				if(CIPNodeID != null)
				{
					// The element's outer XML is deserialized through a namespace-ignorant reader,
					// so a cip-prefixed CIPNodeID still maps onto the CIPNodeID type.
					XmlSerializer serializer = new XmlSerializer(typeof(CIPNodeID), "");
					string CIPNodeIDStr = CIPNodeID.OuterXml;
					object obj = Deserialize(serializer, CIPNodeIDStr);
					CIPNodeID cInst;
					cInst = obj as CIPNodeID;
					// Replacing CIPPath here is the only write of the node address in this class,
					// and it is what GetCIPNodeID emits on the next bus get.
					_datasetContainer.CIPPath.Value = new CIPPath(cInst);
				}
				else
				{
					Log.Error(this, "Cannot set CIPNodeID: " + xmlStr);
				}
			}
			else
			{
				Log.Error(this, "Cannot get the /BusInformation/UserDefinedBus from " + xmlStr);
			}
		}
		
		/// <summary>
		/// The result holds the EDS assembly keys as a single element, an object array wrapping the
		/// string array, rather than one element per key.
		/// </summary>
		public void Sequence_GetProcessChannelIdentifiers(SequenceContext context, FDTParameterAdapter main)
		{
			ProtocolSequence.Run(context, c => Sequence_GetProcessChannelIdentifiers_Impl(c, main));
		}
		
		[SynchronousExecutionAllowed]
		private void Sequence_GetProcessChannelIdentifiers_Impl(SequenceContext context, FDTParameterAdapter main)
		{
			string[] keys = _EDSFile.GetKeys(EDSFileReader.Category.Assemblies);

			context.SetSequenceResult(CoDIAException.Success, new object[] { keys });
		}
		
		/// <summary>
		/// The lambda captures main, the channel and the request parameter for the implementation.
		/// </summary>
		public void Sequence_GetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
		{
			ProtocolSequence.Run(context, c => Sequence_GetChannelParameterRequest_Impl(c, main, dtmChannel, parameter));
		}
		
		/// <summary>
		/// The channel identifier is used as the EDS assembly key. A null channel or an unknown key
		/// yields an InvalidParameterException status with an empty response string.
		/// </summary>
		[SynchronousExecutionAllowed]
		private void Sequence_GetChannelParameterRequest_Impl(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
		{
			CoDIAException status = CoDIAException.Success;
			string response = string.Empty;
			string assemblyId;			
			if(dtmChannel != null)
			{
				assemblyId = dtmChannel.Identifier;
				EDSAssembly ass = _EDSFile.GetAssembly(assemblyId);
				if(ass != null)
				{
					ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer.AssemblyMember[] ams = null;
					if(ass.Members != null)
					{
						ams = new ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer.AssemblyMember[ass.Members.Length];
						// Members are laid out back to back: each offset is the sum of the sizes
						// before it. For example, sizes 16, 8 and 32 give offsets 0, 16 and 24. An
						// unknown member type neither advances the offset nor fills its slot.
						uint offset = 0;
						for(int m = 0; m < ass.Members.Length; m++)
						{
							switch(ass.Members[m].ValueType)
							{
								case EDSAssemblyMember.eValueType.eParameterName:
									String paramName = ass.Members[m].Value;
									EDSParam param = _EDSFile.GetParameter(paramName);
									DbC.Require(this, param != null, "Parameter not found in EDS: " + paramName);
									// The reference uses the EDS parameter's Name, the same value
									// written as fdt:id in GetAssemblies, rather than the member's
									// own value text.
									ams[m] = new AssemblyMember(offset, ass.Members[m].Size, new AssemblyMemberReference(param.Name));
									offset += ass.Members[m].Size;
									break;
								case EDSAssemblyMember.eValueType.ePresetValue:
									ams[m] = new AssemblyMember(offset, ass.Members[m].Size, new Constant(ass.Members[m].ValAsUINT));
									offset += ass.Members[m].Size;
									break;
								default:
									DbC.Fail(this, "Unknown type: " + ass.Members[m].ValueType);
									break;
							}
						}
					}

					string id = ass.Key;
					string name = ass.Name;
					bool readRequestAllowed = false;
					// Enum.Parse accepts the numeric string, so the channel's data type is the
					// dataType member whose value is 18.
					int dataType = 18;
					// The cast keeps only the low 8 bits, so an assembly size of 300 would be
					// written as 44.
					byte length = (byte)ass.Size;
                    int signalType;
                    // The match is case-insensitive through ToUpper. "Output Assembly" gives 1,
                    // and "Input Data" gives 0. The value is then parsed into signalType the same
                    // way as the data type.
                    if (ass.Name.ToUpper().IndexOf("OUTPUT") < 0) signalType = 0;
                    else signalType = 1;
					
					// The semantic id is the CLASS/INSTANCE(/ATTRIBUTE) string derived from the
					// assembly's path.
					SemanticInformation[] semanticInformation = new SemanticInformation[1];
					semanticInformation[0] = new SemanticInformation("FDT_CIP", Get_SemanticInformation(ass));
					
					Service[] services = new Service[2];
					services[0] = new Service(14);
					services[1] = new Service(16);
					ServiceSet serviceSet = new ServiceSet(services);

					// The channel's object address is the assembly path encoded as a BinHex
					// string.
					CIPObjectAddress cipObjRef = new CIPObjectAddress(new HexAddress(ass.Path.ValueAsBinHex));
					
					AssemblyMembers assemblyMembers = new AssemblyMembers(ams);

	
					FDTChannel fdtChannel = new FDTChannel(id, name, readRequestAllowed, (ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer.dataType) Enum.Parse(typeof(ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer.dataType), dataType.ToString(), true), length, (ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer.signalType) Enum.Parse(typeof(ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer.signalType), signalType.ToString(), true), null, null, semanticInformation, serviceSet, cipObjRef, assemblyMembers);
					// The version information is keyed by the assembly key. It is wrapped in the
					// channel type, which goes with the channel into the FDT root that the mapper
					// serializes.
					ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer.VersionInformation dd = new ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer.VersionInformation(ass.Key);
					FDTChannelType ct = new FDTChannelType(dd);
					FDT fdt = new FDT(ct, fdtChannel);
					response = FDT.Mapper.Serialize(fdt);
				}
				else
				{
					Log.Error(this, "Cannot find assembly: " + assemblyId);
					status = new InvalidParameterException("EDSAssembly not defined: " + assemblyId);
				}
			}
			else
			{
				Log.Error(this, "dtmChannel is null");
				status = new InvalidParameterException("dtmChannel is not defined");
			}
			// Logged on every request, including failures, with a null identifier when no channel
			// was given and an empty response when nothing was built.
			Log.Debug("FDT.In.Post.IFdtChannelParameterServer.GetChannelParameterResponse",
				"GetChannelParameterRequest " + (dtmChannel != null ? dtmChannel.Identifier : null) + "\n" + response);
			
			context.SetSequenceResult(status, new GetResponseParameter(response));
		}
		
		
		/// <summary>
		/// Only logical segments count, and a later segment of the same kind overwrites an earlier
		/// one. Class 4, instance 100 and no attribute give "CLASS4.INSTANCE100", while attribute 3
		/// adds ".ATTRIBUTE3". A null assembly, path or member list gives "CLASS0.INSTANCE0".
		/// </summary>
		private string Get_SemanticInformation(EDSAssembly assem)
		{
			string retVal;
			
			uint Class = 0;
			uint Instance = 0;
			bool HasAttribute = false;
			uint Attribute = 0;
			
		    if (assem != null && assem.Path != null && assem.Path.Members != null) 
			foreach (EPathMember epath in assem.Path.Members)
			{
		      	if (epath.SegmentType == EPathMember.eSegmentType.eLogicalSegment)
		      	{
					LogicalSegment log = epath as LogicalSegment;
			        
					if (log != null)
					{
						switch (log.LogicalSegmentType)
						{
							case LogicalSegment.eLogicalSegmentType.eClassId:
								Class = (uint) GetLogicalSegmentValue(log.LogicalFormat, log.Value);
								break;
						
							case LogicalSegment.eLogicalSegmentType.eInstanceId:
								Instance = (uint) GetLogicalSegmentValue(log.LogicalFormat, log.Value);
								break;
								
							case LogicalSegment.eLogicalSegmentType.eAttributeId:
								Attribute = (uint) GetLogicalSegmentValue(log.LogicalFormat, log.Value);
								HasAttribute = true;
								break;
						}
			        }
		      	}
			}
			
			if (HasAttribute)
			{
				retVal = string.Format("CLASS{0}.INSTANCE{1}.ATTRIBUTE{2}", Class, Instance, Attribute);
			}
			else
			{
				retVal = string.Format("CLASS{0}.INSTANCE{1}", Class, Instance);
			}
			
		 	return retVal;
		}			
		
		/// <summary>
		/// The logical format decides how many bytes are read from index 0: one for 8-bit, two for
		/// 16-bit and four for 32-bit. The 32-bit case also uses the machine's byte order. Any
		/// other format reports a DbC failure.
		/// </summary>
		private uint GetLogicalSegmentValue(LogicalSegment.eLogicalFormat format, byte[] value)
		{
			uint retVal = 0;
			switch (format)
			{
				case LogicalSegment.eLogicalFormat.eBit8:
					retVal = value[0];
					break;
				
				case LogicalSegment.eLogicalFormat.eBit16:
					// BitConverter.ToUInt16 needs at least two bytes from index 0 and reads them
					// in the machine's byte order.
					retVal = BitConverter.ToUInt16(value, 0);
					break;

				case LogicalSegment.eLogicalFormat.eBit32:
					retVal = BitConverter.ToUInt32(value, 0);
					break;
				
				case LogicalSegment.eLogicalFormat.eNotApplicable:
				default:
					DbC.Fail(this, "Unsupported format of logical segment: " + format);
					break;
			}
			return retVal;
		}
		
		
		public void Sequence_SetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
		{
			ProtocolSequence.Run(context, c => Sequence_SetChannelParameterRequest_Impl(c, main, dtmChannel, parameter));
		}
		
		[SynchronousExecutionAllowed]
		private void Sequence_SetChannelParameterRequest_Impl(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
		{
 			// Channel parameters cannot be written for CIP, so every call ends with this exception
 			// and nothing is changed.
 			FdtChannelParameterException exception = new InvalidParameterException("ChannelParameterService not implemented for CIP.");
			context.SetSequenceResult(exception);
		}

		/// <summary>
		/// Returns the same container instance whose CIPPath the bus set sequence updates.
		/// </summary>
		CoDIA.Frameworks.BasicDataObjects.BasicDataObjectContainerBase IProtocolSpecifics.GetDatasetContainer()
		{
			return _datasetContainer;
		}

		[SynchronousExecutionAllowed]
		private void Sequence_InitializeBusInformation(SequenceContext context)
		{
		}
		
		/// <summary>
		/// Any exception from deserialization is passed to DbC.Fail together with the source text,
		/// and null is returned if that call comes back.
		/// </summary>
		private object Deserialize(XmlSerializer serializer, string src)
		{
			DbC.RequireParameterNotNull(this, serializer, src);
	
			StringReader sr = new StringReader(src);

			// Deserialize and cast.
			object retVal = null;
			try
			{
				retVal = serializer.Deserialize(new NamespaceIgnorantXmlTextReader(sr));
			}
			catch(Exception e)
			{
				DbC.Fail(this, "Cannot deserialize: " + src, e);
			}
			
			return retVal;
		}
		
		/// <summary>
		/// The enumeration flags are checked before the data type, so an enumerated parameter maps
		/// to "enumerator" whatever its type. Signed integers of every width map to "int". USINT
		/// maps to "byte" while BYTE maps to "bitString". Any type not listed maps to
		/// "dtmSpecific".
		/// </summary>
		private string CIPDataType2FDTDataType(DataTypeElementary.eDataType dataType, bool isEnum, bool isBitEnum)
		{
			string retVal;
			if (isEnum)
			{
				retVal = "enumerator";
			}
			else if (isBitEnum)
			{
				retVal = "bitEnumerator";
			}
			else
				switch (dataType)
				{
					case DataTypeElementary.eDataType.eINT8:
					case DataTypeElementary.eDataType.eINT16:
					case DataTypeElementary.eDataType.eINT32:
					case DataTypeElementary.eDataType.eINT64:
						retVal = "int";
						break;
					
					case DataTypeElementary.eDataType.eUSINT:
						retVal = "byte";
						break;
					
					case DataTypeElementary.eDataType.eUINT:
					case DataTypeElementary.eDataType.eUDINT:
					case DataTypeElementary.eDataType.eWORD:
						retVal = "unsigned";
						break;
				
					case DataTypeElementary.eDataType.eREAL:
						retVal = "float";
						break;
						
					case DataTypeElementary.eDataType.eLREAL:
						retVal = "double";
						break;
				
					case DataTypeElementary.eDataType.eTOD:
					case DataTypeElementary.eDataType.eTIME:
						retVal = "time";
						break;
					
					case DataTypeElementary.eDataType.eDATE:
						retVal = "date";
						break;
				
					case DataTypeElementary.eDataType.eDT:
						retVal = "dateAndTime";
						break;
						
					case DataTypeElementary.eDataType.eDT_S_MS_031:
					case DataTypeElementary.eDataType.eS_MS_031:
					case DataTypeElementary.eDataType.eS_MS_994:
					case DataTypeElementary.eDataType.eS_MS_999:
						retVal = "duration";
						break;
				
					case DataTypeElementary.eDataType.eBYTE:
					case DataTypeElementary.eDataType.eDWORD:
					case DataTypeElementary.eDataType.eBIT_STRING:
					case DataTypeElementary.eDataType.eDATE_AND_TIME:
						retVal = "bitString";
						break;
						
					default:
						retVal = "dtmSpecific";
						break;
				}
			
			return retVal;
		}
		
		/// <summary>
		/// Parses the text as a signed value of the type's width and reinterprets its bits as
		/// unsigned. INT16 "-2" gives "65534", and INT32 "-1" gives "4294967295". Other types pass
		/// through unchanged. Non-numeric or out-of-range text throws from Parse, for example INT8
		/// "200".
		/// </summary>
		private static string SignedToUnsigned(string value, DataTypeElementary.eDataType dataType)
		{
			string retVal = value;
			
			switch (dataType)
			{
				case DataTypeElementary.eDataType.eINT8:
					retVal = unchecked((byte)sbyte.Parse(value)).ToString();
					break;
				case DataTypeElementary.eDataType.eINT16:
					retVal = unchecked((ushort)short.Parse(value)).ToString();
					break;
				case DataTypeElementary.eDataType.eINT32:
					retVal = unchecked((uint)int.Parse(value)).ToString();
					break;
				case DataTypeElementary.eDataType.eINT64:
					retVal = unchecked((ulong)long.Parse(value)).ToString();
					break;
				default:
					break;
			}
			
			return retVal;
		}
	}
}
