namespace RequestProcessors
{
    using Gardalor.ClientServer;

    // The Dortevik and PTZ processors throw it too.
    internal sealed class UnsupportedEventException : RequestProcessorException
    {
        public UnsupportedEventException(string message) : base(message)
        {
        }
    }
}
