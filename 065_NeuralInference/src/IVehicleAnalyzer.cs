/*
 * A public per-frame analysis contract with color and shape float vectors, object colors, a color
 * paired with a vehicle category derived from an input category, and plate detections, plus
 * read-only detection-and-tracking options.
 */
namespace NeuralInference {
    public interface IVehicleAnalyzer {
        float[] ComputeColorVector(Gardalor.Common.FrameData frame);
        float[] ComputeShapeVector(Gardalor.Common.FrameData frame);
        System.Collections.Generic.IReadOnlyList<Gardalor.Analysis.ObjectColor> GetObjectColors(Gardalor.Common.FrameData frame);
        System.Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories> GetColorAndCategory(Gardalor.Common.FrameData frame, Gardalor.Analysis.VehicleCategories category);
        System.Collections.Generic.IReadOnlyList<Detection> FindPlates(Gardalor.Common.FrameData frame);
        CommonTools.DetectionAndTracking.DetectionAndTrackingOptions Options { get; }
    }
}
