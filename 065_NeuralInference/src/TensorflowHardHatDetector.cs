/*
 * TensorFlow hard-hat scorer that keeps a HardHatClassifierNet in a SharedModelCache built from
 * the model bytes and hardware string. Status and scores both come from the cache's Model. A null
 * frame returns float.MinValue without reaching the model.
 */
using System;
using System.Runtime.CompilerServices;
using ModelInvokers;

namespace NeuralInference
{
    internal sealed class TensorflowHardHatDetector : IScalarPredictor, IDisposable
    {
        private readonly SharedModelCache<HardHatClassifierNet> models;

        public TensorflowHardHatDetector(byte[] resourceBytes, string hardware)
        {
            models = new SharedModelCache<HardHatClassifierNet>(resourceBytes, hardware);
        }

        public ModelInvokers.StatusCodes Status()
        {
            return models.Model.CurrentStatus();
        }

        public void Dispose()
        {
            models?.Dispose();
        }

        public float PredictScore(Gardalor.Common.FrameData frame)
        {
            if (frame == null)
            {
                return float.MinValue;
            }

            return models.Model.Score(frame);
        }
    }
}
