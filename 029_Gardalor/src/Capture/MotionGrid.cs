namespace Capture
{
    /// <summary>
    /// The channel's motion detector output: Cells[row, column] is non-zero where there was motion.
    /// </summary>
    public class MotionGrid
    {
        public MotionGrid(byte[,] cells)
        {
            Cells = cells;
        }

        public byte[,] Cells { get; }

        public int Rows => Cells.GetLength(0);

        public int Columns => Cells.GetLength(1);
    }
}
