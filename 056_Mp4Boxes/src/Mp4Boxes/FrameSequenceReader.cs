/*
 * Turns an MP4 file's sample tables into a list of frames, each with a byte offset, length, start
 * time and keyframe flag, then reads them one at a time as H.264 data whose NAL units are each
 * prefixed with H264FrameAssembler.StartCode. Load walks each track's media box down to its sample
 * table, builds per-sample start times from the time-to-sample runs, and lays the samples out
 * across chunks. Tracks whose header gives kind 0 fill _frames, and the others fill _otherFrames.
 * TryReadFrame and SetTimeout share _currentFrameIndex, so Load must run first, which the factory
 * does. Every read returns the same _packet object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mp4Boxes
{
    public class FrameSequenceReader : IFrameReader, IDisposable
    {
        private readonly Stream _stream;
        /// <summary>
        /// Frames of the last track whose header kind is non-zero.
        /// </summary>
        private List<FrameRecord> _otherFrames;
        /// <summary>
        /// Decoder configuration from the last track that has a CodecConfigAtom. Its first primary
        /// and secondary entries are written before every keyframe.
        /// </summary>
        private DescriptorAtom _decoderConfiguration;
        /// <summary>
        /// Index into _frames of the next frame TryReadFrame returns. SetTimeout moves it to a
        /// keyframe.
        /// </summary>
        private int _currentFrameIndex;
        /// <summary>
        /// Frames of the last track whose header kind is 0, in sample order. TryReadFrame and
        /// SetTimeout both read from this list.
        /// </summary>
        private List<FrameRecord> _frames;
        private readonly BoxParser _parser;
        private bool _isLoaded;
        private readonly ChunkedBuffer _buffer = new ChunkedBuffer(10);
        /// <summary>
        /// One packet object is reused for every read, so callers receive the same instance each
        /// time, and its fields change on the next call.
        /// </summary>
        private readonly TimedPacket _packet = new TimedPacket();

        /// <summary>
        /// Only builds the parser over the stream. No frame data exists until Load runs.
        /// </summary>
        internal FrameSequenceReader(Stream stream)
        {
            _stream = stream;
            BoxStream boxStream = new BoxStream(_stream);
            _parser = new BoxParser(boxStream);
        }

        public List<Atom> GetBoxes()
        {
            return _parser.GetBoxes();
        }

        internal void Load()
        {
            // The flag is set before any parsing, so a later call returns at once even if the
            // first call threw.
            if (_isLoaded)
            {
                return;
            }
            _isLoaded = true;

            // Tracks without a media box, media information box or sample table are skipped. A
            // later track of the same kind replaces an earlier track's frames.
            foreach (ContainerBox02 track in _parser.GetFileBox().GetMoovBox().GetTrackBoxes())
            {
                LeafBox04 trackHeaderBox = (LeafBox04)track.GetChildren().SingleOrDefault(child => child is LeafBox04);
                MediaBox mediaBox = (MediaBox)track.GetChildren().SingleOrDefault(child => child is MediaBox);
                if (mediaBox == null)
                {
                    continue;
                }

                MediaHeaderBox mediaHeaderBox = (MediaHeaderBox)mediaBox.GetChildren().SingleOrDefault(child => child is MediaHeaderBox);
                MediaInformationBox mediaInformationBox = (MediaInformationBox)mediaBox.GetChildren().SingleOrDefault(child => child is MediaInformationBox);
                if (mediaInformationBox == null)
                {
                    continue;
                }

                SampleTableBox sampleTableBox = (SampleTableBox)mediaInformationBox.GetChildren().SingleOrDefault(child => child is SampleTableBox);
                if (sampleTableBox != null)
                {
                    SampleDescriptionBox sampleDescriptionBox = (SampleDescriptionBox)sampleTableBox.GetChildren().SingleOrDefault(child => child is SampleDescriptionBox);
                    CodecConfigAtom avcCodecBox = (CodecConfigAtom)sampleDescriptionBox.CodecBoxes().SingleOrDefault(codecBox => codecBox is CodecConfigAtom);
                    if (avcCodecBox != null)
                    {
                        _decoderConfiguration = (DescriptorAtom)avcCodecBox.GetChildren().SingleOrDefault(box => box is DescriptorAtom);
                    }

                    TimeToSampleBox timeToSampleBox = (TimeToSampleBox)sampleTableBox.GetChildren().SingleOrDefault(child => child is TimeToSampleBox);
                    SampleToChunkBox sampleToChunkBox = (SampleToChunkBox)sampleTableBox.GetChildren().SingleOrDefault(child => child is SampleToChunkBox);
                    SampleSizeBox sampleSizeBox = (SampleSizeBox)sampleTableBox.GetChildren().SingleOrDefault(child => child is SampleSizeBox);
                    ChunkOffsetBox chunkOffsetBox = (ChunkOffsetBox)sampleTableBox.GetChildren().SingleOrDefault(child => child is ChunkOffsetBox);
                    SyncSampleBox syncSampleBox = (SyncSampleBox)sampleTableBox.GetChildren().SingleOrDefault(child => child is SyncSampleBox);

                    IReadOnlyList<uint> sampleSizes = sampleSizeBox.SampleSizes();
                    int sampleSizesCount = sampleSizes.Count;
                    IReadOnlyList<long> chunkOffsets = chunkOffsetBox.ChunkOffsets();
                    int chunkOffsetsCount = chunkOffsets.Count;
                    List<TimeSpan> startTsList = new List<TimeSpan>(sampleSizesCount);
                    long startTsSumValue = 0;

                    // Start times are running sums of sample deltas divided by the media
                    // timescale. For example, timescale 90000 with deltas of 3000 gives 0 s, 1/30
                    // s, 2/30 s and so on.
                    foreach (TimeToSampleEntry timeToSampleEntry in timeToSampleBox.TimeToSampleEntries())
                    {
                        for (int jj = 0; jj < timeToSampleEntry.SampleCount(); jj++)
                        {
                            startTsList.Add(TimeSpan.FromSeconds((double)startTsSumValue / mediaHeaderBox.GetTimescale()));
                            startTsSumValue += timeToSampleEntry.SampleDelta();
                        }
                    }

                    int currentSampleIndex = 0;
                    List<FrameRecord> frames = new List<FrameRecord>(sampleSizesCount);
                    for (int chunkOffsetIndex = 0; chunkOffsetIndex < chunkOffsetsCount; chunkOffsetIndex++)
                    {
                        // Picks the sample-to-chunk entry with the largest first chunk that is not
                        // beyond this 1-based chunk number. For example, entries starting at
                        // chunks 1 and 5 give chunk 3 the first entry and chunk 7 the second.
                        SampleToChunkEntry sample = sampleToChunkBox.GetEntries().OrderByDescending(x => x.GetFirstChunk()).First(x => chunkOffsetIndex + 1 >= x.GetFirstChunk());
                        long currentChunkOffset = chunkOffsets[chunkOffsetIndex];

                        // When there are no sample sizes, chunks produce no frames.
                        if (sampleSizes.Count > 0)
                        {
                            for (int sampleIndex = 0; sampleIndex < sample.GetSamplesPerChunk(); sampleIndex++)
                            {
                                // Stops once either sizes or start times run out, so tables of
                                // different lengths yield fewer frames instead of throwing.
                                if (currentSampleIndex >= sampleSizes.Count || currentSampleIndex >= startTsList.Count)
                                {
                                    break;
                                }
                                uint sampleSize = sampleSizes[currentSampleIndex];
                                TimeSpan startTs = startTsList[currentSampleIndex];
                                // Sync sample numbers are 1-based, hence the + 1.
                                // currentChunkOffset has already been advanced past earlier
                                // samples in the chunk, so it is this sample's own offset.
                                bool isKeyframe = IsKeyframe(syncSampleBox, currentSampleIndex + 1, _stream, currentChunkOffset);
                                FrameRecord frame = new FrameRecord
                                {
                                    DataLength = sampleSize,
                                    FileOffset = currentChunkOffset,
                                    Timestamp = startTs,
                                    IsKeyFrame = isKeyframe
                                };
                                frames.Add(frame);

                                if (currentSampleIndex == sampleSizes.Count)
                                {
                                    break;
                                }
                                // Samples in a chunk are stored back to back, so the next sample
                                // starts right after this one's size.
                                currentChunkOffset += sampleSizes[currentSampleIndex];
                                currentSampleIndex++;
                            }
                        }
                    }

                    // Header kind 0 chooses the track that TryReadFrame reads from.
                    if (trackHeaderBox.GetTrackKind() == 0)
                    {
                        _frames = frames;
                    }
                    else
                    {
                        _otherFrames = frames;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the start time of the final frame, not the time that frame ends.
        /// </summary>
        public double GetLastFrameSeconds()
        {
            return _frames.Last().Timestamp.TotalSeconds;
        }
        
        public TimeSpan[] GetFrameTimes()
        {
            return _frames.Select(x => x.Timestamp).ToArray();
        }

        /// <summary>
        /// Returns EndOfFile with a null packet once every frame has been read. Otherwise it
        /// appends the frame's bytes to _buffer, hands out the shared _packet and advances the
        /// index.
        /// </summary>
        public Basic.Parsing.ContentLevel.ReadFrameStatus TryReadFrame(out TimedPacket packet)
        {
            packet = null;
            // The timestamp is reset to MinValue so the shared packet does not keep the previous
            // frame's time when the end is reached.
            _packet.Timestamp = TimeSpan.MinValue;

            if (_currentFrameIndex == _frames.Count)
            {
                return Basic.Parsing.ContentLevel.ReadFrameStatus.EndOfFile;
            }

            FrameRecord frame = _frames[_currentFrameIndex];
            _packet.Timestamp = frame.Timestamp;
            
            // Before a keyframe, the first primary and secondary configuration entries are
            // written, each after a start code, so the configuration appears in-band at every
            // keyframe.
            if (frame.IsKeyFrame)
            {
                byte[] spsnu = _decoderConfiguration.GetPrimaryEntries()[0];
                byte[] ppsnu = _decoderConfiguration.GetSecondaryEntries()[0];
                _buffer.AppendRange(H264FrameAssembler.StartCode, 0, H264FrameAssembler.StartCode.Length);
                _buffer.AppendRange(spsnu, 0, spsnu.Length);
                _buffer.AppendRange(H264FrameAssembler.StartCode, 0, H264FrameAssembler.StartCode.Length);
                _buffer.AppendRange(ppsnu, 0, ppsnu.Length);
            }

            // Each frame is read from its absolute file offset, so earlier reads do not affect
            // where this one starts.
            _stream.Seek(frame.FileOffset, SeekOrigin.Begin);

            NalLengthReader nalLengthReader = new NalLengthReader();
            long payloadLength = frame.DataLength;
            byte[] ll = new byte[1024];
            // Sample data is a series of 4-byte length prefixes, each followed by that many NAL
            // bytes, and each prefix is replaced by a start code. For example, a 20-byte sample
            // with a single length of 16 leaves 20 - (4 + 16) = 0 bytes. A remainder of 4 bytes or
            // fewer is not read.
            while (payloadLength > 4)
            {
                StreamExtensions.ReadExactly(_stream, ll, 0, 4);
                int fullLength = nalLengthReader.ReadFullLength(ll, 0);
                // A length that is negative or longer than what remains after its prefix throws
                // before any bytes for that unit are appended.
                if (fullLength < 0 || fullLength > payloadLength - 4)
                {
                    throw new InvalidDataException("NAL unit length exceeds the frame size.");
                }

                _buffer.AppendRange(H264FrameAssembler.StartCode, 0, H264FrameAssembler.StartCode.Length);
                // ll starts at 1024 bytes and only grows, to fit NAL units larger than it.
                if (ll.Length < fullLength)
                {
                    ll = new byte[fullLength];
                }

                StreamExtensions.ReadExactly(_stream, ll, 0, fullLength);
                _buffer.AppendRange(ll, 0, fullLength);
                payloadLength -= 4 + fullLength;
            }

            _packet.Packet = _buffer.ToSegment();
            _currentFrameIndex++;
            packet = _packet;
            return Basic.Parsing.ContentLevel.ReadFrameStatus.Success;
        }

        /// <summary>
        /// Moves the read position to the last keyframe whose start time is at or before span, and
        /// a zero span leaves it unchanged. For example, keyframes at 0 s and 2 s with a span of 3
        /// s move it to the 2 s frame. If no keyframe qualifies, Last throws
        /// InvalidOperationException.
        /// </summary>
        public void SetTimeout(TimeSpan span)
        {
            if (span == TimeSpan.Zero)
            {
                return;
            }

            IEnumerable<FrameRecord> data = _frames.Where(x => x.IsKeyFrame);
            int index = _frames.IndexOf(data.Last(frame => span >= frame.Timestamp));
            _currentFrameIndex = index;
        }

        /// <summary>
        /// Closes the stream given at construction, so the reader owns that stream.
        /// </summary>
        public void Dispose()
        {
            _stream.Close();
        }

        /// <summary>
        /// Uses the sync sample table when it is present, which takes 1-based sample numbers.
        /// Without it, the reader reads the NAL type of the sample's first unit and treats type 5,
        /// an IDR slice in H.264, as a keyframe.
        /// </summary>
        private static bool IsKeyframe(SyncSampleBox syncSampleBox, int sampleIndex, Stream stream, long chunkOffset)
        {
            if (syncSampleBox != null)
            {
                return syncSampleBox.IsSyncSample((uint)sampleIndex);
            }
            return FindFrameType(stream, chunkOffset) == 5;
        }

        /// <summary>
        /// Skips the 4-byte length prefix, reads one header byte and keeps its low five bits, the
        /// NAL unit type. For example, 0x65 &amp; 31 = 5. The stream position is restored
        /// afterward, so the caller's position is unchanged.
        /// </summary>
        private static int FindFrameType(Stream stream, long position)
        {
            long original = stream.Position;
            stream.Seek(position + 4, SeekOrigin.Begin);
            int head = stream.ReadByte();
            stream.Position = original;

            return head & 31;
        }

        /// <summary>
        /// Records where one sample lies in the file and when it starts. DataLength covers the
        /// length prefixes as well as the NAL bytes.
        /// </summary>
        private class FrameRecord
        {
            public long DataLength;
            public long FileOffset;
            public TimeSpan Timestamp;
            public bool IsKeyFrame;
        }
    }
}
