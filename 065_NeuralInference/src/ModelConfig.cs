/*
 * Passed by value to CreateModel and TRTCreateEngine; the path fields are raw byte pointers, not
 * marshaled strings.
 */
namespace NeuralInference {
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal unsafe struct ModelConfig {
        public int DeviceIndex;

        public unsafe byte* ModelPath;
        public unsafe byte* ConfigPath;

        public int BatchSize;
    }
}
