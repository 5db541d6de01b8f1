using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Archiving
{
    /// <summary>
    /// The header of an archive (database) file of the first format: which database and logical
    /// drive it belongs to, where the next record goes, the time ranges of its frames and events,
    /// and per channel the positions and times of the first and last frames.
    /// </summary>
    [Serializable]
    [ArchiveKeys.ArchiveSerializable]
    public class ArchiveFileHeader
    {
        public const double CurrentVersion = 1.1;

        public double Version = CurrentVersion;

        public Guid DbId;

        public Guid FileId;

        public Guid LogicDriveId;

        public long FilePosition;

        public bool? IsStub;

        public DateTime? MinDateTime;

        public DateTime? MaxDateTime;

        public DateTime? MinEventDateTime;

        public DateTime? MaxEventDateTime;

        public DateTime? MaxSoundDateTime;

        public Dictionary<Guid, ArchiveFileHeaderItem> Items = new Dictionary<Guid, ArchiveFileHeaderItem>();

        /// <summary>
        /// Set when the header differs from what was last saved.
        /// </summary>
        [NonSerialized]
        public bool Changed;

        public ArchiveFileHeader()
        {
        }

        public ArchiveFileHeader(Guid dbId, Guid logicDriveId)
        {
            DbId = dbId;
            LogicDriveId = logicDriveId;
        }

        public IEnumerable<Guid> ChannelsGuids => Items.Keys.ToList();

        public long? LastFramePosition => Items.Values.Max(i => i.LastFramePosition);

        public long? LastSoundFramePosition => Items.Values.Max(i => i.LastSoundFramePosition);

        private ArchiveFileHeaderItem Item(Guid channelId)
        {
            Items.TryGetValue(channelId, out var item);
            return item;
        }

        private static bool IsSound(FrameTypes frameType) => frameType == FrameTypes.Sound;

        public DateTime? GetFirstFrameDateTime(Guid channelId, FrameTypes frameType)
        {
            var item = Item(channelId);
            return item == null ? null : IsSound(frameType) ? item.FirstSoundFrameDateTime : item.FirstFrameDateTime;
        }

        public DateTime? GetFirstIndependentFrameDateTime(Guid channelId, FrameTypes frameType)
        {
            var item = Item(channelId);
            return item == null ? null : IsSound(frameType) ? item.FirstSoundIndependentFrameDateTime : item.FirstIndependentFrameDateTime;
        }

        public long? GetFirstIndependentFramePosition(Guid channelId, FrameTypes frameType)
        {
            var item = Item(channelId);
            return item == null ? null : IsSound(frameType) ? item.FirstSoundIndependentFramePosition : item.FirstIndependentFramePosition;
        }

        public DateTime? GetLastFrameDateTime(Guid channelId, FrameTypes frameType)
        {
            var item = Item(channelId);
            return item == null ? null : IsSound(frameType) ? item.LastSoundFrameDateTime : item.LastFrameDateTime;
        }

        public long? GetLastFramePosition(Guid channelId, FrameTypes frameType)
        {
            var item = Item(channelId);
            return item == null ? null : IsSound(frameType) ? item.LastSoundFramePosition : item.LastFramePosition;
        }

        /// <summary>
        /// Takes a frame record written at the position into the ranges of its channel.
        /// </summary>
        public void RegisterFrame(Guid channelId, FrameTypes frameType, bool independent, DateTime time, long position)
        {
            if (!Items.TryGetValue(channelId, out var item))
                Items[channelId] = item = new ArchiveFileHeaderItem(channelId);
            if (IsSound(frameType))
            {
                if (!item.FirstSoundFramePosition.HasValue) { item.FirstSoundFramePosition = position; item.FirstSoundFrameDateTime = time; }
                if (independent && !item.FirstSoundIndependentFramePosition.HasValue) { item.FirstSoundIndependentFramePosition = position; item.FirstSoundIndependentFrameDateTime = time; }
                item.LastSoundFramePosition = position;
                item.LastSoundFrameDateTime = time;
                if (!MaxSoundDateTime.HasValue || time > MaxSoundDateTime) MaxSoundDateTime = time;
            }
            else
            {
                if (!item.FirstFramePosition.HasValue) { item.FirstFramePosition = position; item.FirstFrameDateTime = time; }
                if (independent && !item.FirstIndependentFramePosition.HasValue) { item.FirstIndependentFramePosition = position; item.FirstIndependentFrameDateTime = time; }
                item.LastFramePosition = position;
                item.LastFrameDateTime = time;
            }
            if (!MinDateTime.HasValue || time < MinDateTime) MinDateTime = time;
            if (!MaxDateTime.HasValue || time > MaxDateTime) MaxDateTime = time;
            Changed = true;
        }
    }
}
