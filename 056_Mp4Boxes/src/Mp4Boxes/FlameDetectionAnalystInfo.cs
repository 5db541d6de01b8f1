/*
 * Provides the flame detection analyst's id, name localization key and description to
 * AnalystInfoBase. All three come from readonly fields set at construction, and the description is
 * empty.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class FlameDetectionAnalystInfo : ArchiveReadContext.AnalystInfoBase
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

		private readonly Guid analystId = AnalystIds.AnalystIdSlot13;
		private readonly string analystNameKey = "Plugins.Cameras.Analysts.FlameDetectionAnalystName";
		private readonly string description = string.Empty;
	}
}
