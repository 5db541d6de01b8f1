using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AnalyseTools.NeuralNetworks;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;

namespace NeuralInference
{
    // ReSharper disable once CheckNamespace
    /// <summary>
    /// Neural network to classify emotions of a face
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class FaceEmotionRecognizer : IDisposable
    {
        readonly IFloatArrayEnumerableInvoker invoker;
        private readonly bool isAvailable;

        /// <summary>
        /// Initialize a new instance of <see cref="FaceEmotionRecognizer"/>.
        /// </summary>
        /// <param name="resource">Library to access neural networks by their IDs.</param>
        public FaceEmotionRecognizer(ComputeDevice resource)
        {
            // The same library identifier as the other face models; "nn7" below selects the
            // emotion network.
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
            if (string.IsNullOrEmpty(path))
            {
                // Without the library the invoker stays null; GetStatus reports NotFound, while
                // Recognize would fail on the null invoker.
                isAvailable = false;

                return;
            }

            isAvailable = true;

            var modelData = ModelFileLoader3.LoadModelBytes(path, "nn7");

            // The backend is chosen once here; an unknown framework throws instead of leaving the
            // recognizer without an invoker.
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    invoker = new TensorRtEmotionBackend(modelData, resource);
                    break;
                case FrameworkType.Tensorflow:
                    invoker = new TensorflowEmotionBackend(modelData, resource.Name());
                    break;
                default:
                    throw new ArgumentOutOfRangeException("GetFramework", string.Format("Unknown neural network framework: {0}", FrameworkLocator.GetFramework()));

            }
        }

        /// <summary>
        /// Loads a model.
        /// </summary>
        /// <returns>Status code</returns>
        public ModelInvokers.StatusCodes GetStatus()
        {
            return isAvailable ? invoker.Status() : ModelInvokers.StatusCodes.NotFound;
        }

        /// <summary>
        /// Frees unmanaged resources of the <see cref="FaceEmotionRecognizer"/> instance.
        /// </summary>
        public void Dispose()
        {
            invoker?.Dispose();
        }

        /// <summary>
        /// Makes a prediction based on the image.
        /// </summary>
        /// <param name="data">An image contains a face.</param>
        /// <returns>An array. If it is empty, we have an error; otherwise we have success.</returns>
        public IEnumerable<float[]> Recognize(List<ImageFrame> data)
        {
            // The result may be evaluated lazily by the backend, so errors can appear only when
            // the caller enumerates it.
            return invoker.InferEmbeddingsStream(data);
        }
    }

    /// <summary>
    /// Tensorflow-based neural network to classify emotions of a face
    /// </summary>
    internal sealed class TensorflowEmotionBackend : IFloatArrayEnumerableInvoker, IDisposable
    {
        private readonly SharedModelCache<EmotionClassifierModel> model;

        /// <summary>
        /// Initialize a new instance of <see cref="TensorflowEmotionBackend"/>.
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        public TensorflowEmotionBackend(byte[] modelGraph, string modelFile)
        {
            model = new SharedModelCache<EmotionClassifierModel>(modelGraph, modelFile);
        }

        public IEnumerable<float[]> InferEmbeddingsStream(List<ImageFrame> data)
        {
            // Deferred: each image is classified one at a time, only as the caller enumerates, and
            // again on every new enumeration.
            return data.Select(Classify);
        }

        /// <summary>
        /// Loads a model.
        /// </summary>
        /// <returns>Status code</returns>
        public ModelInvokers.StatusCodes Status()
        {
            return model.Model.CurrentStatus();
        }

        /// <summary>
        /// Disposes used resources.
        /// </summary>
        public void Dispose()
        {
            model.Dispose();
        }

        private float[] Classify(ImageFrame data)
        {
            // Each call runs a single-image inference; the base model is given a 48x48 input size.
            return model.Model.Embed(data);
        }
    }

    /// <summary>
    /// Tensorflow-based neural network to classify emotions of a face.
    /// </summary>
    internal class EmotionClassifierModel : EmbeddingModel
    {
        /// <summary>
        /// Initialize a new instance of <see cref="EmotionClassifierModel"/>.
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        public EmotionClassifierModel(byte[] modelGraph, string modelFile)
            : base(12, modelGraph, modelFile, 48, 48) { }
    }

    /// <summary>
    /// Tensorrt-based neural network to classify emotions of a face
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal class FaceEmotionsModel : ChunkedOutputModel
    {
        public FaceEmotionsModel(IntPtr pin, int type, int model)
            : base(AnalyseTools.NeuralNetworks.ModelType.FaceEmotionsProcessor, pin, type, model) { }
    }

    /// <summary>
    /// Tensorrt-based neural network to classify emotions of a face.
    /// </summary>
    internal class TensorRtEmotionBackend : IFloatArrayEnumerableInvoker, IDisposable
    {
        private readonly SequenceEmbedder<FaceEmotionsModel> embedder;

        /// <summary>
        /// Initialize a new instance of <see cref="TensorRtEmotionBackend"/>.
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="resource">Library to access neural networks by their IDs.</param>
        public TensorRtEmotionBackend(byte[] modelGraph, ComputeDevice resource)
        {
            embedder = new SequenceEmbedder<FaceEmotionsModel>(modelGraph, resource);
        }

        /// <summary>
        /// Loads a model.
        /// </summary>
        /// <returns>Status code</returns>
        public ModelInvokers.StatusCodes Status()
        {
            // Always reports Initialized, whatever the state of the embedder.
            return ModelInvokers.StatusCodes.Initialized;
        }

        /// <summary>
        /// Disposes used resources.
        /// </summary>
        public void Dispose()
        {
            embedder.Dispose();
        }

        public IEnumerable<float[]> InferEmbeddingsStream(List<ImageFrame> data)
        {
            // Images are passed as given, with no resizing; callers must supply input the TensorRT
            // model accepts.
            return embedder.EmbedBatch(data);
        }
    }
}
