using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>The server's platform services as a request processor reaches them.</summary>
    public partial class RequestContext
    {
        [ThreadStatic]
        private static ResponseWrapper currentResponse;

        /// <summary>The response of the request this thread serves (each request runs on its own thread).</summary>
        internal static void SetCurrentResponse(ResponseWrapper response) => currentResponse = response;

        /// <summary>The connection of the request this thread serves.</summary>
        public RequestConnection GetConnection() => new RequestConnection(currentResponse);

        /// <summary>The client the HTTP processors forward requests with (to the gateway).</summary>
        public System.Net.Http.HttpClient GetHttpClient() => SharedHttpClient;

        private static readonly System.Net.Http.HttpClient SharedHttpClient =
            new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public PerformanceCounterHub GetPerformanceCounterHub() => new PerformanceCounterHub();
        public SystemDeviceInfo GetSystemDeviceInfo() => new SystemDeviceInfo();
        public DriveEnumerator GetDriveEnumerator() => new DriveEnumerator();

        /// <summary>The context of the running operation: its output writers.</summary>
        public RequestOperationContext ItsOperationContext() => new RequestOperationContext();
    }

    /// <summary>Opens guarded writers on a response stream.</summary>
    public class RequestOperationContext
    {
        /// <summary>A writer that gives up (false) when a write fails or takes longer than the timeout (seconds).</summary>
        public GuardedStreamWriter OpenVideoRequestProcessor(System.IO.Stream output, int timeoutSeconds, int flags) => new GuardedStreamWriter(output, timeoutSeconds);
    }

    /// <summary>Writes blocks to a stream; false once a write failed or timed out (the client is gone).</summary>
    public class GuardedStreamWriter : IDisposable
    {
        private readonly System.IO.Stream output;
        private readonly int timeoutSeconds;

        public GuardedStreamWriter(System.IO.Stream output, int timeoutSeconds)
        {
            this.output = output;
            this.timeoutSeconds = timeoutSeconds;
        }

        public bool InvokeUnsafe(byte[] buffer, int offset, int count, bool flush)
        {
            try
            {
                var write = output.WriteAsync(buffer, offset, count);
                if (!write.Wait(TimeSpan.FromSeconds(timeoutSeconds)))
                    return false;
                if (flush)
                    output.Flush();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace ServerCore
{
    /// <summary>The connection of one request: its streamed response body.</summary>
    public class RequestConnection
    {
        private readonly ResponseWrapper response;

        public RequestConnection(ResponseWrapper response)
        {
            this.response = response;
        }

        /// <summary>
        /// The response body as a stream of pieces (the response writes its header, given here as text, before the
        /// first piece); a piece that takes longer than timeoutSeconds to write ends the stream.
        /// </summary>
        public ResponseStream CreateResponseStream(string header, int timeoutSeconds, int flags) =>
            new ResponseStream(response.OutputStream, timeoutSeconds * 1000);
    }

    /// <summary>The machine's performance counters (Linux /proc).</summary>
    public class PerformanceCounterHub
    {
        public PerformanceSnapshot GetPerfomanceCounterProvider() => new PerformanceSnapshot();
    }

    /// <summary>The machine's devices (Linux /proc).</summary>
    public class SystemDeviceInfo
    {
        public CpuInfo GetCpuInfoProvider() => new CpuInfo();
    }

    /// <summary>The server's performance as its info carries it.</summary>
    public static class PerformanceInfoFactory
    {
        public static PerformanceServerInfo GetPerformanceServerInfo(PerformanceSnapshot snapshot) =>
            new PerformanceServerInfo { CpuLoadPercent = snapshot.GetCpuLoadPercent() };
    }
}
