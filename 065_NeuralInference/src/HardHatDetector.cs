/*
 * Public hard-hat scorer. The constructor looks up a library folder by GUID. If none is found, the
 * detector stays unavailable and Status reports NotFound. Otherwise it decrypts "nn1" from that
 * folder and wraps it in a TensorRT or TensorFlow predictor, chosen by the active framework. Score
 * forwards frames to that predictor.
 */
using System;
using System.IO;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    public class HardHatDetector : IDisposable
    {
        private readonly bool isAvailable;
        private readonly IScalarPredictor predictor;

        public HardHatDetector(ComputeDevice registrator)
        {
            var libraryPath = FrameworkLocator.FindLibraryPath(Guid.Parse("AC4507D5-3F91-43B2-BD43-7832E7A984AD"));
            if (string.IsNullOrEmpty(libraryPath))
            {
                isAvailable = false;

                // Returning here leaves predictor null, so Score would throw. Callers must check
                // Status before scoring.
                return;
            }

            isAvailable = true;
            var loader = new EncryptedModelLoader();
            var modelBytes = loader.LoadModelBytes(Path.Combine(libraryPath, "nn1"));
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    predictor = new TensorRtHardHatDetector(modelBytes, registrator);
                    break;

                case FrameworkType.Tensorflow:
                    predictor = new TensorflowHardHatDetector(modelBytes, registrator.Name());
                    break;

                default:
                    // Any framework other than TensorRT or Tensorflow aborts construction with
                    // this exception.
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework), $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        public ModelInvokers.StatusCodes Status()
        {
            if (!isAvailable)
            {
                return ModelInvokers.StatusCodes.NotFound;
            }

            // The TensorRT predictor reports InitializeFail here instead of throwing when its
            // engine could not be built.
            return predictor.Status();
        }

        public void Dispose()
        {
            predictor?.Dispose();
        }

        public float Score(Gardalor.Common.FrameData frame)
        {
            return predictor.PredictScore(frame);
        }
    }
}
