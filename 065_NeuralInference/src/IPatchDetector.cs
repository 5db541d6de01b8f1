/*
 * Detects in one frame, either with an explicit threshold and flag or through the parameterless
 * overload, and reports status.
 */
namespace NeuralInference {
    internal interface IPatchDetector : System.IDisposable {

        System.Collections.Generic.IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame, float threshold, bool flag);
        System.Collections.Generic.IReadOnlyList<Detection> Detect(Gardalor.Common.FrameData frame);
        ModelInvokers.StatusCodes Status();
    }
}
