/*
 * Builds the text of one XML element from a name, an optional value and an attribute table,
 * escaping attribute and value text.
 */
using System.Collections;
using CoDIA.Infrastructure.Text;

namespace System.Utilities {
  public class XmlTag {
  
    protected string _Name;
    protected string _Value;

    public string Escape(string argument) {
      return CoDIA.Infrastructure.Text.Xml.EscapeForXMLAttributeValue(argument);
    }

    public XmlTag(string name): this(name,null){
    }

    /// <summary>
    ///  a Hashtable used to store the attributes
    /// </summary>
    public Hashtable Attributes = new Hashtable();

    public XmlTag(string name,string value) {
      _Name = name;
      _Value = value;
    }

    public override string ToString() {
      string xmlString = "<" + _Name;
      // Attributes come out in Hashtable order, which need not match insertion order.
      IDictionaryEnumerator e = Attributes.GetEnumerator();
      while(e.MoveNext()) {
        xmlString += " " + e.Key.ToString() + "=\"" + Escape(e.Value.ToString()) + "\"";
      }
      // A null value gives a self-closing tag, while any other value, even an empty one, gives
      // start and end tags.
      if(_Value == null) {
        xmlString += " />";
      }
      else {
        xmlString += " >" + Escape(_Value) + " </" +
          _Name + ">";
      }
      return xmlString;
    }
  }
}
