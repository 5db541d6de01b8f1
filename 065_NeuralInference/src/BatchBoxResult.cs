namespace NeuralInference {
    /// <summary>
    /// Count per-image results at Items. Free the whole batch with the
    /// DisposeBatchBoxDetectionResult of the library that produced it.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal unsafe struct BatchBoxResult {
        /// <summary>Количество объектов в массиве.</summary>
        public int Count;

        /// <summary>Указатель на результаты обработки фреймворком нейронных сетей.</summary>
        public BoxDetectionResult* Items;
    }
}
