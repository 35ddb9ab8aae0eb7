/*
 * XML-serializable version record in which every field maps to an attribute of the same name. The
 * name constructor sets only that attribute and leaves the other fields null.
 */
using System.Xml.Serialization;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer {
  public class VersionInformation : FdtRWBase {

    public VersionInformation() {
    }

    public VersionInformation(string name) {
      this.name = name;
    }

    [XmlAttribute]
    public string name;

    [XmlAttribute]
    public string vendor;

    [XmlAttribute]
    public string version;

    [XmlAttribute]
    public string date;

    [XmlAttribute]
    public string descriptor;
  }
}
