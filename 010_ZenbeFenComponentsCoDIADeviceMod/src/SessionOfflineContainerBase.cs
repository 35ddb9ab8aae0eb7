namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    /// Base of the offline session container(s) of the device
    /// </summary>
    public class SessionOfflineContainerBase : global::CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.CIPOfflineSessionBase
    {
    }
}
