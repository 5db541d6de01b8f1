/*
 * Runs PTZ and camera-mode actions on one real-time channel from an HTTP "execute" request.
 * ProcessAuthorizedRequest resolves the channel into mChannel, reads the "action" parameter, and
 * either builds one command through GetPtzCommand or, for "degreesmove2", sends a move followed by
 * a zoom. Every builder reads numeric query parameters as doubles and, for most of them, truncates
 * to int before mapping them to a command; values outside the accepted set throw
 * UnsupportedEventException. ExecChannelCommand sends commands to the channel, except for the
 * position query, which waits for the camera's reply event and returns it as JSON.
 */
using System.Net;
using System.Windows;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.IpDevices;
using Gardalor.IpDevices.Commands;
using Gardalor.IpDevices.Commands.PTZ;
using Gardalor.IpDevices.Commands.PTZ.Feature;
using Gardalor.IpDevices.Commands.PTZ.Iris;
using Gardalor.IpDevices.Commands.PTZ.Position;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.NonSaveableEvents.ClientServer;
using Gardalor.RealTimeFrameProviding.Statistics;
using Newtonsoft.Json;

namespace RequestProcessors
{
    /// <summary>
    /// Registered under the raw request name "execute". The constructor passes the config and
    /// license readers on to DortevikRequestProcessorBase.
    /// </summary>
    [RawRequestProcessorRegInfo(RequestName = "execute", NeedAuth = false,
        RequestProcessorType = typeof(PtzExecuteProcessor))]
    internal class PtzExecuteProcessor : DortevikRequestProcessorBase
    {
        private readonly IRtChannelsProvider mChannelsProvider;
        /// <summary>
        /// Set at the start of each ProcessAuthorizedRequest call. ExecChannelCommand and
        /// GetMoveToCommand read it, so they must run only after that assignment.
        /// </summary>
        private RealTimeCameraChannel            mChannel;

        public PtzExecuteProcessor(IRtChannelsProvider            channelsProvider,
                                   IServerSettingsCache           serverSettingsCache,
                                   ILicenseParametersReader       licenseParamsReader,
                                   ISingleServerConfigReader      singleServerConfigReader,
                                   IServersConfigReader           serversConfigReader)
            : base(serverSettingsCache, licenseParamsReader, singleServerConfigReader, serversConfigReader)
        {
            mChannelsProvider = channelsProvider;
        }

        /// <summary>
        /// The channel is resolved before "action" is read, so an unknown camera fails with
        /// UnsupportedEventException even when the action is also invalid.
        /// </summary>
        protected override void ProcessAuthorizedRequest()
        {
            var channelId = GetCameraId();
            mChannel = mChannelsProvider.GetRealTimeCameraChannel(channelId);
            if (mChannel == null)
            {
                throw new UnsupportedEventException($"Couldn't find channel with ID: {channelId}");
            }

            var action = GetRequiredParameter("action");

            // "degreesmove2" sends two commands in order: first the move to the stream point built
            // from x/y, then the zoom built from z.
            if (action == "degreesmove2")
            {
                var moveToCommand = GetMoveToCommand();
                ExecChannelCommand(moveToCommand);

                var zoomCommand = GetZoomCommand();
                ExecChannelCommand(zoomCommand);
            }
            else
            {
                var command = GetPtzCommand(action);
                ExecChannelCommand(command);
            }
        }

        /// <summary>
        /// Maps each action string to a command builder. Any other string, including casing
        /// variants, throws UnsupportedEventException.
        /// </summary>
        private PtzCommand GetPtzCommand(string action)
        {
            switch (action)
            {
                case "degreesmove":
                    return GetSetRelativePositionCommand();
                case "focus":
                    return GetFocusCommand();
                case "iris":
                    return GetIrisCommand();
                case "setposition":
                    return CreateAbsolutePositionCommand();
                case "backlight":
                    return GetNightModeCommand();
                case "switch_day_night":
                    return SwitchInfraredLightPtzCommand();
                case "switch_color":
                    return SwitchBlackAndWhitePtzCommand();
                case "getposition":
                    return new GetAbsolutePositionPtzCommand();
                default:
                    throw new UnsupportedEventException("Unknown PTZ command: " + action);
            }
        }

        /// <summary>
        /// The position query is the only command that produces a response body: the method blocks
        /// until a CameraAbsolutePositionPtzEvent arrives for this command. If none comes back it
        /// throws; otherwise it copies pan, tilt and zoom into AbsolutePositionDto and sends it
        /// with 200 OK.
        /// </summary>
        private void ExecChannelCommand(PtzCommand command)
        {
            if (command is GetAbsolutePositionPtzCommand)
            {
                var cameraPositionEvent = RawEventExtensions.WaitForRawEvent<CameraAbsolutePositionPtzEvent>(mChannel, command);
                if (cameraPositionEvent == null)
                {
                    throw new UnsupportedEventException("Couldn't to get the device position");
                }

                var absoluteCameraPosition = new AbsolutePositionDto
                {
                    PanAbsolutePositionInDegrees  = cameraPositionEvent.AbsoluteCameraPosition.PanAbsolutePositionInDegrees,
                    TiltAbsolutePositionInDegrees = cameraPositionEvent.AbsoluteCameraPosition.TiltAbsolutePositionInDegrees,
                    ZoomAbsoluteFactor            = cameraPositionEvent.AbsoluteCameraPosition.ZoomAbsoluteFactor
                };

                SendJsonResponse(absoluteCameraPosition, HttpStatusCode.OK);
            }
            else
            {
                // Every other command is handed straight to the channel. No response body is
                // written here.
                mChannel.ExecCommand(command, true);
            }
        }

        private PtzCommand GetIrisCommand()
        {
            // The double is cast to int, which truncates toward zero. For example, 0.7 becomes 0
            // (auto iris) and -1.9 becomes -1 (iris -10).
            var z = (int)GetDoubleParameter("z");

            switch (z)
            {
                case 1:
                    return new ChangeIrisPtzCommand(10);
                case -1:
                    return new ChangeIrisPtzCommand(-10);
                case 0:
                    return new SetAutoIrisPtzCommand();
                default:
                    throw new UnsupportedEventException($"Invalid value of the argument of iris command: {z}");
            }
        }

        /// <summary>
        /// x, y and z are each truncated to int, so 2.9 becomes 2. They are passed through as a
        /// relative move without any range check.
        /// </summary>
        private SetRelativePositionPtzCommand GetSetRelativePositionCommand()
        {
            var x = (int)GetDoubleParameter("x");
            var y = (int)GetDoubleParameter("y");
            var z = (int)GetDoubleParameter("z");
            return new SetRelativePositionPtzCommand(x, y, z);
        }

        /// <summary>
        /// Same parsing as the relative move, but the truncated x, y and z become an absolute
        /// position target.
        /// </summary>
        public SetAbsolutePositionPtzCommand CreateAbsolutePositionCommand()
        {
            var x = (int)GetDoubleParameter("x");
            var y = (int)GetDoubleParameter("y");
            var z = (int)GetDoubleParameter("z");
            return new SetAbsolutePositionPtzCommand(x, y, z);
        }

        /// <summary>
        /// Only z of 1 or -1 is accepted: 1 turns backlight mode on and -1 turns it off. Any other
        /// truncated value throws.
        /// </summary>
        private BackLightModePtzCommand GetNightModeCommand()
        {
            var z = (int)GetDoubleParameter("z");

            if (z == 1)
            {
                return new BackLightModePtzCommand(true);
            }

            if (z == -1)
            {
                return new BackLightModePtzCommand(false);
            }

            throw new UnsupportedEventException($"Invalid value of the argument of night mode command: {z}");
        }

        private BlackAndWhiteModePtzCommand SwitchBlackAndWhitePtzCommand()
        {
            var z = (int)GetDoubleParameter("z");

            if (z == 1)
            {
                return new BlackAndWhiteModePtzCommand(true);
            }

            if (z == -1)
            {
                return new BlackAndWhiteModePtzCommand(false);
            }

            throw new UnsupportedEventException($"Invalid value of the argument of black and light command: {z}");
        }

        /// <summary>
        /// Zoom never throws. z=1 gives 10, z=-1 gives -10, and any other value, for example 3,
        /// gives 0.
        /// </summary>
        private ZoomPtzCommand GetZoomCommand()
        {
            var z                       = (int)GetDoubleParameter("z");
            var zoomRelativePosition = 0;

            if ((z == -1) || (z == 1))
            {
                zoomRelativePosition = z * 10;
            }

            return new ZoomPtzCommand(zoomRelativePosition);
        }

        /// <summary>
        /// Builds a move-to-point command. The raw x/y joystick point is mapped against the
        /// resolution of the first stream that has statistics.
        /// </summary>
        private MoveToPtzCommand GetMoveToCommand()
        {
            var x = GetDoubleParameter("x");
            var y = GetDoubleParameter("y");

            var point = new Point(x, y);
            var chStreamsStatistics = mChannel.GetStreamsStatistics();

            // The && chain stops at the first successful lookup. The order is main video, then
            // alternative, second alternative, and third alternative; the first stream found
            // supplies streamStatistics.
            if (!chStreamsStatistics.TryGetStreamStatistics(ChannelStreamTypes.MainVideo, out StreamStatistics streamStatistics) &&
                !chStreamsStatistics.TryGetStreamStatistics(ChannelStreamTypes.AlternativeVideo, out streamStatistics) &&
                !chStreamsStatistics.TryGetStreamStatistics(ChannelStreamTypes.SecondAlternativeVideo, out streamStatistics) &&
                !chStreamsStatistics.TryGetStreamStatistics(ChannelStreamTypes.ThirdAlternativeVideo, out streamStatistics))
            {
                throw new UnsupportedEventException("Couldn't to get stream statisctic collector");
            }

            // The chosen stream must also report its frame size. A stream with statistics but no
            // size fails here and does not fall back to the next stream.
            if (!streamStatistics.TryGetStreamSize(out StreamSizeStatistic size))
            {
                throw new UnsupportedEventException("Couldn't to get stream resolution for converting center");
            }

            var streamSize = new Size(size.Size.X, size.Size.Y);

            var streamType = streamStatistics.StreamType.ToStreamType();
            // The mapped point, the stream's own type and its size are all passed on, so the
            // camera interprets the target against that same stream's resolution.
            var centerInMove = JoystickPointMapper.MapJoystickPoint(point, streamSize);
            return new MoveToPtzCommand(streamType, centerInMove, streamSize);
        }

        /// <summary>
        /// z=1 switches infrared light on and z=-1 switches it off, using the command variant that
        /// also sets state. Other values throw.
        /// </summary>
        private PtzCommand SwitchInfraredLightPtzCommand()
        {
            var z = (int)GetDoubleParameter("z");

            if (z == 1)
            {
                return new SwitchInfraredLightPtzCommandWithSettingState(true);
            }

            if (z == -1)
            {
                return new SwitchInfraredLightPtzCommandWithSettingState(false);
            }

            throw new UnsupportedEventException($"Invalid value of the argument of switch infrared light command: {z}");
        }

        /// <summary>
        /// z=1 gives focus +10, z=-1 gives focus -10, and z=0 gives autofocus. Any other truncated
        /// value throws.
        /// </summary>
        private PtzCommand GetFocusCommand()
        {
            var z = (int)GetDoubleParameter("z");

            if (z == 1)
            {
                return new ChangeFocusPtzCommand(10);
            }

            if (z == -1)
            {
                return new ChangeFocusPtzCommand(-10);
            }

            if (z == 0)
            {
                return new SetAutoFoucsPtzCommand();
            }

            throw new UnsupportedEventException($"Invalid value of the argument of focus command: {z}");
        }
    }

    /// <summary>
    /// The JSON keys x, y and z hold pan degrees, tilt degrees and zoom factor, matching the
    /// parameter names that "setposition" accepts.
    /// </summary>
    internal class AbsolutePositionDto
    {
        [JsonProperty(PropertyName = "x")]
        public int PanAbsolutePositionInDegrees { get; set; }

        [JsonProperty(PropertyName = "y")]
        public int TiltAbsolutePositionInDegrees { get; set; }

        [JsonProperty(PropertyName = "z")]
        public int ZoomAbsoluteFactor { get; set; }
    }
}
