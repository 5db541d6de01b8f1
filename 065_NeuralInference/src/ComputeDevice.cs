/*
 * Holds one inference device's fixed description (name, index, CPU or GPU type, whether it is
 * integrated, memory in bytes), set once in the constructor and read through getter methods and a
 * one-line summary.
 */
namespace NeuralInference
{
    using JetBrains.Annotations;

	using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;
    public class ComputeDevice
    {
        private readonly string deviceName;
        private readonly int deviceIndex;
        private readonly DeviceType deviceType;
        private readonly bool integrated;
        private readonly long memorySize;

        [UsedImplicitly]
        [CanBeNull]
        public string Name()
        {
            return deviceName;
        }

        [UsedImplicitly]
        public int Index()
        {
            return deviceIndex;
        }

        [UsedImplicitly]
        public DeviceType Type()
        {
            return deviceType;
        }

        [UsedImplicitly]
        public bool IsIntegrated()
        {
            return integrated;
        }

        [UsedImplicitly]
        public long MemoryBytes()
        {
            return memorySize;
        }

        /// <summary>
        /// Name may be null, and memoryBytes is stored as given, so a provider that reports MiB
        /// must convert to bytes before calling, as TensorRtDeviceProvider.ReadDevices does.
        /// </summary>
        public ComputeDevice([CanBeNull] string name, int index, DeviceType type, bool isIntegrated, long memoryBytes)
        {
            deviceName = name;
            deviceIndex = index;
            deviceType = type;
            integrated = isIntegrated;
            memorySize = memoryBytes;
        }

        public override string ToString()
        {
            // Memory prints in whole MiB by integer division, so 8589934592 bytes shows as 8192MB
            // and 1500000 bytes as 1MB, giving text like [GPU_0] name 8192MB.
            return $"[{Type()}_{Index()}] {Name()} {MemoryBytes() / 1024 / 1024}MB";
        }
    }
}
