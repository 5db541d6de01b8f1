/*
 * Bundles one frame's analysis results: the current and reference block grids, a valid mask, pixel
 * and level buffers, a capture result, and brightness, contrast and sharpness values. The grids
 * and scalars sit in readonly fields set once by the constructor and read through accessor
 * methods. The arrays and the result are public fields that callers can replace at any time.
 */
namespace ImageTampering.Detection
{
    internal class FrameFeatures
    {
        private readonly RegionStats[] currentCells;
        private readonly RegionStats[] referenceCells;
        public bool[] ValidMask;
        public byte[] Pixels;
        public byte[] Levels;
        public Capture.FrameData Result;
        private readonly float averageBrightness;
        private readonly float contrast;
        private readonly float sharpness;
        public RegionStats[] CurrentCells()
        {
            return currentCells;
        }

        public RegionStats[] ReferenceCells()
        {
            return referenceCells;
        }

        public float AverageBrightness()
        {
            return averageBrightness;
        }

        public float Contrast()
        {
            return contrast;
        }

        public float Sharpness()
        {
            return sharpness;
        }

        /// <summary>
        /// Stores each argument as given, with no checks. Arrays are held by reference, so later
        /// changes to them by the caller show through.
        /// </summary>
        public FrameFeatures(RegionStats[] currentCells, RegionStats[] referenceCells, bool[] validMask, byte[] pixels, byte[] levels, Capture.FrameData result, float averageBrightness, float contrast, float sharpness)
        {
            this.currentCells = currentCells;
            this.referenceCells = referenceCells;
            ValidMask = validMask;
            Pixels = pixels;
            Levels = levels;
            Result = result;
            this.averageBrightness = averageBrightness;
            this.contrast = contrast;
            this.sharpness = sharpness;
        }
    }
}
