// The host's camera-driver contracts (the kit calls them ArchiveReadContext.*): what a driver plug-in
// gets from the server and hands back to it. Only the members the kit uses.
global using ArchiveReadContext = Mp4Boxes;
global using EventRegistrationAttribute = Mp4Boxes.EventRegistrationAttribute;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Sockets;
using System.Threading;
using Gardalor;
using Gardalor.Common;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.IpDevices;
using Gardalor.IpDevices.PTZ;
using Gardalor.IpDevices.NetworkPorts;
using Gardalor.IpDevices.Storage.Archive;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    /// <summary>A driver plug-in; the server calls Initialize once with its host.</summary>
    public interface IPlugin
    {
        Guid Id { get; }

        string Name { get; }

        string Manufacturer { get; }

        void Initialize(IPluginHost host);
    }

    /// <summary>The server's side of a driver plug-in.</summary>
    public interface IPluginHost
    {
        ILogger GetLogger();

        void RegisterEventType(Type eventType);

        ISettings GetSettings();

        IStringTransformer GetStringTransformer();

        void AddFormat(FormatRequest request);
    }

    /// <summary>Turns a text key into the text shown to users.</summary>
    public interface IStringTransformer
    {
        string Transform(string key);
    }

    public interface ILog
    {
        string Name { get; }

        void Trace(string message);

        void Debug(string message);

        void Info(string message);

        void Warn(string message);

        void Error(Exception exception, string message);
    }

    public interface ILogger : ILog
    {
        void Info(string message, string context);

        void Exception(Exception exception, string message);

        ILog GetLogger(string name);
    }

    /// <summary>Server-wide settings and factories for drivers.</summary>
    public interface ISettings
    {
        BufferPool CreateBufferPool(long totalSize, int blockSize);

        RtspTcpClientFactory CreateTcpClientFactory(ConnectionParameters connection);
    }

    /// <summary>Hands out byte buffers for frames and packets (a new array per request).</summary>
    public class BufferPool : IDisposable
    {
        private readonly int blockSize;

        public BufferPool()
        {
        }

        public BufferPool(long totalSize, int blockSize)
        {
            this.blockSize = blockSize;
        }

        /// <summary>A buffer holding a copy of the bytes given.</summary>
        public ByteBuffer Allocate(byte[] data, int offset, int count)
        {
            return RentCopy(data, offset, count);
        }

        public ByteBuffer Allocate(int size)
        {
            return new ByteBuffer(new byte[size], 0, size);
        }

        public ByteBuffer WEq57bPHiKh(int size) => Allocate(size);

        public ByteBuffer Copy(byte[] data, int offset, int count) => Allocate(data, offset, count);

        public ByteBuffer AllocateWhenNecessary(byte[] data, int offset, int count) => Allocate(data, offset, count);

        public ByteBuffer RentCopy(byte[] data, int offset, int count)
        {
            ByteBuffer buffer = Allocate(count);
            Buffer.BlockCopy(data, offset, buffer.GetArray(), 0, count);
            return buffer;
        }

        /// <summary>A buffer of size bytes.</summary>
        public ByteBuffer Rent(int size)
        {
            return Allocate(Math.Max(size, 0));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A window (array, offset, count) of bytes, as the host's buffer pool hands them out. The kit
    /// reaches its parts under several names.
    /// </summary>
    public class ByteBuffer : IPixelBuffer
    {
        private byte[] array;
        private int offset;
        private int count;

        public ByteBuffer() : this(new byte[0], 0, 0)
        {
        }

        public ByteBuffer(byte[] array) : this(array, 0, array.Length)
        {
        }

        public ByteBuffer(byte[] array, int offset, int count)
        {
            this.array = array;
            this.offset = offset;
            this.count = count;
        }

        public byte[] GetArray() => array;

        public byte[] GetBuffer() => array;

        public byte[] GetBinary() => array;

        public byte[] ReadWholeBuffer() => array;

        public int GetOffset() => offset;

        public int GetFirstPosition() => offset;

        public int GetCount() => count;

        public int GetLength() => count;

        public void SetBuffer(byte[] value) => array = value;

        public void SetOffset(int value) => offset = value;

        public void SetCount(int value) => count = value;

        public void SetLength(int value) => count = value;

        public void SetStartPointAndReset(int value)
        {
            offset = value;
            count = 0;
        }

        public byte[] Buffer
        {
            get { return array; }
            set { array = value; }
        }

        public byte[] BufferBytes => array;

        public byte[] Array => array;

        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        public int StartPoint => offset;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public int Length
        {
            get { return count; }
            set { count = value; }
        }

        public byte this[int index]
        {
            get { return array[offset + index]; }
            set { array[offset + index] = value; }
        }

        public byte GetAt(int index) => this[index];

        public void SetAt(int index, byte value) => this[index] = value;

        /// <summary>A window over count bytes of this one from index, sharing the array.</summary>
        public ByteBuffer CreateFromBufferOffset(int index, int length) => new ByteBuffer(array, offset + index, length);

        /// <summary>A copy of count bytes of this window from index.</summary>
        public ByteBuffer TakeRange(int index, int length)
        {
            byte[] copy = new byte[length];
            System.Buffer.BlockCopy(array, offset + index, copy, 0, length);
            return new ByteBuffer(copy, 0, length);
        }

        /// <summary>Another holder of the same bytes.</summary>
        public ByteBuffer Share() => new ByteBuffer(array, offset, count);

        /// <summary>This window's bytes followed by the other's, as a new buffer.</summary>
        public ByteBuffer InsertPortionOfMessage(ByteBuffer other)
        {
            byte[] joined = new byte[count + other.count];
            System.Buffer.BlockCopy(array, offset, joined, 0, count);
            System.Buffer.BlockCopy(other.array, other.offset, joined, count, other.count);
            return new ByteBuffer(joined, 0, joined.Length);
        }

        public byte[] ToArray()
        {
            byte[] copy = new byte[count];
            System.Buffer.BlockCopy(array, offset, copy, 0, count);
            return copy;
        }

        public int GetWidth() => count;

        public int GetHeight() => 1;

        public byte[] GetPixels() => array;

        public IPixelBuffer Clone() => TakeRange(0, count);

        public IPixelBuffer Crop(int index, int length) => TakeRange(index, length);

        public IReferencedData CreateReferencedCopy() => Share();

        public void Dispose()
        {
        }
    }

    /// <summary>The window of a frame's data: a ByteBuffer's own window, else the whole pixel array.</summary>
    public static class PixelBufferExtensions
    {
        public static byte[] GetArray(this IPixelBuffer buffer) => buffer.GetPixels();

        public static int GetOffset(this IPixelBuffer buffer) => buffer is ByteBuffer b ? b.GetOffset() : 0;

        public static int GetLength(this IPixelBuffer buffer) => buffer is ByteBuffer b ? b.GetCount() : buffer.GetPixels().Length;
    }

    /// <summary>Opens the TCP connections and UDP sockets a driver needs.</summary>
    public class RtspTcpClientFactory
    {
        /// <summary>A TCP client; without keep-alive for narrow channels, dual-stack when IPv6 is on.</summary>
        public virtual RtspTcpClient CreateClient(bool disableKeepAlive, bool ipv6Enabled)
        {
            RtspTcpClient client = ipv6Enabled ? new RtspTcpClient(AddressFamily.InterNetworkV6) : new RtspTcpClient();
            if (ipv6Enabled)
            {
                client.Client.DualMode = true;
            }

            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, !disableKeepAlive);
            return client;
        }

        public virtual RtspTcpClient Create()
        {
            return CreateClient(false, false);
        }

        /// <summary>A client for a camera: without keep-alive for narrow channels, IPv6 as its settings say.</summary>
        public virtual RtspTcpClient Create(ConnectionParameters connection)
        {
            return CreateClient(connection.IsNarrow, connection.IsIpv6Enabled);
        }

        public virtual RtspTcpClient CreateTcpClient()
        {
            return CreateClient(false, false);
        }

        public virtual Socket OpenUdpSocket(int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Any, port));
            return socket;
        }
    }

    public class RtspTcpClient : TcpClient
    {
        public RtspTcpClient()
        {
        }

        public RtspTcpClient(AddressFamily family) : base(family)
        {
        }

        public void SetReceiveTimeout(int milliseconds)
        {
            ReceiveTimeout = milliseconds;
        }

        public void SetSendTimeout(int milliseconds)
        {
            SendTimeout = milliseconds;
        }
    }

    public delegate void FrameEventHandler(object sender, ChannelFrameBase e);

    public delegate void ChannelEventHandler(object sender, MessageBase e);

    public delegate void FragmentsReadyHandler(DateTime startTime, DateTime endTime, List<ArchiveFragment> fragments);

    /// <summary>A frame of one of the channel's streams.</summary>
    public class ChannelFrameBase : EventArgs
    {
        private readonly ChannelStreamTypes streamType;
        private readonly RawFrame frame;

        public ChannelFrameBase(ChannelStreamTypes streamType, RawFrame frame)
        {
            this.streamType = streamType;
            this.frame = frame;
        }

        public ChannelStreamTypes GetStreamType()
        {
            return streamType;
        }

        public RawFrame GetFrame()
        {
            return frame;
        }
    }

    /// <summary>A status message of a channel: its content tells what happened.</summary>
    public class MessageBase : EventArgs
    {
        public MessageBase(object content)
        {
            Content = content;
        }

        public object Content { get; private set; }
    }

    /// <summary>
    /// A message about some of the channel's streams. The streams it concerns have three names;
    /// a message that names none gets the channel's streams fed by its sender.
    /// </summary>
    public interface ICommandHeader
    {
        ChannelStreamTypes StreamType { get; set; }

        ChannelStreamTypes StreamFlag { get; set; }

        ChannelStreamTypes ActiveStreams { get; set; }
    }

    public abstract class CommandHeaderBase : ICommandHeader, IPayload
    {
        public ChannelStreamTypes StreamType { get; set; }

        public ChannelStreamTypes StreamFlag
        {
            get { return StreamType; }
            set { StreamType = value; }
        }

        public ChannelStreamTypes ActiveStreams
        {
            get { return StreamType; }
            set { StreamType = value; }
        }
    }

    /// <summary>Tells the server a sub-stream's state changed (started, lost sound, disconnected).</summary>
    public class SubStreamCommand : CommandHeaderBase
    {
    }

    /// <summary>Tells the server which streams received data since the last report.</summary>
    public class StreamFlagsPayload : CommandHeaderBase
    {
    }

    /// <summary>A camera input changed state (one-based input number).</summary>
    public class IoStreamInfo : IPayload
    {
        public IoStreamInfo(int input, int state)
        {
            Input = input;
            State = state;
        }

        public int Input { get; private set; }

        public int State { get; private set; }
    }

    /// <summary>The camera's motion regions changed.</summary>
    public class CameraStreamInfo : IPayload
    {
        public CameraStreamInfo(object regions)
        {
            Regions = regions;
        }

        public object Regions { get; private set; }
    }

    /// <summary>The camera reports built-in analytics metadata.</summary>
    public class CameraMetadataInfo : IPayload
    {
    }

    /// <summary>State of one digital input or output port.</summary>
    public class ChannelStatus
    {
        public ChannelStatus(int index, int value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; private set; }

        /// <summary>0 off, 1 on.</summary>
        public int Value { get; set; }
    }

    public class DigitalOutputCommand
    {
        public int Output { get; set; }

        public bool State { get; set; }

        public TimeSpan Duration { get; set; }
    }

    /// <summary>A network port a driver uses and how it is exposed.</summary>
    public class PortDescriptor
    {
        public PortDescriptor(int defaultPort, int port, string nameKey, string commentKey, NetworkPortType type, ProtocolType protocol)
        {
            DefaultPort = defaultPort;
            Port = port;
            NameKey = nameKey;
            CommentKey = commentKey;
            Type = type;
            Protocol = protocol;
        }

        public int DefaultPort { get; private set; }

        public int Port { get; private set; }

        public string NameKey { get; private set; }

        public string CommentKey { get; private set; }

        public NetworkPortType Type { get; private set; }

        public ProtocolType Protocol { get; private set; }
    }

    /// <summary>A device found by discovery: maker, model, address and what else it told.</summary>
    public class IDiscoveryResponse
    {
        public string Mfr { get; set; }

        public string Model { get; set; }

        public string NetAddress { get; set; }

        public int Port { get; set; }

        public Dictionary<string, string> Параметры { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> GainedInformation => Параметры;

        public string ServiceName { get; private set; }

        public Type FinderType { get; private set; }

        public string GetRequestMessage() => Mfr;

        public string GetCreateResponse() => Model;

        public void SetServiceName(string value) => ServiceName = value;

        public void SetFinderType(Type value) => FinderType = value;
    }

    /// <summary>A camera's built-in analyst as the server lists it.</summary>
    public abstract class AnalystInfoBase
    {
        public abstract Guid AnalystId();

        public abstract string AnalystNameKey();

        public abstract string Description();
    }

    /// <summary>The camera's I/O feature: the digital outputs the server may read and set.</summary>
    public interface CameraDeviceContract
    {
        void Initialize();

        void ReleaseController();

        Gardalor.IpDevices.IO.DigitalOutputsCapabilities GetCapabilities();

        void SetOutput(int output, int state);

        void SetOutputStates(int output, DigitalOutputCommand[] commands);

        List<ChannelStatus> GetOutputs();
    }

    /// <summary>The I/O feature as a camera connection's own members.</summary>
    public abstract partial class CameraConnectionBase
    {
        void CameraDeviceContract.Initialize() => Start();

        void CameraDeviceContract.ReleaseController() => Stop();

        Gardalor.IpDevices.IO.DigitalOutputsCapabilities CameraDeviceContract.GetCapabilities() => GetDigitalOutputCapabilities();

        void CameraDeviceContract.SetOutput(int output, int state) => SetDigitalOutput(output, state);

        void CameraDeviceContract.SetOutputStates(int output, DigitalOutputCommand[] commands) => SetDigitalOutput(output, commands);

        List<ChannelStatus> CameraDeviceContract.GetOutputs() => GetChannelStatuses();
    }

    /// <summary>The camera's archive feature: fragments of its own recordings, found in the background.</summary>
    public interface FragmentProviderBase
    {
        CancellationTokenSource GetFragments(DateTime startTime, DateTime endTime, FragmentsReadyHandler onFragmentsReady);
    }

    /// <summary>
    /// A camera channel as the server uses it: frames and states out, sound in, its PTZ, I/O and
    /// archive features, and the camera's built-in analysts started and stopped by id.
    /// </summary>
    public abstract class IFrameChannel
    {
        public abstract void SendSound(RawSoundFrame frame);

        public abstract IPtzExtended GetPtzFeature();

        public abstract CameraDeviceContract GetIoFeature();

        public abstract FragmentProviderBase GetSoundFeature();

        public abstract void AddFrameReceived(FrameEventHandler handler);

        public abstract void RemoveFrameReceived(FrameEventHandler handler);

        public abstract void AddStatusChanged(ChannelEventHandler handler);

        public abstract void RemoveStatusChanged(ChannelEventHandler handler);

        public virtual void StartCameraBuiltInAnalyst(Guid analystTypeId)
        {
        }

        public virtual void StopCameraBuiltInAnalyst(Guid analystTypeId)
        {
        }
    }

    /// <summary>Reads a camera's capabilities asynchronously.</summary>
    public interface IAsyncCapabilityQuery
    {
        IAsyncResult BeginQueryCapabilities(AsyncCallback callback, object state);

        DeviceCapabilities EndQueryCapabilities(IAsyncResult asyncResult);
    }

    /// <summary>Marks an event type the server registers.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EventRegistrationAttribute : Attribute
    {
    }

    /// <summary>A camera record in a discovery verifier's list.</summary>
    public interface IDeviceRecord
    {
        VerificationType IdentifyDevice(IDiscoveryResponse endpoint);
    }

    /// <summary>Called once when the plug-in starts, before any driver is used.</summary>
    public static class ModuleInitializer
    {
        private static int initialized;

        public static void Initialize()
        {
            if (Interlocked.Exchange(ref initialized, 1) == 0)
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = Math.Max(System.Net.ServicePointManager.DefaultConnectionLimit, 64);
            }
        }
    }
}
