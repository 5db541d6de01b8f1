namespace NeuralInference {
	/// <summary>
	/// Returns region boxes above the given threshold. Status reports the model state.
	/// </summary>
	internal interface IRegionDetector : System.IDisposable {

		System.Collections.Generic.IEnumerable<NativeDetection.BoundingBox> FindRegions(ImageTypes.ImageFrame frame, float threshold);
		ModelInvokers.StatusCodes Status { get; }
	}
}
