// The analyst's network classes, each over the inference part's (065) class for the same network.
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools.Entities;
using Gardalor.Analysis;
using NeuralInference;

namespace AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.MultiBox5Detector
{
    /// <summary>
    /// Object detector (persons, vehicles and other labels), over ObjectDetector4.
    /// </summary>
    public sealed class Detector5Network : IDisposable
    {
        private readonly ObjectDetector4 detector;

        public Detector5Network(ComputeDevice device, float overlap)
        {
            detector = new ObjectDetector4(device, overlap);
        }

        public ModelInvokers.StatusCodes Status => detector.Status();

        public IReadOnlyList<BoundingBox> GetBoxes(ImageData image) => detector.Detect(image).Select(BoundingBox.From).ToList();

        public IReadOnlyList<BoundingBox> GetBoxes(ImageData image, float minScore, bool useClassThresholds) =>
            detector.Detect(image, minScore, useClassThresholds).Select(BoundingBox.From).ToList();

        public void Dispose() => detector.Dispose();
    }
}

namespace AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.HumanEmbedding
{
    /// <summary>
    /// Appearance vectors of persons, over FeatureExtractor.
    /// </summary>
    public sealed class HumanEmbeddingNetwork : IDisposable
    {
        private readonly FeatureExtractor extractor;

        public HumanEmbeddingNetwork(ComputeDevice device, IImageResizer resizer)
        {
            extractor = new FeatureExtractor(device, resizer);
        }

        public ModelInvokers.StatusCodes Status => extractor.Status();

        public IEnumerable<float[]> GetRecall(List<ImageData> images) => extractor.ExtractFeatures(images.Cast<Gardalor.Common.FrameData>().ToList());

        public void Dispose() => extractor.Dispose();
    }
}

namespace AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.VehicleEmbedding
{
    /// <summary>
    /// Appearance vectors of vehicles, over EmbeddingExtractor2.
    /// </summary>
    public sealed class VehicleEmbeddingNetwork : IDisposable
    {
        private readonly EmbeddingExtractor2 extractor;

        public VehicleEmbeddingNetwork(ComputeDevice device, IImageResizer resizer)
        {
            extractor = new EmbeddingExtractor2(device, resizer);
        }

        public ModelInvokers.StatusCodes Status => extractor.Status;

        public IEnumerable<float[]> GetRecall(List<ImageData> images) => extractor.Extract(images.Cast<Gardalor.Common.FrameData>().ToList());

        public void Dispose() => extractor.Dispose();
    }
}

namespace AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.VehicleAttrib
{
    /// <summary>
    /// Vehicle colours, over VehicleAttributeClassifier.
    /// </summary>
    public sealed class VehicleAttribNetwork : IDisposable
    {
        private readonly VehicleAttributeClassifier classifier;

        public VehicleAttribNetwork(ComputeDevice device, IImageResizer resizer)
        {
            classifier = new VehicleAttributeClassifier(device, resizer);
        }

        public ModelInvokers.StatusCodes Status => classifier.Status;

        public List<ObjectColor> GetAttribs(List<ImageData> images) => classifier.Classify(images.Cast<Gardalor.Common.FrameData>().ToList());

        public void Dispose() => classifier.Dispose();
    }
}

namespace AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.Skeleton
{
    /// <summary>
    /// Body joints of persons, over SkeletonDetector.
    /// </summary>
    public sealed class SkeletonNetwork : IDisposable
    {
        private readonly SkeletonDetector detector;

        public SkeletonNetwork(ComputeDevice device)
        {
            detector = new SkeletonDetector(device);
        }

        public ModelInvokers.StatusCodes Status => detector.Status;

        public List<AnalyseTools.Entities.Skeleton> GetSkeleton(List<ImageData> images) =>
            detector.Detect(images.Cast<Gardalor.Common.FrameData>().ToList()).Select(pose => new AnalyseTools.Entities.Skeleton(pose)).ToList();

        public void Dispose() => detector.Dispose();
    }
}

namespace AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.VehicleFilter
{
    /// <summary>
    /// Tells real vehicles from false detections, over VehicleFilter.
    /// </summary>
    public sealed class VehicleFilterNetwork : IDisposable
    {
        private readonly NeuralInference.VehicleFilter filter;

        public VehicleFilterNetwork(ComputeDevice device, IImageResizer resizer)
        {
            filter = new NeuralInference.VehicleFilter(device, resizer);
        }

        public ModelInvokers.StatusCodes Status => filter.Status();

        public List<bool> IsVehicle(List<ImageData> images) => filter.Filter(images.Cast<Gardalor.Common.FrameData>().ToList());

        public void Dispose() => filter.Dispose();
    }
}
