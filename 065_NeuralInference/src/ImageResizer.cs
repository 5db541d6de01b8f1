/*
 * Turns a frame into a 24-bit frame of the target size by scaling it to the target height with its
 * aspect ratio kept, then either centring it between side padding or cutting equal amounts off
 * both sides.
 */
namespace NeuralInference
{
    using System;

    using ImageTypes;
    using ImageFrame = Gardalor.Common.FrameData;
    using IImageProcessor = Gardalor.Common.IImageScaler;
    using JetBrains.Annotations;

    internal static class ImageResizer
    {
        public static ImageFrame ResizeAndCenter(IImageProcessor processor, ImageFrame source, int targetWidth, int targetHeight)
        {
            // Scale comes from height alone: 640x480 into 96x96 gives scale 5 and scaled width
            // 128, while 300x600 gives scale 6.25 and width 48; the width cast truncates.
            double scale = (double)source.GetHeight() / (double)targetHeight;
            int scaledHeight = targetHeight;
            int scaledWidth = (int)(source.GetWidth() / scale);
            var scaled = processor.Resize(source, new System.Drawing.Size(scaledWidth, scaledHeight), Gardalor.Services.ScaleQuality.BILINEAR);
            // Pixel bytes are copied row by row without conversion, so this expects the scaled
            // frame to be 24 bits per pixel as well, with rows packed back to back.
            var result = new ImageFrame(targetWidth, targetHeight, source.GetTimestamp(), 24, 0);
            if (scaledWidth < targetWidth)
            {
                int rowLength = scaled.GetWidth() * (scaled.GetBitsPerPixel() / 8);
                // For width 48 in a 96-wide target the left padding is ceil(48/2) = 24; side
                // columns get no copied bytes and keep whatever the new frame starts with.
                int padding = (int)Math.Ceiling((targetWidth - scaledWidth) / 2d);
                for (int row = 0; row < result.GetHeight(); row++)
                {
                    int sourceOffset = row * scaled.GetWidth() * (scaled.GetBitsPerPixel() / 8);
                    int targetOffset = (row * result.GetWidth() + padding) * (result.GetBitsPerPixel() / 8);
                    Buffer.BlockCopy(scaled.GetPixelData(), sourceOffset, result.GetPixelData(), targetOffset, rowLength);
                }
                return result;
            }
            int croppedLength = result.GetWidth() * (result.GetBitsPerPixel() / 8);
            // For scaled width 128 and target 96 the crop is ceil(32/2) = 16, so each row copies
            // 96 pixels from column 16; equal widths give crop 0 and a straight copy.
            int crop = (int)Math.Ceiling((scaledWidth - targetWidth) / 2d);
            for (int row = 0; row < result.GetHeight(); row++)
            {
                int sourceOffset = (row * scaled.GetWidth() + crop) * (scaled.GetBitsPerPixel() / 8);
                int targetOffset = row * result.GetWidth() * (result.GetBitsPerPixel() / 8);
                Buffer.BlockCopy(scaled.GetPixelData(), sourceOffset, result.GetPixelData(), targetOffset, croppedLength);
            }

            return result;
        }
    }
}
