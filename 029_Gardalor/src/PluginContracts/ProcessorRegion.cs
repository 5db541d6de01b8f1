namespace PluginContracts
{
    /// <summary>
    /// A region the frame processor found, in grid cells: its box (left, top, right, bottom),
    /// its size and its area (the cells it covers).
    /// </summary>
    public class ProcessorRegion
    {
        private readonly int _left, _top, _right, _bottom, _size, _area;

        public ProcessorRegion(int left, int top, int right, int bottom, int size, int area)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
            _size = size;
            _area = area;
        }

        public int GetLeft() => _left;

        public int GetTop() => _top;

        public int GetRight() => _right;

        public int GetBottom() => _bottom;

        public int GetSize() => _size;

        public int GetArea() => _area;
    }
}
