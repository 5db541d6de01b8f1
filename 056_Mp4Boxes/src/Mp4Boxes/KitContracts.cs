// Interfaces and small helpers of the driver kit that its classes implement or call but that were
// not shipped with it. Each holds the members the kit's callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Storage.Archive;
using Basic.Parsing.TransportLevel;

namespace Basic.Parsing.ContentLevel
{
    public enum ReadFrameStatus
    {
        Success,
        EndOfFile
    }
}

namespace Basic.Device.Storage.SD
{
    public enum DownloadStatus
    {
        Success,
        NoMoreFiles
    }
}

namespace Mp4Boxes
{
    /// <summary>A stream's worker, driven by a runner: connect, receive, back off, stop.</summary>
    public interface ICancellableWorker
    {
        bool IsRunning { get; }

        void Pause();

        void Resume(CancellationToken token);

        void SetPriority(int priority);

        void Reset();

        void Initialize();

        void Shutdown();

        bool TryCancel(CancellationToken token);
    }

    /// <summary>Runs a worker until it is cancelled.</summary>
    public interface IWorkerRunner
    {
        void Start(ICancellableWorker substream, CancellationToken token);
    }

    public delegate void WorkerThreadDelegate(CancellationContext context);

    /// <summary>Receives the payload of a depacketised RTP media unit (null at a loss), its marker bit and its time in ms.</summary>
    public delegate void MarkerEventHandler(ByteBuffer payload, bool marker, double time);

    public delegate void PortValueHandler(int port, int value);

    /// <summary>A queue end that takes items.</summary>
    public interface IWriter<T>
    {
        bool CanWrite { get; }

        void Write222(T item);
    }

    /// <summary>A queue end that gives items, waiting for them.</summary>
    public interface IAsyncOperation<T>
    {
        bool IsCancelled { get; }

        T Wait();

        T Wait(int timeout);

        T Wait(out WaitHandle waitHandle);
    }

    /// <summary>A Windows-only UPnP discoverer, loaded from its own assembly.</summary>
    public interface IDeviceHost
    {
        Action<IDeviceInfo> Callback { get; set; }

        void Start();

        void Stop();
    }

    /// <summary>A device the Windows-only discoverer found.</summary>
    public interface IDeviceInfo
    {
        string Tag { get; }

        string Serial { get; }

        string Model { get; }

        string Address { get; }

        string DisplayName { get; }

        string Login { get; }

        string Password { get; }

        string Location { get; }

        string Path { get; }
    }

    /// <summary>
    /// Keeps a started child process tied to this one: it is killed when this process exits or the
    /// tracker is disposed.
    /// </summary>
    public sealed class ChildProcessTracker : IDisposable
    {
        private readonly List<System.Diagnostics.Process> processes = new List<System.Diagnostics.Process>();

        public ChildProcessTracker()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Dispose();
        }

        public void AttachProcess(System.Diagnostics.Process process)
        {
            lock (processes)
            {
                processes.Add(process);
            }
        }

        public void Dispose()
        {
            lock (processes)
            {
                foreach (System.Diagnostics.Process process in processes)
                {
                    try
                    {
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }

                processes.Clear();
            }
        }
    }

    /// <summary>
    /// A discovery run: a finder reports devices, a verifier keeps those it recognises, and the
    /// kept ones are raised with the credential to try on them.
    /// </summary>
    public abstract class DiscoveryRequestBase
    {
        private IDiscoveryClient client;
        private IDeviceRecord verifier;
        private System.Net.NetworkCredential credential;

        public event EventHandler<DeviceFoundEventArgs> DeviceFound;

        protected void Initialize(IDiscoveryClient client, IDeviceRecord verifier)
        {
            this.client = client;
            this.verifier = verifier;
        }

        public void SetCredential(System.Net.NetworkCredential value)
        {
            credential = value;
        }

        public System.Net.NetworkCredential GetCredential()
        {
            return credential;
        }

        public IDiscoveryClient GetClient()
        {
            return client;
        }

        public void Start()
        {
            client.AddDeviceFoundHandler(OnDeviceFound);
            client.StartDiscovery();
        }

        public void Stop()
        {
            client.StopDiscovery();
            client.RemoveDeviceFoundHandler(OnDeviceFound);
        }

        /// <summary>How the verifier judges a found device.</summary>
        public VerificationType Verify(IDiscoveryResponse response)
        {
            return verifier == null ? VerificationType.StrongCheckPossible : verifier.IdentifyDevice(response);
        }

        private void OnDeviceFound(object sender, DeviceFoundEventArgs e)
        {
            if (Verify(e.Response) != VerificationType.Unknown)
            {
                DeviceFound?.Invoke(this, e);
            }
        }
    }

    /// <summary>What a stream tells the channel about itself.</summary>
    public interface IPayload
    {
    }

    public class StreamStopPayload : IPayload
    {
    }

    public class DisconnectingPayload : IPayload
    {
    }

    public class ConnectingPayload : IPayload
    {
    }

    public class ConnectedPayload : IPayload
    {
    }

    public class ConnectionFailedPayload : IPayload
    {
    }

    public class AuthorizationFailedPayload : IPayload
    {
    }

    public class StreamReadyPayload : IPayload
    {
    }

    public class StreamLostPayload : IPayload
    {
    }

    public class ResetPayload : IPayload
    {
    }

    /// <summary>The camera stream lost RTP packets.</summary>
    public class PacketLostPayload : IPayload
    {
    }

    /// <summary>
    /// Holds camera streams back until the host is ready for their frames; the host closes it while
    /// it starts and opens it when it is ready. Open unless the host closes it.
    /// </summary>
    public static class StreamStartGate
    {
        private static volatile bool isReady = true;

        public static bool IsReady
        {
            get { return isReady; }
            set { isReady = value; }
        }
    }

    public class PriorityPayload : IPayload
    {
        public PriorityPayload(int priority)
        {
            Priority = priority;
        }

        public int Priority { get; private set; }
    }

    public class OutputStatePayload : IPayload
    {
        public OutputStatePayload(int output, bool state)
        {
            Output = output;
            State = state;
        }

        public int Output { get; private set; }

        public bool State { get; private set; }
    }

    /// <summary>A stream shared by several channels, with the count of its users.</summary>
    public class SharedStream<T>
    {
        private readonly T value;
        private int counter = 1;

        public SharedStream(T value)
        {
            this.value = value;
        }

        public T GetValue()
        {
            return value;
        }

        public int IncreaseCounter()
        {
            return Interlocked.Increment(ref counter);
        }

        public int DecreaseCounter()
        {
            return Interlocked.Decrement(ref counter);
        }

        public int AddReference() => IncreaseCounter();

        public int RemoveReference() => DecreaseCounter();
    }

    /// <summary>Runs HTTP requests against a camera and gives the answer in the form asked.</summary>
    public interface IWebRequestClient
    {
        string GetString(System.Net.WebRequest webRequest, RequestBody requestBody = null, Dictionary<string, string> headers = null, List<System.Net.Cookie> cookieCollection = null);

        byte[] GetBytes(System.Net.WebRequest webRequest, RequestBody requestBody = null, Dictionary<string, string> headers = null, List<System.Net.Cookie> cookieCollection = null);

        Stream GetStream(System.Net.WebRequest webRequest, RequestBody requestBody = null, Dictionary<string, string> headers = null, List<System.Net.Cookie> cookieCollection = null);

        List<string> GetLines(System.Net.WebRequest webRequest, RequestBody requestBody = null, Dictionary<string, string> headers = null, List<System.Net.Cookie> cookieCollection = null);

        Dictionary<string, string> GetResponseHeaders(System.Net.WebRequest webRequest, RequestBody requestBody);

        Dictionary<string, string> GetHeaders(System.Net.WebRequest webRequest, RequestBody requestBody = null, Dictionary<string, string> headers = null, List<System.Net.Cookie> cookieCollection = null);
    }

    /// <summary>Makes transport parsers of a kind from their parameters.</summary>
    public interface IEntityFactory
    {
        TParser CreateEntity<TParser>(ParserParametersBase parameters) where TParser : class, ITransportParser, new();
    }

    /// <summary>A parser of a camera's byte stream into frames.</summary>
    public interface ITransportParser
    {
        ParserType ParserType { get; }

        void Parse(ParserParametersBase parameters);
    }

    /// <summary>Reads frames one by one from a recorded file.</summary>
    public interface IFrameReader : IDisposable
    {
        Basic.Parsing.ContentLevel.ReadFrameStatus TryReadFrame(out TimedPacket packet);

        void SetTimeout(TimeSpan span);
    }

    /// <summary>Opens the byte stream of a file on the camera.</summary>
    public interface IStreamProvider
    {
        Stream OpenStream();
    }

    /// <summary>Lists the fragments of the camera's own archive.</summary>
    public interface IArchiveQuery
    {
        List<ArchiveFragment> GetFragments(DateTime startTime, DateTime endTime);
    }

    /// <summary>Asks the camera for its capabilities.</summary>
    public interface IDiscoveryOperation
    {
        IAsyncResult BeginDiscover(AsyncCallback callback, object state);

        DeviceCapabilities EndDiscover(IAsyncResult asyncResult);
    }

    /// <summary>Finds devices on the network and reports each one found.</summary>
    public interface IDiscoveryClient
    {
        string ServiceName { get; }

        void AddDeviceFoundHandler(EventHandler<DeviceFoundEventArgs> value);

        void RemoveDeviceFoundHandler(EventHandler<DeviceFoundEventArgs> value);

        void StartDiscovery();

        void StopDiscovery();
    }

    public class DeviceFoundEventArgs : EventArgs
    {
        public DeviceFoundEventArgs(IDiscoveryResponse response)
        {
            Response = response;
        }

        public IDiscoveryResponse Response { get; private set; }
    }

    /// <summary>A discovery verifier's match for a found device.</summary>
    public enum VerificationType
    {
        Unknown,
        WeakCheckPossible,
        StrongCheckPossible
    }

    /// <summary>A verifier that sorts by a mode value.</summary>
    public interface IEnumProvider
    {
        Enum Mode { get; }
    }

    /// <summary>A verifier that sorts by video presence and size.</summary>
    public interface IVideoMetrics
    {
        bool HasVideo { get; }

        int Width { get; }

        int Height { get; }
    }

    /// <summary>Handles a camera's alarm data of one form.</summary>
    public interface IAlarmProcessor<TData>
    {
        void ProcessAlarmInData(TData data);

        void FreeResources();
    }

    /// <summary>Tells whether a value is within a limit.</summary>
    public interface IValueValidator
    {
        bool IsWithinRange(int value, double threshold);
    }

    /// <summary>A stream that hands out its PTZ control.</summary>
    public interface IParseResultSource
    {
        object GetParseResult();
    }

    /// <summary>A stream that hands out its digital-output control.</summary>
    public interface IResultProvider
    {
        CameraDeviceContract GetFrameBuffer();
    }

    /// <summary>A request that reports its own metrics.</summary>
    public interface IMetricSource
    {
    }

    /// <summary>
    /// Writes throttled error reports: a report of a tag is written once per period, the rest are counted.
    /// </summary>
    public class ErrorReporter
    {
        private readonly int periodMs;
        private readonly bool rethrow;
        private readonly Dictionary<string, DateTime> lastWritten = new Dictionary<string, DateTime>();

        public ErrorReporter(int periodMs, bool rethrow)
        {
            this.periodMs = periodMs;
            this.rethrow = rethrow;
        }

        public string Name { get; set; }

        private bool Due(string tag)
        {
            lock (lastWritten)
            {
                DateTime now = DateTime.UtcNow;
                if (lastWritten.TryGetValue(tag ?? string.Empty, out DateTime last) && (now - last).TotalMilliseconds < periodMs)
                {
                    return false;
                }

                lastWritten[tag ?? string.Empty] = now;
                return true;
            }
        }

        public void Report(string tag, string message, bool always)
        {
            if (always || Due(tag))
            {
                LogHelper.LogWarning(tag + ": " + message);
            }
        }

        public void Report(string tag, Exception exception, string message, bool always = false)
        {
            if (always || Due(tag))
            {
                LogHelper.LogError(exception, tag + ": " + message);
            }
        }

        public void LogError(string tag, string message, bool always)
        {
            Report(tag, message, always);
        }

        public void WriteError(string tag, string message, bool always)
        {
            Report(tag, message, always);
        }

        public void LogAndReport(string tag, string message, bool always)
        {
            Report(tag, message, always);
        }

        public void ReportWarning(string tag, string message, bool always)
        {
            Report(tag, message, always);
        }

        public void ReportInfo(string tag, string message, bool always)
        {
            if (always || Due(tag))
            {
                LogHelper.LogInfo(tag + ": " + message);
            }
        }

        public void WriteThrottled(string tag, string message)
        {
            Report(tag, message, false);
        }

        public void WriteThrottled(string tag, string message, bool always)
        {
            Report(tag, message, always);
        }
    }
}

namespace Mp4Boxes
{
    /// <summary>A NAL unit names a parameter set that is out of range or not known.</summary>
    [Serializable]
    public class WrongNalTypeException : Basic.Exceptions.ParsingException
    {
        public WrongNalTypeException(string message) : base(message)
        {
        }
    }
}
