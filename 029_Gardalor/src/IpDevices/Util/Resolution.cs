/*
 * Serializable, mutable width and height pair with value equality and an area helper.
 */
using System;
using Gardalor.Common;

namespace Gardalor.IpDevices.Util
{
    [Serializable, SerializationMarker]
    public class Resolution
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public Resolution() { }

        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int GetSquare()
        {
            // Width times height, for example 1920*1080 = 2073600.
            return Height * Width;
        }

        public override bool Equals(object obj)
        {
            var compareWith = obj as Resolution;
            return Equals(compareWith);
        }

        /// <summary>
        /// 1920x1080 hashes to (1920*397)^1080 = 762240^1080 = 763320. Width and Height are
        /// settable, so changing them while the object sits in a hash set breaks lookup.
        /// </summary>
        public override int GetHashCode()
        {
            return Width * 397 ^ Height;
        }

        private bool Equals(Resolution other)
        {
            return other != null && Width == other.Width && Height == other.Height;
        }
    }
}
