/*
 * Visualization event with a list of Guid and long pairs; the list passed to the constructor is
 * kept as is and returned by ZoneData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Markers;

namespace PlateRecognition.Events
{
	[Serializable, Guid("80F36AAD-B4C1-49B5-8069-7084F1AB027B"), EventMarker]
	public class ZoneCountUpdatedVisualizationEvent : RawEvent
	{
		/// <summary>
		/// The same list object the caller passed, so later changes to it show through ZoneData.
		/// </summary>
		private List<Tuple<Guid, long>> _zoneData;

		public List<Tuple<Guid, long>> ZoneData => _zoneData;

		public ZoneCountUpdatedVisualizationEvent(List<Tuple<Guid, long>> zoneData)
		{
			_zoneData = zoneData;
		}
	}
}
