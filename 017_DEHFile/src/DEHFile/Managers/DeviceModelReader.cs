/*
 * Reads a device model through a data access server and builds a DEH Content object from it, in
 * one of two shapes chosen by the file format. Each of the three sequences has a public entry, a
 * proxy that unpacks an object array of parameters, and an implementation written as a resumable
 * state machine. That machine runs until it must wait for a request or a child sequence, saves its
 * locals and parameters into the SequenceContext, and later continues at the saved position.
 * Sequence_ReadDeviceModel reads ident data, then device type data, then hands off either to the
 * standard/reduced path for exchange and archive files or to the xDEH path for X exchange files.
 * The result is exposed through the DEHFile property, and failures reach listeners through
 * OnInfoTextUpdate as well as the log.
 */
using EH.DeviceModel.DataAccess.Common;

namespace DEHFile.Managers
{
using System;
using System.Collections;
using System.Resources;
using CoDIA.Infrastructure;
using CoDIA.Infrastructure.Setup;
using CoDIA.Infrastructure.Logging;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Localization;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;

using CoDIA.BasicDataTypes;
using CoDIA.EntityServices.Query;
using CoDIA.EntityServices.EntityDataModel;
using CoDIA.EntityServices.EntityManager;

using CoDIA.Extension.Interfaces;
using CoDIA.Extension.DataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.Services;

using CoDIA.Services.Application;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.DataAccessServices;
using CoDIA.Services.Implementation;
using CoDIA.Services.Implementation.DataAccess.DataAccessService;
using CoDIA.Services.Implementation.Clients;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using CoDIA.Services.Implementation.Clients.Application.UserInteraction.EntityAccessService;

using CoDIA.Services.Application.UserInteraction;
using CoDIA.Services.Application.UserInteraction.EntityAccessService;

using EH.DeviceModel.DataAccess.Manager;

using EH.DeviceModel.DataAccess.Data;
using EH.DeviceModel.DataAccess.Data.DataTypes;
using EH.DeviceModel.DataAccess.Data.BinaryHeader;
using EH.DeviceModel.DataAccess.Data.FileStructure;
using EH.DeviceModel.DataAccess.Data.DevicePart;
using EH.DeviceModel.DataAccess.Data.DevicePart.Variable;
using EH.DeviceModel.DataAccess.Data.DevicePart.Menu;
using EH.DeviceModel.DataAccess.Data.FileStructureCreator;

using DEHFile.StandardReduced;
using DEHFile.xDEH;
using DEHFile.xDEH.DEH;
using DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1;

using DataSubset = DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1.DataSubsetType;
using BinaryHeader = EH.DeviceModel.DataAccess.Data.BinaryHeader;
using DataAccessService = CoDIA.Services.Application.DataAccess.DataAccessService;
using FunctionExecutionService = CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using Infrastructure = BribeVik.Infrastructure;
using IdentDataManager = BribeVik.Managers.IdentDataManager;

/// <summary>
/// Class to read in the device model...
/// </summary>
public class DeviceModelReader
{
	#region Delegates

	/// <summary>
	/// Delegate to inform the outside world about info text updates...
	/// </summary>
	public delegate void SetInfoTextDelegate(LocalizedString value, InfoTextClassification classification, string hint);

	#endregion

	#region Members

	/// <summary>
	/// Delegate to inform the outside world about info text updates...
	/// </summary>
	public event SetInfoTextDelegate OnInfoTextUpdate;

	#endregion

	#region Public Properties

	/// <summary>
	/// Propeerty to return the created DEH file...
	/// </summary>
	public Content DEHFile
	{
		// Null until a sequence reaches the point where it builds content. The xDEH path also sets
		// it back to null when its structure read fails.
		get { return this._Content; }
	}

	#endregion

	/// <summary>
	/// Written by the standard/reduced sequence once header data and options are read, and by the
	/// xDEH sequence at its end. A later run on the same instance overwrites it.
	/// </summary>
	Content _Content;

	#region Private Methods

	/// <summary>
	/// private helper method to inform the outside world...
	/// </summary>
	void SetInfoText(LocalizedString value, InfoTextClassification classification, string hint)
	{
		// Raises the event only when a handler is attached, so sequences can report errors even
		// when nobody is listening.
		if (this.OnInfoTextUpdate != null)
			this.OnInfoTextUpdate(value, classification, hint);
	}

	#endregion

	#region Sequences

	/// <summary>
	/// Another sequence
	/// </summary>
	public void Sequence_ReadDeviceModel(SequenceContext context, DataAccessService.IDataAccessServer dataAccessDeviceModel, IdentDataManager identDataManager, IResourceManager resourceManager,
		string tag, ushort dataset, BinaryHeader.FileType fileFormat, FFBlockData blockDataFF, CompareConfiguration compareConfiguration, Hashtable nameMapping, bool saveOldNames,
		string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, string headerOptions, BinaryHeader.DeviceVersion deviceVersion, BinaryHeader.Protocol protocol, string uploadMenuReference,
		ProgressManagerConnector progressConnector, string offlineMenu, int deviceRevision)
	{
		// The proxy is stored on the context below so the coroutine runner can call back into this
		// instance when the run starts and on each resume.
		SequenceFunction sequenceFunction = Sequence_ReadDeviceModel_Proxy_94533138;

		// A null context starts a fresh run. Callers that want to observe or drive the run pass
		// their own context.
		if (context == null)
			context = new SequenceContext();

		// A context whose run has finished and been disposed cannot be reused; the message tells
		// the caller to pass a new one or null.
		if (context.IsDisposed() == true)
			throw new ObjectDisposedException("SequenceContext",
					"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null " +
					"to start sequence again.");

		context.ContextInformation.SequenceFunction = sequenceFunction;

		// The argument order here defines the indices the proxy reads from SequenceParameters and
		// the indices the implementation writes back before waiting. All three lists must keep the
		// same order.
		CoRoutine.ExecuteSequence(context, dataAccessDeviceModel, identDataManager, resourceManager, tag, dataset, fileFormat, blockDataFF, compareConfiguration, nameMapping, saveOldNames,
			unitForDisplay_ft_in_8, unitForDisplay_ft_in_16, headerOptions, deviceVersion, protocol, uploadMenuReference, progressConnector, offlineMenu, deviceRevision);
	}

	/// <summary>
	/// Unpacks the boxed parameters by index and calls the implementation. Value types such as the
	/// ushort dataset, the bool and the int revision are unboxed with their exact types, so a value
	/// boxed as a different type would throw InvalidCastException here.
	/// </summary>
	[SynchronousExecutionAllowed]
	[SequenceImplementationFound]
	private void Sequence_ReadDeviceModel_Proxy_94533138(SequenceContext context)
	{
		object[] parameters = context.SequenceParameters;

		this.Sequence_ReadDeviceModel_Impl_94533138(
			context,
			(DataAccessService.IDataAccessServer)parameters[0],
			(IdentDataManager)parameters[1],
			(IResourceManager)parameters[2],
			(string)parameters[3],
			(ushort)parameters[4],
			(BinaryHeader.FileType)parameters[5],
			(FFBlockData)parameters[6],
			(CompareConfiguration)parameters[7],
			(Hashtable)parameters[8],
			(bool)parameters[9],
			(string)parameters[10],
			(string)parameters[11],
			(string)parameters[12],
			(BinaryHeader.DeviceVersion)parameters[13],
			(BinaryHeader.Protocol)parameters[14],
			(string)parameters[15],
			(ProgressManagerConnector)parameters[16],
			(string)parameters[17],
			(int)parameters[18]);
	}

	/// <summary>
	/// Positions 0 to 4. Position 0 starts the ident read; 1 checks it and starts the device type
	/// read; 2 takes that result. Positions 3 and 4 are the return points after the
	/// standard/reduced or xDEH child sequence. Each wait breaks out of the do/while, which saves
	/// state and returns, and the next call picks up at the saved position.
	/// </summary>
	[SynchronousExecutionAllowed]
	private void Sequence_ReadDeviceModel_Impl_94533138(SequenceContext context, DataAccessService.IDataAccessServer dataAccessDeviceModel, IdentDataManager identDataManager, IResourceManager resourceManager,
		string tag, ushort dataset, BinaryHeader.FileType fileFormat, FFBlockData blockDataFF, CompareConfiguration compareConfiguration, Hashtable nameMapping, bool saveOldNames,
		string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, string headerOptions, BinaryHeader.DeviceVersion deviceVersion, BinaryHeader.Protocol protocol, string uploadMenuReference,
		ProgressManagerConnector progressConnector, string offlineMenu, int deviceRevision)
	{
		// Locals that must survive a wait are declared up front, so they are in scope on both the
		// fresh path and the resumed path.
		DeviceTypeDataManager deviceTypeDataManager = default(DeviceTypeDataManager);
		CoDIAException coDIAException = default(CoDIAException);
		// A negative position means the runner has not started this run.
		if (context.ExecutionPosition < 0)
			throw new ExecutionNotStartedException();

		// Set on every entry, including resumes.
		context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

		// On resume, saved locals are popped in the reverse of the order they are pushed at the
		// end. Adding a local means adding it to both lists in matching places.
		if (context.ExecutionPosition != 0)
		{
			deviceTypeDataManager = (DeviceTypeDataManager)context.PopObject();
			coDIAException = (CoDIAException)context.PopObject();
		}

		int position = context.ExecutionPosition;
		// Positions above 4 lie past the last wait, so the run has already completed.
		if (position > 4)
			throw new ExecutionFinishedException();

		// The body runs once. Break is used only to leave it while waiting; every non-waiting path
		// returns from inside.
		do
		{
			if (position == 0)
			{
				// When the diagnostics layer asks for an automatic break at this step, an attached
				// debugger stops here.
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Starts as success; each later step runs only while it stays success.
				coDIAException = CoDIAException.Success;

				// Read identData 
				identDataManager.Sequence_ReadIdentData(context.NewChild(), dataAccessDeviceModel);
				// If a response is still pending after the yield, the method breaks out to save
				// its state. The number passed to WaitForResponse is the position the next block
				// tests.
				context.Yield();
				if (context.WaitForResponse(1))
					break;
				context.BreakAfterYield = true;
				// Reached when no wait is needed. Position is advanced so the next block runs
				// within this same call.
				position = 1;
			}

			if (position == 1)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Checks the result of the ident child sequence. On failure the error is logged,
				// kept in coDIAException and reported to listeners, and the device type read below
				// is skipped.
				if (context.ExecutionResult.IsSuccessful() == false)
				{
					Log.Error(this, "Cannot read device information", context.ExecutionResult.Result.ResponseCode);

					// Wraps the child's response code. The printed form of this exception becomes
					// the hint passed to listeners.
					coDIAException = new FunctionExecutionService.CannotExecuteFunctionException("Cannot read device information", context.ExecutionResult.Result.ResponseCode);
					SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_SAVING_FAILED", "7c4dfcab-4501-41f7-8e71-588db25d1fc6", "Saving failed.", "Cannot read device information."),
						InfoTextClassification.Error, Infrastructure.PrintException(coDIAException)); // "Saving failed"
				}

				// Created even on failure, so it is never null when saved. It is filled only by
				// the child sequence started below.
				deviceTypeDataManager = new DeviceTypeDataManager();
				if (coDIAException == CoDIAException.Success)
				{
					deviceTypeDataManager.Sequence_ReadData(context.NewChild(),
						dataAccessDeviceModel, resourceManager);
					context.Yield();
					if (context.WaitForResponse(2))
						break;
					context.BreakAfterYield = true;
					position = 2;
				}
			}

			if (position == 2)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// The device type child's response code becomes the status for the format branch.
				// Any non-success code ends the run without a child sequence building content.
				coDIAException = context.ExecutionResult.Result.ResponseCode;
			}

			// Position 1 with a failed ident read also reaches this test, but the failed status
			// blocks the branch.
			if (position <= 2 && coDIAException == CoDIAException.Success)
			{
				// Example: EHDD_ARCHIVE takes the standard/reduced path and resumes at position 3.
				// EHDD_X_EXCHANGE takes the xDEH path, which also receives the device type data
				// just read, and resumes at position 4.
				if (fileFormat == BinaryHeader.FileType.EHDD_EXCHANGE ||
					fileFormat == BinaryHeader.FileType.EHDD_ARCHIVE)
				{
					// Passes all parameters through unchanged. The ident data read above is used
					// by the header read inside.
					Sequence_ReadDeviceModel_StandardReduced(context.NewChild(), dataAccessDeviceModel, identDataManager, resourceManager,
						tag, dataset, fileFormat, blockDataFF, compareConfiguration, nameMapping, saveOldNames,
						unitForDisplay_ft_in_8, unitForDisplay_ft_in_16, headerOptions, deviceVersion, protocol,
						uploadMenuReference, progressConnector, offlineMenu, deviceRevision);
					context.Yield();
					if (context.WaitForResponse(3))
						break;
					context.BreakAfterYield = true;
					position = 3;
				}
				else if (fileFormat == BinaryHeader.FileType.EHDD_X_EXCHANGE)
				{
					// The xDEH child takes a shorter, differently ordered parameter list,
					// including the filled deviceTypeDataManager.
					Sequence_ReadDeviceModel_xDEH(context.NewChild(), identDataManager, deviceVersion, protocol,
						deviceTypeDataManager, tag, dataAccessDeviceModel, uploadMenuReference, resourceManager,
						unitForDisplay_ft_in_8, unitForDisplay_ft_in_16, deviceRevision);
					context.Yield();
					if (context.WaitForResponse(4))
						break;
					context.BreakAfterYield = true;
					position = 4;
				}
				else
				{
					// Any other format fails the design-by-contract check.
					DbC.Fail(this, "Unknown file format: " + fileFormat);
				}
			}

			// Return points after the child sequences. Their results are not inspected here; the
			// child sequences report their own failures through SetInfoText on this same instance
			// and leave _Content as they set it.
			if (position == 3 || position == 4)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();
			}

			// Marked finished on every path that does not wait, including failures. Failures
			// surface only through the log, OnInfoTextUpdate and the DEHFile property.
			context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
			return;
		}
		while (false);

		// Reached only by break. It saves the two locals and writes every parameter back to
		// SequenceParameters, so the proxy passes the same values on resume.
		context.PushObject(coDIAException);
		context.PushObject(deviceTypeDataManager);
		((object[])context.SequenceParameters)[0] = dataAccessDeviceModel;
		((object[])context.SequenceParameters)[1] = identDataManager;
		((object[])context.SequenceParameters)[2] = resourceManager;
		((object[])context.SequenceParameters)[3] = tag;
		((object[])context.SequenceParameters)[4] = dataset;
		((object[])context.SequenceParameters)[5] = fileFormat;
		((object[])context.SequenceParameters)[6] = blockDataFF;
		((object[])context.SequenceParameters)[7] = compareConfiguration;
		((object[])context.SequenceParameters)[8] = nameMapping;
		((object[])context.SequenceParameters)[9] = saveOldNames;
		((object[])context.SequenceParameters)[10] = unitForDisplay_ft_in_8;
		((object[])context.SequenceParameters)[11] = unitForDisplay_ft_in_16;
		((object[])context.SequenceParameters)[12] = headerOptions;
		((object[])context.SequenceParameters)[13] = deviceVersion;
		((object[])context.SequenceParameters)[14] = protocol;
		((object[])context.SequenceParameters)[15] = uploadMenuReference;
		((object[])context.SequenceParameters)[16] = progressConnector;
		((object[])context.SequenceParameters)[17] = offlineMenu;
		((object[])context.SequenceParameters)[18] = deviceRevision;
	}

	#endregion

	#region Sequences

	/// <summary>
	/// Another sequence
	/// </summary>
	public void Sequence_ReadDeviceModel_StandardReduced(SequenceContext context, DataAccessService.IDataAccessServer dataAccessDeviceModel, IdentDataManager identDataManager, IResourceManager resourceManager,
		 string tag, ushort dataset, BinaryHeader.FileType fileFormat, FFBlockData blockDataFF, CompareConfiguration compareConfiguration, Hashtable nameMapping, bool saveOldNames,
		 string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, string headerOptions, BinaryHeader.DeviceVersion deviceVersion, BinaryHeader.Protocol protocol, string uploadMenuReference,
		 ProgressManagerConnector progressConnector, string offlineMenu, int deviceRevision)
	{
		// Same entry pattern as Sequence_ReadDeviceModel. It is reached from there for
		// EHDD_EXCHANGE and EHDD_ARCHIVE, and it can also be called directly with a new or null
		// context.
		SequenceFunction sequenceFunction = Sequence_ReadDeviceModel_StandardReduced_Proxy_0a1a83d4;

		if (context == null)
			context = new SequenceContext();

		if (context.IsDisposed() == true)
			throw new ObjectDisposedException("SequenceContext",
					"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null " +
					"to start sequence again.");

		context.ContextInformation.SequenceFunction = sequenceFunction;

		CoRoutine.ExecuteSequence(context, dataAccessDeviceModel, identDataManager, resourceManager, tag, dataset, fileFormat, blockDataFF, compareConfiguration, nameMapping, saveOldNames,
			unitForDisplay_ft_in_8, unitForDisplay_ft_in_16, headerOptions, deviceVersion, protocol, uploadMenuReference, progressConnector, offlineMenu, deviceRevision);
	}

	[SynchronousExecutionAllowed]
	[SequenceImplementationFound]
	private void Sequence_ReadDeviceModel_StandardReduced_Proxy_0a1a83d4(SequenceContext context)
	{
		object[] parameters = context.SequenceParameters;

		// Indices match the ExecuteSequence call above and the write-back at the end of the
		// implementation.
		this.Sequence_ReadDeviceModel_StandardReduced_Impl_0a1a83d4(
			context,
			(DataAccessService.IDataAccessServer)parameters[0],
			(IdentDataManager)parameters[1],
			(IResourceManager)parameters[2],
			(string)parameters[3],
			(ushort)parameters[4],
			(BinaryHeader.FileType)parameters[5],
			(FFBlockData)parameters[6],
			(CompareConfiguration)parameters[7],
			(Hashtable)parameters[8],
			(bool)parameters[9],
			(string)parameters[10],
			(string)parameters[11],
			(string)parameters[12],
			(BinaryHeader.DeviceVersion)parameters[13],
			(BinaryHeader.Protocol)parameters[14],
			(string)parameters[15],
			(ProgressManagerConnector)parameters[16],
			(string)parameters[17],
			(int)parameters[18]);
	}

	/// <summary>
	/// Positions 0 to 6. 0 starts the header read; 1 checks it and starts the header option read; 2
	/// stores the options; 3 takes the upload menu object; 4 follows the upload menu read; 5 takes
	/// the offline root menu; 6 follows the offline menu read. After a failure the later steps are
	/// skipped, but the run still goes through to the finished state.
	/// </summary>
	[SynchronousExecutionAllowed]
	private void Sequence_ReadDeviceModel_StandardReduced_Impl_0a1a83d4(SequenceContext context, DataAccessService.IDataAccessServer dataAccessDeviceModel, IdentDataManager identDataManager, IResourceManager resourceManager,
		 string tag, ushort dataset, BinaryHeader.FileType fileFormat, FFBlockData blockDataFF, CompareConfiguration compareConfiguration, Hashtable nameMapping, bool saveOldNames,
		 string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, string headerOptions, BinaryHeader.DeviceVersion deviceVersion, BinaryHeader.Protocol protocol, string uploadMenuReference,
		 ProgressManagerConnector progressConnector, string offlineMenu, int deviceRevision)
	{
		// The thirteen locals below are all saved across waits, whether or not the current step
		// uses them.
		CoDIAException coDIAException = default(CoDIAException);
		HeaderData headerData = default(HeaderData);
		DataReader dataReader = default(DataReader);
		string[] options = default(string[]);
		EDDMenu rootMenuForSaving = default(EDDMenu);
		DataReference[] readReference = default(DataReference[]);
		bool fileContainsMenuStruct = default(bool);
		EDDMenu offlineRootMenu = default(EDDMenu);
		DataObjectReferenceValue dataReferenceValue = default(DataObjectReferenceValue);
		DataReference[] references = default(DataReference[]);
		char[] splitChar = default(char[]);
		DataReference[] readReference2 = default(DataReference[]);
		BinaryHeader.FileType fileFormat2 = default(BinaryHeader.FileType);
		if (context.ExecutionPosition < 0)
			throw new ExecutionNotStartedException();

		context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

		// These pops mirror the push list at the end in reverse. The bool and file type locals are
		// unboxed with their exact types.
		if (context.ExecutionPosition != 0)
		{
			fileFormat2 = (BinaryHeader.FileType)context.PopObject();
			readReference2 = (DataReference[])context.PopObject();
			splitChar = (char[])context.PopObject();
			references = (DataReference[])context.PopObject();
			dataReferenceValue = (DataObjectReferenceValue)context.PopObject();
			offlineRootMenu = (EDDMenu)context.PopObject();
			fileContainsMenuStruct = (bool)context.PopObject();
			readReference = (DataReference[])context.PopObject();
			rootMenuForSaving = (EDDMenu)context.PopObject();
			options = (string[])context.PopObject();
			dataReader = (DataReader)context.PopObject();
			headerData = (HeaderData)context.PopObject();
			coDIAException = (CoDIAException)context.PopObject();
		}

		int position = context.ExecutionPosition;
		// Six is the last wait position.
		if (position > 6)
			throw new ExecutionFinishedException();

		do
		{
			if (position == 0)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				coDIAException = CoDIAException.Success;

				// Created fresh on each run. Its child sequence receives the ident values and the
				// header comparison settings from compareConfiguration.
				headerData = new HeaderData();

				dataReader = null;
				if (coDIAException == CoDIAException.Success)
				{
					// The ident values come from identDataManager, which Sequence_ReadDeviceModel
					// fills before routing here.
					headerData.Sequence_ReadHeaderData(context.NewChild(), dataAccessDeviceModel, resourceManager,
						tag, (int)dataset, fileFormat, blockDataFF, identDataManager.Device_Manufacturer, identDataManager.DeviceID, identDataManager.Device_DeviceRev,
						identDataManager.Device_DDRev, compareConfiguration.CmpHDeviceName, compareConfiguration.CmpHDeviceTag, compareConfiguration.CmpHDeviceType,
						compareConfiguration.CmpHDeviceRevision, compareConfiguration.CmpHDeviceFwVersion, compareConfiguration.CmpHDeviceTagIsEnum, compareConfiguration.CmpHDeviceNameIsEnum,
						compareConfiguration.CmpHDeviceTypeIsEnum, compareConfiguration.CmpHDeviceRevisionIsEnum, compareConfiguration.CmpHDeviceFwVersionIsEnum);

					// Wait
					context.Yield();
					if (context.WaitForResponse(1))
						break;
					context.BreakAfterYield = true;
					position = 1;
				}
			}

			if (position == 1)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// A failed header read is reported, and every later step that tests coDIAException
				// is skipped.
				if (context.ExecutionResult.IsSuccessful() == false)
				{
					Log.Error(this, "Cannot read host information from the device model.", context.ExecutionResult.Result.ResponseCode);

					coDIAException = new FunctionExecutionService.CannotExecuteFunctionException("Cannot read host information from the device model.", context.ExecutionResult.Result.ResponseCode);
					SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_SAVING_FAILED", "3b650824-8ec3-4dee-bfc7-e3ec2c7dc5fd", "Saving failed.", "Cannot read host information and other needed infos"),
						InfoTextClassification.Error, Infrastructure.PrintException(coDIAException)); // "Saving failed"
				}

				// Built whether or not the header read succeeded. It is the object every later
				// read in this sequence runs on, and the object Content receives.
				dataReader = new DataReader(resourceManager, nameMapping, fileFormat, saveOldNames, null, unitForDisplay_ft_in_8, unitForDisplay_ft_in_16);

				// An empty headerOptions skips the option read. Position stays 1, the position 2
				// block is passed over, and headerData.Options is left unset.
				if (coDIAException == CoDIAException.Success &&
					headerOptions != string.Empty)
				{
					splitChar = new char[1];
					splitChar[0] = ';';
					// Example: "A;B" becomes {"A", "B"}. A string ending in ';' yields a trailing
					// empty entry, since Split keeps empty parts by default.
					options = headerOptions.Split(splitChar);

					dataReader.Sequence_ReadHeaderOptions(context.NewChild(), dataAccessDeviceModel, options);
					context.Yield();
					if (context.WaitForResponse(2))
						break;
					context.BreakAfterYield = true;
					position = 2;
				}
			}

			if (position == 2)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Checks the option read. On success the options gathered by dataReader are copied
				// into the header before Content is built from it below.
				if (context.ExecutionResult.IsSuccessful() == false)
				{
					Log.Error(this, "Cannot read the header option for saving", context.ExecutionResult.Result.ResponseCode);

					coDIAException = new FunctionExecutionService.CannotExecuteFunctionException("Cannot read the header option for saving", context.ExecutionResult.Result.ResponseCode);
					SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_SAVING_FAILED", "4868ba53-f953-49a0-b81f-8b52585f29be", "Saving failed.", "Cannot read option data."),
						InfoTextClassification.Error, Infrastructure.PrintException(coDIAException)); // "Saving failed"
				}
				else
					headerData.Options = dataReader.HeaderOptions;
			}

			// Runs after the header steps, whether or not options were read.
			if (position <= 2)
			{
				// Read root menu
				if (coDIAException == CoDIAException.Success)
				{
					// Content is built here, before the menus are read, from the header, the
					// reader, and a configuration carrying the file format, device version,
					// protocol and revision. The menu reads below run on the same dataReader, and
					// CreateDocument at the end runs only if every step succeeded.
					this._Content = (Content.CreateReducedStandard(headerData, resourceManager, dataReader, new DEHFileConfigurationContainer(fileFormat, 1, deviceVersion, protocol, deviceRevision))) as Content;
				}

				rootMenuForSaving = null;
				if (coDIAException == CoDIAException.Success)
				{
					Log.Trace(this, "Starting to read upload menu ...");
					// A single reference to the upload menu object, read with the option for
					// replacing menu structure. The response is handled at position 3.
					readReference = new DataReference[]
						{
							new DataReference(new DataObjectReferenceValue(uploadMenuReference), DataReference.DataReferenceOption.ReadForReplacingMenuStructure)
						};
					dataAccessDeviceModel.ReadDataObjectsRequest(context.RequestIdentifier, readReference);
					context.Yield();
					if (context.WaitForResponse(3))
						break;
					context.BreakAfterYield = true;
					position = 3;
				}
			}

			if (position == 3)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// On failure rootMenuForSaving stays null and the upload menu read below is
				// skipped.
				if (context.ExecutionResult.IsSuccessful() == false)
				{
					Log.Error(this, "Cannot find the upload menu for saving", context.ExecutionResult.Result.ResponseCode);

					coDIAException = new FunctionExecutionService.CannotExecuteFunctionException("Cannot find the upload menu for saving", context.ExecutionResult.Result.ResponseCode);
					SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_SAVING_FAILED", "00cb2978-2232-40b0-b6ef-282674838078", "Saving failed.", "Cannot find the upload menu."),
						InfoTextClassification.Error, Infrastructure.PrintException(coDIAException)); // "Saving failed"
				}
				else
				{
					// The response's first data object is expected to hold an EDDMenu. The 'as'
					// cast yields null for any other value, which the contract check then rejects.
					rootMenuForSaving = ((DataContainer)CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData.ReadDataObjectsResponse.FromResult(context.ExecutionResult).DataObjects[0]).Value as EDDMenu;
					DbC.RequireParameterNotNull(this, rootMenuForSaving);
				}
			}

			// Skipped when any earlier step failed.
			if (position <= 3 && coDIAException == CoDIAException.Success)
			{
				// Progress is reported over the full 0 to 100 interval through progressConnector.
				// The offline menu read below reports over the same interval again.
				dataReader.Sequence_ReadUploadMenu(context.NewChild(), dataAccessDeviceModel, rootMenuForSaving, progressConnector,
					new ProgressInterval(0, 100));
				context.Yield();
				if (context.WaitForResponse(4))
					break;
				context.BreakAfterYield = true;
				position = 4;
			}

			if (position == 4)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// The upload menu read must have produced data blocks; an empty string fails the
				// contract check.
				DbC.Require(this, dataReader.VariableDataBlocks != string.Empty, "Data Block Collection does not have at least 1 element!");
				Log.Trace(this, "Root Menu successfully read!");
			}

			// Reached on every path with position up to 4, including after failures, so the switch
			// below still runs then.
			if (position <= 4)
			{
				fileContainsMenuStruct = true;
				offlineRootMenu = null;

				fileFormat2 = fileFormat;
				// Example: EHDD_EXCHANGE keeps the menu structure and goes on to read the offline
				// menu. EHDD_ARCHIVE and EHDD_X_EXCHANGE skip positions 5 and 6. Any other format
				// fails the contract check.
				switch (fileFormat2)
				{
					case BinaryHeader.FileType.EHDD_X_EXCHANGE:
					case BinaryHeader.FileType.EHDD_ARCHIVE:
						fileContainsMenuStruct = false;
						break;
					case BinaryHeader.FileType.EHDD_EXCHANGE:
						fileContainsMenuStruct = true;
						break;
					default:
						DbC.Fail(this, "Not clear if menu structure is saved with file format = " + fileFormat);
						break;
				}

				// Only a format that keeps the menu structure reads the offline menu named by
				// offlineMenu.
				if (coDIAException == CoDIAException.Success &&
					fileContainsMenuStruct == true)
				{
					Log.Trace(this, "Starting to offline root menu ...");

					dataReferenceValue = new DataObjectReferenceValue(offlineMenu);
					references = new DataReference[]
						{
							new DataReference(dataReferenceValue, DataReference.DataReferenceOption.ReadForReplacingMenuStructure)
						};
					// Same request pattern as the upload menu read, with offlineMenu as the object
					// name. The response is handled at position 5.
					dataAccessDeviceModel.ReadDataObjectsRequest(context.RequestIdentifier, references);

					// Wait
					context.Yield();
					if (context.WaitForResponse(5))
						break;
					context.BreakAfterYield = true;
					position = 5;
				}
			}

			if (position == 5)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// On failure offlineRootMenu stays null and the menu read at position 6 is
				// skipped.
				if (context.ExecutionResult.IsSuccessful() == false)
				{
					Log.Error(this, "Cannot find a root menu for saving", context.ExecutionResult.Result.ResponseCode);

					coDIAException = new FunctionExecutionService.CannotExecuteFunctionException("Cannot find a root menu for saving", context.ExecutionResult.Result.ResponseCode);
					SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_SAVING_FAILED", "565dd25d-18be-442c-8a6e-6916abacd5b2", "Saving failed.", "Cannot find the root menu."),
						InfoTextClassification.Error, Infrastructure.PrintException(coDIAException)); // "Saving failed"
				}
				else
				{
					// The offline menu name is registered with the reader before the menu object
					// is taken from the response.
					dataReader.AddRootMenu(offlineMenu);

					// As with the upload menu, a non-menu value becomes null and fails the
					// contract check.
					offlineRootMenu = ((DataContainer)CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData.ReadDataObjectsResponse.FromResult(context.ExecutionResult).DataObjects[0]).Value as EDDMenu;
					DbC.RequireParameterNotNull(this, offlineRootMenu);
				}
			}

			// Runs only for EHDD_EXCHANGE after a successful lookup, so offlineRootMenu is
			// non-null here.
			if (position <= 5 &&
				coDIAException == CoDIAException.Success &&
				fileContainsMenuStruct == true)
			{
				dataReader.Sequence_ReadDeviceModelMenu(context.NewChild(), dataAccessDeviceModel, offlineRootMenu, progressConnector,
					new ProgressInterval(0, 100));
				context.Yield();
				if (context.WaitForResponse(6))
					break;
				context.BreakAfterYield = true;
				position = 6;
			}

			if (position == 6)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Menu data blocks are required only for the exchange format, the one that keeps
				// the menu structure.
				if (fileFormat == BinaryHeader.FileType.EHDD_EXCHANGE)
					DbC.Require(this, dataReader.MenuDataBlocks != string.Empty, "Data Block Collection does not have at least 1 element!");
				Log.Trace(this, "Root Menu successfully read!");
			}

			// If no error occurred, then create the file
			if (coDIAException == CoDIAException.Success)
				this._Content.CreateDocument();

			// Finished on every non-waiting path. When a step after the header failed, _Content
			// still holds the object built earlier, but CreateDocument has not run on it.
			context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
			return;
		}
		while (false);

		// The push order here is the exact reverse of the pops at the top. The parameters are
		// written back so the proxy can pass them again on resume.
		context.PushObject(coDIAException);
		context.PushObject(headerData);
		context.PushObject(dataReader);
		context.PushObject(options);
		context.PushObject(rootMenuForSaving);
		context.PushObject(readReference);
		context.PushObject(fileContainsMenuStruct);
		context.PushObject(offlineRootMenu);
		context.PushObject(dataReferenceValue);
		context.PushObject(references);
		context.PushObject(splitChar);
		context.PushObject(readReference2);
		context.PushObject(fileFormat2);
		((object[])context.SequenceParameters)[0] = dataAccessDeviceModel;
		((object[])context.SequenceParameters)[1] = identDataManager;
		((object[])context.SequenceParameters)[2] = resourceManager;
		((object[])context.SequenceParameters)[3] = tag;
		((object[])context.SequenceParameters)[4] = dataset;
		((object[])context.SequenceParameters)[5] = fileFormat;
		((object[])context.SequenceParameters)[6] = blockDataFF;
		((object[])context.SequenceParameters)[7] = compareConfiguration;
		((object[])context.SequenceParameters)[8] = nameMapping;
		((object[])context.SequenceParameters)[9] = saveOldNames;
		((object[])context.SequenceParameters)[10] = unitForDisplay_ft_in_8;
		((object[])context.SequenceParameters)[11] = unitForDisplay_ft_in_16;
		((object[])context.SequenceParameters)[12] = headerOptions;
		((object[])context.SequenceParameters)[13] = deviceVersion;
		((object[])context.SequenceParameters)[14] = protocol;
		((object[])context.SequenceParameters)[15] = uploadMenuReference;
		((object[])context.SequenceParameters)[16] = progressConnector;
		((object[])context.SequenceParameters)[17] = offlineMenu;
		((object[])context.SequenceParameters)[18] = deviceRevision;
	}

	#endregion

	#region Sequences

	/// <summary>
	/// Another sequence
	/// </summary>
	public void Sequence_ReadDeviceModel_xDEH(SequenceContext context, IdentDataManager identDataManager, BinaryHeader.DeviceVersion deviceVersion, BinaryHeader.Protocol protocol,
		DeviceTypeDataManager deviceTypeDataManager, string tag, DataAccessService.IDataAccessServer dataAccessDeviceModel, string uploadMenuReference, IResourceManager resourceManager,
		string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, int deviceRevision)
	{
		// Entry for the X exchange format. Unlike the other two, it takes a DeviceTypeDataManager
		// already filled by Sequence_ReadDeviceModel and has its own parameter order.
		SequenceFunction sequenceFunction = Sequence_ReadDeviceModel_xDEH_Proxy_6a0b84b4;

		if (context == null)
			context = new SequenceContext();

		if (context.IsDisposed() == true)
			throw new ObjectDisposedException("SequenceContext",
					"Sequence execution is already finished and SequenceContext object is disposed. Re-create the SequenceContext object or set it to null " +
					"to start sequence again.");

		context.ContextInformation.SequenceFunction = sequenceFunction;

		// Eleven parameters, at indices 0 to 10, matching the proxy casts and the write-back at
		// the end of the implementation.
		CoRoutine.ExecuteSequence(context, identDataManager, deviceVersion, protocol, deviceTypeDataManager, tag, dataAccessDeviceModel, uploadMenuReference, resourceManager, unitForDisplay_ft_in_8, unitForDisplay_ft_in_16, deviceRevision);
	}

	[SynchronousExecutionAllowed]
	[SequenceImplementationFound]
	private void Sequence_ReadDeviceModel_xDEH_Proxy_6a0b84b4(SequenceContext context)
	{
		object[] parameters = context.SequenceParameters;

		// Indices here follow the xDEH entry's order, not the order of the other two sequences.
		this.Sequence_ReadDeviceModel_xDEH_Impl_6a0b84b4(
			context,
			(IdentDataManager)parameters[0],
			(BinaryHeader.DeviceVersion)parameters[1],
			(BinaryHeader.Protocol)parameters[2],
			(DeviceTypeDataManager)parameters[3],
			(string)parameters[4],
			(DataAccessService.IDataAccessServer)parameters[5],
			(string)parameters[6],
			(IResourceManager)parameters[7],
			(string)parameters[8],
			(string)parameters[9],
			(int)parameters[10]);
	}

	/// <summary>
	/// Two positions. Position 0 builds the header and the dataset and requests the upload menu
	/// structure. The code after the position 0 block handles the response, whether it arrived in
	/// the same call or after a resume at position 1.
	/// </summary>
	[SynchronousExecutionAllowed]
	private void Sequence_ReadDeviceModel_xDEH_Impl_6a0b84b4(SequenceContext context, IdentDataManager identDataManager, BinaryHeader.DeviceVersion deviceVersion, BinaryHeader.Protocol protocol,
		DeviceTypeDataManager deviceTypeDataManager, string tag, DataAccessService.IDataAccessServer dataAccessDeviceModel, string uploadMenuReference, IResourceManager resourceManager,
		string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16, int deviceRevision)
	{
		CoDIAException coDIAException = default(CoDIAException);
		BinaryHeader.BinaryHeader binaryHeader = default(BinaryHeader.BinaryHeader);
		RootType xDehFile = default(RootType);
		string dataReferenceName = default(string);
		DataReference[] references = default(DataReference[]);
		DataReference[] readReference = default(DataReference[]);
		StructureValue data = default(StructureValue);
		if (context.ExecutionPosition < 0)
			throw new ExecutionNotStartedException();

		context.ExecutionState = SequenceContext.SequenceExecutionState.Executing;

		// Popped in the reverse of the push list at the end.
		if (context.ExecutionPosition != 0)
		{
			readReference = (DataReference[])context.PopObject();
			data = (StructureValue)context.PopObject();
			references = (DataReference[])context.PopObject();
			dataReferenceName = (string)context.PopObject();
			xDehFile = (RootType)context.PopObject();
			binaryHeader = (BinaryHeader.BinaryHeader)context.PopObject();
			coDIAException = (CoDIAException)context.PopObject();
		}

		int position = context.ExecutionPosition;
		// Only positions 0 and 1 exist.
		if (position > 1)
			throw new ExecutionFinishedException();

		do
		{
			if (position == 0)
			{
				if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
					System.Diagnostics.Debugger.Break();

				// Starts as success. The header built next always uses the X exchange file type,
				// with the manufacturer and device id taken from the ident data.
				coDIAException = CoDIAException.Success;

				// Create the xDEH header
				binaryHeader = new BinaryHeader.BinaryHeader(
					BinaryHeader.FileType.EHDD_X_EXCHANGE, deviceVersion, protocol,
					new Manufacturer(identDataManager.Manufacturer), DeviceId.GetFrom(identDataManager.DeviceID), deviceRevision
					);

				// A new dataset is created from the ident data, the device type data and the tag;
				// the structure read below is added into it.
				xDehFile = xDEHFile.CreateNewDataset(identDataManager, deviceTypeDataManager, tag);
				// Example: an uploadMenuReference of "Upload" gives "Upload.Structure", the object
				// whose structure value is requested.
				dataReferenceName = uploadMenuReference + ".Structure";
				DbC.RequireParameterNotNull(this, dataReferenceName);

				references = new DataReference[]
						{
							new DataReference(new DataObjectReferenceValue(dataReferenceName), DataReference.DataReferenceOption.ReadForReading)
						};
				// Read with ReadForReading, unlike the menu-replacing option used by the standard
				// path.
				dataAccessDeviceModel.ReadDataObjectsRequest(context.RequestIdentifier, references);

				// Wait
				context.Yield();
				if (context.WaitForResponse(1))
					break;
				// No position is stored here, because the code after this block is not gated by
				// position and runs next in this call.
				context.BreakAfterYield = true;
			}

			// Shared by the direct path and the resume at position 1.
			if(CoRoutine.Diagnostic.AutomaticBreakpoints.ProcessAtomaticBreak(context))
				System.Diagnostics.Debugger.Break();

			// Reset before the response check; it stays null on failure.
			data = null;

			if (context.ExecutionResult.IsSuccessful() == false)
			{
				Log.Error(this, "Cannot find the upload menu for saving", context.ExecutionResult.Result.ResponseCode);

				coDIAException = new FunctionExecutionService.CannotExecuteFunctionException("Cannot find the upload menu for saving", context.ExecutionResult.Result.ResponseCode);
				SetInfoText(new LocalizedString("Resource.UploadDownloadManagerBO.Resources.Strings", "INFO_SAVING_FAILED", "00cb2978-2232-40b0-b6ef-282674838078", "Saving failed.", "Cannot find the upload menu."),
					InfoTextClassification.Error, Infrastructure.PrintException(coDIAException)); // "Saving failed"
			}
			else
			{
				// The first returned object must hold a StructureValue. Any other value becomes
				// null through 'as' and fails the contract check.
				data = ((DataContainer)CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData.ReadDataObjectsResponse.FromResult(context.ExecutionResult).DataObjects[0]).Value as StructureValue;
				DbC.RequireParameterNotNull(this, data);

				// The structure's value is merged into the dataset, with unitForDisplay_ft_in_8
				// and unitForDisplay_ft_in_16 passed through for display units.
				xDEHFile.AddData(xDehFile, data.Value, resourceManager, unitForDisplay_ft_in_8, unitForDisplay_ft_in_16);
			}

			// Content is created only when the structure read succeeded; otherwise no content
			// is exposed.
			this._Content = coDIAException == CoDIAException.Success ? Content.CreatexDEH(binaryHeader, xDehFile) as Content : null;

			// Finished after either outcome.
			context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
			return;
		}
		while (false);

		// The push order is the reverse of the pops at the top. Parameters are written back at the
		// same indices the proxy reads.
		context.PushObject(coDIAException);
		context.PushObject(binaryHeader);
		context.PushObject(xDehFile);
		context.PushObject(dataReferenceName);
		context.PushObject(references);
		context.PushObject(data);
		context.PushObject(readReference);
		((object[])context.SequenceParameters)[0] = identDataManager;
		((object[])context.SequenceParameters)[1] = deviceVersion;
		((object[])context.SequenceParameters)[2] = protocol;
		((object[])context.SequenceParameters)[3] = deviceTypeDataManager;
		((object[])context.SequenceParameters)[4] = tag;
		((object[])context.SequenceParameters)[5] = dataAccessDeviceModel;
		((object[])context.SequenceParameters)[6] = uploadMenuReference;
		((object[])context.SequenceParameters)[7] = resourceManager;
		((object[])context.SequenceParameters)[8] = unitForDisplay_ft_in_8;
		((object[])context.SequenceParameters)[9] = unitForDisplay_ft_in_16;
		((object[])context.SequenceParameters)[10] = deviceRevision;
	}

	#endregion
}
}
