/*
 * Public person-box detector following the same availability pattern as the other detectors, under
 * its own GUID. It decrypts "nn1" through PersonModelLoader, which uses its own key derivation. It
 * then builds either a TensorRT InferenceSession, given the device index, or a TensorFlow
 * detector, given the device name. The constructor's threshold is combined with each call's
 * confidence in DetectPersons.
 */
using System;
using System.Linq;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    public class PersonDetector : IDisposable
    {
        private readonly bool isAvailable;
        private readonly IBoxDetector detector;
        private readonly float threshold;

        public PersonDetector(ComputeDevice registrator, float threshold)
        {
            var libraryPath = FrameworkLocator.FindLibraryPath(Guid.Parse("35FC4843-AE5F-4954-8C38-B899224ED576"));
            if (string.IsNullOrEmpty(libraryPath))
            {
                isAvailable = false;

                // An early return leaves detector null and threshold at 0, so DetectPersons would
                // throw. Check Status first.
                return;
            }

            isAvailable = true;
            var loader = new PersonModelLoader();
            // The threshold is stored only on the available path, since it is only used alongside
            // a detector.
            this.threshold = threshold;
            var modelBytes = loader.LoadModelBytes(System.IO.Path.Combine(libraryPath, "nn1"));
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    detector = new InferenceSession(modelBytes, registrator.Index());
                    break;

                case FrameworkType.Tensorflow:
                    detector = new TensorflowPersonDetector(modelBytes, registrator.Name());
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework), $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        public ModelInvokers.StatusCodes Status()
        {
            if (!isAvailable)
            {
                return ModelInvokers.StatusCodes.NotFound;
            }

            return detector.Status();
        }

        public void Dispose()
        {
            detector?.Dispose();
        }

        /// <summary>
        /// Passes the per-call confidence and the fixed constructor threshold together. How each
        /// one filters boxes is up to the detector.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<Detection> DetectPersons(Gardalor.Common.FrameData sourceFrame, float confidence)
        {
            return detector.DetectWithThresholds(sourceFrame, confidence, threshold);
        }
    }
}
