namespace NeuralInference {
    /// <summary>
    /// One patch with its scale factors. ScaleX and ScaleY travel to the native side together with
    /// the data.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal struct PatchOffset {
        /// <summary>Ссылка на массив с данными обрабатываемого фрагмента.</summary>
        public PackedHeader Input;

        public float ScaleX;

        public float ScaleY;
    }
}
