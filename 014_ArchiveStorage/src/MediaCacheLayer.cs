/*
 * A StorageGroup that also acts as an IFrameSequence for one ArchiveKey. AddFrame passes each
 * pointer to the base Add and remembers its address, so LastAddedFrame can rebuild a pointer by
 * reading the EntryRecord at that address. The depth limit given to the base comes from the size
 * provider for the folder's media id. Frames looks up ArchiveType in the record index. Owner
 * returns a private object that callers lock around frame reads.
 */
using System;

namespace ArchiveStorage
{
    class MediaCacheLayer : StorageGroup, IFrameSequence
    {
        private readonly Object owner = new Object();
        private readonly IRecordIndex recordIndex;
        private readonly IItemSizeProvider sizeProvider;
        private IntPtr lastAddress;
        private ArchiveKey folder;

        public MediaCacheLayer(ArchiveKey key, IRecordIndex mediaDescriptionsInfo, IItemLockManager lockManager,
            IItemSizeProvider sizeProvider)
            : base(lockManager)
        {
            // Only the record index is checked; the lock manager and size provider are passed on
            // as given.
            if (mediaDescriptionsInfo == null)
            {
                throw new ArgumentNullException(nameof(mediaDescriptionsInfo));
            }

            SetFolder(key);
            recordIndex = mediaDescriptionsInfo;
            this.sizeProvider = sizeProvider;
        }

        public void
            AddFrame(ArchivePointer pointer)
        {
            Add(pointer);
            lastAddress = pointer.Address;
        }

        public void
            Clear()
        {
            // Items held by the base stay in place. Only LastAddedFrame changes: it returns null
            // until the next AddFrame.
            lastAddress = IntPtr.Zero;
        }

        protected override Double
            GetDeepnessLimit()
        {
            Guid driveId = Folder().Media.Id;
            return sizeProvider.GetSize(driveId);
        }

        public ArchivePointer
            LastAddedFrame()
        {
            if (lastAddress == IntPtr.Zero)
            {
                return null;
            }

            // The record is read from the stored address on every call, so the result reflects the
            // memory there at call time.
            return new ArchivePointer(EntryRecord.Read(lastAddress), lastAddress);
        }

        public Object
            Owner()
        {
            return owner;
        }

        public Point2D
            Frames()
        {
            recordIndex.TryGetInfo(Folder(), out StreamInfo info);
            return info.ArchiveType;
        }

        public ArchiveKey
            Folder()
        {
            return folder;
        }

        private void
            SetFolder(ArchiveKey key)
        {
            folder = key;
        }

        public ArchivePointer
            FirstFrame()
        {
            // FirstFrame and LatestFrame expose the base's Items and Parent members.
            return Items;
        }

        public ArchivePointer
            LatestFrame()
        {
            return Parent;
        }
    }
}
