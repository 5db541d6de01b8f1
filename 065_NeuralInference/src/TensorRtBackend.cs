/*
 * Runs the age model on TensorRT through a SequenceEmbedder over AgeClassifierModel, turning each
 * image's output vector into an integer from its first element.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ModelInvokers;
    using ImageTypes;
    using ImageFrame = Gardalor.Common.FrameData;
    using IImageProcessor = Gardalor.Common.IImageScaler;
    using JetBrains.Annotations;
    using AnalyseTools.NeuralNetworks;

    internal sealed class TensorRtBackend : IBatchClassifier, IDisposable
    {
        private readonly SequenceEmbedder<AgeClassifierModel> embedder;

        public TensorRtBackend([NotNull] byte[] model, [NotNull] ComputeDevice device)
        {
            embedder = new SequenceEmbedder<AgeClassifierModel>(model, device);
        }

        [UsedImplicitly]
        [NotNull]
        public new StatusCodes Status()
        {
            return StatusCodes.Initialized;
        }

        public new void Dispose()
        {
            embedder.Dispose();
        }

        [NotNull]
        public new List<int> ClassifyBatch([NotNull] List<ImageFrame> images)
        {
            // The cast truncates toward zero, so an output of 34.7 becomes 34 and -0.6 becomes 0;
            // results keep the order of the output vectors.
            return embedder.EmbedBatch(images).Select(elem => (int)elem[0]).ToList();
        }
    }
}
