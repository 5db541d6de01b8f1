/*
 * Describes the audio detection analyst for AnalystInfoBase. Each override returns a readonly
 * field initialized once per instance: its id, its name localization key and an empty description.
 */
using System;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using Mp4Boxes;

namespace Mp4Boxes
{
	public class AudioDetectionAnalystInfo : ArchiveReadContext.AnalystInfoBase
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

		private readonly Guid analystId = AnalystIds.AnalystIdSlot5;
		private readonly string analystNameKey = "Plugins.Cameras.Analysts.AudioDetectionAnalystName";
		private readonly string description = String.Empty;
	}
}
