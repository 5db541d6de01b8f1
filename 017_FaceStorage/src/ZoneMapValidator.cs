/*
 * Accepts a byte map as a zone only when it matches the dimensions of a default ZoneBase, read
 * once at construction.
 */
using GUISDK;

namespace FaceStorage
{
    internal class ZoneMapValidator
    {
        private readonly int _mapWidth;
        private readonly int _mapHeight;

        public ZoneMapValidator()
        {
            var zone = new ZoneBase();
            _mapWidth = zone.MapWidth;
            _mapHeight = zone.MapHeight;
        }

        public ZoneBase BuildZone(byte[,] bitArray)
        {
            // Dimension 0 is rows, compared to height; dimension 1 is columns, compared to width.
            if (bitArray == null
                || bitArray.GetLength(0) != _mapHeight
                || bitArray.GetLength(1) != _mapWidth)
                return null;

            var whereZone = new ZoneBase {Map = bitArray};
            return whereZone;
        }
    }
}
