/*
 * Stores string values by string key; adding a key that already exists overwrites its value, and
 * reading a missing key returns null instead of throwing.
 */
using System.Collections.Generic;

using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;

namespace ZenbeFen.Components.CoDIAbased.CommunicationManagement {
    internal class Bag : IBag {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public void AddProperty(string key, string value) {
            string containedValue;

            // An existing key is replaced through the indexer, because Dictionary.Add would throw
            // on a duplicate.
            if(_properties.TryGetValue(key, out containedValue)) {
                _properties[key] = value;

                return;
            }

            _properties.Add(key, value);
        }

        public string GetProperty(string key) {
            string value;

            if(_properties.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
