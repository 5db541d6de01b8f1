/*
 * Flags images as vehicles on Tensorflow by embedding each image separately through a
 * SharedModelCache of VehicleFilterImageModel and testing its output vector.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::ModelInvokers;
    using ImageTypes;
    using ImageFrame = Gardalor.Common.FrameData;
    using IImageProcessor = Gardalor.Common.IImageScaler;
    using JetBrains.Annotations;

    internal sealed class TensorflowVehicleFilter : IBoolBatchInvoker, IDisposable
    {
        private readonly SharedModelCache<VehicleFilterImageModel> modelCache;

        public TensorflowVehicleFilter([NotNull] byte[] model, string deviceName)
        {
            modelCache = new SharedModelCache<VehicleFilterImageModel>(model, deviceName);
        }

        [NotNull]
        [UsedImplicitly]
        public new StatusCodes Status()
        {
            return modelCache.Model.CurrentStatus();
        }

        public new void Dispose()
        {
            modelCache.Dispose();
        }

        [NotNull]
        public List<bool> InferFlags(List<ImageFrame> images)
        {
            // Frames go to Embed as given; unlike TensorRtVehicleFilter, this class does no 42 by
            // 42 resize. One flag comes back per image, in order.
            return images
                .Select(IsVehicle)
                .ToList();
        }

        private bool IsVehicle([NotNull] ImageFrame image)
        {
            float[] prediction = modelCache.Model.Embed(image);
            // Same rule as the TensorRT filter: true when element 1 or 2 exceeds 0.4, so [0.6,
            // 0.2, 0.2] gives false.
            if (prediction[1] > 0.4f || prediction[2] > 0.4f)
            {
                return true;
            }

            return false;
        }
    }
}
