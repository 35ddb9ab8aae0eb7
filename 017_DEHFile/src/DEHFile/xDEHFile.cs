/*
 * Reads, edits and writes a device parameter dataset stored as a binary header followed by a
 * package of XML entries, the main entry "/DEH_Data.xml" deserializing into a RootType whose Items
 * are VariableType entries. Loading from bytes splits off the header, checks its file type,
 * validates and deserializes the main XML, and keeps the other package entries as named
 * XmlDocument objects. ToByteArray reverses that path: it serializes and validates RootType, then
 * writes the header bytes followed by a rebuilt package. Static helpers build a new RootType from
 * a tree of Menu and Parameter elements. Parameters are found by identifier or by a derived CDI
 * address string, which drives value reads and writes, CDI read/write requests and reference lists
 * taken from all items or from the menu structure entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.Localization;

using CoDIA.BasicDataTypes;

using CoDIA.Extension.DataTypes;
using CoDIA.Extension.Interfaces.Frameworks.DataObjects.Communication;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CDI;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Services.Interfaces.Application;

using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.EDDDataTypes.Structure;
using CoDIA.Extension.EDDDataTypes.List;

using EH.DeviceModel.DataAccess.Data.FileStructure;
using EH.DeviceModel.DataAccess.Data.BinaryHeader;

using DEHFile.xDEH;
using DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1;
using MenuStructure = DEHFile.xDEH.Schemas.DEH_MenuStructure;

using DEHFile.Managers;
using Infrastructure = BribeVik.Infrastructure;
using IdentDataManager = BribeVik.Managers.IdentDataManager;

using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CDI;

namespace DEHFile
{
	/// <summary>
	/// Implementation of a xDEH file and its interface regarding the requirement
	/// specified in [PDD] 3.2.15.3 DEH file|Other data entities
	/// 	The scope of xDEH is independent from the DEH so xDEH supports
	/// 	the communication with devices using any fieldbus protocol.
	/// </summary>
	public class xDEHFile
	{
        /// <summary>
        /// Status of the last load or SetXMLData call; the Error property returns it only when the
        /// header carries no error of its own.
        /// </summary>
        private EH.DeviceModel.DataAccess.Data.FileStructure.FileError _Error;
        /// <summary>
        /// Header placed in front of the package; CheckBinaryHeader requires its FileType to be
        /// xDEH before loading or writing.
        /// </summary>
        private EH.DeviceModel.DataAccess.Data.BinaryHeader.BinaryHeader _BinaryHeader;
        /// <summary>
        /// Deserialized main dataset; stays null until loaded or passed in, and most lookups return
        /// null while it or its Items is null.
        /// </summary>
        private RootType _Data;
        /// <summary>
        /// Cache filled lazily by GetCDIIdentifier and never cleared, so an entry keeps the string
        /// built from the address as it was on first lookup.
        /// </summary>
        private Dictionary<VariableType, string> _Dictionary_VariableType2CDIIdentifier;
        /// <summary>
        /// Package entries other than the main XML, in the order they were read or added;
        /// ToByteArray writes them after the main XML in this order.
        /// </summary>
        private List<XmlDocument> _Documents;


        /// <summary>
        /// Create a new xDEH file with a byte array.
        /// </summary>
        /// <param name="content">
        /// Binary data of the file content
        /// </param>
        public xDEHFile(byte[] content)
        {
            // Receives the package bytes that follow the header.
            byte[] data;

            // CreateFromFile also writes _Error, but the next line replaces it with the file type
            // check; a parse error of the header itself still surfaces through the Error property.
            _BinaryHeader = BinaryHeader.CreateFromFile(content, out data, out _Error);
            _Error = CheckBinaryHeader(_BinaryHeader);

            // The collections are created even when loading fails, so AddXMLDocument and
            // GetXMLDocument still work on an empty list.
            _Dictionary_VariableType2CDIIdentifier = new Dictionary<VariableType, string>();
            _Documents = new List<XmlDocument>();
            _Data = null;

            if (_Error.NoError() == true)
            {
                // Only reached with a header of type xDEH; an extraction error replaces _Error and
                // skips parsing.
                string xml = Infrastructure.GetXMLFileFromPackage("/DEH_Data.xml", data, out _Error);

                if (_Error.NoError() == true)
                {
                    // Validates against the schemas of the detected UDLRevision and fills _Data;
                    // the call also stores its error in _Error.
                    SetXMLData(xml, out _Error);
                }
            }

            if (_Error.NoError() == true)
            {
                // The returned URIs include the main entry, which the loop skips because it is
                // already parsed into _Data.
                string[] uriArray = Infrastructure.GetAllURIFromPackage(data);

                if (uriArray != null)
                {
                    FileError xmlError;

                    foreach (string uri in uriArray)
                    {
                        // Reset for every entry so the skipped main entry cannot report the
                        // previous entry's error again.
                        xmlError = FileError.CreateNoError();

                        if (uri != "/DEH_Data.xml")
                        {
                            // The URI becomes the document name, which GetXMLDocument later
                            // compares by exact string equality.
                            _Documents.Add(new XmlDocument(uri, Infrastructure.GetXMLFileFromPackage(uri, data, out xmlError)));
                        }

                        // Entries after a failing one are still read and added; _Error ends up
                        // holding the error of the last failing entry.
                        if (xmlError.ExistError() == true)
                        {
                            _Error = xmlError;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Create a new empty xDEH file with a binary header and a root type.
        /// </summary>
        /// <param name="binaryHeader">
        /// Binary header with TSD and file type information
        /// </param>
        /// <param name="data">
        /// Root type with the data of the file
        /// </param>
        public xDEHFile(BinaryHeader binaryHeader, RootType data)
        {
            // The header is checked here, but data is not validated until ToByteArray serializes
            // it; no additional documents exist yet.
            _Error = CheckBinaryHeader(binaryHeader);
            _BinaryHeader = binaryHeader;
            _Data = data;

            _Dictionary_VariableType2CDIIdentifier = new Dictionary<VariableType, string>();
            _Documents = new List<XmlDocument>();
        }


        /// <summary>
        /// In build error object to display information about
        /// the current status of the schema file.
        /// </summary>
        public FileError Error
        {
            get
            {
                // Header errors take precedence, so a header parse error hides any later load or
                // parse error held in _Error.
                if (_BinaryHeader != null)
                {
                    if (_BinaryHeader.Error.ExistError() == true)
                    {
                        return _BinaryHeader.Error;
                    }
                }

                return _Error;
            }
        }


        /// <summary>
        /// Binary header interface
        /// </summary>
        public BinaryHeader BinaryHeader
        {
            get { return _BinaryHeader; }
            set { _BinaryHeader = value; }
        }


        /// <summary>
        /// Device info composed by manufacturer, type, revisions and version.
        /// </summary>
        public EH.DeviceModel.DataAccess.Data.FileStructure.FileHeader.Device DeviceInfo
        {
            get
            {
                EH.DeviceModel.DataAccess.Data.FileStructure.FileHeader.Device device = null;

                // Null when no header is set; otherwise the ids are written as decimal strings and
                // the last Device argument is an empty string.
                if (BinaryHeader != null)
                {
                    uint manufacturer = BinaryHeader.Manufacturer.ID;

                    device = new EH.DeviceModel.DataAccess.Data.FileStructure.FileHeader.Device(manufacturer.ToString(), BinaryHeader.DeviceId.ToString(), BinaryHeader.DeviceRevision.ToString(), "");
                }

                return device;
            }
        }


        /// <summary>
        /// Save the whole xDEH file to the file given as parameter
        /// </summary>
        /// <param name="file">
        /// File path and name
        /// </param>
        /// <returns>
        /// Error object with error information.
        /// </returns>
        public FileError SaveTo(string file)
        {
            FileError error = null;
            // ToByteArray always assigns a FileError object, so error is non-null here; on failure
            // nothing is written and that error is returned.
            byte[] data = ToByteArray(out error);

            if (error.NoError() == true)
            {
                try
                {
                    // FileMode.Create replaces an existing file; any exception from opening or
                    // writing is returned as a Failed error carrying the exception.
                    using (FileStream fs = new FileStream(file, FileMode.Create))
                    {
                        fs.Write(data, 0, data.Length);
                    }
                }
                catch (Exception ex)
                {
                    error = new FileError(FileError.Error.Failed, ex);
                }
            }

            return error;
        }


		/// <summary>
        /// Get the byte array from the xDEH file
        /// </summary>
		/// <param name="error">
        /// Out parameter to return more detailed error information
        /// </param>
        /// <returns>
        /// Byte array containg the xDEH file
        /// </returns>
        public byte[] ToByteArray(out FileError error)
        {
            error = FileError.CreateNoError();
            byte[] file = null;

            // Replaces the initial no-error value, so a null or non-xDEH header stops the whole
            // conversion and the result stays null.
            error = CheckBinaryHeader(_BinaryHeader);

            string xml = null;
            if (error.NoError() == true)
            {
                // Serializes the current _Data; a data set built in memory has not been checked
                // against a schema before this point.
                xml = GetXMLData(out error);
            }

            if (error.NoError() == true)
            {
                // Uses the same two schemas as loading revision 1, so a data set that would not
                // load again is not written.
                string schema = Infrastructure.GetSchema("DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.xsd");
                string schema_cdi = Infrastructure.GetSchema("DEHFile.xDEH.Schemas.DEH_Address_CDI.xsd");

                Infrastructure.Validate(xml, new string[] {schema, schema_cdi}, out error);
            }

            if (error.NoError() == true)
            {
                // Output layout is header bytes first, then package bytes; the byte array
                // constructor expects this order when splitting them.
                List<byte> stream = new List<byte>();
                stream.AddRange(_BinaryHeader.ToByteArray());

                // A new package is started from null with the main XML first; the extra documents
                // follow in list order, duplicates included.
                byte[] package = Infrastructure.AddXMLFileToPackage(null, "/DEH_Data.xml", xml);

                foreach (XmlDocument document in _Documents)
                {
                    package = Infrastructure.AddXMLFileToPackage(package, document.Name, document.Xml);
                }

                stream.AddRange(package);

                file = stream.ToArray();
            }

            // Null whenever header check, serialization or validation failed; error then says
            // which.
            return file;
        }

		
		/// <summary>
        /// Get the XML data of the DEH file
        /// </summary>
        /// <param name="error">
        /// Out parameter to return more detailed error information
        /// </param>
        /// <returns>
        /// XML string
        /// </returns>
        public string GetXMLData(out FileError error)
        {
            // Serialization only; unlike ToByteArray this does not validate the result against any
            // schema.
            return Infrastructure.Serialize(_Data, typeof(RootType), out error);
        }


		/// <summary>
        /// Set the XML data of the DEH file and checks the schema.
        /// </summary>
        /// <param name="xml">
        /// XML string
        /// </param>
        /// <param name="error">
        /// Out parameter to return more detailed error information
        /// </param>
        public void SetXMLData(string xml, out FileError error)
        {
            // The revision is read from the raw text before any parsing; a missing or unparseable
            // attribute gives ulong.MaxValue, which takes the default branch below.
            ulong version = GetUDLRevision(xml);
            SetXMLData(xml, out error, version);

            // Keeps _Error in step with the returned error, which the private overload has already
            // assigned as well.
            _Error = error;
        }


        /// <summary>
        /// Set the XML data of the DEH file and checks the schema.
        /// </summary>
        /// <param name="xml">
        /// XML string
        /// </param>
        /// <param name="error">
        /// Out parameter to return more detailed error information
        /// </param>
        private void SetXMLData(string xml, out FileError error, ulong version)
        {
            // Only revision 1 has schemas; every other value is handled by the default branch.
            switch (version)
            {
                case 1:
                    {
                        string schema = Infrastructure.GetSchema("DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.xsd");
                        string schema_cdi = Infrastructure.GetSchema("DEHFile.xDEH.Schemas.DEH_Address_CDI.xsd");

                        // Deserialization only runs after both schemas accept the text, so an
                        // invalid document leaves _Data as it was.
                        Infrastructure.Validate(xml, new string[] { schema, schema_cdi }, out error);

                        if (error.NoError() == true)
                        {
                            // The as cast yields null if the deserializer returns anything other
                            // than a RootType.
                            _Data = Infrastructure.Deserialize(xml, typeof(RootType), out error) as RootType;
                        }
                    }
                    break;
                default:
                        // For an unknown revision, for example UDLRevision="2" or a missing
                        // attribute, the text is still validated and loaded as revision 1, so
                        // _Data may be filled, yet the error is then set to NotSupported
                        // regardless; the byte array constructor therefore skips reading the other
                        // package entries.
                        SetXMLData(xml, out error, 1);
                        error = new FileError(FileError.Error.NotSupported);
                    break;
            }

            _Error = error;
        }


        /// <summary>
        /// Builds a data set with UDLRevision 1 and a header holding the UTC time as "yyyy-MM-dd" +
        /// "T" + "HH:mm:ss" with no zone suffix, the device type name, vendor and version, and the
        /// tag; Items stays null until AddData appends parameters.
        /// </summary>
        public static RootType CreateNewDataset(IdentDataManager identDataManager, DeviceTypeDataManager deviceTypeDataManager, string tag)
        {
            // Create new root type:
            RootType result = new RootType();
            result.UDLRevision = 1;

            // Create new header type:
            result.Header = new HeaderType();
            result.Header.DateTime = DateTime.UtcNow.ToString("yyyy-MM-dd") + "T" + DateTime.UtcNow.ToString("HH:mm:ss");
            result.Header.DeviceTypeInformation = new DeviceTypeInformationType();
            result.Header.DeviceTypeInformation.DeviceName = deviceTypeDataManager.DeviceTypeName;
            result.Header.DeviceTypeInformation.Vendor = deviceTypeDataManager.DeviceTypeVendor;
            result.Header.DeviceTypeInformation.Version = deviceTypeDataManager.DeviceTypeVersion;
            result.Header.SystemTag = tag;

            return result;
        }

        /// <summary>
        /// Creates the data values from the given element and adds it to the given root type
        /// </summary>
        public static void AddData(RootType input, Element element, IResourceManager resourceManager, string inch8, string inch16)
        {
            // Precondition: input and element must be non-null; element kinds other than Menu and
            // Parameter fall through both branches and add nothing.
            DbC.RequireParameterNotNull(input, element);

            if (element is Menu)
            {
                AddData(input, element as Menu, resourceManager, inch8, inch16);
            }
            else if (element is Parameter)
            {
                AddData(input, element as Parameter, resourceManager, inch8, inch16);
            }
        }


		/// <summary>
		/// Visits children depth-first in array order, so the order of Items follows the menu
		/// traversal; a menu without children adds nothing.
		/// </summary>
		private static void AddData(RootType input, Menu element, IResourceManager resourceManager, string inch8, string inch16)
        {
            // Add the children of the menu:
            if (element.Children != null)
            {
                for (int i = 0; i < element.Children.Length; i++)
                {
                    AddData(input, element.Children[i], resourceManager, inch8, inch16);
                }
            }
        }


        /// <summary>
        /// Each append copies the existing array into one that is one longer; a parameter reached
        /// twice is added twice, and GetParameter later returns the first copy.
        /// </summary>
        private static void AddData(RootType input, Parameter element, IResourceManager resourceManager, string inch8, string inch16)
        {
            if (input.Items == null)
            {
                input.Items = new VariableType[1];
                input.Items[0] = CreateParameterItem(element, resourceManager, inch8, inch16);
            }
            else
            {
                VariableType[] items = new VariableType[input.Items.Length + 1];
                input.Items.CopyTo(items, 0);
                items[input.Items.Length] = CreateParameterItem(element, resourceManager, inch8, inch16);
                input.Items = items;
            }
        }


		/// <summary>
		/// Turns one Parameter into a VariableType holding its CDI address, unit, display value,
		/// reference, value type, persisted value and change counter.
		/// </summary>
		private static VariableType CreateParameterItem(Parameter element, IResourceManager resourceManager, string inch8, string inch16)
        {
            VariableType result = new VariableType();

            #region address
            // Without a communication identifier the item gets no address, so CDI transactions for
            // it later come back null.
            if (element.CommunicationIdentifier != null && element.CommunicationIdentifier != string.Empty)
            {
                result.Address = new ProtocolType();
                byte[] dummy = new byte[2];
                // The two-byte instance only serves to call FromXmlString, which returns the
                // parsed configuration; the cast yields null if another type is returned.
                CommunicationConfigurationCDIRead comm = new CommunicationConfigurationCDIRead(dummy, 0, null);
                comm = comm.FromXmlString(element.CommunicationIdentifier) as CommunicationConfigurationCDIRead;

                result.Address.CDI = new CommandType();
                
                // A short address stores just the two PID bytes from the parsed command.
                if (comm.Command.IsShort == true)
                {
                    ShortType item = new ShortType();
                    result.Address.CDI.Item = item;
                    item.PID_L = comm.Command.ShortAddress.PidLow;
                    item.PID_H = comm.Command.ShortAddress.PidHigh;
                }
                else
                {
                    LongType item = new LongType();
                    result.Address.CDI.Item = item;
                    // BitConverter.GetBytes follows machine byte order; on a little-endian machine
                    // BlockID 0x1234 gives PID0 = 0x34 and PID1 = 0x12, and the transaction
                    // builders below recombine PID0 + PID1 * 0x100 into 0x1234 again.
                    item.PID0 = BitConverter.GetBytes(comm.Command.LongAddress.BlockID)[0];
                    item.PID1 = BitConverter.GetBytes(comm.Command.LongAddress.BlockID)[1];
                    item.PID2 = comm.Command.LongAddress.Instance;
                    item.PID3 = BitConverter.GetBytes(comm.Command.LongAddress.RelParamID)[0];
                    item.PID4 = BitConverter.GetBytes(comm.Command.LongAddress.RelParamID)[1];
                    item.PID5 = comm.Command.LongAddress.ArrayID;
                }

                // The mask is copied as parsed and may be null; GetCDIIdentifier includes it in
                // the derived identifier.
                result.Address.CDI.Mask = comm.Mask;
            }
            else
            {
                result.Address = null;
            }
            #endregion
            
            #region Item
            EDDListType enumeration = null;
            // A bit enumeration list takes precedence over a plain enumeration list when both are
            // present.
            if (element.BitEnumList != null)
            {
                enumeration = element.BitEnumList;
            }
            else if (element.EnumList != null)
            {
                enumeration = element.EnumList;
            }

            CoDIAValue value = element.Value;

            // With a resource manager the unit is localized; otherwise the default text is used,
            // passed through string.Format only when StringArgs is non-null.
            result.Unit = (resourceManager != null) ? resourceManager.GetString(element.Unit) : (element.Unit.StringArgs == null) ? element.Unit.DefaultText : string.Format(element.Unit.DefaultText, element.Unit.StringArgs);
            // The unit text from the previous line is passed in, so the display value is built
            // with the same unit string stored in Unit.
            result.DisplayValue = ValueHelper.GetDisplayValue(element.DisplayFormat, value, resourceManager, enumeration, result.Unit, inch8, inch16);
            #endregion
            #region others

            // The reference becomes Identifier, the key GetParameter compares first.
            result.Identifier = element.Reference;
            result.ItemElementName = Infrastructure.GetValueType_xDEH(element.ValueType);
            result.Item = Infrastructure.GetPersistency(value);

            // Changed is written only for a positive counter, with the last change converted to
            // UTC and formatted like the header time.
            if (element.ChangedCounter > 0)
            {
                result.Changed = new ChangedType();
                result.Changed.Value = element.ChangedCounter;
                result.Changed.LastChange = element.LastChange.ToUniversalTime().ToString("yyyy-MM-dd") + "T" + element.LastChange.ToUniversalTime().ToString("HH:mm:ss");
            }

            #endregion

            return result;
        }


        /// <summary>
        /// Returns NotAvailable for a null header, Invalid with the actual type named for a
        /// non-xDEH header, and no error otherwise; both constructors and ToByteArray rely on it.
        /// </summary>
        private FileError CheckBinaryHeader(BinaryHeader binaryHeader)
        {
            FileError error = FileError.CreateNoError();

            if (binaryHeader == null)
            {
                error = new FileError(FileError.Error.NotAvailable);
            }
            else if (binaryHeader.FileType != FileType.xDEH)
            {
                error = new FileError(FileError.Error.Invalid, new Exception("xDEH cannot load a file of type " + binaryHeader.FileType.ToString()));
            }

            return error;
        }


        /// <summary>
        /// Returns the persisted value of the item found by identifier or CDI identifier, or null
        /// when no data is loaded or no item matches, the latter being logged.
        /// </summary>
        public CoDIAValue GetParameterValue(string parameterReference)
        {
            CoDIAValue result = null;

            if (_Data != null && _Data.Items != null)
            {
                VariableType variable = GetParameter(parameterReference);

                if (variable != null)
                {
                    result = Infrastructure.GetPersistency(variable);
                }
                else
                {
                    Log.Error(this, "Cannot find persistency for parameter " + parameterReference);
                }
            }

            return result;
        }


        /// <summary>
        /// Builds "base64(pid):base64(mask)" for an item's CDI address; for example short bytes
        /// 0x01, 0x02 with no mask give "AQI=:". Items without an address return null and are not
        /// cached.
        /// </summary>
        private string GetCDIIdentifier(VariableType variable)
        {
            string result = null;

            // A cached string is returned without looking at the current address.
            if (_Dictionary_VariableType2CDIIdentifier.ContainsKey(variable) == true)
            {
                result = _Dictionary_VariableType2CDIIdentifier[variable];
            }
            else if (variable != null && variable.Address != null && variable.Address.CDI != null && variable.Address.CDI.Item != null)
            {
                byte[] pid = null;

                byte[] mask = variable.Address.CDI.Mask;

                if (variable.Address.CDI.Item is ShortType) // short address
                {
                    ShortType item = variable.Address.CDI.Item as ShortType;

                    pid = new byte[]
                    { 
                        item.PID_L,
                        item.PID_H
                    };
                }
                else if (variable.Address.CDI.Item is LongType) // long address
                {
                    LongType item = variable.Address.CDI.Item as LongType;

                    // Long addresses yield six bytes, which encode to eight Base64 characters
                    // without padding.
                    pid = new byte[]
                    { 
                        item.PID0,
                        item.PID1,
                        item.PID2,
                        item.PID3,
                        item.PID4,
                        item.PID5
                    };
                }
                else
                {
                    DbC.Fail(this, "Unknown item: " + variable.Address.CDI.Item);
                }

                // A null mask leaves the text after the colon empty, so the colon is always
                // present.
                result = string.Format("{0}:{1}", Convert.ToBase64String(pid), (mask == null) ? string.Empty : Convert.ToBase64String(mask));
                // Add only runs after ContainsKey returned false, so it never meets an existing
                // key.
                _Dictionary_VariableType2CDIIdentifier.Add(variable, result);
            }

            return result;
        }


        /// <summary>
        /// Finds the first UDLRevision="digits" anywhere in the text, allowing whitespace around
        /// the equals sign; single quotes do not match. No match, or digits too large for ulong
        /// (which makes Parse throw), give ulong.MaxValue, and both cases log the whole XML.
        /// </summary>
        private static ulong GetUDLRevision(string xml)
        {
            ulong version = ulong.MaxValue;

            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("UDLRevision\\s*=\\s*\"(\\d+)\"");
            System.Text.RegularExpressions.Match match = regex.Match(xml);

            if (match.Success == true)
            {
                try
                {
                    version = ulong.Parse(match.Groups[1].Value);
                }
                catch (Exception ex)
                {
                    Log.Error("DEHFile.xDEHFile.GetUDLRevision", "Cannot get the UDLRevision:\n" + xml, ex);
                }
            }
            else
            {
                Log.Error("DEHFile.xDEHFile.GetUDLRevision", "Cannot find the UDLRevision:\n" + xml);
            }

            return version;
        }


        /// <summary>
        /// Add an XML document to the xDEH file container.
        /// </summary>
        /// <param name="name">
        /// The name indentify the xml file and is a URI.
        /// </param>
        /// <param name="xml">
        /// The xml document (text).
        /// </param>
        /// <returns>
        /// Returns an error object with more information.
        /// </returns>
        public FileError AddXMLDocument(string name, string xml)
        {
            // Always returns no error and does not check existing names; with a repeated name both
            // documents are saved, but GetXMLDocument only finds the first.
            FileError error = FileError.CreateNoError();

            XmlDocument doc = new XmlDocument(name, xml);
            _Documents.Add(doc);

            return error;
        }


        /// <summary>
        /// Get the XML document from this xDEH file.
        /// </summary>
        /// <param name="name">
        /// The name indentify the xml file and is a URI.
        /// </param>
        /// <returns>
        /// Returns the xml document (text) or null if it is not found.
        /// </returns>
        public string GetXMLDocument(string name)
        {
            string xml_document = null;

            // Returns the first document whose name matches exactly, case included; null if none
            // does.
            foreach (XmlDocument doc in _Documents)
            {
                if (doc.Name == name)
                {
                    xml_document = doc.Xml;
                    break;
                }
            }

            return xml_document;
        }


        /// <summary>
        /// A null value asks for a read request, any other value for a write request; the result is
        /// null when no data is loaded, the parameter is unknown or it has no CDI address.
        /// </summary>
        public CDITransactionRequest GetParameterCDITransaction(string parameterReference, CoDIAValue value)
        {
            CDITransactionRequest result = null;

            if (_Data != null && _Data.Items != null)
            {
                VariableType variable = GetParameter(parameterReference);

                if (variable != null)
                {
                    if (value != null)
                    {
                        result = CalculateCDIWriteTransaction(variable, value);
                    }
                    else
                    {
                        result = CalculateCDIReadTransaction(variable);
                    }
                }
                else
                {
                    Log.Error(this, "GetParameterCDITransaction: Cannot find parameter " + parameterReference);
                }
            }

            return result;
        }


        private CDITransactionRequest CalculateCDIWriteTransaction(VariableType variable, CoDIAValue value)
        {
            CDITransactionRequest result = null;

            if (variable != null && variable.Address != null && variable.Address.CDI != null)
            {
                // At most one of the two casts succeeds; when neither does, the request cannot be
                // built and is logged below.
                ShortType shortAddress = variable.Address.CDI.Item as ShortType;
                LongType longAddress = variable.Address.CDI.Item as LongType;


                // check if there is a mask
                byte[] mask = variable.Address.CDI.Mask;

                // A mask only produces a critical log entry; the request built below carries no
                // mask.
                if (mask != null)
                {
                    Log.Critical(this, "Mask is not yet supported for parameter " + variable.Identifier);
                }


                // The filter chain is chosen from the value's type for CDI; when none is found the
                // method returns null without logging.
                FilterChain filter = Infrastructure.GetFilter(CommunicationType.CDI, value);

                if (filter != null)
                {
                    // Reverse converts the value into bytes; the result is cast to ByteArrayValue
                    // to obtain the raw payload.
                    ByteArrayValue converted = filter.Reverse(value) as ByteArrayValue;
                    byte[] data = converted.Value;

                    if (longAddress != null)
                    {
                        // Long addresses use TableAccessWriteLongAddress with 16-bit ids rebuilt
                        // from byte pairs, for example PID0 = 0x34 and PID1 = 0x12 giving 0x1234,
                        // plus the instance PID2 and the array id PID5.
                        result = new CDITransactionRequest(new CDICommand(CDICommand.CommandType.TableAccessWriteLongAddress, new CDILongAddress(Convert.ToUInt16(longAddress.PID0 + longAddress.PID1 * 0x100), longAddress.PID2, Convert.ToUInt16(longAddress.PID3 + longAddress.PID4 * 0x100), longAddress.PID5)), data);
                    }
                    else if (shortAddress != null)
                    {
                        // Short addresses use TableAccessWriteDDArray with the low and high PID
                        // bytes.
                        result = new CDITransactionRequest(new CDICommand(CDICommand.CommandType.TableAccessWriteDDArray, new CDIShortAddress(shortAddress.PID_L, shortAddress.PID_H)), data);
                    }
                    else
                    {
                        Log.Error(this, "Cannot calculate the CDI transaction for parameter " + variable.Identifier);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Mirrors the write request with the read command types and no payload; the mask is not
        /// considered here.
        /// </summary>
        private CDITransactionRequest CalculateCDIReadTransaction(VariableType variable)
        {
            CDITransactionRequest result = null;

            if (variable != null && variable.Address != null && variable.Address.CDI != null)
            {
                ShortType shortAddress = variable.Address.CDI.Item as ShortType;
                LongType longAddress = variable.Address.CDI.Item as LongType;

                if (longAddress != null)
                {
                    result = new CDITransactionRequest(new CDICommand(CDICommand.CommandType.TableAccessReadLongAddress, new CDILongAddress(Convert.ToUInt16(longAddress.PID0 + longAddress.PID1 * 0x100), longAddress.PID2, Convert.ToUInt16(longAddress.PID3 + longAddress.PID4 * 0x100), longAddress.PID5)));
                }
                else if (shortAddress != null)
                {
                    result = new CDITransactionRequest(new CDICommand(CDICommand.CommandType.TableAccessReadDDArray, new CDIShortAddress(shortAddress.PID_L, shortAddress.PID_H)));
                }
                else
                {
                    Log.Error(this, "Cannot calculate the CDI transaction for parameter " + variable.Identifier);
                }
            }

            return result;
        }


        /// <summary>
        /// Chooses between all Items and the upload or download menu, each with or without the
        /// changed filter; an unknown list type fails the contract and returns null.
        /// </summary>
        public string[] GetParameterReferences(eReferenceList listType)
        {
            string[] result = null;

            switch (listType)
            {
                case eReferenceList.AllParameters: result = GetParameterReferences(false); break;
                case eReferenceList.ChangedParameters: result = GetParameterReferences(true); break;
                case eReferenceList.UploadMenu_AllParameters: result = GetUploadMenu(false); break;
                case eReferenceList.UploadMenu_ChangedParameters: result = GetUploadMenu(true); break;
                case eReferenceList.DownloadMenu_AllParameters: result = GetDownloadMenu(false); break;
                case eReferenceList.DownloadMenu_ChangedParameters: result = GetDownloadMenu(true); break;
                default:
                    DbC.Fail(this, "Unknown eReferenceList: " + listType);
                    break;
            }

            return result;
        }


        /// <summary>
        /// Null when no data is loaded, but an empty array when data exists and nothing matches;
        /// changed means Changed is present with a counter other than zero.
        /// </summary>
        private string[] GetParameterReferences(bool onlyChangedParameters)
        {
            List<string> list = null;

            if (_Data != null && _Data.Items != null)
            {
                list = new List<string>();

                for (int i = 0; i < _Data.Items.Length; i++)
                {
                    VariableType variable = _Data.Items[i];

                    if (variable != null)
                    {
                        bool addToList = false;
                        if (onlyChangedParameters == true)
                        {
                            if (variable.Changed != null)
                            {
                                addToList = (variable.Changed.Value != 0);
                            }
                        }
                        else
                        {
                            addToList = true;
                        }


                        if (addToList == true)
                        {
                            // Identifiers are added as stored, so null or repeated identifiers
                            // appear in the result.
                            list.Add(variable.Identifier);
                        }
                    }
                }
            }

            if (list == null)
            {
                return null;
            }

            return list.ToArray();
        }


        private string[] GetUploadMenu(bool onlyChangedParameters)
        {
            string[] result = null;
            // The menu entry is deserialized again on every call; a missing entry or missing
            // ReadFromDevice section gives null.
            MenuStructure.MenuStructureType menu = GetMenustructure();

            if (menu != null && menu.ReadFromDevice != null)
            {
                result = GetParameterReferences(menu.ReadFromDevice, onlyChangedParameters);
            }
            else
            {
                Log.Error(this, "GetUploadMenu: no ReadFromDevice menu available");
            }

            return result;
        }


        /// <summary>
        /// Flattens nested menus depth-first in document order; string items are parameter
        /// references. In changed mode a reference with no matching item is left out, while in all
        /// mode every reference is returned even without a matching item. Null for a menu without
        /// items.
        /// </summary>
        private string[] GetParameterReferences(MenuStructure.MenuType menuType, bool onlyChangedParameters)
        {
            List<string> list = null;

            if (menuType != null && menuType.Items != null && menuType.Items.Items != null)
            {
                list = new List<string>();
                
                foreach (object item in menuType.Items.Items)
                {
                    if (item is MenuStructure.MenuType)
                    {
                        string[] references = GetParameterReferences(item as MenuStructure.MenuType, onlyChangedParameters);

                        // Nested menus that return null or nothing are skipped.
                        if (references != null && references.Length > 0)
                        {
                            list.AddRange(references);
                        }
                    }
                    else if (item is string)
                    {
                        bool isChanged = false;

                        if (onlyChangedParameters == true)
                        {
                            VariableType variable = GetParameter(item as string);

                            if (variable != null && variable.Changed != null)
                            {
                                isChanged = (variable.Changed.Value != 0);
                            }
                        }
                        else
                        {
                            isChanged = true;
                        }

                        if (isChanged == true)
                        {
                            list.Add(item as string);
                        }
                    }
                    else
                    {
                        Log.Error(this, "GetParameterReferences: unknown menu item " + item);
                    }
                }
            }

            if (list == null)
            {
                return null;
            }

            return list.ToArray();
        }


        private string[] GetDownloadMenu(bool onlyChangedParameters)
        {
            string[] result = null;
            // Same lookup as GetUploadMenu, using the WriteToDevice section instead.
            MenuStructure.MenuStructureType menu = GetMenustructure();

            if (menu != null && menu.WriteToDevice != null)
            {
                result = GetParameterReferences(menu.WriteToDevice, onlyChangedParameters);
            }
            else
            {
                Log.Error(this, "GetDownloadMenu: no WriteToDevice menu available");
            }

            return result;
        }


        private MenuStructure.MenuStructureType GetMenustructure()
        {
            MenuStructure.MenuStructureType result = null;
            // The menu structure comes from the package entry "/DEH_MenuStructure.xml", so it
            // exists only if the file was loaded with it or AddXMLDocument added it.
            string xml = GetXMLDocument("/DEH_MenuStructure.xml");

            if (xml != null)
            {
                FileError error;
                result = Infrastructure.Deserialize(xml, typeof(MenuStructure.MenuStructureType), out error) as MenuStructure.MenuStructureType;

                // A deserialization error is only logged; the caller receives whatever the cast
                // produced, possibly null.
                if (error.ExistError() == true)
                {
                    Log.Error(this, "GetMenustructure: " + error);
                }
            }
            else
            {
                Log.Error(this, "GetMenustructure: missing file: " + Constants.Schema_MenuStructure);
            }

            return result;
        }


        /// <summary>
        /// Succeeds only when the item exists, value is non-null and its runtime type equals that
        /// of the stored value; then the change counter is raised, the change time set, and display
        /// value and persisted value replaced.
        /// </summary>
        internal bool SetParameterValue(string parameterReference, CoDIAValue value)
        {
            bool result = false;

            VariableType variable = GetParameter(parameterReference);

            if (variable != null && value != null)
            {
                CoDIAValue current = Infrastructure.GetPersistency(variable);

                if (current.GetType() == value.GetType())
                {
                    // An item never changed before gets a fresh ChangedType, whose counter is then
                    // incremented like any other.
                    if (variable.Changed == null)
                    {
                        variable.Changed = new ChangedType();
                    }

                    variable.Changed.Value += 1;
                    // Both parts come from the current UTC time, in the same format as the other
                    // change times.
                    variable.Changed.LastChange = DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd") + "T" + DateTime.UtcNow.ToString("HH:mm:ss");
                    // The display value is rebuilt without display format, resource manager or
                    // enumeration list, using fixed inch format names and the stored unit text.
                    variable.DisplayValue = ValueHelper.GetDisplayValue("", value, null, null, variable.Unit, "ft-in-8", "ft-in-16");
                    variable.Item = Infrastructure.GetPersistency(value);

                    result = true;
                }
                else
                {
                    Log.Error(this, string.Format("SetParameterValue failed because the expected type of parameter {0} is {1}, actual type is {2}", parameterReference, current.GetType(), value.GetType()));
                }
            }

            return result;
        }


        /// <summary>
        /// The stored value only selects the filter chain by its type; Forward converts the
        /// response bytes into a value of that kind, and the stored value is left unchanged.
        /// </summary>
        internal CoDIAValue GetParameterValue(string parameterReference, CDITransactionResponse transactionResponse)
        {
            CoDIAValue result = null;

            CoDIAValue value = GetParameterValue(parameterReference);

            if (value != null)
            {
                FilterChain filter = Infrastructure.GetFilter(CommunicationType.CDI, value);

                if (filter != null)
                {
                    result = filter.Forward(new ByteArrayValue(transactionResponse.CommunicationData));
                }
                else
                {
                    Log.Error(this, "Cannot get filters for parameter " + parameterReference);
                }
            }
            else
            {
                Log.Error(this, "Cannot find parameter " + parameterReference);
            }

            return result;
        }


        /// <summary>
        /// Linear search that stops at the first item whose Identifier matches, or else whose
        /// derived CDI identifier matches, so callers may pass either form; CDI identifiers of
        /// items checked before the match are cached along the way.
        /// </summary>
        private VariableType GetParameter(string parameterReference)
        {
            VariableType result = null;

            if (_Data != null && _Data.Items != null)
            {
                foreach (VariableType variable in _Data.Items)
                {
                    if (variable.Identifier == parameterReference)
                    {
                        result = variable;
                        break;
                    }
                    else if (GetCDIIdentifier(variable) == parameterReference)
                    {
                        result = variable;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
