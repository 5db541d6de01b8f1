/*
 * A box holding a 32-bit flags value followed by UTF-8 text that fills the rest of the box. The
 * constructor reads both, and WriteContent writes them back.
 */
using System.Text;

namespace Mp4Boxes
{
    public class TextBox : Atom
    {
        private uint _flags;
        private string _text;

        public TextBox(uint size, BoxStream boxStream) : base(size, BoxTypes.RtpType, 0UL)
        {
            SetFlags(boxStream.ReadUInt32());
            // Everything past the first 12 bytes of the box is text. For example, size 17 gives 5
            // text bytes, and a size of 12 or less leaves _text null.
            int textLength = (int)size - 12;
            if (textLength > 0)
            {
                byte[] textBytes = new byte[textLength];
                boxStream.ReadBytes(textBytes, textLength);
                SetText(Encoding.UTF8.GetString(textBytes, 0, textBytes.Length));
            }
        }

        public uint GetFlags()
        {
            return _flags;
        }

        public void SetFlags(uint flags)
        {
            _flags = flags;
        }

        public string GetText()
        {
            return _text;
        }

        public void SetText(string text)
        {
            _text = text;
        }
    
        public override void WriteContent(BoxStream boxStream)
        {
            boxStream.WriteUInt32(GetFlags());
            // A null text is written as zero bytes, matching a box read with no text.
            byte[] textBytes = Encoding.UTF8.GetBytes(GetText() ?? string.Empty);
            boxStream.WriteBytes(textBytes, textBytes.Length);
        }
    }
}
