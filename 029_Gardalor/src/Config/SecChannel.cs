using System;

namespace Gardalor.Config
{
	/// <summary>A channel (camera) of the config.</summary>
	[Serializable]
	public class SecChannel
	{
		public Guid Id { get; set; }

		public string Name { get; set; }

		public bool IsDisabled { get; set; }

		public bool MulticastEnabled { get; set; }
	}
}
