/*
 * Answers topology event requests for a parent DTM and sends every answer back through the
 * topology events client. Add and remove requests update the shared child manager and then report
 * success. Parameter-change and remove-validation requests are answered with success without any
 * check. Add-validation runs as a coroutine sequence: it allocates a child instance, reads its FDT
 * parameter document, releases the instance, then passes the document to the validator. The
 * client, child manager and access server are set through setters and must all be in place before
 * requests arrive, because each handler uses them without a null check.
 */
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;
using CoDIA.Services.Implementation;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.AsynchronousExecution;
using AllocateDtmInstanceResponse = CoDIA.Services.Implementation.Clients.Extension.Fdt.Topology.DtmAccessService.DtmAccessClientData.AllocateDtmInstanceResponse;
using GetDtmParametersResponse = CoDIA.Services.Implementation.Clients.Extension.Fdt.Topology.DtmAccessService.DtmAccessClientData.GetDtmParametersResponse;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    internal class GenericTopologyEventsServer : ServiceBase, ITopologyEventsServer
    {
        private ITopologyEventsClient _client;
        private DtmChildManager _dtmChildManager;
        private IDtmAccessServer _dtmAccessServer;
        /// <summary>
        /// Default that accepts every document, so the server works even when no validator is ever
        /// set.
        /// </summary>
        private ITopologyValidator _topologyValidator = new EmptyTopologyValidator();

        public void SetTopologyEventsClient(ITopologyEventsClient client)
        {
            _client = client;
        }

        public void SetDtmAccessServer(IDtmAccessServer dtmAccessServer)
        {
            _dtmAccessServer = dtmAccessServer;
        }

        public void SetDtmChildManager(DtmChildManager dtmChildManager)
        {
            _dtmChildManager = dtmChildManager;
        }

        public void SetTopologyValidator(ITopologyValidator topologyValidator)
        {
            // A null validator is rejected, so _topologyValidator is never null.
            DbC.Assert(this, topologyValidator != null, "topologyValidator can not be null");
            _topologyValidator = topologyValidator;
        }

        public void AddChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel,
                                       DtmReference dtmReference)
        {
            var newChild = new ChildDtmInfo(dtmChannel, dtmReference);
            // The child is recorded before success is sent, so a later add-validation counts it.
            _dtmChildManager.AddChildDtm(newChild);
            _client.AddChildDtmResponse(requestId, CoDIAException.Success);
        }

        public void ChildDtmParametersChangedRequest(int requestId, NestedCallHandle nestedCallHandle, DtmReference dtmReference)
        {
            _client.ChildDtmParametersChangedResponse(requestId, CoDIAException.Success);
        }

        public void RemoveChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel,
                                          DtmReference dtmReference)
        {
            // A new object with the same channel and reference equals the stored one, so it
            // removes that entry.
            var newChild = new ChildDtmInfo(dtmChannel, dtmReference);
            _dtmChildManager.RemoveChildDtm(newChild);
            _client.RemoveChildDtmResponse(requestId, CoDIAException.Success);
        }

        public void ValidateAddChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel,
                                               DtmReference dtmReference)
        {
            // The check waits for the child's parameters, so it runs as a sequence.
            var context = new SequenceContext();
            // The lambda captures the request arguments, so the sequence can answer the original
            // requestId after its asynchronous steps.
            context.ContextInformation.SequenceFunction = c => Sequence_ValidateAddChildDtmRequest(c, requestId, nestedCallHandle, dtmChannel, dtmReference);
            CoRoutine.ExecuteSequence(context);
        }

        private void Sequence_ValidateAddChildDtmRequest(SequenceContext context, int requestId,
                                                         NestedCallHandle nestedCallHandle, DtmChannel dtmChannel,
                                                         DtmReference dtmReference)
        {
            // Each access request is tagged with the sequence's RequestIdentifier, and its nested
            // call handle is null; after each Yield the code reads that request's result from
            // ExecutionResult.
            _dtmAccessServer.AllocateDtmInstanceRequest(context.RequestIdentifier, null, dtmReference);
            context.Yield();
            DbC.Assert(this, context.ExecutionResult.IsSuccessful(), "negative response from AllocateDtmInstanceRequest");
            var allocateDtmInstanceResponse = context.ExecutionResult.Result as AllocateDtmInstanceResponse;

            // The parameter document is requested by the allocated instance, which exists only
            // from the previous step.
            _dtmAccessServer.GetDtmParametersRequest(
                    context.RequestIdentifier,
                    null,
                    allocateDtmInstanceResponse.DtmInstance,
                    "FDT");
            context.Yield();
            DbC.Assert(this, context.ExecutionResult.IsSuccessful(), "negative response from GetDtmParametersRequest");
            var getDtmParametersResponse = context.ExecutionResult.Result as GetDtmParametersResponse;
            // The document is copied out here, before the release step.
            var dtmParametersDocument = getDtmParametersResponse.FdtDtmParametersDocument;

            // The instance is released before validation, so it is not kept allocated while the
            // validator runs or after the answer is sent.
            _dtmAccessServer.ReleaseDtmInstanceRequest(
                context.RequestIdentifier,
                null,
                allocateDtmInstanceResponse.DtmInstance);
            context.Yield();
            DbC.Assert(this, context.ExecutionResult.IsSuccessful(), "negative response from ReleaseDtmInstanceRequest");

            // Validation runs before the child is added, so the validator's count does not include
            // this candidate.
            var ret = _topologyValidator.ValidateAddChildDocument(dtmParametersDocument);
            _client.ValidateAddChildDtmResponse(requestId, ret);
        }

        public void ValidateRemoveChildDtmRequest(int requestId, NestedCallHandle nestedCallHandle, DtmChannel dtmChannel,
                                                  DtmReference dtmReference)
        {
            _client.ValidateRemoveChildDtmResponse(requestId, CoDIAException.Success);
        }
    }
}
