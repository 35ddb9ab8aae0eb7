/*
 * Relays data access requests from a client to the next server in a chain and relays each result
 * back to that client. Each public request method first calls ValidateReference to refresh the
 * next server from GetReference. If none is found, the client gets an error response at once.
 * Otherwise, access-mode, commit, rollback and freeze requests run as two-step sequences through
 * ExecuteSequence: step 0 forwards the request and yields, and step 1 hands the response code to
 * the client. Reads and writes are left to subclasses.
 */
using CoDIA.Frameworks.BasicDataObjects.Framework;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Implementation;

namespace CoDIA.Services.Application.DataAccess.DataAccessService.Proxy
{
	public abstract class DataAccessProxy : ServiceBase, IDataAccessServer, IAbstractServer
	{
		/// <summary>
		/// Receives every response, whether it comes at the end of a sequence or as an immediate
		/// error from a request method.
		/// </summary>
		private IDataAccessClient _Client;
		/// <summary>
		/// Next server in the chain; ValidateReference overwrites it with the result of
		/// GetReference at the start of each public request.
		/// </summary>
		private IDataAccessServer _Reference;

		public DataAccessProxy(IDataAccessClient client, IDataAccessServer server)
		{
			_Reference = server;
			_Client = client;
		}
		/// <summary>
		/// To be implemented by inheriting service class. 
		/// </summary>
		/// <returns>Returns reference to the next interface in the chain.</returns>
		protected virtual IDataAccessServer GetReference()
		{
			return _Reference;
		}

		/// <summary>
		/// With the default GetReference the constructor's server is kept, so this only fails if
		/// that server was null. A subclass that overrides GetReference can pick a different next
		/// server for each request.
		/// </summary>
		protected virtual bool ValidateReference()
		{
			_Reference = GetReference();
			return _Reference != null;
		}

		protected IDataAccessClient Client { get { return _Client; } }
		protected IDataAccessServer Reference { get { return _Reference; } }

		/// <summary>
		/// Runs one of the request sequences below on a new context, with the values of the
		/// request as its parameters.
		/// </summary>
		private static void ExecuteSequence(SequenceFunction sequence, params object[] parameters)
		{
			// Each request gets its own context object, so its execution position and parameters
			// stay separate from other requests.
			SequenceContext context = new SequenceContext();
			context.ContextInformation.SequenceFunction = sequence;
			// The parameters are read back by index through SequenceParameters. For example,
			// SetAccessModeRequest passes (requestId, accessMode), and its lambda reads them as
			// [0] and [1].
			CoRoutine.ExecuteSequence(context, parameters);
		}
        #region Request Processors

        /// <summary>
        /// The public read and write request methods call these directly with a null context rather
        /// than through ExecuteSequence.
        /// </summary>
        [Sequence]
        protected abstract void Sequence_ReadDataObjects(
            SequenceContext context, int id, DataReference[] references);

        [Sequence]
        protected abstract void Sequence_WriteDataObjects(
            SequenceContext context, int id, WriteRequestData[] datas);

        [Sequence]
		[SynchronousExecutionAllowed]
		protected virtual void Sequence_SetAccessMode(
			SequenceContext context, int requestId, DataAccessMode accessMode)
		{
			// A negative position means the sequence was never started. Any position above 1 falls
			// to the default case and throws, so only step 0 and then step 1 can run.
			if (context.ExecutionPosition < 0)
			{
                throw new ExecutionNotStartedException();
			}
			context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

			switch (context.ExecutionPosition)
			{
				case 0:
					// The downstream request carries the context's RequestIdentifier, not the
					// client's requestId; the client's id is kept for the response.
					_Reference.SetAccessModeRequest(
						context.RequestIdentifier, accessMode);
					context.Yield();
					// When this returns true, the id and mode are saved into SequenceParameters so
					// that the resumed call at position 1 receives the same values through the
					// lambda. Otherwise the result is already present, and the client is answered
					// within step 0.
					if (context.WaitForResponse(1))
					{
						context.SequenceParameters[0] = requestId;
						context.SequenceParameters[1] = accessMode;
						break;
					}
					context.BreakAfterYield = true;
					_Client.SetAccessModeResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				// Runs once the downstream response has arrived: its response code goes to the
				// client under the client's own request id.
				case 1:
					_Client.SetAccessModeResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				default:
					throw new ExecutionFinishedException();
			}
		}

		[Sequence]
		[SynchronousExecutionAllowed]
		protected virtual void Sequence_Commit(SequenceContext context, int requestId)
		{
			if (context.ExecutionPosition < 0)
			{
                throw new ExecutionNotStartedException();
			}

			context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

			switch (context.ExecutionPosition)
			{
				case 0:
					// Same two-step pattern as Sequence_SetAccessMode, but only the request id
					// needs saving, in SequenceParameters[0].
					_Reference.CommitRequest(
						context.RequestIdentifier);
					context.Yield();
					if (context.WaitForResponse(1))
					{
						context.SequenceParameters[0] = requestId;
						break;
					}
					context.BreakAfterYield = true;
					_Client.CommitResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				case 1:
					_Client.CommitResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				default:
					throw new ExecutionFinishedException();
			}
		}

		[Sequence]
		[SynchronousExecutionAllowed]
		protected virtual void Sequence_Rollback(SequenceContext context, int requestId)
		{
			if (context.ExecutionPosition < 0)
			{
                throw new ExecutionNotStartedException();
			}
			context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

			switch (context.ExecutionPosition)
			{
				case 0:
					// Same pattern as Sequence_Commit, forwarding a rollback.
					_Reference.RollbackRequest(
						context.RequestIdentifier);
					context.Yield();
					if (context.WaitForResponse(1))
					{
						context.SequenceParameters[0] = requestId;
						break;
					}
					context.BreakAfterYield = true;
					_Client.RollbackResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				case 1:
					_Client.RollbackResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				default:
					throw new ExecutionFinishedException();
			}
		}

		[Sequence]
        [SynchronousExecutionAllowed]
        protected virtual void Sequence_Freeze(SequenceContext context, int requestId)
		{
			if (context.ExecutionPosition < 0)
			{
                throw new ExecutionNotStartedException();
			}

			context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

			switch (context.ExecutionPosition)
			{
				case 0:
					// Same pattern as Sequence_Commit, forwarding a freeze.
					_Reference.FreezeRequest(
						context.RequestIdentifier);
					context.Yield();
					if (context.WaitForResponse(1))
					{
						context.SequenceParameters[0] = requestId;
						break;
					}
					context.BreakAfterYield = true;
					_Client.FreezeResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				case 1:
					_Client.FreezeResponse(
						requestId, context.ExecutionResult.Result.ResponseCode);
					context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
					break;
				default:
					throw new ExecutionFinishedException();
			}
		}
        #endregion

        public virtual void SetAccessModeRequest(
			int requestId, DataAccessMode accessMode)
		{
			// If there is no next server, the client is answered at once with an error instead of
			// the request being forwarded.
			if (ValidateReference())
			{
				// The casts inside the lambda must match the order of the arguments that follow
				// it.
				ExecuteSequence(c => Sequence_SetAccessMode(c, (int)c.SequenceParameters[0], (DataAccessMode)c.SequenceParameters[1]), requestId, accessMode);
			}
			else
			{
				_Client.SetAccessModeResponse(requestId, new InvalidAccessModeException());
			}
		}

		public virtual void ReadDataObjectsRequest(
		    int requestId, DataReference[] dataReferences)
		{
			// A missing server is reported through the response, not thrown. The empty array gives
			// the client a non-null result list.
			if (ValidateReference())
			{
				Sequence_ReadDataObjects(null, requestId, dataReferences);
			}
			else
			{
				_Client.ReadDataObjectsResponse(requestId, new CannotReadDataObjectException(), new ReadResponseData[0]);
			}
		}

		public virtual void WriteDataObjectsRequest(
            int requestId, WriteRequestData[] writeRequestDatas)
		{
			if (ValidateReference())
			{
				Sequence_WriteDataObjects(null, requestId, writeRequestDatas);
			}
			else
			{
				// As for reads: the error and an empty id array go to the client rather than an
				// exception to the caller.
				_Client.WriteDataObjectsResponse(
				    requestId,
						new CannotWriteDataObjectException(),
						new int[0]);
			}
		}

		public virtual void CommitRequest(int requestId)
		{
			if (ValidateReference())
			{
				ExecuteSequence(c => Sequence_Commit(c, (int)c.SequenceParameters[0]), requestId);
			}
			else
			{
				// Commit, rollback and freeze all report a missing server with
				// InvalidAccessModeException, as the access-mode request does.
				_Client.CommitResponse(requestId, new InvalidAccessModeException());
			}
		}

		public virtual void RollbackRequest(int requestId)
		{
			if (ValidateReference())
			{
				ExecuteSequence(c => Sequence_Rollback(c, (int)c.SequenceParameters[0]), requestId);
			}
			else
			{
				_Client.RollbackResponse(requestId, new InvalidAccessModeException());
			}
		}

		public virtual void FreezeRequest(int requestId)
		{
			if (ValidateReference())
			{
				ExecuteSequence(c => Sequence_Freeze(c, (int)c.SequenceParameters[0]), requestId);
			}
			else
			{
				_Client.FreezeResponse(requestId, new InvalidAccessModeException());
			}
		}
	}
}
