// Stand-in for the EDD part of the CoDIA data-object framework (menus, images, EDD parameters and
// the lists that fill menus), which comes with the FDT frame application and is not to be had
// here.
using System;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Extension.Frameworks.DataObjects;
using CoDIA.Extension.Frameworks.DataObjects.Attributes;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
using CoDIA.Infrastructure.Localization;

namespace CoDIA.Extension.EDDDataTypes
{
    /// <summary>
    /// Menu styles under the names of the three EDD generations the device models were made with.
    /// </summary>
    public enum EnumMenuStyle
    {
        MENU_STYLE_FIXED,
        MENU_STYLE_PAGE,
        MENU_STYLE_LIST,
        MENU,
        MAIN_MENU,
        PROCEDURE_IMMEDIATE,
        EM_Dialog,
        EM_Window,
        EM_Block
    }

    public enum EnumMenuMethodAccess
    {
        MENU_METHOD_AUTO,
        MENU_METHOD_MANUAL,
        SHOW,
        DO_METHOD,
        EMAccess_Write,
        EMAccess_Read
    }
}

namespace CoDIA.Extension.EDDDataTypes.ListItem
{
    /// <summary>
    /// An entry of a menu, naming the data object it shows.
    /// </summary>
    public abstract partial class MenuListItem
    {
        protected MenuListItem(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public partial class MenuMenuListItem : MenuListItem
    {
        public MenuMenuListItem(string menuName) : base(menuName)
        {
        }
    }

    public partial class ParameterMenuListItem : MenuListItem
    {
        public ParameterMenuListItem(string parameterName) : base(parameterName)
        {
        }
    }

    public partial class ImageMenuListItem : MenuListItem
    {
        public ImageMenuListItem(string imageName) : base(imageName)
        {
        }
    }

    /// <summary>
    /// Starts a new column after the given number of entries; it names nothing.
    /// </summary>
    public partial class ColumnbreakMenuListItem : MenuListItem
    {
        public ColumnbreakMenuListItem(int count) : base(null)
        {
        }
    }

    public partial interface IEnumListItem
    {
    }

    public partial class EnumListItem : IEnumListItem
    {
        /// <summary>
        /// This stub drops the value and the label, unlike the framework's entry, which keeps them,
        /// so reading Value, Description or Help through IEnumListItem throws here instead of
        /// giving them back.
        /// </summary>
        public EnumListItem(Enum value, LocalizedString label)
        {
        }

        public EnumListItem(Enum value, LocalizedString label, LocalizedImage image)
        {
        }
    }
}

namespace CoDIA.Extension.EDDDataTypes.List
{
    public partial interface IEDDMenuItemsListProvider
    {
        MenuListItem[] GetList();
    }

    public partial interface IEDDEnumerationListProvider
    {
        EnumItemsList GetList();
    }

    public partial class EnumItemsList
    {
        /// <summary>
        /// This stub drops the entries it is given, unlike the framework's list, which keeps them,
        /// so a list built here holds nothing.
        /// </summary>
        public EnumItemsList(params IEnumListItem[] items)
        {
        }
    }
}

namespace CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects
{
    /// <summary>
    /// A menu whose entries come from the list provider its value-list attribute names.
    /// </summary>
    public partial class EDDMenuDataObject : DataObjectBase
    {
        public EDDMenuDataObject(DataObjectContainerBase.AttributesProvider attributesProvider) : base(attributesProvider)
        {
        }

        public MenuListItem[] GetItems()
        {
            ConstantEDDMenuValueListAttribute constantList = GetAttribute<ConstantEDDMenuValueListAttribute>();
            DynamicEDDMenuValueListAttribute dynamicList = GetAttribute<DynamicEDDMenuValueListAttribute>();
            Type provider = constantList != null ? constantList.ItemsListProvider : dynamicList != null ? dynamicList.ItemsListProvider : null;
            return provider == null ? new MenuListItem[0] : ((IEDDMenuItemsListProvider)Activator.CreateInstance(provider)).GetList();
        }

        /// <summary>
        /// The menu, image or parameter that an entry names, beside this menu in its container;
        /// null when there is none of that kind.
        /// </summary>
        public DataObjectBase Resolve(MenuListItem item)
        {
            DataObjectBase found = item.Name == null ? null : Parent.FindDataObject(item.Name);
            if (item is MenuMenuListItem)
                return found as EDDMenuDataObject;
            if (item is ImageMenuListItem)
                return found as EDDImageDataObject;
            return found as ParameterBase;
        }
    }

    public partial class EDDImageDataObject : DataObjectBase
    {
        public EDDImageDataObject(DataObjectContainerBase.AttributesProvider attributesProvider) : base(attributesProvider)
        {
        }
    }

    public partial class EDDStringASCIIDataObject : StringDataObject
    {
        public EDDStringASCIIDataObject(DataObjectContainerBase.AttributesProvider attributesProvider) : base(attributesProvider)
        {
        }
    }

    public partial class EDDI32DataObject : ParameterBase
    {
        public EDDI32DataObject(DataObjectContainerBase.AttributesProvider attributesProvider) : base(attributesProvider)
        {
            ConstantI32DefaultAttribute defaultValue = GetAttribute<ConstantI32DefaultAttribute>();
            SetValue(defaultValue == null ? 0 : defaultValue.Value);
        }

        public int Value
        {
            get { return (int)GetValue(); }
            set { SetValue(value); }
        }
    }
}

namespace CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects.Constraints
{
    public partial class EDDMenuConstraintAttribute : DataObjectDecoratorAttributeBase
    {
    }
}

namespace CoDIA.Extension.Frameworks.EDDDataObjects.Attributes
{
    public partial class ConstantEDDMenuValueListAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantEDDMenuValueListAttribute(Type itemsListProvider)
        {
            ItemsListProvider = itemsListProvider;
        }

        public Type ItemsListProvider { get; private set; }
    }

    public partial class DynamicEDDMenuValueListAttribute : DataObjectDecoratorAttributeBase
    {
        public DynamicEDDMenuValueListAttribute(Type itemsListProvider)
        {
            ItemsListProvider = itemsListProvider;
        }

        public Type ItemsListProvider { get; private set; }
    }

    public partial class ConstantEDDMenuStyleAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantEDDMenuStyleAttribute(EnumMenuStyle style)
        {
        }

        public ConstantEDDMenuStyleAttribute(string styleKey)
        {
        }
    }

    public partial class ConstantEDDMenuAccessAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantEDDMenuAccessAttribute(EnumMenuMethodAccess access)
        {
        }
    }

    public partial class ConstantEDDMenuEntryRootAttribute : DataObjectDecoratorAttributeBase
    {
    }

    public partial class ConstantEDDImagePathAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantEDDImagePathAttribute(string resourceSet, string fileName)
        {
        }
    }

    public partial class EDDStringSizeAttribute : DataObjectDecoratorAttributeBase
    {
        public EDDStringSizeAttribute(int size)
        {
        }
    }
}
