/*
 * Adapts the native output of the patch fire model under TensorRT by copying the whole native
 * float vector into one managed array.
 */
using System.Collections.Generic;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    /// <summary>
    /// Инвертер для TensorRt
    /// </summary>
    internal class FireDetectorOutput : ChunkedOutputModel
    {
        /// <summary>
        /// Конструктор инвертера
        /// </summary>
        public FireDetectorOutput(System.IntPtr pModel, int maxCount, int shareIndex)
            : base(ModelType.PatchFireDetector, pModel, maxCount, shareIndex)
        {
        }

        /// <summary>
        /// batchSize is not used here: the entire vector, whatever the batch size, comes back as a
        /// single list entry, so the caller receives one flat array.
        /// </summary>
        protected override unsafe List<float[]> SplitOutput(FloatVectorResult* nativeArray, int batchSize)
        {
            int size = nativeArray->Length;
            // This is the byte count; for example, 10 floats give 40 bytes. Using it as both the
            // destination size and the copy length makes the copy fill tmp exactly.
            int unmanagedSize = nativeArray->Length * sizeof(float);
            float[] tmp = new float[size];
            // Pinning stops the garbage collector from moving tmp while the raw pointer copy runs.
            fixed (float* ptr = tmp)
            {
                System.Buffer.MemoryCopy(nativeArray->Values, ptr, unmanagedSize, unmanagedSize);
            }
            return new List<float[]> { tmp };
        }
    }
}
