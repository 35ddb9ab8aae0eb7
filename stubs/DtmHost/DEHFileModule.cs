// The device data file (DEH) joined to the host: the host serves a device model through the
// data-access service, as the frame does for a device DTM, and the commands read it into a file
// (upload), write a file into it (download, after the version check), show a file and set a value
// in one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BribeVik.Managers;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.Structure;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Localization;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Implementation;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using DEHFile;
using DEHFile.Managers;
using DEHFile.StandardReduced;
using EH.DeviceModel.DataAccess.Common;
using EH.DeviceModel.DataAccess.Data;
using EH.DeviceModel.DataAccess.Data.FileStructure;
using FileType = EH.DeviceModel.DataAccess.Data.BinaryHeader.FileType;
using DeviceVersion = EH.DeviceModel.DataAccess.Data.BinaryHeader.DeviceVersion;
using Protocol = EH.DeviceModel.DataAccess.Data.BinaryHeader.Protocol;

namespace DtmHost
{
    /// <summary>
    /// Upload and download each build a new session, and with it a new sample device model, so
    /// nothing written by one command is seen by another. The model answers a reference as a nested
    /// menu, as a menu's structure for a name ending in .Structure, as a parameter's value or as a
    /// host value, and one unknown reference fails the whole read. A write is skipped, and the
    /// answer fails, when its parameter is unknown or its value is null or of another runtime type.
    /// The download clears the model's Written list first, then reports and returns it.
    /// </summary>
    public class DEHFileModule : IHostModule
    {
        public void Register(FrameHost host)
        {
            host.RegisterCommand("deh-upload", "deh-upload FILE [xdeh|exchange|archive]: reads the device model into a device data file (default xdeh)",
                args => Save(host, new DEHFileSession(host).Upload(Format(args)), args[0]));
            host.RegisterCommand("deh-download", "deh-download FILE [--changed] [--blocks]: writes a device data file into the device model (all its values, or only the changed ones; --blocks restores the fieldbus blocks)",
                args => new DEHFileSession(host).Download(FileLoader.FromFile(args[0]), args.Contains("--changed"), args.Contains("--blocks")) != null ? 0 : 1);
            host.RegisterCommand("deh-show", "deh-show FILE: the device data file's format, device and data",
                args => Show(host, FileLoader.FromFile(args[0])));
            host.RegisterCommand("deh-set", "deh-set FILE REFERENCE VALUE: sets a parameter's value in an xDEH file",
                args => Set(host, args[0], args[1], args[2]));
        }

        private static FileType Format(string[] args)
        {
            switch (args.Length > 1 ? args[1] : "xdeh")
            {
                case "exchange": return FileType.EHDD_EXCHANGE;
                case "archive": return FileType.EHDD_ARCHIVE;
                case "xdeh": return FileType.EHDD_X_EXCHANGE;
            }
            throw new ArgumentException("Unknown file format " + args[1] + ".");
        }

        private static int Save(FrameHost host, Content file, string path)
        {
            FileError error = file.SaveTo(path);
            host.Output.WriteLine(error.NoError() ? "saved " + path : "cannot save " + path + ": " + error);
            return error.NoError() ? 0 : 1;
        }

        private static int Show(FrameHost host, Content file)
        {
            if (file.Error.ExistError())
            {
                host.Output.WriteLine("cannot read the file: " + file.Error);
                return 1;
            }
            FileHeader.Device device = file.DeviceInfo;
            host.Output.WriteLine("format " + file.FileFormat + ", manufacturer " + device.Manufacturer + ", device " + device.DeviceType + ", revision " + device.DeviceRevision);
            host.Output.WriteLine(file.GetDataXMLDocument());
            return 0;
        }

        private static int Set(FrameHost host, string path, string reference, string text)
        {
            Content file = FileLoader.FromFile(path);
            CoDIAValue current = file.GetParameterValue(reference);
            if (current == null || !file.SetParameterValue(reference, current.FromXmlString(text)))
            {
                host.Output.WriteLine("cannot set " + reference + " in " + path);
                return 1;
            }
            return Save(host, file, path);
        }
    }

    /// <summary>
    /// Texts of the host's localisation bundle; the stand-in has no translations, so a text is
    /// its key or its default text.
    /// </summary>
    public class HostResources : IResourceManager
    {
        public string GetString(string key)
        {
            return key;
        }

        public string GetString(LocalizedString text)
        {
            return text.ToString();
        }
    }

    /// <summary>
    /// The device model the host serves: parameters with their values, menus of parameters and
    /// submenus, the fieldbus blocks, and the host's user and device type information. Reads give
    /// a menu as its entries (or, for MENU.Structure, as its structure with the values), and
    /// writes change parameters of the same value type; every write is kept in Written.
    /// </summary>
    public class DeviceModel : ServiceBase, IDataAccessServer
    {
        private readonly IDataAccessClient _client;

        public DeviceModel(IDataAccessClient client)
        {
            _client = client;
            Parameters = new Dictionary<string, Parameter>();
            Menus = new Dictionary<string, string[]>();
            HostValues = new Dictionary<string, CoDIAValue>();
            Written = new List<string>();
        }

        public Dictionary<string, Parameter> Parameters { get; private set; }

        public Dictionary<string, string[]> Menus { get; private set; }

        public Dictionary<string, CoDIAValue> HostValues { get; private set; }

        public List<string> Written { get; private set; }

        /// <summary>
        /// A flowmeter of manufacturer 17, device id 4660, revision 3: its identification, tag,
        /// range, damping and unit (an enumeration), a CDI-addressed serial number and a transducer
        /// block; the upload menu holds what a file keeps, the offline root menu all of it.
        /// </summary>
        public static DeviceModel CreateSample(IDataAccessClient client)
        {
            DeviceModel model = new DeviceModel(client);
            model.Add(new Parameter("Parameters.Manufacturer", new U16Value(17)));
            model.Add(new Parameter("Parameters.DeviceID", new U16Value(0x1234)));
            model.Add(new Parameter("Parameters.DeviceRevision", new U8Value(3)));
            model.Add(new Parameter("Parameters.DDRevision", new U8Value(1)));
            model.Add(new Parameter("Parameters.Tag", new StringValue("FT-101")));
            model.Add(new Parameter("Parameters.LowerRange", new FloatValue(0)) { Unit = Text("m3/h"), DisplayFormat = ".2f" });
            model.Add(new Parameter("Parameters.UpperRange", new FloatValue(100)) { Unit = Text("m3/h"), DisplayFormat = ".2f" });
            model.Add(new Parameter("Parameters.Damping", new DoubleValue(1.5)) { Unit = Text("s"), DisplayFormat = ".1f" });
            model.Add(new Parameter("Parameters.Unit", new U8Value(0)) { EnumList = new EDDListType(new Dictionary<string, string> { { "0", "m3/h" }, { "1", "l/s" } }) });
            model.Add(new Parameter("Parameters.SerialNumber", new StringValue("SN4711")) { CommunicationIdentifier = "1A00" });
            model.Add(new Parameter("Blocks.Transducer", new StringArrayValue(new[] { "257", "1", "1", "1200", "true" })));
            model.Menus["Menus.Range"] = new[] { "Parameters.LowerRange", "Parameters.UpperRange" };
            model.Menus["Menus.Upload"] = new[] { "Parameters.Tag", "Menus.Range", "Parameters.Damping", "Parameters.Unit", "Parameters.SerialNumber" };
            model.Menus["Menus.Offline"] = new[] { "Menus.Upload", "Parameters.Manufacturer", "Parameters.DeviceID", "Parameters.DeviceRevision" };
            model.HostValues["UserInformation.SessionDescription"] = new StringValue("Commissioning");
            model.HostValues["UserInformation.Administrator"] = new BooleanValue(true);
            model.HostValues["UserInformation.LoginLocation"] = new StringValue("Plant 1");
            model.HostValues["UserInformation.LoginTime"] = new DateTimeValue(DateTime.Now);
            model.HostValues["UserInformation.OEMService"] = new BooleanValue(false);
            model.HostValues["UserInformation.ProjectName"] = new StringValue("Line 4");
            model.HostValues["UserInformation.UserName"] = new StringValue(Environment.UserName);
            model.HostValues["UserInformation.UserLevel.Text"] = new LocalizedStringValue("Resource.UploadDownloadManagerBO.Resources.Strings", "USERLEVEL_MAINTENANCE", null, "Maintenance", null);
            model.HostValues["DeviceTypeInformation.DeviceName"] = new StringValue("Flowmeter F1");
            model.HostValues["DeviceTypeInformation.Vendor"] = new StringValue("Vendor");
            model.HostValues["DeviceTypeInformation.Version"] = new StringValue("3.1");
            return model;
        }

        private static LocalizedString Text(string text)
        {
            return new LocalizedString(null, null, null, text, null);
        }

        public void Add(Parameter parameter)
        {
            Parameters[parameter.Reference] = parameter;
        }

        private EDDMenu GetMenu(string reference)
        {
            return new EDDMenu(reference, Menus[reference].Select(i => Menus.ContainsKey(i) ? (object)GetMenu(i) : i).ToArray());
        }

        private Element GetStructure(string reference)
        {
            return Menus.ContainsKey(reference) ? new Menu(reference, Menus[reference].Select(GetStructure).ToArray()) : (Element)Parameters[reference];
        }

        private CoDIAValue GetValue(string reference)
        {
            Parameter parameter;
            CoDIAValue value;
            if (Menus.ContainsKey(reference))
                return GetMenu(reference);
            if (reference.EndsWith(".Structure") && Menus.ContainsKey(reference.Substring(0, reference.Length - 10)))
                return new StructureValue(GetStructure(reference.Substring(0, reference.Length - 10)));
            if (Parameters.TryGetValue(reference, out parameter))
                return parameter.Value;
            return HostValues.TryGetValue(reference, out value) ? value : null;
        }

        public void ReadDataObjectsRequest(int requestId, DataReference[] dataReferences)
        {
            List<ReadResponseData> data = new List<ReadResponseData>();
            foreach (DataReference reference in dataReferences)
            {
                CoDIAValue value = GetValue(reference.DataObjectReference.ToString());
                if (value == null)
                {
                    _client.ReadDataObjectsResponse(requestId, new CannotReadDataObjectException("The device model has no " + reference + "."), new ReadResponseData[0]);
                    return;
                }
                data.Add(new ReadResponseData(null, reference.ClientReference, value));
            }
            _client.ReadDataObjectsResponse(requestId, CoDIAException.Success, data.ToArray());
        }

        /// <summary>
        /// Writes the values that fit their parameter; the answer names the written ones and fails
        /// when one did not fit.
        /// </summary>
        public void WriteDataObjectsRequest(int requestId, WriteRequestData[] writeRequestDatas)
        {
            List<int> written = new List<int>();
            foreach (WriteRequestData data in writeRequestDatas)
            {
                Parameter parameter;
                string reference = data.DataObjectReference.ToString();
                if (!Parameters.TryGetValue(reference, out parameter) || data.Value == null || parameter.Value.GetType() != data.Value.GetType())
                    continue;
                parameter.Value = data.Value;
                parameter.ChangedCounter++;
                parameter.LastChange = DateTime.Now;
                Written.Add(reference);
                written.Add(data.ClientReference);
            }
            _client.WriteDataObjectsResponse(requestId, written.Count == writeRequestDatas.Length ? CoDIAException.Success : new CannotWriteDataObjectException(), written.ToArray());
        }

        public void SetAccessModeRequest(int requestId, DataAccessMode accessMode)
        {
            _client.SetAccessModeResponse(requestId, CoDIAException.Success);
        }

        public void CommitRequest(int requestId)
        {
            _client.CommitResponse(requestId, CoDIAException.Success);
        }

        public void RollbackRequest(int requestId)
        {
            _client.RollbackResponse(requestId, CoDIAException.Success);
        }

        public void FreezeRequest(int requestId)
        {
            _client.FreezeResponse(requestId, CoDIAException.Success);
        }
    }

    /// <summary>
    /// The upload and download manager of the host on its device model: the identification
    /// references, the upload and offline menus, the header options and the fieldbus blocks it
    /// is configured with.
    /// </summary>
    public class DEHFileSession
    {
        public const string UploadMenu = "Menus.Upload";
        public const string OfflineMenu = "Menus.Offline";
        public const string HeaderOptions = "Parameters.Unit";

        private readonly FrameHost _host;
        private readonly IResourceManager _resources = new HostResources();

        public DEHFileSession(FrameHost host)
        {
            _host = host;
            DeviceModel = DeviceModel.CreateSample(new DataAccessClient());
        }

        public DeviceModel DeviceModel { get; private set; }

        private IdentDataManager Ident(string allowedManufacturer, string allowedDeviceID, string allowedDeviceRevision)
        {
            return new IdentDataManager("Parameters.Manufacturer", "Parameters.DeviceID", "Parameters.DeviceRevision", "Parameters.DDRevision",
                allowedManufacturer, allowedDeviceID, allowedDeviceRevision, null);
        }

        /// <summary>
        /// Job 3: reads the device model into a file of the given format.
        /// </summary>
        public Content Upload(FileType format)
        {
            DeviceModelReader reader = new DeviceModelReader();
            reader.OnInfoTextUpdate += (text, classification, hint) => _host.Output.WriteLine(classification + ": " + text + " " + hint);
            Parameter block = DeviceModel.Parameters["Blocks.Transducer"];
            string[] blockData = ((StringArrayValue)block.Value).Value;
            FFBlockData blocks = new FFBlockData(new FileHeader.HeaderFFBlock
            {
                Reference = block.Reference,
                Profile = ushort.Parse(blockData[0]),
                ProfileRevision = ushort.Parse(blockData[1]),
                Instance = ushort.Parse(blockData[2]),
                Index = ushort.Parse(blockData[3]),
                IsInstantiated = bool.Parse(blockData[4]).ToString()
            });
            CompareConfiguration compare = new CompareConfiguration("DeviceTypeInformation.DeviceName", "Parameters.Tag", null, null, null, false, false, false, false, false);
            reader.Sequence_ReadDeviceModel(null, DeviceModel, Ident(null, null, null), _resources, "FT-101", 1, format, blocks, compare, new Hashtable(), false,
                "ft-in-8", "ft-in-16", HeaderOptions, DeviceVersion.Version1, Protocol.CDI, UploadMenu, new ProgressManagerConnector(), OfflineMenu, 3);
            _host.Output.WriteLine("uploaded " + UploadMenu + " as " + format + ": " + reader.DEHFile.Error);
            return reader.DEHFile;
        }

        /// <summary>
        /// Job 4: checks that the file is of this device (job 5), then writes it into the device
        /// model: all its values, or only the ones changed in the file, and the fieldbus blocks.
        /// Gives the written references, or null when the check or the write failed.
        /// </summary>
        public List<string> Download(Content file, bool onlyChanged, bool restoreBlocks)
        {
            if (file.Error.ExistError())
            {
                _host.Output.WriteLine("cannot read the file: " + file.Error);
                return null;
            }
            IdentDataManager device = Ident(null, null, null);
            device.Sequence_ReadIdentData(null, DeviceModel);
            FileHeader.Device fileDevice = file.DeviceInfo;
            VersionCheckResult check = Ident(device.Device_Manufacturer, device.Device_DeviceID, device.Device_DeviceRev)
                .SimpleVersionCheck(fileDevice.Manufacturer, fileDevice.DeviceType, fileDevice.DeviceRevision, fileDevice.DDRevision);
            if (check.CheckResultText != null)
            {
                _host.Output.WriteLine("the file is not for this device: " + check.CheckResultText);
                return null;
            }

            DeviceModel.Written.Clear();
            SequenceContext context = new SequenceContext();
            if (onlyChanged)
            {
                string[] changed = file.GetParameterReferences(eReferenceList.ChangedParameters) ?? new string[0];
                DeviceModel.WriteDataObjectsRequest(0, changed.Select((r, i) => new WriteRequestData(new DataObjectReferenceValue(r), i, file.GetParameterValue(r))).ToArray());
            }
            else
            {
                DeviceModelWriter writer = new DeviceModelWriter();
                writer.OnInfoTextUpdate += (text, classification, hint) => _host.Output.WriteLine(classification + ": " + text + " " + hint);
                writer.Sequence_WriteDeviceModel(context, file, _resources, new Hashtable(), false, "ft-in-8", "ft-in-16", UploadMenu, DeviceModel, HeaderOptions,
                    new ProgressManagerConnector(), restoreBlocks);
                if (writer.FailedWriteAttemptCount > 0)
                    _host.Output.WriteLine(writer.FailedWriteAttemptCount + " values were not written");
            }
            foreach (string reference in DeviceModel.Written)
                _host.Output.WriteLine("wrote " + reference + " = " + DeviceModel.Parameters[reference].Value);
            return DeviceModel.Written;
        }
    }
}
