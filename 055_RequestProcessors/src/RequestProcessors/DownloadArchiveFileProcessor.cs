/*
 * Serves one camera's archive interval as a downloadable MP4 file. The request names the camera
 * and a from/to range. The processor finds the server the camera is bound to and builds a frame
 * provider against that server's HTTP URLs for the current user. It exports the interval through
 * an ArchiveExporter into a stream and copies that stream to the gateway response. An unknown
 * camera, a missing archive and an empty export each surface as UnsupportedEventException.
 */
using System;
using System.IO;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Base_;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Gardalor.Resources.Localization;
using Gardalor.Utilities;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "downloadarchivefile", RequestProcessorType = typeof(DownloadArchiveFileProcessor), NeedAuth = false)]
    class DownloadArchiveFileProcessor : DortevikRequestProcessorBase
    {
        private readonly IChannelsConfigReader channelsConfigReader;
        private readonly FrameDecodingService frameDecodingService;
        private readonly IMultiServerConfigReader multiServerConfigReader;
        private readonly GatewayClient gatewayClient;
        private readonly ArchiveFramesReceiverFabric framesReceiverFabric;
        private readonly ExportSettings exportSettings;

        public DownloadArchiveFileProcessor(
            IChannelsConfigReader channelsConfigReader,
            ExportSettings exportSettings,
            FrameDecodingService frameDecodingService,
            IMultiServerConfigReader multiServerConfigReader,
            RequestContext requestContext,
            IServerSettingsCache serverSettingsCache,
            ILicenseParametersReader licenseParametersReader,
            ISingleServerConfigReader singleServerConfigReader,
            IServersConfigReader serversConfigReader,
            ArchiveFramesReceiverFabric framesReceiverFabric)
            : base(serverSettingsCache, licenseParametersReader, singleServerConfigReader, serversConfigReader)
        {
            this.channelsConfigReader = channelsConfigReader;
            this.frameDecodingService = frameDecodingService;
            this.multiServerConfigReader = multiServerConfigReader;
            this.exportSettings = exportSettings;
            this.framesReceiverFabric = framesReceiverFabric;
            // The gateway client is taken from the request context once, at construction, and is
            // used later to wrap the response output stream.
            gatewayClient = requestContext.GetGatewayClient();
        }

        protected override void ProcessAuthorizedRequest()
        {
            var cameraId = GetCameraId();
            var from = GetDateTimeParameter("fromdatetime");
            var to = GetDateTimeParameter("todatetime");
            ChannelBindings channelBindings;
            // Channel bindings map a camera id to the server that owns it; an id with no bindings
            // is rejected before any export work starts.
            if (!ServersConfiguration.ChannelBindings.TryGetValue(
                cameraId,
                out channelBindings))
            {
                throw new UnsupportedEventException(
                    $"The channel '{cameraId}' doesn't exist");
            }
            // First throws InvalidOperationException if the bound server id is not in the
            // configured server list.
            var server = ServersConfiguration.Servers.First(ser => ser.Id == channelBindings.ServerId);
            var serverUrls = server.GetServerUrls(NetworkProtocol.Http);
            var user = NetworkProtocolProvider.GetCurrentUser();
            var frameProvider =
                new ChannelFrameProvider(
                    framesReceiverFabric,
                    channelsConfigReader,
                    multiServerConfigReader,
                    user,
                    serverUrls);
            // The exporter is disposed only when this block ends, after the stream has been
            // written out, so the copy runs while the exporter is still alive.
            using (var exporter = new ArchiveExporter(
                frameDecodingService,
                frameProvider,
                exportSettings))
            {
                Stream stream;
                var exported = TryExportArchive(exporter, cameraId, from, to, out stream);
                // False means the exporter returned a null stream; a missing archive has already
                // been reported inside TryExportArchive.
                if (!exported)
                {
                    throw new UnsupportedEventException(
                        "Couldn't export archive interval");
                }
                var fileName =
                    $"{from:dd-MM-yyyy_hh:mm:ss}-{to:dd-MM-yyyy_hh:mm:ss}.mp4";
                // The exported stream is owned here and is disposed after the response is written,
                // even if writing throws.
                using (stream)
                {
                    WriteFileToResponse(stream, fileName);
                }
            }
        }

        /// <summary>
        /// Wraps the interval in an ExportSource for the camera, passing the id's string form as
        /// the second argument and a fresh Guid on each call. Returns false only when the export
        /// yields no stream.
        /// </summary>
        private bool TryExportArchive(ArchiveExporter exporter, Guid cameraId, DateTime from, DateTime to, out Stream stream)
        {
            var timeZone = exportSettings.GetTimeZone(cameraId);
            var interval = new TimeInterval(from, to);
            var source = new ExportSource(cameraId, cameraId.ToString(),
                false, RotationModes.None, Guid.NewGuid(),
                false, timeZone, interval);
            try
            {
                stream = exporter.ExportToFile(source, false, 30d, false, false, false);
            }
            catch (IOException)
            {
                throw new UnsupportedEventException(
                    $"Archive was not found for camera {cameraId} " +
                    $"for period " +
                    $"{from.ToLocalTime():yyyy-MM-ddTHH:mm:ss} - " +
                    $"{to.ToLocalTime():yyyy-MM-ddTHH:mm:ss}");
            }
            return stream != null;
        }

        private void WriteFileToResponse(Stream source, string fileName)
        {
            using (var responseStream = gatewayClient.CreateResponseStream(
                base.GetResponse().GetOutputStream(), 5, 0))
            {
                // The length is read from the exported stream before copying, which needs a
                // seekable stream; chunked transfer is turned off to match the fixed length.
                base.GetResponse().SetContentLength(source.Length);
                base.GetResponse().SetSendChunked(false);
                base.GetResponse().AddHeader("Content-disposition", "attachment; filename=" + fileName);
                // Copies in 2 MiB blocks until Read returns 0; if each Read fills the buffer, a 5
                // MiB file goes out as two full blocks and then one of 1 MiB.
                var buffer = new byte[2097152];
                var read = source.Read(buffer, 0, buffer.Length);
                while (read > 0)
                {
                    responseStream.Write(buffer, 0, read, true);
                    read = source.Read(buffer, 0, buffer.Length);
                }
            }
        }
    }
}
