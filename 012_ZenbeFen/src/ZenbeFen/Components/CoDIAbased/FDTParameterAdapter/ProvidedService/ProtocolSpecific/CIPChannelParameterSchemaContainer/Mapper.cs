using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics;
using System.Utilities;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CIPChannelParameterSchemaContainer {
	/// <summary>
	/// Makes a serializer/deserializer facility available for a top element of the XmlSchemaContainer
	/// </summary>
	public class Mapper : MappingFDTXmlContainer {

		public Mapper():this(false){}
		/// <summary>
		/// Binds the mapper to FDT as top element and to the channel parameter schema as default
		/// namespace; validation is off unless requested.
		/// </summary>
		public Mapper(bool doValidation):base(typeof(FDT), Default, doValidation){}
		
		#region Special XML Schmema namespaces of the CIP extension of the FDT standard
		/// <summary>
		/// Namespace of the "FDTDataTypesSchema.xml" schema file
		/// </summary>
		public const string fdt = "x-schema:FDTDataTypesSchema.xml";
		/// <summary>
		/// Namespace of the "DTMCIPDataTypeSchema.xml" schema file
		/// </summary>
		public const string cip = "x-schema:DTMCIPDataTypeSchema.xml";
		/// <summary>
		/// Namespace of the "FDTCIPDTMParameterSchema.xml" schema file
		/// </summary>
		public const string cippar = "x-schema:FDTCIPDTMParameterSchema.xml";
		/// <summary>
		/// Namespace of the "FDTCIPChannelParameterSchema.xml" schema file&lt;br&gt;
		/// Shortcut "":
		/// </summary>
		public const string Default = "x-schema:FDTCIPChannelParameterSchema.xml";
		/// <summary>
		/// File names of the schema files
		/// </summary>
		private struct SchemaFileNames{
			internal const string FDTCIPChannelParameterSchema = "FDTCIPChannelParameterSchema.xml";
			internal const string fdtDataTypesSchema = "FDTDataTypesSchema.xml";
			internal const string dtmCIPDataTypeSchema = "DTMCIPDataTypeSchema.xml";
			internal const string fdtCIPDTMParameterSchema = "FDTCIPDTMParameterSchema.xml";
		}
		#endregion

		/// <summary>
		/// Each schema container defines one or more schema namespaces wherein the XML elements of the container are residing. 
		/// In addition, the required XML prefixes required to access these schema namespaces can be declared for each schema namespace. The following example has the same meaning as the one get from the method XmlSchemaContainerMapperBase.RequiredXmlNamespaceDeclarations
		/// <code>
		/// XmlSerializerNamespaces rValue = new XmlSerializerNamespaces(new XmlQualifiedName[]{new XmlQualifiedName("fdt", fdt)});
		/// rValue.Add("cip", cip);
		/// rValue.Add("cippar", cippar);
		/// </code>
		/// </summary>
		public override XmlSerializerNamespaces RequiredXmlNamespaceDeclarations(){
			// Declares the fdt, cip and cippar prefixes; the default namespace is not part of this
			// list.
			return  new XmlSerializerNamespaces(new XmlQualifiedName[]{new XmlQualifiedName("fdt", fdt), new XmlQualifiedName("cip", cip), new XmlQualifiedName("cippar", cippar)});
		}
	
		/// <summary>
		/// The XmlSchemaContainerMapperBase uses the XmlSchemaCollection as type to represent a collection of imported schemata. This collection overloads the "Add" method such as there exists a version that uses the string xmlns:alias as second parameter.
		/// </summary>
		/// <param name="schemaDir">Directory to load the schema collection from</param>
		public override XmlSchemaCollection GetSchemaCollection(string schemaDir){
			// The collection is static and filled once; later calls return it even when schemaDir
			// differs.
			if(_SchemaCollection == null){
				XmlSchemaCollection rValue = new XmlSchemaCollection();
				// The FDT data types schema is loaded under the fdt namespace, the channel parameter
				// schema under the default namespace.
				rValue.Add(fdt, Path.Combine(schemaDir, SchemaFileNames.fdtDataTypesSchema));
				rValue.Add(Default, Path.Combine(schemaDir, SchemaFileNames.FDTCIPChannelParameterSchema));
				_SchemaCollection = rValue;
			}
			return _SchemaCollection;
		}
		static XmlSchemaCollection _SchemaCollection = null;

		/// <summary>
		/// This method is a typecasting wrapper for the method XmlSchemaContainerMapperBase.Serialize(SchemaContainerBase container)&lt;br&gt;
		/// Use this wrapper method instead of its base method from the viewpoint of convenience.
		/// </summary>
		/// <param name="container">The schema container to serialize.</param>
		/// <returns>The XML code describing an instance of the FDT channel description compliant to the FDT schema specification.</returns>
		public string Serialize(FDT container){
			return base.Serialize(container);
		}
		
		/// <summary>
		/// This method is a typecasting wrapper for the method XmlSchemaContainerMapperBase.Deserialize(string xmltelegram)&lt;br&gt;
		/// Use this wrapper method instead of its base method from the viewpoint of convenience. Note: This method checks the uppermost element of the requested container to match with the expected container type.
		/// </summary>
		/// <param name="xmltelegram">The XML code describing an instance of the FDT channel description compliant to their schema definitions which is thought to serve as the initializer for the requested container.</param>
		/// <returns>A top element container filled with the values provided with the XML code.</returns>
		public FDT Deserialize(string xmltelegram){
			// Null and empty input are rejected before the base deserializer runs.
			DbC.Require(this, xmltelegram != null, "Deserialization called with null content");
			DbC.Require(this, xmltelegram != "", "Deserialization called with empty content");
			object rValue = base.Deserialize(xmltelegram);
			DbC.Assert(this, rValue != null, "Deserialization resulted in null container");
			FDT returnValue = rValue as FDT;
			// Fails when the XML root maps to a type other than FDT.
			DbC.Ensure(this, returnValue != null, "Deserialization resulted in unexpected container:"+rValue.GetType());
			return returnValue;
		}
	}
}
