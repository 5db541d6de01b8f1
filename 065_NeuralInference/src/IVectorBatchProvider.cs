/*
 * Computes a read-only list of float arrays for a batch of frames and reports status.
 */
namespace NeuralInference {
	internal interface IVectorBatchProvider : System.IDisposable {

		System.Collections.Generic.IReadOnlyList<float[]> ComputeEmbeddings(System.Collections.Generic.List<Gardalor.Common.FrameData> frames);
		ModelInvokers.StatusCodes Status();
	}
}
