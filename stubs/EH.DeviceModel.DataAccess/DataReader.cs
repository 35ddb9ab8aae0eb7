// Stand-in for the readers of the maker's device-model data-access library, which is not to be
// had here: they read the header data, the header options and the menus' parameters of a device
// model through its data-access service for the old-format device data file, and write a file's
// values back to the device model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Localization;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClientData;
using EH.DeviceModel.DataAccess.Common;
using EH.DeviceModel.DataAccess.Data.BinaryHeader;
using EH.DeviceModel.DataAccess.Data.FileStructure;
using EH.DeviceModel.DataAccess.Data.FileStructure.Data;

namespace EH.DeviceModel.DataAccess.Common
{
    public enum InfoTextClassification
    {
        Progress,
        Error,
        SolveProblem
    }

    /// <summary>
    /// Where the progress of a long read or write is shown; the host hands it in.
    /// </summary>
    public class ProgressManagerConnector
    {
    }

    /// <summary>
    /// The part of the whole progress (in percent) that one step covers.
    /// </summary>
    public class ProgressInterval
    {
        public ProgressInterval(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; private set; }

        public int End { get; private set; }
    }
}

namespace EH.DeviceModel.DataAccess.Data
{
    /// <summary>
    /// The fieldbus blocks of a device, for the file header.
    /// </summary>
    public class FFBlockData
    {
        public FFBlockData(params FileHeader.HeaderFFBlock[] blocks)
        {
            Blocks = blocks;
        }

        public FileHeader.HeaderFFBlock[] Blocks { get; private set; }
    }

    /// <summary>
    /// Runs a step of a stand-in sequence: sends a read or write and goes on with the answer,
    /// at once or when the answer comes.
    /// </summary>
    internal static class SequenceStep
    {
        public static void Run(SequenceContext context, Action<SequenceContext> request, Action<SequenceContext> answer)
        {
            if (context == null)
                context = new SequenceContext();
            context.ContextInformation.SequenceFunction = delegate(SequenceContext c)
            {
                if (c.ExecutionPosition == 0)
                {
                    request(c);
                    if (c.WaitForResponse(1))
                        return;
                }
                answer(c);
            };
            CoRoutine.ExecuteSequence(context);
        }

        /// <summary>
        /// Reads the references; the answer gets the values by reference, or the sequence ends
        /// with the error of the read.
        /// </summary>
        public static void Read(SequenceContext context, IDataAccessServer server, string[] references, Action<Dictionary<string, CoDIAValue>> answer)
        {
            DataReference[] request = references.Select((r, i) => new DataReference(new DataObjectReferenceValue(r), i)).ToArray();
            Run(context, c => server.ReadDataObjectsRequest(c.RequestIdentifier, request), delegate(SequenceContext c)
            {
                ReadDataObjectsResponse response = ReadDataObjectsResponse.FromResult(c.ExecutionResult);
                if (!response.IsSuccessful())
                {
                    c.SetSequenceResult(response.ResponseCode);
                    return;
                }
                answer(response.DataObjects.ToDictionary(d => references[d.ClientReference], d => d.Value));
            });
        }
    }

    /// <summary>
    /// The header of an old-format file: tag, dataset, device and the values the compare
    /// configuration names (device name, tag, type, revision, firmware version), read from the
    /// device model.
    /// </summary>
    public class HeaderData
    {
        public HeaderData()
        {
            Device = new FileHeader.Device();
        }

        public FileHeader.Options Options { get; set; }

        internal FileHeader.Device Device { get; private set; }

        internal CoDIAValue DeviceId { get; private set; }

        private string _Tag;
        private int _Dataset;
        private FFBlockData _Blocks;

        public void Sequence_ReadHeaderData(SequenceContext context, IDataAccessServer dataAccessServer, IResourceManager resourceManager,
            string tag, int dataset, FileType fileFormat, FFBlockData blockDataFF, string manufacturer, CoDIAValue deviceId, string deviceRevision,
            string ddRevision, string deviceNameReference, string deviceTagReference, string deviceTypeReference, string deviceRevisionReference,
            string deviceFwVersionReference, bool deviceTagIsEnum, bool deviceNameIsEnum, bool deviceTypeIsEnum, bool deviceRevisionIsEnum, bool deviceFwVersionIsEnum)
        {
            _Tag = tag;
            _Dataset = dataset;
            _Blocks = blockDataFF;
            DeviceId = deviceId;
            Device = new FileHeader.Device(manufacturer, deviceId == null ? null : deviceId.ToString(), deviceRevision, ddRevision);
            string[] references = new[] { deviceNameReference, deviceTagReference, deviceTypeReference, deviceRevisionReference, deviceFwVersionReference }
                .Where(r => !string.IsNullOrEmpty(r)).Distinct().ToArray();
            SequenceStep.Read(context, dataAccessServer, references, delegate(Dictionary<string, CoDIAValue> values)
            {
                Func<string, string> text = r => string.IsNullOrEmpty(r) ? null : values[r].ToString();
                Device.DeviceName = text(deviceNameReference) ?? Device.DeviceName;
                _Tag = text(deviceTagReference) ?? _Tag;
                Device.DeviceType = text(deviceTypeReference) ?? Device.DeviceType;
                Device.DeviceRevision = text(deviceRevisionReference) ?? Device.DeviceRevision;
                Device.FwVersion = text(deviceFwVersionReference);
            });
        }

        internal Header ToHeader(int fileVersion)
        {
            return new Header
            {
                DataSetIdent = _Dataset,
                Tag = _Tag,
                FileVersion = fileVersion,
                Device = Device,
                Options = Options,
                FFBlock = _Blocks == null ? null : _Blocks.Blocks
            };
        }
    }

    /// <summary>
    /// Reads what an old-format file holds from the device model (header options, the values of
    /// the upload menu's parameters, the offline menu's structure), and writes a file's values to
    /// the parameters of a menu.
    /// </summary>
    public class DataReader
    {
        private readonly Hashtable _NameMapping;
        private readonly EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile _File;
        private readonly List<string> _RootMenus = new List<string>();

        public DataReader(IResourceManager resourceManager, Hashtable nameMapping, FileType fileFormat, bool saveOldNames,
            EH.DeviceModel.DataAccess.Data.FileStructure.DEHFile file, string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16)
        {
            _NameMapping = nameMapping ?? new Hashtable();
            _File = file;
            Variables = new List<VariableData>();
            VariableDataBlocks = string.Empty;
            MenuDataBlocks = string.Empty;
        }

        public FileHeader.Options HeaderOptions { get; private set; }

        /// <summary>
        /// The references of the variables read, separated by ';'.
        /// </summary>
        public string VariableDataBlocks { get; private set; }

        /// <summary>
        /// The menu structure read, as the XML of the root menus.
        /// </summary>
        public string MenuDataBlocks { get; private set; }

        public int FailedWriteAttemptCount { get; set; }

        internal List<VariableData> Variables { get; private set; }

        public void AddRootMenu(string menuReference)
        {
            _RootMenus.Add(menuReference);
        }

        public void Sequence_ReadHeaderOptions(SequenceContext context, IDataAccessServer dataAccessServer, string[] options)
        {
            SequenceStep.Read(context, dataAccessServer, options, delegate(Dictionary<string, CoDIAValue> values)
            {
                HeaderOptions = new FileHeader.Options { Option = values.Select(v => new FileHeader.Option { ID = v.Key, Value = v.Value.ToString() }).ToArray() };
            });
        }

        public void Sequence_ReadUploadMenu(SequenceContext context, IDataAccessServer dataAccessServer, EDDMenu menu, ProgressManagerConnector progressConnector, ProgressInterval interval)
        {
            SequenceStep.Read(context, dataAccessServer, menu.GetParameterReferences().Distinct().ToArray(), delegate(Dictionary<string, CoDIAValue> values)
            {
                foreach (KeyValuePair<string, CoDIAValue> value in values)
                    Variables.Add(new VariableData(value.Key, value.Value));
                VariableDataBlocks = string.Join(";", Variables.Select(v => v.Reference).ToArray());
            });
        }

        /// <summary>
        /// Keeps the structure of the offline menu, and reads the values of its parameters that
        /// the upload menu did not have.
        /// </summary>
        public void Sequence_ReadDeviceModelMenu(SequenceContext context, IDataAccessServer dataAccessServer, EDDMenu menu, ProgressManagerConnector progressConnector, ProgressInterval interval)
        {
            MenuDataBlocks += menu.ToXmlString();
            string[] missing = menu.GetParameterReferences().Distinct().Where(r => !Variables.Any(v => v.Reference == r)).ToArray();
            Sequence_ReadUploadMenu(context, dataAccessServer, new EDDMenu(menu.Reference, missing), progressConnector, interval);
        }

        /// <summary>
        /// Writes the file's value of every parameter of the menu that the file holds, under its
        /// reference or a name the name mapping gives for it. Writes the device model refused
        /// are counted in FailedWriteAttemptCount.
        /// </summary>
        public void Sequence_WriteDeviceModelMenu(SequenceContext context, IDataAccessServer dataAccessServer, EDDMenu menu, ProgressManagerConnector progressConnector, ProgressInterval interval)
        {
            Dictionary<string, VariableData> variables = _File.CompressedFile.Content.Variables.Reference2Variable;
            List<WriteRequestData> writes = new List<WriteRequestData>();
            foreach (string reference in menu.GetParameterReferences().Distinct())
            {
                VariableData variable = FindVariable(variables, reference);
                if (variable != null)
                    writes.Add(new WriteRequestData(new DataObjectReferenceValue(reference), writes.Count, variable.GetCoDIAValue(_File.FileType)));
            }
            SequenceStep.Run(context, c => dataAccessServer.WriteDataObjectsRequest(c.RequestIdentifier, writes.ToArray()), delegate(SequenceContext c)
            {
                int[] written = c.ExecutionResult.Result.ResponseParameters.OfType<int[]>().FirstOrDefault() ?? new int[0];
                FailedWriteAttemptCount += writes.Count - written.Length;
            });
        }

        private VariableData FindVariable(Dictionary<string, VariableData> variables, string reference)
        {
            VariableData variable;
            if (variables.TryGetValue(reference, out variable))
                return variable;
            string mapped = _NameMapping[reference] as string;
            if (mapped != null && variables.TryGetValue(mapped, out variable))
                return variable;
            foreach (DictionaryEntry entry in _NameMapping)
                if (entry.Value as string == reference && variables.TryGetValue((string)entry.Key, out variable))
                    return variable;
            return null;
        }
    }
}
