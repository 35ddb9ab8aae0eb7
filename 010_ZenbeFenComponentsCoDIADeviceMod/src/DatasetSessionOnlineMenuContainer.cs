/*
 * Declares the menu and image data objects of an online session as public fields. Each field is
 * built by passing a static attribute factory to the data object's constructor. Each factory fills
 * a fixed-size array of decorator attributes: a constraint attribute first, then whichever of menu
 * style, access mode, item list type, entry-root marker, label or image path the object uses. Each
 * menu names the type holding its entries through a value-list attribute. No factory here calls
 * another; each one is referenced only by its field initializer.
 */
using CoDIA.Extension.Frameworks.DataObjects.ChannelFramework;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.EDDDataObjects.Framework;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Communication;
using CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.Data;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    /// The only parent is the empty SessionOnlineContainerBase, so inherited behaviour comes from
    /// CIPOnlineSessionBase. This class adds field declarations only, and their initializers run
    /// once per instance in declaration order.
    /// </summary>
    public class DatasetSessionOnlineMenuContainer : SessionOnlineContainerBase
    {
        #region OnlineIdentificationAreaMenu attribute generation
        /// <summary>
        /// Used by the OnlineIdentificationAreaMenu field below. It sets no style, access or label,
        /// only no constraints plus the item list.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] OfflineIdentificationAreaMenu_Attrs()
        {
            // The array length must equal the number of slots filled below. Adding an attribute
            // without growing the array throws IndexOutOfRangeException when the factory runs, and
            // an unfilled slot stays null.
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[2];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            // Passes the item list as a Type rather than an instance, so no item list object is
            // created here.
            l_Attr[1] = new ConstantEDDMenuValueListAttribute(typeof(OfflineIdentificationAreaMenuItemsList));
            return l_Attr;
        }
        #endregion OnlineIdentificationAreaMenu attribute generation

        /// <summary>
        /// The method group is passed without parentheses, so the constructor receives a delegate
        /// to the factory rather than an attribute array. When it is invoked is up to
        /// EDDMenuDataObject.
        /// </summary>
        public EDDMenuDataObject OnlineIdentificationAreaMenu = new EDDMenuDataObject(OfflineIdentificationAreaMenu_Attrs);

        #region OfflineIdentificationAreaParameters attribute generation
        static DataObjectDecoratorAttributeBase[] OfflineIdentificationAreaParameters_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[3];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDMenuValueListAttribute(typeof(OfflineIdentificationAreaParameterItemsList));
            // Here the style is a string name rather than an EnumMenuStyle value, as it also is in
            // both image-area menu factories below.
            l_Attr[2] = new ConstantEDDMenuStyleAttribute("IDENTIFICATION_AREA_PARAMETERS");
            return l_Attr;
        }
        #endregion OfflineIdentificationAreaParameters attribute generation

        public EDDMenuDataObject OfflineIdentificationAreaParameters = new EDDMenuDataObject(OfflineIdentificationAreaParameters_Attrs);

        #region IdentificationAreaMenuImageLeft attribute generation
        /// <summary>
        /// Same three-slot layout as the parameters factory, and the right-image factory follows it
        /// too; only the item list type and the style string differ.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] IdentificationAreaMenuImageLeft_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[3];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDMenuValueListAttribute(typeof(IdentificationAreaMenuImageLeftItemsList));
            l_Attr[2] = new ConstantEDDMenuStyleAttribute("IDENTIFICATION_AREA_LEFT_IMAGE");
            return l_Attr;
        }
        #endregion IdentificationAreaMenuImageLeft attribute generation

        public EDDMenuDataObject IdentificationAreaMenuImageLeft = new EDDMenuDataObject(IdentificationAreaMenuImageLeft_Attrs);


        #region IdentificationAreaMenuImageRight attribute generation
        /// <summary>
        /// Mirrors the left-image factory, using the right-hand item list and style string.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] IdentificationAreaMenuImageRight_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[3];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDMenuValueListAttribute(typeof(IdentificationAreaMenuImageRightItemsList));
            l_Attr[2] = new ConstantEDDMenuStyleAttribute("IDENTIFICATION_AREA_RIGHT_IMAGE");
            return l_Attr;
        }
        #endregion IdentificationAreaMenuImageRight attribute generation

        public EDDMenuDataObject IdentificationAreaMenuImageRight = new EDDMenuDataObject(IdentificationAreaMenuImageRight_Attrs);

        #region RootOnlineConfigPageWithDeviceImage attribute generation
        /// <summary>
        /// Builds RootOnlineConfigPageWithDeviceImage with five slots: page style, manual access
        /// and a label. Unlike the three list menus below, it has no entry-root marker.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] RootOfflineConfigPageWithDeviceImage_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[5];
            // Menus that carry a label use EDDMenuConstraintAttribute in slot 0, while the
            // unlabeled menus and both images use NoConstraintsAttribute.
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects.Constraints.EDDMenuConstraintAttribute();
            l_Attr[1] = new ConstantEDDMenuStyleAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuStyle.MENU_STYLE_PAGE);
            l_Attr[2] = new ConstantEDDMenuAccessAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuMethodAccess.MENU_METHOD_MANUAL);
            l_Attr[3] = new ConstantEDDMenuValueListAttribute(typeof(Root_OfflineConfigPageWithImage_MenuItemsList));
            // All four labels in this class share the first two arguments. The last text differs
            // for each menu, and this page menu's third argument differs from the other three.
            l_Attr[4] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.ConstantLabelAttribute(@"DeviceModelResources", @"LevelflexFMP5x_Offline", @"05fb0301-5b2e-0bfc-ec05-1b1ae5f2ee32", @"Levelflex FMP5x", @"Offline menu");
            return l_Attr;
        }
        #endregion RootOnlineConfigPageWithDeviceImage attribute generation

        public EDDMenuDataObject RootOnlineConfigPageWithDeviceImage = new EDDMenuDataObject(RootOfflineConfigPageWithDeviceImage_Attrs);

        #region OnlineDeviceMenu attribute generation
        /// <summary>
        /// Builds OnlineDeviceMenu. RootDiagnosis_Attrs and RootMeasuredValues_Attrs repeat this
        /// six-slot layout and differ only in item list type and final label text.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] OfflineDeviceMenu_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[6];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects.Constraints.EDDMenuConstraintAttribute();
            l_Attr[1] = new ConstantEDDMenuStyleAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuStyle.MENU_STYLE_LIST);
            l_Attr[2] = new ConstantEDDMenuValueListAttribute(typeof(RootOnlineMenuItemsList));
            // Marks this list menu as an entry root, as the diagnosis and measured-values menus
            // are too; the page menu above has no such marker.
            l_Attr[3] = new ConstantEDDMenuEntryRootAttribute();
            // Uses AUTO access, where the page menu uses MANUAL.
            l_Attr[4] = new ConstantEDDMenuAccessAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuMethodAccess.MENU_METHOD_AUTO);
            l_Attr[5] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.ConstantLabelAttribute(@"DeviceModelResources", @"LevelflexFMP5x_Offline", @"05fb0301-5b2e-0bfc-ec05-1b1ae2f6f542", @"Levelflex FMP5x", @"Online menu");
            return l_Attr;
        }
        #endregion OnlineDeviceMenu attribute generation

        public EDDMenuDataObject OnlineDeviceMenu = new EDDMenuDataObject(OfflineDeviceMenu_Attrs);

        #region RootDiagnosis attribute generation

        static DataObjectDecoratorAttributeBase[] RootDiagnosis_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[6];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects.Constraints.EDDMenuConstraintAttribute();
            l_Attr[1] = new ConstantEDDMenuStyleAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuStyle.MENU_STYLE_LIST);
            l_Attr[2] = new ConstantEDDMenuValueListAttribute(typeof(RootDiagnosisMenuItemsList));
            l_Attr[3] = new ConstantEDDMenuEntryRootAttribute();
            l_Attr[4] = new ConstantEDDMenuAccessAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuMethodAccess.MENU_METHOD_AUTO);
            l_Attr[5] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.ConstantLabelAttribute(@"DeviceModelResources", @"LevelflexFMP5x_Offline", @"05fb0301-5b2e-0bfc-ec05-1b1ae2f6f542", @"Levelflex FMP5x", @"Diagnosis menu");
            return l_Attr;
        }

        #endregion RootDiagnosis attribute generation

        public EDDMenuDataObject RootDiagnosis = new EDDMenuDataObject(RootDiagnosis_Attrs);

        #region RootMeasuredValues attribute generation

        static DataObjectDecoratorAttributeBase[] RootMeasuredValues_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[6];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects.Constraints.EDDMenuConstraintAttribute();
            l_Attr[1] = new ConstantEDDMenuStyleAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuStyle.MENU_STYLE_LIST);
            l_Attr[2] = new ConstantEDDMenuValueListAttribute(typeof(RootMeasuredValuesMenuItemsList));
            l_Attr[3] = new ConstantEDDMenuEntryRootAttribute();
            l_Attr[4] = new ConstantEDDMenuAccessAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuMethodAccess.MENU_METHOD_AUTO);
            l_Attr[5] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.ConstantLabelAttribute(@"DeviceModelResources", @"LevelflexFMP5x_Offline", @"05fb0301-5b2e-0bfc-ec05-1b1ae2f6f542", @"Levelflex FMP5x", @"Measured values menu");
            return l_Attr;
        }

        #endregion RootMeasuredValues attribute generation

        public EDDMenuDataObject RootMeasuredValues = new EDDMenuDataObject(RootMeasuredValues_Attrs);

        #region AreaMenuImageLeft_1031338456_931197878_1_Image attribute generation
        /// <summary>
        /// Image factories fill only two slots: no constraints, and an image path given as a
        /// resource set plus a file name. They set no style, access or label.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] AreaMenuImageLeft_1031338456_931197878_1_Image_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[2];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDImagePathAttribute(@"ImageResources", @"fmp5x_small.jpg");
            return l_Attr;
        }
        #endregion AreaMenuImageLeft_1031338456_931197878_1_Image attribute generation

        /// <summary>
        /// The link to the factory is the explicit method reference in this initializer, not the
        /// shared name, so renaming the field leaves its attributes unchanged.
        /// </summary>
        public EDDImageDataObject AreaMenuImageLeft_1031338456_931197878_1_Image = new EDDImageDataObject(AreaMenuImageLeft_1031338456_931197878_1_Image_Attrs);

        #region AreaMenuImageRight_1472403945_931197878_1_Image attribute generation
        /// <summary>
        /// Same two-slot layout as the left image, with a different file from the same resource
        /// set.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] AreaMenuImageRight_1472403945_931197878_1_Image_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[2];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDImagePathAttribute(@"ImageResources", @"ehlogo.gif");
            return l_Attr;
        }
        #endregion AreaMenuImageRight_1472403945_931197878_1_Image attribute generation

        public EDDImageDataObject AreaMenuImageRight_1472403945_931197878_1_Image = new EDDImageDataObject(AreaMenuImageRight_1472403945_931197878_1_Image_Attrs);




        #region Download_Root attribute generation
        /// <summary>
        /// The download and upload roots use FIXED style, AUTO access and no label. They name their
        /// items through the dynamic value-list attribute rather than the constant one the other
        /// menus use.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] Download_Root_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[4];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDMenuStyleAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuStyle.MENU_STYLE_FIXED);
            l_Attr[2] = new ConstantEDDMenuAccessAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuMethodAccess.MENU_METHOD_AUTO);
            // Slot order differs between factories: the value list sits last here but in slot 1 or
            // 2 elsewhere.
            l_Attr[3] = new DynamicEDDMenuValueListAttribute(typeof(Download_Root_MenuItemsList));
            return l_Attr;
        }
        #endregion Download_Root attribute generation

        /// <summary>
        /// UpDownloadDatasetOfflineMenuContainer declares a field with this name and the same
        /// attributes. They belong to separate classes, so the names do not clash.
        /// </summary>
        public EDDMenuDataObject Download_Root = new EDDMenuDataObject(Download_Root_Attrs);

        #region Upload_Root attribute generation
        /// <summary>
        /// Identical to Download_Root_Attrs except for the item list type.
        /// </summary>
        static DataObjectDecoratorAttributeBase[] Upload_Root_Attrs()
        {
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[4];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDMenuStyleAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuStyle.MENU_STYLE_FIXED);
            l_Attr[2] = new ConstantEDDMenuAccessAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuMethodAccess.MENU_METHOD_AUTO);
            l_Attr[3] = new DynamicEDDMenuValueListAttribute(typeof(Upload_Root_MenuItemsList));
            return l_Attr;
        }
        #endregion Upload_Root attribute generation

        /// <summary>
        /// Each container instance gets its own Upload_Root object, because instance field
        /// initializers run per instance.
        /// </summary>
        public EDDMenuDataObject Upload_Root = new EDDMenuDataObject(Upload_Root_Attrs);

    }
}
