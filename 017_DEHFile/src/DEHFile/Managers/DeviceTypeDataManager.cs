/*
 * Reads user-session and device-type details from a data-access host as a resumable coroutine
 * sequence and keeps the results in properties that only this class sets. Sequence_ReadData
 * prepares a SequenceContext with the proxy as its entry function and hands the two services to
 * CoRoutine.ExecuteSequence. The proxy unpacks them and calls the implementation. The
 * implementation sends one batch read for eleven references and yields. If it must wait, it pushes
 * every local onto the context and returns; on the next entry it pops them and evaluates the
 * reply. Each reply item is routed to its property by the integer client reference it was
 * requested with.
 */
using System;

using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.Localization;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData;



namespace DEHFile.Managers
{



    public class DeviceTypeDataManager
    {

        /// <summary>
        /// Data-object paths sent to the host. Each is paired in the request with one enum value,
        /// and that value comes back on the matching reply item.
        /// </summary>
        private const string Ref_SessionDescription = "UserInformation.SessionDescription";

        private const string Ref_Administrator = "UserInformation.Administrator";

        private const string Ref_LoginLocation = "UserInformation.LoginLocation";

        private const string Ref_LoginTime = "UserInformation.LoginTime";

        private const string Ref_OEMService = "UserInformation.OEMService";

        private const string Ref_ProjectName = "UserInformation.ProjectName";

        private const string Ref_UserName = "UserInformation.UserName";

        /// <summary>
        /// Unlike the other paths this one targets a text member; its reply is read as a
        /// LocalizedStringValue and is resolved through the resource manager, not stored directly.
        /// </summary>
        private const string Ref_UserLevel = "UserInformation.UserLevel.Text";

        private const string Ref_DeviceName = "DeviceTypeInformation.DeviceName";

        private const string Ref_Vendor = "DeviceTypeInformation.Vendor";

        private const string Ref_Version = "DeviceTypeInformation.Version";

        public string SessionDescription { get; private set; }

        public bool IsAdministrator { get; private set; }

        public string LoginLocation { get; private set; }

        public DateTime LoginTime { get; private set; }

        public bool IsOEMService { get; private set; }

        public string ProjectName { get; private set; }

        public string UserName { get; private set; }

        public string UserLevel { get; private set; }

        public string DeviceTypeName { get; private set; }

        public string DeviceTypeVendor { get; private set; }

        public string DeviceTypeVersion { get; private set; }

        /// <summary>
        /// Client references 0 to 7 for the user fields. The switch in the implementation uses
        /// these values as case labels, so each must be distinct from every
        /// DeviceApplicationInformation value.
        /// </summary>
        private enum UserInformation
        {

            SessionDescription,

            Administrator,

            LoginLocation,

            LoginTime,

            OEMService,

            ProjectName,

            UserName,

            UserLevelText

        }

        /// <summary>
        /// Starts at 8 so that DeviceName, Vendor and Version become 8, 9 and 10 and continue the
        /// numbering of UserInformation. Starting at 0 would give two case labels the same value in
        /// the response switch, which does not compile.
        /// </summary>
        private enum DeviceApplicationInformation
        {

            DeviceName = 8,

            Vendor,

            Version

        }

        /// <summary>
        /// Leaves every property at its default (null strings, false flags, default DateTime) until
        /// Sequence_ReadData fills them from the host.
        /// </summary>
        internal DeviceTypeDataManager()
            : base()
        {
        }

        /// <summary>
        /// Sets all eleven values directly, with no host read; the properties hold exactly what the
        /// caller passes, nulls included.
        /// </summary>
        public DeviceTypeDataManager(string sessionDescription, bool isAdministrator, string loginLocation, DateTime loginTime, bool isOEMService,
            string projectName, string userName, string userLevel, string deviceTypeName, string deviceTypeVendor, string deviceTypeVersion)
        {
            // [store data]
            SessionDescription = sessionDescription;
            IsAdministrator = isAdministrator;
            LoginLocation = loginLocation;
            LoginTime = loginTime;
            IsOEMService = isOEMService;
            ProjectName = projectName;
            UserName = userName;
            UserLevel = userLevel;
            DeviceTypeName = deviceTypeName;
            DeviceTypeVendor = deviceTypeVendor;
            DeviceTypeVersion = deviceTypeVersion;
        }

        /// <summary>
        /// Entry point for the host read. A null context is replaced by a new one, so a caller can
        /// start a fresh run by passing null. The parameters travel as an object array whose order,
        /// data-access server first and resource manager second, must match the casts in the proxy.
        /// </summary>
        public void Sequence_ReadData(SequenceContext context, IDataAccessServer dataAccessDeviceModel, IResourceManager resourceManager)
        {
            // [get sequence proxy function]
            SequenceFunction sequenceStart = Sequence_ReadData_Proxy;

            // [initialize sequence context]
            if (context == null)
                context = new SequenceContext();
            // A disposed context belongs to a run that has ended and cannot be reused; the caller
            // must create a new one or pass null.
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            // Registers the proxy as the function the coroutine runtime calls for this context, on
            // the first entry and again on each resumed entry.
            context.ContextInformation.SequenceFunction = sequenceStart;

            // [start coroutine]
            CoRoutine.ExecuteSequence(context, new object[] { dataAccessDeviceModel, resourceManager });
        }

        /// <summary>
        /// Adapts the runtime's single-argument call to the typed implementation.
        /// </summary>
        [SequenceImplementationFound]
        private void Sequence_ReadData_Proxy(SequenceContext context)
        {
            // [get sequence parameters]
            object[] sequenceParameters = context.SequenceParameters;
            // Index 0 must be the IDataAccessServer and index 1 the IResourceManager, as packed by
            // Sequence_ReadData and written back before a suspended return. A swapped order fails
            // here with an InvalidCastException.
            Sequence_ReadData_Impl(context, (IDataAccessServer)sequenceParameters[0], (IResourceManager)sequenceParameters[1]);
        }

        /// <summary>
        /// Runs in at most two sections split at ExecutionPosition 1: the request section and the
        /// evaluation epilogue. Locals start as null or zero so that a first entry and a resumed
        /// entry share one code path. Values survive a wait only through the context's push/pop
        /// stack, never through fields.
        /// </summary>
        private void Sequence_ReadData_Impl(SequenceContext context, IDataAccessServer dataAccessDeviceModel, IResourceManager resourceManager)
        {
            // [initialize local variables]
            DataReference[] dataReferences = null;
            ReadDataObjectsResponse readDataObjectsResponse = null;
            ReadResponseData readResponse = null;
            StringValue result_SessionDescription = null;
            BooleanValue result_Administrator = null;
            StringValue result_LoginLocation = null;
            DateTimeValue result_LoginTime = null;
            BooleanValue result_OEMService = null;
            StringValue result_ProjectName = null;
            StringValue result_UserName = null;
            LocalizedStringValue result_UserLevel = null;
            StringValue result_DeviceName = null;
            StringValue result_Vendor = null;
            StringValue result_Version = null;
            DataReference[] requestedReferences = null;
            ReadResponseData[] dataObjectReadResponseData = null;
            int i = 0;
            int clientReference = 0;
            object[] members_SessionDescription = null;
            object[] members_Administrator = null;
            object[] members_LoginLocation = null;
            object[] members_LoginTime = null;
            object[] members_OEMService = null;
            object[] members_ProjectName = null;
            object[] members_UserName = null;
            object[] members_UserLevel = null;
            object[] members_DeviceName = null;
            object[] members_Vendor = null;
            object[] members_Version = null;

            // [check parameters]
            if (context.ExecutionPosition < 0)
                throw new ExecutionNotStartedException();

            // [update state]
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;

            // [restore local variables]
            if (context.ExecutionPosition != 0)
            {
                // Pops in the exact reverse of the push order further down, because the stack is
                // last-in first-out: members_Version was pushed last, so it comes off first. A
                // local added or removed must change both lists in mirrored positions, or the
                // casts throw or values land in the wrong variables.
                members_Version = (object[])context.PopObject();
                members_Vendor = (object[])context.PopObject();
                members_DeviceName = (object[])context.PopObject();
                members_UserLevel = (object[])context.PopObject();
                members_UserName = (object[])context.PopObject();
                members_ProjectName = (object[])context.PopObject();
                members_OEMService = (object[])context.PopObject();
                members_LoginTime = (object[])context.PopObject();
                members_LoginLocation = (object[])context.PopObject();
                members_Administrator = (object[])context.PopObject();
                members_SessionDescription = (object[])context.PopObject();
                clientReference = (int)context.PopObject();
                i = (int)context.PopObject();
                dataObjectReadResponseData = (ReadResponseData[])context.PopObject();
                requestedReferences = (DataReference[])context.PopObject();
                result_Version = (StringValue)context.PopObject();
                result_Vendor = (StringValue)context.PopObject();
                result_DeviceName = (StringValue)context.PopObject();
                result_UserLevel = (LocalizedStringValue)context.PopObject();
                result_UserName = (StringValue)context.PopObject();
                result_ProjectName = (StringValue)context.PopObject();
                result_OEMService = (BooleanValue)context.PopObject();
                result_LoginTime = (DateTimeValue)context.PopObject();
                result_LoginLocation = (StringValue)context.PopObject();
                result_Administrator = (BooleanValue)context.PopObject();
                result_SessionDescription = (StringValue)context.PopObject();
                readResponse = (ReadResponseData)context.PopObject();
                readDataObjectsResponse = (ReadDataObjectsResponse)context.PopObject();
                dataReferences = (DataReference[])context.PopObject();
            }

            // Position 0 is a first entry and runs the request section. Position 1 is a resumed
            // entry after the host replied, so the request is skipped and control goes straight to
            // the epilogue.
            if (context.ExecutionPosition != 1)
            {
                // Any position beyond 1 means this two-section sequence already ran to its end.
                if (context.ExecutionPosition > 1)
                    throw new ExecutionFinishedException();

                // [section body]
                if (CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
                    System.Diagnostics.Debugger.Break();

                // [request data from host]
                requestedReferences = new DataReference[]
                {
                    new DataReference(new DataObjectReferenceValue(Ref_SessionDescription), (int)UserInformation.SessionDescription),
                    new DataReference(new DataObjectReferenceValue(Ref_Administrator), (int)UserInformation.Administrator),
                    new DataReference(new DataObjectReferenceValue(Ref_LoginLocation), (int)UserInformation.LoginLocation),
                    new DataReference(new DataObjectReferenceValue(Ref_LoginTime), (int)UserInformation.LoginTime),
                    new DataReference(new DataObjectReferenceValue(Ref_OEMService), (int)UserInformation.OEMService),
                    new DataReference(new DataObjectReferenceValue(Ref_ProjectName), (int)UserInformation.ProjectName),
                    new DataReference(new DataObjectReferenceValue(Ref_UserName), (int)UserInformation.UserName),
                    new DataReference(new DataObjectReferenceValue(Ref_UserLevel), (int)UserInformation.UserLevelText),
                    new DataReference(new DataObjectReferenceValue(Ref_DeviceName), (int)DeviceApplicationInformation.DeviceName),
                    new DataReference(new DataObjectReferenceValue(Ref_Vendor), (int)DeviceApplicationInformation.Vendor),
                    new DataReference(new DataObjectReferenceValue(Ref_Version), (int)DeviceApplicationInformation.Version),
                };
                // The request goes out through dataReferences. requestedReferences keeps the same
                // array and is saved with the other locals.
                dataReferences = requestedReferences;
                Log.Trace(this, "Requesting user information and device application information from host ...");
                // Sends all eleven reads in one call, tagged with the context's request
                // identifier. The host replies with one item per data object, each carrying the
                // client reference given here.
                dataAccessDeviceModel.ReadDataObjectsRequest(context.RequestIdentifier, dataReferences);
                // Marks a suspension point. The request is already sent, so a resumed entry must
                // not send it again; that is why position 1 skips this section.
                context.Yield();

                // [wait for host]
                if (context.WaitForResponse(1))
                {
                    // [save local variables]
                    context.PushObject(dataReferences);
                    context.PushObject(readDataObjectsResponse);
                    context.PushObject(readResponse);
                    context.PushObject(result_SessionDescription);
                    context.PushObject(result_Administrator);
                    context.PushObject(result_LoginLocation);
                    context.PushObject(result_LoginTime);
                    context.PushObject(result_OEMService);
                    context.PushObject(result_ProjectName);
                    context.PushObject(result_UserName);
                    context.PushObject(result_UserLevel);
                    context.PushObject(result_DeviceName);
                    context.PushObject(result_Vendor);
                    context.PushObject(result_Version);
                    context.PushObject(requestedReferences);
                    context.PushObject(dataObjectReadResponseData);
                    context.PushObject(i);
                    context.PushObject(clientReference);
                    context.PushObject(members_SessionDescription);
                    context.PushObject(members_Administrator);
                    context.PushObject(members_LoginLocation);
                    context.PushObject(members_LoginTime);
                    context.PushObject(members_OEMService);
                    context.PushObject(members_ProjectName);
                    context.PushObject(members_UserName);
                    context.PushObject(members_UserLevel);
                    context.PushObject(members_DeviceName);
                    context.PushObject(members_Vendor);
                    context.PushObject(members_Version);
                    // Puts the services back into the parameter array, so that on the next entry
                    // the proxy casts the same two objects at indices 0 and 1.
                    context.SequenceParameters[0] = dataAccessDeviceModel;
                    context.SequenceParameters[1] = resourceManager;
                    // Returns with the state saved. A later entry with ExecutionPosition 1
                    // restores the stack and continues at the epilogue.
                    return;
                }
                // When WaitForResponse reports no need to suspend, nothing is pushed and this same
                // call falls through to the evaluation below.
                context.BreakAfterYield = true;
            }

            // [section epilogue]
            if (CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
                System.Diagnostics.Debugger.Break();

            // [evaluate response]
            if (context.ExecutionResult.IsSuccessful())
            {
                // Reached on the resumed entry or on the fall-through above. The typed response is
                // rebuilt from the execution result the runtime stored on the context.
                readDataObjectsResponse = ReadDataObjectsResponse.FromResult(context.ExecutionResult);
                dataObjectReadResponseData = readDataObjectsResponse.DataObjects;
                // Reply items are handled in whatever order the host returns them, because each is
                // matched by its client reference and not by its position. A reference missing
                // from the reply leaves its property unchanged. A repeated reference overwrites
                // the property, so the last occurrence wins.
                for (i = 0; i < dataObjectReadResponseData.Length; i++)
                {
                    readResponse = dataObjectReadResponseData[i];
                    // The integer set in the request; for example, a reply item carrying 9 was
                    // requested as DeviceTypeInformation.Vendor and is stored in DeviceTypeVendor.
                    clientReference = readResponse.ClientReference;
                    switch (clientReference)
                    {
                        // SessionDescription
                        case (int)UserInformation.SessionDescription:
                            {
                                // The as cast yields null when the host sends another value type.
                                // The contract check on the one-element array stops on that null
                                // before the .Value access below would throw.
                                result_SessionDescription = readResponse.Value as StringValue;
                                members_SessionDescription = new object[] { result_SessionDescription };
                                DbC.RequireMemberNotNull(this, members_SessionDescription);
                                SessionDescription = result_SessionDescription.Value;
                            }
                            break;

                        // Administrator
                        case (int)UserInformation.Administrator:
                            {
                                // Same pattern for a flag: a reply that is not a BooleanValue
                                // becomes null and is caught by the check before IsAdministrator
                                // is set.
                                result_Administrator = readResponse.Value as BooleanValue;
                                members_Administrator = new object[] { result_Administrator };
                                DbC.RequireMemberNotNull(this, members_Administrator);
                                IsAdministrator = result_Administrator.Value;
                            }
                            break;

                        // LoginLocation
                        case (int)UserInformation.LoginLocation:
                            {
                                result_LoginLocation = readResponse.Value as StringValue;
                                members_LoginLocation = new object[] { result_LoginLocation };
                                DbC.RequireMemberNotNull(this, members_LoginLocation);
                                LoginLocation = result_LoginLocation.Value;
                            }
                            break;

                        // LoginTime
                        case (int)UserInformation.LoginTime:
                            {
                                // The DateTimeValue wrapper is unwrapped into a plain DateTime; if
                                // the cast fails, the check stops before LoginTime is overwritten.
                                result_LoginTime = readResponse.Value as DateTimeValue;
                                members_LoginTime = new object[] { result_LoginTime };
                                DbC.RequireMemberNotNull(this, members_LoginTime);
                                LoginTime = result_LoginTime.Value;
                            }
                            break;

                        // OEMService
                        case (int)UserInformation.OEMService:
                            {
                                result_OEMService = readResponse.Value as BooleanValue;
                                members_OEMService = new object[] { result_OEMService };
                                DbC.RequireMemberNotNull(this, members_OEMService);
                                IsOEMService = result_OEMService.Value;
                            }
                            break;

                        // ProjectName
                        case (int)UserInformation.ProjectName:
                            {
                                result_ProjectName = readResponse.Value as StringValue;
                                members_ProjectName = new object[] { result_ProjectName };
                                DbC.RequireMemberNotNull(this, members_ProjectName);
                                ProjectName = result_ProjectName.Value;
                            }
                            break;

                        // UserName
                        case (int)UserInformation.UserName:
                            {
                                result_UserName = readResponse.Value as StringValue;
                                members_UserName = new object[] { result_UserName };
                                DbC.RequireMemberNotNull(this, members_UserName);
                                UserName = result_UserName.Value;
                            }
                            break;

                        // UserLevel
                        case (int)UserInformation.UserLevelText:
                            {
                                result_UserLevel = readResponse.Value as LocalizedStringValue;
                                members_UserLevel = new object[] { result_UserLevel };
                                DbC.RequireMemberNotNull(this, members_UserLevel);
                                // The host returns a resource key, not display text. UserLevel
                                // holds the string the resource manager returns for that key, so
                                // it depends on the manager's current culture.
                                UserLevel = resourceManager.GetString(result_UserLevel.Value);
                            }
                            break;

                        // DeviceName
                        case (int)DeviceApplicationInformation.DeviceName:
                            {
                                result_DeviceName = readResponse.Value as StringValue;
                                members_DeviceName = new object[] { result_DeviceName };
                                DbC.RequireMemberNotNull(this, members_DeviceName);
                                DeviceTypeName = result_DeviceName.Value;
                            }
                            break;

                        // Vendor
                        case (int)DeviceApplicationInformation.Vendor:
                            {
                                result_Vendor = readResponse.Value as StringValue;
                                members_Vendor = new object[] { result_Vendor };
                                DbC.RequireMemberNotNull(this, members_Vendor);
                                DeviceTypeVendor = result_Vendor.Value;
                            }
                            break;

                        // Version
                        case (int)DeviceApplicationInformation.Version:
                            {
                                result_Version = readResponse.Value as StringValue;
                                members_Version = new object[] { result_Version };
                                DbC.RequireMemberNotNull(this, members_Version);
                                DeviceTypeVersion = result_Version.Value;
                            }
                            break;

                        // [unknown]
                        default:
                            // Any reference outside 0 to 10, for example 11, matches no case and
                            // is reported as a contract failure, naming the unexpected number in
                            // the message.
                            DbC.Fail(this, "unknown client reference: " + readResponse.ClientReference);
                            break;
                    }
                }

                // [log statement]
                Log.Trace(this, "Successfully retrieved user information and device application information from host!");
            }
            else
            {
                // The failure becomes the sequence's result, so the caller does not go on with
                // the properties at their default or earlier values.
                Log.Error(this, "Reading user information and device application information from host failed", context.ExecutionResult.Result.ResponseCode);
                // The success branch sets no sequence result in this method, so only this failure
                // path records a response code.
                context.SetSequenceResult(context.ExecutionResult.Result.ResponseCode);
            }

            // [update state]
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

    }
}
