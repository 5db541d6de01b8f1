/*
 * Detector640 runs frames through a cached 640x640 detection model and can then drop detections
 * whose score is under a per-label threshold. The overlap threshold is fixed at construction and
 * passed on every call. Per-label thresholds start at 0.5 for every label in
 * ClassMapping.AllLabels, and a few labels are then lowered or raised. DetectionModel640 and
 * MultiBox5Model share the same 21-label list, and each clips boxes to the normalized unit square.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools;
using AnalyseTools.Exceptions;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    internal sealed class Detector640 : IPatchDetector, IDisposable
    {
        private readonly float defaultThreshold;
        private readonly float overlapThreshold;

        private readonly SharedModelCache<DetectionModel640> modelCache;
        private readonly Dictionary<string, float> classThresholds;

        public Detector640(byte[] modelData, string deviceName, float overlap)
        {
            overlapThreshold = overlap;
            classThresholds = new Dictionary<string, float>();
            // Every label gets an entry first, because PassesClassThreshold indexes the dictionary
            // directly and a detection whose label is not a key would throw KeyNotFoundException.
            foreach (string label in ClassMapping.AllLabels) { classThresholds[label] = 0.5f; }
            classThresholds["gun"] = 0.4f;
            classThresholds["truck"] = 0.4f;
            classThresholds["bus"] = 0.55f;
            classThresholds["motorbike"] = 0.4f;
            // The default is the lowest per-label value. With 0.5 as the base and gun, truck and
            // motorbike at 0.4, it is 0.4; bus at 0.55 cannot raise it.
            defaultThreshold = classThresholds.Values.Min();
            modelCache = new SharedModelCache<DetectionModel640>(modelData, deviceName);
        }

        /// <summary>
        /// Only the GpuError flag is tested here, so other status flags still count as healthy.
        /// </summary>
        [SpecialName] public bool IsHealthy() => !modelCache.Model.CurrentStatus().HasFlag(ModelInvokers.StatusCodes.GpuError);
        [SpecialName] public ModelInvokers.StatusCodes Status() => modelCache.Model.CurrentStatus();

        public void Dispose() { modelCache?.Dispose(); }

        /// <summary>
        /// The model is asked for everything at or above the lowest class threshold, and the
        /// per-label filter does the rest.
        /// </summary>
        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame) => Detect(frame, defaultThreshold, true);

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame, float minScore, bool useClassThresholds) {
            var detections = modelCache.Model.Detect(frame, minScore, overlapThreshold);
            if (!useClassThresholds) return detections;
            // Example: a bus scored 0.5 clears the 0.4 model cut but fails its 0.55 threshold and
            // is dropped, while a truck at 0.45 is kept.
            var filtered = detections.Where(PassesClassThreshold).ToList();
            return filtered;
        }

        private bool PassesClassThreshold(Detection detection) => detection.GetScore() >= classThresholds[detection.GetLabel()];
    }

    internal class DetectionModel640 : DetectorModel
    {
        /// <summary>
        /// The label array is assigned after the base constructor runs.
        /// </summary>
        public DetectionModel640(byte[] modelData, string deviceName) : base(27, modelData, deviceName, 640, 640) => labels = new []
        {
            "person", "car", "truck", "bus", "bicycle", "motorbike", "bird", "cat",
            "dog", "horse", "sheep", "cow", "elephant", "bear", "zebra", "giraffe",
            "suitcase", "backpack", "handbag", "baseball bat", "gun"
        };
        /// <summary>
        /// Boxes are in normalized coordinates. Left and top overflow is cut first, then the far
        /// edges. Example: X=-0.1, Width=1.3 becomes X=0, Width=1.2, and the right-edge check then
        /// trims it to Width=1.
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

    internal class MultiBox5Model : DetectorBase
    {
        /// <summary>
        /// MultiBox5Model is built from a native handle rather than raw model bytes. It uses the
        /// same labels and the same clipping as DetectionModel640.
        /// </summary>
        public MultiBox5Model(IntPtr handle, int width, int height) : base(AnalyseTools.NeuralNetworks.ModelType.MultiBox5Detector, handle, width, height) => labels = new []
        {
            "person", "car", "truck", "bus", "bicycle", "motorbike", "bird", "cat",
            "dog", "horse", "sheep", "cow", "elephant", "bear", "zebra", "giraffe",
            "suitcase", "backpack", "handbag", "baseball bat", "gun"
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
