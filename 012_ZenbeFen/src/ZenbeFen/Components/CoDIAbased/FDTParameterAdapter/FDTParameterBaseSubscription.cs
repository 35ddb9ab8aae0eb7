using System;

using CoDIA.Services.AbstractService;
using CoDIA.Services.Implementation;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;

using CoDIA.Infrastructure;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.Exceptions;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
    /// <summary>
    /// Base subscription server that answers every request with an error response, so clients learn
    /// that subscriptions are unsupported instead of waiting for data.
    /// </summary>
    public class FDTParameterBaseSubscription : ServiceBase, IBaseSubscriptionServer
    {
        //
        // Summary:
        //     Called if the published data should be read.
        //
        // Parameters:
        //   requestId:
        //     The id of the request (result has to contain same value).
        //
        //   subscriptionId:
        //     The id of the subscription (necessary for the result).
        public void PublishRequest(int requestId, int subscriptionId)
        {
            // The requestId and subscriptionId are echoed back so the client can match the answer.
            // An empty data array is sent, not null.
            _Client.PublishResponse(requestId, new UnknownSubscriptionException(new NotImplementedException()), subscriptionId, new SubscriptionData[0]);
        }
        //
        // Summary:
        //     Called if a subscription should be done for the defined properties.
        //
        // Parameters:
        //   requestId:
        //     The id of the request (necessary for the result).
        //
        //   dataReferences:
        //     List of references to data (properties) that should be subscribed.
        public void SubscribeRequest(int requestId, DataReference[] dataReferences)
        {
            // The requested references are rejected as a whole. No subscription ids are returned,
            // and the subscription id is 0.
            _Client.SubscribeResponse(requestId, new InvalidDataReferenceException(new NotImplementedException()), new int[0], 0);
        }
        //
        // Summary:
        //     Called on request to unsubscribe the subscribed data.
        //
        // Parameters:
        //   requestId:
        //     The id of the request (result has to contain same value).
        //
        //   subscriptionId:
        //     The id of the subscription that should be unsubscribed.
        public void UnsubscribeRequest(int requestId, int subscriptionId)
        {
            // The unsubscribe request is answered with the same exception type as publishing,
            // because no subscription can exist.
            _Client.UnsubscribeResponse(requestId, new UnknownSubscriptionException(new NotImplementedException()));
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="FDTParameterBaseSubscription"/> class.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="main">The main.</param>
        public FDTParameterBaseSubscription(
			IBaseSubscriptionClient client, 
			FDTParameterAdapter main)
        {
            _Client = client;
            _Main = main;
        }
        
        /// <summary>
        /// Client reference
        /// </summary>
        private IBaseSubscriptionClient _Client;

        /// <summary>
        /// Main port reference
        /// </summary>
        private FDTParameterAdapter _Main;
    }
}
