/*
 * Defines XML-serializable parameter elements. Each one carries a node id and read/write access
 * flags as attributes in the x-schema:FDTDataTypesSchema.xml namespace, plus one unqualified
 * attribute named after its field that holds the value.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    public abstract class FdtElementBase 
	{
		/// <summary>
		/// The node id is written as an attribute in the schema namespace; when null it is left
		/// out.
		/// </summary>
		[XmlAttribute("nodeId", Namespace="x-schema:FDTDataTypesSchema.xml")]
		public string FdtNodeId;
	}

    public abstract class FdtRWBase : FdtElementBase
	{
		/// <summary>
		/// Starts as true and is only serialized through readAccessSerialize.
		/// </summary>
		[XmlIgnore]
		public bool readAccess = true;

		/// <summary>
		/// With DefaultValue "1", a true value is left out when written, and a missing attribute is
		/// not assigned on read, so the field keeps its initial value of true.
		/// </summary>
		[XmlAttribute("readAccess",Namespace="x-schema:FDTDataTypesSchema.xml"), DefaultValue("1")]
		public string readAccessSerialize
		{
			get
			{
				// Only "0" or "1" is ever written.
				return (readAccess == false)?"0":"1";
			}
			set
			{
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" after trimming
                // whitespace; any other text throws FormatException.
                readAccess = System.Xml.XmlConvert.ToBoolean(value);
			}
		}

        /// <summary>
        /// Starts as false; with DefaultValue "0", a false value is omitted when written and kept
        /// when the attribute is missing on read.
        /// </summary>
        [XmlIgnore]
        public bool writeAccess;

		[XmlAttribute("writeAccess",Namespace="x-schema:FDTDataTypesSchema.xml"), DefaultValue("0")]
		public string writeAccessSerialize
		{
			get
			{
                return (writeAccess == false) ? "0" : "1";
			}
			set
			{
                writeAccess = System.Xml.XmlConvert.ToBoolean(value);
			}
		}

	}

    public abstract class FdtIndexBase : FdtRWBase
	{
		/// <summary>
		/// Index attribute shared by the index-based elements such as FbObjectIndex.
		/// </summary>
		[XmlAttribute("index",Namespace="x-schema:FDTDataTypesSchema.xml")]
		public uint index;
	}

    public class T1 : FdtRWBase
	{
		/// <summary>
		/// An XmlAttribute with no name takes the field name, here "t1", with no namespace.
		/// </summary>
		[XmlAttribute]		
		public uint t1;
	}


    public class T2 : FdtRWBase
	{
		[XmlAttribute]		
		public uint t2;
	}

    public class T3 : FdtRWBase
	{
		[XmlAttribute]		
		public uint t3;
	}

    public class LocalTimeDiff : FdtRWBase
	{
		[XmlAttribute]		
		public uint localTimeDiff;
	}

    public class ApplicationClockSyncInterval : FdtRWBase
	{
		/// <summary>
		/// Byte fields are read with XmlConvert, so an attribute above 255 makes deserialization
		/// fail.
		/// </summary>
		[XmlAttribute]		
		public byte applicationClockSyncInterval;
	}

	public class TimeLastReceived : FdtRWBase
	{
		/// <summary>
		/// hexBinary writes each byte as two hex digits, so the initial one-byte zero array is
		/// written as "00".
		/// </summary>
		[XmlAttribute(DataType="hexBinary")]	
		public byte[] timeLastReceived = new byte[1];
	}

    public class PrimaryApplicationTimePublisher : FdtRWBase
	{
		[XmlAttribute]		
		public byte primaryApplicationTimePublisher;
	}

    public class TimePublisherAddress : FdtRWBase
	{
		[XmlAttribute]		
		public byte timePublisherAddress;
	}

    public class StartTimeOffset : FdtRWBase
	{
		[XmlAttribute]		
		public uint startTimeOffset;
	}

    /// <summary>
    /// Adds nothing to FdtIndexBase; only the class itself distinguishes this element.
    /// </summary>
    public class FbObjectIndex : FdtIndexBase
	{
	}

    public class SlotTime : FdtRWBase
	{
		[XmlAttribute]		
		public ushort slotTime;
	}

    public class PerDlpduPhlOverhead : FdtRWBase
	{
		[XmlAttribute]		
		public byte perDlpduPhlOverhead;
	}

    public class MaxResponseDelay : FdtRWBase
	{
		[XmlAttribute]		
		public byte maxResponseDelay;
	}

    public class FirstUnpolledNodeId : FdtRWBase
	{
		[XmlAttribute]		
		public byte firstUnpolledNodeId;
	}

    public class MinInterPduDelay : FdtRWBase
	{
		[XmlAttribute]		
		public byte minInterPduDelay;
	}

    public class NumConsecUnpolledNodeId : FdtRWBase
	{
		[XmlAttribute]		
		public byte numConsecUnpolledNodeId;
	}

    public class PreambleExtension : FdtRWBase
	{
		[XmlAttribute]		
		public byte preambleExtension;
	}

    public class PostTransGapExtension : FdtRWBase
	{
		[XmlAttribute]		
		public byte postTransGapExtension;
	}

    public class MaxInterChanSignalSkew : FdtRWBase
	{
		[XmlAttribute]		
		public byte maxInterChanSignalSkew;
	}

    public class TimeSyncClass : FdtRWBase
	{
		[XmlAttribute]		
		public byte timeSyncClass;
	}

    public class TimeResolution : FdtRWBase
	{
		[XmlAttribute]		
		public ushort timeResolution;
	}

    public class FasArTypesAndRolesSupported : FdtRWBase
	{
		[XmlAttribute]		
		public uint fasArTypesAndRolesSupported;
	}

    public class MaxDlsapAddressesSupported : FdtRWBase
	{
		[XmlAttribute]		
		public ushort maxDlsapAddressesSupported;
	}
}
