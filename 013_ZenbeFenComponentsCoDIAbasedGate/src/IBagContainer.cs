/*
 * Declares a store that links property bags to integer or object keys, with lookup and removal by
 * either kind of key.
 */
using System;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces
{
    public interface IBagContainer
    {
        void AssociateBagWith(IBag bag, int key);
        void AssociateBagWith(IBag bag, Object key);
        IBag GetBagByAssociation(int key);
        IBag GetBagByAssociation(Object key);
        void RemoveBagAssociation(int key);
        void RemoveBagAssociation(Object key);
    }
}
