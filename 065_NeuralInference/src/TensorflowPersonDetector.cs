/*
 * TensorFlow person detector that keeps a PersonDetectorNet in a SharedModelCache. Status comes
 * from that model, and detection passes the frame, confidence and threshold straight to its
 * Detect.
 */
using System;
using ModelInvokers;

namespace NeuralInference
{
    internal sealed class TensorflowPersonDetector : IBoxDetector, IDisposable
    {
        private readonly SharedModelCache<PersonDetectorNet> models;

        public TensorflowPersonDetector(byte[] resourceBytes, string hardware)
        {
            models = new SharedModelCache<PersonDetectorNet>(resourceBytes, hardware);
        }

        public ModelInvokers.StatusCodes Status()
        {
            return models.Model.CurrentStatus();
        }

        public void Dispose()
        {
            models.Dispose();
        }

        public System.Collections.Generic.IReadOnlyList<Detection> DetectWithThresholds(Gardalor.Common.FrameData sourceFrame, float confidence, float threshold)
        {
            return models.Model.Detect(sourceFrame, confidence, threshold);
        }
    }
}
