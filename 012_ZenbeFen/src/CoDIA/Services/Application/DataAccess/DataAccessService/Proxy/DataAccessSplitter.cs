/*
 * Fans each set-access-mode, commit, rollback and freeze request from one client out to an array
 * of data access servers, and answers the client once with a single combined code. Each public
 * request method first refreshes the server array through GetReference. If that array is null, the
 * client gets an error response at once; otherwise a resumable sequence starts on a new
 * SequenceContext. The sequence gives every server its own request identifier from a child context
 * running Sequence_Yield, suspends until the answers are in, then reduces the per-server codes
 * with FilterCode. Reading and writing are left to subclasses as abstract sequences.
 */
namespace CoDIA.Services.Application.DataAccess.DataAccessService.Proxy
{
	using System;
	using CoDIA.Infrastructure.AsynchronousExecution;
	using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
    using CoDIA.Infrastructure.Exceptions;
    using CoDIA.Services.Implementation;

    /// <summary>
    /// Proxy implementation of IDataAccessServer. This class can be used to split IDataAccessClient request to several IDataAccessServer
    /// objects. This might be useful for DDSS applications described in CoDIA-Spec.pdf Chapter 6.2.2.5.3.2.2.2.
    /// </summary>
	public abstract class DataAccessSplitter : ServiceBase, IDataAccessServer
	{
        /// <summary>
        /// Receives every response this splitter produces; it is set once in the constructor and
        /// subclasses read it through Client.
        /// </summary>
        private IDataAccessClient _Client;
        /// <summary>
        /// Target servers. Position i in this array is paired with request identifier i of the
        /// collection each sequence creates, and the resumed sequence counts results with this
        /// array's length, so its length must stay the same while a sequence is suspended.
        /// ValidateReference overwrites this field on every incoming request.
        /// </summary>
        private IDataAccessServer[] _Reference;

        /// <summary>
        /// Sequence ReadDataObjects.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="id">The request identifier.</param>
        /// <param name="references">The data references.</param>
        [Sequence]
        protected abstract void Sequence_ReadDataObjects(SequenceContext context, int id, DataReference[] references);

        /// <summary>
        /// Sequence WriteDataObjects.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="id">The request identifier.</param>
        /// <param name="datas">The write request datas.</param>
        [Sequence]
        protected abstract void Sequence_WriteDataObjects(SequenceContext context, int id, WriteRequestData[] datas);

		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="client">Client interface for responses.</param>
		/// <param name="server">Server interface object to pass data access calls to.</param>
        public DataAccessSplitter(IDataAccessClient client, IDataAccessServer[] server)
		{
			// Neither argument is checked here; a null server array is only detected when a
			// request arrives and ValidateReference runs.
			_Reference = server;
            _Client = client;
		}

        /// <summary>
        /// Gets the reference to the application part.
        /// </summary>
        /// <returns>Reference to the application part.</returns>
        protected virtual IDataAccessServer[] GetReference()
        {
            // By default this returns the array given to the constructor. An override can supply
            // the servers at request time instead, and whatever it returns replaces the stored
            // array.
            return _Reference;
        }

        /// <summary>
        /// Validates the reference to the application part (gluecode).
        /// </summary>
        /// <returns>Validation result.</returns>
        protected bool ValidateReference()
        {
            // Writing the result back makes the sequences, the FilterCode count and the Reference
            // property all use the same array that passed this null check.
            _Reference = this.GetReference();
            return (_Reference != null);
        }

        /// <summary>
        /// Reduces the per-server response codes to one: Success if each of the first count entries
        /// succeeded, otherwise one of the failures.
        /// </summary>
        private CoDIAException FilterCode(int count, ExecutionResult collection)
        {
            // The sequence result carries an AsyncResultCollection with one entry per server,
            // indexed like _Reference.
            var filtered = collection.Result.ToObject() as AsyncResultCollection;

            CoDIAException ret = CoDIAException.Success;

            // Walks the indexes from count-1 down to 0 and overwrites ret at each failure, so the
            // failure with the lowest index wins. Example: count 3 with codes [Success, A, B] sets
            // ret to B at index 2, then to A at index 1, and leaves it at A for index 0. With
            // count 0 the loop never runs and Success is returned.
            while (0 < count--)
            {
                CoDIAException answer = filtered[count].ResponseCode;
                if (answer != CoDIAException.Success)
                {
                    ret = answer;
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the client part used for responses to host application.
        /// </summary>
        /// <value>Client part.</value>
        protected IDataAccessClient Client
        {
            get { return _Client; }
        }

        /// <summary>
        /// Reference object to field device.
        /// </summary>
        /// <value>Reference to field device simulation application.</value>
        protected IDataAccessServer[] Reference
        {
            get { return _Reference; }
        }

        /// <summary>
        /// Starts or restarts a resumable sequence. A null context is replaced by a fresh one,
        /// while a context whose sequence has already finished and been disposed is refused with
        /// ObjectDisposedException.
        /// </summary>
        private static void StartSequence(SequenceContext context, SequenceFunction function, object[] parameters)
        {
            if (context == null)
            {
                context = new SequenceContext();
            }
            if (context.IsDisposed())
            {
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            }
            // The entry point is stored on the context before ExecuteSequence runs it. The
            // parameters array lists the arguments in the order the matching _Proxy method reads
            // them from SequenceParameters.
            context.ContextInformation.SequenceFunction = function;
            CoRoutine.ExecuteSequence(context, parameters);
        }

        /// <summary>
        /// Child sequence body that waits for the answers to one request collection.
        /// ExecutionPosition drives it: 0 is the first entry and 1 is a resumed call after the
        /// yield. A negative position (not started) throws, and so does a position above 1 (already
        /// finished).
        /// </summary>
        private void Sequence_Yield_Impl(SequenceContext context, AsyncRequestCollection request)
        {
            object[] _requestList = default(object[]);

            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.Resumed;
            // Only a resumed call has saved state to restore; on first entry nothing has been
            // pushed yet.
            if (context.ExecutionPosition != 0)
            {
                _requestList = (object[])context.PopObject();
            }
            if (context.ExecutionPosition != 1)
            {
                if (context.ExecutionPosition > 1)
                {
                    throw new ExecutionFinishedException();
                }
                // First entry: hand the collection to the runner and suspend if WaitForResponse
                // asks to wait. Before returning, the saved list and the request argument are put
                // back where the resumed call will read them.
                context.Yield(request);
                if (context.WaitForResponse(1))
                {
                    context.PushObject(_requestList);
                    ((object[])context.SequenceParameters)[0] = request;
                    return;
                }
                // When no wait is needed the sequence does not suspend; it sets BreakAfterYield
                // and falls straight through to completion within this same call.
                context.BreakAfterYield = true;
            }

            // Completion: the collected results, wrapped in a one-element array, become the
            // sequence result with Success as its code.
            _requestList = new object[] { context.ExecutionResult.MultipleResults };
            context.SetSequenceResult(CoDIAException.Success, _requestList);
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Unpacks the single AsyncRequestCollection from SequenceParameters; this is the entry
        /// point StartSequence registers for Sequence_Yield.
        /// </summary>
        [SequenceImplementationFound]
		private void Sequence_Yield_Proxy(SequenceContext context)
		{
			object[] arguments = context.SequenceParameters;

			Sequence_Yield_Impl(context, (AsyncRequestCollection)((object[])arguments)[0]);
		}

        /// <summary>
        /// Sequence YieldAndContinue
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="request">The request.</param>
        protected void Sequence_Yield(SequenceContext context, AsyncRequestCollection request)
        {
            // Runs Sequence_Yield_Impl on the given context; passing null starts it on a new
            // context.
            StartSequence(context, new SequenceFunction(Sequence_Yield_Proxy), new object[] { request });
        }

        /// <summary>
        /// Set-access-mode sequence with one resume point. On first entry it creates a child
        /// context, allocates one request identifier per server, starts Sequence_Yield on the
        /// child, sends every server its request, then yields. When resumed, or at once if no wait
        /// is needed, it sends the client one SetAccessModeResponse with the combined code.
        /// </summary>
        private void Sequence_SetAccessMode_Impl(SequenceContext context, int requestId, DataAccessMode accessMode)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.Resumed;

            SequenceContext subSequenceContext1;
            AsyncRequestCollection _dal_requestList;
            int _dal_index;

            // Restores what the first entry pushed, in reverse order: first the index, then the
            // request list, then the child context.
            if (context.ExecutionPosition != 0)
            {
                _dal_index = (int)context.PopObject();
                _dal_requestList = (AsyncRequestCollection)context.PopObject();
                subSequenceContext1 = (SequenceContext)context.PopObject();
            }
            if (context.ExecutionPosition != 1)
            {
                if (context.ExecutionPosition > 1)
                {
                    throw new ExecutionFinishedException();
                }
                // The child context is built from this context and hosts the Sequence_Yield
                // sub-sequence that waits on the requests.
                subSequenceContext1 = new SequenceContext(context);
                // One request identifier per server. With 3 servers, identifiers 0..2 of this
                // collection go to _Reference[0..2].
                _dal_requestList = subSequenceContext1.CreateAsyncRequests(_Reference.Length);
                // The waiting sub-sequence is started before any server is called, so it is in
                // place before the first request is sent.
                Sequence_Yield(subSequenceContext1, _dal_requestList);

                _dal_index = _Reference.Length;
                // Calls the servers from the last index down to 0, each with the identifier at its
                // own index. After the loop _dal_index is -1, and that is the value saved for
                // resumption.
                while (0 < _dal_index--)
                {
                    _Reference[_dal_index].SetAccessModeRequest(((RequestIdentifierCollection)_dal_requestList)[_dal_index], accessMode);
                }
                // This yield passes the request collection, like Commit, Rollback and Freeze,
                // which pass _dal_requestList.
                context.Yield(_dal_requestList);
                if (context.WaitForResponse(1))
                {
                    // Pushed in this order so the resumed call pops them back as index, list,
                    // child context. The arguments are also written back into SequenceParameters,
                    // where the proxy reads them when the sequence resumes.
                    context.PushObject(subSequenceContext1);
                    context.PushObject(_dal_requestList);
                    context.PushObject(_dal_index);
                    ((object[])context.SequenceParameters)[0] = requestId;
                    ((object[])context.SequenceParameters)[1] = accessMode;
                    return;
                }
                // No wait is needed, so the sequence finishes within this call instead of
                // suspending.
                context.BreakAfterYield = true;
            }

            // The count is _Reference.Length, matching the number of identifiers created at the
            // first entry, as long as the array has not changed size meanwhile.
            this._Client.SetAccessModeResponse(requestId, FilterCode(_Reference.Length, context.ExecutionResult));
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        [SequenceImplementationFound]
		private void Sequence_SetAccessMode_Proxy(SequenceContext context)
		{
			object[] arguments = context.SequenceParameters;

			// Unpacks the request id and access mode in the order Sequence_SetAccessMode packed
			// them.
			Sequence_SetAccessMode_Impl(context, (int)arguments[0], (DataAccessMode)arguments[1]);
		}

        /// <summary>
        /// Sequence SetAccessMode.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="requestId">The request identifier.</param>
        /// <param name="accessMode">The access mode.</param>
        protected virtual void Sequence_SetAccessMode(SequenceContext context, int requestId, DataAccessMode accessMode)
        {
            // Passing null as the context starts a fresh sequence, which is how every public
            // request method calls it.
            StartSequence(context, new SequenceFunction(Sequence_SetAccessMode_Proxy), new object[] { requestId, accessMode });
        }

        /// <summary>
        /// Same shape and resume protocol as Sequence_SetAccessMode_Impl, except that each server
        /// gets CommitRequest and the client gets CommitResponse.
        /// </summary>
        private void Sequence_Commit_Impl(SequenceContext context, int requestId)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.Resumed;

            SequenceContext subSequenceContext1;
            AsyncRequestCollection _dal_requestList;
            int _dal_index;

            if (context.ExecutionPosition != 0)
            {
                _dal_index = (int)context.PopObject();
                _dal_requestList = (AsyncRequestCollection)context.PopObject();
                subSequenceContext1 = (SequenceContext)context.PopObject();
            }
            if (context.ExecutionPosition != 1)
            {
                if (context.ExecutionPosition > 1)
                {
                    throw new ExecutionFinishedException();
                }
                subSequenceContext1 = new SequenceContext(context);
                _dal_requestList = subSequenceContext1.CreateAsyncRequests(_Reference.Length);
                Sequence_Yield(subSequenceContext1, _dal_requestList);

                _dal_index = _Reference.Length;
                while (0 < _dal_index--)
                {
                    _Reference[_dal_index].CommitRequest(((RequestIdentifierCollection)_dal_requestList)[_dal_index]);
                }
                // Suspends on the same collection the child sequence is waiting on.
                context.Yield(_dal_requestList);
                if (context.WaitForResponse(1))
                {
                    context.PushObject(subSequenceContext1);
                    context.PushObject(_dal_requestList);
                    context.PushObject(_dal_index);
                    ((object[])context.SequenceParameters)[0] = requestId;
                    return;
                }
                context.BreakAfterYield = true;
            }

            // The client sees Success only if every server committed; otherwise it sees the code
            // of the lowest-indexed server that failed.
            this._Client.CommitResponse(requestId, FilterCode(_Reference.Length, context.ExecutionResult));
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        [SequenceImplementationFound]
		private void Sequence_Commit_Proxy(SequenceContext context)
		{
			object[] arguments = context.SequenceParameters;

			Sequence_Commit_Impl(context, (int)arguments[0]);
		}

        /// <summary>
        /// Sequence Commit.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="requestId">The request identifier.</param>
        protected virtual void Sequence_Commit(SequenceContext context, int requestId)
        {
            StartSequence(context, new SequenceFunction(Sequence_Commit_Proxy), new object[] { requestId });
        }

        /// <summary>
        /// Same shape and resume protocol as Sequence_SetAccessMode_Impl, with RollbackRequest sent
        /// to each server and one RollbackResponse sent to the client.
        /// </summary>
        private void Sequence_Rollback_Impl(SequenceContext context, int requestId)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.Resumed;

            SequenceContext subSequenceContext1;
            AsyncRequestCollection _dal_requestList;
            int _dal_index;

            if (context.ExecutionPosition != 0)
            {
                _dal_index = (int)context.PopObject();
                _dal_requestList = (AsyncRequestCollection)context.PopObject();
                subSequenceContext1 = (SequenceContext)context.PopObject();
            }
            if (context.ExecutionPosition != 1)
            {
                if (context.ExecutionPosition > 1)
                {
                    throw new ExecutionFinishedException();
                }
                subSequenceContext1 = new SequenceContext(context);
                _dal_requestList = subSequenceContext1.CreateAsyncRequests(_Reference.Length);
                Sequence_Yield(subSequenceContext1, _dal_requestList);

                _dal_index = _Reference.Length;
                while (0 < _dal_index--)
                {
                    _Reference[_dal_index].RollbackRequest(((RequestIdentifierCollection)_dal_requestList)[_dal_index]);
                }
                context.Yield(_dal_requestList);
                if (context.WaitForResponse(1))
                {
                    context.PushObject(subSequenceContext1);
                    context.PushObject(_dal_requestList);
                    context.PushObject(_dal_index);
                    ((object[])context.SequenceParameters)[0] = requestId;
                    return;
                }
                context.BreakAfterYield = true;
            }

            this._Client.RollbackResponse(requestId, FilterCode(_Reference.Length, context.ExecutionResult));
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        [SequenceImplementationFound]
		private void Sequence_Rollback_Proxy(SequenceContext context)
		{
			object[] arguments = context.SequenceParameters;

			Sequence_Rollback_Impl(context, (int)arguments[0]);
		}

        /// <summary>
        /// Sequence Rollback.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="requestId">The request identifier.</param>
        protected virtual void Sequence_Rollback(SequenceContext context, int requestId)
        {
            StartSequence(context, new SequenceFunction(Sequence_Rollback_Proxy), new object[] { requestId });
        }

        /// <summary>
        /// Same shape and resume protocol as Sequence_SetAccessMode_Impl, with FreezeRequest sent
        /// to each server and one FreezeResponse sent to the client.
        /// </summary>
        private void Sequence_Freeze_Impl(SequenceContext context, int requestId)
        {
            if (context.ExecutionPosition < 0)
            {
                throw new ExecutionNotStartedException();
            }
            context.ExecutionState = SequenceContext.SequenceExecutionState.Resumed;

            SequenceContext subSequenceContext1;
            AsyncRequestCollection _dal_requestList;
            int _dal_index;

            if (context.ExecutionPosition != 0)
            {
                _dal_index = (int)context.PopObject();
                _dal_requestList = (AsyncRequestCollection)context.PopObject();
                subSequenceContext1 = (SequenceContext)context.PopObject();
            }
            if (context.ExecutionPosition != 1)
            {
                if (context.ExecutionPosition > 1)
                {
                    throw new ExecutionFinishedException();
                }
                subSequenceContext1 = new SequenceContext(context);
                _dal_requestList = subSequenceContext1.CreateAsyncRequests(_Reference.Length);
                Sequence_Yield(subSequenceContext1, _dal_requestList);

                _dal_index = _Reference.Length;
                while (0 < _dal_index--)
                {
                    _Reference[_dal_index].FreezeRequest(((RequestIdentifierCollection)_dal_requestList)[_dal_index]);
                }
                context.Yield(_dal_requestList);
                if (context.WaitForResponse(1))
                {
                    context.PushObject(subSequenceContext1);
                    context.PushObject(_dal_requestList);
                    context.PushObject(_dal_index);
                    ((object[])context.SequenceParameters)[0] = requestId;
                    return;
                }
                context.BreakAfterYield = true;
            }

            this._Client.FreezeResponse(requestId, FilterCode(_Reference.Length, context.ExecutionResult));
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        [SequenceImplementationFound]
		private void Sequence_Freeze_Proxy(SequenceContext context)
		{
			object[] arguments = context.SequenceParameters;

			Sequence_Freeze_Impl(context, (int)arguments[0]);
		}

        /// <summary>
        /// Sequence Freeze.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="requestId">The request identifier.</param>
        protected virtual void Sequence_Freeze(SequenceContext context, int requestId)
        {
            StartSequence(context, new SequenceFunction(Sequence_Freeze_Proxy), new object[] { requestId });
        }

        #region IDataAccessServer Members

        /// <summary>
        /// Sets the access mode.
        /// </summary>
        /// <param name="requestId">The request identifier.</param>
        /// <param name="accessMode">The access mode.</param>
        public virtual void SetAccessModeRequest(int requestId, DataAccessMode accessMode)
        {
            // Each request starts a new sequence with a null context, so every request runs in its
            // own SequenceContext.
            if (this.ValidateReference())
            {
                this.Sequence_SetAccessMode(null, requestId, accessMode);
            }
            else
            {
                // Without a server array the request fails at once with
                // InvalidAccessModeException. Commit, Rollback and Freeze answer the same way.
                this._Client.SetAccessModeResponse(requestId, new InvalidAccessModeException());
            }
        }

        /// <summary>
        /// Reads the data objects.
        /// </summary>
        /// <param name="requestId">The request identifier.</param>
        /// <param name="dataReferences">The data references.</param>
        public virtual void ReadDataObjectsRequest(int requestId, DataReference[] dataReferences)
        {
            if (this.ValidateReference())
            {
                // Reading is handed to the subclass's Sequence_ReadDataObjects; this method sends
                // no response on this path.
                this.Sequence_ReadDataObjects(null, requestId, dataReferences);
            }
            else
            {
                // The failure response carries an empty result array, not null.
                this._Client.ReadDataObjectsResponse(requestId, new CannotReadDataObjectException(), new ReadResponseData[] { });
            }
        }

        /// <summary>
        /// Writes the data objects.
        /// </summary>
        /// <param name="requestId">The request identifier.</param>
        /// <param name="writeRequestDatas">The write request datas.</param>
        public virtual void WriteDataObjectsRequest(int requestId, WriteRequestData[] writeRequestDatas)
        {
            if (this.ValidateReference())
            {
                // Writing is handed to the subclass's Sequence_WriteDataObjects; this method sends
                // no response on this path.
                this.Sequence_WriteDataObjects(null, requestId, writeRequestDatas);
            }
            else
            {
                // The failure response carries an empty array, not null.
                this._Client.WriteDataObjectsResponse(requestId, new CannotWriteDataObjectException(), new int[] { });
            }
        }

        /// <summary>
        /// Commits the request.
        /// </summary>
        /// <param name="requestId">The request identifier.</param>
        public virtual void CommitRequest(int requestId)
        {
            if (this.ValidateReference())
            {
                this.Sequence_Commit(null, requestId);
            }
            else
            {
                this._Client.CommitResponse(requestId, new InvalidAccessModeException());
            }
        }

        /// <summary>
        /// Rollbacks the request.
        /// </summary>
        /// <param name="requestId">The request identifier.</param>
        public virtual void RollbackRequest(int requestId)
        {
            if (this.ValidateReference())
            {
                this.Sequence_Rollback(null, requestId);
            }
            else
            {
                this._Client.RollbackResponse(requestId, new InvalidAccessModeException());
            }
        }

        /// <summary>
        /// Freezes the request.
        /// </summary>
        /// <param name="requestId">The request identifier.</param>
        public virtual void FreezeRequest(int requestId)
        {
            if (this.ValidateReference())
            {
                this.Sequence_Freeze(null, requestId);
            }
            else
            {
                this._Client.FreezeResponse(requestId, new InvalidAccessModeException());
            }
        }

        #endregion
    }
}
