using System;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Extension.Modules.FDT;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Service.Application.UserInteraction.FunctionExecutionService.Utilities;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
    /// <summary>
    /// Function execution service of the documentation ports: the function named by a request is
    /// the menu to document. The document is built from the data the port's services give and
    /// comes back as the result of the finished function.
    /// </summary>
    public class FDTDocumentationExecution : IFunctionExecutionServer, IDisposable
    {
        private IFunctionExecutionClient _Client;
        private FDTDocumentationPort _Port;

        public FDTDocumentationExecution(IFunctionExecutionClient client, FDTDocumentationPort port)
        {
            _Client = client;
            _Port = port;
        }

        public void InvokeFunctionRequest(int requestId, FunctionIdentifier functionIdentifier)
        {
            InvokeFunctionRequest(requestId, functionIdentifier, null);
        }

        public void InvokeFunctionRequest(int requestId, FunctionIdentifier functionIdentifier, FunctionParameters parameters)
        {
            FunctionHashHandle handle = new FunctionHashHandle();
            _Client.InvokeFunctionResponse(requestId, CoDIAException.Success, handle);
            new Documentation(this).Sequence_GetDocumentation(null, handle, "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Parameter.", new DataObjectReferenceValue(functionIdentifier.FunctionName));
        }

        /// <summary>
        /// A documentation has finished by the time its request is answered, so there is nothing
        /// left to cancel.
        /// </summary>
        public void CancelRequest(int requestId, FunctionInstanceHandle functionHandle)
        {
            _Client.CancelResponse(requestId, new CoDIAException("The documentation has already finished."), functionHandle);
        }

        public void Dispose()
        {
            _Client = null;
            _Port = null;
        }

        /// <summary>
        /// The documentation of the port's data, reported to the client of the execution.
        /// </summary>
        private class Documentation : FDTDocumentation
        {
            private readonly FDTDocumentationExecution _Execution;

            public Documentation(FDTDocumentationExecution execution)
                : base(execution._Port)
            {
                _Execution = execution;
            }

            protected override IDataAccessServer DataAccess
            {
                get { return _Execution._Port.DataAccess; }
            }

            protected override IBaseSubscriptionServer BaseSubscription
            {
                get { return _Execution._Port.BaseSubscription; }
            }

            protected override bool Check(MenuListItem item)
            {
                return item.Validity;
            }

            protected override void DocumentNotification(CoDIAException code, FunctionInstanceHandle handle, XMLDocument document)
            {
                _Execution._Client.FunctionFinishedNotification(code, handle, new DocumentResult(document));
            }

            protected override void ProgressNotification(FunctionInstanceHandle handle, uint mul, uint div)
            {
                _Execution._Client.ProgressNotification(handle, null, (int)(mul * 100 / div));
            }
        }

        /// <summary>
        /// The documentation document as the result of the function.
        /// </summary>
        [Serializable]
        public class DocumentResult : FunctionResult
        {
            private readonly string _Document;

            public DocumentResult(XMLDocument document)
                : base(true)
            {
                _Document = document.ToString();
            }

            public override string ToString()
            {
                return _Document;
            }
        }
    }
}
