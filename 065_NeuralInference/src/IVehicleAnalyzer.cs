namespace NeuralInference {
    /// <summary>
    /// Vehicle analysis over a single frame. GetColorAndCategory takes a category and returns a
    /// color paired with a category.
    /// </summary>
    public interface IVehicleAnalyzer {
        float[] ComputeColorVector(ImageTypes.ImageFrame frame);
        float[] ComputeShapeVector(ImageTypes.ImageFrame frame);
        System.Collections.Generic.IReadOnlyList<Gardalor.Analysis.ObjectColor> GetObjectColors(ImageTypes.ImageFrame frame);
        System.Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories> GetColorAndCategory(ImageTypes.ImageFrame frame, Gardalor.Analysis.VehicleCategories category);
        System.Collections.Generic.IReadOnlyList<Detection> FindPlates(ImageTypes.ImageFrame frame);
        CommonTools.DetectionAndTracking.DetectionAndTrackingOptions Options { get; }
    }
}
