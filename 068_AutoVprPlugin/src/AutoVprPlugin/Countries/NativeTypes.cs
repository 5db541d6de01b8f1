using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Transport;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// One plate the native recogniser returns (ProcessX result array): track, track flags
    /// (1 start, 2 end, 4 change), box in pixels, time in microseconds, confidence, vehicle
    /// category, motion direction, numeric country code, plate text and country name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct PlateResult
    {
        public uint TrackId;
        public uint Flags;
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
        public long Timestamp;
        public double Confidence;
        public double Category;
        public int Direction;
        public uint CountryCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string PlateText;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string CountryName;

        public string GetPlateText() => PlateText ?? string.Empty;

        public string GetCountryName() => CountryName ?? string.Empty;
    }

    /// <summary>
    /// A zone of the frame the recogniser analyses, in pixels (SetAnalisedZones array element).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DetectionRegion
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public DetectionRegion(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    /// <summary>
    /// A frame as the recogniser takes it: size, time and pixels, with the frame's moving areas (0..1).
    /// </summary>
    internal class ImageFrame
    {
        public ImageFrame(Guid channelId, int width, int height, int stride, DateTime timestamp, VideoFrame frame)
        {
            ChannelId = channelId;
            Width = width;
            Height = height;
            Stride = stride;
            Timestamp = timestamp;
            Data = frame?.Data;
        }

        public Guid ChannelId { get; }

        public int Width { get; }

        public int Height { get; }

        public int Stride { get; }

        public DateTime Timestamp { get; }

        public byte[] Data { get; }

        public List<Rect> MotionAreas { get; set; }
    }
}
