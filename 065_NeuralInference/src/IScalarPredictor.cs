/*
 * Predicts a single float for one frame and reports status.
 */
namespace NeuralInference {
	internal interface IScalarPredictor : System.IDisposable {

		float PredictScore(Gardalor.Common.FrameData frame);
		ModelInvokers.StatusCodes Status();
	}
}
