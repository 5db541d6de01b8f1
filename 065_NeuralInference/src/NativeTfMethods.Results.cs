namespace NeuralInference {
    using System;
    using System.Runtime.InteropServices;
    using AnalyseTools.Exceptions;
    using AnalyseTools.NeuralNetworks.Structures;

    /// <summary>
    /// Managed helpers around the TensorFlow wrapper calls: status check and release of results.
    /// </summary>
    internal static unsafe partial class NativeTfMethods {
        /// <summary>
        /// Throws when the native call reports an error; with dispose set the pair is released first.
        /// </summary>
        public static void CheckResult(NativeHandlePair* result, string operation, bool dispose) {
            if (result == null) {
                throw new NnModelProcessException(operation + ": no result");
            }
            if (result->Context == null || result->Context->Status == ProcessStatus.Ok) {
                return;
            }
            var status = result->Context->Status;
            var text = result->Context->Text == null ? string.Empty : Marshal.PtrToStringAnsi((IntPtr)result->Context->Text);
            if (dispose) {
                DisposeProcessResult(result);
            }
            throw new NnModelProcessException(operation + ": " + status + " " + text);
        }

        public static void FreeHandlePair(NativeHandlePair* result) => DisposeProcessResult(result);

        public static void FreeFloatVector(FloatVectorResult* result) => DisposeFloatVector(result);

        public static void FreeResult(FloatVectorResult* result) => DisposeFloatVector(result);

        public static void FreeBoxResult(BoxDetectionResult* result) => DisposeBoxDetectionResult(result);

        public static NativeHandlePair* RunDetector(nint model, PatchOffset input) => DetectBoxes(model, input);

        public static NativeHandlePair* RunVectorModel(nint model, PackedHeader input) => PredictVector(model, input);

        public static NativeHandlePair* RunPatchDetector(nint model, WrappedHeader input, PatchDetectionBuffer detections) => GetPatchDetections(model, input, detections);
    }
}
