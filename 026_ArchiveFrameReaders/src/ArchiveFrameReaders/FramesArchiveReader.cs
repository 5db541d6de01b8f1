/*
 * Builds archive readers for a source, and implements the reader that reads through the source's
 * fallback accessor. ArchiveReaderFactory requires exactly one of the two accessors: the main one
 * yields ArchiveFrameReader and the fallback yields FramesArchiveReader. FramesArchiveReader seeks
 * on a ReadFrames call while its status is Initializing and keeps the position it finds. Later
 * calls step onward from that position. ReadFrames never changes the status; the caller moves it
 * on with SetStatus.
 */
namespace ArchiveFrameReaders
{
    using Gardalor;
    using Gardalor.Archiving;
    using Gardalor.ClientServer;
    using Gardalor.NewArchive;
    using Gardalor.RealTimeFrameProviding;
    using System;
    using System.Collections.Concurrent;

    /// <summary>
    /// Status, result, frame type and seek flag are exposed as get/set pairs around ReadFrames.
    /// </summary>
    public interface IArchiveReader : IDisposable
    {
        ArchiveReadFramesStatus GetStatus();

        void SetStatus(ArchiveReadFramesStatus status);

        FrameSequence GetResult();

        void SetResult(FrameSequence result);

        FrameTypes GetFrameType();

        void SetFrameType(FrameTypes frameType);

        bool GetCanSeek();

        void SetCanSeek(bool canSeek);

        FrameSequence ReadFrames(ArchiveSource source, bool forward, double timeDifference,
            bool needDeinterlace, bool needResize, int countNeed);
    }

    public class ArchiveReaderFactory
    {
        /// <summary>
        /// A source with both accessors missing, or both present, is rejected with
        /// ArchiveException, so exactly one accessor decides the reader. isFirstFrame and
        /// archiveTypes reach only ArchiveFrameReader.
        /// </summary>
        public static IArchiveReader CreateReader(ArchiveSource source, FrameTypes frameType,
            Guid sessionId, FrameLink linkAtMoment, bool isFirstFrame, ArchiveTypes archiveTypes, 
            SearchTypes searchType)
        {
            if (!source.HasAccessor() && !source.HasFallbackAccessor())
            {
                throw new ArchiveException("No source of archive.");
            }

            if (source.HasAccessor() && source.HasFallbackAccessor())
            {
                throw new ArchiveException("Both sources of archive are specified: the usual archive and archive from the MCM file.");
            }

            if (source.HasAccessor())
            {
                return new ArchiveFrameReader(frameType, sessionId, linkAtMoment, isFirstFrame, archiveTypes, searchType);
            }
            return new FramesArchiveReader(frameType, sessionId, linkAtMoment, searchType);
        }
    }

    public class FramesArchiveReader : IArchiveReader
    {
        private ArchiveReadFramesStatus _framesReadStatus;

        private FrameSequence _result;
        private FrameTypes _frameType;
        private readonly Guid _sessionId;
        private readonly FrameLink _linkAtMoment;
        /// <summary>
        /// Position of the last frame read. Each step in ReadFrames starts from it and overwrites
        /// it.
        /// </summary>
        private ArchivePos _archivePosForFindingNextFrame;
        private readonly SearchTypes _searchType;

        public ArchiveReadFramesStatus GetStatus()
        {
            return _framesReadStatus;
        }

        public void SetStatus(ArchiveReadFramesStatus status)
        {
            _framesReadStatus = status;
        }

        public FrameSequence GetResult()
        {
            return _result;
        }

        public void SetResult(FrameSequence result)
        {
            _result = result;
        }

        public FrameTypes GetFrameType()
        {
            return _frameType;
        }

        public void SetFrameType(FrameTypes frameType)
        {
            _frameType = frameType;
        }

        /// <summary>
        /// Seeking is always reported as supported, and the flag cannot be changed.
        /// </summary>
        public bool GetCanSeek()
        {
            return true;
        }

        public void SetCanSeek(bool canSeek)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Status starts at Initializing, so the first ReadFrames call seeks to linkAtMoment.
        /// </summary>
        public FramesArchiveReader(FrameTypes frameType, Guid sessionId, FrameLink linkAtMoment, SearchTypes searchType = SearchTypes.Auto)
        {
            SetFrameType(frameType);
            _sessionId = sessionId;
            _linkAtMoment = linkAtMoment;
            _searchType = searchType;
            SetStatus(ArchiveReadFramesStatus.Initializing);
        }

        public FrameSequence ReadFrames(ArchiveSource source,
            bool forward, double timeDifference, bool needDeinterlace, bool needResize, int countNeed)
        {
            var archive = source.FallbackAccessor();

            var videoOnly = this._frameType == FrameTypes.Frame ? true : false;

            // Precedence makes this !forward || needResize || (needDeinterlace && timeDifference >
            // 2.0). For example, a forward read with deinterlace only gives false at 1.5 and true
            // at 3.0. Backward reading is always by time.
            bool byTime = (!forward || needResize || needDeinterlace && timeDifference > 2.0);

            RawFrameWrapper[] dirtyFrames;
            FrameLink[] links;
            
            // Seek phase: find the position at the link's timestamp, then read that frame together
            // with the frames it depends on. Each frame gets a link built from its own timestamp.
            // A missing position or frame returns null.
            if (this._framesReadStatus == ArchiveReadFramesStatus.Initializing)
            {
                ArchivePos archivePos = archive.GetArchivePos(
                    this._sessionId, videoOnly, this._linkAtMoment.Timestmp, byTime);
                if (archivePos == null)
                {
                    return null;
                }

                _archivePosForFindingNextFrame = archivePos;

                using (var archFrameRef = archive.GetArchiveFrame(
                    this._sessionId, videoOnly, archivePos, true))
                {
                    if (archFrameRef == null)
                        return null;

                    int length = archFrameRef.FrameWithDepends.Length;

                    dirtyFrames = new RawFrameWrapper[length];
                    links = new FrameLink[length];

                    for (int i = 0; i < length; i++)
                    {
                        dirtyFrames[i] = archFrameRef.FrameWithDepends[i];

                        links[i] = new FrameLink(_sessionId, dirtyFrames[i].TimeStamp, null);
                    }
                }
            }
            else
            {
                // Step phase: a countNeed of 0 returns null without moving the position.
                if (countNeed == 0)
                    return null;

                dirtyFrames = new RawFrameWrapper[countNeed];
                links = new FrameLink[countNeed];

                int counter = 0;

                for (; counter < countNeed; counter++)
                {
                    ArchivePos archPos = archive.CalcNextArchivePos(this._sessionId, videoOnly, _archivePosForFindingNextFrame, 
                        forward, byTime);

                    if (archPos == null)
                    {
                        break;
                    }

                    // Saved before the frame is read, so a null frame still leaves the position
                    // advanced.
                    _archivePosForFindingNextFrame = archPos;

                    using (var archFrameRef = archive.GetArchiveFrame(_sessionId, videoOnly,
                        _archivePosForFindingNextFrame, true))
                    {
                        if (archFrameRef == null)
                        {
                            break;
                        }

                        dirtyFrames[counter] = archFrameRef.FrameWrapper;

                        links[counter] = new FrameLink(_sessionId, dirtyFrames[counter].TimeStamp, null);
                    }
                }

                // Short reads are trimmed: countNeed 5 with only 3 positions left yields arrays of
                // length 3. No frames at all returns null.
                if (counter == 0)
                    return null;

                var cleanFrames = new RawFrameWrapper[counter];
                var cleanLinks = new FrameLink[counter];

                for (var i = 0; i < counter; i++)
                {
                    cleanFrames[i] = dirtyFrames[i];
                    cleanLinks[i] = links[i];
                }

                dirtyFrames = cleanFrames;
                links = cleanLinks;
            }

            // The last flag marks a result produced by the seek phase.
            return new FrameSequence(dirtyFrames, links,
                _framesReadStatus == ArchiveReadFramesStatus.Initializing);
        }

        /// <summary>
        /// Archive frame references are disposed inside ReadFrames, so nothing is left here to
        /// release.
        /// </summary>
        public void Dispose()
        {
        }
    }

}
