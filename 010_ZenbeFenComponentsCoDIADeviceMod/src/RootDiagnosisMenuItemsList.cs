/*
 * Points the diagnosis root at the page with id "RootOnlineConfigPageWithDeviceImage".
 * RootMeasuredValuesMenuItemsList and RootOnlineMenuItemsList return the same single id, so all
 * three roots name one page, yet each keeps its own literal; retargeting one root means editing
 * only that provider.
 */
using CoDIA.Extension.Frameworks.DataObjects.RulesAndDependencies;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
using CoDIA.Extension.Frameworks.DataObjects.FundamentalDataObjectContainer;
using CoDIA.Extension.Frameworks.DataObjects.Communication;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.BasicDataTypes.Calc;
using CoDIA.Infrastructure.Helper;
using CoDIA.Infrastructure;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Infrastructure.Service;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.EDDDataObjects;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific;
using CoDIA.Extension.Frameworks.DataObjects.Protocols.IO_Link;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.Managed;
using CoDIA.Extension.Interfaces.Frameworks.DataObjects;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.Characteristics;
using CoDIA.Infrastructure.Localization;
using CoDIA.Extension.EDDDataTypes.General;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.Managed.Services;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    /// The diagnosis root has no menu of its own and reuses the online configuration page with the
    /// device image.
    /// </summary>
    class RootDiagnosisMenuItemsList : IEDDMenuItemsListProvider
    {
        /// <summary>
        /// Makes a new one-element array per call and keeps no state between calls.
        /// </summary>
        public MenuListItem[] GetList()
        {
            // The id is a plain string that the compiler cannot verify.
            return new MenuListItem[]
            {
                new MenuMenuListItem("RootOnlineConfigPageWithDeviceImage"),
            };
        }
    }
}
