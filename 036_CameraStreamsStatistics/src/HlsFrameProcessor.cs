/*
 * Feeds camera frames into an HLS packager and republishes the segments it produces. EnqueueFrame
 * throws for video that is not H.264 and for sound that is not G711A. Frames that arrive before
 * the first H.264 I-frame are dropped, because the packager is created lazily from that I-frame's
 * initialisation data. The packager calls back through IPacketHandler.HandlePacket, which raises
 * ChunkReady. Finished is raised only when an owner calls RaiseFinished.
 */
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using SymeZo.Hls;
using ServerLib;
using System;

namespace CameraStreamsStatistics
{
    internal sealed class HlsFrameProcessor : IFrameQueue, IDisposable, IPacketHandler
    {
        private double timeBase;

        private HlsPackager packager;

        private readonly TimeMapper timeMapper;

        private readonly HlsParameters parameters;

        public event Action<HlsChunk> ChunkReady;

        public event Action Finished;

        public HlsFrameProcessor(HlsParameters parameters, double timeBase)
        {
            this.timeBase = timeBase;
            this.parameters = parameters;
            timeMapper = new TimeMapper(timeBase);
        }

        public void EnqueueFrame(FrameRef frameRef)
        {
            var frame = frameRef.FrameWrapper;
            if (frame.IsVideoFrame() && !frame.IsH264()
                || frame.IsSoundFrame() && frame.EncodingFormat != FrameEncodingFormats.G711A)
            {
                throw new HlsException("Wrong frame type came in processing HLS Worker.");
            }

            if (packager == null && !TryCreatePackager(frameRef.FrameWrapper))
            {
                return;
            }

            packager?.PushFrame(frameRef.FrameWrapper);
        }

        public void RaiseFinished()
        {
            Finished?.Invoke();
        }

        public void Dispose()
        {
            // The field is cleared before the old packager is disposed, so a later EnqueueFrame
            // sees null and builds a new packager from the next I-frame instead of using the
            // disposed one.
            var current = packager;
            packager = null;
            current?.Dispose();

            // Clearing the events drops all subscribers, so chunks produced afterwards are not
            // delivered.
            ChunkReady = null;
            Finished = null;
        }

        void IPacketHandler.HandlePacket(HlsChunk chunk)
        {
            ChunkReady?.Invoke(chunk);
        }

        private bool TryCreatePackager(RawFrameWrapper frame)
        {
            if (!frame.IsH264() || !frame.IsIFrame())
            {
                return false;
            }

            var frameData = new FrameData(((Gardalor.Frames.Video.RawH264IFrame)frame.Frame).SpecInitData, (int)Math.Abs(timeBase), 1, 352, 288);
            var videoParameters = new VideoParameters(1, 1600, 64000, 16, 0, 0);

            var request = new HlsChannelRequest(parameters.IsArchiveMode, frameData, videoParameters, parameters.PlayListName);

            packager = new HlsPackager(request, this, timeMapper);
            return true;
        }
    }
}
