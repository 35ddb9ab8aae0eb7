using System;
using System.Xml.Serialization;
using System.ComponentModel;

using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.ProfibusChannelParameterSchemaContainer
{
    /// <summary>
    /// Definition of a Profibus DP v1 address.
    /// </summary>
    public class DpV1Address : FdtElementBase
    {
        /// <summary>
        /// Application Process Identifier (Mandatory)
        /// </summary>
        [XmlAttribute]
        public byte api;
        /// <summary>
        /// Slot number 
        /// </summary>
        [XmlAttribute]
        public byte slotNumber;
        /// <summary>
        /// Index 
        /// </summary> 
        [XmlAttribute]
        public byte index;
    }

    /// <summary>
    /// Type of information to define logic data, invalid/valid bit and simulation bit.
    /// </summary>
    public class StatusInformation : FdtElementBase
    {
        /// <summary>
        /// Logic used for the value.
        /// </summary>
        [XmlAttribute]
        public logic logic;
        /// <summary>
        /// Invalid bit number for Profibus cyclic and acyclic communication.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0)]
        public uint invalidBit;
        /// <summary>
        /// Simulation bit number for Profibus cyclic communication.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0)]
        public uint simulationBit;
        /// <summary>
        /// Substitute value bit number for Profibus cyclic communication.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0)]
        public uint substituteValueBit;

        /// <summary>
        /// Default ctor
        /// </summary>
        public StatusInformation()
        {
        }
        /// <summary>
        /// Specialized ctor
        /// </summary>
        public StatusInformation(logic logic)
        {
            // Only the logic is set. The three bit numbers stay 0, which equals their declared
            // DefaultValue. The parameterless ctor leaves logic at the enum's zero value.
            this.logic = logic;
        }
    }
}
