using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
	/// <summary>
	/// The channels' bindings (server, reserve, replication and analytics servers, forbidden groups)
	/// as the XML config stores them (ChannelsBindings is a dictionary, which the XML serializer
	/// skips): a config read from its file keeps which server runs each channel and who may watch it.
	/// </summary>
	public partial class CommonConfig
	{
		public ChannelBindingsEntry[] ChannelsBindingsData
		{
			get => ChannelsBindings.Select(pair => new ChannelBindingsEntry { ChannelId = pair.Key, Bindings = pair.Value }).ToArray();
			set
			{
				foreach (var entry in value ?? new ChannelBindingsEntry[0])
					if (entry?.Bindings != null)
						ChannelsBindings[entry.ChannelId] = entry.Bindings;
			}
		}

		/// <summary>One channel's bindings in the XML config.</summary>
		[Serializable]
		public class ChannelBindingsEntry
		{
			public Guid ChannelId { get; set; }

			public ChannelBindings Bindings { get; set; }
		}
	}
}
