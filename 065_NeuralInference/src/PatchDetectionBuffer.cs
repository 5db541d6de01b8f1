namespace NeuralInference {
    /// <summary>
    /// Pack 8 keeps the pointer aligned the way the native side expects. Data holds Count rects.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal unsafe struct PatchDetectionBuffer {
        /// <summary>Количество коробок внутри массива <see cref="Data"/></summary>
        public int Count;
        /// <summary>Результаты детекции</summary>
        public NormalizedRect* Data;
    }
}
