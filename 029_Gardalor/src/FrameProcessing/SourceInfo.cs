namespace FrameProcessing
{
    public sealed class SourceInfo
    {
    }
}
