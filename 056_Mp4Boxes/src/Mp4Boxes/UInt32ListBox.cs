/*
 * Stores an atom's body as a list of 32-bit values, reading as many whole values as fit after the
 * 8-byte header and writing them back in order.
 */
using System.Collections.Generic;

namespace Mp4Boxes
{
    public class UInt32ListBox : Atom
    {
        private List<uint> entries;

        public UInt32ListBox(uint type) : base(8u, type)
        {
            SetEntries(new List<uint>());
        }

        public UInt32ListBox(uint type, uint size, BoxStream stream) : base(size, type)
        {
            uint remaining = size - 8u;
            SetEntries(new List<uint>());
            // Trailing bytes fewer than 4 are not read. For example, size 18 leaves 10 bytes,
            // giving two entries with 2 bytes unread.
            for (; remaining >= 4u; remaining -= 4u)
            {
                var entry = stream.ReadUInt32();
                Entries().Add(entry);
            }
        }

        public override void WriteContent(BoxStream stream)
        {
            var count = Entries().Count;
            for (var i = 0; i < count; i++)
            {
                stream.WriteUInt32(Entries()[i]);
            }
        }

        public List<uint> Entries()
        {
            return entries;
        }

        private void SetEntries(List<uint> value)
        {
            entries = value;
        }
    }
}
