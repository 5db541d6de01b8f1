/*
 * Supplies the object counter analyst's identity to AnalystInfoBase. Readonly fields set at
 * construction hold the id, the name localization key and an empty description, and the overrides
 * return them.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class ObjectCounterAnalystInfo : ArchiveReadContext.AnalystInfoBase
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

		private readonly Guid analystId = AnalystIds.AnalystIdSlot14;
		private readonly string analystNameKey = "Plugins.Cameras.Analysts.ObjectCounterAnalystName";
		private readonly string description = string.Empty;
	}
}
