/*
 * Turns analytics camera setup between two forms: the outgoing command objects built from a
 * channel, and the steps that rebuild or delete a channel in a shared configuration.
 * CommandFactory wraps request data in commands, each with a new request id. ConfigUpdateStep
 * subclasses change a CommonConfig in Apply and report back through a done flag and a wait event.
 * ConfigFileCleaner can wipe the config directory on start, keeping the licence file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Gardalor.VideoAnalyticsServer;
using ServerCore;

using DirectoryHelper = ServerCore.DirectoryHelper;
using AppPaths = ServerCore.AppPaths;
namespace RequestProcessors
{
    public static class ConfigFileCleaner
    {
        /// <summary>
        /// Does nothing unless the analytics feature switch is on and the settings ask for a hard
        /// removal; both checks must pass before anything is deleted.
        /// </summary>
        public static void RemoveConfigFilesIfRequested(IClientContext context)
        {
            bool shouldRemove = context.GetSettings().ShouldHardRemoveConfigOnStart;
            if (!AnalyticsFeatureSwitch.IsEnabled() || !shouldRemove)
            {
                return;
            }

            // A single try covers every deletion, so the first exception stops all later deletions
            // and is only printed, never rethrown.
            try
            {
                DirectoryHelper.TryDeleteDirectoryWithFiles(Path.Combine(AppPaths.GetConfigDirectory(), "ConfigStorageBackup"));
                DirectoryHelper.TryDeleteDirectoryWithFiles(Path.Combine(AppPaths.GetConfigDirectory(), "ConfigStorage"));
                DirectoryHelper.TryDeleteDirectoryWithFiles(Path.Combine(AppPaths.GetConfigDirectory(), "ServerConfigs"));
                // GetFiles lists only the top level of the config directory, so subfolders other
                // than the three removed above are left in place.
                string[] files = Directory.GetFiles(AppPaths.GetConfigDirectory());
                foreach (string file in files)
                {
                    // The test is a substring match on the full path, so any file whose path
                    // contains "licence.lic" is kept.
                    if (!file.Contains("licence.lic"))
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error deleting config files. " + ex.Message);
            }
        }
    }
    internal static class CommandFactory
    {
        public static BaseClientCommand CreateAuthorizeCommand(string login, string password)
        {
            // The client id is left as Guid.Empty in this request.
            AuthInfo authInfo = AuthInfo.CreateFromStrings(login, password);
            Gardalor.Network.WebSockets.Dto.AuthorizeParameters parameters = new Gardalor.Network.WebSockets.Dto.AuthorizeParameters
            {
                AuthInfo = authInfo,
                ClientId = Guid.Empty
            };
            return new Gardalor.Network.WebSockets.Dto.AuthorizeCommand
            {
                RequestId = Guid.NewGuid(),
                CommandType = CommandType.Authorize,
                AuthorizeCommandParameters = parameters
            };
        }

        /// <summary>
        /// Reads the settings of the stream chosen for analysis and copies them, with the channel's
        /// analysts, into the camera info sent in the command.
        /// </summary>
        public static BaseClientCommand CreateAnalyticsCameraCommand(SecChannel channel)
        {
            StreamTypes streamType = channel.AnalyseStreamType;
            CameraStreamSettings streamsSetting = channel.StreamsSettings[streamType];
            RotationModes rotMode = streamsSetting.RotationMode;
            var parameters = streamsSetting.Parameters;
            var cameraInfo = new AnalyticsCameraInfo
            {
                CameraId = channel.Id,
                AnalyzeTemp = channel.AnalyzeTemp,
                AnalystsSettings = channel.AnalystsSettings,
                StreamRotationMode = rotMode,
                StreamSettings = parameters,
                AttachedAnalystsForEditing = channel.AttachedAnalystsForEditing.ToList()
            };
            if (channel.IsMotionDetectorEnabled)
            {
                // This fixed id marks that motion detection is on; CreateSecChannel skips it when
                // the command is turned back into a channel, and the motion detection settings
                // arrive in their own object instead.
                cameraInfo.AttachedAnalystsForEditing.Add(Guid.Parse("62389AA2-1481-4278-BB15-AC4996BF4418"));
                cameraInfo.MotionDetectionSettings = new Gardalor.Network.WebSockets.Dto.MotionDetectionSettings
                {
                    IsCameraMotionDetectorUsed = channel.IsCamMDEnabled,
                    IsEnabled = channel.IsMotionDetectorEnabled,
                    ConfigurationMode = channel.MdConfigMode,
                    StartEndEventEnabled = channel.MotionStartEndEventEnabled,
                    DetectingZones = channel.Zones
                };
            }
            if (channel.PerspectiveEnable)
            {
                // The as cast gives null when the settings are of another type, and the command
                // then carries no perspective settings.
                cameraInfo.PerspectiveSettings = channel.PerspectiveSettings as PerspectiveInitialiseSettings;
            }
            Gardalor.Network.WebSockets.Dto.CreateVideoAnalyticsServerCameraCommand result = new Gardalor.Network.WebSockets.Dto.CreateVideoAnalyticsServerCameraCommand
            {
                RequestId = Guid.NewGuid(),
                CommandType = CommandType.CreateAutomaticVideoAnalyticsServerCamera,
                CameraInfo = cameraInfo
            };
            return result;
        }

        public static BaseClientCommand CreateKeepAliveCommand()
        {
            Gardalor.Network.WebSockets.Dto.KeepAliveCommand result = new Gardalor.Network.WebSockets.Dto.KeepAliveCommand
            {
                RequestId = Guid.NewGuid(),
                CommandType = CommandType.KeepAlive
            };

            return result;
        }

        public static BaseClientCommand CreateSubscribeEventsCommand(Guid cameraId)
        {
            Gardalor.Network.WebSockets.Dto.SubscribeEventsCommand result = new Gardalor.Network.WebSockets.Dto.SubscribeEventsCommand
            {
                RequestId = Guid.NewGuid(),
                CommandType = CommandType.SubscribeEvents,
                SubscribeEventsParams = new Gardalor.Network.WebSockets.Dto.SubscribeEventsParams
                {
                    CameraId = cameraId,
                    EventFormat = Gardalor.Network.WebSockets.Dto.EventFormat.Raw
                }
            };
            return result;
        }

        public static BaseClientCommand CreatePluginCommand(PluginCommand pluginCommand)
        {
            Gardalor.Network.WebSockets.Dto.ExecutePluginCommandCommand result = new Gardalor.Network.WebSockets.Dto.ExecutePluginCommandCommand
            {
                RequestId = Guid.NewGuid(),
                CommandType = CommandType.ExecutePluginCommand,
                PluginCommand = pluginCommand
            };

            return result;
        }
    }
    /// <summary>
    /// Rebuilds one analytics camera channel from received camera info and binds it to a given
    /// server, replacing any channel with the same id.
    /// </summary>
    internal class AnalyticsCameraChannelUpdater : ConfigUpdateStep
    {
        /// <summary>
        /// Analyst ids in this list are never copied onto the rebuilt channel.
        /// </summary>
        private static readonly List<Guid> excludedAnalysts = new List<Guid> { Guid.Parse("BB3B38A2-22D4-41B1-A577-32F2CF109F2B") };
        private readonly AnalyticsCameraInfo cameraInfo;
        private readonly Guid serverId;

        public AnalyticsCameraChannelUpdater(AnalyticsCameraInfo cameraInfo, Guid serverId)
        {
            this.cameraInfo = cameraInfo;
            this.serverId = serverId;
        }

        private AnalyticsCameraInfo GetCameraInfo()
        {
            return cameraInfo;
        }

        private Guid GetServerId()
        {
            return serverId;
        }

        public override void Apply(CommonConfig config)
        {
            // Removing first lets the same camera id be sent again, as a full replace rather than
            // an error or a duplicate.
            RemoveExistingChannel(config, GetCameraInfo().CameraId);
            SecChannel secChannel = CreateSecChannel(GetCameraInfo());
            AddChannel(config, secChannel);
        }

        private void RemoveExistingChannel(CommonConfig config, Guid channelId)
        {
            if (!config.ChannelsConfig.HasSecChannel(channelId))
            {
                return;
            }

            config.ChannelsConfig.RemoveSecChannel(channelId);
            config.NotifyChannelsConfigChanged();
        }

        /// <summary>
        /// Order matters: the channel is added and change listeners are notified before it is bound
        /// to the server and permissions are granted, and the integrity check runs last on the
        /// finished state. Rights go to the first user group only, so the config must hold at least
        /// one.
        /// </summary>
        private void AddChannel(CommonConfig config, SecChannel channel)
        {
            var secObject = config.ChannelsConfig.RootSecObject;
            var userGroup = config.UserGroups.First();
            config.ChannelsConfig.AddChannel(secObject, channel);
            config.NotifyChannelsConfigChanged();
            config.BindChannelToServer(channel.Id, GetServerId());
            config.AllowChannelToConfigure(channel.Id, userGroup);
            config.AllowRTchannel(channel.Id, userGroup);
            config.AllowArchiveChannel(channel.Id, userGroup);
            config.CheckConfigIntegrityAndFixIfCan();
        }

        /// <summary>
        /// Builds a local channel with fixed device type, address and name, then fills in streams,
        /// analysts, motion detection and perspective only when the matching part of the info is
        /// present.
        /// </summary>
        private SecChannel CreateSecChannel(AnalyticsCameraInfo info)
        {
            var streamType = info.StreamSettings.StreamType;
            var secChannel = new SecChannel
            {
                DevTypeId = Guid.Parse("7B5D4376-F650-4A9B-8A53-C4157A5A0FA1"),
                Id = info.CameraId,
                Ip = "127.0.0.1",
                Login = AuthInfo.GetDefault().UserName,
                Name = "VideoAnalyticsServerCamera",
                AnalyzeTemp = info.AnalyzeTemp,
                AnalyseStreamType = streamType,
                UseAnalysts = true,
                ArchiveEnabled = false,
                IsUseAnalyzeTemp = true,
                IsMotionDetectorEnabled = false,
                PerspectiveEnable = false
            };

            if (info.StreamSettings != null)
            {
                var cameraStreamSettings = new CameraStreamSettings(streamType)
                {
                    IsEnabled = true,
                    Parameters = info.StreamSettings,
                    RotationMode = info.StreamRotationMode
                };
                // The one stream is given both the Record and ImageSource roles.
                secChannel.StreamsSettings[streamType] = cameraStreamSettings;
                secChannel.StreamsSettings[streamType].StreamRoles.Add(CameraStreamRole.Record);
                secChannel.StreamsSettings[streamType].StreamRoles.Add(CameraStreamRole.ImageSource);
            }
            if (info.AnalystsSettings != null)
            {
                foreach (Guid analystId in info.AttachedAnalystsForEditing)
                {
                    // Skips the excluded ids and the motion detection marker id added in
                    // CreateAnalyticsCameraCommand; each id that passes takes its settings blob
                    // from AnalystsSettings under the same key.
                    if (!excludedAnalysts.Contains(analystId) && analystId != Guid.Parse("62389AA2-1481-4278-BB15-AC4996BF4418"))
                    {
                        byte[] array = info.AnalystsSettings[analystId];
                        secChannel.AttachedAnalystsForEditing.Add(analystId);
                        secChannel.AnalystsSettings.Add(analystId, array);
                    }
                }
            }
            if (info.MotionDetectionSettings != null)
            {
                secChannel.MdConfigMode = info.MotionDetectionSettings.ConfigurationMode;
                secChannel.IsMotionDetectorEnabled = info.MotionDetectionSettings.IsEnabled;
                secChannel.MotionStartEndEventEnabled = info.MotionDetectionSettings.StartEndEventEnabled;
                secChannel.IsCamMDEnabled = info.MotionDetectionSettings.IsCameraMotionDetectorUsed;
                foreach (MDZoneDef zone in info.MotionDetectionSettings.DetectingZones)
                {
                    secChannel.AddZone(zone);
                }
            }
            // Perspective is switched on only when settings came with the info.
            if (info.PerspectiveSettings != null)
            {
                secChannel.PerspectiveEnable = true;
                secChannel.PerspectiveSettings = info.PerspectiveSettings;
            }

            return secChannel;
        }
    }
    /// <summary>
    /// Base for a single change applied to a CommonConfig, with a way for another thread to wait
    /// until the change is reported finished.
    /// </summary>
    internal abstract class ConfigUpdateStep
    {
        /// <summary>
        /// The event starts unset and is never reset in this class, so once a step is marked it
        /// stays signalled and later waits return at once.
        /// </summary>
        private readonly ManualResetEvent completionEvent = new ManualResetEvent(initialState: false);
        private bool isDone;

        public abstract void Apply(CommonConfig config);

        public ManualResetEvent GetCompletionEvent()
        {
            return completionEvent;
        }

        public bool GetIsDone()
        {
            return isDone;
        }

        private void SetIsDone(bool value)
        {
            isDone = value;
        }

        /// <summary>
        /// The flag is written before the event is set, so a thread woken by the event reads the
        /// reported value. false can be passed to report a failed step while still waking waiters.
        /// </summary>
        public void MarkDone(bool value)
        {
            SetIsDone(value);
            GetCompletionEvent().Set();
        }
    }

    /// <summary>
    /// Exception type for failed server commands, with the usual message, inner exception and
    /// serialization constructors passed to GardalorException.
    /// </summary>
    public class ServerCommandException : GardalorException
    {
        public ServerCommandException()
        {
        }

        public ServerCommandException(string message)
            : base(message)
        {
        }

        public ServerCommandException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ServerCommandException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
    /// <summary>
    /// Deletes one channel by id and does nothing if that channel is not present.
    /// </summary>
    internal class ChannelRemovalUpdater : ConfigUpdateStep
    {
        private readonly Guid channelId;

        public ChannelRemovalUpdater(Guid channelId)
        {
            this.channelId = channelId;
        }

        private Guid GetChannelId()
        {
            return channelId;
        }

        public override void Apply(CommonConfig config)
        {
            ChannelsConfig channelsConfig = config.ChannelsConfig;
            // Returning early means listeners are notified only when a channel was actually
            // removed.
            if (!channelsConfig.HasSecChannel(GetChannelId()))
            {
                return;
            }

            channelsConfig.RemoveSecChannel(GetChannelId());
            config.NotifyChannelsConfigChanged();
        }
    }
}
