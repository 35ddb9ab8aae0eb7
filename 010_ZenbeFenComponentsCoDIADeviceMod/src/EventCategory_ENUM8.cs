/*
 * Provides the display list for an event category value. Each enum member is paired with a
 * localized label and an image, and GetList hands back a new EnumItemsList built from those pairs.
 * The enum's numeric values identify a category, and the list adds the presentation. Labels come
 * from the "DeviceModelResources" set and images from the "ImageResources" set, both referenced by
 * name.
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
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.Managed.Services;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    /// Stateless: it holds no fields, so any instance returns the same items.
    /// </summary>
    public class EventCategory_ENUM8 : IEDDEnumerationListProvider
    {
        // Scripting-Developer: The enum values have the values from the ENUM of the EventCategory

        public enum EventCategory_ENUM8_List : UInt32
        {
            /// <summary>
            /// Zero means no event. Its item uses the "OK_UpperCase" key rather than a key named
            /// after None.
            /// </summary>
            EventCategory_EventNone                 = 0,
            EventCategory_EventFailure              = 1,
            EventCategory_EventCheck                = 2,
            /// <summary>
            /// Every nonzero value is a distinct single bit (1, 2, 4, 8, 16, 32). The largest value
            /// fits in one byte, although the underlying type is UInt32.
            /// </summary>
            EventCategory_EventOutOfSpecification   = 8,
            EventCategory_EventMaintenance          = 4,
            EventCategory_EventOffline              = 16,
            /// <summary>
            /// NotCategorized is shown with the "NoEffect" key and the "No effect (N)" text.
            /// </summary>
            EventCategory_EventNotCategorized       = 32,
        }

        /// <summary>
        /// Creates new item objects on each call; nothing is cached between calls.
        /// </summary>
        public EnumItemsList GetList()
        {
            // Items are passed as separate arguments, whereas UserLevel_ENUM16 passes an explicit
            // array. Each item carries an enum value, a LocalizedString built from a resource set,
            // a key, an identifier and two texts, and a LocalizedImage naming a file. The list
            // keeps this written order rather than sorting by value, so Out of specification (8)
            // comes before Maintenance (4).
            EnumItemsList enumItemsList = new EnumItemsList(

                new EnumListItem(   EventCategory_ENUM8.EventCategory_ENUM8_List.EventCategory_EventNone, new LocalizedString("DeviceModelResources", "OK_UpperCase",  "eda6b4d7-231c-bab9-e992-be19cf926989", "OK", "no description available"), new LocalizedImage("ImageResources", "ok.gif")),
                new EnumListItem(   EventCategory_ENUM8.EventCategory_ENUM8_List.EventCategory_EventFailure, new LocalizedString("DeviceModelResources", "Failure",  "04c9ced7-140d-b3c0-ecc1-c2a562846490", "Failure (F)", "no description available"), new LocalizedImage("ImageResources", "FMCS_failure.gif")),
                new EnumListItem(   EventCategory_ENUM8.EventCategory_ENUM8_List.EventCategory_EventCheck, new LocalizedString("DeviceModelResources", "FunctionCheck",  "f9b6afed-3c0f-bebd-e6bd-a00ec4eecb87", "Function check (C)", "no description available"), new LocalizedImage("ImageResources", "FMCS_check.gif")),
                new EnumListItem(   EventCategory_ENUM8.EventCategory_ENUM8_List.EventCategory_EventOutOfSpecification, new LocalizedString("DeviceModelResources", "EventOutOfSpecification",  "ce71bcbb-eff8-250d-4104-42743e703522", "Out of specification (S)", "no description available"), new LocalizedImage("ImageResources", "FMCS_outofspec.gif")),
                new EnumListItem(   EventCategory_ENUM8.EventCategory_ENUM8_List.EventCategory_EventMaintenance, new LocalizedString("DeviceModelResources", "MaintenanceRequired",  "71203d2c-a180-251d-3716-2b14dde9d2f3", "Maintenance required (M)", "no description available"), new LocalizedImage("ImageResources", "FMCS_maintenance.gif")),
                new EnumListItem(   EventCategory_ENUM8.EventCategory_ENUM8_List.EventCategory_EventOffline, new LocalizedString("DeviceModelResources", "Offline",  "f7c5ced7-1d12-b0c0-e0bd-c2a56b896190", "Offline", "no description available"), new LocalizedImage("ImageResources", "FMCS_Offline_gray.png")),
                new EnumListItem(   EventCategory_ENUM8.EventCategory_ENUM8_List.EventCategory_EventNotCategorized, new LocalizedString("DeviceModelResources", "NoEffect",  "552f43df-3d1e-b3ce-dcb3-bcf3d9d7d5cd", "No effect (N)", "no description available"), new LocalizedImage("ImageResources", "FMCS_noeffect.png"))
                );


            // The caller receives all seven categories. A value outside 0, 1, 2, 4, 8, 16 and 32,
            // such as 3, has no matching item in this list.
            return enumItemsList;
        }
    }
}
