namespace FrameProcessing
{
    public sealed class FrameContext
    {
    }
}
