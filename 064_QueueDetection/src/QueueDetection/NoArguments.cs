/*
 * Empty argument object passed to GetAnalystData when a zone query needs no parameters.
 */
namespace QueueDetection
{
    internal class NoArguments
    {
    }
}
