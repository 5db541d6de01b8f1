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
    /// <summary>
    /// Builds commands for the video analytics server; each command gets a fresh RequestId so
    /// replies can be matched to their request.
    /// </summary>
    internal static class CommandFactory
    {
        public static BaseClientCommand CreateAuthorizeCommand(string login, string password)
        {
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

        public static BaseClientCommand CreateAnalyticsCameraCommand(SecChannel channel)
        {
            StreamTypes streamType = channel.AnalyseStreamType;
            // Throws if the channel has no settings for the stream type it analyses.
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
                // The motion-detector id is appended to a copy of the channel's list, so the
                // channel's own list stays unchanged; CreateSecChannel filters this same id back
                // out on the receiving side.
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
            // Perspective settings are sent only when enabled; a null value on the receiving side
            // means disabled.
            if (channel.PerspectiveEnable)
            {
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
}
