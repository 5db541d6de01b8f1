/*
 * A Bdl8Type atom laid out as two 32-bit values followed by raw content. The reading constructor
 * derives the content length from the header length. The building constructor fixes the size from
 * the content it is given. WriteContent emits the values and content in the same order that
 * reading consumes them, so a written atom reads back intact.
 */
using Basic.Exceptions;

namespace Mp4Boxes
{
    /// <summary>
    /// Atom holding two values followed by raw content
    /// </summary>
    public class ValuePairAtom : Atom
    {
        private byte[] content;
        private uint firstValue;
        private uint secondValue;

        /// <summary>
        /// Reads the atom from a stream
        /// </summary>
        /// <param name="a">Прейдется задать длину, считанную из заголовка сообщения</param>
        /// <param name="b">BinaryBuffer</param>
        public ValuePairAtom(uint a, BoxStream b)
            : base(a, BoxTypes.Bdl8Type)
        {
            SetFirstValue(b.ReadUInt32());
            SetSecondValue(b.ReadUInt32());

            // The content is whatever follows the 8-byte header and the two 4-byte values; for
            // example, a length of 40 leaves 24 content bytes.
            SetContent(new byte[(int)a - 8 - 8]);
            b.ReadBytes(this.Content(), this.Content().Length);
        }

        /// <summary>
        /// Creates the atom
        /// </summary>
        /// <param name="firstValue">First value</param>
        /// <param name="secondValue">Second value</param>
        /// <param name="content">Содержимое сообщения</param>
        public ValuePairAtom(uint firstValue, uint secondValue, byte[] content)
            : base(BoxTypes.Bdl8Type, (uint)(8 + 8 + content.Length))
        {
            // The size was already fixed in the base call as 16 plus the content length; for
            // example, 10 content bytes give 26.
            SetFirstValue(firstValue);
            SetSecondValue(secondValue);

            // The given array is stored as is, so later changes to it appear in writes, while the
            // size keeps the length it had here.
            SetContent(content);
        }

        /// <summary>
        /// Writes a message to the specified output
        /// </summary>
        /// <param name="a">BinaryBufferOut</param>
        public override void WriteContent(BoxStream a)
        {
            // The two values are written before the content, the order the reading constructor
            // expects.
            a.WriteUInt32(FirstValue());
            a.WriteUInt32(SecondValue());
            a.WriteBytes(this.Content(), this.Content().Length);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] Content()
        {
            // Returns the stored array itself, not a copy.
            return content;
        }

        [System.Runtime.CompilerServices.SpecialName]
        private void SetContent(byte[] a)
        {
            content = a;
        }

        /// <summary>
        /// First value
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public uint FirstValue()
        {
            return firstValue;
        }

        /// <summary>
        /// First value
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private void SetFirstValue(uint a)
        {
            firstValue = a;
        }

        /// <summary>
        /// Second value
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public uint SecondValue()
        {
            return secondValue;
        }

        /// <summary>
        /// Second value
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private void SetSecondValue(uint a)
        {
            secondValue = a;
        }
    }
}
