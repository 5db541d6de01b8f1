/*
 * Decides per image whether it shows a vehicle by finding the vehicle filter model through a fixed
 * library id, loading the "vfe" file through ModelFileLoader, and picking a TensorRT or Tensorflow
 * filter by detected framework. A missing model path ends construction early with no filter, and
 * Status then reports NotFound. Filter hands the list to the chosen filter and returns its flags.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;

    using ImageTypes;
    using ImageFrame = Gardalor.Common.FrameData;
    using IImageProcessor = Gardalor.Common.IImageScaler;
    using JetBrains.Annotations;
    using ModelInvokers;
    using AnalyseTools.NeuralNetworks;

    public class VehicleFilter : IDisposable
    {
        private readonly IBoolBatchInvoker filter;
        private readonly bool modelFound;

        public VehicleFilter([NotNull] ComputeDevice device, IImageProcessor imageProcessor)
        {
            string modelPath = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            // A null or empty path leaves filter null; Dispose handles that through its
            // null-conditional call.
            if (string.IsNullOrEmpty(modelPath))
            {
                modelFound = false;
                return;
            }

            modelFound = true;

            byte[] pvcModelPath = ModelFileLoader.LoadModel(modelPath, "vfe");
            switch (FrameworkLocator.GetFramework())
            {
                // Only the TensorRT filter gets the image processor, which it uses to resize
                // frames; the Tensorflow filter gets just the device name.
                case FrameworkType.TensorRT:
                    filter = new TensorRtVehicleFilter(pvcModelPath, device, imageProcessor);
                    break;

                case FrameworkType.Tensorflow:
                    filter = new TensorflowVehicleFilter(pvcModelPath, device.Name());
                    break;

                // Any other framework value, including the not-found case, throws
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework), $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        [NotNull]
        [UsedImplicitly]
        public StatusCodes Status()
        {
            if (!modelFound)
            {
                return StatusCodes.NotFound;
            }

            return filter.Status();
        }

        public void Dispose()
        {
            filter?.Dispose();
        }

        [NotNull]
        public List<bool> Filter([NotNull] List<ImageFrame> images)
        {
            return filter.InferFlags(images);
        }
    }
}
