/*
 * Declares the menu and image data objects behind the device's online and offline views, including
 * the identification area, the offline configuration page, the device window and the download and
 * upload blocks. Each public field is built by passing a static method group to its data object
 * constructor, and that method returns the decorator attributes describing the object: constraint
 * kind, menu style, access level, item list type, label or image path. The item list types named
 * here decide which entries appear under each menu. The factories must be static because an
 * instance field initializer cannot refer to instance members.
 */
namespace ZenbeFen.Components.CoDIA.DeviceModel
{
	using global::CoDIA.Extension.Frameworks.DataObjects.Attributes;
	using global::CoDIA.Extension.Frameworks.DataObjects.DataObjects;
	using global::CoDIA.Extension.Frameworks.DataObjects.Framework;
	using global::CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
	using global::CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
	using global::CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects.Constraints;
	using global::CoDIA.Extension.EDDDataTypes;

	public class DatasetMasterOnlineMenuContainer : MasterOnlineContainerBase
	{
		/// <summary>
		/// No constraints apply, and the entries come from a constant item list type.
		/// </summary>
		public EDDMenuDataObject OnlineIdentificationAreaMenu = new EDDMenuDataObject(OnlineIdentificationAreaMenu_Attrs);

		/// <summary>
		/// The array length must equal the number of attributes assigned: a larger length leaves
		/// null slots, and assigning past the end throws IndexOutOfRangeException.
		/// </summary>
		private static DataObjectDecoratorAttributeBase[] OnlineIdentificationAreaMenu_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[2];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDMenuValueListAttribute(typeof(OfflineIdentificationAreaMenuItemsList));

			return attributes;
		}

		/// <summary>
		/// Unlike the page menus below, its style is given by a string key rather than an
		/// EnumMenuStyle value.
		/// </summary>
		public EDDMenuDataObject OfflineIdentificationAreaParameters = new EDDMenuDataObject(OfflineIdentificationAreaParameters_Attrs);

		private static DataObjectDecoratorAttributeBase[] OfflineIdentificationAreaParameters_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[3];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDMenuValueListAttribute(typeof(OfflineIdentificationAreaParameterItemsList));
			attributes[2] = new ConstantEDDMenuStyleAttribute("IDENTIFICATION_AREA_PARAMETERS");

			return attributes;
		}

		/// <summary>
		/// The left and right identification-area menus differ only in item list type and style
		/// key.
		/// </summary>
		public EDDMenuDataObject IdentificationAreaMenuImageLeft = new EDDMenuDataObject(IdentificationAreaMenuImageLeft_Attrs);

		private static DataObjectDecoratorAttributeBase[] IdentificationAreaMenuImageLeft_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[3];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDMenuValueListAttribute(typeof(IdentificationAreaMenuImageLeftItemsList));
			attributes[2] = new ConstantEDDMenuStyleAttribute("IDENTIFICATION_AREA_LEFT_IMAGE");

			return attributes;
		}

		public EDDMenuDataObject IdentificationAreaMenuImageRight = new EDDMenuDataObject(IdentificationAreaMenuImageRight_Attrs);

		private static DataObjectDecoratorAttributeBase[] IdentificationAreaMenuImageRight_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[3];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDMenuValueListAttribute(typeof(IdentificationAreaMenuImageRightItemsList));
			attributes[2] = new ConstantEDDMenuStyleAttribute("IDENTIFICATION_AREA_RIGHT_IMAGE");

			return attributes;
		}

		/// <summary>
		/// Shown as a writable dialog, and it uses EDDMenuConstraintAttribute instead of
		/// NoConstraintsAttribute.
		/// </summary>
		public EDDMenuDataObject RootOfflineConfigPageWithDeviceImage = new EDDMenuDataObject(RootOfflineConfigPageWithDeviceImage_Attrs);

		private static DataObjectDecoratorAttributeBase[] RootOfflineConfigPageWithDeviceImage_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[5];
			attributes[0] = new EDDMenuConstraintAttribute();
			attributes[1] = new ConstantEDDMenuStyleAttribute(EnumMenuStyle.EM_Dialog);
			attributes[2] = new ConstantEDDMenuAccessAttribute(EnumMenuMethodAccess.EMAccess_Write);
			attributes[3] = new ConstantEDDMenuValueListAttribute(typeof(Root_OfflineConfigPageWithImage_MenuItemsList));
			// The label arguments name the DeviceModelResources set and a resource key, followed
			// by an identifier and literal label and description text.
			attributes[4] = new ConstantLabelAttribute("DeviceModelResources", "LevelflexFMP5x_Offline", "05fb0301-5b2e-0bfc-ec05-1b1ae5f2ee32", "Levelflex FMP5x", "Offline menu");

			return attributes;
		}

		/// <summary>
		/// This is the only menu in this container that carries ConstantEDDMenuEntryRootAttribute,
		/// and it is shown as a writable window, so its six attributes fill indices 0 to 5.
		/// </summary>
		public EDDMenuDataObject OnlineDeviceMenu = new EDDMenuDataObject(OnlineDeviceMenu_Attrs);

		private static DataObjectDecoratorAttributeBase[] OnlineDeviceMenu_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[6];
			attributes[0] = new EDDMenuConstraintAttribute();
			attributes[1] = new ConstantEDDMenuStyleAttribute(EnumMenuStyle.EM_Window);
			attributes[2] = new ConstantEDDMenuValueListAttribute(typeof(RootOfflineMenuItemsList));
			attributes[3] = new ConstantEDDMenuEntryRootAttribute();
			attributes[4] = new ConstantEDDMenuAccessAttribute(EnumMenuMethodAccess.EMAccess_Write);
			attributes[5] = new ConstantLabelAttribute("DeviceModelResources", "LevelflexFMP5x_Offline", "05fb0301-5b2e-0bfc-ec05-1b1ae2f6f542", "Levelflex FMP5x", "Offline menu");

			return attributes;
		}
		/// <summary>
		/// An image object with no constraints whose picture is the file fmp5x_small.jpg in the
		/// ImageResources set.
		/// </summary>
		public EDDImageDataObject AreaMenuImageLeft_1031338456_931197878_1_Image = new EDDImageDataObject(AreaMenuImageLeft_1031338456_931197878_1_Image_Attrs);

		private static DataObjectDecoratorAttributeBase[] AreaMenuImageLeft_1031338456_931197878_1_Image_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[2];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDImagePathAttribute("ImageResources", "fmp5x_small.jpg");

			return attributes;
		}
		/// <summary>
		/// Same form as the left image, pointing to ehlogo.gif in ImageResources.
		/// </summary>
		public EDDImageDataObject AreaMenuImageRight_1472403945_931197878_1_Image = new EDDImageDataObject(AreaMenuImageRight_1472403945_931197878_1_Image_Attrs);

		private static DataObjectDecoratorAttributeBase[] AreaMenuImageRight_1472403945_931197878_1_Image_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[2];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDImagePathAttribute("ImageResources", "ehlogo.gif");

			return attributes;
		}
		/// <summary>
		/// Download and Upload are the only menus here whose items come from a dynamic value list
		/// rather than a constant one, and both are read-only blocks.
		/// </summary>
		public EDDMenuDataObject Download_Root = new EDDMenuDataObject(Download_Root_Attrs);

		private static DataObjectDecoratorAttributeBase[] Download_Root_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[4];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDMenuStyleAttribute(EnumMenuStyle.EM_Block);
			attributes[2] = new ConstantEDDMenuAccessAttribute(EnumMenuMethodAccess.EMAccess_Read);
			attributes[3] = new DynamicEDDMenuValueListAttribute(typeof(Download_Root_MenuItemsList));

			return attributes;
		}
		public EDDMenuDataObject Upload_Root = new EDDMenuDataObject(Upload_Root_Attrs);

		private static DataObjectDecoratorAttributeBase[] Upload_Root_Attrs()
		{
			DataObjectDecoratorAttributeBase[] attributes = new DataObjectDecoratorAttributeBase[4];
			attributes[0] = new NoConstraintsAttribute();
			attributes[1] = new ConstantEDDMenuStyleAttribute(EnumMenuStyle.EM_Block);
			attributes[2] = new ConstantEDDMenuAccessAttribute(EnumMenuMethodAccess.EMAccess_Read);
			attributes[3] = new DynamicEDDMenuValueListAttribute(typeof(Upload_Root_MenuItemsList));

			return attributes;
		}
	}
}
