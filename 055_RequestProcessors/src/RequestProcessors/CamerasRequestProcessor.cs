/*
 * Answers the getcameras request with a list of channels and their status, built in two different
 * ways. The type is in the base class's local-only list, so the server that receives the request
 * always answers it itself. A request that comes straight from a client is answered by
 * CameraListLoader over every server in the shared configuration. A request forwarded by another
 * server is marked by the IsProxyDortevikRequest header, and it gets only the channels bound to
 * this server, with status built from the real-time channel provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer;
using Gardalor.ClientServer.DortevikHttpApi;
using IChannelsConfigReader = Gardalor.Config.IChannelsConfigReader;
using Gardalor.ClientServer.DortevikHttpApi.JsonEntities;
using Gardalor.Config.ConfigProviding;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using CamerasList = Gardalor.ClientServer.DortevikHttpApi.JsonEntities.CamerasList;
using RealTimeChannel = Gardalor.Config.SecChannel;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestProcessorType = typeof(CamerasRequestProcessor)
                              , RequestName = "getcameras", NeedAuth = false)]
    internal class CamerasRequestProcessor : DortevikRequestProcessorBase
    {
        #region Fields

        private readonly IRtChannelsProvider rtChannelsProvider;
        private readonly IChannelsConfigReader channelsReader;

        #endregion

        #region Construct

        public CamerasRequestProcessor(IServerSettingsCache settingsCache, ILicenseParametersReader licenseParametersReader, ISingleServerConfigReader serverConfigReader
                                  , IServersConfigReader serversConfigReader, IRtChannelsProvider channelsProvider
                                  , IChannelsConfigReader channelsConfigReader)
            : base(settingsCache, licenseParametersReader, serverConfigReader, serversConfigReader)
        {
            rtChannelsProvider = channelsProvider;
            channelsReader = channelsConfigReader;
        }

        #endregion

        #region Overrides

        protected override void ProcessAuthorizedRequest()
        {
            // Collects the ids of channels whose binding names this server. Channels that have no
            // binding at all are left out of this list.
            List<Guid> secChannelIds = DortevikRequestProcessorBase.ServersConfiguration.ChannelBindings
                .Where(cb => cb.Value.ServerId
                             == ServerId)
                .Select(cb => cb.Key)
                .ToList();

            // This filtered list, together with the id list above, is used only on the forwarded
            // branch. A direct request ignores both.
            List<RealTimeChannel> cameras = channelsReader.SecChannels
                .Where(camera => secChannelIds.Contains(camera.Id)).ToList();

            IEnumerable<RealTimeChannelWithStatusInfo> camerasList;

            // A non-empty header means another server forwarded this request, so the answer covers
            // only this server's own channels.
            if (!string.IsNullOrEmpty(GetRequestInfo().GetHeaders()["IsProxyDortevikRequest"]))
            {
                var requestProc = new ChannelStatusBuilder2(rtChannelsProvider, cameras);

                IEnumerable<RealTimeChannelWithStatusInfo> infos =
                    requestProc.BuildChannelStatuses();

                SendCamerasList(infos);
                return;
            }

            // A direct request gets the combined list built from every configured server, not only
            // this one.
            var visitor = new CameraListLoader(DortevikRequestProcessorBase.ServersConfiguration.Servers);
            camerasList = visitor.LoadChannels();

            SendCamerasList(camerasList);
        }

        #endregion

        #region Private methods

        private void SendCamerasList(IEnumerable<RealTimeChannelWithStatusInfo> camerasList)
        {
            var responseData = new CamerasList {Cameras = camerasList};
            SendJsonResponse(responseData);
        }
        #endregion
    }
}
