namespace LanriVia
{
    internal struct DevicePoint
    {
    }
}
