/*
 * Capability holding a region count and an array of rectangles, set by the constructors or by
 * subclasses through the protected setters.
 */
namespace Gardalor.Common
{
    public class RegionCapability : StreamCapability
    {
        private int _regionCount;
        private System.Windows.Rect[] _regions;

        public int GetRegionCount()
        {
            return _regionCount;
        }

        protected void SetRegionCount(int regionCount)
        {
            _regionCount = regionCount;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public System.Windows.Rect[] GetRegions()
        {
            return _regions;
        }

        protected void SetRegions(System.Windows.Rect[] regions)
        {
            _regions = regions;
        }

        /// <summary>
        /// Leaves the region count at 0, because the count is never derived from the array length.
        /// </summary>
        public RegionCapability(System.Windows.Rect[] zones)
        {
            SetRegions(zones);
        }

        public RegionCapability(int motionParameter, System.Windows.Rect[] zones)
        {
            SetRegionCount(motionParameter);
            SetRegions(zones);
        }
    }
}
