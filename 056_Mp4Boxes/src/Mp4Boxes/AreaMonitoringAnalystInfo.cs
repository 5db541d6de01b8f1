/*
 * Supplies the area monitoring analyst's identity to AnalystInfoBase. Each override returns a
 * readonly field set at construction: a fixed id, a name localization key and an empty
 * description.
 */
using System;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class AreaMonitoringAnalystInfo : ArchiveReadContext.AnalystInfoBase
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

		private readonly Guid analystId = AnalystIds.AnalystIdSlot4;
		private readonly string analystNameKey = "Plugins.Cameras.Analysts.AreaMonitoringAnalystName";
		private readonly string description = string.Empty;
	}
}
