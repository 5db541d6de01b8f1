namespace ImageHelpers
{
    /// <summary>
    /// How large an object may appear at each height of the picture (perspective of the scene).
    /// </summary>
    public class OverlayStyle
    {
        public double MinRelativeHeight;
        public double MaxRelativeHeight;
    }

    /// <summary>
    /// Scale bounds of a detector, as fractions of the picture.
    /// </summary>
    public class DetectorConfig
    {
        public float MinScaleX;
        public float MaxScaleX;
        public float MinScaleY;
        public float MaxScaleY;
        public OverlayStyle Style;
    }
}
