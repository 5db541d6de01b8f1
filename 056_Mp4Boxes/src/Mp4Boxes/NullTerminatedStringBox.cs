/*
 * Reads and writes a full box whose body is an optional UTF-8 string ending in a zero byte. When
 * flag bit 1 is set, the body is treated as empty, and nothing is read or written.
 */
using System.Text;

namespace Mp4Boxes
{
    public class NullTerminatedStringBox : FullBox
    {
        private string text;

        public NullTerminatedStringBox() : base(12u, BoxTypes.UrlType, 0u, 0u, 1u)
        {
        }

        public NullTerminatedStringBox(uint size, BoxStream stream) : base(size, BoxTypes.UrlType, 0u, stream)
        {
            if ((Flags() & 1u) != 0u)
            {
                return;
            }

            // The first 12 bytes are the box and full-box header, so the rest is the string area;
            // a size of 12 or less leaves Text null.
            var length = (int) size - 12;
            if (length <= 0)
            {
                return;
            }

            var array = new byte[length];
            stream.ReadBytes(array, length);
            // Stops at the first zero byte; if there is no terminator, the whole area is decoded.
            var end = System.Array.IndexOf(array, (byte) 0);
            SetText(Encoding.UTF8.GetString(array, 0, end < 0 ? array.Length : end));
        }

        public override void Write(BoxStream stream)
        {
            if ((Flags() & 1u) != 0u || GetSize() <= 12u)
            {
                return;
            }

            var bytes = Encoding.UTF8.GetBytes(Text());
            stream.WriteBytes(bytes, bytes.Length);
            stream.WriteByte(0);
            // Pads with zeros up to the stored size. For example, size 20 and text "abc" give 20 -
            // (12 + 3 + 1) = 4 pad bytes; a longer text gives a negative count and so no padding.
            var padding = (int) GetSize() - (12 + bytes.Length + 1);
            while (padding-- > 0)
            {
                stream.WriteByte(0);
            }
        }

        public string Text()
        {
            return text;
        }

        private void SetText(string value)
        {
            text = value;
        }
    }
}
