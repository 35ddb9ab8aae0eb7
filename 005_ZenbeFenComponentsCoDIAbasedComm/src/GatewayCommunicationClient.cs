/*
 * Translates between two CoDIA transaction-management layers. Requests from the client side are
 * converted by the protocol mapping and passed to the parent server, and the server's responses
 * are converted back and delivered to the comm handler. Each conversion looks up the bag
 * associated with the request id in the bag container. SetCommHandler, SetParentServer and
 * SetBagContainer must all be called before any request or response arrives, because the fields
 * they set stay null until then. Two pieces of state span calls: the parameters of the last mapped
 * open response, replayed when an open request does not ask for a new connection, and a
 * per-request lock reference that lets a transaction exchange run over several rounds until the
 * mapping yields final responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CoDIA.BasicDataTypes;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Infrastructure;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Implementation;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;


namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement
{
	public class GatewayCommunicationClient : ServiceBase, ICommunicationClient
	{
		/// <summary>
		/// Converts open, close, abort and transaction payloads between the two sides; the
		/// protection, locking and registration calls do not go through it.
		/// </summary>
		private readonly IProtocolMapping _protocolMapping;

		/// <summary>
		/// Keyed by request id; holds the lock reference from ExecuteTransactionsRequest so
		/// ExecuteTransactionsResponse can send follow-up rounds under the same lock.
		/// </summary>
		private readonly Dictionary<Int32, String> _lockReferences = new Dictionary<Int32, String>();

		/// <summary>
		/// Downstream side: receives the mapped requests.
		/// </summary>
		private ITransactionManagementServer _transactionServer;
		/// <summary>
		/// Upstream side: receives the mapped responses and the connection-closing notification.
		/// </summary>
		private ITransactionManagementClient _transactionClient;

		private IBagContainer _bagContainer;

		/// <summary>
		/// Set only by OpenConnectionResponse when its parameters are non-null; it stays null until
		/// then, and each later such response overwrites it.
		/// </summary>
		private OpenResponseParameters _openResponseParameters;

		public GatewayCommunicationClient(IProtocolMapping protocolMapping)
		{
			_protocolMapping = protocolMapping;
		}

		public void SetCommHandler(ITransactionManagementClient client)
		{
			_transactionClient = client;
		}

		public void SetParentServer(ITransactionManagementServer server)
		{
			_transactionServer = server;
		}

		#region ICommunicationManagementClient implementation

		/// <summary>
		/// Aborted, enabled, disabled, protected-state and lock-state notifications are dropped
		/// here; only the closing notification below is passed on to the comm handler.
		/// </summary>
		public void ConnectionAbortedNotification(ConnectionHandle handle,
			AbortResponseParameters parameters)
		{
		}

		public void ConnectionClosingNotification(ConnectionHandle handle)
		{
			_transactionClient.ConnectionClosingNotification(handle);
		}

		public void CommunicationEnabledNotification()
		{
		}

		public void CommunicationDisabledNotification()
		{
		}

		public void ProtectedStateChangedNotification(ConnectionHandle handle, bool newState)
		{
		}

		public void LockStateChangedNotification(ConnectionHandle handle, bool newLockState)
		{
		}
		#endregion

		public void SetBagContainer(IBagContainer bagContainer)
		{
			_bagContainer = bagContainer;
		}

		/// <summary>
		/// Yields null when the protocol mapping does not also implement IScanningMapping.
		/// </summary>
		public IScanningMapping GetScanningMapping()
		{
			return _protocolMapping as IScanningMapping;
		}

		#region ICommunicationManagementServer implementation

		/// <summary>
		/// The protect, unprotect, register, unregister, lock and unlock calls are forwarded
		/// unchanged: requests go to the parent server and responses go to the comm handler.
		/// </summary>
		public void ProtectConnectionRequest(Int32 requestId, ConnectionHandle handle)
		{
			_transactionServer.ProtectConnectionRequest(requestId, handle);
		}

		public void ProtectConnectionResponse(Int32 requestId, CoDIAException result, ConnectionHandle handle)
		{
			_transactionClient.ProtectConnectionResponse(requestId, result, handle);
		}

		public void UnprotectConnectionRequest(Int32 requestId, ConnectionHandle handle)
		{
			_transactionServer.UnprotectConnectionRequest(requestId, handle);
		}

		public void UnprotectConnectionResponse(Int32 requestId, CoDIAException result, ConnectionHandle handle)
		{
			_transactionClient.UnprotectConnectionResponse(requestId, result, handle);
		}

		public void OpenConnectionRequest(Int32 requestId, Int32 clientReference, String connectionName,
			OpenRequestParameters parameters)
		{
			var bag = _bagContainer.GetBagByAssociation(requestId);
			// The incoming parameters are expected to be InternalOpenRequestParameters; their
			// inner Parameters and the request's bag are mapped into the downstream request.
			var internalParameters = parameters as InternalOpenRequestParameters;
			var requestParameters = _protocolMapping.CreateOpenConnectionRequest(bag, internalParameters.Parameters);

			// Only a new connection goes to the parent server; otherwise the server is skipped and
			// the client is answered at once with Success and a null handle.
			if (internalParameters.IsNewConnection)
			{
				_transactionServer.OpenConnectionRequest(requestId, clientReference, connectionName,
					requestParameters);
			}
			else
			{
				// Built from the cached parameters of the last open response, which are still null
				// if no open response with parameters has been seen yet.
				var response = _protocolMapping.CreateOpenConnectionResponse(bag, _openResponseParameters);
				_transactionClient.OpenConnectionResponse(requestId, CoDIAException.Success, null, response);
			}
		}

		public void OpenConnectionResponse(Int32 requestId, CoDIAException result,
			ConnectionHandle handle, OpenResponseParameters parameters)
		{
			// Without parameters there is nothing to map, so the result is passed on with a null
			// payload and the cache is left untouched.
			if (parameters == null)
			{
				_transactionClient.OpenConnectionResponse(requestId, result, handle, null);
				return;
			}

			var bag = _bagContainer.GetBagByAssociation(requestId);
			var response = _protocolMapping.CreateOpenConnectionResponse(bag, parameters);

			// Cached for later open requests that reuse an existing connection.
			_openResponseParameters = parameters;

			_transactionClient.OpenConnectionResponse(requestId, result, handle, response);
		}

		public void CloseConnectionRequest(Int32 requestId, ConnectionHandle handle,
			CloseRequestParameters parameters)
		{
			// In case the connection handle is valid the closing process is initiated.
			if (handle != null)
			{
				var request = _protocolMapping.CreateCloseConnectionRequest(parameters);
				_transactionServer.CloseConnectionRequest(requestId, handle, request);
			}
			else
			{
				// In this case it is likely that the close connection request is received because
				// the client protocol wants to close a failed open client connection.
				var response = _protocolMapping.CreateCloseConnectionResponse();
				_transactionClient.CloseConnectionResponse(requestId, CoDIAException.Success, response);
			}
		}

		public void CloseConnectionResponse(Int32 requestId, CoDIAException result,
			CloseResponseParameters parameters)
		{
			// The server's close parameters are mapped here; the null-handle path in
			// CloseConnectionRequest uses the parameterless overload instead.
			var response = _protocolMapping.CreateCloseConnectionResponse(parameters);
			_transactionClient.CloseConnectionResponse(requestId, result, response);
		}

		public void AbortConnectionRequest(Int32 requestId, ConnectionHandle handle,
			AbortRequestParameters parameters)
		{
			// Abort parameters are mapped without the bag, as close parameters are.
			var request = _protocolMapping.CreateAbortConnectionRequest(parameters);
			_transactionServer.AbortConnectionRequest(requestId, handle, request);
		}

		public void AbortConnectionResponse(Int32 requestId, CoDIAException result,
			AbortResponseParameters parameters)
		{
			var response = _protocolMapping.CreateAbortConnectionResponse(parameters);
			_transactionClient.AbortConnectionResponse(requestId, result, response);
		}

		public void RegisterRequest(Int32 requestId)
		{
			_transactionServer.RegisterRequest(requestId);
		}

		public void RegisterResponse(Int32 requestId, CoDIAException result)
		{
			_transactionClient.RegisterResponse(requestId, result);
		}

		public void UnregisterRequest(Int32 requestId)
		{
			_transactionServer.UnregisterRequest(requestId);
		}

		public void UnregisterResponse(Int32 requestId, CoDIAException result)
		{
			_transactionClient.UnregisterResponse(requestId, result);
		}

		#endregion

		#region ITransactionManagementServer implementation

		public void ExecuteTransactionsRequest(Int32 requestId, ConnectionHandle handle,
			String lockReference, TransactionRequestBase[] transactions)
		{
			var bag = _bagContainer.GetBagByAssociation(requestId);
			// The latest lock reference for a request id is kept for follow-up rounds; the entry
			// is removed once the final response is returned to the client.
			_lockReferences[requestId] = lockReference;

			// A null transaction array is passed on as null without mapping, but the lock
			// reference has already been recorded above.
			if (transactions != null)
			{
				var requests = _protocolMapping.CreateExecuteTransactionsRequest(requestId, bag, transactions);
				_transactionServer.ExecuteTransactionsRequest(requestId, handle, lockReference, requests);
			}
			else
			{
				_transactionServer.ExecuteTransactionsRequest(requestId, handle, lockReference, null);
			}
		}

		public void ExecuteTransactionsResponse(Int32 requestId, CoDIAException result,
			ConnectionHandle handle, TransactionResponseBase[] transactions)
		{
			var bag = _bagContainer.GetBagByAssociation(requestId);
			var response = _protocolMapping.CreateExecuteTransactionsResponse(requestId, bag, transactions);
			String lockReference;
			// DbC.Fail is called if no earlier request stored a lock reference for this id.
			if (!_lockReferences.TryGetValue(requestId, out lockReference))
				DbC.Fail(this, "Unable to find appropriate lock reference");

			// A failed mapped result ends the exchange: the entry is dropped, and the responses
			// the mapping produced go to the client with the mapped result in place of the
			// server's.
			if (response.Result.IsSuccess() == false)
			{
				_lockReferences.Remove(requestId);
				var responses = response.GetResponses().ToArray();
				_transactionClient.ExecuteTransactionsResponse(requestId, response.Result, handle, responses);
			}
			else
			{
				// The mapping can answer a server response with further requests; these go back to
				// the server under the stored lock reference and the entry is kept. Example:
				// request 7 stored with lock reference "L" yields requests on its first response,
				// so a second round is sent with "L"; when that round's response maps to
				// responses, entry 7 is removed and the client receives them.
				if (response.IsRequests)
				{
					var requests = response.GetRequests().ToArray();
					_transactionServer.ExecuteTransactionsRequest(requestId, handle, lockReference, requests);
				}
				else
				{
					_lockReferences.Remove(requestId);
					var responses = response.GetResponses().ToArray();
					// On this final success path the server's own result is passed on rather than
					// the mapped one.
					_transactionClient.ExecuteTransactionsResponse(requestId, result, handle, responses);
				}
			}
		}

		public void LockConnectionRequest(Int32 requestId, ConnectionHandle handle)
		{
			_transactionServer.LockConnectionRequest(requestId, handle);
		}

		public void LockConnectionResponse(Int32 requestId, CoDIAException result,
			ConnectionHandle handle, String lockReference)
		{
			_transactionClient.LockConnectionResponse(requestId, result, handle, lockReference);
		}

		public void UnlockConnectionRequest(Int32 requestId, ConnectionHandle handle,
			String lockReference)
		{
			_transactionServer.UnlockConnectionRequest(requestId, handle, lockReference);
		}

		public void UnlockConnectionResponse(Int32 requestId,	CoDIAException result, ConnectionHandle handle)
		{
			_transactionClient.UnlockConnectionResponse(requestId, result, handle);
		}
		#endregion
	}
}
