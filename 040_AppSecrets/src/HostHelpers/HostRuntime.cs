using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Gardalor;
using Gardalor.RealTimeFrameProviding;

namespace HostHelpers
{
	/// <summary>The server's log under the names the real-time core calls (over AppServices.Logger).</summary>
	public class AppLogger
	{
		public static void LogException(Exception exception, string message) => AppServices.Logger.LogException(exception, message);

		public static void ExmRWlpQOA(Exception exception, string code) => AppServices.Logger.LogException(exception, code);

		public static void Error(string message) => AppServices.Logger.LogError(message);

		public static void tVbRvDa778(string message) => AppServices.Logger.LogError(message);

		public static void Warn(string message) => AppServices.Logger.GetMainLogger().Warn(message);

		/// <summary>The named log of a component.</summary>
		public static DiagnosticLog P5eRGA8CXg(string name) => new DiagnosticLog(AppServices.Logger.GetLogger(name));
	}

	/// <summary>A component's log: debug, warning and info lines.</summary>
	public class DiagnosticLog
	{
		private readonly Abstractions.ComponentLogger _log;

		public DiagnosticLog(Abstractions.ComponentLogger log)
		{
			_log = log;
		}

		public void Ycx57EqdO0J(string message)
		{
			if (AppServices.Logger.IsDebugEnabled())
				_log.Info(message);
		}

		public void JKJ57BlyxgT(string message) => _log.Warn(message);

		public void VeK570Na9GU(string message) => _log.Info(message);
	}

	/// <summary>
	/// Writes a status line to the log at most once per interval (a forced line always); with
	/// onlyChanges, a line equal to the last one written is skipped until the interval passes.
	/// </summary>
	public class StatusReporter
	{
		private readonly Abstractions.ComponentLogger _log;
		private readonly int _intervalMs;
		private readonly bool _onlyChanges;
		private int _lastTick;
		private bool _written;
		private string _last;

		public StatusReporter(string name, int intervalMs, bool onlyChanges)
		{
			_log = AppServices.Logger.GetLogger(name);
			_intervalMs = intervalMs;
			_onlyChanges = onlyChanges;
		}

		public void Snng0nu4be(string key, string message, bool force)
		{
			lock (this)
			{
				bool due = !_written || Environment.TickCount - _lastTick >= _intervalMs;
				if (!force && (!due || (_onlyChanges && message == _last && Environment.TickCount - _lastTick < _intervalMs)))
					return;
				_written = true;
				_lastTick = Environment.TickCount;
				_last = message;
			}
			_log.Info(key + ": " + message);
		}
	}

	/// <summary>True once per interval: moves the tick mark when the interval has passed.</summary>
	public static class IntervalGate
	{
		public static bool xHYMlHla6A(ref int lastTick, int intervalMs)
		{
			int now = Environment.TickCount;
			if (now - lastTick < intervalMs)
				return false;
			lastTick = now;
			return true;
		}
	}

	/// <summary>Logs a request's error with the request it came from.</summary>
	public static class ErrorLogger
	{
		public static void qOP2f5XsWB(object requestContext, Exception exception, string message)
		{
			AppServices.Logger.LogException(exception, (requestContext != null ? requestContext + ": " : "") + message);
		}
	}

	/// <summary>The initiator of the server's own events.</summary>
	public static class SystemInitiators
	{
		public static EventInitiator MYCgUZDTBf(SystemInitiatorTypes type) => new SystemInitiator(type);
	}

	/// <summary>The server's data folders.</summary>
	public static class AppPaths
	{
		/// <summary>The folder of the server's licence files.</summary>
		public static string lJsewmvXQ9() => AppServices.ServerPaths.DataDirectory;
	}

	/// <summary>Whole-file reads and writes of the licence files (null / false when they fail).</summary>
	public static class LicenseFile
	{
		public static byte[] fLIe3AbYs2(string path)
		{
			try
			{
				return File.Exists(path) ? File.ReadAllBytes(path) : null;
			}
			catch (IOException)
			{
				return null;
			}
		}

		public static bool Oe8eYJLlkE(string path, byte[] data)
		{
			try
			{
				File.WriteAllBytes(path, data);
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}
	}

	/// <summary>A request processor running for a client: what the worker registry keeps.</summary>
	public class ServerWorker
	{
		private readonly object _processor;

		public ServerWorker(object processor)
		{
			_processor = processor;
		}

		/// <summary>The request processor this worker runs.</summary>
		public object E1u3ZAf6aga() => _processor;
	}

	/// <summary>The streamed request workers running on this server, by their request id.</summary>
	public static class WorkerRegistry
	{
		private static readonly Dictionary<Guid, ServerWorker> Workers = new Dictionary<Guid, ServerWorker>();

		public static void Register(Guid id, object processor)
		{
			lock (Workers)
				Workers[id] = new ServerWorker(processor);
		}

		public static void Unregister(Guid id)
		{
			lock (Workers)
				Workers.Remove(id);
		}

		/// <summary>A copy of the running workers.</summary>
		public static Dictionary<Guid, ServerWorker> Tbm3mBsyxP2()
		{
			lock (Workers)
				return new Dictionary<Guid, ServerWorker>(Workers);
		}

		/// <summary>The running worker of the id, or null.</summary>
		public static ServerWorker GetWorker(Guid id)
		{
			lock (Workers)
				return Workers.TryGetValue(id, out var worker) ? worker : null;
		}
	}

	/// <summary>A processor of a client's event channel as the server sees it.</summary>
	public interface IChannelProcessor
	{
		Guid GetChannelId();

		bool IsReady();

		/// <summary>The user name of the client.</summary>
		string GetUserName();

		/// <summary>The client's connection data.</summary>
		AppEnvironment.ClientData GetClientData();

		/// <summary>Queues an event to the client.</summary>
		void EnqueueEvent(CoreEvent e);
	}

	/// <summary>
	/// The running server as the real-time core reaches it: its channels (AppServices.IServerCore), its
	/// system events channel and its event entry; set by the server when its channels start. The
	/// channel-licence lock serializes the first subscriptions of the clients.
	/// </summary>
	public static class ReplicaMode
	{
		private static AppServices.IServerCore _core;
		private static Func<IRealTimeSystemEventsChannel> _systemEvents;
		private static Action<CoreEvent> _generateEvent;
		private static Guid _serverId;
		private static readonly object LicenseLock = new object();

		public static void Initialize(AppServices.IServerCore core, Guid serverId, Func<IRealTimeSystemEventsChannel> systemEvents, Action<CoreEvent> generateEvent)
		{
			_core = core;
			_serverId = serverId;
			_systemEvents = systemEvents;
			_generateEvent = generateEvent;
		}

		/// <summary>False: this process is the server itself, not a replica service.</summary>
		public static bool IsReplicaService() => false;

		/// <summary>This server's id.</summary>
		public static Guid GetServerId() => _serverId;

		/// <summary>The server's system events channel.</summary>
		public static IRealTimeSystemEventsChannel GetSystemEventsChannel()
		{
			var channel = _systemEvents?.Invoke();
			if (channel == null)
				throw new InvalidOperationException("The server's system events channel is not started.");
			return channel;
		}

		/// <summary>The running channel of the id, or null.</summary>
		public static RealTimeCameraChannel ROkE0Z6EuS(Guid channelId) => _core?.GetRealTimeChannel(channelId);

		/// <summary>The running channel of the id within the licensed channel count, or null.</summary>
		public static RealTimeCameraChannel F1rEVTJkuR(Guid channelId, int channelsCount) => _core?.GetRealTimeChannel(channelId, channelsCount);

		/// <summary>Takes the channel-licence lock (false when it is not free within 10 s).</summary>
		public static bool MxgEmIlFHn() => Monitor.TryEnter(LicenseLock, 10000);

		/// <summary>Releases the channel-licence lock.</summary>
		public static void rl3EZEEvdg()
		{
			if (Monitor.IsEntered(LicenseLock))
				Monitor.Exit(LicenseLock);
		}

		/// <summary>Raises an event on the server.</summary>
		public static void s5gEFM0nFP(CoreEvent coreEvent)
		{
			if (_generateEvent == null)
				throw new InvalidOperationException("The server is not started.");
			_generateEvent(coreEvent);
		}
	}
}
