using System.Runtime.InteropServices;

namespace Analysis.Bricks
{
    // Pixel-coordinate layouts and the background/affine blocks' structs, Pack = 8 like Bricks.cs.

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct AbsPoint
    {
        public int X;
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct AbsSize
    {
        public int Width;
        public int Height;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct AbsRect
    {
        public AbsPoint Pos;
        public AbsSize Size;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct AbsVectorMatrix
    {
        public int Width;
        public int Height;
        public RelVector* Vectors;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BackgroundOptions
    {
        public UpdateOptions Update;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BackgroundData
    {
        public UpdateData Update;
        public Image Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct BackgroundResult
    {
        public UpdateResult Update;
        public Image* Background;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct AffineTransformData
    {
        public ProcessData Process;
        public Image Frame;
        public RelPoint Src1;
        public RelPoint Src2;
        public RelPoint Src3;
        public RelPoint Dst1;
        public RelPoint Dst2;
        public RelPoint Dst3;
    }
}

namespace Analysis.Bricks.Interop
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ShortSize
    {
        public short Width;
        public short Height;
    }
}
