/*
 * Hosts the TensorRT landmark network through a SequenceEmbedder and exposes it as a single-frame
 * invoker. The constructor records whether loading succeeded, and InferEmbedding runs one-frame
 * batches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NeuralInference
{
    /// <summary>
    /// Класс-реализация подключения к TensorRT для запуска модели ключевых точек лица
    /// </summary>
    internal class LandmarkHost : ISingleFloatArrayInvoker, IDisposable
    {
        private readonly SequenceEmbedder<LandmarkNetwork> sequenceEmbedder;
        private readonly ModelInvokers.StatusCodes status;

        public LandmarkHost(byte[] weights, ComputeDevice device)
        {
            try
            {
                sequenceEmbedder = new SequenceEmbedder<LandmarkNetwork>(weights, device);
                // Status() reads the status field, which still holds its default value here, so
                // OR-ing adds Initialized to that default.
                status = Status() | ModelInvokers.StatusCodes.Initialized;
            }
            catch
            {
                // Any exception from loading is swallowed, leaving sequenceEmbedder null and
                // InitializeFail set; InferEmbedding would then throw, so callers check Status.
                status = Status() | ModelInvokers.StatusCodes.InitializeFail;
            }
        }

        /// <summary>
        /// Получить статус загрузки модуля в память
        /// </summary>
        public ModelInvokers.StatusCodes Status() => status;

        public float[] InferEmbedding(Gardalor.Common.FrameData image)
        {
            // First throws if the embedder returns no result for the one-frame batch.
            return sequenceEmbedder.EmbedBatch(new List<Gardalor.Common.FrameData> { image }).First();
        }

        public void Dispose()
        {
            sequenceEmbedder?.Dispose();
        }
    }
}
