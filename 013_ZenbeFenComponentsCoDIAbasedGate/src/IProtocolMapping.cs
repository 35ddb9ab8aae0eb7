/*
 * Declares the conversions that build CoDIA connection and transaction messages. The open, close
 * and abort conversions take an existing parameter object, and the open ones also take a bag. The
 * transaction conversions take a request id, a bag and a batch.
 */
using System;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure;
using CoDIA.Services.Application.Communication.CommunicationManagementService;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces
{
    public interface IProtocolMapping
    {
        OpenRequestParameters CreateOpenConnectionRequest(IBag bag, OpenRequestParameters parameters);

        OpenResponseParameters CreateOpenConnectionResponse(IBag bag, OpenResponseParameters parameters);
	    /// <summary>
	    /// Overload with no incoming parameter object; only the bag is given as input.
	    /// </summary>
	    OpenResponseParameters CreateOpenConnectionResponse(IBag bag);
        CloseRequestParameters CreateCloseConnectionRequest(CloseRequestParameters parameters);

        CloseResponseParameters CreateCloseConnectionResponse(CloseResponseParameters parameters);
	    CloseResponseParameters CreateCloseConnectionResponse();
        AbortRequestParameters CreateAbortConnectionRequest(AbortRequestParameters parameters);

        AbortResponseParameters CreateAbortConnectionResponse(AbortResponseParameters parameters);
        TransactionRequestBase[] CreateExecuteTransactionsRequest(Int32 requestId, IBag bag, TransactionRequestBase[] parameters);
        /// <summary>
        /// Returns a container rather than an array, so the result carries a CoDIAException status
        /// along with a request batch or a response batch.
        /// </summary>
        TransactionResponseRequestContainer CreateExecuteTransactionsResponse(Int32 requestId, IBag bag, TransactionResponseBase[] parameters);
    }
}
