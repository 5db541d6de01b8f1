/*
 * Base for requests that return an RTSP URL for a camera. Subclasses choose TCP or not through
 * UseTcpTransport. AfterConstruct makes sure the query parameters contain a
 * "DortevikProxyRtspPort" value before the base class runs. ProcessAuthorizedRequest then combines
 * the camera ID, RTSP channel ID and that port into a URL using RtspUrlBuilder, and sends it as a
 * JSON RtspUrlDto.
 */
using System.Net;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;

namespace RequestProcessors
{
    internal abstract class RtspUrlProcessorBase : DortevikRequestProcessorBase
    {
        private readonly RtspUrlBuilder _channelStreamProcessor;
        private readonly IServerSettingsCache _serverSettingsCache;

        /// <summary>
        /// The subclass answer is passed to BuildRtspUrl as the transport flag for each request.
        /// </summary>
        protected abstract bool UseTcpTransport();

        protected RtspUrlProcessorBase(IChannelsConfigReader            channelsConfigReader,
                                       IServerSettingsCache serverSettingsCache,
                                       ILicenseParametersReader         licenseParametersReader,
                                       ISingleServerConfigReader        singleServerConfigReader,
                                       IServersConfigReader             serversConfigReader)
            : base(serverSettingsCache, licenseParametersReader, singleServerConfigReader, serversConfigReader)
        {
            _serverSettingsCache  = serverSettingsCache;
            _channelStreamProcessor = new RtspUrlBuilder(channelsConfigReader);
        }

        /// <summary>
        /// A missing or empty "DortevikProxyRtspPort" is filled from the cached RTSP server
        /// settings. When those settings or their RtspServerSettings are null, it falls back to
        /// 554, the standard RTSP port.
        /// </summary>
        protected override void AfterConstruct()
        {
            if (string.IsNullOrEmpty(GetQueryParamsParser().GetParameters()["DortevikProxyRtspPort"]))
            {
                GetQueryParamsParser().GetParameters()["DortevikProxyRtspPort"] = (_serverSettingsCache.GetCachedServerSettings()?.RtspServerSettings?.Port ?? 554).ToString();
            }

            // The default is written before base.AfterConstruct runs, so base processing and
            // ProcessAuthorizedRequest both see a port value.
            base.AfterConstruct();
        }

        protected override void ProcessAuthorizedRequest()
        {
            var channelId    = GetCameraId();
            var rtspChannelId = GetQueryParamsParser().GetRtspChannelId();
            // Reads the port that AfterConstruct either kept from the client or filled in, and
            // passes it to the builder as a string.
            var rtspPort = GetQueryParamsParser().GetParameters()["DortevikProxyRtspPort"];

            var result = new RtspUrlDto
            {
                RtspUrl = _channelStreamProcessor.BuildRtspUrl(rtspChannelId, rtspPort, channelId, UseTcpTransport())
            };

            SendJsonResponse(result, HttpStatusCode.OK);
        }
    }
}
