/*
 * Handles authenticated "configure" REST requests. It checks that config storage is active and the
 * user is an admin, routes the URL to an endpoint object, and runs the endpoint method for the
 * HTTP verb. Write verbs work on the config returned by DeepClone, which a ConfigUpdateTask
 * validates before it goes to the config observer. Failures become results: a concurrent save
 * gives 409 and a validation failure 400, anything else an unknown-error result, and all of these
 * go out through SendResult. When storage is not active the request is not handled here; instead
 * the processor checks that it could be proxied to the main server.
 */
namespace AnalystConfiguration
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using Gardalor.Action_;
    using Gardalor.ClientServer;
    using Gardalor.Config;
    using Gardalor.ConfigProviding;
    using Gardalor.Network;
    using Gardalor.Rest.Exceptions;
    using Gardalor.Util.TaskUtility;
    using ConfigStorage.Rest.Configure.Exceptions;

    [RawRequestProcessorRegInfo(RequestName = "configure", NeedAuth = true, RequestProcessorType = typeof(ConfigureRequestProcessor))]
    internal class ConfigureRequestProcessor : EventUtilities.RestProcessorBase
    {
        private static readonly AccessRules.Logger Logger = AppEnvironment.ErrorLog.GetLogger("RestConfigure");
        /// <summary>
        /// This field is static, so every processor instance builds its RequestRouter over the same
        /// storage adapter.
        /// </summary>
        private static readonly ConfigUpdates.IConfigStorage SharedConfigStorage = new ConfigUpdates.ConfigStorageAdapter(AppEnvironment.AnalystRegistry.GetEventRegistry());
        private readonly IStorageConnector mStorageConnector;
        private readonly IVideowallServerContext mConfigury;
        private readonly AppEnvironment.ISystemContext mSystemContext;
        private readonly ILicenseParametersReader mLicenseParametersReader;
        private readonly RequestRouter mRequestRouter;

        public ConfigureRequestProcessor(
            IVideowallServerContext configury,
            AppEnvironment.ISystemContext systemContext,
            ILicenseParametersReader licenseParametersReader,
            IStorageConnector storageConnector) : base(Logger)
        {
            mConfigury = configury;
            mSystemContext = systemContext;
            mLicenseParametersReader = licenseParametersReader;
            mStorageConnector = storageConnector;
            mRequestRouter = new RequestRouter(SharedConfigStorage);
        }

        /// <summary>
        /// The admin check comes before routing, so a non-admin gets forbidden even for a URL that
        /// would not route.
        /// </summary>
        public override void ProcessRequest()
        {
            object responseObject;
            try
            {
                Logger.Trace("Start (" + this.Request.RawUrl + " | " + this.Request.HttpMethod + ")");
                if (!this.mConfigury.ConfigDataProvider().GetStorageStatus().IsActive)
                {
                    // Returns without calling SendResult. If proxying is impossible, the
                    // RestUnknownException thrown inside lands in the generic catch below and is
                    // sent as an unknown-error result.
                    SendProcessingResult();
                    return;
                }

                var commonConfig = this.mConfigury.ConfigDataProvider().GetCommonConfig();
                var user = commonConfig.GetAuthorizedUser(this.GetCurrentUserName());

                if (!user.Group.IsAdmin)
                {
                    throw new RestForbiddenException();
                }

                var rbuffrStorageConfiguration = this.mRequestRouter.Route(this.Request.RawUrl);

                responseObject = this.ProcessHttpMethod(rbuffrStorageConfiguration, commonConfig, user);
            }
            catch (ConfigStorageConfigurationSaveException e)
            {
                var message = $"Concurrent config modification is detected ({this.Request.RawUrl} | {this.Request.HttpMethod})";
                responseObject = this.SetException(HttpStatusCode.Conflict, message, e, true);
            }
            catch (RestConfigurationBrokenException e)
            {
                var message =
                    $"Rest configuration broken exception: {e.Message} ({this.Request.RawUrl} | {this.Request.HttpMethod})";
                responseObject = this.SetException(HttpStatusCode.BadRequest, message, e, true);
            }
            catch (System.Exception ex)
            {
                responseObject = this.SetUnknownException(ex);
            }

            this.SendResult(responseObject);
        }

        /// <summary>
        /// Increments the loop counter header and adds wildcard CORS headers. It then asks the
        /// proxy client whether the request can be forwarded to the storage location, using the
        /// secured TCP protocol for secured requests and 0 otherwise. The async check runs
        /// synchronously through TaskLauncher.
        /// </summary>
        private void SendProcessingResult()
        {
            this.CheckChannelLiveNoMoreCurrentConfiguration();

            this.Response.AppendHeader("Access-Control-Allow-Origin", "*");
            this.Response.AppendHeader("Access-Control-Allow-Headers", "*");

            var storageLocation = this.mStorageConnector.GetStorageInfo().StorageLocation;
            var protocol = this.Request.ContainsSecured() ? NetworkProtocol.NetTcpSslTransportSecured : 0;

            var serverUrls = new ServerUrls(storageLocation, protocol);

            var proxyClient = new AppEnvironment.ServerRestProvider(this.Certificate);

            if (!TaskLauncher.RunTaskSynchronously<bool>(async () => await proxyClient.CanProxyRequestAsync(serverUrls, null)))
            {
                throw new RestUnknownException("Current server cannot proxy request to main server. Please, send REST API (/configure) requests to main server.");
            }
        }

        private void CheckChannelLiveNoMoreCurrentConfiguration()
        {
            var currentHeaderValue = "0";
            // A missing or non-numeric header parses as 0. Values from 0 to 4 pass and are written
            // back incremented, so a request arriving with 4 leaves with 5, and one arriving with
            // 5 is rejected as looping.
            int.TryParse(this.Request.Headers["rawrequestlifetime"], out int rawRequestLifetimeCount);
            if (rawRequestLifetimeCount > 4)
            {
                throw new RestUnknownException($"Request looping detected. Lifetime = {rawRequestLifetimeCount}");
            }

            rawRequestLifetimeCount++;
            currentHeaderValue = rawRequestLifetimeCount.ToString();
            this.Request.Headers["rawrequestlifetime"] = currentHeaderValue;
        }

        /// <summary>
        /// Authorization for the parsed verb is checked before any endpoint code runs. GET uses the
        /// provider's config and never saves. POST, PUT and DELETE replace commonConfig with the
        /// DeepClone result, read the UTF-8 body, call the endpoint and then save. An unrecognised
        /// verb gives not-found. An exception from the endpoint leaves before the save block, so
        /// nothing reaches the observer.
        /// </summary>
        private object ProcessHttpMethod(
            RestEndpointBase rbuffrStorageConfiguration,
            CommonConfig commonConfig,
            User user)
        {
            object responseObject;
            bool needSaveChanges = false;

            HttpRequestMethod method;
            // The parse ignores case, so "get" and "GET" both select GET.
            System.Enum.TryParse(this.Request.HttpMethod, true, out method);
            rbuffrStorageConfiguration.Authorize(this.mSystemContext,
                                                 this.mLicenseParametersReader,
                                                 method);

            switch (method)
            {
                case HttpRequestMethod.GET:
                    responseObject = rbuffrStorageConfiguration.Get(commonConfig);
                    break;
                case HttpRequestMethod.POST:
                    commonConfig = ConfigSerializer.RequestConverter.DeepClone<CommonConfig>(commonConfig);
                    using (var reader = new StreamReader(this.Request.InputStream, Encoding.UTF8))
                    {
                        var inputString = reader.ReadToEnd();

                        Logger.Trace($"Processing post{System.Environment.NewLine}{inputString}{System.Environment.NewLine}");

                        responseObject = rbuffrStorageConfiguration.Post(commonConfig, inputString);
                    }

                    needSaveChanges = true;
                    break;
                case HttpRequestMethod.PUT:
                    commonConfig = ConfigSerializer.RequestConverter.DeepClone<CommonConfig>(commonConfig);
                    using (var reader = new StreamReader(this.Request.InputStream, Encoding.UTF8))
                    {
                        var inputString = reader.ReadToEnd();

                        Logger.Trace($"Processing put{System.Environment.NewLine}{inputString}{System.Environment.NewLine}");

                        rbuffrStorageConfiguration.Put(commonConfig, inputString);
                        // The endpoint's Put result is dropped; the client receives an empty
                        // object.
                        responseObject = new object();
                    }

                    needSaveChanges = true;
                    break;
                case HttpRequestMethod.DELETE:
                    commonConfig = ConfigSerializer.RequestConverter.DeepClone<CommonConfig>(commonConfig);
                    using (var reader = new StreamReader(this.Request.InputStream, Encoding.UTF8))
                    {
                        var inputString = reader.ReadToEnd();
                        // An empty body selects the Delete overload that takes only the config;
                        // any other body goes to the overload that takes it.
                        if (inputString == string.Empty)
                        {
                            rbuffrStorageConfiguration.Delete(commonConfig);
                        }
                        else
                        {
                            rbuffrStorageConfiguration.Delete(commonConfig, inputString);
                        }

                        Logger.Trace($"Processing delete{System.Environment.NewLine}{inputString}{System.Environment.NewLine}");

                        responseObject = new object();
                        needSaveChanges = true;
                    }

                    break;
                default:
                    throw new RestNotFoundException();
            }

            // The order is notification, then validation, then update. Validation throws on
            // errors, which keeps UpdateCommonConfig from receiving a config that failed the
            // check.
            if (needSaveChanges)
            {
                Logger.Trace("Saving config");
                commonConfig.NotifyChannelsConfigChanged(null);
                this.CheckSave(commonConfig, user);
                this.mConfigury.ConfigObserver().UpdateCommonConfig(commonConfig);
            }

            return responseObject;
        }

        /// <summary>
        /// Runs a ConfigUpdateTask for the user's group and the current license parameters. The
        /// RequestTuned handler is attached before CorrectTools is called, and it appends each
        /// error explanation it receives, followed by a newline. A non-empty result becomes
        /// RestConfigurationBrokenException, which ProcessRequest maps to 400.
        /// </summary>
        private void CheckSave(CommonConfig config, User user)
        {
            string error = string.Empty;

            var tuner = new ConfigUpdates.ConfigUpdateTask(
                config,
                user.Group,
                this.mSystemContext.GetLicenseParameters(),
                new NoOpLifecycleHandler());

            tuner.RequestTuned((E) =>
            {
                error += E.GetErrorExplanation() + System.Environment.NewLine;
            });

            tuner.CorrectTools();

            if (!string.IsNullOrEmpty(error))
            {
                throw new RestConfigurationBrokenException(error);
            }
        }
    }
}
