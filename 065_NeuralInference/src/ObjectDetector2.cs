/*
 * Provides object detection, plus a TensorRT backend for skeleton detection. ObjectDetector2 finds
 * the model library and loads the "mbd5" model. It builds MultiBox5Detector for TensorRT or
 * Detector640 for Tensorflow, passing the default threshold at construction, and both Detect
 * overloads forward to that detector. TensorRtSkeletonDetector wraps a SequenceEmbedder and turns
 * each output vector into a PoseSkeleton for SkeletonDetector.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace NeuralInference
{
    internal class SkeletonDetectorModel : ChunkedOutputModel
    {
        public SkeletonDetectorModel(IntPtr handle, int width, int height) : base(AnalyseTools.NeuralNetworks.ModelType.SkeletonDetector,
                                                                   handle, width, height)
        {
        }
    }

    internal class TensorRtSkeletonDetector : IResultListInvoker, IDisposable
    {
        private readonly SequenceEmbedder<SkeletonDetectorModel> m_Embedder;
        private readonly ModelInvokers.StatusCodes m_Status;

        public TensorRtSkeletonDetector(byte[] modelData, ComputeDevice device)
        {
            // A construction failure is caught and recorded as InitializeFail, leaving m_Embedder
            // null rather than throwing.
            try
            {
                m_Embedder = new SequenceEmbedder<SkeletonDetectorModel>(modelData, device);
                // Status() here returns the not-yet-assigned field's zero default, so only the
                // Initialized flag ends up set.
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

        public void Dispose()
        {
            m_Embedder?.Dispose();
        }

        public List<PoseSkeleton> Detect(List<Gardalor.Common.FrameData> frames)
        {
            // Frames go to EmbedBatch as given, without resizing. ToList forces the whole batch
            // through the model before returning, giving one PoseSkeleton per vector in the order
            // EmbedBatch yields them.
            return m_Embedder.EmbedBatch(frames).Select( (float[] arr) => new PoseSkeleton(arr) ).ToList();
        }
    }

    public class ObjectDetector2 : IDisposable
    {
        private readonly IPatchDetector m_Detector;
        private readonly bool m_Found;

        public ObjectDetector2(ComputeDevice device, float threshold)
        {
            // With no library path, construction stops with m_Detector null, and Status then
            // reports NotFound.
            var name = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            if (string.IsNullOrEmpty(name))
            {
                m_Found = false;
                return;
            }

            m_Found = true;

            var bytes = ModelFileLoader.LoadModel(name, "mbd5");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    m_Detector = new MultiBox5Detector(bytes, device, threshold);
                    return;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    m_Detector = new Detector640(bytes, device.Name(), threshold);
                    return;
                default:
                    throw new ArgumentOutOfRangeException("GetFramework",
                                                          string.Format("Unknown neural network framework: {0}",
                                                                        FrameworkLocator.GetFramework()));
            }
        }

        public ModelInvokers.StatusCodes Status
        {
            get { return m_Found ? m_Detector.Status() : ModelInvokers.StatusCodes.NotFound; }
        }

        public void Dispose()
        {
            m_Detector?.Dispose();
        }

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame)
        {
            return m_Detector.Detect(frame);
        }

        /// <summary>
        /// This overload passes the caller's threshold and flag on every call, while the other
        /// passes only the frame.
        /// </summary>
        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame, float threshold, bool flag)
        {
            return m_Detector.Detect(frame, threshold, flag);
        }
    }
}
