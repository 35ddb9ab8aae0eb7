/*
 * Keeps a HART slave address and tag in a persistent data-object container and exposes bus and
 * channel parameter access as sequences driven by CoRoutine.ExecuteSequence. Each of the five
 * sequences has three parts: an entry method that packs its arguments into an object array, a
 * proxy that unpacks SequenceParameters by index, and an Impl method holding the logic. The get
 * and set bus-information sequences convert between the container's Address and an XML document
 * with a SlaveAddress element, so an address written by one is read back by the other. Process
 * channel identifiers come back empty, and both channel parameter requests finish with an
 * InvalidParameterException result.
 */
using System;
using System.Reflection;
using System.Utilities;
using System.Xml;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.BusCommunication;
using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;

using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Logging;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{

    /// <summary>
    /// Implementation of protocol specific parameter access of the hart protocol
    /// </summary>
    public class HART : IProtocolSpecifics
    {

        /// <summary>
        /// State shared by the sequences: the get bus-information sequence reads Address, the set
        /// sequence writes it, and GetDatasetContainer hands the same instance to callers.
        /// </summary>
        private readonly BusSpecificData _datasetContainer;

        /// <summary>
        /// InitializeFull("BusParameters") runs in the constructor so the container is set up
        /// before any sequence touches Address.Value; the constructor is internal, so only code in
        /// this assembly creates instances.
        /// </summary>
        internal HART()
        {
            _datasetContainer = new BusSpecificData();
            _datasetContainer.InitializeFull("BusParameters");
        }

        #region IProtocolSpecifics Members

        /// <summary>
        /// Reads the current slave address and renders it into the bus XML template, returning the
        /// document string as the sequence result.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetBusInformationXMLDocument_Impl_68d79451(SequenceContext context, FDTParameterAdapter main)
        {
            // A negative ExecutionPosition means the coroutine engine has not started this
            // sequence, so nothing may run yet.
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
            uint address;
            XmlTag xmlTag;
            string xmlDoc;
            object[] busParams;

            // other code parts like resume after asynchron execution wait

            if (context.ExecutionPosition != 0)
            {
                busParams = (object[])context.PopObject();
                xmlDoc = (string)context.PopObject();
                xmlTag = (XmlTag)context.PopObject();
                address = (uint)context.PopObject();
            }
            // end resume
            if (context.ExecutionPosition > 0)
                throw new ExecutionFinishedException();
            // Only ExecutionPosition 0 gets here, because the two checks above reject negative and
            // positive positions; for example, Address 5 yields a SlaveAddress tag whose
            // slaveAddress attribute is 5.
            address = _datasetContainer.Address.Value;
            xmlTag = new XmlTag("SlaveAddress");
            xmlTag.Attributes.Add("slaveAddress", address);
            // The resource prefix ends in a dot so that, joined with "Bus.xml.host", it names the
            // embedded template in the executing assembly; the tag's string form is passed to the
            // template through FDTBusParameters.
            xmlDoc = new XMLDocumentBuilder(Assembly.GetExecutingAssembly(),
                "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Template.").GetDocument("Bus.xml.host",
                new FDTBusParameters(xmlTag.ToString())).ToString();

            // end command handling
            context.SetSequenceResult(CoDIAException.Success, xmlDoc);
            // Marking the context Finished after the result is set lets the engine treat the
            // sequence as complete.
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Matches the SequenceFunction signature the engine calls; parameters[0] relies on the
        /// entry method placing main first in its array.
        /// </summary>
        [SynchronousExecutionAllowed,SequenceImplementationFound]
        private void Sequence_GetBusInformationXMLDocument_Proxy_68d79451(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_GetBusInformationXMLDocument_Impl_68d79451(context,(FDTParameterAdapter)parameters[0]);
        }

        /// <summary>
        /// A null context gets a fresh SequenceContext, while a disposed one is rejected; the proxy
        /// is stored on the context before ExecuteSequence so the engine knows what to run.
        /// </summary>
        void IProtocolSpecifics.Sequence_GetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main)
        {
            SequenceFunction sequenceFunction = Sequence_GetBusInformationXMLDocument_Proxy_68d79451;
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed())
            {
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. "
                    + "Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = sequenceFunction;
            // Array order must match the indices the proxy reads, here main at index 0.
            object [] parameterArray = new object[]{main};
            CoRoutine.ExecuteSequence(context, parameterArray);
        }

        /// <summary>
        /// Parses a bus-information document and stores its slave address into the container, or
        /// sets an InvalidParameterException result if the address element cannot be found.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_SetBusInformationXMLDocument_Impl_b89b257b(SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
            XmlStringReader xmlStringReader;
            bool success;
            string addressStr;
            uint address;
      
            // other code parts like resume after asynchron execution wait

            if (context.ExecutionPosition != 0)
            {
                address = (uint)context.PopObject();
                addressStr = (string)context.PopObject();
                success = (bool)context.PopObject();
                xmlStringReader = (XmlStringReader)context.PopObject();
                
            }
            // end resume
            if (context.ExecutionPosition > 0)
                throw new ExecutionFinishedException();
            // The success flag is chained with && so each step runs only if the previous one held:
            // the content must start at an element, and a SlaveAddress sub-element must be
            // reachable from there.
            xmlStringReader = new XmlStringReader(xmlStr);
            success = true;
            success = success && (xmlStringReader.MoveToContent() == XmlNodeType.Element);
            success = success && xmlStringReader.MoveToSubElement("SlaveAddress");
            if(success)
            {
                addressStr = xmlStringReader.GetAttribute("slaveAddress");
                // A document whose SlaveAddress carries slaveAddress "12" sets Address to 12; a
                // value that is not a decimal in the uint range, such as "-1" or "4294967296",
                // makes uint.Parse throw rather than taking the else branch.
                address = uint.Parse(addressStr);
                _datasetContainer.Address.Value = address;
            }
            else
            {
                // The whole input document goes into the log to show what failed to parse; the
                // container keeps its previous address on this path.
                Log.Error(this, "could not extract and assign address from xmlDocument:\n" +
                    xmlStr);
                context.SetSequenceResult(
                    new InvalidParameterException("Could not extract slave address from bus information document."));
            }

            // end command handling
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Reads main from index 0 and the XML string from index 1, the order the entry method
        /// builds.
        /// </summary>
        [SynchronousExecutionAllowed, SequenceImplementationFound]
        private void Sequence_SetBusInformationXMLDocument_Proxy_b89b257b(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_SetBusInformationXMLDocument_Impl_b89b257b(context, (FDTParameterAdapter)parameters[0], (string)parameters[1]);
        }

        /// <summary>
        /// Same start-up steps as the other entry methods; a disposed context must be recreated or
        /// replaced by null before the sequence can run again.
        /// </summary>
        void IProtocolSpecifics.Sequence_SetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            SequenceFunction sequenceFunction = Sequence_SetBusInformationXMLDocument_Proxy_b89b257b;
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed())
            {
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. "
                    + "Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = sequenceFunction;
            object[] parameterArray = new object[] { main, xmlStr }; //parameter array is used to save passed parameters, so everything will be available if sequence is called asynchronous. Initalize with one entry for each passed parameter
            CoRoutine.ExecuteSequence(context, parameterArray);//must be the last piece of code 
        }

        /// <summary>
        /// Reports the process channel identifiers, which for this protocol is an empty list.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetProcessChannelIdentifiers_Impl_75447beb(SequenceContext context, FDTParameterAdapter main)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
            string[] identifiers;
            object[] infoParams;

            // other code parts like resume after asynchron execution wait

            if (context.ExecutionPosition != 0)
            {
                infoParams = (object[])context.PopObject();
                identifiers = (string[])context.PopObject();
            }
            // end resume
            if (context.ExecutionPosition > 0)
                throw new ExecutionFinishedException();
            // A zero-length array, not null, is returned so callers can iterate without a null
            // check; it is wrapped in an object array as the single result value.
            identifiers = new string[0];

            // end command handling
            context.SetSequenceResult(CoDIAException.Success, new object[] { identifiers });
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Unpacks main from index 0 for the Impl call.
        /// </summary>
        [SynchronousExecutionAllowed, SequenceImplementationFound]
        private void Sequence_GetProcessChannelIdentifiers_Proxy_75447beb(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_GetProcessChannelIdentifiers_Impl_75447beb(context, (FDTParameterAdapter)parameters[0]);
        }

        /// <summary>
        /// Declared public rather than as an explicit interface member, so it can also be called
        /// through a HART reference.
        /// </summary>
        public void Sequence_GetProcessChannelIdentifiers(SequenceContext context, FDTParameterAdapter main)
        {
            SequenceFunction sequenceFunction = Sequence_GetProcessChannelIdentifiers_Proxy_75447beb;
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed())
            {
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. "
                    + "Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = sequenceFunction;
            object[] parameterArray = new object[]{main};//parameter array is used to save passed parameters, so everything will be available if sequence is called asynchronous. Initalize with one entry for each passed parameter
            CoRoutine.ExecuteSequence(context, parameterArray);//must be the last piece of code 
        }

        /// <summary>
        /// Completes immediately with an InvalidParameterException result; dtmChannel and parameter
        /// are not read.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_GetChannelParameterRequest_Impl_1eac0f5a(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
            FdtChannelParameterException exception;

            // other code parts like resume after asynchron execution wait

            if (context.ExecutionPosition != 0)
            {
                exception = (FdtChannelParameterException)context.PopObject();
            }
            // end resume
            if (context.ExecutionPosition > 0)
                throw new ExecutionFinishedException();
            // InvalidParameterException is stored in a FdtChannelParameterException variable, so
            // it must be assignable to that type; it is passed as the result status with a null
            // value.
            exception =
               new InvalidParameterException("ChannelParameterService not implemented for HART.");

            // end command handling
            context.SetSequenceResult(exception, null);
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Index 0 is main, 1 the channel and 2 the get request, matching the array built in the
        /// public entry method.
        /// </summary>
        [SequenceImplementationFound, SynchronousExecutionAllowed]
        private void Sequence_GetChannelParameterRequest_Proxy_1eac0f5a(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_GetChannelParameterRequest_Impl_1eac0f5a(context, (FDTParameterAdapter) parameters[0], 
				(DtmChannel)parameters[1], (GetRequestParameter) parameters[2]);
        }


        /// <summary>
        /// Starts the get-channel-parameter sequence with a new context when none is given.
        /// </summary>
        public void Sequence_GetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
        {
            SequenceFunction sequenceFunction = Sequence_GetChannelParameterRequest_Proxy_1eac0f5a;
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed())
            {
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. "
                    + "Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = sequenceFunction;
            object[] parameterArray = new object[] {main, dtmChannel, parameter}; //parameter array is used to save passed parameters, so everything will be available if sequence is called asynchronous. Initalize with one entry for each passed parameter
            CoRoutine.ExecuteSequence(context, parameterArray);//must be the last piece of code 
        }

        /// <summary>
        /// Like the get variant, this finishes at once with an InvalidParameterException and
        /// ignores the channel and request.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_SetChannelParameterRequest_Impl_1ceafacf(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
        {
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
            FdtChannelParameterException exception;
            
            // other code parts like resume after asynchron execution wait

            if (context.ExecutionPosition != 0)
            {
                exception= (FdtChannelParameterException)context.PopObject();
            }
            // end resume
            if (context.ExecutionPosition > 0)
                throw new ExecutionFinishedException();

            // The single-argument SetSequenceResult overload is used here, so unlike the get
            // variant no result value accompanies the exception.
            exception =
                new InvalidParameterException("ChannelParameterService not implemented for HART.");

            // end command handling
            context.SetSequenceResult(exception);
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Casts parameters 1 and 2 to DtmChannel and SetRequestParameter; a caller that builds the
        /// array in another order would get an InvalidCastException here.
        /// </summary>
        [SynchronousExecutionAllowed, SequenceImplementationFound]
        private void Sequence_SetChannelParameterRequest_Proxy_1ceafacf(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_SetChannelParameterRequest_Impl_1ceafacf(context, (FDTParameterAdapter) parameters[0], 
				(DtmChannel)parameters[1], (SetRequestParameter) parameters[2]);
        }

        /// <summary>
        /// Starts the set-channel-parameter sequence; the three arguments are kept in the parameter
        /// array so they remain available to the proxy when it runs.
        /// </summary>
        public void Sequence_SetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
        {
            SequenceFunction sequenceFunction = Sequence_SetChannelParameterRequest_Proxy_1ceafacf;
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed())
            {
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. "
                    + "Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            context.ContextInformation.SequenceFunction = sequenceFunction;
            object[] parameterArray = new object[] {main, dtmChannel, parameter};//parameter array is used to save passed parameters, so everything will be available if sequence is called asynchronous. Initalize with one entry for each passed parameter
            CoRoutine.ExecuteSequence(context, parameterArray);//must be the last piece of code 
        }

        /// <summary>
        /// Returns the shared container itself, so changes a caller makes through it are the same
        /// Address the bus-information sequences read and write.
        /// </summary>
        BasicDataObjectContainerBase IProtocolSpecifics.GetDatasetContainer()
        {
            return (BasicDataObjectContainerBase)_datasetContainer;
        }

        #endregion

        /// <summary>
        /// Data-object container whose fields are marked Persistent and DAWritable; the base class
        /// is initialized once in the HART constructor.
        /// </summary>
        public class BusSpecificData : BasicDataObjectContainerBase
        {
            [Persistent]
            [DAWritable]
            public StringDataObject Tag;

            /// <summary>
            /// Holds the slave address as an unsigned 32-bit value, matching the uint parsed from
            /// and written into the bus-information XML.
            /// </summary>
            [Persistent]
            [DAWritable]
            public U32DataObject Address;
        }
    }
}
