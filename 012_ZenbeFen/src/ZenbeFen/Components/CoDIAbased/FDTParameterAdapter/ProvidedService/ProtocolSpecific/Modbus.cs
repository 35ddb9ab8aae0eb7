using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Utilities;
using System.Xml;
using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// Modbus support for FDT parameter adapter
    /// </summary>
    public class Modbus : IProtocolSpecifics
    {
        /// <summary>
        /// Data set container which holds bus specific data
        /// </summary>
        private readonly BusSpecificData _datasetContainer;
        /// <summary>
        /// Type / subclass of this protocol description
        /// </summary>
        private readonly eModbusType _modbusType;
        /// <summary>
        /// XML scheme of this protocol
        /// </summary>
        private readonly string _inlineSchema;

        /// <summary>
        /// Initializes a new instance of the <see cref="Modbus"/> class.
        /// </summary>
        /// <param name="modbusType">Type of the modbus.</param>
        internal Modbus(eModbusType modbusType)
        {
            this._datasetContainer = new BusSpecificData();
            // The container is initialised before the schema is read, so the data objects exist
            // even if loading the resource throws.
            this._datasetContainer.InitializeFull("BusParameters");
            // The type is fixed for the lifetime of the instance and selects the element written
            // by the Get sequence.
            this._modbusType = modbusType;

            // read the inline schema
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // This must equal the embedded resource's full manifest name (default namespace plus
            // folder path). If it does not match, GetManifestResourceStream returns null and the
            // StreamReader constructor throws ArgumentNullException.
            const string resourcename =
                "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.Modbus.InlineSchema.xml";
            using (Stream stream = executingAssembly.GetManifestResourceStream(resourcename))
            using (StreamReader sr = new StreamReader(stream))
                this._inlineSchema = sr.ReadToEnd();
        }

        #region IProtocolSpecifics Members

        /// <summary>
        /// Synchronized function, which will be called to get the bus specific information XML document.
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        [SynchronousExecutionAllowed]
        private void Sequence_GetBusInformationXMLDocument_Impl(SequenceContext context, FDTParameterAdapter main)
        {
            // A negative position means the coroutine runtime never started this context.
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.EXECUTING;
            // data holders pertaining to this sequence
            XmlFragment fragment;
            XmlTag inlineSchemaTag;
            string xmlStr;

            // A non-zero position means the sequence is being resumed, and the saved values come
            // off the context in this fixed order. Adding, removing or reordering a pop shifts
            // every later cast and throws InvalidCastException.
            if (context.ExecutionPosition != 0)
            {
                object[] tmpArray = (object[])context.PopObject();
                eModbusType type = (eModbusType)context.PopObject();
                string[] arr = (string[])context.PopObject();
                string document = (string)context.PopObject();
                string xmlStr_1 = (string)context.PopObject();
                XmlTag tag = (XmlTag)context.PopObject();
                fragment = (XmlFragment)context.PopObject();
            }

            // Position 0 is the first run and does all the work in one step. A resumed sequence
            // (position above 0) ends in the else branch with ExecutionFinishedException.
            if (context.ExecutionPosition <= 0)
            {
                // The fragment carries the embedded schema text, so the element added below is
                // checked against it. The element name and the "mb" prefix must stay in step with
                // that schema resource.
                fragment = new XmlFragment("UserDefinedBus", this._inlineSchema);

                switch (this._modbusType)
                {
                    case eModbusType.Serial:
                        inlineSchemaTag = new XmlTag("mb:ModbusSerial");
                        // The SlaveAddress default is 0 when nothing was ever set or read in.
                        inlineSchemaTag.Attributes.Add("slaveAddress", this._datasetContainer.SlaveAddress.Value);
                        // The "mb" prefix is bound to the schema carried inline in the same
                        // fragment rather than to an external namespace URI.
                        inlineSchemaTag.Attributes.Add("xmlns:mb", "x-schema:#inlineSchema");
                        break;

                    case eModbusType.TCP:
                        inlineSchemaTag = new XmlTag("mb:ModbusTCP");
                        inlineSchemaTag.Attributes.Add("slaveAddress", this._datasetContainer.SlaveAddress.Value);
                        inlineSchemaTag.Attributes.Add("tcpAddress", this._datasetContainer.IPAddress.Value);
                        inlineSchemaTag.Attributes.Add("tcpPort", this._datasetContainer.Port.Value);
                        inlineSchemaTag.Attributes.Add("xmlns:mb", "x-schema:#inlineSchema");
                        break;

                    default:
                        // A placeholder tag keeps inlineSchemaTag assigned on every path so the
                        // code after the switch compiles.
                        inlineSchemaTag = new XmlTag("Error");
                        DbC.Fail(this, "Unknown modbus type: " + this._modbusType);
                        break;
                }
                fragment.AddElement(inlineSchemaTag);
                xmlStr = fragment.ToString();

                // The prefix ends with a dot because the template name is appended to it to form
                // the full embedded resource name, "...Template.Bus.xml.host".
                string document = new XMLDocumentBuilder(Assembly.GetExecutingAssembly(), "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Template.")
                    .GetDocument("Bus.xml.host", new FDTBusParameters(xmlStr))
                    .ToString();

                // The result is the complete bus document string. The caller gets it through the
                // context, not as a return value.
                context.SetSequenceResult(CoDIAException.Success, document);
                context.ExecutionState = SequenceContext.SequenceExecutionState.FINISHED;
                return;
            }
            else
                throw new ExecutionFinishedException();
        }

        /// <summary>
        /// Wrapper function to match [SequenceFunction] delegate definition.
        /// </summary>
        /// <param name="context"></param>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_GetBusInformationXMLDocument_Proxy(SequenceContext context)
        {
            // Index 0 must match the array built in the entry method below, which holds only the
            // main instance.
            object[] parameters = context.SequenceParameters;
            this.Sequence_GetBusInformationXMLDocument_Impl(context, (FDTParameterAdapter)parameters[0]);
        }

        /// <summary>
        /// Get complete bus-specific information.
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        void IProtocolSpecifics.Sequence_GetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main)
        {
            SequenceFunction fct = Sequence_GetBusInformationXMLDocument_Proxy;
            // A null context starts a new run. A disposed one is rejected because a finished
            // sequence cannot be re-entered.
            if (context == null)
                context = new SequenceContext();
            else
            {
                if (context.IsDisposed())
                    throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }

            // The proxy is installed on the context before execution so the runtime calls back
            // into the matching implementation.
            context.ContextInformation.SequenceFunction = fct;
            CoRoutine.ExecuteSequence(context, new object[] { main });
        }

        /// <summary>
        /// Synchronized function, which will be called to set the bus specific information from a xml document.
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        /// <param name="xmlStr">      The XML string.</param>
        [SynchronousExecutionAllowed]
        private void Sequence_SetBusInformationXMLDocument_Impl(SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.EXECUTING;
            // data holders pertaining to this sequence
            XmlDocument doc;
            string xpath;
            XmlNode busInformation;
            XmlNode modbusInformaion;
            XmlNode slaveAddressAttribute;
            XmlNode ipAddressAttribute;
            XmlNode portAttribute;

            // The pop order here must match the order the saved values were stored for this
            // sequence. Every cast depends on that position.
            if (context.ExecutionPosition != 0)
            {
                string[] arr = (string[])context.PopObject();
                IDisposable disposable = (IDisposable)context.PopObject();
                string localName = (string)context.PopObject();
                System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator)context.PopObject();
                XmlNode attribute_2 = (XmlNode)context.PopObject();
                XmlNode attribute_1 = (XmlNode)context.PopObject();
                XmlNode attribute = (XmlNode)context.PopObject();
                XmlNode node = (XmlNode)context.PopObject();
                XmlNode knownProtocol = (XmlNode)context.PopObject();
                XmlNode bus = (XmlNode)context.PopObject();
                string xpath_1 = (string)context.PopObject();
                XmlDocument doc_1 = (XmlDocument)context.PopObject();
            }

            if (context.ExecutionPosition <= 0)
            {
                Log.Debug(this, "SetBusInformationXMLDocument: " + xmlStr);
                doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // incoming string.
                doc.XmlResolver = null;
                // Malformed XML throws XmlException here, before any field is changed.
                doc.LoadXml(xmlStr);

                // The path is absolute and matches only when BusInformation is the root element.
                xpath = "/BusInformation/UserDefinedBus";
                busInformation = doc.SelectSingleNode(xpath);
                modbusInformaion = null;
                if (busInformation != null)
                {
                    // Only the first ModbusSerial or ModbusTCP child is used. The match is on
                    // LocalName, so any prefix is accepted, and other nodes, text and comments
                    // included, are skipped.
                    foreach (XmlNode node in busInformation.ChildNodes)
                    {
                        switch (node.LocalName)
                        {
                            case "ModbusSerial":
                            case "ModbusTCP":
                                modbusInformaion = node;
                                break;
                            default:
                                break;
                        }

                        if (modbusInformaion != null)
                            break;
                    }
                }
                else Log.Error(this, "Cannot find XPATH " + xpath + " in XML:" + Environment.NewLine + xmlStr);

                // The element kind found is not compared with _modbusType. A ModbusSerial element
                // that carries tcpPort still updates Port.
                if (modbusInformaion != null)
                {
                    slaveAddressAttribute = modbusInformaion.Attributes.GetNamedItem("slaveAddress");
                    ipAddressAttribute = modbusInformaion.Attributes.GetNamedItem("tcpAddress");
                    portAttribute = modbusInformaion.Attributes.GetNamedItem("tcpPort");

                    // A missing attribute leaves the current stored value unchanged, so a serial
                    // document keeps the last IPAddress and Port.
                    if (slaveAddressAttribute != null)
                    {
                        // The value must be a decimal 0..255. "247" is stored as 247, "256" throws
                        // OverflowException, and "x1" throws FormatException. An earlier attribute
                        // may already be written when a later one throws.
                        this._datasetContainer.SlaveAddress.Value = Convert.ToByte(slaveAddressAttribute.Value);
                    }
                    if (ipAddressAttribute != null)
                    {
                        this._datasetContainer.IPAddress.Value = ipAddressAttribute.Value;
                    }
                    if (portAttribute != null)
                    {
                        // The value must be 0..65535. "502" is accepted, "70000" throws
                        // OverflowException.
                        this._datasetContainer.Port.Value = Convert.ToUInt16(portAttribute.Value);
                    }
                    // This only checks that the element had at least one address. A port on its
                    // own does not satisfy it.
                    DbC.Assert(this, slaveAddressAttribute != null || ipAddressAttribute != null, "No slaveAddress or tcpAddress found in" + Environment.NewLine + doc.OuterXml);
                }
                else Log.Error(this, "Cannot find element ModbusSerial or ModbusTCP in XML:" + Environment.NewLine + xmlStr);

                // No sequence result is set here, and callers only see the changed data set
                // container.
                context.ExecutionState = SequenceContext.SequenceExecutionState.FINISHED;
                return;
            }
            else
                throw new ExecutionFinishedException();
        }

        /// <summary>
        /// Wrapper function to match [SequenceFunction] delegate definition.
        /// </summary>
        /// <param name="context"></param>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_SetBusInformationXMLDocument_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            // Index 0 is the main instance and index 1 is the XML string, in the order packed by
            // the entry method.
            this.Sequence_SetBusInformationXMLDocument_Impl(context, (FDTParameterAdapter)parameters[0], (string)parameters[1]);
        }

        /// <summary>
        /// Set complete bus-specific information.
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        /// <param name="xmlStr">      The XML string.</param>
        void IProtocolSpecifics.Sequence_SetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            SequenceFunction fct = Sequence_SetBusInformationXMLDocument_Proxy;

            // A null context starts a new run, and a disposed context throws instead of
            // restarting.
            if (context == null)
                context = new SequenceContext();
            else
            {
                if (context.IsDisposed())
                    throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }

            context.ContextInformation.SequenceFunction = fct;
            // The argument order here sets the indices the proxy reads.
            CoRoutine.ExecuteSequence(context, new object[] { main, xmlStr });
        }

        /// <summary>
        /// Synchronized function, which will be called to get the process channel identifiers. 
        /// As modbus has no subchannels, we just return empty set
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        [SynchronousExecutionAllowed]
        private void Sequence_GetProcessChannelIdentifiers_Impl(SequenceContext context, FDTParameterAdapter main)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.EXECUTING;
            // data holders pertaining to this sequence
            string[] ret;

            // On resume the saved values are popped in this order before the position check ends
            // the sequence.
            if (context.ExecutionPosition != 0)
            {
                object[] tmpArray = (object[])context.PopObject();
                string[] arr = (string[])context.PopObject();
            }

            if (context.ExecutionPosition <= 0)
            {
                // An empty array, never null, tells callers there are no process channels.
                ret = new string[] { };
                context.SetSequenceResult(CoDIAException.Success, ret);
                context.ExecutionState = SequenceContext.SequenceExecutionState.FINISHED;
                return;
            }
            else
                throw new ExecutionFinishedException();
        }

        /// <summary>
        /// Wrapper function to match [SequenceFunction] delegate definition.
        /// </summary>
        /// <param name="context"></param>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_GetProcessChannelIdentifiers_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            this.Sequence_GetProcessChannelIdentifiers_Impl(context, (FDTParameterAdapter)parameters[0]);
        }

        /// <summary>
        /// Get the process channel identifiers from the DTM.
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        public void Sequence_GetProcessChannelIdentifiers(SequenceContext context, FDTParameterAdapter main)
        {
            SequenceFunction fct = Sequence_GetProcessChannelIdentifiers_Proxy;
            if (context == null)
                context = new SequenceContext();
            else
            {
                if (context.IsDisposed())
                    throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }

            context.ContextInformation.SequenceFunction = fct;
            CoRoutine.ExecuteSequence(context, new object[] { main });
        }

        /// <summary>
        /// Synchronized function, which will be called to get DTM channel parameter.
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        /// <param name="dtmChannel">              DtmChannel, from which the parameter is to be read.</param>
        /// <param name="parameter">   The parameter.</param>
        [SynchronousExecutionAllowed]
        private void Sequence_GetChannelParameterRequest_Impl(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.EXECUTING;
            // data holders pertaining to this sequence
            FdtChannelParameterException ret;

            if (context.ExecutionPosition != 0)
            {
                // On resume the saved exception object is popped back before the position check.
                ret = (FdtChannelParameterException)context.PopObject();
            }

            if (context.ExecutionPosition <= 0)
            {
                // Modbus information read is not supported yet, because DTM
                // only supports process channel parameters, no device parameters!

                ret = new InvalidParameterException("ChannelParameterService not implemented for Modbus.");
                // The exception is passed as the result status with a null value, so callers see a
                // failure code rather than a thrown exception.
                context.SetSequenceResult(ret, null);
                context.ExecutionState = SequenceContext.SequenceExecutionState.FINISHED;
                return;
            }
            else
                throw new ExecutionFinishedException();
        }

        /// <summary>
        /// Wrapper function to match [SequenceFunction] delegate definition.
        /// </summary>
        /// <param name="context"></param>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_GetChannelParameterRequest_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            // Indices 0..2 follow the order packed by the entry method: main, channel, request
            // parameter.
            this.Sequence_GetChannelParameterRequest_Impl(context, (FDTParameterAdapter)parameters[0], (DtmChannel)parameters[1], (GetRequestParameter)parameters[2]);
        }

        /// <summary>
        /// Get a DTMChannel parameter.
        /// 
        /// Modbus has no channel parameters, so not supported yet
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        /// <param name="dtmChannel">              DtmChannel, from which the parameter is to be read.</param>
        /// <param name="parameter">   The parameter.</param>
        public void Sequence_GetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
        {
            SequenceFunction fct = Sequence_GetChannelParameterRequest_Proxy;
            if (context == null)
                context = new SequenceContext();
            else
            {
                if (context.IsDisposed())
                    throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }

            context.ContextInformation.SequenceFunction = fct;
            // The channel and parameter are passed through only so the proxy signature lines up.
            // The sequence rejects every request.
            CoRoutine.ExecuteSequence(context, new object[] { main, dtmChannel, parameter });
        }

        /// <summary>
        /// Synchronized function, which will be called to set DTM channel parameter.
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        /// <param name="dtmChannel">              DtmChannel, on which the parameter it to be set.</param>
        /// <param name="parameter">   The parameter.</param>
        [SynchronousExecutionAllowed]
        private void Sequence_SetChannelParameterRequest_Impl(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.EXECUTING;
            // data holders pertaining to this sequence
            FdtChannelParameterException ret;

            if (context.ExecutionPosition != 0)
            {
                // On resume the saved exception object is popped back before the position check.
                ret = (FdtChannelParameterException)context.PopObject();
            }

            if (context.ExecutionPosition <= 0)
            {
                // Modbus information write is not supported yet, because DTM
                // only supports process channel parameters, no device parameters!
                ret = new InvalidParameterException("ChannelParameterService not implemented for Modbus.");
                // A set request has no return value, so only the failure status is recorded.
                context.SetSequenceResult(ret);
                context.ExecutionState = SequenceContext.SequenceExecutionState.FINISHED;
                return;
            }
            else
                throw new ExecutionFinishedException();
        }

        /// <summary>
        /// Wrapper function to match [SequenceFunction] delegate definition.
        /// </summary>
        /// <param name="context"></param>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_SetChannelParameterRequest_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            // Indices 0..2 follow the packed order: main, channel, request parameter.
            this.Sequence_SetChannelParameterRequest_Impl(context, (FDTParameterAdapter)parameters[0], (DtmChannel)parameters[1], (SetRequestParameter)parameters[2]);
        }

        /// <summary>
        /// Set a DTMChannel parameter.
        /// 
        /// Modbus has no channel parameters, so the access is not supported yet
        /// </summary>
        /// <param name="context">Execution context containing coroutine state data.</param>
        /// <param name="main">        Main class instance (protocol independent), which will be used to access objects of adapter implementation.</param>
        /// <param name="dtmChannel">              DtmChannel, on which the parameter it to be set.</param>
        /// <param name="parameter">   The parameter.</param>
        public void Sequence_SetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
        {
            SequenceFunction fct = Sequence_SetChannelParameterRequest_Proxy;
            if (context == null)
                context = new SequenceContext();
            else
            {
                if (context.IsDisposed())
                    throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }

            context.ContextInformation.SequenceFunction = fct;
            // Any request produces the same InvalidParameterException result, whatever the channel
            // or parameter.
            CoRoutine.ExecuteSequence(context, new object[] { main, dtmChannel, parameter });
        }

        /// <summary>
        /// Getter funtion for dataset container
        /// </summary>
        /// <returns></returns>
        BasicDataObjectContainerBase IProtocolSpecifics.GetDatasetContainer()
        {
            // This returns the live container, not a copy. Writes through it change what the Get
            // sequence emits.
            return this._datasetContainer;
        }

        #endregion

        /// <summary>
        /// The numeric values 0 and 1 are explicit, so persisted or passed-in values keep their
        /// meaning if members are reordered.
        /// </summary>
        public enum eModbusType
        {
            Serial = 0,
            TCP = 1,
        }

        /// <summary>
        /// Holds the Modbus link settings that the Get sequence writes out and the Set sequence
        /// reads in.
        /// </summary>
        public class BusSpecificData : BasicDataObjectContainerBase
        {
            [Persistent]
            public StringDataObject Tag;
            [Persistent]
            [DAWritable] // don't be restrictive here, user should be able to specify any valid addresses
            [U8Default(0)]
            public U8DataObject SlaveAddress;
            [Persistent]
            [DAWritable] // don't be restrictive here, user should be able to specify any valid addresses
            [StringDefault("0.0.0.0")]
            public StringDataObject IPAddress;
            [Persistent]
            [DAWritable] // don't be restrictive here, user should be able to specify any valid addresses
            [U16Default(502)]
            public U16DataObject Port; // used for tcp only
        }
    }
}
