/*
 * TensorflowExtractor embeds frames one by one through a cached FeatureModel, resizing each to
 * 64x128 first. The returned sequence is lazy, so no model work happens until it is enumerated.
 * FeatureModel and HumanIndexerModel only pass constructor arguments to their base types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools;
using Analysis.Bricks;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    internal sealed class TensorflowExtractor : IFloatArrayStreamInvoker, IDisposable
    {
        private readonly SharedModelCache<FeatureModel> modelCache;
        private readonly Gardalor.Common.IImageScaler imageProcessor;

        public TensorflowExtractor(Gardalor.Common.IImageScaler processor, byte[] modelData, string deviceName) {
            imageProcessor = processor;
            modelCache = new SharedModelCache<FeatureModel>(modelData, deviceName);
        }

        /// <summary>
        /// The status comes from the cached model each call, so it can change after construction.
        /// </summary>
        [SpecialName] public ModelInvokers.StatusCodes Status() => modelCache.Model.CurrentStatus();

        public void Dispose() { modelCache.Dispose(); }

        /// <summary>
        /// Each enumeration resizes and embeds again, so enumerating twice runs the model twice. It
        /// must also be finished before Dispose.
        /// </summary>
        public IEnumerable<float[]> InferEmbeddingStream(List<Gardalor.Common.FrameData> frames) => frames.Select(EmbedFrame);

        private float[] EmbedFrame(Gardalor.Common.FrameData frame) {
            var resized = ImageResizer.ResizeAndCenter(imageProcessor, frame, 64, 128);
            return modelCache.Model.Embed(resized);
        }
    }

    internal class FeatureModel : EmbeddingModel
    {
        /// <summary>
        /// The 64x128 size passed here matches the size frames are resized to in EmbedFrame.
        /// </summary>
        public FeatureModel(byte[] modelData, string deviceName) : base(16, modelData, deviceName, 64, 128) { }
    }

    internal class HumanIndexerModel : ChunkedOutputModel
    {
        /// <summary>
        /// HumanIndexerModel is the handle-based model type used by TensorRtExtractor's
        /// SequenceEmbedder.
        /// </summary>
        public HumanIndexerModel(IntPtr handle, int width, int height) : base(AnalyseTools.NeuralNetworks.ModelType.HumanIndexer, handle, width, height) { }
    }
}
