/*
 * Outcome codes: success, an error, or no matching invoker found.
 */
namespace AnalyseTools.NeuralNetworks.Structures
{
    public enum ProcessStatus
    {
        Ok = 0,
        ErrorOccurred = 1,
        InvokerNotFound = 2
    }
}
