/*
 * Runs a device scan for a child scanning client as a chain of coroutine sequences. A start
 * request is answered at once with a new scanning handle. A connection is then opened through the
 * parent server, the connection's bag is tied to the scanning handle, and the scan mapping turns
 * that bag and the scan parameters into rounds of transaction requests. Each transaction response
 * is written back into the shared ScanDevParameters, and found devices are passed to the child as
 * updates. Responses from the parent resume the waiting sequence through
 * CoRoutine.ContinueSequence, and every scan ends through EndScanTopology, which closes any held
 * connection and sends ScanFinishedNotification.
 */
using System;
using CoDIA.Infrastructure;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;

using ScanningService = CoDIA.Services.Application.Communication.ScanningService;
using TransactionManagementService = CoDIA.Services.Application.Communication.TransactionManagementService;
using CommunicationManagementService = CoDIA.Services.Application.Communication.CommunicationManagementService;

using CommandSequencing = CoDIA.Services.Implementation; //Used for server side behaviour
using GatewayInterfaces = ZenbeFen.Components.CoDIAbased.GatewayInterfaces;

namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement
{
    /// <summary>
    /// Acts as scanning server toward the child and as communication- and transaction-management
    /// client toward the parent; of the parent callbacks only OpenConnectionResponse,
    /// CloseConnectionResponse and ExecuteTransactionsResponse do work, the others throw
    /// NotSupportedException.
    /// </summary>
    internal class ScanningHandler : CommandSequencing.ServiceBase, ScanningService.IScanningServer, TransactionManagementService.ITransactionManagementClient, CommunicationManagementService.ICommunicationManagementClient
    {
        readonly CommunicationManagementController _controller;
        /// <summary>
        /// Maps connection and scanning handles to bags; it is set through SetBagContainer and is
        /// needed from the first successful open onward.
        /// </summary>
        GatewayInterfaces.IBagContainer _bagContainer;
        /// <summary>
        /// Receives the start response, device updates, cancel responses and the finish
        /// notification; it is set through SetChildScanningClient and must be set before any
        /// request.
        /// </summary>
        ScanningService.IScanningClient _childScanningClient;
        GatewayInterfaces.IScanningMapping _scanMapping;
        /// <summary>
        /// Parent server that receives the open, close and transaction requests; it must be set
        /// before a scan starts.
        /// </summary>
        TransactionManagementService.ITransactionManagementServer _commServer;
        /// <summary>
        /// Created anew on every start request, which overwrites the previous one; it is the bag
        /// association key and goes with every notification to the child.
        /// </summary>
        ScanningService.ScanningHandle _scanningHandle;
        /// <summary>
        /// Scan state kept across rounds: the mapping reads it to build requests, and
        /// ExecuteTransactionsResponse writes each round's responses into it.
        /// </summary>
        GatewayInterfaces.Infrastructure.ScanDevParameters _scanDevParameters;
        /// <summary>
        /// Null means there is no connection to close when the scan ends; it is filled from the
        /// open response.
        /// </summary>
        CoDIA.Services.Application.Communication.ConnectionHandle _connectionHandle;
        public ScanningHandler(CommunicationManagementController controller, GatewayInterfaces.IScanningMapping scanMapping)
        {
            _controller = controller;
            _scanMapping = scanMapping;
        }
        #region Public
        #region Setter
        public void SetChildScanningClient(ScanningService.IScanningClient client)
        {
            _childScanningClient = client;
        }
        #endregion
        #endregion

        #region IScanningServer implementation

        /// <summary>
        /// Replies Success at once and echoes the handle; no running sequence or open connection is
        /// touched here.
        /// </summary>
        void ScanningService.IScanningServer.CancelRequest(int requestId, ScanningService.ScanningHandle handle)
        {
            CancelResponse(requestId, CoDIAException.Success, handle);
        }

        /// <summary>
        /// Forwards null parameters, which reach ScanDevParameters and the mapping's open request
        /// unchanged.
        /// </summary>
        void ScanningService.IScanningServer.StartScanRequest(int requestId)
        {
            ((ScanningService.IScanningServer)this).StartScanRequest(requestId, null);
        }

        void ScanningService.IScanningServer.StartScanRequest(int requestId, ScanningService.ScanParameters parameters)
        {            
            GatewayInterfaces.Infrastructure.ScanDevParameters scanParameters;
            scanParameters = new GatewayInterfaces.Infrastructure.ScanDevParameters(parameters);
            _scanDevParameters = scanParameters;
            _scanningHandle = _scanMapping.CreateScanningHandle();
            // The child gets Success and the handle before any connection exists; any later
            // failure reaches it only through ScanFinishedNotification.
            _childScanningClient.StartScanResponse(requestId, CoDIAException.Success, _scanningHandle);
            // A null context makes RunSequence start a fresh sequence.
            Sequence_StartScanRequest(null, parameters);
        }

        void Sequence_StartScanRequest(SequenceContext context, ScanningService.ScanParameters parameters)
        {
            RunSequence(context, new SequenceFunction(Sequence_StartScanRequest_Step), parameters);
        }

        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        void Sequence_StartScanRequest_Step(SequenceContext context)
        {
            // RunSequence wraps its single parameter in a one-element array, so index 0 holds the
            // scan parameters.
            ScanningService.ScanParameters parameters = (ScanningService.ScanParameters)context.SequenceParameters[0];
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;

            // Position 0 is the first entry; a resumed step skips the request and goes straight to
            // evaluating ExecutionResult.
            if (context.ExecutionPosition == 0)
            {
                string requestIdentifier;
                // A new GUID string serves as the open request's identifier, separate from the
                // numeric sequence id passed first.
                requestIdentifier = Guid.NewGuid().ToString();
                int dummyRequestId = 0;
                CommunicationManagementService.OpenRequestParameters openrequestparms;
                openrequestparms = _scanMapping.CreateOpenConnectionRequest(parameters);
                // context.RequestIdentifier goes with the request so that OpenConnectionResponse
                // can resume this same sequence through CoRoutine.ContinueSequence.
                _commServer.OpenConnectionRequest(context.RequestIdentifier, dummyRequestId, requestIdentifier, openrequestparms);
                context.Yield();
                // While the response is awaited the step returns; it is entered again once the
                // response arrives, with the handle and parameters as its result.
                if (context.WaitForResponse(1))
                    return;
                context.BreakAfterYield = true;
            }

            // A failed open clears _connectionHandle, which may still hold the closed connection
            // of an earlier scan, so the end sequence skips the close and reports failure.
            if (!context.ExecutionResult.IsSuccessful())
            {
                _connectionHandle = null;
                EndScanTopology(null);
            }
            else
            {
                CoDIA.Services.Application.Communication.ConnectionHandle connectionHandle;
                // OpenConnectionResponse packs {handle, parameters}, so element 0 is the
                // connection handle.
                connectionHandle = ((object[])context.ExecutionResult.Result.ResponseParameters)[0] as CoDIA.Services.Application.Communication.ConnectionHandle;
                _connectionHandle = connectionHandle;
                GatewayInterfaces.IBag srcbag;
                // The bag found by connection handle is also registered under the scanning handle,
                // which is how each later round in ExecuteTransactionsResponse finds it.
                srcbag = _bagContainer.GetBagByAssociation(connectionHandle);
                _bagContainer.AssociateBagWith(srcbag, _scanningHandle);
                ScanningService.FoundDevicesInformation scanDevmsgs;
                scanDevmsgs = _scanMapping.CreateIdentifyExecutionTransactionRequest(srcbag, _scanDevParameters);
                // The first mapping result goes to the same dispatcher that handles the result of
                // every transaction round.
                ScanUpdateNotification(_scanningHandle, scanDevmsgs);
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        #endregion

        #region ICommunicationManagementClient implementation

        void CommunicationManagementService.ICommunicationManagementClient.AbortConnectionResponse(int requestId, CoDIAException result, CommunicationManagementService.AbortResponseParameters parameters)
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.CloseConnectionResponse(int requestId, CoDIAException result, CommunicationManagementService.CloseResponseParameters parameters)
        {
            // Resumes the end-of-scan sequence that is waiting on the close; the parameters become
            // its response payload.
            CoRoutine.ContinueSequence(requestId, result, new object[] { parameters });
        }

        void CommunicationManagementService.ICommunicationManagementClient.ConnectionAbortedNotification(CoDIA.Services.Application.Communication.ConnectionHandle handle, CommunicationManagementService.AbortResponseParameters parameters)
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.ConnectionClosingNotification(CoDIA.Services.Application.Communication.ConnectionHandle handle)
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.CommunicationEnabledNotification()
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.CommunicationDisabledNotification()
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.ProtectedStateChangedNotification(CoDIA.Services.Application.Communication.ConnectionHandle handle, bool newState)
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.ProtectConnectionResponse(int requestId, CoDIAException result, CoDIA.Services.Application.Communication.ConnectionHandle handle)
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.UnprotectConnectionResponse(int requestId, CoDIAException result, CoDIA.Services.Application.Communication.ConnectionHandle handle)
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.OpenConnectionResponse(int requestId, CoDIAException result, CoDIA.Services.Application.Communication.ConnectionHandle handle, CommunicationManagementService.OpenResponseParameters parameters)
        {
            // The handle goes first because the open step reads element 0 of the response
            // parameters.
            CoRoutine.ContinueSequence(requestId, result, new object[] { handle, parameters });
        }

        void CommunicationManagementService.ICommunicationManagementClient.RegisterResponse(int requestId, CoDIAException result)
        {
            throw new NotSupportedException();
        }

        void CommunicationManagementService.ICommunicationManagementClient.UnregisterResponse(int requestId, CoDIAException result)
        {
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// The only way a scan finishes; null foundDevices means the scan failed.
        /// </summary>
        private void EndScanTopology(ScanningService.FoundDevicesInformation foundDevices)
        { 
            Sequence_EndScanTopology(null, foundDevices);
        }

        void Sequence_EndScanTopology(SequenceContext context, ScanningService.FoundDevicesInformation foundDevices)
        {
            RunSequence(context, new SequenceFunction(Sequence_EndScanTopology_Step), foundDevices);
        }

        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        void Sequence_EndScanTopology_Step(SequenceContext context)
        {
            ScanningService.FoundDevicesInformation foundDevices = (ScanningService.FoundDevicesInformation)context.SequenceParameters[0];
            CoDIAException scanResult;
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;

            if (context.ExecutionPosition == 0)
            {
                // For example, from the error branch of ScanUpdateNotification foundDevices is
                // null, so the child is told ScanningFailedException; a non-null final result
                // gives Success.
                scanResult = CoDIAException.Success;
                if (foundDevices == null)
                    scanResult = new ScanningService.ScanningFailedException();
                // Skipped after a failed open, since that clears the handle, so the finish
                // notification is sent at once without a close.
                if (_connectionHandle != null)
                {
                    int dummyRequestId = context.RequestIdentifier;
                    CommunicationManagementService.CloseRequestParameters closerequestparms;
                    closerequestparms = _scanMapping.CreateCloseConnectionRequest();
                    _commServer.CloseConnectionRequest(dummyRequestId, _connectionHandle, closerequestparms);
                    context.Yield();
                    if (context.WaitForResponse(1))
                    {
                        // scanResult is a local, so it is pushed onto the context to survive until
                        // the step is entered again after CloseConnectionResponse.
                        context.PushObject(scanResult);
                        return;
                    }
                    context.BreakAfterYield = true;
                }
            }
            else
            {
                // Entered again after the close: the result worked out before yielding is
                // restored, and the close response's own result does not change it.
                scanResult = (CoDIAException)context.PopObject();
            }

            // Sent after the close response, or directly when no connection was held; foundDevices
            // is passed along unchanged.
            _childScanningClient.ScanFinishedNotification(scanResult, _scanningHandle, foundDevices);
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        #region ITransactionManagementClient implementation
        /// <summary>
        /// Handles each round. On failure the bag association is dropped and the scan ends as
        /// failed. On success the responses are stored in _scanDevParameters, and the mapping
        /// builds the next result from the bag, which may start another transaction sequence or end
        /// the scan.
        /// </summary>
        void TransactionManagementService.ITransactionManagementClient.ExecuteTransactionsResponse(int requestId, CoDIAException result, CoDIA.Services.Application.Communication.ConnectionHandle handle, TransactionManagementService.TransactionResponseBase[] transactionResponses)
        {
            GatewayInterfaces.IBag srcbag;
            if (!result.IsSuccess())
            {
                _bagContainer.RemoveBagAssociation(_scanningHandle);
                EndScanTopology(null);
            }
            else
            {
                _scanDevParameters.SetTransactionResponse(transactionResponses);
                srcbag = _bagContainer.GetBagByAssociation(_scanningHandle);
                var scanDevmsgs = _scanMapping.CreateIdentifyExecutionTransactionRequest(srcbag, _scanDevParameters);
                ScanUpdateNotification(_scanningHandle, scanDevmsgs);
            }

            // The sequence that sent this request is resumed only after the next round has been
            // dispatched; once resumed it just finishes.
            CoRoutine.ContinueSequence(requestId, result, new object[] { handle, transactionResponses });
        }
        void TransactionManagementService.ITransactionManagementClient.LockConnectionResponse(int requestId, CoDIAException result, CoDIA.Services.Application.Communication.ConnectionHandle handle, string lockReference)
        {
            throw new System.NotSupportedException();
        }

        void TransactionManagementService.ITransactionManagementClient.LockStateChangedNotification(CoDIA.Services.Application.Communication.ConnectionHandle handle, bool newLockState)
        {
            throw new System.NotSupportedException();
        }

        void TransactionManagementService.ITransactionManagementClient.UnlockConnectionResponse(int requestId, CoDIAException result, CoDIA.Services.Application.Communication.ConnectionHandle handle)
        {
            throw new System.NotSupportedException();
        }
        #endregion

        #region Public
        #region Setter
        /// <summary>
        /// Registration as a client at its parent communication server.
        /// </summary>
        public void SetParentCommunicationClient(TransactionManagementService.ITransactionManagementServer server)
        {
            // Must be set before StartScanRequest; every open, close and transaction request is
            // sent here.
            _commServer = server;
        }
        #endregion
        #region Notification & Response

        public void CancelResponse(int requestId, CoDIAException result,ScanningService.ScanningHandle handle)
        {
            // Passes the result and handle through to the child unchanged.
            _childScanningClient.CancelResponse(requestId, result, handle);
        }
  
        /// <summary>
        /// Decides what follows a mapping result, checked in order: an error ends the scan as
        /// failed; a transaction request forwards any found devices and starts the next
        /// transactions; anything else ends the scan with the held devices information.
        /// </summary>
        public void ScanUpdateNotification(ScanningService.ScanningHandle handle, ScanningService.FoundDevicesInformation scanResults)
        {
            var firstMessage = scanResults as GatewayInterfaces.Infrastructure.ScanDevicesResult;
            // The contract check fails when scanResults is not a ScanDevicesResult, so only that
            // type is accepted here.
            CoDIA.Infrastructure.DesignByContract.DbC.RequireMemberNotNull(this, firstMessage);
            GatewayInterfaces.Infrastructure.ScanDevParameters ScanParameters = firstMessage.ScanParameters;
            if (ScanParameters.IsError)
            {
                // The association is removed before ending, so the bag can no longer be reached by
                // scanning handle.
                _bagContainer.RemoveBagAssociation(_scanningHandle);
                EndScanTopology(null);
                return;
            }
            if (ScanParameters.IsTransactionRequest)
            {
                if (ScanParameters.IsDeviceFound)
                {
                    ScanningService.FoundDevicesInformation deviceMessage;
                    deviceMessage = ScanParameters.FoundDevicesInformation;

                    // The devices are cleared right after being taken, so the next round on these
                    // parameters does not forward them again.
                    ScanParameters.SetFoundDevices(null);
                    _childScanningClient.ScanUpdateNotification(_scanningHandle, deviceMessage);

                }
                TransactionManagementService.TransactionRequestBase[] transactionRequests;
                transactionRequests = ScanParameters.TransactionRequests;
                 // The array is read first and then cleared on ScanParameters, so the sequence
                 // sends requests that the parameters no longer hold.
                 ScanParameters.ClearTransactionRequests();
                Sequence_ExecuteTransactionsRequest(null, transactionRequests);
                return;
            }
            //ErrorOrNoTransaction.
            ScanningService.FoundDevicesInformation errorOrNotransactionMessage;
                // A null devices information here makes EndScanTopology report failure.
                errorOrNotransactionMessage = ScanParameters.FoundDevicesInformation;
                ScanParameters.SetFoundDevices(null);

            EndScanTopology(errorOrNotransactionMessage);
        }
        #endregion
        #endregion
        #region Helper Methods
        void Sequence_ExecuteTransactionsRequest(SequenceContext context, TransactionManagementService.TransactionRequestBase[] transactionRequests)
        {
            RunSequence(context, new SequenceFunction(Sequence_ExecuteTransactionsRequest_Step), transactionRequests);
        }

        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        void Sequence_ExecuteTransactionsRequest_Step(SequenceContext context)
        {
            TransactionManagementService.TransactionRequestBase[] transactionRequests = (TransactionManagementService.TransactionRequestBase[])context.SequenceParameters[0];
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;

            if (context.ExecutionPosition == 0)
            {
                // Uses the connection from the open step; ExecuteTransactionsResponse resumes this
                // sequence by the request id.
                _commServer.ExecuteTransactionsRequest(context.RequestIdentifier, _connectionHandle, null, transactionRequests);
                context.Yield();
                if (context.WaitForResponse(1))
                    return;
                context.BreakAfterYield = true;
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Common launcher for all three sequences: a null context starts fresh, a disposed one
        /// throws, and the single parameter is wrapped in the one-element array that each step
        /// reads as SequenceParameters[0].
        /// </summary>
        void RunSequence(SequenceContext context, SequenceFunction function, object parameter)
        {
            if (context == null)
                context = new SequenceContext();
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            context.ContextInformation.SequenceFunction = function;
            CoRoutine.ExecuteSequence(context, new object[] { parameter });
        }
        #endregion




        #region IBagContainerDependent Members

        public void SetBagContainer(GatewayInterfaces.IBagContainer bagContainer)
        {
            // Must be set before the first connection opens, because the open step and every round
            // look up bags here.
            _bagContainer = bagContainer;
        }

        #endregion
    }
}
