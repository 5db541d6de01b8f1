/*
 * Serializable start time, end time and integer objectsNum held in public fields. The
 * parameterless constructor leaves both times at DateTime.MinValue and the count at zero.
 */
using System;

using Gardalor.Common;

namespace Gardalor.Search
{
	[SerializationMarker]
	[Serializable]
	public class SearchParams
	{
		public DateTime fromTime;

		public DateTime toTime;

		public int objectsNum;

		public SearchParams(DateTime fromTime, DateTime toTime, int objectsNum)
		{
			this.fromTime = fromTime;
			this.toTime = toTime;
			this.objectsNum = objectsNum;
		}

		public SearchParams()
		{
		}
	}
}
