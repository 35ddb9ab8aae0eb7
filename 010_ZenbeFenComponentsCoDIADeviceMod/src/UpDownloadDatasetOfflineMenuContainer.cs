/*
 * Declares download and upload root menus for an offline session container. Each is a public
 * EDDMenuDataObject whose constructor receives a static factory that returns its decorator
 * attributes. Both factories fill four slots: no constraints, FIXED style, AUTO access and a
 * dynamic value list naming the item list type. The two differ only in that type.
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
    /// Inherits from SessionOfflineContainerBase, while DatasetSessionOnlineMenuContainer declares
    /// the same two menus on the online session base.
    /// </summary>
    public class UpDownloadDatasetOfflineMenuContainer : SessionOfflineContainerBase
    {
        #region Download_Root attribute generation
        static DataObjectDecoratorAttributeBase[] Download_Root_Attrs()
        {
            // The length 4 must match the filled slots; a fifth assignment would throw
            // IndexOutOfRangeException when the factory runs.
            DataObjectDecoratorAttributeBase[] l_Attr = new DataObjectDecoratorAttributeBase[4];
            l_Attr[0] = new global::CoDIA.Extension.Frameworks.DataObjects.Attributes.NoConstraintsAttribute();
            l_Attr[1] = new ConstantEDDMenuStyleAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuStyle.MENU_STYLE_FIXED);
            l_Attr[2] = new ConstantEDDMenuAccessAttribute(global::CoDIA.Extension.EDDDataTypes.EnumMenuMethodAccess.MENU_METHOD_AUTO);
            l_Attr[3] = new DynamicEDDMenuValueListAttribute(typeof(Download_Root_MenuItemsList));
            return l_Attr;
        }
        #endregion Download_Root attribute generation

        /// <summary>
        /// Passed as a method group, so the constructor gets a delegate to the factory rather than
        /// the array itself.
        /// </summary>
        public EDDMenuDataObject Download_Root = new EDDMenuDataObject(Download_Root_Attrs);

        #region Upload_Root attribute generation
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

        public EDDMenuDataObject Upload_Root = new EDDMenuDataObject(Upload_Root_Attrs);

    }
}
