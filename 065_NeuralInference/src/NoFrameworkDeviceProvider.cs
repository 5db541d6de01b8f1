/*
 * Reports one CPU device named FrameworkNotFound, with index int.MinValue and zero memory, so
 * DevicePool still has a device to queue when no framework exists.
 */
namespace NeuralInference
{
    using System.Collections.Generic;

	using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;

    internal class NoFrameworkDeviceProvider : ILabelSource
    {
        public IReadOnlyList<ComputeDevice> GetLabels()
        {
            return new[]
            {
                new ComputeDevice("FrameworkNotFound", int.MinValue, DeviceType.CPU, false, 0)
            };
        }
    }
}
