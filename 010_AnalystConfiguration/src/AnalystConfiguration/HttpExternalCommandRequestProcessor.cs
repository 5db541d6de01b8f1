/*
 * Runs commands on remote clients for several server request types and hands out configuration
 * behind authorization checks. For an HTTP "command" or "cmd" request, HttpCommandRequestProcessor
 * turns the "type" query parameter into a RemoteCommandProcessor through the locator and checks
 * its arguments. It then runs the command through Execute, or through a new
 * RemoteCommandDispatcher, and writes the result or an error through a CommandResponseWriter.
 * ClientSideRequestProcessor subclasses build a ClientSideProcessor from typed request fields and
 * dispatch it the same way. RedirectClientSideRequestProcessor dispatches too, but queues the one
 * result for streaming. The StreamedRedirectProcessor subclasses run ordered authorization checks
 * before reading the config store.
 */
using CommonTools.DataQueue;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AccessRules;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Core;
using AppEnvironment;
using ConfigStorage.RequestProcessors;
using EventUtilities;

namespace AnalystConfiguration
{
	/// <summary>
	/// Receives a command result for a remote client command and passes it to a dispatcher; unlike
	/// the client-side processors below, it does not require the same version.
	/// </summary>
	[RequestProcessorRegInfo(
		NeedAuth = true,
		NeedConfig = true,
		NeedLicense = true,
		NeedSameVersion = false)]
	class RemoteClientCommandResultRequestProcessor : RequestProcessor<RemoteClientCommandResultRequest>
	{
		private readonly IAppServiceHost _serverProvidingService;
		private readonly IVideowallServerContext _dataStorageMaster;

		public RemoteClientCommandResultRequestProcessor(IAppServiceHost serverProvidingService, IVideowallServerContext dataStorageMaster)
		{
			// Only serverProvidingService is checked; dataStorageMaster is stored and later passed
			// to the dispatcher even when null.
			if (serverProvidingService == null)
				throw new ArgumentNullException("serverProvidingService");

			_serverProvidingService = serverProvidingService;
			_dataStorageMaster = dataStorageMaster;
		}

		protected override void ProcessRequestInternal(RemoteClientCommandResultRequest request)
		{
			// A fresh dispatcher is built for each request, so this class keeps no dispatcher
			// state between requests.
			var remoteCommandDispatcher = new RemoteCommandDispatcher(_serverProvidingService, _dataStorageMaster);
			remoteCommandDispatcher.SetCommandResult(request.RemoteClientCommandResult);
		}
	}

	[RawRequestProcessorRegInfo(
		RequestProcessorType = typeof (HttpCommandRequestProcessor),
		// The HTTP command needed for backward compatibility (all users of this command have valid authorization)
		NeedAuth = true,
		RequestName = "command")]
	class HttpCommandRequestProcessor : DateTimeParser
	{
		private readonly Logger _logger;
		/// <summary>
		/// _commandProcessor, _networkId and _responseWriter are filled in by PrepareCommand, so
		/// they hold values only after ProcessRequest has started.
		/// </summary>
		private RemoteCommandProcessor _commandProcessor;
		/// <summary>
		/// Stays 0 when the "networkId" parameter is missing or does not parse, because
		/// int.TryParse writes 0 on failure.
		/// </summary>
		private int _networkId;
		private CommandResponseWriter _responseWriter;
		private readonly IAppServiceHost _serverProvidingService;
		private readonly ICommand _command;
		private readonly IVideowallServerContext _serverContext;
		private readonly IRequestProcessorLocator _requestProcessorLocator;
		private readonly IAuthorizator _authorizator;

		public HttpCommandRequestProcessor(IAppServiceHost serverProvidingService, ICommand command,
			IVideowallServerContext serverContext, IRequestProcessorLocator requestProcessorLocator,
			IAuthorizator authorizator)
		{
			if (serverProvidingService == null)
				throw new ArgumentNullException("serverProvidingService");

			_serverProvidingService = serverProvidingService;
			_command = command;
			_requestProcessorLocator = requestProcessorLocator;
			_authorizator = authorizator;
			_serverContext = serverContext;
			// The command must not be null, since its Logger is read here at construction.
			_logger = _command.Logger;
		}

		/// <summary>
		/// Each response is sent without keep-alive, unchunked and UTF-8 encoded, and the
		/// Access-Control-Allow-Origin "*" header lets browser pages from any origin read it;
		/// InitializeResponse runs only after these settings.
		/// </summary>
		protected override void AfterConstruct()
		{
			GetResponse().SetKeepAlive(false);
			GetResponse().SetSendChunked(false);
			GetResponse().SetContentEncoding(Encoding.UTF8);
			GetResponse().AddHeader("Access-Control-Allow-Origin", "*");
			InitializeResponse();
		}

		public override void ProcessRequest()
		{
			object result;
			try
			{
				// On false, PrepareCommand has already written the rejection response, so
				// returning here just ends the request.
				if (!PrepareCommand())
					return;

				// When the processor says it runs on the target server it is executed here with
				// _command; otherwise the dispatcher forwards it together with the caller's auth
				// info.
				if (_commandProcessor.ExecuteOnTargetServer)
				{
					result = _commandProcessor.Execute(_command);
				}
				else
				{
					var remoteCommandDispatcher = new RemoteCommandDispatcher(_serverProvidingService, _serverContext);
					result = remoteCommandDispatcher.ExecuteRemoteCommand(_commandProcessor, _command, GetAuthInfo());
				}
			}
			catch (Exception x)
			{
				_logger.Write("An error occurred when processing a request " + GetRequest().GetUrl() + ".");
				// The error response depends on the exception type (client not found versus
				// internal error), and the rethrow below still passes the failure up to the caller
				// after the response has been written.
				if (x is ClientNotFoundExecuteException)
					_responseWriter.WriteClientNotFound();
				else
					_responseWriter.WriteInternalError();
				throw;
			}

			// Reached only when no exception occurred; the result, which may be null, goes to the
			// writer unchanged.
			_responseWriter.WriteResult(result);
			_logger.Write("Request " + GetRequest().GetUrl() + " successfully processed.");
		}

		/// <summary>
		/// Returns true only when a processor was created for a non-empty command name and it
		/// accepted its arguments; every false path first logs and writes a matching response.
		/// </summary>
		private bool PrepareCommand()
		{
			string commandName = GetCommandName();
			// The writer is created before any check so that each rejection below has something to
			// respond with.
			_responseWriter = CreateResponseWriter();
			// A missing "type" parameter gives null from GetCommandName, so "?type=" and a request
			// without "type" are both rejected here.
			if (string.IsNullOrWhiteSpace(commandName))
			{
				_logger.Write("Request " + GetRequest().GetUrl() + " rejected.Unknown team.");
				_responseWriter.WriteUnknownCommand();
				return false;
			}

			// Activity is recorded only for non-empty names, before the processor lookup, so
			// unknown but non-empty names are recorded too.
			ActivityLog.Register("HttpExternalCommand", new[] { commandName });

			// For example "networkId=12" sets 12, while "networkId=abc" leaves 0.
			if (GetParameters().ContainsKey("networkId"))
				int.TryParse(GetParameters()["networkId"], out _networkId);

			try
			{
				_commandProcessor = CreateCommandProcessor(commandName);
			}
			catch (ServiceResolveException)
			{
				_logger.Write("Request " + GetRequest().GetUrl() + " rejected.Unknown team.");
				_responseWriter.WriteUnknownCommand();
				return false;
			}

			if (_commandProcessor.ValidateArguments())
				return true;

			_logger.Write("Request " + GetRequest().GetUrl() + " rejected.Invalid arguments.");
			_responseWriter.WriteInvalidArguments();
			return false;
		}

		private string GetCommandName()
		{
			string commandName;
			if (!GetParameters().TryGetValue("type", out commandName))
				return null;
			// Invariant lowercasing makes "GetStatus" and "getstatus" resolve to the same
			// processor.
			return commandName.ToLowerInvariant();
		}

		private RemoteCommandProcessor CreateCommandProcessor(string commandName)
		{
			var commandProcessor = _requestProcessorLocator.GetCommandProcessor(commandName);
			// The processor is initialized with whatever user the authorizator finds for the
			// request's auth info, plus every query parameter.
			commandProcessor.InitCommandProcessor(_authorizator.TryGetAuthenticatedUser(GetAuthInfo()), GetRequestParameters());
			return commandProcessor;
		}

		private CommandResponseWriter CreateResponseWriter()
		{
			// The writer sends through this processor's SendResponse and gets the query parameters
			// and the URL extension, which it can use to choose its output.
			return CommandResponseWriter.Create(SendResponse, GetParameters(), GetRequest().GetExtension());
		}

		private IEnumerable<RequestParameter> GetRequestParameters()
		{
			// Select is deferred, so the query parameters are read only when the processor
			// enumerates this sequence.
			return GetParameters().Select(pair => new RequestParameter(pair.Key, pair.Value));
		}
	}

	/// <summary>
	/// Serves the same command handling under the shorter request name "cmd"; its constructor takes
	/// serverContext before command and forwards both to the base in the base's order.
	/// </summary>
	[RawRequestProcessorRegInfo(
		RequestProcessorType = typeof(HttpShortCommandRequestProcessor),
		// The HTTP command needed for backward compatibility (all users of this command have valid authorization)
		NeedAuth = true,
		RequestName = "cmd")]
	class HttpShortCommandRequestProcessor : HttpCommandRequestProcessor
	{
		public HttpShortCommandRequestProcessor(IAppServiceHost serverProvidingService,
			IVideowallServerContext serverContext, ICommand command, IRequestProcessorLocator requestProcessorLocator,
			IAuthorizator authorizator)
			: base(
				serverProvidingService, command, serverContext, requestProcessorLocator, authorizator)
		{
		}
	}

	/// <summary>
	/// Runs the client-side processor carried inside the request through a dispatcher and streams
	/// back its single result.
	/// </summary>
	[RequestProcessorRegInfo(
		NeedAuth = true,
		NeedConfig = true,
		NeedLicense = true,
		NeedSameVersion = true)]
	class RedirectClientSideRequestProcessor : StreamedRequestProcessor<RedirectClientSideProcessorRequest, object>
	{
		private readonly IAppServiceHost _serverProvidingService;
		private readonly IVideowallServerContext _dataStorageMasterSimple;
		private readonly ICommand _dataStorageMaster;
		private readonly DataQueue<object> _dataQueue;

		public override string ToString()
		{
			return "RedirectClientSideProcessorRequestProcessor";
		}

		public RedirectClientSideRequestProcessor(IAppServiceHost serverProvidingService,
			IVideowallServerContext dataStorageMasterSimple, ICommand dataStorageMaster)
		{
			if (serverProvidingService == null)
				throw new ArgumentNullException("serverProvidingService");
			_serverProvidingService = serverProvidingService;
			_dataStorageMasterSimple = dataStorageMasterSimple;
			_dataStorageMaster = dataStorageMaster;
			this._dataQueue = new DataQueue<object>(1, false, false);
			// The same queue is given to the base as queueReader, so items enqueued here are the
			// ones the streaming base reads.
			base.queueReader = this._dataQueue;
		}

		protected override void _Initialize(RedirectClientSideProcessorRequest request)
		{
			try
			{
				var monitorDiscoveryServerStarter = new RemoteCommandDispatcher(_serverProvidingService,
					_dataStorageMasterSimple);
				// The request's ClientSideProcessor must be a RemoteCommandProcessor; any other
				// type fails the cast and goes through the catch below like any other failure.
				var commandExecutionResult = monitorDiscoveryServerStarter.ExecuteRemoteCommand((RemoteCommandProcessor)request.ClientSideProcessor, _dataStorageMaster,
					request.AuthInfo);
				// Exactly one item is enqueued per request, and only when dispatch succeeds.
				_dataQueue.Enqueue(commandExecutionResult);
			}
			catch (Exception x)
			{
				// Failures are logged and then rethrown, so the caller receives the error
				// instead of an empty stream.
				ErrorLog.Handle(x, "dsfgjhfjggjh");
				throw;
			}
		}

		/// <summary>
		/// Nothing to prepare, because the result was already queued in _Initialize.
		/// </summary>
		protected override void _PrepareDataForSending(RedirectClientSideProcessorRequest request)
		{
		}

		protected override bool _WorkDone
		{
			get
			{
				// Work counts as done once the queue's Count drops to zero, so an empty queue
				// after a failed _Initialize also reads as done.
				return (this._dataQueue.Count <= 0);
			}
		}

		protected override void _Release()
		{
			// Drops any result still in the queue.
			this._dataQueue.Clear();
		}
	}


	/// <summary>
	/// Base for requests that build a client-side processor from typed fields and dispatch it
	/// without returning a result to the caller.
	/// </summary>
	abstract class ClientSideRequestProcessor<TRequest> : RequestProcessor<TRequest> where TRequest : ServerRequest
	{
		private readonly IAppServiceHost _serverProvidingService;
		private readonly IVideowallServerContext _dataStorageMasterSimple;
		private readonly ICommand _dataStorageMaster;

		protected ClientSideRequestProcessor(IAppServiceHost serverProvidingService,
			IVideowallServerContext dataStorageMasterSimple, ICommand dataStorageMaster)
		{
			if (serverProvidingService == null)
				throw new ArgumentNullException("serverProvidingService");

			_serverProvidingService = serverProvidingService;
			_dataStorageMasterSimple = dataStorageMasterSimple;
			_dataStorageMaster = dataStorageMaster;
		}

		protected override void ProcessRequestInternal(TRequest request)
		{
			ClientSideProcessor processor = CreateClientSideProcessor(request);
			//validate processor
			if (!processor.ValidateArguments())
				return;
			var monitorDiscoveryServerStarter = new RemoteCommandDispatcher(_serverProvidingService,
				_dataStorageMasterSimple);
			// The dispatcher's return value is discarded here.
			monitorDiscoveryServerStarter.ExecuteRemoteCommand(processor, _dataStorageMaster, request.AuthInfo);
		}

		protected abstract ClientSideProcessor CreateClientSideProcessor(TRequest request);
	}


	[RequestProcessorRegInfo(
	NeedAuth = true,
	NeedConfig = true,
	NeedLicense = true,
	NeedSameVersion = true)]
	class SetGridInfoRequestProcessor : ClientSideRequestProcessor<SetGridInfoRemoteClientCommandRequest>
	{
		public SetGridInfoRequestProcessor(IAppServiceHost serverProvidingService,
			IVideowallServerContext dataStorageMasterSimple, ICommand dataStorageMaster)
			: base(serverProvidingService, dataStorageMasterSimple, dataStorageMaster)
		{
		}

		protected override ClientSideProcessor CreateClientSideProcessor(SetGridInfoRemoteClientCommandRequest request)
		{
			// The grid info goes in through the constructor and the target monitor through
			// MonitorId; the view and message processors below follow the same pattern.
			var processor = new SetGridInfoProcessor(request.GridInfo);
			processor.MonitorId = request.MonitorId;
			return processor;
		}
	}

	[RequestProcessorRegInfo(
	NeedAuth = true,
	NeedConfig = true,
	NeedLicense = true,
	NeedSameVersion = true)]
	class SetViewInfoRequestProcessor : ClientSideRequestProcessor<SetViewInfoRemoteClientCommandRequest>
	{
		public SetViewInfoRequestProcessor(IAppServiceHost serverProvidingService,
			IVideowallServerContext dataStorageMasterSimple, ICommand dataStorageMaster)
			: base(serverProvidingService, dataStorageMasterSimple, dataStorageMaster)
		{
		}

		protected override ClientSideProcessor CreateClientSideProcessor(SetViewInfoRemoteClientCommandRequest request)
		{
			var processor = new SetViewInfoProcessor(request.ViewInfo);
			processor.MonitorId = request.MonitorId;
			return processor;
		}
	}
	[RequestProcessorRegInfo(
	NeedAuth = true,
	NeedConfig = true,
	NeedLicense = true,
	NeedSameVersion = true)]
	class SetMessageOnMonitorRequestProcessor : ClientSideRequestProcessor<SetMessageOnMonitorRequest>
	{
		public SetMessageOnMonitorRequestProcessor(IAppServiceHost serverProvidingService,
			IVideowallServerContext dataStorageMasterSimple, ICommand dataStorageMaster)
			: base(serverProvidingService, dataStorageMasterSimple, dataStorageMaster)
		{
		}

		protected override ClientSideProcessor CreateClientSideProcessor(SetMessageOnMonitorRequest request)
		{
			return new SetMessageOnMonitorProcessor
			{
				MonitorId = request.MonitorId,
				Message = request.Message,
			}; 
		}
	}

	/// <summary>
	/// Hands out configuration only to authorized users who are not blocked and have configuration
	/// rights.
	/// </summary>
	[RequestProcessorRegInfo(
		NeedSameVersion = true,
		NeedLicense = true,
		NeedAuth = false,
		NeedConfig = false,
		CanExecuteWhenIncorrectState = false)]
	class GetConfigForConfigureRequestProcessor : 
		StreamedRedirectProcessor<GetConfigForConfigureRequest, CommonConfig>
	{
		private readonly AuthorizationChecker _authenticationProvider;

		public GetConfigForConfigureRequestProcessor(IVideowallServerContext dataStorageMasterSimple,
			IAppServiceHost serverProvidingService)
			: base(serverProvidingService.StorageConnector(), dataStorageMasterSimple.ConfigDataProvider())
		{
			_authenticationProvider = dataStorageMasterSimple.VideowallStateTracker();
		}

		/// <summary>
		/// Checks run in a fixed order: login, then block, then configure rights; only a failed
		/// login triggers the anti-flood check before throwing.
		/// </summary>
		protected override CommonConfig CreateLocalResult(GetConfigForConfigureRequest request)
		{
			if (!_authenticationProvider.IsAuthorized(request.AuthInfo,
				ToString() + "  " + request.ServerUrl))
			{
				CheckAntiFloodWhenIncorrectLoginOrPassword();
				throw new ConfigStorageAuthException(string.Format("{0}: Incorrect authorization on the repository.", this));
			}

			if (_authenticationProvider.IsUserBlocked2(request.AuthInfo))
			{
				throw new ServerUserBlockedException(string.Format("{0}: The user is blocked.", this));
			}

			if (!_authenticationProvider.CanConfigure(request.AuthInfo,
				ToString() + "  " + request.ServerUrl))
			{
				throw new ConfigStorageNoRigthsToConfigureException(string.Format("{0}: The user has no rights to configuration.", this));
			}

			// The returned configuration is chosen by the caller's auth info.
			return configStore.GetConfigForAuth(request.AuthInfo);
		}
	}

	[RequestProcessorRegInfo(
		NeedSameVersion = true,
		NeedLicense = true,
		NeedAuth = false,
		NeedConfig = false,
		CanExecuteWhenIncorrectState = false)]
	class GetFullZippedConfigRequestProcessor :
		StreamedRedirectProcessor<GetFullZippedConfigRequest, byte[]>
	{
		private readonly AuthorizationChecker _authenticationProvider;

		public GetFullZippedConfigRequestProcessor(IVideowallServerContext dataStorageMasterSimple,
			IAppServiceHost serverProvidingService)
			: base(serverProvidingService.StorageConnector(), dataStorageMasterSimple.ConfigDataProvider())
		{
			_authenticationProvider = dataStorageMasterSimple.VideowallStateTracker();
		}

		/// <summary>
		/// Uses the same three checks in the same order as the configure request, but returns the
		/// whole configuration as bytes, whatever the user.
		/// </summary>
		protected override byte[] CreateLocalResult(GetFullZippedConfigRequest request)
		{
			
			if (!_authenticationProvider.IsAuthorized(request.AuthInfo,
				ToString() + "  " + request.ServerUrl))
			{
				CheckAntiFloodWhenIncorrectLoginOrPassword();
				throw new ConfigStorageAuthException(string.Format("{0}: Incorrect authorization on the repository.", this));
			}

			if (_authenticationProvider.IsUserBlocked2(request.AuthInfo))
			{
				throw new ServerUserBlockedException(string.Format("{0}: The user is blocked.", this));
			}

			if (!_authenticationProvider.CanConfigure(request.AuthInfo,
				ToString() + "  " + request.ServerUrl))
			{
				throw new ConfigStorageNoRigthsToConfigureException(string.Format("{0}: The user has no rights to configuration.", this));
			}

			return configStore.GetConfigBytes();

		}
	}

	[RequestProcessorRegInfo(
		NeedSameVersion = true,
		NeedLicense = true,
		NeedAuth = false,
		NeedConfig = false,
		CanExecuteWhenIncorrectState = false)]
	// ReSharper disable once IdentifierTypo
	class GetNonExistedPlansRequestProcessor :
		StreamedRedirectProcessor<GetNonExistedPlansRequest, List<Guid>>
	{
		private readonly AuthorizationChecker _authenticationProvider;

		public GetNonExistedPlansRequestProcessor(IVideowallServerContext dataStorageMasterSimple,
			IAppServiceHost serverProvidingService)
			: base(serverProvidingService.StorageConnector(), dataStorageMasterSimple.ConfigDataProvider())
		{
			_authenticationProvider = dataStorageMasterSimple.VideowallStateTracker();
		}

		/// <summary>
		/// Only the login check applies here: a blocked user or one without configuration rights
		/// still gets the result.
		/// </summary>
		protected override List<Guid> CreateLocalResult(GetNonExistedPlansRequest request)
		{

			if (!_authenticationProvider.IsAuthorized(request.AuthInfo,
				ToString() + "  " + request.ServerUrl))
			{
				CheckAntiFloodWhenIncorrectLoginOrPassword();
				throw new ConfigStorageAuthException(string.Format("{0}: Incorrect authorization on the repository.", this));
			}

			// The result is what FilterServerIds yields for the plan ids sent in the request.
			return configStore.FilterServerIds(request.PlansIds);
		}
	}
}
