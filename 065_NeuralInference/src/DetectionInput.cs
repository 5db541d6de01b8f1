namespace NeuralInference {
    /// <summary>
    /// Passed by value to TRTDetect. Inputs points to Count patches and must stay valid for the
    /// call.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal struct DetectionInput {
        /// <summary>Количество объектов в массиве <see cref="Inputs"/></summary>
        public int Count;

        /// <summary>Входные данные для детекции.
        /// Содержит <see cref="Count"/> объектов.</summary>
        public unsafe PatchOffset* Inputs;
    }
}
