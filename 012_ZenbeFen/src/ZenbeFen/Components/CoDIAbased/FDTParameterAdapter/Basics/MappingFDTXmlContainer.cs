/*
 * Converts between container objects and XML text with an XmlSerializer built once for one
 * container type and default namespace. Subclasses supply the namespace prefixes written during
 * serialization. Serialize writes indented UTF-8 XML into memory and decodes it back to a string.
 * Deserialize parses text, optionally through an XDR-validating reader, gathers validation events
 * into a per-instance list, logs them, and treats any error-severity event as a failed parse. The
 * overload taking schemaDir forces validation and changes the current directory for the duration
 * of one call.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Basics
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using CoDIA.Infrastructure.DesignByContract;
    using CoDIA.Infrastructure.Logging;
    using CoDIA.Infrastructure.Text;
   
    public abstract class MappingFDTXmlContainer 
    {
        //---------------------------------------------------------------
        // Members
        //---------------------------------------------------------------
        readonly XmlSerializer _xmlSerializer;
        /// <summary>
        /// Validation events from the latest parse; the handler fills this list, and each
        /// Deserialize clears it before reading.
        /// </summary>
        readonly ArrayList _ValidationEventArgs;
        /// <summary>
        /// Decides whether Deserialize wraps the reader in a validating reader; the schemaDir
        /// overload forces it to true for one call.
        /// </summary>
        bool _DoValidate;

        //---------------------------------------------------------------
        // Public Methods
        //---------------------------------------------------------------
        protected MappingFDTXmlContainer(Type containerType, string defaultNamespace, bool doValidate)
        {
            _xmlSerializer = new XmlSerializer(containerType, defaultNamespace);
            _ValidationEventArgs = new ArrayList();
            _DoValidate = doValidate;
        }

        abstract public XmlSerializerNamespaces RequiredXmlNamespaceDeclarations();

        public abstract XmlSchemaCollection GetSchemaCollection(string schemaDir);

        //---------------------------------------------------------------
        // Proctected Methods
        //---------------------------------------------------------------
        protected string Serialize(object container)
        {
            // The parameterless UTF8Encoding emits no byte-order mark, so the returned string
            // starts with the XML declaration and not with a BOM character.
            UTF8Encoding encoding = new UTF8Encoding();

            MemoryStream stream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, encoding);
            xmlTextWriter.Formatting = Formatting.Indented;
            _xmlSerializer.Serialize(xmlTextWriter, container, RequiredXmlNamespaceDeclarations());
            // Flushing before ToArray makes sure buffered output has reached the stream.
            xmlTextWriter.Flush();
            
            byte[] encodedByteArray = stream.ToArray();
            string xmlText = encoding.GetString(encodedByteArray);
            xmlTextWriter.Close();
            return xmlText;
        }


        protected object Deserialize(string xmltelegram, string schemaDir)
        {
            // The current directory is process-wide. Both it and _DoValidate are restored in
            // finally, even when parsing throws.
            string origDir = Directory.GetCurrentDirectory();
            bool oldValidate = _DoValidate;

            Directory.SetCurrentDirectory(schemaDir);
            _DoValidate = true;

            object container;
            try
            {
                container = Deserialize(xmltelegram);
            }
            finally
            {
                _DoValidate = oldValidate;
                Directory.SetCurrentDirectory(origDir);
            }

            return container;
        }
        
        protected object Deserialize(string xmltelegram)
        {
            DbC.RequireParameterNotNull(this, xmltelegram);
            StringReader stringReader = new StringReader(xmltelegram);
            // create a plain text reader
            XmlTextReader textReader = new XmlTextReader(stringReader);
            // A document containing a DOCTYPE makes the parse throw instead of being processed.
            textReader.DtdProcessing = DtdProcessing.Prohibit;
            XmlReader reader = textReader;
            XmlValidatingReader xmlValidReader;
            
            // if we need to validate the xml-document
            // then wrap the plain text reader in a validating xml reader
            if (_DoValidate)
            {
                xmlValidReader = new XmlValidatingReader(reader);
                // Validation uses XDR schemas, matching the x-schema: namespaces used by the data
                // classes.
                xmlValidReader.ValidationType = ValidationType.XDR;
                xmlValidReader.ValidationEventHandler
                    += new ValidationEventHandler(xmlValidReader_ValidationEventHandler);
                reader = xmlValidReader;
            }

            object container;

            try
            {
                _ValidationEventArgs.Clear();
                container = _xmlSerializer.Deserialize(reader);
            }
            catch (Exception e)
            {
                container = null;    
                Log.Error(this, "can not parse xml document: \n" + xmltelegram, e);
                // The full input text is logged before the exception is rethrown unchanged.
                throw;
            }
            finally
            {
                // Runs on both success and failure. Warnings are only logged, but any event with
                // Error severity logs an error and sets the container to null.
                if (_ValidationEventArgs.Count > 0)
                {
                    bool hasErrors = false;
                    string validationEventsString = "Validation of XML-Document failed:\n" + xmltelegram + "\n";
                    for (int i = 0; i < _ValidationEventArgs.Count; i++)
                    {
                        ValidationEventArgs e = _ValidationEventArgs[i] as ValidationEventArgs;
                        if(e.Severity == XmlSeverityType.Error) 
                        {
                            hasErrors = true;
                        } 
                        validationEventsString += "\n" + e.Severity + ": " + e.Message;
                    }
                    if(hasErrors)
                    {
                        Log.Error(this, validationEventsString);
                        container = null;
                    }
                    else
                    {
                        Log.Warn(this, validationEventsString);
                    }
                }
            }
            // After an error-severity validation event, this postcondition is reached with a null
            // container.
            DbC.Ensure(this, container != null,new LazyString("data-container is null after reading xml-document:\n",xmltelegram));
            return container;

        }

        //---------------------------------------------------------------
        // Private Methods
        //---------------------------------------------------------------
        private void xmlValidReader_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Only records the event, so validation problems never stop the parse itself; they are
            // judged in the finally block afterwards.
            _ValidationEventArgs.Add(e);
        }
    }
}
