using System;

namespace Gardalor.ClientServer
{
    /// <summary>One picture size the gateway offers: its size, whether it is on, its frame rate limit and whether P-frames go out.</summary>
    [Serializable]
    public class GatewayResolution
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public bool IsEnabled { get; set; }
        public int FpsLimit { get; set; }
        public bool UsePFrames { get; set; }
        public ResolutionTypes Type { get; set; }
    }
}
