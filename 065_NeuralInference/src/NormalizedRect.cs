namespace NeuralInference {
	/// <summary>
	/// Box in normalized coordinates. The layout of four floats has to match the native struct.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
	internal struct NormalizedRect {
		/// <summary>X-координата угла коробки.</summary>
		public float X;

		/// <summary>Y-координата угла коробки.</summary>
		public float Y;

		/// <summary>Ширина коробки.</summary>
		public float Width;

		/// <summary>Высота коробки.</summary>
		public float Height;
	}
}
