/*
 * Turns a batch of frames into a sequence of float arrays, reports status and is disposable.
 */
namespace NeuralInference {
	internal interface IBatchFeatureExtractor : System.IDisposable {

		System.Collections.Generic.IEnumerable<float[]> ExtractBatchFeatures(System.Collections.Generic.List<Gardalor.Common.FrameData> frames);
		ModelInvokers.StatusCodes Status();
	}
}
