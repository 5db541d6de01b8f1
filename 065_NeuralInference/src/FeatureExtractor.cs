/*
 * FeatureExtractor finds the neural network library by a fixed GUID, loads the "hee" model from
 * it, and builds a TensorRT or Tensorflow extractor depending on the active framework.
 * ExtractFeatures passes the frame list to that extractor unchanged.
 */
using System;
using System.Collections.Generic;
using AnalyseTools;
using Analysis.Bricks;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    public class FeatureExtractor : IDisposable
    {
        private readonly IFloatArrayStreamInvoker invoker;
        private readonly bool modelFound;
        public FeatureExtractor(ComputeDevice device, Gardalor.Common.IImageScaler imageProcessor) {
            var libraryPath = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            // With no library path, invoker stays null. Status then reports NotFound and Dispose
            // does nothing, so ExtractFeatures needs the library to have been found.
            if (string.IsNullOrEmpty(libraryPath)) { modelFound = false; return; }
            modelFound = true;
            var modelData = ModelFileLoader.LoadModel(libraryPath, "hee");

            switch (FrameworkLocator.GetFramework()) {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    invoker = new TensorRtExtractor(imageProcessor, modelData, device);
                    return;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    invoker = new TensorflowExtractor(imageProcessor, modelData, device.Name());
                    return;
                // Any other framework throws, so the constructor fails instead of leaving a
                // half-built object.
                default:
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework),
                                                          $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        [SpecialName] public ModelInvokers.StatusCodes Status() => modelFound ? invoker.Status() : ModelInvokers.StatusCodes.NotFound;

        public void Dispose() { invoker?.Dispose(); }
        public IEnumerable<float[]> ExtractFeatures(List<Gardalor.Common.FrameData> frames) => invoker.InferEmbeddingStream(frames);
    }
}
