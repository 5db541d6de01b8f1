using System;
using System.Runtime.InteropServices;

namespace FrameDecoding
{
    public static class ChannelsConfigReaderExtensions
    {
        /// <summary>The channel's decoder choice: its alternative decoder is IPP for H.264 and FFmpeg for MPEG-4.</summary>
        public static AdditionalDecodingInfo GetAdditionalDecodingInfo(this Gardalor.Config.SecChannel channel)
        {
            return new AdditionalDecodingInfo { IsUseFFmpegMpeg4 = channel.IsUseAlternativeDecoder, IsUseIpp61H264 = channel.IsUseAlternativeDecoder };
        }

        public static bool IsVideo(this Gardalor.IpDevices.ChannelStreamTypes streamType)
        {
            switch (streamType)
            {
                case Gardalor.IpDevices.ChannelStreamTypes.MainVideo:
                case Gardalor.IpDevices.ChannelStreamTypes.AlternativeVideo:
                case Gardalor.IpDevices.ChannelStreamTypes.SecondAlternativeVideo:
                case Gardalor.IpDevices.ChannelStreamTypes.ThirdAlternativeVideo:
                case Gardalor.IpDevices.ChannelStreamTypes.ArchiveVideo: return true;
                default: return false;
            }
        }

        /// <summary>Whether the reader has a channel configuration loaded.</summary>
        public static bool ConfigExists(this Gardalor.Config.IChannelsConfigReader reader)
        {
            return reader != null && reader.SecChannels != null;
        }
    }

    partial class SharedMemoryStorage
    {
        /// <summary>Writes a block: its length in the first 8 bytes, then the data (at most maxDataSize bytes).</summary>
        public void WriteData(byte[] data)
        {
            if (data.Length > maxDataSize)
                throw new ArgumentOutOfRangeException(nameof(data));
            EnsureOpened();
            IntPtr pointer = file.GetPointer();
            Marshal.Copy(data, 0, pointer + 8, data.Length);
            Marshal.WriteInt64(pointer, data.Length);
        }

        /// <summary>The block last written, or null when none was.</summary>
        public byte[] ReadData()
        {
            EnsureOpened();
            IntPtr pointer = file.GetPointer();
            long length = Marshal.ReadInt64(pointer);
            if (length <= 0 || length > maxDataSize)
                return null;
            var data = new byte[length];
            Marshal.Copy(pointer + 8, data, 0, (int)length);
            return data;
        }
    }
}
