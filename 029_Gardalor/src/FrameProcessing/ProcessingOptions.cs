namespace FrameProcessing
{
    public sealed class ProcessingOptions
    {
    }
}
