/*
 * An Id8Type atom holding one UTF-8 string. Reading takes every byte after the 8-byte header,
 * forces the last byte to zero and trims trailing zeros. Writing emits the text, a zero terminator
 * and then zero padding up to the stored size.
 */
using Basic.Exceptions;

namespace Mp4Boxes
{
    public class StringAtom : Atom
    {
        private string text;

        public StringAtom(string a)
            : base(8, BoxTypes.Id8Type)
        {
            SetText(a);

            // Size is header + UTF-8 bytes + terminator; for example, "abc" gives 8 + 3 + 1 = 12.
            SetSize(GetSize() + (uint)(System.Text.Encoding.UTF8.GetByteCount(Text()) + 1));
        }

        public StringAtom(uint a, BoxStream b)
            : base(a, BoxTypes.Id8Type)
        {
            int d = (int)a - 8;
            byte[] f = new byte[d];
            b.ReadBytes(f, d); // строка

            if (d > 0)
            {
                // The final byte is always zeroed, so a value stored without a terminator loses
                // its last byte.
                f[d - 1] = 0;
            }

            SetText(System.Text.Encoding.UTF8.GetString(f, 0, f.Length).TrimEnd('\0'));
        }

        public override void WriteContent(BoxStream a)
        {
            // если длина сообщения больше чем толко заголовок - записываем строку
            if (GetSize() > 8)
            {
                byte[] byte_url = System.Text.Encoding.UTF8.GetBytes(Text());
                a.WriteBytes(byte_url, byte_url.Length);
                a.WriteByte(0);

                // The padding fills the gap up to the stored size; for example, size 16 with 3
                // text bytes writes 16 − 12 = 4 zero bytes.
                uint zero = GetSize() - (uint)(8 + byte_url.Length + 1);
                while (zero-- != 0)
                {
                    a.WriteByte(0);
                }
            }
        }

        /// <summary>
        /// Text value
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public string Text()
        {
            return text;
        }

        /// <summary>
        /// Text value
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private void SetText(string a)
        {
            text = a;
        }
    }
}
