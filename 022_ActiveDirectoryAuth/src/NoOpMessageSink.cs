namespace ActiveDirectoryAuth
{
    /// <summary>
    /// Discards every message written to it.
    /// </summary>
    internal class NoOpMessageSink : IMessageSink
    {
        void IMessageSink.Write(string message)
        {
        }
    }
}
