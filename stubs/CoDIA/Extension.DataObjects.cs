// Stand-in for the data-object framework of CoDIA: device-model trees of containers and data
// objects, their decorator attributes, and dependencies that recalculate a data object when an
// argument changes. The framework comes with the FDT frame application and is not to be had here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoDIA.BasicDataTypes.Calc;
using CoDIA.Extension.Frameworks.DataObjects;
using CoDIA.Extension.Frameworks.DataObjects.Attributes;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.DataObjects.RulesAndDependencies;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Frameworks.BasicDataObjects.Framework;

namespace CoDIA.Frameworks.BasicDataObjects.Framework
{
    /// <summary>
    /// The top node of a data-object tree, where dotted paths are looked up.
    /// </summary>
    public partial interface IBasicDataObjectToplevelTreenode
    {
        DataObjectBase FindDataObject(string path);
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.Framework
{
    public abstract partial class DataObjectDecoratorAttributeBase
    {
    }

    /// <summary>
    /// A node of a device-model tree, with the decorators its attributes provider gives it.
    /// </summary>
    public abstract partial class DataObjectBase
    {
        protected DataObjectBase(DataObjectContainerBase.AttributesProvider attributesProvider)
        {
            Attributes = attributesProvider == null ? new DataObjectDecoratorAttributeBase[0] : attributesProvider();
        }

        public string Name { get; private set; }

        public DataObjectContainerBase Parent { get; private set; }

        public DataObjectDecoratorAttributeBase[] Attributes { get; private set; }

        public T GetAttribute<T>() where T : DataObjectDecoratorAttributeBase
        {
            return Attributes.OfType<T>().FirstOrDefault();
        }

        internal void Attach(DataObjectContainerBase parent, string name)
        {
            Parent = parent;
            Name = name;
        }
    }

    /// <summary>
    /// A container of the data objects and containers that its public fields hold; each child is
    /// known by its field name.
    /// </summary>
    public partial class DataObjectContainerBase : DataObjectBase, IBasicDataObjectToplevelTreenode
    {
        public delegate DataObjectDecoratorAttributeBase[] AttributesProvider();

        private readonly List<DataObjectBase> _children = new List<DataObjectBase>();

        public DataObjectContainerBase() : this(null)
        {
        }

        public DataObjectContainerBase(AttributesProvider attributesProvider) : base(attributesProvider)
        {
            // The field initializers of the derived classes have run by now.
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                DataObjectBase child = field.GetValue(this) as DataObjectBase;
                if (child == null)
                    continue;
                child.Attach(this, field.Name);
                _children.Add(child);
            }
        }

        public IList<DataObjectBase> Children
        {
            get { return _children.AsReadOnly(); }
        }

        public IBasicDataObjectToplevelTreenode ToplevelTreenode
        {
            get
            {
                DataObjectContainerBase top = this;
                while (top.Parent != null)
                    top = top.Parent;
                return top;
            }
        }

        /// <summary>
        /// Looks up a dotted path of child names below this container; "$" stands for the top of
        /// the tree. Null when a name is not there.
        /// </summary>
        public DataObjectBase FindDataObject(string path)
        {
            DataObjectBase node = this;
            foreach (string name in path.Split('.'))
            {
                if (name == "$")
                {
                    node = (DataObjectContainerBase)ToplevelTreenode;
                    continue;
                }
                DataObjectContainerBase container = node as DataObjectContainerBase;
                node = container == null ? null : container._children.FirstOrDefault(c => c.Name == name);
                if (node == null)
                    return null;
            }
            return node;
        }

        /// <summary>
        /// Creates the dependencies that the data objects below declare, each bound to the
        /// argument its path names.
        /// </summary>
        public void BindDependencies()
        {
            foreach (DataObjectBase child in _children)
            {
                DataObjectContainerBase container = child as DataObjectContainerBase;
                if (container != null)
                    container.BindDependencies();
                foreach (DependencyAttribute declaration in child.Attributes.OfType<DependencyAttribute>())
                {
                    AttributeDependency dependency = (AttributeDependency)Activator.CreateInstance(declaration.DependencyClass);
                    dependency.Bind(child, new[] { FindDataObject(declaration.ArgumentPath) });
                }
            }
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects
{
    /// <summary>
    /// A data object with a value; its dependencies hear when the value changes.
    /// </summary>
    public abstract partial class ParameterBase : DataObjectBase
    {
        private object _value;

        protected ParameterBase(DataObjectContainerBase.AttributesProvider attributesProvider) : base(attributesProvider)
        {
        }

        public event EventHandler ValueChanged;

        protected object GetValue()
        {
            return _value;
        }

        protected void SetValue(object value)
        {
            _value = value;
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }
    }

    public partial class StringDataObject : ParameterBase
    {
        public StringDataObject(DataObjectContainerBase.AttributesProvider attributesProvider) : base(attributesProvider)
        {
            ConstantStringDefaultAttribute defaultValue = GetAttribute<ConstantStringDefaultAttribute>();
            if (defaultValue != null)
                SetValue(defaultValue.Value);
        }

        public string Value
        {
            get { return (string)GetValue(); }
            set { SetValue(value); }
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.DataObjects.Framework
{
    public static partial class CommonContainerAttrProviders
    {
        public static DataObjectDecoratorAttributeBase[] NoAttribute()
        {
            return new DataObjectDecoratorAttributeBase[0];
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.Attributes
{
    public partial class NoConstraintsAttribute : DataObjectDecoratorAttributeBase
    {
    }

    public partial class NotPersistentAttribute : DataObjectDecoratorAttributeBase
    {
    }

    public partial class ConstantLabelAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantLabelAttribute(string resourceSet, string key, string guid, string defaultText, string description)
        {
        }
    }

    public partial class ConstantHelpAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantHelpAttribute(string resourceSet, string key, string guid, string defaultText, string description)
        {
        }
    }

    public partial class ConstantHelpLinkAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantHelpLinkAttribute(string helpLink)
        {
        }
    }

    public partial class DeviceReadableWritableAttribute : DataObjectDecoratorAttributeBase
    {
        public DeviceReadableWritableAttribute(bool readable, bool writable)
        {
        }
    }

    public partial class ConstantStringDefaultAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantStringDefaultAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }

    public partial class ConstantStringValidationRegexAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantStringValidationRegexAttribute(string pattern)
        {
        }
    }

    public partial class ConstraintAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstraintAttribute(Type rule)
        {
        }
    }

    public partial class ConstantI32DefaultAttribute : DataObjectDecoratorAttributeBase
    {
        public ConstantI32DefaultAttribute(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }

    /// <summary>
    /// Declares a dependency class that calculates the data object from the data object at the
    /// argument path.
    /// </summary>
    public partial class DependencyAttribute : DataObjectDecoratorAttributeBase
    {
        public DependencyAttribute(Type dependencyClass, string argumentPath)
        {
            DependencyClass = dependencyClass;
            ArgumentPath = argumentPath;
        }

        public Type DependencyClass { get; private set; }

        public string ArgumentPath { get; private set; }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.Constraints
{
    public partial class StringRegexValidationMatchRule
    {
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.HART.Attributes
{
    public partial class CommunicationConfigHARTAttribute : DataObjectDecoratorAttributeBase
    {
        public CommunicationConfigHARTAttribute(int command)
        {
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.RulesAndDependencies
{
    /// <summary>
    /// Calculates its data object from its arguments, again each time an argument's value
    /// changes.
    /// </summary>
    public abstract partial class AttributeDependency
    {
        protected DataObjectBase[] _arguments;

        public DataObjectBase DataObject { get; private set; }

        public abstract void DoCalculate(CalcInfo calcInfo);

        internal void Bind(DataObjectBase dataObject, DataObjectBase[] arguments)
        {
            DataObject = dataObject;
            _arguments = arguments;
            foreach (ParameterBase argument in arguments.OfType<ParameterBase>())
                argument.ValueChanged += delegate { DoCalculate(new CalcInfo()); };
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP
{
    public partial class CIPPathDataObject : ParameterBase
    {
        public CIPPathDataObject(DataObjectContainerBase.AttributesProvider attributesProvider) : base(attributesProvider)
        {
        }

        public CIPPath Value
        {
            get { return (CIPPath)GetValue(); }
            set { SetValue(value); }
        }
    }

    /// <summary>
    /// Where the device sits on the network: the CIP path to it.
    /// </summary>
    public partial class CIPAddressContainer : DataObjectContainerBase
    {
        public CIPPathDataObject CIPPath = new CIPPathDataObject(null);
    }

    /// <summary>
    /// Root of a CIP device model; every one carries the device's CIP address.
    /// </summary>
    public abstract partial class CIPDeviceModelContainerBase : DataObjectContainerBase
    {
        public CIPAddressContainer CIPAddress = new CIPAddressContainer();
    }

    public partial class CIPOfflineMasterBase : CIPDeviceModelContainerBase
    {
    }

    public partial class CIPOnlineMasterBase : CIPDeviceModelContainerBase
    {
    }

    public partial class CIPOfflineSessionBase : CIPDeviceModelContainerBase
    {
    }

    public partial class CIPOnlineSessionBase : CIPDeviceModelContainerBase
    {
    }
}
