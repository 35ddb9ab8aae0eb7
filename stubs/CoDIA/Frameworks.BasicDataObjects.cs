// Stand-in for the basic data-object framework of CoDIA (containers whose data objects are created
// by InitializeFull from their fields and field attributes), which comes with the FDT frame
// application and is not to be had here. The containers and data objects join the data-object
// trees of the extension framework, so paths resolve through both.
using System;
using System.Reflection;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.Frameworks.DataObjects;
using CoDIA.Extension.Frameworks.DataObjects.Framework;

namespace CoDIA.Frameworks.BasicDataObjects
{
    /// <summary>
    /// The data object is saved with the dataset.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public partial class PersistentAttribute : Attribute
    {
    }

    /// <summary>
    /// Data access may write the data object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public partial class DAWritableAttribute : Attribute
    {
    }

    /// <summary>
    /// The value InitializeFull gives the data object of the field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract partial class DataObjectDefaultAttribute : Attribute
    {
        internal abstract CoDIAValue Value { get; }
    }

    public partial class StringDefaultAttribute : DataObjectDefaultAttribute
    {
        private readonly string _value;

        public StringDefaultAttribute(string value)
        {
            _value = value;
        }

        internal override CoDIAValue Value
        {
            get { return new StringValue(_value); }
        }
    }

    public partial class U8DefaultAttribute : DataObjectDefaultAttribute
    {
        private readonly byte _value;

        public U8DefaultAttribute(byte value)
        {
            _value = value;
        }

        internal override CoDIAValue Value
        {
            get { return new NumberValue(_value); }
        }
    }

    public partial class U16DefaultAttribute : DataObjectDefaultAttribute
    {
        private readonly ushort _value;

        public U16DefaultAttribute(ushort value)
        {
            _value = value;
        }

        internal override CoDIAValue Value
        {
            get { return new NumberValue(_value); }
        }
    }

    /// <summary>
    /// A data object whose value is a CoDIA value.
    /// </summary>
    public abstract partial class ValueObject : ParameterBase
    {
        protected CoDIAValue _value;

        protected ValueObject() : base(null)
        {
        }

        public CoDIAValue VariantValue
        {
            get { return _value; }
            set
            {
                _value = value;
                SetValue(value);
            }
        }

        /// <summary>
        /// True when the field carries [DAWritable].
        /// </summary>
        public bool Writable { get; internal set; }

        protected void SetInitialValue(CoDIAValue value)
        {
            _value = value;
        }
    }

    public partial class StringDataObject : ValueObject
    {
        public StringDataObject()
        {
            SetInitialValue(new StringValue(string.Empty));
        }

        public string Value
        {
            get { return ((StringValue)VariantValue).Value; }
            set { VariantValue = new StringValue(value); }
        }
    }

    public partial class U8DataObject : ValueObject
    {
        public U8DataObject()
        {
            SetInitialValue(new NumberValue((byte)0));
        }

        public byte Value
        {
            get { return ((IU8DataType)VariantValue).Value; }
            set { VariantValue = new NumberValue(value); }
        }
    }

    public partial class U16DataObject : ValueObject
    {
        public U16DataObject()
        {
            SetInitialValue(new NumberValue((ushort)0));
        }

        public ushort Value
        {
            get { return ((IU16DataType)VariantValue).Value; }
            set { VariantValue = new NumberValue(value); }
        }
    }

    public partial class U32DataObject : ValueObject
    {
        public U32DataObject()
        {
            SetInitialValue(new NumberValue(0u));
        }

        public uint Value
        {
            get { return ((IU32DataType)VariantValue).Value; }
            set { VariantValue = new NumberValue(value); }
        }
    }

    /// <summary>
    /// A container whose data-object fields stay empty until InitializeFull creates them.
    /// </summary>
    public abstract partial class BasicDataObjectContainerBase : DataObjectContainerBase
    {
        /// <summary>
        /// Names the container and creates a data object for each empty data-object field, with
        /// the default and the access its field attributes give.
        /// </summary>
        public void InitializeFull(string name)
        {
            Attach(null, name);
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!typeof(ValueObject).IsAssignableFrom(field.FieldType) || field.GetValue(this) != null)
                    continue;
                ValueObject dataObject = (ValueObject)Activator.CreateInstance(field.FieldType);
                DataObjectDefaultAttribute defaultValue = (DataObjectDefaultAttribute)Attribute.GetCustomAttribute(field, typeof(DataObjectDefaultAttribute));
                if (defaultValue != null)
                    dataObject.VariantValue = defaultValue.Value;
                dataObject.Writable = Attribute.IsDefined(field, typeof(DAWritableAttribute));
                field.SetValue(this, dataObject);
                AddChild(dataObject, field.Name);
            }
        }

        public DataObjectContainerBase Treenode
        {
            get { return this; }
        }
    }
}
