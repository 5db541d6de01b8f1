namespace Capture
{
    /// <summary>
    /// What the analysts draw over a channel's output.
    /// </summary>
    public class OutputFrameDrawingData
    {
    }
}
