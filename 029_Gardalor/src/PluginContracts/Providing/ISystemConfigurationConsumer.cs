using Gardalor.Common;

namespace MelteRo.Providing
{
    /// <summary>
    /// A real-time frame analyst that reads the server's system configuration (channels, plans, the
    /// plug-ins' stored settings); the server gives it before the analyst's session starts.
    /// </summary>
    public interface ISystemConfigurationConsumer
    {
        void UseSystemConfiguration(ISystemConfiguration configuration);
    }
}
