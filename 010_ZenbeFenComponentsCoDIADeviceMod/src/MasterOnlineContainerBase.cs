using CoDIA.Extension.Frameworks.DataObjects.ChannelFramework;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.EDDDataObjects.Framework;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Communication;
using CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.Data;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    /// Container class, that holds all online container data object definitions
    /// </summary>
    public class MasterOnlineContainerBase : global::CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.CIPOnlineMasterBase
    {
    }
}
