/*
 * Navigates an XML string forward by node name. One search matches any node, one keeps only start
 * elements, and one stays inside the current element.
 */
using System.IO;
using System.Xml;

namespace System.Utilities {
  /// <summary>
  /// XmlTextReader reading an xml document given as string.
  /// </summary>
  public class XmlStringReader : XmlTextReader {
    public XmlStringReader(string document) : base(new StringReader(document)) {
      // With no resolver, external references in the document are not fetched.
      XmlResolver = null;
    }

    public bool MoveToNextNode(string name) {
      do {
        // Reads before testing, so the node the reader is on now can never be the match.
        Read();
        MoveToContent();
      } while(Name != name && !EOF);

      return Name == name;
    }

    public bool MoveToNextElement(string name) {
      while(MoveToNextNode(name)) {
        if(NodeType == XmlNodeType.Element) {
          return true;
        }
      }
      return false;
    }

    public bool MoveToSubElement(string name) {
      if(IsEmptyElement)
        return false;
      string startName = Name;
      // Counts open elements that share the start name, so only the matching end tag stops the
      // search with false.
      uint nesting = 1;
      do {
        Read();
        MoveToContent();
        if(Name == startName && NodeType == XmlNodeType.Element && !IsEmptyElement)
          nesting++;
        else if(Name == startName && NodeType == XmlNodeType.EndElement)
          nesting--;
      } while(nesting > 0 && (Name != name || NodeType != XmlNodeType.Element));
      return nesting != 0;
    }
  }
}
