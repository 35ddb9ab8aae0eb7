/*
 * Provides the display list for user levels. Each of the five enum members is paired with a
 * localized label, and GetList returns a new EnumItemsList built from them. Unlike the event
 * category list, the items carry no images, and every description text is "-".
 */
using System;
using CoDIA.Infrastructure.Localization;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Infrastructure.Service;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.DataObjects.RulesAndDependencies;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Extension.Frameworks.EDDDataObjects.Attributes;
using CoDIA.Extension.Frameworks.DataObjects.FundamentalDataObjectContainer;
using CoDIA.Extension.Frameworks.DataObjects.Communication;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.BasicDataTypes.Calc;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Implementation.Character.Extension.Fdt.Services.API.Enums;
using CoDIA.Infrastructure;
using CoDIA.Infrastructure.Helper;
using CoDIA.Services.Implementation.Character.Extension.Fdt.Devices.Application.Variants.Variables.ODA.MethodArgument;
using CoDIA.Services.Implementation.Character.Extension.Fdt.Devices.Device.Variables.ODA.crMethod;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    public class UserLevel_ENUM16 : IEDDEnumerationListProvider
    {
        /// <summary>
        /// All five values lie between 32791 and 33064. They fit in an unsigned 16-bit field but
        /// are above 32767, the largest signed 16-bit value; the underlying type is still UInt32.
        /// </summary>
        public enum UserLevel_ENUM16_List : UInt32
        {
            /// <summary>
            /// Declaration order is not numeric order: Operator 33014, Maintenance 32959, Service
            /// 33064, Production 32807, Development 32791.
            /// </summary>
            UserLevel_Operator                      = 33014,
            UserLevel_Maintenance                   = 32959,
            UserLevel_Service                       = 33064,
            UserLevel_Production                    = 32807,
            UserLevel_Development                   = 32791,
        }

        public EnumItemsList GetList()
        {
            // The items are passed as an explicit IEnumListItem array. The list keeps this order,
            // which follows the declarations, rather than ascending by value.
            EnumItemsList enumItemsList = new EnumItemsList(new IEnumListItem[]
                {
                    new EnumListItem(   UserLevel_ENUM16.UserLevel_ENUM16_List.UserLevel_Operator, new LocalizedString("DeviceModelResources", "Operator",  "e0d2d0ca-cb97-5d70-7569-5e906f6b82ab", "Operator", "-")),
                    new EnumListItem(   UserLevel_ENUM16.UserLevel_ENUM16_List.UserLevel_Maintenance, new LocalizedString("DeviceModelResources", "Maintenance",  "e0c7cfca-220a-baf1-c9cd-4d9f83607c86", "Maintenance", "-")),
                    new EnumListItem(   UserLevel_ENUM16.UserLevel_ENUM16_List.UserLevel_Service, new LocalizedString("DeviceModelResources", "Service",  "e2c3615c-c0a4-6178-645f-4b84856d93a2", "Service", "-")),
                    new EnumListItem(   UserLevel_ENUM16.UserLevel_ENUM16_List.UserLevel_Production, new LocalizedString("DeviceModelResources", "Production",  "eec2d6bc-420b-bef2-646e-55a08e5a6dab", "Production", "-")),
                    new EnumListItem(   UserLevel_ENUM16.UserLevel_ENUM16_List.UserLevel_Development, new LocalizedString("DeviceModelResources", "Development",  "e4d4c6b9-3019-bde0-dede-59968e6f7c7d", "Development", "-")),
                });

            // Any value other than these five, such as 0, has no item in the returned list.
            return enumItemsList;
        }
    }
}
