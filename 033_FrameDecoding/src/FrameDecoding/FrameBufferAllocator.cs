/*
 * Builds an 8x8-block-aligned YUV420 copy, inside a VideoConversionRequest, of the frame held in a
 * native decoder's back buffer. It reads the decoder's plane pointers, line sizes, pixel format
 * and decoded size, then expands the size in blocks of 8. Next it sizes the target buffer and
 * computes the plane layout inside it. Finally it rearranges the source planes into that layout.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor;
using Gardalor.PlatformInvoke.FFmpeg;
using Contracts;

namespace FrameDecoding
{
    internal static class FrameBufferAllocator
    {
        /// <summary>
        /// Throws NotSupportedException when the back buffer cannot be read. Width, Height and
        /// TargetFormat are set before the plane copy, so they hold the aligned values even if the
        /// layout step fails.
        /// </summary>
        internal static void AllocateFrameBuffer(ref VideoConversionRequest d, IntPtr p)
        {
            // Eight slots each for plane pointers and line sizes, filled by the native call.
            IntPtr[] dst_data = new IntPtr[8];
            int[] dst_linesize = new int[8];
            
            FFmpegPixelFormat locPixelFormat = FFmpegPixelFormat.None;
            int originalDecodedWidth = 0;
            int originalDecodedHeight = 0;
            if (McLibavNative.GetDecoderBackBufferUnsafe(ref p, dst_data, dst_linesize, 
                                             ref locPixelFormat, 
                                             ref originalDecodedWidth, ref originalDecodedHeight) != 0) {
                throw new NotSupportedException();
            }

            const int blockSize = 8;
            int undecodedWidth = ImageMath.ImageMath.ExpandToBlockIndex(originalDecodedWidth, blockSize);
            int undecodedHeight = ImageMath.ImageMath.ExpandToBlockIndex(originalDecodedHeight, blockSize);
            const McPixelFormats format = McPixelFormats.YUV420;

            // Undecoded image size
            int dataYuy420Length = McLibavNative.CalculateBufferSize(format.ToFFmpegPixelFormat(), 
                undecodedWidth, undecodedHeight);

            // The target buffer is replaced only when its length differs from the size computed
            // for the aligned dimensions.
            if (d.TargetBuffer == null || d.TargetBuffer.Length != dataYuy420Length) {
                d.TargetBuffer = new byte[dataYuy420Length];
            }

            d.Width = undecodedWidth;
            d.Height = undecodedHeight;
            d.TargetFormat = format;

            // Fill the plane pointers of the block-aligned (8x8) target buffer
            GCHandle gch8X = GCHandle.Alloc(d.TargetBuffer, GCHandleType.Pinned);
            try {
                IntPtr[] dstPict = new IntPtr[8];
                int[] dstPictFramesize = new int[8];

                int allocRes8X = McLibavNative.CalculatePlaneOffsetsAndStrides(
                    gch8X.AddrOfPinnedObject(), format.ToFFmpegPixelFormat(),
                    undecodedWidth, undecodedHeight,
                    dstPict, dstPictFramesize);

                // Planes are copied only when layout computation returns 0; otherwise TargetBuffer
                // keeps its earlier contents, or zeros if it was just allocated.
                if (allocRes8X == 0) {
                    JpegConverter.RearrangeIncomingArray(dst_data, dst_linesize, (int)locPixelFormat,
                        originalDecodedWidth, originalDecodedHeight,
                        dstPict, dstPictFramesize, (int) format.ToFFmpegPixelFormat(),
                        undecodedWidth, undecodedHeight);
                }
            }
            finally {
                gch8X.Free();
            }
        }
    }
}
