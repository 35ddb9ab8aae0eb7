/*
 * Derives the slot number from a CIP path. The dependency reads the path's node identifier, parses
 * its extended identifier as a 32-bit integer and writes the result into its own data object. When
 * the node or its extended identifier is missing, or the text is not a whole number, the slot
 * number keeps whatever value it already had.
 */
using System;
using System.Linq;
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
using System.IO;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.Managed.Services;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    public class SlotNumber_Dep : AttributeDependency
    {
        public override void DoCalculate(CalcInfo calcInfo)
        {
            // this dependency reads the slot number from the Path parameter
            EDDI32DataObject slotNumber_I32 = this.DataObject as EDDI32DataObject;

            // Takes the first entry of the inherited _arguments list, so the dependency has to be
            // set up with the path object as its first argument.
            CIPPathDataObject path = _arguments[0] as CIPPathDataObject;
            calcInfo.CheckArgument(path);

            // get Path parameter
            var epathDataObject = path.Value;
            CIPNodeID nodeID = epathDataObject.CIPNodeID;

            // Returning here leaves the slot number unchanged rather than resetting it.
            if (nodeID == null || nodeID.ExtendedIdentifier == null)
                return;

            string extendedIdentifier = nodeID.ExtendedIdentifier.extendedIdentifier;

            Int32 val;
            // TryParse with its default number style accepts surrounding spaces and a sign: "3"
            // gives 3 and " -2 " gives -2. "A3", a null string, or "3000000000" (too large for
            // Int32) return false and leave the value as it was.
            if (Int32.TryParse(extendedIdentifier, out val))
                slotNumber_I32.Value = val;
        }
    }
}
