using System.Collections.Generic;

namespace PluginContracts
{
    /// <summary>
    /// The frame processor's results for a frame, on its grid of cells (columns x rows): the mask
    /// of cells analysed (row, column; 0 = left out) and the regions found (heads for the people
    /// detector), in grid cells.
    /// </summary>
    public class FrameProcessor
    {
        private readonly int _columns;
        private readonly int _rows;

        public FrameProcessor(int columns, int rows, byte[,] mask, List<ProcessorRegion> regions)
        {
            _columns = columns;
            _rows = rows;
            HUeJ4D5h4lQ = mask;
            a2cJ4nlLnYj = regions;
        }

        public readonly byte[,] HUeJ4D5h4lQ;

        public readonly List<ProcessorRegion> a2cJ4nlLnYj;

        public int gPjJ4Laroin() => _columns;

        public int dtPJ4cIDGBW() => _rows;
    }
}
