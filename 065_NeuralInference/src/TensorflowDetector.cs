/*
 * TensorflowDetector runs a cached 320x320 detection model with a fixed overlap threshold. It can
 * then drop detections under per-label thresholds built from a 0.5 base. Status and IsHealthy read
 * the model's live status on each call instead of a stored value. DetectionModel320 and
 * MultiBox4Model share one 26-label list, which adds knife, airplane, train, boat and large truck
 * to the 21-label set, and each clips boxes to the unit square.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools;
using AnalyseTools.Exceptions;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    internal sealed class TensorflowDetector : IPatchDetector, IDisposable
    {
        private readonly float defaultThreshold;
        private readonly float overlapThreshold;

        private readonly SharedModelCache<DetectionModel320> modelCache;
        private readonly Dictionary<string, float> classThresholds;

        public TensorflowDetector(byte[] modelData, string deviceName, float overlap)
        {
            overlapThreshold = overlap;
            classThresholds = new Dictionary<string, float>();
            foreach (string label in ClassMapping.AllLabels) { classThresholds[label] = 0.5f; }
            classThresholds["gun"] = 0.4f;
            // At 1, a train detection passes the class filter only with a score of 1 or more. With
            // filtering off, trains come back like any other label.
            classThresholds["train"] = 1;
            classThresholds["truck"] = 0.4f;
            classThresholds["bus"] = 0.55f;
            classThresholds["large truck"] = 0.4f;
            classThresholds["motorbike"] = 0.4f;
            // The minimum over all values is 0.4 (gun, truck, large truck, motorbike). Neither
            // train at 1 nor bus at 0.55 affects it.
            defaultThreshold = classThresholds.Values.Min();
            modelCache = new SharedModelCache<DetectionModel320>(modelData, deviceName);
        }

        [SpecialName] public bool IsHealthy() => !modelCache.Model.CurrentStatus().HasFlag(ModelInvokers.StatusCodes.GpuError);
        [SpecialName] public ModelInvokers.StatusCodes Status() => modelCache.Model.CurrentStatus();

        public void Dispose() { modelCache?.Dispose(); }

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame) => Detect(frame, defaultThreshold, true);

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame, float minScore, bool useClassThresholds) {
            var detections = modelCache.Model.Detect(frame, minScore, overlapThreshold);
            if (!useClassThresholds) return detections;
            // Example: a train at 0.9 passes the model's 0.4 cut and is then dropped, while a
            // motorbike at 0.42 is kept.
            var filtered = detections.Where(PassesClassThreshold).ToList();
            return filtered;
        }

        private bool PassesClassThreshold(Detection detection) => detection.GetScore() >= classThresholds[detection.GetLabel()];
    }

    internal class DetectionModel320 : DetectorModel
    {
        /// <summary>
        /// The 320x320 input size is passed to the base along with the model bytes and device name.
        /// </summary>
        public DetectionModel320(byte[] modelData, string deviceName) : base(23, modelData, deviceName, 320, 320) => labels = new []
        {
            "person", "car", "truck", "bus", "bicycle", "motorbike", "bird", "cat",
            "dog", "horse", "sheep", "cow", "elephant", "bear", "zebra", "giraffe",
            "suitcase", "backpack", "handbag", "knife", "baseball bat", "gun", "airplane", "train", "boat", "large truck"
        };
        /// <summary>
        /// The clipping works as in DetectionModel640. Example: Y=0.8, Height=0.5 leaves the top
        /// edge alone and trims Height to 0.2.
        /// </summary>
        internal override NormalizedRect AdjustBox(NormalizedRect box) {
            var rect = box;
            if (rect.X < 0) {
                var overflow = Math.Abs(0 - rect.X);
                rect.X = 0;
                rect.Width -= overflow;
            }
            if (rect.Y < 0) {
                var overflow = Math.Abs(0 - rect.Y);
                rect.Y = 0;
                rect.Height -= overflow;
            }
            if (rect.X + rect.Width > 1) { rect.Width = 1 - rect.X; }
            if (rect.Y + rect.Height > 1) { rect.Height = 1 - rect.Y; }

            return rect;
        }
    }

    internal class MultiBox4Model : DetectorBase
    {
        /// <summary>
        /// TensorRtDetector runs this model through DetectionRunner. It is built from a native
        /// handle and sizes, and its labels are listed in the same order as DetectionModel320.
        /// </summary>
        public MultiBox4Model(IntPtr handle, int width, int height) : base(AnalyseTools.NeuralNetworks.ModelType.MultiBox4Detector, handle, width, height) => labels = new []
        {
            "person", "car", "truck", "bus", "bicycle", "motorbike", "bird", "cat",
            "dog", "horse", "sheep", "cow", "elephant", "bear", "zebra", "giraffe",
            "suitcase", "backpack", "handbag", "knife", "baseball bat", "gun", "airplane", "train", "boat", "large truck"
        };
        protected override NormalizedRect AdjustBox(NormalizedRect box) {
            var rect = box;
            if (rect.X < 0) {
                var overflow = Math.Abs(0 - rect.X);
                rect.X = 0;
                rect.Width -= overflow;
            }
            if (rect.Y < 0) {
                var overflow = Math.Abs(0 - rect.Y);
                rect.Y = 0;
                rect.Height -= overflow;
            }
            if (rect.X + rect.Width > 1) { rect.Width = 1 - rect.X; }
            if (rect.Y + rect.Height > 1) { rect.Height = 1 - rect.Y; }

            return rect;
        }
    }
}
