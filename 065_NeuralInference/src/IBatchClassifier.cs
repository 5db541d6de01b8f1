/*
 * Maps a batch of frames to integer results, reports status and is disposable.
 */
namespace NeuralInference {
    internal interface IBatchClassifier : System.IDisposable {

        System.Collections.Generic.List<int> ClassifyBatch(System.Collections.Generic.List<Gardalor.Common.FrameData> frames);
        ModelInvokers.StatusCodes Status();
    }
}
