using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Mp4Boxes
{
    public static partial class LogHelper
    {
        public static void LogWarning(string message, string context) => LogWarningWithContext(message, context);

        public static void LogError(string message, string context) => Logger.Error(null, message + "    " + context);

        public static void LogMessage(string message, string context) => LogInfoWithContext(message, context);
    }

    public abstract partial class RtpStreamParserBase
    {
        private EventHandler connected;

        /// <summary>Whether the end of the played range was reached; the receive loop then stops.</summary>
        public bool EndOfStreamEventOccurred
        {
            get { return StopRequested; }
            set { StopRequested = value; }
        }

        public void AddConnectedHandler(EventHandler handler)
        {
            connected += handler;
        }

        /// <summary>Tells the connected handlers and receives until the stream ends or is cancelled.</summary>
        public void Connect(CancellationToken token)
        {
            connected?.Invoke(this, EventArgs.Empty);
            RunAsync(token);
        }
    }

    internal partial class HevcRtpPayloadReader
    {
        /// <summary>
        /// A PACI packet (RFC 7798 4.4.4): payload header, PACI fields and header extension, then
        /// the NAL unit whose type the PACI fields carry.
        /// </summary>
        public List<ByteBuffer> ReadPaciPacket(byte[] data, int offset, int length)
        {
            nalUnits.Clear();
            if (length < 4)
            {
                throw new RtpHevcPacketException("Truncated RTP/HEVC PACI packet");
            }

            int headerExtensionSize = (data[offset + 3] >> 3) & 0x1F;
            int payloadOffset = offset + 4 + headerExtensionSize;
            int end = offset + length;
            if (payloadOffset > end)
            {
                throw new RtpHevcPacketException("RTP/HEVC PACI header extension exceeds packet length");
            }

            int cType = ((data[offset + 2] & 0x7F) >> 1) & 0x3F;
            byte[] unit = new byte[2 + end - payloadOffset];
            unit[0] = (byte)((data[offset] & 0x81) | (cType << 1));
            unit[1] = data[offset + 1];
            Buffer.BlockCopy(data, payloadOffset, unit, 2, end - payloadOffset);
            nalUnits.Add(new ByteBuffer(unit, 0, unit.Length));
            return nalUnits;
        }
    }

    public sealed partial class RtspConnectionSettings
    {
        /// <summary>Whether the H.264 parameter sets of the SDP are split into SPS and PPS (advanced setup).</summary>
        public bool H264Parameters { get; set; }

        /// <summary>The Blocksize asked for in SETUP; 0 asks for none.</summary>
        public int BlockSize { get; set; }
    }

    public partial class HttpRequestSettings
    {
        /// <summary>The content type of a POST body.</summary>
        public string PostContentType { get; set; } = "application/x-www-form-urlencoded";
    }

    /// <summary>Empties a directory, keeping the directory.</summary>
    public static class DirectoryCleaner
    {
        public static void ClearDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            foreach (string file in Directory.GetFiles(path))
            {
                File.Delete(file);
            }

            foreach (string directory in Directory.GetDirectories(path))
            {
                Directory.Delete(directory, true);
            }
        }
    }

    /// <summary>A stream that has nothing to read and drops what is written.</summary>
    public static class NullStreams
    {
        public static Stream Create() => Stream.Null;
    }
}
