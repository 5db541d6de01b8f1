namespace FrameProcessing
{
    public sealed class ProcessingState
    {
    }
}
