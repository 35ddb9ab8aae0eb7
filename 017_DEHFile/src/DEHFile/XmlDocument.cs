namespace DEHFile
{
    /// <summary>
    /// A further XML part of an xDEH package, by its part name (a URI beginning with '/').
    /// </summary>
    public class XmlDocument
    {
        public XmlDocument(string name, string xml)
        {
            Name = name;
            Xml = xml;
        }

        public string Name { get; private set; }

        public string Xml { get; private set; }
    }
}
