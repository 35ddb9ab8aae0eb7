using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;

using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.BasicChannelParameterSchemaContainer;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics;

using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.BasicChannelParameterSchemaContainer
{
    /// <summary>
    /// Mapper of basic channel container classes to schema for schema validation
    /// </summary>
    public class Mapper : MappingFDTXmlContainer
    {
        /// <summary>
        /// Mapping to schema version namespace identifier
        /// </summary>
        private struct SchemaFileNames
        {
            /// <summary>
            /// These names serve both as the suffix of the "x-schema:" namespace URIs and as the
            /// file names loaded from the schema directory. Renaming a file changes the namespace
            /// as well, for example "x-schema:FDTDataTypesSchema.xml".
            /// </summary>
            internal const string FDTBasicChannelParameterSchema = "FDTBasicChannelParameterSchema.xml";
            internal const string fdtDataTypesSchema = "FDTDataTypesSchema.xml";
        }

        /// <summary>
        /// Fdt namespace identifier
        /// </summary>
        public const string fdt = "x-schema:" + SchemaFileNames.fdtDataTypesSchema;
        /// <summary>
        /// Mapping of FDT element to schema namespace identification
        /// </summary>
        public const string Default = "x-schema:" + SchemaFileNames.FDTBasicChannelParameterSchema;

        /// <summary>
        /// Default ctor
        /// </summary>
        public Mapper()
            : this(false)
        {
        }

        /// <summary>
        /// Specialized ctor
        /// </summary>
        /// <param name="doValidation">true if validation is wanted</param>
        public Mapper(bool doValidation)
            : base(typeof(FDT), Default, doValidation)
        {
        }

        /// <summary>
        /// Get required Xml namespaces for of this schema (required for .NET XML Serializer)
        /// </summary>
        /// <returns>Defined Xml namespaces</returns>
        public override XmlSerializerNamespaces RequiredXmlNamespaceDeclarations()
        {
            XmlQualifiedName[] namespaces;
            XmlSerializerNamespaces namespacesMap;

            // Only the fdt prefix is declared. Attributes and elements mapped to Mapper.fdt are
            // written with this prefix.
            namespaces = new XmlQualifiedName[] {
                                                                            new XmlQualifiedName("fdt", fdt),
                                                                        };
            namespacesMap = new XmlSerializerNamespaces(namespaces);

            return namespacesMap;
        }

        /// <summary>
        /// The reference validation schema
        /// </summary>
        /// <returns>Schema collection for validation</returns>
        public override XmlSchemaCollection GetSchemaCollection(string schemaDir)
        {
            // The collection is static, so the schemaDir of the first call is used for every later
            // call and every Mapper instance. The data types schema and the basic channel schema are added.
            if (_SchemaCollection == null)
            {
                XmlSchemaCollection schemaCollection = new XmlSchemaCollection();
                schemaCollection.Add(fdt,
                    Path.Combine(schemaDir, SchemaFileNames.fdtDataTypesSchema));
                schemaCollection.Add(Default,
                    Path.Combine(schemaDir, SchemaFileNames.FDTBasicChannelParameterSchema));
                _SchemaCollection = schemaCollection;
            }
            return _SchemaCollection;
        }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <param name="container">Xml container to serialize</param>
        /// <returns>Serialized specialized container</returns>
        public string Serialize(FDT container)
        {
            return base.Serialize(container);
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="xmltelegram">Xml telegram string to deserialize</param>
        /// <returns>Deserialized specialized container</returns>
        public FDT Deserialize(string xmltelegram)
        {
            // Null and empty input are rejected before the base deserializer is reached.
            DbC.Require(this, xmltelegram != null, "Deserialization called with null content");
            DbC.Require(this, xmltelegram != "", "Deserialization called with empty content");

            object result = base.Deserialize(xmltelegram);

            // This check must precede the Ensure below, whose message calls result.GetType()
            // before the condition is evaluated.
            DbC.Assert(this, result != null, "Deserialization resulted in null container");
            // A result of any other type becomes null here and is reported by the Ensure.
            FDT container = result as FDT;

            DbC.Ensure(this, container != null, "Deserialization resulted in unexpected container:" + result.GetType());

            return container;
        }

        /// <summary>
        /// Schema Collection variable used for validation.
        /// </summary>
        private static XmlSchemaCollection _SchemaCollection;
    }
}
