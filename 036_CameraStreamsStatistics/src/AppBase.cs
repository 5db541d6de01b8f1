/*
 * Turns launch arguments into gateway settings and a server id, decodes query-style stream names,
 * and maps requested frame sizes onto the gateway's high, middle or optional low resolution. The
 * resolution helpers and the common config reader all read from the running GatewayService
 * instance; the helpers throw when it is absent, while the reader returns null. The authorizer
 * checks users, groups and channel bindings for real-time, archive, search, configuration and
 * sound access. Its Validate methods report a denial by returning an exception object instead of
 * throwing it, and a null return means the request is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Util;
using Frames2;
using Imaging;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Holds parsed launch values; Settings stays null and ServerId stays Guid.Empty when the
    /// matching switch is absent.
    /// </summary>
    public class CommandLineOptions
    {
        public GatewaySettings Settings = null;
        public Guid ServerId = Guid.Empty;

        /// <summary>
        /// Returns null when only the program path is present, otherwise a new options object.
        /// Switch names match case-insensitively, arguments that are not switches are skipped, and
        /// a switch takes the next argument as its value by advancing i.
        /// </summary>
        public static CommandLineOptions Parse()
        {
            CommandLineOptions appOptions = null;

            // ReSharper disable once StringLiteralTypo
            if (Environment.GetCommandLineArgs().Length > 1)
            {
                appOptions = new CommandLineOptions();

                try
                {
                    // ReSharper disable once StringLiteralTypo
                    var arguments = Environment.GetCommandLineArgs();
                    for (var i = 1; i < arguments.Length; i++)
                    {
                        if (string.Compare(arguments[i], "-settings", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // The deserialized object is cast with as, so a payload of another
                            // type leaves Settings null without an error.
                            appOptions.Settings = SerializationHelper.TryDeserializeBase64(arguments[++i]) as GatewaySettings;
                        }

                        if (string.Compare(arguments[i], "-serverid", StringComparison.OrdinalIgnoreCase) == 0)
                            appOptions.ServerId = Guid.Parse(arguments[++i]);
                    }
                }
                catch (Exception exc)
                {
                    // On any parse failure the full command line is logged and the application is
                    // told to exit with code 0, so the return after the catch is only reached if
                    // Exit returns.
                    Log.WriteException(exc,
                        string.Format("Incorrect command line parameters: {0}", Environment.CommandLine));
                    AppServices.ApplicationControl.Exit(0);
                }
            }

            return appOptions;
        }
    }

    public static class GatewayHelpers
    {
        /// <summary>
        /// Plus signs become spaces before unescaping so that an encoded %2B still decodes to a
        /// literal plus. Example: a+b%20%22c%22 becomes a b%20%22c%22, unescapes to a b "c", and
        /// after trimming and removing quotes yields a b c.
        /// </summary>
        public static string DecodeQueryValue(string text)
        {
            text = text.Replace("+", " ");
            text = Uri.UnescapeDataString(text);
            return text.Trim().Replace("\"", "");
        }

        /// <summary>
        /// Example: Main&amp;Width=640&amp;x gives only width mapped to 640, because the Main and x
        /// parts have no equals sign and are skipped. Keys are decoded and lower-cased, and for a
        /// repeated key the first value is kept. A name with neither &amp; nor = becomes one
        /// decoded key, not lower-cased, with a null value.
        /// </summary>
        public static Dictionary<string, string> ParseQueryString(string streamName)
        {
            var result = new Dictionary<string, string>();

            try
            {
                if (!string.IsNullOrEmpty(streamName))
                {
                    if (streamName.Contains('&') || streamName.Contains('='))
                    {
                        foreach (var param in streamName.Split('&'))
                        {
                            if (param.Contains('='))
                            {
                                // For a part like a=b=c only the text between the first and second
                                // equals sign, b, is kept as the value.
                                var split = param.Split('=');

                                var key = DecodeQueryValue(split[0]).ToLowerInvariant();
                                if (!result.ContainsKey(key))
                                    result.Add(key, (split.Length > 1) ? DecodeQueryValue(split[1]) : null);
                            }
                        }
                    }
                    else
                    {
                        result.Add(DecodeQueryValue(streamName), null);
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception is logged and the entries added so far are returned rather than an
                // empty result.
                Log.WriteException(exc, "ParseStreamName");
            }

            return result;
        }

        /// <summary>
        /// Replaces width and height with the configured resolution at the smallest squared
        /// distance, computed in long so the squares cannot overflow int. Example: with high
        /// 1920x1080 and middle 1280x720, input 1280x700 gives high 640²+380²=554000 and middle
        /// 0+20²=400, so middle is chosen.
        /// </summary>
        public static void SnapToNearestResolution(ref int width, ref int height)
        {
            if (!GatewayService.TryGetInstance(out var service))
                throw new GardalorException("null reference gateway server builder, get nearest resolution");

            var settings = service.Settings;
            var highDistance = ((long)settings.HighResolution.Width - width) * ((long)settings.HighResolution.Width - width) +
                               ((long)settings.HighResolution.Height - height) * ((long)settings.HighResolution.Height - height);
            var middleDistance = ((long)settings.MiddleResolution.Width - width) * ((long)settings.MiddleResolution.Width - width) +
                                 ((long)settings.MiddleResolution.Height - height) * ((long)settings.MiddleResolution.Height - height);
            var lowResEnabled = settings.LowResolution.IsEnabled;

            // When low resolution is disabled its distance is set to 0 but never compared, because
            // each branch below also accepts !lowResEnabled.
            var lowDistance = !lowResEnabled ? 0L : ((long)settings.LowResolution.Width - width) * ((long)settings.LowResolution.Width - width) +
                                                    ((long)settings.LowResolution.Height - height) *
                                                    ((long)settings.LowResolution.Height - height);
            // Ties go to high, then middle. With low disabled one of the first two tests always
            // holds, since high<=middle or middle<=high, so the low preset is only chosen when it
            // is enabled.
            if (highDistance <= middleDistance && (highDistance <= lowDistance || !lowResEnabled))
            {
                width = settings.HighResolution.Width;
                height = settings.HighResolution.Height;
            }
            else if (middleDistance <= highDistance && (middleDistance <= lowDistance || !lowResEnabled))
            {
                width = settings.MiddleResolution.Width;
                height = settings.MiddleResolution.Height;
            }
            else
            {
                width = settings.LowResolution.Width;
                height = settings.LowResolution.Height;
            }
        }

        /// <summary>
        /// Picks the nearest preset exactly as SnapToNearestResolution does, then may replace its
        /// size with maxWidth x maxHeight and mark it Custom. A maximum whose area is zero means
        /// there is no limit.
        /// </summary>
        public static GatewayResolution GetNearestGatewayResolution(int width, int height, int maxWidth, int maxHeight, bool bTranslationByWS, VideoStreamFormats format)
        {
            if (!GatewayService.TryGetInstance(out var service))
                throw new GardalorException("null reference gateway server builder,get nearest gateway resolution");

            var settings = service.Settings;
            var highDistance = ((long)settings.HighResolution.Width - width) * ((long)settings.HighResolution.Width - width) +
                               ((long)settings.HighResolution.Height - height) * ((long)settings.HighResolution.Height - height);
            var middleDistance = ((long)settings.MiddleResolution.Width - width) * ((long)settings.MiddleResolution.Width - width) +
                                 ((long)settings.MiddleResolution.Height - height) * ((long)settings.MiddleResolution.Height - height);
            var lowResEnabled = settings.LowResolution.IsEnabled;
            var lowDistance = !lowResEnabled ? 0L : ((long)settings.LowResolution.Width - width) * ((long)settings.LowResolution.Width - width) +
                                                    ((long)settings.LowResolution.Height - height) *
                                                    ((long)settings.LowResolution.Height - height);
            GatewayResolution ret;
            if (highDistance <= middleDistance && (highDistance <= lowDistance || !lowResEnabled))
            {
                // For the high preset the type is Custom rather than UseSettings only for WS
                // translation of H264 when the maximum area is below twice the requested area.
                var type = bTranslationByWS && format == VideoStreamFormats.H264 &&
                           maxWidth * maxHeight < 2 * width * height
                    ? ResolutionTypes.Custom
                    : ResolutionTypes.UseSettings;

                ret = new GatewayResolution(settings.HighResolution) {Type = type};
            }
            else if (middleDistance <= highDistance && (middleDistance <= lowDistance || !lowResEnabled))
            {
                ret = new GatewayResolution(settings.MiddleResolution) {Type = ResolutionTypes.Middle};
            }
            else
            {
                ret = new GatewayResolution(settings.LowResolution) {Type = ResolutionTypes.Low};
            }

            // With WS translation, a maximum under 50000 pixels, such as 320x150 giving 48000, is
            // returned at once and skips the checks below.
            if (bTranslationByWS && maxWidth * maxHeight > 0 && maxWidth * maxHeight < 50000)
            {
                ret.Height = maxHeight;
                ret.Width = maxWidth;
                ret.Type = ResolutionTypes.Custom;
                return ret;
            }

            // The maximum replaces the preset only when it is smaller in both width and height.
            if (maxWidth * maxHeight > 0 && maxWidth < ret.Width && maxHeight < ret.Height)
            {
                ret.Height = maxHeight;
                ret.Width = maxWidth;
                ret.Type = ResolutionTypes.Custom;
            }

            // For H264 this check can also enlarge the result. Example: request 1280x720 gives
            // twice its area as 1843200, so a maximum of 1280x720 (921600) is used, while
            // 1920x1080 (2073600) leaves the preset in place.
            if (maxWidth * maxHeight > 0 && maxWidth * maxHeight < 2 * width * height &&
                format == VideoStreamFormats.H264)
            {
                ret.Height = maxHeight;
                ret.Width = maxWidth;
                ret.Type = ResolutionTypes.Custom;
            }

            return ret;
        }

        /// <summary>
        /// Matches substrings case-insensitively in a fixed order: main wins over everything, and
        /// secondalternative and thirdalternative are tested before alternative because alternative
        /// is contained in both. A null name throws on ToLower, and a name matching none of them
        /// keeps the default.
        /// </summary>
        public static StreamTypes ParseStreamType(string streamName, StreamTypes nDefaultStreamType = StreamTypes.Main)
        {
            var streamType = nDefaultStreamType;
            streamName = streamName.ToLower();
            if (streamName.Contains("main"))
                streamType = StreamTypes.Main;
            else if (streamName.Contains("secondalternative"))
                streamType = StreamTypes.SecondAlternative;
            else if (streamName.Contains("thirdalternative"))
                streamType = StreamTypes.ThirdAlternative;
            else if (streamName.Contains("alternative"))
                streamType = StreamTypes.Alternative;
            
            return streamType;
        }
        /// <summary>
        /// Evaluated once per process: -1 in a 64-bit process and 1024 in a 32-bit one.
        /// </summary>
        public static readonly int DefaultBufferSize = Environment.Is64BitProcess ? -1 : 1024;
    }

    // ReSharper disable once ClassNeverInstantiated.Local
    partial class RequestAuthorizer : RequestContext, IConfigChangeNotifier
    {
        /// <summary>
        /// Both dependencies come from the constructor and are used by every check below.
        /// </summary>
        private readonly IAuthorizator _authorizator = null;
        private readonly IChannelsConfigReader _channelsConfigReader = null;

        public RequestAuthorizer(IAuthorizator authorizator, IChannelsConfigReader channelsConfigReader)
        {
            _authorizator = authorizator;
            _channelsConfigReader = channelsConfigReader;
        }

        public Exception ValidateProxyRequest(ProxyRequest request, OperationToken cancellationScheduler)
        {
            return ValidateChannelAccess(request.AuthInfo, request.ChannelId, cancellationScheduler);
        }

        /// <summary>
        /// Only two command kinds are restricted, manual recording switches by CanManageRec and PTZ
        /// commands by CanPTZ; any other command is allowed for an authenticated user. The
        /// &amp;&amp; terms bind before ||.
        /// </summary>
        public Exception ValidateChannelCommand(AuthInfo authInfo, ServerCore.ChannelCommand channelCommand, OperationToken cancellationScheduler)
        {
            var user = _authorizator.TryGetAuthenticatedUser(authInfo);
            if (user == null)
                return new IncorrectLoginOrPasswordException(Language.ErrorMessages.IncorrectLoginOrPassword());
            // ReSharper disable once MergeConditionalExpression
            if (channelCommand is Gardalor.RealTimeFrameProviding.SwitchManualRecCommand && !user.Group.CanManageRec ||
                channelCommand is RequestProcessors.PtzCommand && !user.Group.CanPTZ)
            {
                return new ServerRequestErrorException(Language.ErrorMessages.AccessDenied());
            }
            return null;
        }

        public Exception ValidateStreamedRequest(ProxyServerStreamedRequest request, OperationToken cancellationScheduler)
        {
            return ValidateChannelAccess(request.AuthInfo, request.ChannelId, cancellationScheduler);
        }

        /// <summary>
        /// Unlike the archive checks there is no super-user bypass and no try block, so exceptions
        /// from the authorizator or config reader propagate to the caller. A channel with no config
        /// is treated as denied.
        /// </summary>
        public Exception ValidateChannelAccess(AuthInfo authInfo, Guid channelId, OperationToken cancellationScheduler)
        {
            var user = _authorizator.TryGetAuthenticatedUser(authInfo);
            if (user == null)
                return new IncorrectLoginOrPasswordException(Language.ErrorMessages.IncorrectLoginOrPassword());
            var config = _channelsConfigReader.FindChannelConfig(channelId);
            if (config == null || config.Bindings.IsRealTimeForbidden(user.Group))
                return new GardalorException(Language.ErrorMessages.AccessDenied());

            return null;
        }

        public Exception ValidateArchiveFramesRequest(ProxyDeviceArchiveFramesRequest request, OperationToken cancellationScheduler)
        {
            return ValidateArchiveAccess(request.AuthInfo, request.ChannelId, cancellationScheduler);
        }

        public Exception ValidateArchiveFragmentsRequest(ProxyDeviceArchiveFragmentsRequest request, OperationToken cancellationScheduler)
        {
            return ValidateArchiveAccess(request.AuthInfo, request.ChannelId, cancellationScheduler);
        }

        public Exception ValidateServerRequest(ServerCore.ServerRequest serverRequest, OperationToken cancellationScheduler)
        {
            return ValidateArchiveAccess(serverRequest.AuthInfo, serverRequest.ChannelId, cancellationScheduler);
        }

        /// <summary>
        /// A super user is allowed before any lookup, so super-user access never needs a channel
        /// config. Any exception is logged as a warning and returned as the denial.
        /// </summary>
        public Exception ValidateArchiveAccess(AuthInfo authInfo, Guid channelId, OperationToken cancellationScheduler)
        {
            try
            {
                if (_authorizator.AuthenticateSuperUser(authInfo))
                    return null;

                var user = _authorizator.TryGetAuthenticatedUser(authInfo);
                if (user == null)
                    return new IncorrectLoginOrPasswordException(Language.ErrorMessages.IncorrectLoginOrPassword());
                var config = _channelsConfigReader.FindChannelConfig(channelId);
                if (config == null || config.Bindings.IsArchiveForbidden(user.Group))
                    return new GardalorException(Language.ErrorMessages.AccessDenied());

                return null;
            }
            catch (Exception exc)
            {
                Log.WriteWarning(exc.ToString());
                return exc;
            }
        }

        public Exception ValidateInteractiveSearch(InteractiveSearchRequest interactiveSearchRequest, OperationToken cancellationScheduler)
        {
            try
            {
                // A failed login returns an incorrect login or password error.
                var user = _authorizator.TryGetAuthenticatedUser(interactiveSearchRequest.AuthInfo);
                if (user == null)
                    return new IncorrectLoginOrPasswordException(Language.ErrorMessages.IncorrectLoginOrPassword());
                // Every channel in the search must allow archive access; the first unknown or
                // forbidden channel stops the loop. An empty channel list passes as allowed.
                foreach (var interactiveSearchParam in interactiveSearchRequest.SearchParams.ChannelParams)
                {
                    var channelId = interactiveSearchParam.Channel;
                    var config = _channelsConfigReader.FindChannelConfig(channelId);
                    if (config == null || config.Bindings.IsArchiveForbidden(user.Group))
                        return new ServerAccessDeniedException(interactiveSearchRequest.GetType().Name);
                }

                return null;
            }
            catch (Exception exc)
            {
                Log.WriteWarning(exc.ToString());
                return exc;
            }
        }

        /// <summary>
        /// Access is allowed for a group with CanConfigure or for a super user. An authenticated
        /// user without that right still gets the incorrect login or password message.
        /// </summary>
        public Exception ValidateConfigurationAccess(ServerCore.ServerRequest serverRequest, OperationToken token)
        {
            var user = _authorizator.TryGetAuthenticatedUser(serverRequest.AuthInfo);
            if (user != null && user.Group != null && user.Group.CanConfigure)
                return null;
            
            return _authorizator.AuthenticateSuperUser(serverRequest.AuthInfo)
                ? null
                : new ServerRequestErrorException(Language.ErrorMessages.IncorrectLoginOrPassword());
        }

        /// <summary>
        /// Applies the same per-channel archive rule as ValidateInteractiveSearch to a cross-camera
        /// tracking step, rejecting at the first unknown or forbidden channel.
        /// </summary>
        public Exception ValidateCrossCameraTracking(Gardalor.Analysis.CrossCameraTracking.CrossCameraTrackingProcessStepRequest interactiveSearchRequest,
            OperationToken cancellationScheduler)
        {
            try
            {
                var user = _authorizator.TryGetAuthenticatedUser(interactiveSearchRequest.AuthInfo);
                if (user == null)
                    return new IncorrectLoginOrPasswordException(Language.ErrorMessages.IncorrectLoginOrPassword());
                foreach (var interactiveSearchParam in interactiveSearchRequest.SearchParams.ChannelParams)
                {
                    var channelId = interactiveSearchParam.Channel;
                    var config = _channelsConfigReader.FindChannelConfig(channelId);
                    if (config == null || config.Bindings.IsArchiveForbidden(user.Group))
                        return new ServerAccessDeniedException(interactiveSearchRequest.GetType().Name);
                }

                return null;
            }
            catch (Exception exc)
            {
                Log.WriteWarning(exc.ToString());
                return exc;
            }
        }

        /// <summary>
        /// Returns a bool instead of an exception; a super user always may, a user whose group is
        /// missing or lacks CanReceiveSound may not, and any exception also yields false.
        /// </summary>
        public bool CanReceiveSound(ServerCore.ServerRequest authInfo, OperationToken cancellationScheduler)
        {
            try
            {
                if (_authorizator.AuthenticateSuperUser(authInfo.AuthInfo))
                    return true;

                var user = _authorizator.TryGetAuthenticatedUser(authInfo.AuthInfo);
                if (user == null || user.Group == null || !user.Group.CanReceiveSound)
                    return false;

                return true;
            }
            catch (Exception exc)
            {
                Log.WriteWarning(exc.ToString());
                return false;
            }
        }

        /// <summary>
        /// Takes an already resolved user and assumes the channel has a config, since the lookup
        /// result is dereferenced without a null test.
        /// </summary>
        public bool CanAccessRealTime(User user, Guid channelId, OperationToken token)
        {
            var group = user.Group;
            var gwChannelConfig = _channelsConfigReader.FindChannelConfig(channelId);
            var forbidden = gwChannelConfig.Bindings.IsRealTimeForbidden(group);
            return !forbidden;
        }

        /// <summary>
        /// Checks a group rather than a user and, as in CanAccessRealTime, dereferences the channel
        /// config without a null test.
        /// </summary>
        public bool CanAccessArchive(UserGroup group, Guid channelId, OperationToken token)
        {
            var gwChannelConfig =  _channelsConfigReader.FindChannelConfig(channelId);
            var forbidden = gwChannelConfig.Bindings.IsArchiveForbidden(group);
            return !forbidden;
        }
    }

    class CommonConfigReader : ICommonConfigReader, IConfigChangeNotifier
    {
        public event Action ConfigOnServerChangedCritical;

        public event Action ConfigOnServerChanged;

        /// <summary>
        /// Recomputed on every read by calling GetCommonConfig, so it follows the current service
        /// state.
        /// </summary>
        public bool ConfigExists => GetCommonConfig() != null;

        /// <summary>
        /// Returns null when no gateway service is running; otherwise the current config is cast
        /// directly, which throws if it is not a CommonConfig.
        /// </summary>
        public CommonConfig GetCommonConfig()
        {
            return !GatewayService.TryGetInstance(out var service) ? null :
                (CommonConfig) service.CurrentConfig;
        }
    }
}
