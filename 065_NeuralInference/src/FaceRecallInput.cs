/*
 * Passed by value to GetFaceRecallMultiple: one packed input plus Count normalized rectangles
 * starting at Regions.
 */
namespace NeuralInference {
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal struct FaceRecallInput {
        /// <summary>Обрабатываемые данные.</summary>
        public PackedHeader Input;

        public int Count;
        public unsafe NormalizedRect* Regions;
    }
}
