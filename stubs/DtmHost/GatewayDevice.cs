// Stand-in for the 1734sc-IE2CH EtherNet/IP-to-HART gateway, which is a device and can't be had
// here, and for the EtherNet/IP communication DTM above it in the frame. The gateway answers the
// CIP identity request and the HART pass-through services of its HART gateway object (class 0x35D,
// instance = channel + 1) for the HART devices that the run configures on its channels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CoDIA.Extension.Services.Implementation.Application.Communication.CommunicationManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.Transaction;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Implementation;

namespace DtmHost
{
    /// <summary>
    /// A HART field device on a channel of the gateway. It answers command 0 (read unique
    /// identifier); other commands get response code 64, command not implemented.
    /// </summary>
    public class HartDevice
    {
        public int Channel { get; set; }

        public string Tag { get; set; }

        public byte ManufacturerId { get; set; }

        public byte DeviceType { get; set; }

        public uint DeviceId { get; set; }

        /// <summary>
        /// How many times the gateway answers busy before it takes a command for this device.
        /// </summary>
        public int Busy { get; set; }

        /// <summary>
        /// How many polls of a command the gateway answers with running before the reply.
        /// </summary>
        public int Running { get; set; }

        public byte Answer(byte command, out byte[] reply)
        {
            if (command != 0)
            {
                reply = new byte[0];
                return 64;
            }
            // Expansion code, manufacturer, device type, preambles, universal and device revision,
            // software revision, hardware revision with signalling code, flags, device id.
            reply = new byte[] { 254, ManufacturerId, DeviceType, 5, 7, 1, 1, 1 << 3, 0, (byte)(DeviceId >> 16), (byte)(DeviceId >> 8), (byte)DeviceId };
            // The reply stops after the twelve bytes of the older command 0 layout. A real HART 7
            // device, which reports universal revision 7 as this one does in its fifth byte,
            // returns further bytes after these, among them the 16-bit manufacturer code and the
            // configuration change counter.
            return 0;
        }
    }

    public class GatewayDevice
    {
        public const ushort IdentityClass = 0x01;
        public const ushort HartGatewayClass = 0x35D;
        public const byte GetAttributesAll = 0x01;
        public const byte PassThroughScan = 0x4D;
        public const byte PassThroughInitLadder = 0x4E;
        public const byte PassThroughQuery = 0x4F;
        public const byte PassThroughInit = 0x5B;

        // First byte of a pass-through reply, and the reasons of a dead one.
        private const byte Done = 0x00, Busy = 0x20, Initiated = 0x21, Running = 0x22, Dead = 0x23;
        private const byte InvalidChecksum = 0x83, ChannelNotDeviceConnected = 0x87, InvalidHandle = 0x8A;
        // CIP general status of a failed message.
        private const byte ServiceNotSupported = 0x08, ObjectDoesNotExist = 0x16;
        private const byte QueueSpace = 4;
        // Size of the device information that answers a scan.
        private const int DeviceInformationSize = 120;

        private readonly Dictionary<int, HartDevice> _devices = new Dictionary<int, HartDevice>();
        private readonly Dictionary<byte, Command> _commands = new Dictionary<byte, Command>();
        private readonly Dictionary<HartDevice, int> _busyAnswered = new Dictionary<HartDevice, int>();
        private byte _lastHandle;

        public GatewayDevice()
        {
            VendorId = 58;
            ProductName = "1734sc-IE2CH";
            MajorRevision = 1;
            MinorRevision = 1;
            Slot = "3";
            Channels = 2;
        }

        public ushort VendorId { get; set; }

        public string ProductName { get; set; }

        public byte MajorRevision { get; set; }

        public byte MinorRevision { get; set; }

        /// <summary>
        /// Extended identifier of the gateway's node in the CIP path, its slot.
        /// </summary>
        public string Slot { get; set; }

        public int Channels { get; set; }

        /// <summary>
        /// Busy and running answers given so far.
        /// </summary>
        public int BusyAnswers { get; private set; }

        public void Add(HartDevice device)
        {
            _devices[device.Channel] = device;
        }

        /// <summary>
        /// Reads a gateway description: an "identity" line (vendor, product, revision, slot) and
        /// one "device" line per HART device, each of key=value pairs; "#" starts a comment.
        /// </summary>
        public static GatewayDevice Load(string path)
        {
            GatewayDevice gateway = new GatewayDevice();
            foreach (string line in File.ReadAllLines(path).Select(l => l.Split('#')[0].Trim()).Where(l => l.Length > 0))
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> values = words.Skip(1).Select(w => w.Split('=')).ToDictionary(w => w[0], w => w[1]);
                Func<string, string, string> value = (key, otherwise) => values.ContainsKey(key) ? values[key] : otherwise;
                if (words[0] == "identity")
                {
                    string[] revision = value("revision", "1.1").Split('.');
                    gateway.VendorId = ushort.Parse(value("vendor", "58"));
                    gateway.ProductName = value("product", gateway.ProductName);
                    gateway.MajorRevision = byte.Parse(revision[0]);
                    gateway.MinorRevision = byte.Parse(revision[1]);
                    gateway.Slot = value("slot", gateway.Slot);
                }
                else if (words[0] == "device")
                    gateway.Add(new HartDevice
                    {
                        Channel = int.Parse(values["channel"]),
                        Tag = values["tag"],
                        ManufacturerId = byte.Parse(values["manufacturer"]),
                        DeviceType = byte.Parse(values["type"]),
                        DeviceId = uint.Parse(values["id"]),
                        Busy = int.Parse(value("busy", "0")),
                        Running = int.Parse(value("running", "0")),
                    });
                else
                    throw new FormatException("Unknown line in " + path + ": " + line);
            }
            return gateway;
        }

        /// <summary>
        /// Answers one explicit message.
        /// </summary>
        public TransactionResponseBase Execute(TransactionRequestBase request)
        {
            DataExchangeRequest message = request as DataExchangeRequest;
            if (message == null)
                return new CommunicationError(ServiceNotSupported);
            CIPObjectId target = message.ObjectAddress.objectId;
            byte[] reply;
            if (target.classId == IdentityClass && target.instanceId == 1)
                reply = message.ServiceCode == GetAttributesAll ? Identity() : null;
            else if (target.classId == HartGatewayClass && target.instanceId >= 1 && target.instanceId <= Channels)
                reply = PassThrough(message.ServiceCode, target.instanceId - 1, message.CommunicationData.byteArray);
            else
                return new CommunicationError(ObjectDoesNotExist);
            if (reply == null)
                return new CommunicationError(ServiceNotSupported);
            return new DataExchangeResponse(new ServiceResponse(message.ServiceCode), new CommunicationData(reply));
        }

        // Vendor, device type, product code, revision, status, serial number, product name.
        private byte[] Identity()
        {
            MemoryStream identity = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(identity);
            writer.Write(VendorId);
            writer.Write((ushort)0x0C);
            writer.Write((ushort)24);
            writer.Write(MajorRevision);
            writer.Write(MinorRevision);
            writer.Write((ushort)0);
            writer.Write((uint)0x00C0FFEE);
            writer.Write((byte)ProductName.Length);
            writer.Write(Encoding.ASCII.GetBytes(ProductName));
            return identity.ToArray();
        }

        private byte[] PassThrough(byte service, int channel, byte[] data)
        {
            HartDevice device;
            _devices.TryGetValue(channel, out device);
            switch (service)
            {
                case PassThroughScan:
                    return device == null ? new[] { Dead } : DeviceInformation(device);
                case PassThroughInitLadder:
                    return Initiate(device, data[0], data.Skip(2).Take(data[1]).ToArray(), false);
                case PassThroughInit:
                    return InitiateFramed(device, data);
                case PassThroughQuery:
                    return Query(data[0]);
                default:
                    return null;
            }
        }

        // Status, HART identity, 16-bit manufacturer, device id, then the tag at byte 20; the rest
        // of the information (descriptor, date, message, ranges) stays zero.
        private static byte[] DeviceInformation(HartDevice device)
        {
            MemoryStream information = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(information);
            writer.Write(new byte[] { Done, device.ManufacturerId, device.DeviceType, 5, 7, 1, 1, 1, 0, 0 });
            writer.Write((ushort)device.ManufacturerId);
            writer.Write(device.DeviceId);
            writer.Write((uint)device.Tag.Length);
            writer.Write(Encoding.ASCII.GetBytes(device.Tag.PadRight(8).Substring(0, 8)));
            information.SetLength(DeviceInformationSize);
            return information.ToArray();
        }

        // A framed HART request: delimiter, address (5 bytes long, 1 short), command, length, data
        // and the XOR checksum of all before it.
        private byte[] InitiateFramed(HartDevice device, byte[] frame)
        {
            byte checksum = 0;
            for (int i = 0; i < frame.Length - 1; i++)
                checksum ^= frame[i];
            if (checksum != frame[frame.Length - 1])
                return new byte[] { Dead, 0, 0, InvalidChecksum };
            int command = frame[0] == 0x82 ? 6 : 2;
            return Initiate(device, frame[command], frame.Skip(command + 2).Take(frame[command + 1]).ToArray(), true);
        }

        private byte[] Initiate(HartDevice device, byte command, byte[] requestData, bool framed)
        {
            if (device == null)
                return new byte[] { Dead, command, 0, ChannelNotDeviceConnected };
            int busyAnswered;
            _busyAnswered.TryGetValue(device, out busyAnswered);
            if (busyAnswered < device.Busy)
            {
                _busyAnswered[device] = busyAnswered + 1;
                BusyAnswers++;
                return new[] { Busy };
            }
            _busyAnswered[device] = 0;
            byte handle = ++_lastHandle;
            _commands[handle] = new Command { Device = device, Number = command, RunningLeft = device.Running };
            return framed ? new byte[] { Initiated, command, handle, 0, QueueSpace, 0 } : new byte[] { Initiated, command, handle, QueueSpace };
        }

        private byte[] Query(byte handle)
        {
            Command command;
            if (!_commands.TryGetValue(handle, out command))
                return new byte[] { Dead, 0, 0, InvalidHandle };
            if (command.RunningLeft-- > 0)
            {
                BusyAnswers++;
                return new[] { Running };
            }
            _commands.Remove(handle);
            byte[] reply;
            byte responseCode = command.Device.Answer(command.Number, out reply);
            return new byte[] { Done, command.Number, responseCode, 0, (byte)reply.Length }.Concat(reply).ToArray();
        }

        private class Command
        {
            public HartDevice Device;
            public byte Number;
            public int RunningLeft;
        }
    }

    /// <summary>
    /// The EtherNet/IP communication DTM above the gateway: opens connections to the gateway at
    /// its CIP path and carries their explicit messages; a lock keeps a connection to the holder
    /// of its lock reference.
    /// </summary>
    public class ParentCommunication : ServiceBase, ITransactionManagementServer
    {
        private readonly GatewayDevice _gateway;
        private readonly ITransactionManagementClient _client;
        private readonly HashSet<ConnectionHandle> _connections = new HashSet<ConnectionHandle>();
        private string _lockReference;

        public ParentCommunication(GatewayDevice gateway, ITransactionManagementClient client)
        {
            _gateway = gateway;
            _client = client;
        }

        public void OpenConnectionRequest(int requestId, int clientReference, string connectionName, OpenRequestParameters parameters)
        {
            CIPOpenRequestParameters cip = parameters as CIPOpenRequestParameters;
            string node = cip == null || cip.CIPPath.CIPNodeID == null || cip.CIPPath.CIPNodeID.ExtendedIdentifier == null ? null : cip.CIPPath.CIPNodeID.ExtendedIdentifier.extendedIdentifier;
            if (node != _gateway.Slot)
            {
                _client.OpenConnectionResponse(requestId, new CoDIAException("No device at node " + node + "."), null, null);
                return;
            }
            ConnectionHandle handle = new ConnectionHandle(connectionName, clientReference);
            _connections.Add(handle);
            _client.OpenConnectionResponse(requestId, CoDIAException.Success, handle, new OpenResponseParameters());
        }

        public void CloseConnectionRequest(int requestId, ConnectionHandle handle, CloseRequestParameters parameters)
        {
            _client.CloseConnectionResponse(requestId, Release(handle), new CloseResponseParameters());
        }

        public void AbortConnectionRequest(int requestId, ConnectionHandle handle, AbortRequestParameters parameters)
        {
            _client.AbortConnectionResponse(requestId, Release(handle), new AbortResponseParameters());
        }

        private CoDIAException Release(ConnectionHandle handle)
        {
            if (!_connections.Remove(handle))
                return new InvalidConnectionHandleException();
            _lockReference = null;
            return CoDIAException.Success;
        }

        public void ProtectConnectionRequest(int requestId, ConnectionHandle handle)
        {
            _client.ProtectConnectionResponse(requestId, Known(handle), handle);
        }

        public void UnprotectConnectionRequest(int requestId, ConnectionHandle handle)
        {
            _client.UnprotectConnectionResponse(requestId, Known(handle), handle);
        }

        public void RegisterRequest(int requestId)
        {
            _client.RegisterResponse(requestId, CoDIAException.Success);
        }

        public void UnregisterRequest(int requestId)
        {
            _client.UnregisterResponse(requestId, CoDIAException.Success);
        }

        public void ExecuteTransactionsRequest(int requestId, ConnectionHandle handle, string lockReference, TransactionRequestBase[] transactions)
        {
            CoDIAException result = Known(handle);
            if (result.IsSuccess() && _lockReference != null && lockReference != _lockReference)
                result = new CoDIAException("The connection is locked.");
            TransactionResponseBase[] responses = transactions.Select(t => result.IsSuccess() ? _gateway.Execute(t) : new CommunicationError(0x0C)).ToArray();
            _client.ExecuteTransactionsResponse(requestId, result, handle, responses);
        }

        public void LockConnectionRequest(int requestId, ConnectionHandle handle)
        {
            CoDIAException result = Known(handle);
            if (result.IsSuccess() && _lockReference != null)
                result = new CoDIAException("The connection is locked already.");
            if (result.IsSuccess())
                _lockReference = Guid.NewGuid().ToString();
            _client.LockConnectionResponse(requestId, result, handle, result.IsSuccess() ? _lockReference : null);
        }

        public void UnlockConnectionRequest(int requestId, ConnectionHandle handle, string lockReference)
        {
            CoDIAException result = Known(handle);
            if (result.IsSuccess() && lockReference != _lockReference)
                result = new CoDIAException("The lock reference does not hold the lock.");
            if (result.IsSuccess())
                _lockReference = null;
            _client.UnlockConnectionResponse(requestId, result, handle);
        }

        private CoDIAException Known(ConnectionHandle handle)
        {
            return handle != null && _connections.Contains(handle) ? CoDIAException.Success : new InvalidConnectionHandleException();
        }
    }
}
