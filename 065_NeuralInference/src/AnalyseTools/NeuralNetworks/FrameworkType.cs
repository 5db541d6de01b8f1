/*
 * Names an inference framework, with separate values for none and not found.
 */
namespace AnalyseTools.NeuralNetworks
{
    public enum FrameworkType
    {
        None = 0,
        NotFound = 1,
        TensorRT = 2,
        Tensorflow = 3
    }
}
