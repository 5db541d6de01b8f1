/*
 * TensorRT hard-hat scorer wrapping a SequenceEmbedder of TensorRtHardHatModel. Construction
 * errors are swallowed and recorded as InitializeFail, so Status must be checked. PredictScore
 * sends a one-frame batch and returns the first value of the first output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelInvokers;

namespace NeuralInference
{
    internal sealed class TensorRtHardHatDetector : IScalarPredictor, IDisposable
    {
        private readonly SequenceEmbedder<TensorRtHardHatModel> embedder;
        private readonly StatusCodes status;

        public TensorRtHardHatDetector(byte[] resourceBytes, ComputeDevice device)
        {
            try
            {
                embedder = new SequenceEmbedder<TensorRtHardHatModel>(resourceBytes, device);
                status = StatusCodes.Initialized;
            }
            catch (Exception)
            {
                // The embedder stays null here, so scoring a non-null frame would throw.
                status = StatusCodes.InitializeFail;
            }
        }

        public StatusCodes Status()
        {
            return status;
        }

        public void Dispose()
        {
            embedder?.Dispose();
        }

        public float PredictScore(Gardalor.Common.FrameData frame)
        {
            if (frame == null)
            {
                // float.MinValue marks a missing frame without running the engine.
                return float.MinValue;
            }

            var result = embedder.EmbedBatch(new List<Gardalor.Common.FrameData> { frame }).First().First();
            return result;
        }
    }
}
