/*
 * Finds DetectionBox regions in one frame for a given threshold and reports status.
 */
namespace NeuralInference {
	internal interface IRegionDetector : System.IDisposable {

		System.Collections.Generic.IEnumerable<DetectionTypes.DetectionBox> FindRegions(Gardalor.Common.FrameData frame, float threshold);
		ModelInvokers.StatusCodes Status();
	}
}
