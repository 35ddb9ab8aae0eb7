using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using EH.DeviceModel.DataAccess.Data;
using EH.DeviceModel.DataAccess.Data.FileStructure;
using EH.DeviceModel.DataAccess.Data.FileStructure.Data;
using FileHeader = EH.DeviceModel.DataAccess.Data.FileStructure.FileHeader;
using BinaryHeader = EH.DeviceModel.DataAccess.Data.BinaryHeader;

using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CDI;
using CoDIA.Infrastructure.Localization;
using CoDIA.Infrastructure.Logging;

using DEHFile.Managers;
using DEHFile.xDEH.Schemas;
using Infrastructure = BribeVik.Infrastructure;
using IdentDataManager = BribeVik.Managers.IdentDataManager;


namespace DEHFile
{
    /// <summary>
    /// This class wraps at the moment the old as well as the new file format.
    /// </summary>
    public class Content : IDEHFile
    {
        /// <summary>
        /// The file in old representation. This is just a easier usable way to access the data.
        /// </summary>
        private EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile _StandardReducedFile = null;

        /// <summary>
        /// The xDEH output.
        /// </summary>
        private xDEHFile _xDEH = null;

        /// <summary>
        /// In case something wents bad.
        /// </summary>
        private FileError _Error = new FileError(FileError.Error.NotComplete);

        /// <summary>
        /// Internal constructor for initialization.
        /// </summary>
        internal Content()
        {
        }

        /// <summary>
        /// Add a xml document to the optional xml part of a xDEH file. If the file is an old one
        /// an error object is returned.
        /// </summary>
        /// <param name="name">The name of the xml file.</param>
        /// <param name="xml">The xml code as string.</param>
        /// <returns>Contains the state after executing the function. This makes it possible for calling code to react appropriately.</returns>
        public FileError AddXMLDocument(string name, string xml)
        {
            // Old-format files cannot hold extra XML documents. Instead of throwing, a NotComplete
            // error naming the document is returned.
            if (_xDEH != null)
                return _xDEH.AddXMLDocument(name, xml);
            else
                return new FileError(FileError.Error.NotComplete,
                    new Exception(name + " Xml file can only be added to xDEH files"));
        }

        /// <summary>
        /// Get a optionaly added XML document back as string if the file is a xDEH file.
        /// Otherwise null is returned.
        /// </summary>
        /// <param name="name">The filename (has to begin with a '/')</param>
        /// <returns>The XML code or null if document doesn't exist or it's not a xDEH file.</returns>
        public string GetXMLDocument(string name)
        {
            string document = null;

            // Null covers both "not an xDEH file" and "document not found".
            if (_xDEH != null)
                document = _xDEH.GetXMLDocument(name);

            return document;
        }

        /// <summary>
        /// Gets the dataset identification.
        /// </summary>
        public int DatasetIdent
        {
            get
            {
                int dataSetIdent = 0;

                // Every link of the chain may be null. A missing link gives 0 rather than an
                // exception, so callers cannot tell "no header" from an ident of 0.
                if (_StandardReducedFile != null &&
                    _StandardReducedFile.CompressedFile != null &&
                    _StandardReducedFile.CompressedFile.Content != null &&
                    _StandardReducedFile.CompressedFile.Content.Header != null)
                    dataSetIdent = _StandardReducedFile.CompressedFile.Content.Header.DataSetIdent;

                return dataSetIdent;
            }
        }

        /// <summary>
        /// Gets access to the ff blocks.
        /// </summary>
        public FileHeader.HeaderFFBlock[] FFBlocks
        {
            get
            {
                FileHeader.HeaderFFBlock[] ffblock = null;

                if (_StandardReducedFile != null &&
                   _StandardReducedFile.CompressedFile != null &&
                   _StandardReducedFile.CompressedFile.Content != null &&
                   _StandardReducedFile.CompressedFile.Content.Header != null)
                    ffblock = _StandardReducedFile.CompressedFile.Content.Header.FFBlock;

                return ffblock;
            }
        }

        /// <summary>
        ///  Gets access to the DeviceInfo block.
        /// </summary>
        public FileHeader.Device DeviceInfo
        {
            get
            {
                FileHeader.Device device = null;

                // Only this header property falls back to the xDEH file. Options, FFBlocks,
                // DatasetIdent and Checksum return their empty default (null or 0) for xDEH files.
                if (this._StandardReducedFile != null &&
                    this._StandardReducedFile.CompressedFile != null &&
                    this._StandardReducedFile.CompressedFile.Content != null &&
                    this._StandardReducedFile.CompressedFile.Content.Header != null)
                    device = this._StandardReducedFile.CompressedFile.Content.Header.Device;
                else
                    if (this._xDEH != null)
                        device = _xDEH.DeviceInfo;

                return device;
            }
        }

        /// <summary>
        ///  Gets access to the Options block.
        /// </summary>
        public FileHeader.Options Options
        {
            get
            {
                FileHeader.Options options = null;

                if (_StandardReducedFile != null &&
                   _StandardReducedFile.CompressedFile != null &&
                   _StandardReducedFile.CompressedFile.Content != null &&
                   _StandardReducedFile.CompressedFile.Content.Header != null)
                    options = _StandardReducedFile.CompressedFile.Content.Header.Options;

                return options;
            }
        }

        /// <summary>
        ///  This returns the standard reduced DEH file if this "DEHFile" is of the corresponding type
        /// </summary>
        public static EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile GetStandardReducedDEHFrom(Content file)
        {
            EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile standardreducedFile = null;

            // A null argument gives null instead of throwing. An xDEH-based object also gives
            // null.
            if (file != null)
                standardreducedFile = file._StandardReducedFile;

            return standardreducedFile;
        }

        /// <summary>
        /// Get the optional data xml document back.
        /// </summary>
        /// <returns>The XML code or an empty string if the document doesn't exist.</returns>
        public string GetDataXMLDocument()
        {
            string document = string.Empty;

            if (_StandardReducedFile != null &&
                _StandardReducedFile.CompressedFile != null &&
                _StandardReducedFile.CompressedFile.Content != null)
            {
                try
                {
                    // Serializing the old-format content may throw. The failure is logged and
                    // reported as an empty string, the same result as "no document", not as an
                    // error.
                    document = _StandardReducedFile.CompressedFile.Content.ToString();
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Exception in GetDataXMLDocument", ex);
                    document = string.Empty;
                }
            }
            else
                if (this._xDEH != null)
                    document = _xDEH.GetXMLData(out _Error);

            return document;
        }

        /// <summary>
        /// Creates the document.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public void SetDataXMLDocument(string xml)
        {
            if (_StandardReducedFile != null &&
                _StandardReducedFile.CompressedFile != null &&
                _StandardReducedFile.CompressedFile.Content != null)
            {
                try
                {
                    // Exceptions are only logged. The caller gets no error value back from this
                    // method.
                    _StandardReducedFile.CreateDocument(xml);
                }
                catch (Exception ex)
                {
                    Log.Error(this, "Exception in SetDataXMLDocument", ex);
                }
            }
            else
                if (_xDEH != null)
                    _xDEH.SetXMLData(xml, out this._Error);
        }

        /// <summary>
        /// Gets the file checksum.
        /// </summary>
        public string Checksum
        {
            get
            {
                string checksum = null;
                // Only the old format carries a checksum, so xDEH files always return null.
                if (_StandardReducedFile != null &&
                    _StandardReducedFile.CompressedFile != null)
                    checksum = _StandardReducedFile.CompressedFile.Checksum;

                return checksum;
            }
        }

        /// <summary>
        /// Initializes the file.
        /// </summary>
        /// <param name="standardReducedFile">The standard reduced file.</param>
        /// <param name="xDEH">The xDEH file.</param>
        /// <param name="error">The error.</param>
        internal void InitializeFile(EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile standardReducedFile, xDEHFile xDEH, FileError error)
        {
            // Both files may be supplied. Most members check the old-format file first, but the
            // setters for parameter values and XML documents go to the xDEH file.
            _StandardReducedFile = standardReducedFile;
            _xDEH = xDEH;
            _Error = error;
        }

        /// <summary>
        /// Creates the document.
        /// </summary>
        public void CreateDocument()
        {
            // For xDEH files this does nothing.
            if (_StandardReducedFile != null)
                _StandardReducedFile.CreateDocument();
        }

        /// <summary>
        /// This returns the parameter for some parameter reference. In addition this function
        /// presents a mapping of different EDD version, so that the parameter can be return by
        /// different names as long as it is in the hashtable. This is the case for EDD 5. To
        /// use this function call EDDInfo.GetVariableMappingLists() to obtain the correct hashtable
        /// for the used DEH file.
        /// </summary>
        /// <param name="parameterReference">The parameter reference.</param>
        /// <param name="nameMapping">The name mapping.</param>
        public CoDIAValue GetParameterValue(string parameterReference, Hashtable nameMapping)
        {
            // The lookup runs in three stages: the direct name, then the mapped name, then a
            // reverse search. For example, with a mapping {"a" -> "b"}, asking for "b" first tries
            // "b" directly, finds no key "b", then scans the keys and finds "a". nameMapping must
            // not be null, because ContainsKey is called on it whenever the direct lookup fails.
            CoDIAValue data = GetParameterValue(parameterReference);

            // Forward direction: the reference is an older or alternative name and the table gives
            // the name actually stored in the file. If the entry is not a string, "as" gives null
            // and the lookup runs with a null name.
            if (data == null && nameMapping.ContainsKey(parameterReference))
            {
                string parameterName = nameMapping[parameterReference] as string;
                data = GetParameterValue(parameterName);
            }

            // Reverse direction: the reference appears as a value, so every key that maps to it is
            // tried in enumeration order. The first one that yields a value is used. Keys are cast
            // to string by the foreach, so a non-string key throws here.
            if (data == null && nameMapping.ContainsValue(parameterReference))
            {
                foreach (string key in nameMapping.Keys)
                    if (nameMapping[key] as string == parameterReference)
                    {
                        data = GetParameterValue(key);
                        if (data != null)
                            break;
                    }
            }

            return data;
        }

        /// <summary>
        /// Create a reduced standard DEH file out of the given data.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="resourceManager">The resource manager.</param>
        /// <param name="dataReader">The data reader.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>The completely filled DEH file.</returns>
        public static IDEHFile CreateReducedStandard(HeaderData header, IResourceManager resourceManager, 
            DataReader dataReader, DEHFileConfigurationContainer configuration)
        {
            Content file = new Content();

            // Only the old-format field is set, so every member that checks the old format first
            // takes that path for this object.
            file._StandardReducedFile = new EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile(header, resourceManager, dataReader, configuration);

            // One error can't be catch at initialization, therefore copy this
            file._Error = file._StandardReducedFile.Error;

            return file;
        }

        /// <summary>
        /// Create a emtpy reduced standard DEH file out of the given header data. 
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="configuration">The configuration container defining what should be executed in file creation</param>
        /// <returns>The DEH file with just the header data.</returns>
        public static IDEHFile CreateReducedStandard(HeaderData header, DEHFileConfigurationContainer configuration)
        {
            Content file = new Content();

            file._StandardReducedFile = new EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile(header, configuration);

            // One error can't be catch at initialization, therefore copy this
            file._Error = file._StandardReducedFile.Error;

            return file;
        }

        /// <summary>
        /// Create a xDEH DEH file from the given file.
        /// </summary>
        /// <param name="binaryheader">Binarybinaryheader.</param>
        /// <param name="data">The file data.</param>
        /// <returns></returns>
        public static IDEHFile CreatexDEH(BinaryHeader.BinaryHeader binaryheader, xDEH.Schemas.Crossplatform_DEHSchema_V1.RootType data)
        {
            Content file = new Content();

            // Only the xDEH field is set. Header members that read only the old-format header
            // (Options, FFBlocks, DatasetIdent, Checksum) return their empty defaults.
            file._xDEH = new xDEHFile(binaryheader, data);

            // One error can't be catch at initialization, therefore copy this
            file._Error = file._xDEH.Error;

            return file;
        }

        /// <summary>
        /// Create a xDEH file containing one new dataset. In the new dataset the given differences are applied using a optional variable reference list.
        /// </summary>
        /// <param name="identDataManager">The Device Managers ident data manager.</param>
        /// <param name="deviceTypeDataManager">The Device Managers device type data manager.</param>
        /// <param name="tag">The device tag that should be written to the file.</param>
        /// <param name="structure">The structure containing "variable reference" "variable value" pairs that should be applied to the (mostly default) values of the dataset.</param>
        /// <param name="resourceManager">The resource manager.</param>
        /// <returns>The requested xDEH file.</returns>
        public static IDEHFile CreatexDEH(BinaryHeader.BinaryHeader binaryheader, IdentDataManager identDataManager, DeviceTypeDataManager deviceTypeDataManager, string tag, StructureValue structure, IResourceManager resourceManager)
        {
            xDEH.Schemas.Crossplatform_DEHSchema_V1.RootType xdata = xDEHFile.CreateNewDataset(identDataManager, deviceTypeDataManager, tag);
            // structure must not be null, because its Value is read directly. The two unit
            // identifiers are passed on exactly as they stand.
            xDEHFile.AddData(xdata, structure.Value, resourceManager, "ft-in-8", "ft-in-16");

            // The new dataset is wrapped through the other factory so that its construction error
            // is picked up the same way.
            return Content.CreatexDEH(binaryheader, xdata);
        }

        /// <summary>
        /// This creates a transaction request to write to or read an xDEH file parameter. If the "DEHFile" is not a xDEH file the response is null.
        /// </summary>
        /// <param name="parameterReference">The DD parameterreference in the name format that is used in xDEH i.e.: device_information_final_assembly_number</param>
        /// <param name="value">The CoDIAValue to set the variable determined by parameterReference to. In case of a read request to the file this should be null.</param>
        /// <returns></returns>
        private CDITransactionRequest GetParameterCDITransaction(string parameterReference, CoDIAValue value)
        {
            CDITransactionRequest request = null;

            // Old-format files always give null, so callers must check the result before sending
            // it.
            if (_xDEH != null)
                request = _xDEH.GetParameterCDITransaction(parameterReference, value);

            return request;
        }

        #region Geerbte Elemente von IDEHFile

        /// <summary>
        /// Gets/sets the binary header.
        /// </summary>
        /// <value>The binary header.</value>
        public BinaryHeader.BinaryHeader BinaryHeader
        {
            get
            {
                BinaryHeader.BinaryHeader ret = null;

                if (this._StandardReducedFile != null)
                    ret = this._StandardReducedFile.BinHeader;
                else if (this._xDEH != null)
                    ret = this._xDEH.BinaryHeader;

                return ret;
            }

            set
            {
                // The old format takes the header through Update rather than a plain assignment.
                // When neither file is held, the value is silently dropped.
                if (this._StandardReducedFile != null)
                    this._StandardReducedFile.Update(value);
                else if (this._xDEH != null)
                    this._xDEH.BinaryHeader = value;
            }
        }

        /// <summary>
        /// Gets the error object of the last aftion performed.
        /// </summary>
        /// <value>Contains the state after executing the function. This makes it possible for calling code to react appropriately.</value>
        public FileError Error
        {
            // The inner file's own error always wins over _Error. _Error is only returned when
            // neither an old-format file nor an xDEH file is held, so a value stored through the
            // internal setter stays hidden while either file exists.
            get
            {
                FileError ret = this._Error;

                if (this._StandardReducedFile != null)
                    ret = this._StandardReducedFile.Error;
                else if (this._xDEH != null)
                    ret = this._xDEH.Error;

                return ret;
            }

            // Stores the fallback error only. It does not change the error reported by an inner
            // file once one is present.
            internal set { this._Error = value; }
        }

        /// <summary>
        /// Gets the file format. Standard or reduced standard are treated as the same FileType.
        /// </summary>
        /// <value>The type of the file.</value>
        public BinaryHeader.FileType FileFormat
        {
            get
            {
                // Standard is the default when neither file is held, or when the xDEH file has no
                // binary header. The caller therefore cannot detect a missing header from this
                // value.
                BinaryHeader.FileType retVal = EH.DeviceModel.DataAccess.Data.BinaryHeader.FileType.Standard;

                if (this._StandardReducedFile != null)
                    retVal = this._StandardReducedFile.FileType;
                else if (_xDEH != null)
                {
                    if (_xDEH.BinaryHeader != null)
                        retVal = _xDEH.BinaryHeader.FileType;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Saves the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        public FileError SaveTo(string file)
        {
            FileError error = FileError.CreateNoError();
            if (this._StandardReducedFile != null)
            {
                // Save reports problems through the file's Error property, so the error is read
                // back only after saving.
                this._StandardReducedFile.Save(file);
                error = this._StandardReducedFile.Error;
            }
            else
                if (_xDEH != null)
                    error = _xDEH.SaveTo(file);
                else
                    error = new FileError(FileError.Error.NoData, new Exception("No data"));

            return error;
        }

        /// <summary>
        /// Converts the instance into a byte array
        /// </summary>
        /// <param name="error"></param>
        /// <returns></returns>
        public byte[] ToByteArray(out FileError error)
        {
            byte[] result = null;
            if (_StandardReducedFile != null)
            {
                // The old-format path always reports success. Any problem inside ToByteArray
                // surfaces only as an exception.
                error = FileError.CreateNoError();
                result = _StandardReducedFile.ToByteArray();
            }
            else
                if (_xDEH != null)
                    result = _xDEH.ToByteArray(out error);
                else
                {
                    // This is reached only when neither file is held. It is reported as
                    // NotComplete, whereas SaveTo reports NoData for the same state.
                    result = null;
                    error = new FileError(FileError.Error.NotComplete);
                }

            return result;
        }

        /// <summary>
        /// This returns the parameter for some parameter reference.
        /// </summary>
        /// <param name="parameterReference">The parameter reference.</param>
        /// <returns>The value saved for the parameter.</returns>
        /// <remarks>The DD parameterreference in the name format describtion is defined at http://dd.hartcomm.org.</remarks>
        public CoDIAValue GetParameterValue(string parameterReference)
        {
            CoDIAValue data = null;
            if (_StandardReducedFile != null
                && _StandardReducedFile.CompressedFile != null
                && _StandardReducedFile.CompressedFile.Content != null
                && _StandardReducedFile.CompressedFile.Content.Variables != null
                && _StandardReducedFile.CompressedFile.Content.Variables.Reference2Variable != null)
            {
                // The key is checked first so that an unknown reference gives null. The stored
                // entry may also not be a VariableData, which likewise gives null.
                if (_StandardReducedFile.CompressedFile.Content.Variables.Reference2Variable.ContainsKey(parameterReference))
                {
                    VariableData variable = _StandardReducedFile.CompressedFile.Content.Variables.Reference2Variable[parameterReference] as VariableData;

                    if (variable != null)
                        data = variable.GetCoDIAValue(FileFormat);
                }
            }
            else
                if (_xDEH != null)
                    data = _xDEH.GetParameterValue(parameterReference);

            return data;
        }

        /// <summary>
        /// This method sets the parameter data to some parameter. At the moment just
        /// xDEH files are supported.
        /// </summary>
        /// <param name="parameterReference">The parameter reference.</param>
        /// <param name="value">The new data.</param>
        /// <returns>
        /// True if the value is set.
        /// </returns>
        /// <exception cref="NotImplementedException"></exception>
        /// <remarks>The DD parameterreference in the name format describtion is defined at http://dd.hartcomm.org.</remarks>
        public bool SetParameterValue(string parameterReference, CoDIAValue value)
        {
            bool success = false;

            // The xDEH file is checked first here, unlike the getters. Writing to an old-format
            // file throws NotImplementedException instead of returning false.
            if (_xDEH != null)
            {
                success = _xDEH.SetParameterValue(parameterReference, value);
            }
            else
            {
                // A missing file logs an error and returns false, whereas an old-format file
                // throws.
                if (_StandardReducedFile != null)
                    throw new NotImplementedException("SetParameterValue is not yet implemented for standard/reduced DEH files");
                else
                    Log.Error(this, "SetParameterValue: no data available");
            }

            return success;
        }

        /// <summary>
        /// This method sets the parameter data marked by the transactionResponse. At the moment just
        /// xDEH files are supported.
        /// The method is intended to be called after reading a response from the device with a transaction request
        /// for the DEH file. E.g.:
        /// request.GetTransaction(beforeWrite = false).Response = implementer.Request(request.GetTransaction(beforeWrite = false).Request);
        /// Cotent.SetParameterValue(parameterReference, request.GetTransaction(beforeWrite = false).Response);
        /// </summary>
        /// <param name="parameterReference">The parameter reference in the DEH file format. To obtain the right format please request the device drivers supplied parameter reference list </param>
        /// <param name="transactionResponse">The response from the device.</param>
        /// <returns></returns>
        /// <remarks>EXPERIMENTAL</remarks>
        public CoDIAValue SetParameterValue(string parameterReference, CDITransactionResponse transactionResponse)
        {
            CoDIAValue value = null;

            if (_xDEH != null)
            {
                // The response is decoded in the context of the named parameter. The file is only
                // changed when decoding produced a value. The decoded value is returned even if
                // storing it fails.
                value = _xDEH.GetParameterValue(parameterReference, transactionResponse);
                if (value != null)
                    SetParameterValue(parameterReference, value);
            }
            else
                Log.Error(this, "SetParameterValue with CDITransactionResponse: no xDEH data available");

            return value;
        }

        /// <summary>
        /// This creates a transaction request to read an xDEH file parameter that is not changed by the user.
        /// </summary>
        /// <param name="parameterReference">The DD parameterreference in the name format that is used in xDEH i.e.: device_information_final_assembly_number</param>
        /// <returns>A transaction request that needs to be implemented (i.e. sent to the device) to read the variables current value from the device. If the DEH file is not a xDEH file the response is null.</returns>
        /// <remarks>The DD parameterreference in the name format describtion is defined at http://dd.hartcomm.org.</remarks>
        public CDITransactionRequest GetCDIReadTransaction(string parameterReference)
        {
            // A null value marks the request as a read.
            return GetParameterCDITransaction(parameterReference, null);
        }

        /// <summary>
        /// This creates a transaction request to write an xDEH file parameter that has been modified.
        /// </summary>
        /// <param name="parameterReference">The DD parameterreference in the name format that is used in xDEH i.e.: device_information_final_assembly_number</param>
        /// <returns>A transaction request that needs to be implemented (i.e. sent to the device) to write the file parameters current value to the device. If the DEH file is not a xDEH file the response is null.</returns>
        /// <remarks>The DD parameterreference in the name format describtion is defined at http://dd.hartcomm.org.</remarks>
        public CDITransactionRequest GetCDIWriteTransaction(string parameterReference)
        {
            // A write request carries the value currently held in the file. Set the value before
            // building the request, or the old value is sent.
            return GetParameterCDITransaction(parameterReference, GetParameterValue(parameterReference));
        }

        /// <summary>
        /// Get a list of all variable references that are to read and write for the device 
        /// according to the litiseries that define the device. It should be noted that the lists 
        /// may contain references that have been dependend on other devices, that are not available 
        /// anymore. Hence the list does not need to represent readable and writeable variables at the 
        /// moment the Litselieries have been created.
        /// </summary>
        /// <param name="listType">Type of the list.</param>
        /// <returns>A list of VariableReferences that have been defined in the EDD.</returns>
        public string[] GetParameterReferences(eReferenceList listType)
        {
            string[] parameter = null;

            // Reference lists exist only in xDEH files. Old-format files log an error and return
            // null, not an empty array.
            if (this._xDEH != null)
                parameter = this._xDEH.GetParameterReferences(listType);
            else
                Log.Error(this, "GetParameterReferences: no xDEH data available");

            return parameter;
        }

        /// <summary>
        /// Gets the list of parameters and their values that should be written to the device.
        /// This includes default values of parameters that may be not altered by user.
        /// </summary>
        /// <returns></returns>
        public List<ParameterInfo> GetWriteList()
        {
            List<ParameterInfo> writeList = null;
            
            // The embedded document name must begin with '/'. For old-format files GetXMLDocument
            // returns null, so the result is null.
            string dehWriteListStr = this.GetXMLDocument("/DEH_WriteList.xml");
            if (dehWriteListStr != null)
            {
                FileError error;
                xDEH.Schemas.DEH_WriteList.RootType dehWriteList = Infrastructure.Deserialize(dehWriteListStr, typeof(xDEH.Schemas.DEH_WriteList.RootType), out error) as xDEH.Schemas.DEH_WriteList.RootType;
                // The result is null when the document is absent or cannot be deserialized. It is
                // an empty list when the document parses but holds no parameters.
                if (error.NoError())
                {
                    writeList = new List<ParameterInfo>();
                    if (dehWriteList != null && dehWriteList.Parameter != null)
                    {
                        foreach (xDEH.Schemas.DEH_WriteList.ParameterType parameter in dehWriteList.Parameter)
                        {
                            string name = parameter.Name;
                            // The value is taken from the write list entry itself, not from the
                            // file's dataset. This is how defaults that the user never changed are
                            // included.
                            CoDIAValue value = Infrastructure.GetPersistency(parameter);
                            // For old-format files the transaction is null, but such files never
                            // reach this point because the document lookup already returned null.
                            CDITransactionRequest transaction = this.GetParameterCDITransaction(parameter.Name, value);
                            writeList.Add(new ParameterInfo(name, value, transaction));
                        }
                    }
                }
                else
                    Log.Error(this, "GetWriteList: " + error + "\n" + dehWriteListStr);
            }

            return writeList;
        }
        #endregion
    }
}
