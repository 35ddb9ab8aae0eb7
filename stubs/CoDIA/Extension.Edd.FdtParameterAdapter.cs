// Stand-in for the parts of the CoDIA EDD types that the FDT parameter adapter calls: the validity
// of menu entries, the value a menu or container reads as, enumeration lists and the EDD variable
// types. The framework comes with the FDT frame application and is not to be had here.
using System;
using System.Collections;
using System.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes.ListItem;

namespace CoDIA.Extension.EDDDataTypes.ListItem
{
    public partial class MenuListItem
    {
        private bool _invalid;

        /// <summary>
        /// False for an entry that its conditions hide; entries are valid unless set otherwise.
        /// </summary>
        public bool Validity
        {
            get { return !_invalid; }
            set { _invalid = !value; }
        }
    }

    /// <summary>
    /// An entry of an enumeration: its value and the resource keys of its texts.
    /// </summary>
    public partial interface IEnumListItem
    {
        uint Value { get; }

        string Description { get; }

        string Help { get; }

        bool Validity { get; }
    }

    public partial interface IBitEnumListItem
    {
        uint Value { get; }

        string Description { get; }

        string Help { get; }

        bool Validity { get; }
    }

    /// <summary>
    /// The entries that the device model declares keep neither their value nor their texts in this
    /// stand-in, so the enumeration utilities can't read them.
    /// </summary>
    public partial class EnumListItem
    {
        uint IEnumListItem.Value
        {
            get { throw new NotSupportedException("The enumeration entries of the device model keep no value here."); }
        }

        string IEnumListItem.Description
        {
            get { throw new NotSupportedException("The enumeration entries of the device model keep no description here."); }
        }

        string IEnumListItem.Help
        {
            get { throw new NotSupportedException("The enumeration entries of the device model keep no help here."); }
        }

        bool IEnumListItem.Validity
        {
            get { return true; }
        }
    }
}

namespace CoDIA.Extension.EDDDataTypes.List
{
    public partial interface IEnumItemsList : IEnumerable
    {
        IEnumListItem[] GetValidItems(uint value);
    }

    public partial interface IBitEnumItemsList : IEnumerable
    {
    }

    /// <summary>
    /// What a menu, or a container of parameters, reads as through data access: its entries, with
    /// the path of the container their names are relative to.
    /// </summary>
    public partial class MenuValue : CoDIAValue
    {
        public MenuValue(string containerPath, MenuListItem[] items)
        {
            ContainerPath = containerPath;
            Items = items;
        }

        public string ContainerPath { get; private set; }

        public MenuListItem[] Items { get; private set; }

        /// <summary>
        /// The dotted path of the data object that an entry names.
        /// </summary>
        public string PathOf(MenuListItem item)
        {
            return string.IsNullOrEmpty(ContainerPath) ? item.Name : ContainerPath + "." + item.Name;
        }

        public string ToXmlString()
        {
            return string.Join(" ", Items.Where(i => i.Name != null).Select(i => i.Name).ToArray());
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new MenuValue(ContainerPath, text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => (MenuListItem)new ParameterMenuListItem(n)).ToArray());
        }
    }
}

namespace CoDIA.Extension.EDDDataTypes.VariableType
{
    /// <summary>
    /// The type of an EDD variable.
    /// </summary>
    public abstract partial class EDDVariableType
    {
    }

    public partial class Float : EDDVariableType { }

    public partial class Double : EDDVariableType { }

    public partial class Integer : EDDVariableType { }

    public partial class UnsignedInteger : EDDVariableType { }

    public partial class Enumerated : EDDVariableType { }

    public partial class BitEnumerated : EDDVariableType { }

    public partial class Index : EDDVariableType { }

    public partial class ASCII : EDDVariableType { }

    public partial class PackedAscii : EDDVariableType { }

    public partial class Password : EDDVariableType { }

    public partial class Bitstring : EDDVariableType { }

    public partial class Time : EDDVariableType { }

    public partial class DateAndTime : EDDVariableType { }

    public partial class Duration : EDDVariableType { }
}
