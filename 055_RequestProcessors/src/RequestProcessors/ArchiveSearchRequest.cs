/*
 * Carries the parameters for reading frames from one channel's archive: start time, user, playback
 * speed, which media to fetch and the search type. Id exposes the channel Guid for IIdentified and
 * is fixed at construction. Start time and user can be set only by the constructor, while speed,
 * media flags and search type stay writable afterwards. ArchiveStreamSession reads these values
 * once, in its constructor.
 */
using Gardalor.Config;
using Gardalor.NewArchive;
using System;

namespace RequestProcessors
{
    public class ArchiveSearchRequest : IIdentified
    {
        private readonly Guid secChannelId;
        private DateTime? startDateTime;
        private User user;
        /// <summary>
        /// Defaults to 1. In ArchiveStreamSession, a speed above 4 turns on its audio flag, and a
        /// speed above 10 asks for key frames only.
        /// </summary>
        private double playSpeed;
        private bool needVideo;
        private bool needAudio;
        private SearchTypes searchType;
        public Guid Id => secChannelId;

        public DateTime? StartDateTime
        {
            get => startDateTime;
            private set => startDateTime = value;
        }

        public User User
        {
            get => user;
            private set => user = value;
        }

        /// <summary>
        /// Changing this after an ArchiveStreamSession has been built does not reach that session,
        /// which read the value only when it started playback.
        /// </summary>
        public double PlaySpeed
        {
            get => playSpeed;
            set => playSpeed = value;
        }

        public bool NeedVideo
        {
            get => needVideo;
            set => needVideo = value;
        }

        public bool NeedAudio
        {
            get => needAudio;
            set => needAudio = value;
        }

        public SearchTypes SearchType
        {
            get => searchType;
            set => searchType = value;
        }

        /// <summary>
        /// Параметры для получения фреймов из локального архива.
        /// </summary>
        /// <param name="secChannelId">#id</param>
        /// <param name="startDateTime">Время начала</param>
        /// <param name="user">Пользователь</param>
        /// <param name="playSpeed">Скорость воспроизведения</param>
        /// <param name="needVideo">Нужно ли видео</param>
        /// <param name="needAudio">Нужен ли звук</param>
        public ArchiveSearchRequest(Guid secChannelId, DateTime? startDateTime, User user, double playSpeed = 1, bool needVideo = true, bool needAudio = false, SearchTypes searchType = default(SearchTypes))
        {
            this.secChannelId = secChannelId;
            StartDateTime = startDateTime;
            User = user;
            PlaySpeed = playSpeed;
            NeedVideo = needVideo;
            NeedAudio = needAudio;
            // When no value is passed, this is the enum's zero value.
            SearchType = searchType;
        }

    }
}
