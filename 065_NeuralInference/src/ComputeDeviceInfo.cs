namespace NeuralInference {
    /// <summary>
    /// Filled in by native code. Devices points to DeviceCount records and is freed with
    /// DisposeComputeDeviceInfo.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal unsafe struct ComputeDeviceInfo {
        /// <summary>Количество доступных устройств.</summary>
        public readonly int DeviceCount;

        /// <summary>Указатель на массив сведений об устройствах.</summary>
        public readonly NativeStringRecord* Devices;
    }
}
