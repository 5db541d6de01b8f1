using System;
using System.Runtime.Serialization;
using Gardalor.NewArchive;

namespace Gardalor.Archiving
{
    [Serializable]
    public class ArchiveFramesReceiverParams
    {
        [OptionalField]
        private readonly Guid _groupId;
        public Guid GroupId
        {
            get => _groupId;
            
        }
        [OptionalField]
        private readonly Guid _channelId;
        public Guid ChannelId
        {
            get => _channelId;
        }
        [OptionalField]
        private readonly FrameLink _videoLink;

        public FrameLink VideoLink
        {
            get => _videoLink;
        }
        [OptionalField]
        private readonly FrameLink _soundLink;
        public FrameLink SoundLink { get => _soundLink; }
        [OptionalField]
        private readonly Guid _sessionId;
        public Guid SessionId { get => _sessionId; }

        [OptionalField]
        private readonly bool _isForward;
        public bool IsForward { get => _isForward; }

        [OptionalField]
        private readonly double _speed;
        public double Speed { get => _speed; }

        [OptionalField]
        private readonly bool _canSkipFrames;
        public bool CanSkipFrames { get => _canSkipFrames; }

        [OptionalField]
        private readonly bool _forceOnlyI;
        public bool ForceOnlyI { get => _forceOnlyI; }

        [OptionalField]
        private readonly bool _forceOnlyIfromDb;
        public bool ForceOnlyIfromDb { get => _forceOnlyIfromDb; }

        [OptionalField]
        private readonly bool _oneVideoFrameOnly;
        public bool OneVideoFrameOnly { get => _oneVideoFrameOnly; }

        [OptionalField]
        private readonly SearchTypes _searchType;
        public SearchTypes SearchType { get => _searchType; }

        [OptionalField]
        private readonly bool _disableOldArchive;
        public bool DisableOldArchive { get => _disableOldArchive; }
        public ArchiveFramesReceiverParams(Guid groupId, Guid channelId, FrameLink videoLink, FrameLink soundLink, Guid sessionId, bool isForward,
            double speed, bool canSkipFrames, bool forceOnlyI, bool forceOnlyIfromDb, bool oneVideoFrameOnly, SearchTypes searchType, bool disableOldArchive)
        {
            _groupId = groupId;
            _channelId = channelId;
            _videoLink = videoLink;
            _soundLink = soundLink;
            _sessionId = sessionId;
            _isForward = isForward;
            _speed = speed;
            _canSkipFrames = canSkipFrames;
            _forceOnlyI = forceOnlyI;
            _forceOnlyIfromDb = forceOnlyIfromDb;
            _oneVideoFrameOnly = oneVideoFrameOnly;
            _searchType = searchType;
            _disableOldArchive = disableOldArchive;
        }
    }
}
