/*
 * Serializable pair of public integer bounds; neither constructor requires Min not to exceed Max.
 */
using System;

using Gardalor.Common;

namespace Gardalor.Util
{
	[SerializationMarker]
	[Serializable]
	public class IntRange
	{
		public int Min;

		public int Max;

		public IntRange()
		{
		}

		public IntRange(int min, int max)
		{
			Min = min;
			Max = max;
		}
	}
}
