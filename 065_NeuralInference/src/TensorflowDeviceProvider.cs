/*
 * Lists compute devices through the native Tensorflow bindings: it creates a device-list
 * processor, asks it for device info, parses that with TensorRtDeviceProvider.ReadDevices, then
 * releases each native object.
 */
namespace NeuralInference
{
    using System.Collections.Generic;

    internal class TensorflowDeviceProvider : ILabelSource
    {
        public unsafe IReadOnlyList<ComputeDevice> GetLabels()
        {
            NativeHandlePair* processor = NativeTfMethods.CreateDeviceListProcessor();
            NativeTfMethods.CheckResult(processor, "DeviceList", true);
            nint handle = (nint)processor->Handle;
            try
            {
                NativeHandlePair* result = NativeTfMethods.GetComputeDevices(handle);
                NativeTfMethods.CheckResult(result, "ComputeDevices", true);
                var info = (ComputeDeviceInfo*)result->Handle;
                IReadOnlyList<ComputeDevice> devices = TensorRtDeviceProvider.ReadDevices(info);
                // The device info and its handle pair are released only after ReadDevices has
                // copied everything into managed ComputeDevice objects.
                NativeTfMethods.DisposeComputeDeviceInfo(info);
                NativeTfMethods.FreeHandlePair(result);
                return devices;
            }
            finally
            {
                // The processor is disposed and its handle pair freed in finally, in that order,
                // whether listing succeeds or throws.
                NativeTfMethods.DisposeDeviceListProcessor(handle);
                NativeTfMethods.FreeHandlePair(processor);
            }
        }
    }
}
