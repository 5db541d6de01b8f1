/*
 * Serves replication and server-state data for one server and passes change notifications on to
 * subscribers. Four handler lists live in delegate fields that UpdateHandler changes without locks
 * and the Notify methods raise. Replication receivers, schedules and balancer ids come from the
 * config reader and videowall config store given to the constructor. SaveLicense writes license
 * parameters either at once through the server context or, when storage is not enabled, on a
 * background thread that retries until the write succeeds.
 */
using System;
using System.Threading;
using Gardalor;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
	internal class ReplicationArchiveProvider : EventUtilities.IServerConfigProvider, Gardalor.ConfigProviding.IReplicationArchiveProvider, IServerStateNotifier, AccessRules.IAccessRule
	{
		private Action<SingleServerConfig> serverConfigChanged;

		private Action<AvailabilityStatus> availabilityChanged;

		private Action<Guid> serverIdChanged;

		private Action<Guid> channelRemoved;

		private readonly AccessRules.Logger logger = StorageLoggers.ServerLogger();

		private readonly AppEnvironment.ServerIdProvider serverIdSource;

		private Thread licenseThread;

		/// <summary>
		/// Volatile so that a state set on one thread by SetCurrentState is seen by ServerState on
		/// other threads without locking.
		/// </summary>
		private volatile ServerStates currentState;

		private readonly IStorageConnector storageConnector;

		private readonly AppEnvironment.ArchiveSearchSource archiveSearchSource;

		private readonly IVideowallConfigStore videowallConfigStore;

		private readonly ISingleServerConfigReader configReader;

		private readonly IVideowallServerContext serverContext;

		public void AddServerConfigChanged(Action<SingleServerConfig> handler)
		{
			UpdateHandler(ref serverConfigChanged, handler, true);
		}

		public void RemoveServerConfigChanged(Action<SingleServerConfig> handler)
		{
			UpdateHandler(ref serverConfigChanged, handler, false);
		}

		public void AddAvailabilityChanged(Action<AvailabilityStatus> handler)
		{
			UpdateHandler(ref availabilityChanged, handler, true);
		}

		public void RemoveAvailabilityChanged(Action<AvailabilityStatus> handler)
		{
			UpdateHandler(ref availabilityChanged, handler, false);
		}

		public void AddServerIdChanged(Action<Guid> handler)
		{
			UpdateHandler(ref serverIdChanged, handler, true);
		}

		public void RemoveServerIdChanged(Action<Guid> handler)
		{
			UpdateHandler(ref serverIdChanged, handler, false);
		}

		public void AddChannelRemoved(Action<Guid> handler)
		{
			UpdateHandler(ref channelRemoved, handler, true);
		}

		public void RemoveChannelRemoved(Action<Guid> handler)
		{
			UpdateHandler(ref channelRemoved, handler, false);
		}

		/// <summary>
		/// Compare-and-swap loop: builds a combined or reduced delegate from the observed value and
		/// publishes it only if the field still holds that value; if another thread changed it
		/// meanwhile, the loop retries on the newer value, so concurrent adds and removes are not
		/// lost.
		/// </summary>
		private static void UpdateHandler<T>(ref T field, T handler, bool add) where T : Delegate
		{
			T current = field;
			T observed;
			do
			{
				observed = current;
				// Delegate.Remove yields null once the last handler is removed, leaving the field
				// null so the Notify methods invoke nothing.
				T updated = (T)(add ? Delegate.Combine(observed, handler) : Delegate.Remove(observed, handler));
				current = Interlocked.CompareExchange(ref field, updated, observed);
			}
			while (!ReferenceEquals(current, observed));
		}

		public AppEnvironment.ServerIdProvider GetServerIdSource()
		{
			return serverIdSource;
		}

		public ServerStates ServerState()
		{
			return currentState;
		}

		public ReplicationArchiveProvider(IStorageConnector storageConnector, AppEnvironment.ArchiveSearchSource archiveSearchSource, IVideowallConfigStore videowallConfigStore, ISingleServerConfigReader configReader, IVideowallServerContext serverContext, AppEnvironment.ServerIdProvider serverIdSource)
		{
			this.storageConnector = storageConnector;
			this.archiveSearchSource = archiveSearchSource;
			this.videowallConfigStore = videowallConfigStore;
			this.configReader = configReader;
			this.serverContext = serverContext;
			this.serverIdSource = serverIdSource;
		}

		public AppEnvironment.ChannelReplicatorBase GetReplicationArchiveFramesReceiver(Guid channelId)
		{
			return new ChannelReplicator(channelId, storageConnector, archiveSearchSource, videowallConfigStore);
		}

		/// <summary>
		/// Follows the current single-server config to the replication server holding the channel
		/// and returns that server's schedule.
		/// </summary>
		public ReplicationSheduler GetReplicationSheduler(Guid channelId)
		{
			return configReader.TryGetSingleServerConfig().Config.GetReplicationServerByChannel(channelId).ReplicationSheduler;
		}

		/// <summary>
		/// Returns Guid.Empty when the config has no server for the channel or when the lookup
		/// throws; the exception is logged, not rethrown.
		/// </summary>
		public Guid GetExternalBalancerId(Guid channelId)
		{
			CommonConfig config = videowallConfigStore.GetConfig();
			Guid result = Guid.Empty;
			try
			{
				SecServer serverByChannel = config.GetServerByChannel(channelId);
				if (serverByChannel != null)
				{
					result = serverByChannel.Id;
				}
			}
			catch (Exception ex)
			{
				AppEnvironment.ErrorLog.LogException(ex, $"Error when determining the server, for which the channel is fixed. {channelId}");
			}
			return result;
		}

		public void NotifyServerConfigChanged(SingleServerConfig config)
		{
			serverConfigChanged?.Invoke(config);
		}

		public void SaveLicense(LicParams licParams)
		{
			// With storage enabled, the license is applied synchronously on the caller's thread
			// through the server context's config observer.
			if (storageConnector.IsStorageEnabled())
			{
				Guid serverId = configReader.TryGetServerId();
				serverContext.ConfigObserver().ApplyLicenseParams(licParams, serverId);
				return;
			}
			// Waits at most one second for the previous save thread before starting a new one; the
			// new thread is a background thread, so it does not keep the process alive.
			licenseThread?.Join(1000);
			licenseThread = new Thread(SaveLicenseToStorage)
			{
				IsBackground = true
			};
			licenseThread.Start(licParams);
		}

		public void SetCurrentState(ServerStates state)
		{
			currentState = state;
		}

		public void NotifyAvailabilityChanged(AvailabilityStatus status)
		{
			availabilityChanged?.Invoke(status);
		}

		public void NotifyServerRemoved(Guid serverId)
		{
			serverIdChanged?.Invoke(serverId);
		}

		public void NotifyServerReset(Guid serverId)
		{
			channelRemoved?.Invoke(serverId);
		}

		private void SaveLicenseToStorage(object state)
		{
			try
			{
				// Any state that is not LicParams ends the thread without saving.
				LicParams licParams = state as LicParams;
				if (licParams == null)
				{
					return;
				}
				// Retries until one save succeeds: each failure is logged and followed by a
				// five-second pause, and the server id is read again on every attempt.
				while (true)
				{
					try
					{
						Guid serverId = configReader.TryGetServerId();
						storageConnector.CreateStorageSession().ApplyLicenseParams(licParams, serverId);
						logger.Info("Successfully saved the server license for ECC.");
						break;
					}
					catch (Exception ex)
					{
						StorageLoggers.LogError(ex, "Error trying to keep a license for ECC.");
					}
					Thread.Sleep(5000);
				}
			}
			catch (Exception ex2)
			{
				AppEnvironment.ErrorLog.LogException(ex2, "EXC: Unforeseen Flow Error SendServerlicanSetJstorage");
			}
		}
	}
}
