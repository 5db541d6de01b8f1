/*
 * Declares the native factories of Bricks.Invokators64, one per kind of processor, updatable or
 * tracker. Each factory reads an options struct through a pointer and writes the new native handle
 * to its out parameter. The wrappers call them from CreateTarget with the options pinned by
 * Initializable.Initialize, so the pointer is valid only during the call, and the handle is later
 * used with the calls in Import.
 */
using System;
using System.Runtime.InteropServices;
using Analysis.Base;

namespace Analysis.Bricks
{
    internal class ImportDeclarations
    {
#region BinaryProcessor
        /// <summary>
        /// Called from CVImageAbsSubtractor with BinaryImageOperationOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVImageAbsSubtractor(out IntPtr processor, BinaryImageOperationOptions* opt);
#endregion

#region CVKMeanColorComparer
        /// <summary>
        /// Called from CVKMeanColorExtractor.CreateTarget with its KMeanOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVKMeanColorExtractor(out IntPtr processor, KMeanOptions* opt);
#endregion

#region CVContourCalculator
        /// <summary>
        /// Called from CVContourCalculator.CreateTarget with ContourCalcingOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVContourCalculator(out IntPtr processor, ContourCalcingOptions* opt);
#endregion

#region CVContourRateCalculator
        /// <summary>
        /// Called from CVContourRateCalculator.CreateTarget with ContourRateMeasuringOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVContourRateCalculator(out IntPtr processor, ContourRateMeasuringOptions* opt);
#endregion

#region CVColorCalculator
        /// <summary>
        /// Called from CVColorCalculator, even though the export is named Comparator.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVColorComparator(out IntPtr processor, ColorComparingOptions* opt);
#endregion

#region CVBackgroundModel
        /// <summary>
        /// Called from CVBackgroundModel; the handle backs an Updatable wrapper, not a Processor.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVBackgroundModel(out IntPtr background, BackgroundOptions* opt);
#endregion

#region Static object detection
        /// <summary>
        /// Static object detector factory that takes SODOptions, the same options struct as the
        /// next factory.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVStaticObjectDetectorYast(out IntPtr sod, SODOptions* opt);

        /// <summary>
        /// Second static object detector factory, reading the same SODOptions layout.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVStaticObjectDetectorYang(out IntPtr sod, SODOptions* opt);
#endregion


#region CVClassifier
        /// <summary>
        /// EntryPoint binds the managed name CreateCVHogSvmHumanClassifer to the export
        /// CreateCVHogSvmHumanClassifier, so renaming the method leaves the binding unchanged,
        /// while editing EntryPoint changes the export looked up.
        /// </summary>
        [DllImport("Bricks.Invokators64", EntryPoint = "CreateCVHogSvmHumanClassifier", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVHogSvmHumanClassifer(out IntPtr cls, ClassificationOptions* opt);
        /// <summary>
        /// Called from CascadeClassifier; it shares ClassificationOptions with the factory above.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVCascadeClassifier(out IntPtr cls, ClassificationOptions* opt);
#endregion

#region CVDenseOpticalFlowCalculator
        /// <summary>
        /// Called from CVDenseOpticalFlowCalculator with OFCOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVDenseOpticalFlowCalculator(out IntPtr ofc, OFCOptions* opt);
#endregion

#region CVOpticalFlowLineProcessor
        /// <summary>
        /// Called from CVOpticalFlowLineProcessor with OFLineOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVOpticalFlowLineProcessor(out IntPtr oflp, OFLineOptions* opt);
#endregion

#region CVRectExtractor
        /// <summary>
        /// Called from CVRectExtractor with RectExtractorOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVRectExtractor(out IntPtr rectex, RectExtractorOptions* opt);
#endregion

#region CVClustererContours
        /// <summary>
        /// Called from CVClustererContours; it shares ClustererOptions with the blob factory below.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVClustererContours(out IntPtr rectex, ClustererOptions* opt);
#endregion

#region CVClustererBlobs
        /// <summary>
        /// Blob clusterer factory that takes the same ClustererOptions as the contour clusterer.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVClustererBlobs(out IntPtr rectex, ClustererOptions* opt);
#endregion

#region CVDepthMapCalc
        /// <summary>
        /// Depth map factory taking DepthMapCalcOptions; the SGBM factory below reads the same
        /// struct.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVDepthMapCalcStereoBM(out IntPtr rectex, DepthMapCalcOptions* opt);
        /// <summary>
        /// Alternative depth map factory over the same DepthMapCalcOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVDepthMapCalcStereoSGBM(out IntPtr rectex, DepthMapCalcOptions* opt);
#endregion

#region CVFastNlMeansDenoisingFilter
        /// <summary>
        /// Called from CVFastNlMeansDenoisingFilter with FilterOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVFastNlMeansDenoisingFilter(out IntPtr rectex, FilterOptions* opt);
#endregion

#region CustomDepthMapSmootherBlock
        /// <summary>
        /// Called from CustomFloatImageUpdaterBlock with FloatImageSmoothOptions; the handle backs
        /// an Updatable wrapper.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCustomDepthMapSmootherBlock(out IntPtr rectex, FloatImageSmoothOptions* opt);
#endregion

#region CVContourIntersectionProcessor
        /// <summary>
        /// Called from CVContourIntersectionProcessor with ContourIntersectionProcessorOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVContourIntersectionProcessor(out IntPtr rectex, ContourIntersectionProcessorOptions* opt);
#endregion

#region CVContourMaskProcessor
        /// <summary>
        /// Called from CVContourMaskProcessor with ContourMaskProcessorOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVContourMaskProcessor(out IntPtr rectex, ContourMaskProcessorOptions* opt);
#endregion

#region CVAffineTransformProcessor
        /// <summary>
        /// Called from CVAffineTransformProcessor; it shares TransformOptions with the rotation
        /// factory.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVAffineTransformProcessor(out IntPtr rectex, TransformOptions* opt);
#endregion

#region CVRotationTransformProcessor
        /// <summary>
        /// Called from CVRotationTransformProcessor with the same TransformOptions layout as the
        /// affine factory.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVRotationTransformProcessor(out IntPtr rectex, TransformOptions* opt);
#endregion

#region CVVoLProcessor
     /// <summary>
     /// Called from CVVoLProcessor with plain ProcessOptions, as are the face, cosine and fire
     /// factories.
     /// </summary>
     [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVLaplacianVarianceProcessor(out IntPtr rectex, ProcessOptions* opt);
#endregion

#region CVFaceVoLProcessor
        /// <summary>
        /// Called from CVFaceVoLProcessor with plain ProcessOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVFaceLaplacianVarianceProcessor(out IntPtr rectex, ProcessOptions* opt);
#endregion

#region MosseTracker
        /// <summary>
        /// Called from MosseTracker; the handle backs an Updatable wrapper.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVMosseTracker(out IntPtr rectex, MosseTrackerOptions* opt);
#endregion

#region CVCosineSimilarity
        /// <summary>
        /// Called from CVCosineSimilarity with plain ProcessOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVCosineSimilarity(out IntPtr rectex, ProcessOptions* opt);
#endregion

#region CVFireProcessor
        /// <summary>
        /// Called from CVPixelwiseFireProcessor with plain ProcessOptions.
        /// </summary>
        [DllImport("Bricks.Invokators64", CallingConvention = CallingConvention.Cdecl)]
        public static unsafe extern void CreateCVPixelwiseFireProcessor(out IntPtr rectex, ProcessOptions* opt);
#endregion
    }
}
