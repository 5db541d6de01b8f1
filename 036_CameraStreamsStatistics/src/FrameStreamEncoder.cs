using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using ColorTools;
using Imaging;

namespace PipelineHost
{
    /// <summary>What a frame pipeline is built on: it makes the picture coder each pipeline decodes and
    /// re-encodes its frames with (the gateway's <see cref="Frames2.FrameSourceFactory"/>).</summary>
    public interface IStreamHost
    {
        CameraStreamsStatistics.FramePictureCoder CreatePictureCoder();
    }
}

namespace CameraStreamsStatistics
{
    /// <summary>A queue of whole frames (each with the frames it depends on) the channel fills for one
    /// pipeline; when full the oldest are dropped.</summary>
    public class OnlyCompleteFramesQueue : DependentFrameQueue
    {
        public OnlyCompleteFramesQueue(int queueCapacity, int maxWaitingTime, bool popIsBlocked)
            : base(queueCapacity, maxWaitingTime, popIsBlocked)
        {
        }
    }

    /// <summary>
    /// A shared transcoder of one video stream: its worker takes the frames put in <see cref="frameQueue"/>
    /// (by the channel, or by an archive player), decodes them at the target size (033's FFmpeg decoders),
    /// turns the picture as the stream's rotation says, encodes it as JPEG and gives a copy to every
    /// subscriber's queue, each at most at the frame rate it subscribed with (0: every frame). Without
    /// P-frames only key frames are decoded; the pipeline's own frame-rate limit (frames a second, 0 = none)
    /// thins what it decodes. The worker runs from the first subscription to Dispose.
    /// </summary>
    public class FrameStreamEncoder : IDisposable
    {
        private class Subscriber
        {
            public Action<FrameRef> Enqueue;
            public int Fps;
            public int LastTick;
        }

        protected OnlyCompleteFramesQueue frameQueue = new OnlyCompleteFramesQueue(20, 5000, false);
        protected bool acceptsPartialFrames;
        protected volatile bool needsKeyFrame = true;
        protected RotationModes rotation;

        private readonly PipelineHost.IStreamHost _host;
        private readonly int _fpsLimit;
        private readonly bool _usePFrames;
        private readonly bool _originalSize;
        private readonly Guid _instanceId = Guid.NewGuid();
        private readonly Dictionary<Guid, Subscriber> _subscribers = new Dictionary<Guid, Subscriber>();
        private Thread _worker;
        private volatile bool _stopped;
        private int _lastEncodedTick;
        private bool _anyEncoded;

        public FrameStreamEncoder(PipelineHost.IStreamHost host, int videoWidth, int videoHeight, int frameDuration,
            bool bespokeFrames, bool identifyFrameLost, RotationModes rotationMode, bool ensureSync = false)
        {
            _host = host;
            TargetWidth = videoWidth;
            TargetHeight = videoHeight;
            _fpsLimit = frameDuration;
            _usePFrames = bespokeFrames;
            _originalSize = identifyFrameLost;
            rotation = rotationMode;
        }

        public int TargetWidth { get; private set; }
        public int TargetHeight { get; private set; }
        /// <summary>The size of the pictures decoded last (0 before the first).</summary>
        public int SourceWidth { get; private set; }
        public int SourceHeight { get; private set; }

        public void SetTargetWidth(int width) => TargetWidth = width;
        public void SetTargetHeight(int height) => TargetHeight = height;

        /// <summary>The id the pipeline's queue is attached to a channel under.</summary>
        public Guid InstanceId() => _instanceId;

        public virtual bool IsLowLatency => true;

        /// <summary>How many encoded frames a subscriber's queue keeps: a PTZ camera's viewer gets only the
        /// newest (it steers by them), others about one second of frames at the asked rate.</summary>
        public static int ComputeMaxQueueSize(bool isPtz, int fps, int minimum)
        {
            if (isPtz)
                return minimum;
            return Math.Max(minimum, fps > 0 ? fps : 25);
        }

        public void Subscribe(Guid id, FrameQueue queue, int fps, bool fullScreen) => Subscribe(id, queue.Enqueue, fps);

        public void Subscribe(Guid id, DataQueue<FrameRef> queue, int fps, bool fullScreen) => Subscribe(id, queue.Enqueue, fps);

        private void Subscribe(Guid id, Action<FrameRef> enqueue, int fps)
        {
            lock (_subscribers)
            {
                _subscribers[id] = new Subscriber { Enqueue = enqueue, Fps = fps, LastTick = Environment.TickCount - 100000 };
                if (_worker != null || _stopped)
                    return;
                _worker = new Thread(Run) { IsBackground = true, Name = "FrameStreamEncoder " + _instanceId };
            }
            OnEncodeStarted();
            _worker.Start();
        }

        public void Unsubscribe(Guid id)
        {
            lock (_subscribers)
                _subscribers.Remove(id);
        }

        public int SubscriberCount()
        {
            lock (_subscribers)
                return _subscribers.Count;
        }

        /// <summary>Called once before the worker starts: the place to attach <see cref="frameQueue"/> to its source.</summary>
        protected virtual void OnEncodeStarted()
        {
        }

        /// <summary>The next frame to encode, or null after a short wait.</summary>
        protected virtual FrameRef DequeueFrame()
        {
            return frameQueue.Dequeue(100);
        }

        private void Run()
        {
            using (var coder = _host.CreatePictureCoder())
            {
                while (!_stopped)
                {
                    FrameRef frame;
                    try
                    {
                        frame = DequeueFrame();
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    if (frame == null)
                        continue;
                    using (frame)
                    {
                        try
                        {
                            Encode(coder, frame);
                        }
                        catch (Exception ex)
                        {
                            Log.GardalorException(ex, "Frame encoder " + _instanceId);
                            needsKeyFrame = true;
                        }
                    }
                }
            }
        }

        private void Encode(FramePictureCoder coder, FrameRef frame)
        {
            var wrapper = frame.FrameWrapper;
            if (wrapper == null || wrapper.FrameType != FrameTypes.Video)
                return;
            var key = FramePictureCoder.IsKeyFrame(wrapper);
            if (needsKeyFrame && !key)
                return;
            if (!key && !_usePFrames)
                return;
            needsKeyFrame = false;
            var size = _originalSize ? new Size(0, 0) : new Size(TargetWidth, TargetHeight);
            if (_fpsLimit > 0 && _anyEncoded && !AppServices.TimeHelper.IsElapsed(_lastEncodedTick, 1000d / _fpsLimit))
            {
                // the decoder still takes the frame (P-frames depend on it), its picture is not sent
                coder.Decode(frame, size.Width, size.Height)?.Dispose();
                return;
            }
            var picture = coder.Decode(frame, size.Width, size.Height);
            if (picture == null)
                return;
            using (picture)
            {
                SourceWidth = coder.SourceWidth;
                SourceHeight = coder.SourceHeight;
                switch (rotation)
                {
                    case RotationModes.By90ClockwiseDegree: picture.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                    case RotationModes.By90AntiClockwiseDegree: picture.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                    case RotationModes.By180Degree: picture.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                }
                var jpeg = FramePictureCoder.ToJpeg(picture);
                _lastEncodedTick = Environment.TickCount;
                _anyEncoded = true;
                List<Subscriber> subscribers;
                lock (_subscribers)
                    subscribers = _subscribers.Values.ToList();
                foreach (var subscriber in subscribers)
                {
                    if (subscriber.Fps > 0 && !AppServices.TimeHelper.IsElapsed(subscriber.LastTick, 1000d / subscriber.Fps))
                        continue;
                    subscriber.LastTick = Environment.TickCount;
                    subscriber.Enqueue(FramePictureCoder.JpegFrame(frame, jpeg));
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || _stopped)
                return;
            _stopped = true;
            _worker?.Join(2000);
            frameQueue.Dispose();
        }
    }

    /// <summary>
    /// Decodes a channel's video frames to pictures (033's FFmpeg decoders over the McLibav stand-in:
    /// H.264, HEVC; MJPEG frames through the FFmpeg MJPEG decoder), scaled to an asked size, and encodes
    /// pictures as JPEG. One per pipeline: a decoder keeps the state of the stream it decodes.
    /// </summary>
    public class FramePictureCoder : IDisposable
    {
        private static readonly FrameDecoding.FFmpegDecoderFactory Decoders =
            new FrameDecoding.FFmpegDecoderFactory(new FrameDecoding.CameraStreamsInfoList(), new FrameDecoding.SoftwareRendering());

        private FrameDecoding.VideoDecoderBase2 _decoder;
        private FrameDecoding.FfmpegLockedDecoder _jpegDecoder;
        private bool _decoderIsHevc;

        public int SourceWidth { get; private set; }
        public int SourceHeight { get; private set; }

        public static bool IsKeyFrame(RawFrameWrapper wrapper)
        {
            var format = wrapper.EncodingFormat;
            return format == FrameEncodingFormats.H264_I || format == FrameEncodingFormats.HevcI || format == FrameEncodingFormats.MJPEG;
        }

        /// <summary>The frame's picture at width x height (0 x 0: its own size), or null: a format no decoder
        /// here reads, or a frame the decoder refused or still waits on.</summary>
        public Bitmap Decode(FrameRef frame, int width, int height)
        {
            var wrapper = frame.FrameWrapper;
            if (wrapper?.UndecodedRefData == null)
                return null;
            var format = wrapper.EncodingFormat;
            byte[] data = wrapper.UndecodedRefData.GetPixels();
            var target = width > 0 && height > 0 ? new BufferContracts.FrameSize(width, height) : BufferContracts.FrameSize.Flex;
            var parameters = new FrameDecoding.VideoDecodingParams(target, VideoRequiredTypes.ImageBgrBuffer);
            var request = new FrameDecoding.VideoConversionRequest();
            Gardalor.Decoders.Decoders.Video.Common.DecodeStatus status;
            if (format == FrameEncodingFormats.MJPEG)
            {
                if (_jpegDecoder == null)
                    _jpegDecoder = (FrameDecoding.FfmpegLockedDecoder)Decoders.CreateDecoder(FrameDecoderTypes.FFmpegMjpegDecoder, BgrOut());
                var encoded = new FrameDecoding.EncodedVideoFrame(new BufferContracts.UndecodedData(data), Gardalor.Decoders.Frames.VideoCodecFrameType.Iframe);
                status = _jpegDecoder.DecodeFrame(encoded, parameters, ref request);
            }
            else
            {
                bool hevc;
                if (format == FrameEncodingFormats.H264_I || format == FrameEncodingFormats.H264_P || format == FrameEncodingFormats.H264_B)
                    hevc = false;
                else if (format == FrameEncodingFormats.HevcI || format == FrameEncodingFormats.HevcP || format == FrameEncodingFormats.HevcB)
                    hevc = true;
                else
                    return null;
                if (_decoder != null && _decoderIsHevc != hevc)
                    FreeDecoder();
                if (_decoder == null)
                {
                    _decoder = (FrameDecoding.VideoDecoderBase2)Decoders.CreateDecoder(hevc ? FrameDecoderTypes.FFmpegHevc : FrameDecoderTypes.FFmpegH264Lav53, BgrOut());
                    _decoderIsHevc = hevc;
                    _decoder.Init(new byte[3]);
                }
                var key = IsKeyFrame(wrapper);
                // a key frame carries its parameter sets (SPS/PPS) beside its data: they go in front of it
                byte[] parameterSets = (wrapper.Frame as Gardalor.Frames.Video.RawH264IFrame)?.SpecInitData ?? (wrapper.Frame as Gardalor.Frames.Video.RawHevcIFrame)?.SpecInitData;
                if (key && parameterSets != null && parameterSets.Length > 3)
                    data = parameterSets.Concat(data).ToArray();
                var encoded = new FrameDecoding.EncodedVideoFrame(new BufferContracts.UndecodedData(data),
                    key ? Gardalor.Decoders.Frames.VideoCodecFrameType.Iframe : Gardalor.Decoders.Frames.VideoCodecFrameType.Pframe);
                status = _decoder.Decode_A(encoded, parameters, ref request);
            }
            if (status != Gardalor.Decoders.Decoders.Video.Common.DecodeStatus.Success || request.SourceBuffer == null)
                return null;
            if (request.Source.Width > 0)
            {
                SourceWidth = request.Source.Width;
                SourceHeight = request.Source.Height;
            }
            else
            {
                SourceWidth = request.Target.Width;
                SourceHeight = request.Target.Height;
            }
            return ToBitmap(request.Target.Width, request.Target.Height, request.SourceBuffer);
        }

        private static DecodingSubscriberParams BgrOut() =>
            new DecodingSubscriberParams { PostDecodingParameters = new Gardalor.DecodingSystem.VideoConvertorParameters { PixelFormat = McPixelFormats.BGR } };

        /// <summary>A 24-bit BGR picture (rows of width * 3 bytes) as a bitmap.</summary>
        private static Bitmap ToBitmap(int width, int height, byte[] bgr)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            try
            {
                for (var y = 0; y < height; y++)
                    Marshal.Copy(bgr, y * width * 3, bits.Scan0 + y * bits.Stride, width * 3);
            }
            finally
            {
                bitmap.UnlockBits(bits);
            }
            return bitmap;
        }

        public static byte[] ToJpeg(Bitmap picture)
        {
            var codec = ImageCodecInfo.GetImageEncoders().First(c => c.MimeType == "image/jpeg");
            using (var parameters = new EncoderParameters(1))
            using (var stream = new MemoryStream())
            {
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 85L);
                picture.Save(stream, codec, parameters);
                return stream.ToArray();
            }
        }

        /// <summary>An MJPEG frame of the source frame's channel and time carrying the JPEG bytes.</summary>
        public static FrameRef JpegFrame(FrameRef source, byte[] jpeg)
        {
            var frame = new Gardalor.Frames.Video.RawMJPEGFrame { TimeStamp = source.FrameWrapper.TimeStamp };
            var result = new FrameRef(RawFrameWrapper.CreateFromRawFrame(frame), source.SrcId);
            result.FrameWrapper.UndecodedRefData = EventStreamChunkFactory.Create(jpeg);
            return result;
        }

        private void FreeDecoder()
        {
            _decoder?.FreeUnmanaged();
            _decoder = null;
        }

        public void Dispose()
        {
            FreeDecoder();
            _jpegDecoder?.Dispose();
            _jpegDecoder = null;
        }
    }

    /// <summary>The JPEG writer the site request sends its picture with: the pipeline's frames are JPEG
    /// already, so a frame's bytes go to the response as they are.</summary>
    public class JpegEncoderTask
    {
        public PureJpegEncoder CreatePureEncoder(Stream output, int maxFrames, int timeoutMs) => new PureJpegEncoder(output, maxFrames);
    }

    public class PureJpegEncoder : IDisposable
    {
        private readonly Stream _output;
        private int _framesLeft;

        public PureJpegEncoder(Stream output, int maxFrames)
        {
            _output = output;
            _framesLeft = maxFrames;
        }

        public void AddFrameRaw(byte[] data, int size, object metaDataTag, bool flip)
        {
            if (_framesLeft-- <= 0)
                return;
            _output.Write(data, 0, size);
        }

        public void Dispose()
        {
            _output.Flush();
        }
    }

    /// <summary>A frame's undecoded bytes under the names the site request reads them by.</summary>
    internal static class UndecodedDataExtensions
    {
        public static byte[] GetDataBlock(this EventStreamChunk chunk) => chunk.GetPixels();
        public static int GetDataSize(this EventStreamChunk chunk) => chunk.GetCount();
        public static object GetMetaDataTag(this EventStreamChunk chunk) => null;
    }
}
