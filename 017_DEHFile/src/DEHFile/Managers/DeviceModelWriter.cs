/*
 * Writes the content of a DEH file into an offline device model through an IDataAccessServer,
 * using resumable sequences driven by CoRoutine. Sequence_WriteDeviceModel picks a path by file
 * format. For Binary and ASCII files it restores header options, reads the upload menu, lets a
 * DataReader write it and can then restore FF block headers. For xDEH files it reads the menu
 * structure and writes each parameter value the file holds. Every sequence has a starter, a proxy
 * and an Impl: the starter passes its arguments to StartSequence, the proxy unpacks them by index,
 * and the Impl resumes at context.ExecutionPosition, saving its locals and parameters before each
 * suspension and popping them in reverse on re-entry.
 */
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.EDDDataTypes.Structure;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Localization;
using CoDIA.Infrastructure.Logging;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using DEHFileResources;
using EH.DeviceModel.DataAccess.Common;
using EH.DeviceModel.DataAccess.Data;
using EH.DeviceModel.DataAccess.Data.FileStructure;
using EH.DeviceModel.DataAccess.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using Infrastructure = BribeVik.Infrastructure;
using BinaryHeader = EH.DeviceModel.DataAccess.Data.BinaryHeader;
using DataAccessClientData = CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData;

namespace DEHFile.Managers
{
    /// <summary>
    /// API to write DEH file contend into offline device model.
    /// </summary>
    public class DeviceModelWriter
    {

        public delegate void SetInfoTextDelegate(LocalizedString value, InfoTextClassification classification, string hint);
        /// <summary>
        /// Receives localized status and failure texts from the write sequences. The hint is empty
        /// for progress messages and holds a printed exception for failures.
        /// </summary>
        public event SetInfoTextDelegate OnInfoTextUpdate;
        private void SetInfoText(LocalizedString value, InfoTextClassification classification, string hint)
        {
            // Without a subscriber the message is dropped, and the sequences run the same either
            // way.
            if (OnInfoTextUpdate != null)
                OnInfoTextUpdate(value, classification, hint);
        }


        /// <summary>
        /// Gets the number of failed write attempts.
        /// </summary>
        public int FailedWriteAttemptCount
        {
            get { return _FailedWriteAttemptCount; }
        }

        /// <summary>
        /// Set only at step 3 of the standard-reduced sequence, from the DataReader's own counter
        /// after its menu write has finished. The xDEH path, and runs that fail before that step,
        /// keep whatever value an earlier run left.
        /// </summary>
        private int _FailedWriteAttemptCount;

        /// <summary>
        /// Shared start for every sequence. It records which proxy CoRoutine must call for this
        /// context and hands over the arguments, which the proxy later finds in SequenceParameters.
        /// </summary>
        private static void StartSequence(SequenceContext context, SequenceFunction function, params object[] parameters)
        {
            // A null context is replaced by a fresh one, so a top-level caller need not create it.
            // The nested starters here always pass context.NewChild().
            if (context == null)
                context = new SequenceContext();
            // A finished context cannot be reused; the caller must pass a new one or null.
            if (context.IsDisposed())
                throw new ObjectDisposedException("SequenceContext", "Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null to start sequence again.");
            // The function must be set before ExecuteSequence, because CoRoutine invokes the
            // sequence through the context, both now and on every later resume.
            context.ContextInformation.SequenceFunction = function;
            CoRoutine.ExecuteSequence(context, parameters);
        }

        /// <summary>
        /// Writes the arguments back into SequenceParameters at their original indices before a
        /// suspension, so the proxy can recast them on resume. The order must match the proxy's
        /// casts; for example, index 3 of the write sequence is the saveOldNames bool.
        /// </summary>
        private static void StoreParameters(SequenceContext context, params object[] parameters)
        {
            for (int index = 0; index < parameters.Length; index++)
                context.SequenceParameters[index] = parameters[index];
        }

        /// <summary>
        /// Yields after a child sequence or data access request has been issued. True means the
        /// response is still outstanding: the caller must save its state and return, and it is
        /// re-entered at the given position. False means the response is already there:
        /// BreakAfterYield is set and the caller continues synchronously, advancing its local
        /// position itself.
        /// </summary>
        private static bool YieldUntilResponse(SequenceContext context, int position)
        {
            context.Yield();
            if (context.WaitForResponse(position))
                return true;
            context.BreakAfterYield = true;
            return false;
        }

        /// <summary>
        /// Checks the coroutine diagnostics and breaks into the debugger when an automatic
        /// breakpoint is due for this context. It is called at the start of each resumable step.
        /// </summary>
        private static void BreakIfRequested(SequenceContext context)
        {
            if (CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
                System.Diagnostics.Debugger.Break();
        }

        /// <summary>
        /// Public entry point. All arguments travel through StartSequence, and the sequence may
        /// suspend several times before it finishes.
        /// </summary>
        public void Sequence_WriteDeviceModel(SequenceContext context, Content dehFile, IResourceManager resourceManager, Hashtable nameMapping, bool saveOldNames, string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, string uploadMenu, IDataAccessServer dataAccessDeviceModel, string headerOptions, ProgressManagerConnector progressConnector, bool restoreFFBlocks)
        {
            StartSequence(context, new SequenceFunction(Sequence_WriteDeviceModel_Proxy),
                dehFile, resourceManager, nameMapping, saveOldNames, unitForDisplay_ft_in_8, unitForDisplay_ft_in_16,
                uploadMenu, dataAccessDeviceModel, headerOptions, progressConnector, restoreFFBlocks);
        }

        /// <summary>
        /// Unpacks the arguments stored by StartSequence or StoreParameters. Each cast depends on
        /// the index order used there, so a new parameter must be added in the starter, here and in
        /// suspend.
        /// </summary>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_WriteDeviceModel_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_WriteDeviceModel_Impl(context, (Content)parameters[0], (IResourceManager)parameters[1], (Hashtable)parameters[2], (bool)parameters[3], (string)parameters[4], (string)parameters[5], (string)parameters[6], (IDataAccessServer)parameters[7], (string)parameters[8], (ProgressManagerConnector)parameters[9], (bool)parameters[10]);
        }

        /// <summary>
        /// Dispatcher with three positions. Position 0 starts the child sequence for the file
        /// format; 1 and 2 are the resume points after the standard-reduced child and the xDEH
        /// child. Only fileType is kept across suspensions.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_WriteDeviceModel_Impl(SequenceContext context, Content dehFile, IResourceManager resourceManager, Hashtable nameMapping, bool saveOldNames, string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, string uploadMenu, IDataAccessServer dataAccessDeviceModel, string headerOptions, ProgressManagerConnector progressConnector, bool restoreFFBlocks)
        {
            // A negative position means the coroutine has not been started for this context.
            int position = context.ExecutionPosition;
            if (position < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;
            BinaryHeader.FileType fileType = default(BinaryHeader.FileType);
            // On resume, the saved file type is popped before the range check; it is the only
            // value this method pushes.
            if (position != 0)
                fileType = (BinaryHeader.FileType)context.PopObject();
            // Positions above 2 have no resume point here.
            if (position > 2)
                throw new ExecutionFinishedException();

            // Saves the state needed for re-entry. It runs only when a yield actually suspends.
            Action suspend = delegate
            {
                context.PushObject(fileType);
                StoreParameters(context, dehFile, resourceManager, nameMapping, saveOldNames, unitForDisplay_ft_in_8, unitForDisplay_ft_in_16,
                    uploadMenu, dataAccessDeviceModel, headerOptions, progressConnector, restoreFFBlocks);
            };

            if (position == 0)
            {
                BreakIfRequested(context);
                // The format stored in the file decides the path; Binary and ASCII share the
                // standard-reduced writer.
                fileType = dehFile.FileFormat;
                switch (fileType)
                {
                    case BinaryHeader.FileType.Binary:
                    case BinaryHeader.FileType.ASCII:
                        // Starts the child on a new child context. Header options, units, progress
                        // and restoreFFBlocks are used only on this path.
                        Sequence_WriteDeviceModel_StandardReduced(
                            context.NewChild(),
                            dehFile,
                            resourceManager,
                            nameMapping,
                            saveOldNames,
                            unitForDisplay_ft_in_8,
                            unitForDisplay_ft_in_16,
                            uploadMenu,
                            dataAccessDeviceModel,
                            headerOptions,
                            progressConnector,
                            restoreFFBlocks
                            );
                        // Resume point 1: if the child finishes asynchronously, this method is
                        // re-entered at position 1 and falls through to the final step.
                        if (YieldUntilResponse(context, 1))
                        {
                            suspend();
                            return;
                        }
                        break;
                    case BinaryHeader.FileType.xDEH:
                        // The xDEH path needs only the file, the data access server, the upload
                        // menu reference and the name mapping.
                        Sequence_WriteDeviceModel_xDEH(
                            context.NewChild(),
                            dehFile,
                            dataAccessDeviceModel,
                            uploadMenu,
                            nameMapping
                            );
                        // Resume point 2, handled the same way as point 1.
                        if (YieldUntilResponse(context, 2))
                        {
                            suspend();
                            return;
                        }
                        break;
                    // Any other format ends the sequence at once with an error result, and nothing
                    // is written to the device model.
                    default:
                        Log.Error(this, "Sequence_WriteDeviceModel: Unknown file type " + dehFile.FileFormat);
                        context.SetSequenceResult(new CoDIAException("Sequence_WriteDeviceModel: Unknown file type " + dehFile.FileFormat));
                        context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
                        return;
                }
            }
            // Reached after either child completes, synchronously or on resume. The child's own
            // result is not examined again here.
            BreakIfRequested(context);
            context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
        }

        /// <summary>
        /// Standard-reduced writer for Binary and ASCII files, started as a child of the
        /// dispatcher.
        /// </summary>
        private void Sequence_WriteDeviceModel_StandardReduced(SequenceContext context, Content dehfile,
            IResourceManager resourceManager, Hashtable nameMapping, bool saveOldNames, string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16,
            string uploadMenuReference, IDataAccessServer dataAccessDeviceModel, string headerOptions,
             ProgressManagerConnector progressConnector, bool restoreFFBlocks)
        {
            StartSequence(context, new SequenceFunction(Sequence_WriteDeviceModel_StandardReduced_Proxy),
                dehfile, resourceManager, nameMapping, saveOldNames, unitForDisplay_ft_in_8, unitForDisplay_ft_in_16,
                uploadMenuReference, dataAccessDeviceModel, headerOptions, progressConnector, restoreFFBlocks);
        }

        /// <summary>
        /// Same unpacking scheme as the dispatcher's proxy, in the argument order of
        /// Sequence_WriteDeviceModel_StandardReduced.
        /// </summary>
        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_WriteDeviceModel_StandardReduced_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_WriteDeviceModel_StandardReduced_Impl(context, (Content)parameters[0], (IResourceManager)parameters[1], (Hashtable)parameters[2], (bool)parameters[3], (string)parameters[4], (string)parameters[5], (string)parameters[6], (IDataAccessServer)parameters[7], (string)parameters[8], (ProgressManagerConnector)parameters[9], (bool)parameters[10]);
        }

        /// <summary>
        /// Four steps with resume points 1 to 4: restore header options (1), read the upload menu
        /// (2), let the DataReader write the menu (3), and restore FF blocks (4) when
        /// restoreFFBlocks is set. When a yield completes synchronously, the step sets position
        /// itself, so the next step's block runs in either case.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_WriteDeviceModel_StandardReduced_Impl(SequenceContext context, Content dehfile,
            IResourceManager resourceManager, Hashtable nameMapping, bool saveOldNames, string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16,
            string uploadMenuReference, IDataAccessServer dataAccessDeviceModel, string headerOptions,
             ProgressManagerConnector progressConnector, bool restoreFFBlocks)
        {
            int position = context.ExecutionPosition;
            if (position < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;
            CoDIAException result = null;
            DataReader standardReducedDataReader = null;
            EDDMenu uploadMenuContent = null;
            DataObjectReferenceValue doref = null;
            DataReference[] drefs = null;
            // Popped in the reverse of the push order in suspend, because the context stores them
            // as a stack.
            if (position != 0)
            {
                drefs = (DataReference[])context.PopObject();
                doref = (DataObjectReferenceValue)context.PopObject();
                uploadMenuContent = (EDDMenu)context.PopObject();
                standardReducedDataReader = (DataReader)context.PopObject();
                result = (CoDIAException)context.PopObject();
            }
            // Position 4 is the last resume point.
            if (position > 4)
                throw new ExecutionFinishedException();

            Action suspend = delegate
            {
                context.PushObject(result);
                context.PushObject(standardReducedDataReader);
                context.PushObject(uploadMenuContent);
                context.PushObject(doref);
                context.PushObject(drefs);
                StoreParameters(context, dehfile, resourceManager, nameMapping, saveOldNames, unitForDisplay_ft_in_8, unitForDisplay_ft_in_16,
                    uploadMenuReference, dataAccessDeviceModel, headerOptions, progressConnector, restoreFFBlocks);
            };

            // Positions 0 to 2 share this block; the nested tests let a resumed call skip the
            // steps already done.
            if (position <= 2)
            {
                if (position <= 1)
                {
                    if (position == 0)
                    {
                        BreakIfRequested(context);
                        result = CoDIAException.Success;
                        // The reader works on the standard-reduced part of the file and gets the
                        // name mapping, saveOldNames and the two feet-inch display units.
                        standardReducedDataReader = new DataReader(resourceManager, nameMapping, dehfile.FileFormat, saveOldNames, Content.GetStandardReducedDEHFrom(dehfile), unitForDisplay_ft_in_8, unitForDisplay_ft_in_16);
                        // result was just set to Success, so the header option restore always
                        // starts.
                        if (result == CoDIAException.Success)
                        {
                            // Restore header options if wanted
                            Sequence_RestoreHeaderOptions(
                                context.NewChild(),
                                dehfile, headerOptions, nameMapping, dataAccessDeviceModel);
                            // The header option child's result is not read; the menu read follows
                            // whatever that child reported.
                            if (YieldUntilResponse(context, 1))
                            {
                                suspend();
                                return;
                            }
                            // Set when the child finished synchronously, so the step-1 code below
                            // runs in the same call.
                            position = 1;
                        }
                    }
                    if (position == 1)
                        BreakIfRequested(context);
                    uploadMenuContent = null; // delete reference do old menu
                    // result is still Success on every path that reaches this point, since only
                    // step 2 changes it.
                    if (result == CoDIAException.Success)
                    {
                        // Read device model menu
                        doref = new DataObjectReferenceValue(uploadMenuReference);
                        // A single reference with client reference 0, so the answer is expected in
                        // DataObjects[0].
                        drefs = new DataReference[]{
                                new DataReference(doref, 0)
                            };

                        Log.Trace(this, "Trying to read upload menu content ...");

                        dataAccessDeviceModel.ReadDataObjectsRequest(context.RequestIdentifier, drefs);

                        // Resume point 2 waits for the menu read response.
                        if (YieldUntilResponse(context, 2))
                        {
                            suspend();
                            return;
                        }
                        position = 2;
                    }
                }

                if (position == 2)
                {
                    BreakIfRequested(context);

                    // A failed read turns result into an error. Steps 3 and 4 are then skipped,
                    // and the sequence ends without writing.
                    if (!context.ExecutionResult.IsSuccessful())
                    {
                        Log.Error(this, "Could not read upload menu!" + uploadMenuReference, context.ExecutionResult.Result.ResponseCode);
                        result = new CannotExecuteFunctionException("Could not read upload menu!", context.ExecutionResult.Result.ResponseCode);
                        SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_RESTORING_FAILED", "97bf7b10-ab8f-4415-b82f-358e909112ec", "Restoring failed!", "information is displayed if device model error occurs."), InfoTextClassification.SolveProblem, Infrastructure.PrintException(result));
                    }
                    else
                    {
                        // The first data object must be an EDDMenu; any other value becomes null
                        // through 'as' and fails the non-null contract check.
                        uploadMenuContent = DataAccessClientData.ReadDataObjectsResponse.FromResult(context.ExecutionResult).DataObjects[0].Value as EDDMenu;
                        DbC.RequireParameterNotNull(this, uploadMenuContent);
                    }

                    if (result == CoDIAException.Success)
                        Log.Trace(this, "Successfully read upload menu content: " + uploadMenuReference);
                }

                // Also reached from position 0 or 1 when the earlier steps completed
                // synchronously, because position was advanced above.
                if (result == CoDIAException.Success)
                {
                    Log.Trace(this, "Starting to write file data to device model ...");
                    SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "RESTORE_FILE_UDMGRSTATUS_2", "83fa6436-ab52-42e9-8958-ad6049227ebd", "Restoring parameters", "Status message string of Restore File Context."), InfoTextClassification.Progress, String.Empty);
                    // The reader's counter is reset before each write, so the count copied at step
                    // 3 covers only this run.
                    standardReducedDataReader.FailedWriteAttemptCount = 0;
                    // The DataReader runs its own child sequence over the menu and reports
                    // progress over the full 0 to 100 interval.
                    standardReducedDataReader.Sequence_WriteDeviceModelMenu(context.NewChild(), dataAccessDeviceModel, uploadMenuContent, progressConnector, new ProgressInterval(0, 100));
                    if (YieldUntilResponse(context, 3))
                    {
                        suspend();
                        return;
                    }
                    position = 3;
                }
            }

            // Reached on resume at 3 or after the write completed synchronously. If the menu read
            // failed, position is still 2 and this block is skipped.
            if (position == 3)
            {
                BreakIfRequested(context);
                Log.Trace(this, "... finished to write file data to device model.");
                // Exposed to the caller through FailedWriteAttemptCount.
                _FailedWriteAttemptCount = standardReducedDataReader.FailedWriteAttemptCount;
            }

            // position <= 3 excludes only a resume at 4, which has already done this step. A
            // failure in an earlier step stops it through result.
            if (position <= 3 &&
                result == CoDIAException.Success &&
                restoreFFBlocks)
            {
                Log.Trace(this, "Write the FF block information from file to offline");
                // Writes the FF block header entries of the file into the offline model; see
                // Sequence_RestoreBlocks.
                Sequence_RestoreBlocks(context.NewChild(), dataAccessDeviceModel, dehfile);
                if (YieldUntilResponse(context, 4))
                {
                    suspend();
                    return;
                }
                position = 4;
            }

            // A failed block restore is only logged; it does not change result or stop the
            // sequence.
            if (position == 4)
            {
                BreakIfRequested(context);
                if (!context.ExecutionResult.IsSuccessful())
                    Log.Error(this, "Could not restore FF block information!", context.ExecutionResult.Result.ResponseCode);
            }

            // This method sets no sequence result; errors are reported through the log and
            // OnInfoTextUpdate.
            context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
        }

        /// <summary>
        /// Copies selected option values from the file header into device model parameters.
        /// headerOptions is a ';'-separated list of the names to restore, and an empty string
        /// restores nothing.
        /// </summary>
        private void Sequence_RestoreHeaderOptions(SequenceContext context, Content dehFile, string headerOptions, Hashtable nameMapping, IDataAccessServer dataAccessDeviceModel)
        {
            StartSequence(context, new SequenceFunction(Sequence_RestoreHeaderOptions_Proxy),
                dehFile, headerOptions, nameMapping, dataAccessDeviceModel);
        }

        [SynchronousExecutionAllowed]
        [SequenceImplementationFound]
        private void Sequence_RestoreHeaderOptions_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_RestoreHeaderOptions_Impl(context, (Content)parameters[0], (string)parameters[1], (Hashtable)parameters[2], (IDataAccessServer)parameters[3]);
        }

        /// <summary>
        /// Three positions. Position 0 matches the options and issues a read of their current
        /// values; 1 converts the values and issues the write; 2 finishes after the write response.
        /// The current values are read only to learn each parameter's EDD type.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_RestoreHeaderOptions_Impl(SequenceContext context, Content dehFile, string headerOptions, Hashtable nameMapping, IDataAccessServer dataAccessDeviceModel)
        {
            int position = context.ExecutionPosition;
            if (position < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;
            CoDIAException result = null;
            Hashtable optionParameters = null;
            DataReference[] refArray = null;
            // Popped in reverse of the push order in suspend.
            if (position != 0)
            {
                refArray = (DataReference[])context.PopObject();
                optionParameters = (Hashtable)context.PopObject();
                result = (CoDIAException)context.PopObject();
            }
            if (position > 2)
                throw new ExecutionFinishedException();

            Action suspend = delegate
            {
                context.PushObject(result);
                context.PushObject(optionParameters);
                context.PushObject(refArray);
                StoreParameters(context, dehFile, headerOptions, nameMapping, dataAccessDeviceModel);
            };

            if (position == 0)
            {
                BreakIfRequested(context);
                result = CoDIAException.Success;
                // Stays false when there is nothing to restore; the sequence then finishes with
                // Success and no device access.
                bool readOptionParameters = false;
                // check if header options shall be restored
                if (headerOptions != string.Empty)
                {
                    // extract header option list
                    optionParameters = new Hashtable();
                    // Stays empty for an empty headerOptions, though the enclosing check already
                    // excludes that case.
                    string[] headerOptionList = new string[0];
                    if (headerOptions != string.Empty)
                    {
                        char[] delimiterChars = new char[] { ';' };
                        // Example: "A;B" gives ["A", "B"]. Empty entries, such as the one after a
                        // trailing ';', are kept and match only an option whose mapped ID is
                        // empty.
                        headerOptionList = headerOptions.Split(delimiterChars);
                    }
                    // check, if option parameters are contained in file
                    if (dehFile.Error.NoError())
                    {
                        // Options are taken only from a file without errors; a null option list
                        // leaves readOptionParameters false.
                        FileHeader.Options headerOptionsFromFile = dehFile.Options;
                        if (headerOptionsFromFile != null &&
                            headerOptionsFromFile.Option != null)
                        {
                            FileHeader.Option[] optionsFromFile = headerOptionsFromFile.Option;
                            /* check mapping table for device model parameter reference
                             * of the file option parameters and check mapping table
                             * for device model parameter reference of header
                             * option parameters
                             */
                            for (int fileOptionsIndex = 0; fileOptionsIndex < optionsFromFile.Length; fileOptionsIndex++)
                            {
                                // Each file option is compared with each configured name, after
                                // its ID is translated through nameMapping when a mapping entry
                                // exists.
                                for (int headerOptionIndex = 0; headerOptionIndex < headerOptionList.Length; headerOptionIndex++)
                                {
                                    string key = optionsFromFile[fileOptionsIndex].ID;
                                    // IDs without a mapping entry are compared unchanged.
                                    if (nameMapping.ContainsKey(key))
                                        key = nameMapping[key] as string;
                                    if (headerOptionList[headerOptionIndex] == key)
                                    {
                                        if (Log.IsEnabledFor.Debug(this))
                                            Log.Debug(this, "Restore option parameter " + key + " with the value " + optionsFromFile[fileOptionsIndex].Value);
                                        // Keys are device model names. Hashtable.Add throws
                                        // ArgumentException for a key already present, for example
                                        // when a name appears twice in headerOptions or two file
                                        // IDs map to the same name.
                                        optionParameters.Add(key, optionsFromFile[fileOptionsIndex].Value);
                                    }
                                }
                            }
                            // Example: headerOptions "A;B" with file options X (mapped to A, value
                            // "5") and C (no mapping) gives {A: "5"}. If nothing matches, only an
                            // error is logged and the sequence ends with Success.
                            if (optionParameters.Keys.Count == 0)
                            {
                                Log.Error(this, "No options in file fit to the options in file");
                            }
                            else
                            {
                                readOptionParameters = true;
                            }
                        }
                    }
                    else
                    {
                        // With an erroneous file, optionParameters stays empty but the flow
                        // continues. An empty read and then an empty write are issued, and the
                        // file error is returned unless the empty read fails.
                        result = new CoDIAException("Error in file: " + dehFile.Error);
                        readOptionParameters = true;
                    }
                }

                if (!readOptionParameters)
                {
                    context.SetSequenceResult(result);
                    context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
                    return;
                }

                // The loop index is also the client reference, so each response entry can be
                // matched back to refArray.
                refArray = new DataReference[optionParameters.Keys.Count];
                int index = 0;
                foreach (string curOptionPar in optionParameters.Keys)
                {
                    refArray[index] = new DataReference(new DataObjectReferenceValue(curOptionPar), index);
                    index += 1;
                }
                // Reads the current values; only their EDD types are used below.
                dataAccessDeviceModel.ReadDataObjectsRequest(context.RequestIdentifier, refArray);
                if (YieldUntilResponse(context, 1))
                {
                    suspend();
                    return;
                }
                position = 1;
            }

            if (position == 1)
            {
                BreakIfRequested(context);
                DataAccessClientData.ReadDataObjectsResponse readDataObjectsResponse = DataAccessClientData.ReadDataObjectsResponse.FromResult(context.ExecutionResult);
                // An unsuccessful read ends the sequence with an error pointing at the
                // HeaderOptions configuration, because no value can be converted without the
                // types.
                if (!readDataObjectsResponse.IsSuccessful())
                {
                    result = new CoDIAException("Cannot read XML header option parameters. Check in ApplicationServerConf.xml attribute \"HeaderOptions\" of module UploadDownloadManagerBO");
                    context.SetSequenceResult(result);
                    context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
                    return;
                }

                WriteRequestData[] writeDataRequests = new WriteRequestData[refArray.Length];
                for (int referenceValueIndex = 0; referenceValueIndex < refArray.Length; referenceValueIndex++)
                {
                    // ClientReference maps each response entry back to its request, so the
                    // response order need not match refArray.
                    int writeRequestsIndex = readDataObjectsResponse.DataObjects[referenceValueIndex].ClientReference;
                    DataObjectReferenceValue curRefVal = refArray[writeRequestsIndex].DataObjectReference;
                    CoDIAValue curParValue = readDataObjectsResponse.DataObjects[referenceValueIndex].Value;
                    EDDType curOptionParType = CoDIAValueTypeConverter.ToEDDType(curParValue);
                    // Looks up the configured string by the reference's text, which is the key
                    // added to optionParameters above.
                    string curOptionParValue = optionParameters[curRefVal.ToString()] as string;
                    try
                    {
                        // Example: for a u8 parameter, "300" overflows Convert.ToByte. The catch
                        // records an error, and curParValue keeps the value just read, so that
                        // value is written back unchanged.
                        curParValue = GetCoDIAValue(curOptionParType, curOptionParValue, curRefVal.ToString());
                    }
                    catch
                    {
                        result = new CoDIAException(string.Format("Cannot create a CoDIAvalue of option parameter {0} of type {1} with value {2}", curRefVal, curOptionParType, curOptionParValue));
                    }
                    // A write is built for every entry, even after a conversion error; the
                    // position in writeDataRequests follows the response order.
                    writeDataRequests[referenceValueIndex] = new WriteRequestData(curRefVal, writeRequestsIndex, curParValue);
                }
                // After the write, result alone decides the outcome; the write response is not
                // examined.
                dataAccessDeviceModel.WriteDataObjectsRequest(context.RequestIdentifier, writeDataRequests);
                if (YieldUntilResponse(context, 2))
                {
                    suspend();
                    return;
                }
            }

            // Reached after step 1 completes synchronously or on resume at position 2.
            BreakIfRequested(context);
            context.SetSequenceResult(result);
            context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
        }

        /// <summary>
        /// Converts an option's text into a value of the parameter's integer EDD type using
        /// Convert, which follows the current culture. Only the six signed and unsigned 8- to
        /// 32-bit types are handled. Non-numeric text throws FormatException and out-of-range text
        /// throws OverflowException, both caught by the caller; a null string converts to 0.
        /// </summary>
        private CoDIAValue GetCoDIAValue(EDDType valType, string rawValue, string parameterRef)
        {
            CoDIAValue parValue = null;
            switch (valType)
            {
                case EDDType.i8:
                    parValue = new I8Value(Convert.ToSByte(rawValue));
                    break;
                case EDDType.i16:
                    parValue = new I16Value(Convert.ToInt16(rawValue));
                    break;
                case EDDType.i32:
                    parValue = new I32Value(Convert.ToInt32(rawValue));
                    break;
                case EDDType.u8:
                    parValue = new U8Value(Convert.ToByte(rawValue));
                    break;
                case EDDType.u16:
                    parValue = new U16Value(Convert.ToUInt16(rawValue));
                    break;
                case EDDType.u32:
                    parValue = new U32Value(Convert.ToUInt32(rawValue));
                    break;
                default:
                    // Any other type is reported through DbC.Fail; if that call returns, the
                    // result is null.
                    DbC.Fail(this, String.Format("Option parameter {0}: type {1} is not yet supported", parameterRef, valType));
                    break;
            }
            return parValue;
        }

        /// <summary>
        /// Writes each FF block header of the file to that block's reference in the offline model,
        /// one write request per block.
        /// </summary>
        public void Sequence_RestoreBlocks(SequenceContext context, IDataAccessServer daserver, Content dehFile)
        {
            StartSequence(context, new SequenceFunction(Sequence_RestoreBlocks_Proxy), daserver, dehFile);
        }

        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_RestoreBlocks_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_RestoreBlocks_Impl(context, (IDataAccessServer)parameters[0], (Content)parameters[1]);
        }

        /// <summary>
        /// A loop with a single resume point. Position 1 is re-entered once for each block whose
        /// write suspends, with i and the in-flight request restored so the loop continues with the
        /// next block.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_RestoreBlocks_Impl(SequenceContext context, IDataAccessServer daserver, Content dehFile)
        {
            int position = context.ExecutionPosition;
            if (position < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;
            CoDIAException result = null;
            FileHeader.HeaderFFBlock[] Blocks = null;
            int i = 0;
            WriteRequestData FFHeaderRequest = default(WriteRequestData);
            // Restored in reverse of the push order in suspend.
            if (position != 0)
            {
                FFHeaderRequest = (WriteRequestData)context.PopObject();
                i = (int)context.PopObject();
                Blocks = (FileHeader.HeaderFFBlock[])context.PopObject();
                result = (CoDIAException)context.PopObject();
            }
            // Only position 1 is a valid resume point, however many blocks there are.
            if (position > 1)
                throw new ExecutionFinishedException();

            Action suspend = delegate
            {
                context.PushObject(result);
                context.PushObject(Blocks);
                context.PushObject(i);
                context.PushObject(FFHeaderRequest);
                StoreParameters(context, daserver, dehFile);
            };

            if (position == 0)
            {
                BreakIfRequested(context);
                DbC.RequireParameterNotNull(this, daserver);
                result = CoDIAException.Success;

                // An empty block array writes nothing and finishes with Success.
                Blocks = dehFile.FFBlocks;
                i = 0;
            }
            else
            {
                BreakIfRequested(context);
                // On resume, the response belongs to the saved FFHeaderRequest of block i, so it
                // is evaluated before i moves on to the next block.
                result = EvaluateBlockWriteResult(context, FFHeaderRequest, result);
                i++;
            }

            for (; i < Blocks.Length; i++)
            {
                FileHeader.HeaderFFBlock fFHeaderInfos = Blocks[i];
                string profile = fFHeaderInfos.Profile.ToString();
                string profileRevision = fFHeaderInfos.ProfileRevision.ToString();
                string instance = fFHeaderInfos.Instance.ToString();
                string index = fFHeaderInfos.Index.ToString();
                // Boolean.Parse accepts "True" or "False" in any letter case with surrounding
                // whitespace and throws FormatException otherwise. The flag is stored in
                // BooleanValue's XML text form.
                string isInstantiated = new BooleanValue(Boolean.Parse(fFHeaderInfos.IsInstantiated)).ToXmlString();
                DataObjectReferenceValue doRef = new DataObjectReferenceValue(fFHeaderInfos.Reference);

                // The five strings always come in this order: profile, profile revision, instance,
                // index, instantiated flag.
                string[] blockDataArray = new string[] { profile, profileRevision, instance, index, isInstantiated };
                // The block index serves as the client reference.
                FFHeaderRequest = new WriteRequestData(doRef, i, new StringArrayValue(blockDataArray));

                daserver.WriteDataObjectsRequest(context.RequestIdentifier, new WriteRequestData[] { FFHeaderRequest });
                // When the write completes synchronously, it is evaluated right below and the loop
                // advances without leaving the method.
                if (YieldUntilResponse(context, 1))
                {
                    suspend();
                    return;
                }

                BreakIfRequested(context);
                result = EvaluateBlockWriteResult(context, FFHeaderRequest, result);
            }

            // Holds the first failing response code, or Success when every write succeeded.
            context.SetSequenceResult(result);
            context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
        }

        /// <summary>
        /// Logs the outcome of one block write and keeps the first error, since result is replaced
        /// only while it is still Success. Example: for blocks 0 to 2 with failures at 1 and 2,
        /// block 1's response code is returned.
        /// </summary>
        private CoDIAException EvaluateBlockWriteResult(SequenceContext context, WriteRequestData FFHeaderRequest, CoDIAException result)
        {
            if (context.ExecutionResult.Result.IsSuccessful())
                Log.Debug(this, "Write block information to offline: " + FFHeaderRequest);
            else
            {
                Log.Error(this, "Could not write block information to offline: " + FFHeaderRequest, context.ExecutionResult.Result.ResponseCode);
                if (result == CoDIAException.Success)
                    result = context.ExecutionResult.Result.ResponseCode;
            }
            return result;
        }

        /// <summary>
        /// Writer for xDEH files. It reads the structure of the upload menu, then writes every
        /// parameter in it for which the file holds a value.
        /// </summary>
        private void Sequence_WriteDeviceModel_xDEH(SequenceContext context, Content dehfile, IDataAccessServer dataAccessDeviceModel,
            string uploadMenuReference, Hashtable nameMapping)
        {
            StartSequence(context, new SequenceFunction(Sequence_WriteDeviceModel_xDEH_Proxy),
                dehfile, dataAccessDeviceModel, uploadMenuReference, nameMapping);
        }

        [SequenceImplementationFound]
        [SynchronousExecutionAllowed]
        private void Sequence_WriteDeviceModel_xDEH_Proxy(SequenceContext context)
        {
            object[] parameters = context.SequenceParameters;
            Sequence_WriteDeviceModel_xDEH_Impl(context, (Content)parameters[0], (IDataAccessServer)parameters[1], (string)parameters[2], (Hashtable)parameters[3]);
        }

        /// <summary>
        /// Positions 0 to 2. No locals are pushed, because position 2 only finishes and position 1
        /// takes everything it needs from the read response.
        /// </summary>
        [SynchronousExecutionAllowed]
        private void Sequence_WriteDeviceModel_xDEH_Impl(SequenceContext context, Content dehfile, IDataAccessServer dataAccessDeviceModel,
            string uploadMenuReference, Hashtable nameMapping)
        {
            int position = context.ExecutionPosition;
            if (position < 0)
                throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Running;
            if (position > 2)
                throw new ExecutionFinishedException();

            Action suspend = delegate
            {
                StoreParameters(context, dehfile, dataAccessDeviceModel, uploadMenuReference, nameMapping);
            };

            if (position == 0)
            {
                BreakIfRequested(context);
                // The structure is read from a child object of the menu reference; for example,
                // "M" becomes "M.Structure".
                string drefUploadMenu = uploadMenuReference + ".Structure";
                DataReference[] drefs = new DataReference[]
                {
                        new DataReference(new DataObjectReferenceValue(drefUploadMenu), 0)
                };
                dataAccessDeviceModel.ReadDataObjectsRequest(context.RequestIdentifier, drefs);
                if (YieldUntilResponse(context, 1))
                {
                    suspend();
                    return;
                }
                position = 1;
            }

            if (position == 1)
            {
                BreakIfRequested(context);
                StructureValue valStructure = null;
                // A failed read only logs and raises the info text. valStructure stays null,
                // nothing is written and no sequence result is set.
                if (!context.ExecutionResult.Result.IsSuccessful())
                {
                    Log.Error(this, "Cannot read upload menu:" + uploadMenuReference, context.ExecutionResult.Result.ResponseCode);
                    SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_RESTORING_FAILED", "14babc94-b76a-45bf-b2ee-1180fd7f913f", "Restoring failed!", "information is displayed if device model error occurs."), InfoTextClassification.SolveProblem, Infrastructure.PrintException(context.ExecutionResult.Result.ResponseCode));
                }
                else
                {
                    // DataObjects[0] answers the single reference; a value that is not a
                    // StructureValue becomes null and fails the contract check.
                    valStructure = DataAccessClientData.ReadDataObjectsResponse.FromResult(context.ExecutionResult).DataObjects[0].Value as StructureValue;
                    DbC.RequireParameterNotNull(this, valStructure);
                }
                // Extends the mapping with each parameter's communication identifier before values
                // are looked up. When the mapping is not null, the caller's Hashtable itself
                // receives the new entries.
                if (valStructure != null)
                    nameMapping = AddCDIAddressIdentifiers(nameMapping, valStructure.Value);
                if (valStructure != null)
                {
                    WriteRequestData[] writeReqs = GetWriteRequestData(dehfile, valStructure, nameMapping);
                    // An empty list, meaning no parameter of the menu has a value in the file, is
                    // treated as a failure.
                    if (writeReqs.Length > 0)
                    {
                        dataAccessDeviceModel.WriteDataObjectsRequest(context.RequestIdentifier, writeReqs);
                        // Resume point 2 leads to the else branch below, which only finishes.
                        if (YieldUntilResponse(context, 2))
                        {
                            suspend();
                            return;
                        }
                        BreakIfRequested(context);
                    }
                    else
                    {
                        Log.Error(this, "No write request could be generated form the file." + uploadMenuReference, context.ExecutionResult.Result.ResponseCode);
                        SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_RESTORING_FAILED", "14babc94-b76a-45bf-b2ee-1180fd7f913f", "Restoring failed!", "information is displayed if device model error occurs."), InfoTextClassification.SolveProblem, Infrastructure.PrintException(context.ExecutionResult.Result.ResponseCode));
                        // Unlike the read failure above, this case sets an error as the sequence
                        // result.
                        context.SetSequenceResult(new CoDIAException("No write request could be generated form the file."));
                    }
                }
            }
            else
            {
                // Resume at position 2: the write has completed, and its response is not examined.
                BreakIfRequested(context);
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.FinishingSynchronously;
        }

        /// <summary>
        /// Collects write requests for all parameters under the menu's root element, depth first in
        /// child order. Client references run from 0 to n-1 in that order, taken from the list
        /// count.
        /// </summary>
        private WriteRequestData[] GetWriteRequestData(Content dehfile, StructureValue menu, Hashtable nameMapping)
        {
            List<WriteRequestData> list = new List<WriteRequestData>();
            if (menu != null)
            {
                Element element = menu.Value;
                if (element is Menu)
                    AddToList(dehfile, element as Menu, list, nameMapping);
                else if (element is Parameter)
                    AddToList(dehfile, element as Parameter, list, nameMapping);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Recurses through child menus; children that are neither Menu nor Parameter are ignored.
        /// </summary>
        private void AddToList(Content dehfile, Menu menu, List<WriteRequestData> list, Hashtable nameMapping)
        {
            if (((Element)menu).Children != null)
            {
                for (int index = 0; index < ((Element)menu).Children.Length; index++)
                {
                    Element child = ((Element)menu).Children[index];
                    if (child is Menu)
                        AddToList(dehfile, child as Menu, list, nameMapping);
                    else if (child is Parameter)
                        AddToList(dehfile, child as Parameter, list, nameMapping);
                }
            }
        }

        private void AddToList(Content dehfile, Parameter parameter, List<WriteRequestData> list, Hashtable nameMapping)
        {
            // Asks the file for this parameter's value by the parameter's reference, passing
            // nameMapping along.
            CoDIAValue val = dehfile.GetParameterValue(((Element)parameter).Reference, nameMapping);
            // Parameters without a value in the file are skipped and get no client reference.
            // Example: children P1 (value), P2 (none) and P3 (value) give references 0 to P1 and 1
            // to P3.
            if (val != null)
                list.Add(new WriteRequestData(new DataObjectReferenceValue(((Element)parameter).Reference), list.Count, val));
        }

        /// <summary>
        /// Adds entries mapping communication identifier to reference for every parameter in the
        /// element tree, recursing through menus. A null mapping is replaced by a new Hashtable;
        /// otherwise the given one is extended in place and returned.
        /// </summary>
        private Hashtable AddCDIAddressIdentifiers(Hashtable namemapping, Element element)
        {
            Hashtable _namemapping = namemapping;
            if (_namemapping == null)
                _namemapping = new Hashtable();
            if (element.IsMenu)
            {
                if (element.Children != null)
                {
                    foreach (Element child in element.Children)
                        _namemapping = AddCDIAddressIdentifiers(_namemapping, child);
                }
            }
            else if (element.IsParameter)
            {
                Parameter par = element as Parameter;
                // Null or empty identifiers are skipped. For a duplicate identifier the first
                // entry wins, including one already in the mapping before the call, and only a
                // warning is logged.
                if (par.CommunicationIdentifier != null && par.CommunicationIdentifier != string.Empty)
                    if (!_namemapping.ContainsKey(par.CommunicationIdentifier))
                        _namemapping.Add(par.CommunicationIdentifier, par.Reference);
                    else
                        Log.Warn(this, String.Format("The communication identifier {0} can not be added for {1} because there is already another reference ({2}) with the same identifier.", par.CommunicationIdentifier, par.Reference, _namemapping[par.CommunicationIdentifier]));
            }
            return _namemapping;
        }
    }
}
