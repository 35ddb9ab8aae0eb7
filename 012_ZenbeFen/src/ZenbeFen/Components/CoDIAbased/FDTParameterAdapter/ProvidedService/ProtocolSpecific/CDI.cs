namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// CDI: the device is reached at its address on the service interface.
    /// </summary>
    public class CDI : BusAddressProtocol
    {
        public CDI()
            : base("CDI", "CDIAddress", "address")
        {
        }
    }
}
