/*
 * Authorizes requests from video clients and keeps a cache of archive servers.
 * ArchiveInfoRequestProcessor checks the caller's credentials, then returns the active servers
 * from an ArchiveServerCache. PushArchiveInfoProcessor writes entries into an ArchiveServerCache
 * with SetServer. Both take that cache from the context's ConnectionMonitor(). AccessChecker
 * answers access-rule checks for live, archive, search, PTZ, recording, configuration and sound
 * requests. Each check first resolves the caller to a User and then reads that user's group flags
 * and the channel bindings from the current CommonConfig.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;
using Gardalor.IpDevices.Commands;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Analysis.CrossCameraTracking;
using ErrMsg = LocalizationResources.ErrorMessages;

namespace AnalystConfiguration
{
	/// <summary>
	/// NeedAuth is false here, so the credential check happens inside CreateLocalResult rather than
	/// at registration.
	/// </summary>
	[RequestProcessorRegInfo(NeedSameVersion = true, NeedLicense = true, NeedAuth = false, NeedConfig = false, CanExecuteWhenIncorrectState = false)]
	internal class ArchiveInfoRequestProcessor : StreamedRedirectProcessor<GetArchiveInfoRequest, Dictionary<Guid, ArchiveServerInfo>>
	{
		private readonly AuthorizationChecker _valveForDictionaryRequests;
		private readonly ArchiveServerCache _archiveInfoStorage;

		public ArchiveInfoRequestProcessor(IVideowallServerContext a, IAppServiceHost c) : base(c.StorageConnector(), a.ConfigDataProvider())
		{
			_valveForDictionaryRequests=a.VideowallStateTracker();
			_archiveInfoStorage = a.ConnectionMonitor();
		}

		protected override Dictionary<Guid, ArchiveServerInfo> CreateLocalResult(GetArchiveInfoRequest request)
		{
			// The second argument passed to IsAuthorized is this processor's ToString() and the
			// requested ServerUrl, separated by two spaces.
			if(!_valveForDictionaryRequests.IsAuthorized(request.AuthInfo, this.ToString()+"  "+request.ServerUrl))
			{
				// The anti-flood step runs before the throw, so every failed attempt is counted
				// even though the caller only sees ConfigStorageAuthException.
				CheckAntiFloodWhenIncorrectLoginOrPassword();
				throw new ConfigStorageAuthException($"{this}: Incorrect authorization on the repository.");
			}
			return _archiveInfoStorage.GetActiveServers();
		}
	}

	[RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false, CanExecuteWhenIncorrectState = false)]
	internal class PushArchiveInfoProcessor : CommandRedirectProcessor<PushArchiveInfoCommand>
	{
		private readonly ArchiveServerCache _archiveInfoStorage;

		public PushArchiveInfoProcessor(IVideowallServerContext a, IAppServiceHost c) : base(c.StorageConnector(), a.ConfigObserver())
		{
			_archiveInfoStorage = a.ConnectionMonitor();
		}

		protected override void ApplyCommand(PushArchiveInfoCommand request)
		{
			// Each push replaces or adds the entry for ServerId. A later GetArchiveInfoRequest on
			// the same cache sees it among the active servers.
			_archiveInfoStorage.SetServer(request.ServerId, request.ArchiveServerInfo);
		}
	}

	//////////////////////////////////////////////////////////////////////////
	////	Контроль доступа к архиву
	////

	internal class AccessChecker : AppEnvironment.ClientConnection, AccessRules.IAccessRule
	{
		private readonly IAuthorizator _authorizationManager;
		private readonly IAppServiceHost _claudette;
		private readonly IVideowallServerContext _configStorageService;

		public AccessChecker ( IAuthorizator a, IVideowallServerContext d, IAppServiceHost c)
		{
			
			// All three dependencies are required, and null fails at construction. Note that the
			// names passed to ArgumentNullException differ from the parameter names.
			_authorizationManager=a?? throw new ArgumentNullException("authorizator");
			_configStorageService=d?? throw new ArgumentNullException("configStorageService");
			_claudette=c?? throw new ArgumentNullException("serverProvidingService");
		}

		private CommonConfig MakeCommonConfigOrNull()
		{
			// The config comes from the data provider first, and any exception there is discarded.
			// If that yields null, VideowallConfigStore is used instead. The result can still be
			// null if both sources fail.
			CommonConfig lol = null;
			try
			{
				lol = _configStorageService.ConfigDataProvider().GetCommonConfig();
			}catch(Exception){}
			if(lol==null)
				lol=_claudette.VideowallConfigStore().GetConfig();
			return lol;
		}

		private bool CheckChannelAccessRights(Guid channel, User okay, bool archive)
		{
			// When no config is available, bingo is null and the method returns false, so a
			// missing config denies both live and archive access.
			var bingo = MakeCommonConfigOrNull()?.ChannelsBindings[channel];
			if(!archive)//Доступ к Live
			{
				if(bingo==null || bingo.IsRealTimeForbidden(okay.Group))
					return false;
			}else//Доступ к Архиву
			{
				if(bingo==null || bingo.IsArchiveForbidden(okay.Group))
					return false;
			}
			return true;
		}

		public Exception  CheckProxyRequest(ProxyRequest request, AppEnvironment.ClientData clientData)
		{
			return CheckChannelAccess(request.AuthInfo, request.ChannelId, clientData);
		}

		public Exception  CheckChannelCommand(AuthInfo authInfo, ChannelCommand command, AppEnvironment.ClientData clientData)
		{
			User authenticatedUser=_authorizationManager.TryGetAuthenticatedUser(authInfo);
			if(authenticatedUser==null)
				return new IncorrectLoginOrPasswordException(ErrMsg.AuthorizationFailed());
			// Only these two command types are restricted. For example, a PtzCommand from a group
			// with CanPTZ false sets ptzClan and returns AccessDenied. Every other command is
			// allowed for any authenticated user.
			bool wrongMissile= command is SwitchManualRecCommand && authenticatedUser.Group.CanManageRec==false;
			bool ptzClan= command is PtzCommand && authenticatedUser.Group.CanPTZ==false;
			if(wrongMissile || ptzClan)
				return new ServerRequestErrorException(ErrMsg.AccessDenied());
			return null;
		}

		public Exception  CheckProxyStreamedRequest(ProxyServerStreamedRequest request, AppEnvironment.ClientData clientData)
		{
			return CheckChannelAccess(request.AuthInfo, request.ChannelId, clientData);
		}

		public Exception  CheckChannelAccess(AuthInfo authInfo, Guid id, AppEnvironment.ClientData clientData)
		{
			User authenticatedUser=_authorizationManager.TryGetAuthenticatedUser(authInfo);
			if(authenticatedUser==null)
				return new IncorrectLoginOrPasswordException(ErrMsg.AuthorizationFailed());
			// False selects the live branch of CheckChannelAccessRights, so this path enforces
			// IsRealTimeForbidden, not the archive rule.
			if(CheckChannelAccessRights(id, authenticatedUser, false)==false)
				return new GardalorException(ErrMsg.AccessDenied());

			return null;
		}

		public Exception  CheckProxyArchiveFramesRequest(ProxyDeviceArchiveFramesRequest request, AppEnvironment.ClientData clientData)
		{
			return CheckArchiveAccess(request.AuthInfo, request.ChannelId, clientData);
		}

		public Exception  CheckProxyArchiveFragmentsRequest(ProxyDeviceArchiveFragmentsRequest request, AppEnvironment.ClientData clientData)
		{
			return CheckArchiveAccess(request.AuthInfo, request.ChannelId, clientData);
		}

		public Exception  CheckServerRequest(ServerRequest request, AppEnvironment.ClientData clientData)
		{
			return CheckArchiveAccess(request.AuthInfo, request.ChannelId, clientData);
		}

		public Exception  CheckArchiveAccess(AuthInfo authInfo, Guid id, AppEnvironment.ClientData clientData)
		{
			try
			{
				// A superuser passes before any user lookup, so channel bindings never restrict
				// that account.
				if(_authorizationManager.AuthenticateSuperUser(authInfo))
					return null;
				User authenticatedUser=_authorizationManager.TryGetAuthenticatedUser(authInfo);
				if(authenticatedUser==null)
					return new IncorrectLoginOrPasswordException(ErrMsg.AuthorizationFailed());
				if(CheckChannelAccessRights(id, authenticatedUser, true)==false)
					return new GardalorException(ErrMsg.AccessDenied());
				return null;
			}catch(Exception ex)
			{
				AppEnvironment.ErrorLog.Write(ex.ToString());
				return ex;
			}
		}

		public Exception CheckInteractiveSearch(InteractiveSearchRequest request, AppEnvironment.ClientData clientData)
		{
			try
			{
				User authenticatedUser=_authorizationManager.TryGetAuthenticatedUser(request.AuthInfo);

				// Every channel in the search must allow archive access. The first forbidden
				// channel stops the loop, and an empty ChannelParams list returns null.
				foreach(var channel in request.SearchParams.ChannelParams)
				{
					var guid=channel.Channel;
					if(CheckChannelAccessRights(guid, authenticatedUser, true)==false)
						return new ServerAccessDeniedException(request.GetType().Name);
				}
				return null;
			}catch(Exception ex)
			{
				AppEnvironment.ErrorLog.Write(ex.ToString());
				return ex;
			}
		}

		public Exception CheckConfigureAccess(ServerRequest request, AppEnvironment.ClientData clientData)
		{
			User ok=_authorizationManager.TryGetAuthenticatedUser(request.AuthInfo);
			// A user whose group has CanConfigure passes directly. Anyone else passes only as
			// superuser, and otherwise gets AuthorizationFailed rather than AccessDenied.
			if(ok!=null && ok.Group!=null && ok.Group.CanConfigure)
				return null;
			if(_authorizationManager.AuthenticateSuperUser(request.AuthInfo)==false)
				return new ServerRequestErrorException(ErrMsg.AuthorizationFailed());
			return null;
		}

		public Exception CheckCrossCameraTracking(CrossCameraTrackingProcessStepRequest request, AppEnvironment.ClientData clientData)
		{
			try
			{
				User authenticatedUser=_authorizationManager.TryGetAuthenticatedUser(request.AuthInfo);

				// This uses the same all-channels archive rule as CheckInteractiveSearch, applied
				// to the tracking step's channels.
				foreach(var channel in request.SearchParams.ChannelParams)
				{
					var guid=channel.Channel;
					if(CheckChannelAccessRights(guid, authenticatedUser, true)==false)
						return new ServerAccessDeniedException(request.GetType().Name);
				}
				return null;
			}catch(Exception ex)
			{
				AppEnvironment.ErrorLog.Write(ex.ToString());
				return ex;
			}
		}

		public bool CanReceiveSound(ServerRequest request, AppEnvironment.ClientData clientData)
		{
			try
			{
				User authenticatedUser= _authorizationManager.TryGetAuthenticatedUser(request.AuthInfo);
				// Sound is refused only for a resolved user whose group exists and has
				// CanReceiveSound false. An unknown user or a missing group gets true, and an
				// exception gets false.
				if(authenticatedUser!=null && authenticatedUser.Group!=null && authenticatedUser.Group.CanReceiveSound==false)
					return false;
				return true;
			}catch(Exception ex)
			{
				AppEnvironment.ErrorLog.Write(ex.ToString());
				return false;
			}
		}

		public bool IsRealTimeAllowed(User user, Guid id, AppEnvironment.ClientData clientData)
		{
			// The caller supplies the User, so no authentication happens here, only the
			// live-access binding check.
			return CheckChannelAccessRights(id, user, false);
		}

		public bool IsGroupArchiveAllowed(UserGroup user, Guid id, AppEnvironment.ClientData clientData)
		{
			// This mirrors the archive branch of CheckChannelAccessRights but takes a UserGroup
			// directly. As there, a missing config or binding returns false.
			var bingo = MakeCommonConfigOrNull()?.ChannelsBindings[id];
			if(bingo==null || bingo.IsArchiveForbidden(user))
				return false;
			return true;
		}
	}
}
