/*
 * Turns FLEX bus settings into bus-information XML and back, using one dataset container that
 * holds the FLEX node identifier. Each public Sequence_ method follows the same chain: it puts a
 * _Proxy method on the SequenceContext and hands its arguments to CoRoutine.ExecuteSequence. The
 * _Proxy method unpacks the parameter array and calls _Impl, which acts on
 * context.ExecutionPosition. The get sequence reads FLEXNodeID from the container and renders it
 * through an embedded template. The set sequence parses incoming XML and writes FLEXNodeID back
 * into the same container. The process-channel and channel-parameter sequences answer at once with
 * an empty list or an error.
 */
using System;

using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Infrastructure;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Exceptions.Creation;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Services.Extension.Fdt;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtServiceUtility;
using System.Utilities;
using System.Xml;
using System.Xml.Serialization;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.FLEX;
using System.IO;
using CoDIA.Infrastructure.DesignByContract;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Utils;


namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// Specific BusInteractions and topology.
    /// </summary>
    public class FLEX : IProtocolSpecifics
    {
        /// <summary>
        /// Holds the FLEX bus parameters for this instance; GetFLEXNodeID reads its FLEXNodeID, the
        /// set sequence overwrites it, and GetDatasetContainer hands the same object to callers.
        /// </summary>
        private readonly FLEXBusSpecificData _datasetContainer;

        /// <summary>
        /// Construct the flex.
        /// </summary>
        public FLEX()
        {
            _datasetContainer = new FLEXBusSpecificData();
            // The container is initialized in the constructor, so FLEXNodeID exists before either
            // the get or the set sequence reads or writes it.
            _datasetContainer.InitializeFull("BusParameters");
        }

        /// <summary>
        /// Resumable body of the get sequence: position 0 builds the XML skeleton and starts a
        /// child sequence, position 1 resumes after that child, and any higher position throws
        /// because the sequence has already ended.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetBusInformationXMLDocument_Impl(SequenceContext context, FDTParameterAdapter main)
        {
            #region Local Variable

            // Locals are declared outside the branches because they must survive a yield, through
            // the context's object stack, and be reused at position 1.
            XmlFragment busInfo = null;
            XmlFragment userDefinedBus = null;
            string busInfoStr = null;
            string docStr = null;
            // Local variables to the method
            object[] localVariables = null;

            #endregion

            // Check state of the sequence execution
            if (context.ExecutionPosition < 0)
            {
                // Current position shouldn't be less then zero.
                throw new ExecutionNotStartedException();
            }

            // Set sequence execution state to in progress
            context.ExecutionState = SequenceContext.SequenceExecutionState.InProgress;

            // Any non-zero position means this is a resume, so the values saved before the yield
            // are popped in the reverse order of the pushes below.
            if (context.ExecutionPosition != 0)
            {
                // Restore dedicated local variables pushed onto the stack when the last yield statement occurred.
                localVariables = (object[]) context.PopObject();
                docStr = (string) context.PopObject();
                busInfoStr = (string) context.PopObject();
                userDefinedBus = (XmlFragment) context.PopObject();
                busInfo = (XmlFragment) context.PopObject();
            }
            // Position 1 skips this block and goes straight to assembling the result from the
            // restored fragments.
            if (context.ExecutionPosition != 1)
            {
                if (context.ExecutionPosition > 1)
                {
                    // Asynchronous communication has been finished.
                    throw new ExecutionFinishedException();
                }

                // The root fragment declares the flex, flexpar and fdt prefixes, so the prefixed
                // child elements added below are written under these namespace declarations.
                busInfo = new XmlFragment("UserDefinedBus");
                busInfo.Attributes.Add("xmlns:flex", "x-schema:FLEXDataTypeSchema.xml");
                busInfo.Attributes.Add("xmlns:flexpar", "x-schema:FDTFLEXDTMParameterSchema.xml");
                busInfo.Attributes.Add("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                // Filled with the node identifier only after the child sequence returns, then
                // nested under the root.
                userDefinedBus = new XmlFragment("flexpar:FLEXNode");

                // Runs the initialization child on a fresh child context; its body does no work
                // and finishes at position 0.
                Sequence_InitializeBusInformation(context.NewChild());
                context.Yield();
                // A true result means the child is still pending, so state is saved and control
                // returns to the coroutine runner, which calls back at position 1.
                if (context.WaitForResponse(1))
                {
                    // Save background variables
                    context.PushObject(busInfo);
                    // Push order must stay busInfo, userDefinedBus, busInfoStr, docStr,
                    // localVariables, because the resume branch pops them in the reverse order;
                    // changing one side alone misassigns the casts.
                    context.PushObject(userDefinedBus);
                    context.PushObject(busInfoStr);
                    context.PushObject(docStr);
                    context.PushObject(localVariables);
                    ((object[]) context.SequenceParameters)[0] = main;
                    return;
                }
                // Reached when no wait is needed, so the code below runs in the same call and the
                // result is produced without a second pass.
                context.BreakAfterYield = true;
            }

            // Nests FLEXNodeID in FLEXNode and FLEXNode in UserDefinedBus, giving
            // UserDefinedBus/FLEXNode/FLEXNodeID.
            userDefinedBus.AddElement(GetFLEXNodeID());
            busInfo.AddElement(userDefinedBus);

            busInfoStr = busInfo.ToString();
            // The serialized fragment is inserted into the embedded template resource found under
            // the given resource prefix, and the rendered document becomes the result string.
            docStr = new XMLDocumentBuilder(System.Reflection.Assembly.GetExecutingAssembly(),
                                            "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Template.").
                         GetDocument("Bus.xml.host", new FDTBusParameters(busInfoStr)).ToString();
            // Success plus the document string is the only result this sequence sets; the caller
            // reads it from the context.
            context.SetSequenceResult(CoDIAException.Success, docStr);

            // make sure the sequence execution ends now
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// The coroutine runner only passes the context, so this unpacks slot 0 of the stored
        /// parameter array into the typed argument.
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        private void Sequence_GetBusInformationXMLDocument_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_GetBusInformationXMLDocument_Impl(context, (FDTParameterAdapter) parameters[0]);
        }

        /// <summary>
        /// Create the Flex src it with the info from main.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="main"></param>
        public void Sequence_GetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main)
        {
            // Public entry: binds the proxy to the context and starts execution; a null context is
            // replaced by a new one, while a disposed context is rejected because a finished
            // sequence cannot be rerun on it.
            SequenceFunction seq = Sequence_GetBusInformationXMLDocument_Proxy;
            if (context == null)
                context = new SequenceContext();
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            context.ContextInformation.SequenceFunction = seq;
            // The trailing arguments become context.SequenceParameters, which the proxy reads by
            // position.
            CoRoutine.ExecuteSequence(context, main);
        }

        /// <summary>
        /// Builds the flex:FLEXNodeID element from the stored identifier, preferring the extended
        /// form: with both ExtendedIdentifier and ShortIdentifier set, only the extendedIdentifier
        /// attribute is written.
        /// </summary>
        private XmlFragment GetFLEXNodeID()
        {
            var flexnodeID = new XmlFragment("flex:FLEXNodeID");
            var v = _datasetContainer.FLEXNodeID.Value;
            // A missing identifier value stops here through the contract check, before any member
            // of it is read.
            DbC.RequireParameterNotNull(this, v);

            XmlFragment container;
            if (v.ExtendedIdentifier != null)
            {
                container = new XmlFragment("flex:ExtendedIdentifier");
                container.Attributes.Add("extendedIdentifier", v.ExtendedIdentifier.extendedIdentifier);
            }
            else if (v.ShortIdentifier != null)
            {
                container = new XmlFragment("flex:ShortIdentifier");
                container.Attributes.Add("shortIdentifier", v.ShortIdentifier.shortIdentifier);
            }
            else
            {
                container = null;
                // Neither identifier form set is a contract failure; a valid stored value must
                // carry at least one of the two.
                DbC.Fail(this, "ShortIdentifier or ExtendedIdentifier is required!");
            }

            flexnodeID.AddElement(container);
            return flexnodeID;
        }

        /// <summary>
        /// Body of the set sequence; it does all its work at position 0 without yielding, so any
        /// later position throws.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_SetBusInformationXMLDocument_Impl(SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            // Check state of the sequence execution
            if (context.ExecutionPosition < 0)
            {
                // Current position shouldn't be less then zero.
                throw new ExecutionNotStartedException();
            }

            // Set sequence execution state to in progress
            context.ExecutionState = SequenceContext.SequenceExecutionState.InProgress;

            XmlDocument xmlDoc;
            string xPath;
            XmlNode node, flexNodeID = null, childNode, grandChildNode;
            XmlSerializer localSerializer;
            string outerXML;
            FLEXNodeID flexNodeIDE;

            // The resume branch pops thirteen objects in the reverse of the local declaration
            // order.
            if (context.ExecutionPosition != 0)
            {
                // Discard the saved loop enumerators and their disposables
                context.PopObject();
                context.PopObject();
                context.PopObject();
                context.PopObject();
                flexNodeIDE = (FLEXNodeID) context.PopObject();
                outerXML = (string) context.PopObject();
                localSerializer = (XmlSerializer) context.PopObject();
                grandChildNode = (XmlNode) context.PopObject();
                childNode = (XmlNode) context.PopObject();
                flexNodeID = (XmlNode) context.PopObject();
                node = (XmlNode) context.PopObject();
                xPath = (string) context.PopObject();
                xmlDoc = (XmlDocument) context.PopObject();
            }

            /* Sequence Flow */

            if (context.ExecutionPosition > 0)
            {
                // Asynchronous communication has been finished.
                throw new ExecutionFinishedException();
            }

            xmlDoc = new XmlDocument();
            // A null resolver stops the document from fetching external resources referenced by
            // the incoming XML while loading it.
            xmlDoc.XmlResolver = null;
            // Malformed input makes LoadXml throw, so the sequence ends with that exception
            // instead of logging an error.
            xmlDoc.LoadXml(xmlStr);
            // The path is absolute and matches on exact element names, so the root must be
            // BusInformation with a direct UserDefinedBus child.
            xPath = "/BusInformation/UserDefinedBus";
            node = xmlDoc.SelectSingleNode(xPath);

            if (node != null)
            {
                flexNodeID = null;
                // Elements are matched by LocalName, so prefixes such as flexpar: or flex: do not
                // affect the search; only FLEXNode children of UserDefinedBus and their direct
                // FLEXNodeID children are examined.
                foreach (XmlNode innerNode in node.ChildNodes)
                {
                    if (innerNode.LocalName == "FLEXNode")
                    {
                            foreach (XmlNode idNode in innerNode.ChildNodes)
                            {
                                if (idNode.LocalName == "FLEXNodeID")
                                {
                                    // The first FLEXNodeID found wins; with two FLEXNode elements
                                    // that each carry an ID, the first is used and the second only
                                    // produces an error log entry.
                                    if (flexNodeID == null)
                                    {
                                        flexNodeID = idNode;
                                    }
                                    else
                                    {
                                        Log.Error(this, "Several FLEXNodeID found in " + xmlStr);
                                    }
                                }
                            }
                    }
                }
                if (flexNodeID != null)
                {
                    // The serializer is built with an empty default namespace and is given only
                    // the chosen node's outer XML, not the whole document.
                    localSerializer = new XmlSerializer(
                        typeof (FLEXNodeID), "");
                    outerXML = flexNodeID.OuterXml;
                    // The cast with "as" yields null when the deserialized object is not a
                    // FLEXNodeID, and that null would then be stored in the container.
                    flexNodeIDE = Deserialize(localSerializer, outerXML) as FLEXNodeID;
                    // This overwrites the container value that GetFLEXNodeID reads, so a later get
                    // sequence renders the identifier set here.
                    _datasetContainer.FLEXNodeID.Value = flexNodeIDE;
                }
                else
                {
                    // Without an identifier the container keeps its previous value and no result
                    // is set; the sequence still finishes normally.
                    Log.Error(this, "Cannot set FLEXNodeID: " + xmlStr);
                }
            }
            else
            {
                // Missing bus node: the error is only logged, the container is untouched, and the
                // sequence still reaches Finished.
                Log.Error(this, "Cannot get the /BusInformation/UserDefinedBus from " + xmlStr);
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_SetBusInformationXMLDocument_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_SetBusInformationXMLDocument_Impl(context, (FDTParameterAdapter) parameters[0], (string) parameters[1]);
        }

        /// <summary>
        /// Set the Flex info of the device and set Main with them
        /// </summary>
        /// <param name="context"></param>
        /// <param name="main">the device</param>
        /// <param name="xmlStr">the xml string of BusInformation</param>
        public void Sequence_SetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            SequenceFunction seq = Sequence_SetBusInformationXMLDocument_Proxy;
            if (context == null)
                context = new SequenceContext();
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            context.ContextInformation.SequenceFunction = seq;
            CoRoutine.ExecuteSequence(context, main, xmlStr);
        }

        /// <summary>
        /// Answers entirely at position 0 with an empty identifier list; any later position throws.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetProcessChannelIdentifiers_Impl(SequenceContext context, FDTParameterAdapter main)
        {
            // Check state of the sequence execution
            if (context.ExecutionPosition < 0)
            {
                // Current position shouldn't be less then zero.
                throw new ExecutionNotStartedException();
            }

            // Set sequence execution state to in progress
            context.ExecutionState = SequenceContext.SequenceExecutionState.InProgress;

            string[] idInfoArr;

            // The resume branch pops two objects; the values are then replaced at position 0 or
            // the method throws.
            if (context.ExecutionPosition != 0)
            {
                object[] myYieldVariables = (object[]) context.PopObject();
                idInfoArr = (string[]) context.PopObject();
            }

            if (context.ExecutionPosition == 0)
            {
                // The FLEX bus doesn't support any process channels so return an empty Array
                idInfoArr = new string[] {};
                // The array is wrapped in an object array, so callers read the identifier list
                // from element 0 of the result.
                context.SetSequenceResult(CoDIAException.Success, new object[] { idInfoArr });
                context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
            }

            if (context.ExecutionPosition > 0)
            {
                // Asynchronous communication has been finished.
                throw new ExecutionFinishedException();
            }
        }

        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        private void Sequence_GetProcessChannelIdentifiers_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_GetProcessChannelIdentifiers_Impl(context, (FDTParameterAdapter) parameters[0]);
        }

        /// <summary>
        /// Returns the identifiers of the process channels; FLEX provides none, so the result is an empty array.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="main"></param>
        public void Sequence_GetProcessChannelIdentifiers(SequenceContext context, FDTParameterAdapter main)
        {
            SequenceFunction seq = Sequence_GetProcessChannelIdentifiers_Proxy;
            if (context == null)
                context = new SequenceContext();
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            context.ContextInformation.SequenceFunction = seq;
            CoRoutine.ExecuteSequence(context, main);
        }

        /// <summary>
        /// Channel parameter reads are not served for FLEX: position 0 finishes the sequence with
        /// an InvalidParameterException as its result, and no bus communication happens.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetChannelParameterRequest_Impl(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel,
                                                        GetRequestParameter parameter)
        {
            // Check state of the sequence execution
            if (context.ExecutionPosition < 0)
            {
                // Current position shouldn't be less then zero.
                throw new ExecutionNotStartedException();
            }

            // Set sequence execution state to in progress
            context.ExecutionState = SequenceContext.SequenceExecutionState.InProgress;


            FdtChannelParameterException exc;

            if (context.ExecutionPosition != 0)
            {
                exc = (FdtChannelParameterException) context.PopObject();
            }

            if (context.ExecutionPosition == 0)
            {
                // com.Transaction... is not implemented for FLEX so return an InvalidParameterException.
                exc = new InvalidParameterException("ChannelParameterService not implemented for FLEX.");
                // The exception is passed as the result status together with a null value, instead
                // of being thrown.
                context.SetSequenceResult(exc, null);
                context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
            }

            if (context.ExecutionPosition > 0)
            {
                // Asynchronous communication has been finished.
                throw new ExecutionFinishedException();
            }
        }

        /// <summary>
        /// Unpacks slots 0 to 2 in the order the public method passed them: adapter, channel,
        /// request parameter.
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        private void Sequence_GetChannelParameterRequest_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_GetChannelParameterRequest_Impl(context, (FDTParameterAdapter) parameters[0], (DtmChannel) parameters[1],
                                                     (GetRequestParameter) parameters[2]);
        }

        /// <summary>
        /// Entry for channel parameter reads; it runs through the same context checks as the other
        /// public sequences, so the caller gets the failure status from the context.
        /// </summary>
        public void Sequence_GetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel,
                                                        GetRequestParameter parameter)
        {
            SequenceFunction seq = Sequence_GetChannelParameterRequest_Proxy;
            if (context == null)
                context = new SequenceContext();
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            context.ContextInformation.SequenceFunction = seq;
            CoRoutine.ExecuteSequence(context, main, dtmChannel, parameter);
        }

        /// <summary>
        /// Same as the read counterpart, except that the failure status is set without a value
        /// argument.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_SetChannelParameterRequest_Impl(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel,
                                                        SetRequestParameter parameter)
        {
            // Check state of the sequence execution
            if (context.ExecutionPosition < 0)
            {
                // Current position shouldn't be less then zero.
                throw new ExecutionNotStartedException();
            }

            // Set sequence execution state to in progress
            context.ExecutionState = SequenceContext.SequenceExecutionState.InProgress;

            FdtChannelParameterException exc;

            if (context.ExecutionPosition != 0)
            {
                exc = (FdtChannelParameterException) context.PopObject();
            }

            if (context.ExecutionPosition == 0)
            {
                // com.Transaction... is not implemented for FLEX so return an InvalidParameterException.
                exc = new InvalidParameterException("ChannelParameterService not implemented for FLEX.");
                context.SetSequenceResult(exc);
                context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
            }

            if (context.ExecutionPosition > 0)
            {
                // Asynchronous communication has been finished.
                throw new ExecutionFinishedException();
            }
        }

        /// <summary>
        /// Slot order must match the argument order given to ExecuteSequence in the public method
        /// below.
        /// </summary>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_SetChannelParameterRequest_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_SetChannelParameterRequest_Impl(context, (FDTParameterAdapter) parameters[0], (DtmChannel) parameters[1],
                                                     (SetRequestParameter) parameters[2]);
        }

        /// <summary>
        /// Entry for channel parameter writes; the request is never applied, and the caller
        /// receives the InvalidParameterException status.
        /// </summary>
        public void Sequence_SetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel,
                                                        SetRequestParameter parameter)
        {
            SequenceFunction seq = Sequence_SetChannelParameterRequest_Proxy;
            if (context == null)
                context = new SequenceContext();
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            context.ContextInformation.SequenceFunction = seq;
            CoRoutine.ExecuteSequence(context, main, dtmChannel, parameter);
        }

        #region IBasicDataObjectContainerProvider - Z
        /// <summary>
        /// Returns the live container rather than a copy, so changes made through it are what
        /// GetFLEXNodeID later reads.
        /// </summary>
        public BasicDataObjectContainerBase GetDatasetContainer()
        {
            return _datasetContainer;
        }
        #endregion

        /// <summary>
        /// Does no work: at position 0 it only marks itself finished, so the parent's wait on this
        /// child can end at once.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_InitializeBusInformation_Impl(SequenceContext context)
        {
            // Check state of the sequence execution
            if (context.ExecutionPosition < 0)
            {
                // Current position shouldn't be less then zero.
                throw new ExecutionNotStartedException();
            }

            // Set sequence execution state to in progress
            context.ExecutionState = SequenceContext.SequenceExecutionState.InProgress;

            if (context.ExecutionPosition > 0)
            {
                // Asynchronous communication has been finished.
                throw new ExecutionFinishedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_InitializeBusInformation_Proxy(SequenceContext context)
        {
            // This proxy takes no parameters, because the child sequence is started without
            // arguments.
            Sequence_InitializeBusInformation_Impl(context);
        }

        /// <summary>
        /// Private entry used only by the get sequence, which passes a child context created from
        /// its own context.
        /// </summary>
        private void Sequence_InitializeBusInformation(SequenceContext context)
        {
            SequenceFunction seq = Sequence_InitializeBusInformation_Proxy;
            if (context == null)
                context = new SequenceContext();
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            context.ContextInformation.SequenceFunction = seq;
            CoRoutine.ExecuteSequence(context);
        }



        #region xml serialization
        /// <summary>
        /// This method will deseialize the XML into the OuterXml of the specified node.  
        /// </summary>
        /// <remarks>
        /// Usage: <br />
        /// Inputted value <br />
            /// <![CDATA[
            /// XmlTextReader reader= new XmlTextReader(xmlFileName);
            /// 
            /// XmlDocument xDoc= new XmlDocument();
            /// 
            /// xDoc.Load(reader);
            /// 
            /// XmlNode n1= xDoc.SelectSingleNode("Document/Payload");
            /// 
            /// XmlSerializer ser= new XmlSerializer(typeof(Test), "http://www.w3.org");
            /// Test t= Deserialize(ser, n1.OuterXml) as Test; 
            /// ]]>
        /// </remarks>
        /// <param name="serializer">This has to be the naster serializer, that will serialize the full document.</param>
        /// <param name="src">xml serialized string from XmlDocument.SelectSingleNode(...).OuterXml</param>
        /// <returns>Arbitrary Object, to be type casted to the serialized object</returns>
        private Object Deserialize(XmlSerializer serializer, string src)
        {
            // Both arguments are checked before a reader is created, so a null serializer or
            // source fails the contract here.
            DbC.RequireParameterNotNull(this, serializer, src);
            StringReader stringReader = new StringReader(src);
            object result = null;
            try
            {
                // Reads through the reader type from the project's Utils namespace instead of a
                // plain XmlTextReader.
                var reader = new NamespaceIgnorantXmlTextReader(stringReader);
                // A null resolver stops the reader from loading external resources referenced by
                // the fragment.
                reader.XmlResolver = null;
                result = serializer.Deserialize(reader);
            }
            catch (Exception e)
            {
                // Any deserialization exception becomes a contract failure that carries the source
                // text and the original exception.
                DbC.Fail(this, "Cannot deserialize: " + src, e);
            }
            // Returns the deserialized object as object; the caller casts it with "as", so the
            // wrong type becomes null.
            return result;
        }
        #endregion
    }
}
