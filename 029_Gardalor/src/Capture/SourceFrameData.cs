namespace Capture
{
    /// <summary>
    /// The picture a channel's output is drawn over.
    /// </summary>
    public class SourceFrameData
    {
        public FrameHeader Frame { get; set; }
    }
}
