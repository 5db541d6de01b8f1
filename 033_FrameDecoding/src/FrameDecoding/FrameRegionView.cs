/*
 * Frame view over a RegionSource at a byte offset. Slicing and copying build new views on the same
 * source, and disposal closes both the held buffer and the source.
 */
using Gardalor;
using BufferContracts;
using System;

namespace FrameDecoding
{
    partial class FrameRegionView : IReferencedFrame, IReferencedData, IDisposable
    {
        readonly RegionSource _source;
        readonly NativeBufferBase _buffer;
        readonly FrameSlotLayout _layout;
        readonly int _offset;

        public FrameRegionView(RegionSource source)
            : this(source, 0)
        {
        }

        public NativeBufferView GetFrameData()
        {
            return _layout.GetData();
        }

        public IReferencedFrame Slice(int offset)
        {
            // Offsets add up: slicing a view at offset 8 by 16 gives a view at offset 24.
            return new FrameRegionView(_source, _offset + offset);
        }

        public void Dispose()
        {
            _buffer.Dispose();
            _source.Dispose();
        }

        public IReferencedData CreateReferencedCopy()
        {
            return new FrameRegionView(_source);
        }
    }
}
