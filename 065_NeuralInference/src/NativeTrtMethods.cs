/*
 * Cdecl P/Invoke bindings into the ModelWrappersTRT native library. An engine is built from a
 * ModelConfig, and contexts are then spawned from that engine with a device index, batch size and
 * options. Prediction and detection calls run against a context. Results come back as native
 * pointers, each freed with the Dispose function of matching type declared here in the same
 * library. Engines, contexts and device info each have their own release call.
 */
namespace NeuralInference {
    internal static class NativeTrtMethods {
        /// <summary>
        /// Returns an opaque engine handle, which TRTSpawnContext consumes and DisposeTRTEngine
        /// releases.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "TRTCreateEngine", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint TRTCreateEngine(ModelConfig config);

        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "DisposeTRTEngine", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void DisposeTRTEngine(nint engine);

        /// <summary>
        /// Takes the handle from TRTCreateEngine and returns the context handle used by TRTPredict,
        /// TRTDetect and TRTPredict4Vector.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "TRTSpawnContext", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern nint TRTSpawnContext(int deviceIndex, nint engine, int batchSize, int options);

        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "DisposeTRTContext", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void DisposeTRTContext(nint context);

        /// <summary>
        /// The returned FloatVectorResult is freed with DisposeFloatVector below.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "TRTPredict", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe FloatVectorResult* TRTPredict(nint context, PredictionRequest request);

        /// <summary>
        /// The returned BatchBoxResult is freed with DisposeBatchBoxDetectionResult below.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "TRTDetect", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe BatchBoxResult* TRTDetect(nint context, DetectionInput input);

        /// <summary>
        /// The input is a batch of FloatVectorResult records, the same type that TRTPredict
        /// returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "TRTPredict4Vector", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe FloatVectorResult* TRTPredict4Vector(nint context, VectorBatchInput input);

        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "DisposeBatchBoxDetectionResult", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeBatchBoxDetectionResult(BatchBoxResult* result);

        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "DisposeFloatVector", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeFloatVector(FloatVectorResult* result);

        /// <summary>
        /// Unlike the ModelWrappersTF binding, this takes no processor handle; free the result with
        /// DisposeComputeDeviceInfo.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "GetComputeDevices", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe ComputeDeviceInfo* GetComputeDevices();

        [System.Runtime.InteropServices.DllImport("ModelWrappersTRT", EntryPoint = "DisposeComputeDeviceInfo", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern unsafe void DisposeComputeDeviceInfo(ComputeDeviceInfo* info);
    }
}
