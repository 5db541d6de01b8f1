namespace Gardalor.Config
{
    public partial class SecChannel
    {
        /// <summary>The channel's video is pushed to the cloud by the server's push agent.</summary>
        public bool PushToCloud { get; set; }
    }
}
