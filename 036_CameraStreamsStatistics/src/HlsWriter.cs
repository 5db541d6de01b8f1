/*
 * HlsPackager checks each frame's format and passes accepted frames to a native I/O buffer built
 * on a custom I/O fabric. HlsLogger writes session-prefixed messages to one logger shared by all
 * instances.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Imaging;
using SymeZo.Hls;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Creates Hsl Mediaresources
    /// </summary>
    internal class HlsPackager : IDisposable
    {
        private readonly CustomIoFabric ioFabric;
        private readonly NativeIoBuffer ioBuffer;

        public HlsPackager(HlsChannelRequest parameters, IPacketHandler supportingServices, TimeMapper timeMapper)
        {
            ioFabric = new CustomIoFabric(supportingServices, parameters.Name, timeMapper);
            ioBuffer = new NativeIoBuffer(ioFabric, timeMapper, parameters);
        }

        /// <summary>
        /// Process frame
        /// </summary>
        /// <param name="frame"></param>
        public void PushFrame(RawFrameWrapper frame)
        {
            if (frame == null) { throw new ArgumentNullException("frame"); }
            // Only H.264 video and A-law sound pass (as HlsFrameProcessor takes them; the muxer encodes the
            // sound); any other video or sound format is rejected with an HlsException rather than skipped.
            if (((frame.IsVideoFrame() && !frame.IsH264()) || (frame.IsSoundFrame() && frame.EncodingFormat != Gardalor.FrameEncodingFormats.G711A))) //не обрабатываем кадр иного формата
                throw new HlsException("Wrong frame type came in HLS Packager.");
            ioBuffer.WriteFrame(frame);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;
        /// <summary>
        /// Dispose(true) releases the buffer before the fabric it was built on. The finalizer path
        /// only marks the object disposed, and repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    ioBuffer.Dispose();
                    ioFabric.Dispose();
                }
                disposed = true;
            }
        }

        ~HlsPackager()
        {
            Dispose(false);
        }
    }

    internal class HlsLogger
    {
        /// <summary>
        /// Read once at type initialization, so a later change of the debug setting is not seen
        /// here.
        /// </summary>
        public static readonly bool IsDebugEnabled = Log.IsDebugEnabled();
        private static readonly Frames2.ILogger Logger = Log.GetLogger("HlsWork");

        private string prefix;
        public string GetPrefix()
        {
            return prefix;
        }

        public void SetPrefix(string value)
        {
            prefix = value;
        }

        public void Write(string message, params object[] args)
        {
            // message is always used as a format string, so literal braces must be doubled even
            // when there are no arguments.
            Logger.Info(GetPrefix() + Environment.NewLine + string.Format(message, args));
        }

        public void DebugWrite(string message, params object[] args)
        {
            // Returns before any formatting when debug is off, so the arguments are never
            // formatted.
            if (!IsDebugEnabled)
            { return; }
            Write(message, args);
        }

        internal static void LogException(Exception ex, string message)
        {
            Logger.Error(ex, message);
        }
    }
}
