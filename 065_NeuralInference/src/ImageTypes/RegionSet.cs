using System.Collections.Generic;
using System.Drawing;

namespace ImageTypes
{
    /// <summary>
    /// Regions of interest in pixels of a picture of the given size.
    /// </summary>
    public class RegionSet
    {
        private readonly int width;
        private readonly int height;

        public RegionSet(int width, int height, IEnumerable<Rectangle> regions)
        {
            this.width = width;
            this.height = height;
            Regions = new List<Rectangle>(regions);
        }

        public List<Rectangle> Regions { get; }

        public int GetWidth() => width;

        public int GetHeight() => height;
    }
}
