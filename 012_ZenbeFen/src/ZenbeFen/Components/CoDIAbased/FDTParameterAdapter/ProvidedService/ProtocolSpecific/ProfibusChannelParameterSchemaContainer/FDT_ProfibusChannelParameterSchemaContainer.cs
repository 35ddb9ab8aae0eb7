/*
 * Defines XmlSerializer-mapped classes for a Profibus channel parameter document and the Mapper
 * that turns them into XML text and back. FDT is the root and holds one FDTChannelType and one
 * FDTChannel. Channel data such as tag, id, data type and addresses become attributes or child
 * elements, many in the FDT data types namespace. Boolean flags live in XmlIgnore fields and are
 * written through string properties as "0" or "1". Mapper registers FDT as root type under the
 * channel schema namespace, declares the fdt prefix, caches one schema collection in a static and
 * checks that deserialized results are FDT.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.ProfibusChannelParameterSchemaContainer;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.ProfibusChannelParameterSchemaContainer {
#region XML-Schema types

  // ProfibusChannelType
  public class FDTChannelType : FdtElementBase {
    /// <summary>
    /// XmlSerializer treats a public bool named after a member plus Specified as the switch for
    /// writing it, so gatewayBusCategory is left out until its setter runs.
    /// </summary>
    [XmlIgnore] 
    public bool gatewayBusCategorySpecified = false;

    [XmlIgnore] 
    public bool statusChannel = false;

    public FDTChannelType() {
    }

    public FDTChannelType(VersionInformation versionInformation) {
      VersionInformation = versionInformation;
    }

    [XmlElement(Namespace=Mapper.fdt)]
    public VersionInformation VersionInformation = new VersionInformation();

    Guid _gatewayBusCategory = Guid.Empty;
    [XmlAttribute]
    public Guid gatewayBusCategory {
      get {
        return _gatewayBusCategory;
      }
      set {
        _gatewayBusCategory = value;
        gatewayBusCategorySpecified = true;
      }
    }

    /// <summary>
    /// With DefaultValue "0", a false flag is left out of the output. Reading goes through
    /// XmlConvert.ToBoolean, which also accepts "true" and "false".
    /// </summary>
    [DefaultValue("0")]
    [XmlAttribute("statusChannel")]
    public string statusChannelSerialize {
      get {
        if(!statusChannel) {
          return "0";
        }
        return "1";
      }

      set {
        statusChannel = XmlConvert.ToBoolean(value);
      }
    }
  }


  // ProfibusChannelType/ProfibusChannel
  public class FDTChannel : FdtElementBase {
    [XmlIgnore] 
    public bool protectedByChannelAssignment = false;

    [XmlAttribute]
    public uint number;

    [XmlAttribute(Namespace=Mapper.fdt)]
    public string tag;
    [XmlAttribute(Namespace=Mapper.fdt)]
    public string id;

    [XmlAttribute(Namespace=Mapper.fdt)]
    public dataType dataType;
    [XmlAttribute(Namespace=Mapper.fdt)]
    public signalType signalType;
    /// <summary>
    /// An empty tag is left out of the output, as is a null one.
    /// </summary>
    [DefaultValue("")]
    [XmlAttribute]
    public string frameApplicationTag;

    [XmlElement(Namespace=Mapper.fdt)]
    public BitEnumeratorEntries BitEnumeratorEntries;
    [XmlElement(Namespace=Mapper.fdt)]
    public EnumeratorEntries EnumeratorEntries;

    [XmlElement(Namespace=Mapper.fdt)]
    public Unit Unit;

    /// <summary>
    /// These three elements carry no fdt namespace, unlike the surrounding members, so they
    /// serialize in the document's default namespace.
    /// </summary>
    [XmlElement]
    public DpAddress DpAddress;
    [XmlElement]
    public DpV1Address DpV1Address;
    [XmlElement]
    public StatusInformation StatusInformation;

    [XmlElement(Namespace=Mapper.fdt)]
    public Alarms Alarms;
    [XmlElement(Namespace=Mapper.fdt)]
    public Ranges Ranges;
    [XmlElement(Namespace=Mapper.fdt)]
    public SubstituteValue SubstituteValue;

    public FDTChannel() {
    }

    /// <summary>
    /// Sets only the core attributes. Enumerators, unit, addresses, alarms, ranges and substitute
    /// value stay null and are not written.
    /// </summary>
    public FDTChannel(string tag, string id, bool protectedByChannelAssignment,
      uint number, dataType dataType, signalType signalType) {
      this.tag = tag;
      this.id = id;
      this.protectedByChannelAssignment = protectedByChannelAssignment;
      this.number = number;
      this.dataType = dataType;
      this.signalType = signalType;
    }

    /// <summary>
    /// Unlike statusChannel this attribute has no DefaultValue, so "0" is written as well as "1".
    /// </summary>
    [XmlAttribute("protectedByChannelAssignment")]
    public string protectedByChannelAssignmentSerialize {
      get {
        if(!protectedByChannelAssignment) {
          return "0";
        }
        return "1";
      }

      set {
        protectedByChannelAssignment = XmlConvert.ToBoolean(value);
      }
    }

  }




#endregion

#region devicetype specific types
  // ProfibusChannelType
  /// <summary>
  /// This is the root element...
  /// </summary>
  public class FDT : FdtElementBase {
    /// <summary>
    /// Both children start as empty instances, so a default FDT still serializes both elements.
    /// </summary>
    [XmlElement]
    public FDTChannelType FDTChannelType = new FDTChannelType();
    [XmlElement]
    public FDTChannel FDTChannel = new FDTChannel();

    public FDT() {
    }

    public FDT(FDTChannelType fdtChannelType, FDTChannel fdtChannel) {
      FDTChannelType = fdtChannelType;
      FDTChannel = fdtChannel;
    }

    /// <summary>
    /// One shared Mapper, built through the parameterless constructor and therefore without
    /// validation.
    /// </summary>
    [XmlIgnore]
    public static Mapper Mapper = new Mapper();

  } // ProfibusChannelType/ProfibusChannel/DpAddress
  public class DpAddress : FdtElementBase {
    [XmlAttribute]
    public uint bitPosition;
    [XmlAttribute]
    public uint bitLength;

    public DpAddress() {
    }

    public DpAddress(uint bitPosition, uint bitLength) {
      this.bitPosition = bitPosition;
      this.bitLength = bitLength;
    }
  }
  #endregion

  /// <summary>
  /// This class is an extension of the MappingFDTXmlContainer. 
  /// This class supports the serialization and deserialization as well
  /// as the xml-validation and namespace handling for the containing element.
  /// This class is the mapper between, on the one hand, instances of the
  /// containing elements and, on the other hand, xml-telegrams of the containing
  /// elements. The class is used by the user container, to serialize or deserialize
  /// containers before sending parameters/setting up parameters in 
  /// the application.
  /// </summary>        
  public class Mapper : MappingFDTXmlContainer {

    /// <summary>
    /// Namespace URIs used in the Namespace settings above and as target namespaces when the
    /// schemas are loaded.
    /// </summary>
    public const string fdt = "x-schema:FDTDataTypesSchema.xml";
    public const string Default = "x-schema:FDTProfibusChannelParameterSchema.xml";

    public Mapper() : this(false) {

    }

    /// <summary>
    /// Passes the root type, the default namespace and the validation flag to the base mapper.
    /// </summary>
    public Mapper(bool doValidation) : base(typeof(FDT),
      Default, doValidation) {
    }


    /// <summary>
    /// Return the required xmlNamespaceDeclarations.
    /// This is required for instance for SoapVariables...
    /// </summary>
    public override System.Xml.Serialization.XmlSerializerNamespaces RequiredXmlNamespaceDeclarations() {
      // Binds the prefix fdt to the data types namespace for serialized output.
      XmlQualifiedName[] XmlNamespaces = { new XmlQualifiedName("fdt", fdt) };
      return new System.Xml.Serialization.XmlSerializerNamespaces(XmlNamespaces);
    }

    /// <summary>
    /// Instatiate a valid schemacollection for validating parameter containers...
    /// </summary>
    public override System.Xml.Schema.XmlSchemaCollection GetSchemaCollection(string schemaDir) {
      // The collection is cached in a static the first time. Later schemaDir values are ignored,
      // and the data-types and channel parameter schemas are loaded.
      if(_SchemaCollection == null) {
        XmlSchemaCollection schemas = new XmlSchemaCollection();
        // Each schema file is read from schemaDir and added under its own namespace.
        schemas.Add(fdt,
          Path.Combine(schemaDir, SchemaFileNames.fdtDataTypesSchema));
        schemas.Add(Default,
          Path.Combine(schemaDir, SchemaFileNames.FDTProfibusChannelParameterSchema));
        _SchemaCollection = schemas;
      }
      return _SchemaCollection;
    }

    public string Serialize(FDT container) {
      return base.Serialize(container);
    }

    public FDT Deserialize(string xmltelegram) {
      // Rejects null or empty text before parsing. Afterwards the result must be non-null and,
      // through the as cast, of type FDT.
      DbC.Require(this, xmltelegram != null,
        "Deserialization called with null content");
      DbC.Require(this, xmltelegram != "",
        "Deserialization called with empty content");
      object result = base.Deserialize(xmltelegram);
      DbC.Assert(this, result != null,
        "Deserialization resulted in null container");
      FDT FDT_Value = result as FDT;
      DbC.Ensure(this, FDT_Value != null,
        "Deserialization resulted in unexpected container:" + result.GetType());
      return FDT_Value;
    }


    struct SchemaFileNames {
      internal const string FDTProfibusChannelParameterSchema = "FDTProfibusChannelParameterSchema.xml";
      internal const string fdtDataTypesSchema = "FDTDataTypesSchema.xml";
    }

    /// <summary>
    /// Shared by all Mapper instances, so whichever call to GetSchemaCollection comes first fixes
    /// the schema directory.
    /// </summary>
    static XmlSchemaCollection _SchemaCollection = null;
      
  }
}
