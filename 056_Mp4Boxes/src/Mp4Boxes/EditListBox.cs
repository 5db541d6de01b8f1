/*
 * Holds a list of edit entries as a full box. The stream constructor reads consecutive pairs of
 * 32-bit values until the box size is used up, and WriteContent writes them back in the same
 * order, duration then media time.
 */
using System.Collections.Generic;

namespace Mp4Boxes
{
    public class EditListBox : FullBox
    {
        private List<EditListEntry> _entries;

        public EditListBox() : base(12, BoxTypes.PdinType)
        {
            SetEntries(new List<EditListEntry>());
        }

        public EditListBox(uint size, BoxStream boxStream) : base(size, BoxTypes.PdinType, 0UL, boxStream)
        {
            // Each entry is two 4-byte values after a 12-byte header. For example, size 28 gives
            // (28 - 12) / 4 / 2 = 2 entries, and integer division drops any leftover partial
            // entry.
            uint entriesCount = (size - 12) / 4 / 2;
            SetEntries(new List<EditListEntry>((int)entriesCount));
            for (int i = 0; i < entriesCount; i++)
            {
                EditListEntry entry = new EditListEntry();
                entry.SetSegmentDuration(boxStream.ReadUInt32());
                entry.SetMediaTime(boxStream.ReadUInt32());
                GetEntries().Add(entry);
            }
        }

        public override void WriteContent(BoxStream boxStream)
        {
            for (int i = 0; i < GetEntries().Count; i++)
            {
                boxStream.WriteUInt32(GetEntries()[i].GetSegmentDuration());
                boxStream.WriteUInt32(GetEntries()[i].GetMediaTime());
            }
        }

        public List<EditListEntry> GetEntries()
        {
            return _entries;
        }

        public void SetEntries(List<EditListEntry> entries)
        {
            _entries = entries;
        }
    }
}
