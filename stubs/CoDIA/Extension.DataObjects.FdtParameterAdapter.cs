// Stand-in for the parts of the CoDIA data-object framework that the FDT parameter adapter calls on
// the data-object trees: adding a module's containers under the top node, transactions, raw
// values, and the CIP and FLEX path values. The framework comes with the FDT frame application and
// is not to be had here.
using System;
using System.Xml.Serialization;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.FLEX;

namespace CoDIA.Frameworks.BasicDataObjects.Framework
{
    public partial interface IBasicDataObjectToplevelTreenode
    {
        /// <summary>
        /// Subnodes may be added only while the tree is being decorated.
        /// </summary>
        bool Decorating { get; set; }

        void AddSubnode(DataObjectContainerBase subnode);

        /// <summary>
        /// Ends the transaction in which data objects of the tree were written.
        /// </summary>
        void TransactionFinished();
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.Framework
{
    public partial class DataObjectContainerBase
    {
        public bool Decorating { get; set; }

        /// <summary>
        /// Raised on the top node when a transaction has ended.
        /// </summary>
        public event EventHandler TransactionCompleted;

        public void AddSubnode(DataObjectContainerBase subnode)
        {
            if (!Decorating)
                throw new InvalidOperationException("Subnodes are added only while the tree is decorated.");
            AddChild(subnode, subnode.Name);
        }

        public void TransactionFinished()
        {
            if (TransactionCompleted != null)
                TransactionCompleted(this, EventArgs.Empty);
        }

        internal void AddChild(DataObjectBase child, string name)
        {
            child.Attach(this, name);
            _children.Add(child);
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects
{
    public partial class ParameterBase
    {
        /// <summary>
        /// The value as the data object holds it, for the framework's data access.
        /// </summary>
        internal object RawValue
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP
{
    public partial class CIPPathValue : CoDIAValue
    {
        public CIPPathValue(CIPPath value)
        {
            Value = value;
        }

        public CIPPath Value { get; private set; }

        public string ToXmlString()
        {
            CIPNodeID node = Value == null ? null : Value.CIPNodeID;
            if (node == null)
                return string.Empty;
            return node.ExtendedIdentifier != null ? node.ExtendedIdentifier.extendedIdentifier : node.ShortIdentifier.shortIdentifier.ToString();
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new CIPPathValue(new CIPPath(new CIPNodeID(new Services.Implementation.Application.Communication.TransactionManagementService.CIP.ExtendedIdentifier(text))));
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.FLEX
{
    public partial class FLEXNodeIDValue : CoDIAValue
    {
        public FLEXNodeIDValue(FLEXNodeID value)
        {
            Value = value;
        }

        public FLEXNodeID Value { get; private set; }

        public string ToXmlString()
        {
            return Value.ExtendedIdentifier != null ? Value.ExtendedIdentifier.extendedIdentifier : Value.ShortIdentifier.shortIdentifier.ToString();
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new FLEXNodeIDValue(new FLEXNodeID(new Services.Implementation.Application.Communication.TransactionManagementService.FLEX.ExtendedIdentifier(text)));
        }
    }
}

namespace CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP
{
    /// <summary>
    /// A node reached by its number on the network segment.
    /// </summary>
    public partial class ShortIdentifier
    {
        [XmlAttribute]
        public byte shortIdentifier;

        public ShortIdentifier()
        {
        }
    }

    public partial class ExtendedIdentifier
    {
        public ExtendedIdentifier()
        {
        }

        [XmlAttribute("extendedIdentifier")]
        public string ExtendedIdentifierText
        {
            get { return extendedIdentifier; }
            set { extendedIdentifier = value; }
        }
    }

    /// <summary>
    /// The node of a CIP path, by its extended or its short identifier; it reads from and writes
    /// to XML as the bus information carries it.
    /// </summary>
    public partial class CIPNodeID
    {
        public CIPNodeID()
        {
        }

        [XmlElement("ShortIdentifier")]
        public ShortIdentifier ShortIdentifier { get; set; }
    }

    public partial class CIPObjectId
    {
        public CIPObjectId()
        {
        }
    }

    /// <summary>
    /// An object address given as the hex text of an EDS path.
    /// </summary>
    public partial class HexAddress
    {
        [XmlAttribute]
        public string hexAddress;

        public HexAddress()
        {
        }

        public HexAddress(string hexAddress)
        {
            this.hexAddress = hexAddress;
        }
    }

    public partial class CIPObjectAddress
    {
        public HexAddress HexAddress;

        public CIPObjectAddress()
        {
        }

        public CIPObjectAddress(HexAddress hexAddress)
        {
            HexAddress = hexAddress;
        }
    }
}

namespace CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.FLEX
{
    public partial class ExtendedIdentifier
    {
        [XmlAttribute]
        public string extendedIdentifier;

        public ExtendedIdentifier()
        {
        }

        public ExtendedIdentifier(string extendedIdentifier)
        {
            this.extendedIdentifier = extendedIdentifier;
        }
    }

    public partial class ShortIdentifier
    {
        [XmlAttribute]
        public byte shortIdentifier;

        public ShortIdentifier()
        {
        }
    }

    /// <summary>
    /// The node of a FLEX device, by its extended or its short identifier.
    /// </summary>
    public partial class FLEXNodeID
    {
        public FLEXNodeID()
        {
        }

        public FLEXNodeID(ExtendedIdentifier extendedIdentifier)
        {
            ExtendedIdentifier = extendedIdentifier;
        }

        public ExtendedIdentifier ExtendedIdentifier { get; set; }

        public ShortIdentifier ShortIdentifier { get; set; }
    }
}
