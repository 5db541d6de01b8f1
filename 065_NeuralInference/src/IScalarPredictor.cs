namespace NeuralInference {
	/// <summary>
	/// Returns one score for a frame.
	/// </summary>
	internal interface IScalarPredictor : System.IDisposable {

		float PredictScore(ImageTypes.ImageFrame frame);
		ModelInvokers.StatusCodes Status { get; }
	}
}
