/*
 * Runs the age model on Tensorflow through a SharedModelCache of AgeImageModel, scoring images one
 * at a time and returning the scores as integers in input order.
 */
namespace NeuralInference
{
    using System;
    using System.Collections.Generic;

    using global::ModelInvokers;
    using ImageTypes;
    using ImageFrame = Gardalor.Common.FrameData;
    using IImageProcessor = Gardalor.Common.IImageScaler;
    using JetBrains.Annotations;
    using AnalyseTools.NeuralNetworks;

    internal class TensorflowBackend : IBatchClassifier, IDisposable
    {
        private readonly SharedModelCache<AgeImageModel> modelCache;

        public TensorflowBackend([NotNull] byte[] model, [NotNull] string deviceName) : base()
        {
            modelCache = new SharedModelCache<AgeImageModel>(model, deviceName);
        }
        
        [NotNull]
        public List<int> ClassifyBatch([NotNull] List<ImageFrame> images)
        {
            // An empty list returns an empty result without touching the model.
            var result = new List<int>(images.Count);
            foreach (var it in images)
            {
                // Each image is scored separately and the score truncated toward zero, so 41.9
                // gives 41.
                int attr = (int)modelCache.Model.Score(it);
                result.Add(attr);
            }
            return result;
        }

        [UsedImplicitly]
        [NotNull]
        public new StatusCodes Status()
        {
            // Status comes from the cached model itself.
            return modelCache.Model.CurrentStatus();
        }

        public new void Dispose()
        {
            modelCache.Dispose();
        }
    }
}
