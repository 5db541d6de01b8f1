/*
 * Defines the enum options that analysis settings are expressed in, plus three small sequential
 * structs for native calls. ShortRectPair pairs a ShortSize with a ShortOffset, and FrameConverter
 * fills that pair with a scaled center and extent.
 */
using System;
using System.Runtime.InteropServices;

namespace Analysis.Base
{
    public enum DetectionSensitivity
    { 
        Minimum=0,
        Low=1,
        Medium=2,
        High=3,
        Maximum=4
    }
    [Serializable]
    public enum SceneQuality
    { 
        Low=0,
        Medium=1,
        High=2,
        Original=3
    }
}

namespace Analysis.Bricks
{
    public enum ApproximationMode
    { 
        CODE=0,
        APPROX_NONE=1,
        APPROX_SIMPLE=2,
        APPROX_TC89_L1=3,
        APPROX_TC89_KCOS=4,
        RUNS=5
    }
    public enum ClassificationPreset
    { 
        Default=0,
        FaceDetector=1,
        OldFaceDetector=2
    }
    public enum ComparisonMethod
    {
        Correll=0,
        ChiSqr=1,
        Intersect=2,
        Bhattacharyya=3
    }
    public enum ContourSelect
    { 
        MaxArea=0,
        MaxLinearSize=1,
        MaxLength=2
    }
    /// <summary>
    /// Numbering starts at 1, so default(ShapeMatchingMethod), which is 0, is not a named member,
    /// and an unset field of this type holds no listed value.
    /// </summary>
    public enum ShapeMatchingMethod
    { 
        ContoursMatchI1=1,
        ContoursMatchI2=2,
        ContoursMatchI3=3
    }
    public enum SODMotionAnalyseMode
    {
        NoAnalyse=0,
        Always=1,
        ByDetectionTime=2
    }
    public enum UpdateState
    { 
        Preparing=0,
        Updating=1,
        Ready=2
    }
    public enum TrackingPreset
    {
        MotionObjects=0,
        DetectorObjects=1,
        Face=2
    }
}

namespace Analysis.Bricks.Interop
{
    /// <summary>
    /// Sequential layout with Size = 0 lets the runtime size the struct from its fields in declared
    /// order, so Size always precedes Offset in memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ShortRectPair
    {
        public ShortSize Size;
        public ShortOffset Offset;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct ShortOffset
    {
        public short Left;
        public short Top;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 8, Size = 0)]
    public struct FloatSize
    {
        public float Width;
        public float Height;
    }
}
