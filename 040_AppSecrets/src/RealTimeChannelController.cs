#pragma warning disable 1591

using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Config;
using Gardalor.Logging;
using Gardalor.Util;
using Gardalor.Protocol;
using Gardalor.Tour;
using Gardalor.RawFrameProviding;
using Gardalor.ClientServer;
using Gardalor.SoundProcessing;
using Gardalor.Ptz;
using Gardalor.IpDevices;
using ServerCore;
using HostHelpers;
using FrameDecoding;
using PluginContracts;
using IRawFramesProvider = AppServices.IRawFramesProvider;

namespace App.Secrets
{
	/// <summary>
	/// Common Controller for all server channels that allows you to manage the server's real-time channels and deal with all related events.
	/// </summary>
	internal class RealTimeChannelController : IRtChannelsController, IRtChannelsProvider, IAnalysisService
	{
		/// <summary>
		/// List of real-time channels on the server
		/// </summary>
		private readonly Dictionary<Guid, RealTimeCameraChannel> m_realTimeCameraChannels;

		/// <summary>
		/// Config controller to consistently perform configuration updates on the server.
		/// </summary>
		private readonly ICommonConfigController m_commonConfigController;

		/// <summary>
		/// Controller for the lifecycle of the camera decoding channels on the server.
		/// </summary>
		private readonly FrameDecodingService m_frameDecodingService;

		/// <summary>
		/// Controller for the lifecycle of the camera analytics channels.
		/// </summary>
		private readonly ChannelAnalysersController m_analyticChannelsEsController;

		/// <summary>
		/// Server state management subsystem.
		/// </summary>
		private readonly AnalyzerMode m_serverStatesManager;

		/// <summary>
		/// Backup start logic subsystem.
		/// </summary>
		private readonly Gardalor.Config.IServerReserving m_reservingLogic;

		/// <summary>
		/// Subsystem sending push notifications to the operator
		/// </summary>
		private readonly PushSubsystem m_pushSubsystem;

		/// <summary>
		/// Provides read access to channel settings stored on the server.
		/// </summary>
		private readonly ChannelsConfigReader m_configReader;

		/// <summary>
		/// Add new real-time channel to the server
		/// </summary>
		public event Action<Guid> RtChannelAdded;

		/// <summary>
		/// Real-time channel is removed on the server
		/// </summary>
		public event Action<Guid> RtChannelRemoving;

		/// <summary>
		/// Triggered after a real-time channel has been completely removed from the server.
		/// </summary>
		public event Action<Guid> RtChannelRemoved;

		/// <summary>
		/// Stopped real-time channel on the server
		/// </summary>
		public event Action<Guid> RtChannelStoped;

		/// <summary>
		/// Launched real-time channel on the server
		/// </summary>
		public event Action<Guid> RtChannelStarted;

		/// <summary>
		/// Lock guarding access to the list of real-time channels of the server.
		/// </summary>
		private readonly object m_rtChannelSynchronization = new object();

		/// <summary>
		/// Created new channel RT controller.
		/// </summary>
		/// <param name="commonConfigController">Config controller to consistently perform configuration updates on the server.</param>
		/// <param name="frameDecodingService">Controller for the lifecycle of the camera decoding channels on the server.</param>
		/// <param name="channelAnalysersesController">Controller for the lifecycle of the camera analytics channels.</param>
		/// <param name="serverStatesManager">Server state management subsystem.</param>
		/// <param name="reservingLogic">Backup start logic subsystem.</param>
		/// <param name="pushSubsystem">Subsystem sending push notifications to the operator.</param>
		public RealTimeChannelController(ICommonConfigController commonConfigController, FrameDecodingService frameDecodingService, ChannelAnalysersController channelAnalysersesController, AnalyzerMode serverStatesManager, Gardalor.Config.IServerReserving reservingLogic, PushSubsystem pushSubsystem)
		{
			if (commonConfigController == null)
			{
				throw new ArgumentNullException("commonConfigController");
			}
			if (frameDecodingService == null)
			{
				throw new ArgumentNullException("frameDecodingService");
			}
			if (channelAnalysersesController == null)
			{
				throw new ArgumentNullException("channelAnalysersesController");
			}
			if (serverStatesManager == null)
			{
				throw new ArgumentNullException("serverStatesManager");
			}
			if (reservingLogic == null)
			{
				throw new ArgumentNullException("reservingLogic");
			}
			if (pushSubsystem == null)
			{
				throw new ArgumentNullException("pushSubsystem");
			}
			m_commonConfigController = commonConfigController;
			m_frameDecodingService = frameDecodingService;
			m_analyticChannelsEsController = channelAnalysersesController;
			m_serverStatesManager = serverStatesManager;
			m_reservingLogic = reservingLogic;
			m_pushSubsystem = pushSubsystem;
			m_configReader = new ChannelsConfigReader(commonConfigController);
			m_realTimeCameraChannels = new Dictionary<Guid, RealTimeCameraChannel>();
		}

		/// <summary>
		/// Checks whether the given channel exists in the real-time channel list of the server.
		/// </summary>
		/// <param name="channelId">Validated channel identifier.</param>
		/// <returns>True: if a channel with a given identifier is present in the list of real-time channels of the server. False: if not.</returns>
		public bool IsRealTimeCameraChannelExist(Guid channelId)
		{
			// Every access to the channel dictionary takes this lock first and only then enters
			// the config controller's synchronized block. Keep that order everywhere, because
			// nesting the two locks the other way round in one place could deadlock.
			lock (m_rtChannelSynchronization)
			{
				bool result = false;
				// The result is captured from inside the delegate because SynchronizedBlock
				// returns nothing.
				m_commonConfigController.SynchronizedBlock(delegate
				{
					result = m_realTimeCameraChannels.ContainsKey(channelId);
				});
				return result;
			}
		}

		/// <summary>
		/// Get real-time camera channel from the list of server channels.
		/// </summary>
		/// <param name="channelId">Channel Identifier.</param>
		/// <returns>: Real-time camera channel from the list of RT-channels of the server with the given identifier. Null if the channel with this identifier is not found.</returns>
		public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId)
		{
			lock (m_rtChannelSynchronization)
			{
				RealTimeCameraChannel result = null;
				m_commonConfigController.SynchronizedBlock(delegate
				{
					if (m_realTimeCameraChannels.ContainsKey(channelId))
					{
						result = m_realTimeCameraChannels[channelId];
					}
				});
				return result;
			}
		}

		/// <summary>
		/// Get collection of all real-time camera channels from the list of server channels.
		/// </summary>
		/// <returns>Collection of real-time camera channels from the list of RT-channels of the server.</returns>
		public IEnumerable<RealTimeCameraChannel> GetAllRealTimeCameraChannels()
		{
			lock (m_rtChannelSynchronization)
			{
				ReadOnlyCollection<RealTimeCameraChannel> realTimeCameraChannels = null;
				m_commonConfigController.SynchronizedBlock(delegate
				{
					// The values are copied into a new list so callers can enumerate the result
					// after the lock is released. Adds and removes made later do not show up in
					// it.
					realTimeCameraChannels = new ReadOnlyCollection<RealTimeCameraChannel>(m_realTimeCameraChannels.Values.ToList());
				});

				return realTimeCameraChannels;
			}
		}

		/// <summary>
		/// Delete real-time channel on server.
		/// </summary>
		/// <param name="channelId">Channel Identifier.</param>
		public void RemoveRtChannel(Guid channelId)
		{
			// This existence check and the removal further down each take the lock separately.
			// Another thread can therefore act on the same id between the two steps.
			if (!IsRealTimeCameraChannelExist(channelId))
			{
				throw new ServerCoreException(string.Format("Channel with identifier {0} Not found on the server to remove it.", channelId));
			}
			// RtChannelRemoving is raised before the analytics controller is suspended and before
			// the channel is disposed, so subscribers still see a live channel. It is raised
			// outside the lock.
			RtChannelRemoving?.Invoke(channelId);
			// Only some channels have an analytics controller, so it is suspended only when one is
			// registered.
			if (((IAnalyzerRegistry)m_analyticChannelsEsController).HasMainAnalyzer(channelId))
			{
				m_analyticChannelsEsController.StopMainAnalyzer(channelId);
			}
			lock (m_rtChannelSynchronization)
			{
				m_commonConfigController.SynchronizedBlock(delegate
				{
					var realTimeCameraChannel = m_realTimeCameraChannels[channelId];
					// The channel is disposed while it is still in the dictionary. It is removed
					// from the dictionary only after disposal returns.
					DisposeRTChannel(realTimeCameraChannel);
					m_realTimeCameraChannels.Remove(channelId);
				});
			}

			// RtChannelRemoved is raised after the lock is released and only once the entry is
			// gone.
			RtChannelRemoved?.Invoke(channelId);
		}

		/// <summary>
		/// Delete all RT channels on server.
		/// </summary>
		public void RemoveAllRtChannels()
		{
			// Removing events for all current ids are raised before anything is suspended or
			// disposed.
			NotifyAllRtChannelsRemoving();
			List<Guid> removedIds = new List<Guid>();
			lock (m_rtChannelSynchronization)
			{
				m_commonConfigController.SynchronizedBlock(() =>
				{
					// The loop walks a copy of the values, because removing entries from a
					// Dictionary while enumerating it throws InvalidOperationException.
					foreach (RealTimeCameraChannel realTimeCameraChannel in new List<RealTimeCameraChannel>(m_realTimeCameraChannels.Values))
					{
						if (((IAnalyzerRegistry)m_analyticChannelsEsController).HasMainAnalyzer(realTimeCameraChannel.ChannelId))
						{
							m_analyticChannelsEsController.StopMainAnalyzer(realTimeCameraChannel.ChannelId);
						}
						DisposeRTChannel(realTimeCameraChannel);
						m_realTimeCameraChannels.Remove(realTimeCameraChannel.ChannelId);
						removedIds.Add(realTimeCameraChannel.ChannelId);
					}
					// The dictionary should already be empty at this point. Clear also drops
					// anything the loop left behind.
					m_realTimeCameraChannels.Clear();
				}
				);
			}

			// The ids are collected under the lock and the Removed events are raised only after it
			// is released. Handlers therefore run without holding the lock.
			foreach (var removedId in removedIds)
			{
				RtChannelRemoved?.Invoke(removedId);
			}
		}

		/// <summary>
		/// Add channel for RT camera channel on server.
		/// </summary>
		/// <param name="channelId">Channel Identifier.</param>
		public void AddRtChannel(Guid channelId)
		{
			AddRtChannelOfType(channelId, ChannelInServerType.Main);
		}

		/// <summary>
		/// Launch RT camera channel on server.
		/// </summary>
		/// <param name="channelId">Channel Identifier.</param>
		public void StartRtChannel(Guid channelId)
		{
			// In a replica process only the replica communication channel is launched. No config
			// lookup, stream auto-start or performance registration takes place here.
			if (ProcessIsReplicaService())
			{
				try
				{
					((IAnalyzerRegistry)m_analyticChannelsEsController).GetReplicationAnalyzer(channelId).LaunchChannel();
				}
				catch (Gardalor.GardalorException exception)
				{
					AppLogger.LogException(exception, "Attempt to launch Replica.Channel on the server.");
					// Any GardalorException is logged and rethrown as a ServerCoreException.
					// RtChannelStarted is not raised in that case.
					throw new ServerCoreException(string.Format("Error trying to start replicas.canal {0} on server.", channelId));
				}
				RtChannelStarted?.Invoke(channelId);
				return;
			}
			ChannelFullConfig initialChannelConfig = m_configReader.FindChannelConfig(channelId);
			// The channel must exist both in the stored config and in the real-time dictionary. If
			// either is missing, the start fails.
			if (initialChannelConfig == null || !IsRealTimeCameraChannelExist(initialChannelConfig.ChDef.Id))
			{
				AppLogger.Error("Attempt to launch a non-existent channel.984QRTAHU.");
				throw new ServerCoreException(string.Format("Attempt to launch a non-existent channel {0} on server.", channelId));
			}
			SecChannel channelDef = initialChannelConfig.ChDef;
			RealTimeCameraChannel realTimeCameraChannel = GetRealTimeCameraChannel(channelId);
			ChannelAnalyser currentCommunicationChannel;
			if (((IAnalyzerRegistry)m_analyticChannelsEsController).HasReplicationAnalyzer(channelId))
			{
				// When the channel is synced with a replica, the master channel is used, and only
				// if starting the reserve succeeds. On false the method returns quietly: nothing
				// is launched and RtChannelStarted is not raised.
				if (!m_reservingLogic.StartReserveUnavailableServers(channelId))
				{
					return;
				}
				currentCommunicationChannel = ((IAnalyzerRegistry)m_analyticChannelsEsController).GetMainAnalyzer(channelId);
			}
			else
			{
				currentCommunicationChannel = ((IAnalyzerRegistry)m_analyticChannelsEsController).GetMainAnalyzer(channelId);
			}
			// The communication channel is launched before event processing and stream auto-start
			// are turned on.
			currentCommunicationChannel.LaunchChannel();
			realTimeCameraChannel.StartEventsProcessing();
			// AddRtChannel disables auto-start for every stream type. Starting the channel turns
			// the video streams back on here.
			realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.UncompressedMainStream);
			realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.CompressedMainStream);
			realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.BlackWhiteMainStream);
			realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.SegmentationMaskMainStream);
			// The four sound streams are re-enabled only when sound is on. Otherwise they stay
			// disabled from the add step.
			if (channelDef.IsSoundOn)
			{
				realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.UncompressedMainSound);
				realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.CompressedMainSound);
				realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.UncompressedAlternativeSound);
				realTimeCameraChannel.EnableAutoStart(ChannelStreamTypes.CompressedAlternativeSound);
			}
			// Motion-detection frames are requested only when the camera itself performs
			// detection. If it does not, the stream is disabled.
			if (channelDef.IsCamMDEnabled)
			{
				realTimeCameraChannel.StartReceivingFrames(ChannelStreamTypes.MDAlternativeStream);
			}
			else
			{
				realTimeCameraChannel.DisableStreamType(ChannelStreamTypes.MDAlternativeStream);
			}
			if (channelDef.IsIOProcessingOn)
			{
				realTimeCameraChannel.StartReceivingFrames(ChannelStreamTypes.AnalyticStream);
			}
			else
			{
				realTimeCameraChannel.DisableStreamType(ChannelStreamTypes.AnalyticStream);
			}
			ChannelProfile channelDebugLoggerCalculator = currentCommunicationChannel.m_channelDebugLogger;
			RtPerformanceCounter rtChannelPerfomanceCounter = realTimeCameraChannel.RtChannelPerfomanceCounter;
			// The performance counters registered here are removed again in StopRtChannel. Start
			// and stop must stay paired so that entries per channel id neither leak nor go
			// missing.
			PerformanceRegistry.GetInstance().AddGettingDebugValues(channelId, rtChannelPerfomanceCounter, channelDebugLoggerCalculator);
			RtChannelStarted?.Invoke(channelId);
		}

		/// <summary>
		/// Stop RT camera channel on server.
		/// </summary>
		/// <param name="channelId">Channel Identifier.</param>
		public void StopRtChannel(Guid channelId)
		{
			ChannelFullConfig initialChannelConfig = m_configReader.FindChannelConfig(channelId);
			if (initialChannelConfig == null || !IsRealTimeCameraChannelExist(initialChannelConfig.ChDef.Id))
			{
				AppLogger.Error("Attempt to break the non-existent real-time channel on server. 7458tqoiwawhg.");
				throw new ServerCoreException(string.Format("Attempt to break the non-existent real-time channel {0} on server. 7458tqoiwawhg.", channelId));
			}
			RealTimeCameraChannel realTimeCameraChannel = GetRealTimeCameraChannel(channelId);
			bool isSyncWithReplica = ((IAnalyzerRegistry)m_analyticChannelsEsController).HasReplicationAnalyzer(channelId);
			// The channel is chosen by the same rule as in StartRtChannel, so the one that was
			// launched is the one that gets freed.
			ChannelAnalyser communicationChannelWrapper = isSyncWithReplica ? ((IAnalyzerRegistry)m_analyticChannelsEsController).GetMainAnalyzer(channelId) : ((IAnalyzerRegistry)m_analyticChannelsEsController).GetMainAnalyzer(channelId);
			
			// Event processing and frame reception are stopped before the communication channel is
			// released.
			realTimeCameraChannel.StopEventsProcessing();
			realTimeCameraChannel.FullStopReceivingFrames();
			if (isSyncWithReplica)
			{
				// A channel synced with a replica frees its replica service channel. Any other
				// channel frees its plain channel.
				communicationChannelWrapper.FreeReplicaCommunicationChannelServiceChannel();
			}
			else
			{
				communicationChannelWrapper.FreeChannel();
			}
			PerformanceRegistry.GetInstance().RemoveGettingDebugValues(channelId);
			RtChannelStoped?.Invoke(channelId);
		}

		/// <summary>
		/// Add RT channel on server.
		/// </summary>
		/// <param name="channelId">Channel Identifier.</param>
		/// <param name="addChannelType">Type to add channel.</param>
		internal void AddRtChannelOfType(Guid channelId, ChannelInServerType addChannelType)
		{
			ChannelFullConfig channelFullConfig = m_configReader.FindChannelConfig(channelId);
			if (channelFullConfig == null)
			{
				throw new ServerCoreException(string.Format("Attempt to add real-time channel {0} On the server that is not in the system.", channelId));
			}
			try
			{
				// Any failure during add is wrapped in a ServerCoreException, and RtChannelAdded
				// is raised only when the add succeeds.
				AddRtChannel(channelFullConfig.ChDef, addChannelType == ChannelInServerType.Reserved);
			}
			catch (Exception innerException)
			{
				throw new ServerCoreException(string.Format("Error trying to add a real-time channel {0} Type {1}.", channelId, addChannelType), innerException);
			}
			RtChannelAdded?.Invoke(channelId);
		}

		/// <summary>
		/// Add RT channel on server.
		/// </summary>
		/// <param name="channelDef">Add channel configuration.</param>
		/// <param name="addingAsReserved">True: To add a reserve channel False: Standard channel.</param>
		private void AddRtChannel(SecChannel channelDef, bool addingAsReserved)
		{
			// The channel object and its event receiver are created for every process type,
			// including replicas.
			RealTimeCameraChannel realTimeCameraChannel = new RealTimeCameraChannel(receiveFrames: true, processEvents: false);
			ServerEventReceiver serverEventReceiver = new ServerEventReceiver(channelDef.Id);
			serverEventReceiver.Start();
			ServerCommandProcessor serverCommandProcessor = new ServerCommandProcessor(realTimeCameraChannel);
			serverCommandProcessor.IpDeviceCommandsService.SubscribeToWorkStateChange(serverEventReceiver);
			// A replica process skips the camera service, event handlers and PTZ or analytics
			// checks. Its channel only goes as far as registering with the communication server
			// further down.
			if (!ProcessIsReplicaService())
			{
				realTimeCameraChannel.EventHandlers = channelDef.EventHandlers;
				// Channels that push to Google use the push camera service. Every other channel
				// gets a camera service created for its device type.
				ICameraService cameraService = channelDef.PushDeviceTypes == PushTypes.Google ? 
					(ICameraService)new PushCameraService(m_configReader.ServerForChannelResolver, m_pushSubsystem, channelDef.ExtractConnectionParameters(), channelDef.ExtractSubStreamParameters())
					: DeviceTypeRegistry.GetWrapper().CreateCameraService(channelDef);
				realTimeCameraChannel.CameraService = cameraService;
				realTimeCameraChannel.ChDef = channelDef;
				realTimeCameraChannel.EventReceiver = serverEventReceiver;
				realTimeCameraChannel.CommandProcessor = serverCommandProcessor;
				realTimeCameraChannel.ChannelId = channelDef.Id;
				realTimeCameraChannel.Name = channelDef.Name;
				if (channelDef.IsPTZ)
				{
					serverCommandProcessor.IpDeviceCommandsService.CheckPtzProtocol(cameraService.CreatePTZController(), channelDef.PTZTours, channelDef.StreamsSettings);
				}
				if (channelDef.IsIOProcessingOn)
				{
					serverCommandProcessor.IpDeviceCommandsService.CheckAnalyticProtocol(cameraService.CreateAnalyticEventsService());
				}
				// If the device type has no plugin entry, IsUpdateCapabilitiesEnabled keeps its
				// default value.
				if (DeviceTypeRegistry.GetWrapper().PluginsMap.TryGetValue(channelDef.DevTypeId, out var value))
				{
					realTimeCameraChannel.IsUpdateCapabilitiesEnabled = (((long)value.Flags & 256L) != 0L);
				}
			}
			ChannelInServerType addChannelType = ChannelInServerType.Main;
			if (addingAsReserved)
			{
				addChannelType = ChannelInServerType.Reserved;
			}
			// The replica check comes after the reserve check, so in a replica process Replica
			// overrides Reserve.
			if (ProcessIsReplicaService())
			{
				addChannelType = ChannelInServerType.Replication;
			}
			ChannelAnalyser communicationChannelWrapper = m_analyticChannelsEsController.CreateAnalyzer(channelDef.Id, serverEventReceiver, addChannelType);
			// This changes the shared channelDef itself. Without alternative streams, archive and
			// analysis are both forced to the main stream, and the code below relies on that.
			if (!channelDef.UseAlternativeStreams)
			{
				channelDef.ArchiveStreamType = StreamTypes.Main;
				channelDef.AnalyseStreamType = StreamTypes.Main;
			}
			// A replica process returns here, before any stream is attached and before the channel
			// is stored in the dictionary. In a replica the dictionary never gets the channel.
			if (ProcessIsReplicaService())
			{
				return;
			}
			realTimeCameraChannel.ArchiveConroller = communicationChannelWrapper.CreateRawFramesProvidingService();
			// All stream types start with auto-start disabled, and StartRtChannel re-enables the
			// ones it needs. Adding a channel therefore never starts receiving frames.
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.UncompressedMainStream);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.CompressedMainStream);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.BlackWhiteMainStream);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.SegmentationMaskMainStream);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.UncompressedMainSound);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.CompressedMainSound);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.UncompressedAlternativeSound);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.CompressedAlternativeSound);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.AnalyticStream);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.MDAlternativeStream);
			realTimeCameraChannel.DisableAutoStart(ChannelStreamTypes.MDMainStream);
			bool needRecieveVideoFrames = ChannelMDSupportedServerSide(channelDef);
			bool needRecieveVideoFrames2 = ChannelSupportsMDSupportedinCurrentSituation(channelDef);
			FrameQueues decodingChannel = communicationChannelWrapper.GetDecoderPipeline();
			if (channelDef.ArchiveEnabled)
			{
				// When AllowChangeArchiveStream is set, both the main and the alternative decoding
				// queues are attached, so the archive stream can be switched without adding the
				// channel again.
				if (channelDef.ArchiveStreamType == StreamTypes.Main || channelDef.AllowChangeArchiveStream)
				{
					realTimeCameraChannel.AttachFrameQueue(ChannelStreamTypes.UncompressedMainStream, decodingChannel.GetDecodingFramesQueue(), decodingChannel.GetFreeFramesQueue());
				}
				if (channelDef.UseAlternativeStreams && (channelDef.ArchiveStreamType != StreamTypes.Main || channelDef.AllowChangeArchiveStream))
				{
					realTimeCameraChannel.AttachFrameQueue(channelDef.ArchiveStreamType.ToVideoChannelStreamType(), decodingChannel.GetAlterDecodingFramesQueue(), decodingChannel.GetAlterFreeFramesQueue());
				}
			}
			// The flag below is true when motion detection runs on the server or when an attached
			// analyst needs video frames.
			if (needRecieveVideoFrames2)
			{
				VideoFrameRequest analyticChannelInfo = new VideoFrameRequest(communicationChannelWrapper.DisplayChannelNumber, VideoRequiredTypes.NoNeedCloneStreams, communicationChannelWrapper.DetectorData.AvailableAnalysisPiplelinesCount);
				analyticChannelInfo.AnalyticChannelsWorkInfo.AdditionalDecodingInfo = channelDef.GetAdditionalDecodingInfo();
				ChannelAnalyser.AttachAnalyticChannel(analyticChannelInfo, communicationChannelWrapper.DetectorData);
				IRawFramesProvider analyticDecodingProvider = realTimeCameraChannel;
				// A reserve channel feeds analytics through a wrapper rather than handing the
				// channel over directly.
				if (addingAsReserved)
				{
					analyticDecodingProvider = new RawFramesProviderForReserving(realTimeCameraChannel);
				}
				communicationChannelWrapper.AttachAnalysisStreamPipeline(m_frameDecodingService.AttachDecodingChannel(analyticDecodingProvider, channelDef.AnalyseStreamType.ToVideoChannelStreamType(), analyticChannelInfo));
			}
			if (channelDef.IsSoundOn && DeviceTypeRegistry.GetWrapper().SoundStreamsWorkInfo[channelDef.DevTypeId].ContainsKey(channelDef.MainStreamSettings.StreamFormat))
			{
				VideoFrameRequest soundChannelInfo = new VideoFrameRequest(communicationChannelWrapper.UncompressedSoundFramesList.DisplayChannelNumber, VideoRequiredTypes.NoNecessaryNoSound, 1);
				soundChannelInfo.AnalyticChannelsWorkInfo.AdditionalDecodingInfo = channelDef.GetAdditionalDecodingInfo();
				// The loop walks every stream type. Types the device's sound format does not
				// support are disabled. Sound is attached only to the first supported stream, and
				// only when archive, server-side motion detection or sound detection needs it,
				// after which the loop stops.
				foreach (StreamTypes streamType in Enum.GetValues(typeof(StreamTypes)))
				{
					ChannelStreamTypes convertedStreamType = streamType.ToSoundChannelStreamType();
					VideoStreamFormats streamFormat = channelDef.StreamsSettings[streamType].Parameters.StreamFormat;
					if (!DeviceTypeRegistry.GetWrapper().SoundStreamsWorkInfo[channelDef.DevTypeId].ContainsKey(streamFormat))
					{
						continue;
					}
					if ((DeviceTypeRegistry.GetWrapper().SoundStreamsWorkInfo[channelDef.DevTypeId][streamFormat].StreamInfo.ChannelStreamTypes & convertedStreamType) == 0)
					{
						realTimeCameraChannel.DisableStreamType(convertedStreamType);
					}
					else if (channelDef.ArchiveEnabled || needRecieveVideoFrames || channelDef.SoundDetectorEnable)
					{
						realTimeCameraChannel.AttachFrameQueue(convertedStreamType, communicationChannelWrapper.FramesQueue, communicationChannelWrapper.GetFreeSoundFramesQueue());
						SoundProcessor rawFramesForAnalyster = m_frameDecodingService.GetRawFramesForAnalyster(realTimeCameraChannel, convertedStreamType, soundChannelInfo);
						communicationChannelWrapper.UncompressedSoundFramesList.AttachAnalysisStreamPipeline(rawFramesForAnalyster);
						break;
					}
				}
			}
			realTimeCameraChannel.AttachEventQueue(communicationChannelWrapper.FramesQueue, communicationChannelWrapper.GetEventFreeQueue());
			// The POS terminal processor is removed from channelDef before the processors are
			// attached, so it is never attached.
			RemovePosTerminalProcessor(channelDef);
			realTimeCameraChannel.DetachNotActiveEventProcessors(channelDef.AttachedEventProcessors);
			foreach (Guid attachedEventProcessor in channelDef.AttachedEventProcessors)
			{
				IConfigRemoteStorage ruleEngineConfig = null;
				IConfigRemoteStorage pluginConfig = null;
				// If deserialization fails, the error is logged and the processor is still
				// attached, with whichever configs are null.
				try
				{
					if (channelDef.EventProcessorsSettings.TryGetValue(attachedEventProcessor, out var value2))
					{
						ruleEngineConfig = (IConfigRemoteStorage)SerializationHelper.Deserialize(value2);
					}
					if (m_commonConfigController.GetCommonConfig().PluginSettings.TryGetValue(attachedEventProcessor, out value2))
					{
						pluginConfig = (IConfigRemoteStorage)SerializationHelper.Deserialize(value2);
					}
				}
				catch (Exception ex)
				{
					AppLogger.LogException(ex, "Error configuration error");
				}
				realTimeCameraChannel.AttachEventProcessor(attachedEventProcessor, new EventProcessorSettings
				{
					RuleEngOfflineConfig = ruleEngineConfig,
					PluginOfflineConfig = pluginConfig
				});
			}
			// If the id is already present, the old channel is removed (raising its Removing and
			// Removed events) and this call does not store the new channel.
			if (IsRealTimeCameraChannelExist(channelDef.Id))
			{
				AppLogger.Error("The list of real-time channels already contains the identifier of the added channel.Let's try to delete the old RTChannels if it is not added");
				RemoveRtChannel(channelDef.Id);
			}
			else
			{
				lock (m_rtChannelSynchronization)
				{
					m_commonConfigController.SynchronizedBlock(delegate
					{
						m_realTimeCameraChannels[channelDef.Id] = realTimeCameraChannel;
					}
					);
				}
			}
			// PTZ tour tracking is set up after the dictionary step.
			if (channelDef.IsPTZ)
			{
				AddPositionChangedTrigger(serverCommandProcessor.IpDeviceCommandsService.GetPtzController(), channelDef);
			}
		}

		/// <summary>
		/// Detaches the POS terminal event processor from the channel, since it cannot be started here.
		/// </summary>
		/// <param name="channelDef">Definition of a launched video channel with an ip device</param>
		private void RemovePosTerminalProcessor(SecChannel channelDef)
		{
			if (channelDef.AttachedEventProcessors.Contains(Guid.Parse("87054AD1-6EC0-4CD0-8DBC-FDF8D9D29B8C")))
			{
				AppLogger.Error("Error starting a POS terminal. {5C306673-E892-440E-BB79-DA104C116049}");
				channelDef.AttachedEventProcessors.Remove(Guid.Parse("87054AD1-6EC0-4CD0-8DBC-FDF8D9D29B8C"));
			}
		}

		/// <summary>
		/// Finds out whether the channel currently needs video frame feed from the IP device.
		/// </summary>
		/// <param name="channelDef">Channel definition.</param>
		/// <returns>True if video frame feed is needed. False if video frame feed is not needed.</returns>
		private bool ChannelSupportsMDSupportedinCurrentSituation(SecChannel channelDef)
		{
			// Server-side motion detection always needs frames, so the analysts are not checked in
			// that case.
			if (ChannelMDSupportedServerSide(channelDef))
			{
				return true;
			}
			bool needRecieveVideoFrames = false;
			foreach (Guid attachedAnalyst in channelDef.AttachedAnalysts)
			{
				// Analysts that have no registered plugin are skipped and count as not needing
				// frames.
				if (!DeviceTypeRegistry.GetWrapper().AnalysisPluginsMap.ContainsKey(attachedAnalyst))
				{
					continue;
				}
				try
				{
					// An instance is created only to ask whether frames are needed, and it is not
					// kept.
					IChannelAnalyst videoFramesProviding = Activator.CreateInstance(DeviceTypeRegistry.GetWrapper().AnalysisPluginsMap[attachedAnalyst].AnalysisServicesFactoryType) as IChannelAnalyst;
					if (videoFramesProviding != null && videoFramesProviding.NeedsVideoFrames())
					{
						needRecieveVideoFrames = true;
					}
				}
				catch (Exception)
				{
					// If an analyst cannot be created, the channel assumes frames are needed,
					// which keeps the decoding pipeline attached.
					needRecieveVideoFrames = true;
					AppLogger.Error("ServerRtChannelController: unable to create analyst to check whether it needs video frames");
				}
			}
			return needRecieveVideoFrames;
		}

		/// <summary>
		/// Resumes the saved active tour of the channel and keeps the tour state on the server up to date.
		/// </summary>
		/// <param name="ptzController">PTZ camera control interface.</param>
		/// <param name="secChannel">Settings of the video channel with the IP device.</param>
		private void AddPositionChangedTrigger(PtzTourPlayer ptzController, SecChannel secChannel)
		{
			// A saved tour is resumed under read access. Guid.Empty means no tour is active. A
			// saved tour id that is no longer in the channel's config is ignored.
			m_serverStatesManager.ExecuteInLockAccess(ServerStateAccess.Reading, delegate
			{
				ChannelAnalyserState channelAnalyserState = m_serverStatesManager.GetCurrentState().GetChannelAnalyserState(secChannel.Id);
				if (!(channelAnalyserState.ActiveTourId == Guid.Empty))
				{
					PtzTour ptzTour = secChannel.PTZTours.FirstOrDefault((PtzTour x) => x.Id == channelAnalyserState.ActiveTourId);
					if (ptzTour != null)
					{
						ptzController.ExecuteTour(ptzTour.Id, channelAnalyserState.LastTourPosition, false);
					}
				}
			});

			// Position and tour changes are written back under write access, so a later add can
			// resume from the last position.
			ptzController.AddPositionChangedHandler(delegate (object sender, TourStateChangedEventArgs tourStateChangedEventArgs)
			{
				m_serverStatesManager.ExecuteInLockAccess(ServerStateAccess.Writing, delegate
				{
					m_serverStatesManager.GetCurrentState().GetChannelAnalyserState(secChannel.Id).LastTourPosition = tourStateChangedEventArgs.GetTourPosition();
				});
			});
			ptzController.AddTourChangedHandler(delegate (object sender, TourChangedEventArgs tourChangedEventArgs)
			{
				m_serverStatesManager.ExecuteInLockAccess(ServerStateAccess.Writing, delegate
				{
					m_serverStatesManager.GetCurrentState().GetChannelAnalyserState(secChannel.Id).ActiveTourId = tourChangedEventArgs.GetTourId();
				});
			});
		}

		/// <summary>
		/// Performs RT channel cleanup and disposal operations.
		/// Attempts to stop, dispose the given RT channel.
		/// </summary>
		/// <param name="realTimeCameraChannel">Real-time channel for cleanup.</param>
		private void DisposeRTChannel(RealTimeCameraChannel realTimeCameraChannel)
		{
			// Events and frame reception are stopped before Dispose is called.
			realTimeCameraChannel.StopEventsProcessing();
			realTimeCameraChannel.FullStopReceivingFrames();
			try
			{
				// Exceptions from Dispose are logged and swallowed, so callers still remove the
				// entry and go on with the other channels.
				realTimeCameraChannel.Dispose();
			}
			catch (Exception exception)
			{
				AppLogger.LogException(exception, "RTCC->Dispose in server");
				return;
			}
		}

		/// <summary>
		/// Is process a replica process
		/// </summary>
		/// <returns>True: if replica False: if not</returns>
		private bool ProcessIsReplicaService()
		{
			return ReplicaMode.IsReplicaService();
		}

		/// <summary>
		/// Checks if the selected channel definitions require motion detection on the server side.
		/// </summary>
		/// <param name="channelDef">Checked set of video channel settings.</param>
		/// <returns>True: motion detection is enabled and is not performed by the camera itself.</returns>
		private bool ChannelMDSupportedServerSide(SecChannel channelDef)
		{
			return channelDef.IsMotionDetectorEnabled && !channelDef.IsCamMDEnabled;
		}

		/// <summary>
		/// Announces the removal of all real-time channels.
		/// </summary>
		private void NotifyAllRtChannelsRemoving()
		{
			// The ids are copied under the lock and the events are raised after it is released, so
			// handlers run without holding the lock.
			List<Guid> lstRemovedRtChannelIds = new List<Guid>();
			lock (m_rtChannelSynchronization)
			{
				m_commonConfigController.SynchronizedBlock(() =>
				{
					lstRemovedRtChannelIds.AddRange(m_realTimeCameraChannels.Values.Select(channel => channel.ChannelId));
				});
			}

			foreach (Guid removedId in lstRemovedRtChannelIds)
			{
				RtChannelRemoving?.Invoke(removedId);
			}
		}
	}
}
