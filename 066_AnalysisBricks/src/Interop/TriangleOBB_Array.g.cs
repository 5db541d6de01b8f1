namespace Analysis.Bricks.Interop
{
    public class ModeList : NativeViewBase<ModeInfo>
    {
        private PinnedBuffer pinnedEntries;

        public int Count
        {
            get { return this.Native.Count; }
        }

        public unsafe ModeEntry this[int index]
        {
            get { return this.Native.Entries[index]; }
        }

        public unsafe ModeList(ModeEntry[] entries)
        {
            if (entries == null)
            {
                return;
            }
            int num = entries.Length;
            this.pinnedEntries = new PinnedBuffer(entries);
            this.Native.Entries = (ModeEntry*)(void*)this.pinnedEntries.GetAddress();
            this.Native.Count = num;
        }

        internal ModeList(ModeInfo info) : base(info)
        {
        }

        protected override void ReleaseHandles()
        {
            if (this.pinnedEntries != null)
            {
                this.pinnedEntries.Dispose();
                this.pinnedEntries = null;
            }
        }
    }
}
