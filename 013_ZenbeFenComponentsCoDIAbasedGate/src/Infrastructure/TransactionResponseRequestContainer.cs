/*
 * Holds a batch of transaction requests or responses of a single kind, together with a
 * CoDIAException result. The item constructor copies the input once, lets the first item decide
 * the kind and rejects any item of the other kind. It then caches the matching projection and
 * leaves the other list empty. The error-only constructor sets just Result, leaving both flags
 * false and both lists empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.Communication.TransactionManagementService;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces.Infrastructure
{
    public class TransactionResponseRequestContainer
    {
        #region Fields
        /// <summary>
        /// Guards ValidateConsistency so it cannot run before DefineTypeByItem has set the kind
        /// flags.
        /// </summary>
        private Boolean _isTypeDefined;
        private IEnumerable<TransactionRequestBase> _requests = Enumerable.Empty<TransactionRequestBase>();
        private IEnumerable<TransactionResponseBase> _responses = Enumerable.Empty<TransactionResponseBase>();
        #endregion Fields

        #region Properties
        public Boolean IsRequests
        {
            get;
            private set;
        }

        public Boolean IsResponses
        {
            get;
            private set;
        }

        public CoDIAException Result
        {
            get;
            private set;
        }
        #endregion Properties

        #region ctor

        public TransactionResponseRequestContainer(CoDIAException error)
        {
            Result = error;
        }
        /// <summary>
        /// For example, two request wrappers give IsRequests true, with GetRequests holding both
        /// and GetResponses empty. A request followed by a response throws during validation, and
        /// an empty list throws ArgumentException.
        /// </summary>
        public TransactionResponseRequestContainer(IEnumerable<TransactionResponseRequest> items, CoDIAException error = null)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            // Materialized once so that a lazy or single-pass sequence is not enumerated again by
            // the passes below.
            items = items.ToArray();
            var firstItem = items.FirstOrDefault();
            if (firstItem == null)
                throw new ArgumentException("Provided list can't be empty");
            // Order matters: the kind must be set before validation, which throws otherwise, and
            // the selection step reads the same flags.
            DefineTypeByItem(firstItem);
            ValidateConsistency(items);
            DefineSelection(items);
            // With no error given, the result defaults to success.
            if (error == null)
                Result = CoDIAException.Success;
            else
                Result = error;
        }

        #endregion ctor

        #region Methods
        private void DefineSelection(IEnumerable<TransactionResponseRequest> items)
        {
            // The projections are taken once here. In a request container, GetResponses yields
            // an empty result, and the reverse holds for a response container.
            _requests = IsRequests ? items.Select(x => x.Request).ToArray() : Enumerable.Empty<TransactionRequestBase>();
            _responses = IsResponses ? items.Select(x => x.Response).ToArray() : Enumerable.Empty<TransactionResponseBase>();
        }

        private void ValidateConsistency(IEnumerable<TransactionResponseRequest> items)
        {
            if (!_isTypeDefined)
                throw new Exception("Type have to be defined before consistency validation");
            foreach (var item in items)
            {
                // Because a wrapper holds exactly one side, comparing both flags with the first
                // item's catches any mix of kinds.
                if (item.IsRequest != IsRequests || item.IsResponse != IsResponses)
                    throw new Exception("Specified enumeration doesn't consistent");
            }
        }

        private void DefineTypeByItem(TransactionResponseRequest item)
        {
            // Cleared first so the flag reads true only once both kind flags are assigned.
            _isTypeDefined = false;
            IsRequests = item.IsRequest;
            IsResponses = item.IsResponse;
            _isTypeDefined = true;
        }

        public IEnumerable<TransactionRequestBase> GetRequests()
        {
            // Copies on each call, so changes to a returned array do not reach the container.
            return _requests.ToArray();
        }

        public IEnumerable<TransactionResponseBase> GetResponses()
        {
            // Also copies; for a request container or an error-only container this is an empty
            // array.
            return _responses.ToArray();
        }

        #endregion Methods
    }
}
