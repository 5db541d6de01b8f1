/*
 * Declares the structs exchanged with native code. Most use sequential layout, so declared order
 * and the 8-byte packing limit fix their memory layout, and reordering or retyping a field changes
 * what the other side reads. Several pair a HandleWrapper with a count, a weight or a raw pointer,
 * and others combine BlockHeader, BlockData, PixelValue or PixelCell with extra fields. Pointer
 * fields are plain unsafe addresses, and the structs neither own nor free the memory they point
 * to.
 */
using System;
using System.Runtime.InteropServices;

namespace Analysis.Bricks.Interop
{
    using Analysis.Bricks;

    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ScoredRegion
    {        
        public ScoredValue Score;
        public int StartIndex;
        public int EndIndex;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct KeyedCount
    {
        public ColorKey Key;
        public int Count;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct BlockLayer
    {
        public BlockHeader Header;
        public BlockData Data;
        public int Width;
        public int Height;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ScoreWrapper
    {
        public ScoredValue Score;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct MotionConfig
    {
        public GridIndex Origin;
        public FloatSize MinSize;
        public FloatSize MaxSize;
        /// <summary>
        /// Pack = 8 lets these doubles sit on 8-byte boundaries, so padding may come before
        /// Threshold, depending on the size of the fields ahead of it.
        /// </summary>
        public double Threshold;
        public double Smoothing;
        public double Timeout;
        /// <summary>
        /// The enum declares no underlying type, so this field is 4 bytes wide.
        /// </summary>
        public SODMotionAnalyseMode AnalyseMode;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct SampleRef
    {
        public HandleWrapper Wrapper;
        public unsafe SampleInfo* Sample;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct WeightedBounds
    {
        /// <summary>
        /// Weight comes first, so Bounds starts at byte 8.
        /// </summary>
        public double Weight;
        public FloatRect Bounds;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct Vector2
    {
        public float X;
        public float Y;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ScaledBlock
    {
        public BlockHeader Header;
        public BlockData Body;
        public ShortSize Size;
        public ShortOffset Padding;
        public double Ratio;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ImageGrid
    {
        public int Width;
        public int Height;
        public unsafe Offset2D* Offsets;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct Offset2D
    {
        public float X;
        public float Y;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct TrackingSettings
    {
        public GridIndex Index;
        public TrackingPreset Preset;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct PixelMatrixPair
    {
        public PixelValue Pixel;
        public MatrixHeader Matrix;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ScoreHolder
    {
        public ScoredValue Score;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct BlockHandle
    {
        public HandleWrapper Wrapper;
        public unsafe BlockData* Blocks;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct WeightedHandle
    {
        public HandleWrapper Handle;
        public float Weight;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct BiasedScore
    {
        public ScoredValue Score;
        public float Bias;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct WeightedEntries
    {
        public HandleWrapper Handle;
        public int Count;
        public unsafe WeightedBounds* Entries;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ScaledScore
    {
        public ScoredValue Score;
        public float Scale;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct PixelGrid
    {
        public PixelCell Pixel;
        public unsafe ImageGrid* Grid;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct BlockDescriptor
    {
        public BlockHeader Header;
        public BlockData Body;
        public ShortSize Size;
        public ShortOffset Padding;
    }
    /// <summary>
    /// Explicit layout with Pack = 1 and Size = 128 fixes the record at exactly 128 bytes. Only
    /// offsets 0, 4 and 124 are named, and bytes 5 through 123 are covered by the size but have no
    /// field. CreateSnapshot in AnalysisStageBase pins a PackedRecord and passes its address to
    /// ProcessorNative.GetUpdateResult.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 128, CharSet=CharSet.Ansi)]
    public struct PackedRecord
    {
        [FieldOffset(0)]
        public int Id;
        [FieldOffset(4)]
        public byte Flag;
        /// <summary>
        /// Tail occupies the last four bytes, 124 to 127.
        /// </summary>
        [FieldOffset(124)]
        public int Tail;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct IntBox
    {
        public int Value;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct SampleInfo
    {
        public unsafe FloatPoint* Points;
        public int Count;
        public float Scale;
        public float Offset;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct IndexedRange
    {
        public GridIndex Index;
        public float Left;
        public float Right;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct RegionHandle
    {
        public HandleWrapper Handle;
        public unsafe NativeRegion* Region;
    }
    /// <summary>
    /// An IndexValue (a single int) followed by a float, so it takes 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ScoredValue
    {
        public IndexValue Index;
        public float Score;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct TaggedPixelBlock
    {
        public PixelValue Pixel;
        public BlockData Body;
        public TagValue Tag;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ModedBlock
    {
        public BlockHeader Header;
        public BlockData Body;
        public byte Mode;
        public ModeInfo Info;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct PixelIndex
    {
        public PixelCell Pixel;
        public int Index;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct GridSegment
    {
        public BlockHeader Header;
        public PixelGrid Grid;
        public FloatPoint Start;
        public FloatPoint End;
        public int Count;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct TimedHandle
    {
        public HandleWrapper Handle;
        public double Duration;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ValuedHandle
    {
        public HandleWrapper Handle;
        public double Value;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct TripleSet
    {
        public HandleWrapper Handle;
        public int Count;
        public unsafe TripleHeader* Triples;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct PixelBlock
    {
        public PixelValue Pixel;
        public BlockData Body;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct IndexValue
    {
        public int Value;
    }
    /// <summary>
    /// A single-field sequential struct, so it has the layout of NativeHandle alone.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct HandleWrapper
    {
        public NativeHandle Native;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct FloatRect
    {
        public FloatPoint Center;
        public FloatSize Extent;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct PixelModeBlock
    {
        public PixelValue Pixel;
        public BlockData Body;
        public byte Mode;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct PixelBoundsFlag
    {
        public PixelCell Pixel;
        public ShortRectPair Bounds;
        /// <summary>
        /// The bool makes this struct non-blittable: P/Invoke marshaling converts it, by default to
        /// a 4-byte value, while reads through a pointer see the 1-byte managed bool.
        /// </summary>
        public bool Enabled;
    }
}
