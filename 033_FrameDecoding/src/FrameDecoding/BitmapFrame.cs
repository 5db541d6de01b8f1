/*
 * Keeps a decoded frame's sizes and pixel layout and turns its payload into a System.Drawing
 * bitmap. Subclasses record dimensions through SetFrameInfo, which derives the stride from the
 * source width and the format's pixel size. Every getter and ToBitmap give a neutral result (0,
 * RGB or null) until the frame is completely decoded. ToBitmap returns the payload as it is when
 * it already is a Bitmap; otherwise it reads the payload as a byte array of rows, each one stride
 * long.
 */
namespace FrameDecoding {
    using System.Drawing;
    using Gardalor.Decoders.Decoders.Video.Common;
    using Gardalor.Decoders.Frames;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.DecodingProviding;
    using Gardalor.DecodingSystem;
    using Gardalor.Decoders.Decoders;
    using Gardalor.Decoders.Decoders.Video;
    using Gardalor.IpDevices;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Util;


    
    public abstract class BitmapFrame : FrameDecoderCore {
        private int targetWidth;
        private int targetHeight;
        private int sourceWidth;
        private int sourceHeight;
        private int stride;
        private McPixelFormats pixelFormat;
        
        public int GetTargetWidth() {
            if (IsCompletelyDecoded()) {
                return this.targetWidth;
            }
            return 0;
        }
        
        public int GetTargetHeight() {
            if (IsCompletelyDecoded()) {
                return this.targetHeight;
            }
            return 0;
        }
        
        public int GetSourceWidth() {
            if (IsCompletelyDecoded()) {
                return sourceWidth;
            }
            return 0;
        }
        
        public int GetSourceHeight() {
            if (IsCompletelyDecoded()) {
                return sourceHeight;
            }
            return 0;
        }
        
        public int GetStride() {
            if (IsCompletelyDecoded()) {
                return stride;
            }
            return 0;
        }
        
        public McPixelFormats GetPixelFormat() {
            if (IsCompletelyDecoded()) {
                return pixelFormat;
            }
            return McPixelFormats.RGB;
        }

        protected BitmapFrame(BufferContracts.UndecodedData data) : base(data) {
        }
        
        protected void SetFrameInfo(BufferContracts.FrameSize sourceSize, McPixelFormats format, BufferContracts.FrameSize targetSize) {
            sourceWidth = sourceSize.Width;
            sourceHeight = sourceSize.Height;
            // The stride comes from the source width, not the target width, and ToBitmap uses it
            // as the row pitch of the payload.
            stride = ImageMath.ImageMath.GetStride(sourceWidth, SupportServices.PixelFormatInfo.GetPixelSize(format));
            pixelFormat = format;
            targetWidth = targetSize.Width;
            targetHeight = targetSize.Height;
        }
        
        public Bitmap ToBitmap() {
            if (!IsCompletelyDecoded()) {
                return null;
            }
            Bitmap existing = DecodedPayload as Bitmap;
            if (existing != null) {
                return existing;
            }
            byte[] pixels = (byte[]) DecodedPayload;
            System.Drawing.Imaging.PixelFormat format = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            System.Drawing.Imaging.BitmapData bitmapData;
            int sourceRowStride = GetStride();
            // Narrow rows of at most 2 bytes per pixel are widened to 24-bit, with each source
            // byte copied into all three channels. For example, a row of stride 4 becomes 12
            // bytes, and the row stride is tripled to match.
            if (GetStride() <= this.GetSourceWidth() * 2) {
                format = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                byte[] expanded = new byte[pixels.Length * 3];
                int source = 0;
                int target = 0;
                while (source < pixels.Length) {
                    expanded[target] = pixels[source];
                    expanded[target + 1] = pixels[source];
                    expanded[target + 2] = pixels[source];
                    ++source;
                    target += 3;
                }

                pixels = expanded;
                sourceRowStride *= 3;
            }

            // This compares against the original stride, so a payload of 4 or more bytes per pixel
            // makes a 32bpp ARGB bitmap, while anything between 2 and 4 keeps 24bpp.
            if (GetStride() >= this.GetSourceWidth() * 4) {
                format = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
            }
            
            Bitmap bitmap = new Bitmap(this.sourceWidth, this.sourceHeight, format);
            bitmapData = bitmap.LockBits(new Rectangle(0, 0, sourceWidth, sourceHeight), System.Drawing.Imaging.ImageLockMode.ReadWrite, format);
            // Copies row by row, never more than one row of the locked bitmap per source row.
            int rowBytes = System.Math.Min(sourceRowStride, bitmapData.Stride);
            // Each row lands at the bitmap's own stride. Its byte count is also cut to what is
            // left in the payload, and when a short payload runs out, the loop stops and leaves
            // the remaining rows untouched.
            for (int row = 0; row < sourceHeight; ++row) {
                int offset = row * sourceRowStride;
                int count = System.Math.Min(rowBytes, pixels.Length - offset);
                if (count <= 0) {
                    break;
                }
                System.Runtime.InteropServices.Marshal.Copy(pixels, offset, System.IntPtr.Add(bitmapData.Scan0, row * bitmapData.Stride), count);
            }
            // Unlocks before returning; each call builds a new Bitmap unless the payload already
            // was one.
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }
    }
}
