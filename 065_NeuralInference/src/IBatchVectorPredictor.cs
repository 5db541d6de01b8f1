/*
 * Computes a sequence of float arrays from a batch of frames, with status reporting and disposal.
 */
namespace NeuralInference {
    internal interface IBatchVectorPredictor : System.IDisposable {
        System.Collections.Generic.IEnumerable<float[]> ComputeBatchVectors(System.Collections.Generic.List<Gardalor.Common.FrameData> frames);
        ModelInvokers.StatusCodes Status();
    }
}
