/*
 * Wraps exactly one transaction response or one transaction request. Each constructor rejects null
 * and sets only its own side, and the setters are private. As a result, exactly one of IsResponse
 * and IsRequest is true. TransactionResponseRequestContainer relies on this to classify a whole
 * list by its first item.
 */
using System;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure
{
    public class TransactionResponseRequest
    {
        #region Properties

        public TransactionResponseBase Response { get; private set; }

        public TransactionRequestBase Request { get; private set; }

        /// <summary>
        /// Derived from null-ness rather than stored, so it cannot drift from Response.
        /// </summary>
        public Boolean IsResponse
        {
            get { return Response != null; }
        }

        public Boolean IsRequest
        {
            get { return Request != null; }
        }
        #endregion Properties

        #region ctor

        public TransactionResponseRequest(TransactionResponseBase response)
        {
            if (response == null)
                throw new ArgumentNullException("response");
            Response = response;
        }

        public TransactionResponseRequest(TransactionRequestBase request)
        {
            if(request == null)
                throw new ArgumentNullException("request");
            Request = request;
        }

        #endregion ctor
    }
}
