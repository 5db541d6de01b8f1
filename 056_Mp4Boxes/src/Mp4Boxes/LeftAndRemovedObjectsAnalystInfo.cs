/*
 * Gives AnalystInfoBase the identity of the analyst behind the left and removed object events. The
 * id, name localization key and empty description are readonly fields returned as they are.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class LeftAndRemovedObjectsAnalystInfo : ArchiveReadContext.AnalystInfoBase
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

		private readonly Guid analystId = AnalystIds.AnalystIdSlot11;
		private readonly string analystNameKey = "Plugins.Cameras.Analysts.LeftAndRemovedObjectsAnalystName";
		private readonly string description = string.Empty;
	}
}
