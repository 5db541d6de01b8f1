/*
 * Lists the configured security maps as id and name pairs read from the common config, with no
 * per-user filtering. The base class routes Execute here once it has checked the context type.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.RealTimeFrameProviding;
using System.Linq;

namespace  AnalystConfiguration
{
    using ConfigStorage.RequestProcessors.ServerSideCommandsProcessors.Profiles;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.RemoteClientControl;
    using Gardalor.ClientServer.RemoteClientControl.Processors;
    using Gardalor.Config;
    using Gardalor.HttpApi;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.SelfDiagnostics;
    using Newtonsoft.Json;
    using System.Linq;
    using AppEnvironment;

    internal class MapListProcessor : ConfigCommandProcessorBase
    {
        public MapListProcessor(ICommonConfigReader configReader) : base(configReader)
        {
        }

        protected override object ExecuteInternal(ExecutionContext context)
        {
            // Each SecMapsSwitchers entry becomes a new MapInfo, so the result is a fresh list,
            // and an empty configuration gives an empty list.
            return GetConfigReader().GetCommonConfig().SecMapsSwitchers.Select(autoSwitchView => new MapInfo() { Id = autoSwitchView.Id, Name = autoSwitchView.Name }).ToList();
        }
    }
}
