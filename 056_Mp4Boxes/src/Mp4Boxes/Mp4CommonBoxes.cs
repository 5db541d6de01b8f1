/*
 * Defines a full box that stores a counted list of child atoms, plus two sample-entry classes that
 * only fix their type codes to DrmiType and DrmsType. The list box can be built from atoms, with
 * its size computed from theirs, or parsed through a BoxParser.
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    public class EntryListFullBox : FullBox
    {
        private List<Atom> entries;

        public EntryListFullBox(Atom[] items) : base(12, BoxTypes.DrefType)
        {
            // The size is the 12-byte full header plus 4 for the entry count, plus each item's
            // size. Two items of 20 bytes give 12 + 4 + 40 = 56.
            SetSize(GetSize() + 4);
            SetEntries(new List<Atom>(items.Length));
            for (uint i = 0; i < items.Length; i++)
            {
                GetEntries().Add(items[(int)i]);
                SetSize(GetSize() + items[(int)i].GetSize());
            }
        }

        public EntryListFullBox(uint size, BoxStream input, BoxParser pr) : base(size, BoxTypes.DrefType, 0, input)
        {
            uint count = input.ReadDoubleWord();
            // The initial capacity is capped by the box size divided by 8, so a large count in the
            // file does not allocate a large list up front.
            SetEntries(new List<Atom>((int)Math.Min(count, size / 8)));
            uint remaining = count;
            // This is the byte budget for children: the box size minus the 12-byte full header and
            // the 4-byte count.
            long left = size - 12u - 4u;
            while (remaining-- > 0)
            {
                Atom box = null;
                while ((box = pr.ReadBox(input, ref left)) != null)
                {
                    GetEntries().Add(box);
                }
            }
        }

        public override void WriteBody(BoxStream writer)
        {
            // The count is written from the list, so it always agrees with the entries written
            // after it.
            writer.WriteDoubleWord((uint)GetEntries().Count);
            foreach (Atom box in GetEntries())
            {
                box.Save(writer);
            }
        }

        public List<Atom> GetEntries()
        {
            return entries;
        }

        private void SetEntries(List<Atom> value)
        {
            entries = value;
        }
    }

    public class VisualSampleEntry2 : EncryptedVideoSampleEntry
    {
        public VisualSampleEntry2(uint size, BoxStream input, BoxParser pr) : base(size, BoxTypes.DrmiType, input, pr)
        {
        }
    }

    public class AudioSampleEntry2 : EncryptedAudioSampleEntry
    {
        public AudioSampleEntry2(uint size, BoxStream input, BoxParser pr) : base(size, BoxTypes.DrmsType, input, pr)
        {
        }
    }
}
