// Stand-in for the parts of the CoDIA infrastructure that the FDT parameter adapter calls
// (exception classes, contracts, logging, text escaping, template-based XML documents, resource
// lookup). The framework comes with the FDT frame application and is not to be had here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Text;

namespace CoDIA.Infrastructure.Exceptions
{
    public enum ExceptionClassification
    {
        Error,
        Warning
    }

    public partial class CoDIAException
    {
        public CoDIAException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public CoDIAException(ExceptionClassification classification, string message) : base(message)
        {
        }

        public CoDIAException(ExceptionClassification classification, string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CoDIAException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

namespace CoDIA.Infrastructure.DesignByContract
{
    public static partial class DbC
    {
        public static void Require(object sender, bool condition, string message)
        {
            Assert(sender, condition, message);
        }

        /// <summary>
        /// The message is turned into text only when the contract is broken.
        /// </summary>
        public static void Ensure(object sender, bool condition, object message)
        {
            if (!condition)
                Fail(sender, message.ToString());
        }

        public static void Fail(object sender, string message, Exception exception)
        {
            Fail(sender, message + ": " + exception.Message);
        }

        public static void RequireParameterNotNull(object parameter)
        {
            RequireParameterNotNull(null, new object[] { parameter });
        }

        public static void RequireParameterNotNull(object sender, params object[] parameters)
        {
            for (int i = 0; i < parameters.Length; i++)
                Assert(sender, parameters[i] != null, "parameter " + (i + 1) + " is null");
        }
    }
}

namespace CoDIA.Infrastructure.Logging
{
    /// <summary>
    /// Log entries of the modules, written to System.Diagnostics.Trace with their level.
    /// </summary>
    public static partial class Log
    {
        public static void Debug(object sender, string message)
        {
            Write("debug", sender, message, null);
        }

        public static void Warn(object sender, string message)
        {
            Write("warning", sender, message, null);
        }

        public static void Error(object sender, string message)
        {
            Write("error", sender, message, null);
        }

        public static void Error(object sender, string message, Exception exception)
        {
            Write("error", sender, message, exception);
        }

        public static void Emergency(object sender, string message)
        {
            Write("emergency", sender, message, null);
        }

        private static void Write(string level, object sender, string message, Exception exception)
        {
            string source = sender as string ?? (sender is Type ? ((Type)sender).Name : sender == null ? "" : sender.GetType().Name);
            System.Diagnostics.Trace.WriteLine(string.Format("{0} {1}: {2}{3}", level, source, message, exception == null ? "" : " (" + exception.Message + ")"));
        }
    }
}

namespace CoDIA.Infrastructure.Localization
{
    /// <summary>
    /// Looks up the text of a resource key.
    /// </summary>
    public partial interface IResourceManager
    {
        string GetString(string key);
    }
}

namespace CoDIA.Infrastructure.Text
{
    /// <summary>
    /// Text built from its parts only when it is read.
    /// </summary>
    public partial class LazyString
    {
        private readonly string _first;
        private readonly string _second;

        public LazyString(string first, string second)
        {
            _first = first;
            _second = second;
        }

        public override string ToString()
        {
            return _first + _second;
        }
    }

    public static partial class Xml
    {
        /// <summary>
        /// Escapes the characters that may not stand in an XML attribute value.
        /// </summary>
        public static string EscapeForXMLAttributeValue(string value)
        {
            return value == null ? null : SecurityElement.Escape(value);
        }
    }
}

namespace CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder
{
    /// <summary>
    /// An XML document built from a template; ToString gives its text as the template laid it out.
    /// </summary>
    public partial class XMLDocument : System.Xml.XmlDocument
    {
        private readonly string _text;

        public XMLDocument(string text)
        {
            _text = text;
            XmlResolver = null;
            LoadXml(text);
        }

        public override string ToString()
        {
            return _text;
        }
    }

    /// <summary>
    /// The values that replace the $(Key) placeholders of a template.
    /// </summary>
    public partial class XMLDocumentParameters
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public void AddParameter(string key, string value)
        {
            _values[key] = value ?? string.Empty;
        }

        public void AddParameter(string key, XMLDocument document)
        {
            AddParameter(key, document == null ? null : document.ToString());
        }

        public void AddParameter(string key, XMLDocument[] documents)
        {
            StringBuilder text = new StringBuilder();
            if (documents != null)
                foreach (XMLDocument document in documents)
                    text.Append(document.ToString());
            AddParameter(key, text.ToString());
        }

        internal string Fill(string template)
        {
            foreach (KeyValuePair<string, string> value in _values)
                template = template.Replace(value.Key, value.Value);
            return template;
        }
    }

    /// <summary>
    /// Builds documents from the templates that an assembly carries as embedded resources, each
    /// named by a common prefix and the template name.
    /// </summary>
    public partial class XMLDocumentBuilder
    {
        private readonly Assembly _assembly;
        private readonly string _prefix;

        public XMLDocumentBuilder(Assembly assembly, string prefix)
        {
            _assembly = assembly;
            _prefix = prefix;
        }

        public XMLDocument GetDocument(string templateName, XMLDocumentParameters parameters)
        {
            using (Stream stream = _assembly.GetManifestResourceStream(_prefix + templateName))
            {
                if (stream == null)
                    throw new FileNotFoundException("No template " + _prefix + templateName + " in " + _assembly.GetName().Name + ".");
                using (StreamReader reader = new StreamReader(stream))
                    return new XMLDocument(parameters.Fill(reader.ReadToEnd()));
            }
        }
    }
}
