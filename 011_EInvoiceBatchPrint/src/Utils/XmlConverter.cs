namespace EInvoiceBatchPrint.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Serialization;

    public class XmlConverter
    {
        /// <summary>
        /// Serializes any XmlSerializer-compatible type to a UTF-8 XML string with no namespace
        /// declarations and no byte-order mark.
        /// </summary>
        public static string Serialize<T>(T dataToSerialize)
        {
            try
            {
                // An empty prefix mapped to an empty namespace stops the serializer from adding
                // the xsi and xsd declarations to the root.
                var xmlns = new XmlSerializerNamespaces();
                xmlns.Add("", "");
                //Serializer matching Anonymous Datatype to Serialize
                var serializer = new XmlSerializer(typeof(T));

                //here is where the serialised data will be stored
                var stringToPass = new MemoryStream();
                //now a stream writer to handle plaint text xml file with unicode charset format
                var writer = new StreamWriter(stringToPass, Encoding.UTF8);
                //now serializing the object to passed stream writer
                serializer.Serialize(writer, dataToSerialize, xmlns);
                //now converting string to array of bytes              
                IList<byte> content = new List<byte>(stringToPass.ToArray());               
                // Removes the first occurrence of each preamble byte wherever it appears, not only
                // at the start, so a matching byte later in the content could also be dropped.
                foreach (byte item in Encoding.UTF8.GetPreamble())
                {
                    var position = content.IndexOf(item);
                    if (position != -1)
                    {
                        content.RemoveAt(position);
                    }
                }

                // These remove carriage returns and tabs from the output.
                return Encoding.UTF8.GetString(content.ToArray()).Replace("\r", "").Replace("\t", "");
            }
            catch
            {
                throw;
            }
        }
    }
}
