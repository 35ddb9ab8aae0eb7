/*
 * Implements the AMI bus protocol for the parameter adapter. The constructor prepares a container
 * of bus data objects and reads an embedded inline schema resource. Every public sequence entry
 * point follows the same pattern: it checks the SequenceContext, stores a proxy delegate in it,
 * and hands its arguments to CoRoutine.ExecuteSequence. The proxy then unpacks SequenceParameters
 * by index and calls the matching Impl method. The get and set bus-information sequences share the
 * one container: Set parses incoming XML into it, and Get serializes its current values back into
 * a templated XML document. The channel sequences report no channels, or return an
 * InvalidParameterException as the sequence result.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Utilities;

using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.RequiredPool;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ASyncExecution;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProcessChannel;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific;

using CoDIA.Services.Extension.Fdt;
using CoDIA.Services.Extension.Fdt.Topology.DeviceIdentification;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtParameterService;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Application.DataAccess;

using CoDIA.Components.DataContainers;

using CoDIA.Services.Extension.Components;
using CoDIA.Services.Extension.Components.TypeServices;

using CoDIA.Infrastructure;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Components.DataContainers.DataTypeServices;
using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Services.Extension.Frameworks.BasicDataObjects.Application.DataAccess.DataObjectService;
using CoDIA.Services.Extension.Frameworks.BasicDataObjects.DataAccess.DataObjectService;
using CoDIA.Services.Extension.Frameworks.BasicDataObjects;

using CoDIA.Services.Extension.BasicDataTypes;
using CoDIA.Services.Extension.DataTypes.XmlBasedDataTypeService;
using CoDIA.Services.Extension.EDDDataTypes.DataAccess;
using CoDIA.Services.Extension.EDDDataTypes;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// Holds one BusSpecificData container per instance, so every sequence run on the same AMI
    /// object reads and writes the same bus values. The constructor is internal, so instances are
    /// created only from within this assembly.
    /// </summary>
    public class AMI : IProtocolSpecifics
    {
        ///<summary>
        ///This container contains all protocol specific data objects.
        ///</summary>
        readonly AMI.BusSpecificData _datasetContainer;

        /// <summary>
        /// Inline Schema XML document
        /// </summary>
        readonly string _inlineSchema;
        
        /// <summary>
        ///  Constructor
        /// </summary>
        internal AMI()
        {
            // Create Data Container with all protocol specific data objects
            _datasetContainer = new AMI.BusSpecificData();
            // The container is initialized under the name "BusParameters" before any sequence can
            // read its Value members, because GetBusInformation dereferences each data object
            // without a null check.
            _datasetContainer.InitializeFull("BusParameters");

            //************ Initializes schema
            using (System.IO.Stream resourceWindowStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.AMI.InlineSchema.xml"))
            {
                // If the manifest resource name does not match an embedded resource,
                // GetManifestResourceStream returns null and this StreamReader constructor throws
                // ArgumentNullException, so construction fails.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(resourceWindowStream))
                {
                    // The whole resource is read once into the readonly field, and the nested
                    // using blocks close both the reader and the stream.
                    _inlineSchema = sr.ReadToEnd();
                }
            }

        }
        
        #region IProtocolSpecifics
        /// <summary>
        /// Returns the descriptive Bus Address of this device
        /// This is needed in order to get the parameters from that device
        /// </summary>
        /// <param name="context">execution context</param>
        /// <returns>a document that contains the Bus Address</returns>
        void IProtocolSpecifics.Sequence_GetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main)
        {
            // Wraps the proxy rather than the Impl method, because the coroutine runner calls a
            // delegate taking only the context and the proxy recovers the typed arguments from it.
            SequenceFunction seqImplementation = new SequenceFunction(Sequence_GetBusInformationXMLDocument_Proxy_b6559684);
            // A null context starts a fresh run with a new context; that context is local to this
            // call and is not handed back to the caller.
            if (context == null)
            {
                context = new SequenceContext();
            }
            // A disposed context belongs to a run that has already finished and cannot be reused,
            // so the caller must pass a new context or null.
            if (context.IsDisposed() == true)
            {
                throw new System.ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            // ExecuteSequence runs whatever delegate is stored here, so it must be set before the
            // call below.
            context.ContextInformation.SequenceFunction = seqImplementation;
            // The arguments after the context become SequenceParameters in this order, so main is
            // index 0 in the proxy.
            CoRoutine.ExecuteSequence(context, main);
        }

        /// <summary>
        /// The runner sets ExecutionPosition: below 0 means not started, 0 means a first entry, and
        /// 1 means a resume that restores the locals from the context's object stack. Any higher
        /// position means the run is over.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetBusInformationXMLDocument_Impl_b6559684(
            SequenceContext context, FDTParameterAdapter main)
        {
            // Guards against direct calls that bypass CoRoutine.ExecuteSequence, which is what
            // sets a valid position.
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.processingimplementation;
            XmlFragment write_DtmBusInformationRootNode;
            XmlFragment write_UserDefinedBusNode;
            XmlTag write_AMIDeviceIdentity;
            XmlTag write_AMINodeID;
            
            string xmlBusParameters;
            String xmlBusInformation;
            // Case 1 pops the six locals in the fixed order listed below. Execution then falls
            // through to the same building code, which assigns every one of them again from the
            // container.
            switch (context.ExecutionPosition)
            {
                case 0:
                    break;
                case 1:
                    write_DtmBusInformationRootNode = context.PopObject() as XmlFragment;
                    write_UserDefinedBusNode = context.PopObject() as XmlFragment;
                    write_AMIDeviceIdentity = context.PopObject() as XmlTag;
                    write_AMINodeID = context.PopObject() as XmlTag;
                    xmlBusParameters = context.PopObject() as string;
                    xmlBusInformation = context.PopObject() as string;
                    break;
                default:
                    throw new ExecutionFinishedException();
            }

            // Root of the bus-specific fragment; its ami prefix declaration lets the ami:-prefixed
            // children below resolve to the DTM AMI schema.
            write_DtmBusInformationRootNode = new XmlFragment("UserDefinedBus");

            // Add xml schema namespace
            write_DtmBusInformationRootNode.Attributes.Add("xmlns:ami", "x-schema:DTMAMIDataTypeSchema.xml");
            write_UserDefinedBusNode = new XmlFragment("ami:AMIDevice");

            // Identity element whose attributes are copied from the shared container, so they
            // reflect the defaults or the last values written by SetBusInformation.
            write_AMIDeviceIdentity = new XmlTag("ami:AMIDeviceIdentity");

            // Each numeric value is turned into a decimal string; for example, a vendorID of 0
            // from the default becomes vendorID="0".
            write_AMIDeviceIdentity.Attributes.Add("vendorID", _datasetContainer.vendorID.Value.ToString());
            write_AMIDeviceIdentity.Attributes.Add("productCode", _datasetContainer.productCode.Value.ToString());
            write_AMIDeviceIdentity.Attributes.Add("majorRevision", _datasetContainer.majorRevision.Value.ToString());
            write_AMIDeviceIdentity.Attributes.Add("minorRevision", _datasetContainer.minorRevision.Value.ToString());
            write_AMIDeviceIdentity.Attributes.Add("serialNumber", _datasetContainer.serialNumber.Value.ToString());
            write_AMIDeviceIdentity.Attributes.Add("productName", _datasetContainer.productName.Value.ToString());

            write_UserDefinedBusNode.AddElement(write_AMIDeviceIdentity);

            // Node ID element; NodeIdentifier is already a string, so its value is added without
            // conversion and defaults to "amiNodeID".
            write_AMINodeID = new XmlTag("ami:AMINodeID");
            write_AMINodeID.Attributes.Add("nodeIdentifier", _datasetContainer.NodeIdentifier.Value);

            write_UserDefinedBusNode.AddElement(write_AMINodeID);

            // Final nesting is UserDefinedBus > ami:AMIDevice > (ami:AMIDeviceIdentity,
            // ami:AMINodeID), in the order the elements were added.
            write_DtmBusInformationRootNode.AddElement(write_UserDefinedBusNode as XmlTag);

            // Only the bus-specific fragment is serialized here; the next step embeds this string
            // in the Bus.xml.host template from the assembly's Template resources.
            xmlBusParameters = write_DtmBusInformationRootNode.ToString();

            //************   Encapsulates XML with Template
            xmlBusInformation = new XMLDocumentBuilder(Assembly.GetExecutingAssembly(), "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Template.").GetDocument("Bus.xml.host", new FDTBusParameters(xmlBusParameters)).ToString();

            // The sequence result is the full templated document string, paired with the Success
            // code.
            context.SetSequenceResult(CoDIAException.Success, xmlBusInformation);
            // Marks the run complete, which is the state the runner relies on to finish the
            // sequence.
            context.ExecutionState = SequenceContext.SequenceExecutionState.endOfExecution;
        }

        /// <summary>
        /// Called by the coroutine runner; parameter indexes match the argument order of the
        /// ExecuteSequence call, and a wrong type there would fail this cast with
        /// InvalidCastException.
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        private void Sequence_GetBusInformationXMLDocument_Proxy_b6559684(
            SequenceContext context)
        {
            Object[] seqParam = context.SequenceParameters;
            Sequence_GetBusInformationXMLDocument_Impl_b6559684(context, (FDTParameterAdapter)seqParam[0]);
            return;
        }
        /// <summary>
        /// Sets the descriptive Bus Address of this device
        /// This is needed in order to set the specific parameters from that device
        /// </summary>
        /// <param name="context">execution context</param>
        void IProtocolSpecifics.Sequence_SetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main, String xmlStr)
        {
            // Same entry pattern as GetBusInformation, but the XML string travels as a second
            // sequence parameter.
            SequenceFunction seqImplementation = new SequenceFunction(Sequence_SetBusInformationXMLDocument_Proxy_0d49019f);
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed() == true)
            {
                throw new System.ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = seqImplementation;
            // main becomes SequenceParameters[0] and xmlStr becomes [1]; the proxy reads them in
            // that order.
            CoRoutine.ExecuteSequence(context, main, xmlStr);
        }

        /// <summary>
        /// Parses a bus information document and writes its values into the shared container. The
        /// identity attributes and the node ID are the only values it updates.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_SetBusInformationXMLDocument_Impl_0d49019f(
            SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.processingimplementation;
            XmlDocument xmlDoc;
            string xpathExp;
            XmlNode nodeUserDefined;
            XmlNode nodeAMIDevice;
            XmlNode node;
            // As in the Get sequence, case 1 restores locals from the stack, but each one is
            // recomputed below from xmlStr.
            switch (context.ExecutionPosition)
            {
                case 0:
                    break;
                case 1:
                    xmlDoc = context.PopObject() as XmlDocument;
                    xpathExp = context.PopObject() as string;
                    nodeUserDefined = context.PopObject() as XmlNode;
                    nodeAMIDevice = context.PopObject() as XmlNode;
                    node = context.PopObject() as XmlNode;
                    break;
                default:
                    throw new ExecutionFinishedException();
            }

            // The full input XML is logged before parsing, so malformed input can be inspected in
            // the debug log.
            Log.Debug(this, "SetBusInformationXMLDocument: " + xmlStr);

            xmlDoc = new System.Xml.XmlDocument();
            // LoadXml throws XmlException on malformed input, and nothing here catches it, so the
            // exception propagates out of the sequence.
            xmlDoc.LoadXml(xmlStr);

             // An absolute path with no namespace prefix: the document root must be BusInformation
             // with a UserDefinedBus child, and SelectSingleNode takes the first match.
             xpathExp = @"/BusInformation/UserDefinedBus";
            nodeUserDefined = xmlDoc.SelectSingleNode(xpathExp);
            if (nodeUserDefined != null)
            {
                // Children are matched by LocalName, so any prefix such as ami:AMIDevice is
                // accepted. If several AMIDevice nodes exist, each is applied in order and the
                // later one wins.
                foreach (XmlNode nodeAMIDeviceIter in nodeUserDefined.ChildNodes)
                {
                    if (nodeAMIDeviceIter.LocalName == "AMIDevice")
                    {
                        foreach (XmlNode node_ in nodeAMIDeviceIter.ChildNodes)
                        {
                            if (node_.LocalName == "AMIDeviceIdentity")
                            {
                                // Values are written in order, so a failure partway leaves the
                                // earlier fields updated. A missing attribute makes GetNamedItem
                                // return null, so .Value throws; a value above 65535, such as
                                // "70000", throws OverflowException, and text such as "abc" throws
                                // FormatException.
                                _datasetContainer.vendorID.Value = Convert.ToUInt16(node_.Attributes.GetNamedItem("vendorID").Value);
                                _datasetContainer.productCode.Value = Convert.ToUInt16(node_.Attributes.GetNamedItem("productCode").Value);
                                // Revision values must fit a byte (0 to 255), which matches the U8
                                // data objects; "256" throws OverflowException.
                                _datasetContainer.majorRevision.Value = Convert.ToByte(node_.Attributes.GetNamedItem("majorRevision").Value);
                                _datasetContainer.minorRevision.Value = Convert.ToByte(node_.Attributes.GetNamedItem("minorRevision").Value);
                                // String attributes are copied verbatim with no conversion, so an
                                // empty attribute yields an empty value.
                                _datasetContainer.serialNumber.Value = node_.Attributes.GetNamedItem("serialNumber").Value;
                                _datasetContainer.productName.Value = node_.Attributes.GetNamedItem("productName").Value;

                            }
                            else if (node_.LocalName == "AMINodeID")
                            {
                                // Replaces the default "amiNodeID" with the value that
                                // GetBusInformation later writes back as nodeIdentifier.
                                _datasetContainer.NodeIdentifier.Value = node_.Attributes.GetNamedItem("nodeIdentifier").Value;
                            }
                            else
                            {
                                // Any other child of AMIDevice, including comment nodes whose
                                // LocalName is "#comment", is logged as an error and skipped, and
                                // processing continues with the next sibling.
                                Log.Error(this, "Cannot find XPATH " + node_.LocalName + " in XML:" + System.Environment.NewLine + xmlStr);
                            }
                        }
                    }
                }
            }
            else
            {
                // When UserDefinedBus is absent the container is left unchanged; this is only
                // logged, not thrown.
                Log.Error(this, "Cannot find XPATH " + xpathExp + " in XML:" + System.Environment.NewLine + xmlStr);
            }

            // This run records no SetSequenceResult value, unlike the Get sequences; it only marks
            // the end of execution.
            context.ExecutionState = SequenceContext.SequenceExecutionState.endOfExecution;
        }

        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        private void Sequence_SetBusInformationXMLDocument_Proxy_0d49019f(
            SequenceContext context)
        {
            // Index 0 is main and index 1 is xmlStr, matching the ExecuteSequence call in the
            // entry method.
            Object[] seqParam = context.SequenceParameters;
            Sequence_SetBusInformationXMLDocument_Impl_0d49019f(context, (FDTParameterAdapter)seqParam[0], (string)seqParam[1]);
            return;
        }
        
        #region ProcessChannel
        /// <summary>
        /// Get all available Process Channels identifiers
        /// This is needed in order to get the parameters from that device
        /// </summary>
        /// <param name="context">execution context</param>
        /// <returns>a String Array that contains the process channel identifiers</returns>
        public void Sequence_GetProcessChannelIdentifiers(SequenceContext context, FDTParameterAdapter main)
        {
            // Same entry pattern as the other sequences, with main as the only sequence parameter.
            SequenceFunction seqImplementation = new SequenceFunction(Sequence_GetProcessChannelIdentifiers_Proxy_9999009a);
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed() == true)
            {
                throw new System.ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = seqImplementation;
            CoRoutine.ExecuteSequence(context, main);
        }

        /// <summary>
        /// Produces the list of process channel identifiers as the sequence result.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetProcessChannelIdentifiers_Impl_9999009a(
            SequenceContext context, FDTParameterAdapter main)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.processingimplementation;
            string[] processChannelIdentifiers;
            switch (context.ExecutionPosition)
            {
                case 0:
                    break;
                case 1:
                    processChannelIdentifiers = context.PopObject() as string[];
                    break;
                default:
                    throw new ExecutionFinishedException();
            }

            // No channels supported by AMI (no Auxiliar Channel)
            processChannelIdentifiers = new string[]{};

            // The result is an empty array, not null, so callers can iterate it without a null
            // check.
            context.SetSequenceResult(CoDIAException.Success, processChannelIdentifiers);
            context.ExecutionState = SequenceContext.SequenceExecutionState.endOfExecution;
        }


        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_GetProcessChannelIdentifiers_Proxy_9999009a(
            SequenceContext context)
        {
            Object[] seqParam = context.SequenceParameters;
            // Only index 0 is read, because the entry method passes main alone.
            Sequence_GetProcessChannelIdentifiers_Impl_9999009a(context, (FDTParameterAdapter)seqParam[0]);
            return;
        }
        #endregion

        #region ChannelParameter
        /// <summary>
        /// Channel parameter requests are not supported for AMI;
        /// the sequence result is an invalid parameter error
        /// </summary>
        /// <param name="context">execution context</param>
        public void Sequence_GetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
        {
            // Entry point whose run always ends with an error result; the channel and parameter
            // are forwarded but not examined.
            SequenceFunction seqImplementation = new SequenceFunction(Sequence_GetChannelParameterRequest_Proxy_6510e95f);
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed() == true)
            {
                throw new System.ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = seqImplementation;
            CoRoutine.ExecuteSequence(context, main, dtmChannel, parameter);
        }

        /// <summary>
        /// Unlike the bus sequences, only position 0 proceeds. Any other position, including 1,
        /// pops one object and throws ExecutionFinishedException.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetChannelParameterRequest_Impl_6510e95f(
            SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.processingimplementation;

            FdtChannelParameterException e;
            switch (context.ExecutionPosition)
            {
                case 0:
                    break;
                default:
                    // The as cast yields null rather than throwing if the popped object is of
                    // another type.
                    e = context.PopObject() as FdtChannelParameterException;
                    throw new ExecutionFinishedException();
            }

            // InvalidParameterException can be assigned to an FdtChannelParameterException
            // variable, so it derives from that type.
            e = new InvalidParameterException("ChannelParameterService not implemented for AMI.");

            // The error travels as the sequence result together with null data, rather than as a
            // thrown exception.
            context.SetSequenceResult(e, null);
            context.ExecutionState = SequenceContext.SequenceExecutionState.endOfExecution;
        }

        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_GetChannelParameterRequest_Proxy_6510e95f(
            SequenceContext context)
        {
            Object[] seqParam = context.SequenceParameters;
            // Index order is main, dtmChannel, then parameter, matching the ExecuteSequence call.
            Sequence_GetChannelParameterRequest_Impl_6510e95f(context, (FDTParameterAdapter)seqParam[0], (DtmChannel)seqParam[1], (GetRequestParameter)seqParam[2]);
            return;
        }

        /// <summary>
        /// Channel parameter requests are not supported for AMI;
        /// the sequence result is an invalid parameter error
        /// </summary>
        /// <param name="context">execution context</param>
        public void Sequence_SetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
        {
            // Mirrors the get request entry, but takes a SetRequestParameter; its run also ends
            // with an error result.
            SequenceFunction seqImplementation = new SequenceFunction(Sequence_SetChannelParameterRequest_Proxy_ee44bd8f);
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed() == true)
            {
                throw new System.ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = seqImplementation;
            CoRoutine.ExecuteSequence(context, main, dtmChannel, parameter);
        }

        [SynchronousExecutionAllowed]
        private void Sequence_SetChannelParameterRequest_Impl_ee44bd8f(
            SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.processingimplementation;

            FdtChannelParameterException e;
            switch (context.ExecutionPosition)
            {
                case 0:
                    break;
                default:
                    // A direct cast, so a popped object of the wrong type throws
                    // InvalidCastException before ExecutionFinishedException is reached.
                    e = (FdtChannelParameterException)context.PopObject();
                    throw new ExecutionFinishedException();
            }

            e = new InvalidParameterException("ChannelParameterService not implemented for AMI.");

            // Uses the SetSequenceResult overload that takes only the error and no data value.
            context.SetSequenceResult(e);
            context.ExecutionState = SequenceContext.SequenceExecutionState.endOfExecution;
        }

        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_SetChannelParameterRequest_Proxy_ee44bd8f(
            SequenceContext context)
        {
            Object[] seqParam = context.SequenceParameters;
            // Parameters are cast in the order main, dtmChannel, parameter; a mismatch fails with
            // InvalidCastException.
            Sequence_SetChannelParameterRequest_Impl_ee44bd8f(context, (FDTParameterAdapter)seqParam[0], (DtmChannel)seqParam[1], (SetRequestParameter)seqParam[2]);
            return;
        }
        #endregion
        #endregion IProtocolSpecifics

        #region 	IProtocolCCZInitialization
        /// <summary>
        /// Returns the same container instance the bus sequences read and write, so changes made
        /// through it show up in the next GetBusInformation output.
        /// </summary>
        BasicDataObjectContainerBase IProtocolSpecifics.GetDatasetContainer()
        {
            return _datasetContainer;
        }
        #endregion IProtocolCCZInitialization

        /// <summary>
        /// This Container contains all Bus Information Data Objects.
        /// It is important to initialize each of these Data Objects!
        /// </summary>
        public class BusSpecificData : BasicDataObjectContainerBase
        {
            /// <summary>
            /// Every member is DAWritable and Persistent with a typed default; GetBusInformation
            /// emits these defaults until SetBusInformation or another writer replaces them.
            /// </summary>
            [DAWritable, Persistent, StringDefault("amiNodeID")]
            public StringDataObject NodeIdentifier;

            /// <summary>
            /// A 16-bit unsigned value (0 to 65535), filled by Convert.ToUInt16 in
            /// SetBusInformation.
            /// </summary>
            [DAWritable, Persistent, U16Default((UInt16)0)]
            public U16DataObject vendorID;

            [DAWritable, Persistent, U16Default((UInt16)0)]
            public U16DataObject deviceType;

            [DAWritable, Persistent, U16Default((UInt16)0)]
            public U16DataObject productCode;

            /// <summary>
            /// An 8-bit unsigned value (0 to 255); both revision fields are parsed with
            /// Convert.ToByte.
            /// </summary>
            [DAWritable, Persistent, U8Default((byte)0)]
            public U8DataObject majorRevision;

            [DAWritable, Persistent, U8Default((byte)0)]
            public U8DataObject minorRevision;

            /// <summary>
            /// The empty default means GetBusInformation emits serialNumber="" until a value is
            /// set.
            /// </summary>
            [DAWritable, Persistent, StringDefault("")]
            public StringDataObject serialNumber;

            [DAWritable, Persistent, StringDefault("")]
            public StringDataObject productName;
        };
    }
}
