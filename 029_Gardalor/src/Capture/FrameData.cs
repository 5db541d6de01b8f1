namespace Capture
{
    /// <summary>
    /// A picture with the mask of its valid pixels (or blocks).
    /// </summary>
    public class FrameData
    {
        public FrameHeader Header { get; set; }

        public bool[] Mask { get; set; }
    }
}
