namespace Analysis.Bricks
{
    // Result owners of the blocks; the native memory behind their pointers lives until DisposeResult.

    public class SafeBackgroundResult : SafeData<BackgroundResult>
    {
        internal SafeBackgroundResult(BackgroundResult target) : base(target) { }
    }

    public class SafeClassificationResult : SafeData<ClassificationResult>
    {
        internal SafeClassificationResult(ClassificationResult target) : base(target) { }

        public int ResponsesCount { get { return Target.ResponsesCount; } }

        public unsafe Response this[int i] { get { return Target.Responses[i]; } }
    }

    public class SafeClustererResult : SafeData<ClustererResult>
    {
        internal SafeClustererResult(ClustererResult target) : base(target) { }
    }

    public class SafeContourIntersectionProcessorResult : SafeData<ContourIntersectionProcessorResult>
    {
        internal SafeContourIntersectionProcessorResult(ContourIntersectionProcessorResult target) : base(target) { }
    }

    public class SafeContourMaskProcessorResult : SafeData<ContourMaskProcessorResult>
    {
        internal SafeContourMaskProcessorResult(ContourMaskProcessorResult target) : base(target) { }
    }

    public class SafeFilterResult : SafeData<FilterResult>
    {
        internal SafeFilterResult(FilterResult target) : base(target) { }
    }

    public class SafeFloatImageUpdaterResult : SafeData<FloatImageUpdaterResult>
    {
        internal SafeFloatImageUpdaterResult(FloatImageUpdaterResult target) : base(target) { }
    }

    public class SafeImageOperationResult : SafeData<ImageOperationResult>
    {
        internal SafeImageOperationResult(ImageOperationResult target) : base(target) { }

        public unsafe SafeImage Image { get { return new SafeImage(*Target.OperationResult); } }
    }

    public class SafeMosseTrackerResult : SafeData<MosseTrackerResult>
    {
        internal SafeMosseTrackerResult(MosseTrackerResult target) : base(target) { }

        public Interop.ShortRectPair Bbox { get { return MosseRects.ToShort(Target.Bbox); } }
        public bool IsTracking { get { return Target.IsTracking; } }
    }

    public class SafeOFCResult : SafeData<OFCResult>
    {
        internal SafeOFCResult(OFCResult target) : base(target) { }
    }

    public class SafeOFLineResult : SafeData<OFLineResult>
    {
        internal SafeOFLineResult(OFLineResult target) : base(target) { }
    }

    public class SafeRectExtractorResult : SafeData<RectExtractorResult>
    {
        internal SafeRectExtractorResult(RectExtractorResult target) : base(target) { }
    }

    public class SafeTransformResult : SafeData<TransformResult>
    {
        internal SafeTransformResult(TransformResult target) : base(target) { }
    }

    /// <summary>
    /// Input of one tracker update: the frame and, when not empty, the region to (re)start on.
    /// </summary>
    public class SafeMosseTrackerData : SafeData<MosseTrackerData>
    {
        public SafeMosseTrackerData(SafeImage image, Interop.ShortRectPair region)
        {
            Target = new MosseTrackerData { Frame = image.Target, Bbox = MosseRects.ToAbs(region) };
        }
    }

    internal static class MosseRects
    {
        public static AbsRect ToAbs(Interop.ShortRectPair r)
        {
            return new AbsRect { Pos = new AbsPoint { X = r.Offset.Left, Y = r.Offset.Top }, Size = new AbsSize { Width = r.Size.Width, Height = r.Size.Height } };
        }

        public static Interop.ShortRectPair ToShort(AbsRect r)
        {
            return new Interop.ShortRectPair
            {
                Offset = new Interop.ShortOffset { Left = (short)r.Pos.X, Top = (short)r.Pos.Y },
                Size = new Interop.ShortSize { Width = (short)r.Size.Width, Height = (short)r.Size.Height }
            };
        }
    }
}
