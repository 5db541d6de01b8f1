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

        public AbsRect Bbox { get { return Target.Bbox; } }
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
}
