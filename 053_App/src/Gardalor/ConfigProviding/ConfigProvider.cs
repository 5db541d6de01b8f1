extern alias a010;
using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.Config;
using AppServices;
using CommonConfigRequest = a010::Gardalor.ConfigProviding.CommonConfigRequest;
using ServerClientsConfigPriority = a010::Gardalor.ConfigProviding.ClientsConfigPriority;
using GetSingleUserConfigHashRequest = a010::Gardalor.Config.ConfigHash.Requests.GetSingleUserConfigHashRequest;
using SingleUserConfigHash = a010::Gardalor.Config.ConfigHash.SingleUserConfigHash;
using GetPlanRequest = a010::Gardalor.ConfigProviding.GetPlanRequest;
using GetNonExistedPlansRequest = a010::Gardalor.ClientServer.RemoteClientControl.Processors.GetNonExistedPlansRequest;
using GetVideowallConfigRequest = a010::Gardalor.ClientServer.Videowall.GetVideowallConfigRequest;
using SaveVideowallConfigRequest = a010::Gardalor.ConfigProviding.SaveVideowallConfigRequest;
using VideowallConfig = a010::Gardalor.ClientServer.Videowall.VideowallConfig;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// The client of a server's config storage: the config as the signed-in user may see it, its hash,
    /// the site plans and the video-wall layout, asked with the server's requests (010's) on its
    /// request port.
    /// </summary>
    public class ConfigProvider : ISingleUserConfigProvider
    {
        private readonly ServerUrls _serverUrls;
        private readonly AuthInfo _authInfo;

        public ConfigProvider(ServerUrls serverUrls, AuthInfo authInfo)
        {
            _serverUrls = serverUrls;
            _authInfo = authInfo;
        }

        /// <summary>The user's config; the server's refusal is thrown, ConfigProviderException when it sends none.</summary>
        public CommonConfig GetSingleUserConfig(ClientsConfigPriority pri = ClientsConfigPriority.normal)
        {
            var request = new CommonConfigRequest { ServerUrls = _serverUrls, AuthInfo = _authInfo, ServerUrl = _serverUrls?.LocalUrl };
            if (pri == ClientsConfigPriority.FromConfigSrv)
                request.ClientsConfigPriority = ServerClientsConfigPriority.ClientsHigh;
            var config = ArchiveConnection.ReceiveObject(request) as CommonConfig;
            if (config == null)
                throw new ConfigProviderException("No config came from " + _serverUrls);
            return config;
        }

        /// <summary>The hash the server gives the user's config (changes with the config).</summary>
        public SingleUserConfigHash GetSingleUserConfigHash() =>
            (SingleUserConfigHash)ArchiveConnection.ReceiveObject(new GetSingleUserConfigHashRequest { ServerUrls = _serverUrls, AuthInfo = _authInfo });

        public void SaveVideowallConfig(VideowallConfig config) =>
            ArchiveConnection.ExecuteServerCommand(new SaveVideowallConfigRequest { ServerUrls = _serverUrls, AuthInfo = _authInfo, ServerUrl = _serverUrls?.LocalUrl, NewVideowallConfig = config });

        public byte[] GetPlan(Guid planId) =>
            (byte[])ArchiveConnection.ReceiveObject(new GetPlanRequest { ServerUrls = _serverUrls, AuthInfo = _authInfo, ServerUrl = _serverUrls?.LocalUrl, PlanId = planId });

        public List<Guid> GetNonExistedPlans(List<Guid> plansIds) =>
            (List<Guid>)ArchiveConnection.ReceiveObject(new GetNonExistedPlansRequest { ServerUrls = _serverUrls, AuthInfo = _authInfo, ServerUrl = _serverUrls?.LocalUrl, PlansIds = plansIds });

        public VideowallConfig GetVideowallConfig() =>
            (VideowallConfig)ArchiveConnection.ReceiveObject(new GetVideowallConfigRequest(_serverUrls, _authInfo) { ServerUrl = _serverUrls?.LocalUrl });
    }
}
