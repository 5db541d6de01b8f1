namespace Logging
{
    /// <summary>Finds the REST handler for a path, when the path is one of its routes.</summary>
    public interface IRestMessageUriRouter
    {
        bool TryResolveRoute(string path, out RequestProcessors.RestHandlerBase handler);
    }
}
