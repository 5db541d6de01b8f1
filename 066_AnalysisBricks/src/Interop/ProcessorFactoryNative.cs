/*
 * Declares the native creators that turn an option struct into a processor handle. Every entry
 * uses the Cdecl convention, lives in Bricks.Invokators64 and returns void. The new handle is
 * written through the ref argument, so callers start it at zero and read it back afterwards. Each
 * creator takes a pointer to its own option type. Several creators share one option type, so one
 * struct layout can serve more than one processor.
 */
using System.Runtime.InteropServices;

namespace Analysis.Bricks.Interop
{
    #region WrapperClasses

    #region ProcessorsWithOptions

    internal class ProcessorFactoryNative
    {
        /// <summary>
        /// The par pointer must point at memory that stays fixed for the whole call, such as the
        /// pinned record that StructPinningBase.Initialize provides.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVImageAbsSubtractor(ref nint handle, SubtractorParameters* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVKMeanColorExtractor(ref nint handle, ColorExtractorParameters* par);

        /// <summary>
        /// This creator and the one after it take different option types, ContourParameters and
        /// ContourRateParameters.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVContourCalculator(ref nint handle, ContourParameters* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVContourRateCalculator(ref nint handle, ContourRateParameters* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVColorComparator(ref nint handle, ColorComparatorParameters* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVBackgroundModel(ref nint handle, IndexedRange* par);

        /// <summary>
        /// This creator and the next one both take MotionConfig, so the same option struct can feed
        /// either of them.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVStaticObjectDetectorYast(ref nint handle, MotionConfig* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVStaticObjectDetectorYang(ref nint handle, MotionConfig* par);

        /// <summary>
        /// The two ClassifierParameters creators can take the struct built by
        /// ProcessorConfiguration. Its ModelPath buffer must still be pinned, meaning Release has
        /// not yet been called, when they run.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVHogSvmHumanClassifier(ref nint handle, ClassifierParameters* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVCascadeClassifier(ref nint handle, ClassifierParameters* par);

        /// <summary>
        /// OpticalFlowParameters is also the option type of ResultMarshalBase stages.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVDenseOpticalFlowCalculator(ref nint handle, OpticalFlowParameters* par);

        /// <summary>
        /// This creator is the only one here that takes ScoreWrapper.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVOpticalFlowLineProcessor(ref nint handle, ScoreWrapper* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVRectExtractor(ref nint handle, RectExtractorParameters* par);

        /// <summary>
        /// The contour and blob clusterers share the BiasedScore option type.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVClustererContours(ref nint handle, BiasedScore* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVClustererBlobs(ref nint handle, BiasedScore* par);

        /// <summary>
        /// Both depth-map creators take StereoParameters.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVDepthMapCalcStereoBM(ref nint handle, StereoParameters* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVDepthMapCalcStereoSGBM(ref nint handle, StereoParameters* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVFastNlMeansDenoisingFilter(ref nint handle, DenoisingParameters* par);

        /// <summary>
        /// This is the only creator here whose name begins with Custom rather than CV. It takes
        /// KeyedCount.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCustomDepthMapSmootherBlock(ref nint handle, KeyedCount* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVContourIntersectionProcessor(ref nint handle, ScoreHolder* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVContourMaskProcessor(ref nint handle, ScaledScore* par);

        /// <summary>
        /// The affine and rotation creators share ScoredRegion. RotationTransformProcessor casts
        /// its option pointer to that type before calling the next entry.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVAffineTransformProcessor(ref nint handle, ScoredRegion* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVRotationTransformProcessor(ref nint handle, ScoredRegion* par);

        /// <summary>
        /// LaplacianVarianceProcessor.CreateHandle calls this entry with its option pointer cast to
        /// ScoredValue.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVLaplacianVarianceProcessor(ref nint handle, ScoredValue* par);

        /// <summary>
        /// This entry and the later cosine-similarity and fire-processor creators also take
        /// ScoredValue, the same layout the Laplacian variance creator uses.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVFaceLaplacianVarianceProcessor(ref nint handle, ScoredValue* par);

        /// <summary>
        /// This is the only creator here that takes TrackingSettings.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVMosseTracker(ref nint handle, TrackingSettings* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVCosineSimilarity(ref nint handle, ScoredValue* par);

        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void CreateCVPixelwiseFireProcessor(ref nint handle, ScoredValue* par);
    }

    #endregion

    #endregion
}
