/*
 * Disposable holder of one identified source.
 */
namespace RequestProcessors
{
    public interface IIdentifiedSource : System.IDisposable
    {
        IIdentified Source { get; }
    }
}
