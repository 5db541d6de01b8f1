namespace NeuralInference
{
    /// <summary>
    /// Device source used for pools when TensorFlow is the selected framework.
    /// </summary>
    internal class TensorflowDeviceProvider : ILabelSource
    {
    }
}
