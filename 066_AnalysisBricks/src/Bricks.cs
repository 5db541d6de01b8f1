/*
 * Declares the blittable structs that carry requests and replies between managed code and the
 * native module named in BricksCommon. Each operation has a data, options and result struct. Each
 * of these starts with a header struct (ProcessData, ProcessOptions, ProcessResult or their Update
 * counterparts), and each header ends up wrapping a single int, so every such struct has a
 * four-byte int at offset zero. Payload fields follow the header in declaration order, and those
 * offsets must match the native side exactly. MarshalData is a fixed 128-byte envelope with a size
 * at the front, a payload area and a type int at the end.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Analysis.Bricks
{
    /// <summary>
    /// Sequential layout with Pack = 8 keeps fields in declaration order and aligns doubles, longs
    /// and pointers to eight bytes. Reordering, adding or removing a field shifts every later
    /// offset that the native code reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BinaryImageOperationData
    {
        /// <summary>
        /// The header comes first so that the four-byte int inside ProcessData lands at offset
        /// zero, ahead of the frames.
        /// </summary>
        public ProcessData Process;
        public Image Frame1;
        public Image Frame2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct BinaryImageOperationOptions
    {
        public ProcessOptions Process;
        /// <summary>
        /// Postproc is a byte rather than a bool so that it takes exactly one byte in the layout.
        /// Padding after it rounds the struct up to its four-byte alignment.
        /// </summary>
        public byte Postproc;
    }

    static class BricksCommon
    {
        /// <summary>
        /// A const string, so it can be used in attribute arguments such as DllImport.
        /// </summary>
        public const string LibraryName = "Bricks.Invokators64";
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ClassificationData
    {
        public ProcessData Process;
        public Image Frame;
        /// <summary>
        /// IsFullImageWorkArea is a one-byte flag. WorkArea is a count-plus-pointer pair whose
        /// rectangles live outside this struct.
        /// </summary>
        public byte IsFullImageWorkArea;
        public RectArray WorkArea;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct ClassificationOptions
    {
        public ProcessOptions Process;
        /// <summary>
        /// With an 8-byte ProcessOptions in front, MinHeightRel sits at offset 8 and MaxHeightRel
        /// at 16. ClassifierPreset sits at 24, followed by four bytes of padding, so ClassifierPath
        /// starts at 32 on a 64-bit process, for 40 bytes in all.
        /// </summary>
        public double MinHeightRel;
        public double MaxHeightRel;
        public int ClassifierPreset;
        /// <summary>
        /// Only the address of the path bytes is stored. Those bytes must stay at that address, for
        /// example pinned, for as long as native code reads them.
        /// </summary>
        public byte* ClassifierPath;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct ClassificationResult
    {
        public ProcessResult Process;
        /// <summary>
        /// ResponsesCount gives how many Response entries can be read starting at Responses. The
        /// count comes before the pointer here.
        /// </summary>
        public int ResponsesCount;
        public Response* Responses;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct Cluster
    {
        public Contour* ClusterContour;
        public RelPoint ClusterCenter;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ClusterColor
    {
        public float R;
        public float G;
        public float B;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ClustererData
    {
        public ProcessData Process;
        public Image Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ClustererOptions
    {
        public ProcessOptions Process;
        public float MinAreaRatio;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct ClustererResult
    {
        public ProcessResult Process;
        /// <summary>
        /// In this struct the pointer comes before ClusterCount, which is the reverse of
        /// ClassificationResult. Each order must match its native counterpart.
        /// </summary>
        public Cluster* ClusterArray;
        public int ClusterCount;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ColorComparingInputData
    {
        public ProcessData Process;
        public Image FirstImage;
        public Image SecondImage;
        public RelRect ObjectRect;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ColorComparingOptions
    {
        public ProcessOptions Process;
        public ComparisonMethod Method;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ColorComparingOutputData
    {
        public ProcessResult Process;
        public double ColorDistance;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct Constraint
    {
        public float Min;
        public float Max;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct Contour
    {
        /// <summary>
        /// Nodes is read as Count consecutive RelPoint values. Area and Length are carried next to
        /// the nodes, not computed here.
        /// </summary>
        public RelPoint* Nodes;
        public int Count;
        public float Area;
        public float Length;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourCalcingInputData
    {
        public ProcessData Process;
        public Mask ObjectMap;
        public RelRect ObjectRect;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourCalcingOptions
    {
        public ProcessOptions Process;
        public ApproximationMode Mode;
        public ContourSelect Select;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourIntersectionProcessorData
    {
        public ProcessData Process;
        public Contour Contour1;
        public Contour Contour2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourIntersectionProcessorOptions
    {
        public ProcessOptions Process;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourIntersectionProcessorResult
    {
        public ProcessResult Result;
        public int IntersectionType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourMaskProcessorData
    {
        public ProcessData Process;
        public Image Frame;
        public int MaskWidth;
        public int MaskHeight;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourMaskProcessorOptions
    {
        public ProcessOptions Process;
        public float MinAreaRatio;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct ContourMaskProcessorResult
    {
        /// <summary>
        /// This result uses UpdateResult instead of ProcessResult. Both wrap Result, so the int at
        /// offset zero is the same either way.
        /// </summary>
        public UpdateResult Result;
        public Mask* BinaryMask;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourRateMeasuringInputData
    {
        public ProcessData Process;
        public Contour CurrentContour;
        public Contour PreviousContour;
        public AbsSize ImageSize;
        public double PreviousContourChangingRate;
        public double TimeDifferenceBetweenFramesMs;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourRateMeasuringOptions
    {
        public ProcessOptions Process;
        public ShapeMatchingMethod MatchingMethod;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ContourRateMeasuringOutputData
    {
        public ProcessResult Process;
        public double ContourChangingRate;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct ContourResult
    {
        public ProcessResult Process;
        public Contour* ObjContour;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct CosineOutputData
    {
        public ProcessResult Process;
        public double Cosine;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct Data
    {
        public int Type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DepthMapCalcData
    {
        public ProcessData Process;
        public Image FrameLeft;
        public Image FrameRight;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct DepthMapCalcOptions
    {
        public ProcessOptions Process;
        public float DisparityCoef;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct DepthMapCalcResult
    {
        public ProcessResult Result;
        public FloatImage* FloatImage;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct EmbeddingData
    {
        public ProcessData Process;
        public FloatImage Emb1;
        public FloatImage Emb2;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct FaceVoLInputData
    {
        public ProcessData Process;
        public Image Frame;
        public AbsPoint FaceEllipseCenter; // ellipse which describes face
        public AbsSize FaceEllipseHalfAxisSize; // width and height of ellipse
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct FilterData
    {
        public ProcessData Process;
        public Image Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct FilterOptions
    {
        public ProcessOptions Process;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct FilterResult
    {
        public ProcessResult Result;
        public Image* Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct FireInputData
    {
        public ProcessData Process;
        public Image Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct FireOutputData
    {
        public ProcessResult Process;
        public Mask* FireMask;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct FloatImage
    {
        public int Width;
        public int Height;
        /// <summary>
        /// Data is a bare pointer to float values. Width and Height travel beside it, but nothing
        /// here ties the buffer length to them.
        /// </summary>
        public float* Data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct FloatImageSmoothOptions
    {
        /// <summary>
        /// FloatImageSmoothOptions nests FloatImageUpdaterOptions, then UpdateOptions, then
        /// ProcessOptions, then Options. The offsets add up as 4 for the Options int, plus 4 for
        /// Sensitivity, plus 4 for History, so WindowSize lands at offset 12.
        /// </summary>
        public FloatImageUpdaterOptions Update;
        public int WindowSize;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct FloatImageUpdaterData
    {
        public UpdateData Update;
        public FloatImage DepthMap;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct FloatImageUpdaterOptions
    {
        public UpdateOptions Update;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct FloatImageUpdaterResult
    {
        public UpdateResult Result;
        public FloatImage* DepthMap;
    }

    /// <summary>
    /// With 8-byte pointers, Data takes bytes 0 to 7 and width, height and stride take 8 to 19.
    /// Four bytes of padding then put time at 24, for a 32-byte struct. Stride is kept separate
    /// from width, so the row step in bytes is given explicitly rather than derived.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct Image
    {
        public byte* Data;

        public int width;
        public int height;
        public int stride;

        public ulong time;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct ImageOperationResult
    {
        public ProcessResult Process;
        public Image* OperationResult;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct KMeanData
    {
        public ProcessData Process;
        public Image Frame;
        public PointArray SkeletonNodes;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct KMeanOptions
    {
        public ProcessOptions Process;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct KMeanResult
    {
        public ProcessResult Result;
        public int ColorCount;
        public ClusterColor* Colors;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct MDData
    {
        public UpdateData Update;
        public Image Frame;
        /// <summary>
        /// BackgroundResult is embedded by value, so its full layout is copied into this struct
        /// after Frame.
        /// </summary>
        public BackgroundResult Background;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct MDOptions
    {
        public UpdateOptions Update;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct MDResult
    {
        public UpdateResult Update;
        public int Count;
    }

    /// <summary>
    /// Sizes and tag values for the MarshalData envelope.
    /// </summary>
    public struct MarshalConstants
    {
        public const int MarshalDataSize = 128;
        /// <summary>
        /// 128 - 2 * 4 = 120. These are the bytes left for a payload after the leading Size int and
        /// the trailing Type int.
        /// </summary>
        public const int MaxStructureSize = MarshalDataSize - 2 * sizeof(int);
        /// <summary>
        /// Three distinct int constants. None of them is assigned to any field in the structs
        /// declared here.
        /// </summary>
        public const int OptionType = 0x0F0F0F0F;
        public const int DataType = 0x10F0F0F0;
        public const int ResultType = 0x1FFF0000;
    }

    /// <summary>
    /// Explicit layout fixes the envelope at 128 bytes regardless of field order. Size sits at
    /// offset 0, the payload area starts at 4 and Type sits at 124.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 128)]
    public struct MarshalData
    {
        [FieldOffset(0)]
        public int Size;
        [FieldOffset(sizeof(uint))]
        public byte Data;
        [FieldOffset(MarshalConstants.MarshalDataSize - sizeof(int))]
        public int Type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct Mask
    {
        /// <summary>
        /// A Mask carries a data pointer and its dimensions but no stride, unlike Image.
        /// </summary>
        public byte* data;
        public int width;
        public int height;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct MosseTrackerData
    {
        public UpdateData Process;
        public Image Frame;
        public AbsRect Bbox;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct MosseTrackerOptions
    {
        public UpdateOptions Process;
        public TrackingPreset Preset;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct MosseTrackerResult
    {
        public UpdateResult Result;
        public AbsRect Bbox;
        public bool IsTracking;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct OFCData
    {
        public UpdateData Update;
        public Image Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct OFCOptions
    {
        public UpdateOptions Update;
        public float SpatialSensitivity;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct OFCResult
    {
        public UpdateResult Result;
        /// <summary>
        /// Only the address of the vector matrix is returned; its layout is described by
        /// AbsVectorMatrix.
        /// </summary>
        public AbsVectorMatrix* VectorMatrix;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct OFLineData
    {
        public ProcessData Process;
        /// <summary>
        /// The full OFCResult is embedded by value, so a previous optical-flow result, including
        /// its VectorMatrix pointer, can be placed straight into this request. ValuesCount is
        /// passed alongside the two points.
        /// </summary>
        public OFCResult FullOpticalFlow;
        public RelPoint Point1;
        public RelPoint Point2;
        public int ValuesCount;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct OFLineOptions
    {
        public ProcessOptions Process;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct OFLineResult
    {
        public ProcessResult Result;
        /// <summary>
        /// FlowVectorSize gives how many floats can be read starting at FlowVector.
        /// </summary>
        public float* FlowVector;
        public int FlowVectorSize;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct Options
    {
        public int Type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct PointArray
    {
        public int PointsCount;
        public RelPoint* Points;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ProcessData
    {
        /// <summary>
        /// ProcessData adds nothing beyond Data. Nesting it still keeps the int at offset zero for
        /// every struct that embeds it.
        /// </summary>
        public Data Data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ProcessOptions
    {
        public Options Options;
        /// <summary>
        /// Sensitivity follows the four-byte Options int, so ProcessOptions is 8 bytes.
        /// </summary>
        public float Sensitivity;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct ProcessResult
    {
        public Result Result;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct RectArray
    {
        /// <summary>
        /// A count-plus-pointer pair; the RelRect entries live wherever Rects points.
        /// </summary>
        public int RectsCount;
        public RelRect* Rects;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RectExtractorData
    {
        public ProcessData Process;
        public Image Frame;
        public AbsPoint RectCenter;
        public AbsSize RectSize;
        /// <summary>
        /// The rotation angle is passed in degrees, next to a centre and size given as AbsPoint and
        /// AbsSize.
        /// </summary>
        public double AngleDegrees;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RectExtractorOptions
    {
        public ProcessOptions Process;
        /// <summary>
        /// A short takes two bytes in the layout, so its width must match the native field.
        /// </summary>
        public short Antialiasing;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct RectExtractorResult
    {
        public ProcessResult Result;
        public Image* Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RelPoint
    {
        public float X;
        public float Y;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RelRect
    {
        public RelPoint Pos;
        public RelSize Size;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RelSize
    {
        public float Width;
        public float Height;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RelVector
    {
        public float X;
        public float Y;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct Response
    {
        public double Weight;
        public RelRect Rect;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct Result
    {
        /// <summary>
        /// Declared without an access modifier, so it is private and managed code cannot read it
        /// directly. It still occupies the first four bytes of every result struct.
        /// </summary>
        int Type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct RotationTransformData
    {
        public ProcessData Process;
        public Image Frame;
        public double Angle;
        public double Scale;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct SODData
    {
        public UpdateData Update;
        public Image Frame;
        public BackgroundResult FastBackground;
        /// <summary>
        /// Two BackgroundResult values are embedded back to back by value, one after the other.
        /// </summary>
        public BackgroundResult SlowBackground;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct SODOptions
    {
        public UpdateOptions Update;
        public RelSize MinObjectSize;
        public RelSize MaxObjectSize;
        public double DetectionTimeS;
        public double ColorSensitivity;
        public double SpatialSensitivity;
        public SODMotionAnalyseMode UseMotionAnalyse;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct SODResult
    {
        public UpdateResult Update;
        /// <summary>
        /// StaticObjectsCount gives how many AbsRect entries can be read at StaticObjects.
        /// StaticObjectsMap points to a separate Mask.
        /// </summary>
        public AbsRect* StaticObjects;
        public int StaticObjectsCount;
        public Mask* StaticObjectsMap;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct TransformOptions
    {
        public ProcessOptions Process;
        /// <summary>
        /// ImageWidth and ImageHeight follow the 8-byte ProcessOptions header, at offsets 8 and 12.
        /// </summary>
        public int ImageWidth;
        public int ImageHeight;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public unsafe struct TransformResult
    {
        public ProcessResult Result;
        public Image* WarpedImage;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct UpdateData
    {
        public ProcessData Process;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct UpdateOptions
    {
        public ProcessOptions Process;
        /// <summary>
        /// History follows ProcessOptions, so every Update-style options struct has its own payload
        /// start at offset 12.
        /// </summary>
        public int History;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct UpdateResult
    {
        public Result Result;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct VoLInputData
    {
        public ProcessData Process;
        public Image Frame;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public struct VoLOutputData
    {
        public ProcessResult Process;
        /// <summary>
        /// A single float follows the result header, after padding to four-byte alignment.
        /// </summary>
        public float Variance;
    }
}
