using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Gardalor.Config;
using Gardalor.IpDevices.Registration;
using Gardalor.PluginHosting;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;

namespace Gardalor.IpDevices
{
	/// <summary>
	/// The server's device types: the camera driver plug-ins (the kit's IPlugin, found by the server's
	/// plug-in loader) register their formats with it as their host, and a channel's camera service
	/// is made by the driver of the channel's device type. It also answers for the analysts the
	/// loader registered, by analyst id.
	/// </summary>
	public partial class DeviceTypeRegistry : IPluginHost
	{
		private static readonly DeviceTypeRegistry Instance = new DeviceTypeRegistry();

		private readonly object _sync = new object();
		private readonly Dictionary<Guid, List<FormatRequest>> _formats = new Dictionary<Guid, List<FormatRequest>>();
		private PluginRegistry _analysts;
		private IPlugin _initializing;

		public static DeviceTypeRegistry GetWrapper()
		{
			return Instance;
		}

		/// <summary>The device types, by id, with the driver that registered them.</summary>
		public Dictionary<Guid, DeviceTypePlugin> PluginsMap { get; } = new Dictionary<Guid, DeviceTypePlugin>();

		/// <summary>For each device type, its formats that carry sound, with the stream types the driver serves for them.</summary>
		public Dictionary<Guid, Dictionary<VideoStreamFormats, SoundStreamWorkInfo>> SoundStreamsWorkInfo { get; } =
			new Dictionary<Guid, Dictionary<VideoStreamFormats, SoundStreamWorkInfo>>();

		/// <summary>The event types the drivers registered.</summary>
		public List<Type> EventTypes { get; } = new List<Type>();

		/// <summary>The analysts of the plug-in registry in use, by their Guid (a plug-in analyst that is no IChannelAnalyst needs the video frames: PluginAnalystServices).</summary>
		public Dictionary<Guid, AnalysisPluginInfo> AnalysisPluginsMap
		{
			get
			{
				var registry = _analysts;
				return registry == null
					? new Dictionary<Guid, AnalysisPluginInfo>()
					: registry.AnalystTypes.Where(t => t.IsDefined(typeof(GuidAttribute), false))
						.GroupBy(t => t.GUID).ToDictionary(g => g.Key, g => new AnalysisPluginInfo(
							typeof(HostHelpers.IChannelAnalyst).IsAssignableFrom(g.First()) ? g.First() : typeof(HostHelpers.PluginAnalystServices)));
			}
		}

		/// <summary>The analysts are those the server's plug-in registry holds.</summary>
		public void UseAnalysts(PluginRegistry registry)
		{
			_analysts = registry;
		}

		/// <summary>
		/// Initialises every driver plug-in of the assembly with this registry as its host; returns how
		/// many were registered. A driver already registered (same Id) is not initialised again.
		/// </summary>
		public int AddDrivers(Assembly assembly, Action<string> log)
		{
			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			int count = 0;
			foreach (var type in types.Where(t => t.IsClass && !t.IsAbstract && typeof(IPlugin).IsAssignableFrom(t)))
			{
				try
				{
					var plugin = (IPlugin)Activator.CreateInstance(type, true);
					if (AddDriver(plugin))
					{
						count++;
						log?.Invoke($"Driver plug-in registered: {plugin.Name} ({plugin.Id}), device types: {string.Join(", ", PluginsMap.Values.Where(p => p.PluginId == plugin.Id).Select(p => p.DevTypeId))}");
					}
				}
				catch (Exception e)
				{
					var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
					log?.Invoke($"Driver plug-in {type.FullName} not registered: {error.Message}");
				}
			}
			return count;
		}

		public bool AddDriver(IPlugin plugin)
		{
			lock (_sync)
			{
				if (PluginsMap.Values.Any(p => p.PluginId == plugin.Id))
					return false;
				_initializing = plugin;
				try
				{
					plugin.Initialize(this);
				}
				finally
				{
					_initializing = null;
				}
				return true;
			}
		}

		/// <summary>
		/// The channel's camera service, from the driver of its device type: the frame channel the driver
		/// gives for the channel's main stream format (or its first format) and connection parameters.
		/// </summary>
		public ICameraService CreateCameraService(SecChannel channelDef)
		{
			FormatRequest request;
			lock (_sync)
			{
				if (!_formats.TryGetValue(channelDef.DevTypeId, out var formats) || formats.Count == 0)
					throw new NotSupportedException($"No driver plug-in serves device type {channelDef.DevTypeId} of channel {channelDef.Name}");
				var mainFormat = channelDef.StreamsSettings.TryGetValue(StreamTypes.Main, out var main) && main.Parameters != null
					? main.Parameters.StreamFormat : VideoStreamFormats.NotSelected;
				request = formats.FirstOrDefault(f => f.Format == mainFormat) ?? formats[0];
			}
			var subStreams = channelDef.ExtractSubStreamParameters().ToList();
			// A channel whose config gives no main stream settings is opened with the driver's format.
			if (!subStreams.Any(s => s.StreamType == StreamTypes.Main))
				subStreams.Add(new SubStreamParameters(StreamTypes.Main) { StreamFormat = request.Format });
			var channel = request.Callback(channelDef.ExtractConnectionParameters(), subStreams.ToArray());
			return new KitCameraService((StreamingChannel)channel);
		}

		void IPluginHost.AddFormat(FormatRequest request)
		{
			lock (_sync)
			{
				if (!_formats.TryGetValue(request.Id, out var formats))
					_formats[request.Id] = formats = new List<FormatRequest>();
				formats.RemoveAll(f => f.Format == request.Format);
				formats.Add(request);

				// What the driver's channel of this format serves, from a channel made without a camera.
				StreamingChannel probe;
				try
				{
					probe = request.Callback(null, new SubStreamParameters[0]) as StreamingChannel;
				}
				catch (Exception)
				{
					probe = null;
				}
				var served = probe == null ? 0 : probe.ChannelTypeMap.Where(p => p.Value != null).Aggregate((ChannelStreamTypes)0, (all, p) => all | p.Key);
				if (!PluginsMap.TryGetValue(request.Id, out var deviceType))
					PluginsMap[request.Id] = deviceType = new DeviceTypePlugin(request.Id, _initializing?.Id ?? Guid.Empty, _initializing?.Name);
				deviceType.Formats.Add(request.Format);
				deviceType.Flags |= DevType_Capabilities.SupportsCameras;
				if ((served & ChannelStreamTypes.AlternativeVideo) != 0)
					deviceType.Flags |= DevType_Capabilities.SupportsAlternativeVideoStream;
				if (probe is IAsyncCapabilityQuery)
					deviceType.Flags |= DevType_Capabilities.GettingCapabilitiesSupports;

				if ((served & ChannelStreamTypes.OutputSound) != 0)
					deviceType.OutputSoundCodec = probe.OutputSoundCodec;
				if (!SoundStreamsWorkInfo.TryGetValue(request.Id, out var sound))
					SoundStreamsWorkInfo[request.Id] = sound = new Dictionary<VideoStreamFormats, SoundStreamWorkInfo>();
				if ((served & (ChannelStreamTypes.MainSound | ChannelStreamTypes.AlternativeSound)) != 0)
					sound[request.Format] = new SoundStreamWorkInfo(served);
			}
		}

		void IPluginHost.RegisterEventType(Type eventType)
		{
			lock (EventTypes)
				EventTypes.Add(eventType);
		}

		Mp4Boxes.ILogger IPluginHost.GetLogger() => new KitLogger("Drivers");

		ISettings IPluginHost.GetSettings() => KitSettings.Instance;

		IStringTransformer IPluginHost.GetStringTransformer() => KitSettings.Instance;
	}

	/// <summary>A device type: the driver plug-in that registered it, its formats and capability flags.</summary>
	public class DeviceTypePlugin
	{
		public DeviceTypePlugin(Guid devTypeId, Guid pluginId, string pluginName)
		{
			DevTypeId = devTypeId;
			PluginId = pluginId;
			PluginName = pluginName;
		}

		public Guid DevTypeId { get; }

		public Guid PluginId { get; }

		public string PluginName { get; }

		public DevType_Capabilities Flags { get; set; }

		public List<VideoStreamFormats> Formats { get; } = new List<VideoStreamFormats>();

		/// <summary>The codec the device type's speaker takes (its driver serves an output sound stream); null when none.</summary>
		public Gardalor.IpDevices.OutputSoundCodecs.OutputSoundCodec OutputSoundCodec { get; set; }
	}

	/// <summary>The sound of a device type's format: the stream types its driver serves.</summary>
	public class SoundStreamWorkInfo
	{
		public SoundStreamWorkInfo(ChannelStreamTypes channelStreamTypes)
		{
			StreamInfo = new ChannelStreamInfo { ChannelStreamTypes = channelStreamTypes };
		}

		public ChannelStreamInfo StreamInfo { get; }
	}

	public class ChannelStreamInfo
	{
		public ChannelStreamTypes ChannelStreamTypes { get; set; }
	}

	/// <summary>A registered analyst: the type the server creates per channel.</summary>
	public class AnalysisPluginInfo
	{
		public AnalysisPluginInfo(Type analysisServicesFactoryType)
		{
			AnalysisServicesFactoryType = analysisServicesFactoryType;
		}

		public Type AnalysisServicesFactoryType { get; }
	}
}
