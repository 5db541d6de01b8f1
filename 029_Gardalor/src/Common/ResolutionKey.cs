/*
 * Value key for a width and height pair, usable in hash-based collections.
 */
namespace Gardalor.Common
{
    public class ResolutionKey
    {
        public readonly int height;
        public readonly int width;

        public ResolutionKey(int width, int height)
        {
            this.height = height;
            this.width = width;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            ResolutionKey other = obj as ResolutionKey;
            if (other == null)
            {
                return false;
            }

            return width == other.width && height == other.height;
        }

        /// <summary>
        /// Shift binds tighter than XOR, so 1920x1080 gives (1920&lt;&lt;8)^1080 = 491520^1080 =
        /// 492600. Heights above 255 overlap the width bits, so collisions can occur and Equals
        /// decides.
        /// </summary>
        public override int GetHashCode()
        {
            return width << 8 ^ height;
        }
    }
}
