/*
 * StreamCapability subclass that declares no members of its own.
 */
namespace Gardalor.Common
{
    public class EmptyStreamCapability : StreamCapability
    {
    }
}
