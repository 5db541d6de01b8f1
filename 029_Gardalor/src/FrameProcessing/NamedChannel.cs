namespace FrameProcessing
{
    /// <summary>
    /// A channel with its name, as the channel reader finds it.
    /// </summary>
    public class NamedChannel
    {
        public string Name { get; set; }
    }
}
