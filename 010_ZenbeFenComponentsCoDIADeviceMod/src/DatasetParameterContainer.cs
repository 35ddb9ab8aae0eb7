/*
 * Defines the device parameters held in the dataset: a module tag, a slot number and a device type
 * string, each described by the decorator attributes that its static factory returns. The two
 * constructors either use the base defaults or pass an attributes provider through to the base
 * container. The two string parameters are checked by a regular-expression constraint and limited
 * to 32 characters. The slot number is tied through a dependency type to the CIP path and is not
 * persisted.
 */
namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    using global::CoDIA.Extension.Frameworks.DataObjects.Attributes;
    using global::CoDIA.Extension.Frameworks.DataObjects.DataObjects;
    using global::CoDIA.Extension.Frameworks.DataObjects.Framework;
    using global::CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.HART.Attributes;
    using global::CoDIA.Extension.Frameworks.DataObjects.RulesAndDependencies;
    using global::CoDIA.Extension.Frameworks.DataObjects.Constraints;
    using global::CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
    using global::CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
    using global::CoDIA.Extension.Frameworks.EDDDataObjects;

    public class DatasetParameterContainer : DataObjectContainerBase
    {
        public DatasetParameterContainer()
            : base()
        { }
        public DatasetParameterContainer(DataObjectContainerBase.AttributesProvider myAttributes)
            : base(myAttributes)
        { }

		/// <summary>
		/// Tag read and written over HART with the command configuration given below, defaulting to
		/// "FMP5x" padded with trailing spaces.
		/// </summary>
		public EDDStringASCIIDataObject DeviceTag = new EDDStringASCIIDataObject(DeviceTag_Attrs);

		private static DataObjectDecoratorAttributeBase[] DeviceTag_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[9];
			attributes[0] = new DeviceReadableWritableAttribute(true, false);
			attributes[1] = new CommunicationConfigHARTAttribute(0x55);
			attributes[2] = new ConstantHelpLinkAttribute("DeviceTag.html");
			attributes[3] = new ConstantStringDefaultAttribute("FMP5x                           ");
			// "^.{0,32}$" accepts 0 to 32 characters other than newlines, and the
			// StringRegexValidationMatchRule constraint applies it: an empty tag passes, while a
			// 33-character tag fails. The size of 32 in the next attributes matches this limit.
			attributes[4] = new ConstantStringValidationRegexAttribute("^.{0,32}$");
			attributes[5] = new ConstraintAttribute(typeof(global::CoDIA.Extension.Frameworks.DataObjects.Constraints.StringRegexValidationMatchRule));
			attributes[6] = new EDDStringSizeAttribute(32);
			attributes[7] = new ConstantLabelAttribute("DeviceModelResources", "DeviceTag", "7373531c-8e64-485b-5c3d-70895f6d1a0e", "Module name", "no description available");
			attributes[8] = new ConstantHelpAttribute("DeviceModelResources", "DeviceTag_TT", "6c5f263a-8e6b-6250-4a60-70895b6b677a", "Enter the name for the measuring point", "no description available");
			return attributes;
		}

		/// <summary>
		/// Not saved with persistent data, has no constraints and starts at 0.
		/// </summary>
		public EDDI32DataObject SlotNumber = new EDDI32DataObject(SlotNumber_Attrs);

		private static DataObjectDecoratorAttributeBase[] SlotNumber_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[8];
			attributes[0] = new ConstantHelpLinkAttribute("SlotNumber.html");
			attributes[1] = new NotPersistentAttribute();
			attributes[2] = new NoConstraintsAttribute();
			attributes[3] = new DeviceReadableWritableAttribute(true, false);
			attributes[4] = new ConstantI32DefaultAttribute(0);
			// Links this value through SlotNumber_Dep to the data object at path
			// "$.CIPAddress.CIPPath" in the same dataset.
			attributes[5] = new DependencyAttribute(typeof(global::ZenbeFen.Components.CoDIA.DeviceModel.SlotNumber_Dep), "$.CIPAddress.CIPPath");
			attributes[6] = new ConstantLabelAttribute("DeviceModelResources", "SlotNumber", "c30c40ec-e7d9-41c6-a2b9-fc168056c9d6", "Slot number", "no description available");
			attributes[7] = new ConstantHelpAttribute("DeviceModelResources", "SlotNumber_TT", "cd777921-1873-432e-8c10-927410cac00b", "Used slot number", "no description available");
			return attributes;
		}

		/// <summary>
		/// Uses the same 32-character regex and size rules as DeviceTag, but it has no HART
		/// communication attribute, and its default is "1734sc-IE2CH".
		/// </summary>
		public EDDStringASCIIDataObject DeviceType = new EDDStringASCIIDataObject(DeviceType_Attrs);

		private static DataObjectDecoratorAttributeBase[] DeviceType_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[8];
			attributes[0] = new DeviceReadableWritableAttribute(true, false);
			attributes[1] = new ConstantHelpLinkAttribute("DeviceType.html");
			attributes[2] = new ConstantStringDefaultAttribute("1734sc-IE2CH");
			attributes[3] = new ConstantStringValidationRegexAttribute("^.{0,32}$");
			attributes[4] = new ConstraintAttribute(typeof(global::CoDIA.Extension.Frameworks.DataObjects.Constraints.StringRegexValidationMatchRule));
			attributes[5] = new EDDStringSizeAttribute(32);
			attributes[6] = new ConstantLabelAttribute("DeviceModelResources", "DeviceType", "115085ba-ce00-40f4-bfe8-a43a5b0a748b", "Device Type", "no description available");
			attributes[7] = new ConstantHelpAttribute("DeviceModelResources", "DeviceType_TT", "c8022f64-6641-4f16-a634-d34e1ff3bc4b", "Enter the name for the measuring point", "no description available");
			return attributes;
		}
	}
}
