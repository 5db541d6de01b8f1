using System;
using Gardalor.Config;

namespace ServerCore
{
	/// <summary>A channel's settings as the channels config reader finds them.</summary>
	[Serializable]
	public class ChannelFullConfig
	{
		public SecChannel ChDef { get; set; }
	}
}
