using System;

namespace Gardalor.Config
{
    /// <summary>Gives the shared config for reading or changing, and tells when this server's config changed.</summary>
    public interface ICommonConfigController
    {
        CommonConfig GetCommonConfig();
        event Action ConfigOnServerChanged;
    }
}
