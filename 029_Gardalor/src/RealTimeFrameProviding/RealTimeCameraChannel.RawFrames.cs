using System;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>A running channel is the raw-frame provider of its camera.</summary>
	public partial class RealTimeCameraChannel : AppServices.IRawFramesProvider
	{
		public Guid SourceId => ChannelId;
	}
}
