/*
 * Handles an authenticated archive export request. It validates the channel, access, parameters
 * and requested interval, exports the interval to an MP4 through ArchiveExporter, and streams the
 * file back as an attachment. Exports that use timestamps or the hvc1 tag go through a static
 * waiting list capped at ten and a single-slot semaphore, so only one of them runs at a time
 * across all requests. Other exports start immediately. If an export fails, the result name is
 * returned as text instead of a file.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.DateTimeExtention;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(
        NeedAuth = true,
        RequestName = "exportarchive",
        RequestProcessorType = typeof(ExportArchiveProcessor)
    )]
    class ExportArchiveProcessor : ChannelProcessorBase {
        /// <summary>
        /// Shared by every instance; its count of one lets a single queued export run while the
        /// others wait.
        /// </summary>
        static readonly Semaphore exportSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// Holds the requests that are waiting for the semaphore; ProcessRequest refuses new ones
        /// once it holds ten.
        /// </summary>
        static readonly List<ExportArchiveProcessor> exportQueue = new List<ExportArchiveProcessor>(10);
        /// <summary>
        /// Guards exportQueue, which request threads add to and remove from concurrently.
        /// </summary>
        static readonly object queueLock = new object();
        readonly IChannelsConfigReader channelsConfigReader;
        readonly FrameDecodingService frameDecodingService;
        readonly ArchiveFramesReceiverFabric framesReceiverFabric;
        readonly IMultiServerConfigReader multiServerConfigReader;
        readonly GatewayClient gatewayClient;
        readonly ExportSettings exportSettings;

        public ExportArchiveProcessor(RequestContext2 context,
                                    IAuthorizator authorizator,
                                    IChannelsConfigReader channelsReader,
                                    FrameDecodingService decodingService,
                                    ArchiveFramesReceiverFabric receiverFabric,
                                    IMultiServerConfigReader multiServerReader,
                                    RequestContext requestContext,
                                    ExportSettings settings)
            : base(context, authorizator, channelsReader) {
            channelsConfigReader = channelsReader;
            frameDecodingService = decodingService;
            framesReceiverFabric = receiverFabric;
            multiServerConfigReader = multiServerReader;
            exportSettings = settings;
            gatewayClient = requestContext.GetGatewayClient();
        }

        public override void ProcessRequest() {
            ActivityLog.Log("ExportArchive");
            // Processing stops at the first failed check, and no export runs.
            if (!ValidateChannel() || !CheckViewAccess()) return;

            if (!TryGetDateTimeParameter("fromtime", out var fromTime)) return;
            if (!TryGetDateTimeParameter("totime", out var toTime)) return;
            // Defaults apply when a parameter is absent: no timestamps, 30 fps, no device-side
            // export and no hvc1 tag. Sound is on only for the exact value on.
            var useTimestamps = GetParameter("usetimestamps", false);
            var fps = GetParameter("fps", 30);
            var sound = GetParameter("sound", "off") == "on";
            var fromDevice = GetParameter("fromdevice", false);
            var addHvc1Tag = GetParameter("addhvc1tagforhevc", false);

            if (!ValidateInterval(fromTime, toTime)) return;

            // These exports bypass the queue and semaphore and may run in parallel with each
            // other.
            if (!useTimestamps && !addHvc1Tag) {
                Export(ChannelConfig, fromTime, toTime, useTimestamps, fps, sound, fromDevice, addHvc1Tag, false);
                return;
            }

            lock (queueLock) {
                // Counts only requests still waiting, because a running export has already removed
                // itself, so up to ten can wait behind it.
                if (exportQueue.Count >= 10) {
                    SendTextResponse(HttpStatusCode.ServiceUnavailable, "The export queue is full. Try later.");
                    return;
                }

                exportQueue.Add(this);
            }

            // Blocks this request's thread, with no timeout, until the running queued export
            // releases the slot.
            exportSemaphore.WaitOne();

            lock (queueLock) {
                exportQueue.Remove(this);
            }

            // The slot is released in finally, so a failing export does not block the requests
            // waiting behind it.
            try {
                Export(ChannelConfig, fromTime, toTime, useTimestamps, fps, sound, fromDevice, addHvc1Tag, true);
            } finally {
                exportSemaphore.Release();
            }
        }

        /// <summary>
        /// Rejects an empty or reversed interval, an interval over 3600 seconds, and an interval
        /// with no recorded fragments, sending 400, 400 or 404 respectively.
        /// </summary>
        bool ValidateInterval(System.DateTime from, System.DateTime to) {
            if (from >= to) {
                SendTextResponse(HttpStatusCode.BadRequest, "Parameter \"totime\" must be greater than parameter \"fromtime\"");
                return false;
            }

            // Example: 10:00 to 11:30 is 5400 seconds, which is over the limit, so the response is
            // 400; exactly 3600 seconds passes.
            if ((to - from).TotalSeconds > 3600) {
                SendTextResponse(HttpStatusCode.BadRequest, string.Format("The time interval should not exceed {0} seconds", 3600));
                return false;
            }

            var authInfo = GetCurrentUser().GetAuthInfo();

            // Asks a receiver created for the current user's auth info for the original fragments
            // in the interval, passing 50000. An empty list means nothing is recorded there.
            if (framesReceiverFabric.CreateReceiver(authInfo).GetOriginalFragments(ChannelId, from, to, 50000, authInfo).Count == 0) {
                SendTextResponse(HttpStatusCode.NotFound, "Archive not found");
                return false;
            }

            return true;
        }

        void Export(ChannelInfo2 channel,
                         System.DateTime from,
                         System.DateTime to,
                         bool useTimestamps,
                         double fps,
                         bool sound,
                         bool fromDevice,
                         bool addHvc1Tag,
                         bool isQueued) {
            // Built per export and passed as ArchiveExporter's options argument.
            var frameProvider = new ChannelFrameProvider(framesReceiverFabric, channelsConfigReader, multiServerConfigReader, GetClientInfo(), null);
            // The channel's time zone, taken from the export settings, goes into the export
            // source.
            var timeZone = exportSettings.GetTimeZone(((ChannelDescriptor)channel).Id);
            var interval = new Gardalor.Action_.TimeInterval(from, to);
            var source = new ExportSource(((ChannelDescriptor)channel).Id, ((ChannelDescriptor)channel).Name, fromDevice, RotationModes.None, channel.DevTypeId, sound, timeZone, interval);

            // The inner using disposes the file stream before the exporter, so the exporter
            // deletes its temp file only after the stream is closed.
            using (var exporter = new ArchiveExporter(frameDecodingService, frameProvider, exportSettings))
            using (var file = exporter.ExportToFile(source, sound, fps, useTimestamps, addHvc1Tag, isQueued)) {
                // Failures still answer with 200, with a body naming the ExportResult, for example
                // NotEnoughSpace or Undefined.
                if (file == null) {
                    SendTextResponse(HttpStatusCode.OK, exporter.GetExportResult().ToString());
                    return;
                }

                // Named after the interval in day-month-year_hh:mm:ss form, as <from>-<to>.mp4.
                var fileName = from.ToString("dd-MM-yyyy_hh:mm:ss") + "-" + to.ToString("dd-MM-yyyy_hh:mm:ss") + ".mp4";
                SendFile(file, fileName);
            }
        }

        void SendFile(System.IO.Stream content, string fileName) {
            // Headers are set after the gateway stream is opened but before any body bytes are
            // written.
            using (var output = gatewayClient.OpenResponseStream(GetResponse().GetOutputStream(), 5, 0)) {
                // The exact length is known from the temp file, so the response is sent unchunked
                // with that Content-Length.
                GetResponse().SetContentLength(content.Length);
                GetResponse().SetSendChunked(false);
                GetResponse().SetContentType("application/octet-stream");
                GetResponse().AddHeader("Content-disposition", "attachment; filename=" + fileName);
                // Copies the file in 2 MiB (2097152-byte) blocks until Read returns 0.
                var buffer = new byte[2097152];
                int read;

                while ((read = content.Read(buffer, 0, buffer.Length)) > 0)
                    output.Write(buffer, 0, read, true);
            }
        }
    }
}
