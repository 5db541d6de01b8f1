using Gardalor.ConfigProviding;

namespace Gardalor.Config
{
    /// <summary>The servers config of the common config the server holds (null while it has none).</summary>
    public class CommonConfigServersReader : IServersConfigReader
    {
        private readonly ICommonConfigReader _configReader;

        public CommonConfigServersReader(ICommonConfigReader configReader)
        {
            _configReader = configReader;
        }

        public ServersConfig GetConfig()
        {
            var config = _configReader.GetCommonConfig();
            return config == null ? null : new ServersConfig(config);
        }
    }
}
