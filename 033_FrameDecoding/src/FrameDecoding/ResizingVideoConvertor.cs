/*
 * Holds the target geometry and pixel format for decoded video and works out how a given frame
 * must be reshaped to match it. ConvertFrame returns the byte stride of one output row at the
 * scaled width. GetConvertionSequence picks, from the frame's size and format, which resize and
 * format-conversion steps are needed and in what order. A reusable byte buffer and an optional
 * pixel converter are the state this class keeps between frames and releases in Dispose.
 */
using Gardalor;
using Gardalor.DecodingSystem;
using System;
using Contracts;

namespace FrameDecoding
{
    partial class ResizingVideoConvertor : IVideoConverter, IDisposable
    {
        private PixelConverter _pixelConverter;
        private ImageMath.ColorValue _fillColor = ImageMath.ImageMath.CreateColor(0, 0, 24);
        /// <summary>
        /// The buffer starts empty and grows on demand through EnsureBufferSize.
        /// </summary>
        private byte[] _buffer = new byte[0];

        public VideoConvertorParameters ConvertorParameters { get { return _convertorParameters; } }

        private readonly VideoConvertorParameters _convertorParameters;

        public ResizingVideoConvertor(VideoConvertorParameters convertionParameters)
        {
            if (convertionParameters == null) { throw new ArgumentNullException("convertionParameters"); }
            _convertorParameters = convertionParameters;
        }

        public int ConvertFrame(DecodedVideoFrame decodedVideoFrame)
        {
            if (decodedVideoFrame == null) { throw new ArgumentNullException("decodedVideoFrame"); }

            // With a 32-bit RGBA target the row size uses 32 bits per pixel, whatever the source
            // format is; otherwise it uses the source frame's own pixel size.
            int BPP = ConvertorParameters.PixelFormat == McPixelFormats.Bpp32RGBA ? 32 : SupportServices.PixelFormatInfo.GetPixelSize(decodedVideoFrame.PixelFormat());
            return ImageMath.ImageMath.GetStride(ConvertorParameters.ScaledWidth, BPP);
        }

        public void Dispose()
        {
            // Replacing the buffer with an empty array drops the large allocation, while later
            // calls still find a valid array.
            _buffer = new byte[0];
            _pixelConverter?.Dispose();
        }

        private void EnsureBufferSize(int size)
        {
            // The buffer only grows and is reused as-is when it is already large enough; its
            // contents are not cleared.
            if (_buffer.Length < size) { _buffer = new byte[size]; }
        }
        enum ConvertionSequence { None, Resize, ConvertTo32Bpp, ResizeThenConvertTo32Bpp, ConvertTo32BppThenResize, ResizeYuv };

        private ConvertionSequence GetConvertionSequence(DecodedVideoFrame decodedVideoFrame)
        {
            // YUV 4:2:0 frames never get a format conversion: they need either nothing or a YUV
            // resize, whatever the target format is.
            if(decodedVideoFrame.PixelFormat() == McPixelFormats.YuvP420)
            {
                if (decodedVideoFrame.Width() == ConvertorParameters.ScaledWidth && decodedVideoFrame.Height() == ConvertorParameters.ScaledHeight)
                {
                    return ConvertionSequence.None;
                }
                else
                {
                    return ConvertionSequence.ResizeYuv;
                }
            }
            else
            {

                if (decodedVideoFrame.Width() == ConvertorParameters.ScaledWidth && decodedVideoFrame.Height() == ConvertorParameters.ScaledHeight)
                {
                    // For a frame already at the target size, conversion is needed only when the
                    // target is 32-bit RGBA and the source is not.
                    if (ConvertorParameters.PixelFormat == McPixelFormats.Bpp32RGBA && decodedVideoFrame.PixelFormat() != McPixelFormats.Bpp32RGBA)
                    {
                        return ConvertionSequence.ConvertTo32Bpp;
                    }
                    return ConvertionSequence.None;
                }
                if (ConvertorParameters.PixelFormat != McPixelFormats.Bpp32RGBA) { return ConvertionSequence.Resize; }
                // The resize runs first when the frame shrinks on either axis, so the conversion
                // works on fewer pixels. For example, 1920x1080 to 640x360 gives
                // ResizeThenConvertTo32Bpp, while 320x240 to 640x480 gives
                // ConvertTo32BppThenResize.
                if (decodedVideoFrame.Width() > ConvertorParameters.ScaledWidth || decodedVideoFrame.Height() > ConvertorParameters.ScaledHeight) { return ConvertionSequence.ResizeThenConvertTo32Bpp; }
                return ConvertionSequence.ConvertTo32BppThenResize;
            }
            

        }

        private void LinearCopy(IntPtr srcData, int srcStride, int imgheight, int dataBytesSizePerRow, int shift, IntPtr destData)
        {
            // The value passed on as the pixel size is dataBytesSizePerRow divided by 8; for
            // example, 32 gives 4.
            int BPP = dataBytesSizePerRow / 8;
            int destStride = ImageMath.ImageMath.GetStride(srcStride, 32);

            BitmapScaler.LinearCopy(srcData, destData, srcStride, imgheight, BPP, shift, destStride);
        }
    }
}
