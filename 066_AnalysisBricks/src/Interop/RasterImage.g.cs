using System;
namespace Analysis.Bricks.Interop
{
    public class RasterImage : NativeViewBase<BlockData>
    {
        private PinnedBuffer pinnedPixels;

        internal RasterImage(BlockData data) : base(data)
        {
        }

        public int Width
        {
            get { return this.Native.Width; }
        }

        public int Height
        {
            get { return this.Native.Height; }
        }

        public int Stride
        {
            get { return this.Native.Stride; }
        }

        public ulong Timestamp
        {
            get { return this.Native.Timestamp; }
        }

        public unsafe RasterImage(IntPtr pixels, int width, int height, int stride, ulong timestamp)
        {
            this.Native = new BlockData()
            {
                Pixels = (byte*)pixels.ToPointer(),
                Width = width,
                Height = height,
                Stride = stride,
                Timestamp = timestamp
            };
        }

        public unsafe RasterImage(byte[] pixels, int width, int height, int stride, ulong timestamp)
        {
            this.pinnedPixels = new PinnedBuffer(pixels);
            this.Native = new BlockData()
            {
                Width = width,
                Height = height,
                Stride = stride,
                Timestamp = timestamp,
                Pixels = (byte*)(void*)this.pinnedPixels.GetAddress()
            };
        }

        public unsafe byte this[int index]
        {
            get { return this.Native.Pixels[index]; }
            set { this.Native.Pixels[index] = value; }
        }

        protected override void ReleaseHandles()
        {
            this.pinnedPixels?.Dispose();
            this.pinnedPixels = null;
        }
    }
}
