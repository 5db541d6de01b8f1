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
            Mask = mask;
            Regions = regions;
        }

        public readonly byte[,] Mask;

        public readonly List<ProcessorRegion> Regions;

        public int ColumnCount() => _columns;

        public int RowCount() => _rows;
    }
}
