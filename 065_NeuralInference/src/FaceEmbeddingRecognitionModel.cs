using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools.NeuralNetworks;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;

namespace NeuralInference
{
    // ReSharper disable once CheckNamespace
    /// <summary>
    /// Neural network to get embedding of a face
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class FaceEmbedder: IDisposable
    {
        private readonly IFloatArrayBatchInvoker invoker;
        private readonly bool isAvailable;

        /// <summary>
        /// Initialize a new instance of <see cref="FaceEmbedder"/>.
        /// </summary>
        /// <param name="resource">Library to access neural networks by their IDs.</param>
        public FaceEmbedder(ComputeDevice resource)
        {
            // Same library identifier as the other face models; "nn2" below selects the embedding
            // network.
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
            if (string.IsNullOrEmpty(path))
            {
                // Without the library the invoker stays null; GetStatus reports NotFound, and
                // ComputeEmbeddings returns an empty list.
                isAvailable = false;

                return;
            }

            isAvailable = true;

            var modelData = ModelFileLoader3.LoadModelBytes(path, "nn2");

            // An unknown framework throws here rather than leaving the embedder without an
            // invoker.
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    invoker = new TensorRtEmbeddingBackend(modelData, resource);
                    break;
                case FrameworkType.Tensorflow:
                    invoker = new TensorflowEmbeddingBackend(modelData, resource.Name());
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
        /// Frees unmanaged resources of the <see cref="FaceEmbedder"/> instance.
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
        public List<float[]> ComputeEmbeddings(List<ImageFrame> data)
        {
            // Returns one embedding per input image, in input order.
            return invoker?.InferEmbeddings(data) ?? new List<float[]>();
        }
    }

    /// <summary>
    /// Base class for Tensorflow-based embedding networks
    /// </summary>
    abstract class EmbeddingModelBase : NativeModelBase
    {
        /// <summary>
        /// Side length of the square input; it sets both the warm-up frame size and the bytes
        /// copied per image.
        /// </summary>
        protected abstract int GetInputSize();

        /// <summary>
        /// Initialize a new instance of <see cref="EmbeddingModelBase"/>.
        /// </summary>
        /// <param name="modelId">Identifier of the model.</param>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        protected EmbeddingModelBase(int modelId, byte[] modelGraph, string modelFile) 
            : base(modelId, modelGraph, modelFile) { }

        protected override void OnInitialize()
        {
            // A blank 24-bit frame at the input size is inferred once at initialisation to
            // exercise the model.
            var fakeImage = new ImageFrame(GetInputSize(), GetInputSize(), DateTime.Now, 24, 0);

            Infer(new[] { fakeImage }.ToList());
        }

        public unsafe List<float[]> Infer(List<ImageFrame> images)
        {
            // Bytes per image at 3 bytes per pixel; for a side of 112 this is 112 * 112 * 3 =
            // 37632.
            var len = GetInputSize() * GetInputSize() * 3;

            var k = images.Count;

            // Images are packed back to back, so image i starts at byte i * len; every image must
            // already be at the input size.
            var imgBatch = new byte[len * k];

            var from = 0;

            for (var i = 0; i < k; i++)
            {
                Buffer.BlockCopy(images[i].GetPixelData(), 0, imgBatch, @from, len);
                @from += len;
            }

            // The buffer is pinned so the native call can read it through the raw pointer.
            fixed (byte* imagepointer = imgBatch)
            {
                var inp = new WrappedHeader
                {
                    Header = new PackedHeader
                    {
                        Width = GetInputSize(),
                        Height = GetInputSize(),
                        Data = imagepointer,
                        Length = 3
                    },
                    Version = k
                };

                var res = NativeTfMethods.PredictBatch(modelHandle, inp);

                // The result is checked before it is dereferenced below.
                NativeTfMethods.CheckResult(res, "F Emb", true);

                var outputBatch = (FloatVectorResult*)(*res).Handle;

                // Embeddings are copied into managed arrays before the native buffers are freed.
                var retVal = SplitEmbeddings(outputBatch, k);

                // The output vector is freed before the handle pair that points to it.
                NativeTfMethods.FreeFloatVector(outputBatch);
                NativeTfMethods.FreeHandlePair(res);

                return retVal;
            }
        }

        private static unsafe List<float[]> SplitEmbeddings(FloatVectorResult* output, int count)
        {
            // The flat output is split evenly across the images; for 1024 values and 2 images each
            // embedding has 512. With count 0 this divides by zero.
            var w = (*output).Length / count;

            var result = new List<float[]>();

            for (var i = 0; i < count; i++)
            {
                var arr = new float[w];

                // Image i's embedding starts at offset i * w in the flat output.
                var offset = i * w;

                for (var k = 0; k < w; k++)
                {
                    arr[k] = (*output).Values[offset + k];
                }

                result.Add(arr);
            }

            return result;
        }
    }

    /// <summary>
    /// Tensorflow-based neural network to get embedding of a face
    /// </summary>
    internal sealed class TensorflowEmbeddingBackend : IFloatArrayBatchInvoker, IDisposable
    {
        private readonly SharedModelCache<FaceEmbeddingNetwork> model;

        /// <summary>
        /// Initialize a new instance of <see cref="TensorflowEmbeddingBackend"/>.
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        public TensorflowEmbeddingBackend(byte[] modelGraph, string modelFile)
        {
            model = new SharedModelCache<FaceEmbeddingNetwork>(modelGraph, modelFile);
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
        /// Frees unmanaged resources of the <see cref="TensorflowEmbeddingBackend"/> instance.
        /// </summary>
        public void Dispose()
        {
            model.Dispose();
        }

        /// <summary>
        /// Makes a prediction based on the image.
        /// </summary>
        /// <param name="data">An image contains a face.</param>
        /// <returns>An array. If it is empty, we have an error; otherwise we have success.</returns>
        public List<float[]> InferEmbeddings(List<ImageFrame> data)
        {
            // Images go straight to the model without resizing, so callers must pass 112x112
            // 24-bit frames.
            return model.Model.Infer(data);
        }
    }

    /// <summary>
    /// Tensorflow-based neural network to get embedding of a face
    /// </summary>
    internal class FaceEmbeddingNetwork : EmbeddingModelBase
    {
        /// <summary>
        /// Initialize a new instance of <see cref="FaceEmbeddingNetwork"/>.
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        public FaceEmbeddingNetwork(byte[] modelGraph, string modelFile)
            : base(8, modelGraph, modelFile) { }

        protected override int GetInputSize()
        {
            // The embedding network takes 112x112 input.
            return 112;
        }
    }

    /// <summary>
    /// Tensorrt-based neural network to get embedding of a face
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal class FaceEmbeddingProcessorModel : ChunkedOutputModel
    {
        public FaceEmbeddingProcessorModel(IntPtr pin, int type, int model)
            : base(AnalyseTools.NeuralNetworks.ModelType.FaceEmbeddingProcessor, pin, type, model) { }
    }

    /// <summary>
    /// Tensorrt-based neural network to get embedding of a face
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal sealed class TensorRtEmbeddingBackend : IFloatArrayBatchInvoker, IDisposable
    {
        private readonly SequenceEmbedder<FaceEmbeddingProcessorModel> embedder;

        /// <summary>
        /// Initialize a new instance of <see cref="TensorRtEmbeddingBackend"/>.
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="resource">Library to access neural networks by their IDs.</param>
        public TensorRtEmbeddingBackend(byte[] modelGraph, ComputeDevice resource)
        {
            embedder = new SequenceEmbedder<FaceEmbeddingProcessorModel>(modelGraph, resource);
        }

        /// <summary>
        /// Tries to load a model into the instance of TensorRt module.
        /// </summary>
        /// <returns>Status code of the attempt.</returns>
        public ModelInvokers.StatusCodes Status()
        {
            // Always reports Initialized, whatever the state of the embedder.
            return ModelInvokers.StatusCodes.Initialized;
        }

        /// <summary>
        /// Frees unmanaged resources of the <see cref="TensorRtEmbeddingBackend"/> instance.
        /// </summary>
        public void Dispose()
        {
            embedder.Dispose();
        }

        /// <summary>
        /// Makes a prediction based on the image.
        /// </summary>
        /// <param name="images">An image contains a face.</param>
        /// <returns>An array. If it is empty, we have an error; otherwise we have success.</returns>
        public List<float[]> InferEmbeddings(List<ImageFrame> images)
        {
            // The embeddings are fully materialised before being returned.
            return embedder.EmbedBatch(images).ToList();
        }
    }
}
