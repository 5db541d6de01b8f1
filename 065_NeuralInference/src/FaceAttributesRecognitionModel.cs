using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Gardalor.Services;
using AnalyseTools.NeuralNetworks;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;

// ReSharper disable once CheckNamespace
namespace NeuralInference
{
    /// <summary>
    /// Neural network to score face images for filtering
    /// </summary>
    public class FaceFilter: IDisposable
    {
        private readonly IVectorPredictor predictor;
        private readonly bool isAvailable;

        /// <summary>
        /// Initialize a new instance of <see cref="FaceFilter"/>.
        /// </summary>
        /// <param name="resource">Library to access neural networks by their IDs.</param>
        /// <param name="machineLearning">A library to access pre-installed neural networks.</param>
        public FaceFilter(ComputeDevice resource, IImageProcessor machineLearning)
        {
            // Every face model here is looked up under the same library identifier, so all of them
            // are present or absent together.
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
            if (string.IsNullOrEmpty(path))
            {
                // With no library the predictor stays null; GetStatus then reports NotFound and
                // Dispose skips it, and ComputeFilter returns an empty array.
                isAvailable = false;

                return;
            }

            isAvailable = true;

            // The entry name selects which network inside the library is loaded; "nn3" is the
            // filter network in this class.
            var modelData = ModelFileLoader3.LoadModelBytes(path, "nn3");

            // The backend is picked once, at construction, so later framework changes have no
            // effect on this instance.
            switch (FrameworkLocator.GetFramework())
            {
                case FrameworkType.TensorRT:
                    predictor = new TensorRtFilterBackend(modelData, machineLearning, resource);
                    break;
                case FrameworkType.Tensorflow:
                    predictor = new TensorflowFilterBackend(modelData, machineLearning, resource.Name());
                    break;
                default:
                    // Any framework value other than TensorRT or Tensorflow stops construction
                    // here instead of leaving a half-built filter.
                    throw new ArgumentOutOfRangeException("GetFramework", string.Format("Unknown neural network framework: {0}", FrameworkLocator.GetFramework()));
            }
        }

        /// <summary>
        /// Loads a model
        /// </summary>
        /// <returns>Status code</returns>
        public ModelInvokers.StatusCodes GetStatus()
        {
            // A missing library is reported as NotFound without touching the predictor, which is
            // null in that case.
            return isAvailable ? predictor.Status() : ModelInvokers.StatusCodes.NotFound;
        }

        /// <summary>
        /// Frees unmanaged resources of the <see cref="FaceFilter"/> instance.
        /// </summary>
        public void Dispose()
        {
            predictor?.Dispose();
        }

        /// <summary>
        /// Makes a prediction based on the image.
        /// </summary>
        /// <param name="data">An image contains a face.</param>
        /// <returns>An array. If it is empty, we have an error; otherwise we have success.</returns>
        public float[] ComputeFilter(List<ImageFrame> data)
        {
            // Returns one score per input image, in input order.
            return predictor?.ComputeVectors(data) ?? new float[0];
        }
    }

    /// <summary>
    /// Tensorflow-based neural network to score face images for filtering
    /// </summary>
    internal sealed class TensorflowFilterBackend : IVectorPredictor, IDisposable
    {
        private readonly SharedModelCache<FaceFilterModel> model;

        private readonly IImageProcessor imageProcessor;

        /// <summary>
        /// Initialize a new instance of <see cref="TensorflowFilterBackend"/> .
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="machineLearning">A library to access pre-installed neural networks.</param>
        /// <param name="modelFile">Path to the graph file.</param>
        public TensorflowFilterBackend(byte[] modelGraph, IImageProcessor machineLearning, string modelFile)
        {
            imageProcessor = machineLearning;

            model = new SharedModelCache<FaceFilterModel>(modelGraph, modelFile);
        }

        /// <summary>
        /// Loads a model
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

        /// <summary>
        /// Makes a prediction based on the image.
        /// </summary>
        /// <param name="data">An image contains a face.</param>
        /// <returns>An array. If it is empty, we have an error; otherwise we have success.</returns>
        public float[] ComputeVectors(List<ImageFrame> data)
        {
            return Predict(data);
        }

        private float[] Predict(List<ImageFrame> images)
        {
            // An empty batch returns an empty array without calling the native model, which would
            // otherwise be asked for a zero-length batch.
            if (images.Count <= 0)
                return new float[0];

            var preparedImages = new List<ImageFrame>(images.Count);
            for (var k = 0; k < images.Count; k++)
            {
                // The network input is fixed at 96x96; Infer copies exactly 96*96*3 bytes per
                // image, so skipping this resize would misalign the batch buffer.
                var imgBgr = imageProcessor.Resize(images[k], new Size(96, 96), ScaleQuality.ModerateHigh);
                preparedImages.Add(imgBgr);
            }

            // The resized copies are sent, not the caller's images, so the input list is left
            // unchanged.
            return model.Model.Infer(preparedImages);
        }
    }

    internal class FaceFilterModel : NativeModelBase
    {
        public FaceFilterModel(byte[] modelGraph, string modelFile) : base(6, modelGraph, modelFile) {}

        protected override void OnInitialize()
        {
            // A blank 96x96 24-bit frame is run once at initialisation to exercise the model
            // before real images arrive.
            var fakeImage = new ImageFrame(96, 96, DateTime.Now, 24, 0);

            Infer(new List<ImageFrame> { fakeImage });
        }

        public unsafe float[] Infer(List<ImageFrame> images)
        {
            // 96 * 96 pixels * 3 bytes per pixel = 27648 bytes per image; each image is assumed to
            // be 24-bit and already 96x96.
            var imageSize = 27648; // 96 * 96 * 3

            var k = images.Count;

            // All images are packed back to back, so image i starts at byte i * 27648; for 4
            // images the buffer is 110592 bytes.
            var imgBatch = new byte[imageSize * k];

            var from = 0;

            for (var i = 0; i < k; i++)
            {
                Buffer.BlockCopy(images[i].GetPixelData(), 0, imgBatch, @from, imageSize);
                @from += imageSize;
            }

            // The buffer is pinned so the native call can read it through the raw pointer for the
            // whole prediction.
            fixed (byte* imagepointer = imgBatch)
            {
                var inp = new WrappedHeader
                {
                    Header = new PackedHeader
                    {
                        Width = 96,
                        Height = 96,
                        Data = imagepointer,
                        Length = 3
                    },
                    Version = k
                };

                var res = NativeTfMethods.PredictBatch(modelHandle, inp);

                // The result is checked before it is dereferenced below.
                NativeTfMethods.CheckResult(res, "PredictBatch", true);

                var outputBatch = (FloatVectorResult*)(*res).Handle;

                // The scores are copied into a managed array before the native buffers are freed,
                // so the returned array stays valid.
                var retVal = ReadScores(outputBatch, k);

                // The output vector is freed before the handle pair that points to it.
                NativeTfMethods.FreeFloatVector(outputBatch);
                NativeTfMethods.FreeHandlePair(res);

                return retVal;
            }
        }

        /// <summary>
        /// Reads one float per image, so the native output must hold at least count values.
        /// </summary>
        private static unsafe float[] ReadScores(FloatVectorResult* output, int count)
        {
            var result = new float[count];

            for (var i = 0; i < count; i++)
            {
                result[i] = (*output).Values[i];
            }

            return result;
        }
    }

    /// <summary>
    /// Tensorrt-based neural network to score face images for filtering
    /// </summary>
    internal class TensorRtFilterBackend : IVectorPredictor, IDisposable
    {
        private readonly SequenceEmbedder<FaceFilterClassifierModel> embedder;
        private readonly IImageProcessor imageProcessor;

        /// <summary>
        /// Initialize a new instance of <see cref="TensorRtFilterBackend"/> .
        /// </summary>
        /// <param name="modelGraph">Contains a trained model.</param>
        /// <param name="machineLearning">A library to access pre-installed neural networks.</param>
        /// <param name="resource">Library to access neural networks by their IDs.</param>
        public TensorRtFilterBackend(byte[] modelGraph, IImageProcessor machineLearning, ComputeDevice resource)
        {
            embedder = new SequenceEmbedder<FaceFilterClassifierModel>(modelGraph, resource);
            imageProcessor = machineLearning;
        }

        /// <summary>
        /// Loads a model
        /// </summary>
        /// <returns>Status code</returns>
        public ModelInvokers.StatusCodes Status()
        {
            // This backend always reports Initialized; model loading problems are not reflected
            // here.
            return ModelInvokers.StatusCodes.Initialized;
        }

        /// <summary>
        /// Disposes a model
        /// </summary>
        public void Dispose()
        {
            embedder.Dispose();
        }

        /// <summary>
        /// Makes a prediction based on the image.
        /// </summary>
        /// <param name="data">An image contains a face.</param>
        /// <returns>An array. If it is empty, we have an error; otherwise we have success.</returns>
        public float[] ComputeVectors(List<ImageFrame> data)
        {
            // An empty batch returns an empty array without calling the embedder.
            if (data.Count <= 0)
                return Array.Empty<float>();

            var preparedImages = data.Select(PrepareImage).ToList();

            var resultFromTensorRt = embedder.EmbedBatch(preparedImages);

            // The filter network yields a vector per image, and only its first element is kept as
            // that image's score.
            return resultFromTensorRt.Select(arr => arr[0]).ToArray();
        }

        private ImageFrame PrepareImage(ImageFrame image)
        {
            // Same 96x96 input size and scaling quality as the Tensorflow backend, so both
            // backends see equally prepared images.
            return imageProcessor.Resize(image, new Size(96, 96), ScaleQuality.ModerateHigh);
        }
    }

    /// <summary>
    /// Tensorrt-based neural network to score face images for filtering
    /// </summary>
    internal class FaceFilterClassifierModel : ChunkedOutputModel
    {
        public FaceFilterClassifierModel(IntPtr pin, int type, int model)
            : base(AnalyseTools.NeuralNetworks.ModelType.FaceFilterClassifier, pin, type, model) { }
    }
}
