/*
 * Flags images as vehicles on TensorRT: each frame is resized to 42 by 42, the batch runs through
 * a SequenceEmbedder over VehicleFilterModel, and each output vector becomes a boolean.
 * Construction catches any failure and records it in the status instead of throwing.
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
    using AnalyseTools.NeuralNetworks;

    internal sealed class TensorRtVehicleFilter : IBoolBatchInvoker, IDisposable
    {
        private readonly SequenceEmbedder<VehicleFilterModel> embedder;
        private readonly IImageProcessor imageProcessor;
        private readonly StatusCodes status;

        public TensorRtVehicleFilter([NotNull] byte[] model, [NotNull] ComputeDevice device, [NotNull] IImageProcessor processor)
        {
            try
            {
                embedder = new SequenceEmbedder<VehicleFilterModel>(model, device);
                // Status() here reads the field before it is assigned, so it adds only the default
                // value and the result is the flag being OR-ed in.
                status = Status() | StatusCodes.Initialized;
            }
            catch
            {
                // After a failure the embedder stays null, which is why Dispose uses a
                // null-conditional call.
                status = Status() | StatusCodes.InitializeFail;
            }

            imageProcessor = processor;
        }

        [NotNull]
        [UsedImplicitly]
        public new StatusCodes Status()
        {
            return status;
        }

        [NotNull]
        public List<bool> InferFlags([NotNull] List<ImageFrame> frames)
        {
            List<ImageFrame> images = frames
                .Select(ResizeForModel)
                .ToList();

            // An image counts as a vehicle when output 1 or 2 exceeds 0.4: [0.5, 0.3, 0.2] gives
            // false and [0.1, 0.45, 0.1] gives true.
            return embedder.EmbedBatch(images)
                .Select(prediction => prediction[1] > 0.4f || prediction[2] > 0.4f)
                .ToList();
        }

        public new void Dispose()
        {
            embedder?.Dispose();
        }

        [NotNull]
        private ImageFrame ResizeForModel([NotNull] ImageFrame image)
        {
            // The aspect ratio is not kept; every frame is stretched straight to 42 by 42 with
            // bilinear scaling.
            return imageProcessor.Resize(image, new System.Drawing.Size(42, 42), Gardalor.Services.ScaleQuality.BILINEAR);
        }
    }
}
