/*
 * Video variant of StreamTypeCapability with no members of its own.
 */
namespace Gardalor.Common
{
    public class VideoStreamCapability : StreamTypeCapability
    {
    }
}
