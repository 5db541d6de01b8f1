/*
 * TensorRtExtractor resizes every frame to 64x128, centered, and embeds the whole batch at once
 * through a SequenceEmbedder over HumanIndexerModel. Initialization errors are caught and recorded
 * in a status that is set once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools;
using Analysis.Bricks;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    internal sealed class TensorRtExtractor : IFloatArrayStreamInvoker, IDisposable
    {
        private readonly SequenceEmbedder<HumanIndexerModel> embedder;
        private readonly Gardalor.Common.IImageScaler imageProcessor;
        private readonly ModelInvokers.StatusCodes status;

        public TensorRtExtractor(Gardalor.Common.IImageScaler processor, byte[] modelData, ComputeDevice device) {
            imageProcessor = processor;
            try {
                embedder = new SequenceEmbedder<HumanIndexerModel>(modelData, device);
                // Status() still returns the field's default here, so this sets status to just
                // Initialized.
                status = Status() | ModelInvokers.StatusCodes.Initialized;
            }
            catch { status = Status() | ModelInvokers.StatusCodes.InitializeFail; }
        }

        [SpecialName] public ModelInvokers.StatusCodes Status() => status;

        /// <summary>
        /// ToList resizes every frame eagerly before EmbedBatch runs, unlike the lazy per-frame
        /// path in TensorflowExtractor.
        /// </summary>
        public IEnumerable<float[]> InferEmbeddingStream(List<Gardalor.Common.FrameData> frames) => embedder.EmbedBatch(frames.Select(ResizeFrame).ToList());

        public void Dispose() { embedder?.Dispose(); }

        private Gardalor.Common.FrameData ResizeFrame(Gardalor.Common.FrameData frame) => ImageResizer.ResizeAndCenter(imageProcessor, frame, 64, 128);
    }
}
