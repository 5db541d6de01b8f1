/*
 * Returns the security-map profiles the calling user's group may see, either as full profiles or
 * cut down to id and name. It fetches the caller's auth config from the service host, hands it to
 * ProfileBuilder with the user's group, and then shapes the output according to WithGrids.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
using Gardalor.RealTimeFrameProviding;
using Gardalor.SelfDiagnostics;
using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors.Profiles;
using System.Collections.Generic;
using Gardalor.IpDevices;

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors;
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using AppEnvironment;

    internal class ProfilesProcessor : UserCommandProcessorBase
    {
        /// <summary>
        /// This is a nullable switch that defaults to false. Only an explicit true returns full
        /// profiles; false and null both get the reduced list.
        /// </summary>
        public bool? WithGrids = false;

        private readonly IAppServiceHost m_csService;

        public ProfilesProcessor(ICommonConfigReader configReader, ChannelFactory rtProvider, IAppServiceHost csService) : base(configReader, rtProvider)
        {
            m_csService = csService;
        }

        protected override object Execute(ExecutionContext context)
        {
            var authInfo = user.GetAuthInfo();
            var config = m_csService.AuthConfigClient().GetAuthConfig(authInfo, string.Empty, true);
            // A null config is reported as an ExecuteException naming the user, so ProfileBuilder
            // never receives a null config.
            if (config == null)
                throw new ExecuteException($@"Failed to get config for user {authInfo.UserName}");

            var treeBuilder = new ProfileBuilder(config);
            var maps = treeBuilder.GetUserProfiles(this.user.Group);
            if (WithGrids == true)
                return maps;
            else
            {
                // Copying into new MapInfo objects drops GridType and Cells, so a profile with
                // five cells comes back as just its id and name.
                var maps2 = new List<MapInfo>();
                foreach (var map in maps)
                {
                    maps2.Add(new MapInfo { Id = map.Id, Name = map.Name });
                }
                return maps2;
            }
        }
    }
}
