namespace AnalystConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.ClientServer;
    using Gardalor.ConfigProviding.Requests;
    using Gardalor.ConfigProviding.Requests.ConfigWriter;
    using Gardalor.RealTimeFrameProviding;
    using Common;
    using global::AppEnvironment;

    /// <summary>
    /// RedirectCommandProcessor class stub for those requests that have not yet been transferred to the object model
    /// The client is redirected to the original repository
    /// </summary>
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false,
        CanExecuteWhenIncorrectState = false)]
    internal class ChangeUserPasswordProcessor : CommandRedirectProcessor<ChangeUserPasswordRequest>
    {
        private IServerConfigObserver m_userManager;

        public ChangeUserPasswordProcessor(IVideowallServerContext serverContext, IAppServiceHost genesFactory) : 
            base(genesFactory.StorageConnector(), serverContext.ConfigObserver())
        {
            // This is the same observer the base class stores as configObserver.
            m_userManager = serverContext.ConfigObserver();
        }

        protected override void ApplyCommand(ChangeUserPasswordRequest request)
        {
            m_userManager.SetAuthInfo(request.OldAuthInfo, request.NewPassword);
        }
    }

    /// <summary>
    /// RedirectCommandProcessor class stub for those requests that have not yet been transferred to the object model
    /// The client is redirected to the original repository
    /// </summary>
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false,
        CanExecuteWhenIncorrectState = false)]
    internal class DetachServerProcessor : CommandRedirectProcessor<DetachServerRequest>
    {
        private readonly AuthorizationChecker m_groupsManager;

        public DetachServerProcessor(IAppServiceHost genesFactory, IVideowallServerContext serverContext) : 
            base(genesFactory.StorageConnector(), serverContext.ConfigObserver())
        {
            m_groupsManager = serverContext.VideowallStateTracker();
        }

        protected override void ApplyCommand(DetachServerRequest request)
        {
            //// Checking the server operator rights and his non-blocking
            if (!m_groupsManager.CanConfigure(request.AuthInfo, this + "  " + request.ServerUrl))
            {
                // Failed authorization is counted against flood limits before the exception is
                // thrown.
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new Gardalor.ConfigProviding.ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }

            // General configure rights are not enough. The operator must also be allowed to
            // configure every camera on this server.
            if (!m_groupsManager.CanConfigureServer(request.AuthInfo, request.ServerId))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new Gardalor.ConfigProviding.ConfigStorageServerHasForbiddenCamerasException(
                    $"{this}: On the server there are prohibited to configure the camera.");
            }

            this.configObserver.ResetServer(request.ServerId);
        }
    }

    /// <summary>
    /// RedirectCommandProcessor class stub for those requests that have not yet been transferred to the object model
    /// The client is redirected to the original repository
    /// </summary>
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false,
        CanExecuteWhenIncorrectState = false)]
    internal class SaveConfigProcessor : CommandRedirectProcessor<SaveConfigRequest>
    {
        private readonly AuthorizationChecker groupsManager;
        private readonly IConfigDataProvider configDataProvider;

        public SaveConfigProcessor(IAppServiceHost genesFactory, IVideowallServerContext serverContext)
            : base(genesFactory.StorageConnector(), serverContext.ConfigObserver())
        {
            groupsManager = serverContext.VideowallStateTracker();
            configDataProvider = serverContext.ConfigDataProvider();
        }

        protected override void ApplyCommand(SaveConfigRequest request)
        {
            // A request with no config is accepted without effect and without any rights check.
            if (request.CommonConfig == null)
            {
                return;
            }

            //// Checking the administrator rights and his non-blocking
            if (!groupsManager.CanConfigure(request.AuthInfo, this + "  " + request.ServerUrl))
            {
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new Gardalor.ConfigProviding.ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }

            CommonConfig newConfig = request.CommonConfig;

            // The blocked check comes after the credential check, so wrong credentials are
            // reported as an auth failure first.
            if (groupsManager.IsUserBlocked2(request.AuthInfo))
            {
                throw new ServerUserBlockedException($"{this}: The user is blocked.");
            }

            //// Administrators can make any changes in the configuration
            if (groupsManager.IsAdmin(request.AuthInfo))
            {
                // Administrators save the submitted config unchanged.
                ApplyNewConfigAndRaiseConfigEvents(newConfig);
                this.configObserver.UpdateCommonConfig(newConfig);
                return;
            }

            //// Users have only the right to delete their archive on the cameras, you can change only some Archive (pcw) 
            //// and Archive preview (iw) archive locations those cameras, where the user has the right to delete the archive

            //// Setting up non-administrator

            //// Now the configuration is read and stored in a local variable
            CommonConfig costrFootData = configDataProvider.GetCommonConfig().GetDeepCopy();

            //// We compare with a new configuration, changed by the user and check the location of the file archive
            //// and Archive preview (iw). If the location has been changed on those cameras where the user does not have 
            //// the right to delete the archive (Delete archive), then restore the location to the previous
            UserConfigBuilder configChanger =
                new UserConfigBuilder(costrFootData.GetAuthorizedUser(request.AuthInfo),
                                      costrFootData,
                                      newConfig);
            // The built config restores the archive locations on cameras where the user lacks
            // archive delete rights. It, not newConfig, is what gets saved.
            CommonConfig configForSave = configChanger.Build();

            //// Save config
            ApplyNewConfigAndRaiseConfigEvents(newConfig);
            this.configObserver.UpdateCommonConfig(configForSave);
        }

        /// <summary>
        /// The old config is read synchronously before the save. Events are then raised on a
        /// background task, so event logging can neither delay nor fail the save.
        /// </summary>
        private void ApplyNewConfigAndRaiseConfigEvents(CommonConfig newConfig)
        {
            try
            {
                // If reading fails, oldConfig stays null and only the apply event is logged,
                // without per-group rights events.
                this.TryGetRemoteServerConfiguration(out CommonConfig oldConfig);

                Task.Run(() =>
                         {
                             try
                             {
                                 ApplyConfigAndRaiseEvents(oldConfig, newConfig);
                             }
                             catch (Exception ex)
                             {
                                 ErrorLog.GetLogger("ServerConfiguration")
                                            .LogError(ex, "During the configuration application, an error occurred when recording the event log");
                             }
                         });
            }
            catch (Exception ex)
            {
                ErrorLog.GetLogger("ServerConfiguration").LogError(ex,
                    "During the configuration application, an error occurred when recording the event log");
            }
        }

        private bool TryGetRemoteServerConfiguration(out CommonConfig commonConfig)
        {
            commonConfig = null;
            try
            {
                commonConfig = configDataProvider.GetCommonConfig();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private void ApplyConfigAndRaiseEvents(CommonConfig oldConfig, CommonConfig newConfig)
        {
            CommonConfigApplyEvent commonConfigApplyEvent = new CommonConfigApplyEvent(ClientData.ClientInfo);
            EventInitiator eventInitiator = EventInitiatorFactory.CreateSystemInitiator(SystemInitiatorTypes.RemoteStorageServer);
            storeEvent(commonConfigApplyEvent, eventInitiator);

            // Without the previous config the changed group rights cannot be compared, so only the
            // apply event is stored.
            if (oldConfig == null)
            {
                return;
            }

            // One rights-changed event is stored for each user group whose rights differ between
            // the old and new config.
            IEnumerable<UserGroup> updatedGroups = oldConfig.GetGroupsWithChangedRights(newConfig);

            foreach (UserGroup group in updatedGroups)
            {
                UserGroupChangedRightsEvent rightsEvent = new UserGroupChangedRightsEvent(ClientData.ClientInfo, group.Name);
                storeEvent(rightsEvent, eventInitiator);
            }
        }

        private void storeEvent(RawEvent rawEvent, EventInitiator eventInitiator)
        {
            CoreEvent coreEvent = CoreEvent.CreateSystemEvent(rawEvent, eventInitiator, EventCategories.None);
            ChannelEventPublisher.Publish(coreEvent);
        }
    }

    /// <summary>
    /// RedirectCommandProcessor class stub for those requests that have not yet been transferred to the object model
    /// The client is redirected to the original repository
    /// </summary>
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedLicense = true, NeedConfig = false,
        CanExecuteWhenIncorrectState = false)]
    internal class SavePlanProcessor : CommandRedirectProcessor<SavePlanRequest>
    {
        private readonly AuthorizationChecker groupsManager;

        public SavePlanProcessor(IAppServiceHost genesFactory, IVideowallServerContext serverContext) : 
            base(genesFactory.StorageConnector(), serverContext.ConfigObserver())
        {
            groupsManager = serverContext.VideowallStateTracker();
        }

        protected override void ApplyCommand(SavePlanRequest request)
        {
            // Plans need only configure rights and no per-server camera check.
            if (!groupsManager.CanConfigure(request.AuthInfo, this + "  " + request.ServerUrl))
            {
                //// Check the server operator rights and his non-blocking
                CheckAntiFloodWhenIncorrectLoginOrPassword();
                throw new Gardalor.ConfigProviding.ConfigStorageAuthException(
                    $"{this}: Incorrect authorization on the repository.");
            }

            this.configObserver.UpdateServerData(request.DataArray, request.PlanId);
        }
    }
}
