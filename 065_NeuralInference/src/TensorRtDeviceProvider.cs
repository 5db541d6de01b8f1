namespace NeuralInference
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;

    /// <summary>
    /// Device source used for pools when TensorRT is the selected framework.
    /// </summary>
    internal class TensorRtDeviceProvider : ILabelSource
    {
        public unsafe IReadOnlyList<ComputeDevice> GetLabels()
        {
            ComputeDeviceInfo* info = NativeTrtMethods.GetComputeDevices();
            try
            {
                return ReadDevices(info);
            }
            finally
            {
                NativeTrtMethods.DisposeComputeDeviceInfo(info);
            }
        }

        /// <summary>
        /// One record a device: Label is the name, Description the kind ("GPU", "iGPU" for an
        /// integrated one, else CPU), Offset the device index and Size its memory in MiB.
        /// </summary>
        internal static unsafe IReadOnlyList<ComputeDevice> ReadDevices(ComputeDeviceInfo* info)
        {
            var devices = new List<ComputeDevice>();
            for (int i = 0; i < info->DeviceCount; i++)
            {
                NativeStringRecord record = info->Devices[i];
                string name = Marshal.PtrToStringAnsi((IntPtr)record.Label);
                string kind = Marshal.PtrToStringAnsi((IntPtr)record.Description) ?? string.Empty;
                bool isGpu = kind.IndexOf("GPU", StringComparison.OrdinalIgnoreCase) >= 0;
                bool integrated = kind.StartsWith("i", StringComparison.Ordinal);
                devices.Add(new ComputeDevice(name, record.Offset, isGpu ? DeviceType.GPU : DeviceType.CPU, integrated, (long)record.Size * 1024 * 1024));
            }
            return devices;
        }
    }
}
