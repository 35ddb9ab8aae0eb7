/*
 * Associates bags with int or object keys in two independent maps; each key takes one bag, lookups
 * return null when absent, and removing an absent key does nothing.
 */
using System.Collections.Generic;

using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;

using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement {
    internal class BagContainer : IBagContainer {
        private readonly Dictionary<int, IBag> _bagsByInt = new Dictionary<int, IBag>();
        private readonly Dictionary<object, IBag> _bagsByObject = new Dictionary<object, IBag>();

        /// <summary>
        /// A duplicate key keeps the first bag and is reported through DbC.Fail with the key in the
        /// message.
        /// </summary>
        public void AssociateBagWith(IBag bag, int key) {
            if(_bagsByInt.ContainsKey(key) == false)
                _bagsByInt.Add(key, bag);
            else
                DbC.Fail(this, string.Format("AssociateBagWith: already contains key '{0}'", key));
        }

        public void AssociateBagWith(IBag bag, object key) {
            // Object keys are matched by their Equals and GetHashCode, so distinct objects that
            // compare equal share one association.
            if(_bagsByObject.ContainsKey(key) == false)
                _bagsByObject.Add(key, bag);
            else
                DbC.Fail(this, string.Format("AssociateBagWith: already contains key '{0}'", key.ToString()));
       }

        public IBag GetBagByAssociation(int key) {
            IBag bag;

            // TryGetValue leaves bag null when the key is absent, and that null is returned.
            _bagsByInt.TryGetValue(key, out bag);
            return bag;
        }

        public IBag GetBagByAssociation(object key) {
            IBag bag;

            _bagsByObject.TryGetValue(key, out bag);
            return bag;
        }

        public void RemoveBagAssociation(int key) {
            if(_bagsByInt.ContainsKey(key))
                _bagsByInt.Remove(key);
        }

        public void RemoveBagAssociation(object key) {
            if(_bagsByObject.ContainsKey(key))
                _bagsByObject.Remove(key);
        }
    }
}
