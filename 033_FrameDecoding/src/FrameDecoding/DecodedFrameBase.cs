/*
 * Base for decoded frames. Subclasses report validity, decode status, pixel data and raw data, and
 * they set the dimensions through SetWidth and SetHeight. On that base it exports frames as 24-bit
 * FrameBuffers and refreshes RGB and gray side buffers under a lock on the instance.
 */
namespace FrameDecoding
{
    /// <summary> Базовый класс декодированного кадра с размерами и буферами изображения. </summary>
    public abstract class DecodedFrameBase : BitmapFrame
    {
        private int mWidth;
        private int mHeight;

        public Gardalor.VideoRequiredTypes PrimaryVideoType;
        public Gardalor.VideoRequiredTypes SecondaryVideoType;

        public abstract bool IsValid();

        public abstract Gardalor.Decoders.Decoders.Video.Common.DecodeStatus GetDecodeStatus();

        public abstract byte[] GetPixelData();

        public abstract byte[] GetRawData();

        /// <summary>
        /// Returns 0 while IsValid is false, so invalid frames report a 0x0 size to every caller.
        /// </summary>
        public int GetWidth()
        {
            if (IsValid())
            {
                return mWidth;
            }
            return 0;
        }

        protected void SetWidth(int width)
        {
            mWidth = width;
        }

        public int GetHeight()
        {
            if (IsValid())
            {
                return mHeight;
            }
            return 0;
        }

        protected void SetHeight(int height)
        {
            mHeight = height;
        }

        /// <summary>
        /// With useDecoded true it uses the validated size and GetPixelData; with false it uses the
        /// source size and GetDecodedData cast to byte[]. Either way the buffer is labelled 24 bits
        /// per pixel, with the stride from GetStride(width, 24).
        /// </summary>
        public BufferContracts.FrameBuffer CreateDecodedFrame(bool useDecoded)
        {
            int width, height;
            byte[] data;
            if (useDecoded)
            {
                width = GetWidth();
                height = GetHeight();
                data = GetPixelData();
            }
            else
            {
                width = GetSourceWidth();
                height = GetSourceHeight();
                data = (byte[])GetDecodedData();
            }
            return new BufferContracts.FrameBuffer(width, height, data, TimeStamp, 24, ImageMath.ImageMath.GetStride(width, 24));
        }

        public BufferContracts.FrameSize State = BufferContracts.FrameSize.Empty;

        protected DecodedFrameBase(BufferContracts.UndecodedData data)
            : base(data)
        {
        }

        /// <summary>
        /// Fetches the first buffer's array, makes sure it is large enough for Rgb24 at the current
        /// size, then writes it back. With no first buffer, AuxiliaryBytes is still sized but
        /// nothing is updated.
        /// </summary>
        protected void UpdateRgbBuffer()
        {
            lock (this)
            {
                AuxiliaryBytes = GetFirstBuffer()?.Acquire();
                FrameConverter.EnsureBufferSize(GetWidth(), GetHeight(), Gardalor.McPixelFormats.Rgb24, ref AuxiliaryBytes);
                BufferContracts.ItemDataBuffer<byte[]> buffer = GetFirstBuffer();
                if (buffer == null)
                {
                    return;
                }
                buffer.Update(AuxiliaryBytes);
            }
        }

        /// <summary>
        /// Same sequence as UpdateRgbBuffer, but uses the second buffer, ExtraBytes and the Gray8
        /// format.
        /// </summary>
        protected void UpdateGrayBuffer()
        {
            lock (this)
            {
                ExtraBytes = GetSecondBuffer()?.Acquire();
                FrameConverter.EnsureBufferSize(GetWidth(), GetHeight(), Gardalor.McPixelFormats.Gray8, ref ExtraBytes);
                BufferContracts.ItemDataBuffer<byte[]> buffer = GetSecondBuffer();
                if (buffer == null)
                {
                    return;
                }
                buffer.Update(ExtraBytes);
            }
        }
    }
}
