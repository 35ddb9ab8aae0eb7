/*
 * XmlSerializer types for the menu-structure part. The MenuStructure root holds a read-from-device
 * menu and a write-to-device menu. Each is a tree in which menus nest inside Items, and the leaves
 * are parameter names.
 */
namespace DEHFile.xDEH.Schemas.DEH_MenuStructure
{
    using System.Xml.Serialization;

    // The types of DEH_MenuStructure.xsd: the menus whose parameters an upload reads from and a
    // download writes to the device.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_MenuStructure")]
    [System.Xml.Serialization.XmlRootAttribute("MenuStructure", Namespace="http://www.vendor.example/2017/DEH_MenuStructure", IsNullable=false)]
    public class MenuStructureType {
        [XmlElement]
        public MenuType ReadFromDevice { get; set; }

        [XmlElement]
        public MenuType WriteToDevice { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_MenuStructure")]
    public class MenuType {
        [XmlElement]
        public MenuItemsType Items { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_MenuStructure")]
    public class MenuItemsType {
        /// <summary>
        /// A mixed list kept in document order: a Menu element gives a MenuType and a Parameter
        /// element gives its text as a string. Code walking the tree must therefore test each
        /// item's type.
        /// </summary>
        [XmlElement("Menu", typeof(MenuType))]
        [XmlElement("Parameter", typeof(string))]
        public object[] Items { get; set; }
    }
}
