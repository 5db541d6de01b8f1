/*
 * Describes one decoder: its id, whether it is hardware, its settings, its width and height as
 * doubles, and whether it can be used.
 */
using System;

namespace FrameDecoding
{
    public interface IDecoderInfo
    {
        System.Guid DecoderId { get; }

        bool IsHardware { get; }

        DecodingSettings Format { get; }

        double Width { get; }

        double Height { get; }

        bool IsAvailable();
    }
}
