// Stand-in for the FDT services of the CoDIA DTM framework that the FDT parameter adapter serves
// or calls (channel parameters, the channels of the topology, the timer), and for the framework's
// FDT documentation module, which documents the variables of a menu through data access. The
// framework comes with the FDT frame application and is not to be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Text;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData;

namespace CoDIA.Services.Extension.Fdt.Topology
{
    public partial class DtmChannel
    {
        /// <summary>
        /// The channel's identifier in the FDT channel description.
        /// </summary>
        public string Identifier { get; set; }
    }
}

namespace CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService
{
    /// <summary>
    /// Asks for the parameters of a channel.
    /// </summary>
    public partial class GetRequestParameter
    {
    }

    /// <summary>
    /// The channel parameters to set, as the FDT channel XML.
    /// </summary>
    public partial class SetRequestParameter
    {
        public SetRequestParameter(string xml)
        {
            Xml = xml;
        }

        public string Xml { get; private set; }
    }

    /// <summary>
    /// The parameters of a channel, as the FDT channel XML.
    /// </summary>
    public partial class GetResponseParameter
    {
        public GetResponseParameter(string xml)
        {
            Xml = xml;
        }

        public string Xml { get; private set; }
    }

    [Serializable]
    public partial class FdtChannelParameterException : CoDIAException
    {
        public FdtChannelParameterException(string message) : base(message)
        {
        }
    }

    [Serializable]
    public partial class InvalidParameterException : FdtChannelParameterException
    {
        public InvalidParameterException(string message) : base(message)
        {
        }
    }

    public partial interface IFdtChannelParameterServer
    {
        void GetChannelParameterRequest(int requestId, DtmChannel channel, GetRequestParameter parameter);
        void SetChannelParameterRequest(int requestId, DtmChannel channel, SetRequestParameter parameter);
    }

    public partial interface IFdtChannelParameterClient : IAbstractClient
    {
        void GetChannelParameterResponse(int requestId, CoDIAException result, GetResponseParameter parameter);
        void SetChannelParameterResponse(int requestId, CoDIAException result);
    }
}

namespace CoDIA.Services.Infrastructure.Base.TimerService
{
    /// <summary>
    /// The frame's timer: once the delay has passed, it continues the sequence of the request
    /// identifier.
    /// </summary>
    public partial interface ITimerServer
    {
        void DelayRequest(int requestId, string name, TimeSpan delay);
    }
}

namespace CoDIA.Extension.Modules.FDT
{
    /// <summary>
    /// Documents the variables of a menu, or of a container of parameters: reads the entries
    /// through data access and fills the templates Variables.xml.host, Variable.xml.host and
    /// Variant.xml.host that the module's assembly carries under the given prefix.
    /// </summary>
    public abstract partial class FDTDocumentation
    {
        protected FDTDocumentation(PortBase port)
        {
        }

        protected abstract IDataAccessServer DataAccess { get; }

        protected abstract IBaseSubscriptionServer BaseSubscription { get; }

        /// <summary>
        /// False for an entry that the documentation leaves out.
        /// </summary>
        protected abstract bool Check(MenuListItem item);

        protected abstract void DocumentNotification(CoDIAException code, FunctionInstanceHandle handle, XMLDocument document);

        protected abstract void ProgressNotification(FunctionInstanceHandle handle, uint mul, uint div);

        public void Sequence_GetDocumentation(SequenceContext context, FunctionInstanceHandle handle, string templatePrefix, DataObjectReferenceValue reference)
        {
            XMLDocumentBuilder builder = new XMLDocumentBuilder(GetType().Assembly, templatePrefix);
            MenuValue menu = null;
            MenuListItem[] items = null;
            if (context == null)
                context = new SequenceContext();
            context.ContextInformation.SequenceFunction = delegate(SequenceContext c)
            {
                switch (c.ExecutionPosition)
                {
                    case 0:
                        DataAccess.ReadDataObjectsRequest(c.RequestIdentifier, new[] { new DataReference(reference, 0) });
                        c.Yield();
                        if (c.WaitForResponse(1))
                            return;
                        goto case 1;
                    case 1:
                        ReadDataObjectsResponse read = c.ExecutionResult.Result as ReadDataObjectsResponse;
                        menu = read != null && read.IsSuccessful() ? read.DataObjects[0].Value as MenuValue : null;
                        if (menu == null)
                        {
                            DocumentNotification(new CannotReadDataObjectException("No menu to document: " + reference), handle, Variables(builder, reference.ToString(), new XMLDocument[0]));
                            return;
                        }
                        items = menu.Items.Where(i => i is ParameterMenuListItem && Check(i)).ToArray();
                        DataAccess.ReadDataObjectsRequest(c.RequestIdentifier, items.Select((i, k) => new DataReference(new DataObjectReferenceValue(menu.PathOf(i)), k)).ToArray());
                        c.Yield();
                        if (c.WaitForResponse(2))
                            return;
                        goto case 2;
                    case 2:
                        ReadDataObjectsResponse values = (ReadDataObjectsResponse)c.ExecutionResult.Result;
                        List<XMLDocument> variables = new List<XMLDocument>();
                        for (int k = 0; k < items.Length; k++)
                        {
                            ReadResponseData data = values.DataObjects.FirstOrDefault(d => d != null && d.ClientReference == k);
                            variables.Add(Variable(builder, menu.PathOf(items[k]), items[k].Name, data == null ? null : data.Value));
                            ProgressNotification(handle, (uint)k + 1, (uint)items.Length);
                        }
                        DocumentNotification(CoDIAException.Success, handle, Variables(builder, reference.ToString(), variables.ToArray()));
                        return;
                    default:
                        throw new Infrastructure.AsynchronousExecution.Implementation.ExecutionFinishedException();
                }
            };
            CoRoutine.ExecuteSequence(context);
        }

        private static XMLDocument Variables(XMLDocumentBuilder builder, string name, XMLDocument[] variables)
        {
            XMLDocumentParameters parameters = new XMLDocumentParameters();
            parameters.AddParameter("$(Name)", Xml.EscapeForXMLAttributeValue(name));
            parameters.AddParameter("$(Descriptor)", Xml.EscapeForXMLAttributeValue(name));
            parameters.AddParameter("$(Elements)", variables);
            return builder.GetDocument("Variables.xml.host", parameters);
        }

        /// <summary>
        /// A variable that could not be read has no variant and the status "invalid".
        /// </summary>
        private static XMLDocument Variable(XMLDocumentBuilder builder, string node, string name, CoDIAValue value)
        {
            XMLDocumentParameters parameters = new XMLDocumentParameters();
            parameters.AddParameter("$(Name)", Xml.EscapeForXMLAttributeValue(name));
            parameters.AddParameter("$(Descriptor)", Xml.EscapeForXMLAttributeValue(name));
            parameters.AddParameter("$(Node)", Xml.EscapeForXMLAttributeValue(node));
            parameters.AddParameter("$(Value)", value == null ? null : Xml.EscapeForXMLAttributeValue(value.ToXmlString()));
            parameters.AddParameter("$(Variant)", value == null ? null : Variant(builder, value));
            parameters.AddParameter("$(Unit)", (string)null);
            parameters.AddParameter("$(Ranges)", (string)null);
            parameters.AddParameter("$(Writable)", (string)null);
            parameters.AddParameter("$(Status)", value == null ? "invalid" : "ok");
            return builder.GetDocument("Variable.xml.host", parameters);
        }

        private static XMLDocument Variant(XMLDocumentBuilder builder, CoDIAValue value)
        {
            NumberValue number = value as NumberValue;
            string type = "ascii";
            string data = "<StringData string=\"" + Xml.EscapeForXMLAttributeValue(value.ToXmlString()) + "\"/>";
            if (number != null)
            {
                TypeCode code = number.Value.GetTypeCode();
                type = code == TypeCode.Single ? "float" : code == TypeCode.Double ? "double"
                    : code == TypeCode.Byte || code == TypeCode.UInt16 || code == TypeCode.UInt32 || code == TypeCode.UInt64 ? "unsigned" : "int";
                data = "<NumberData number=\"" + number.ToXmlString() + "\"/>";
            }
            XMLDocumentParameters parameters = new XMLDocumentParameters();
            parameters.AddParameter("$(Type)", type);
            parameters.AddParameter("$(Length)", (string)null);
            parameters.AddParameter("$(Format)", (string)null);
            parameters.AddParameter("$(Value)", data);
            parameters.AddParameter("$(List)", (string)null);
            return builder.GetDocument("Variant.xml.host", parameters);
        }
    }
}
