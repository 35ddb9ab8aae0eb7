using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.IO;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1
{
    #region Mapper

	/// <summary>
	/// Customization methods for deserialization/serialization of xml to/from classes for:
	/// FF H1 management data
	/// </summary>
	public class Mapper : MappingFDTXmlContainer
    {
        #region Constants

        public const string fdt = "x-schema:FDTDataTypesSchema.xml";
        public const string dtmParam = "x-schema:DTMParameterSchema.xml";
        public const string fms = "x-schema:FdtFFFmsSchema.xml";
        public const string fftypes = "x-schema:FdtFFDataTypesSchema.xml";
        public const string ffh1 = "x-schema:FdtFFH1CommunicationSchema.xml";
        public const string ffh1Mgmt = "x-schema:FdtFFH1ManagementSchema.xml";

        public const string FDT_FFH1_ProtocolId = "036D1691-387B-11D4-86E1-00E0987270B9";

        #endregion

        #region Fields

        /* State fields. */

        private static XmlSchemaCollection _SchemaCollection;

		#endregion

        #region Construction

        /// <summary>
		/// Constructor that disables schema validation instance for performance.
		/// </summary>
        public Mapper() : this(false) {}

		/// <summary>
		/// Constructor that doesn't enable schema validation by default.
		/// If you disable validation because it affects the performance you should call the validate method
		/// by yourself at least once.
		/// </summary>
		/// <param name="doValidation">true to enable, otherwise false.</param>
		public Mapper(bool doValidation) : base(typeof(ListOfH1NmaVfds), ffh1Mgmt, doValidation) {}

        #endregion

		#region Public implementation

		/// <summary>
		/// The serializer makes sure that the default namespace for elements of one type is not redefined in a xmlns attribute.
		/// This is required for schema validation depending on elementFormDefault="qualified".
		/// Therefore we provide the namespaces through the XmlSerializerNamespaces provided by the serialization framework.
		/// Note: The attributeFormDefault is always "unqualified".
		/// </summary>
		/// <returns>The required XmlSerializerNamespaces.</returns>
		public override XmlSerializerNamespaces RequiredXmlNamespaceDeclarations()
		{
			// The management schema is the default namespace with no prefix, and the data-type
			// schemas get the "fdt" and "fftypes" prefixes. These must match the Namespace values
			// used on the data model attributes.
			return new XmlSerializerNamespaces(new XmlQualifiedName[] {
				new XmlQualifiedName("", ffh1Mgmt),
				new XmlQualifiedName("fdt", fdt),
				new XmlQualifiedName("fftypes", fftypes)});

		}

		/// <summary>
		/// Gets the schema collection for the types used by this container.
		/// Called by <see cref="MappingFDTXmlContainer"/> once and then cached within this instance.
		/// </summary>
		/// <param name="schemaDir">The schema directory.</param>
		/// <returns>The schema collection.</returns>
		public override XmlSchemaCollection GetSchemaCollection(string schemaDir)
		{
			// The cache is static, so it is shared by all Mapper instances. The schemaDir of the
			// first call decides which files every later call uses.
			if (_SchemaCollection == null)
			{
				XmlSchemaCollection collection = new XmlSchemaCollection();

				// Only the management, FDT data type and FF data type schemas are loaded; the data
				// model refers only to these three namespaces.
				collection.Add(ffh1Mgmt, Path.Combine(schemaDir, SchemaFileNames.fdtFFH1ManagementSchema));
				collection.Add(fdt, Path.Combine(schemaDir, SchemaFileNames.fdtDataTypesSchema));
				collection.Add(fftypes, Path.Combine(schemaDir, SchemaFileNames.fdtFFDataTypesSchema));

				_SchemaCollection = collection;
			}

			return _SchemaCollection;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Serializes the passed container to an XML telegram.
		/// </summary>
		/// <param name="container">The container to serialize.</param>
		/// <returns>The serialized telegram.</returns>
		public string Serialize(ListOfH1NmaVfds container)
		{
			return base.Serialize(container);
		}

		/// <summary>
		/// Deserializes the passed XML telegram into a container.
		/// </summary>
		/// <param name="xmltelegram">The telegram to deserialize.</param>
		/// <returns>The container.</returns>
		public new ListOfH1NmaVfds Deserialize(string xmltelegram)
		{
            // Null and empty telegrams are both rejected before parsing.
            DbC.Require(this, xmltelegram != null, "Deserialization called with null content");
			DbC.Require(this, xmltelegram != string.Empty, "Deserialization called with empty content");

			object container = base.Deserialize(xmltelegram);

			DbC.Assert(this, container != null, "Deserialization resulted in null container");

			ListOfH1NmaVfds typedContainer = container as ListOfH1NmaVfds;
			// The message includes the actual runtime type, which helps when the root element maps
			// to some other container.
			DbC.Ensure(this, typedContainer != null, "Deserialization resulted in unexpected container:" + container.GetType());

			return typedContainer;
		}

		#endregion

        #region Schema file names


        private struct SchemaFileNames
        {
            internal const string fdtDataTypesSchema = "FDTDataTypesSchema.xml";
            internal const string DtmParameterSchema = "DTMParameterSchema.xml";
            internal const string fdtFFFmsSchema = "FdtFFFmsSchema.xml";
            internal const string fdtFFDataTypesSchema = "FdtFFDataTypesSchema.xml";
            internal const string fdtFFH1CommunicationSchema = "FdtFFH1CommunicationSchema.xml";
            internal const string fdtFFH1ManagementSchema = "FdtFFH1ManagementSchema.xml";
        }

        #endregion
    }

    #endregion
}
