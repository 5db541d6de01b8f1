/*
 * A public contract that produces one float array from frames paired with rectangles and reports
 * status.
 */
namespace NeuralInference {
	public interface IRegionEmbedder : System.IDisposable {

		float[] EmbedRegions(System.Collections.Generic.List<Gardalor.Common.FrameData> frames, System.Collections.Generic.List<System.Drawing.Rectangle> regions);
		ModelInvokers.StatusCodes Status();
	}
}
