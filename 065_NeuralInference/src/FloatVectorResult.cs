/*
 * A native float buffer of Length items returned by prediction calls, released with the matching
 * DisposeFloatVector.
 */
namespace NeuralInference {
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
	internal struct FloatVectorResult {
		/// <summary>Длина <see cref="Values"/>.</summary>
		public int Length;

		/// <summary>Элементы неуправляемого <c>std::vector&lt;float&gt;</c>.</summary>
		public unsafe float* Values;
	}
}
