/*
 * Anything that can report its name.
 */
namespace RequestProcessors
{
    internal interface INamed
    {
        string GetName();
    }
}
