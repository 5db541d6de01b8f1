/*
 * Turns lists of frames into float vectors through one of two backends chosen when the object is
 * built. EmbeddingExtractor2 locates the model library, loads the "vee" model bytes, and asks
 * FrameworkLocator which framework is present. TensorRT gets TensorRtEmbedder, Tensorflow gets
 * TensorflowEmbedder, and any other value throws. Both backends shrink each frame to 128 by 128
 * with ImageResizer.ResizeAndCenter before inference. Extract and Status only forward to the
 * chosen backend.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NeuralInference
{
    internal sealed class TensorflowEmbedder : IBatchVectorPredictor, IDisposable
    {
        private readonly SharedModelCache<ImageEmbeddingModel> m_ModelCache;
        private readonly Gardalor.Common.IImageScaler m_ImageProcessor;

        public TensorflowEmbedder(Gardalor.Common.IImageScaler imageProcessor, byte[] modelData, string deviceName)
        {
            m_ImageProcessor = imageProcessor;
            m_ModelCache = new SharedModelCache<ImageEmbeddingModel>(modelData, deviceName);
        }

        /// <summary>
        /// Reads the model's status on every call instead of storing one at construction, so it
        /// reports whatever the cached model says now.
        /// </summary>
        public ModelInvokers.StatusCodes Status()
        {
            return m_ModelCache.Model.CurrentStatus();
        }

        public void Dispose()
        {
            m_ModelCache.Dispose();
        }

        /// <summary>
        /// Deferred LINQ: no frame is resized or embedded until the result is enumerated, each
        /// enumeration runs the model again, and changing the list before enumerating makes the
        /// List enumerator throw.
        /// </summary>
        public IEnumerable<float[]> ComputeBatchVectors(List<Gardalor.Common.FrameData> frames)
        {
            return frames.Select(ComputeVector);
        }

        private float[] ComputeVector(Gardalor.Common.FrameData frame)
        {
            Gardalor.Common.FrameData resized = ImageResizer.ResizeAndCenter(m_ImageProcessor, frame, 128, 128);
            return m_ModelCache.Model.Embed( resized );
        }
    }

    internal class ImageEmbeddingModel : EmbeddingModel
    {
        public ImageEmbeddingModel(byte[] modelData, string deviceName) : base(17, modelData, deviceName, 128, 128)
        {
        }
    }

    internal class VehicleIndexerModel : ChunkedOutputModel
    {
        public VehicleIndexerModel(IntPtr handle, int width, int height) : base(AnalyseTools.NeuralNetworks.ModelType.VehicleIndexer, handle, width, height)
        {
        }
    }

    internal sealed class TensorRtEmbedder : IBatchVectorPredictor, IDisposable
    {
        private readonly SequenceEmbedder<VehicleIndexerModel> m_Embedder;
        private readonly Gardalor.Common.IImageScaler m_ImageProcessor;
        private readonly ModelInvokers.StatusCodes m_Status;

        public TensorRtEmbedder(Gardalor.Common.IImageScaler imageProcessor, byte[] modelData, ComputeDevice device)
        {
            m_ImageProcessor = imageProcessor;
            // A failure while building the SequenceEmbedder is caught, not rethrown, leaving
            // m_Embedder null and m_Status carrying InitializeFail.
            try
            {
                m_Embedder = new SequenceEmbedder<VehicleIndexerModel>(modelData, device);
                // Status() reads m_Status before it is assigned, which is the enum's zero default,
                // so the stored value is effectively just the Initialized flag.
                m_Status = Status() | ModelInvokers.StatusCodes.Initialized;
            }
            catch
            {
                m_Status = Status() | ModelInvokers.StatusCodes.InitializeFail;
            }
        }

        public ModelInvokers.StatusCodes Status()
        {
            return m_Status;
        }

        public IEnumerable<float[]> ComputeBatchVectors(List<Gardalor.Common.FrameData> frames)
        {
            // ToList resizes every frame first, so the whole batch reaches EmbedBatch in a single
            // call.
            return m_Embedder.EmbedBatch(frames.Select(Resize).ToList());
        }

        public void Dispose()
        {
            // Null-conditional because a failed constructor leaves m_Embedder null.
            m_Embedder?.Dispose();
        }

        private Gardalor.Common.FrameData Resize(Gardalor.Common.FrameData frame)
        {
            return ImageResizer.ResizeAndCenter(m_ImageProcessor, frame, 128, 128);
        }
    }

    public class EmbeddingExtractor2 : IDisposable
    {
        private readonly IBatchVectorPredictor m_Predictor;
        private readonly bool m_Found;

        public EmbeddingExtractor2(ComputeDevice device, Gardalor.Common.IImageScaler imageProcessor)
        {
            // A null or empty path means the library is absent: the constructor returns early with
            // m_Predictor left null.
            var name = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            if (string.IsNullOrEmpty(name))
            {
                m_Found = false;
                return;
            }

            m_Found = true;

            byte[] bytes = ModelFileLoader.LoadModel(name, "vee");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    m_Predictor = new TensorRtEmbedder(imageProcessor, bytes, device);
                    return;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    m_Predictor = new TensorflowEmbedder(imageProcessor, bytes, device.Name());
                    return;
                default:
                    throw new ArgumentOutOfRangeException("GetFramework",
                                                          string.Format("Unknown neural network framework: {0}",
                                                                        FrameworkLocator.GetFramework()));
            }
        }

        public ModelInvokers.StatusCodes Status
        {
            // The m_Found check keeps the getter from touching the null predictor and reports
            // NotFound instead.
            get { return m_Found ? m_Predictor.Status() : ModelInvokers.StatusCodes.NotFound; }
        }

        public void Dispose()
        {
            m_Predictor?.Dispose();
        }

        public IEnumerable<float[]> Extract(List<Gardalor.Common.FrameData> frames)
        {
            // m_Predictor is null when the library was not found, so this requires Status to be
            // something other than NotFound.
            return m_Predictor.ComputeBatchVectors(frames);
        }
    }
}
