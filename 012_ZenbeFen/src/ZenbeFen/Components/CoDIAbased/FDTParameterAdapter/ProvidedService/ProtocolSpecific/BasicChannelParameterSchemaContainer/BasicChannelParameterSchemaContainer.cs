using System;
using System.Xml.Serialization;
using System.Xml.Schema;

using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.BasicChannelParameterSchemaContainer;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.ProfibusChannelParameterSchemaContainer;
using FdtDataTypesSchemaContainer = ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer;

using CoDIA.Infrastructure;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.BasicChannelParameterSchemaContainer
{
    /// <summary>
    /// Containment of a default protocol-specific FDT Product Element and associated concrete FDT product ID
    /// </summary>
    public class FDT : FdtDataTypesSchemaContainer.FdtElementBase
    {
        /// <summary>
        /// FDT channel type information
        /// </summary>
        [XmlElement]
        public FDTChannelType FDTChannelType = new FDTChannelType();
        /// <summary>
        /// Information about concrete product ID
        /// </summary>
        [XmlElement]
        public FDTBasicChannel FDTBasicChannel = new FDTBasicChannel();


        /// <summary>
        /// Default ctor
        /// </summary>
        public FDT()
        {
        }
        /// <summary>
        /// Specialized ctor
        /// </summary>
        /// <param name="fdtChannelType">Channel type information</param>
        /// <param name="fdtBasicChannel">Basic channel information</param>
        public FDT(FDTChannelType fdtChannelType, FDTBasicChannel fdtBasicChannel)
        {
            // The arguments replace the instances created by the field initializers. A null
            // argument leaves that element null, and XmlSerializer then writes no element for it.
            this.FDTChannelType = fdtChannelType;
            this.FDTBasicChannel = fdtBasicChannel;
        }

        /// <summary>
        /// Mapper instance
        /// </summary>
        [XmlIgnore]
        public static new BasicChannelParameterSchemaContainer.Mapper Mapper = new BasicChannelParameterSchemaContainer.Mapper();
    }

    /// <summary>
    /// FDT basic channel information
    /// </summary>
    public class FDTBasicChannel : FdtDataTypesSchemaContainer.FdtElementBase
    {
        /// <summary>
        /// Construction of a specific container (CTOR)
        /// </summary>
        public FDTBasicChannel()
            : base()
        {
        }
        /// <summary>
        /// Tag of the channel
        /// </summary>
        [XmlAttribute(Namespace = Mapper.fdt)]
        public string tag;
        /// <summary>
        /// Identifier of the channel
        /// </summary>
        [XmlAttribute(Namespace = Mapper.fdt)]
        public string id;

        /// <summary>
        /// Construction of a specific container (CTOR)
        /// </summary>
        /// <param name="tag">Tag of the channel</param>
        /// <param name="id">Identifier of the channel</param>
        public FDTBasicChannel(string tag, string id)
            : base()
        {
            // Both values are written as attributes in the fdt namespace. A null string produces
            // no attribute.
            this.tag = tag;
            this.id = id;
        }
    }


    /// <summary>
    /// Channel type element carrying the gateway bus category and version information.
    /// </summary>
    public class FDTChannelType : FdtDataTypesSchemaContainer.FdtElementBase
    {
        /// <summary>
        /// Construction of a specific container (CTOR)
        /// </summary>
        public FDTChannelType()
            : base()
        {
        }

        /// <summary>
        /// Construction of a specific container (CTOR)
        /// </summary>
        /// <param name="versionInformation">Vesion information of element</param>
        public FDTChannelType(FdtDataTypesSchemaContainer.VersionInformation versionInformation)
            : base()
        {
            // Replaces the default VersionInformation created by the field initializer. Null
            // leaves no element to serialize.
            VersionInformation = versionInformation;
        }

        /// <summary>
        /// GUID to indentify bus ststem category
        /// </summary>
        [XmlAttribute()]
        public Guid gatewayBusCategory
        {
            get { return _gatewayBusCategory; }
            set
            {
                // XmlSerializer writes the attribute only while gatewayBusCategorySpecified is
                // true. Any assignment sets it, including Guid.Empty, so an attribute assigned
                // that value is still written. If it is never assigned, the attribute is omitted.
                _gatewayBusCategory = value;
                gatewayBusCategorySpecified = true;
            }
        }

        /// <summary>
        /// XML specification: Has a gateway bus category attribute been set?
        /// </summary>
        [XmlIgnore()]
        public bool gatewayBusCategorySpecified = false;

        /// <summary>
        /// Backing field for gatewayBusCategory
        /// </summary>
        private Guid _gatewayBusCategory = Guid.Empty;

        /// <summary>
        /// Version Information
        /// </summary>
        [XmlElement(Namespace = Mapper.fdt)]
        public FdtDataTypesSchemaContainer.VersionInformation VersionInformation = new FdtDataTypesSchemaContainer.VersionInformation();
    }
}
