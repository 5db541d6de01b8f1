/*
 * MultiBox5Detector runs a MultiBox5Model through a DetectionRunner on the given device. If
 * building the runner throws, the error is recorded as InitializeFail instead of being passed on.
 * Detect asks the runner for detections at or above minScore, then optionally filters them by
 * per-label thresholds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools;
using AnalyseTools.Exceptions;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    internal sealed class MultiBox5Detector : IPatchDetector, IDisposable
    {
        private readonly float defaultThreshold;
        private readonly float overlapThreshold;

        private readonly DetectionRunner<MultiBox5Model> runner;
        private readonly Dictionary<string, float> classThresholds;
        private readonly ModelInvokers.StatusCodes status;

        public MultiBox5Detector(byte[] modelData, ComputeDevice device, float overlap)
        {
            overlapThreshold = overlap;
            classThresholds = new Dictionary<string, float>();
            foreach (string label in ClassMapping.AllLabels) { classThresholds[label] = 0.5f; }
            classThresholds["gun"] = 0.4f;
            classThresholds["truck"] = 0.4f;
            classThresholds["bus"] = 0.4f;
            // Gun, truck and bus are all lowered to 0.4, so the default minimum score is 0.4.
            defaultThreshold = classThresholds.Values.Min();
            // status starts at its default value, so exactly one flag ends up set. On failure
            // runner stays null, so Detect needs an Initialized status first.
            try {
                int gpuId = device.IsIntegrated() ? 4 : 1;
                runner = new DetectionRunner<MultiBox5Model>(modelData, device.Index(), gpuId);
                status |= ModelInvokers.StatusCodes.Initialized;
            }
            catch (Exception) { status |= ModelInvokers.StatusCodes.InitializeFail; }
        }

        /// <summary>
        /// The status is fixed at construction and not re-queried, unlike the detectors that read
        /// it from a model cache.
        /// </summary>
        [SpecialName] public ModelInvokers.StatusCodes Status() => status;

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame) => Detect(frame, defaultThreshold, true);

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame, float minScore, bool useClassThresholds) {
            var detections = runner.Detect(frame, minScore, overlapThreshold);
            if (!useClassThresholds) return detections;
            var filtered = detections.Where(PassesClassThreshold).ToList();
            return filtered;
        }

        /// <summary>
        /// The null-conditional is needed because runner is null after a failed initialization.
        /// </summary>
        public void Dispose() { runner?.Dispose(); }

        private bool PassesClassThreshold(Detection detection) => detection.GetScore() >= classThresholds[detection.GetLabel()];
    }
}
