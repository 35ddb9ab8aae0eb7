namespace DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("UDLRoot", Namespace = "http://www.vendor.example/2017/DEH", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class RootType {
        
        private HeaderType headerField;
        
        private VariableType[] itemsField;
        
        private ulong uDLRevisionField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public HeaderType Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Variable", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public VariableType[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong UDLRevision {
            get {
                return this.uDLRevisionField;
            }
            set {
                this.uDLRevisionField = value;
            }
        }
    }
}
