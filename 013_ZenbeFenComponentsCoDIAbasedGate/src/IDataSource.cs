/*
 * Declares a source that reports one extended identifier string.
 */
using System;

namespace ZenbeFen.Components.CoDIAbased.GatewayInterfaces
{
    public interface IDataSource
    {
        String GetExtendedIdentifier();
    }
}
