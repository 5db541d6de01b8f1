/*
 * Detects in one frame using two float thresholds, returns a read-only Detection list and reports
 * status.
 */
namespace NeuralInference {
    internal interface IBoxDetector : System.IDisposable {

        System.Collections.Generic.IReadOnlyList<Detection> DetectWithThresholds(Gardalor.Common.FrameData frame, float firstThreshold, float secondThreshold);
        ModelInvokers.StatusCodes Status();
    }
}
