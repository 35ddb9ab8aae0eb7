/*
 * Declares a property bag of string values stored and read by string key.
 */
using System;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces
{
    public interface IBag
    {
        void AddProperty(String key, String value);
        String GetProperty(String key);
    }
}
