/*
 * Mutable zoom settings: an enabled flag, scale limits per axis defaulting to 0.01–1, a region and
 * bounds.
 */
using GUISDK;

namespace ColorTools
{
    public class ZoomSettings
    {
        public PerspectiveCalculator Region;
        public bool IsEnabled;
        public float MinScaleX = 0.01f;
        public float MaxScaleX = 1;
        public float MinScaleY = 0.01f;
        public float MaxScaleY = 1;
        public ZoneBase Bounds = new ZoneBase();
    }
}
