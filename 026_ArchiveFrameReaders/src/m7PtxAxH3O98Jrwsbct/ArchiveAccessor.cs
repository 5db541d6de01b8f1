using System;

namespace m7PtxAxH3O98Jrwsbct
{
    /// <summary>
    /// The regular archive as playback sees it.
    /// </summary>
    public class ArchiveAccessor
    {
        private readonly IArchiveIndex index;

        public ArchiveAccessor(IArchiveIndex index)
        {
            this.index = index ?? throw new ArgumentNullException(nameof(index));
        }

        public IArchiveIndex GetIndex()
        {
            return index;
        }

        public bool HasNewArchiveData(Guid channelId, DateTime time)
        {
            return index.HasNewArchiveData(channelId, time);
        }
    }
}
