/*
 * TensorRtDetector runs a MultiBox4Model, with its 26-label set, through a DetectionRunner. The
 * runner gets the device index and an id chosen by whether the device is integrated. Construction
 * errors are caught and kept as InitializeFail in a status that never changes afterwards. Detect
 * passes minScore and the fixed overlap threshold to the runner, then optionally filters the
 * results by per-label threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools;
using AnalyseTools.Exceptions;
using System.Runtime.CompilerServices;

namespace NeuralInference
{
    internal sealed class TensorRtDetector : IPatchDetector, IDisposable
    {
        private readonly float defaultThreshold;
        private readonly float overlapThreshold;

        private readonly DetectionRunner<MultiBox4Model> runner;
        private readonly Dictionary<string, float> classThresholds;
        private readonly ModelInvokers.StatusCodes status;

        public TensorRtDetector(byte[] modelData, ComputeDevice device, float overlap)
        {
            overlapThreshold = overlap;
            classThresholds = new Dictionary<string, float>();
            foreach (string label in ClassMapping.AllLabels) { classThresholds[label] = 0.5f; }
            classThresholds["gun"] = 0.4f;
            // Train and large truck get entries here because the 26-label model can emit them.
            // Each override is 0.4, where TensorflowDetector uses 1 for train.
            classThresholds["train"] = 0.4f;
            classThresholds["truck"] = 0.4f;
            classThresholds["bus"] = 0.4f;
            classThresholds["large truck"] = 0.4f;
            // Every override is 0.4, so the default minimum score is 0.4.
            defaultThreshold = classThresholds.Values.Min();
            // If runner construction fails, runner stays null and Dispose skips it; Detect
            // requires an Initialized status.
            try {
                int gpuId = device.IsIntegrated() ? 4 : 1;
                runner = new DetectionRunner<MultiBox4Model>(modelData, device.Index(), gpuId);
                status |= ModelInvokers.StatusCodes.Initialized;
            }
            catch (Exception) { status |= ModelInvokers.StatusCodes.InitializeFail; }
        }

        [SpecialName] public ModelInvokers.StatusCodes Status() => status;

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame) => Detect(frame, defaultThreshold, true);

        public IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame, float minScore, bool useClassThresholds) {
            var detections = runner.Detect(frame, minScore, overlapThreshold);
            if (!useClassThresholds) return detections;
            var filtered = detections.Where(PassesClassThreshold).ToList();
            return filtered;
        }

        public void Dispose() { runner?.Dispose(); }

        private bool PassesClassThreshold(Detection detection) => detection.GetScore() >= classThresholds[detection.GetLabel()];
    }
}
