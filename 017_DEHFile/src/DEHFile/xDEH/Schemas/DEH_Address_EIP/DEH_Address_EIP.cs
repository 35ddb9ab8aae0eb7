namespace DEHFile.xDEH.Schemas.DEH_Address_EIP
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.zenbefen.de/2017/DEH_EIP")]
    [System.Xml.Serialization.XmlRootAttribute("EIP", Namespace="http://www.zenbefen.de/2017/DEH_EIP", IsNullable=false)]
    public partial class CommandType {
        private AddressType readField;
        private AddressType writeField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AddressType Read {
            get {
                return this.readField;
            }
            set {
                this.readField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AddressType Write {
            get {
                return this.writeField;
            }
            set {
                this.writeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.zenbefen.de/2017/DEH_EIP")]
    public partial class AddressType {
        private byte serviceCodeField;
        private ushort classIdField;
        private ushort instanceIdField;
        private byte attributeIdField;
        private bool attributeIdFieldSpecified;
        private byte[] maskField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte ServiceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort ClassId {
            get {
                return this.classIdField;
            }
            set {
                this.classIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort InstanceId {
            get {
                return this.instanceIdField;
            }
            set {
                this.instanceIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte AttributeId {
            get {
                return this.attributeIdField;
            }
            set {
                this.attributeIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AttributeIdSpecified {
            get {
                return this.attributeIdFieldSpecified;
            }
            set {
                this.attributeIdFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="hexBinary")]
        public byte[] Mask {
            get {
                return this.maskField;
            }
            set {
                this.maskField = value;
            }
        }
    }
}
