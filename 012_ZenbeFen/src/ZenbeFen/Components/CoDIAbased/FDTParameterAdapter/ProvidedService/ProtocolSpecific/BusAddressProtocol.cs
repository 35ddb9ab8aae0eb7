/*
 * Holds one device's bus parameters, a tag and a 16-bit address, and turns them into and out of
 * the bus information XML of one protocol. A subclass passes the protocol name, the element and
 * its attribute. The base class writes the address as that attribute and wraps the element in the
 * Bus.xml.host template, then reads the address back from the same element on set. Each
 * IProtocolSpecifics method hands a lambda to ProtocolSequence.Run, so it runs to its end on the
 * caller's context. Process channel queries answer an empty list, and channel parameter requests
 * fail with an exception that names the protocol.
 */
using System.Reflection;
using System.Utilities;
using System.Xml;
using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// A protocol whose bus information is the address of the device on its bus: one element with
    /// one attribute, named by the protocol. It reports no process channels and has no channel
    /// parameters.
    /// </summary>
    public abstract class BusAddressProtocol : IProtocolSpecifics
    {
        /// <summary>
        /// Created once in the constructor and handed out by GetDatasetContainer, so the adapter's
        /// dataset and the bus information read and write the same data objects; subclasses use it
        /// directly.
        /// </summary>
        protected readonly BusAddressData _datasetContainer;

        private readonly string _protocol;
        private readonly string _element;
        private readonly string _attribute;

        protected BusAddressProtocol(string protocol, string element, string attribute)
        {
            _protocol = protocol;
            _element = element;
            _attribute = attribute;
            _datasetContainer = new BusAddressData();
            // InitializeFull runs here, before any sequence can read or write Address or Tag.
            _datasetContainer.InitializeFull("BusParameters");
        }

        /// <summary>
        /// The bus information document of the device.
        /// </summary>
        protected virtual string GetBusInformation()
        {
            XmlTag address = new XmlTag(_element);
            // Example: for Profibus with address 5 this makes an element named MasterSlaveBus
            // whose busAddress attribute holds 5, which FDTBusParameters then places into the
            // template.
            address.Attributes.Add(_attribute, _datasetContainer.Address.Value);
            return new XMLDocumentBuilder(Assembly.GetExecutingAssembly(), "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Template.")
                .GetDocument("Bus.xml.host", new FDTBusParameters(address.ToString())).ToString();
        }

        /// <summary>
        /// Takes the address from a bus information document; without the element the stored
        /// address stays.
        /// </summary>
        protected virtual void SetBusInformation(string xmlStr)
        {
            XmlStringReader reader = new XmlStringReader(xmlStr);
            // The && means MoveToSubElement runs only when the content starts at an element; both
            // must succeed before the address is touched.
            if (reader.MoveToContent() == XmlNodeType.Element && reader.MoveToSubElement(_element))
            {
                // ushort.Parse throws when the attribute is absent, not a number, or above 65535,
                // and the exception leaves this method.
                _datasetContainer.Address.Value = ushort.Parse(reader.GetAttribute(_attribute));
            }
            else
            {
                Log.Error(this, "could not extract and assign address from xmlDocument:\n" + xmlStr);
            }
        }

        void IProtocolSpecifics.Sequence_GetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main)
        {
            ProtocolSequence.Run(context, c => c.SetSequenceResult(CoDIAException.Success, GetBusInformation()));
        }

        void IProtocolSpecifics.Sequence_SetBusInformationXMLDocument(SequenceContext context, FDTParameterAdapter main, string xmlStr)
        {
            ProtocolSequence.Run(context, c => SetBusInformation(xmlStr));
        }

        void IProtocolSpecifics.Sequence_GetProcessChannelIdentifiers(SequenceContext context, FDTParameterAdapter main)
        {
            // The result is one argument, an empty string array, meaning the device reports no
            // process channels.
            ProtocolSequence.Run(context, c => c.SetSequenceResult(CoDIAException.Success, new object[] { new string[0] }));
        }

        void IProtocolSpecifics.Sequence_GetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, GetRequestParameter parameter)
        {
            // Failing, rather than answering empty, tells the caller this protocol has no channel
            // parameters; the result object is null.
            ProtocolSequence.Run(context, c => c.SetSequenceResult(new InvalidParameterException("ChannelParameterService not implemented for " + _protocol + "."), null));
        }

        void IProtocolSpecifics.Sequence_SetChannelParameterRequest(SequenceContext context, FDTParameterAdapter main, DtmChannel dtmChannel, SetRequestParameter parameter)
        {
            ProtocolSequence.Run(context, c => c.SetSequenceResult(new InvalidParameterException("ChannelParameterService not implemented for " + _protocol + ".")));
        }

        BasicDataObjectContainerBase IProtocolSpecifics.GetDatasetContainer()
        {
            return _datasetContainer;
        }

        /// <summary>
        /// The bus tag and the address of the device.
        /// </summary>
        public class BusAddressData : BasicDataObjectContainerBase
        {
            [Persistent]
            [DAWritable]
            public StringDataObject Tag;

            [Persistent]
            [DAWritable]
            public U16DataObject Address;
        }
    }
}
