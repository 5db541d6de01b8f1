using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace Gardalor.Config
{
	/// <summary>The channels of the server's common config (as the config controller or reader has it now).</summary>
	public class ChannelsConfigReader : IChannelsConfigReader
	{
		private readonly Func<CommonConfig> _config;

		public ChannelsConfigReader(ICommonConfigController controller)
		{
			_config = controller.GetCommonConfig;
		}

		public ChannelsConfigReader(ICommonConfigReader reader)
		{
			_config = reader.GetCommonConfig;
		}

		public IEnumerable<SecChannel> SecChannels =>
			(IEnumerable<SecChannel>)_config()?.ChannelsConfig.SecChannels ?? new List<SecChannel>();

		public ChannelFullConfig FindChannelConfig(Guid channelId)
		{
			var config = _config();
			var channel = config?.ChannelsConfig.GetChannel(channelId);
			return channel == null ? null : new ChannelFullConfig { ChDef = channel, Bindings = config.TryGetBindings(channelId) };
		}

		/// <summary>Which server a pushed channel belongs to (the push camera service asks it): this reader.</summary>
		public object ServerForChannelResolver => this;
	}

	/// <summary>The servers of the server's common config.</summary>
	public class MultiServerConfigReader : IMultiServerConfigReader
	{
		private readonly ICommonConfigReader _reader;

		public MultiServerConfigReader(ICommonConfigReader reader)
		{
			_reader = reader;
		}

		public bool ConfigExists => _reader.GetCommonConfig() != null;

		public IEnumerable<SecServer> Servers => _reader.GetCommonConfig()?.Servers ?? new List<SecServer>();

		public string GetServerName(Guid serverId) => _reader.GetCommonConfig()?.GetServerOrNull(serverId)?.Name;
	}

}

namespace App.Secrets
{
	using Gardalor.Config;

	/// <summary>
	/// The members the real-time core calls on the config contracts in the form it calls them: the
	/// server of an id, whether a channel exists, the config controller's synchronized block and the
	/// reserving logic's start of a reserve (both the implementation's own method).
	/// </summary>
	internal static class RealTimeConfigExtensions
	{
		public static SecServer FindServer(this IMultiServerConfigReader reader, Guid serverId) =>
			reader.Servers.FirstOrDefault(x => x != null && x.Id == serverId);

		public static bool IsChannelExist(this IChannelsConfigReader reader, Guid channelId) =>
			reader.FindChannelConfig(channelId) != null;

		/// <summary>Runs the action under the controller's config lock (its SynchronizedBlock); under a lock of the controller when it has none.</summary>
		public static void SynchronizedBlock(this ICommonConfigController controller, Action action)
		{
			var method = controller.GetType().GetMethod("SynchronizedBlock", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(Action) }, null);
			if (method != null)
			{
				try
				{
					method.Invoke(controller, new object[] { action });
				}
				catch (TargetInvocationException ex) when (ex.InnerException != null)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
				return;
			}
			lock (controller)
				action();
		}

		/// <summary>The reserving logic's start of a reserve for the channel; false when it has none.</summary>
		public static bool StartReserveUnavailableServers(this IServerReserving reserving, Guid channelId)
		{
			var method = reserving.GetType().GetMethod("StartReserveUnavailableServers", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(Guid) }, null);
			return method != null && (bool)method.Invoke(reserving, new object[] { channelId });
		}
	}
}

namespace Gardalor.RealTimeFrameProviding
{
	// InfoChannelRequest, SubscribeEventsRequest, KeepAliveEvent (Gardalor.ClientServer) and ClientLimitExceededEvent are
	// 029's (one copy for the server here and the client, 053's InfoChannel).

	/// <summary>The server's message to the operators (its code), raised when the licence key stops answering.</summary>
	[Serializable]
	public class ServerUcmMessageEvent : RawEvent
	{
		public ServerUcmMessageEvent(int messageCode, Guid messageId)
		{
			MessageCode = messageCode;
			MessageId = messageId;
		}

		public int MessageCode { get; }

		public Guid MessageId { get; }
	}

	/// <summary>The server's message pushed to the operators' devices when the licence key stops answering.</summary>
	[Serializable]
	public class ServerFcmMessageEvent : RawEvent
	{
	}
}

namespace Gardalor
{
	/// <summary>The events queued for one client's info channel (oldest dropped when full).</summary>
	public class InfoChannelEventQueue : CommonTools.DataQueue.DataQueue<CoreEvent>
	{
		public InfoChannelEventQueue(int capacity)
			: base(capacity)
		{
		}
	}
}

namespace Gardalor.ClientServer
{
	/// <summary>A request the server refuses, with the reason told to the client.</summary>
	public class ServerRequestErrorException : Exception
	{
		public ServerRequestErrorException(string message) : base(message)
		{
		}
	}
}

namespace LocalizedTexts
{
	/// <summary>The texts of the info channel's answers (008 language file).</summary>
	internal static class InfoChannelTexts
	{
		/// <summary>No info channel of the id runs on the server.</summary>
		public static string InfoChannelNotFound() => Localization.LocalizationStore.GetInstance().GetString("Server.InfoChannel.NotFound");
	}
}
