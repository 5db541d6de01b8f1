namespace NeuralInference {
	/// <summary>
	/// Count boxes at Boxes. Both are owned by native code.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
	internal struct BoxDetectionResult {
		/// <summary>Количество коробок в наборе <see cref="Boxes"/></summary>
		public int Count;

		/// <summary>Указатель на набор найденных коробок</summary>
		public unsafe DetectedBox* Boxes;
	}
}
