/*
 * Forwards connection and transaction requests from transaction-management clients to an
 * ICommunicationClient. Each request runs as a resumable CoRoutine sequence that sends work
 * downstream, suspends, and resumes when the matching response method here calls
 * CoRoutine.ContinueSequence. Each operation has four parts: an internal entry method, a wrapper
 * that creates a SequenceContext, a proxy that unpacks SequenceParameters and cleans up
 * diagnostics, and an Impl state machine keyed on ExecutionPosition that saves its locals on the
 * context between steps. Shared state lives in ConnectionsMapping (parent server connection, child
 * connections, pending request-to-handle entries) and the injected bag container. Open, abort and
 * close wait in one FIFO of request identifiers, transactions in another, and finishing a request
 * resumes the next one in its queue.
 */
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Logging;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using System;
using System.Collections;

namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement
{
	/// <summary>
	/// Serves as the client of both downstream services. The explicit response methods below feed
	/// results back into suspended sequences. Among the notification methods, only
	/// ConnectionClosingNotification has a body.
	/// </summary>
	public class CommunicationHandler:
        ITransactionManagementClient, ICommunicationManagementClient, IAbstractClient
	{
        /// <summary>
        /// Downstream service that receives every outgoing request made in this class; its answers
        /// arrive through the explicit interface response methods further down.
        /// </summary>
        private readonly ICommunicationClient _communicationClient = null;
        /// <summary>
        /// Holds the parent server connection, the valid child connections and the pending entries
        /// that map a request id to the child handle it was issued for; most sequences read or
        /// update it.
        /// </summary>
        private readonly ConnectionsMapping _connectionsMapping = null;

		/// <summary>
		/// Stays null until SetBagContainer is called. The open, abort, close and transaction
		/// sequences and OpenConnectionResponse dereference it, so it must be set before any of
		/// them run. Bags are associated either with a request id or with a connection handle.
		/// </summary>
		private IBagContainer _bagContainer = null;
        /// <summary>
        /// Both sockets are built with a reference to this handler. The two
        /// Set...CommunicationClient methods give each socket its client, and ChildSocket and
        /// ScanningSocket expose them.
        /// </summary>
        private CommunicationSocket _child = null;
        private CommunicationSocket _scanning = null;

        /// <summary>
        /// FIFO of sequence RequestIdentifiers for transaction requests. A sequence appends itself
        /// and, if it is not the only entry, suspends until ContinuePendingRequests resumes it; it
        /// removes itself when done.
        /// </summary>
        private ArrayList _nextTransactions = null;
        /// <summary>
        /// Same FIFO scheme, shared by the open, abort and close sequences, so these three wait on
        /// each other but not on transactions. Example: open A adds itself, giving [A], and
        /// proceeds; close B adds itself, giving [A, B], and suspends; when A finishes it removes
        /// itself, leaving [B], and resumes B.
        /// </summary>
        private ArrayList _nextOpenCloseConnectionRequests = null;

        /// <summary>
        /// The bag container is not set here and must be supplied through SetBagContainer before
        /// any connection is opened.
        /// </summary>
        public CommunicationHandler(ICommunicationClient communicationClient)
		{
            _communicationClient = communicationClient;
            _connectionsMapping = new ConnectionsMapping();

            _child = new CommunicationSocket(this);
            _scanning = new CommunicationSocket(this);

            _nextTransactions = new ArrayList();
            _nextOpenCloseConnectionRequests = new ArrayList();
		}

		#region CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient Members
		/// <summary>
		/// Aborted connections are ignored here: no mapping, bag or queue state changes.
		/// </summary>
		public void ConnectionAbortedNotification(ConnectionHandle handle, AbortResponseParameters parameters)
		{}

		/// <summary>
		/// Starts a new sequence with a fresh context. The sequence closes the notified connection
		/// downstream and then clears the parent server connection.
		/// </summary>
		public void ConnectionClosingNotification(ConnectionHandle handle)
		{
            Sequence_ConnectionClosingNotification(null, handle);
		}
		/// <summary>
		/// Resumable body of the closing sequence. Position 0 sends the close request and suspends;
		/// position 1 runs after the response and removes the parent server connection from the
		/// mapping.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_ConnectionClosingNotification_Impl_0ffee576(SequenceContext context, ConnectionHandle handle)
		{
			// The only local that must survive suspension; it is pushed after the loop and popped
			// on resume.
			CloseRequestParameters closeRequestParameters = null;
			while(true)
			{
				// A negative position means the coroutine was never started. A position above the
				// last resume point (1 here) means it already finished. Both are rejected with
				// exceptions before any work is done.
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				// On the real execution thread the state becomes Executing. On any resume
				// (position not 0) the saved locals are popped in reverse of the push order used
				// at the end of the method. The diagnostic thread skips this and uses PeekObjects
				// instead, so the stack stays intact for the real run.
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						closeRequestParameters = (CloseRequestParameters)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 1)
					throw new ExecutionFinishedException();

				if(position == 0)
				{
					// Start executing sequence
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						// On the diagnostic thread the method signals readiness and blocks on its
						// wait event. It then stops when GoOn is false, or loops to evaluate the
						// position again.
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}

					// When diagnostic threads are enabled, a SequenceDiagnosticThread is created
					// with this sequence's proxy delegate and context and started. Only the real
					// run does this, because the diagnostic-thread case returned or continued
					// above.
					if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
					{
						context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_ConnectionClosingNotification_Proxy_0ffee576),context);
						context.ContextInformation.DiagnosticThread.Start();
					}
					// When ProcessAtomaticBreak returns true for this context, the attached
					// debugger is broken into before the step continues.
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// Send close connection request
					closeRequestParameters = new CloseRequestParameters();

					// Sent under context.RequestIdentifier, so CloseConnectionResponse, which
					// passes its request id straight to ContinueSequence, resumes this very
					// sequence.
					_communicationClient.CloseConnectionRequest(context.RequestIdentifier, handle, closeRequestParameters);

					// Wait until request is completed
					context.Yield();
					// Suspension point 1. If WaitForResponse returns true, the loop is left,
					// locals and arguments are stored on the context, and the method returns.
					// Otherwise BreakAfterYield is set and execution continues into the position 1
					// code in the same call.
					if(context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
				}

				// At a resume point the diagnostic thread copies the saved locals with
				// PeekObjects, where index 0 is the first value pushed. It restores them without
				// popping, then waits for the next go-ahead.
				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					closeRequestParameters =(CloseRequestParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// After the close round trip the mapping has no parent server connection, so the
				// next OpenConnectionRequest computes parentRequired as true.
				_connectionsMapping.RemoveParentServerConnection();
				// Finished must be set before returning; the proxy closes the diagnostic thread
				// only when it sees this state.
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(closeRequestParameters);
			((object[])context.SequenceParameters)[0] = handle;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Entry point given to the coroutine runtime and to the diagnostic thread. It unpacks
		/// SequenceParameters by index (0 is the handle) and calls the Impl. These indexes must
		/// match what the Impl writes back before suspending.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_ConnectionClosingNotification_Proxy_0ffee576(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_ConnectionClosingNotification_Impl_0ffee576(context,(ConnectionHandle)parameters[0]);
			}
			catch
			{
				// On an exception, the diagnostic thread is closed and cleared only in the real
				// run, not on the diagnostic thread itself; the exception is then rethrown
				// unchanged.
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			// After a normal return the diagnostic thread is closed only once the Impl reports
			// Finished; a suspended sequence keeps it for the next resume.
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// A null context gets a fresh SequenceContext, and a disposed one is rejected. The proxy
		/// is installed as the sequence function before ExecuteSequence runs it.
		/// </summary>
		private void Sequence_ConnectionClosingNotification(SequenceContext context, ConnectionHandle handle)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_ConnectionClosingNotification_Proxy_0ffee576);
			// The public and internal entry methods always pass null, so each call starts a new
			// sequence; a caller-supplied context can be reused only while it is not disposed.
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			// ExecuteSequence gets the raw arguments; the proxy later reads them back from
			// SequenceParameters in this same order.
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, handle);
		}

		/// <summary>
		/// The enable, disable, lock-state and protected-state notifications are accepted and
		/// ignored; they change no mapping, bag or queue state.
		/// </summary>
		public void CommunicationEnabledNotification()
		{}

		public void CommunicationDisabledNotification()
		{}

		public void LockStateChangedNotification(ConnectionHandle handle, bool newLockState)
		{}

		public void ProtectedStateChangedNotification(ConnectionHandle handle, bool newState)
		{}
		#endregion
		
		#region CreateConnection
		/// <summary>
		/// Opens a child connection for a transaction-management client; that client receives
		/// OpenConnectionResponse when the sequence completes.
		/// </summary>
		internal void OpenConnectionRequest(int requestId, int clientReference, string connectionName, OpenRequestParameters parameters, ITransactionManagementClient client)
		{
			Sequence_OpenConnectionRequest(null, requestId, clientReference, connectionName, parameters, client);
		}
		/// <summary>
		/// Open sequence with two suspension points. Position 1 waits for its turn in the
		/// open/close queue; position 2 waits for the downstream open response. On completion it
		/// removes itself from the queue and resumes the next queued open, abort or close.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_OpenConnectionRequest_Impl_c0dcf7b4(SequenceContext context, int requestId, int clientReference, string connectionName, OpenRequestParameters parameters, ITransactionManagementClient client)
		{
			ConnectionHandle connectionHandle = null;
			Bag bag = null;
			OpenResponseParameters responseParameters = null;
			bool parentRequired = false;
			InternalOpenRequestParameters newRequestParameters = null;
			int requestIdentifier = 0;
			System.Guid transactionId = System.Guid.Empty;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					// These pops mirror the seven pushes at the end in reverse, so transactionId,
					// pushed last, comes off first. Adding a local means changing the push list,
					// this pop list and both PeekObjects index lists together.
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						transactionId = (System.Guid)context.PopObject();
						requestIdentifier = (int)context.PopObject();
						newRequestParameters = (InternalOpenRequestParameters)context.PopObject();
						parentRequired = (bool)context.PopObject();
						responseParameters = (OpenResponseParameters)context.PopObject();
						bag = (Bag)context.PopObject();
						connectionHandle = (ConnectionHandle)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				// Valid resume positions are 0, 1 and 2; anything above 2 means the sequence
				// already completed.
				if(position > 2)
					throw new ExecutionFinishedException();

				// Positions 0 and 1 share the code that sends the open request. Position 0 either
				// suspends in the queue and moves to 1, or falls straight through when it is first
				// in the queue.
				if(position <= 1)
				{
					if(position == 0)
					{
						// Start executing sequence
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}

						if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
						{
							context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_OpenConnectionRequest_Proxy_c0dcf7b4),context);
							context.ContextInformation.DiagnosticThread.Start();
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();

						// The sequence's own RequestIdentifier is queued, not the caller's
						// requestId, because ContinuePendingRequests resumes by that identifier.
						_nextOpenCloseConnectionRequests.Add(context.RequestIdentifier);
						// More than one entry means an earlier open, abort or close is still
						// running, so this sequence suspends at position 1 until that one
						// finishes.
						if(_nextOpenCloseConnectionRequests.Count > 1)
						{
							// Wait until request is completed
							context.Yield();
							if(context.WaitForResponse(1))
								break;
							context.BreakAfterYield = true;
							// Position becomes 1 so that, when WaitForResponse did not suspend,
							// the position 1 block below runs in this same pass.
							position = 1;
						}
					}

					if(position == 1)
					{
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
							connectionHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
							bag =(Bag)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
							responseParameters =(OpenResponseParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
							parentRequired =(bool)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
							newRequestParameters =(InternalOpenRequestParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[4];
							requestIdentifier =(int)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[5];
							transactionId =(System.Guid)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[6];
							context.ContextInformation.DiagnosticThread.TempLocals = null;
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();
					}

					// The child handle is built locally from the connection name and client
					// reference before anything is sent. This lets it be registered as pending and
					// later returned to the client.
					connectionHandle = new ConnectionHandle(connectionName,clientReference);

					bag = new Bag();
					// The caller's requestId is what travels downstream, so the bag records how to
					// get back to this sequence: key requestId.ToString(), value the
					// RequestIdentifier as text. Example: caller id 7 and sequence id 42 store "7"
					// mapped to "42"; OpenConnectionResponse for 7 parses 42 and resumes that
					// sequence.
					requestIdentifier = context.RequestIdentifier;
					bag.AddProperty(requestId.ToString(),requestIdentifier.ToString());
					// The bag is keyed by requestId while the request is in flight. After the
					// response it is also associated with the new handle on success, and the
					// request-id association is removed either way.
					_bagContainer.AssociateBagWith(bag, requestId);
					// Pending entry keyed by the caller's requestId, removed again right after the
					// response.
					_connectionsMapping.AddPendingRequest(requestId, connectionHandle);

					responseParameters = null;
					// parentRequired is true only when the mapping holds no parent server
					// connection; it travels downstream inside InternalOpenRequestParameters with
					// the caller's parameters. A successful response with a non-null handle is
					// then stored as the parent by OpenConnectionResponse.
					parentRequired = (IsParentConnectionExists() == false);
					newRequestParameters = new InternalOpenRequestParameters(parameters,parentRequired);

					// A new Guid per open is sent as text as the transaction id and kept as a
					// local across the suspension.
					transactionId = System.Guid.NewGuid();

					_communicationClient.OpenConnectionRequest(requestId, clientReference, transactionId.ToString(), newRequestParameters);

					// Wait until request is completed
					context.Yield();
					// Suspension point 2. It resumes when OpenConnectionResponse calls
					// ContinueSequence with the RequestIdentifier it read from the bag.
					if(context.WaitForResponse(2))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					connectionHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
					bag =(Bag)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
					responseParameters =(OpenResponseParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
					parentRequired =(bool)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
					newRequestParameters =(InternalOpenRequestParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[4];
					requestIdentifier =(int)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[5];
					transactionId =(System.Guid)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[6];
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Index 1 lines up with the parameters argument that OpenConnectionResponse passes
				// to ContinueSequence after result and handle; the as-cast yields null if
				// something else is there.
				responseParameters = context.ExecutionResult.Result.ResponseParameters[1] as OpenResponseParameters;
				_connectionsMapping.RemovePendingRequest(requestId);
				// Success is detected by reference identity with CoDIAException.Success. Only then
				// is the bag associated with the new child handle, which is how
				// ExecuteTransactionsRequest later finds it by handle.
				if(object.ReferenceEquals(context.ExecutionResult.Result.ResponseCode, CoDIAException.Success))
					_bagContainer.AssociateBagWith(bag, connectionHandle);
				_bagContainer.RemoveBagAssociation(requestId);
				// The handle is added to the child connections before the client is answered, so
				// validity checks made after the answer see it.
				_connectionsMapping.AddChildConnection(connectionHandle);

				// The client gets its own requestId, the downstream response code, the locally
				// built child handle and the downstream response parameters.
				client.OpenConnectionResponse(requestId, context.ExecutionResult.Result.ResponseCode, connectionHandle, responseParameters);

				// Removing this sequence's id and resuming the head of the queue hands the turn to
				// the next waiting open, abort or close.
				_nextOpenCloseConnectionRequests.Remove(context.RequestIdentifier);
				ContinuePendingRequests(_nextOpenCloseConnectionRequests);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(connectionHandle);
			// Push order matters: these seven locals are pushed first to last here, popped last to
			// first on resume, and indexed 0 to 6 by PeekObjects. The five arguments are written
			// back to the SequenceParameters slots that the proxy reads.
			context.PushObject(bag);
			context.PushObject(responseParameters);
			context.PushObject(parentRequired);
			context.PushObject(newRequestParameters);
			context.PushObject(requestIdentifier);
			context.PushObject(transactionId);
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = clientReference;
			((object[])context.SequenceParameters)[2] = connectionName;
			((object[])context.SequenceParameters)[3] = parameters;
			((object[])context.SequenceParameters)[4] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks the five open arguments from SequenceParameters in the order the wrapper passed
		/// them to ExecuteSequence and the Impl writes them back.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_OpenConnectionRequest_Proxy_c0dcf7b4(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_OpenConnectionRequest_Impl_c0dcf7b4(context,(int)parameters[0],(int)parameters[1],(string)parameters[2],(OpenRequestParameters)parameters[3],(ITransactionManagementClient)parameters[4]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, with the five open arguments passed to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_OpenConnectionRequest(SequenceContext context, int requestId, int clientReference, string connectionName, OpenRequestParameters parameters, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_OpenConnectionRequest_Proxy_c0dcf7b4);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, clientReference, connectionName, parameters, client);
		}

		/// <summary>
		/// Resumes the head of a queue, if there is one, by its RequestIdentifier. The entry is not
		/// removed here, because the resumed sequence removes itself when it completes. An empty
		/// list does nothing.
		/// </summary>
		private void ContinuePendingRequests(ArrayList nextRequests)
		{
			if(nextRequests.Count > 0)
			{
				// Callers remove their own id before calling, so index 0 is the oldest sequence
				// still waiting.
				int nextRequestId = (int)nextRequests[0];
				CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(nextRequestId);
			}
		}

		/// <summary>
		/// True when the mapping holds a parent server connection; a null from
		/// GetParentServerConnection means none.
		/// </summary>
		private bool IsParentConnectionExists()
		{
			ConnectionHandle parentConnectionHandle = _connectionsMapping.GetParentServerConnection();
			return parentConnectionHandle != null;
		}

		/// <summary>
		/// Response to the downstream open. On success with a non-null handle, that handle becomes
		/// the parent server connection before the waiting sequence is resumed.
		/// </summary>
		void CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient.OpenConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle, OpenResponseParameters parameters)
		{
			if(result.IsSuccess())
			{
				if(handle!=null)
				{
					_connectionsMapping.SetParentServerConnection(handle);
				}
			}

			// The open was sent under the caller's requestId, so the sequence's RequestIdentifier
			// is read back from the bag associated with that id in the open sequence.
			IBag tempBag = _bagContainer.GetBagByAssociation(requestId);
			int requestIdentifier;
			// If the stored text does not parse as an int, nothing is resumed and the open
			// sequence stays suspended; otherwise the result, handle and parameters go to
			// ContinueSequence.
			if(Int32.TryParse(tempBag.GetProperty(requestId.ToString()),out requestIdentifier))
				CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestIdentifier,result, handle, parameters);
		}

		#endregion

		#region AbortConnectionRequest

		/// <summary>
		/// Aborts a child connection for a transaction-management client; that client receives
		/// AbortConnectionResponse.
		/// </summary>
		internal void AbortConnectionRequest(int requestId, ConnectionHandle handle, AbortRequestParameters parameters, ITransactionManagementClient client)
		{
			Sequence_AbortConnectionRequest(null, requestId, handle, parameters, client);
		}

        /// <summary>
        /// Abort sequence. It rejects unknown child handles and waits its turn in the open/close
        /// queue (position 1), then answers the client. If the child was the last connection, it
        /// also closes the parent server connection downstream (position 2). Finally the child and
        /// its bag association are dropped and the next queued request resumes.
        /// </summary>
        [SynchronousExecutionAllowed()]
		private void Sequence_AbortConnectionRequest_Impl_3207b8d5(SequenceContext context, int requestId, ConnectionHandle handle, AbortRequestParameters parameters, ITransactionManagementClient client)
		{
			AbortResponseParameters abortResponseParameters = null;
			bool containsValidBag = false;
			ConnectionHandle connectionHandle = null;
			CloseRequestParameters closeRequestParameters = null;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						closeRequestParameters = (CloseRequestParameters)context.PopObject();
						connectionHandle = (ConnectionHandle)context.PopObject();
						containsValidBag = (bool)context.PopObject();
						abortResponseParameters = (AbortResponseParameters)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 2)
					throw new ExecutionFinishedException();

				if(position <= 1)
				{
					if(position == 0)
					{
						// Start executing sequence
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}

						if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
						{
							context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_AbortConnectionRequest_Proxy_3207b8d5),context);
							context.ContextInformation.DiagnosticThread.Start();
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();

						// An unknown handle is answered with CannotAbortConnectionException, and
						// the sequence finishes before joining the queue, so there is nothing to
						// remove from it.
						if (false==_connectionsMapping.ChildConnectionIsValid(handle))
						{
							client.AbortConnectionResponse(requestId, new CannotAbortConnectionException("Invalid handle"), null);
							context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
							return;
						}

						// Shares the open/close queue, so an abort never overlaps a queued open or
						// close that is still running.
						_nextOpenCloseConnectionRequests.Add(context.RequestIdentifier);
						if(_nextOpenCloseConnectionRequests.Count > 1)
						{
							// Wait until request is completed
							context.Yield();
							if(context.WaitForResponse(1))
								break;
							context.BreakAfterYield = true;
							position = 1;
						}
					}

					if(position == 1)
					{
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
							abortResponseParameters =(AbortResponseParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
							containsValidBag =(bool)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
							connectionHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
							closeRequestParameters =(CloseRequestParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
							context.ContextInformation.DiagnosticThread.TempLocals = null;
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();
					}

					// The client is answered before any downstream traffic, with new empty
					// AbortResponseParameters and the response code currently held in
					// context.ExecutionResult. No abort request is sent downstream.
					abortResponseParameters = new AbortResponseParameters();
					client.AbortConnectionResponse(requestId, context.ExecutionResult.Result.ResponseCode, abortResponseParameters);

					// containsValidBag holds the LastConnection result. When it is true, the
					// parent server connection is closed under this sequence's RequestIdentifier,
					// so CloseConnectionResponse resumes it at position 2.
					containsValidBag = _connectionsMapping.LastConnection();
					if(containsValidBag)
					{
						// If the child connection we recently aborted was the last one we should close the parent connection too.
						connectionHandle = _connectionsMapping.GetParentServerConnection();

						closeRequestParameters = new CloseRequestParameters();

						_communicationClient.CloseConnectionRequest(context.RequestIdentifier, connectionHandle, closeRequestParameters);

						// Wait until request is completed
						context.Yield();
						// Suspension point 2 exists only on the last-connection path; otherwise
						// position stays below 2 and control goes straight to cleanup.
						if(context.WaitForResponse(2))
							break;
						context.BreakAfterYield = true;
						position = 2;
					}
				}

				// The position 2 block only does diagnostic and breakpoint handling; the close
				// response itself is not read before cleanup.
				if(position == 2)
				{
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
						abortResponseParameters =(AbortResponseParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
						containsValidBag =(bool)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
						connectionHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
						closeRequestParameters =(CloseRequestParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
						context.ContextInformation.DiagnosticThread.TempLocals = null;
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();
				}

				// Cleanup runs on both paths, with or without the parent close: the child leaves
				// the mapping, its bag association is removed, and the queue advances.
				_connectionsMapping.RemoveChildConnection(handle);
				_bagContainer.RemoveBagAssociation(handle);
				_nextOpenCloseConnectionRequests.Remove(context.RequestIdentifier);
				ContinuePendingRequests(_nextOpenCloseConnectionRequests);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(abortResponseParameters);
			// The four locals are pushed in the order the pops at the top reverse, and PeekObjects
			// sees them as indexes 0 to 3.
			context.PushObject(containsValidBag);
			context.PushObject(connectionHandle);
			context.PushObject(closeRequestParameters);
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = handle;
			((object[])context.SequenceParameters)[2] = parameters;
			((object[])context.SequenceParameters)[3] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

        /// <summary>
        /// Unpacks requestId, handle, parameters and client from SequenceParameters slots 0 to 3.
        /// </summary>
        [SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_AbortConnectionRequest_Proxy_3207b8d5(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_AbortConnectionRequest_Impl_3207b8d5(context,(int)parameters[0],(ConnectionHandle)parameters[1],(AbortRequestParameters)parameters[2],(ITransactionManagementClient)parameters[3]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, passing the four abort arguments to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_AbortConnectionRequest(SequenceContext context, int requestId, ConnectionHandle handle, AbortRequestParameters parameters, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_AbortConnectionRequest_Proxy_3207b8d5);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, handle, parameters, client);
		}

		/// <summary>
		/// Passes an abort result to ContinueSequence under the given id. The abort sequence itself
		/// waits only for a close, which arrives through CloseConnectionResponse.
		/// </summary>
		void CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient.AbortConnectionResponse(int requestId, CoDIAException result, AbortResponseParameters parameters)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId,result, parameters);
		}
		
		#endregion

		#region CloseConnectionRequest
		/// <summary>
		/// Closes a child connection for a transaction-management client; that client receives
		/// CloseConnectionResponse.
		/// </summary>
		internal void CloseConnectionRequest(int requestId, ConnectionHandle handle, CloseRequestParameters parameters, ITransactionManagementClient client)
		{
			Sequence_CloseConnectionRequest(null, requestId, handle, parameters, client);
		}

		/// <summary>
		/// Close sequence. It rejects unknown handles and waits in the open/close queue (position
		/// 1), then sends a close downstream and waits for it (position 2). On success it removes
		/// the child and its bag association, then answers the client and advances the queue.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_CloseConnectionRequest_Impl_636b1fe8(SequenceContext context, int requestId, ConnectionHandle handle, CloseRequestParameters parameters, ITransactionManagementClient client)
		{
			bool otherConnectionsLeft = false;
			ConnectionHandle parentConnectionHandle = null;
			CloseResponseParameters closeResponseParameters = null;
			ConnectionHandle clientHandle = null;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						clientHandle = (ConnectionHandle)context.PopObject();
						closeResponseParameters = (CloseResponseParameters)context.PopObject();
						parentConnectionHandle = (ConnectionHandle)context.PopObject();
						otherConnectionsLeft = (bool)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 2)
					throw new ExecutionFinishedException();

				if(position <= 1)
				{
					if(position == 0)
					{
						// Start executing sequence
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}

						if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
						{
							context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_CloseConnectionRequest_Proxy_636b1fe8),context);
							context.ContextInformation.DiagnosticThread.Start();
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();

						// An unknown handle is answered with CannotCloseConnectionException before
						// joining the queue, so no dequeue is needed.
						if (false==_connectionsMapping.ChildConnectionIsValid(handle))
						{
							client.CloseConnectionResponse(requestId, new CannotCloseConnectionException("Invalid handle"), null);
							context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
							return;
						}

						// Queued like open and abort; a close arriving while another open, abort
						// or close runs suspends at position 1.
						_nextOpenCloseConnectionRequests.Add(context.RequestIdentifier);
						if(_nextOpenCloseConnectionRequests.Count > 1)
						{
							// Wait until request is completed
							context.Yield();
							if(context.WaitForResponse(1))
								break;
							context.BreakAfterYield = true;
							position = 1;
						}
					}

					if(position == 1)
					{
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
							otherConnectionsLeft =(bool)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
							parentConnectionHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
							closeResponseParameters =(CloseResponseParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
							clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
							context.ContextInformation.DiagnosticThread.TempLocals = null;
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();
					}

					// Pending entry keyed by this sequence's RequestIdentifier, so the child
					// handle can be recovered from the mapping after the response.
					_connectionsMapping.AddPendingRequest(context.RequestIdentifier,handle);
					// When LastConnection is false the close goes downstream with a null handle.
					// When this is the last child, the parent server handle is sent instead.
					otherConnectionsLeft = (false==_connectionsMapping.LastConnection());
					if(otherConnectionsLeft)
						_communicationClient.CloseConnectionRequest(context.RequestIdentifier, null, parameters);
					else
					{
						// No other child connections for this parent server connection
						parentConnectionHandle = _connectionsMapping.GetParentServerConnection();

						// this should be the handle of the connection to the server
						_communicationClient.CloseConnectionRequest(context.RequestIdentifier, parentConnectionHandle, parameters);
					}

					// Wait until request is completed
					context.Yield();
					// Suspension point 2, resumed by CloseConnectionResponse with the same
					// RequestIdentifier.
					if(context.WaitForResponse(2))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					otherConnectionsLeft =(bool)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
					parentConnectionHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
					closeResponseParameters =(CloseResponseParameters)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
					clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Index 0 lines up with the parameters argument that CloseConnectionResponse
				// passes after the result.
				closeResponseParameters = context.ExecutionResult.Result.ResponseParameters[0] as CloseResponseParameters;

				// we don't need the request reference anymore
				clientHandle = _connectionsMapping.GetChildClientHandleForRequest(context.RequestIdentifier);

				// The pending entry is consumed here, after the child handle has been read from
				// it.
				_connectionsMapping.RemovePendingRequest(context.RequestIdentifier);

				// Only a successful result removes the child, using the handle recovered from the
				// pending entry, and the bag association of the handle the caller passed. On
				// failure both stay, and the child remains valid for later requests.
				if(context.ExecutionResult.Result.IsSuccessful())
				{
					_connectionsMapping.RemoveChildConnection(clientHandle);
					_bagContainer.RemoveBagAssociation(handle);
				}

				// The client is answered with the downstream response code and close parameters
				// before the queue advances.
				client.CloseConnectionResponse(requestId, context.ExecutionResult.Result.ResponseCode, closeResponseParameters);
				_nextOpenCloseConnectionRequests.Remove(context.RequestIdentifier);
				ContinuePendingRequests(_nextOpenCloseConnectionRequests);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(otherConnectionsLeft);
			context.PushObject(parentConnectionHandle);
			context.PushObject(closeResponseParameters);
			context.PushObject(clientHandle);
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = handle;
			((object[])context.SequenceParameters)[2] = parameters;
			((object[])context.SequenceParameters)[3] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks requestId, handle, parameters and client from SequenceParameters slots 0 to 3.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_CloseConnectionRequest_Proxy_636b1fe8(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_CloseConnectionRequest_Impl_636b1fe8(context,(int)parameters[0],(ConnectionHandle)parameters[1],(CloseRequestParameters)parameters[2],(ITransactionManagementClient)parameters[3]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, passing the four close arguments to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_CloseConnectionRequest(SequenceContext context, int requestId, ConnectionHandle handle, CloseRequestParameters parameters, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_CloseConnectionRequest_Proxy_636b1fe8);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, handle, parameters, client);
		}

		/// <summary>
		/// Close results resume the sequence whose RequestIdentifier was sent; the close, abort and
		/// closing-notification sequences all send closes under their own identifier.
		/// </summary>
		void CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient.CloseConnectionResponse(int requestId, CoDIAException result, CloseResponseParameters parameters)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId,result, parameters);
		}
        #endregion

        #region Protect/UnprotectConnectionRequests
		/// <summary>
		/// Protects a child connection; that client receives ProtectConnectionResponse.
		/// </summary>
		internal void ProtectConnectionRequest(int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			Sequence_ProtectConnectionRequest(null, requestId, handle, client);
		}

		/// <summary>
		/// Protect sequence with one suspension point. It validates the child handle and records it
		/// as pending under the RequestIdentifier, then sends the protect on the parent server
		/// connection. Finally it answers with the child handle looked up from the pending entry.
		/// It does not use either queue.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_ProtectConnectionRequest_Impl_530d1d2a(SequenceContext context, int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			ConnectionHandle connectionHandleToTheServer = null;
			ConnectionHandle clientHandle = null;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						clientHandle = (ConnectionHandle)context.PopObject();
						connectionHandleToTheServer = (ConnectionHandle)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 1)
					throw new ExecutionFinishedException();

				if(position == 0)
				{
					// Start executing sequence
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}

					if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
					{
						context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_ProtectConnectionRequest_Proxy_530d1d2a),context);
						context.ContextInformation.DiagnosticThread.Start();
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// An unknown handle is answered with a CoDIAException carrying a message and
					// the handle the caller passed, without going downstream.
					if (false==_connectionsMapping.ChildConnectionIsValid(handle))
					{
						CoDIAException exception = new CoDIAException("ConnectionHandle is unknown. ProtectConnection is not possible");
						client.ProtectConnectionResponse(requestId, exception, handle);

						context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
						return;
					}

					_connectionsMapping.AddPendingRequest(context.RequestIdentifier,handle);

					// this should be the handle of the connection to the server
					connectionHandleToTheServer = _connectionsMapping.GetParentServerConnection();

					// The request carries only the parent server handle; the child is known only
					// through the pending entry.
					_communicationClient.ProtectConnectionRequest(context.RequestIdentifier, connectionHandleToTheServer);

					// Wait until request is completed
					context.Yield();
					if(context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					connectionHandleToTheServer =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
					clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// The client is answered with the child handle from the pending entry, not with
				// the parent handle or anything from the response.
				clientHandle = _connectionsMapping.GetChildClientHandleForRequest(context.RequestIdentifier);

				_connectionsMapping.RemovePendingRequest(context.RequestIdentifier);

				client.ProtectConnectionResponse(requestId, context.ExecutionResult.Result.ResponseCode, clientHandle);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(connectionHandleToTheServer);
			context.PushObject(clientHandle);
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = handle;
			((object[])context.SequenceParameters)[2] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks requestId, handle and client from SequenceParameters slots 0 to 2.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_ProtectConnectionRequest_Proxy_530d1d2a(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_ProtectConnectionRequest_Impl_530d1d2a(context,(int)parameters[0],(ConnectionHandle)parameters[1],(ITransactionManagementClient)parameters[2]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, passing the three protect arguments to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_ProtectConnectionRequest(SequenceContext context, int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_ProtectConnectionRequest_Proxy_530d1d2a);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, handle, client);
		}



		/// <summary>
		/// Passes result and handle to ContinueSequence; the protect sequence reads only the
		/// response code.
		/// </summary>
		void CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient.ProtectConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId,result,handle);
		}


		#endregion

		#region UnprotectConnectionRequest
		/// <summary>
		/// Removes protection from a child connection; that client receives
		/// UnprotectConnectionResponse.
		/// </summary>
		internal void UnprotectConnectionRequest(int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			Sequence_UnprotectConnectionRequest(null, requestId, handle, client);
		}

		/// <summary>
		/// Mirrors the protect sequence step for step, sending UnprotectConnectionRequest and
		/// answering through UnprotectConnectionResponse.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_UnprotectConnectionRequest_Impl_e6d4de75(SequenceContext context, int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			ConnectionHandle connectionHandleToTheServer = null;
			ConnectionHandle clientHandle = null;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						clientHandle = (ConnectionHandle)context.PopObject();
						connectionHandleToTheServer = (ConnectionHandle)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 1)
					throw new ExecutionFinishedException();

				if(position == 0)
				{
					// Start executing sequence
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}

					if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
					{
						context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_UnprotectConnectionRequest_Proxy_e6d4de75),context);
						context.ContextInformation.DiagnosticThread.Start();
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// Unknown handles are answered with a CoDIAException and the caller's handle,
					// without going downstream.
					if (false==_connectionsMapping.ChildConnectionIsValid(handle))
					{
						CoDIAException exception = new CoDIAException("ConnectionHandle is unknown. UnprotectConnection is not possible");
						client.UnprotectConnectionResponse(requestId, exception, handle);

						context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
						return;
					}

					_connectionsMapping.AddPendingRequest(context.RequestIdentifier,handle);

					// this should be the handle of the connection to the server
					connectionHandleToTheServer = _connectionsMapping.GetParentServerConnection();

					// Sent under the RequestIdentifier with the parent server handle, so
					// UnprotectConnectionResponse resumes this sequence.
					_communicationClient.UnprotectConnectionRequest(context.RequestIdentifier, connectionHandleToTheServer);

					// Wait until request is completed
					context.Yield();
					if(context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					connectionHandleToTheServer =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
					clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// The child handle comes from the pending entry keyed by the RequestIdentifier;
				// the entry is removed right after.
				clientHandle = _connectionsMapping.GetChildClientHandleForRequest(context.RequestIdentifier);

				_connectionsMapping.RemovePendingRequest(context.RequestIdentifier);

				client.UnprotectConnectionResponse(requestId, context.ExecutionResult.Result.ResponseCode, clientHandle);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(connectionHandleToTheServer);
			context.PushObject(clientHandle);
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = handle;
			((object[])context.SequenceParameters)[2] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks requestId, handle and client from SequenceParameters slots 0 to 2.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_UnprotectConnectionRequest_Proxy_e6d4de75(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_UnprotectConnectionRequest_Impl_e6d4de75(context,(int)parameters[0],(ConnectionHandle)parameters[1],(ITransactionManagementClient)parameters[2]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, passing the three unprotect arguments to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_UnprotectConnectionRequest(SequenceContext context, int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_UnprotectConnectionRequest_Proxy_e6d4de75);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, handle, client);
		}



		/// <summary>
		/// Passes result and handle to ContinueSequence; only the response code is used by the
		/// sequence.
		/// </summary>
		void CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient.UnprotectConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId,result,handle);
		}

        #endregion

		#region RegisterRequest

		/// <summary>
		/// Registration has no connection handle and no shared state. The sequence sends
		/// RegisterRequest under its RequestIdentifier, suspends once, and reports the response
		/// code.
		/// </summary>
		internal void RegisterRequest(int requestId, ITransactionManagementClient client)
		{
			Sequence_RegisterRequest(null, requestId, client);
		}

		/// <summary>
		/// With no locals to keep, nothing is pushed or popped; only the two arguments are written
		/// back to SequenceParameters on suspension.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_RegisterRequest_Impl_18ad2a1a(SequenceContext context, int requestId, ITransactionManagementClient client)
		{
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				// Only the state is set here, because there are no saved locals to restore.
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
				int position = context.ExecutionPosition;
				if(position > 1)
					throw new ExecutionFinishedException();

				if(position == 0)
				{
					// Start executing sequence
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}

					if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
					{
						context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_RegisterRequest_Proxy_18ad2a1a),context);
						context.ContextInformation.DiagnosticThread.Start();
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// Sent under the RequestIdentifier, so RegisterResponse resumes this sequence
					// directly.
					_communicationClient.RegisterRequest(context.RequestIdentifier);

					// Wait until request is completed
					context.Yield();
					if(context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					// PeekObjects is still called for the diagnostic thread, but with no locals
					// TempLocals is cleared straight away.
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// The client gets only the response code for its own requestId.
				client.RegisterResponse(requestId, context.ExecutionResult.Result.ResponseCode);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks requestId and client from SequenceParameters slots 0 and 1.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_RegisterRequest_Proxy_18ad2a1a(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_RegisterRequest_Impl_18ad2a1a(context,(int)parameters[0],(ITransactionManagementClient)parameters[1]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		private void Sequence_RegisterRequest(SequenceContext context, int requestId, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_RegisterRequest_Proxy_18ad2a1a);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, client);
		}

		/// <summary>
		/// Passes the result to ContinueSequence under the id RegisterRequest was sent with.
		/// </summary>
		void CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient.RegisterResponse(int requestId, CoDIAException result)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId, result);
		}


		#endregion

		#region UnregisterRequestOrResponse

		/// <summary>
		/// Unregistration follows the registration sequence exactly, sending UnregisterRequest and
		/// answering through UnregisterResponse.
		/// </summary>
		internal void UnregisterRequest(int requestId, ITransactionManagementClient client)
		{
			Sequence_UnregisterRequest(null, requestId, client);
		}

		/// <summary>
		/// No locals are kept; only the two arguments are written back to SequenceParameters on
		/// suspension.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_UnregisterRequest_Impl_1f91ef24(SequenceContext context, int requestId, ITransactionManagementClient client)
		{
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
				int position = context.ExecutionPosition;
				if(position > 1)
					throw new ExecutionFinishedException();

				if(position == 0)
				{
					// Start executing sequence
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}

					if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
					{
						context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_UnregisterRequest_Proxy_1f91ef24),context);
						context.ContextInformation.DiagnosticThread.Start();
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// Sent under the RequestIdentifier, so UnregisterResponse resumes this
					// sequence directly.
					_communicationClient.UnregisterRequest(context.RequestIdentifier);

					// Wait until request is completed
					context.Yield();
					if(context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// The client gets only the response code for its own requestId.
				client.UnregisterResponse(requestId, context.ExecutionResult.Result.ResponseCode);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks requestId and client from SequenceParameters slots 0 and 1.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_UnregisterRequest_Proxy_1f91ef24(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_UnregisterRequest_Impl_1f91ef24(context,(int)parameters[0],(ITransactionManagementClient)parameters[1]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		private void Sequence_UnregisterRequest(SequenceContext context, int requestId, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_UnregisterRequest_Proxy_1f91ef24);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, client);
		}

		/// <summary>
		/// Passes the result to ContinueSequence under the id UnregisterRequest was sent with.
		/// </summary>
		void CoDIA.Services.Application.Communication.CommunicationManagementService.ICommunicationManagementClient.UnregisterResponse(int requestId, CoDIAException result)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId, result);
		}


		#endregion

		#region ExecuteTransactionRequest
		/// <summary>
		/// Runs a batch of transactions on a child connection; that client receives
		/// ExecuteTransactionsResponse with the per-transaction responses.
		/// </summary>
		internal void ExecuteTransactionsRequest(int requestId, ConnectionHandle handle, string lockReference, TransactionRequestBase[] transactions,  ITransactionManagementClient client)
		{
			Sequence_ExecuteTransactionRequest(null, requestId, handle, lockReference, transactions, client);
		}

		/// <summary>
		/// Transaction sequence, where the caller's id is named serviceRequestId. It traces entry
		/// and rejects an unknown handle, then waits in the transaction queue (position 1) and
		/// checks the handle again. It sends the batch on the parent server connection and waits
		/// (position 2), then answers the client and advances the queue. Unlike the other
		/// sequences, it logs both start and end through LogTrace.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_ExecuteTransactionRequest_Impl_9d7df8e5(SequenceContext context, int serviceRequestId, ConnectionHandle handle, string lockReference, TransactionRequestBase[] transactions, ITransactionManagementClient client)
		{
			ConnectionHandle connectionHandleToTheServer = null;
			IBag bag = null;
			TransactionResponseBase[] transactionResponses = null;
			ConnectionHandle clientHandle = null;
			CoDIAException exception = null;
			string[] parameterNames = null;
			object[] parameterValues = null;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						parameterValues = (object[])context.PopObject();
						parameterNames = (string[])context.PopObject();
						exception = (CoDIAException)context.PopObject();
						clientHandle = (ConnectionHandle)context.PopObject();
						transactionResponses = (TransactionResponseBase[])context.PopObject();
						bag = (IBag)context.PopObject();
						connectionHandleToTheServer = (ConnectionHandle)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 2)
					throw new ExecutionFinishedException();

				if(position <= 1)
				{
					if(position == 0)
					{
						// Start executing sequence
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}

						if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
						{
							context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_ExecuteTransactionRequest_Proxy_9d7df8e5),context);
							context.ContextInformation.DiagnosticThread.Start();
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();

						// Trace names and values are locals, so they are saved and restored across
						// suspensions with the others.
						parameterNames = new string[]{"context","serviceRequestId","handle","lockReference","transactions"};
						parameterValues = new object[]{context,serviceRequestId,handle,lockReference,transactions};
						LogTrace.Method.Enter(this, "Sequence_ExecuteTransactionRequest", parameterNames, parameterValues);

						// An invalid handle at the start gets InvalidConnectionHandleException and
						// an abnormal trace. The sequence never joins the queue, so no dequeue is
						// needed.
						if(false==_connectionsMapping.ChildConnectionIsValid(handle))
						{
							client.ExecuteTransactionsResponse(serviceRequestId,new InvalidConnectionHandleException(), handle, null);
							LogTrace.Method.TerminateAbnormal(this, "Sequence_ExecuteTransactionRequest called with invalid connection handle", handle);
							context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
							return;
						}

						// A transaction queued behind a running one suspends at position 1 until
						// that one calls ContinuePendingRequests.
						_nextTransactions.Add(context.RequestIdentifier);
						if(_nextTransactions.Count > 1)
						{
							// Wait until request is completed
							context.Yield();
							if(context.WaitForResponse(1))
								break;
							context.BreakAfterYield = true;
							position = 1;
						}
					}

					if(position == 1)
					{
						if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
						{
							context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
							connectionHandleToTheServer =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
							bag =(IBag)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
							transactionResponses =(TransactionResponseBase[])((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
							clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
							exception =(CoDIAException)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[4];
							parameterNames =(string[])((object[])context.ContextInformation.DiagnosticThread.TempLocals)[5];
							parameterValues =(object[])((object[])context.ContextInformation.DiagnosticThread.TempLocals)[6];
							context.ContextInformation.DiagnosticThread.TempLocals = null;
							context.ContextInformation.DiagnosticThread.DiagThreadReady();
							context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
							if(false==context.ContextInformation.DiagnosticThread.GoOn)
								return;
							continue;
						}
						if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
							System.Diagnostics.Debugger.Break();
					}

					// The handle is checked again because a close or abort, which uses the other
					// queue, may have removed the child while this sequence waited. Example: T
					// waits behind T0, a close removes the child, and when T resumes it answers
					// TransactionAbortedException without sending anything.
					if(_connectionsMapping.ChildConnectionIsValid(handle))
					{
						_connectionsMapping.AddPendingRequest(context.RequestIdentifier,handle);
						connectionHandleToTheServer = _connectionsMapping.GetParentServerConnection();
						// The bag that a successful open tied to the child handle is also
						// associated with this sequence's RequestIdentifier for the life of the
						// request; that association is removed after the response.
						bag = _bagContainer.GetBagByAssociation(handle);
						_bagContainer.AssociateBagWith(bag, context.RequestIdentifier);

						// Sent under the RequestIdentifier on the parent server handle with the
						// caller's lock reference, so ExecuteTransactionsResponse resumes this
						// sequence.
						_communicationClient.ExecuteTransactionsRequest(context.RequestIdentifier, connectionHandleToTheServer, lockReference, transactions);

						// Wait until request is completed
						context.Yield();
						if(context.WaitForResponse(2))
							break;
						context.BreakAfterYield = true;
						position = 2;
					}
					else
					{
						// After this rejection, position stays below 2, so the response block is
						// skipped and control drops to the dequeue and the normal termination
						// trace.
						client.ExecuteTransactionsResponse(serviceRequestId, new TransactionAbortedException(), handle, null);
					}
				}

				if(position == 2)
				{
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
						connectionHandleToTheServer =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
						bag =(IBag)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
						transactionResponses =(TransactionResponseBase[])((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
						clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[3];
						exception =(CoDIAException)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[4];
						parameterNames =(string[])((object[])context.ContextInformation.DiagnosticThread.TempLocals)[5];
						parameterValues =(object[])((object[])context.ContextInformation.DiagnosticThread.TempLocals)[6];
						context.ContextInformation.DiagnosticThread.TempLocals = null;
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// Index 1 lines up with the transactionResponses argument that
					// ExecuteTransactionsResponse passes after result and handle.
					transactionResponses = context.ExecutionResult.Result.ResponseParameters[1] as TransactionResponseBase[];

					// we don't need the request reference anymore
					clientHandle = _connectionsMapping.GetChildClientHandleForRequest(context.RequestIdentifier);
					// The downstream code is replaced by TransactionAbortedException when the
					// child became invalid while the request was in flight; the responses are
					// still passed along.
					exception = context.ExecutionResult.Result.ResponseCode;

					//If client connection is invalid send error
					if(false==_connectionsMapping.ChildConnectionIsValid(clientHandle))
						exception = new TransactionAbortedException();

					client.ExecuteTransactionsResponse(serviceRequestId, exception, clientHandle, transactionResponses);

					// The pending entry and the request-id bag association are removed after the
					// client is answered.
					_connectionsMapping.RemovePendingRequest(context.RequestIdentifier);

					_bagContainer.RemoveBagAssociation(context.RequestIdentifier);
				}

				// Both the answered path and the rejected-after-queue path leave the queue here
				// and resume the next waiting transaction.
				_nextTransactions.Remove(context.RequestIdentifier);
				ContinuePendingRequests(_nextTransactions);

				LogTrace.Method.TerminateNormally(this, "Sequence_ExecuteTransactionRequest", serviceRequestId);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(connectionHandleToTheServer);
			// Seven locals are pushed in the order that is popped in reverse at the top and that
			// PeekObjects indexes as 0 to 6. The arguments go back into SequenceParameters slots 0
			// to 4.
			context.PushObject(bag);
			context.PushObject(transactionResponses);
			context.PushObject(clientHandle);
			context.PushObject(exception);
			context.PushObject(parameterNames);
			context.PushObject(parameterValues);
			((object[])context.SequenceParameters)[0] = serviceRequestId;
			((object[])context.SequenceParameters)[1] = handle;
			((object[])context.SequenceParameters)[2] = lockReference;
			((object[])context.SequenceParameters)[3] = transactions;
			((object[])context.SequenceParameters)[4] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks the five transaction arguments from SequenceParameters; slot 0 holds the
		/// caller's id, named serviceRequestId in the Impl.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_ExecuteTransactionRequest_Proxy_9d7df8e5(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_ExecuteTransactionRequest_Impl_9d7df8e5(context,(int)parameters[0],(ConnectionHandle)parameters[1],(string)parameters[2],(TransactionRequestBase[])parameters[3],(ITransactionManagementClient)parameters[4]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, passing the five transaction arguments to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_ExecuteTransactionRequest(SequenceContext context, int serviceRequestId, ConnectionHandle handle, string lockReference, TransactionRequestBase[] transactions, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_ExecuteTransactionRequest_Proxy_9d7df8e5);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, serviceRequestId, handle, lockReference, transactions, client);
		}

		/// <summary>
		/// Passes result, handle and the response array to ContinueSequence, in the order the
		/// sequence indexes them.
		/// </summary>
		void CoDIA.Services.Application.Communication.TransactionManagementService.ITransactionManagementClient.ExecuteTransactionsResponse(int requestId, CoDIAException result, ConnectionHandle handle, TransactionResponseBase[] transactionResponses)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId,result, handle, transactionResponses);
		}

		#endregion

		#region LockConnectionRequest
		/// <summary>
		/// Locks a child connection; that client gets the lock reference returned from downstream.
		/// </summary>
		internal void LockConnectionRequest(int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			Sequence_LockConnectionRequest(null, requestId, handle, client);
		}

		/// <summary>
		/// Lock sequence, with the same shape as protect, except that the answer also carries the
		/// lock reference taken from the response.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_LockConnectionRequest_Impl_04fcdc25(SequenceContext context, int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			ConnectionHandle connectionHandleToTheServer = null;
			string lockReference = null;
			ConnectionHandle clientHandle = null;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						clientHandle = (ConnectionHandle)context.PopObject();
						lockReference = (string)context.PopObject();
						connectionHandleToTheServer = (ConnectionHandle)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 1)
					throw new ExecutionFinishedException();

				if(position == 0)
				{
					// Start executing sequence
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}

					if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
					{
						context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_LockConnectionRequest_Proxy_04fcdc25),context);
						context.ContextInformation.DiagnosticThread.Start();
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// An unknown handle is answered with a CoDIAException, the caller's handle and
					// an empty lock reference, without going downstream.
					if (false==_connectionsMapping.ChildConnectionIsValid(handle))
					{
						CoDIAException exception = new CoDIAException("ConnectionHandle is unknown. LockConnection is not possible");
						client.LockConnectionResponse(requestId, exception, handle, string.Empty);
						context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
						return;
					}

					_connectionsMapping.AddPendingRequest(context.RequestIdentifier,handle);

					// this should be the handle of the connection to the server
					connectionHandleToTheServer = _connectionsMapping.GetParentServerConnection();

					// Sent under the RequestIdentifier with the parent server handle, so
					// LockConnectionResponse resumes this sequence.
					_communicationClient.LockConnectionRequest(context.RequestIdentifier, connectionHandleToTheServer);

					// Wait until request is completed
					context.Yield();
					if(context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					connectionHandleToTheServer =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
					lockReference =(string)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
					clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[2];
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Index 1 lines up with the lockReference argument passed by
				// LockConnectionResponse; a non-string value yields null.
				lockReference = context.ExecutionResult.Result.ResponseParameters[1] as string;
				clientHandle = _connectionsMapping.GetChildClientHandleForRequest(context.RequestIdentifier);

				_connectionsMapping.RemovePendingRequest(context.RequestIdentifier);

				// The client gets the child handle from the pending entry together with the
				// downstream lock reference.
				client.LockConnectionResponse(requestId, context.ExecutionResult.Result.ResponseCode, clientHandle, lockReference);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(connectionHandleToTheServer);
			context.PushObject(lockReference);
			context.PushObject(clientHandle);
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = handle;
			((object[])context.SequenceParameters)[2] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks requestId, handle and client from SequenceParameters slots 0 to 2.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_LockConnectionRequest_Proxy_04fcdc25(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_LockConnectionRequest_Impl_04fcdc25(context,(int)parameters[0],(ConnectionHandle)parameters[1],(ITransactionManagementClient)parameters[2]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, passing the three lock arguments to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_LockConnectionRequest(SequenceContext context, int requestId, ConnectionHandle handle, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_LockConnectionRequest_Proxy_04fcdc25);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, handle, client);
		}

		/// <summary>
		/// Passes result, handle and lock reference to ContinueSequence, in the order the lock
		/// sequence indexes them.
		/// </summary>
		void CoDIA.Services.Application.Communication.TransactionManagementService.ITransactionManagementClient.LockConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle, string lockReference)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId, result, handle, lockReference);
		}
		#endregion

		#region UnlockConnectionRequest
		/// <summary>
		/// Releases a lock on a child connection, using the lock reference the caller supplies.
		/// </summary>
		internal void UnlockConnectionRequest(int requestId, ConnectionHandle handle, string lockReference, ITransactionManagementClient client)
		{
			Sequence_UnlockConnectionRequest(null, requestId, handle, lockReference, client);
		}

		/// <summary>
		/// Unlock sequence, the same as lock except that the caller's lock reference goes
		/// downstream and only the response code and child handle come back.
		/// </summary>
		[SynchronousExecutionAllowed()]
		private void Sequence_UnlockConnectionRequest_Impl_9ee8699b(SequenceContext context, int requestId, ConnectionHandle handle, string lockReference, ITransactionManagementClient client)
		{
			ConnectionHandle connectionHandleToTheServer = null;
			ConnectionHandle clientHandle = null;
			while(true)
			{
				if(context.ExecutionPosition < 0)
					throw new ExecutionNotStartedException();
				if((context.ContextInformation.DiagnosticThread == null) || false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;
					if(context.ExecutionPosition != 0)
					{
						// Restore variables
						clientHandle = (ConnectionHandle)context.PopObject();
						connectionHandleToTheServer = (ConnectionHandle)context.PopObject();
					}
				}
				int position = context.ExecutionPosition;
				if(position > 1)
					throw new ExecutionFinishedException();

				if(position == 0)
				{
					// Start executing sequence
					if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
					{
						context.ContextInformation.DiagnosticThread.DiagThreadReady();
						context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
						if(false==context.ContextInformation.DiagnosticThread.GoOn)
							return;
						continue;
					}

					if(SequenceDiagnosticThread.AreDiagThreadsEnabled)
					{
						context.ContextInformation.DiagnosticThread = new SequenceDiagnosticThread(context.ToString(),new SequenceFunction(this.Sequence_UnlockConnectionRequest_Proxy_9ee8699b),context);
						context.ContextInformation.DiagnosticThread.Start();
					}
					if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
						System.Diagnostics.Debugger.Break();

					// Unknown handles are answered with a CoDIAException and the caller's handle,
					// without going downstream.
					if (false==_connectionsMapping.ChildConnectionIsValid(handle))
					{
						CoDIAException exception = new CoDIAException("ConnectionHandle is unknown. UnlockConnection is not possible");
						client.UnlockConnectionResponse(requestId, exception, handle);
						context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
						return;
					}

					_connectionsMapping.AddPendingRequest(context.RequestIdentifier,handle);

					// this should be the handle of the connection to the server
					connectionHandleToTheServer = _connectionsMapping.GetParentServerConnection();

					// The caller's lock reference is sent together with the parent server handle
					// under the RequestIdentifier.
					_communicationClient.UnlockConnectionRequest(context.RequestIdentifier, connectionHandleToTheServer, lockReference);

					// Wait until request is completed
					context.Yield();
					if(context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
				}

				if((context.ContextInformation.DiagnosticThread != null) && context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.TempLocals = context.PeekObjects();
					connectionHandleToTheServer =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[0];
					clientHandle =(ConnectionHandle)((object[])context.ContextInformation.DiagnosticThread.TempLocals)[1];
					context.ContextInformation.DiagnosticThread.TempLocals = null;
					context.ContextInformation.DiagnosticThread.DiagThreadReady();
					context.ContextInformation.DiagnosticThread.GetWaitEvent().WaitOne();
					if(false==context.ContextInformation.DiagnosticThread.GoOn)
						return;
					continue;
				}
				if (CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// The child handle is read from the pending entry before that entry is removed.
				clientHandle = _connectionsMapping.GetChildClientHandleForRequest(context.RequestIdentifier);
				_connectionsMapping.RemovePendingRequest(context.RequestIdentifier);

				client.UnlockConnectionResponse(requestId, context.ExecutionResult.Result.ResponseCode, clientHandle);
				context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
				return;
			}

			// Store variables
			context.PushObject(connectionHandleToTheServer);
			context.PushObject(clientHandle);
			((object[])context.SequenceParameters)[0] = requestId;
			((object[])context.SequenceParameters)[1] = handle;
			((object[])context.SequenceParameters)[2] = lockReference;
			((object[])context.SequenceParameters)[3] = client;
			// Go to next yield
			if((context.ContextInformation.DiagnosticThread != null))
				context.ContextInformation.DiagnosticThread.GotoNextYield();
		}

		/// <summary>
		/// Unpacks requestId, handle, lockReference and client from SequenceParameters slots 0 to
		/// 3.
		/// </summary>
		[SynchronousExecutionAllowed()]
		[CoDIA.Infrastructure.AsynchronousExecution.Implementation.SequenceImplementationFound()]
		private void Sequence_UnlockConnectionRequest_Proxy_9ee8699b(SequenceContext context)
		{
			object[] parameters = context.SequenceParameters;
			try
			{
				this.Sequence_UnlockConnectionRequest_Impl_9ee8699b(context,(int)parameters[0],(ConnectionHandle)parameters[1],(string)parameters[2],(ITransactionManagementClient)parameters[3]);
			}
			catch
			{
				if((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext)
				{
					context.ContextInformation.DiagnosticThread.Close();
					context.ContextInformation.DiagnosticThread = null;
				}
				throw;
			}
			if((context.ExecutionState == SequenceContext.SequenceExecutionState.Finished)&&((context.ContextInformation.DiagnosticThread != null) && false==context.ContextInformation.DiagnosticThread.IsDiagThreadContext))
			{
				context.ContextInformation.DiagnosticThread.Close();
				context.ContextInformation.DiagnosticThread = null;
			}
		}
		/// <summary>
		/// Same start logic as the other wrappers, passing the four unlock arguments to
		/// ExecuteSequence.
		/// </summary>
		private void Sequence_UnlockConnectionRequest(SequenceContext context, int requestId, ConnectionHandle handle, string lockReference, ITransactionManagementClient client)
		{
			SequenceFunction innerDelegate = new SequenceFunction(this.Sequence_UnlockConnectionRequest_Proxy_9ee8699b);
			if(context == null)
				context = new SequenceContext();
			else if(context.IsDisposed())
				throw new System.ObjectDisposedException("SequenceContext","Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
			context.ContextInformation.SequenceFunction = innerDelegate;

			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ExecuteSequence(context, requestId, handle, lockReference, client);
		}

		/// <summary>
		/// Passes result and handle to ContinueSequence; the unlock sequence reads only the
		/// response code.
		/// </summary>
		void CoDIA.Services.Application.Communication.TransactionManagementService.ITransactionManagementClient.UnlockConnectionResponse(int requestId, CoDIAException result, ConnectionHandle handle)
		{
			CoDIA.Infrastructure.AsynchronousExecution.CoRoutine.ContinueSequence(requestId, result,handle);
		}
		#endregion

		#region Setter / Getter
		/// <summary>
		/// Gives the client to the child socket created in the constructor.
		/// </summary>
		public void SetChildCommunicationClient(ITransactionManagementClient client)
		{
            _child.SetClient(client);
		}

        /// <summary>
        /// Gives the client to the scanning socket created in the constructor.
        /// </summary>
        public void SetScanningCommunicationClient(ITransactionManagementClient client)
        {
            _scanning.SetClient(client);
        }

        /// <summary>
        /// Must be called before any connection is opened; the open sequence and
        /// OpenConnectionResponse use the container without a null check.
        /// </summary>
        public void SetBagContainer(IBagContainer bagContainer)
		{
			_bagContainer = bagContainer;
		}

		/// <summary>
		/// Exposes the child socket through its server interface; the socket holds a reference back
		/// to this handler.
		/// </summary>
		public ITransactionManagementServer ChildSocket
		{
			get { return _child; }
		}

		/// <summary>
		/// Exposes the scanning socket.
		/// </summary>
		public ITransactionManagementServer ScanningSocket
		{
			get { return _scanning;	}
		}
		#endregion 
	}
}
