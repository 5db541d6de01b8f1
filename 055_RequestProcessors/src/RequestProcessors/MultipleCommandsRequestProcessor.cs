using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Logging;
using StreamBuffers;
using ServerCore;
using AppPaths = ServerCore.AppPaths;
using BinarySerializer = StreamBuffers.BinarySerializer;
namespace RequestProcessors
{
#if GARDALOR_MULTIPLE_COMMANDS // held out: DataStream, streams statistics, channel sound; drop the #if when it builds
    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    class MultipleCommandsRequestProcessor : RequestProcessor<MultipleCommandsRequest>
    {
        private readonly RequestContext2 _commandHandlerList;

        public MultipleCommandsRequestProcessor(RequestContext2 commandHandlerList)
        {
            _commandHandlerList = commandHandlerList;
        }

        public override string ToString()
        {
            return "MultipleCommandsRequestProcessor";
        }

        protected override void ProcessRequestInternal(MultipleCommandsRequest c)
        {
            foreach (GenerateEventCommand command in c.MultipleCommands)
            {
                Exception error = _commandHandlerList.ValidateCommand(c.AuthInfo, command, ClientData);

                if (error != null)
                {                    LoggerFactory.LogError(error, "Wrong command in MultipleCommandsRequestProcessor, skipping it.");
                    continue;
                }

                command.ClientId = (ClientData.ClientAddress + ClientData.ClientPort).GetHashCode();

                for (int i = 0; i < command.ChannelIds.Count; i++)
                    ServerCoreAccessor.GetRealTimeCamera(command.ChannelIds[i]).ExecCommand(command, true);
            }
        }
    }

    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    class NetworkAdaptersRequestProcessor : StreamedRequestProcessor<GetNetworkAdaptersRequest, List<NetworkAdapterInfo>>
    {
        private readonly RequestContext _requestContext;


        private DataQueue<List<NetworkAdapterInfo>> _adaptersQueue;

        public override string ToString()
        {
            return "NetworkAdaptersRequestProcessor";
        }

        public NetworkAdaptersRequestProcessor(RequestContext transcodingStreamsManager)
        {
            _requestContext = transcodingStreamsManager;

            _adaptersQueue = new DataQueue<List<NetworkAdapterInfo>>(32, false, false);
            queueReader = _adaptersQueue;
        }

        protected override void _Initialize(GetNetworkAdaptersRequest request)
        {
            List<NetworkAdapterInfo> adaptersInfo = _requestContext.GetNetworkManager().GetAdapters();
            _adaptersQueue.Enqueue(adaptersInfo);
        }

        protected override void _PrepareDataForSending(GetNetworkAdaptersRequest request) { }

        protected override bool _WorkDone
        {
            get
            {
                return _adaptersQueue.Count <= 0;
            }
        }

        protected override void _Release()
        {
            _adaptersQueue = null;
        }

        protected override Exception _ValidateRequestSafe(GetNetworkAdaptersRequest request)
        {
            if (MacroscopEditionCapabilities.IsSupportNetworkInterfaces(MacroscopEditionCapabilities.GetCurrentServerEdition()))
                return null;
            return new Exception("Obtaining an IP address is not supported.");
        }
    }

    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = false, NeedLicense = false, NeedSameVersion = false, CanExecuteWhenIncorrectState = true)]
    public class NvrCommandsRequestProcessor : RequestProcessor<NvrCommandsRequest>
    {
        private readonly EventLogger _eventLogger;
        private readonly InternalServerState _serverState;
        private readonly IAuthorizator _authorizator;
        public NvrCommandsRequestProcessor(RequestContext windowsService, EventLogger internalCommandClientServer, IAuthorizator authorizator)
        {
            _eventLogger = internalCommandClientServer;
            _authorizator = authorizator;
            _serverState = windowsService.GetServerState();
        }

        public override string ToString()
        {
            return "NvrCommandsRequestProcessor";
        }

        protected override Exception _ValidateRequestSafe(NvrCommandsRequest request)
        {
            switch (request.CommandType1)
            {
                case NvrCommandsRequest.CommandType.GracefullyRestart :
                case NvrCommandsRequest.CommandType.GracefullyShutdown :
                case NvrCommandsRequest.CommandType.ForcedRestart :
                    {
                        if (!MacroscopEditionCapabilities.IsSupportRestart(MacroscopEditionCapabilities.GetCurrentServerEdition()))
                            return new Exception("Reboot is not supported.");
                    }
                    break;
                case NvrCommandsRequest.CommandType.InstallLicence :
                    {
                        if (!MacroscopEditionCapabilities.IsSupportInstallLicence(MacroscopEditionCapabilities.GetCurrentServerEdition()))
                            return new Exception("The license is not supported.");
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (_authorizator.AuthenticateSuperUser(request.AuthInfo) || _authorizator.CanConfigure(request.AuthInfo))
                return null;
            CheckAntiFloodWhenIncorrectLoginOrPassword();
            return new ServerAccessDeniedException(GetType().Name);
        }

        protected override void ProcessRequestInternal(NvrCommandsRequest requestObject)
        {
            if (requestObject.CommandType1 == NvrCommandsRequest.CommandType.GracefullyRestart)
            {
                ThreadPool.QueueUserWorkItem(TurnOffThread);
                return;
            }

            if (requestObject.CommandType1 == NvrCommandsRequest.CommandType.GracefullyShutdown)
            {
                ThreadPool.QueueUserWorkItem(_StopServer);
                return;
            }

            if (requestObject.CommandType1 == NvrCommandsRequest.CommandType.ForcedRestart)
            {
                ThreadPool.QueueUserWorkItem(_RestartServer);
                return;
            }

            if (requestObject.CommandType1 == NvrCommandsRequest.CommandType.InstallLicence)
            {
                var installLicenceBytes = requestObject.Bytes;

                if (installLicenceBytes != null)
                    ThreadWrapper.RunWithParameter(installLicenceBytes, UpdateLicence, "Licence Update Thread");
            }
        }

        void TurnOffThread(object state)
        {
            try
            {
                try
                {
                    _eventLogger.LogEvent(12, "");
                }
                catch (Exception error)
                {
                    LoggerFactory.LogError(error, "nvr8659238");
                }

                ProcessControl.Exit(0);
            }
            catch (Exception error)
            {
                LoggerFactory.LogError(error, "nvreiwoqqp");
            }
        }

        void _StopServer(object state)
        {
            try
            {
                _eventLogger.RegisterCallback(_StopServerInternal);
                _eventLogger.LogEvent(0, "");
            }
            catch (Exception error)
            {
                LoggerFactory.LogError(error, "fsdkdfodo");
            }
        }
        void _StopServerInternal()
        {
            _serverState.Stop();
        }

        void _RestartServer(object state)
        {
            try
            {
                _eventLogger.RegisterCallback(_RestartServerInternal);
                _eventLogger.LogEvent(0, "");
            }
            catch (Exception error)
            {
                LoggerFactory.LogError(error, "Error turning off NVR");
            }
        }

        void _RestartServerInternal()
        {
            _serverState.Restart();
        }

        void UpdateLicence(ThreadArgs obj)
        {
            try
            {
                var licenceBytes = obj.Parameter as byte[];
                try
                {
                    FileSystemHelper.WriteAllBytes(AppPaths.GetLicenceFilePath(), licenceBytes);
                    _eventLogger.LogEvent(12, "");
                }
                catch (Exception error)
                {
                    LoggerFactory.LogError(error, "nvrdfdfie");
                }

                ProcessControl.Exit(0);
            }
            catch (Exception error)
            {
                LoggerFactory.LogError(error, "nvrfsddodfo");
            }
        }
    }

    /// <summary>    /// Handler of the ProxyContiniousInputSoundRequest request.
    /// </summary>
    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class ProxyContinuousInputSoundRequestProcessor : RequestProcessor<ProxyContiniousInputSoundRequest>
    {
        private readonly IAuthorizator _authorizator;
        public ProxyContinuousInputSoundRequestProcessor(IAuthorizator authorizator)
        {
            _authorizator = authorizator;
        }

        protected override Exception _ValidateRequestSafe(ProxyContiniousInputSoundRequest request)
        {
            try
            {
                User user = _authorizator.TryGetAuthenticatedUser(request.AuthInfo);
                if (user?.Group != null && !user.Group.CanTransmitSound)
                    return new ServerAccessDeniedException(request.GetType().Name);

                return null;
            }
            catch (Exception error)
            {
                LoggerFactory.LogMessage(error.ToString());
                return error;
            }
        }



        protected override void ProcessRequestInternal(ProxyContiniousInputSoundRequest c)
        {
            var md5Parameters = new MD5Parameters();
            var datamap = new Datamap();

            if (!CheckProxySoundSessionState(c))
                return;

            try
            {
                ServerCoreAccessor.GetRealTimeCamera(c.ChannelId).SendSound(c.Frame);
                using (var sw = new DataStream(OutputStream, md5Parameters, datamap))
                    sw.Write(new ServerResponseOk());
            }
            catch (Exception error)
            {
                using (var sw = new DataStream(OutputStream, md5Parameters, datamap))
                    sw.Write(new ServerResponseError(error));
            }
        }

        static bool CheckProxySoundSessionState(ProxyContiniousInputSoundRequest request)
        {
            var forwardSoundSession = _soundSessions.GetOrAdd(request.ChannelId, id => new CameraActivityTracker(request.OutputSoundSessionId));
            return SetProxySoundSessionState(request.OutputSoundSessionId, forwardSoundSession);
        }

        static bool SetProxySoundSessionState(Guid soundId, CameraActivityTracker forwardSoundSession)
        {
            if (forwardSoundSession.GetCameraId() == soundId)
            {
                forwardSoundSession.Touch();
                return true;
            }
            if (!forwardSoundSession.IsExpired())
                return false;
            forwardSoundSession.AssignCameraId(soundId);
            return true;
        }

        static readonly ConcurrentDictionary<Guid, CameraActivityTracker> _soundSessions = new ConcurrentDictionary<Guid, CameraActivityTracker>();
    }
#endif

    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    class ExecutePluginCommandRequestProcessor : SingleObjectRequestProcessor<ExecutePluginCommandRequest, object>
    {
        private object _commandObject;
        private readonly PluginCommandExecutor _pluginApi;

        protected override bool IsBigResult => _isBigResult;
        private readonly bool _isBigResult = true;

        public ExecutePluginCommandRequestProcessor(PluginCommandExecutor iPluginApi)
        {
            _pluginApi = iPluginApi;
        }

        public override string ToString()
        {
            return "ExecutePluginCommandRequestProcessor";
        }

        protected override void Initialize(ExecutePluginCommandRequest c)
        {
            base.Initialize(c);
            PluginCommand command = c.Command;

            try
            {
                using (MemoryStream mr = new MemoryStream(command.ObjectBytes))
                    _commandObject = BinarySerializer.Deserialize<object>(mr);
            }
            catch (Exception error)
            {
                throw new GardalorException("Failed to descess the object of the plug-in team", error);
            }
        }

        protected override object ProcessAndGetResult(ExecutePluginCommandRequest c)
        {
            if (_commandObject == null)
                return null;

            PluginCommand command = c.Command;

            var results = new Dictionary<Guid, object>();
            var errors = new List<Exception>();

            foreach (var channelId in command.ChannelIds)
            {
                try
                {
                    object result = _pluginApi.ExecuteCommand(channelId, command.PluginId, _commandObject);
                    results.Add(channelId, result);
                }
                catch (Exception err)
                {
                    results.Add(channelId, null);
                    errors.Add(err);
                }
            }

            if (errors.Count > 0)
                LoggerFactory.LogError(new AggregateException("During the fulfillment of Plugne Commands, immunity exceptions were observed.", errors), "Errors while execute plugin commands.");

            return results;
        }
    }
}
