/*
 * Computes one flat float array for a batch of frames.
 */
namespace NeuralInference {
	internal interface IVectorPredictor : System.IDisposable {

		float[] ComputeVectors(System.Collections.Generic.List<Gardalor.Common.FrameData> frames);
		ModelInvokers.StatusCodes Status();
	}
}
