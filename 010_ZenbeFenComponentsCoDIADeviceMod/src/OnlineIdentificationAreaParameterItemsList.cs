/*
 * Lists the parameters of the online identification area in three groups of three, with two column
 * break entries between the groups. Every entry, break positions included, matches
 * OfflineIdentificationAreaParameterItemsList but is written out separately, so the two lists stay
 * alike only if both are edited together.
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
    class OnlineIdentificationAreaParameterItemsList : IEDDMenuItemsListProvider
    {
        /// <summary>
        /// Builds a new eleven-element array on each call.
        /// </summary>
        public MenuListItem[] GetList()
        {
            // As in the offline list, break 3 sits at zero-based index 3 and break 7 at index 7,
            // so each break's number matches its position. The differing indentation of some lines
            // has no effect.
            return new MenuListItem[]
            {
                 new ParameterMenuListItem("STD_ENPDeviceName_1"),
                 new ParameterMenuListItem("STD_ENPDeviceTag_1"),
                new ParameterMenuListItem("SPV_CurrentEventCategorySeparated_1"),
				new ColumnbreakMenuListItem(3),
                new ParameterMenuListItem("CO_OutValue_1"),
                new ParameterMenuListItem("CO_OutValue_2"),
                new ParameterMenuListItem("LE_PrimCstOut_Val_1"),
                new ColumnbreakMenuListItem(7),
				new ParameterMenuListItem("LE_ScndCstOut_Val_1"),
				new ParameterMenuListItem("SB_FilteredDistance_1"),
				new ParameterMenuListItem("SB_FilteredInterfaceDistance_1"),
            };
        }
    }
}
