namespace FrameProcessing
{
    public sealed class DetectorParameters
    {
        public object Settings { get; set; }
    }
}
