namespace NeuralInference {
    /// <summary>
    /// Passed by value to TRTPredict4Vector. Vectors has to hold Count valid entries.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal unsafe struct VectorBatchInput {

        /// <summary>Количество элементов доступных для выборки в <see cref="Vectors"/>.</summary>
        public int Count;

        /// <summary>Набор данных, хранящих векторы признаков, размером <see cref="Count"/> штук.</summary>
        public FloatVectorResult* Vectors;
    }
}
