namespace PluginContracts
{
    /// <summary>
    /// A channel's picture as analysts get it: 24-bit pixels, 3 bytes each, rows stride bytes apart.
    /// </summary>
    public class ImageFrame
    {
        private readonly int _width;
        private readonly int _height;
        private readonly int _stride;
        private readonly byte[] _data;

        public ImageFrame(int width, int height, int stride, byte[] data)
        {
            _width = width;
            _height = height;
            _stride = stride;
            _data = data;
        }

        public int yWRJBfJAlO0() => _width;

        public int fieJBZUDgb3() => _height;

        public int vnVJB0quWTK() => _stride;

        public byte[] R0yJBAGeUJZ() => _data;
    }
}
