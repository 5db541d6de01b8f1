using System;
using System.Runtime.InteropServices;
using Basic.Parsing.ContentLevel;
using Basic.Parsing.ContentLevel.AviParser;
using Basic.Parsing.ContentLevel.AviParser.Exceptions;

namespace Mp4Boxes
{
    public partial class AviVideoReader : IFrameReader, IDisposable
    {
        /// <summary>
        /// Native file handle from avpOpen, passed to every AviNativeMethods call.
        /// </summary>
        private nint handle;

        private readonly TimedPacket currentPacket = new TimedPacket();

        private readonly ChunkedBuffer packetBuffer = new ChunkedBuffer(10);

        private GCHandle? pinnedData;

        private int codecId;

        /// <summary>
        /// The native library is initialized once per process, before any file is opened.
        /// </summary>
        static AviVideoReader()
        {
            AviNativeMethods.avpInitialize();
        }

        public double FrameRate { get; private set; }

        private AviVideoReader(nint fileHandle)
        {
            handle = fileHandle;

            ReadFileInfo();
        }

        private void ReadFileInfo()
        {
            var status = AviNativeMethods.avpGetFileInfo(handle,
                out var fileInfo);

            if (status != Status.Success)
                throw new OpenFileFailedException();

            FrameRate = fileInfo.DurationSeconds;

            codecId = fileInfo.FrameCount;
        }

        /// <summary>
        /// The returned packet is the same reused instance on every call, so its data is valid only
        /// until the next read. Any status other than EndOfFile is treated as a frame read.
        /// </summary>
        public ReadFrameStatus TryReadFrame(out TimedPacket packet)
        {
            packet = null;

            var status = AviNativeMethods.avpReadFrame(handle,
                out var dataPointer, out var length,
                out var timestampMs);

            if (status == Status.EndOfFile)
                return ReadFrameStatus.EndOfFile;

            packetBuffer.AppendPointer(dataPointer, length);

            currentPacket.Packet = packetBuffer.ToSegment();

            currentPacket.Timestamp = TimeSpan.FromMilliseconds(timestampMs);

            packet = currentPacket;

            return ReadFrameStatus.Success;
        }

        /// <summary>
        /// Moves to the nearest key frame to the given position; each native failure status becomes
        /// its own exception.
        /// </summary>
        public void SetTimeout(TimeSpan position)
        {
            double milliseconds = position.TotalMilliseconds;

            var status = AviNativeMethods.avpSeekNearestKeyframe(handle, milliseconds);

            if (status == Status.WrongSearhTime)
                throw new WrongSearchTimeException();
            if (status == Status.SeekingFailed)
                throw new SeekingFailedException();
            if (status == Status.EndOfFile)
                throw new EndOfFileException();
        }

        public static AviVideoReader Open(string filename)
        {
            if (filename == null)
                throw new ArgumentNullException("filename");

            Status status = AviNativeMethods.avpOpen(filename, out var fileHandle);

            if (status != Status.Success)
            {
                throw new OpenFileFailedException();
            }

            return new AviVideoReader(fileHandle);
        }

        public static AviVideoReader OpenFromBytes(ArchiveReadContext.ByteBuffer fileReferencedBytes)
        {
            if (fileReferencedBytes is null)
                throw new ArgumentNullException("fileReferencedBytes");

            return OpenFromBuffer(fileReferencedBytes.GetArray(), fileReferencedBytes.GetOffset(), fileReferencedBytes.GetLength());
        }

        /// <summary>
        /// Maps the native codec id stored in codecId; any id other than these two gives
        /// AvCodecIdNone.
        /// </summary>
        public VideoCodec Codec
        {
            get
            {
                if (codecId == 28)
                {
                    return VideoCodec.AvCodecIdH264;
                }

                if (codecId == 13)
                {
                    return VideoCodec.AvCodecIdMpeg4;
                }

                return VideoCodec.AvCodecIdNone;
            }
        }
    }
}
