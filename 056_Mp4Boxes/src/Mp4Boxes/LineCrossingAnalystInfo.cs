/*
 * Exposes the line crossing analyst's id, name localization key and description through
 * AnalystInfoBase. Each override returns a readonly field set at construction, and the description
 * is empty.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class LineCrossingAnalystInfo : ArchiveReadContext.AnalystInfoBase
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

		private readonly Guid analystId = AnalystIds.AnalystIdSlot2;
		private readonly string analystNameKey = "Plugins.Cameras.Analysts.LineCrossingDetectionAnalystName";
		private readonly string description = string.Empty;
	}
}
