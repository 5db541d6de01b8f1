namespace AppEnvironment
{
    /// <summary>A request processor as the server's connection layer holds it.</summary>
    public interface IRequestProcessor
    {
        void SetParameters(IRequestProcessorParams parameters);
    }
}
