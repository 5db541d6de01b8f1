namespace NeuralInference
{
    using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;

    /// <summary>
    /// Device source used for pools when TensorRT is the selected framework.
    /// </summary>
    internal class TensorRtDeviceProvider : ILabelSource
    {
    }
}
