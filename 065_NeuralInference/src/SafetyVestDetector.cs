/*
 * Public vest scorer that uses the same library GUID as the hard-hat detector but reads the file
 * "nn2". When the folder is found, the decrypted model backs a TensorRT or TensorFlow
 * DetectorBase2, each given the image scaler. Score hands over a frame and a skeleton; the
 * detector crops around the skeleton's key joints, resizes the crop and scores it.
 */
using System;
using System.IO;
using AnalyseTools.NeuralNetworks;

namespace NeuralInference
{
    public class SafetyVestDetector : IDisposable
    {
        private readonly bool isAvailable;
        private readonly DetectorBase2 detector;

        public SafetyVestDetector(ComputeDevice registrator, Gardalor.Common.IImageScaler resizer)
        {
            var libraryPath = FrameworkLocator.FindLibraryPath(Guid.Parse("AC4507D5-3F91-43B2-BD43-7832E7A984AD"));
            if (string.IsNullOrEmpty(libraryPath))
            {
                isAvailable = false;

                // A missing library leaves detector null, so Score would throw. Check Status
                // first.
                return;
            }

            isAvailable = true;
            var loader = new EncryptedModelLoader();
            var resourceBytes1 = loader.LoadModelBytes(Path.Combine(libraryPath, "nn2"));
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    detector = new TensorRtVestDetector(resourceBytes1, registrator, resizer);
                    break;

                case FrameworkType.Tensorflow:
                    detector = new TensorflowVestDetector(resourceBytes1, registrator.Name(), resizer);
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
        /// Returns float.MinValue when the crop is rejected: a null frame, a key joint below 0.3
        /// confidence, or a box taller than six times its width. Test for that value before using
        /// the result as a score.
        /// </summary>
        public float Score(Gardalor.Common.FrameData sourceFrame, PoseSkeleton helmet)
        {
            return detector.ScoreImage(sourceFrame, helmet);
        }
    }
}
