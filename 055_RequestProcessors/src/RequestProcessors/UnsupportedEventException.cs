namespace RequestProcessors
{
    using Gardalor.ClientServer;

    // Moved from EventDtoFactory.2.cs (still left out): the Dortevik and PTZ processors throw it too.
    internal sealed class UnsupportedEventException : RequestProcessorException
    {
        public UnsupportedEventException(string message) : base(message)
        {
        }
    }
}
