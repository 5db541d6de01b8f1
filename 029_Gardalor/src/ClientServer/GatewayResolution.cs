using System;

namespace Gardalor.ClientServer
{
    /// <summary>One picture size the gateway offers: its size, whether it is on, its frame rate limit and whether P-frames go out.</summary>
    [Serializable]
    public class GatewayResolution
    {
        public GatewayResolution()
        {
        }

        public GatewayResolution(GatewayResolution other)
        {
            Width = other.Width;
            Height = other.Height;
            IsEnabled = other.IsEnabled;
            FpsLimit = other.FpsLimit;
            UsePFrames = other.UsePFrames;
            Type = other.Type;
        }

        public int Width { get; set; }
        public int Height { get; set; }
        public bool IsEnabled { get; set; }
        public int FpsLimit { get; set; }
        public bool UsePFrames { get; set; }
        public ResolutionTypes Type { get; set; }
    }
}
