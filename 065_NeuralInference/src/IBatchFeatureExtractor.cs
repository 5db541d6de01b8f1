namespace NeuralInference {
	/// <summary>
	/// Batch feature extractor that gives one float vector per frame. Status reports the model
	/// state.
	/// </summary>
	internal interface IBatchFeatureExtractor : System.IDisposable {

		System.Collections.Generic.IEnumerable<float[]> ExtractBatchFeatures(System.Collections.Generic.List<ImageTypes.ImageFrame> frames);
		ModelInvokers.StatusCodes Status { get; }
	}
}
