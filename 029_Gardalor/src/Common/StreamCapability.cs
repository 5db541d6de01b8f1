/*
 * Abstract base for the capability classes that declares no members.
 */
namespace Gardalor.Common
{
    public abstract class StreamCapability
    {
    }
}
