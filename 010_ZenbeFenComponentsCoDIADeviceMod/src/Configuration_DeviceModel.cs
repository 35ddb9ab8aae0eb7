/*
 * Names the configuration type as an empty subclass of Configuration_DeviceModelBasis, so every
 * device constant and nested constant class is reached through the base. The base is declared
 * outside any namespace, so this namespaced class can name it without a using directive.
 */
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
    /// <summary>
    /// Adds no members; C# lets static and const members of a base be named through a derived type,
    /// so an expression such as Configuration_DeviceModel.DeviceId compiles.
    /// </summary>
    class Configuration_DeviceModel : Configuration_DeviceModelBasis
    {
    }
}
