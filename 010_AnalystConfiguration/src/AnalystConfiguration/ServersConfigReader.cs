/*
 * On each GetConfig call, builds a ServersConfig from a fresh copy of the common config taken from
 * the host's videowall config store.
 */
using Gardalor.ConfigProviding;
using Gardalor.Config;
using AccessRules;

namespace AnalystConfiguration
{
	internal class ServersConfigReader : IServersConfigReader, IAccessRule
    {
        private readonly IAppServiceHost _host;

        public ServersConfigReader(IAppServiceHost host)
        {
            _host = host;
        }

        public ServersConfig GetConfig()
        {
            return new ServersConfig(_host.VideowallConfigStore().GetCommonConfigCopy());
        }
    }
}
