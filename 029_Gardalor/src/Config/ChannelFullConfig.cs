using System;
using Gardalor.Config;

namespace ServerCore
{
	/// <summary>A channel's settings as the channels config reader finds them, with its bindings (server, rights).</summary>
	[Serializable]
	public class ChannelFullConfig
	{
		public SecChannel ChDef { get; set; }
		public ChannelBindings Bindings { get; set; }
	}
}
