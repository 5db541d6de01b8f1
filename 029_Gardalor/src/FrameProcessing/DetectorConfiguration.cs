namespace FrameProcessing
{
    /// <summary>
    /// A channel's detector settings as the server hands them to Configure.
    /// </summary>
    public sealed class DetectorConfiguration
    {
        public DetectorParameters Parameters { get; set; } = new DetectorParameters();
    }
}
