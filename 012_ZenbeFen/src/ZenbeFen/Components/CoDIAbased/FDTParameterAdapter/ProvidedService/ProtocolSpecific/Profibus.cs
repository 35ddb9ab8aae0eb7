namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// Profibus: the device is a slave at its bus address on the master-slave bus.
    /// </summary>
    public class Profibus : BusAddressProtocol
    {
        internal Profibus()
            : base("Profibus", "MasterSlaveBus", "busAddress")
        {
        }
    }
}
