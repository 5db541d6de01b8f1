/*
 * Handles the "ptz" request: it checks the user's PTZ rights and the camera, turns the "command"
 * parameter into a PtzCommand and sends it to the real-time channel of the camera. Movement
 * commands first ask the camera for its capabilities and are refused if unsupported, and start
 * commands also schedule a delayed stop that is shared per channel across requests. Query commands
 * wait on a per-request event queue for the matching event and return it serialized. Stop and
 * go-to-preset commands are sent directly and answered with "OK". The queue is detached and
 * disposed when the request ends.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.CommandProviding.Parser;
using Gardalor.IpDevices;
using Gardalor.IpDevices.PTZ;
using Gardalor.IpDevices.Commands;
using Gardalor.IpDevices.Util;
using Gardalor.RealTimeFrameProviding;
using Gardalor.SDK.Interfaces;
using System.Collections.Generic;
using AppEnvironment;

using System;
using System.Windows;
using EventUtilities;
using Gardalor.ClientServer.RawProcessors;
using Gardalor.DbServer.Ws;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace AnalystConfiguration
{
    /// <summary>
    /// Sorts commands into groups that decide in ProcessRequest which path a command takes and
    /// which event answers it.
    /// </summary>
    internal static class PtzCommandExtensions
    {
        /// <summary>
        /// Start commands keep the camera moving until stopped, so ExecuteMovementCommand schedules
        /// a stop for each of them.
        /// </summary>
        public static bool IsStartCommand(this PtzCommand command)
        {
            if(command is StartChangeFocusPtzCommand || command is StartMovePtzCommand || command is StartZoomPtzCommand) 
                return true;
            return false;
        }

        /// <summary>
        /// The three query commands are answered through an event on the channel rather than with
        /// "OK".
        /// </summary>
        public static bool IsQueryCommand(this PtzCommand command)
        {
            if(command is GetCapabilitiesPtzCommand || command is PresetsQueryPtzCommand || command is PriorityLevelQueryPtzCommand)
                return true;
            return false;
        }
        
        /// <summary>
        /// Maps each query command to the event type that ReadEvent waits for, and returns null for
        /// any other command.
        /// </summary>
        public static Type GetExpectedEventType(this PtzCommand command)
        {
            if(command is GetCapabilitiesPtzCommand)
                return typeof(PtzCapabilitiesEvent);
            if(command is PresetsQueryPtzCommand)
                return typeof(PtzPresetRefreshEvent);
            if(command is  PriorityLevelQueryPtzCommand)
                return typeof(PtzPriorityLevelStateEvent);
            return null;
        }
        
        /// <summary>
        /// Returns false for stop, go-to-preset and the three query commands, so no query command
        /// needs the frame path and the two groups never overlap in ProcessRequest.
        /// </summary>
        public static bool NeedsFrameStream(this PtzCommand command)
        {
            if(command is StopPtzCommand || command is GoToPresetPtzCommand || command is PresetsQueryPtzCommand || command is GetCapabilitiesPtzCommand || command is PriorityLevelQueryPtzCommand)
                return false;
            return true;
        }
    }
    
    [RawRequestProcessorRegInfo(RequestName = "ptz", RequestProcessorType = typeof(PtzRequestProcessor), NeedAuth = true)]
    class PtzRequestProcessor : ChannelRequestProcessorBase
    {
        public PtzRequestProcessor(ClientRequestContext context,
            ClientConnection connection, IAuthorizator authorizator, ChannelFactory channelFactory, IAppServiceHost serviceHost,
            IChannelsConfigReader channelsConfigReader, INotificationSettings notificationSettings)
            : base(context, connection, authorizator, serviceHost, channelsConfigReader, notificationSettings) { this.channelFactory = channelFactory; }


        protected override void AfterConstruct()
        {
            // Both headers allow any origin and any header, so a browser page on another host can
            // call this request.
            GetResponse().AddHeader("Access-Control-Allow-Origin", "*");
            GetResponse().AddHeader("Access-Control-Allow-Headers", "*");
            
            // Starts the response after the headers are added.
            BeginResponse();
        }

        public override void ProcessRequest()
        {
            // Each failure path has already sent its error text, so the method only returns.
            if (!CheckAccess())
                return;
            if (TrySendIfActive())
                return;

            // The channel is fetched before the try block, so the finally block always has a
            // channel to detach from.
            channel = channelFactory.GetRealTimeCameraChannel(GetChannelId(), GetCurrentUser().GetAuthInfo());

            responseWriter = ResponseWriter.ForParameters(GetParameters(), GetRequest().GetContentEncoding(), true);

            try
            {
                var ptzCommand = ParseCommand();
                if (ptzCommand == null)
                    return;

                var saveCommand = ptzCommand.NeedsFrameStream();
                var needToWaitAnswer = ptzCommand.IsQueryCommand();

                // Movement commands attach the event queue first because ExecuteMovementCommand
                // waits for a capabilities event before it sends the command.
                if (saveCommand)
                {
                    channel.AttachEventQueue(queueId, eventQueue);

                    if (!ExecuteMovementCommand(ptzCommand, needToWaitAnswer))
                        return;
                }

                if (needToWaitAnswer)
                {
                    channel.AttachEventQueue(queueId, eventQueue);
                    
                    ExecuteQueryCommand(ptzCommand);
                }

                // Both the movement and query paths have written their own response, so only stop
                // and go-to-preset reach the direct send below.
                if (saveCommand || needToWaitAnswer)
                    return;

                channel.ExecCommand(ptzCommand);
                SendText("OK");
            }
            finally
            {
                // Runs on every exit, including a failed parse, so the queue registered under this
                // request's id never stays on the channel.
                channel.DetachEventQueue(queueId);
                channel.FullDetachFrameQueue(queueId);
                eventQueue.Dispose();
            }
        }

        /// <summary>
        /// Returns the error text that is sent to the client as is, for example "Camera does not
        /// support 'zoom' command".
        /// </summary>
        private static bool IsSupported(PtzCommand command, 
            string commandName, PtzCapabilities capabilities, out string error)
        {
            if (PtzCommandSupport.IsCommandSupported(command, capabilities))
            {
                error = string.Empty;
                return true;
            }

            error = "Camera does not support '" + commandName + "' command";
            return false;
        }

        /// <summary>
        /// Returns null when the main stream has no statistics or no known size yet, and the
        /// capabilities response then carries no resolution.
        /// </summary>
        Resolution GetMainStreamResolution()
        {
            StreamStatistics stats;

            if (channel.GetStreamsStatistics()
                .TryGetStreamStatistics(ChannelStreamTypes.Main, out stats) && stats.TryGetStreamSize(out var size))
                return new Resolution {Width = size.Size.rXXJBSMeYUs, Height = size.Size.kfBJBLxGB5x};

            return null;
        }

        /// <summary>
        /// Keeps at most one pending stop per channel in a static map shared by all requests, and
        /// replaces it under a lock each time. A second "startmove" on the same channel cancels the
        /// first request's stop, so repeated start requests keep the camera moving until the newest
        /// timer fires.
        /// </summary>
        void ScheduleStop()
        {
            var channelId = GetChannelId();
            lock (pendingStops)
            {
                if (pendingStops.ContainsKey(channelId))
                {
                    pendingStops[channelId].Cancel();
                }

                // The stop carries the current user's priority and id, like commands built by
                // ParseCommand.
                var stopCommand = new StopPtzCommand()
                    {PtzPriorityLevel = GetCurrentUser().Group.PtzPriority, 
                        PtzPriorityToken = GetCurrentUser().Id};
                var actionToStop = new TimedAction("StopPtz on channelid="+channelId, 
                    () => channel.ExecCommand(stopCommand));

                pendingStops[channelId] = actionToStop;

                var timeoutS = GetParameters();
                // The delay comes from the "stoptimeout" parameter, and 500 is used when it is
                // missing or not an integer, so "stoptimeout=2000" delays the stop by 2000
                // instead.
                if (!timeoutS.TryGetValue("stoptimeout", out var sTimeout) ||
                    !int.TryParse(sTimeout, out var intTimeout))
                {
                    intTimeout = 500;
                }

                actionToStop.RunAfter(intTimeout);
            }
        }

        /// <summary>
        /// Returns false after sending an error, either when no capabilities event came back or
        /// when the command is not supported. The stop is scheduled before the start command is
        /// sent.
        /// </summary>
        bool ExecuteMovementCommand(PtzCommand command, bool waitForAnswer)
        {
            var capabilities = QueryCapabilities();
            if (capabilities == null)
            {
                SendText("Timeout error");
                return false;
            }

            var w = IsSupported(command, commandName, capabilities, out string error);
            
            if (!w)
            {
                SendText(error);
                return false;
            }
            
            if (command.IsStartCommand())
                ScheduleStop();

            channel.ExecCommand(command);

            // ProcessRequest passes IsQueryCommand here, which is always false on this path, so
            // "OK" is sent.
            if (!waitForAnswer)
                SendText("OK");
            return true;
        }

        void ExecuteQueryCommand(PtzCommand command)
        {
            channel.ExecCommand(command);
                
            // Waits for the event type tied to the query command, and a null result becomes
            // "Timeout error" in WriteQueryResponse.
            var readEvent = ReadEvent(command.GetExpectedEventType());
                    
            WriteQueryResponse(readEvent);
        }

        /// <summary>
        /// Serializes only the three query event types through the request's ResponseWriter, and
        /// any other event or null sends "Timeout error" instead.
        /// </summary>
        void WriteQueryResponse(RawEvent rawEvent)
        {
            byte[] writeBody = null;

            if (rawEvent is PtzCapabilitiesEvent capabilitiesEvent)
            {
                var capabilities = capabilitiesEvent.Capabilities;
                var resolution = GetMainStreamResolution();

                writeBody = RawRequestProcessorBase.ToBytes(
                    new CameraCapabilities
                    {
                        PtzCapabilities = capabilities,
                        Resolution = resolution
                    }, responseWriter);
            }

            if (rawEvent is PtzPresetRefreshEvent ptzPresetRefreshEvent)
                writeBody = RawRequestProcessorBase.ToBytes(ptzPresetRefreshEvent.PresetsNames,
                    responseWriter);

            // The answer is true when the user's group priority is at least the level in the
            // event, so group 3 against level 2 gives true and group 1 against level 2 gives
            // false.
            if (rawEvent is PtzPriorityLevelStateEvent ptzStateEvent)
                writeBody = RawRequestProcessorBase.ToBytes(
                    (int) GetCurrentUser().Group.PtzPriority >=
                    (int) ptzStateEvent.PriorityLevel,
                    responseWriter);

            if (writeBody == null)
            {
                SendText("Timeout error");
                return;
            }

            GetResponse()
                .SetContentType(responseWriter.GetContentType());
            GetResponse().GetOutputStream().Write(writeBody, 0, writeBody.Length);
            GetResponse().GetOutputStream().Close();
        }

        /// <summary>
        /// Uses its own capabilities command, so movement commands can be checked before they are
        /// sent, and returns null when no event arrives.
        /// </summary>
        PtzCapabilities QueryCapabilities()
        {
            var capsCommand = new GetCapabilitiesPtzCommand();
            channel.ExecCommand(capsCommand);
            var readEvent = ReadEvent(capsCommand.GetExpectedEventType());
            return ((PtzCapabilitiesEvent)readEvent)?.Capabilities;
        }

        RawEvent ReadEvent(Type expectedType)
        {
            // читаем из очереди, пока не вылетет Timeout или не появится тот тип, который ждём 
            var rEvent = eventQueue.Dequeue(5000);
            // Each wait is bounded by 5000, and events of other types are dropped until the
            // expected type arrives, a wait returns null or the check against 15000 stops the
            // loop.
            var tick = Environment.TickCount;
            while (rEvent != null && !TimeoutChecker.HasTimedOut(ref tick, 15000))
            {
                if (rEvent.RawEvent.GetType() == expectedType)
                    break;

                rEvent = eventQueue.Dequeue(5000);
            }

            return rEvent?.RawEvent;
        }

        private PtzCommand ParseCommand()
        {
            // A missing command sends an error and returns null, and ProcessRequest then ends
            // without sending anything.
            if (!GetParameters().ContainsKey("command"))
            {
                SendText("Parameter 'command' is not presented");
                return null;
            }
            
            PtzCommand command = null;

            // The name is lowercased, so "StartMove" and "startmove" both match, and it is kept in
            // a field for the unsupported-command message.
            commandName = GetParameters()["command"].ToLowerInvariant();
            ActivityLog.LogPtzCommand(commandName);

            switch (commandName)
            {
                case "move":
                    command = CreateMoveCommand();
                    break;

                case "startmove":
                    command = CreateStartMoveCommand();
                    break;

                case "startchangefocus":
                    command = CreateStartChangeFocusCommand();
                    break;

                case "zoom":
                    command = CreateZoomCommand();
                    break;
                case "showrect":
                    command = CreateShowRectCommand();
                    break;

                case "moveto":
                    command = CreateMoveToCommand();
                    break;

                case "setautofocus":
                    command = CreateSetAutoFocusCommand();
                    break;

                case "gohome":
                    command = CreateGoHomeCommand();
                    break;

                case "startzoom":
                    command = CreateStartZoomCommand();
                    break;

                case "stop":
                    command = new StopPtzCommand();
                    break;

                case "gotopreset":
                    command = CreateGoToPresetCommand();
                    break;

                case "getpresets":
                    command = CreatePresetsQueryCommand();
                    break;

                case "getcapabilities":
                    command = CreateCapabilitiesCommand();
                    break;

                case "canoperate":
                    command = CreatePriorityLevelQueryCommand();
                    break;

                // Leaves command null after sending the error, which ProcessRequest treats as
                // already answered.
                default:
                    SendText("unsupported or unknown command");
                    break;
            }


            // Every parsed command carries the user's group priority and user id, so the channel
            // can weigh the commands of competing users.
            if (command != null)
            {
                command.PtzPriorityLevel = GetCurrentUser().Group.PtzPriority;
                command.PtzPriorityToken = GetCurrentUser().Id;
            }


            return command;
        }

        PtzCommand CreateZoomCommand()
        {
            // Each factory returns null after TryGetIntParameter has already reported a missing or
            // unparseable value.
            if (!TryGetIntParameter("zoomstep", out var zoomValue, true))
                return null;
            
            return new ZoomPtzCommand(zoomValue);
        }

        PtzCommand CreateMoveToCommand()
        {
            if (!TryGetIntParameter("x", out var x, true) ||
                !TryGetIntParameter("y", out var y, true) ||
                !TryGetIntParameter("width", out var width, true) ||
                !TryGetIntParameter("height", out var height, true))
                return null;

            // Coordinates are taken as given in main-stream terms and are not checked here.
            return new MoveToPtzCommand(StreamTypes.Main, new Point(x, y),
                new Size(width, height));
        }

        PtzCommand CreatePresetsQueryCommand() => new PresetsQueryPtzCommand();

        PtzCommand CreateCapabilitiesCommand() => new GetCapabilitiesPtzCommand();

        PtzCommand CreatePriorityLevelQueryCommand() => new PriorityLevelQueryPtzCommand();

        PtzCommand CreateStartZoomCommand()
        {
            if (!TryGetIntParameter("speed", out var speed, true))
                return null;

            return new StartZoomPtzCommand(speed);
        }

        PtzCommand CreateStartChangeFocusCommand()
        {
            if (!TryGetIntParameter("speed", out var speed, true))
                return null;

            return new StartChangeFocusPtzCommand(speed);
        }

        PtzCommand CreateShowRectCommand()
        {
            if (!TryGetIntParameter("x", out var x, true) ||
                !TryGetIntParameter("y", out var y, true) ||
                !TryGetIntParameter("width", out var width, true) ||
                !TryGetIntParameter("height", out var height, true) || 
                !TryGetIntParameter("framewidth", out var fwidth, true) ||
                !TryGetIntParameter("frameheight", out var fheight, true))
                return null;

            // The rectangle comes with the frame size the client measured it in.
            return new ShowRectPtzCommand(StreamTypes.Main, new Rect(x, y, width, height),
                new Size(fwidth, fheight));
        }
        
        PtzCommand CreateSetAutoFocusCommand() => new SetAutoFoucsPtzCommand();

        PtzCommand CreateGoHomeCommand() => new GoHomePtzCommand();

        PtzCommand CreateGoToPresetCommand()
        {
            // "presetindex" counts from zero and is shifted by one, so presetindex=0 selects
            // preset 1. It is not reported when missing, so the request falls back to "index",
            // which is used unchanged.
            if (TryGetIntParameter("presetindex", out var index, false))
                return new GoToPresetPtzCommand(index+1);
            if (TryGetIntParameter("index", out index, true))
                return new GoToPresetPtzCommand(index);
            return null;
        }

        PtzCommand CreateMoveCommand()
        {
            // "panstep" becomes the x step and "tiltstep" the y step, and both are required.
            if (!TryGetIntParameter("tiltstep", out var ystep, true) ||
                !TryGetIntParameter("panstep", out var xstep, true))
                return null;

            return new MovePtzCommand(StreamTypes.Main, xstep, ystep);
        }

        PtzCommand CreateStartMoveCommand()
        {
            if (!TryGetIntParameter("tiltspeed", out var tiltspeed, true) ||
                !TryGetIntParameter("panspeed", out var panspeed, true))
                return null;

            return new StartMovePtzCommand(StreamTypes.Main, panspeed, tiltspeed);
        }

        /// <summary>
        /// Sets value to 0 on every failure. A missing parameter is reported only when
        /// reportMissing is true, and a value that is not an integer is always reported.
        /// </summary>
        bool TryGetIntParameter(string name, out int value, bool reportMissing = true)
        {
            value = 0;

            if (!GetParameters().ContainsKey(name))
            {
                if(reportMissing)
                    SendText(name + " parameter is not presented ");
                
                return false;
            }

            if (!int.TryParse(GetParameters()[name], out value))
            {
                SendText("Error parsing " + name + " parameter");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The checks run in a fixed order: group permission, then ValidateRequest, then the
        /// camera's PTZ flag, and each failure sends its own text.
        /// </summary>
        bool CheckAccess()
        {
            if (!GetCurrentUser().Group.CanPTZ)
            {
                SendText("User is not allowed to access PTZ");
                return false;
            }

            if (!ValidateRequest())
                return false;
            
            // This check runs after ValidateRequest, which is expected to have set Channel.
            if (!Channel.IsPTZ)
            {
                SendText("PTZ is not switched on camera");
                return false;
            }

            return true;
        }

        private readonly ChannelFactory channelFactory;
        /// <summary>
        /// Set by ParseCommand and read by ExecuteMovementCommand for its error message.
        /// </summary>
        private string commandName;
        private RealTimeCameraChannel channel;
        
        /// <summary>
        /// Static, so pending stops are shared across all requests and all channels in the process,
        /// and every access goes through a lock on it.
        /// </summary>
        private static readonly Dictionary<Guid, TimedAction> pendingStops = new Dictionary<Guid, TimedAction>();

        /// <summary>
        /// Очередь, в которую попадают события от интерфейса потока
        /// </summary>
        private readonly ChannelEventQueue eventQueue = new ChannelEventQueue(10);

        /// <summary>
        /// Идентификатор, по которому кадры и события добавляются в очередь. Уникален для каждого запроса
        /// </summary>
        private readonly Guid queueId = Guid.NewGuid();

        /// <summary>
        /// Built from the request parameters and content encoding in ProcessRequest, and used for
        /// serialized query responses and their content type.
        /// </summary>
        private ResponseWriter responseWriter;
    }
}
