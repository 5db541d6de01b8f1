using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
	/// <summary>
	/// One settings blob of a plug-in or event processor (bytes of SerializationHelper) keyed by its
	/// id, as the XML config stores the byte dictionaries it cannot write itself.
	/// </summary>
	[Serializable]
	public class StoredSettings
	{
		public Guid Id { get; set; }

		public byte[] Data { get; set; }

		public static StoredSettings[] From(Dictionary<Guid, byte[]> settings)
		{
			return settings?.Select(x => new StoredSettings { Id = x.Key, Data = x.Value }).ToArray() ?? new StoredSettings[0];
		}

		public static void Into(Dictionary<Guid, byte[]> settings, StoredSettings[] stored)
		{
			settings.Clear();
			foreach (var item in stored ?? new StoredSettings[0])
				settings[item.Id] = item.Data;
		}
	}
}
