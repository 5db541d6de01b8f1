/*
 * Exposes picture adjustment values and capability checks for a video image, and a resolver that
 * maps stream keys to frame sizes.
 */
using System;
using KValue = System.Double;

namespace FrameDecoding
{
    public interface IImageAdjustments
    {
        KValue Brightness { get; }

        KValue Contrast { get; }

        KValue Saturation { get; }

        KValue Hue { get; }

        BufferContracts.FrameSize Curve { get; }

        /// <summary>
        /// Brightness, contrast, saturation and hue are read-only, but gamma, sharpness and denoise
        /// also have setters on this interface.
        /// </summary>
        KValue Gamma { get; set; }

        KValue Sharpness { get; set; }

        KValue Denoise { get; set; }

        bool IsSupported(BufferContracts.FrameSize p0);

        bool IsEnabled();

        bool IsAvailable();

        bool IsActive();

        bool IsReady();
    }

    public interface IFrameResolver
    {
        BufferContracts.FrameSize Resolve(StreamKey p0);
    }
}
