using System;
using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config.CameraStreams
{
	/// <summary>
	/// Reads the roles of a camera's streams from its config: the enabled streams whose settings name
	/// the role (in stream order); with none, the main stream serves it. The multicast ports are the
	/// server's (MulticastPorts); a stream type without one has port 0 (no multicast).
	/// </summary>
	public class CameraStreamSettingsProvider : ICameraStreamSettingsProvider
	{
		private readonly IChannelsConfigReader _channelsConfigReader;

		public CameraStreamSettingsProvider(IChannelsConfigReader channelsConfigReader)
		{
			_channelsConfigReader = channelsConfigReader;
		}

		public Dictionary<StreamTypes, int> MulticastPorts { get; } = new Dictionary<StreamTypes, int>();

		private IEnumerable<KeyValuePair<StreamTypes, CameraStreamSettings>> EnabledStreams(Guid cameraId)
		{
			var config = _channelsConfigReader.FindChannelConfig(cameraId);
			if (config == null || config.ChDef == null || config.ChDef.StreamsSettings == null)
				return Enumerable.Empty<KeyValuePair<StreamTypes, CameraStreamSettings>>();
			return config.ChDef.StreamsSettings.Where(s => s.Value != null && s.Value.IsEnabled).OrderBy(s => s.Key);
		}

		public List<StreamTypes> GetAllStreamTypesByRole(Guid cameraId, CameraStreamRole role)
		{
			var streams = EnabledStreams(cameraId).Where(s => s.Value.StreamRoles.Contains(role)).Select(s => s.Key).ToList();
			if (streams.Count == 0)
				streams.Add(StreamTypes.Main);
			return streams;
		}

		public StreamTypes GetAnyStreamTypeByRole(Guid cameraId, CameraStreamRole role)
		{
			return GetAllStreamTypesByRole(cameraId, role)[0];
		}

		public IEnumerable<StreamTypes> GetEnabledStreamTypes(Guid cameraId)
		{
			// A channel whose config keeps no stream settings runs its main stream (as the roles above).
			var config = _channelsConfigReader.FindChannelConfig(cameraId);
			if (config?.ChDef != null && (config.ChDef.StreamsSettings == null || config.ChDef.StreamsSettings.Count == 0))
				return new List<StreamTypes> { StreamTypes.Main };
			return EnabledStreams(cameraId).Select(s => s.Key).ToList();
		}

		public int GetMulticastPort(StreamTypes streamType)
		{
			return MulticastPorts.TryGetValue(streamType, out var port) ? port : 0;
		}
	}
}
