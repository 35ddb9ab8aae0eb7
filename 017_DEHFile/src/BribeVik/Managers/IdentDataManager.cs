/*
 * Reads a device's identification (manufacturer, device ID, device revision and DD revision) and
 * compares identification values against configured lists of allowed values. Each identification
 * reference is either a literal value or a "Parameters." reference that is fetched through an
 * IDataAccessServer. The fetch runs as a resumable sequence: Sequence_ReadIdentData hands the
 * proxy method to CoRoutine, and the implementation saves and restores its locals on the
 * SequenceContext around a wait for the read response. SimpleVersionCheck works only on the values
 * passed to it and on the allowed lists given to the eight-argument constructor. It returns a
 * VersionCheckResult describing the first identification field that fails.
 */
using System;
using System.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using System.Collections;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.Localization;
using System.Xml.Serialization;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Infrastructure.DesignByContract;
using System.Diagnostics;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using System.Text.RegularExpressions;
using DataAccessClientData = CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData;

namespace BribeVik.Managers
{
    /// <summary>
    /// Holds three groups of strings per identification field: where to get the value, which values
    /// are accepted, and the value actually obtained.
    /// </summary>
    public class IdentDataManager
    {
        /// <summary>
        /// Prefix that marks a reference string as a data object path to read from the server
        /// rather than a literal value.
        /// </summary>
        internal const string c_ParameterRef = "Parameters.";

        /// <summary>
        /// Results of the last read or of a presetting constructor, kept as text; they start as
        /// empty strings and are cleared again at the start of every read.
        /// </summary>
        private string _Device_Manufacturer;
        private string _Device_DeviceID;
        private string _Device_DeviceRev;
        private string _Device_DDRev;

        /// <summary>
        /// Each entry is either a "Parameters." reference or a literal; for example
        /// "Parameters.DevRev" is read from the device, while "3" is copied straight into the
        /// result.
        /// </summary>
        private string _ReferenceManufacturer;
        private string _ReferenceDeviceID;
        private string _ReferenceDeviceRevision;
        private string _ReferenceDDRevision;

        /// <summary>
        /// Semicolon-separated lists of accepted values; a null or empty list turns off the check
        /// for that field.
        /// </summary>
        private string _AllowedManufacturer;
        private string _AllowedDeviceID;
        private string _AllowedDeviceRevision;
        private string _AllowedDDRevision;

        /// <summary>
        /// Numeric form of the manufacturer text; it is 0 until a read converts the text
        /// successfully.
        /// </summary>
        private uint _Manufacturer;
        /// <summary>
        /// Typed device ID value; after a read it holds the server's value, or a StringValue of the
        /// text when the ID was a literal.
        /// </summary>
        private CoDIAValue _DeviceID;

        public string Device_Manufacturer
        {
            get { return _Device_Manufacturer; }
        }

        public string Device_DeviceID
        {
            get { return _Device_DeviceID; }
        }

        public string Device_DeviceRev
        {
            get { return _Device_DeviceRev; }
        }

        public string Device_DDRev
        {
            get { return _Device_DDRev; }
        }

        public uint Manufacturer
        {
            get { return _Manufacturer; }
        }

        public CoDIAValue DeviceID
        {
            get { return _DeviceID; }
        }

        /// <summary>
        /// Stores the reference and allowed configuration and resets all results, so the ident
        /// properties stay empty until Sequence_ReadIdentData has run.
        /// </summary>
        public IdentDataManager(string referenceManufacturer, string referenceDeviceID, string referenceDeviceRevision, string referenceDDRevision, string allowedManufacturer, string allowedDeviceID, string allowedDeviceRevision, string allowedDDRevision)
        {
            _ReferenceManufacturer = referenceManufacturer;
            _ReferenceDeviceID = referenceDeviceID;
            _ReferenceDeviceRevision = referenceDeviceRevision;
            _ReferenceDDRevision = referenceDDRevision;

            _AllowedManufacturer = allowedManufacturer;
            _AllowedDeviceID = allowedDeviceID;
            _AllowedDeviceRevision = allowedDeviceRevision;
            _AllowedDDRevision = allowedDDRevision;

            _Device_Manufacturer = "";
            _Device_DeviceID = "";
            _Device_DeviceRev = "";
            _Device_DDRev = "";
            _Manufacturer = 0;
            _DeviceID = null;
        }

        /// <summary>
        /// Same as the four-argument form, with an empty DD revision.
        /// </summary>
        public IdentDataManager(UInt32 manufacturer, String deviceId, String deviceRevision) : this(manufacturer, deviceId, deviceRevision, String.Empty)
        { }

        /// <summary>
        /// Presets the results directly without any read; the reference and allowed fields are not
        /// assigned and stay null.
        /// </summary>
        public IdentDataManager(UInt32 manufacturer, String deviceId, String deviceRevision, String DDRevision)
        {
            _Manufacturer = manufacturer;
            _Device_Manufacturer = manufacturer.ToString();
            _DeviceID = new StringValue(deviceId);
            _Device_DeviceID = deviceId;
            _Device_DeviceRev = deviceRevision;
            _Device_DDRev = DDRevision;
        }

        /// <summary>
        /// Entry point of the read sequence; a null context makes a fresh one, so callers can pass
        /// null to start again.
        /// </summary>
        public void Sequence_ReadIdentData(SequenceContext context, IDataAccessServer dataAccessServer)
        {
            SequenceFunction sequenceFunction = new SequenceFunction(Sequence_ReadIdentData_Proxy);
            if (context == null)
                context = new SequenceContext();
            // A context is single-use: once the sequence has finished and the context is disposed,
            // it cannot be run again.
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            // The proxy, not the implementation, is registered, because CoRoutine calls sequence
            // functions with only the context; the server travels in the parameter array.
            context.ContextInformation.SequenceFunction = sequenceFunction;
            CoRoutine.ExecuteSequence(context, new object[] { dataAccessServer });
        }

        /// <summary>
        /// Unpacks the single sequence parameter set in Sequence_ReadIdentData and forwards it to
        /// the implementation, both on the first call and on resumption.
        /// </summary>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_ReadIdentData_Proxy(SequenceContext context)
        {
            object[] sequenceParameters = context.SequenceParameters;
            this.Sequence_ReadIdentData_Impl(context, (IDataAccessServer)sequenceParameters[0]);
        }

        /// <summary>
        /// Resumable body: position 0 is the first pass, which builds and sends the read request;
        /// position 1 is the re-entry after the response has arrived; any larger position means the
        /// sequence is already complete.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_ReadIdentData_Impl(SequenceContext context, IDataAccessServer dataAccessServer)
        {
            // A negative position means CoRoutine has not started this context yet.
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

            ArrayList dataRequests = null;
            string parri = null;
            DataReference[] dataReferences = null;
            DataAccessClientData.ReadDataObjectsResponse readDataResponse = default(DataAccessClientData.ReadDataObjectsResponse);
            
            ReadResponseData dataObject = null;
            Exception ex = null;
            ReadResponseData[] dataObjects = null;
            int i = 0, clientReference = 0;
            object[] p = null;

            // On re-entry the locals come back in the exact reverse of the push order further
            // down; both lists must be changed together when a local is added or removed.
            if (context.ExecutionPosition != 0)
            {
                p = (object[])context.PopObject();
                clientReference = (int)context.PopObject();
                i = (int)context.PopObject();
                dataObjects = (ReadResponseData[])context.PopObject();
                ex = (Exception)context.PopObject();
                dataObject = (ReadResponseData)context.PopObject();
                readDataResponse = (DataAccessClientData.ReadDataObjectsResponse)context.PopObject();
                dataReferences = (DataReference[])context.PopObject();
                parri = (string)context.PopObject();
                dataRequests = (ArrayList)context.PopObject();
            }
            // Position 0 runs the request phase; position 1 skips straight to collecting the
            // result.
            if (context.ExecutionPosition != 1)
            {
                // Position 2 or more cannot be resumed, because no further yield point exists.
                if (context.ExecutionPosition > 1)
                    throw new ExecutionFinishedException();
                if (CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
                    Debugger.Break();

                //start request
                Log.Debug(this, "Read ident data");

                //init
                _Device_Manufacturer = "";
                // Clearing every result before reading, including the manufacturer text set just
                // above, prevents values from an earlier device from surviving a partial read.
                _Device_DeviceID = "";
                _Device_DeviceRev = "";
                _Device_DDRev = "";
                _Manufacturer = 0;
                _DeviceID = null;

                //get read requests
                dataRequests = new ArrayList();

                // The client reference numbers 0 to 3 tag each request so the response loop can
                // route values by number, not by position; a literal reference never reaches the
                // server.
                parri = this._ReferenceManufacturer;
                if (parri.StartsWith(c_ParameterRef))
                    dataRequests.Add(new DataReference(new DataObjectReferenceValue(parri), 0));
                else
                    _Device_Manufacturer = parri;

                parri = this._ReferenceDeviceID;
                if (parri.StartsWith(c_ParameterRef))
                    dataRequests.Add(new DataReference(new DataObjectReferenceValue(parri), 1));
                else
                    _Device_DeviceID = parri;

                parri = this._ReferenceDeviceRevision;
                if (parri.StartsWith(c_ParameterRef))
                    dataRequests.Add(new DataReference(new DataObjectReferenceValue(parri), 2));
                else
                    _Device_DeviceRev = parri;

                parri = this._ReferenceDDRevision;
                if (parri.StartsWith(c_ParameterRef))
                    dataRequests.Add(new DataReference(new DataObjectReferenceValue(parri), 3));
                else
                    _Device_DDRev = parri;


                //start parameter reading
                if (dataRequests.Count > 0)
                {
                    //read all
                    dataReferences = (DataReference[])dataRequests.ToArray(typeof(DataReference));
                    // All "Parameters." references go out in one request, so one response carries
                    // every value; when all four references are literals, nothing is sent and no
                    // wait happens.
                    dataAccessServer.ReadDataObjectsRequest(context.RequestIdentifier, dataReferences);

                    //wait for response
                    context.Yield();
                    // If a wait is needed, the locals are saved and the method returns; CoRoutine
                    // calls it again at position 1 when the response is available. Otherwise
                    // BreakAfterYield is set and the same call goes on directly to the result
                    // part.
                    if (context.WaitForResponse(1))
                    {
                        //frame
                        context.PushObject(dataRequests);
                        // Pushed in this order so the pops at the top of the method restore them
                        // in reverse.
                        context.PushObject(parri);
                        context.PushObject(dataReferences);
                        context.PushObject(readDataResponse);
                        context.PushObject(dataObject);
                        context.PushObject(ex);
                        context.PushObject(dataObjects);
                        context.PushObject(i);
                        context.PushObject(clientReference);
                        context.PushObject(p);

                        //re-store parameters
                        p = context.SequenceParameters;
                        // Puts the server back into the sequence parameters so the proxy can hand
                        // it to this method again when it resumes.
                        p[0] = dataAccessServer;
                        return;
                    }
                    context.BreakAfterYield = true;
                }
            }

            //get result
            if (dataRequests.Count > 0)
            {
                // The same check works on both paths: after resumption dataRequests comes from the
                // saved frame, and on the direct path it is still the local list.
                if (CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
                    Debugger.Break();
                // A failed read is reported with its response code before any value is used.
                DbC.Ensure(this, context.ExecutionResult.Result.IsSuccessful(), "Cannot read ident data. Check configuration!", context.ExecutionResult.Result.ResponseCode);
                readDataResponse = DataAccessClientData.ReadDataObjectsResponse.FromResult(context.ExecutionResult);
                dataObjects = readDataResponse.DataObjects;
                for (i = 0; i < dataObjects.Length; i++)
                {
                    dataObject = dataObjects[i];
                    clientReference = dataObject.ClientReference;

                    // The response order may differ from the request order, so each value is
                    // matched by its client reference; for example, a value tagged 2 fills only
                    // the device revision.
                    switch (clientReference)
                    {
                        case 0:
                            _Device_Manufacturer = dataObject.Value.ToString(); break;
                        case 1:
                            _Device_DeviceID = dataObject.Value.ToString();
                            // The raw value is kept as well as its text, so DeviceID keeps the
                            // server's value type.
                            _DeviceID = dataObject.Value;
                            break;
                        case 2:
                            _Device_DeviceRev = dataObject.Value.ToString(); break;
                        case 3:
                            _Device_DDRev = dataObject.Value.ToString(); break;
                        // Any reference other than 0 to 3 was never requested here and is reported
                        // as a contract failure.
                        default:
                            DbC.Fail(this, "Unkown client reference: " + dataObject.ClientReference); break;
                    }
                }
            }

            //get manufacturer id
            try
            {
                // The manufacturer text must be a decimal unsigned number: "26" gives 26, while
                // text such as "abc" throws and is reported through DbC.Fail.
                _Manufacturer = Convert.ToUInt32(_Device_Manufacturer);
            }
            catch (Exception exConvert)
            {
                ex = exConvert;
                DbC.Fail(this, string.Format("Cannot convert Manufacturer \"{0}\" to UINT32", _Device_Manufacturer), ex);
            }

            // A literal device ID, or a read with no device ID reference, gets wrapped as a
            // StringValue so DeviceID is set after a read.
            if (_DeviceID == null)
                _DeviceID = new StringValue(_Device_DeviceID);

            //result
            if (Log.IsEnabledFor.Debug(this))
                Log.Debug(this, string.Format("Ident data:\nManufacturer={0}\nDevice ID={1}\nDevice Revision={2}\nDD Revision={3}", _Device_Manufacturer, _Device_DeviceID, _Device_DeviceRev, _Device_DDRev));

            //finish
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// Compares the given values with the allowed lists in this order: manufacturer, device ID,
        /// device revision, DD revision. It stops at the first mismatch, so the result describes
        /// only one field. Both result texts stay null when every enabled check passes or no list
        /// is configured.
        /// </summary>
        public VersionCheckResult SimpleVersionCheck(string manufacturer, string deviceId, string deviceRev, string ddRev)
        {
            Log.Debug(this, "Start simple version check");

            LocalizedString checkResultText = null;
            string checkResultHelper = null;

            string[] manufacturerAllowedValues = null;
            string[] deviceIdAllowedValues = null;
            string[] deviceRevAllowedValues = null;
            string[] ddRevAllowedValues = null;
            // Splitting only non-empty lists is what makes an empty setting mean "accept
            // anything"; for example "17;18" accepts exactly "17" or "18".
            if ((_AllowedManufacturer != null) && (_AllowedManufacturer != string.Empty))
                manufacturerAllowedValues = _AllowedManufacturer.Split(';');
            if ((_AllowedDeviceID != null) && (_AllowedDeviceID != string.Empty))
                deviceIdAllowedValues = _AllowedDeviceID.Split(';');
            if ((_AllowedDeviceRevision != null) && (_AllowedDeviceRevision != string.Empty))
                deviceRevAllowedValues = _AllowedDeviceRevision.Split(';');
            if ((_AllowedDDRevision != null) && (_AllowedDDRevision != string.Empty))
                ddRevAllowedValues = _AllowedDDRevision.Split(';');

            //manufacturer check
            if (manufacturerAllowedValues != null)
            {
                // Matching is an exact, case-sensitive string comparison; " 17" does not match
                // "17".
                Log.Debug(this, "Check manufacturer");
                bool identOK = false;
                foreach (string manufacturerAllowed in manufacturerAllowedValues)
                    if (manufacturerAllowed == manufacturer)
                    {
                        identOK = true;
                        break;
                    }
                if (!identOK)
                {
                    // The message shows the rejected value next to the whole configured list, so
                    // the user can see what would have been accepted.
                    checkResultText = new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "VERIFY_FILE_FAILED_MANUFACTURER", "07420cb2-1409-4de0-a311-2b93b2811bac", "Manufacturer id = \"{0}\" (expected: \"{1}\")", "Info text in the GUI", manufacturer, _AllowedManufacturer);
                    // The helper text names the reference parameter, so with the presetting
                    // constructors it contains no parameter name.
                    checkResultHelper = "How to fix:\n1. The parameter " + _ReferenceManufacturer + " has the wrong default value. Fix it in the device model.\n2. There was an upload from the device to the DTM. In the device the parameter " + _ReferenceManufacturer + " has the value " + manufacturer + @".
   a) The value from device is correct, then fix it in the ApplicationServerConf:
          <KnownModule Name=""UploadDownloadManagerBO""...
              <Attribute Key=""Check.Manufacturer"" Value=...
   b) The value from the device is not allowed, then fix the ident check of the device type:
      Update the ident check method in the StaticMainPort of the device model and reject to go online with this device.";
                }
            }
            //device id check
            if ((checkResultText == null) && (deviceIdAllowedValues != null))
            {
                // Runs only when the manufacturer check passed or was disabled, because a set
                // checkResultText blocks all later checks.
                Log.Debug(this, "Check device id");
                bool identOK = false;
                foreach (string checkDeviceId in deviceIdAllowedValues)
                    if (checkDeviceId == deviceId)
                    {
                        identOK = true;
                        break;
                    }
                if (!identOK)
                {
                    checkResultText = new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "VERIFY_FILE_FAILED_DEVICEID", "4b1e11a8-1587-4052-ada2-bd9e76e6a2a2", "Device id = \"{0}\" (expected: \"{1}\")", "Info text in the GUI", deviceId, _AllowedDeviceID);
                    checkResultHelper = "How to fix:\n1. The parameter " + _ReferenceDeviceID + " has the wrong default value. Fix it in the device model.\n2. There was an upload from the device to the DTM. In the device the parameter " + _ReferenceDeviceID + " has the value " + deviceId + @".
   a) The value from device is correct, then fix it in the ApplicationServerConf:
          <KnownModule Name=""UploadDownloadManagerBO""...
              <Attribute Key=""Check.DeviceID"" Value=...
   b) The value from the device model is not allowed, then fix the ident check of the device type:
      Update the ident check method in the StaticMainPort of the device model and reject to go online with this device.";
                }
            }
            //device rev check
            if ((checkResultText == null) && (deviceRevAllowedValues != null))
            {
                Log.Debug(this, "Check device revision");
                bool identOK = false;
                Regex regex;
                foreach (string revAllowed in deviceRevAllowedValues)
                {
                    // Only device revision entries may be patterns; for example "Regex:^1\.\d+$"
                    // accepts "1.04", while a plain entry such as "2" must match exactly.
                    if (revAllowed.StartsWith("Regex:"))
                    {
                        // Every "Regex:" occurrence is removed, not just the prefix. IsMatch finds
                        // the pattern anywhere in the revision unless it is anchored, so "Regex:1"
                        // also accepts "21".
                        regex = new Regex(revAllowed.Replace("Regex:", string.Empty));
                        if (!regex.IsMatch(deviceRev))
                            continue;
                        identOK = true;
                        break;
                    }
                    else if (revAllowed == deviceRev)
                    {
                        identOK = true;
                        break;
                    }
                }
                // When no entry matched, whether literal or pattern, the revision is rejected and
                // the full configured list is quoted, including any patterns.
                if (!identOK)
                {
                    checkResultText = new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "VERIFY_FILE_FAILED_DEVICEREV", "b0b47ca6-9279-45f9-8977-2f01dbcc75c4", "Device revision = \"{0}\" (expected: \"{1}\")", "Info text in the GUI", deviceRev, _AllowedDeviceRevision);
                    checkResultHelper = "How to fix:\n1. The parameter " + _ReferenceDeviceRevision + " has the wrong default value. Fix it in the device model.\n2. There was an upload from the device to the DTM. In the device the parameter " + _ReferenceDeviceRevision + " has the value " + deviceRev + @".
   a) The value from device is correct, then fix it in the ApplicationServerConf:
          <KnownModule Name=""UploadDownloadManagerBO""...
              <Attribute Key=""Check.DeviceRev"" Value=...
   b) The value from the device model is not allowed, then fix the ident check of the device type:
      Update the ident check method in the StaticMainPort of the device model and reject to go online with this device.";
                }
            }
            //dd rev check
            if ((checkResultText == null) && (ddRevAllowedValues != null))
            {
                Log.Debug(this, "Check DD revision");
                bool identOK = false;
                // DD revision entries are plain exact matches; a "Regex:" entry here is compared
                // literally.
                foreach (string checkDdRev in ddRevAllowedValues)
                    if (checkDdRev == ddRev)
                    {
                        identOK = true;
                        break;
                    }
                if (!identOK)
                {
                    checkResultText = new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "VERIFY_FILE_FAILED_DDREV", "ce98395c-b61c-421b-a325-8aa0bbd7b7bf", "DD revision \"{0}\" (expected: \"{1}\")", "Info text in the GUI", ddRev, _AllowedDDRevision);
                    checkResultHelper = "How to fix:\n1. The parameter " + _ReferenceDDRevision + " has the wrong default value. Fix it in the device model.\n2. There was an upload from the device to the DTM. In the device the parameter " + _ReferenceDDRevision + " has the value " + ddRev + @".
   a) The value from device is correct, then fix it in the ApplicationServerConf:
          <KnownModule Name=""UploadDownloadManagerBO""...
              <Attribute Key=""Check.DDRev"" Value=...
   b) The value from the device model is not allowed, then fix the ident check of the device type:
      Update the ident check method in the StaticMainPort of the device model and reject to go online with this device.";
                }
            }

            // The logged result is empty when all checks passed, because concatenating a null
            // value adds no text.
            Log.Debug(this, "End simple version check. Check result is " + checkResultText);

            // Callers tell success from failure by whether the localized text is null; the helper
            // text is set only together with it.
            return new VersionCheckResult(checkResultText, checkResultHelper);
        }
    }
}
