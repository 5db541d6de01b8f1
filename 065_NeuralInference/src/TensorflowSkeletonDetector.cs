/*
 * Detects pose skeletons in batches of frames. SkeletonDetector loads the "hse" model from the
 * located library and wraps either TensorRtSkeletonDetector or TensorflowSkeletonDetector, then
 * forwards Status, Detect and Dispose to it. The Tensorflow path runs one Embed call per frame
 * through a cached PoseModel and wraps each output vector in a PoseSkeleton.
 */
using System;
using System.Collections.Generic;

namespace NeuralInference
{
    public class SkeletonDetector : IDisposable
    {
        private readonly IResultListInvoker m_Invoker;
        private readonly bool m_Found;

        public SkeletonDetector(ComputeDevice device)
        {
            // If no library path comes back, construction stops with m_Invoker null. Status
            // reports NotFound, and Detect has no invoker to call.
            var name = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            if (string.IsNullOrEmpty(name))
            {
                m_Found = false;
                return;
            }

            m_Found = true;

            var bytes = ModelFileLoader.LoadModel(name, "hse");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    m_Invoker = new TensorRtSkeletonDetector(bytes, device);
                    return;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    m_Invoker = new TensorflowSkeletonDetector(bytes, device.Name());
                    return;
                default:
                    throw new ArgumentOutOfRangeException("GetFramework",
                                                          string.Format("Unknown neural network framework: {0}",
                                                                        FrameworkLocator.GetFramework()));
            }
        }

        public ModelInvokers.StatusCodes Status
        {
            get { return m_Found ? m_Invoker.Status() : ModelInvokers.StatusCodes.NotFound; }
        }

        public void Dispose()
        {
            m_Invoker?.Dispose();
        }

        public List<PoseSkeleton> Detect(List<Gardalor.Common.FrameData> frames)
        {
            return m_Invoker.Detect(frames);
        }
    }

    internal sealed class TensorflowSkeletonDetector : IResultListInvoker, IDisposable
    {
        private readonly SharedModelCache<PoseModel> m_ModelCache;

        public TensorflowSkeletonDetector(byte[] modelData, string deviceName)
        {
            m_ModelCache = new SharedModelCache<PoseModel>(modelData, deviceName);
        }

        public ModelInvokers.StatusCodes Status()
        {
            // Asks the cached model each time instead of keeping a status captured at
            // construction.
            return m_ModelCache.Model.CurrentStatus();
        }

        public void Dispose()
        {
            m_ModelCache.Dispose();
        }

        public List<PoseSkeleton> Detect(List<Gardalor.Common.FrameData> frames)
        {
            var result = new List<PoseSkeleton>();

            // Frames are embedded one at a time in list order, so result[i] belongs to frames[i].
            // An empty list gives an empty result.
            foreach (var frame in frames)
            {
                var output = m_ModelCache.Model.Embed(frame);
                result.Add(new PoseSkeleton(output));
            }

            return result;
        }
    }

    internal class PoseModel : EmbeddingModel
    {
        public PoseModel(byte[] modelData, string deviceName) : base(24, modelData, deviceName, 192, 192)
        {
        }
    }
}
