/*
 * Holds an image's raw bytes, its size and a name; the constructor's id argument is what GetName
 * returns, and GetBytes returns the stored array reference.
 */
using System.Drawing;

namespace ColorTools
{
    public class ImageData
    {
        private readonly byte[] _bytes;
        private readonly string _name;
        private readonly Size _size;

        public ImageData(byte[] data, Size size, string id)
        {
            _bytes = data;
            _size = size;
            _name = id;
        }

        public Size GetSize()
        {
            return _size;
        }

        public string GetName()
        {
            return _name;
        }

        public byte[] GetBytes()
        {
            return _bytes;
        }
    }
}
