// The multi-server search client the coordinator (InteractiveSearchCoordinator)
// runs on, with the members it calls: the credentials, the server of a channel, one search process
// per server (a request of the TCP request protocol, 029 RequestFraming) and the per-camera strategy that
// hands its answers to the coordinator's queue as the coordinator asks for them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using CommonTools.DataQueue;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;

namespace CrossCameraGrouping
{
    /// <summary>Called once when a multi-server search ends; true when no server had footage of its channels.</summary>
    public delegate void SearchCompletedHandler(bool noArchive);

    /// <summary>The credentials the searches sign in with at the other servers (by default the server's own, 029 AuthInfo.GetCurrent).</summary>
    public class Md5Prov
    {
        private readonly AuthInfo authInfo;

        public Md5Prov(AuthInfo authInfo = null)
        {
            this.authInfo = authInfo;
        }

        public AuthInfo GetAuthInfo() => authInfo ?? AuthInfo.GetCurrent();
    }

    internal static class MultiServerConfigExtensions
    {
        /// <summary>The server the channel is bound to in the common config (null if the reader has no config or the channel no binding).</summary>
        public static SecServer FindServer(this IMultiServerConfigReader reader, Guid channel) =>
            (reader as ICommonConfigReader)?.GetCommonConfig()?.GetServerByChannel(channel);
    }

    /// <summary>
    /// The search of one camera's channels: asks for the next portions until the camera's search
    /// has finished, and hands each answer, tagged with the request id, to the coordinator's queue:
    /// at most 'portion' answers ahead, then one more for each RequestNext.
    /// </summary>
    public abstract class MultiServerInteractiveSearcherStategy : IDisposable
    {
        private readonly Md5Prov md5Prov;
        private readonly Guid originalCameraId;
        private readonly DataQueue<DataWithReqId> outputDataQueue;
        private readonly object sync = new object();
        private Timing.CrossCameraProcessBase search;
        private Thread worker;
        private Guid reqId;
        private int credits;
        private volatile bool disposed;

        protected MultiServerInteractiveSearcherStategy(Md5Prov md5Prov, IMultiServerConfigReader multiServerConfigReader, Guid originalCameraId,
            DataQueue<DataWithReqId> outputDataQueue)
        {
            this.md5Prov = md5Prov ?? new Md5Prov();
            this.originalCameraId = originalCameraId;
            this.outputDataQueue = outputDataQueue;
        }

        /// <summary>The search process on the server of the channel.</summary>
        protected abstract Timing.CrossCameraProcessBase CreateSearch(InteractiveSearchParams prms, Guid channel);

        /// <summary>Starts the search (its request goes to the server of the first channel of the parameters).</summary>
        public void StartInteractiveSearch(Guid reqId, InteractiveSearchParams prms, int portion)
        {
            StopWorker();
            var channel = prms.ChannelParams.Count > 0 ? prms.ChannelParams[0].Channel : originalCameraId;
            lock (sync)
            {
                this.reqId = reqId;
                credits = portion;
                search = CreateSearch(prms, channel);
            }
            var process = search;
            var auth = md5Prov.GetAuthInfo();
            worker = new Thread(() => Run(process, reqId, channel, auth)) { IsBackground = true, Name = "Interactive search " + channel };
            worker.Start();
        }

        /// <summary>Lets one more answer of the request go to the queue.</summary>
        public void RequestNext(Guid reqId)
        {
            lock (sync)
            {
                if (reqId != this.reqId)
                    return;
                credits++;
                Monitor.PulseAll(sync);
            }
        }

        private void Run(Timing.CrossCameraProcessBase process, Guid id, Guid channel, AuthInfo auth)
        {
            try
            {
                foreach (var answer in process.Run(auth))
                {
                    var error = answer as Exception;
                    if (error != null)
                        throw error;
                    var link = answer as FramePartLink;
                    var status = answer as ArchiveFramePartResultStatus;
                    if (link != null)
                        status = new ArchiveFramePartResultStatus { Channel = link.srcid, CurrentTime = link.timestmp };
                    else if (status == null || !status.SearchFinished)
                        continue;
                    else
                        status.Channel = channel;
                    if (!Hand(id, new FramePartWithReqId { reqId = id, Link = link, SearchStatus = status }) || status.SearchFinished && link == null)
                        return;
                }
                // The answer ended without its final status: the search of the camera is over.
                Hand(id, new FramePartWithReqId { reqId = id, SearchStatus = new ArchiveFramePartResultStatus { Channel = channel, SearchFinished = true } });
            }
            catch (Exception e)
            {
                InteractiveSearchLogging.GetLogger()?.LogException(e, "Interactive search on the server of channel " + channel + " failed");
                Hand(id, new FramePartWithReqId { reqId = id, SearchStatus = new ArchiveFramePartResultStatus { Channel = channel, SearchFinished = true } });
            }
        }

        /// <summary>Waits for a credit of the request, then queues the answer; false once stopped.</summary>
        private bool Hand(Guid id, FramePartWithReqId data)
        {
            lock (sync)
            {
                while (credits <= 0 && !disposed && id == reqId)
                    Monitor.Wait(sync, 1000);
                if (disposed || id != reqId)
                    return false;
                credits--;
            }
            outputDataQueue.Enqueue(data);
            return true;
        }

        private void StopWorker()
        {
            Timing.CrossCameraProcessBase running;
            lock (sync)
            {
                reqId = Guid.Empty;
                running = search;
                search = null;
                Monitor.PulseAll(sync);
            }
            running?.Stop();
        }

        public void Dispose()
        {
            disposed = true;
            StopWorker();
        }
    }
}

namespace Timing
{
    /// <summary>
    /// One search on one server: the request (made by CreateRequest) goes to the server's request
    /// port, its answers (found parts, progress, the final status, or an error) come back in order.
    /// </summary>
    public abstract class CrossCameraProcessBase
    {
        private readonly InteractiveSearchParams searchParams;
        private readonly SecServer server;
        private volatile TcpClient client;
        private volatile bool stopped;

        protected CrossCameraProcessBase(InteractiveSearchParams searchParams, SecServer server)
        {
            this.searchParams = searchParams;
            this.server = server;
        }

        protected abstract ServerRequest CreateRequest(ServerUrls urls, InteractiveSearchParams searchParams, AuthInfo authInfo, ArchiveTypes archiveType);

        public IEnumerable<object> Run(AuthInfo authInfo)
        {
            if (server == null)
                throw new InvalidOperationException("No server in the config holds the channels " + string.Join(", ", searchParams.ChannelParams.Select(c => c.Channel)));
            var urls = server.GetServerUrls();
            var url = new Uri(urls.LocalUrl ?? urls.ExternalUrl);
            var request = CreateRequest(urls, searchParams, authInfo, ArchiveTypes.Main);
            using (var connection = new TcpClient())
            {
                client = connection;
                if (!connection.ConnectAsync(url.Host, url.Port).Wait(5000))
                    throw new TimeoutException("Connecting to " + url + " timed out");
                connection.ReceiveTimeout = request.TimeoutMs;
                var stream = connection.GetStream();
                Gardalor.Network.RequestFraming.WriteObject(stream, request);
                object answer;
                while (!stopped && Gardalor.Network.RequestFraming.TryReadObject(stream, out answer))
                    yield return answer;
            }
        }

        /// <summary>Stops the search: the connection closes, the server ends the request.</summary>
        public void Stop()
        {
            stopped = true;
            client?.Close();
        }
    }
}
