/*
 * Audio variant of StreamTypeCapability that adds no members of its own.
 */
namespace Gardalor.Common
{
    public class AudioStreamCapability : StreamTypeCapability
    {
    }
}
