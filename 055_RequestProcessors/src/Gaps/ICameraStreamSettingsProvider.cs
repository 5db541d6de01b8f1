using Gardalor;

namespace ServerCore
{
    /// <summary>The settings of the cameras' streams the server sends on: the multicast port of a stream.</summary>
    public interface ICameraStreamSettingsProvider
    {
        int GetMulticastPort(StreamTypes streamType);
    }
}
