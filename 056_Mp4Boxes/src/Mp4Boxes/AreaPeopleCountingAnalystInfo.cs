/*
 * Reports the area people counting analyst's identity through AnalystInfoBase. The three overrides
 * return readonly fields fixed at construction, namely an id, a localization key for the name and
 * an empty description.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class AreaPeopleCountingAnalystInfo : ArchiveReadContext.AnalystInfoBase
	{
		public override Guid AnalystId()
		{
			return analystId;
		}

		public override string AnalystNameKey()
		{
			return analystNameKey;
		}

		public override string Description()
		{
			return description;
		}

		private readonly Guid analystId = AnalystIds.AnalystIdSlot10;
		private readonly string analystNameKey = "Plugins.Cameras.Analysts.AreaPeopleCountingAnalystName";
		private readonly string description = String.Empty;
	}
}
