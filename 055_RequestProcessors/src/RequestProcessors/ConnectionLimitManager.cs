/*
 * Enforces per-user client connection limits. It decides whether a new connection crosses a user's
 * limit and, on a server config change, drops the connections of users whose limit settings
 * changed or who were removed, then reports them to the remote client control. A one-slot
 * semaphore serializes the limit check with the config handler. Registry change callbacks forward
 * connection lists straight to the remote notification without taking the semaphore.
 */
namespace RequestProcessors
{
	using Gardalor.ClientServer.RemoteClientControl;
	using Gardalor.Config;
	using Gardalor.ConfigProviding;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using ServerCore;
	using Logging;

	internal class ConnectionLimitManager : ServerComponentBase, IConnectionLimiter, IAnalyticsLifecycle
	{
		private readonly ISingleServerConfigReader _serverConfigReader;
		private readonly IRemoteClientControl _remoteClientControl;
		private readonly ConnectionRegistry _connectionRegistry;
		private readonly ICommonConfigController _commonConfigReader;
		/// <summary>
		/// One slot, so the limit check and the config handler never run at the same time.
		/// </summary>
		private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
		/// <summary>
		/// Per-user limit snapshot from the last config change; it starts empty, so the first
		/// change flags no users.
		/// </summary>
		private Dictionary<string, StreamState> _userLimits = new Dictionary<string, StreamState>();

		public ConnectionLimitManager(
			ISingleServerConfigReader serverConfigReader,
			IRemoteClientControl remoteClientControl,
			ConnectionRegistry connectionRegistry,
			ICommonConfigController commonConfigReader)
		{
			_serverConfigReader = serverConfigReader;
			_remoteClientControl = remoteClientControl;

			_connectionRegistry = connectionRegistry;
			_commonConfigReader = commonConfigReader;

			_connectionRegistry.Subscribe(OnRemoteConnectionsChanged);
			_commonConfigReader.ConfigOnServerChanged += OnServerConfigChanged;
		}

		/// <summary>
		/// Returns true when the user's connection count has reached the group limit or the remote
		/// access check denies access. It returns false for an empty id, a disabled limit, an
		/// already registered id, or any error.
		/// </summary>
		public async Task<bool> IsConnectionAllowedAsync(User user, Guid connId)
		{
			if (connId == Guid.Empty || !user.Group.IsLimitOfClientConnectionsPerUserEnabled)
				return false;

			try
			{
				await _semaphore.WaitAsync();

				var serverId = _serverConfigReader.TryGetServerId();
				var connections = _connectionRegistry.GetUserConnections(user.Name);

				if (connections.Contains(connId))
					return false;

				// With a limit of 3 and 3 registered connections, this returns true without a
				// remote check.
				if (connections.Count >= user.Group.LimitOfClientConnectionsPerUser)
					return true;

				return !await _remoteClientControl.CheckAccessAsync(serverId, connId, user);
			}
			catch
			{
				LoggerFactory.LogError("Error when receiving information about the achievement of the limit of connections");
			}
			finally
			{
				_semaphore.Release();
			}

			return false;
		}

		private async Task DisconnectConnectionsAsync(
			List<RemoteConnectionInfo> connections)
		{
			var serverId = _serverConfigReader.TryGetServerId();
			await _remoteClientControl.NotifyConnectionsAsync(serverId, connections);
		}

		private async void OnServerConfigChanged()
		{
			try
			{
				await _semaphore.WaitAsync();

				// ToDictionary throws on duplicate user names, and that error ends in the catch
				// below.
				var newLimits = _commonConfigReader
					.GetCommonConfig()
					.Users
					.ToDictionary(
						user => user.Name,
						user =>
						{
							var limits = new StreamState();
							limits.SetLevel(user.Group.LimitOfClientConnectionsPerUser);
							limits.SetIsEnabled(user.Group.IsLimitOfClientConnectionsPerUserEnabled);
							return limits;
						});

				var usersWithChangedLimitsGroups = new List<string>();

				foreach (var currentUserLimits in _userLimits.Keys)
				{
					var oldLimits = _userLimits[currentUserLimits];

					// Only users in the previous snapshot are compared, so newly added users are
					// never flagged.
					if (!newLimits.TryGetValue(currentUserLimits, out var newLimits2) || !oldLimits.EqualsState(newLimits2))
						usersWithChangedLimitsGroups.Add(currentUserLimits);
				}

				_userLimits = newLimits;

				// Connections are collected before the registry removal below, which would
				// otherwise leave nothing to notify.
				var connections = _connectionRegistry
					.GetAllConnections()
					.Where(info => usersWithChangedLimitsGroups.Contains(info.UserName))
					.ToList();

				_connectionRegistry.RemoveUserConnections(usersWithChangedLimitsGroups);

				if (connections.Count != 0)
					await DisconnectConnectionsAsync(connections);
			}
			catch
			{
				LoggerFactory.LogError("Error deleting client connections after applying configs");
			}
			finally
			{
				_semaphore.Release();
			}
		}

		/// <summary>
		/// Exceptions are caught here because an async void handler cannot pass them to its caller.
		/// </summary>
		private async void OnRemoteConnectionsChanged(
			List<RemoteConnectionInfo> connections)
		{
			try
			{
				await DisconnectConnectionsAsync(connections);
			}
			catch
			{
				LoggerFactory.LogError("Error notifying about changed client connections");
			}
		}
	}
}
