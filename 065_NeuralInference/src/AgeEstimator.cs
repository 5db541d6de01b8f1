/*
 * Estimates an integer age per image by finding an age model through a fixed library id, loading
 * it, and handing it to a TensorRT or Tensorflow backend chosen by the detected framework. When no
 * model path is found, construction stops early with no backend, and Status reports NotFound
 * instead of asking the backend. EstimateAges forwards the whole list to the backend in one batch
 * call.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;

    using ModelInvokers;
    using JetBrains.Annotations;
    using AnalyseTools.NeuralNetworks;

    public class AgeEstimator : IDisposable
    {
        private readonly IBatchClassifier classifier;
        private readonly bool modelFound;

        public AgeEstimator([NotNull] ComputeDevice device)
        {
            var modelPath = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
            // A null or empty path means the model is absent; returning here leaves classifier
            // null, which is why Dispose uses a null-conditional call.
            if (string.IsNullOrEmpty(modelPath))
            {
                modelFound = false;
                return;
            }

            modelFound = true;

            var pvcModelPath = ModelFileLoader3.LoadModelBytes(modelPath, "nn4");
            // TensorRT receives the ComputeDevice itself while Tensorflow receives only its name;
            // any other framework value, including the not-found case, throws
            // ArgumentOutOfRangeException.
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    classifier = new TensorRtBackend(pvcModelPath, device);
                    break;

                case FrameworkType.Tensorflow:
                    classifier = new TensorflowBackend(pvcModelPath, device.Name());
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework), $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        [UsedImplicitly]
        public global::ModelInvokers.StatusCodes Status()
        {
            if (!modelFound)
            {
                return StatusCodes.NotFound;
            }

            return classifier.Status();
        }

        public void Dispose()
        {
            classifier?.Dispose();
        }

        [NotNull]
        public List<int> EstimateAges([NotNull] List<Gardalor.Common.FrameData> images)
        {
            return classifier.ClassifyBatch(images);
        }
    }
}
