using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveFrameReaders
{
    /// <summary>
    /// Reads one stream (video or sound) of a channel through the regular archive. The first call
    /// returns the frame at the link's moment with the frames it depends on; later calls go on
    /// from the last frame read. Backward, key-frame-only (needResize) or fast with skipping (needDeinterlace
    /// above speed 2) it gives key frames only, as FramesArchiveReader steps by time.
    /// </summary>
    public class ArchiveFrameReader : IArchiveReader
    {
        private ArchiveReadFramesStatus _framesReadStatus;
        private FrameSequence _result;
        private FrameTypes _frameType;
        private bool _canSeek = true;
        private readonly Guid _sessionId;
        private readonly FrameLink _linkAtMoment;
        private readonly bool _isFirstFrame;
        private readonly ArchiveTypes _archiveTypes;
        private readonly SearchTypes _searchType;
        private FrameLink _lastLink;

        public ArchiveFrameReader(FrameTypes frameType, Guid sessionId, FrameLink linkAtMoment, bool isFirstFrame, ArchiveTypes archiveTypes, SearchTypes searchType)
        {
            _frameType = frameType;
            _sessionId = sessionId;
            _linkAtMoment = linkAtMoment;
            _isFirstFrame = isFirstFrame;
            _archiveTypes = archiveTypes;
            _searchType = searchType;
            _framesReadStatus = ArchiveReadFramesStatus.Initializing;
        }

        public ArchiveReadFramesStatus GetStatus() => _framesReadStatus;

        public void SetStatus(ArchiveReadFramesStatus status) => _framesReadStatus = status;

        public FrameSequence GetResult() => _result;

        public void SetResult(FrameSequence result) => _result = result;

        public FrameTypes GetFrameType() => _frameType;

        public void SetFrameType(FrameTypes frameType) => _frameType = frameType;

        public bool GetCanSeek() => _canSeek;

        public void SetCanSeek(bool canSeek) => _canSeek = canSeek;

        public FrameSequence ReadFrames(ArchiveSource source, bool forward, double timeDifference, bool needDeinterlace, bool needResize, int countNeed)
        {
            if (_linkAtMoment == null || countNeed <= 0)
                return null;
            var index = source.Accessor().GetIndex();
            bool first = _lastLink == null;
            bool keyFramesOnly = !forward || needResize || needDeinterlace && timeDifference > 2.0;
            var ownFrames = new List<RawFrameWrapper>();
            var ownLinks = new List<FrameLink>();
            // The archive gives the channel's frames of both streams; this reader keeps its own.
            while (ownFrames.Count == 0)
            {
                RawFrameWrapper[] frames;
                FrameLink[] links;
                int read = _lastLink == null
                    ? index.ReadRawFrames(_linkAtMoment, 0, countNeed, forward, null, null, true, out _, out frames, out links)
                    : index.ReadRawFrames(_lastLink, 1, countNeed, forward, null, null, false, out _, out frames, out links);
                if (read <= 0 || frames == null || links == null || frames.Length == 0)
                    return null;
                _lastLink = links[links.Length - 1];
                for (int i = 0; i < frames.Length; i++)
                {
                    if (frames[i] != null && frames[i].FrameType == _frameType && (!keyFramesOnly || !frames[i].IsVideoFrame() || !frames[i].IsDependentFrame()))
                    {
                        ownFrames.Add(frames[i]);
                        ownLinks.Add(links[i]);
                    }
                }
            }
            return new FrameSequence(ownFrames.ToArray(), ownLinks.ToArray(), first);
        }

        public void Dispose()
        {
        }
    }
}
