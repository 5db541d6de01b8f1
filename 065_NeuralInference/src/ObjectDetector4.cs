/*
 * ObjectDetector4 finds the library by the same GUID as FeatureExtractor, loads the "mbd4" model,
 * and picks TensorRtDetector or TensorflowDetector depending on the framework. Both Detect
 * overloads forward straight to that detector, so its thresholds and filtering apply. If the
 * library is missing, detector stays null and Status reports NotFound.
 */
using System;
using System.Collections.Generic;
using AnalyseTools;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    public class ObjectDetector4 : IDisposable
    {
        private readonly IPatchDetector detector;
        private readonly bool modelFound;

        public ObjectDetector4(ComputeDevice device, float overlap)
        {
            var libraryPath = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            if (string.IsNullOrEmpty(libraryPath)) {
                modelFound = false;
                return;
            }
            modelFound = true;
            var modelData = ModelFileLoader.LoadModel(libraryPath, "mbd4");

            // The framework is read again for the error message. An unknown framework throws
            // ArgumentOutOfRangeException from the constructor.
            switch (FrameworkLocator.GetFramework()) {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    detector = new TensorRtDetector(modelData, device, overlap);
                    return;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    detector = new TensorflowDetector(modelData, device.Name(), overlap);
                    return;
                default:
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework),
                                                          $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        [SpecialName] public ModelInvokers.StatusCodes Status() => modelFound ? detector.Status() : ModelInvokers.StatusCodes.NotFound;

        public void Dispose() { detector?.Dispose(); }

        /// <summary>
        /// The single-argument form uses the inner detector's own default threshold with class
        /// filtering on.
        /// </summary>
        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame) => detector.Detect(frame);
        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame, float minScore, bool useClassThresholds) => detector.Detect(frame, minScore, useClassThresholds);
    }
}
