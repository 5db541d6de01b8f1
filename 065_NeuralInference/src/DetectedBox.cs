namespace NeuralInference {
	/// <summary>
	/// One detection. ClassId is the index of the strongest output and Score is its confidence.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
	internal struct DetectedBox {
		/// <summary>Координаты коробки.</summary>
		public NormalizedRect Rect;

		/// <summary>Номер нейрона с максимальным значением в данных полученных при инференсе.</summary>
		public int ClassId;

		/// <summary>Вероятность того, что распознанный в коробке <see cref="Rect"/> класс назначен верно.</summary>
		public float Score;
	}
}
